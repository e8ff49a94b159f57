/*
 * An input parameter chunk renamed to "InputParam". It is built by copying every field, the
 * persistent data and all items of an existing InputParamChunk.
 */
using System;
using System.Linq;
using System.Drawing.Drawing2D;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    internal class VariableInputParamChunk : InputParamChunk
    {
        protected override string ChunkName => "InputParam";

        /// <summary>
        /// The source chunk's index and all of its items are carried over, along with its named
        /// fields.
        /// </summary>
        internal VariableInputParamChunk(InputParamChunk chunk) : 
            base(
                chunk.Id,
                chunk.Name, 
                chunk.NickName, 
                chunk.Description, 
                chunk.Optional, 
                chunk.SourceCount, 
                chunk.Sources, 
                chunk.Attributes,
                chunk.Index,
                chunk.PersistentData,
                chunk.ExtractAllItems()) { }

        public VariableInputParamChunk() : base() { }
    }
}
