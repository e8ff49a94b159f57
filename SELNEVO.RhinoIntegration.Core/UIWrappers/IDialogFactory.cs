/*
 * Builds a new IDialog when asked; menu-bound dialogs are given such factories.
 */
namespace SELNEVO.RhinoIntegration.Core.UIWrappers
{
    public interface IDialogFactory
    {
        IDialog CreateDialog();
    }
}
