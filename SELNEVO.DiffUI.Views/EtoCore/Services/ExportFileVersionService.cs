/*
 * Opens the export dialog modally over the one view model this service holds. Before each opening
 * it loads that view model with the given versions and clears the selection, so an earlier pick
 * does not carry over.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.EtoCore.Views;

namespace SELNEVO.DiffUI.EtoCore.Services
{
    public class ExportFileVersionService : IExportFileVersionService
    {
        private readonly ExportFileVersionDialogViewModel _viewModel;

        public ExportFileVersionService(ExportFileVersionDialogViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public void ExportFileVersion(IEnumerable<GHFileVersionViewModel> versions)
        {
            // The versions are copied into a new collection, so the dialog's list does not follow
            // later changes to the source sequence.
            _viewModel.Versions = new ObservableCollection<GHFileVersionViewModel>(versions);
            _viewModel.SelectedVersion = null;
            new ExportFileVersionDialog { DataContext = _viewModel }.ShowModal();
        }
    }
}
