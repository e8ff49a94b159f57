/*
 * Wraps one Container chunk of a definition object. It reads and writes the container's keyed
 * items (id, names, description) and its child chunks (attributes, inputs, outputs) through the
 * ChunkBase helpers over _chunk. The shape of the content decides how params are read. A
 * ParameterData child means variable params read from that child. No input, output or
 * ParameterData child means the container is itself a free-standing param, presented as a single
 * input. Otherwise the params are read from the container's own children. The static Create
 * overloads go the other way: they build the matching subclass from a graph node, using the graph
 * for connected params and sources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GHGit.Core.Data;
using GHGit.Core.Data.Graph;
using SELNEVO.IO.Hopper.Data.Chunks.Panel;
using SELNEVO.IO.Hopper.Data.Chunks.Slider;
using SELNEVO.IO.Hopper.FileIO;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    /// <summary>
    /// Represents the Container of a definition object: a component with its params, or a free-standing param
    /// </summary>
    internal class ContainerChunk : ChunkBase, IAttributeChunkable
    {
        #region Constants
        const string DESCRIPTION_ITEM_KEY = "Description";
        const string GUID_ITEM_KEY = "InstanceGuid";
        const string NAME_ITEM_KEY = "Name";
        const string NICKNAME_ITEM_KEY = "NickName";
        const string INPUT_CHUNK_KEY = "param_input";
        const string OUTPUT_CHUNK_KEY = "param_output";
        const string PARAMETERDATA_CHUNK_KEY = "ParameterData";
        const string SLIDER_CHUNK_KEY = "Slider";
        const string PANELPROPERTIES_CHUNK_KEY = "PanelProperties";
        #endregion

        #region Overrides
        protected override string ChunkName => "Container";
        #endregion

        #region Constructors
        public ContainerChunk() : base() { }

        public ContainerChunk(IDictionary<string, object> itemsMap) : base(itemsMap) { }
        #endregion

        #region Properties
        internal Guid InstanceId
        {
            get => ExtractKeyedItem<Guid>(GUID_ITEM_KEY);
            set => OverrideKeyedItem(GUID_ITEM_KEY, value);
        }
        internal string Name
        {
            get => ExtractKeyedItem<string>(NAME_ITEM_KEY);
            set => OverrideKeyedItem(NAME_ITEM_KEY, value);
        }
        internal string NickName
        {
            get => ExtractKeyedItem<string>(NICKNAME_ITEM_KEY);
            set => OverrideKeyedItem(NICKNAME_ITEM_KEY, value);
        }
        internal string Description
        {
            get => ExtractKeyedItem<string>(DESCRIPTION_ITEM_KEY);
            set => OverrideKeyedItem(DESCRIPTION_ITEM_KEY, value);
        }
        internal AttributeChunk Attributes
        {
            get => ExtractChunkUnchecked<AttributeChunk>(-1);
            set => OverrideChildChunk(value);
        }

        /// <summary>
        /// These three checks only look for a child chunk with the given name and do not inspect
        /// its content.
        /// </summary>
        internal bool IsVariableParam => _chunk.ChunkExists(PARAMETERDATA_CHUNK_KEY);

        internal bool IsSlider => _chunk.ChunkExists(SLIDER_CHUNK_KEY);

        internal bool IsPanel => _chunk.ChunkExists(PANELPROPERTIES_CHUNK_KEY);

        /// <summary>
        /// A container without params of its own is itself a free-standing param.
        /// </summary>
        internal bool IsParam => !IsVariableParam && !_chunk.ChunkExists(INPUT_CHUNK_KEY) && !_chunk.ChunkExists(OUTPUT_CHUNK_KEY);

        internal IEnumerable<InputParamChunk> InputParams
        {
            get
            {
                // A ParameterData child takes precedence, and its Inputs are returned as they are;
                // for example, such a container is never treated as a free-standing param, because
                // IsParam requires IsVariableParam to be false.
                if (IsVariableParam)
                {
                    return ExtractChunkUnchecked<ParameterDataChunk>(-1).Inputs;
                }

                if (IsParam)
                {
                    // Builds a new input chunk from this container on every read and returns it as
                    // a one-item collection.
                    var param = new InputParamChunk();
                    param.InitializeFrom(this);
                    return [param];
                }

                // The count passed is the number of all the container's children, not only of its
                // input children.
                return ExtractChunkCollection<InputParamChunk>(_chunk.ChunkCount);
            }
            set => OverrideChunkCollection(value);
        }

        internal IEnumerable<OutputParamChunk> OutputParams
        {
            // Unlike InputParams, there is no free-standing case here: without ParameterData, the
            // outputs are always read from the container's own children.
            get => IsVariableParam
                ? ExtractChunkUnchecked<ParameterDataChunk>(-1).Outputs
                : ExtractChunkCollection<OutputParamChunk>(_chunk.ChunkCount);
            set => OverrideChunkCollection(value);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Meets IAttributeChunkable by returning the Attributes child.
        /// </summary>
        public AttributeChunk ExtractAttributes() => Attributes;

        internal static ContainerChunk Create(ComponentNode node, NodeGraph graph)
        {
            var component = node.Component;

            // Components with variable params get their params as one ParameterData chunk that the
            // node builds from the graph; all other components get separate input and output
            // lists.
            if (component.HasVariableParams)
            {
                return new VariableParamContainerChunk(component.Id, component.Name, component.NickName, component.Description,
                    component.GetAttributeChunk(), node.GetParameterDataChunk(graph), component.Data);
            }

            return new ImmutableParamContainerChunk(component.Id, component.Name, component.NickName, component.Description,
                component.GetAttributeChunk(), component.GetInputParams(graph), component.GetOutputParams(graph), component.Data);
        }

        internal static ContainerChunk Create(ParamNode node, NodeGraph graph)
        {
            var param = node.Param;

            // Sliders and panels are told apart by the param's component id and get their own
            // subclasses; any other param becomes a plain parameter container.
            if (param.ParamId == SliderContainerChunk.COMPONENT_ID)
            {
                return new SliderContainerChunk(param.Id, param.Name, param.NickName, param.Description,
                    param.GetAttributeChunk(), new SliderChunk(param.AdditionalData), param.Data);
            }

            if (param.ParamId == PanelContainerChunk.COMPONENT_ID)
            {
                // Unlike the slider case, the attributes here are built from AdditionalData and
                // the panel properties come from Tag; a Tag that is not a PanelPropertiesChunk
                // gives null through "as".
                return new PanelContainerChunk(param.Id, param.Name, param.NickName, param.Description,
                    new AttributeChunk(param.AdditionalData), param.Tag as PanelPropertiesChunk, param.Data);
            }

            // Sources are the ids of the nodes with edges into this param; for example, two
            // incoming wires give a count of 2 and a list of both ids.
            var sources = graph.GetIncomingNodes(node).Select(n => n.Id).ToList();
            return new ParameterContainerChunk(param.Id, param.Name, param.NickName, param.Description, param.Optional,
                sources.Count, sources, param.GetAttributeChunk(), -1, (param as InputParamObject).GetPersistentDataUnchecked(), param.Data);
        }
        #endregion
    }
}
