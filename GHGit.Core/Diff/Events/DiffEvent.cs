/*
 * Generic base that keeps the PropertyDelta each event reads from. Subclasses choose EventType and
 * how Before and After are taken from the delta's sides, while Path is passed through from the
 * delta unchanged.
 */
using GHGit.Core.Data;

namespace GHGit.Core.Diff.Events
{
    public abstract class DiffEvent<T> : IDiffEvent where T : class
    {
        protected readonly PropertyDelta _delta;

        internal DiffEvent(PropertyDelta delta)
        {
            _delta = delta;
        }
        public abstract DiffEventType EventType { get; }

        public abstract T Before { get; }

        public abstract T After { get; }

        public virtual bool IsDependent { get; set; } = false;

        public string Path => _delta.Path;
    }
}
