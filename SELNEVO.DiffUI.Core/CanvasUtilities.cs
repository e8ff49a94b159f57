using System;
using System.Text;

using System.Drawing;

using SELNEVO.DiffUI.Core.Models.Canvas;
using SELNEVO.DiffUI.Core.ViewModels;

using System.Collections.Generic;

using System.Linq;
using System.Globalization;

namespace SELNEVO.DiffUI.Core;

/// <summary>
/// Extension helpers that build path-data strings for shapes and map canvas coordinates into view
/// coordinates.
/// </summary>
public static class CanvasUtilities
{
    public static void LayoutComponents(this ComponentCanvasViewModel canvas, IEnumerable<CanvasItemModelBase> items)
    {
    }

    /// <summary>
    /// Creates a Path.Data string representing a circle
    /// </summary>
    /// <param name="size">Size of the circle</param>
    /// <param name="topLeft">Desired location of the topmost left point of the circle.</param>
    /// <returns>Path.Data string which can be used within a <see cref="System.Windows.Shapes.Path"/></returns>
    public static string CreateCirclePathData(SizeF size, PointF topLeft)
    {
        // The smaller side is used, so a 40x30 size gives radius 30, and each arc spans 60 units
        // right of topLeft.X.
        float radius = size.Width < size.Height ? size.Width : size.Height;

        var sb = new StringBuilder();
        // Invariant culture keeps '.' as the decimal separator; a comma-decimal culture would
        // corrupt the "x,y" coordinate pairs.
        sb.AppendFormat(CultureInfo.InvariantCulture, "M {0},{1} ", topLeft.X, topLeft.Y + radius);
        // A single arc whose start and end coincide is not drawn, so the circle is built from two
        // half arcs. This relative arc (large-arc 1, sweep 1) ends 2*radius to the right and
        // traces the upper half.
        sb.AppendFormat(CultureInfo.InvariantCulture, "a {0},{0} 0 1 1 {1},0 ", radius, radius * 2);
        // Return to the same start point so the second half begins where the first one did.
        sb.AppendFormat(CultureInfo.InvariantCulture, "M {0},{1} ", topLeft.X, topLeft.Y + radius);
        // Sweep flag 0 mirrors the first arc and traces the lower half to the same end point.
        sb.AppendFormat(CultureInfo.InvariantCulture, "a {0},{0} 0 1 0 {1},0 ", radius, radius * 2);

        return sb.ToString();
    }

    /// <summary>
    /// Creates a rectangle with rounded corners using path data.
    /// </summary>
    /// <param name="size">Desired size of the rounded rectangle.</param>
    /// <param name="cornerRadius">Radius of the rounded corners. Must be smaller or equal to half of the width and height, otherwise the corners will overlap.</param>
    /// <param name="topLeft">Desired location of the topmost left point of the circle.</param>
    /// <returns>Path.Data string which can be used within a <see cref="System.Windows.Shapes.Path"/></returns>
    public static string CreateRoundedRectanglePathData(SizeF size, float cornerRadius, PointF topLeft)
    {
        var sb = new StringBuilder();
        // These are the straight edge lengths between the corners. For example, 100x50 with
        // cornerRadius 10 gives 80 and 30.
        float width = size.Width - cornerRadius * 2;
        float height = size.Height - cornerRadius * 2;

        // Start just right of the top-left corner and trace clockwise: top edge, top-right corner,
        // right edge, and so on.
        sb.AppendFormat(CultureInfo.InvariantCulture, "M {0},{1} ", topLeft.X + cornerRadius, topLeft.Y);
        sb.AppendFormat(CultureInfo.InvariantCulture, "h{0} ", width);
        // Relative quadratic curve with its control point at the square corner, which rounds it
        // into the next edge.
        sb.AppendFormat(CultureInfo.InvariantCulture, "q {0},0 {0},{0} ", cornerRadius);
        sb.AppendFormat(CultureInfo.InvariantCulture, "v{0} ", height);
        sb.AppendFormat(CultureInfo.InvariantCulture, "q 0,{0} -{0},{0} ", cornerRadius);
        sb.AppendFormat(CultureInfo.InvariantCulture, "h-{0} ", width);
        sb.AppendFormat(CultureInfo.InvariantCulture, "q -{0},0 -{0},-{0} ", cornerRadius);
        sb.AppendFormat(CultureInfo.InvariantCulture, "v-{0} ", height);
        // This final curve ends back at the start point; no close command follows.
        sb.AppendFormat(CultureInfo.InvariantCulture, "q 0,-{0} {0},-{0}", cornerRadius);

        return sb.ToString();
    }

    /// <summary>
    /// Applies a zoom percentage on the given size.
    /// </summary>
    /// <param name="size">Size to apply zoom on.</param>
    /// <param name="zoomPercentage">Zoom Percentage</param>
    public static SizeF AsZoomed(this SizeF size, float zoomPercentage) => new(size.Width * zoomPercentage, size.Height * zoomPercentage);


    /// <summary>
    /// Transforms a given rectangles x,y location towards a given target. The resulting value can
    /// directly be used within a WPF or Avalonia View.
    /// </summary>
    /// <param name="rect">Rectangle to translate</param>
    /// <param name="target">2D Object transform offset (use view transform offset here)</param>
    /// <param name="zoomPercentage">Desired zoom percentage of the view</param>
    /// <returns>A rectangle whos size is zoomed by a given zoom percentage, and who's location is fully translated
    /// towards a view.
    /// </returns>
    public static RectangleF TransformToView(this RectangleF rect, (float, float) target, float zoomPercentage) => 
        new(
            new (target.Item1 + rect.Location.X * zoomPercentage, target.Item2 + rect.Location.Y * zoomPercentage),
            rect.Size.AsZoomed(zoomPercentage)
        );

    /// <summary>
    /// Transforms a given <see cref="CanvasComponentContainer"/> towards a given target for view representation.
    /// </summary>
    /// <param name="container">Component to view transform</param>
    /// <param name="target">2D Object transform offset (use view transform offset here)</param>
    /// <param name="zoomPercentage">Desired zoom percentage of the view</param>
    /// <returns>Transformed component.</returns>
    public static CanvasComponentContainer TransformToView(this CanvasComponentContainer container,
        (float, float) target, float zoomPercentage)
    {
        // zoomPercentage is a plain multiplier: 1.5 means 150%, and 150 would scale 150-fold.
        // Location is scaled before the offset is added, so (10,20) with target (5,5) and zoom 2
        // becomes (25,45). The container is changed in place and the same instance is returned.
        container.ViewBounds = container.GlobalBounds.TransformToView(target, zoomPercentage);

        // Parameters take their view bounds from their own GlobalBounds, not relative to the
        // container, so each one is transformed separately.
        foreach (CanvasParamContainer param in container.InputParams)
            param.TransformToView(target, zoomPercentage);

        foreach (CanvasParamContainer param in container.OutputParams)
            param.TransformToView(target, zoomPercentage);

        return container;
    }

    /// <summary>
    /// Transforms a given <see cref="CanvasParamContainer"/> towards a given target for view representation.
    /// </summary>
    /// <param name="container">Parameter to view transform</param>
    /// <param name="target">2D Object transform offset (use view transform offset here)</param>
    /// <param name="zoomPercentage">Desired zoom percentage of the view</param>
    /// <returns>Transformed parameter.</returns>
    public static CanvasParamContainer TransformToView(this CanvasParamContainer container,
        (float, float) target, float zoomPercentage)
    {
        container.ViewBounds = container.GlobalBounds.TransformToView(target, zoomPercentage);
        return container;
    }

    /// <summary>
    /// Transforms a given <see cref="CanvasComponentContainer"/> collection towards a given target for view representation.
    /// </summary>
    /// <param name="target">2D Object transform offset (use view transform offset here)</param>
    /// <param name="zoomPercentage">Desired zoom percentage of the view</param>
    /// <returns>Enumerable of transformed components.</returns>
    public static IEnumerable<CanvasComponentContainer> TransformToView(this IEnumerable<CanvasComponentContainer> components,
        (float, float) target, float zoomPercentage) =>
        components.Select(c => c.TransformToView(target, zoomPercentage));

    /// <summary>
    /// Transforms a given <see cref="CanvasParamContainer"/> collection towards a given target for view representation.
    /// </summary>
    /// <param name="target">2D Object transform offset (use view transform offset here)</param>
    /// <param name="zoomPercentage">Desired zoom percentage of the view</param>
    /// <returns>Enumerable of transformed parameters.</returns>
    public static IEnumerable<CanvasParamContainer> TransformToView(this IEnumerable<CanvasParamContainer> containers,
        (float, float) target, float zoomPercentage) =>
        containers.Select(c => c.TransformToView(target, zoomPercentage));
}
