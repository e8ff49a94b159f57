/*
 * Stores one revision as a Content string and a DateTime, in a chunk named "Revision". Its index
 * is given to the base, so sibling revisions can be told apart.
 */
using System;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    /// <summary>
    /// Represents one revision of a definition: its content and date
    /// </summary>
    internal class RevisionChunk : ChunkBase
    {
        #region Constants
        const string CONTENT_ITEM_KEY = "Content";
        const string DATE_ITEM_KEY = "Date";
        #endregion

        #region Overrides
        protected override string ChunkName => "Revision";
        #endregion

        #region Constructors
        public RevisionChunk() : base() { }
        /// <summary>
        /// The index goes to the base. The content and date are then written as keyed items.
        /// </summary>
        public RevisionChunk(string content, DateTime date, int index) : base(index)
        {
            Content = content;
            Date = date;
        }
        #endregion

        #region Properties
        public string Content
        {
            get => ExtractKeyedItem<string>(CONTENT_ITEM_KEY);
            set => OverrideKeyedItem(CONTENT_ITEM_KEY, value);
        }

        public DateTime Date
        {
            get => ExtractKeyedItem<DateTime>(DATE_ITEM_KEY);
            set => OverrideKeyedItem(DATE_ITEM_KEY, value);
        }
        #endregion
    }
}
