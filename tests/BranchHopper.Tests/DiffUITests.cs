/*
 * Exercises the diff UI view models against real git repositories, saved sample definition files
 * and a fake host. Host stands in for the pickers and dialogs a view model calls: a test fills its
 * public fields with the answers a user would give, then reads back what the view model passed in.
 * DiffUIRepositoryTests drives the version-control panel, the sidebar and the file-version dialogs
 * over repositories made by GitTests and files saved by Sample. DiffUIPanelTests builds one
 * DiffTree from Sample and DiffTests.Edited and checks the tree, stream and canvas panels that
 * present it, plus the file tree and the two small pick dialogs.
 */
using System.Drawing;
using GHGit.Core.Data.Graph;
using GHGit.Core.DataAccess;
using GHGit.Core.Diff.Events;
using GHGit.Core.Diff.Tree;
using LibGit2Sharp;
using Microsoft.Extensions.Logging.Abstractions;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Models;
using SELNEVO.DiffUI.Core.Models.Canvas;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.GitIntegration.Data;
using SELNEVO.GitIntegration.DataAccess;
using Xunit;

namespace BranchHopper.Tests
{
    /// <summary>Answers the host's pickers and dialogs as a user would, with what a test puts in.</summary>
    internal class Host : IFilePickerService, IFolderPickerService, IGhFileOpener, IBranchCreatorService, IRemoteRepoPickerService,
        IPickFilesService, IDiffEventZoomService, ICurrentVPRepositoryProvider, IUserInfoService
    {
        /// <summary>
        /// Paths handed out one per PickFile call, in queue order; once the queue is empty a pick
        /// counts as cancelled.
        /// </summary>
        public Queue<string> Files = new();
        /// <summary>
        /// Filter and InitialPath record what a view model passed in; Folder, Remote and
        /// RelativePath are the answers given back to it.
        /// </summary>
        public string Filter, Folder, InitialPath, Remote, RelativePath;
        /// <summary>
        /// Files returned by PickFiles; null means the user cancelled.
        /// </summary>
        public string[] Picked;
        /// <summary>
        /// Answer to TryCreateBranch; a null Name means the dialog was cancelled.
        /// </summary>
        public (string Name, string Base, bool Checkout) Branch;
        public List<string> Opened = new();
        public NestedDiffEventModel Zoomed;
        public VPRepository Repo;
        /// <summary>
        /// Counts SaveCurrentVPFile calls, so tests can check how often a dialog saved the open
        /// file.
        /// </summary>
        public int Saves;
        public FilePickMode Mode;

        public bool PickFile(string filter, out string filePath, FilePickMode mode)
        {
            (Filter, Mode) = (filter, mode);
            // The filter and mode are kept for assertions; the next queued path is returned, or
            // null and false once the queue is exhausted.
            filePath = Files.Count > 0 ? Files.Dequeue() : null;
            return filePath != null;
        }

        public bool PickFolder(out string folderPath, string initialPath = "")
        {
            (InitialPath, folderPath) = (initialPath, Folder);
            return Folder != null;
        }

        public void OpenFile(string filename) => Opened.Add(filename);

        public bool TryCreateBranch(out string branchName, out string baseBranchName, out bool checkout)
        {
            (branchName, baseBranchName, checkout) = Branch;
            return branchName != null;
        }

        public bool PickRemoteRepo(out string remoteUrl, out string localPath)
        {
            (remoteUrl, localPath) = (Remote, Folder);
            return Remote != null;
        }

        /// <summary>
        /// The assignment sits inside the comparison: files receives Picked, and the result is true
        /// only when Picked is not null.
        /// </summary>
        public bool PickFiles(out string[] files) => (files = Picked) != null;

        public void ZoomTo(NestedDiffEventModel model) => Zoomed = model;

        public VPRepository GetVPFileRepository() => Repo;

        public string GetVPFileRelativePath() => RelativePath;

        public void SaveCurrentVPFile() => Saves++;

        /// <summary>
        /// User name and e-mail come from GitTests, so commits made through the panel carry the
        /// same identity as the test repositories.
        /// </summary>
        public string GetCurrentUserName() => GitTests.User;

        public string GetCurrentUserEmail() => GitTests.Mail;
    }

    public class DiffUIRepositoryTests
    {
        private static string Tip(string folder)
        {
            // The Repository is disposed before returning, so the folder is not held open for
            // later git operations.
            using var git = new Repository(folder);
            return git.Head.Tip.Sha;
        }

        [Fact]
        public void VersionControlPanelShowsBranchesAndChangesAndCommitsAll()
        {
            GitTests.NewRepository(out var folder);
            // Writing both files leaves working-tree changes for the panel to list.
            new Sample { SliderValue = 9 }.Save(Path.Combine(folder, "sample.gh"));
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "more notes");
            var panel = new VCPanelViewModel(folder);

            Assert.Equal(new[] { "master" }, panel.Branches);
            Assert.Equal("master", panel.CurrentBranch);
            // A .gh file is listed as VPFile and any other file as File; sorting by name keeps the
            // check independent of listing order.
            Assert.Equal(new[] { ("notes.txt", TrackedItemType.File), ("sample.gh", TrackedItemType.VPFile) },
                panel.TrackedItems.Select(i => (i.Name, i.ItemType)).OrderBy(i => i.Name));
            var notes = panel.TrackedItems.First();
            // Expanding twice checks that expanding an already expanded item leaves it expanded.
            notes.IsExpanded = true;
            notes.IsExpanded = true;
            Assert.True(notes.IsExpanded);
            notes.IsExpanded = false;
            Assert.False(notes.IsExpanded);

            // Committing with an empty message does nothing, so the changes stay listed.
            panel.CommitCommand.Execute(null);
            Assert.True(panel.HasTrackedItems);
            panel.CommitMessage = "edit";
            // With a message the commit goes through, the list empties and the message box is
            // reset to "".
            panel.CommitCommand.Execute(null);
            Assert.False(panel.HasTrackedItems);
            Assert.Equal("", panel.CommitMessage);
            using var git = new Repository(folder);
            Assert.Equal(("edit", "Sam"), (git.Head.Tip.MessageShort, git.Head.Tip.Author.Name));
        }

        [Fact]
        public void VersionControlPanelStashesAndCreatesAndSwitchesBranches()
        {
            GitTests.NewRepository(out var folder);
            // With SelectedCommitCommandIndex 2, CommitCommand stashes instead of committing:
            // afterwards the working tree is clean and exactly one stash exists.
            var panel = new VCPanelViewModel(folder) { SelectedCommitCommandIndex = 2 };
            var switches = 0;
            panel.BranchChanged += (s, e) => switches++;

            new Sample { SliderValue = 9 }.Save(Path.Combine(folder, "sample.gh"));
            panel.CommitCommand.Execute(null);
            Assert.Empty(new VPRepository(folder).GetChangedItems());
            using (var git = new Repository(folder))
            {
                Assert.Single(git.Stashes);
            }

            // The host answers the branch dialog with feature based on master and checkout
            // requested, so the new branch becomes current on disk.
            panel.RegisterService(new Host { Branch = ("feature", "master", true) });
            panel.CreateBranchCommand.Execute(null);
            Assert.Equal(new[] { "master", "feature" }, panel.Branches);
            Assert.Equal("feature", new VPRepository(folder).CurrentBranch);

            var changed = new List<string>();
            panel.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // A branch that does not exist is refused: CurrentBranch keeps its value but
            // PropertyChanged still fires once so bound controls snap back.
            panel.CurrentBranch = "missing";
            Assert.Equal(("feature", nameof(panel.CurrentBranch)), (panel.CurrentBranch, changed.Single()));
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "feature notes");
            (panel.CommitMessage, panel.SelectedCommitCommandIndex) = ("feature", 0);
            panel.CommitCommand.Execute(null);
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "unsaved");
            changed.Clear();
            panel.CurrentBranch = "master"; // would overwrite the unsaved notes
            // The switch is refused while notes.txt has uncommitted changes; both the panel and
            // the repository stay on feature, with one notification.
            Assert.Equal(("feature", "feature", nameof(panel.CurrentBranch)), (panel.CurrentBranch, new VPRepository(folder).CurrentBranch, changed.Single()));
            // Restoring the committed content leaves a clean tree, so the switch now succeeds;
            // BranchChanged has fired for the branch creation and this switch.
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "feature notes");
            panel.CurrentBranch = "master";
            Assert.Equal("master", new VPRepository(folder).CurrentBranch);
            Assert.Equal(2, switches);
        }

        [Fact]
        public void VersionControlPanelPushesFetchesAndPullsWithALocalRemote()
        {
            // Both clones share one local bare remote; index 1 commits and pushes, so the clone's
            // HEAD equals the remote's afterwards.
            var remote = GitTests.NewRemote();
            Assert.True(VPRepository.TryClone(remote, Path.Combine(Sample.TempFolder(), "mine"), out var mine));
            var panel = new VCPanelViewModel(mine.TrackedPath) { CommitMessage = "mine", SelectedCommitCommandIndex = 1 };
            File.WriteAllText(Path.Combine(mine.TrackedPath, "notes.txt"), "mine");
            panel.CommitCommand.Execute(null);
            Assert.Equal(Tip(mine.TrackedPath), Tip(remote));

            // A second clone pushes a competing commit that the panel must fetch and pull.
            Assert.True(VPRepository.TryClone(remote, Path.Combine(Sample.TempFolder(), "theirs"), out var theirs));
            File.WriteAllText(Path.Combine(theirs.TrackedPath, "notes.txt"), "theirs");
            theirs.StageChanges();
            var pushed = theirs.CommitChanges("theirs", GitTests.User, GitTests.Mail);
            theirs.Push();

            // Fetch only moves origin/master; Pull then brings the local HEAD to the pushed
            // commit.
            panel.FetchCommand.Execute(null);
            using (var git = new Repository(mine.TrackedPath))
            {
                Assert.Equal(pushed, git.Branches["origin/master"].Tip.Sha);
            }
            panel.PullCommand.Execute(null);
            Assert.Equal(pushed, Tip(mine.TrackedPath));
        }

        [Fact]
        public void VersionControlPanelInitializesAFolderThatIsNoRepository()
        {
            var folder = Sample.TempFolder();
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "notes");
            var panel = new VCPanelViewModel(folder);
            // The folder holds a file but no repository, so the panel reports IsRepoInvalid.
            Assert.True(panel.IsRepoInvalid);
            var changed = new List<string>();
            panel.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Initializing creates the repository and notifies Branches before CommitCommands, so
            // the bound lists refresh.
            panel.InitializeRepoCommand.Execute(null);
            Assert.False(panel.IsRepoInvalid);
            Assert.True(new VPRepository(folder).IsValid);
            Assert.Equal(new[] { nameof(panel.Branches), nameof(panel.CommitCommands) }, changed.Intersect(new[] { nameof(panel.Branches), nameof(panel.CommitCommands) }));
        }

        [Fact]
        public void SidebarComparesTwoPickedFilesAndClonesAPickedRemote()
        {
            var folder = Sample.TempFolder();
            // Only one file is picked, and comparing needs two, so FilesCompared is not raised.
            var host = new Host { Picked = new[] { DiffTests.Edited().Save(Path.Combine(folder, "edited.gh")) } };
            var sidebar = new GhSidebarViewModel();
            sidebar.RegisterService((IPickFilesService)host);
            sidebar.RegisterService((IRemoteRepoPickerService)host);
            CompareFilesEventArgs compared = null;
            sidebar.FilesCompared += (s, e) => compared = e;

            sidebar.CompareFilesCommand.Execute(null);
            Assert.Null(compared);
            host.Picked = new[] { host.Picked[0], new Sample().Save(Path.Combine(folder, "sample.gh")) };
            sidebar.CompareFilesCommand.Execute(null);
            // The first picked file is treated as the current one; the Extra component of the
            // edited sample must appear as added.
            Assert.Equal(host.Picked[0], compared.CurrentFilePath);
            Assert.Contains(compared.Changes.OfType<ComponentAddedDiffEvent>(), e => e.After.Id == Sample.Extra);

            (host.Remote, host.Folder) = (GitTests.NewRemote(), Sample.TempFolder());
            var changed = new List<string>();
            sidebar.FileTree.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            sidebar.CloneRemoteRepoCommand.Execute(null);
            var clone = Path.Combine(host.Folder, Path.GetFileName(host.Remote));
            Assert.True(File.Exists(Path.Combine(clone, "sample.gh")));
            Assert.Equal(clone, sidebar.FileTree.Root.Path);
            Assert.Contains(nameof(FileTreeViewModel.Items), changed);
            Assert.Contains("master", sidebar.VersionControl.Branches);
        }

        [Fact]
        public void CreateFileVersionDialogSuggestsANameAndCommitsTheFile()
        {
            // The new repository already holds one stored version named "first" for sample.gh, so
            // the next suggestion is v_002.
            var repo = GitTests.NewRepository(out var folder);
            var host = new Host { Repo = repo, RelativePath = "sample.gh" };
            var versions = VersionedFilesRepositoryFactory.CreateInstance(host);
            var dialog = new CreateFileVersionDialogViewModel(host, versions);
            var closed = 0;
            dialog.CloseRequested += (s, e) => closed++;

            dialog.UpdateSuggestedVersionName();
            Assert.Equal("Version Name (v_002)", dialog.VersionNameSuggestion);
            new Sample { SliderValue = 1 }.Save(Path.Combine(folder, "sample.gh"));
            // With no name typed, OK stores the version under the suggestion v_002; the second OK
            // uses the typed name. ReadAll lists the newest first.
            dialog.OkCommand.Execute(null);
            new Sample { SliderValue = 2 }.Save(Path.Combine(folder, "sample.gh"));
            dialog.NewVersionName = "named";
            dialog.OkCommand.Execute(null);

            Assert.Equal(new[] { "named", "v_002", "first" }, versions.ReadAll(repo, "sample.gh").Select(v => v.Name));
            // Each OK saved the open file once and closed the dialog once.
            Assert.Equal((2, 2), (host.Saves, closed));
            // Without a repository there are no stored versions, so the numbering starts again at
            // v_001.
            host.Repo = null;
            dialog.UpdateSuggestedVersionName();
            Assert.Equal("Version Name (v_001)", dialog.VersionNameSuggestion);
        }

        [Fact]
        public void ExportFileVersionDialogWritesTheSelectedVersionToThePickedPath()
        {
            var repo = GitTests.NewRepository(out var folder);
            var host = new Host();
            var versions = VersionedFilesRepositoryFactory.CreateInstance(host);
            // Versions wraps each stored version of sample.gh; Single below requires the new
            // repository to hold exactly one.
            var dialog = new ExportFileVersionDialogViewModel(host, NullLogger.Instance)
            {
                Versions = new(versions.ReadAll(repo, "sample.gh").Select(v => new GHFileVersionViewModel(v, versions, repo)))
            };
            var closed = 0;
            dialog.CloseRequested += (s, e) => closed++;
            // Accept is disabled until a version is selected.
            Assert.False(dialog.AcceptCommand.CanExecute(null));

            dialog.SelectedVersion = dialog.Versions.Single();
            // No path is queued, so the save picker cancels and the dialog stays open.
            dialog.AcceptCommand.Execute(null);
            Assert.Equal(0, closed);
            var target = Path.Combine(Sample.TempFolder(), "export.gh");
            host.Files.Enqueue(target);
            // With a target queued, the selected version is written there and must match sample.gh
            // in the working folder byte for byte.
            dialog.AcceptCommand.Execute(null);
            Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "sample.gh")), File.ReadAllBytes(target));
            Assert.Equal(1, closed);
        }
    }

    public class DiffUIPanelTests
    {
        /// <summary>
        /// Diff from the plain sample to its edited copy, shared by the panel tests.
        /// </summary>
        private static DiffTree Tree() => DiffTreeFactory.CreateDiff(FileIOTests.Read(new Sample()), FileIOTests.Read(DiffTests.Edited()));

        [Fact]
        public void FileTreeShowsFoldersAndDefinitionsAndOpensThem()
        {
            var folder = Sample.TempFolder();
            // .git and notes.txt are created so the test can check that they are left out: only
            // the folder sub and the .gh and .ghx files are listed.
            foreach (var name in new[] { "sub", ".git" })
                Directory.CreateDirectory(Path.Combine(folder, name));
            foreach (var name in new[] { "a.gh", "b.ghx", "notes.txt" })
                File.WriteAllText(Path.Combine(folder, name), "");
            var host = new Host { Folder = Sample.TempFolder() };
            var files = new FileTreeViewModel(folder);
            files.RegisterService((IGhFileOpener)host);
            files.RegisterService((IFolderPickerService)host);

            Assert.Equal(new[] { folder }, files.Items.Select(i => i.Path));
            // A collapsed node holds a single null placeholder child until it is expanded and its
            // children are loaded.
            Assert.Null(files.Root.Children.Single());
            files.Root.IsExpanded = true;
            files.Root.IsExpanded = true;
            Assert.Equal(new[] { "a.gh", "b.ghx", "sub" }, files.Root.Children.Select(c => c.Name).OrderBy(n => n));
            files.SelectedItem = files.Root.Children.Single(c => c.Name == "sub");
            // A folder cannot be opened as a file, so the command is disabled for it.
            Assert.False(files.OpenSelectedFileCommand.CanExecute(null));
            files.SelectedItem = files.Root.Children.Single(c => c.Name == "a.gh");
            files.OpenSelectedFileCommand.Execute(null);
            Assert.Equal(new[] { Path.Combine(folder, "a.gh") }, host.Opened);
            // Collapsing puts the placeholder back.
            files.Root.IsExpanded = false;
            Assert.Null(files.Root.Children.Single());

            // The folder picker starts from the current root; the picked folder becomes the new
            // root and is selected.
            files.OpenFolderCommand.Execute(null);
            Assert.Equal((folder, host.Folder), (host.InitialPath, files.Root.Path));
            Assert.Same(files.Root, files.SelectedItem);

            // With an empty start path the picker receives null as its initial path.
            var empty = new FileTreeViewModel("");
            empty.RegisterService((IFolderPickerService)host);
            empty.OpenFolderCommand.Execute(null);
            Assert.Null(host.InitialPath);
            Assert.Equal(new[] { host.Folder }, empty.Items.Select(i => i.Path));
        }

        [Fact]
        public void DiffTreePanelShowsRootEventsTheirDependentsAndDetails()
        {
            var panel = new DiffTreePanelViewModel(Tree());
            NestedDiffEventModel Root(DiffEventType type) => panel.DiffEvents.First(e => e.EventType == type);

            // The tree panel shows eight root events for this diff.
            Assert.Equal(8, panel.DiffEvents.Count);
            Assert.All(panel.DiffEvents.Where(e => e.EventType.ToString().StartsWith("Co")), e => Assert.Equal(0x89, e.Icon[0]));
            var added = Root(DiffEventType.ComponentAdded);
            Assert.Equal("Extra", added.Name);
            // Dependents load lazily behind the placeholder; expanding twice must leave the node
            // expanded.
            Assert.Null(added.Children.Single());
            added.IsExpanded = true;
            added.IsExpanded = true;
            Assert.True(added.IsExpanded);
            // The children of a root event are its dependent events, each flagged IsDependent.
            Assert.Contains("Result -> Extra", added.Children.Select(c => c.Name));
            var leaf = added.Children.First(c => c.Name == "Result -> Extra");
            leaf.IsExpanded = true;
            // A leaf has nothing to load, so expanding gives an empty list; collapsing restores
            // the placeholder.
            Assert.Empty(leaf.Children);
            leaf.IsExpanded = false;
            Assert.Equal((false, null), (leaf.IsExpanded, leaf.Children.Single()));
            Assert.All(added.Children, c => Assert.True(c.DiffEvent.IsDependent));
            // ExpandCommand on an expanded node collapses it and restores the placeholder.
            added.ExpandCommand.Execute(null);
            Assert.Equal((false, null), (added.IsExpanded, added.Children.Single()));
            added.IsExpanded = true;

            // Selecting a root event fills SelectedDetailedItem with a model matching its type; a
            // DataChanged event has no detail model and gives null.
            panel.SelectedItem = added;
            var addedModel = Assert.IsType<ComponentAddedEventModel>(panel.SelectedDetailedItem);
            Assert.Equal(("Extra", "Component"), (addedModel.ComponentName, addedModel.ComponentType));
            panel.SelectedItem = Root(DiffEventType.ComponentRemoved);
            Assert.Equal("Negative", Assert.IsType<ComponentRemovedEventModel>(panel.SelectedDetailedItem).ComponentName);
            panel.SelectedItem = Root(DiffEventType.ComponentMoved);
            var moved = Assert.IsType<ComponentMovedEventModel>(panel.SelectedDetailedItem);
            // The moved component's pivot shifted 50 along X between the two files.
            Assert.Equal(("Addition", 50f), (moved.ComponentName, moved.PivotAfter.X - moved.PivotBefore.X));
            panel.SelectedItem = Root(DiffEventType.PersistentDataChanged);
            var data = Assert.IsType<PersistentDataChangedEventModel>(panel.SelectedDetailedItem);
            Assert.Equal(("Number", "Parameter"), (data.ComponentName, data.ComponentType));
            panel.SelectedItem = Root(DiffEventType.DataChanged);
            Assert.Null(panel.SelectedDetailedItem);
        }

        [Fact]
        public void DiffTreePanelRemovesOnlyIndependentEventsAndZoomsToTheSelectedOne()
        {
            var panel = new DiffTreePanelViewModel(Tree());
            var host = new Host();
            panel.RegisterZoomable(host);
            IDiffEvent removed = null;
            panel.DiffEventRemoved += (s, e) => removed = e.Event;
            var added = panel.DiffEvents.First(e => e.EventType == DiffEventType.ComponentAdded);
            added.IsExpanded = true;
            var canRemoveChanged = 0;
            panel.RemoveSelectedDiffEventCommand.CanExecuteChanged += (s, e) => canRemoveChanged++;

            // Removal is disabled with nothing selected and with a dependent child selected; each
            // of the two selection changes raises CanExecuteChanged.
            Assert.False(panel.RemoveSelectedDiffEventCommand.CanExecute(null));
            panel.SelectedItem = added.Children.First();
            Assert.False(panel.RemoveSelectedDiffEventCommand.CanExecute(null));
            panel.SelectedItem = added;
            Assert.Equal(2, canRemoveChanged);
            // Zoom hands the selected model to the registered zoom service.
            panel.ZoomSelectedCommand.Execute(null);
            Assert.Same(added, host.Zoomed);
            Assert.True(panel.RemoveSelectedDiffEventCommand.CanExecute(null));
            // Removal raises DiffEventRemoved with the underlying event and drops the item from
            // the list.
            panel.RemoveSelectedDiffEventCommand.Execute(null);
            Assert.Same(added.DiffEvent, removed);
            Assert.DoesNotContain(added, panel.DiffEvents);
        }

        [Fact]
        public void DiffStreamPanelListsAndRemovesTheSelectedEvent()
        {
            var events = Tree().GetDiffEvents().ToList();
            var panel = new DiffStreamPanelViewModel(events);
            IDiffEvent removed = null;
            panel.DiffEventRemoved += (s, e) => removed = e.Event;

            // Each stream item is named after its event type, in GetDiffEvents order.
            Assert.Equal(events.Select(e => e.EventType.ToString()), panel.DiffEvents.Select(e => e.Name));
            panel.SelectedEventIndex = 1;
            var changed = new List<string>();
            panel.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // After removing index 1 the index stays put, so the event that was at 2 becomes
            // selected and only SelectedEvent is notified.
            panel.RemoveSelectedDiffEventCommand.Execute(null);
            Assert.Same(events[1], removed);
            Assert.Equal(events.Count - 1, panel.DiffEvents.Count);
            Assert.Equal((nameof(panel.SelectedEvent), events[2]), (changed.Single(), panel.SelectedEvent.DiffEvent));
            (panel.SelectedEventIndex, removed) = (events.Count, null);
            Assert.Null(panel.SelectedEvent);
            panel.RemoveSelectedDiffEventCommand.Execute(null);
            Assert.Null(removed);
        }

        [Fact]
        public void ComponentCanvasLaysOutAnAddedComponentWithItsParams()
        {
            var tree = Tree();
            var added = tree.GetRootNodes().Single(e => e.EventType == DiffEventType.ComponentAdded);
            // The canvas shows the added component followed by its input and output parameter.
            var canvas = new ComponentCanvasViewModel(added, tree.Before, tree.After) { Size = new SizeF(200, 100) };

            Assert.Equal(new[] { "Extra", "Value", "Result" }, canvas.Items.Cast<CanvasComponentModelBase>().Select(i => i.Name));
            var (component, input, output) = (canvas.Items[0], canvas.Items[1], canvas.Items[2]);
            // At a 200 by 100 canvas, the component's top-left rounds to (30, 15).
            Assert.Equal(new Point(30, 15), Point.Round(component.TopLeft));
            Assert.NotEmpty(component.OutlineData);
            Assert.True(input.IsVisible && output.IsVisible && input.TopLeft.X < output.TopLeft.X);
            // Shrinking the canvas to 40 by 40 hides both parameters.
            canvas.Size = new SizeF(40, 40);
            Assert.False(input.IsVisible || output.IsVisible);
        }

        [Fact]
        public void NodeGraphCanvasReadsBothFilesZoomsAndPaintsTheChanges()
        {
            var folder = Sample.TempFolder();
            // Setting MainFilePath loads the file's components and params immediately.
            var canvas = new NodeGraphCanvasViewModel { MainFilePath = DiffTests.Edited().Save(Path.Combine(folder, "main.gh")) };
            Assert.Equal(new[] { "Addition", "C# Script", "Extra", "Python Script" }, canvas.Components.Select(c => c.Name).OrderBy(n => n));
            Assert.Equal(new[] { "A", "B" }, canvas.Components.Single(c => c.Name == "Addition").InputParams.Select(p => p.Name));
            Assert.Contains(canvas.Params, p => p.Name == "Number");

            using var bitmap = new Bitmap(400, 300);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                // The callback passes out each node's bounds and reports whether it has any.
                canvas.DrawDiffEvents(graphics, (Node node, out RectangleF bounds) => (bounds = node.GetBounds()) != RectangleF.Empty);
                // With no compare file set, nothing is painted at the sampled point.
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(330, 170).ToArgb());
                // Once a compare file is set, added items paint greenish and removed ones reddish
                // at their positions, while the far corner stays white.
                canvas.CompareFilePath = new Sample().Save(Path.Combine(folder, "compare.gh"));
                canvas.DrawDiffEvents(graphics, (Node node, out RectangleF bounds) => (bounds = node.GetBounds()) != RectangleF.Empty);
            }
            var (added, removed) = (bitmap.GetPixel(330, 170), bitmap.GetPixel(330, 70));
            Assert.True(added.G > added.R && removed.R > removed.G);
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(390, 290).ToArgb());

            // Zoom is clamped to 5.0 and 0.1; view bounds scale the global bounds by the zoom, so
            // at 0.1 the width is one tenth.
            canvas.Zoom(1000);
            Assert.Equal(5.0, canvas.ZoomPercentage);
            canvas.Zoom(-1000);
            Assert.Equal(0.1, canvas.ZoomPercentage);
            var addition = canvas.Components.Single(c => c.Name == "Addition");
            Assert.Equal(addition.GlobalBounds.Width * 0.1f, addition.ViewBounds.Width, 3);
        }

        [Fact]
        public void PickTwoFilesAndCloneDialogsTakeThePickedPaths()
        {
            // The queue answers the first two picks in order; the third pick finds it empty,
            // fails, and leaves FirstFilePath unchanged.
            var host = new Host { Files = new(new[] { "a.gh", "b.gh" }), Folder = "/somewhere" };
            var pick = new PickTwoFilesDialogViewModel(host, "*.gh");
            pick.PickFirstFileCommand.Execute(null);
            Assert.False(pick.CanContinue);
            pick.PickSecondFileCommand.Execute(null);
            Assert.Equal(("a.gh", "b.gh", true, "*.gh", FilePickMode.Open), (pick.FirstFilePath, pick.SecondFilePath, pick.CanContinue, host.Filter, host.Mode));
            pick.PickFirstFileCommand.Execute(null);
            Assert.Equal("a.gh", pick.FirstFilePath);

            var clone = new CloneRepoViewModel();
            // Without a registered folder picker the command does nothing, so LocalPath stays
            // empty.
            clone.PickFolderCommand.Execute(null);
            Assert.Equal("", clone.LocalPath);
            clone.RegisterService(host);
            clone.PickFolderCommand.Execute(null);
            Assert.Equal("/somewhere", clone.LocalPath);
        }
    }
}
