#!/usr/bin/env bash
# Serves a folder as an ASP.NET application on 127.0.0.1:PORT with fastcgi-mono-server4 behind nginx.
# Usage: serve.sh PORT FOLDER [FILE...]   (each FILE is added to the application: *.dll into bin/, others beside the folder's files)
# Runs in the foreground until it is stopped; stopping it stops both servers.
set -eu
port=$1; folder=$2; shift 2
run=$(mktemp -d /tmp/serve.XXXXXX)
app=$run/app
cp -rL "$folder" "$app"
mkdir -p "$app/bin"
for f in "$@"; do
  case "$f" in *.dll) cp "$f" "$app/bin/" ;; *) cp -rL "$f" "$app/" ;; esac
done
cat > "$run/nginx.conf" <<CONF
daemon off;
user root;
pid $run/nginx.pid;
error_log $run/nginx.log;
events {}
http {
  access_log off;
  client_body_temp_path $run/body;
  fastcgi_temp_path $run/fastcgi;
  proxy_temp_path $run/proxy;
  uwsgi_temp_path $run/uwsgi;
  scgi_temp_path $run/scgi;
  server {
    listen 127.0.0.1:$port;
    root $app;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass unix:$run/fcgi.sock;
    }
  }
}
CONF
fastcgi-mono-server4 --applications=/:"$app" --socket=unix:"$run/fcgi.sock" --printlog=false > "$run/fastcgi.log" 2>&1 &
fcgi=$!
nginx -c "$run/nginx.conf" &
web=$!
trap 'kill $web $fcgi 2>/dev/null; wait; rm -rf "$run"' EXIT INT TERM
wait -n $web $fcgi
