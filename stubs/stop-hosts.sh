#!/usr/bin/env bash
# Stops the hosts that start-hosts.sh started.
top=$(cd "$(dirname "$0")/.." && pwd)
pkill -f "SqlServer.dll 1433" || true
pkill -f "SmsGateway.dll 8025" || true
pkill -f "aiosmtpd -n -l 127.0.0.1:25" || true
[ -f "$top/run/dovecot/dovecot.conf" ] && doveadm -c "$top/run/dovecot/dovecot.conf" stop 2>/dev/null || true
[ -d "$top/run/pgdata" ] && su postgres -c "/usr/lib/postgresql/15/bin/pg_ctl -D '$top/run/pgdata' -m fast stop" > /dev/null 2>&1 || true
