/*
 * Event for a changed script on a scripting component, marked dependent when it is built. Before
 * and After are the delta's parents, not its values, so they are the component objects on each
 * side.
 */
using System;
using GHGit.Core.Data.Specialized;

namespace GHGit.Core.Diff.Events
{

    public class ScriptingComponentScriptChangedEvent : DiffEvent<ScriptingComponentObjectBase>
    {
        public ScriptingComponentScriptChangedEvent(PropertyDelta delta) : base(delta)
        {
            IsDependent = true;
        }

        public override DiffEventType EventType => DiffEventType.ScriptingComponentScriptChanged;

        public override ScriptingComponentObjectBase Before => _delta.Left.Parent as ScriptingComponentObjectBase;

        public override ScriptingComponentObjectBase After => _delta.Right.Parent as ScriptingComponentObjectBase;

        /// <summary>
        /// Falls back to the right-side component when the left parent is missing or is not a
        /// scripting component.
        /// </summary>
        public Guid ParentId => Before?.Id ?? After.Id;
    }
}
