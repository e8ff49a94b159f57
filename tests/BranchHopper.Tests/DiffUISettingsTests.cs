/*
 * Checks the settings-backed parts of the diff UI: saving and reloading user settings, the licence
 * dialog, the user-info dialog, the overlay-settings dialog and the expiry countdown. Each test
 * starts from the Settings helper, which writes a fresh settings file so nothing an earlier test
 * saved carries over. The view models then read and write that same file through the
 * ISettingsService they are given. Two tests overwrite the file with broken JSON. One checks that
 * loading falls back to defaults instead of throwing; the other checks that the user-info dialog
 * does not close after such a failure.
 */
using GHGit.Core.FileSystem;
using Microsoft.Extensions.Logging.Abstractions;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Models;
using SELNEVO.DiffUI.Core.Models.Settings;
using SELNEVO.DiffUI.Core.ViewModels;
using Xunit;

namespace BranchHopper.Tests
{
    /// <summary>Settings live in one file of the (temporary) application-data folder: these tests run one after another.</summary>
    [Collection("Settings file")]
    public class DiffUISettingsTests
    {
        /// <summary>Writes new settings, with a licence accepted by the given e-mail if any.</summary>
        private static ISettingsService Settings(string acceptedBy = null)
        {
            ISettingsService settings = new SettingsService();
            // Saving straight away replaces whatever an earlier test left in the shared file; a
            // null acceptedBy leaves the licence unset, as for a user who has not accepted yet.
            settings.SaveSettings(new UserSettings
            {
                LicenseAgreement = acceptedBy == null ? null : LicenseAgreementFactory.CreateAccepted(acceptedBy),
                UIOverlaySettings = UIOverlaySettings.CreateDefault()
            });
            return settings;
        }

        [Fact]
        public void SettingsRoundTripAndFallBackToDefaults()
        {
            var service = Settings("first@users.example");
            var settings = service.LoadSettings();
            // Only DisplayMoved is flipped, so the checks below can tell a saved change (false)
            // from an untouched default (DisplayAdded still true).
            settings.UIOverlaySettings.DisplayMoved = false;
            service.SaveSettings(settings);

            var loaded = service.LoadSettings();
            // An accepted licence is expected to carry version "1.0" next to the accepting e-mail;
            // the tuple checks both at once.
            Assert.Equal(("first@users.example", "1.0"), (loaded.LicenseAgreement.EmailOfUserThatAccepted, loaded.LicenseAgreement.Version));
            Assert.False(loaded.UIOverlaySettings.DisplayMoved);
            Assert.True(loaded.UIOverlaySettings.DisplayAdded);
            // The file is corrupted by hand: LoadSettings must then return defaults, with no
            // licence and DisplayMoved back to true, rather than fail.
            File.WriteAllText(Path.Combine(DirectoryUtils.GetValidAppDataPath(), "BranchHopperSettings.json"), "{ not json");
            var fallback = service.LoadSettings();
            Assert.Null(fallback.LicenseAgreement);
            Assert.True(fallback.UIOverlaySettings.DisplayMoved);
        }

        [Fact]
        public void LicenceAgreementIsSavedWhenAcceptedAndABadEmailIsRefused()
        {
            var settings = Settings();
            ILicenseService licence = new LicenseService();
            var dialog = new LicenseAgreementDialogViewModel(settings, licence, new Host());
            bool? closedWith = null;
            dialog.CloseRequested += (s, e) => closedWith = e.CloseWithSuccess;

            // The dialog shows the version of the assembly holding LicenseService and the V1_0
            // licence text.
            Assert.Equal(typeof(LicenseService).Assembly.GetName().Version.ToString(), dialog.BranchHopperVersion);
            Assert.NotEmpty(dialog.LicenseContent);
            Assert.Equal(licence.GetLicenseContent(LicenseVersion.V1_0), dialog.LicenseContent);
            // OK stays disabled until the accept box is ticked.
            Assert.False(dialog.OkCommand.CanExecute(null));
            dialog.IsAcceptChecked = true;
            dialog.Email = "not an e-mail";
            // With the box ticked but a malformed address, Execute only sets IsEmailNotValid: no
            // close event is raised and no licence is saved.
            dialog.OkCommand.Execute(null);
            Assert.True(dialog.IsEmailNotValid);
            Assert.Null(closedWith);
            Assert.Null(settings.LoadSettings().LicenseAgreement);

            // A valid address clears the error flag, marks the licence accepted, closes with
            // success and stores the address in the settings file.
            dialog.Email = "me@users.example";
            dialog.OkCommand.Execute(null);
            Assert.Equal((false, true, true), (dialog.IsEmailNotValid, dialog.UserAcceptedLicense, closedWith));
            Assert.Equal("me@users.example", settings.LoadSettings().LicenseAgreement.EmailOfUserThatAccepted);
        }

        [Fact]
        public void UserInfoSavesAChangedValidEmail()
        {
            var settings = Settings("Me@users.example");
            var userInfo = new UserInfoViewModel(settings);
            bool? closedWith = null;
            userInfo.CloseRequested += (s, e) => closedWith = e.CloseWithSuccess;

            Assert.Equal("Me@users.example", userInfo.Email);
            // An address that differs from the saved one only in case and surrounding spaces
            // leaves OK disabled.
            userInfo.Email = " me@USERS.example ";
            Assert.False(userInfo.OkCommand.CanExecute(null));
            userInfo.Email = "bad";
            userInfo.OkCommand.Execute(null);
            Assert.True(userInfo.IsEmailNotValid);
            Assert.Null(closedWith);
            userInfo.Email = "new@users.example";
            userInfo.OkCommand.Execute(null);
            Assert.True(closedWith);
            Assert.Equal("new@users.example", settings.LoadSettings().LicenseAgreement.EmailOfUserThatAccepted);

            // With the settings file broken, OK does not close the dialog, so closedWith stays
            // null.
            File.WriteAllText(Path.Combine(DirectoryUtils.GetValidAppDataPath(), "BranchHopperSettings.json"), "{ not json");
            (closedWith, userInfo.Email) = (null, "later@users.example");
            userInfo.OkCommand.Execute(null);
            Assert.Null(closedWith);
        }

        [Fact]
        public void OverlaySettingsSaveCancelAndShowAllIsTriState()
        {
            var settings = Settings();
            var overlay = new UIOverlaySettingsViewModel(settings, NullLogger<UIOverlaySettingsViewModel>.Instance);
            var closes = new List<bool>();
            overlay.CloseRequested += (s, e) => closes.Add(e.CloseWithSuccess);

            // ShowAll is tri-state: true with every flag on, null once they are mixed, and setting
            // it to false turns all six flags off.
            Assert.True(overlay.ShowAll);
            overlay.ShowMoved = false;
            Assert.Null(overlay.ShowAll);
            overlay.ShowAll = false;
            Assert.False(overlay.ShowAdded || overlay.ShowDeleted || overlay.ShowMoved || overlay.ShowNewConnection || overlay.ShowRemovedConnection || overlay.ShowDataChanges);
            overlay.ShowAdded = true;
            // Save writes the flags and closes with success, which is the first entry in closes.
            overlay.SaveCommand.Execute(null);
            var saved = settings.LoadSettings().UIOverlaySettings;
            Assert.True(saved.DisplayAdded && !saved.DisplayMoved);

            overlay.ShowAll = true;
            // Cancel drops the unsaved ShowAll = true and reloads the last saved state (Added on,
            // Moved off), so ShowAll reads null again; it closes with false.
            overlay.CancelCommand.Execute(null);
            Assert.Equal((true, false, (bool?)null), (overlay.ShowAdded, overlay.ShowMoved, overlay.ShowAll));
            Assert.Equal(new[] { true, false }, closes);
        }

        [Fact]
        public void TimeBombExpiresAtItsDateAndWarnsAWeekBefore()
        {
            // Three services: expiry a month away, three days away, and one already past.
            var (later, soon, past) = (new TimeBombService(DateTime.UtcNow.AddDays(30)), new TimeBombService(DateTime.UtcNow.AddDays(3)), new TimeBombService(new DateTime(2025, 6, 1)));

            Assert.False(later.IsPluginExpired() || later.IsPluginExpiringSoon());
            // The range allows for time passing between construction and the call, which can drop
            // a partial day.
            Assert.InRange(later.GetRemainingDays(), 29, 30);
            Assert.True(soon.IsPluginExpiringSoon() && !soon.IsPluginExpired());
            // Once expired, the remaining days stop at 0 instead of going negative.
            Assert.Equal((true, 0), (past.IsPluginExpired(), past.GetRemainingDays()));
        }
    }
}
