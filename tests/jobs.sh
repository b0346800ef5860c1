#!/usr/bin/env bash
# Starts the site (start.sh) on a database of its own, made from schema.sql and the rows below,
# checks the jobs of JOBS.md over HTTP, stops the site and prints "N passed, N failed".
cd "$(dirname "$0")/.."
export SITE=$(mktemp -d) PORT=${TEST_PORT:-8181} FCGI_PORT=${TEST_FCGI_PORT:-9181}
db=$SITE/App_Data/AgencyLicense.db url=http://127.0.0.1:$PORT
mkdir "$SITE/App_Data" && sqlite3 "$db" < src/AgencyLicense/App_Data/schema.sql
sqlite3 "$db" "INSERT INTO beldelixAgencyLicenseDetails_T (SN,BrCode,AgencyName,CitizenshipNo,LicenseNo,IssuedDate,MobileNo,District,DOB,BCCode,AMCode,Gender)
  VALUES (1,'KTM','Himal Agency','C-101','L-9','2020-05-01','9800000001','Kaski','1990-01-02','BC1','AM1','M'),
         (2,'PKR','Tara Agency','C-202','L-10','2021-06-01','9800000002','Lalitpur','1985-07-08','BC2','AM2','F');"
setsid bash start.sh > "$SITE/start.log" 2>&1 & site=$!
trap 'kill -- -$site; rm -rf "$SITE"' EXIT
until curl -sfo /dev/null "$url/"; do kill -0 $site 2>/dev/null || { cat "$SITE/start.log"; exit 1; }; sleep 1; done

get() { page=$(curl -sL "$url$1"); }
post() { page=$(curl -sL -d "$2" "$url$1"); }
has() { [[ "$page" == *"$1"* ]] || { echo "  no '$1' in: $page" | head -c 2000; echo; return 1; }; }

test_J1_site_pages() {
    get / && has '<a href="/Agent/MainIndex">' &&
    get /Home/About && has '<title>About' && has 'Your application description page.' &&
    get /Home/Contact && has '<title>Contact' && has 'Your contact page.'
}

test_J9_error_page() {
    get '/Agent/ProposalView?ProposalNo=abc' && has '<title>Error' && has 'An error occurred while processing your request.'
}

licence() { sqlite3 "$db" "SELECT BrCode,AgencyName,CitizenshipNo,Gender,FathersName,GrandFatherName,MobileNo,District,date(DOB),BCCode,AMCode,Remarks FROM beldelixAgencyLicenseDetails_T WHERE SN=$1"; }
edit='BrCode=BRT&AgencyName=Sagar+Agency&CitizenshipNo=C-303&Gender=F&FathersName=Ram&GrandFatherName=Hari&MobileNo=9811111111&District=Jhapa&DOB=1991-03-04&BCCode=BC9&AMCode=AM9&Remarks=moved'

test_J2_agent_main_menu() {
    get /Agent/MainIndex && has 'href="/Agent">' && has 'href="/Agent/Underwriting">'
}

test_J3_find_licence() {
    get /Agent/Index && has 'name="SN"' && [[ $page != *Enter* ]] &&
    get '/Agent/Index?SN=2&Btn=Find' && has 'Agency licence 2' && has 'Tara Agency'
}

test_J3_unknown_or_empty_serial_no() {
    get '/Agent/Index?SN=9&Btn=Find' && has 'Enter Correct Serial No.' &&
    get '/Agent/Index?SN=&Btn=Find' && has 'Enter Correct Serial No.'
}

test_J4_view_licence() {
    get '/Agent/AgencyView?SN=2' && has 'Tara Agency' && has 'C-202' && has 'L-10' && has '2021-06-01' && has '1985-07-08' &&
    has 'href="/Agent/EditAgency?SN=2"'
}

test_J5_edit_licence() {
    get '/Agent/EditAgency?SN=1' && has 'value="Himal Agency"' && has 'value="1990-01-02"' &&
    post /Agent/EditAgency "SN=1&$edit" && has 'Agency licence 1' && has 'Sagar Agency' &&
    page=$(licence 1) && has 'BRT|Sagar Agency|C-303|F|Ram|Hari|9811111111|Jhapa|1991-03-04|BC9|AM9|moved'
}

test_J5_cancel_changes_nothing() {
    local before=$(licence 2)
    post /Agent/EditAgency "SN=2&$edit&cnBtn=Cancel" && has 'Tara Agency' && page=$(licence 2) && has "$before"
}

test_J5_empty_required_field_saves_nothing() {
    local before=$(licence 2)
    post /Agent/EditAgency "SN=2&${edit/Sagar+Agency/}" && has 'The AgencyName field is required.' && has 'value="Jhapa"' &&
    page=$(licence 2) && has "$before"
}

pass=0 fail=0
for t in $(declare -F | awk '$3 ~ /^test_/ {print $3}'); do
    if $t; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $t"; fi
done
echo "$pass passed, $fail failed"
[ $fail = 0 ]
