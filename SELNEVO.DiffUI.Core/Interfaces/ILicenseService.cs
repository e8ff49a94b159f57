/*
 * Gives licence texts by version, the latest licence version, and the plug-in's version string.
 */
namespace SELNEVO.DiffUI.Core.Interfaces
{
    public enum LicenseVersion
    {
        V1_0
    }

    public interface ILicenseService
    {
        string GetBranchHopperVersion();
        LicenseVersion GetLatestLicenseVersion();
        string GetLicenseContent(LicenseVersion version);
    }
}
