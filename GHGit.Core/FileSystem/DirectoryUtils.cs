/*
 * Wraps file-system checks and builds DirectoryItem objects from paths, either after checking that
 * the path exists or by listing a folder. It also resolves and creates the per-user application
 * data folder that the logger setup uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GHGit.Core.FileSystem
{
    public static class DirectoryUtils
    {
        public static bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public static bool FileExists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// There is no existence check here, so any path that is not an existing directory is
        /// labelled File, even when nothing exists there.
        /// </summary>
        private static DirectoryItem CreateUnchecked(string path)
        {
            return new DirectoryItem
            {
                FullPath = path,
                Name = Path.GetFileName(path),
                Type = DirectoryExists(path) ? DirectoryItemType.Folder : DirectoryItemType.File
            };
        }

        public static bool TryCreate(string path, out DirectoryItem dirItem)
        {
            dirItem = null;
            var isDir = DirectoryExists(path);
            var isFile = FileExists(path);

            // Returns false and a null item when the path is neither an existing directory nor an
            // existing file.
            if (!isDir && !isFile)
            {
                return false;
            }
            else
            {
                dirItem = new DirectoryItem
                {
                    FullPath = path,
                    Name = Path.GetFileName(path),
                    Type = isDir ? DirectoryItemType.Folder : DirectoryItemType.File
                };
                return true;
            }
        }

        internal static IEnumerable<DirectoryItem> GetChildItems(DirectoryItem item)
        {
            if (!item.CanHaveChildren) return Enumerable.Empty<DirectoryItem>();

            // Both the listing and the Select are lazy, so the folder is read, and any I/O error
            // surfaces, only when the caller enumerates the result.
            var childPaths = Directory.EnumerateFileSystemEntries(item.FullPath);

            return childPaths.Select(CreateUnchecked);
        }

        public static string GetValidAppDataPath()
        {
            // Resolves a BranchHopper folder under the user's roaming application data folder and
            // creates it, if absent, before returning its full path.
            var appDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BranchHopper");
            EnsureDirectoryExists(appDataDir);
            return Path.GetFullPath(appDataDir);
        }

        public static void EnsureDirectoryExists(string path)
        {
            if (!DirectoryExists(path))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(path);
            }
        }
    }
}
