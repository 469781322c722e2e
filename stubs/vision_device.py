# Stand-in for a Vision Device (a smart camera): it serves a device description
# file at GET /content on 127.0.0.1, as the device does for VisionDeviceMirror.
# Usage: python3 stubs/vision_device.py <description.json> [port]   (port 0 takes a free one)
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        if self.path != "/content":
            self.send_error(404)
            return
        with open(sys.argv[1], "rb") as description:
            body = description.read()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


server = HTTPServer(("127.0.0.1", int(sys.argv[2]) if len(sys.argv) > 2 else 10010), Handler)
print(server.server_address[1], flush=True)
server.serve_forever()
