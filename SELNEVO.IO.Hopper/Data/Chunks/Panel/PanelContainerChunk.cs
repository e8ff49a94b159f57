/*
 * Models a panel's container as an ImmutableParamContainerChunk with no params and one
 * PanelProperties child chunk. The constructor passes empty input and output sequences to the
 * base, so a panel container built here carries no param_input or param_output chunks. It then
 * stores the properties chunk. PanelPropertiesChunk defines no properties of its own, only its
 * chunk name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELNEVO.IO.Hopper.Data.Chunks.Panel
{
    /// <summary>
    /// Represents the Container of a panel, with its PanelProperties
    /// </summary>
    internal class PanelContainerChunk : ImmutableParamContainerChunk
    {
        internal static Guid COMPONENT_ID = new Guid("59e0b89a-e487-49f8-bab8-b5bab16be14c");

        #region Constructors
        public PanelContainerChunk() : base() { }

        public PanelContainerChunk(
          Guid instanceId,
          string name,
          string nickName,
          string description,
          AttributeChunk attributes,
          PanelPropertiesChunk properties,
          IDictionary<string, object> itemsMap
        ) : base(instanceId, name, nickName, description, attributes, Enumerable.Empty<InputParamChunk>(), Enumerable.Empty<OutputParamChunk>(), itemsMap)
        {
            Properties = properties;
        }
        #endregion

        #region Properties
        public PanelPropertiesChunk Properties
        {
            // This getter passes the same -1 the other single child chunk properties use; the type
            // parameter picks the chunk.
            get => ExtractChunkUnchecked<PanelPropertiesChunk>(-1);
            set => OverrideChildChunk(value);
        }
        #endregion
    }

    /// <summary>
    /// The display properties of a panel, kept as they are
    /// </summary>
    internal class PanelPropertiesChunk : ChunkBase
    {
        #region Overrides
        protected override string ChunkName => "PanelProperties";
        #endregion

        #region Constructors
        public PanelPropertiesChunk() : base() { }
        #endregion
    }
}
