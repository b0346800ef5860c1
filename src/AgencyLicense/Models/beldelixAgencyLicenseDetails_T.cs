/*
 * Holds one agency license row, filled by Dapper through column-name matching, and carries the
 * form values posted to EditAgency.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace AgencyLicense.Models
{
    public class beldelixAgencyLicenseDetails_T
    {
        /// <summary>
        /// Nullable, so an absent serial number binds as null instead of 0.
        /// </summary>
        public Int32? SN { get; set; }
        /// <summary>
        /// The Required attributes on BrCode, AgencyName, CitizenshipNo, MobileNo, District, DOB,
        /// BCCode and AMCode decide ModelState.IsValid in the EditAgency post.
        /// </summary>
        [Required]
        public String BrCode { get; set; }
        [Required]
        public String AgencyName { get; set; }
        [Required]
        public String CitizenshipNo { get; set; }
        public String LicenseNo { get; set; }
        public DateTime? IssuedDate { get; set; }
        public DateTime? RenewedDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public String BimaSamitiReceipt { get; set; }
        public String ApprovedBy { get; set; }
        public String FathersName { get; set; }
        public String AgencyCode { get; set; }
        [Required]
        public String MobileNo { get; set; }
        [Required]
        public String District { get; set; }
        public String GrandFatherName { get; set; }
        public String Remarks { get; set; }
        /// <summary>
        /// Non-nullable and formatted as yyyy-MM-dd in edit mode, which matches the value format an
        /// HTML date input expects.
        /// </summary>
        [Required]
        [DataType(DataType.Date)]
        [DisplayFormat(DataFormatString = "{0:yyyy-MM-dd}", ApplyFormatInEditMode = true)]
        public DateTime DOB { get; set; }
        [Required]
        public String BCCode { get; set; }
        [Required]
        public String AMCode { get; set; }
        public DateTime? Training_StartDate { get; set; }
        public DateTime? Training_EndDate { get; set; }
        public String Training_Place { get; set; }
        public String ImportedBy { get; set; }
        public DateTime? ImportedDate { get; set; }
        public String ImportTrId { get; set; }
        public String Recommend_By { get; set; }
        public DateTime? Recommend_Date { get; set; }
        public Char? IsCanceled { get; set; }
        public String Canceled_Reason { get; set; }
        /// <summary>
        /// A single character, written back by the EditAgency update.
        /// </summary>
        public Char? Gender { get; set; }
        public DateTime? Renew_Applied_Date { get; set; }
        public DateTime? DtReceivedFrom_Bimasamiti { get; set; }
        /// <summary>
        /// Index sets this to the lookup error message shown on the search view.
        /// </summary>
        public String ErrorDetail { get; set; }
    }
}
