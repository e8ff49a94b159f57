/*
 * Describes one file-system entry by path, name and kind, and lists its children through
 * DirectoryUtils when it is a folder.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GHGit.Core.FileSystem
{
    public class DirectoryItem
    {
        public string Name { get; set; } = string.Empty;
        public string FullPath { get; set; } = string.Empty;
        public DirectoryItemType Type { get; set; } = DirectoryItemType.File;
        public bool CanHaveChildren => Type == DirectoryItemType.Folder;

        /// <summary>
        /// Folders report an empty extension, while a file named a.gh reports ".gh".
        /// </summary>
        public string Extension => Type == DirectoryItemType.Folder
            ? string.Empty
            : Path.GetExtension(FullPath);

        public IEnumerable<DirectoryItem> GetChildren() => DirectoryUtils.GetChildItems(this);
    }
}
