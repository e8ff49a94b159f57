/*
 * A param drawn as a circle. The owning component calls CalculateLayout with its size and top-left
 * corner, and this sets the outline, the position and visibility.
 */
namespace SELNEVO.DiffUI.Core.Models.Canvas
{
    public class CanvasParamModel : CanvasComponentModelBase
    {
        public CanvasParamModel(string name, string nickName, System.Drawing.PointF pivot, System.Drawing.RectangleF bounds)
            : base(name, nickName, pivot, bounds)
        {
            
        }
        public bool IsFreeFloating { get; set; }

        public override void CalculateLayout(System.Drawing.SizeF targetSize, System.Drawing.PointF topLeft)
        {
            // The circle is built at the local origin and is placed by TopLeft. Setting IsVisible
            // to true shows it again after a narrow component hid it.
            OutlineData = CanvasUtilities.CreateCirclePathData(targetSize, System.Drawing.PointF.Empty);
            TopLeft = topLeft;
            IsVisible = true;
            OnPropertyChanged("TopLeft");
            OnPropertyChanged("OutlineData");
        }
    }
}
