namespace SELNEVO.IO.Hopper.Data.Chunks
{
    /// <summary>
    /// A chunk that carries an Attributes chunk (bounds and pivot on the canvas)
    /// </summary>
    internal interface IAttributeChunkable
    {
        /// <summary>
        /// Returns null when no Attributes chunk is present, as ParamChunk implements it.
        /// </summary>
        AttributeChunk ExtractAttributes();
    }
}
