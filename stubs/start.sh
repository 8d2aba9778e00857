#!/bin/bash
# Starts the SQL Server stand-in (not SQL Server): a PostgreSQL cluster of its own, the schema of
# schema.sql in a fresh database, and the TDS listener on localhost,14330 (the port of App.config).
set -e
here="$(cd "$(dirname "$0")" && pwd)"
run="${STANDIN_DIR:-/tmp/backend-standin}"
pgport=54330
port=14330
pgbin="$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)"
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

mkdir -p "$run"
[ "$(id -u)" = 0 ] && chown postgres "$run"
if [ -f "$run/standin.pid" ]; then kill "$(cat "$run/standin.pid")" 2>/dev/null || true; rm -f "$run/standin.pid"; sleep 1; fi
if [ ! -d "$run/pgdata" ]; then as_pg "$pgbin/initdb" -D "$run/pgdata" --auth=trust -U postgres >/dev/null; fi
if ! as_pg "$pgbin/pg_ctl" -D "$run/pgdata" status >/dev/null 2>&1; then
  as_pg "$pgbin/pg_ctl" -D "$run/pgdata" -o "-p $pgport -k $run -c listen_addresses=''" -l "$run/postgres.log" -w start >/dev/null
fi
psql="psql -h $run -p $pgport -U postgres -q -v ON_ERROR_STOP=1"
$psql -c "drop database if exists standin with (force)" -c "create database standin" >/dev/null
$psql -d standin -f "$here/schema.sql" >/dev/null

dotnet build "$here/SqlServerStandIn/SqlServerStandIn.csproj" -c Release -o "$run/bin" -v quiet -nologo >/dev/null
nohup dotnet "$run/bin/SqlServerStandIn.dll" $port "Host=$run;Port=$pgport;Username=postgres;Database=standin" >"$run/standin.log" 2>&1 &
echo $! > "$run/standin.pid"
for i in $(seq 1 50); do
  if (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then echo "SQL Server stand-in ready on localhost,$port"; exit 0; fi
  sleep 0.2
done
echo "SQL Server stand-in did not start; see $run/standin.log" >&2
exit 1
