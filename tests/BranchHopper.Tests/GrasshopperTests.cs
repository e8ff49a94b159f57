/*
 * Runs the plug-in against a live Grasshopper in this process. Gh starts the editor once on its
 * own STA thread, and every test passes its body to Gh.Run, which executes it on that thread and
 * closes all documents afterwards. Documents come from new repositories made by GitTests, and
 * edits replace a document's objects with those of a Sample. The tests follow one edit through
 * GrasshopperState, the active-file model, the file repository, the sidebar and the canvas
 * overlay. They then check menus, a dialog, the docked panel and the toolbar toggle, and finally
 * the update check, confirmation dialog and user-info services. All test classes share one
 * collection, so they never run in parallel.
 */
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using GH_IO.Serialization;
using GHGit.Core.DataAccess;
using GHGit.Core.Diff.Events;
using Grasshopper;
using Grasshopper.Kernel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Rhino.UI;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Models;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.EtoCore.Custom;
using SELNEVO.DiffUI.EtoCore.Views;
using SELNEVO.RhinoIntegration.Core.Drawing;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Changing;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.UserInterface;
using SELNEVO.RhinoIntegration.Core.Services;
using SELNEVO.RhinoIntegration.Core.UIWrappers;
using Xunit;

namespace BranchHopper.Tests
{
    /// <summary>Grasshopper is process-wide (one editor window, one document server): its tests run alone, one after another.</summary>
    [CollectionDefinition("Grasshopper", DisableParallelization = true)]
    public class GrasshopperCollection
    {
    }

    /// <summary>
    /// Grasshopper as the host brings it up, on a UI thread of its own, and a user's actions in it. One GrasshopperState
    /// watches it for all tests (its events on the document server stay registered for the process, as in Grasshopper).
    /// </summary>
    internal static class Gh
    {
        /// <summary>
        /// Initialized once, the first time a static field of Gh is read; Run forces that read.
        /// </summary>
        internal static readonly GrasshopperState State = Start();

        private static GrasshopperState Start()
        {
            // Set on the UI thread and read only after ready is signalled, so Start never returns
            // null.
            GrasshopperState state = null;
            var ready = new ManualResetEventSlim();
            var ui = new Thread(() =>
            {
                // The editor must exist before the state is created; both happen on the thread
                // that then runs the message loop.
                Instances.ShowDocumentEditor();
                state = new GrasshopperState(new GrasshopperDocumentsUnsavedChangesCollection());
                ready.Set();
                // Blocks this thread in a message loop for the rest of the process; as a
                // background thread it does not keep the process alive.
                Application.Run();
            }) { IsBackground = true };
            // WinForms windows need a single-threaded apartment, and it must be set before Start.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ready.Wait();
            return state;
        }

        /// <summary>Runs a test on Grasshopper's UI thread, where Grasshopper runs plug-ins and raises its events; closes its documents after.</summary>
        internal static void Run(Action test)
        {
            // Reading State runs the static initializer, so the editor exists before
            // DocumentEditor is used below.
            _ = State;
            // Invoke waits for the test to finish on the UI thread and brings any exception back
            // to the calling thread, so a failed assertion fails the test.
            Instances.DocumentEditor.Invoke(new Action(() =>
            {
                // Closing every document afterwards keeps one test's documents from reaching the
                // next.
                try { test(); }
                finally { CloseAll(); }
            }));
        }

        /// <summary>The plug-in's services, with the Grasshopper ones injected as the plug-in start does.</summary>
        internal static ServiceProvider Services() => BranchHopperPlugIn.CreateServices(State);

        /// <summary>Opens sample.gh of a new repository as the active document.</summary>
        internal static GH_Document Open(out string path)
        {
            // The repository has sample.gh committed as "first", which the version assertions rely
            // on.
            GitTests.NewRepository(out var folder);
            path = Path.Combine(folder, "sample.gh");
            return Instances.DocumentServer.AddDocument(path, true);
        }

        /// <summary>The user edits the document: its objects become the sample's.</summary>
        internal static void Edit(GH_Document doc, Sample sample)
        {
            // The document is written out, its objects chunk is swapped for the sample's, and it
            // is read back in place. The old chunk is removed first so the new one does not sit
            // beside it.
            var archive = new GH_Archive();
            archive.AppendObject(doc, "Definition");
            var definition = (GH_Chunk)archive.GetRootNode.FindChunk("Definition");
            definition.RemoveChunk("DefinitionObjects");
            var objects = (GH_Chunk)sample.Build().GetRootNode.FindChunk("Definition").FindChunk("DefinitionObjects");
            ((GH_Chunk)definition.CreateChunk("DefinitionObjects")).CopyValuesFromChunk(objects);
            archive.ExtractObject(doc, "Definition");
            // The document tests read the unsaved changes right after this call, without waiting.
            doc.RecordUndoEvent("edit");
        }

        /// <summary>Waits (pumping window messages) until done holds; false after 10 s.</summary>
        internal static bool Until(Func<bool> done)
        {
            // At most 200 rounds of 50 ms. done is tested once more after the loop, so a condition
            // met during the last sleep still counts.
            for (var i = 0; i < 200 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return done();
        }

        /// <summary>The canvas painted into a bitmap, its tag artists included, at zoom 1 from the origin.</summary>
        internal static Bitmap Paint()
        {
            var canvas = Instances.ActiveCanvas;
            (canvas.Viewport.Zoom, canvas.Viewport.Target) = (1, PointF.Empty);
            var bitmap = new Bitmap(canvas.Width, canvas.Height);
            canvas.DrawToBitmap(bitmap, new Rectangle(0, 0, canvas.Width, canvas.Height));
            return bitmap;
        }

        /// <summary>
        /// Returns -1 when no working-copy changes have been computed, so it never matches an
        /// expected count of 0 by accident.
        /// </summary>
        internal static int Changes(this ActiveVPFileModel model) => model.WorkingCopyChanges?.GetRootNodes().Count() ?? -1;

        internal static bool Has(this GH_Document doc, Guid id) => doc.Objects.Any(o => o.InstanceGuid == id);

        /// <summary>The active file's model, following the open document as the plug-in makes it.</summary>
        internal static ActiveVPFileModel Model(this IServiceProvider services)
        {
            var model = services.GetRequiredService<ActiveVPFileModel>();
            // The model learns which file it follows from this assignment, taken from the state's
            // active document.
            model.ActiveFileLocation = State.ActiveDocLocation;
            return model;
        }

        private static void CloseAll()
        {
            foreach (var doc in Instances.DocumentServer)
            {
                Instances.DocumentServer.RemoveDocument(doc);
            }
        }
    }

    [Collection("Grasshopper")]
    public class GrasshopperDocumentTests
    {
        [Fact]
        public void AnEditReachesTheStateAndItsUnsavedChangesUntilSavedOrRenamed() => Gh.Run(() =>
        {
            // Every modification kind raised is collected. The handler is removed in finally
            // because the state outlives the test.
            var kinds = new List<DocumentModificationKind>();
            EventHandler<DocumentModifiedEventArgs> modified = (s, e) => kinds.Add(e.changeKind);
            Gh.State.ActiveDocumentModified += modified;
            try
            {
                var doc = Gh.Open(out var path);
                // The name drops both the folder and the extension.
                Assert.Equal(("sample", path), (Gh.State.ActiveDocName, Gh.State.ActiveDocPath));
                Assert.Empty(Gh.State.ActiveDocUnsavedChanges.GetRootNodes());

                Gh.Edit(doc, DiffTests.Edited());
                // The edited sample differs from the committed one by eight root changes.
                Assert.Equal(8, Gh.State.ActiveDocUnsavedChanges.GetRootNodes().Count());
                Assert.Equal(DocumentModificationKind.ContentChanged, kinds.Last());
                // Saving clears the unsaved changes and raises Saved.
                Assert.True(Instances.DocumentEditor.ScriptAccess_SaveDocument());
                Assert.Empty(Gh.State.ActiveDocUnsavedChanges.GetRootNodes());
                Assert.Equal(DocumentModificationKind.Saved, kinds.Last());

                Gh.Edit(doc, new Sample());
                Assert.NotEmpty(Gh.State.ActiveDocUnsavedChanges.GetRootNodes());
                var renamed = Path.Combine(Path.GetDirectoryName(path), "renamed.gh");
                // A new file path followed by a save raises SavedWithNewName, which may arrive
                // later, so it is awaited with Until. The state then reports the new name and
                // path.
                doc.FilePath = renamed;
                Assert.True(Instances.DocumentEditor.ScriptAccess_SaveDocument());
                Assert.True(Gh.Until(() => kinds.Contains(DocumentModificationKind.SavedWithNewName)));
                Assert.Equal(("renamed", renamed), (Gh.State.ActiveDocName, Gh.State.ActiveDocPath));
                Assert.Empty(Gh.State.ActiveDocUnsavedChanges.GetRootNodes());

                // two new documents, neither saved yet: each keeps its own changes
                var (first, second) = (new GH_Document(), new GH_Document());
                new Sample().Build().ExtractObject(first, "Definition");
                new Sample().Build().ExtractObject(second, "Definition");
                Instances.DocumentServer.AddDocument(first);
                Instances.DocumentServer.AddDocument(second);
                Instances.DocumentServer.PromoteDocument(second);
                Gh.Edit(second, DiffTests.Edited());
                Assert.NotEmpty(Gh.State.ActiveDocUnsavedChanges.GetRootNodes());
                // Promoting the other document switches the state to it, and that document has no
                // changes.
                Instances.DocumentServer.PromoteDocument(first);
                Assert.Empty(Gh.State.ActiveDocUnsavedChanges.GetRootNodes());
            }
            finally
            {
                Gh.State.ActiveDocumentModified -= modified;
            }
        });

        [Fact]
        public void TheOpenFileFeedsTheActiveFileModel() => Gh.Run(() =>
        {
            // Disposed at the end of the test so its services do not reach other tests.
            using var services = Gh.Services();
            var doc = Gh.Open(out var path);
            var repository = services.GetRequiredService<ICurrentVPRepositoryProvider>();
            // The repository and the relative path are derived from the open document's location.
            Assert.Equal((Path.GetDirectoryName(path), "sample.gh"), (repository.GetVPFileRepository().TrackedPath, repository.GetVPFileRelativePath()));
            var model = services.Model();
            Assert.Equal("first", model.ActiveFileVersions.Single().Name);

            Gh.Edit(doc, DiffTests.Edited());
            Assert.True(Gh.Until(() => model.Changes() == 8));
            // ViewTests.AsUser answers the dialog that CreateNewFileVersion shows by running OK on
            // its view model.
            ViewTests.AsUser<CreateFileVersionDialog>(d => ((CreateFileVersionDialogViewModel)d.DataContext).OkCommand.Execute(null), model.CreateNewFileVersion);
            // The new version comes first and the commit "first" last.
            Assert.Equal(new[] { "v_002", "first" }, model.ActiveFileVersions.Select(v => v.Name));

            // Last is the oldest version, so the comparison base is the committed sample.
            model.CompareVersion = model.ActiveFileVersions.Last();
            Assert.True(Gh.Until(() => model.Changes() == 8));
            var added = model.WorkingCopyChanges.GetRootNodes().Single(e => e.EventType == DiffEventType.ComponentAdded);
            // Undoing the added component removes Extra from the document and one change from the
            // count.
            Assert.True(model.TryUndoChange(added));
            Assert.False(Instances.ActiveCanvas.Document.Has(Sample.Extra));
            Assert.Equal(7, model.Changes());

            // First is the newest version, v_002, which still holds Extra, so the count is back to
            // eight.
            Assert.True(model.ChangeFileVersion(model.ActiveFileVersions.First().Version));
            Assert.True(Instances.ActiveCanvas.Document.Has(Sample.Extra));
            Assert.Equal(8, model.Changes());

            // The file on disk is no longer a definition. After the compare version is cleared,
            // the model reports zero changes, not -1.
            File.WriteAllText(path, "not a definition");
            model.CompareVersion = null;
            Assert.True(Gh.Until(() => model.Changes() == 0));
        });

        [Fact]
        public void TheFileRepositoryOpensReplacesReloadsAndUndoesInTheActiveDocument() => Gh.Run(() =>
        {
            GitTests.NewRepository(out var folder);
            var path = Path.Combine(folder, "sample.gh");
            // A file that is not a definition does not open.
            Assert.False(GrasshopperFileRepository.OpenFile(Path.Combine(folder, "notes.txt"), true));
            Assert.True(GrasshopperFileRepository.OpenFile(path, true));
            Assert.True(GrasshopperFileRepository.TryFindOpenedDocument(path, out var doc));
            Assert.Same(doc, Instances.ActiveCanvas.Document);

            Gh.Edit(doc, DiffTests.Edited());
            var added = Gh.State.ActiveDocUnsavedChanges.GetRootNodes().Single(e => e.EventType == DiffEventType.ComponentAdded);
            // Undoing one change replaces the document: the server then holds only the new one, at
            // the same path and without Extra. Neg stays absent because only the addition was
            // undone.
            Assert.True(GrasshopperFileRepository.TryUndoChangeInActiveDoc(Gh.State, added));
            var undone = Instances.ActiveCanvas.Document;
            Assert.Equal((path, false, false), (undone.FilePath, undone.Has(Sample.Extra), undone.Has(Sample.Neg)));
            Assert.Equal(new[] { undone }, Instances.DocumentServer);
            Assert.Equal(7, Gh.State.ActiveDocUnsavedChanges.GetRootNodes().Count());

            var switches = 0;
            EventHandler<ActiveDocumentSwitchedEventArgs> switched = (s, e) => switches++;
            Gh.State.ChangedToDifferentActiveDocument += switched;
            // The zoom set here must survive the reload, which switches the active document
            // exactly once.
            Instances.ActiveCanvas.Viewport.Zoom = 2;
            Assert.True(GrasshopperFileRepository.ReloadActiveDoc());
            Gh.State.ChangedToDifferentActiveDocument -= switched;
            Assert.Equal(1, switches);
            var reloaded = Instances.ActiveCanvas.Document;
            // The reloaded document is read from disk, where Neg still exists.
            Assert.Equal((path, true, 2f), (reloaded.FilePath, reloaded.Has(Sample.Neg), Instances.ActiveCanvas.Viewport.Zoom));
            // Replacing a document with itself fails and leaves the server as it was.
            Assert.False(GrasshopperFileRepository.Replace(reloaded, reloaded, true));
            Assert.Equal(new[] { reloaded }, Instances.DocumentServer);
            Gh.Edit(reloaded, DiffTests.Edited());
            Assert.Equal(8, Gh.State.ActiveDocUnsavedChanges?.GetRootNodes().Count());
        });
    }

    [Collection("Grasshopper")]
    public class GrasshopperUITests
    {
        /// <summary>
        /// The canvas colour where nothing is drawn; the pixel checks compare against it.
        /// </summary>
        internal static readonly Color Background = Color.FromArgb(212, 208, 200);

        /// <summary>
        /// Single fails the test if the header is missing or appears twice.
        /// </summary>
        internal static ToolStripMenuItem Menu(string header) =>
            Instances.DocumentEditor.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == header);

        internal static ToolStripMenuItem Item(string header, string item) => Menu(header).DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == item);

        /// <summary>The user opens the menu and clicks the item.</summary>
        internal static void Click(string header, string item)
        {
            // The menu is opened first, as a user would do it; custom items are put into a menu
            // when it opens, as the Help check below shows.
            Menu(header).ShowDropDown();
            Item(header, item).PerformClick();
            Menu(header).HideDropDown();
        }

        [Fact]
        public void TheSidebarListsComparesExportsUndoesTheSelectedChangeAndRestores() => Gh.Run(() =>
        {
            var doc = Gh.Open(out _);
            var services = BranchHopperPlugIn.LoadBehindChecks();
            services.GetRequiredService<UIOverlaySettingsViewModel>().ShowAll = false; // its overlay stays on the canvas
            var sidebar = services.GetRequiredService<GhSidebarEtoViewModel>();
            Assert.Equal("first", sidebar.Versions.Single().Name);
            Gh.Edit(doc, DiffTests.Edited());
            // Comparing against the single committed version makes the sidebar's tree list the
            // eight changes.
            sidebar.CompareVersion = sidebar.Versions.Single();
            Assert.True(Gh.Until(() => sidebar.DiffTree.ViewModel.DiffEvents.Count == 8));

            IEnumerable<GHFileVersionViewModel> listed = null;
            // The export dialog's view model lists exactly the sidebar's versions.
            ViewTests.AsUser<ExportFileVersionDialog>(d => listed = ((ExportFileVersionDialogViewModel)d.DataContext).Versions, () => sidebar.ExportCommand.Execute(null));
            Assert.Equal(sidebar.Versions, listed);

            var tree = sidebar.DiffTree.ViewModel;
            tree.SelectedItem = tree.DiffEvents.Single(e => e.DiffEvent.EventType == DiffEventType.ComponentAdded);
            // Removing the selected event undoes it in the document, and no new version is
            // created.
            tree.RemoveSelectedDiffEventCommand.Execute(null);
            Assert.False(Instances.ActiveCanvas.Document.Has(Sample.Extra));
            Assert.Equal(7, sidebar.DiffTree.ViewModel.DiffEvents.Count);
            Assert.Equal("first", sidebar.Versions.Single().Name);
            Gh.Edit(Instances.ActiveCanvas.Document, DiffTests.Edited());
            Assert.True(Gh.Until(() => sidebar.DiffTree.ViewModel.DiffEvents.Count == 8));

            // Every message box is answered OK so the restore goes ahead. The answer is cleared in
            // finally so later tests see the default.
            Dialogs.Answer = (message, title) => ShowMessageResult.OK;
            try { sidebar.RestoreVersionCommand.Execute(null); }
            finally { Dialogs.Answer = null; }
            // Restoring brings back the committed definition, with Neg present and no changes
            // left.
            Assert.True(Instances.ActiveCanvas.Document.Has(Sample.Neg));
            Assert.Empty(sidebar.DiffTree.ViewModel.DiffEvents);
            Assert.Equal("first", sidebar.Versions.Single().Name);
        });

        [Fact]
        public void TheOverlayPaintsTheShownKindsOfChangeAndZoomMovesTheViewportOntoOne() => Gh.Run(() =>
        {
            using var services = Gh.Services();
            var doc = Gh.Open(out _);
            var model = services.Model();
            Gh.Edit(doc, DiffTests.Edited());
            Assert.True(Gh.Until(() => model.Changes() == 8));
            var settings = services.GetRequiredService<UIOverlaySettingsViewModel>();
            settings.ShowAll = true;
            var overlays = new GrasshopperOverlayManager(new GrasshopperCanvasObserver());
            var artist = new DiffEventTagArtist(model, settings);
            var canvas = Instances.ActiveCanvas;
            overlays.AddOverlay(artist);
            try
            {
                var painted = Gh.Paint();
                // added Extra, removed Negative, moved Addition (where it was), removed wire Panel -> Addition
                Assert.All(new[] { (330, 170), (330, 70), (105, 70), (64, 120) }, p => Assert.NotEqual(Background.ToArgb(), painted.GetPixel(p.Item1, p.Item2).ToArgb()));
                settings.ShowAdded = false;
                // With added changes hidden, the added object's centre shows the background.
                Assert.Equal(Background.ToArgb(), Gh.Paint().GetPixel(330, 170).ToArgb());
                settings.ShowAll = false;
                var hidden = Gh.Paint();
                // Counts the pixels that differ from the background over the top-left 400×250
                // area; for example, i = 401 is pixel (1, 1).
                Assert.Equal(0, Enumerable.Range(0, 400 * 250).Count(i => hidden.GetPixel(i % 400, i / 400).ToArgb() != Background.ToArgb()));
            }
            finally
            {
                // Removed in finally so later paints do not include it.
                overlays.RemoveOverlay(artist);
            }

            var added = model.WorkingCopyChanges.GetRootNodes().Single(e => e.EventType == DiffEventType.ComponentAdded);
            ((IDiffEventZoomService)new DiffEventZoomService()).ZoomTo(new NestedDiffEventModel(added, model.WorkingCopyChanges));
            Assert.Equal(new PointF(330, 170), canvas.Viewport.MidPoint);
            Assert.True(canvas.Viewport.Zoom > 1);
        });

        [Fact]
        public void MenuItemsADialogTheDockedSidebarAndTheToolbarToggleWorkInsideGrasshopper() => Gh.Run(() =>
        {
            using var services = Gh.Services();
            services.GetRequiredService<ISettingsService>().SaveSettings(new UserSettings { LicenseAgreement = LicenseAgreementFactory.CreateAccepted(GitTests.Mail) });
            var menus = new GrasshopperCustomMenuManager(new GrasshopperMenuObserver());
            var item = menus.AddCustomMenuItem(GrasshopperNativeMenu.Help, null, "About Branch Hopper");
            // The custom item is not in the Help menu until the menu opens; after that it is the
            // first item.
            Assert.DoesNotContain(item.NativeItem, Menu("Help").DropDownItems.Cast<ToolStripItem>());
            Menu("Help").ShowDropDown();
            Assert.Same(item.NativeItem, Menu("Help").DropDownItems[0]);
            Menu("Help").HideDropDown();

            // The dialog is bound to a new Edit menu item and is shown when that item is clicked.
            new GrasshopperMenuBoundDialogManager(menus).CreateMenuBoundDialog(GrasshopperNativeMenu.Edit, "User info", new UserInfoDialogFactory(services));
            UserInfoDialog shown = null;
            ViewTests.AsUser<UserInfoDialog>(d => shown = d, () => Click("Edit", "User info"));
            // The dialog is owned by the Grasshopper editor window and gets a UserInfoViewModel as
            // its data context.
            Assert.Equal(("Grasshopper", typeof(UserInfoViewModel)), (shown.Owner.Title, shown.DataContext.GetType()));

            var panel = new CanvasPanelEto(new GhSidebarEtoView { DataContext = services.GetRequiredService<GhSidebarEtoViewModel>() }, "Branch Hopper");
            var docking = new GrasshopperUIDockManager(new GrasshopperCanvasObserver());
            new GrasshopperMenuBoundDockedPanelManager(menus, docking).AddMenuBoundDockedPanel(GrasshopperNativeMenu.View, "Branch Hopper", panel, CanvasPanelDockPosition.Right);
            // Each click on the bound item toggles the panel.
            Click("View", "Branch Hopper");
            Assert.True(panel.IsVisible);
            var editor = Instances.DocumentEditor;
            editor.Left += 40;
            // The docked panel follows the editor: after a move, its right edge sits 4 pixels
            // inside the editor's right edge, and its height matches the canvas.
            Assert.True(Gh.Until(() => panel.Location.X + panel.Width + 4 == editor.Right));
            Assert.Equal(Instances.ActiveCanvas.Height, panel.Height);
            Click("View", "Branch Hopper");
            Assert.False(panel.IsVisible);
            Click("View", "Branch Hopper");
            // Closing the panel also unchecks its menu item; hiding and showing the editor brings
            // both back.
            panel.Close();
            Assert.False(panel.IsVisible || Item("View", "Branch Hopper").Checked);
            editor.Visible = false;
            editor.Visible = true;
            Assert.True(panel.IsVisible && Item("View", "Branch Hopper").Checked);

            var overlay = services.GetRequiredService<UIOverlaySettingsViewModel>();
            new GrasshopperToolbarManager().CreateButton(new ToolbarToggleButtonFactory(overlay));
            // The toggle is the last button named toggleUIOverlay on the single ToolStrip of the
            // editor's first control.
            var toggle = editor.Controls[0].Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripButton>().Last(b => b.Name == "toggleUIOverlay");
            // Turning it off hides all overlay kinds, unchecks the button, and saves DisplayAdded
            // as false in the settings.
            toggle.PerformClick();
            Assert.Equal((false, false), (overlay.ShowAll, toggle.Checked));
            Assert.False(services.GetRequiredService<ISettingsService>().LoadSettings().UIOverlaySettings.DisplayAdded);
            toggle.PerformClick();
            Assert.Equal((true, true), (overlay.ShowAll, toggle.Checked));
        });
    }

    [Collection("Grasshopper")]
    public class RhinoServiceTests
    {
        [Fact]
        public void TheUpdateCheckReadsTheVersionFileAndTheHostAsksAndNamesTheUser()
        {
            // Binding port 0 lets the system pick a free port, which is then released so the
            // HttpListener can take it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/";
            free.Stop();
            using var server = new HttpListener { Prefixes = { url } };
            server.Start();
            // Answers one request with a JSON body naming the latest version and release type,
            // then closes the response.
            Task.Run(() =>
            {
                var context = server.GetContext();
                var body = Encoding.UTF8.GetBytes("{ \"Version\": \"1.4.2\", \"ReleaseType\": \"dev\" }");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            // The update service reads this variable for its URL; it is cleared in finally.
            Environment.SetEnvironmentVariable("BRANCHHOPPER_VERSION_URL", url + "version.txt");
            try
            {
                using var services = Gh.Services();
                var updates = services.GetRequiredService<IUpdateService>();
                Assert.Equal(("1.4.2", ReleaseType.Dev), (updates.GetLatestVersion(), updates.GetReleaseType()));
                Assert.Equal((true, false, false), (updates.NewerVersionExists("1.4.1.9"), updates.NewerVersionExists("1.4.2"), updates.NewerVersionExists("2.0")));
                server.Stop();
                var unreachable = new RhinoPluginUpdateService(NullLogger<RhinoPluginUpdateService>.Instance);
                // With the server stopped, the latest version is empty and nothing counts as
                // newer.
                Assert.Equal(("", false), (unreachable.GetLatestVersion(), unreachable.NewerVersionExists("1.0")));

                var confirmation = services.GetRequiredService<IShowConfirmationDialogService>();
                // With no answer set, the dialog reports false. The answer set next returns OK
                // only for this title.
                Assert.False(confirmation.ShowConfirmationDialog("Restore version", "Replace the open file?"));
                Dialogs.Answer = (message, title) => title == "Restore version" ? ShowMessageResult.OK : ShowMessageResult.Cancel;
                Assert.True(confirmation.ShowConfirmationDialog("Restore version", "Replace the open file?"));

                var user = services.GetRequiredService<IUserInfoService>();
                services.GetRequiredService<ISettingsService>().SaveSettings(new UserSettings());
                // Empty settings give a placeholder mail and the system user name; an accepted
                // licence then supplies the mail.
                Assert.Equal(("NoUserEmail@users.example", Environment.UserName), (user.GetCurrentUserEmail(), user.GetCurrentUserName()));
                services.GetRequiredService<ISettingsService>().SaveSettings(new UserSettings { LicenseAgreement = LicenseAgreementFactory.CreateAccepted(GitTests.Mail) });
                Assert.Equal(GitTests.Mail, user.GetCurrentUserEmail());
            }
            finally
            {
                // Both process-wide settings are reset so other tests see the defaults.
                Dialogs.Answer = null;
                Environment.SetEnvironmentVariable("BRANCHHOPPER_VERSION_URL", null);
            }
        }
    }
}
