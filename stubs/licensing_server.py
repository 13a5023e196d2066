"""Stand-in for the DalriZo licensing server (pos_api: initiate-payment.php, check-payment.php,
license-status.php, track-installation.php), listening on 127.0.0.1.

It always refuses: no payment is ever taken or paid and no licence is ever issued or restored.
Payment requests and installation reports are appended, one JSON object a line, to files in the
data folder (payments.jsonl, tracking.jsonl).
Usage: python3 licensing_server.py [--port 8701] [--data DIR]
"""
import argparse, json, os, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

REQUIRED = {
    "initiate-payment.php": ("machineId", "phone", "businessName", "deviceName"),
    "check-payment.php": ("machineId",),
    "license-status.php": ("machineId",),
    "track-installation.php": ("machineId", "machineName", "version", "username"),
}


class Handler(BaseHTTPRequestHandler):
    def reply(self, code, body):
        data = json.dumps(body).encode()
        self.send_response(code)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.send_header("Connection", "close")
        self.end_headers()
        self.wfile.write(data)

    def record(self, name, body):
        with open(os.path.join(self.server.data, name), "a") as f:
            f.write(json.dumps(dict(body, receivedAt=time.strftime("%Y-%m-%d %H:%M:%S"))) + "\n")

    def do_POST(self):
        endpoint = self.path.split("?")[0].rsplit("/", 1)[-1]
        if endpoint not in REQUIRED:
            return self.reply(404, {"status": "error", "message": "unknown endpoint"})
        try:
            body = json.loads(self.rfile.read(int(self.headers.get("Content-Length", 0))) or b"{}")
        except ValueError:
            return self.reply(400, {"status": "error", "message": "body is not JSON"})
        missing = [k for k in REQUIRED[endpoint] if not body.get(k)]
        if missing:
            return self.reply(400, {"status": "error", "message": "missing " + ", ".join(missing)})
        if endpoint == "initiate-payment.php":
            self.record("payments.jsonl", body)
            return self.reply(402, {"status": "refused", "message": "This server takes no payments."})
        if endpoint == "check-payment.php":
            return self.reply(200, {"status": "failed"})
        if endpoint == "license-status.php":
            return self.reply(200, {"status": "none"})
        self.record("tracking.jsonl", body)
        return self.reply(200, {"status": "ok"})


if __name__ == "__main__":
    p = argparse.ArgumentParser()
    p.add_argument("--port", type=int, default=8701)
    p.add_argument("--data", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "data"))
    a = p.parse_args()
    os.makedirs(a.data, exist_ok=True)
    server = ThreadingHTTPServer(("127.0.0.1", a.port), Handler)
    server.data = a.data
    server.serve_forever()
