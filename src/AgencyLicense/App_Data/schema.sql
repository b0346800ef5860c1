CREATE TABLE beldelixAgencyLicenseDetails_T (
    SN int PRIMARY KEY, BrCode varchar(10), AgencyName varchar(100), CitizenshipNo varchar(50),
    LicenseNo varchar(50), IssuedDate date, RenewedDate date, ExpiryDate date, BimaSamitiReceipt varchar(50),
    ApprovedBy varchar(50), FathersName varchar(100), AgencyCode varchar(50), MobileNo varchar(20),
    District varchar(50), GrandFatherName varchar(100), Remarks varchar(500), DOB date, BCCode varchar(20),
    AMCode varchar(20), Training_StartDate date, Training_EndDate date, Training_Place varchar(100),
    ImportedBy varchar(50), ImportedDate datetime, ImportTrId varchar(50), Recommend_By varchar(50),
    Recommend_Date date, IsCanceled char(1), Canceled_Reason varchar(200), Gender char(1),
    Renew_Applied_Date date, DtReceivedFrom_Bimasamiti date);
CREATE TABLE beldelixProposalMaster (
    ProposalNo int PRIMARY KEY, BrCode varchar(10), SCName varchar(100), GroupID int, Name varchar(100),
    PolicyNo varchar(50));
CREATE TABLE beldelixInsuranceGroups (GroupID int PRIMARY KEY, Group_Name varchar(100));
CREATE TABLE beldelixUnderwriting (ProposalNo int, BrCode varchar(10));
