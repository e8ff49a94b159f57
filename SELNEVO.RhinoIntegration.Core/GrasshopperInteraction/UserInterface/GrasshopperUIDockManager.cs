/*
 * Keeps docked canvas panels in place. Each CanvasChanged recomputes every panel's height and
 * location, and each visibility change shows or hides all panels with the editor. New panels are
 * parented to the Grasshopper editor window before they are tracked.
 */
using System.Collections.Generic;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;
using SELNEVO.RhinoIntegration.Core.UIWrappers;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.UserInterface
{
    public class GrasshopperUIDockManager : GrasshopperUIManagerBase
    {
        private List<DockedCanvasPanel> _panels = [];

        public GrasshopperUIDockManager(GrasshopperCanvasObserver canvasObserver) : base(canvasObserver)
        {
            // The handlers read _panels when the event fires, so panels added after construction
            // are still updated.
            canvasObserver.CanvasChanged += CanvasObserver_CanvasChanged;
            canvasObserver.CanvasVisibilityChanged += CanvasObserver_CanvasVisibilityChanged;
        }

        private void CanvasObserver_CanvasChanged(object sender, CanvasChangedEventArgs e)
        {
            foreach (var panel in _panels)
            {
                panel.UpdatePanelPosition();
            }
        }

        private void CanvasObserver_CanvasVisibilityChanged(object sender, CanvasVisibilityChangedEventArgs e)
        {
            foreach (var panel in _panels)
            {
                panel.UpdatePanelVisibility(e.IsCanvasVisible);
            }
        }

        public void AddDockedPanel(ICanvasPanel panel, CanvasPanelDockPosition dockPosition)
        {
            SetGrasshopperAsPanelOwner(panel);
            // No layout is computed on add; the panel takes its docked size and place on the next
            // canvas change.
            _panels.Add(new DockedCanvasPanel(panel, dockPosition));
        }

        private void SetGrasshopperAsPanelOwner(ICanvasPanel panel)
        {
            panel.SetOwner(Grasshopper.Instances.DocumentEditor);
        }
    }
}
