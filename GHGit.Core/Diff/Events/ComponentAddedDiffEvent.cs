/*
 * Event for a node present only on the right side of a delta: Before is always null, and After is
 * the right value cast to Node.
 */
using GHGit.Core.Data.Graph;

namespace GHGit.Core.Diff.Events
{
    public class ComponentAddedDiffEvent : ComponentDiffEventBase
    {
        internal ComponentAddedDiffEvent(PropertyDelta delta) : base(delta) { }

        public override DiffEventType EventType => DiffEventType.ComponentAdded;

        public override Node Before => null;

        public override Node After => _delta.Right.Value as Node;
    }
}
