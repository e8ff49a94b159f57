/*
 * An input param is a ParamChunk named param_input that can also carry a PersistentData child
 * chunk. The constructor passes the shared param fields and the items map to ParamChunk, then
 * stores the persistent data through OverrideChildChunk.
 */
using System;
using System.Collections.Generic;
using SELNEVO.IO.Hopper.Data.Chunks.PersistentData;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    /// <summary>
    /// Represents an input parameter of a component
    /// </summary>
    internal class InputParamChunk : ParamChunk
    {
        #region Constants
        const string PERSISTENTDATA_CHUNK_KEY = "PersistentData";
        #endregion

        #region Overrides
        protected override string ChunkName => "param_input";
        #endregion

        #region Constructors
        public InputParamChunk() : base() { }

        public InputParamChunk(
          Guid id,
          string name,
          string nickName,
          string description,
          bool optional,
          int sourceCount,
          IEnumerable<Guid> sources,
          AttributeChunk attributes,
          int index,
          PersistentDataChunk persistentData,
          IDictionary<string, object> itemsMap
        ) : base(id, name, nickName, description, optional, sourceCount, sources, attributes, index, itemsMap)
        {
            PersistentData = persistentData;
        }
        #endregion

        #region Properties
        internal PersistentDataChunk PersistentData
        {
            // TryExtractChunk looks up the child under the PersistentData key. When it finds none,
            // the getter returns null, so a param with no stored data reads as null and callers
            // must allow for that.
            get => TryExtractChunk<PersistentDataChunk>(PERSISTENTDATA_CHUNK_KEY, out var chunk) ? chunk : null;
            set => OverrideChildChunk(value);
        }
        #endregion
    }
}
