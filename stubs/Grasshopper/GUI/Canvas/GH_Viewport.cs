// Stand-in for McNeel's Grasshopper (host program, not available here): the canvas view: canvas coordinates shown = (point - Target) * Zoom.
using System.Drawing;
using System.Windows.Forms;

namespace Grasshopper.GUI.Canvas
{
    public class GH_Viewport
    {
        private readonly Control _control;

        internal GH_Viewport(Control control)
        {
            _control = control;
        }

        public float Zoom { get; set; } = 1f;

        // The canvas point at the control's top-left corner.
        public PointF Target { get; set; }

        // The canvas point at the control's centre.
        public PointF MidPoint
        {
            get { return new PointF(Target.X + _control.Width * 0.5f / Zoom, Target.Y + _control.Height * 0.5f / Zoom); }
            set { Target = new PointF(value.X - _control.Width * 0.5f / Zoom, value.Y - _control.Height * 0.5f / Zoom); }
        }

        // The part of the canvas that is visible, in canvas coordinates.
        public RectangleF VisibleRegion => new RectangleF(Target, new SizeF(_control.Width / Zoom, _control.Height / Zoom));
    }
}
