/*
 * A canvas item whose layout step does nothing, so it keeps the base defaults.
 */
namespace SELNEVO.DiffUI.Core.Models.Canvas
{
    public class CanvasConnectionModel : CanvasItemModelBase
    {
        public override void CalculateLayout(System.Drawing.SizeF targetSize, System.Drawing.PointF topLeft)
        {
        }
    }
}
