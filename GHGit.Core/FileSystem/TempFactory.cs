/*
 * Builds unique paths under the system temp folder from fresh GUIDs and copies single files or
 * whole directory trees to them. The path helpers only build names, while CreateTempDirectory and
 * the copy methods create things on disk and leave their deletion to the caller.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace GHGit.Core.FileSystem
{
    public static class TempFactory
    {
        public static string GetTempFilePath(string extension)
        {
            return Path.Combine(Path.GetTempPath(), GetTempFileName(extension));
        }

        internal static string GetTempFileName(string extension)
        {
            // The extension is appended exactly as given, so it must include its dot: ".txt" gives
            // "<guid>.txt".
            return $"{Guid.NewGuid()}{extension}";
        }

        public static string GetTempDirectoryPath()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        }

        public static string CreateTempDirectory()
        {
            var path = GetTempDirectoryPath();
            Directory.CreateDirectory(path);
            return path;
        }

        public static string CopyToTempFile(string path)
        {
            // A missing source throws FileNotFoundException before any temp path is built.
            if (!File.Exists(path)) throw new FileNotFoundException($"No file at {path}");

            var tempFilePath = GetTempFilePath(Path.GetExtension(path));
            File.Copy(path, tempFilePath, overwrite: true);

            return tempFilePath;
        }

        private static void CopyDirectory(string sourceDir, string destinationDir)
        {
            var dir = new DirectoryInfo(sourceDir);
            if (!dir.Exists) throw new DirectoryNotFoundException($"No directory at {sourceDir}");

            // Files are copied first and subfolders are then copied by recursion, mirroring the
            // whole tree; CopyTo without overwrite throws if a target file already exists, which a
            // fresh GUID folder avoids.
            var subDirs = dir.GetDirectories();
            Directory.CreateDirectory(destinationDir);

            foreach (var file in dir.GetFiles())
            {
                var targetFilePath = Path.Combine(destinationDir, file.Name);
                file.CopyTo(targetFilePath);
            }

            foreach (var subDir in subDirs)
            {
                var newDestinationDir = Path.Combine(destinationDir, subDir.Name);
                CopyDirectory(subDir.FullName, newDestinationDir);
            }
        }

        public static string CopyToTempDirectory(string dirPath)
        {
            var tempDirPath = GetTempDirectoryPath();
            CopyDirectory(dirPath, tempDirPath);
            return tempDirPath;
        }
    }
}
