// Stand-in for McNeel's GH_IO (not available here): the contract of objects that write themselves into
// an archive chunk and read themselves back from one.

namespace GH_IO
{
    public interface GH_ISerializable
    {
        bool Write(GH_IO.Serialization.GH_IWriter writer);

        bool Read(GH_IO.Serialization.GH_IReader reader);
    }
}
