/*
 * Tells whether a directory entry is a file or a folder.
 */
namespace GHGit.Core.FileSystem
{
    public enum DirectoryItemType
    {
        File,
        Folder
    }
}
