/*
 * Holds the variable inputs and outputs of a component. Two counts drive everything else:
 * InputCount sets how many VariableInputParamChunk children and "InputId" items are read, and
 * OutputCount does the same for outputs. Setting a collection never updates its count, so callers
 * must write counts and lists consistently. With InputCount 2, Inputs yields two child chunks and
 * InputIds two Guids.
 */
using System;
using System.Collections.Generic;


namespace SELNEVO.IO.Hopper.Data.Chunks
{
    /// <summary>
    /// Represents the ParameterData of a component with variable params: its inputs and outputs
    /// </summary>
    internal class ParameterDataChunk : ChunkBase
    {
        #region Constants
        const string INPUTCOUNT_ITEM_KEY = "InputCount";
        const string OUTPUTCOUNT_ITEM_KEY = "OutputCount";
        const string INPUTID_ITEM_KEY = "InputId";
        const string OUTPUTID_ITEM_KEY = "OutputId";
        #endregion

        #region Overrides
        protected override string ChunkName => "ParameterData";
        #endregion

        #region Constructors
        public ParameterDataChunk() : base() { }
        public ParameterDataChunk(
          int inputCount,
          int outputCount,
          IEnumerable<VariableInputParamChunk> inputs,
          IEnumerable<VariableOutputParamChunk> outputs,
          IEnumerable<Guid> inputIds,
          IEnumerable<Guid> outputIds
        ) : base()
        {
            // Each count is written before the lists it sizes, since the getters read the count.
            InputCount = inputCount;
            InputIds = inputIds;

            OutputCount = outputCount;
            OutputIds = outputIds;

            Inputs = inputs;
            Outputs = outputs;
        }
        #endregion

        #region Properties
        internal int InputCount
        {
            get => ExtractKeyedItem<int>(INPUTCOUNT_ITEM_KEY);
            set => OverrideKeyedItem(INPUTCOUNT_ITEM_KEY, value);
        }

        internal int OutputCount
        {
            get => ExtractKeyedItem<int>(OUTPUTCOUNT_ITEM_KEY);
            set => OverrideKeyedItem(OUTPUTCOUNT_ITEM_KEY, value);
        }

        internal IEnumerable<VariableInputParamChunk> Inputs
        {
            // Reads InputCount children of this type. If the count is stale, the number of chunks
            // requested changes with it.
            get => ExtractChunkCollection<VariableInputParamChunk>(InputCount);
            set => OverrideChunkCollection(value);
        }

        internal IEnumerable<VariableOutputParamChunk> Outputs
        {
            get => ExtractChunkCollection<VariableOutputParamChunk>(OutputCount);
            set => OverrideChunkCollection(value);
        }

        internal IEnumerable<Guid> InputIds
        {
            get => ExtractKeyedItemCollection<Guid>(INPUTID_ITEM_KEY, InputCount);
            // Writing the ids does not change InputCount.
            set => OverrideKeyedItemCollection(INPUTID_ITEM_KEY, value);
        }

        internal IEnumerable<Guid> OutputIds
        {
            get => ExtractKeyedItemCollection<Guid>(OUTPUTID_ITEM_KEY, OutputCount);
            set => OverrideKeyedItemCollection(OUTPUTID_ITEM_KEY, value);
        }
        #endregion
    }
}
