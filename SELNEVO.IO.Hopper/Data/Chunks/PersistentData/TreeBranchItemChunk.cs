/*
 * An Item chunk keeps whatever keyed entries it is given and has no typed properties. The
 * constructor turns the entries into a dictionary for ChunkBase, and ItemEntries hands all stored
 * items back.
 */
using System.Collections.Generic;
using System.Linq;

namespace SELNEVO.IO.Hopper.Data.Chunks.PersistentData
{
    /// <summary>
    /// Represents one item of a branch, e.g. its type name and value
    /// </summary>
    internal class TreeBranchItemChunk : ChunkBase
    {
        #region Overrides
        protected override string ChunkName => "Item";
        #endregion

        #region Constructors
        public TreeBranchItemChunk() : base() { }

        public TreeBranchItemChunk(int index, IEnumerable<KeyValuePair<string, object>> entries)
            : base(entries.ToDictionary(e => e.Key, e => e.Value), index) { }
        #endregion

        #region Properties
        public IEnumerable<KeyValuePair<string, object>> ItemEntries => ExtractAllItems();
        #endregion
    }
}
