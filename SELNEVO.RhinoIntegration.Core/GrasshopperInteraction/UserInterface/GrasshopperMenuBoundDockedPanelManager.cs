/*
 * Ties a checkable menu item to a docked panel in both directions: checking shows the panel,
 * unchecking hides it, and the panel's VisibilityChanged sets the check mark. The panel is also
 * registered with the dock manager, so it follows canvas moves and visibility.
 */
using System.Drawing;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;
using SELNEVO.RhinoIntegration.Core.UIWrappers;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.UserInterface
{
    public class GrasshopperMenuBoundDockedPanelManager
    {
        private readonly GrasshopperCustomMenuManager _menuManager;
        private readonly GrasshopperUIDockManager _uidockManager;

        public GrasshopperMenuBoundDockedPanelManager(GrasshopperCustomMenuManager menuManager, GrasshopperUIDockManager uidockManager)
        {
            _menuManager = menuManager;
            _uidockManager = uidockManager;
        }

        public void AddMenuBoundDockedPanel(GrasshopperNativeMenu nativeMenu, string customMenuName, ICanvasPanel dockedPanel, CanvasPanelDockPosition dockPosition, Image icon = null)
        {
            var menuItem = _menuManager.AddCustomCheckableMenuItem(nativeMenu, null, customMenuName, icon);

            _uidockManager.AddDockedPanel(dockedPanel, dockPosition);

            // on menu item changes, change the ui
            menuItem.CheckedChanged += (s, e) =>
            {
                // The IsVisible tests stop a loop. When VisibilityChanged sets Checked,
                // CheckedChanged fires again, finds the panel already in that state, and does
                // nothing.
                if (menuItem.NativeItem.Checked && !dockedPanel.IsVisible)
                {
                    dockedPanel.Show();
                }
                else if (!menuItem.NativeItem.Checked && dockedPanel.IsVisible)
                {
                    dockedPanel.Hide();
                }
            };

            // on ui changes, change the menu
            dockedPanel.VisibilityChanged += (s, e) =>
            {
                // e is the panel's new visibility, copied onto the check mark.
                menuItem.NativeItem.Checked = e;
            };
        }
    }
}
