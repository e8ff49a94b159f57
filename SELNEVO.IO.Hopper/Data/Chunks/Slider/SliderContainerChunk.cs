/*
 * A container for a number slider, built on ImmutableParamContainerChunk with no input or output
 * parameters. It stores the slider settings as a SliderChunk child. It can also be filled from any
 * ChunkBase through InitializeFrom.
 */
using GH_IO.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELNEVO.IO.Hopper.Data.Chunks.Slider
{
    internal class SliderContainerChunk : ImmutableParamContainerChunk
    {
        /// <summary>
        /// A fixed Guid visible to other types in the assembly. Nothing in this class reads it.
        /// </summary>
        internal static Guid COMPONENT_ID = new Guid("57da07bd-ecab-415d-9d86-af36d7073abc");

        #region Constructors
        public SliderContainerChunk() : base() { }

        /// <summary>
        /// All state comes from InitializeFrom on the given chunk, not from constructor arguments.
        /// </summary>
        public SliderContainerChunk(ChunkBase chunk)
        {
            InitializeFrom(chunk);
        }

        public SliderContainerChunk(
          Guid instanceId,
          string name,
          string nickName,
          string description,
          AttributeChunk attributes,
          SliderChunk slider,
          IDictionary<string, object> itemsMap = null
        ) : base(instanceId, name, nickName, description, new AttributeChunk(), Enumerable.Empty<InputParamChunk>(), Enumerable.Empty<OutputParamChunk>(), itemsMap)
        {
            // This runs after the base call, so the supplied attributes win over the placeholder.
            Attributes = attributes;
            Slider = slider;
        }

        #endregion

        #region Properties
        public SliderChunk Slider 
        {
            get => ExtractChunkUnchecked<SliderChunk>(-1);
            set => OverrideChildChunk(value);
        }
        #endregion
    }
}
