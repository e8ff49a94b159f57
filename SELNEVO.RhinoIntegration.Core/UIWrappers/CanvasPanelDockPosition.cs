/*
 * Dock positions for a canvas panel; only Right is defined.
 */
namespace SELNEVO.RhinoIntegration.Core.UIWrappers
{
    public enum CanvasPanelDockPosition
    {
        Right
    }
}
