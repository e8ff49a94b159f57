/*
 * Binds one canvas panel to a dock position. It reapplies the calculator's height and location,
 * and shows or hides the panel to match the canvas.
 */
using SELNEVO.DiffUI.Core.Data;
using SELNEVO.RhinoIntegration.Core.UIWrappers;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.UserInterface
{
    internal class DockedCanvasPanel
    {
        private readonly ICanvasPanel _canvasPanel;
        private readonly CanvasPanelDockPosition _dockPosition;
        
        public DockedCanvasPanel(ICanvasPanel canvasPanel, CanvasPanelDockPosition dockPosition)
        {
            _canvasPanel = canvasPanel;
            _dockPosition = dockPosition;
        }

        public void UpdatePanelPosition()
        {
            // The height is truncated from the DPI-scaled double, for example 666.7 becomes 666.
            _canvasPanel.Height = (int)DockLayoutCalculator.CalculateDockHeight();
            _canvasPanel.SetLocation(
                DockLayoutCalculator.CalculateDockLocation(
                    _dockPosition,
                    _canvasPanel.Width));
        }

        public void UpdatePanelVisibility(bool visible)
        {
            // Show or Hide is called only when the state differs, so repeated notifications with
            // the same value do nothing.
            if (_canvasPanel.IsVisible && !visible)
            {
                _canvasPanel.Hide();
            }
            else if (!_canvasPanel.IsVisible && visible)
            {
                _canvasPanel.Show();
            }
        }
    }
}
