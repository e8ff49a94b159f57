namespace SELNEVO.DiffUI.Core.Data
{
    /// <summary>
    /// A point with integer coordinates, e.g. a location on screen.
    /// </summary>
    public struct VPPoint2i
    {
        /// <summary>
        /// Mutable struct: setting X or Y on a copy leaves the original unchanged.
        /// </summary>
        public int X { get; set; }
        public int Y { get; set; }

        public VPPoint2i(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
