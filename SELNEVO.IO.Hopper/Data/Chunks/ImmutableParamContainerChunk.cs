/*
 * Builds a container chunk for a component whose params are fixed. The constructor first hands the
 * items map to ContainerChunk. It then assigns the id, names, description, attributes and the
 * input and output param chunks through the base class setters. The parameterless constructor
 * leaves everything to ContainerChunk.
 */
using System;
using System.Collections.Generic;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    /// <summary>
    /// Represents the Container of a component whose params are fixed, stored as param_input and param_output chunks
    /// </summary>
    internal class ImmutableParamContainerChunk : ContainerChunk
    {
        #region Constructors
        public ImmutableParamContainerChunk() : base() { }

        public ImmutableParamContainerChunk(
          Guid instanceId,
          string name,
          string nickName,
          string description,
          AttributeChunk attributes,
          IEnumerable<InputParamChunk> inputs,
          IEnumerable<OutputParamChunk> outputs,
          IDictionary<string, object> itemsMap
        ) : base(itemsMap)
        {
            InstanceId = instanceId;
            Name = name;
            NickName = nickName;
            Description = description;
            Attributes = attributes;
            InputParams = inputs;
            OutputParams = outputs;
        }
        #endregion
    }
}
