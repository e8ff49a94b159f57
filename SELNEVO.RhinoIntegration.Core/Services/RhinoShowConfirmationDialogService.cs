/*
 * Asks the user to confirm through Rhino's message box with OK and Cancel buttons, and returns
 * true for OK or Yes and false for any other result.
 */
using SELNEVO.DiffUI.Core.Interfaces;

using Rhino;
using Rhino.UI;
using System.Windows.Interop;

namespace SELNEVO.RhinoIntegration.Core.Services
{
    public class RhinoShowConfirmationDialogService : IShowConfirmationDialogService
    {
        bool IShowConfirmationDialogService.ShowConfirmationDialog(string title, string message)
        {
            var result = Dialogs.ShowMessage(message, title, ShowMessageButton.OKCancel, ShowMessageIcon.Information);
            return result == Rhino.UI.ShowMessageResult.OK || result == Rhino.UI.ShowMessageResult.Yes;
        }
    }
}
