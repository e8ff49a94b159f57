/*
 * Adds and removes tag artists on the observed canvas. It tracks them in a list and invalidates
 * the canvas after each change so it repaints.
 */
using System.Collections.Generic;
using Grasshopper.GUI.Canvas.TagArtists;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.UserInterface
{
    public class GrasshopperOverlayManager : GrasshopperUIManagerBase
    {
        private List<IGH_TagArtist> _overlays = [];

        public GrasshopperOverlayManager(GrasshopperCanvasObserver canvasObserver) : base(canvasObserver) { }

        public void AddOverlay(IGH_TagArtist overlay)
        {
            // Needs a registered canvas: ObservedCanvas is null until the observer has one.
            _canvasObserver.ObservedCanvas.AddTagArtist(overlay);
            _overlays.Add(overlay);
            _canvasObserver.ObservedCanvas.Invalidate();
        }

        public void RemoveOverlay(IGH_TagArtist overlay)
        {
            // Only overlays added through this manager are taken off the canvas; unknown ones are
            // ignored without a repaint.
            if (_overlays.Remove(overlay))
            {
                _canvasObserver.ObservedCanvas.RemoveTagArtist(overlay);
                _canvasObserver.ObservedCanvas.Invalidate();
            }
        }
    }
}
