/*
 * A PersistentData chunk holds a Count item and Branch child chunks, which together make up a
 * param's stored data tree. Branches reads as many branch chunks as BranchesCount gives, and the
 * constructor writes that count before the branches.
 */
using System.Collections.Generic;

namespace SELNEVO.IO.Hopper.Data.Chunks.PersistentData
{
    /// <summary>
    /// Represents the data stored in a param itself: a tree of branches holding items
    /// </summary>
    internal class PersistentDataChunk : ChunkBase
    {
        #region Constants
        const string COUNT_ITEM_KEY = "Count";
        #endregion

        #region Overrides
        protected override string ChunkName => "PersistentData";
        #endregion

        #region Constructors
        public PersistentDataChunk() : base() { }

        public PersistentDataChunk(int branchesCount, IEnumerable<BranchChunk> branches) : base()
        {
            BranchesCount = branchesCount;
            Branches = branches;
        }
        #endregion

        #region Properties
        public int BranchesCount
        {
            // As in BranchChunk, the count is kept under the plain key Count.
            get => ExtractKeyedItem<int>(COUNT_ITEM_KEY);
            set => OverrideKeyedItem(COUNT_ITEM_KEY, value);
        }
        public IEnumerable<BranchChunk> Branches
        {
            get => ExtractChunkCollection<BranchChunk>(BranchesCount);
            set => OverrideChunkCollection(value);
        }
        #endregion
    }
}
