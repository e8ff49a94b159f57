/*
 * Base for node-valued add and remove events, adding a settable IsParam flag.
 */
using GHGit.Core.Data.Graph;

namespace GHGit.Core.Diff.Events
{
    public abstract class ComponentDiffEventBase : DiffEvent<Node>
    {
        public bool IsParam { get; set; }

        internal ComponentDiffEventBase(PropertyDelta delta) : base(delta) { }
    }
}
