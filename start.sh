#!/usr/bin/env bash
# Builds AgencyLicense and serves it on http://127.0.0.1:$PORT/ (default 8080): fastcgi-mono-server4 on
# $FCGI_PORT (default 9000) behind nginx. SITE serves a copy of the site folder instead (the tests use one).
set -e
cd "$(dirname "$0")"
src=$PWD/src/AgencyLicense SITE=${SITE:-$src} PORT=${PORT:-8080} FCGI_PORT=${FCGI_PORT:-9000}
dotnet build "$src" -nologo -v q
[ "$SITE" = "$src" ] || cp -rn "$src/." "$SITE"
[ -f "$SITE/App_Data/AgencyLicense.db" ] || sqlite3 "$SITE/App_Data/AgencyLicense.db" < "$src/App_Data/schema.sql"
run=$(mktemp -d)
sed "s|SITE|$SITE|; s|FCGI_PORT|$FCGI_PORT|; s|PORT|$PORT|" nginx.conf > "$run/nginx.conf"
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$FCGI_PORT &
trap 'kill $!; rm -rf "$run"' EXIT
echo "AgencyLicense: http://127.0.0.1:$PORT/"
nginx -c "$run/nginx.conf" -p "$run"
