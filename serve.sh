#!/bin/bash
# Starts the site: fastcgi-mono-server4 for the web root Brirelix/ behind nginx with basic
# authentication over stubs/htpasswd.
# Usage: ./serve.sh [port (8080)] [data folder (a fresh copy of stubs/data)]
# WEBROOT in the environment serves another copy of the web root. Ctrl-C or SIGTERM stops both.
set -e
here=$(cd "$(dirname "$0")" && pwd)
port=${1:-8080}
work=${2:-}
webroot=${WEBROOT:-$here/Brirelix}
if [ -z "$work" ]; then
	work=$(mktemp -d /tmp/brirelix.XXXXXX)
	cp -r "$here/stubs/data/." "$work/"
fi
work=$(cd "$work" && pwd)
mkdir -p "$work/nginx"
export BRIRELIX="$work"

cat > "$work/nginx/nginx.conf" <<CONF
user root root;
daemon off;
pid $work/nginx/nginx.pid;
error_log $work/nginx/error.log;
events {}
http {
	access_log $work/nginx/access.log;
	client_body_temp_path $work/nginx/body;
	fastcgi_temp_path $work/nginx/fastcgi;
	proxy_temp_path $work/nginx/proxy;
	uwsgi_temp_path $work/nginx/uwsgi;
	scgi_temp_path $work/nginx/scgi;
	client_max_body_size 20m;
	charset utf-8;
	server {
		listen 127.0.0.1:$port;
		root $webroot;
		auth_basic "Brirelix";
		auth_basic_user_file $here/stubs/htpasswd;
		location / {
			index Inbox.aspx;
			include /etc/nginx/fastcgi_params;
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_param PATH_INFO "";
			fastcgi_param REMOTE_USER \$remote_user;
			fastcgi_pass unix:$work/nginx/fastcgi.sock;
		}
	}
}
CONF

fastcgi-mono-server4 /applications=/:"$webroot" /socket=unix:"$work/nginx/fastcgi.sock" \
	/logfile="$work/fastcgi.log" > "$work/fastcgi.out" 2>&1 &
mono_pid=$!
nginx -c "$work/nginx/nginx.conf" 2> >(grep -v '"user" directive' >&2) &
nginx_pid=$!
trap 'kill $mono_pid $nginx_pid 2>/dev/null; wait; exit 0' INT TERM
echo "Brirelix: http://127.0.0.1:$port/Inbox.aspx (data in $work)"
wait
