"""Stand-in for the DalriZo update server, listening on 127.0.0.1.

Serves the files of one folder: the manifest that the tester writes there (manifest.json,
{"version": "15.7.0", "url": "DalriZoSetup.exe"}) and the installer file it names.
Point the UpdateManifestUrl setting at http://127.0.0.1:PORT/manifest.json.
Usage: python3 update_server.py [--port 8702] [--dir DIR]
"""
import argparse, functools, os
from http.server import SimpleHTTPRequestHandler, ThreadingHTTPServer

class Handler(SimpleHTTPRequestHandler):
    def end_headers(self):
        # Each reply closes its connection, so no client reuses one the server has dropped.
        self.send_header("Connection", "close")
        super().end_headers()


if __name__ == "__main__":
    p = argparse.ArgumentParser()
    p.add_argument("--port", type=int, default=8702)
    p.add_argument("--dir", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "data", "updates"))
    a = p.parse_args()
    os.makedirs(a.dir, exist_ok=True)
    handler = functools.partial(Handler, directory=a.dir)
    ThreadingHTTPServer(("127.0.0.1", a.port), handler).serve_forever()
