#!/usr/bin/env python3
# Stand-in for a mail server (SMTP on 127.0.0.1 for the e-mail connector's tests): accepts every message, delivers
# nothing, and writes each one as <n>.eml into the given folder. No authentication, no TLS.
# Usage: python3 smtp_sink.py [host] [port] [folder]      (defaults: 127.0.0.1 2525 /tmp/elberix-mail)
import os, socketserver, sys, threading

host, port, folder = (sys.argv[1:] + ["127.0.0.1", "2525", "/tmp/elberix-mail"][len(sys.argv) - 1:])[:3]
os.makedirs(folder, exist_ok=True)
lock, count = threading.Lock(), [len(os.listdir(folder))]

class Session(socketserver.StreamRequestHandler):
    def say(self, line):
        self.wfile.write((line + "\r\n").encode())

    def handle(self):
        self.say("220 localhost SMTP sink")
        for raw in self.rfile:
            verb = raw.decode("latin-1").strip().split(" ")[0].upper()
            if verb in ("EHLO", "HELO"):
                self.say("250 localhost")
            elif verb == "DATA":
                self.say("354 end with <CRLF>.<CRLF>")
                data = b""
                for line in self.rfile:
                    if line in (b".\r\n", b".\n"):
                        break
                    data += line[1:] if line.startswith(b"..") else line
                with lock:
                    count[0] += 1
                    name = os.path.join(folder, "%d.eml" % count[0])
                with open(name + ".part", "wb") as f:
                    f.write(data)
                os.replace(name + ".part", name)
                self.say("250 queued as %s" % os.path.basename(name))
            elif verb == "QUIT":
                self.say("221 bye")
                return
            else:
                self.say("250 ok")

socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer((host, int(port)), Session).serve_forever()
