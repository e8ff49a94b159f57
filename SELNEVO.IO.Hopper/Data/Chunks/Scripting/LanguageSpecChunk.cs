

/*
 * Names a script language by Taxon and Version strings in a "LanguageSpec" chunk. It has only a
 * parameterless constructor, so both values are set through the properties after construction.
 */
namespace SELNEVO.IO.Hopper.Data.Chunks.Scripting
{
    /// <summary>
    /// Represents a Language Spec chunk
    /// </summary>
    internal class LanguageSpecChunk : ChunkBase
    {
        #region Constants
        const string TAXON_ITEM_KEY = "Taxon";
        const string VERSION_ITEM_KEY = "Version";
        #endregion

        #region Overrides
        protected override string ChunkName => "LanguageSpec";
        #endregion

        #region Properties
        /// <summary>
        /// Taxon and Version are both stored as strings, not as structured types.
        /// </summary>
        public string Taxon
        {
            get => ExtractKeyedItem<string>(TAXON_ITEM_KEY);
            set => OverrideKeyedItem(TAXON_ITEM_KEY, value);
        }
        public string Version
        {
            get => ExtractKeyedItem<string>(VERSION_ITEM_KEY);
            set => OverrideKeyedItem(VERSION_ITEM_KEY, value);
        }
        #endregion

        #region Constructors
        public LanguageSpecChunk() : base() { }
        #endregion
    }
}
