

/*
 * Holds a script's text and title, three boolean Marsh flags, and a LanguageSpec child chunk, all
 * inside a chunk named "Script". Each value lives in the chunk's store and is reached through its
 * property. The copy constructor copies every item of the source chunk into the new base, then
 * assigns the LanguageSpec child through its setter. A copy therefore gets its language spec from
 * that explicit step rather than from the item copy.
 */
namespace SELNEVO.IO.Hopper.Data.Chunks.Scripting
{
    /// <summary>
    /// Represents the Script chunk of a component scripted in the Monaco editor
    /// </summary>
    internal class ScriptChunkMonaco : ChunkBase
    {
        #region Constants
        /// <summary>
        /// The three Marsh keys back bool properties. Their meaning is not set here.
        /// </summary>
        const string MARSHGUIDS_ITEM_NAME = "MarshGuids";
        const string MARSHINPUTS_ITEM_NAME = "MarshInputs";
        const string MARSHOUTPUTS_ITEM_NAME = "MarshOutputs";
        const string TEXT_ITEM_NAME = "Text";
        const string TITLE_ITEM_NAME = "Title";
        #endregion

        #region Overrides
        protected override string ChunkName => "Script";
        #endregion

        #region Constructors
        public ScriptChunkMonaco() : base() { }

        /// <summary>
        /// The items from ExtractAllItems seed the base. The LanguageSpec child is then set through
        /// OverrideChildChunk.
        /// </summary>
        public ScriptChunkMonaco(ScriptChunkMonaco other): base(other.ExtractAllItems())
        {
            LanguageSpec = other.LanguageSpec;
        }
        #endregion

        #region Properties
        public bool MarshGuids
        {
            get => ExtractKeyedItem<bool>(MARSHGUIDS_ITEM_NAME);
            set => OverrideKeyedItem(MARSHGUIDS_ITEM_NAME, value);
        }
        public bool MarshInputs
        {
            get => ExtractKeyedItem<bool>(MARSHINPUTS_ITEM_NAME);
            set => OverrideKeyedItem(MARSHINPUTS_ITEM_NAME, value);
        }
        public bool MarshOutputs
        {
            get => ExtractKeyedItem<bool>(MARSHOUTPUTS_ITEM_NAME);
            set => OverrideKeyedItem(MARSHOUTPUTS_ITEM_NAME, value);
        }
        public string Text
        {
            get => ExtractKeyedItem<string>(TEXT_ITEM_NAME);
            set => OverrideKeyedItem(TEXT_ITEM_NAME, value);
        }
        public string Title
        {
            get => ExtractKeyedItem<string>(TITLE_ITEM_NAME);
            set => OverrideKeyedItem(TITLE_ITEM_NAME, value);
        }
        public LanguageSpecChunk LanguageSpec
        {
            // The child is found by its type, LanguageSpecChunk, not by a name.
            get => ExtractChunkUnchecked<LanguageSpecChunk>(-1);
            set => OverrideChildChunk(value);
        }
        #endregion
    }
}
