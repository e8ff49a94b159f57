/*
 * Provides canvas helpers for finding document objects by instance id and for zooming the view
 * onto a diff event. GetBounds picks the rectangle an event touches, reading the before or after
 * node graph depending on whether the change added or removed something. ZoomToDiffEvent then
 * scales and recentres the viewport on that rectangle.
 */
using System;
using System.Drawing;
using System.Linq;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using GHGit.Core.Data.Graph;
using GHGit.Core.Diff.Events;
using Rhino;
using Rhino.Geometry;
using SELNEVO.DiffUI.Core.Models;

namespace SELNEVO.RhinoIntegration.Core.Extensions;

public static class CanvasExtensions
{
    /// <summary>
    /// Returns the first document object whose InstanceGuid matches, or null when none does.
    /// </summary>
    public static IGH_DocumentObject FindComponent(this GH_Canvas canvas, Guid instanceId)
    {
        return FindComponent<IGH_DocumentObject>(canvas, instanceId);
    }
    /// <summary>
    /// Filters by id before type, so a matching object that is not a T yields default rather than
    /// some other object.
    /// </summary>
    public static T FindComponent<T>(this GH_Canvas canvas, Guid instanceId) where T : IGH_DocumentObject
    {
        return canvas.Document.Objects
            .Where(o => o.InstanceGuid == instanceId)
            .OfType<T>()
            .FirstOrDefault();
    }

    private static BoundingBox GetBoundingBox(this RectangleF rect)
    {
        // Builds a flat box at z 0 spanning the rectangle, with Left/Bottom as one corner and
        // Right/Top as the other.
        return new BoundingBox(rect.Left, rect.Bottom, 0, rect.Right, rect.Top, 0);
    }
    /// <summary>
    /// Removed objects and connections are read from the before graph, and added ones from the
    /// after graph. A connection's rectangle is the union of the bounds of both endpoints.
    /// Parameter-list edits, unknown kinds and events whose type doesn't match their kind return
    /// RectangleF.Empty. The graph indexers are used directly, so a missing id can throw.
    /// </summary>
    private static RectangleF GetBounds(this IDiffEvent diffEvent, NodeGraph before, NodeGraph after)
    {
        var res = RectangleF.Empty;

        switch (diffEvent.EventType)
        {
            case DiffEventType.ComponentMoved:
                {
                    if (diffEvent is not ComponentMovedDiffEvent cmd)
                        break;
                    // A move uses the object's new position.
                    res = cmd.After.Bounds;
                    break;
                }
            case DiffEventType.ComponentAdded:
                {
                    if (diffEvent is not ComponentAddedDiffEvent cad)
                        break;
                    res = cad.After.GetBounds();
                    break;
                }
            case DiffEventType.ComponentRemoved:
                {
                    if (diffEvent is not ComponentRemovedDiffEvent crd)
                        break;
                    res = crd.Before.GetBounds();
                    break;
                }
            case DiffEventType.ConnectionAdded:
                {
                    if (diffEvent is not ConnectionAddedDiffEvent cad)
                        break;
                    res = after[cad.After.Item1].GetBounds();
                    res = RectangleF.Union(res, after[cad.After.Item2].GetBounds());
                    break;
                }
            case DiffEventType.ConnectionRemoved:
                {
                    if (diffEvent is not ConnectionRemovedDiffEvent crd)
                        break;
                    res = before[crd.Before.Item1].GetBounds();
                    res = RectangleF.Union(res, before[crd.Before.Item2].GetBounds());
                    break;
                }
            case DiffEventType.PersistentDataChanged:
                {
                    if (diffEvent is not PersistentDataDiffEvent pcd)
                        break;
                    
                    // If the previous data is null, that means data was added, we want
                    // to zoom in the "after", if it's not null, the data was removed
                    // so we should zoom on the "before" data
                    if (pcd.Before == null) 
                        res = after[pcd.ParentId].GetBounds();
                    else 
                        res = before[pcd.ParentId].GetBounds();
                    
                    break;
                }
            case DiffEventType.ParamListModified:
                break;
            default:
                break;
        }

        return res;
    }
    private static BoundingBox GetBoundingBox(this IDiffEvent diffEvent, NodeGraph before, NodeGraph after)
    {
        return GetBounds(diffEvent, before, after).GetBoundingBox();
    }
    public static void ZoomToDiffEvent(this GH_Canvas canvas, NestedDiffEventModel model, NodeGraph before, NodeGraph after)
    {
        var bbox = RectangleF.Empty;
        // Any failure while computing bounds is written to the Rhino command line, and bbox stays
        // empty.
        try
        {
            bbox = model.DiffEvent.GetBounds(before, after);
        }
        catch(Exception e)
        {
            RhinoApp.WriteLine(e.Message);
        }

        // An empty rectangle, or one narrower than one unit, skips zooming. This also covers every
        // event kind that GetBounds leaves empty.
        if (bbox.Width < 1) return;
        
        var xRatio = canvas.Viewport.VisibleRegion.Width / bbox.Width;
        var yRatio = canvas.Viewport.VisibleRegion.Height / bbox.Height;
        // The smaller ratio makes the whole box fit, and the 0.85 factor leaves a margin. Example:
        // a visible region of 1000×600 and a box of 200×200 give ratios 5 and 3, so the zoom is
        // multiplied by 3×0.85 = 2.55.
        var ratio = Math.Min(xRatio, yRatio);
        canvas.Viewport.Zoom = canvas.Viewport.Zoom * ratio * 0.85f;
        // Centres the view on the box midpoint, then invalidates the canvas so it repaints.
        canvas.Viewport.MidPoint = new PointF(bbox.X + bbox.Width * 0.5f, bbox.Y + bbox.Height * 0.5f);
        canvas.Invalidate();
    }

}
