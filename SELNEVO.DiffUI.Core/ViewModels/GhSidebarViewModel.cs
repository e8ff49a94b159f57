/*
 * Backs the sidebar that combines a version-control panel, a diff tree panel and a file tree for
 * one working directory. Branch changes in the version-control panel are forwarded as
 * RepositoryChanged. Cloning a remote repository and comparing two picked files go through
 * services registered after construction, and without them those actions return without effect. A
 * comparison reads both files, builds a diff event stream and passes the archives, the first path
 * and the changes to FilesCompared subscribers.
 */
using GHGit.Core.Data;
using GHGit.Core.Diff.Events;
using GHGit.Core.Diff.Tree;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using SELNEVO.DiffUI.Core.Commands;
using SELNEVO.DiffUI.Core.Events;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.GitIntegration.Data;
using SELNEVO.IO.Hopper.FileIO;
using SELNEVO.IO.Hopper.Data;

namespace SELNEVO.DiffUI.Core.ViewModels
{
    public class GhSidebarViewModel : ViewModelBase
    {
        private IRemoteRepoPickerService _remoteRepoPicker;
        private IPickFilesService _filesPicker;

        // Events ////////////////
        public event EventHandler RepositoryChanged;
        private void OnRepositoryChanged() => RepositoryChanged?.Invoke(this, EventArgs.Empty);


        // Properties /////////////////
        public DiffTreePanelViewModel DiffTree { get; set; } = new DiffTreePanelViewModel();

        /// <summary>
        /// These defaults keep the properties non-null when the parameterless constructor is used.
        /// The FileTreeViewModel built from an empty path may still have a null Root.
        /// </summary>
        public VCPanelViewModel VersionControl { get; set; } = new VCPanelViewModel("");
        public FileTreeViewModel FileTree { get; set; } = new FileTreeViewModel("");

        // Lifecycle ///////////////

        /// <summary>
        /// Constructor used for XAML deserialization.
        /// Do not delete!
        /// </summary>
        public GhSidebarViewModel() { }

        /// <param name="directory">Current Grasshopper file path</param>
        /// <param name="diffTree">Current diffTree, can be empty</param>
        public GhSidebarViewModel(string directory, DiffTree diffTree)
        {
            // Only the two-argument constructor subscribes to BranchChanged, so a sidebar made
            // with the parameterless constructor does not raise RepositoryChanged.
            VersionControl = new VCPanelViewModel(directory);
            DiffTree = new DiffTreePanelViewModel(diffTree);
            FileTree = new FileTreeViewModel(directory);

            // Subscribing to event
            VersionControl.BranchChanged += VersionControl_BranchChanged;
        }

        // Event handling /////////////////////
        private void VersionControl_BranchChanged(object sender, EventArgs e)
        {
            // Forwarding the event to RepositoryChanged
            OnRepositoryChanged();
        }

        // Service Registration ////////
        public void RegisterService(IRemoteRepoPickerService remoteRepoPicker)
            => _remoteRepoPicker = remoteRepoPicker;

        // Commands ////////////
        private void CloneRemoteRepo()
        {
            if(_remoteRepoPicker == null)
            {
                return;
            }

            if(!_remoteRepoPicker.PickRemoteRepo(out string absRemoteRepo, out string absDestinationPath))
            {
                return;
            }

            // The clone goes into a subfolder named after the remote's last path segment without
            // its extension. For example, a remote ending in tools.git with destination /src is
            // cloned into /src/tools.
            string repoName = Path.GetFileNameWithoutExtension(absRemoteRepo);
            absDestinationPath = Path.Combine(absDestinationPath, repoName);

            if(!VPRepository.TryClone(absRemoteRepo, absDestinationPath, out VPRepository repo))
            {
                return;
            }

            // The file tree and version-control panel change only after a successful clone, so a
            // failed clone leaves the sidebar showing the previous repository.
            FileTree.UpdateRoot(absDestinationPath);
            VersionControl.InitializeFromRepo(repo);
        }

        public ICommand CloneRemoteRepoCommand => new RelayCommand(() => CloneRemoteRepo());

        // Service Registration ////////
        public void RegisterService(IPickFilesService filesPicker)
            => _filesPicker = filesPicker;

        // Commands ////////////
        private void CompareFiles()
        {
            if (_filesPicker == null)
            {
                return;
            }

            // Exactly two paths are required, so picking one or three files ends the comparison
            // without any message.
            if (!_filesPicker.PickFiles(out string[] filePaths) || filePaths.Length != 2)
            {
                return;
            }

            GHReader reader = new GHReader();
            if (!reader.TryReadFile(filePaths[0], out var fileA) || !reader.TryReadFile(filePaths[1], out var fileB))
            {
                return;
            }

            // The second picked file is passed first here. Below it becomes PreviousFile, the
            // first file becomes CurrentFile, and the first path becomes CurrentFilePath.
            var diffStream = DiffEventFactory.CreateDiffEventStream(fileB, fileA);

            // The as-casts give null when the reader returns an archive that is not a
            // GH_VPArchive.
            NotifyFilesCompared(new CompareFilesEventArgs(fileB as GH_VPArchive, fileA as GH_VPArchive, filePaths[0], diffStream));
        }

        // Events ///////////
        public event EventHandler<CompareFilesEventArgs> FilesCompared;
        private void NotifyFilesCompared(CompareFilesEventArgs args) => FilesCompared?.Invoke(this, args);

        public ICommand CompareFilesCommand => new RelayCommand(() => CompareFiles());
    }

    /// <summary>
    /// Carries one finished comparison to FilesCompared subscribers. Changes is a public writable
    /// field, while the other three fields are readonly.
    /// </summary>
    public class CompareFilesEventArgs : EventArgs
    {
        public readonly GH_VPArchive PreviousFile;
        public readonly GH_VPArchive CurrentFile;
        public readonly string CurrentFilePath;
        public IEnumerable<IDiffEvent> Changes;

        public CompareFilesEventArgs(GH_VPArchive previousFile, GH_VPArchive currentFile, string currentFilePath, IEnumerable<IDiffEvent> changes)
        {
            PreviousFile = previousFile;
            CurrentFile = currentFile;
            CurrentFilePath = currentFilePath;
            Changes = changes;
        }
    }
}
