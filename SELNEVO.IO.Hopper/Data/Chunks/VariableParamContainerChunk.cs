/*
 * A container for a component whose parameters live in a ParameterDataChunk child. It is built on
 * ContainerChunk, starts from an itemsMap, and then writes its id, names, description and
 * attributes. The parameter data child is found by type through the Parameters property.
 */
using System;
using System.Collections.Generic;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    /// <summary>
    /// Represents the Container of a component with variable params, kept in its ParameterData
    /// </summary>
    internal class VariableParamContainerChunk : ContainerChunk
    {
        #region Constructors
        public VariableParamContainerChunk() : base() { }

        public VariableParamContainerChunk(
          Guid instanceId,
          string name,
          string nickName,
          string description,
          AttributeChunk attributes,
          ParameterDataChunk parameters,
          IDictionary<string, object> itemsMap
        ) : base(itemsMap)
        {
            InstanceId = instanceId;
            Name = name;
            NickName = nickName;
            Description = description;
            Attributes = attributes;
            Parameters = parameters;
        }
        #endregion

        #region Properties
        internal ParameterDataChunk Parameters
        {
            // The ParameterDataChunk child is looked up by type, not by name.
            get => ExtractChunkUnchecked<ParameterDataChunk>(-1);
            set => OverrideChildChunk(value);
        }
        #endregion
    }
}
