namespace GHGit.Core.Diff.Events
{
    /// <summary>
    /// The dictionary of a <see cref="Data.BaseObject"/> that holds a changed data entry.
    /// </summary>
    public enum DataEntryKind
    {
        InternalData,
        /// <summary>
        /// Only params carry this dictionary; on other objects such entries are skipped.
        /// </summary>
        AdditionalData
    }
}
