/*
 * Computes the height and screen location of a panel docked at the right edge of the Grasshopper
 * editor. Editor pixel sizes are converted to 96-DPI units by multiplying by 96 / DeviceDpi.
 */
using Grasshopper;
using SELNEVO.DiffUI.Core.Data;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.UserInterface
{
    internal static class DockLayoutCalculator
    {
        private const int BORDER_PADDING = 4;

        private const int INFOBAR_HEIGHT = 24;

        private static double CalculateDpiScaleFactor()
        {
            var editor = Instances.DocumentEditor;
            // At 192 DPI the factor is 0.5, so a 1000-pixel canvas gives a dock height of 500.
            return 96d / editor.DeviceDpi;
        }

        internal static double CalculateDockHeight()
        {
            return Instances.ActiveCanvas.Height * CalculateDpiScaleFactor();
        }

        private static VPPoint2i CalculateRightDockLocationTranslation(int panelWidth)
        {
            var editor = Instances.DocumentEditor;
            var canvasHeight = Instances.ActiveCanvas.Height;
            var dpiScaleFactor = CalculateDpiScaleFactor();
            // Example at 96 DPI: an editor 1600 wide and a panel 300 wide give 1600 - 300 - 4 =
            // 1296.
            var locX = editor.Width * dpiScaleFactor - panelWidth - BORDER_PADDING;
            // The editor height minus the canvas height is the strip above the canvas. Example:
            // 900 - 700 = 200, less 24, gives 176.
            var locY = (editor.Height - canvasHeight) * dpiScaleFactor - INFOBAR_HEIGHT;
            return new VPPoint2i((int)locX, (int)locY);
        }

        internal static VPPoint2i CalculateDockLocation(UIWrappers.CanvasPanelDockPosition dockPosition, int panelWidth)
        {
            var editorLocation = Instances.DocumentEditor.Location;
            var dpiScaleFactor = CalculateDpiScaleFactor();
            var translation = CalculateRightDockLocationTranslation(panelWidth);
            // Adds the scaled editor position to the offset, each part truncated to int. Example:
            // editor at (100, 50) plus (1296, 176) gives (1396, 226).
            return new VPPoint2i((int)(editorLocation.X * dpiScaleFactor) + translation.X, (int)(editorLocation.Y * dpiScaleFactor) + translation.Y);
        }
    }
}
