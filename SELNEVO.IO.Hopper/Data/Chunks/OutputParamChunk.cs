/*
 * An output param is a ParamChunk named param_output with one extra keyed item, Access, stored as
 * an int. The constructor takes access first and passes the remaining shared fields and the items
 * map to ParamChunk. It then writes Access through its setter.
 */
using System;
using System.Collections.Generic;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    /// <summary>
    /// Represents an output parameter of a component
    /// </summary>
    internal class OutputParamChunk : ParamChunk
    {
        #region Constants
        const string ACCESS_ITEM_KEY = "Access";
        #endregion

        #region Overrides
        protected override string ChunkName => "param_output";
        #endregion

        #region Constructors
        public OutputParamChunk() : base() { }

        public OutputParamChunk(
          int access,
          Guid id,
          string name,
          string nickName,
          string description,
          bool optional,
          int sourceCount,
          IEnumerable<Guid> sources,
          AttributeChunk attributes,
          int index,
          IDictionary<string, object> itemsMap
        ) : base(id, name, nickName, description, optional, sourceCount, sources, attributes, index, itemsMap)
        {
            Access = access;
        }
        #endregion

        #region Properties
        internal int Access
        {
            // Access is read back as an int under the Access key; this class gives the number no
            // further meaning.
            get => ExtractKeyedItem<int>(ACCESS_ITEM_KEY);
            set => OverrideKeyedItem(ACCESS_ITEM_KEY, value);
        }
        #endregion
    }
}
