/*
 * Holds the proposal fields shown and edited by the proposal pages.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace AgencyLicense.Models
{
    public class beldelixProposalMaster
    {
        [Required]
        public string BrCode { get; set; }
        public string SCName { get; set; }
        /// <summary>
        /// Nullable, so an unselected group fails Required instead of binding as 0.
        /// </summary>
        [Required]
        public int? GroupID { get; set; }
        public string ProposalNo { get; set; }
        public string Name { get; set; }
        public string PolicyNo { get; set; }
        public string ErrorDetail { get; set; }
    }
}
