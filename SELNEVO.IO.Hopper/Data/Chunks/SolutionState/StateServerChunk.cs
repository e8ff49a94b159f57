/*
 * Indexes solution states under a "StateServer" chunk. A "StateCount" item gives how many
 * StateChunk children the States getter reads. One constructor takes ready-made chunks. The other
 * builds them from mapped SolutionState objects, numbering each by its position in the list.
 */
using System.Collections.Generic;
using System.Linq;
using SELNEVO.IO.Hopper.Data.MappedTypes;

namespace SELNEVO.IO.Hopper.Data.Chunks.SolutionState
{
    /// <summary>
    /// Stores an index for the states in the SolutionState collection
    /// </summary>
    internal class StateServerChunk : ChunkBase
    {
        #region Constants
        const string STATECOUNT_ITEM_KEY = "StateCount";
        #endregion

        #region Overrides
        protected override string ChunkName => "StateServer";
        #endregion

        #region Constructors
        public StateServerChunk() : base() { }

        /// <summary>
        /// For a list of three states, StatesCount becomes 3 and the chunks get indexes 0, 1 and 2
        /// in list order.
        /// </summary>
        internal StateServerChunk(List<MappedTypes.SolutionState> states) : base()
        {
            StatesCount = states.Count;
            States = states.Select((s, index) => new StateChunk(s.Date, s.Name, s.StateCount, s.Ids, s.DataItems, index));
        }

        public StateServerChunk(int statesCount, IEnumerable<StateChunk> states) : base()
        {
            StatesCount = statesCount;
            States = states;
        }
        #endregion

        #region Properties
        public int StatesCount
        {
            // The property is named StatesCount but reads the "StateCount" key.
            get => ExtractKeyedItem<int>(STATECOUNT_ITEM_KEY);
            set => OverrideKeyedItem(STATECOUNT_ITEM_KEY, value);
        }
        public IEnumerable<StateChunk> States
        {
            get => ExtractChunkCollection<StateChunk>(StatesCount);
            set => OverrideChunkCollection(value);
        }

        #endregion
    }
}
