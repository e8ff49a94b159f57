/*
 * Paints diff events as overlays on a Graphics. Node events fill, and usually outline, the
 * rectangle where the node is drawn, while connection events draw a line between the centres of
 * both ends. The caller supplies TryFindBounds to map a node to its screen rectangle, and a node
 * it cannot place is skipped without error. Added and removed events use the node they carry;
 * moved events look the node up in the after graph. Added connections resolve in the after graph
 * and removed ones in the before graph, and any other event type draws nothing.
 */
using System;
using System.Drawing;
using GHGit.Core.Data.Graph;
using GHGit.Core.Diff.Events;

namespace SELNEVO.DiffUI.Core.DiffEventsOverlay.Extensions
{
    public static class GraphicsExtensions
    {
        /// <summary>
        /// Finds where a node is drawn.
        /// </summary>
        /// <returns>False if the node is not drawn.</returns>
        public delegate bool TryFindBounds(Node node, out RectangleF bounds);

        /// <summary>
        /// Paints a diff event over the drawn nodes with the overlay pens.
        /// </summary>
        public static void DrawDiffEvent(this Graphics graphics, IDiffEvent diffEvent, NodeGraph before, NodeGraph after, TryFindBounds tryFindBounds)
        {
            Node node;
            switch (diffEvent)
            {
                case ComponentAddedDiffEvent added:
                    DrawNode(graphics, added.After, tryFindBounds, Utils.Pens.NewComponentFill, Utils.Pens.NewComponentOutline);
                    break;
                case ComponentRemovedDiffEvent removed:
                    DrawNode(graphics, removed.Before, tryFindBounds, Utils.Pens.DeletedComponentFill, Utils.Pens.DeletedComponentOutline);
                    break;
                case ComponentMovedDiffEvent moved:
                    // Uses the after graph's node rather than the event's, so bounds are found for
                    // the node as it now exists.
                    if (after.TryGetNode(moved.After.Id, out node))
                        DrawNode(graphics, node, tryFindBounds, Utils.Pens.MovedComponentFill, Utils.Pens.MovedComponentOutline);
                    break;
                case ConnectionAddedDiffEvent connectionAdded:
                    DrawConnection(graphics, after, connectionAdded.After, tryFindBounds, Utils.Pens.NewConnectionWire);
                    break;
                case ConnectionRemovedDiffEvent connectionRemoved:
                    DrawConnection(graphics, before, connectionRemoved.Before, tryFindBounds, Utils.Pens.DeletedConnectionWire);
                    break;
                case PersistentDataDiffEvent dataChanged:
                    // With a null After the node is looked up in the before graph, otherwise in
                    // the after graph; the highlight is a fill with no outline.
                    var graph = dataChanged.After == null ? before : after;
                    if (graph.TryGetNode(dataChanged.ParentId, out node))
                        DrawNode(graphics, node, tryFindBounds, Utils.Pens.DataChangedFill, null);
                    break;
            }
        }

        private static void DrawNode(Graphics graphics, Node node, TryFindBounds tryFindBounds, Brush fill, Pen outline)
        {
            // Nothing is drawn for a node that TryFindBounds cannot place.
            if (!tryFindBounds(node, out var bounds))
                return;

            graphics.FillRectangle(fill, bounds);
            // A null outline means fill only, as for data changes.
            if (outline != null)
                graphics.DrawRectangle(outline, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        private static void DrawConnection(Graphics graphics, NodeGraph graph, Tuple<Guid, Guid> connection, TryFindBounds tryFindBounds, Pen wire)
        {
            // Both ends must exist in the given graph and both must be drawn; otherwise nothing is
            // painted.
            if (!graph.TryGetNode(connection.Item1, out var from) || !graph.TryGetNode(connection.Item2, out var to))
                return;
            if (!tryFindBounds(from, out var fromBounds) || !tryFindBounds(to, out var toBounds))
                return;

            graphics.DrawLine(wire, Center(fromBounds), Center(toBounds));
        }

        /// <summary>
        /// Midpoint of a rectangle, e.g. X 10, Y 20, width 40, height 30 gives the point (30, 35).
        /// </summary>
        private static PointF Center(RectangleF rect) => new(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
    }
}
