using System.IO;

namespace SELNEVO.DiffUI.Core.Data
{
    /// <summary>
    /// Where a visual programming file lies: its folder and its file name.
    /// </summary>
    public struct VPFileLocation
    {
        public string DirectoryPath { get; set; }
        public string FileName { get; set; }

        /// <summary>
        /// No file, e.g. for a document that was never saved.
        /// </summary>
        public static readonly VPFileLocation Empty = default;

        /// <summary>
        /// A bare file name gives an empty DirectoryPath. Empty, by contrast, holds null in both
        /// parts.
        /// </summary>
        public static VPFileLocation FromFilePath(string filePath)
        {
            return new VPFileLocation
            {
                DirectoryPath = Path.GetDirectoryName(filePath),
                FileName = Path.GetFileName(filePath)
            };
        }
    }
}
