#!/usr/bin/env bash
# Starts the web site on http://127.0.0.1:${PORT:-8080}/ until stopped: builds it if needed, makes
# App_Data/HOACRM.db from App_Data/HOACRM.sql and the sign-in stand-in's administrator
# (admin / admin123, roles Administrators and PropertyManagers) when they are absent, then runs
# fastcgi-mono-server4 behind nginx, with the SMTP stand-in writing mail to App_Data/Mail.
# SITE_DIR serves another copy of src/; FCGI_PORT sets the port between nginx and Mono, and
# SMTP_PORT the stand-in's port (the one in the site's Web.config).
set -e
here=$(cd "$(dirname "$0")" && pwd)
site=${SITE_DIR:-$here/src}
port=${PORT:-8080}
fcgi_port=${FCGI_PORT:-9000}

[ -f "$site/bin/MVCWeb.dll" ] || dotnet build "$here/src/MVCWeb.csproj"
[ -f "$site/App_Data/HOACRM.db" ] || sqlite3 "$site/App_Data/HOACRM.db" < "$site/App_Data/HOACRM.sql"
if [ ! -f "$site/App_Data/membership.tsv" ]; then
    hash=$(printf '%s' admin123 | sha256sum | cut -d' ' -f1)
    printf 'user\tadmin\t%s\tadmin@melvetor.example\t%s\t0\nrole\tadmin\tAdministrators\nrole\tadmin\tPropertyManagers\n' \
        "$hash" "$(cat /proc/sys/kernel/random/uuid)" > "$site/App_Data/membership.tsv"
fi

run=$(mktemp -d)
sed -e "s|@PORT@|$port|; s|@FCGI_PORT@|$fcgi_port|; s|@ROOT@|$site|; s|@RUN@|$run|" "$here/nginx.conf" > "$run/nginx.conf"
nginx -c "$run/nginx.conf" -p "$run" &
nginx_pid=$!
python3 "$here/../stubs/smtp_sink.py" "${SMTP_PORT:-2525}" "$site/App_Data/Mail" &
smtp_pid=$!
trap 'kill $nginx_pid $smtp_pid 2>/dev/null; rm -rf "$run"' EXIT
cd "$site"
MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$fcgi_port
