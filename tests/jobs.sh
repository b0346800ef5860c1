#!/usr/bin/env bash
# Starts the site (start.sh) on a database of its own, made from schema.sql and the rows below,
# checks the jobs of JOBS.md over HTTP, stops the site and prints "N passed, N failed".
cd "$(dirname "$0")/.."
export SITE=$(mktemp -d) PORT=${TEST_PORT:-8181} FCGI_PORT=${TEST_FCGI_PORT:-9181}
db=$SITE/App_Data/AgencyLicense.db url=http://127.0.0.1:$PORT
mkdir "$SITE/App_Data" && sqlite3 "$db" < src/AgencyLicense/App_Data/schema.sql
setsid bash start.sh > "$SITE/start.log" 2>&1 & site=$!
trap 'kill -- -$site; rm -rf "$SITE"' EXIT
until curl -sfo /dev/null "$url/"; do kill -0 $site 2>/dev/null || { cat "$SITE/start.log"; exit 1; }; sleep 1; done

get() { page=$(curl -s "$url$1"); }
has() { [[ "$page" == *"$1"* ]] || { echo "  no '$1' in: $page" | head -c 2000; echo; return 1; }; }

test_J1_site_pages() {
    get / && has '<a href="/Agent/MainIndex">' &&
    get /Home/About && has '<title>About' && has 'Your application description page.' &&
    get /Home/Contact && has '<title>Contact' && has 'Your contact page.'
}

test_J9_error_page() {
    get '/Agent/ProposalView?ProposalNo=abc' && has '<title>Error' && has 'An error occurred while processing your request.'
}

pass=0 fail=0
for t in $(declare -F | awk '$3 ~ /^test_/ {print $3}'); do
    if $t; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $t"; fi
done
echo "$pass passed, $fail failed"
[ $fail = 0 ]
