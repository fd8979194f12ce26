#!/usr/bin/env bash
# Stand-in for an Active Directory domain controller, for the AD connector (ElbeRix.Flow.Connector.AD) and its test:
# Debian's slapd on 127.0.0.1 with suffix dc=elberix,dc=local (admin cn=admin,dc=elberix,dc=local / elberix), the AD
# classes and attributes the connector uses (ad-schema.ldif: user, group, sAMAccountName, userAccountControl, groupType,
# ...), memberOf kept by the memberof overlay, a new user's userAccountControl given by account-flags.py behind the sock
# overlay, and the container ou=Staff. Installs, starts and loads what is missing; run as root.
set -eo pipefail
cd "$(dirname "$0")"
if ! dpkg -s slapd ldap-utils >/dev/null 2>&1; then
  debconf-set-selections <<'SEL'
slapd slapd/no_configuration boolean false
slapd slapd/domain string elberix.local
slapd shared/organization string ElbeRix
slapd slapd/password1 password elberix
slapd slapd/password2 password elberix
slapd slapd/purge_database boolean true
slapd slapd/move_old_database boolean true
SEL
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq slapd ldap-utils >/dev/null
fi
service slapd start >/dev/null
ldapsearch -LLL -Q -Y EXTERNAL -H ldapi:/// -b cn=schema,cn=config "(cn=*adlike)" dn | grep -q adlike \
  || ldapadd -Q -Y EXTERNAL -H ldapi:/// -f ad-schema.ldif >/dev/null
ldapsearch -LLL -Q -Y EXTERNAL -H ldapi:/// -b cn=config "(objectClass=olcMemberOf)" dn | grep -q memberof \
  || ldapmodify -Q -Y EXTERNAL -H ldapi:/// -f memberof.ldif >/dev/null
if ! pgrep -f "python3 account-flags.py" >/dev/null; then
  rm -f /var/run/slapd/account-flags.sock
  (setsid python3 account-flags.py /var/run/slapd/account-flags.sock ldapi:/// cn=admin,dc=elberix,dc=local elberix \
    </dev/null >/dev/null 2>&1 &)
  for i in $(seq 50); do [ -S /var/run/slapd/account-flags.sock ] && break; sleep 0.1; done
fi
ldapsearch -LLL -Q -Y EXTERNAL -H ldapi:/// -b cn=config "(objectClass=olcOvSocketConfig)" dn | grep -q sock \
  || ldapmodify -Q -Y EXTERNAL -H ldapi:/// -f account-flags.ldif >/dev/null
ldapsearch -LLL -x -H ldap://127.0.0.1 -D cn=admin,dc=elberix,dc=local -w elberix -b dc=elberix,dc=local "(ou=Staff)" dn | grep -q Staff \
  || printf 'dn: ou=Staff,dc=elberix,dc=local\nobjectClass: organizationalUnit\nou: Staff\n' \
     | ldapadd -x -H ldap://127.0.0.1 -D cn=admin,dc=elberix,dc=local -w elberix >/dev/null
