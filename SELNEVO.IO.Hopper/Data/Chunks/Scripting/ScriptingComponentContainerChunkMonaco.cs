/*
 * A VariableParamContainerChunk that also carries a ScriptChunkMonaco child. Its first constructor
 * builds the container from explicit parts and then stores the script. Its second converts an
 * existing variable-param container by copying its id, names, attributes, parameters and every
 * item. That second constructor never sets Script.
 */
using System;
using System.Collections.Generic;


namespace SELNEVO.IO.Hopper.Data.Chunks.Scripting
{
    /// <summary>
    /// Wrapper for the Monaco Scripting Component chunk structure to handle marshalling the component chunk 
    /// in from a Grasshopper archive.
    /// </summary>
    internal class ScriptingComponentContainerChunkMonaco : VariableParamContainerChunk
    {
        #region Constructors

        public ScriptingComponentContainerChunkMonaco() : base() { }

        public ScriptingComponentContainerChunkMonaco(
          Guid instanceId,
          string name,
          string nickName,
          string description,
          AttributeChunk attributes,
          ParameterDataChunk parameters,
          ScriptChunkMonaco script,
          IDictionary<string, object> itemsMap
        ) : base(instanceId,
              name,
              nickName,
              description,
              attributes,
              parameters,
              itemsMap)
        {
            // The script is set after the base has applied the itemsMap and the named fields.
            Script = script;
        }

        /// <summary>
        /// Takes no script argument, so Script is not assigned in this constructor.
        /// </summary>
        public ScriptingComponentContainerChunkMonaco(VariableParamContainerChunk other) : base(other.InstanceId, other.Name, other.NickName, other.Description, other.Attributes, other.Parameters, other.ExtractAllItems()) { }
        #endregion

        #region Properties
        public ScriptChunkMonaco Script
        {
            get => ExtractChunkUnchecked<ScriptChunkMonaco>(-1);
            set => OverrideChildChunk(value);
        }
        #endregion
    }
}
