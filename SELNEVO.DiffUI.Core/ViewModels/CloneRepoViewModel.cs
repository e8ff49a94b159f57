/*
 * Backs a clone form with a remote URL and a local path; the path can be chosen through a folder
 * picker registered after construction.
 */
using SELNEVO.DiffUI.Core.Commands;

using System.Windows.Input;

using SELNEVO.DiffUI.Core.Interfaces;

using System.Security;

namespace SELNEVO.DiffUI.Core.ViewModels;

public class CloneRepoViewModel : ViewModelBase
{
    private IFolderPickerService? _folderPickerService;
    public void RegisterService(IFolderPickerService folderPickerService)
    {
        _folderPickerService = folderPickerService;
    }

    /// <summary>
    /// Does nothing before RegisterService has been called or when no folder is chosen; LocalPath's
    /// setter raises no notice, so it is raised here.
    /// </summary>
    private void PickFolder()
    {
        if (_folderPickerService == null)
            return;

        if (!_folderPickerService.PickFolder(out string localPath, ""))
            return;

        LocalPath = localPath;

        OnPropertyChanged(nameof(LocalPath));
    }

    public ICommand PickFolderCommand
        => new RelayCommand(() => PickFolder());



    public string RemoteUrl { get; set; } = "";
    public string LocalPath { get; set; } = "";
}
