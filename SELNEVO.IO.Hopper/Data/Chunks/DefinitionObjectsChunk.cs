/*
 * Wraps the DefinitionObjects chunk: an ObjectCount item and the object chunks it counts. Reading
 * Objects passes the stored count to the collection extraction, not the number of children
 * present, and the constructor sets that count before it sets the objects.
 */
using System.Collections.Generic;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    internal class DefinitionObjectsChunk : ChunkBase
    {
        #region Constants
        const string OBJECTCOUNT_ITEM_KEY = "ObjectCount";
        #endregion

        #region Overrides
        protected override string ChunkName => "DefinitionObjects";
        #endregion

        #region Constructors
        public DefinitionObjectsChunk() : base() { }

        public DefinitionObjectsChunk(int objectCount, IEnumerable<DefinitionObjectChunk> objects) : base()
        {
            ObjectCount = objectCount;
            Objects = objects;
        }
        #endregion

        #region Properties
        public int ObjectCount
        {
            get => ExtractKeyedItem<int>(OBJECTCOUNT_ITEM_KEY);
            set => OverrideKeyedItem(OBJECTCOUNT_ITEM_KEY, value);
        }
        public IEnumerable<DefinitionObjectChunk> Objects
        {
            // For example, a stored ObjectCount of 3 means 3 is the count passed to the
            // extraction.
            get => ExtractChunkCollection<DefinitionObjectChunk>(ObjectCount);
            set => OverrideChunkCollection(value);
        }
        #endregion
    }
}
