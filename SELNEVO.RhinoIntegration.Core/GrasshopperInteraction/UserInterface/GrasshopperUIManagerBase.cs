/*
 * Shared base that gives UI managers the canvas observer. Its internal constructor lets only types
 * in this assembly derive from it.
 */
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.UserInterface
{
    public abstract class GrasshopperUIManagerBase
    {
        protected readonly GrasshopperCanvasObserver _canvasObserver;

        internal GrasshopperUIManagerBase(GrasshopperCanvasObserver canvasObserver)
        {
            _canvasObserver = canvasObserver;
        }
    }
}
