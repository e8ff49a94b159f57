/*
 * Lets the user choose one stored file version from Versions and write its bytes to a file picked
 * through the file picker service. Setting SelectedVersion refreshes whether AcceptCommand can
 * run. Accept runs the export and raises CloseRequested only when it succeeds, while Cancel raises
 * it at once. When the save dialog is cancelled or the write throws, the error (if any) is logged
 * and the dialog stays open.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.GitIntegration.DataAccess;
using SELNEVO.GitIntegration.Models;
using Microsoft.Extensions.Logging;
using SELNEVO.GitIntegration.Data;

namespace SELNEVO.DiffUI.Core.ViewModels
{
    public class ExportFileVersionDialogViewModel : ObservableObject
    {
        // Field Backings //////////////
        private readonly IFilePickerService _filePickerService;
        private readonly ILogger _logger;

        /// <summary>
        /// Starts as an empty collection, so Versions is not null until a caller replaces it.
        /// </summary>
        private ObservableCollection<GHFileVersionViewModel> _versions = new ObservableCollection<GHFileVersionViewModel>();
        private GHFileVersionViewModel _selectedVersion;

        // Events ////////////////
        public event EventHandler CloseRequested;

        // Lifecycle /////////////
        public ExportFileVersionDialogViewModel(IFilePickerService filePickerService, ILogger logger)
        {
            _filePickerService = filePickerService;
            _logger = logger;
        }

        // Properties ////////////////
        public ObservableCollection<GHFileVersionViewModel> Versions
        {
            get { return _versions; }
            set
            {
                _versions = value;
                OnPropertyChanged();
            }
        }

        public GHFileVersionViewModel SelectedVersion
        {
            get { return _selectedVersion; }
            set
            {
                _selectedVersion = value;
                OnPropertyChanged();
                (AcceptCommand as RelayCommand).NotifyCanExecuteChanged();
                OnPropertyChanged(nameof(AcceptCommand));
            }
        }

        /// <summary>
        /// Returns false when the user cancels the save dialog or the write throws, so Accept keeps
        /// the dialog open in both cases. SelectedVersion.Content is only read from the repository
        /// at this point, after a path was chosen.
        /// </summary>
        private bool ExportSelectedVersion()
        {
            if (!_filePickerService.PickFile("Grasshopper File (*.gh;*.ghx)|*.gh;*.ghx", out string filePath, FilePickMode.Save))
            {
                return false;
            }

            try
            {
                File.WriteAllBytes(filePath, SelectedVersion.Content);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to export FileVersion");
                return false;
            }

            return true;
        }

        // Commands ////////////
        private void Cancel() => CloseRequested?.Invoke(this, EventArgs.Empty);
        public ICommand CancelCommand => new RelayCommand(Cancel);

        private void Accept()
        {
            if (ExportSelectedVersion())
            {
                CloseRequested?.Invoke(this, EventArgs.Empty);
            }
        }
        public ICommand AcceptCommand => new RelayCommand(Accept, () => SelectedVersion != null);
    }
}
