/*
 * Sidebar view model over the shared active-file model. It passes through versions, loading state
 * and the compare version, and forwards the model's Versions and IsLoading change notices so
 * bindings refresh. Its commands create a version through the model, restore the compare version
 * after confirmation, and open the export dialog with the current versions. It also holds the diff
 * tree wrapper for the view to bind.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SELNEVO.DiffUI.Core.Commands;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Models;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.Eto.Custom;

namespace SELNEVO.DiffUI.EtoCore.Custom
{
    /// <summary>
    /// The docked sidebar over the active file: its versions, the version to compare with, the changes against it.
    /// </summary>
    public class GhSidebarEtoViewModel : ViewModelBase
    {
        private readonly ActiveVPFileModel _activeFile;
        private readonly IShowConfirmationDialogService _confirmationDialogService;
        private readonly IExportFileVersionService _exportFileVersionService;

        public GhSidebarEtoViewModel(ActiveVPFileModel activeFile,
            DiffTreePanelViewModelWrapper diffTree,
            IShowConfirmationDialogService confirmationDialogService,
            IExportFileVersionService exportFileVersionService)
        {
            _activeFile = activeFile;
            _confirmationDialogService = confirmationDialogService;
            _exportFileVersionService = exportFileVersionService;
            DiffTree = diffTree;
            // Only these two names are forwarded; CompareVersion raises its own notice in its
            // setter.
            _activeFile.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ActiveVPFileModel.ActiveFileVersions))
                    OnPropertyChanged(nameof(Versions));
                else if (e.PropertyName == nameof(ActiveVPFileModel.IsLoading))
                    OnPropertyChanged(nameof(IsLoading));
            };
            CreateVersionCommand = new RelayCommand(() => _activeFile.CreateNewFileVersion());
            RestoreVersionCommand = new RelayCommand(RestoreVersion);
            // Versions is read when the command runs, so export gets the list as it is then.
            ExportCommand = new RelayCommand(() => _exportFileVersionService.ExportFileVersion(Versions));
        }

        public DiffTreePanelViewModelWrapper DiffTree { get; }

        // None before a saved file is active.
        public IEnumerable<GHFileVersionViewModel> Versions => _activeFile.ActiveFileVersions ?? Enumerable.Empty<GHFileVersionViewModel>();

        /// <summary>
        /// The version the open file is compared with (none: the file on disk); restore makes it the active one.
        /// </summary>
        public GHFileVersionViewModel CompareVersion
        {
            get => _activeFile.CompareVersion;
            set
            {
                // The model is updated first, so the notice reports the stored value.
                _activeFile.CompareVersion = value;
                OnPropertyChanged(nameof(CompareVersion));
            }
        }

        public bool IsLoading => _activeFile.IsLoading;

        public ICommand CreateVersionCommand { get; }

        public ICommand RestoreVersionCommand { get; }

        public ICommand ExportCommand { get; }

        private void RestoreVersion()
        {
            // With no compare version there is nothing to restore; a declined confirmation stops
            // here too.
            if (CompareVersion == null ||
                !_confirmationDialogService.ShowConfirmationDialog("Restore version",
                    $"Replace the open file with version '{CompareVersion.Name}'? Unsaved changes are lost."))
            {
                return;
            }
            // The switch uses the chosen item's Version, not its display name.
            _activeFile.ChangeFileVersion(CompareVersion.Version);
        }
    }
}
