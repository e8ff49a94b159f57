// Stand-in for McNeel's Grasshopper (host program, not available here): wire geometry of the canvas.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Grasshopper.GUI.Canvas
{
    public enum GH_WireDirection
    {
        left,
        right
    }

    public class GH_Painter
    {
        private readonly GH_Canvas _canvas;

        internal GH_Painter(GH_Canvas canvas)
        {
            _canvas = canvas;
        }

        // True if the wire from a to b may cross the visible region.
        public bool ConnectionVisible(PointF a, PointF b)
        {
            var bulge = Bulge(a, b);
            var bounds = RectangleF.FromLTRB(Math.Min(a.X, b.X) - bulge, Math.Min(a.Y, b.Y), Math.Max(a.X, b.X) + bulge, Math.Max(a.Y, b.Y));
            bounds.Inflate(1f, 1f);
            return bounds.IntersectsWith(_canvas.Viewport.VisibleRegion);
        }

        // A bezier wire from a to b; a wire leaves a grip towards its direction (right: +x, left: -x).
        public static GraphicsPath ConnectionPath(PointF a, PointF b, GH_WireDirection directionA, GH_WireDirection directionB)
        {
            var bulge = Bulge(a, b);
            var controlA = new PointF(a.X + (directionA == GH_WireDirection.right ? bulge : -bulge), a.Y);
            var controlB = new PointF(b.X + (directionB == GH_WireDirection.right ? bulge : -bulge), b.Y);
            var path = new GraphicsPath();
            path.AddBezier(a, controlA, controlB, b);
            return path;
        }

        private static float Bulge(PointF a, PointF b)
        {
            return Math.Max(Math.Abs(b.X - a.X) * 0.5f, 20f);
        }
    }
}
