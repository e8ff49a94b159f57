/*
 * A Branch chunk holds a path string, a Count item and Item child chunks. The Items getter reads
 * back as many TreeBranchItemChunk children as the stored count gives, so the count has to match
 * the items written.
 */
using System.Collections.Generic;

namespace SELNEVO.IO.Hopper.Data.Chunks.PersistentData
{
    /// <summary>
    /// Represents one branch of a data tree: its path and items
    /// </summary>
    internal class BranchChunk : ChunkBase
    {
        #region Constants
        const string COUNT_ITEM_KEY = "Count";
        const string PATH_ITEM_KEY = "Path";
        #endregion

        #region Overrides
        protected override string ChunkName => "Branch";
        #endregion

        #region Constructors
        public BranchChunk() : base() { }

        public BranchChunk(int itemsCount, string path, IEnumerable<TreeBranchItemChunk> items, int index) : base(index)
        {
            // ItemsCount is stored before Items because the Items getter depends on it. The value
            // is stored as passed; it is not counted from items.
            ItemsCount = itemsCount;
            Path = path;
            Items = items;
        }
        #endregion

        #region Properties
        public int ItemsCount
        {
            // The count lives under the key Count, not ItemsCount.
            get => ExtractKeyedItem<int>(COUNT_ITEM_KEY);
            set => OverrideKeyedItem(COUNT_ITEM_KEY, value);
        }
        public string Path
        {
            get => ExtractKeyedItem<string>(PATH_ITEM_KEY);
            set => OverrideKeyedItem(PATH_ITEM_KEY, value);
        }
        public IEnumerable<TreeBranchItemChunk> Items
        {
            get => ExtractChunkCollection<TreeBranchItemChunk>(ItemsCount);
            set => OverrideChunkCollection(value);
        }
        #endregion
    }
}
