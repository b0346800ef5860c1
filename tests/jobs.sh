#!/usr/bin/env bash
# Starts the site (start.sh) on a database of its own, made from schema.sql and the rows below,
# checks the site's jobs over HTTP, stops the site and prints "N passed, N failed".
cd "$(dirname "$0")/.."
export SITE=$(mktemp -d) PORT=${TEST_PORT:-8181} FCGI_PORT=${TEST_FCGI_PORT:-9181}
db=$SITE/App_Data/AgencyLicense.db url=http://127.0.0.1:$PORT
mkdir "$SITE/App_Data" && sqlite3 "$db" < src/AgencyLicense/App_Data/schema.sql
sqlite3 "$db" "INSERT INTO beldelixAgencyLicenseDetails_T (SN,BrCode,AgencyName,CitizenshipNo,LicenseNo,IssuedDate,MobileNo,District,DOB,BCCode,AMCode,Gender)
  VALUES (1,'KTM','Himal Agency','C-101','L-9','2020-05-01','9800000001','Kaski','1990-01-02','BC1','AM1','M'),
         (2,'PKR','Tara Agency','C-202','L-10','2021-06-01','9800000002','Lalitpur','1985-07-08','BC2','AM2','F');
  INSERT INTO beldelixInsuranceGroups VALUES (0,'General'),(41,'Endowment'),(42,'Money Back'),(43,'Term');
  INSERT INTO beldelixProposalMaster (ProposalNo,BrCode,Name,SCName,GroupID,PolicyNo)
  VALUES (5001,'KTM','Sita Sharma','Gita Sharma',41,'P-77'),(5002,'PKR','Hari Thapa','Maya Thapa',42,'P-78');
  INSERT INTO beldelixUnderwriting VALUES (5001,'KTM'),(5002,'PKR');"
setsid bash start.sh > "$SITE/start.log" 2>&1 & site=$!
trap 'kill -- -$site; rm -rf "$SITE"' EXIT
until curl -sfo /dev/null "$url/"; do kill -0 $site 2>/dev/null || { cat "$SITE/start.log"; exit 1; }; sleep 1; done

get() { page=$(curl -sL "$url$1"); }
# post sends the form's anti-forgery token and cookie, as a browser does; a bare post sends neither
post() { local tok=$(curl -s -c "$SITE/cookies" "$url$1" | grep -o '__RequestVerificationToken" type="hidden" value="[^"]*' | cut -d'"' -f5)
         page=$(curl -sL -b "$SITE/cookies" -d "$2&__RequestVerificationToken=$tok" "$url$1"); }
has() { [[ "$page" == *"$1"* ]] || { echo "  no '$1' in: $page" | head -c 2000; echo; return 1; }; }

test_site_pages() {
    get / && has '<a href="/Agent/MainIndex">' &&
    get /Home/About && has '<title>About' && has 'Your application description page.' &&
    get /Home/Contact && has '<title>Contact' && has 'Your contact page.'
}

test_error_page() {
    get '/Agent/ProposalView?ProposalNo=abc' && has '<title>Error' && has 'An error occurred while processing your request.'
}

licence() { sqlite3 "$db" "SELECT BrCode,AgencyName,CitizenshipNo,Gender,FathersName,GrandFatherName,MobileNo,District,date(DOB),BCCode,AMCode,Remarks FROM beldelixAgencyLicenseDetails_T WHERE SN=$1"; }
edit='BrCode=BRT&AgencyName=Sagar+Agency&CitizenshipNo=C-303&Gender=F&FathersName=Ram&GrandFatherName=Hari&MobileNo=9811111111&District=Jhapa&DOB=1991-03-04&BCCode=BC9&AMCode=AM9&Remarks=moved'

test_agent_main_menu() {
    get /Agent/MainIndex && has 'href="/Agent">' && has 'href="/Agent/Underwriting">'
}

test_find_licence() {
    get /Agent/Index && has 'name="SN"' && [[ $page != *Enter* ]] &&
    get '/Agent/Index?SN=2&Btn=Find' && has 'Agency licence 2' && has 'Tara Agency'
}

test_unknown_or_empty_serial_no() {
    get '/Agent/Index?SN=9&Btn=Find' && has 'Enter Correct Serial No.' &&
    get '/Agent/Index?SN=&Btn=Find' && has 'Enter Correct Serial No.'
}

test_view_licence() {
    get '/Agent/AgencyView?SN=2' && has 'Tara Agency' && has 'C-202' && has 'L-10' && has '2021-06-01' && has '1985-07-08' &&
    has 'href="/Agent/EditAgency?SN=2"'
}

test_edit_licence() {
    get '/Agent/EditAgency?SN=1' && has 'value="Himal Agency"' && has 'value="1990-01-02"' &&
    page=$(curl -s -d "SN=1&$edit" "$url/Agent/EditAgency?SN=1") && has '<title>Error' && page=$(licence 1) && has 'Himal Agency' &&
    post /Agent/EditAgency "SN=1&$edit" && has 'Agency licence 1' && has 'Sagar Agency' &&
    page=$(licence 1) && has 'BRT|Sagar Agency|C-303|F|Ram|Hari|9811111111|Jhapa|1991-03-04|BC9|AM9|moved'
}

test_licence_cancel_changes_nothing() {
    local before=$(licence 2)
    post /Agent/EditAgency "SN=2&$edit&cnBtn=Cancel" && has 'Tara Agency' && page=$(licence 2) && has "$before"
}

test_licence_empty_required_field_saves_nothing() {
    local before=$(licence 2)
    post /Agent/EditAgency "SN=2&${edit/Sagar+Agency/}" && has 'The AgencyName field is required.' && has 'value="Jhapa"' &&
    page=$(licence 2) && has "$before"
}

proposals() { sqlite3 "$db" "SELECT ProposalNo,m.BrCode,Name,SCName,GroupID,u.BrCode FROM beldelixProposalMaster m JOIN beldelixUnderwriting u USING (ProposalNo)" | tr '\n' ' '; }

test_find_proposal() {
    get /Agent/Underwriting && has 'name="ProposalNo"' && [[ $page != *Enter* ]] &&
    get '/Agent/Underwriting?ProposalNo=5002&Btn=Find' && has 'Proposal 5002' && has 'Hari Thapa'
}

test_unknown_proposal_no() {
    get '/Agent/Underwriting?ProposalNo=9&Btn=Find' && has 'Enter Correct Proposal No.'
}

test_view_proposal() {
    get '/Agent/ProposalView?ProposalNo=5002' && has '<td>PKR</td>' && has 'Hari Thapa' && has 'Maya Thapa' && has '<td>42</td>' &&
    has 'P-78' && has 'href="/Agent/EditProposalMaster?ProposalNo=5002"'
}

test_proposal_group_list_has_0_41_42_and_own_selected() {
    get '/Agent/EditProposalMaster?ProposalNo=5002' && has 'value="Hari Thapa"' && has '<option value="0">General' &&
    has '<option value="41">' && has '<option selected="selected" value="42">' && [[ $page != *'"43"'* ]]
}

test_edit_proposal() {
    page=$(curl -s -d 'ProposalNo=5001&BrCode=BRT&Name=X&GroupID=0' "$url/Agent/EditProposalMaster?ProposalNo=5001") && has '<title>Error' &&
    page=$(proposals) && has '5001|KTM|Sita Sharma' &&
    post '/Agent/EditProposalMaster?ProposalNo=5001' 'ProposalNo=5001&BrCode=BRT&Name=Sita+K&SCName=Gita+K&GroupID=0' &&
    has 'Proposal 5001' && has 'Sita K' && page=$(proposals) && has '5001|BRT|Sita K|Gita K|0|BRT 5002|PKR|Hari Thapa|Maya Thapa|42|PKR'
}

test_proposal_cancel_changes_nothing() {
    local before=$(proposals)
    post '/Agent/EditProposalMaster?ProposalNo=5002' 'ProposalNo=5002&BrCode=X&Name=X&SCName=X&GroupID=0&cnBtn=Cancel' &&
    has 'Proposal 5002' && page=$(proposals) && has "$before"
}

test_proposal_empty_brcode_saves_nothing() {
    local before=$(proposals)
    post '/Agent/EditProposalMaster?ProposalNo=5002' 'ProposalNo=5002&BrCode=&Name=Hari+T&SCName=X&GroupID=41' &&
    has 'The BrCode field is required.' && has 'value="Hari T"' && has '<option selected="selected" value="41">' &&
    page=$(proposals) && has "$before"
}

pass=0 fail=0
for t in $(declare -F | awk '$3 ~ /^test_/ {print $3}'); do
    if $t; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $t"; fi
done
echo "$pass passed, $fail failed"
[ $fail = 0 ]
