/*
 * Copies a System.Drawing Point's X and Y into a VPPoint2i.
 */
using System.Drawing;
using Rhino.Geometry;
using SELNEVO.DiffUI.Core.Data;

namespace SELNEVO.RhinoIntegration.Core.Extensions;

public static class GeometryExtensions
{
    public static VPPoint2i ToVpPoint(this Point pt)
    {
        return new VPPoint2i(pt.X, pt.Y);
    }
}
