
/*
 * Stores a single GroupCount item in a chunk named "RcpLayout". Its key is internal, so other
 * types can address the item directly.
 */
namespace SELNEVO.IO.Hopper.Data.Chunks
{
    internal class RcpLayoutChunk : ChunkBase
    {
        #region Constants
        /// <summary>
        /// Internal rather than private, so code outside this class can read or write the same item
        /// by key.
        /// </summary>
        internal const string GROUPCOUNT_ITEM_KEY = "GroupCount";
        #endregion

        #region Overrides
        protected override string ChunkName => "RcpLayout";
        #endregion

        #region Constructors

        public RcpLayoutChunk() : base() { }

        public RcpLayoutChunk(int groupCount) : base()
        {
            GroupCount = groupCount;
        }
        #endregion

        #region Properties
        public int GroupCount
        {
            get => ExtractKeyedItem<int>(GROUPCOUNT_ITEM_KEY);
            set => OverrideKeyedItem(GROUPCOUNT_ITEM_KEY, value);
        }
        #endregion
    }
}
