/*
 * Lets the user pick two files through the file picker service, using one filter for both. Each
 * pick stores its path and updates CanContinue, while a cancelled pick leaves the previous path
 * unchanged.
 */
using System.Windows.Input;
using SELNEVO.DiffUI.Core.Commands;
using SELNEVO.DiffUI.Core.Interfaces;

namespace SELNEVO.DiffUI.Core.ViewModels
{
    public class PickTwoFilesDialogViewModel : ViewModelBase
    {
        private IFilePickerService _filePickerService;

        public string FirstFilePath { get; set; } = string.Empty;
        public string SecondFilePath { get; set; } = string.Empty;

        /// <summary>
        /// True only once both paths are non-empty. The path setters raise no notifications
        /// themselves, so direct assignments do not refresh CanContinue bindings.
        /// </summary>
        public bool CanContinue => !string.IsNullOrEmpty(FirstFilePath) && !string.IsNullOrEmpty(SecondFilePath);

        private string _filter = string.Empty;

        public PickTwoFilesDialogViewModel(IFilePickerService filePickerService, string filter)
        {
            _filePickerService = filePickerService;
            _filter = filter;
        }

        public ICommand PickFirstFileCommand => new RelayCommand(() =>
        {
            if (!PickFile(out string path))
            {
                return;
            }

            FirstFilePath = path;
            OnPropertyChanged(nameof(FirstFilePath));
            OnPropertyChanged(nameof(CanContinue));
        });

        public ICommand PickSecondFileCommand => new RelayCommand(() =>
        {
            if (!PickFile(out string path))
            {
                return;
            }

            SecondFilePath = path;
            OnPropertyChanged(nameof(SecondFilePath));
            OnPropertyChanged(nameof(CanContinue));
        });

        private bool PickFile(out string filePath)
        {
            // Always opens the picker in Open mode with the filter given to the constructor.
            return _filePickerService.PickFile(_filter, out filePath, FilePickMode.Open);
        }
    }
}
