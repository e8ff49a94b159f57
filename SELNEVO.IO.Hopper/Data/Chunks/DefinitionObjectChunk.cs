/*
 * Wraps one Object chunk of a definition: keyed items for the component type id, the name and an
 * optional library id, plus one Container child. Reading Container chooses the container subclass
 * from both the content and the type id. A fixed-param container is returned as read. Two kinds of
 * scripting component get a scripting container, and every other variable-param container is read
 * as VariableParamContainerChunk. The type-id test is handed to IsScriptingComponentId on Id.
 */
using System;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    /// <summary>
    /// Represents one top-level object of a definition: its component type, library and Container
    /// </summary>
    internal class DefinitionObjectChunk : ChunkBase
    {
        #region Constants
        const string GUID_ITEM_KEY = "GUID";
        const string NAME_ITEM_KEY = "Name";
        const string LIBRARY_ITEM_KEY = "Lib";
        #endregion

        #region Overrides
        protected override string ChunkName => "Object";
        #endregion

        #region Constructors
        public DefinitionObjectChunk() : base() { }

        /// <summary>
        /// base(index) passes the object's position on to ChunkBase; the four setters then run in
        /// the order id, name, library, container.
        /// </summary>
        public DefinitionObjectChunk(Guid id, string name, ContainerChunk container, int index, Guid? libraryId) : base(index)
        {
            Id = id;
            Name = name;
            LibraryId = libraryId;
            Container = container;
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
        internal Guid? LibraryId
        {
            // A missing Lib item reads as null instead of failing, because TryExtractOptionalItem
            // reports absence through its bool result.
            get => TryExtractOptionalItem<Guid>(LIBRARY_ITEM_KEY, out var id) ? id : null;
            set => OverrideKeyedItem(LIBRARY_ITEM_KEY, value);
        }

        /// <summary>
        /// The Container, read as the chunk type its content and component type call for.
        /// </summary>
        internal ContainerChunk Container
        {
            get
            {
                // The container is first read as the base type only to check IsVariableParam.
                var container = ExtractChunkUnchecked<ContainerChunk>(-1);
                // No Container child (null) and a fixed-param container are both returned as read,
                // with no second extraction.
                if (container is null || !container.IsVariableParam)
                {
                    return container;
                }

                // Only the V8MonacoCSharp and V8MonacoPython scripting types get the scripting
                // container; any other id, scripting or not, gets VariableParamContainerChunk. For
                // example, a variable-param container whose Id is not a scripting id takes the
                // second branch.
                return IsScriptingComponentChunk(out var type) && type is ScriptingComponentType.V8MonacoCSharp or ScriptingComponentType.V8MonacoPython
                    ? ExtractChunkUnchecked<Scripting.ScriptingComponentContainerChunkMonaco>(-1)
                    : ExtractChunkUnchecked<VariableParamContainerChunk>(-1);
            }
            set => OverrideChildChunk(value);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Decides from Id alone, not from the container's content.
        /// </summary>
        internal bool IsScriptingComponentChunk(out ScriptingComponentType type) => Id.IsScriptingComponentId(out type);
        #endregion
    }
}
