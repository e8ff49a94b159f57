using System;
using System.IO;

namespace GHGit.Core.FileSystem
{
    /// <summary>
    /// Provides a reference to a file copied under a temp directory.
    /// This class handles the deletion of the copied file if reference remains after executable exists.
    /// </summary>
    /// <remarks>
    /// You want to extend this class to work with a custom path.
    /// </remarks>
    /// <seealso cref="TempFactory"/>
    public class TemporaryFile : IDisposable
    {
        public readonly string Path;

        protected TemporaryFile(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Deletes the file when Dispose was never called; a second delete of a missing file does
        /// nothing.
        /// </summary>
        ~TemporaryFile()
        {
            Dispose();
        }

        public static TemporaryFile CreateFromPath(string path)
        {
            return new TemporaryFile(TempFactory.CopyToTempFile(path));
        }

        public static TemporaryFile CreateFromBytes(byte[] bytes, string extension)
        {
            var path = TempFactory.GetTempFilePath(extension);
            System.IO.File.WriteAllBytes(path, bytes);
            return new TemporaryFile(path);
        }

        /// <summary>
        /// Overwrites targetPath; any copy failure returns null, so callers must check the result.
        /// </summary>
        public static TemporaryFile CreateFromExisting(string sourcePath, string targetPath)
        {
            try
            {
                System.IO.File.Copy(sourcePath, targetPath, true);
            }
            catch
            {
                return null;
            }
            return new TemporaryFile(targetPath);
        }

        public void Dispose()
        {
            // Deletion errors are ignored so that Dispose and the finalizer never throw.
            try
            {
                System.IO.File.Delete(Path);
            }
            catch (Exception)
            {
            }
        }
    }
}
