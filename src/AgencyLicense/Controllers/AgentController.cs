/*
 * Lets users look up agency license records by serial number and proposals by proposal number,
 * then view and edit them with Dapper queries against the DefaultConnection database. Index and
 * Underwriting are search pages: when a button value is posted, they check that the key exists and
 * redirect to AgencyView or ProposalView. The edit actions are reached from those view pages. Each
 * GET edit action loads one row into the form. Each POST either cancels back to the view page or,
 * if validation passes, writes selected columns and redirects back. Every action opens and
 * disposes its own connection.
 */
using AgencyLicense.Models;
using Dapper;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace AgencyLicense.Controllers
{
    public class AgentController : Controller
    {

        public ActionResult MainIndex()
        {
            return View();
        }

        // GET: Agent
        public ActionResult Index(string Btn,int? SN, int? stat)
        {
            int? id;
            // The lookup only checks that the row exists. When no row matches, SingleOrDefault
            // returns null and reading .SN throws; a duplicate SN or a connection failure also
            // throws. Each of these cases lands in the catch and sets stat to 1. A null SN
            // compares as SQL NULL and matches nothing, so it fails the same way.
            try
            {
                using (IDbConnection dbConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    id = dbConnection.Query<beldelixAgencyLicenseDetails_T>("Select SN from beldelixAgencyLicenseDetails_T where SN=@SN", new { SN = SN }).SingleOrDefault().SN;
                }
            }
            catch(Exception)
            {
                stat = 1;
            }
            
                
            
            // Btn is null on the first visit, so the empty search form is shown without an error.
            // A stat of 1 supplied by the request also produces the error message.
            if (Btn != null)                                     
            {
                if(stat==1)
                {
                    beldelixAgencyLicenseDetails_T cl = new beldelixAgencyLicenseDetails_T();
                    cl.ErrorDetail = "Enter Correct Serial No.";
                    return View(cl);
                }
                return RedirectToAction("AgencyView", new { SN = SN });
            }

            return View();
        }

        /// <summary>
        /// SingleOrDefault returns null when no row has this SN, so the view then receives a null
        /// model; the instance created first is always replaced.
        /// </summary>
        public ActionResult AgencyView(int? SN)
        {
            beldelixAgencyLicenseDetails_T al = new beldelixAgencyLicenseDetails_T();
            using (IDbConnection dbConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
                al = dbConnection.Query<beldelixAgencyLicenseDetails_T>("Select * from beldelixAgencyLicenseDetails_T where SN=@SN", new { SN = SN }).SingleOrDefault();
            }
                
            return View(al);
        }

        /// <summary>
        /// Loads the same single row as AgencyView to fill the edit form.
        /// </summary>
        [HttpGet]
        public ActionResult EditAgency(int? SN)
        {
            beldelixAgencyLicenseDetails_T al = new beldelixAgencyLicenseDetails_T();
            using (IDbConnection dbConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
                al = dbConnection.Query<beldelixAgencyLicenseDetails_T>("Select * from beldelixAgencyLicenseDetails_T where SN=@SN", new { SN = SN }).SingleOrDefault();
                
            }
            return View(al);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EditAgency(beldelixAgencyLicenseDetails_T al, string cnBtn)
        {
            // A non-null cancel button value returns to the detail page before validation runs, so
            // nothing is saved.
            if (cnBtn != null)
            {
                return RedirectToAction("AgencyView", new { SN = al.SN });
            }


            // Validity comes from the Required attributes on the model; any missing required field
            // skips the update.
            if (ModelState.IsValid)
            {
                using (IDbConnection dbConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    // Only the listed columns are written, so the license, training, import and
                    // cancellation fields keep their stored values. Dapper's Query runs the
                    // statement immediately and its empty result is discarded.
                    dbConnection.Query<beldelixAgencyLicenseDetails_T>
                    ("UPDATE beldelixAgencyLicenseDetails_T SET " +
                    "BrCode = @BrCode," +
                    "AgencyName=@AgencyName," +
                    "CitizenshipNo = @CitizenshipNo," +
                    "Gender = @Gender ," +
                    "FathersName=@FathersName ," +
                    "GrandFatherName = @GrandFatherName," +
                    "MobileNo=@MobileNo ," +
                    "District = @District," +
                    "DOB=@DOB ," +
                    "BCCode = @BCCode," +
                    "AMCode=@AMCode," +
                    "Remarks=@Remarks   " +
                    "WHERE SN = @SN"
                    ,new
                    {
                        al.BrCode,
                        al.AgencyName,
                        al.CitizenshipNo,
                        al.Gender,
                        al.FathersName,
                        al.GrandFatherName,
                        al.MobileNo,
                        al.District,
                        al.DOB,
                        al.BCCode,
                        al.AMCode,
                        al.Remarks,
                        al.SN,
                    });
                }

                return RedirectToAction("AgencyView", new { SN = al.SN });
            }
            // No model object is passed, so the form fields are redisplayed from the posted
            // ModelState values along with the validation messages.
            return View();
        }

        public ActionResult Underwriting(string Btn, string ProposalNo, int? stat)
        {
            string id;
            // Same existence check as Index, keyed on the proposal number string.
            try
            {
                using (IDbConnection dbConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    id = dbConnection.Query<beldelixProposalMaster>("Select ProposalNo from beldelixProposalMaster where ProposalNo=@ProposalNo", new { ProposalNo = ProposalNo }).SingleOrDefault().ProposalNo;
                }
            }
            catch (Exception)
            {
                stat = 1;
            }



            if (Btn != null)                                     
            {
                if (stat == 1)
                {
                    beldelixProposalMaster cl = new beldelixProposalMaster();
                    cl.ErrorDetail = "Enter Correct Proposal No.";
                    return View(cl);
                }
                return RedirectToAction("ProposalView", new { ProposalNo = ProposalNo });
            }

            return View();
        }

        public ActionResult ProposalView(string ProposalNo)
        {
            // Convert.ToInt32 turns a null string into 0 and throws FormatException on non-numeric
            // text. Leading zeros drop, so "00123" queries ProposalNo 123.
            int InProposalNo = Convert.ToInt32(ProposalNo);
            beldelixProposalMaster pm = new beldelixProposalMaster();
            using (IDbConnection dbConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
                // Only six columns are selected, so ErrorDetail stays null.
                pm = dbConnection.Query<beldelixProposalMaster>
                    ("Select BrCode,Name,SCName,GroupID,ProposalNo,PolicyNo from beldelixProposalMaster where ProposalNo=@teProposalNo", 
                    new { teProposalNo = InProposalNo}).SingleOrDefault();
            }
            return View(pm);
        }

        [HttpGet]
        public ActionResult EditProposalMaster(string ProposalNo)
        {
            int InProposalNo = Convert.ToInt32(ProposalNo);
            beldelixProposalMaster pm = new beldelixProposalMaster();
            using (IDbConnection dbConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
                pm = dbConnection.Query<beldelixProposalMaster>
                    ("Select BrCode,Name,SCName,GroupID,ProposalNo,PolicyNo from beldelixProposalMaster where ProposalNo=@teProposalNo",
                    new { teProposalNo = InProposalNo }).SingleOrDefault();
            }
            // The group dropdown is limited to GroupIDs 0, 41 and 42. The SelectList preselects
            // the proposal's current group and is stored under the same key as the model's GroupID
            // property.
            List<beldelixInsuranceGroups> GroupList = new List<beldelixInsuranceGroups>();
            using (IDbConnection dbConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
                GroupList = dbConnection.Query<beldelixInsuranceGroups>("Select GroupID,Group_Name From beldelixInsuranceGroups where GroupID in (0,41,42)").ToList();
            }
            ViewBag.GroupID = new SelectList(GroupList, "GroupID", "Group_Name", pm.GroupID);
            return View(pm);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EditProposalMaster(beldelixProposalMaster pm, string cnBtn)
        {
            // The dropdown list is built first because the form that is redisplayed on invalid
            // input needs it as well.
            List<beldelixInsuranceGroups> GroupList = new List<beldelixInsuranceGroups>();
            using (IDbConnection dbConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
                GroupList = dbConnection.Query<beldelixInsuranceGroups>("Select GroupID,Group_Name From beldelixInsuranceGroups where GroupID in (0,41,42)").ToList();
            }
            ViewBag.GroupID = new SelectList(GroupList, "GroupID", "Group_Name", pm.GroupID);

            // The conversion runs before the cancel check, so ProposalNo must be numeric or null
            // even when cancelling.
            int InProposalNo = Convert.ToInt32(pm.ProposalNo);
            if (cnBtn != null)
            {
                return RedirectToAction("ProposalView", new { ProposalNo = pm.ProposalNo });
            }

            if (ModelState.IsValid)
            {
                using (IDbConnection dbConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    // Both updates share one connection but no transaction, so if the second one
                    // fails the first stays applied.
                    dbConnection.Query<beldelixProposalMaster>
                    ("UPDATE beldelixProposalMaster SET " +
                    "BrCode = @BrCode," +
                    "Name = @Name," +
                    "SCName=@SCName,"+
                    "GroupID = @GroupID " +
                    "WHERE ProposalNo = @teProposalNo"
                    , new
                    {
                        pm.BrCode,
                        pm.Name,
                        pm.SCName,
                        pm.GroupID,
                        teProposalNo = InProposalNo,
                    });

                    // Copies the new branch code onto the underwriting rows of the same proposal,
                    // keeping them in step with the master record.
                    dbConnection.Query<beldelixUnderwriting>
                        ("UPDATE beldelixUnderwriting SET " +
                        "BrCode = @BrCode " +
                        "WHERE ProposalNo = @teProposalNo"
                        , new
                        {
                            pm.BrCode,
                            teProposalNo = InProposalNo,
                        });
                }

                return RedirectToAction("ProposalView", new { ProposalNo = pm.ProposalNo });
            }
            return View();
        }
    }
}
