using GHGit.Core.Diff.Tree;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Models;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.Eto.Custom
{
    /// <summary>
    /// Holds the diff tree of the active file's working-copy changes, rebuilt whenever they change;
    /// removing a change from it undoes the change in the open file.
    /// </summary>
    public class DiffTreePanelViewModelWrapper : ViewModelBase
    {
        private readonly ActiveVPFileModel _activeFile;
        private readonly IDiffEventZoomService _zoomService;

        public DiffTreePanelViewModelWrapper(ActiveVPFileModel activeFile, IDiffEventZoomService zoomService)
        {
            _activeFile = activeFile;
            _zoomService = zoomService;
            // Only WorkingCopyChanges triggers a rebuild. The subscription keeps this wrapper
            // alive for as long as the file model lives.
            _activeFile.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ActiveVPFileModel.WorkingCopyChanges))
                    Rebuild();
            };
            // The first build ensures ViewModel is never null once the constructor returns.
            Rebuild();
        }

        public DiffTreePanelViewModel ViewModel { get; private set; }

        /// <summary>
        /// Each rebuild makes a new tree view model, so anything holding the old one must re-read
        /// ViewModel when it is raised.
        /// </summary>
        private void Rebuild()
        {
            // The model holds no tree when the file could not be read.
            ViewModel = new DiffTreePanelViewModel(_activeFile.WorkingCopyChanges ?? new DiffTree());
            ViewModel.RegisterZoomable(_zoomService);
            ViewModel.DiffEventRemoved += (s, e) =>
            {
                // If the undo fails, the tree is rebuilt from the file's changes so it matches the
                // file again.
                if (!_activeFile.TryUndoChange(e.Event))
                    Rebuild();
            };
            OnPropertyChanged(nameof(ViewModel));
        }
    }
}
