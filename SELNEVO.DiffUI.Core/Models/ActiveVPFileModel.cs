/*
 * Holds the diff panel's state for the file open in the editor: its location, the versions stored
 * for it in the repository, the version chosen as the comparison baseline, and the tree of changes
 * between that baseline and the editor's in-memory content. Setting ActiveFileLocation reloads the
 * version list. Setting CompareVersion, or an edit reported by the opened-file handle, recomputes
 * WorkingCopyChanges asynchronously through the diff task manager, and the manager's running state
 * is mirrored into IsLoading. Commands create a version, switch to a version, or undo one change
 * by patching the remaining changes onto the baseline and reloading the editor. The three event
 * model classes at the end turn single component diff events into a name, a type and stored data
 * for display.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using GHGit.Core.Data;
using GHGit.Core.Data.Graph;
using GHGit.Core.Diff;
using GHGit.Core.Diff.Events;
using GHGit.Core.Diff.Tree;
using GHGit.Core.FileSystem;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SELNEVO.DiffUI.Core.Commands;
using SELNEVO.DiffUI.Core.Data;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Properties;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.GitIntegration.Data;
using SELNEVO.GitIntegration.DataAccess;
using SELNEVO.GitIntegration.Models;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.IO.Hopper.FileIO;

namespace SELNEVO.DiffUI.Core.Models
{
    /// <summary>
    /// Within this class the version list and the change tree are only ever replaced, never changed
    /// in place, so each change reaches bindings as a property notification by name.
    /// </summary>
    public class ActiveVPFileModel : ObservableObject
    {
        private readonly ILogger _logger;
        private readonly IVersionedFilesRepository _versionedFilesRepository;
        private readonly IExternallyOpenedVPFile _openedFileHandle;
        private readonly ICreateNewFileVersionService _createNewFileVersionService;
        private readonly IDiffTreeTaskManager _diffTreeTaskManager;

        /// <summary>
        /// The on-disk diff path compares this against VPFileLocation.Empty to detect that no file
        /// is set.
        /// </summary>
        private VPFileLocation _activeFileLocation;
        /// <summary>
        /// Materialized array of version view models, rebuilt when the location changes or a
        /// version is created, and exposed read-only as ActiveFileVersions.
        /// </summary>
        private GHFileVersionViewModel[] _activeFileVersions;
        /// <summary>
        /// Baseline for diffs; null means the editor content is compared with the file saved on
        /// disk.
        /// </summary>
        private GHFileVersionViewModel _compareVersion;
        /// <summary>
        /// Starts as an empty tree so bindings and TryUndoChange see a non-null value before the
        /// first computation finishes.
        /// </summary>
        private DiffTree _workingCopyChanges = new DiffTree();

        private CancellationTokenSource _loadCts;
        private bool _isLoading = false;

        public ActiveVPFileModel(
            ILogger logger,
            IVersionedFilesRepository versionedFilesRepository,
            IExternallyOpenedVPFile openedFileHandle,
            ICreateNewFileVersionService createNewFileVersionService,
            IDiffTreeTaskManager diffTreeTaskManager)
        {
            _logger = logger;
            _versionedFilesRepository = versionedFilesRepository;
            _openedFileHandle = openedFileHandle;
            _createNewFileVersionService = createNewFileVersionService;
            _diffTreeTaskManager = diffTreeTaskManager;

            // These subscriptions recompute the changes after every editor modification and keep
            // IsLoading in step with the task manager.
            _openedFileHandle.OpenedFileModified += OpenedFile_Modified;
            _diffTreeTaskManager.StateChanged += _diffTreeTaskManager_StateChanged;
        }

        private void _diffTreeTaskManager_StateChanged(object sender, EventArgs e)
        {
            try
            {
                // Copies the manager's running flag only when it differs, because the IsLoading
                // setter raises a notification on every assignment.
                if (IsLoading != _diffTreeTaskManager.IsRunning)
                    IsLoading = _diffTreeTaskManager.IsRunning;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "_diffTreeTaskManager_StateChanged");
            }
        }


        /// <summary>
        /// Recomputes changes against the current CompareVersion after each edit. The returned task
        /// is not awaited, so the handler returns before the diff completes, and
        /// GetWorkingCopyChangesAsync logs its own failures.
        /// </summary>
        private void OpenedFile_Modified(object sender, EventArgs e)
        {
            try
            {
                GetWorkingCopyChangesAsync(CompareVersion);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "OpenedFile_Modified");
            }
        }
        #region DataAccessor
        /// <summary>
        /// Opens the repository at the directory. An invalid repository is logged as a warning and
        /// returned as null, so callers can stop with an empty result or false.
        /// </summary>
        private static VPRepository GetRepository(string activeFileDirectoryPath, ILogger logger)
        {
            var repo = new VPRepository(activeFileDirectoryPath);
            if (!repo.IsValid)
            {
                logger.Log(LogLevel.Warning, $"Created uninitialized repository at '{activeFileDirectoryPath}'");
                return null;
            }
            return repo;
        }
        /// <summary>
        /// Returns a lazy sequence: each enumeration reads the repository again and builds new view
        /// models, which is why the callers materialize it with ToArray. A missing repository
        /// yields an empty sequence.
        /// </summary>
        private static IEnumerable<GHFileVersionViewModel> GetVersions(string activeFileDirectoryPath, string fileName, ILogger logger, IVersionedFilesRepository versionedFilesRepository)
        {
            var repo = GetRepository(activeFileDirectoryPath, logger);
            if (repo is null ||
                !repo.IsValid)
            {
                return Enumerable.Empty<GHFileVersionViewModel>();
            }
            return versionedFilesRepository.ReadAll(repo, fileName)
                        .Select(v => new GHFileVersionViewModel(v, versionedFilesRepository, repo));
        }
        #endregion
        #region DiffTree API
        /// <summary>
        /// Synchronous counterpart of GetWorkingCopyChangesAsync, used by ReloadFromDisk. When the
        /// editor has no opened file, it returns an empty tree.
        /// </summary>
        private DiffTree GetWorkingCopyChanges(GHFileVersionViewModel version = null)
        {
            var openedEditorFile = _openedFileHandle.GetStateOfOpenedFile();
            if (openedEditorFile == null)
                return new DiffTree();

            if (version is null)
            {
                return GetWorkingCopyChangesComparedToOnDisk(openedEditorFile);
            }
            else
            {
                return GetWorkingCopyChangesComparedToVersion(openedEditorFile, version);
            }
        }
        /// <summary>
        /// Uses the disk file as the baseline when version is null and the stored version
        /// otherwise, then assigns the result to WorkingCopyChanges. On any exception the tree
        /// becomes empty, so a tree from an earlier baseline is not left in place.
        /// </summary>
        private async Task GetWorkingCopyChangesAsync(GHFileVersionViewModel version = null)
        {
            var openedEditorFile = _openedFileHandle.GetStateOfOpenedFile();
            if(openedEditorFile == null)
            {
                WorkingCopyChanges = new DiffTree();
                return;
            }
            try
            {
                if (version is null)
                {
                    WorkingCopyChanges = await GetWorkingCopyChangesComparedToOnDiskAsync(openedEditorFile);
                }
                else
                {
                    WorkingCopyChanges = await GetWorkingCopyChangesComparedToVersionAsync(openedEditorFile, version);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to compute the working copy changes");
                WorkingCopyChanges = new DiffTree();
            }
        }
        /// <summary>
        /// Diffs the saved file (old side) against the editor content (new side) directly through
        /// DiffTreeFactory. If no location is set or the file cannot be read, it returns an empty
        /// tree.
        /// </summary>
        private DiffTree GetWorkingCopyChangesComparedToOnDisk(GH_VPArchive inMemoryVersion)
        {
            GHReader reader = new GHReader();
            if (ActiveFileLocation.Equals(VPFileLocation.Empty))
            {
                return new DiffTree();
            }
            if(!reader.TryReadFile(Path.Combine(ActiveFileLocation.DirectoryPath, ActiveFileLocation.FileName), out var diskVersion))
            {
                _logger.Log(LogLevel.Error, "Failed to read on-disk content of " + ActiveFileLocation.FileName);
                return new DiffTree();
            }
            return DiffTreeFactory.CreateDiff(diskVersion, inMemoryVersion);
        }
        /// <summary>
        /// Runs the same checks as the synchronous version, but queues the comparison on the task
        /// manager and awaits the result instead of diffing inline.
        /// </summary>
        private async Task<DiffTree> GetWorkingCopyChangesComparedToOnDiskAsync(GH_VPArchive inMemoryVersion)
        {
            GHReader reader = new GHReader();
            if (ActiveFileLocation.Equals(VPFileLocation.Empty))
            {
                return new DiffTree();
            }
            if (!reader.TryReadFile(Path.Combine(ActiveFileLocation.DirectoryPath, ActiveFileLocation.FileName), out var diskVersion))
            {
                _logger.Log(LogLevel.Error, "Failed to read on-disk content of " + ActiveFileLocation.FileName);
                return new DiffTree();
            }
            // The ArchiveId key links the job to its result. Both async paths queue first and then
            // await GetCurrentResultAsync with the same key.
            _diffTreeTaskManager.AddCompareJob(inMemoryVersion.ArchiveId, diskVersion, inMemoryVersion);
            return await _diffTreeTaskManager.GetCurrentResultAsync(inMemoryVersion.ArchiveId);
        }

        /// <summary>
        /// Parses the stored version's bytes into an archive and diffs it (old side) against the
        /// editor content. Content that cannot be parsed is logged and gives an empty tree.
        /// </summary>
        private DiffTree GetWorkingCopyChangesComparedToVersion(GH_VPArchive inMemoryVersion, GHFileVersionViewModel version)
        {
            
            GHReader reader = new GHReader();
            using var stream = new MemoryStream(version.Content);
            if(!reader.TryReadStream(stream, out var gitVersion))
            {
                _logger.Log(LogLevel.Error, "Failed to read content of " + version.Name);
                return new DiffTree();
            }
            return DiffTreeFactory.CreateDiff(gitVersion, inMemoryVersion);
        }
        /// <summary>
        /// Async version of the stored-version comparison, queued under the same ArchiveId key as
        /// the on-disk path.
        /// </summary>
        private async Task<DiffTree> GetWorkingCopyChangesComparedToVersionAsync(GH_VPArchive inMemoryVersion, GHFileVersionViewModel version)
        {
            GHReader reader = new GHReader();
            using var stream = new MemoryStream(version.Content);
            if (!reader.TryReadStream(stream, out var gitVersion))
            {
                _logger.Log(LogLevel.Error, "Failed to read content of " + version.Name);
                return new DiffTree();
            }
            _diffTreeTaskManager.AddCompareJob(inMemoryVersion.ArchiveId, gitVersion, inMemoryVersion);
            return await _diffTreeTaskManager.GetCurrentResultAsync(inMemoryVersion.ArchiveId);
        }
        #endregion DiffTree API

        #region Commands
        /// <summary>
        /// Delegates creation to the service, then rereads the version list. The field is assigned
        /// directly because ActiveFileVersions has no setter, so the notification is raised by
        /// hand.
        /// </summary>
        public void CreateNewFileVersion()
        {
            _createNewFileVersionService.CreateNewFileVersion();
            _activeFileVersions = GetVersions(ActiveFileLocation.DirectoryPath, ActiveFileLocation.FileName, _logger, _versionedFilesRepository).ToArray();
            OnPropertyChanged(nameof(ActiveFileVersions));
        }
        /// <summary>
        /// Reloads the editor from the file, then recomputes the changes synchronously against
        /// CompareVersion, so WorkingCopyChanges matches the reloaded content when this returns.
        /// </summary>
        private void ReloadFromDisk()
        {
            _openedFileHandle.ReloadFromDisk();
            WorkingCopyChanges = GetWorkingCopyChanges(CompareVersion);
        }

        /// <summary>
        /// Returns false when the directory has no valid repository or the repository rejects the
        /// version. Only on success is the editor reloaded from disk.
        /// </summary>
        public bool ChangeFileVersion(FileVersion versionToChangeTo)
        {
            var repo = GetRepository(ActiveFileLocation.DirectoryPath, _logger);
            if (repo is null || !repo.IsValid)
                return false;
            if (!_versionedFilesRepository.TryMakeVersionActive(repo, versionToChangeTo))
            {
                return false;
            }
            ReloadFromDisk();
            return true;
        }


        /// <summary>
        /// Reverts one change by rebuilding the editor content as the baseline plus every other
        /// change. Example: for changes {A, B, C} against version V, undoing B applies A and C to
        /// V's graph and loads the result into the editor. It needs the event to be in
        /// WorkingCopyChanges and a CompareVersion to be set; otherwise, or on any exception, it
        /// returns false.
        /// </summary>
        public bool TryUndoChange(IDiffEvent diffEvent)
        {
            try
            {
                if (!WorkingCopyChanges.Contains(diffEvent))
                    return false;
                if (CompareVersion is null)
                    return false;
                var reader = new GHReader();
                GH_VPArchive diffTarget = null;
                using (var stream = new MemoryStream(CompareVersion.Content))
                {
                    if (!reader.TryReadStream(stream, out var archive))
                        return false;
                    // The parsed archive must be a GH_VPArchive; any other result type becomes
                    // null and the method returns false.
                    diffTarget = archive as GH_VPArchive;
                }
                if (diffTarget is null)
                    return false;
                // Works on a copy, so WorkingCopyChanges stays as it was if a later step fails.
                var patchTree = new DiffTree(WorkingCopyChanges);
                if (!patchTree.Remove(diffEvent))
                    return false;
                // When the undone event was the only change, no patch runs and the editor is
                // loaded with the unmodified baseline.
                if (patchTree.Count > 0)
                {
                    // Applies the remaining changes to the baseline graph parsed above, so
                    // diffTarget ends up as baseline plus those changes.
                    var patch = new TreePatch(patchTree, diffTarget.Graph);
                    if (!patch.TryPatch())
                    {
                        // Writes the failure to the Rhino command line, not the logger.
                        Rhino.RhinoApp.WriteLine("Failed to undo change");
                        return false;
                    }
                }
                if (_openedFileHandle.ReloadFromMemory(diffTarget))
                {
                    // Stores the reduced tree as the new change set without running a fresh
                    // comparison.
                    WorkingCopyChanges = patchTree;
                    return true;
                }
                else return false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to undo change {change} in version {version}", diffEvent, CompareVersion);
                return false;
            }
        }
        #endregion Commands

        #region Properties
        public VPFileLocation ActiveFileLocation
        {
            get => _activeFileLocation;
            set
            {
                // Only the directory and file name are compared. An equal location skips the
                // version reload and both notifications. A change of location does not recompute
                // WorkingCopyChanges.
                if (_activeFileLocation.DirectoryPath == value.DirectoryPath &&
                    _activeFileLocation.FileName == value.FileName)
                {
                    return;
                }
                _activeFileLocation = value;
                _activeFileVersions = GetVersions(value.DirectoryPath, value.FileName, _logger, _versionedFilesRepository).ToArray();
                OnPropertyChanged(nameof(ActiveFileLocation));
                OnPropertyChanged(nameof(ActiveFileVersions));
            }
        }

        public IEnumerable<GHFileVersionViewModel> ActiveFileVersions => _activeFileVersions;

        public DiffTree WorkingCopyChanges
        {
            get => _workingCopyChanges;
            // Raises a notification on every assignment, even when the same tree is assigned.
            private set
            {
                _workingCopyChanges = value;
                OnPropertyChanged(nameof(WorkingCopyChanges));
            }
        }

        public GHFileVersionViewModel CompareVersion
        {
            get => _compareVersion;
            set
            {
                // Assigning the same instance (compared with ==) does nothing. Otherwise the diff
                // starts without being awaited, so the property changes before WorkingCopyChanges
                // does. Null selects the on-disk comparison.
                if (_compareVersion == value)
                    return;
                _compareVersion = value;
                LoadChangesAsync(value);
            }
        }

        /// <summary>
        /// Set from the task manager's StateChanged handler; the setter raises a notification every
        /// time.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        /// <summary>
        /// Logs any exception from the change computation, because CompareVersion's setter starts
        /// this task without awaiting it.
        /// </summary>
        private async Task LoadChangesAsync(GHFileVersionViewModel version)
        {
            try
            {
                await GetWorkingCopyChangesAsync(version);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "LoadChangesAsync");
            }
        }
        #endregion Properties
    }

    /// <summary>
    /// Display details for an added component. diffEvent must be a ComponentAddedDiffEvent, and its
    /// node is looked up in the after graph because it exists only there. Nodes that are neither
    /// component nor parameter leave all three properties null.
    /// </summary>
    public class ComponentAddedEventModel : DetailedEventModel
    {
        public ComponentAddedEventModel(IDiffEvent diffEvent, NodeGraph after)
        {
            var addedEvent = diffEvent as ComponentAddedDiffEvent;
            // GetNodeType returns the node kind and fills the matching out variable; only that
            // variable is read in each case.
            switch (after[addedEvent.After.Id].GetNodeType(out var paramNode, out var componentNode))
            {
                case NodeType.ComponentNode:
                    ComponentName = componentNode.Component.Name;
                    ComponentType = "Component";
                    StoredData = componentNode.Component.Data;
                    break;
                case NodeType.ParamNode:
                    ComponentName = paramNode.Param.Name;
                    ComponentType = "Parameter";
                    StoredData = paramNode.Param.Data;
                    break;
            }
        }

        public string ComponentName { get; private set; }
        public string ComponentType { get; private set; }
        public IDictionary<string, object> StoredData { get; private set; }
    }

    /// <summary>
    /// Details for a moved component. Name and data come from the before graph, the bounds are
    /// taken before the move, and a pivot is kept for each side.
    /// </summary>
    public class ComponentMovedEventModel : DetailedEventModel
    {
        public ComponentMovedEventModel(IDiffEvent diffEvent, NodeGraph before)
        {
            var movedEvent = diffEvent as ComponentMovedDiffEvent;
            switch (before[movedEvent.Before.Id].GetNodeType(out var paramNode, out var componentNode))
            {
                case NodeType.ComponentNode:
                    ComponentName = componentNode.Component.Name;
                    ComponentType = "Component";
                    StoredData = componentNode.Component.Data;
                    break;
                case NodeType.ParamNode:
                    ComponentName = paramNode.Param.Name;
                    ComponentType = "Parameter";
                    StoredData = paramNode.Param.Data;
                    break;
            }
            Bounds = movedEvent.Before.Bounds;
            PivotBefore = movedEvent.Before.Pivot;
            PivotAfter = movedEvent.After.Pivot;
        }
        public string ComponentName { get; private set; }
        public string ComponentType { get; private set; }
        public IDictionary<string, object> StoredData { get; private set; }
        public RectangleF Bounds { get; private set; }
        public PointF PivotBefore { get; private set; }
        public PointF PivotAfter { get; private set; }
    }

    /// <summary>
    /// Details for a removed component, read from the before graph since the node no longer exists
    /// afterwards. The event must be a ComponentRemovedDiffEvent.
    /// </summary>
    public class ComponentRemovedEventModel : DetailedEventModel
    {
        public ComponentRemovedEventModel(IDiffEvent diffEvent, NodeGraph before)
        {
            var removedEvent = diffEvent as ComponentRemovedDiffEvent;
            switch (before[removedEvent.Before.Id].GetNodeType(out var paramNode, out var componentNode))
            {
                case NodeType.ComponentNode:
                    ComponentName = componentNode.Component.Name;
                    ComponentType = "Component";
                    StoredData = componentNode.Component.Data;
                    break;
                case NodeType.ParamNode:
                    ComponentName = paramNode.Param.Name;
                    ComponentType = "Parameter";
                    StoredData = paramNode.Param.Data;
                    break;
            }
        }

        public string ComponentName { get; private set; }
        public string ComponentType { get; private set; }
        public IDictionary<string, object> StoredData { get; private set; }
    }
}
