/*
 * Adds a menu item directly on a header, with a null dropdown name, whose click builds a dialog
 * from the factory. The dialog is parented to the Grasshopper editor and shown modally unless
 * CheckOpenInstances returns true.
 */
using System.Drawing;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;
using SELNEVO.RhinoIntegration.Core.UIWrappers;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.UserInterface
{
    public class GrasshopperMenuBoundDialogManager
    {
        private readonly GrasshopperCustomMenuManager _menuManager;

        public GrasshopperMenuBoundDialogManager(GrasshopperCustomMenuManager menuManager)
        {
            _menuManager = menuManager;
        }

        public void CreateMenuBoundDialog(GrasshopperNativeMenu nativeMenu, string customMenuName, IDialogFactory dialogFactory, Image icon = null)
        {
            var menuItem = _menuManager.AddCustomMenuItem(nativeMenu, null, customMenuName, icon);

            menuItem.NativeItem.Click += (s, e) =>
            {
                // The factory is called on every click, so each click gets a new dialog object
                // even when an open instance blocks showing it.
                var dialog = dialogFactory.CreateDialog();
                dialog.SetOwner(Grasshopper.Instances.DocumentEditor);

                if (!dialog.CheckOpenInstances()) dialog.ShowDialog();
            };
        }
    }
}
