using GHGit.Core.Data.Graph;
using System.Collections.Generic;

namespace GHGit.Core.Data
{
    public abstract class VisualProgrammingArchive
    {
        /// <summary>
        /// Leaves Graph null.
        /// </summary>
        protected VisualProgrammingArchive()
        {

        }

        public VisualProgrammingArchive(NodeGraph graph)
        {
            _graph = graph;
        }

        private NodeGraph _graph;

        public NodeGraph Graph => _graph;

        public string VisualizeGraph()
        {
            // One empty set serves all three, so no node is highlighted.
            var empty = new HashSet<System.Guid>();
            return Graph.ToDotString(empty, empty, empty);
        }

        public string VisualizeGraph(
            HashSet<System.Guid> added,
            HashSet<System.Guid> changed,
            HashSet<System.Guid> removed)
        {
            return Graph.ToDotString(added, changed, removed);
        }

        /// <summary>
        /// Each archive type applies the events itself.
        /// </summary>
        public abstract void ApplyChanges(IEnumerable<Diff.Events.IDiffEvent> changeEvents);
    }
}
