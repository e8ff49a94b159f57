/*
 * Shows a titled confirmation dialog and returns its answer as a bool.
 */
namespace SELNEVO.DiffUI.Core.Interfaces
{
    public interface IShowConfirmationDialogService
    {
        bool ShowConfirmationDialog(string title, string message);
    }
}
