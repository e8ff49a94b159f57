/*
 * Builds the agreement record for a user accepting now, stamping the current UTC time and the
 * license version below.
 */
namespace SELNEVO.DiffUI.Core.Models
{
    public static class LicenseAgreementFactory
    {
        /// <summary>
        /// LicenseDialogService compares saved agreements with this value, so changing it makes
        /// earlier acceptances count as not accepted.
        /// </summary>
        private const string LICENSE_VERSION = "1.0";

        public static LicenseAgreement CreateAccepted(string emailOfUserThatAccepted)
        {
            return new LicenseAgreement
            {
                AcceptedDate = System.DateTime.UtcNow,
                EmailOfUserThatAccepted = emailOfUserThatAccepted,
                Version = LICENSE_VERSION,
            };
        }
    }
}
