/*
 * A dialog that a window can own, shown either modally or modelessly.
 */
namespace SELNEVO.RhinoIntegration.Core.UIWrappers
{
    public interface IDialog
    {
        bool CheckOpenInstances();

        void SetOwner(object owningWindow);

        void ShowDialog();

        void Show();
    }
}
