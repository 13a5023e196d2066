"""Stand-in for the bulk-SMS gateway that SmsSettingsForm and CheckoutCompleteForm call (the
SmsSettings.ApiUrl setting), listening on 127.0.0.1.

Takes the form fields they send (userid, password, senderid, mobile, msg, msgType, sendMethod,
output) by POST (form-encoded) or GET (query string), appends each message to outbox.jsonl in the
data folder and answers {"status":"success",...}; a missing required field gets {"status":"error"}.
Point ApiUrl at http://127.0.0.1:PORT/send.
Usage: python3 sms_gateway.py [--port 8704] [--data DIR]
"""
import argparse, json, os, secrets, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs

REQUIRED = ("userid", "password", "senderid", "mobile", "msg")


class Handler(BaseHTTPRequestHandler):
    def handle_fields(self, query):
        fields = {k: v[0] for k, v in parse_qs(query).items()}
        missing = [k for k in REQUIRED if not fields.get(k)]
        if missing:
            body = {"status": "error", "message": "missing " + ", ".join(missing)}
        else:
            body = {"status": "success", "msgId": secrets.token_hex(8), "mobile": fields["mobile"]}
            record = {k: fields.get(k) for k in ("userid", "senderid", "mobile", "msg", "msgType", "sendMethod")}
            with open(os.path.join(self.server.data, "outbox.jsonl"), "a") as f:
                f.write(json.dumps(dict(record, msgId=body["msgId"], receivedAt=time.strftime("%Y-%m-%d %H:%M:%S"))) + "\n")
        data = json.dumps(body, separators=(",", ":")).encode()
        self.send_response(200 if body["status"] == "success" else 400)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.send_header("Connection", "close")
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        self.handle_fields(urlparse(self.path).query)

    def do_POST(self):
        self.handle_fields(self.rfile.read(int(self.headers.get("Content-Length", 0))).decode())


if __name__ == "__main__":
    p = argparse.ArgumentParser()
    p.add_argument("--port", type=int, default=8704)
    p.add_argument("--data", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "data"))
    a = p.parse_args()
    os.makedirs(a.data, exist_ok=True)
    server = ThreadingHTTPServer(("127.0.0.1", a.port), Handler)
    server.data = a.data
    server.serve_forever()
