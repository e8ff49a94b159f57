/*
 * Shows the license dialog modally only when the saved settings lack an agreement for the current
 * version. Afterwards it reloads and checks the settings again, so the result is true only if
 * accepting saved a matching agreement.
 */
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Models;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.EtoCore.Views;

namespace SELNEVO.DiffUI.EtoCore.Services
{
    public class LicenseDialogService : ILicenseDialogService
    {
        private readonly LicenseAgreementDialogViewModel _viewModel;
        private readonly ISettingsService _settingsService;

        public LicenseDialogService(LicenseAgreementDialogViewModel viewModel, ISettingsService settingsService)
        {
            _viewModel = viewModel;
            _settingsService = settingsService;
        }

        public bool ShowLicenseDialogIfRequired()
        {
            if (!IsLicenseAccepted())
            {
                // ShowModal blocks until the dialog closes, so the check below sees whatever
                // accepting saved.
                new LicenseAgreementDialog { DataContext = _viewModel }.ShowModal();
            }
            return IsLicenseAccepted();
        }

        // Accepted when the saved agreement is of the version that accepting records now.
        private bool IsLicenseAccepted()
        {
            var accepted = _settingsService.LoadSettings()?.LicenseAgreement;
            // CreateAccepted(null) is used only for its Version. A saved "1.0" matches while that
            // is the current version; a null agreement or settings object means not accepted.
            return accepted != null && accepted.Version == LicenseAgreementFactory.CreateAccepted(null).Version;
        }
    }
}
