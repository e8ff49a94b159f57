/*
 * Reads an archive from a file path or a memory stream, reporting success by its return value.
 */
using System.IO;
using GHGit.Core.Data;

namespace GHGit.Core.Serde
{
    public interface IReader
    {
        bool TryReadFile(string path, out VisualProgrammingArchive archive);

        bool TryReadStream(MemoryStream ms, out VisualProgrammingArchive archive);
    }
}
