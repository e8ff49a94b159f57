/*
 * Draws diff overlays on the Grasshopper canvas for the working-copy changes held by the active
 * file model. Paint is called with a canvas channel and walks the root diff events, passing each
 * kind to a painter that draws only in its own channel: added and removed objects in Objects,
 * moved objects in Wires, and connections in Groups. Flags on the overlay settings view model
 * switch each kind on or off. A successful close of the settings dialog forces a canvas redraw so
 * that new flags are shown. A second pass over all diff events draws removed connections whose two
 * endpoints both had a parent in the before graph.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI.Canvas.TagArtists;
using Grasshopper.Kernel;
using GHGit.Core.Data;
using GHGit.Core.Data.Graph;
using GHGit.Core.Diff.Events;
using SELNEVO.DiffUI.Core.Events;
using SELNEVO.DiffUI.Core.Models;
using Rhino;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.RhinoIntegration.Core.Extensions;
using Pens = SELNEVO.DiffUI.Core.DiffEventsOverlay.Utils.Pens;

namespace SELNEVO.RhinoIntegration.Core.Drawing
{
    public class DiffEventTagArtist : GH_TagArtist
    {
        private readonly ActiveVPFileModel _model;
        private readonly UIOverlaySettingsViewModel uiSettingsViewModel;

        /// <summary>
        /// Fixed identifier handed to the base tag-artist constructor.
        /// </summary>
        private static readonly Guid _tagId = new("55C01B95-AD01-4A3C-9A53-5EFEC3432B70");

        private IDiffEvent _currentEvent;

        /// <summary>
        /// Subscribes to the settings dialog's CloseRequested event so that changed overlay flags
        /// trigger a redraw.
        /// </summary>
        public DiffEventTagArtist(ActiveVPFileModel model, UIOverlaySettingsViewModel uiSettingsViewModel) : base(_tagId)
        {
            _model = model;
            this.uiSettingsViewModel = uiSettingsViewModel;
            this.uiSettingsViewModel.CloseRequested += UiSettingsViewModel_CloseRequested;
        }
        void UiSettingsViewModel_CloseRequested (object sender, DialogCloseRequestedEventArgs e)
        {
            // Only a successful close triggers a redraw, and any exception thrown by the redraw is
            // swallowed.
            if (!e.CloseWithSuccess) return;
            
            try
            {
                Instances.RedrawCanvas();
            }
            catch
            {
                // ignored
            }
        }

        public override void Paint(GH_Canvas canvas, GH_CanvasChannel channel)
        {
            // Only root nodes are visited here, so nested events are not painted by this loop.
            // Each case checks its visibility flag before it delegates to a painter.
            foreach (var d in _model.WorkingCopyChanges.GetRootNodes())
            {
                switch (d.EventType)
                {
                    case DiffEventType.ComponentMoved:
                        if (uiSettingsViewModel.ShowMoved) PaintComponentMoved(d, canvas, channel);
                        break;
                    case DiffEventType.ComponentAdded:
                        if (uiSettingsViewModel.ShowAdded) PaintComponentAdded(d, canvas, channel);
                        break;
                    case DiffEventType.ComponentRemoved:
                        if (uiSettingsViewModel.ShowDeleted) PaintComponentRemoved(d, canvas, channel);
                        break;
                    case DiffEventType.ConnectionAdded:
                        if (uiSettingsViewModel.ShowNewConnection) PaintConnectionAdded(d, canvas, channel);
                        break;
                    case DiffEventType.ConnectionRemoved:
                        if (uiSettingsViewModel.ShowRemovedConnection) PaintConnectionRemoved(d, canvas, channel);
                        break;
                    // Persistent data changes and parameter-list edits get no canvas overlay.
                    case DiffEventType.PersistentDataChanged:
                        break;
                    case DiffEventType.ParamListModified:
                        break;
                    default:
                        break;
                }
            }
            // This pass covers every diff event, including nested ones. It draws a removed
            // connection only while ShowRemovedConnection is set and both of its endpoints had a
            // parent in the before graph.
            foreach (var de in _model.WorkingCopyChanges.GetDiffEvents().OfType<ConnectionRemovedDiffEvent>().Where(e => uiSettingsViewModel.ShowRemovedConnection && IsConnectionBetweenComponents(e, _model.WorkingCopyChanges.Before)))
            {
                PaintConnectionRemoved(de, canvas, channel);
            }
        }

        /// <summary>
        /// Gives the wire anchor for a live parameter. A top-level parameter uses the right-centre
        /// of its bounds as a source and the left-centre as a target, so wires meet its edges. A
        /// parameter owned by a component uses its attribute pivot.
        /// </summary>
        private static PointF GetPivot(IGH_Param ghParam, bool isSource = true)
        {
            return ghParam.Attributes.IsTopLevel
                ? isSource 
                    ? ghParam.Attributes.Bounds.RightCenter() 
                    : ghParam.Attributes.Bounds.LeftCenter()
                : ghParam.Attributes.Pivot;
        }
        /// <summary>
        /// Gives the anchor for a node from a diff snapshot, which is the stored pivot of its
        /// component or parameter. Any other node type throws ArgumentException.
        /// </summary>
        private static PointF GetPivot(Node node)
        {
            return node.GetNodeType(out var paramNode, out var componentNode) switch
            {
                NodeType.ComponentNode => componentNode.Component.Pivot,
                NodeType.ParamNode => paramNode.Param.Pivot,
                _ => throw new ArgumentException("Invalid node!")
            };
        }
        /// <summary>
        /// Skips wires that the painter reports as off-screen. Otherwise it draws the standard
        /// Grasshopper connection curve, leaving the source rightward and entering the target
        /// leftward.
        /// </summary>
        private static void DrawWire(GH_Canvas canvas, PointF from, PointF to, Pen pen)
        {
            if (!canvas.Painter.ConnectionVisible(from, to)) return;
            
            var path = GH_Painter.ConnectionPath(
                from,
                to,
                GH_WireDirection.right,
                GH_WireDirection.left);
            canvas.Graphics.DrawPath(pen, path);
        }
        private static void DrawWire(GH_Canvas canvas, IGH_Param from, IGH_Param to, Pen pen)
        {
            var fromPivot = GetPivot(from);
            var toPivot = GetPivot(to, false);
            DrawWire(canvas, fromPivot, toPivot, pen);
        }
        /// <summary>
        /// Both ends use the node's stored pivot, with no edge adjustment.
        /// </summary>
        private static void DrawWire(GH_Canvas canvas, Node from, Node to, Pen pen)
        {
            var fromPivot = GetPivot(from);
            var toPivot = GetPivot(to);
            DrawWire(canvas, fromPivot, toPivot, pen);
        }


        /// <summary>
        /// Returns true when neither endpoint of the removed connection is parent-less in the
        /// before graph. The graph indexer is used directly, so both ids are expected to be in that
        /// graph.
        /// </summary>
        private static bool IsConnectionBetweenComponents(ConnectionRemovedDiffEvent diffEvent, NodeGraph before)
        {
            var from = before[diffEvent.Before.Item1];
            var to = before[diffEvent.Before.Item2];
            
            if (from.IsParentLess || to.IsParentLess) return false;
            return true;
        }

        private void PaintComponentAdded(IDiffEvent diff, GH_Canvas canvas, GH_CanvasChannel channel)
        {
            // Draws only during the Objects channel pass. An event of another type, or one whose
            // node is of the wrong kind, is ignored.
            if (channel != GH_CanvasChannel.Objects) return;
            if (diff is not ComponentAddedDiffEvent e) return;

            RectangleF bounds;
            if (e.IsParam)
            {
                if (e.After is not ParamNode pn) return;
                bounds = pn.Param.Bounds;
            }
            else
            {
                if (e.After is not ComponentNode cn) return;
                bounds = cn.Component.Bounds;
            }

            // If the component is in the doc, take it's newest bounds
            var comp = canvas.FindComponent(e.After.Id);
            if (comp != null)
            {
                bounds = comp.Attributes.Bounds;
            }
            
            // Skips overlays whose rectangle lies outside the current clip region.
            if (!canvas.Graphics.IsVisible(bounds)) return;
            
            canvas.Graphics.FillRectangle(Pens.NewComponentFill,
                bounds.X,
                bounds.Y,
                bounds.Width,
                bounds.Height);
            canvas.Graphics.DrawRectangle(Pens.NewComponentOutline,
                bounds.X,
                bounds.Y,
                bounds.Width,
                bounds.Height);
        }
        /// <summary>
        /// A removed object is no longer in the document, so its bounds come from the before
        /// snapshot node.
        /// </summary>
        private void PaintComponentRemoved(IDiffEvent diff, GH_Canvas canvas, GH_CanvasChannel channel)
        {
            if (channel != GH_CanvasChannel.Objects) return;
            if (diff is not ComponentRemovedDiffEvent e) return;
            
            BaseObject ctxObj;
            if (e.IsParam)
            {
                if (e.Before is not ParamNode param) return;
                ctxObj = param.Param;
            }
            else
            {
                if (e.Before is not ComponentNode component) return;
                ctxObj = component.Component;
            }
            if (!canvas.Graphics.IsVisible(ctxObj.Bounds)) return;
            canvas.Graphics.FillRectangle(Pens.DeletedComponentFill,
                ctxObj.Bounds.X,
                ctxObj.Bounds.Y,
                ctxObj.Bounds.Width,
                ctxObj.Bounds.Height);
            canvas.Graphics.DrawRectangle(Pens.DeletedComponentOutline,
                ctxObj.Bounds.X,
                ctxObj.Bounds.Y,
                ctxObj.Bounds.Width,
                ctxObj.Bounds.Height);
        }
        private void PaintComponentMoved(IDiffEvent diff, GH_Canvas canvas, GH_CanvasChannel channel)
        {
            // Draws during the Wires channel. It shades the object's old bounds and draws a line
            // from its old pivot to its new one.
            if (channel != GH_CanvasChannel.Wires) return;
            if (diff is not ComponentMovedDiffEvent e) return;

            if (!canvas.Graphics.IsVisible(e.Before.Bounds)) return;
            
            canvas.Graphics.FillRectangle(Pens.MovedComponentFill, 
                e.Before.Bounds.X, 
                e.Before.Bounds.Y, 
                e.Before.Bounds.Width, 
                e.Before.Bounds.Height);
            canvas.Graphics.DrawRectangle(Pens.MovedComponentOutline, 
                e.Before.Bounds.X, 
                e.Before.Bounds.Y, 
                e.Before.Bounds.Width, 
                e.Before.Bounds.Height);

            var after = e.After.Pivot;
            
            // Draw connection
            var movedComp = canvas.FindComponent(e.After.Id);
            // When the moved object is selected in the document, the line ends at its live pivot
            // instead of the recorded one.
            if (movedComp is {Attributes.Selected: true}) after = movedComp.Attributes.Pivot;
            
            canvas.Graphics.DrawLine(Pens.DeletedComponentOutline,
                e.Before.Pivot,
                after);
        }
        private void PaintConnectionAdded(IDiffEvent diff, GH_Canvas canvas, GH_CanvasChannel channel)
        {
            // Draws only when both endpoint parameters still exist in the live document; if either
            // is missing, nothing is drawn.
            if (channel != GH_CanvasChannel.Groups) return;
            if (diff is not ConnectionAddedDiffEvent e) return;
            
            var from = canvas.Document.FindParameter(e.After.Item1);
            var to = canvas.Document.FindParameter(e.After.Item2);
            if (from == null || to == null) return;
            DrawWire(canvas, from, to, Pens.NewConnectionWire);
        }
        private void PaintConnectionRemoved(IDiffEvent diff, GH_Canvas canvas, GH_CanvasChannel channel)
        {
            if (channel != GH_CanvasChannel.Groups) return;
            if (diff is not ConnectionRemovedDiffEvent e) return;
            
            var from = canvas.Document.FindParameter(e.Before.Item1);
            var to = canvas.Document.FindParameter(e.Before.Item2);
            // Each endpoint uses the live parameter when it is in the document and otherwise falls
            // back to its node in the before graph. If a missing endpoint is absent there too,
            // nothing is drawn. For example, if only the target was deleted, the wire runs from
            // the live source's right edge to the deleted node's stored pivot.
            if (from != null && to != null)
            {
                DrawWire(canvas, from, to, Pens.DeletedConnectionWire);
            }
            else if (from != null && to == null)
            {
                if (!_model.WorkingCopyChanges.Before.TryGetNode(e.Before.Item2, out var toNode)) return;
                DrawWire(canvas, GetPivot(from, true), GetPivot(toNode),  Pens.DeletedConnectionWire);
            }
            else if (from == null && to != null)
            {
                if (!_model.WorkingCopyChanges.Before.TryGetNode(e.Before.Item1, out var fromNode)) return;
                DrawWire(canvas, GetPivot(fromNode), GetPivot(to, false), Pens.DeletedConnectionWire);
            }
            else
            {
                if (!_model.WorkingCopyChanges.Before.TryGetNode(e.Before.Item1, out var fromNode)) return;
                if (!_model.WorkingCopyChanges.Before.TryGetNode(e.Before.Item2, out var toNode)) return;
                DrawWire(canvas, fromNode, toNode, Pens.DeletedConnectionWire);
            }
        }
    }
}
