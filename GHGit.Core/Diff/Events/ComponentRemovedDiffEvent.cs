/*
 * Mirror of the added event for a node present only on the left side: Before casts the left value
 * to Node, and After is always null.
 */
using GHGit.Core.Data.Graph;

namespace GHGit.Core.Diff.Events
{
    public class ComponentRemovedDiffEvent : ComponentDiffEventBase
    {
        internal ComponentRemovedDiffEvent(PropertyDelta delta) : base(delta) { }

        public override DiffEventType EventType => DiffEventType.ComponentRemoved;

        public override Node Before => _delta.Left.Value as Node;

        public override Node After => null;
    }
}
