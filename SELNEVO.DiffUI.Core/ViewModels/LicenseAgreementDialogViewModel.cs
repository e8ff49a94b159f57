/*
 * Drives the license agreement dialog. When constructed it loads the version text and the latest
 * license content, and OK is enabled only while the accept box is ticked. On OK, an optional email
 * is validated first, then the acceptance is saved into settings. OK and Cancel both end by
 * raising CloseRequested with whether the license was accepted, but an invalid email stops OK
 * before that event, which keeps the dialog open.
 */
using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GHGit.Core.DataAccess;
using Microsoft.Extensions.Logging;
using SELNEVO.DiffUI.Core.Events;
using SELNEVO.DiffUI.Core.Interfaces;
using GHGit.Core.Utilities;
using SELNEVO.DiffUI.Core.Models;

namespace SELNEVO.DiffUI.Core.ViewModels
{
    public class LicenseAgreementDialogViewModel : ObservableObject
    {
        private readonly ISettingsService _settingsService;
        private readonly ILicenseService _licenseService;
        private readonly IUserInfoService _userInfoService;

        private bool _isAcceptChecked;
        private string _email;
        private bool _emailNotValid;

        public LicenseAgreementDialogViewModel(ISettingsService settingsService, ILicenseService licenseService, IUserInfoService userInfoService)
        {
            _settingsService = settingsService;
            _licenseService = licenseService;
            _userInfoService = userInfoService;
            BranchHopperVersion = _licenseService.GetBranchHopperVersion();
            LicenseContent = _licenseService.GetLicenseContent(_licenseService.GetLatestLicenseVersion());

            // Commands are created once here rather than in getters, so IsAcceptChecked can notify
            // this same OkCommand instance when its can-execute state changes.
            OkCommand = new RelayCommand(Ok, () => IsAcceptChecked);
            CancelCommand = new RelayCommand(Cancel);
        }


        // Events ////////////////
        public event DialogCloseRequestedEventArgs.DialogCloseRequestedEventHandler CloseRequested;

        private void Ok()
        {
            bool isLicenseAccepted = IsAcceptChecked;
            // An empty or whitespace email is allowed and skips validation. Only a non-blank email
            // must pass GeneralUtilities.IsEmailValid.
            if (!string.IsNullOrWhiteSpace(Email))
            {
                IsEmailNotValid = !GeneralUtilities.IsEmailValid(Email);
                if (IsEmailNotValid)
                {
                    return;
                }
            }

            // If loading or saving settings throws, the error is logged and UserAcceptedLicense
            // stays false. The close event after this block still reports acceptance.
            if (isLicenseAccepted)
            {
                try
                {
                    var settings = _settingsService.LoadSettings();
                    // The stored agreement records Email as entered, which may be null or blank.
                    settings.LicenseAgreement = LicenseAgreementFactory.CreateAccepted(Email);
                    _settingsService.SaveSettings(settings);
                    UserAcceptedLicense = true;
                }
                catch (Exception ex)
                {
                    LoggerFactory.CreateLogger<LicenseAgreementDialogViewModel>().LogError("Failed to save user accepting license", ex);
                }
            }

            var eventArgs = new DialogCloseRequestedEventArgs(isLicenseAccepted);
            CloseRequested?.Invoke(this, eventArgs);
        }

        public ICommand OkCommand { get; set; }

        private void Cancel()
        {
            var eventArgs = new DialogCloseRequestedEventArgs(false);
            CloseRequested?.Invoke(this, eventArgs);
        }

        public ICommand CancelCommand { get; set; }
        public string BranchHopperVersion { get; set; }
        public string LicenseContent { get; set; }
        public bool IsAcceptChecked
        {
            get => _isAcceptChecked;
            set
            {
                if (_isAcceptChecked == value)
                {
                    return;
                }

                _isAcceptChecked = value;
                OnPropertyChanged(nameof(IsAcceptChecked));
                (OkCommand as RelayCommand)!.NotifyCanExecuteChanged();
            }
        }

        public bool UserAcceptedLicense { get; private set; }

        /// <summary>
        /// Email raises no change notification, so setting it from code does not update bindings.
        /// </summary>
        public string Email
        {
            get => _email;
            set => _email = value;
        }

        /// <summary>
        /// Setting this notifies even when the value is unchanged, so the error display refreshes
        /// on every OK with a non-blank email.
        /// </summary>
        public bool IsEmailNotValid
        {
            get => _emailNotValid;
            set
            {
                _emailNotValid = value;
                OnPropertyChanged(nameof(IsEmailNotValid));
            }
        }
    }
}
