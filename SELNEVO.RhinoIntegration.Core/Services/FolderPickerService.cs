/*
 * Shows an Eto folder dialog over Rhino's main window and returns the chosen folder through the
 * out parameter.
 */
using SELNEVO.DiffUI.Core.Interfaces;
using Eto.Forms;
using Rhino.UI;
using System.IO;

namespace SELNEVO.RhinoIntegration.Core.Services
{
    public class FolderPickerService : IFolderPickerService
    {
        public bool PickFolder(out string folderPath, string initialPath = "")
        {
            folderPath = string.Empty;
            bool result = false;
            var dlg = new SelectFolderDialog();
            // The start folder is used only if it exists; the default empty string fails
            // Directory.Exists, so the dialog opens where it opens by default. On cancel the path
            // stays empty, not null.
            if (Directory.Exists(initialPath))
            {
                dlg.Directory = initialPath;
            }
            if (dlg.ShowDialog(RhinoEtoApp.MainWindow) == DialogResult.Ok)
            {
                folderPath = dlg.Directory;
                result = true;
            }
            return result;
        }
    }
}
