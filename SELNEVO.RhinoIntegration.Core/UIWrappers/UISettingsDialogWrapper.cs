/*
 * Adapts the Eto overlay-settings dialog to IDialog. Show and ShowDialog both open it modally,
 * CheckOpenInstances always reports false, and an owner is set only when a Windows Forms form is
 * given, converted to Eto.
 */
using Eto.Drawing;
using Eto.Forms;
using SELNEVO.DiffUI.EtoCore.Views;
using SELNEVO.DiffUI.Core.Data;
using Grasshopper;

namespace SELNEVO.RhinoIntegration.Core.UIWrappers
{
    public class UISettingsDialogWrapper : IDialog
    {
        UIOverlaySettingsDialog _dialog;

        public UISettingsDialogWrapper(UIOverlaySettingsDialog dialog)
        {
            _dialog = dialog;
        }

        public bool CheckOpenInstances()
        {
            return false;
        }

        public void SetOwner(object owningWindow)
        {
            // Any other owner type is ignored, and the dialog's owner is left unchanged.
            if (owningWindow is not System.Windows.Forms.Form owner)
            {
                return;
            }

            _dialog.Owner = owner.ToEto(); 
        }

        public void Show() => _dialog.ShowModal();

        public void ShowDialog() => _dialog.ShowModal();
    }
}
