/*
 * Thin wrappers that read an archive from a path or a memory stream through an IReader, returning
 * null when reading fails, and write one through an IWriter, passing its success flag back.
 */
using System.IO;
using GHGit.Core.Data;

namespace GHGit.Core.Serde
{
    /// <summary>
    /// Helper class for reading and writing visual programming archives.
    /// </summary>
    public static class SerializationHelper
    {
        /// <summary>
        /// Easy to use driver method to read archive files.
        /// </summary>
        public static VisualProgrammingArchive ReadFrom(string path, IReader reader)
        {
            // The reader's failure becomes a null return, so callers check for null rather than
            // for a flag.
            if (reader.TryReadFile(path, out VisualProgrammingArchive archive))
            {
                return archive;
            }
            return null;
        }

        public static VisualProgrammingArchive ReadFrom(MemoryStream ms, IReader reader)
        {
            if (reader.TryReadStream(ms, out VisualProgrammingArchive archive))
            {
                return archive;
            }
            return null;
        }

        public static bool TryWrite(VisualProgrammingArchive archive, string path, IWriter writer)
        {
            return writer.TryWrite(archive, path);
        }

        public static bool TryWrite(VisualProgrammingArchive archive, MemoryStream ms, IWriter writer)
        {
            return writer.TryWrite(archive, ms);
        }
    }
}
