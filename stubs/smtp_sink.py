#!/usr/bin/env python3
# Stand-in for a mail server: Mono's SmtpClient ignores the pickup-directory settings of
# Web.config, so the site sends its mail over SMTP to this listener, which writes each message
# it receives as a .eml file into a folder. Usage: smtp_sink.py PORT FOLDER
import os
import socketserver
import sys
import uuid

port, folder = int(sys.argv[1]), sys.argv[2]


class Session(socketserver.StreamRequestHandler):
    def reply(self, text):
        self.wfile.write((text + "\r\n").encode())

    def handle(self):
        self.reply("220 localhost SMTP stand-in")
        for raw in iter(self.rfile.readline, b""):
            command = raw.decode("ascii", "replace").strip().upper()
            if command.startswith(("EHLO", "HELO")):
                self.reply("250 localhost")
            elif command.startswith(("MAIL", "RCPT", "RSET", "NOOP")):
                self.reply("250 OK")
            elif command == "DATA":
                self.reply("354 End data with <CR><LF>.<CR><LF>")
                lines = []
                for line in iter(self.rfile.readline, b""):
                    if line.rstrip(b"\r\n") == b".":
                        break
                    lines.append(line[1:] if line.startswith(b"..") else line)
                os.makedirs(folder, exist_ok=True)
                with open(os.path.join(folder, uuid.uuid4().hex + ".eml"), "wb") as message:
                    message.write(b"".join(lines))
                self.reply("250 OK")
            elif command == "QUIT":
                self.reply("221 Bye")
                return
            else:
                self.reply("502 Command not implemented")


socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(("127.0.0.1", port), Session).serve_forever()
