/*
 * An output parameter chunk named "OutputParam". It is built by copying an existing
 * OutputParamChunk's access, id, names, optional flag, sources, attributes, index and all items.
 */
using System;
using System.Linq;
using System.Drawing.Drawing2D;
using GH_IO.Serialization;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    internal class VariableOutputParamChunk : OutputParamChunk
    {
        #region Constructors
        public VariableOutputParamChunk() : base() { }

        /// <summary>
        /// Every named field is passed to the base along with ExtractAllItems, so the copy keeps
        /// the source's entries.
        /// </summary>
        public VariableOutputParamChunk(OutputParamChunk chunk) : base(
                chunk.Access,
                chunk.Id,
                chunk.Name,
                chunk.NickName,
                chunk.Description,
                chunk.Optional,
                chunk.SourceCount,
                chunk.Sources,
                chunk.Attributes,
                chunk.Index,
                chunk.ExtractAllItems())
        {
        }
        #endregion

        #region Overrides
        protected override string ChunkName => "OutputParam";
        #endregion
    }
}
