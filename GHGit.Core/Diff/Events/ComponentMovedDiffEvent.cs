/*
 * Reports a move through the delta's parents rather than its values: Before is the left parent and
 * After the right parent, each cast to BaseObject.
 */
using GHGit.Core.Data;

namespace GHGit.Core.Diff.Events
{
    public class ComponentMovedDiffEvent : DiffEvent<BaseObject>
    {
        public ComponentMovedDiffEvent(PropertyDelta delta) : base(delta) { }

        public override DiffEventType EventType => DiffEventType.ComponentMoved;

        public override BaseObject Before => _delta.Left.Parent as BaseObject;

        public override BaseObject After => _delta.Right.Parent as BaseObject;
    }
}
