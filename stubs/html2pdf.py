#!/usr/bin/python3
"""Stand-in for the html2pdfrocket.com web service that SuperAdminController posts HTML to.

It answers the same post (form fields apikey and value, the HTML) with the PDF made from the posted HTML,
handing the work on to Debian's weasyprint. Listens on 127.0.0.1 (port given as the first argument).
The API key is taken as it comes: this stand-in checks none.
"""
import sys
from http.server import HTTPServer, BaseHTTPRequestHandler
from urllib.parse import parse_qs

from weasyprint import HTML


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        length = int(self.headers.get("Content-Length", 0))
        fields = parse_qs(self.rfile.read(length).decode("utf-8"))
        html = fields.get("value", [""])[0]
        try:
            pdf = HTML(string=html).write_pdf()
        except Exception as error:
            self.send_error(500, str(error))
            return
        self.send_response(200)
        self.send_header("Content-Type", "application/pdf")
        self.send_header("Content-Length", str(len(pdf)))
        self.end_headers()
        self.wfile.write(pdf)


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
