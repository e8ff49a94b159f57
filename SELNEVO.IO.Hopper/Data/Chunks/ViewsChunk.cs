/*
 * Collects ViewChunk children under a "Views" chunk. The ViewCount item decides how many children
 * the Views getter reads.
 */
using System.Collections.Generic;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    internal class ViewsChunk : ChunkBase
    {
        #region Constants
        const string VIEWCOUNT_ITEM_KEY = "ViewCount";
        #endregion

        #region Overrides
        protected override string ChunkName => "Views";
        #endregion

        #region Constructors
        public ViewsChunk() : base() { }

        public ViewsChunk(int viewCount, IEnumerable<ViewChunk> views): base()
        {
            // The count is written first, because the Views getter reads ViewCount.
            ViewCount = viewCount;
            Views = views;
        }
        #endregion

        #region Properties
        public IEnumerable<ViewChunk> Views
        {
            get => ExtractChunkCollection<ViewChunk>(ViewCount);
            // Writing Views does not update ViewCount.
            set => OverrideChunkCollection(value);
        }
        public int ViewCount
        {
            get => ExtractKeyedItem<int>(VIEWCOUNT_ITEM_KEY);
            set => OverrideKeyedItem(VIEWCOUNT_ITEM_KEY, value);
        }
        #endregion
    }
}
