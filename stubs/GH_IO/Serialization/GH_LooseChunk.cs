// Stand-in for McNeel's GH_IO (not available here): a free-standing chunk, not (yet) part of an archive.

namespace GH_IO.Serialization
{
    public class GH_LooseChunk : GH_Chunk
    {
        public GH_LooseChunk(string name)
            : base(name, -1)
        {
        }

        public GH_LooseChunk(string name, int index)
            : base(name, index)
        {
        }
    }
}
