// Stand-in for McNeel's GH_IO (not available here): the chunk interfaces. GH_Chunk is the only
// implementation; callers cast to it with `as GH_Chunk` for everything beyond these members.

using GH_IO.Types;

namespace GH_IO.Serialization
{
    public interface GH_IChunk
    {
        string Name { get; }

        int Index { get; }

        bool HasName { get; }

        bool HasIndex { get; }
    }

    public interface GH_IReader : GH_IChunk
    {
        int ItemCount { get; }

        int ChunkCount { get; }

        bool ItemExists(string name);

        bool ItemExists(string name, int index);

        GH_Item FindItem(string name, int index);

        bool ChunkExists(string name);

        bool ChunkExists(string name, int index);

        GH_IReader FindChunk(string name);

        GH_IReader FindChunk(string name, int index);
    }

    /// <summary>
    /// GH_IO's GH_IWriter also declares the Set methods, but here only GH_Chunk has them.
    /// </summary>
    public interface GH_IWriter : GH_IChunk
    {
        GH_IWriter CreateChunk(string name);

        GH_IWriter CreateChunk(string name, int index);
    }
}
