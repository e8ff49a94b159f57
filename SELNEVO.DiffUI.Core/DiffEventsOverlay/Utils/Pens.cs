/*
 * Shared colours, pens and translucent brushes for the diff overlay. All are public static fields
 * built once, in textual order, when the class is first used. Pens and brushes therefore read the
 * colours and sizes declared above them, so those must stay earlier. Changing a colour field later
 * does not alter the pens and brushes already built from it.
 */
namespace SELNEVO.DiffUI.Core.DiffEventsOverlay.Utils
{
    public static class Pens
    {
        /// <summary>
        /// Dash lengths are multiples of the pen width: at width 5 this gives a 50 px dash, a 25 px
        /// gap, a 25 px dash and a 25 px gap.
        /// </summary>
        private static System.Drawing.Pen CreateDashedPen(System.Drawing.Color color, float width)
        {
            return new System.Drawing.Pen(color, width)
            {
                DashPattern = new float[] { 10f, 5f, 5f, 5f },
                DashCap = System.Drawing.Drawing2D.DashCap.Round
            };
        }

        /// <summary>
        /// Dot dashes with round caps and line ends, used for deleted and moved outlines.
        /// </summary>
        private static System.Drawing.Pen CreateDottedPen(System.Drawing.Color color, float width)
        {
            return new System.Drawing.Pen(color, width)
            {
                DashStyle = System.Drawing.Drawing2D.DashStyle.Dot,
                DashCap = System.Drawing.Drawing2D.DashCap.Round,
                EndCap = System.Drawing.Drawing2D.LineCap.Round,
                StartCap = System.Drawing.Drawing2D.LineCap.Round
            };
        }

        public static System.Drawing.Color NewWireColor = System.Drawing.ColorTranslator.FromHtml("#A5DBBF");
        public static System.Drawing.Color DeletedWireColor = System.Drawing.ColorTranslator.FromHtml("#E49E96");
        public static System.Drawing.Color MovedWireColor = System.Drawing.ColorTranslator.FromHtml("#E4F2EB");
        public static System.Drawing.Color DataChangedWireColor = System.Drawing.ColorTranslator.FromHtml("#ffb547");
        public static System.Drawing.Color ComponentOutlineColor = System.Drawing.Color.Black;
        public static float WireThickness = 5f;
        /// <summary>
        /// Alpha out of 255, so fills are about 39% opaque and the node beneath stays visible.
        /// </summary>
        public static int FillAlpha = 100;

        public static System.Drawing.Pen NewConnectionWire = CreateDashedPen(NewWireColor, WireThickness);
        public static System.Drawing.Pen DeletedConnectionWire = CreateDashedPen(DeletedWireColor, WireThickness);

        /// <summary>
        /// Solid, unlike the dotted outlines for deleted and moved components.
        /// </summary>
        public static System.Drawing.Pen NewComponentOutline = new System.Drawing.Pen(NewWireColor, WireThickness);
        public static System.Drawing.Pen DeletedComponentOutline = CreateDottedPen(DeletedWireColor, WireThickness);
        public static System.Drawing.Pen MovedComponentOutline = CreateDottedPen(MovedWireColor, WireThickness);
        /// <summary>
        /// Thin black outline at half a pixel, independent of WireThickness.
        /// </summary>
        public static System.Drawing.Pen GenericComponentOutline = new System.Drawing.Pen(ComponentOutlineColor, 0.5f);

        public static System.Drawing.Brush NewComponentFill = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(FillAlpha, NewWireColor));
        public static System.Drawing.Brush DeletedComponentFill = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(FillAlpha, DeletedWireColor));
        public static System.Drawing.Brush MovedComponentFill = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(FillAlpha, MovedWireColor));
        public static System.Drawing.Brush DataChangedFill = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(FillAlpha, DataChangedWireColor));
    }
}
