/*
 * Shows a clone-repository window over Rhino's main window and gives its view model a folder
 * picker for choosing the local path. It returns the remote URL and the local path the user
 * entered.
 */
using System.Windows.Interop;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.WPFCore.Views;
using Rhino;

namespace SELNEVO.RhinoIntegration.Core.Services
{
    public class RemoteRepoPickerService : IRemoteRepoPickerService
    {
        public bool PickRemoteRepo(out string remoteUrl, out string localPath)
        {
            remoteUrl = null;
            localPath = null;
            CloneRepositoryWindow window = new();
            window.Model.RegisterService(new FolderPickerService());
            new WindowInteropHelper(window).Owner = RhinoApp.MainWindowHandle();
            // Only an explicit true result counts; otherwise both outs stay null and false is
            // returned.
            if (window.ShowDialog() == true)
            {
                remoteUrl = window.Model.RemoteUrl;
                localPath = window.Model.LocalPath;
                return true;
            }
            return false;
        }
    }
}
