/*
 * Shows a WPF window, owned by Rhino's main window, for choosing two Grasshopper files. Each file
 * is picked through the injected file picker, limited to .gh and .ghx files, and both paths are
 * returned in order.
 */
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.WPFCore.Views;
using System.Windows.Interop;
using Rhino;

namespace SELNEVO.RhinoIntegration.Core.Services
{
    public class PickTwoGhFilesService : IPickFilesService
    {
        const string FILTER = "Grasshopper Files(*.gh;*.ghx;)|*.GH;*.GHX";
        IFilePickerService _filePicker;
        public PickTwoGhFilesService(IFilePickerService filePicker)
        {
            _filePicker = filePicker;
        }
        public bool PickFiles(out string[] files)
        {
            var window = new PickTwoFilesWindow(new PickTwoFilesDialogViewModel(_filePicker, FILTER));
            new WindowInteropHelper(window).Owner = RhinoApp.MainWindowHandle();
            if (window.ShowDialog().Value)
            {
                // On confirmation the array holds the first path, then the second.
                files = new[] { window.Model.FirstFilePath, window.Model.SecondFilePath };
                return true;
            }
            else
            {
                // On cancel an empty array is returned, not null, so callers can check its length.
                files = new string[0];
                return false;
            }
        }
    }
}
