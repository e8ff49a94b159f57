/*
 * Wraps the root Definition chunk of a file and exposes its seven parts as typed child chunks:
 * document header, definition properties, layout, libraries, objects, author and state server.
 * Each getter reads the child of its own type, and each setter hands the value to
 * OverrideChildChunk. The full constructor assigns all seven parts in turn through those setters,
 * so building a definition and editing one later take the same path. The parameterless constructor
 * creates the chunk without setting any of the parts.
 */
using SELNEVO.IO.Hopper.Data.Chunks.SolutionState;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    /// <summary>
    /// Represents the Definition of a Grasshopper file: its header, properties, libraries and objects
    /// </summary>
    internal class DefinitionChunk : ChunkBase
    {
        #region Overrides
        protected override string ChunkName => "Definition";
        #endregion

        #region Constructors
        public DefinitionChunk() : base() { }

        public DefinitionChunk(
          DocumentHeaderChunk documentHeader,
          DefinitionPropertiesChunk definitionProperties,
          RcpLayoutChunk rcpLayout,
          GHALibrariesChunk ghaLibraries,
          DefinitionObjectsChunk definitionObjects,
          AuthorChunk author,
          StateServerChunk stateServer
        ) : base()
        {
            // Assigns through the property setters, so each part goes through OverrideChildChunk
            // just as a later change would.
            DocumentHeader = documentHeader;
            DefinitionProperties = definitionProperties;
            RcpLayout = rcpLayout;
            GHALibraries = ghaLibraries;
            DefinitionObjects = definitionObjects;
            Author = author;
            StateServer = stateServer;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The seven properties have the same form: the getter extracts the child chunk of the
        /// property's type, and the setter overrides that child.
        /// </summary>
        public DocumentHeaderChunk DocumentHeader
        {
            get => ExtractChunkUnchecked<DocumentHeaderChunk>(-1);
            set => OverrideChildChunk(value);
        }
        public DefinitionPropertiesChunk DefinitionProperties
        {
            get => ExtractChunkUnchecked<DefinitionPropertiesChunk>(-1);
            set => OverrideChildChunk(value);
        }
        public RcpLayoutChunk RcpLayout
        {
            get => ExtractChunkUnchecked<RcpLayoutChunk>(-1);
            set => OverrideChildChunk(value);
        }
        public GHALibrariesChunk GHALibraries
        {
            get => ExtractChunkUnchecked<GHALibrariesChunk>(-1);
            set => OverrideChildChunk(value);
        }
        /// <summary>
        /// Holds the definition's objects; their count is kept inside that chunk and is not checked
        /// here.
        /// </summary>
        public DefinitionObjectsChunk DefinitionObjects
        {
            get => ExtractChunkUnchecked<DefinitionObjectsChunk>(-1);
            set => OverrideChildChunk(value);
        }
        public AuthorChunk Author
        {
            get => ExtractChunkUnchecked<AuthorChunk>(-1);
            set => OverrideChildChunk(value);
        }
        public StateServerChunk StateServer
        {
            get => ExtractChunkUnchecked<StateServerChunk>(-1);
            set => OverrideChildChunk(value);
        }
        #endregion
    }
}
