// Stand-in for McNeel's GH_IO (not available here): the geometric and version value types items can hold.
// Plain structs with public fields; default struct equality is value equality.

namespace GH_IO.Types
{
    public struct GH_Point2D
    {
        public double x;
        public double y;

        public GH_Point2D(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct GH_Point3D
    {
        public double x;
        public double y;
        public double z;

        public GH_Point3D(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct GH_Point4D
    {
        public double x;
        public double y;
        public double z;
        public double w;

        public GH_Point4D(double x, double y, double z, double w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public struct GH_Interval1D
    {
        public double a;
        public double b;

        public GH_Interval1D(double a, double b)
        {
            this.a = a;
            this.b = b;
        }
    }

    public struct GH_Interval2D
    {
        public GH_Interval1D u;
        public GH_Interval1D v;

        public GH_Interval2D(GH_Interval1D u, GH_Interval1D v)
        {
            this.u = u;
            this.v = v;
        }
    }

    public struct GH_Line
    {
        public GH_Point3D a;
        public GH_Point3D b;

        public GH_Line(GH_Point3D a, GH_Point3D b)
        {
            this.a = a;
            this.b = b;
        }
    }

    public struct GH_BoundingBox
    {
        public GH_Point3D min;
        public GH_Point3D max;

        public GH_BoundingBox(GH_Point3D min, GH_Point3D max)
        {
            this.min = min;
            this.max = max;
        }
    }

    public struct GH_Plane
    {
        public GH_Point3D origin;
        public GH_Point3D xaxis;
        public GH_Point3D yaxis;

        public GH_Plane(GH_Point3D origin, GH_Point3D xaxis, GH_Point3D yaxis)
        {
            this.origin = origin;
            this.xaxis = xaxis;
            this.yaxis = yaxis;
        }
    }

    public struct GH_Version
    {
        public int major;
        public int minor;
        public int revision;

        public GH_Version(int major, int minor, int revision)
        {
            this.major = major;
            this.minor = minor;
            this.revision = revision;
        }
    }
}
