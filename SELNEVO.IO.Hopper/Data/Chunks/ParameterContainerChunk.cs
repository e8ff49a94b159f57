/*
 * A parameter container built on ImmutableParamContainerChunk. It gives the base empty input and
 * output lists, then adds its own Optional, SourceCount and Source items and a PersistentData
 * child chunk. The Sources getter uses SourceCount as the number of items to read, so both must be
 * kept in step. PersistentData is looked up by name and comes back as null when absent.
 */
using GH_IO.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using SELNEVO.IO.Hopper.Data.Chunks.PersistentData;


namespace SELNEVO.IO.Hopper.Data.Chunks
{
    internal class ParameterContainerChunk : ImmutableParamContainerChunk
    {
        #region Constants
        const string PERSISTENTDATA_CHUNK_KEY = "PersistentData";
        const string OPTIONAL_ITEM_KEY = "Optional";
        const string SOURCECOUNT_ITEM_KEY = "SourceCount";
        const string SOURCE_ITEM_KEY = "Source";
        #endregion

        #region Constructors

        public ParameterContainerChunk() { }

        public ParameterContainerChunk (
          Guid instanceId,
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
        ) : base(instanceId, name, nickName, description, attributes, Enumerable.Empty<InputParamChunk>(), Enumerable.Empty<OutputParamChunk>(), itemsMap) 
        {
            // Drops any SourceCount and Source entries that arrived through itemsMap before the
            // arguments are written, so the source items come from this call's arguments.
            RemoveItems(SOURCECOUNT_ITEM_KEY);
            RemoveItems(SOURCE_ITEM_KEY);
            Optional = optional;
            // The count is set before the list because the Sources getter reads SourceCount.
            SourceCount = sourceCount;
            Sources = sources;
            PersistentData = persistentData;
        }
        #endregion

        #region Properties

        internal bool Optional
        {
            get => ExtractKeyedItem<bool>(OPTIONAL_ITEM_KEY);
            set => OverrideKeyedItem(OPTIONAL_ITEM_KEY, value);
        }

        internal int SourceCount
        {
            get => ExtractKeyedItem<int>(SOURCECOUNT_ITEM_KEY);
            set => OverrideKeyedItem(SOURCECOUNT_ITEM_KEY, value);
        }

        internal IEnumerable<Guid> Sources
        {
            get => ExtractKeyedItemCollection<Guid>(SOURCE_ITEM_KEY, SourceCount);
            set => OverrideOptionalKeyedItemCollection(SOURCE_ITEM_KEY, value);
        }

        internal PersistentDataChunk PersistentData
        {
            // Returns null when no child named "PersistentData" is found.
            get => TryExtractChunk<PersistentDataChunk>(PERSISTENTDATA_CHUNK_KEY, out var chunk) ? chunk : null;
            set => OverrideChildChunk(value);
        }
        #endregion
    }
}
