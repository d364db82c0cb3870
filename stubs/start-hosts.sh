#!/usr/bin/env bash
# Starts the hosts the program and its tests need, all on 127.0.0.1: PostgreSQL (data of the SQL
# Server stand-in) on 5433, the SQL Server stand-in on 1433, the SMS gateway stand-in on 8025,
# dovecot's POP3 server on 1110 (user support, password support), Debian's aiosmtpd as the SMTP
# server on 25, keeping each mail it gets in the maildir run/smtp.
# Their data and logs are kept in run/: sms.txt holds the messages the gateway got.
set -e
top=$(cd "$(dirname "$0")/.." && pwd)
run="$top/run"
mkdir -p "$run"
pgbin=/usr/lib/postgresql/15/bin

port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
wait_port() { for _ in $(seq 1 120); do port_open "$1" && return 0; sleep 0.5; done; echo "port $1 did not open"; return 1; }

if ! port_open 5433; then
  if [ ! -d "$run/pgdata" ]; then
    install -d -o postgres "$run/pgdata"
    su postgres -c "$pgbin/initdb -D '$run/pgdata' -U postgres --auth=trust" > "$run/initdb.log"
  fi
  su postgres -c "$pgbin/pg_ctl -D '$run/pgdata' -o '-p 5433 -k /tmp -c listen_addresses=127.0.0.1' -l '$run/pgdata/postgres.log' start" > /dev/null
  wait_port 5433
fi

if ! port_open 1433; then
  dotnet build -c Release -v q -nologo "$top/stubs/SqlServer" > "$run/sqlserver-build.log"
  nohup dotnet "$top/stubs/SqlServer/bin/Release/net10.0/SqlServer.dll" 1433 "$top/db/schema.sql" \
    "Host=127.0.0.1;Port=5433;Username=postgres;Database=crm" > "$run/sqlserver.log" 2>&1 &
  wait_port 1433
fi

if ! port_open 8025; then
  dotnet build -c Release -v q -nologo "$top/stubs/SmsGateway" > "$run/smsgateway-build.log"
  nohup dotnet "$top/stubs/SmsGateway/bin/Release/net10.0/SmsGateway.dll" 8025 "$run/sms.txt" > "$run/smsgateway.log" 2>&1 &
  wait_port 8025
fi

if ! port_open 1110; then
  mkdir -p "$run/dovecot" "$run/mail/support/Maildir/new" "$run/mail/support/Maildir/cur" "$run/mail/support/Maildir/tmp"
  [ -f "$run/dovecot/users" ] || echo "support:{PLAIN}support" > "$run/dovecot/users"
  chown -R mail:mail "$run/mail"
  sed "s#RUN#$run#g" "$top/stubs/dovecot/dovecot.conf" > "$run/dovecot/dovecot.conf"
  dovecot -c "$run/dovecot/dovecot.conf"
  wait_port 1110
fi

if ! port_open 25; then
  mkdir -p "$run/smtp/new" "$run/smtp/cur" "$run/smtp/tmp"
  nohup /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox "$run/smtp" > "$run/smtp.log" 2>&1 &
  wait_port 25
fi
