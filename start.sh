#!/usr/bin/env bash
# Builds the module, creates the database from the schema and sample rows when it is missing, and
# serves the site on 127.0.0.1 with fastcgi-mono-server4 behind nginx until stopped (Ctrl-C).
# Settings (environment): PORT (the site, default 8080), FASTCGI_PORT (default PORT+1),
# WEB_ROOT (default zalneRel.Web/src), RUN_DIR (nginx's files, default .run), NO_BUILD=1 to skip the build.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
web=${WEB_ROOT:-$here/zalneRel.Web/src}
port=${PORT:-8080}
fport=${FASTCGI_PORT:-$((port + 1))}
run=${RUN_DIR:-$here/.run}

[ -n "${NO_BUILD:-}" ] || dotnet build "$here/zalneRel.Web/zalneRel.Web.csproj" -nologo -v q
ln -sfn "$here/stubs" "$web/stubs"
mkdir -p "$web/App_Data" "$run"
db="$web/App_Data/estimate.db"
[ -f "$db" ] || cat "$here/zalneRel.Web/db/schema.sql" "$here/zalneRel.Web/db/sample.sql" | sqlite3 "$db"

cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log $run/access.log;
    client_body_buffer_size 1m;  # as client_max_body_size: a posted body stays in memory, not in a file the workers may not reach
    client_body_temp_path $run/body;
    fastcgi_temp_path $run/fastcgi;
    proxy_temp_path $run/proxy;
    uwsgi_temp_path $run/uwsgi;
    scgi_temp_path $run/scgi;
    server {
        listen 127.0.0.1:$port;
        root $web;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$fport;
        }
    }
}
CONF

fastcgi-mono-server4 /applications=/:"$web"/ /socket=tcp:127.0.0.1:"$fport" &
host=$!
trap 'kill $host 2>/dev/null' EXIT
echo "Serving on http://127.0.0.1:$port/ - sign in and open the list:"
echo "http://127.0.0.1:$port/stubs/SignIn.aspx?UserNo=U001&UserName=%E7%8E%8B%E5%A4%A7%E6%98%8E&UnitNo=D01&Year=115&ReturnUrl=/FrmzalneRel_cysalinEstimate/Default.aspx%3FMenuID%3DM001"
nginx -c "$run/nginx.conf" -p "$run"
