/*
 * Exercises the Eto dialogs for overlay settings, user info, licence, export and version creation
 * by acting on each one while it is shown modally, pressing its buttons and ticking its boxes as a
 * user would. AsUser hooks the modal-showing event for one call. Each test passes in the user's
 * actions and the call that opens the dialog, then checks what the settings file or the Git
 * repository holds afterwards. The constructor saves an accepted licence and default overlay
 * settings before each test. The "Settings file" collection keeps these tests from running
 * alongside others in that collection.
 */
using Eto.Forms;
using Microsoft.Extensions.Logging.Abstractions;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Models;
using SELNEVO.DiffUI.Core.Models.Settings;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.EtoCore.Services;
using SELNEVO.DiffUI.EtoCore.Views;
using SELNEVO.GitIntegration.DataAccess;
using Xunit;

namespace BranchHopper.Tests
{
    /// <summary>The Eto dialogs and services, used through the Eto stand-in's controls as a user would.</summary>
    [Collection("Settings file")]
    public class ViewTests
    {
        /// <summary>
        /// All checks of saved state go through this service's LoadSettings.
        /// </summary>
        private readonly ISettingsService _settings = new SettingsService();

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from an accepted licence
        /// with a known e-mail and default overlay settings.
        /// </summary>
        public ViewTests() => _settings.SaveSettings(new UserSettings
        {
            LicenseAgreement = LicenseAgreementFactory.CreateAccepted("old@users.example"),
            UIOverlaySettings = UIOverlaySettings.CreateDefault()
        });

        /// <summary>Acts as the user on each dialog of type T that is shown modally while run runs.</summary>
        internal static void AsUser<T>(Action<T> act, Action run) where T : Dialog
        {
            // Dialogs of any other type are shown untouched; the finally removes the handler
            // because ShowingModal is static and would otherwise act on dialogs in later tests.
            EventHandler user = (s, e) => { if (s is T dialog) act(dialog); };
            Dialog.ShowingModal += user;
            try { run(); }
            finally { Dialog.ShowingModal -= user; }
        }

        /// <summary>
        /// Single throws unless exactly one button has the text, so each press also checks that the
        /// label is unique.
        /// </summary>
        private static void Press(Container view, string text) => view.Children.OfType<Button>().Single(b => b.Text == text).PerformClick();

        private static CheckBox Box(Container view, string text) => view.Children.OfType<CheckBox>().Single(b => b.Text == text);

        /// <summary>
        /// Finds the validation label by part of its text; the tests then read its Visible flag to
        /// see whether the message is shown.
        /// </summary>
        private static Label Message(Container view) => view.Children.OfType<Label>().Single(l => l.Text.Contains("valid e-mail"));

        [Fact]
        public void OverlaySettingsSaveTheTickedBoxesAndCancelKeepsTheSaved()
        {
            var overlay = new UIOverlaySettingsViewModel(_settings, NullLogger<UIOverlaySettingsViewModel>.Instance);
            // closes counts Closing events on the first dialog only, so it must end at 1 even
            // though a second dialog is opened.
            var (first, closes) = (new UIOverlaySettingsDialog { DataContext = overlay }, 0);
            first.Closing += (s, e) => closes++;
            AsUser<UIOverlaySettingsDialog>(d =>
            {
                Box(d, "Moved").Checked = false;
                // With Moved cleared and the other boxes ticked, Show all reports the mixed state
                // as null.
                Assert.Null(Box(d, "Show all").Checked);
                Press(d, "Save");
                Assert.False(d.Visible);
            }, first.ShowModal);
            // Save writes the boxes through: Moved is now false and Added is still true.
            Assert.Equal((false, true), (_settings.LoadSettings().UIOverlaySettings.DisplayMoved, _settings.LoadSettings().UIOverlaySettings.DisplayAdded));

            AsUser<UIOverlaySettingsDialog>(d =>
            {
                Assert.Equal((false, (bool?)null), (Box(d, "Moved").Checked, Box(d, "Show all").Checked));
                // Clearing Show all clears every box, so Added reads false in the open dialog.
                Box(d, "Show all").Checked = false;
                Assert.False(Box(d, "Added").Checked);
                Press(d, "Cancel");
                Assert.False(d.Visible);
            }, new UIOverlaySettingsDialog { DataContext = overlay }.ShowModal);
            // Cancel returns the view model to the saved state and leaves the file unchanged, so
            // Added is true and Moved stays false.
            Assert.Equal((true, false), (overlay.ShowAdded, overlay.ShowMoved));
            Assert.True(_settings.LoadSettings().UIOverlaySettings.DisplayAdded);
            Assert.Equal(1, closes);
        }

        [Fact]
        public void UserInfoRefusesABadEmailAndSavesAGoodOne()
        {
            AsUser<UserInfoDialog>(d =>
            {
                // The box starts with the e-mail saved by the constructor.
                var email = d.Children.OfType<TextBox>().Single();
                Assert.Equal("old@users.example", email.Text);
                email.Text = "not an address";
                Press(d, "OK");
                // An invalid address shows the message, keeps the dialog open and leaves the saved
                // e-mail unchanged.
                Assert.True(Message(d).Visible && d.Visible);
                Assert.Equal("old@users.example", _settings.LoadSettings().LicenseAgreement.EmailOfUserThatAccepted);
                email.Text = "new@users.example";
                Press(d, "OK");
                Assert.False(Message(d).Visible || d.Visible);
            }, new UserInfoDialog { DataContext = new UserInfoViewModel(_settings) }.ShowModal);
            Assert.Equal("new@users.example", _settings.LoadSettings().LicenseAgreement.EmailOfUserThatAccepted);
        }

        [Fact]
        public void LicenceIsAskedUntilAcceptedAndAgainForAnOlderVersion()
        {
            // The constructor has already accepted the licence, so the first call returns true
            // without showing the dialog.
            var service = new LicenseDialogService(new LicenseAgreementDialogViewModel(_settings, new LicenseService(), new Host()), _settings);
            var asked = 0;
            AsUser<LicenseAgreementDialog>(d => asked++, () => Assert.True(service.ShowLicenseDialogIfRequired()));
            Assert.Equal(0, asked);

            var settings = _settings.LoadSettings();
            // Lowering the saved version makes the service ask again, and Cancel makes the call
            // return false.
            settings.LicenseAgreement.Version = "0.9";
            _settings.SaveSettings(settings);
            AsUser<LicenseAgreementDialog>(d => { asked++; Press(d, "Cancel"); }, () => Assert.False(service.ShowLicenseDialogIfRequired()));
            AsUser<LicenseAgreementDialog>(d =>
            {
                asked++;
                Press(d, "OK");
                // OK without the acceptance box ticked keeps the dialog open; ticking the box and
                // giving an e-mail lets the second OK close it.
                Assert.True(d.Visible);
                Box(d, "I accept the licence agreement").Checked = true;
                d.Children.OfType<TextBox>().Single().Text = "me@users.example";
                Press(d, "OK");
                Assert.False(d.Visible);
            }, () => Assert.True(service.ShowLicenseDialogIfRequired()));
            // Once the licence is accepted, a further call shows nothing, so asked counts only the
            // two calls after the version change.
            AsUser<LicenseAgreementDialog>(d => asked++, () => Assert.True(service.ShowLicenseDialogIfRequired()));
            Assert.Equal(2, asked);
            // Acceptance stores the new e-mail and sets the saved version to 1.0.
            Assert.Equal(("me@users.example", "1.0"), (_settings.LoadSettings().LicenseAgreement.EmailOfUserThatAccepted, _settings.LoadSettings().LicenseAgreement.Version));
        }

        [Fact]
        public void ExportServiceWritesTheChosenVersion()
        {
            var repo = GitTests.NewRepository(out var folder);
            var host = new Host();
            var versions = VersionedFilesRepositoryFactory.CreateInstance(host);
            var target = Path.Combine(Sample.TempFolder(), "export.gh");
            // The target path is queued on the host before the dialog opens, and the export is
            // expected to write to it.
            host.Files.Enqueue(target);
            var service = new ExportFileVersionService(new ExportFileVersionDialogViewModel(host, NullLogger.Instance));
            var closedAgain = 0;

            AsUser<ExportFileVersionDialog>(d =>
            {
                Press(d, "Export");
                // Export with nothing selected writes no file; once the first listed version is
                // chosen, the second Export closes the dialog.
                Assert.False(File.Exists(target));
                d.Children.OfType<ListBox>().Single().SelectedIndex = 0;
                Press(d, "Export");
                Assert.False(d.Visible);
                // This handler is added after the dialog has closed, so closedAgain stays 0 only
                // if later calls never close this dialog again.
                d.Closing += (s, e) => closedAgain++;
            }, () => service.ExportFileVersion(versions.ReadAll(repo, "sample.gh").Select(v => new GHFileVersionViewModel(v, versions, repo))));
            // The exported file must match the sample file in the repository byte for byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "sample.gh")), File.ReadAllBytes(target));
            AsUser<ExportFileVersionDialog>(d => Press(d, "Cancel"), () => service.ExportFileVersion(Enumerable.Empty<GHFileVersionViewModel>()));
            Assert.Equal(0, closedAgain);
        }

        [Fact]
        public void CreateVersionServiceCreatesTheSuggestedOrTheTypedVersion()
        {
            var repo = GitTests.NewRepository(out var folder);
            var host = new Host { Repo = repo, RelativePath = "sample.gh" };
            var versions = VersionedFilesRepositoryFactory.CreateInstance(host);
            var service = new CreateNewFileVersionService(new CreateFileVersionDialogViewModel(host, versions));
            var closedAgain = 0;

            // Before each version is created, the sample is saved with a new slider value, so the
            // file differs from the last version.
            new Sample { SliderValue = 1 }.Save(Path.Combine(folder, "sample.gh"));
            AsUser<CreateFileVersionDialog>(d =>
            {
                // The label offers the suggested next name, and OK without typing accepts it.
                Assert.Contains(d.Children.OfType<Label>(), l => l.Text == "Version Name (v_002)");
                Press(d, "OK");
                Assert.False(d.Visible);
                d.Closing += (s, e) => closedAgain++;
            }, service.CreateNewFileVersion);
            new Sample { SliderValue = 2 }.Save(Path.Combine(folder, "sample.gh"));
            AsUser<CreateFileVersionDialog>(d =>
            {
                // A typed name replaces the suggestion, and the later Cancel creates nothing.
                d.Children.OfType<TextBox>().First().Text = "typed";
                Press(d, "OK");
            }, service.CreateNewFileVersion);
            AsUser<CreateFileVersionDialog>(d => Press(d, "Cancel"), service.CreateNewFileVersion);
            // ReadAll lists the newest version first: the typed one, then the suggested one, then
            // "first", which the repository held before this test.
            Assert.Equal(new[] { "typed", "v_002", "first" }, versions.ReadAll(repo, "sample.gh").Select(v => v.Name));
            Assert.Equal(0, closedAgain);
        }
    }
}
