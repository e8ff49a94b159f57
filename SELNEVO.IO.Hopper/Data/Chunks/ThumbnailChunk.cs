/*
 * Wraps a Bitmap thumbnail stored as one keyed item. The chunk name and the item key are the same
 * "Thumbnail" string.
 */
using GH_IO.Serialization;
using System.Drawing;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    internal class ThumbnailChunk : ChunkBase
    {
        const string THUMBNAIL_ITEM_KEY = "Thumbnail";

        #region Overrides
        /// <summary>
        /// The chunk name reuses the item key constant, so changing that constant renames both.
        /// </summary>
        protected override string ChunkName => THUMBNAIL_ITEM_KEY;
        #endregion

        #region Constructors
        public ThumbnailChunk() : base() { }
        public ThumbnailChunk(Bitmap thumbnail) : base()
        {
            Thumbnail = thumbnail;
        }
        #endregion

        #region Properties
        public Bitmap Thumbnail
        {
            get => ExtractKeyedItem<Bitmap>(THUMBNAIL_ITEM_KEY);
            set => OverrideKeyedItem(THUMBNAIL_ITEM_KEY, value);
        }
        #endregion
    }
}
