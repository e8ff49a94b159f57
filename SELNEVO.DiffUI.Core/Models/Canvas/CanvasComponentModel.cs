/*
 * Lays out a component box on the canvas. CalculateLayout scales the stored original bounds to fit
 * the target size, then builds a rounded outline and a narrower name-background path between two
 * side columns. It then places each input param in the left column and each output param in the
 * right, spaced evenly down the height. Each param's own CalculateLayout sets its circle outline
 * and position, and the component then raises change notices for its own geometry. Components
 * narrower than 50 get no param columns, and their params are hidden instead of laid out.
 */
namespace SELNEVO.DiffUI.Core.Models.Canvas
{
    public class CanvasComponentModel : CanvasComponentModelBase
    {
        /// <summary>
        /// Corner radius of the outer outline; the name background uses a fixed 5 instead.
        /// </summary>
        public const float CORNER_RADIUS = 10f;
        public const float PARAMS_OFFSET = 1f;

        /// <summary>
        /// Empty arrays by default, so a component built without params passes the Length checks in
        /// CalculateLayout without a null test.
        /// </summary>
        public CanvasParamModel[] _inputs = new CanvasParamModel[] {  };
        public CanvasParamModel[] _outputs = new CanvasParamModel[] {  };

        public string NameBackgroundData { get; protected set; } = string.Empty;

        public CanvasComponentModel(string name, string nickName, System.Drawing.PointF pivot, System.Drawing.RectangleF bounds)
            : base(name, nickName, pivot, bounds)
        {
            
        }

        public CanvasComponentModel(System.Collections.Generic.IEnumerable<CanvasParamModel> inputs, System.Collections.Generic.IEnumerable<CanvasParamModel> outputs, string name, string nickName, System.Drawing.PointF pivot, System.Drawing.RectangleF bounds)
            : base(name, nickName, pivot, bounds)
        {
            // Both sequences are read into arrays once, so the layout loops can index them and
            // read Length.
            _inputs = System.Linq.Enumerable.ToArray(inputs);
            _outputs = System.Linq.Enumerable.ToArray(outputs);
        }

        private static float GetParamsColumnWidth(float componentWidth)
        {
            // A width under 50 means no param columns at all, and CalculateLayout then hides the
            // params. Otherwise each column is a fifth of the width: width 200 gives 40, leaving
            // 120 for the name area.
            if (componentWidth < 50f)
                return 0f;
            return componentWidth / 5f;
        }

        /// <summary>
        /// Splits the height into count + 1 equal gaps, puts param i at gap i + 1 offset by the
        /// pivot Y, and lifts it by paramSize. Example: height 100, count 3, pivot Y 0, paramSize
        /// 17 gives a gap of 25 and positions 8, 33, 58.
        /// </summary>
        private static float[] CalcParamsYPositions(int count, System.Drawing.SizeF layoutSize, float paramSize, System.Drawing.PointF basePivot)
        {
            var verticalPositions = new float[count];
            var verticalOffset = layoutSize.Height / (count + 1);
            for (var i = 0; i < count; i++)
            {
                verticalPositions[i] = (verticalOffset * (i + 1)) + basePivot.Y - paramSize;
            }
            return verticalPositions;
        }

        public override void CalculateLayout(System.Drawing.SizeF targetSize, System.Drawing.PointF topLeft)
        {
            // Keeps the original aspect ratio inside the target; this size drives the outline, the
            // columns and the param spacing.
            var originalOnScreenSize = CalculateLayoutSize(targetSize, _originalBounds.Size);
            LayoutSize = originalOnScreenSize;

            OutlineData = CanvasUtilities.CreateRoundedRectanglePathData(originalOnScreenSize, CORNER_RADIUS, System.Drawing.PointF.Empty);

            var paramColumnWidth = GetParamsColumnWidth(originalOnScreenSize.Width);
            // Example: a column of 40 gives paramSize 40 × 0.5 × 0.85 = 17, and paramOffset (40 −
            // 34) / 2 = 3.
            var paramSize = paramColumnWidth * 0.5f * 0.85f;
            var paramOffset = (paramColumnWidth - (paramSize * 2f)) / 2f;
            // The name background starts at x = column width and spans the width minus both
            // columns; with zero-width columns it covers the whole box.
            NameBackgroundData = CanvasUtilities.CreateRoundedRectanglePathData(new System.Drawing.SizeF(originalOnScreenSize.Width - 2f * paramColumnWidth, originalOnScreenSize.Height), 5f, new System.Drawing.PointF(paramColumnWidth, 0f));

            if (_inputs.Length != 0 && paramColumnWidth > 0f)
            {
                var paramTargetSize = new System.Drawing.SizeF(paramSize, paramSize);
                var inputsVerticalPositions = CalcParamsYPositions(_inputs.Length, originalOnScreenSize, paramSize, topLeft);
                for (var i = 0; i < _inputs.Length; i++)
                {
                    // Inputs sit at the left edge plus paramOffset, each with its own Y from
                    // CalcParamsYPositions.
                    var paramTopLeft = new System.Drawing.PointF(topLeft.X + paramOffset, inputsVerticalPositions[i]);
                    _inputs[i].CalculateLayout(paramTargetSize, paramTopLeft);
                }
            }

            if (_outputs.Length != 0 && paramColumnWidth > 0f)
            {
                var paramTargetSize = new System.Drawing.SizeF(paramSize, paramSize);
                var outputsVerticalPositions = CalcParamsYPositions(_outputs.Length, originalOnScreenSize, paramSize, topLeft);
                for (var i = 0; i < _outputs.Length; i++)
                {
                    // Outputs sit at the right column's start plus the same offset: with topLeft.X
                    // 0, width 200 and column 40, that is 0 + 200 − 40 + 3 = 163.
                    var paramTopLeft = new System.Drawing.PointF(topLeft.X + originalOnScreenSize.Width - paramColumnWidth + paramOffset, outputsVerticalPositions[i]);
                    _outputs[i].CalculateLayout(paramTargetSize, paramTopLeft);
                }
            }

            // When there are no columns, the params keep whatever geometry they had and are only
            // made invisible.
            if (paramColumnWidth <= 0.0)
            {
                foreach (var input in _inputs)
                    input.IsVisible = false;
                foreach (var output in _outputs)
                    output.IsVisible = false;
            }

            // The box's own position is set after its params; TopLeft, OutlineData and
            // NameBackgroundData have setters that raise nothing, so their notices are raised here
            // by hand.
            TopLeft = topLeft;
            IsVisible = true;
            OnPropertyChanged("TopLeft");
            OnPropertyChanged("OutlineData");
            OnPropertyChanged("NameBackgroundData");
        }
    }
}
