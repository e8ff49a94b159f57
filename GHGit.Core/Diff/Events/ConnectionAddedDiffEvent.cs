/*
 * Describes a new connection as a Guid pair from the right side: the Id of the Node that owns the
 * value, then the Guid stored as the value. Before is null.
 */
using System;
using GHGit.Core.Data.Graph;

namespace GHGit.Core.Diff.Events
{
    public class ConnectionAddedDiffEvent : DiffEvent<Tuple<Guid, Guid>>
    {
        public ConnectionAddedDiffEvent(PropertyDelta delta) : base(delta) { }

        public override DiffEventType EventType => DiffEventType.ConnectionAdded;

        public override Tuple<Guid, Guid> Before => null;

        public override Tuple<Guid, Guid> After => Tuple.Create((_delta.Right.Parent as Node).Id, (Guid)_delta.Right.Value);
    }
}
