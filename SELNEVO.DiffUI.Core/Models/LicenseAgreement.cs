/*
 * Records who accepted the license, when, and for which version.
 */
namespace SELNEVO.DiffUI.Core.Models
{
    public class LicenseAgreement
    {
        public System.DateTime AcceptedDate { get; set; }
        public string EmailOfUserThatAccepted { get; set; }
        public string Version { get; set; }
    }
}
