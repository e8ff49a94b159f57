/*
 * Wraps an existing GH_Chunk as the "Root" chunk. It exposes the archive version as read-only,
 * plus the Definition and Thumbnail children as typed chunks that can be replaced.
 */
using GH_IO.Serialization;
using GH_IO.Types;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    internal class RootChunk : ChunkBase
    {
        const string ARCHIVEVERSION_ITEM_KEY = "ArchiveVersion";

        #region Overrides
        protected override string ChunkName => "Root";
        #endregion

        public RootChunk(GH_Chunk root) : base(root) { }


        /// <summary>
        /// There is no setter, so the archive version can only be read from the wrapped chunk.
        /// </summary>
        public GH_Version ArchiveVersion => ExtractKeyedItem<GH_Version>(ARCHIVEVERSION_ITEM_KEY);
        public DefinitionChunk Definition
        {
            get => ExtractChunkUnchecked<DefinitionChunk>(-1);
            set => OverrideChildChunk(value);
        }
        public ThumbnailChunk Thumbnail
        {
            get => ExtractChunkUnchecked<ThumbnailChunk>(-1);
            set => OverrideChildChunk(value);
        }
    }
}
