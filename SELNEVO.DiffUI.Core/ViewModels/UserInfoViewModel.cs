/*
 * Lets the user change the e-mail stored as the license acceptor. The constructor reads the
 * current address, and OK is enabled only while the edited address differs from it. Confirming
 * validates the address, saves it through the settings service and raises CloseRequested with
 * true. Cancel closes with false and saves nothing.
 */
using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GHGit.Core.Utilities;
using Microsoft.Extensions.Logging;
using SELNEVO.DiffUI.Core.Events;
using SELNEVO.DiffUI.Core.Interfaces;

namespace SELNEVO.DiffUI.Core.ViewModels
{
    public class UserInfoViewModel : ObservableObject
    {
        #region SettingsViewModel Implementation

        private readonly ISettingsService _settingsService;

        public UserInfoViewModel(ISettingsService settingsService)
        {
            _settingsService = settingsService;

            var settings = _settingsService.LoadSettings();
            _previousEmail = settings.LicenseAgreement.EmailOfUserThatAccepted;
            _email = _previousEmail;
            
            // The can-execute check is re-evaluated whenever Email is set, through
            // NotifyCanExecuteChanged in its setter.
            OkCommand = new RelayCommand(Ok, () => EmailChanged());
            CancelCommand = new RelayCommand(Cancel);
        }

        public event DialogCloseRequestedEventArgs.DialogCloseRequestedEventHandler CloseRequested;

        private void Ok()
        {
            // An invalid address sets the error flag for the view and stops before any save; a
            // valid one clears a previous error.
            IsEmailNotValid = !GeneralUtilities.IsEmailValid(Email);
            if(IsEmailNotValid) return;
            
            try
            {
                var settings = _settingsService.LoadSettings();
                settings.LicenseAgreement.EmailOfUserThatAccepted = Email;
                _settingsService.SaveSettings(settings);
            }
            catch (Exception e)
            {
                // On a failed save the error is logged and the dialog is not closed.
                LoggerFactory.CreateLogger<LicenseAgreementDialogViewModel>().Log(LogLevel.Error, e, "Failed to save user accepting license");
                return;
            }
            var eventArgs = new DialogCloseRequestedEventArgs(true);
            CloseRequested?.Invoke(this, eventArgs);
        }


        public ICommand OkCommand { get; set; }

        private void Cancel()
        {
            var eventArgs = new DialogCloseRequestedEventArgs(false);
            CloseRequested?.Invoke(this, eventArgs);
        }

        public ICommand CancelCommand { get; set; }
        
        private string _previousEmail;
        private string _email;
        
        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                (OkCommand as RelayCommand).NotifyCanExecuteChanged();
            }
        }

        private bool _emailNotValid;

        public bool IsEmailNotValid
        {
            get => _emailNotValid;
            set
            {
                _emailNotValid = value;
                OnPropertyChanged(nameof(IsEmailNotValid));
            }
        }

        private bool EmailChanged()
        {
            return _previousEmail?.ToLower()?.Trim() != _email?.Trim()?.ToLower();
        }
        #endregion
    }
}
