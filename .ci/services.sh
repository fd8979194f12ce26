#!/usr/bin/env bash
# FTP (vsftpd, plain and explicit FTPS on 127.0.0.1:2121) and SFTP (openssh on 127.0.0.1:2222) for the FTP/SFTP connector
# tests, Azurite's blob service (127.0.0.1:10000) for the server's blob storage test. Test user flowtest / flowtest-pw;
# client key /tmp/flowtest-key (no passphrase); the server's public key for ServerValidation = PublicKey in
# /tmp/flowtest-hostkey.pub. Idempotent; the packages come from .ci/run's list.
set -eu
up() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
for b in /usr/sbin/vsftpd /usr/sbin/sshd /usr/bin/openssl; do [ -x "$b" ] || { echo "services.sh: $b is missing" >&2; exit 1; }; done
id flowtest >/dev/null 2>&1 || useradd -m -s /bin/bash flowtest
echo 'flowtest:flowtest-pw' | chpasswd
[ -f /etc/ssl/private/flowtest-ftps.pem ] || openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
  -keyout /etc/ssl/private/flowtest-ftps.pem -out /etc/ssl/private/flowtest-ftps.pem 2>/dev/null
openssl x509 -in /etc/ssl/private/flowtest-ftps.pem -out /tmp/flowtest-ftps.crt
mkdir -p /var/run/vsftpd/empty /run/sshd
cat > /etc/vsftpd-flowtest.conf <<'CONF'
listen=YES
listen_address=127.0.0.1
listen_port=2121
anonymous_enable=NO
local_enable=YES
write_enable=YES
local_umask=022
pasv_enable=YES
pasv_address=127.0.0.1
pasv_min_port=40000
pasv_max_port=40100
secure_chroot_dir=/var/run/vsftpd/empty
pam_service_name=vsftpd
seccomp_sandbox=NO
background=YES
ssl_enable=YES
rsa_cert_file=/etc/ssl/private/flowtest-ftps.pem
rsa_private_key_file=/etc/ssl/private/flowtest-ftps.pem
force_local_logins_ssl=NO
force_local_data_ssl=NO
require_ssl_reuse=NO
ssl_ciphers=HIGH
strict_ssl_read_eof=NO
strict_ssl_write_shutdown=NO
CONF
up 2121 || /usr/sbin/vsftpd /etc/vsftpd-flowtest.conf
ssh-keygen -A >/dev/null
[ -f /tmp/flowtest-key ] || ssh-keygen -q -t rsa -b 3072 -m PEM -N '' -f /tmp/flowtest-key
install -d -o flowtest -g flowtest -m 700 /home/flowtest/.ssh
install -o flowtest -g flowtest -m 600 /tmp/flowtest-key.pub /home/flowtest/.ssh/authorized_keys
cat > /etc/ssh/sshd_flowtest_config <<'CONF'
ListenAddress 127.0.0.1
Port 2222
HostKey /etc/ssh/ssh_host_ed25519_key
HostKey /etc/ssh/ssh_host_rsa_key
PasswordAuthentication yes
KbdInteractiveAuthentication yes
PubkeyAuthentication yes
UsePAM yes
PidFile /run/sshd-flowtest.pid
Subsystem sftp internal-sftp
CONF
up 2222 || /usr/sbin/sshd -f /etc/ssh/sshd_flowtest_config
cp /etc/ssh/ssh_host_ed25519_key.pub /tmp/flowtest-hostkey.pub
# Azurite: account devstoreaccount1 with its well-known key.
up 10000 || (cd "$(dirname "$0")/azurite" && setsid node_modules/.bin/azurite-blob --blobHost 127.0.0.1 --blobPort 10000 \
  --location /tmp/flowtest-azurite --disableTelemetry >/tmp/flowtest-azurite.log 2>&1 &)
# All must answer before the tests start.
for port in 2121 2222 10000; do
  for i in $(seq 100); do up $port && break; sleep 0.1; done
  up $port || { echo "services.sh: nothing listens on 127.0.0.1:$port" >&2; exit 1; }
done
