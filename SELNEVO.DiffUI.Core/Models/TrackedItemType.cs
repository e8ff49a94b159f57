namespace SELNEVO.DiffUI.Core.Models
{
    /// <summary>
    /// Kind of an item tracked by version control.
    /// </summary>
    public enum TrackedItemType
    {
        Folder,
        File,
        /// <summary>
        /// VPFile is kept apart from File so it gets its own icon.
        /// </summary>
        VPFile
    }
}
