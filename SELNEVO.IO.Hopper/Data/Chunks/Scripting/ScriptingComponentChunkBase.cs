using System.Linq;

namespace SELNEVO.IO.Hopper.Data.Chunks.Scripting
{
    /// <summary>
    /// Represents an abstract Scripting Component chunk, from which other Scripting Component chunks inherit
    /// </summary>
    internal abstract class ScriptingComponentChunkBase : DefinitionObjectChunk
    {
    }
}
