// Stand-in for McNeel's Grasshopper (host program, not available here): the objects of a document as read from its definition chunk.
using System.Drawing;

namespace Grasshopper.Kernel
{
    public interface IGH_Attributes
    {
        RectangleF Bounds { get; }

        PointF Pivot { get; }

        bool IsTopLevel { get; }

        bool Selected { get; set; }
    }

    public interface IGH_DocumentObject
    {
        Guid InstanceGuid { get; }

        IGH_Attributes Attributes { get; }
    }

    /// <summary>
    /// Has no members in this stub, unlike Grasshopper's IGH_Param, which exposes sources,
    /// recipients and volatile data.
    /// </summary>
    public interface IGH_Param : IGH_DocumentObject
    {
    }

    internal class GH_Attributes : IGH_Attributes
    {
        public GH_Attributes(RectangleF bounds, PointF pivot, bool isTopLevel)
        {
            Bounds = bounds;
            Pivot = pivot;
            IsTopLevel = isTopLevel;
        }

        public RectangleF Bounds { get; }

        public PointF Pivot { get; }

        public bool IsTopLevel { get; }

        public bool Selected { get; set; }
    }

    internal abstract class GH_DocumentObject : IGH_DocumentObject
    {
        protected GH_DocumentObject(Guid instanceGuid, IGH_Attributes attributes)
        {
            InstanceGuid = instanceGuid;
            Attributes = attributes;
        }

        public Guid InstanceGuid { get; }

        public IGH_Attributes Attributes { get; }
    }

    internal class GH_Param : GH_DocumentObject, IGH_Param
    {
        public GH_Param(Guid instanceGuid, IGH_Attributes attributes)
            : base(instanceGuid, attributes)
        {
        }
    }

    internal class GH_Component : GH_DocumentObject
    {
        public GH_Component(Guid instanceGuid, IGH_Attributes attributes, IReadOnlyList<IGH_Param> parameters)
            : base(instanceGuid, attributes)
        {
            Params = parameters;
        }

        // Its input and output parameters.
        public IReadOnlyList<IGH_Param> Params { get; }
    }
}
