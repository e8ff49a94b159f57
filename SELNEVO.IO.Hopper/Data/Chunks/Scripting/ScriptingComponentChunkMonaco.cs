
namespace SELNEVO.IO.Hopper.Data.Chunks.Scripting
{
    /// <summary>
    /// Represents a Scripting Component scripted in the Monaco editor
    /// </summary>
    internal class ScriptingComponentChunkMonaco : ScriptingComponentChunkBase
    {
        #region Properties
        /// <summary>
        /// The param container is held as a single child chunk, read with index -1.
        /// </summary>
        public VariableParamContainerChunk Parameters
        {
            get => ExtractChunkUnchecked<VariableParamContainerChunk>(-1);
            set => OverrideChildChunk(value);
        }
        #endregion
    }

}
