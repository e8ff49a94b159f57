/*
 * Abstract base for a parameter chunk in which every property is a typed view over a keyed item or
 * a child chunk in the chunk's own store, not a backing field. Getters read through
 * ExtractKeyedItem and setters write through OverrideKeyedItem, so a value set here is the value
 * later read back from the store. The Sources list is read using SourceCount as its length, which
 * ties the two items together. Attributes can be reached two ways: the Attributes property by
 * type, or ExtractAttributes by the "Attributes" key.
 */
using GH_IO.Types;
using System;
using System.Collections.Generic;
using SELNEVO.IO.Hopper.Data;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    /// <summary>
    /// Represents a base chunk class for processing param items in a Grasshopper solution
    /// </summary>

    internal abstract class ParamChunk : ChunkBase, IAttributeChunkable
    {
        #region Constants
        /// <summary>
        /// Child chunk name used by ExtractAttributes. The Attributes property does not use it and
        /// finds the child by type instead.
        /// </summary>
        const string ATTRIBUTES_CHUNK_KEY = "Attributes";
        const string DESCRIPTION_ITEM_KEY = "Description";
        const string GUID_ITEM_KEY = "InstanceGuid";
        const string NAME_ITEM_KEY = "Name";
        const string NICKNAME_ITEM_KEY = "NickName";
        const string OPTIONAL_ITEM_KEY = "Optional";
        /// <summary>
        /// The stored SourceCount is the number of Source items the Sources getter asks for.
        /// </summary>
        const string SOURCECOUNT_ITEM_KEY = "SourceCount";
        const string SOURCE_ITEM_KEY = "Source";
        #endregion

        #region Constructors
        public ParamChunk() : base() { }

        /// <summary>
        /// itemsMap and index go to the base first. Each argument is then written through its
        /// setter, so the arguments are applied after whatever itemsMap already holds.
        /// </summary>
        protected ParamChunk(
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
        ) : base(itemsMap, index)
        {
            Id = id;
            Name = name;
            NickName = nickName;
            Description = description;
            Optional = optional;
            // SourceCount is written before Sources, matching the getter's dependence on it.
            SourceCount = sourceCount;
            Sources = sources;
            Attributes = attributes;
        }
        #endregion

        #region Properties
        internal Guid Id
        {
            get => ExtractKeyedItem<Guid>(GUID_ITEM_KEY);
            set => OverrideKeyedItem(GUID_ITEM_KEY, value);
        }
        internal string Name
        {
            get => ExtractKeyedItem<string>(NAME_ITEM_KEY);
            set => OverrideKeyedItem(NAME_ITEM_KEY, value);
        }
        internal string NickName
        {
            get => ExtractKeyedItem<string>(NICKNAME_ITEM_KEY);
            set => OverrideKeyedItem(NICKNAME_ITEM_KEY, value);
        }
        internal string Description
        {
            get => ExtractKeyedItem<string>(DESCRIPTION_ITEM_KEY);
            set => OverrideKeyedItem(DESCRIPTION_ITEM_KEY, value);
        }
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
            // Reads as many "Source" items as SourceCount states. With SourceCount 2, the getter
            // asks for two Guids.
            get => ExtractKeyedItemCollection<Guid>(SOURCE_ITEM_KEY, SourceCount);
            // Writing Sources leaves SourceCount alone, so a caller that changes the list must
            // also set SourceCount to match.
            set => OverrideOptionalKeyedItemCollection(SOURCE_ITEM_KEY, value);
        }

        internal AttributeChunk Attributes
        {
            get => ExtractChunkUnchecked<AttributeChunk>(-1);
            set => OverrideChildChunk(value);
        }
        #endregion
        
        /// <summary>
        /// Returns null whenever TryExtractChunk reports no "Attributes" child. Callers must handle
        /// that case.
        /// </summary>
        public AttributeChunk ExtractAttributes() => TryExtractChunk<AttributeChunk>(ATTRIBUTES_CHUNK_KEY, out var chunk) ? chunk : null;
    }
}
