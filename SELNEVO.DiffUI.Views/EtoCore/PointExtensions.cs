/*
 * Converts the core integer point to an Eto point by copying X and Y.
 */
using Eto.Drawing;
using SELNEVO.DiffUI.Core.Data;

namespace SELNEVO.DiffUI.EtoCore
{
    public static class PointExtensions
    {
        public static Point ToEtoPoint(this VPPoint2i point) => new Point(point.X, point.Y);
    }
}
