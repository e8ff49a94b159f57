/*
 * Gives the midpoints of a rectangle's left and right edges; for example, Top 10 and Height 20
 * give y = 20.
 */
using System.Drawing;

namespace SELNEVO.RhinoIntegration.Core.Extensions;

public static class RectangleFExtensions
{
    public static PointF RightCenter(this RectangleF rect)
    {
        return new PointF(rect.Right, rect.Top + rect.Height * 0.5f);
    }
    public static PointF LeftCenter(this RectangleF rect)
    {
        return new PointF(rect.Left, rect.Top + rect.Height * 0.5f);
    }
}
