/*
 * Wraps a chunk named DefinitionProperties. Date, Description and Name read and write keyed items
 * of the chunk through ChunkBase, each under its key constant. Revisions, Projection and Views
 * read and write child chunks. The full constructor sends every argument through these setters, so
 * a chunk built in one call holds the same items as one filled in property by property.
 */
using System;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    internal class DefinitionPropertiesChunk : ChunkBase
    {
        #region Constants
        const string DATE_ITEM_KEY = "Date";
        const string DESCRIPTION_ITEM_KEY = "Description";
        const string NAME_ITEM_KEY = "Name";
        #endregion

        #region Overrides
        protected override string ChunkName => "DefinitionProperties";
        #endregion

        #region Constructors
        public DefinitionPropertiesChunk() : base() { }

        public DefinitionPropertiesChunk(
          DateTime date,
          string description,
          string name,
          RevisionsChunk revisions,
          ProjectionChunk projection,
          ViewsChunk views
        ) : base()
        {
            Date = date;
            Description = description;
            Name = name;
            Revisions = revisions;
            Projection = projection;
            Views = views;
        }
        #endregion

        #region Properties
        public DateTime Date
        {
            get => ExtractKeyedItem<DateTime>(DATE_ITEM_KEY);
            set => OverrideKeyedItem(DATE_ITEM_KEY, value);
        }
        public string Description
        {
            get => ExtractKeyedItem<string>(DESCRIPTION_ITEM_KEY);
            set => OverrideKeyedItem(DESCRIPTION_ITEM_KEY, value);
        }
        public string Name
        {
            get => ExtractKeyedItem<string>(NAME_ITEM_KEY);
            set => OverrideKeyedItem(NAME_ITEM_KEY, value);
        }
        public RevisionsChunk Revisions
        {
            // The three child chunk getters all pass -1 to ExtractChunkUnchecked and differ only
            // in the chunk type they ask for. The setters all call OverrideChildChunk and are told
            // apart only by the type of value.
            get => ExtractChunkUnchecked<RevisionsChunk>(-1);
            set => OverrideChildChunk(value);
        }
        public ProjectionChunk Projection
        {
            get => ExtractChunkUnchecked<ProjectionChunk>(-1);
            set => OverrideChildChunk(value);
        }
        public ViewsChunk Views
        {
            get => ExtractChunkUnchecked<ViewsChunk>(-1);
            set => OverrideChildChunk(value);
        }
        #endregion
    }
}
