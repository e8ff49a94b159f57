using System.Linq;
using SELNEVO.IO.Hopper.Exceptions;
using SELNEVO.IO.Hopper.Extensions;

namespace SELNEVO.IO.Hopper.Data.Chunks.Scripting
{
    /// <summary>
    /// Represents an abstract Scripting Component chunk, from which other Scripting Component chunks inherit
    /// </summary>
    internal abstract class ScriptingComponentChunkBase : DefinitionObjectChunk
    {
    }
}
