/*
 * Compares two points axis by axis against a strict tolerance, so a difference exactly equal to
 * epsilon counts as unequal.
 */
using System;
using System.Drawing;

namespace SELNEVO.IO.Hopper.Utilities
{
    internal static class GeometryExtensions
    {
        internal static bool EpsilonEquals(this PointF pt, PointF other, double epsilon)
            => Math.Abs(pt.X - other.X) < epsilon && Math.Abs(pt.Y - other.Y) < epsilon;
    }
}
