/*
 * Describes a removed connection as a Guid pair from the left side: the Id of the Node that owns
 * the value, then the Guid stored as the value. After is null.
 */
using System;
using GHGit.Core.Data.Graph;

namespace GHGit.Core.Diff.Events
{
    public class ConnectionRemovedDiffEvent : DiffEvent<Tuple<Guid, Guid>>
    {
        public ConnectionRemovedDiffEvent(PropertyDelta delta) : base(delta) { }

        public override DiffEventType EventType => DiffEventType.ConnectionRemoved;

        public override Tuple<Guid, Guid> Before => Tuple.Create((_delta.Left.Parent as Node).Id, (Guid)_delta.Left.Value);

        public override Tuple<Guid, Guid> After => null;
    }
}
