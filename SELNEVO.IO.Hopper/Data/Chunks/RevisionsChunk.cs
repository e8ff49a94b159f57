/*
 * Collects revision chunks under a "Revisions" chunk. The RevisionCount item sets how many
 * RevisionChunk children the Revisions getter reads, so the count must match the list that was
 * written.
 */
using System.Collections.Generic;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    /// <summary>
    /// Lists the revisions of a definition
    /// </summary>
    internal class RevisionsChunk : ChunkBase
    {
        #region Constants
        const string REVISIONCOUNT_ITEM_KEY = "RevisionCount";
        #endregion

        #region Overrides
        protected override string ChunkName => "Revisions";
        #endregion

        #region Constructors

        public RevisionsChunk() : base() { }

        public RevisionsChunk(int revisionsCount, IEnumerable<RevisionChunk> revisions) : base()
        {
            // The count is written first, because the Revisions getter depends on it.
            RevisionCount = revisionsCount;
            Revisions = revisions;
        }
        #endregion

        #region Properties
        public int RevisionCount
        {
            get => ExtractKeyedItem<int>(REVISIONCOUNT_ITEM_KEY);
            set => OverrideKeyedItem(REVISIONCOUNT_ITEM_KEY, value);
        }

        public IEnumerable<RevisionChunk> Revisions
        {
            // Writing Revisions does not update RevisionCount.
            get => ExtractChunkCollection<RevisionChunk>(RevisionCount);
            set => OverrideChunkCollection(value);
        }
        #endregion
    }
}
