/*
 * Opens the new-version dialog modally over the one view model this service holds, refreshing its
 * suggested name first so each opening shows a current suggestion.
 */
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.EtoCore.Views;

namespace SELNEVO.DiffUI.EtoCore.Services
{
    public class CreateNewFileVersionService : ICreateNewFileVersionService
    {
        private readonly CreateFileVersionDialogViewModel _viewModel;

        public CreateNewFileVersionService(CreateFileVersionDialogViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public void CreateNewFileVersion()
        {
            _viewModel.UpdateSuggestedVersionName();
            new CreateFileVersionDialog { DataContext = _viewModel }.ShowModal();
        }
    }
}
