"""Stand-in for the M-Pesa Daraja API that StkService calls (token, STK push, push query),
listening on 127.0.0.1, plus the customer's handset, which the tester works by hand.

It checks the Basic credentials against --key/--secret, the bearer token, BusinessShortCode against
--shortcode and Password = base64(shortcode + passkey + Timestamp). Each accepted push is appended
to pushes.jsonl in the data folder and stays pending (ResultCode 4999) until the tester answers it
as the handset would:
  curl -X POST 'http://127.0.0.1:8703/handset/confirm?id=<CheckoutRequestID>'  -> ResultCode 0
  curl -X POST 'http://127.0.0.1:8703/handset/cancel?id=<CheckoutRequestID>'   -> ResultCode 1032
Usage: python3 mpesa_gateway.py --key K --secret S --shortcode N --passkey P [--port 8703] [--data DIR]
"""
import argparse, base64, json, os, secrets, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs

RESULTS = {"pending": ("4999", "The transaction is still under processing"),
           "confirm": ("0", "The service request is processed successfully."),
           "cancel": ("1032", "Request cancelled by user")}
PUSH_FIELDS = ("BusinessShortCode", "Password", "Timestamp", "TransactionType", "Amount", "PartyA",
               "PartyB", "PhoneNumber", "CallBackURL", "AccountReference", "TransactionDesc")
tokens, pushes = {}, {}


class Handler(BaseHTTPRequestHandler):
    def reply(self, code, body):
        data = json.dumps(body).encode()
        self.send_response(code)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.send_header("Connection", "close")
        self.end_headers()
        self.wfile.write(data)

    def error(self, code, message):
        self.reply(code, {"requestId": secrets.token_hex(8), "errorCode": f"{code}.001.1001", "errorMessage": message})

    def do_GET(self):
        url = urlparse(self.path)
        if url.path != "/oauth/v1/generate" or parse_qs(url.query).get("grant_type") != ["client_credentials"]:
            return self.error(404, "Resource not found")
        expected = base64.b64encode(f"{args.key}:{args.secret}".encode()).decode()
        if self.headers.get("Authorization") != "Basic " + expected:
            return self.error(400, "Invalid Authentication passed")
        token = secrets.token_urlsafe(24)
        tokens[token] = time.time() + 3599
        self.reply(200, {"access_token": token, "expires_in": "3599"})

    def do_POST(self):
        url = urlparse(self.path)
        if url.path.startswith("/handset/"):
            push = pushes.get(parse_qs(url.query).get("id", [""])[0])
            action = url.path.rsplit("/", 1)[-1]
            if push is None or action not in ("confirm", "cancel"):
                return self.error(404, "No such push or action")
            if push["state"] != "pending":
                return self.error(409, "The push was already answered")
            push["state"] = action
            return self.reply(200, {"CheckoutRequestID": push["id"], "state": action})
        auth = self.headers.get("Authorization", "")
        if not auth.startswith("Bearer ") or tokens.get(auth[len("Bearer "):], 0) < time.time():
            return self.error(404, "Invalid Access Token")
        try:
            body = json.loads(self.rfile.read(int(self.headers.get("Content-Length", 0))) or b"{}")
        except ValueError:
            return self.error(400, "Bad Request - Invalid JSON")
        password = base64.b64encode(f"{args.shortcode}{args.passkey}{body.get('Timestamp')}".encode()).decode()
        if str(body.get("BusinessShortCode")) != args.shortcode or body.get("Password") != password:
            return self.error(400, "Bad Request - Invalid BusinessShortCode or Password")
        if url.path == "/mpesa/stkpush/v1/processrequest":
            missing = [f for f in PUSH_FIELDS if body.get(f) in (None, "")]
            if missing:
                return self.error(400, "Bad Request - Invalid " + missing[0])
            push = {"id": "ws_CO_" + secrets.token_hex(10), "merchant": secrets.token_hex(6), "state": "pending"}
            pushes[push["id"]] = push
            with open(os.path.join(args.data, "pushes.jsonl"), "a") as f:
                f.write(json.dumps(dict(body, CheckoutRequestID=push["id"], Password="***")) + "\n")
            return self.reply(200, {"MerchantRequestID": push["merchant"], "CheckoutRequestID": push["id"],
                                    "ResponseCode": "0", "ResponseDescription": "Success. Request accepted for processing",
                                    "CustomerMessage": "Success. Request accepted for processing"})
        if url.path == "/mpesa/stkpushquery/v1/query":
            push = pushes.get(body.get("CheckoutRequestID"))
            if push is None:
                return self.error(400, "Bad Request - Invalid CheckoutRequestID")
            code, desc = RESULTS[push["state"]]
            return self.reply(200, {"ResponseCode": "0", "ResponseDescription": "The service request has been accepted successsfully",
                                    "MerchantRequestID": push["merchant"], "CheckoutRequestID": push["id"],
                                    "ResultCode": code, "ResultDesc": desc})
        self.error(404, "Resource not found")


if __name__ == "__main__":
    p = argparse.ArgumentParser()
    for name in ("key", "secret", "shortcode", "passkey"):
        p.add_argument("--" + name, required=True)
    p.add_argument("--port", type=int, default=8703)
    p.add_argument("--data", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "data"))
    args = p.parse_args()
    os.makedirs(args.data, exist_ok=True)
    ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
