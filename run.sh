#!/usr/bin/env bash
# bash run.sh start: builds the site and its stand-ins and serves it on http://127.0.0.1:8080/ until stopped.
# bash run.sh test: the same on fresh data, then runs the tests and stops what it started.
set -euo pipefail
cd "$(dirname "$0")"
mode=${1:-start}
dotnet build src/MyWebApi -nologo -v q
dotnet build stubs/SqlServer -nologo -v q
mkdir -p run/tmp
data=run/data
if [ "$mode" = test ]; then data=run/test-data; rm -rf "$data"; fi

pids=()
stop() { kill "${pids[@]}" 2>/dev/null || true; wait 2>/dev/null || true; }
trap stop EXIT
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$data" src/MyWebApi/App_Data > run/sqlserver.log 2>&1 & pids+=($!)
python3 -u -m smtpd -n -c DebuggingServer 127.0.0.1:2525 > run/smtp.log 2>&1 & pids+=($!)
fastcgi-mono-server4 /applications=/:"$PWD/src/MyWebApi" /socket=tcp:127.0.0.1:9000 > run/fastcgi.log 2>&1 & pids+=($!)
nginx -p "$PWD/" -c host/nginx.conf & pids+=($!)
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/api/Homes && break; sleep 1; done

if [ "$mode" = test ]; then
  SITE_ROOT="$PWD/src/MyWebApi" SMTP_LOG="$PWD/run/smtp.log" dotnet test tests/MyWebApi.Tests -nologo
else
  echo "Serving http://127.0.0.1:8080/ (Ctrl-C stops)"
  wait
fi
