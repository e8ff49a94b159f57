/*
 * Moves the active Grasshopper canvas to the objects of a diff event, passing the event's before
 * and after states so that both sides are framed.
 */
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Models;
using SELNEVO.RhinoIntegration.Core.Extensions;

using Grasshopper;

namespace SELNEVO.RhinoIntegration.Core.Services
{
    public class DiffEventZoomService : IDiffEventZoomService
    {
        void IDiffEventZoomService.ZoomTo(NestedDiffEventModel model)
        {
            var canvas = Instances.ActiveCanvas;
            canvas.ZoomToDiffEvent(model, model.Tree.Before, model.Tree.After);
        }
    }
}
