// Stand-in for McNeel's RhinoCommon (host program, not available here): Rhino.Geometry.
namespace Rhino.Geometry
{
    /// <summary>
    /// Keeps its corners but exposes none, unlike RhinoCommon's Min and Max.
    /// </summary>
    public struct BoundingBox
    {
        private readonly double _minX;
        private readonly double _minY;
        private readonly double _minZ;
        private readonly double _maxX;
        private readonly double _maxY;
        private readonly double _maxZ;

        public BoundingBox(double minX, double minY, double minZ, double maxX, double maxY, double maxZ)
        {
            _minX = minX;
            _minY = minY;
            _minZ = minZ;
            _maxX = maxX;
            _maxY = maxY;
            _maxZ = maxZ;
        }
    }
}
