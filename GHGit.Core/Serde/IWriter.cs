/*
 * Writes an archive to a file path or a memory stream, returning whether it succeeded.
 */
using System.IO;
using GHGit.Core.Data;

namespace GHGit.Core.Serde
{
    public interface IWriter
    {
        bool TryWrite(VisualProgrammingArchive archive, string path);

        bool TryWrite(VisualProgrammingArchive archive, MemoryStream ms);
    }
}
