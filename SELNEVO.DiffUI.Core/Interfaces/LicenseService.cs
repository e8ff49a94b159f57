/*
 * Implements ILicenseService with explicit members, so they are reachable only through the
 * interface.
 */
namespace SELNEVO.DiffUI.Core.Interfaces
{
    public class LicenseService : ILicenseService
    {
        string ILicenseService.GetBranchHopperVersion()
        {
            // Version of the assembly that contains this type, as text.
            return this.GetType().Assembly.GetName().Version.ToString();
        }

        LicenseVersion ILicenseService.GetLatestLicenseVersion()
        {
            // Picks the member with the highest numeric value, so a later version added with a
            // higher value becomes the latest.
            return System.Linq.Enumerable.First(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Cast<LicenseVersion>(System.Enum.GetValues(typeof(LicenseVersion))), v => (int)v));
        }

        string ILicenseService.GetLicenseContent(LicenseVersion version)
        {
            string resource = "";
            // Any version without a matching case yields an empty string.
            if (version == LicenseVersion.V1_0)
            {
                resource = SELNEVO.DiffUI.Core.Properties.Resources.LicenseContent_V1_0;
            }
            return resource;
        }
    }
}
