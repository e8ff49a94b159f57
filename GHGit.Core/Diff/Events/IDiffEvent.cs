namespace GHGit.Core.Diff.Events
{
    /// <summary>
    /// A single change between two visual programming archives.
    /// </summary>
    public interface IDiffEvent
    {
        /// <summary>
        /// Selects which parent lookup DiffTree uses for a dependent event. Types without a lookup
        /// end up as roots.
        /// </summary>
        DiffEventType EventType { get; }

        /// <summary>
        /// True if the event hangs under another event in the <see cref="Tree.DiffTree"/>.
        /// </summary>
        bool IsDependent { get; set; }

        /// <summary>
        /// The visitor path of the changed value, unique within a diff.
        /// </summary>
        string Path { get; }
    }
}
