/*
 * Names the underwriting table for the branch-code update in EditProposalMaster.
 */
using System;
using System.Web;

namespace AgencyLicense.Models
{
    public class beldelixUnderwriting
    {
        public String ProposalNo { get; set; }
        public char? BrCode { get; set; }
    }
}
