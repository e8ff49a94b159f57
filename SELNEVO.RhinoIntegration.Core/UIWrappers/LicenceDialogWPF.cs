using System.Linq;
using System.Windows.Controls;
using System.Windows;
using SELNEVO.DiffUI.WPFCore.Views;
using SELNEVO.DiffUI.Core.Data;

namespace SELNEVO.RhinoIntegration.Core.UIWrappers
{
    public class LicenceDialogWPF : Window, IDialog
    {
        /// <summary>
        /// Initializes a new instance of the LicenceDialogWPF class with the specified control as its content.
        /// </summary>
        /// <param name="control">The WPF control to be displayed within the window. </param>
        public LicenceDialogWPF(Control control)
        {
            this.Content = control;
            this.ResizeMode = ResizeMode.NoResize;
            // Adds 50 units to each side of the control's size. For example, a 600 by 400 control
            // gives a 650 by 450 window.
            this.Height = control.Height + 50;
            this.Width = control.Width + 50;
            this.Title = "License Agreement";
        }

        public bool CheckOpenInstances()
        {
            // Checks the first LicenceDialogWPF open anywhere in the application, not necessarily
            // this one, and counts it only while it is visible.
            var thisWindow = System.Windows.Application.Current.Windows.OfType<LicenceDialogWPF>().FirstOrDefault();
            return thisWindow != null && thisWindow.IsVisible;
        }

        public void SetOwner(object owningWindow)
        {
            // Owners that are not a Grasshopper document editor are ignored.
            if (owningWindow is not Grasshopper.GUI.GH_DocumentEditor owner)
            {
                return;
            }

            new System.Windows.Interop.WindowInteropHelper(this).Owner = owner.Handle;
        }

        void IDialog.ShowDialog() => ShowDialog();

        void IDialog.Show() => Show();
    }
}
