#!/usr/bin/env bash
# Stops what scripts/start.sh started.
root=$(cd "$(dirname "$0")/.." && pwd)
run=$root/.run
[ -f "$run/nginx/nginx.pid" ] && nginx -c "$run/nginx/nginx.conf" -p "$run/nginx" -s stop 2>/dev/null
for p in fastcgi smtp html2pdf mysqld; do
  [ -f "$run/$p.pid" ] && kill "$(cat "$run/$p.pid")" 2>/dev/null
  rm -f "$run/$p.pid"
done
pkill -f "fastcgi-mono-server4.*$root" 2>/dev/null
sleep 2
exit 0
