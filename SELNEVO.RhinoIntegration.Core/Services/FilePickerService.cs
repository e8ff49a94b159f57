/*
 * Shows an Eto open or save dialog, chosen by the pick mode, over Rhino's main window with one
 * filter. The chosen path comes back through the out parameter; on cancel it stays null and the
 * result is false.
 */
using SELNEVO.DiffUI.Core.Interfaces;
using Eto.Forms;
using Rhino.UI;

namespace SELNEVO.RhinoIntegration.Core.Services
{
    public class FilePickerService : IFilePickerService
    {
        public bool PickFile(string filter, out string filePath, FilePickMode mode)
        {
            filePath = null;
            FileDialog dlg = mode == FilePickMode.Open ? new OpenFileDialog() : new SaveFileDialog();
            dlg.Filters.Add(filter);
            if (dlg.ShowDialog(RhinoEtoApp.MainWindow) == DialogResult.Ok)
            {
                filePath = dlg.FileName;
                return true;
            }
            return false;
        }
    }
}
