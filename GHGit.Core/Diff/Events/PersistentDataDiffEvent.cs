/*
 * Event for a persistent-data change on an input parameter: Before and After are the left and
 * right values as PersistentDataObject.
 */
using System;
using GHGit.Core.Data;

namespace GHGit.Core.Diff.Events
{
    public class PersistentDataDiffEvent : DiffEvent<PersistentDataObject>
    {
        /// <summary>
        /// Takes whichever side has a parent, which must be an InputParamObject for Id to be read.
        /// </summary>
        public Guid ParentId => ((_delta.Left.Parent ?? _delta.Right.Parent) as InputParamObject).Id;

        public PersistentDataDiffEvent(PropertyDelta delta) : base(delta) { }

        public override DiffEventType EventType => DiffEventType.PersistentDataChanged;

        public override PersistentDataObject Before => _delta.Left.Value as PersistentDataObject;

        public override PersistentDataObject After => _delta.Right.Value as PersistentDataObject;
    }
}
