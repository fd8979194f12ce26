#!/usr/bin/env python3
# Stand-in for what a domain controller does when a user account is added: it gives the account its control flags
# (userAccountControl 546, a disabled account needing no password, unless the add sets them). slapd computes no
# attribute on add, so its sock overlay (slapd-setup.sh) hands each add to this program on a Unix socket: a user
# entry without flags is written here, with them, through the directory itself; every other add goes on unchanged.
# Usage: account-flags.py <socket path> <ldap url> <bind dn> <password>
import os
import socketserver
import subprocess
import sys

# Attributes slapd sets on an add itself; a client may not send them.
OPERATIONAL = {"structuralobjectclass", "entryuuid", "creatorsname", "createtimestamp", "entrycsn", "modifiersname",
               "modifytimestamp", "memberof"}
NEW_ACCOUNT_FLAGS = "546"

socket_path, url, bind_dn, password = sys.argv[1:5]


class AddHandler(socketserver.StreamRequestHandler):
    def handle(self):
        lines = []
        for raw in self.rfile:
            line = raw.decode("utf-8").rstrip("\n")
            if line == "":
                break
            if line.startswith(" ") and lines:
                lines[-1] += line[1:]
            else:
                lines.append(line)
        entry = [l for l in lines[1:] if not l.startswith(("msgid:", "suffix:"))]
        names = [l.split(":", 1)[0].lower() for l in entry]
        classes = [l.split(":", 1)[1].strip().lower() for l in entry if l.lower().startswith("objectclass:")]
        if lines[:1] != ["ADD"] or "user" not in classes or "useraccountcontrol" in names:
            self.wfile.write(b"CONTINUE\n")
            return
        ldif = "\n".join(l for l, n in zip(entry, names) if n not in OPERATIONAL)
        ldif += "\nuserAccountControl: " + NEW_ACCOUNT_FLAGS + "\n"
        added = subprocess.run(["ldapadd", "-x", "-H", url, "-D", bind_dn, "-w", password], input=ldif.encode("utf-8"),
                               stdout=subprocess.DEVNULL, stderr=subprocess.PIPE)
        info = " ".join(added.stderr.decode("utf-8", "replace").split())
        self.wfile.write(f"RESULT\ncode: {added.returncode}\ninfo: {info}\n".encode("utf-8"))


server = socketserver.ThreadingUnixStreamServer(socket_path, AddHandler)
os.chmod(socket_path, 0o777)
server.serve_forever()
