/*
 * Shared state of canvas components and params: name, nickname and the original pivot and bounds,
 * set once in the constructor. CalculateLayoutSize turns those bounds into an on-screen size.
 */
namespace SELNEVO.DiffUI.Core.Models.Canvas
{
    public abstract class CanvasComponentModelBase : CanvasItemModelBase
    {
        protected readonly System.Drawing.PointF _originalPivot;
        protected readonly System.Drawing.RectangleF _originalBounds;

        public string Name { get; protected set; }
        public string NickName { get; protected set; }
        public System.Drawing.SizeF LayoutSize { get; protected set; }

        protected CanvasComponentModelBase(string name, string nickName, System.Drawing.PointF pivot, System.Drawing.RectangleF bounds)
        {
            Name = name;
            NickName = nickName;
            _originalPivot = pivot;
            _originalBounds = bounds;
        }

        /// <summary>
        /// Fits the original shape into the target keeping its aspect ratio. Wider than tall fills
        /// the target width: 200×100 into 80×80 gives 80×40. Otherwise it fills the height: 50×100
        /// gives 40×80.
        /// </summary>
        protected static System.Drawing.SizeF CalculateLayoutSize(System.Drawing.SizeF targetSize, System.Drawing.SizeF originalBounds)
        {
            var aspectRatio = originalBounds.Width / originalBounds.Height;
            if (aspectRatio > 1.0)
            {
                return new System.Drawing.SizeF(targetSize.Width, targetSize.Width / aspectRatio);
            }
            else
            {
                return new System.Drawing.SizeF(targetSize.Height * aspectRatio, targetSize.Height);
            }
        }
    }
}
