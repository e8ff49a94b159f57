/*
 * Describes one saved solution state in a chunk named "State". It holds a date, a name, a
 * StateCount, and two parallel lists of "ID" Guids and "Data" strings. Both lists are read with
 * StateCount as their length, so with StateCount 2 each getter asks for two items. Setting either
 * list leaves StateCount unchanged. The index passed to the base tells sibling states apart.
 */
using System;
using System.Collections.Generic;

namespace SELNEVO.IO.Hopper.Data.Chunks.SolutionState
{
    /// <summary>
    /// Stores the metadata for SolutionState
    /// </summary>
    internal class StateChunk : ChunkBase
    {
        #region Constants
        const string DATA_ITEM_KEY = "Data";
        const string ID_ITEM_KEY = "ID";
        const string DATE_ITEM_KEY = "Date";
        const string NAME_ITEM_KEY = "Name";
        const string STATECOUNT_ITEM_KEY = "StateCount";
        #endregion

        #region Overrides
        protected override string ChunkName => "State";
        #endregion

        #region Constructors
        public StateChunk() : base() { }

        public StateChunk(
          DateTime date,
          string name, 
          int stateCount,
          IEnumerable<Guid> ids,
          IEnumerable<string> dataItems,
          int index
        ) : base(index)
        {
            // StateCount is set before Ids and DataItems, because both getters read it.
            Date = date;
            Name = name;
            StateCount = stateCount;
            Ids = ids;
            DataItems = dataItems;
        }
        #endregion

        #region Properties
        public DateTime Date
        {
            get => ExtractKeyedItem<DateTime>(DATE_ITEM_KEY);
            set => OverrideKeyedItem(DATE_ITEM_KEY, value);
        }
        public string Name
        {
            get => ExtractKeyedItem<string>(NAME_ITEM_KEY);
            set => OverrideKeyedItem(NAME_ITEM_KEY, value);
        }
        public int StateCount
        {
            get => ExtractKeyedItem<int>(STATECOUNT_ITEM_KEY);
            set => OverrideKeyedItem(STATECOUNT_ITEM_KEY, value);
        }
        public IEnumerable<Guid> Ids
        {
            // Ids and DataItems share StateCount, so they are expected to be the same length.
            get => ExtractKeyedItemCollection<Guid>(ID_ITEM_KEY, StateCount);
            set => OverrideKeyedItemCollection(ID_ITEM_KEY, value);
        }
        public IEnumerable<string> DataItems
        {
            get => ExtractKeyedItemCollection<string>(DATA_ITEM_KEY, StateCount);
            set => OverrideKeyedItemCollection(DATA_ITEM_KEY, value);
        }
        #endregion
    }
}
