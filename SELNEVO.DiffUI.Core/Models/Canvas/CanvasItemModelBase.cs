/*
 * Base for everything drawn on the canvas: position, visibility, outline path and fill. Each
 * subclass fills these in its own CalculateLayout for a target size and top-left corner.
 */
namespace SELNEVO.DiffUI.Core.Models.Canvas
{
    public abstract class CanvasItemModelBase : SELNEVO.DiffUI.Core.ViewModels.ViewModelBase
    {
        public string CanvasName { get; protected set; }
        public System.Drawing.PointF TopLeft { get; protected set; }
        public bool IsVisible 
        { 
            get { return _isVisible; }
            set
            {
                // Only a real change of visibility raises a notice.
                if (_isVisible == value)
                    return;
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }
        public string OutlineData { get; protected set; } = string.Empty;
        public string OutlineFillColor { get; protected set; } = "Transparent";

        private bool _isVisible = true;

        public abstract void CalculateLayout(System.Drawing.SizeF targetSize, System.Drawing.PointF topLeft);
    }
}
