/*
 * Holds one group row, used as a dropdown option's value and label.
 */
using System.Web;

namespace AgencyLicense.Models
{
    public class beldelixInsuranceGroups
    {
        public int GroupID { get; set; }
        public string Group_Name { get; set; }
    }
}
