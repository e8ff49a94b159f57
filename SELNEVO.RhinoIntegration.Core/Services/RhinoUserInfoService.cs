/*
 * Provides the current user's identity: the e-mail saved with the accepted license agreement in
 * the loaded settings, and the user name from Rhino's license.
 */
using GHGit.Core.DataAccess;

using SELNEVO.DiffUI.Core.Interfaces;

using Rhino;

namespace SELNEVO.RhinoIntegration.Core.Services
{
    public class RhinoUserInfoService : IUserInfoService
    {
        const string DEFAULT_EMAIL = "NoUserEmail@users.example";
        readonly ISettingsService _settingsService;

        public RhinoUserInfoService(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        string IUserInfoService.GetCurrentUserEmail()
        {
            // Settings are loaded again on each call, so a newly accepted agreement is picked up
            // without a restart.
            string storedEmail = _settingsService.LoadSettings().LicenseAgreement?.EmailOfUserThatAccepted;
            // A missing agreement, a missing e-mail or blank text all fall back to the placeholder
            // address, so callers never get an empty value.
            if (string.IsNullOrWhiteSpace(storedEmail))
            {
                return DEFAULT_EMAIL;
            }
            return storedEmail;
        }

        string IUserInfoService.GetCurrentUserName()
        {
            return RhinoApp.LicenseUserName;
        }
    }
}
