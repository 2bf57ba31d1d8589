#!/usr/bin/env bash
# Installs what is missing (as root), builds NorvoVio, and starts MariaDB with the schema, the local
# SMTP server, the HTML-to-PDF stand-in, and the application (fastcgi-mono-server4 behind nginx) on 127.0.0.1. Stop with scripts/stop.sh.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
app=$root/src/NorvoVio/NorvoVio
run=$root/.run
APP_PORT=8080 DB_PORT=3307 SMTP_PORT=2525 FCGI_PORT=9000 PDF_PORT=8090

packages="mono-complete mono-fastcgi-server4 nginx-light mariadb-server python3-aiosmtpd libgdiplus weasyprint poppler-utils"
missing=$(for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi

dotnet build "$app/NorvoVio.csproj" -nologo -v q
mkdir -p "$run" "$app/files"

# MariaDB, loaded with the schema on first start
if [ ! -d "$run/db/mysql" ]; then
  mkdir -p "$run/db"
  mariadb-install-db --datadir="$run/db" --user=root --auth-root-authentication-method=normal --skip-test-db >/dev/null
  fresh=1
fi
mariadbd --datadir="$run/db" --socket="$run/mysqld.sock" --port=$DB_PORT --bind-address=127.0.0.1 --user=root \
  --pid-file="$run/mysqld.pid" --log-error="$run/mysqld.log" >/dev/null 2>&1 &
for i in $(seq 60); do mariadb -uroot --socket="$run/mysqld.sock" -e 'select 1' >/dev/null 2>&1 && break; sleep 1; done
if [ "${fresh:-}" = 1 ]; then
  mariadb -uroot --socket="$run/mysqld.sock" <<SQL
CREATE DATABASE norvovio;
CREATE USER 'norvovio'@'127.0.0.1' IDENTIFIED BY 'norvovio';
GRANT ALL ON norvovio.* TO 'norvovio'@'127.0.0.1';
SQL
  mariadb -uroot --socket="$run/mysqld.sock" norvovio < "$app/App_Data/schema.sql"
fi

# SMTP server keeping each message as a file in .run/Maildir/new
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:$SMTP_PORT -c aiosmtpd.handlers.Mailbox "$run/Maildir" >"$run/smtp.log" 2>&1 &
echo $! > "$run/smtp.pid"

# The stand-in for the HTML-to-PDF web service (stubs/html2pdf.py, weasyprint)
/usr/bin/python3 "$root/stubs/html2pdf.py" $PDF_PORT >"$run/html2pdf.log" 2>&1 &
echo $! > "$run/html2pdf.pid"

# The application: fastcgi-mono-server4 behind nginx
mkdir -p "$run/tmp" "$run/nginx"
TMPDIR="$run/tmp" fastcgi-mono-server4 /applications=/:"$app" /socket=tcp:127.0.0.1:$FCGI_PORT >"$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
cat > "$run/nginx/nginx.conf" <<CONF
pid $run/nginx/nginx.pid;
error_log $run/nginx/error.log;
events {}
http {
  access_log off;
  client_body_temp_path $run/nginx/body;
  fastcgi_temp_path $run/nginx/fastcgi;
  proxy_temp_path $run/nginx/proxy;
  uwsgi_temp_path $run/nginx/uwsgi;
  scgi_temp_path $run/nginx/scgi;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$APP_PORT;
    root $app;
    location / {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_read_timeout 300;
    }
  }
}
CONF
nginx -c "$run/nginx/nginx.conf" -p "$run/nginx"

# the first request compiles the views: wait until the login page answers
for i in $(seq 120); do
  curl -fs -o /dev/null "http://127.0.0.1:$APP_PORT/Login/Login" && break; sleep 2
done
curl -fs -o /dev/null "http://127.0.0.1:$APP_PORT/Login/Login" || { echo "NorvoVio did not start; see $run/fastcgi.log" >&2; exit 1; }
echo "NorvoVio is serving at http://127.0.0.1:$APP_PORT/"
