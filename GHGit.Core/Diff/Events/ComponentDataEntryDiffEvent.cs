/*
 * Event for one keyed, indexed data entry of an object, read straight from the delta's left and
 * right values and marked as dependent. The constructor derives the change kind and parses the key
 * and index out of the delta path, so these are fixed once the event is built.
 */
using System;
using GHGit.Core.Data;
using System.Linq;

namespace GHGit.Core.Diff.Events
{
    public class ComponentDataEntryDiffEvent : DiffEvent<object>
    {
        public ComponentDataEntryDiffEvent(PropertyDelta delta, DataEntryKind kind) : base(delta) 
        {
            Kind = kind;
            IsDependent = true;
            ChangeKind = CalculateChangeKind();
            // Runs after ChangeKind but reads only the paths, so the order of these two steps does
            // not matter.
            Key = CalculateKey(out var index);
            Index = index;
        }

        public override DiffEventType EventType => DiffEventType.DataChanged;

        public override object Before => _delta.Left.Value;

        public override object After => _delta.Right.Value;

        public DataEntryKind Kind { get; private set; }

        public string Key { get; private set; }

        public int Index { get; private set; }

        /// <summary>
        /// Takes whichever side has a parent, so added and deleted entries both resolve to the
        /// owning object.
        /// </summary>
        public Guid ParentId => ((_delta.Left.Parent ?? _delta.Right.Parent) as BaseObject).Id;

        public DataChangeKind ChangeKind { get; private set; }

        public string GetKeyIndex() => $"{Key}[{Index}]";

        /// <summary>
        /// A null left value means Added and a null right value means Deleted, so both sides null
        /// also reports Added.
        /// </summary>
        private DataChangeKind CalculateChangeKind()
        {
            if (_delta.Left.Value == null) return DataChangeKind.Added;

            if (_delta.Right.Value == null) return DataChangeKind.Deleted;

            return DataChangeKind.Changed;
        }

        /// <summary>
        /// Uses the last ':'-separated path segment, for example "x:y:Values[3]" gives key "Values"
        /// and index 3; with no bracketed number int.Parse throws FormatException.
        /// </summary>
        private string CalculateKey(out int index)
        {
            var p = string.IsNullOrWhiteSpace(_delta.Left.Path) ? _delta.Right.Path : _delta.Left.Path;
            var lastPart = p.Split(':').Last();
            var key = new string(lastPart.TakeWhile(c => c != '[').ToArray());
            index = int.Parse(new string(lastPart.SkipWhile(c => c != '[').Skip(1).TakeWhile(c => c != ']').ToArray()));

            return key;
        }

        public override string ToString() => $"[{nameof(ComponentDataEntryDiffEvent)}]: Key is '{Key}[{Index}]' kind is '{Kind}' and change kind is '{ChangeKind}'";
    }
}
