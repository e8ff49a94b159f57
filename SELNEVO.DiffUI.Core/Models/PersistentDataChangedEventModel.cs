/*
 * Details of a persistent data change for display. The constructor treats the event as a
 * PersistentDataDiffEvent and looks up its parent node, first in the before graph and then in the
 * after graph. It names the node as a component or a parameter and keeps the event's before and
 * after data.
 */
namespace SELNEVO.DiffUI.Core.Models
{
    public class PersistentDataChangedEventModel : DetailedEventModel
    {
        public PersistentDataChangedEventModel(GHGit.Core.Diff.Events.IDiffEvent diffEvent, GHGit.Core.Data.Graph.NodeGraph before, GHGit.Core.Data.Graph.NodeGraph after)
        {
            var persistentDataDiffEvent = diffEvent as GHGit.Core.Diff.Events.PersistentDataDiffEvent;
            GHGit.Core.Data.Graph.Node node;
            // The before graph is tried first, so a node present in both is read from before; a
            // node only in after is found by the second lookup.
            if (!before.TryGetNode(persistentDataDiffEvent.ParentId, out node))
            {
                if (!after.TryGetNode(persistentDataDiffEvent.ParentId, out node))
                {
                    // A parent id found in neither graph ends construction with an
                    // ArgumentException.
                    throw new System.ArgumentException("Invalid parent id!");
                }
            }
            GHGit.Core.Data.Graph.ParamNode paramNode;
            GHGit.Core.Data.Graph.ComponentNode componentNode;
            // A node type other than these two leaves ComponentName and ComponentType null.
            switch (GHGit.Core.Data.Graph.NodeExtensions.GetNodeType(node, out paramNode, out componentNode))
            {
                case GHGit.Core.Data.Graph.NodeType.ComponentNode:
                    ComponentName = componentNode.Component.Name;
                    ComponentType = "Component";
                    break;
                case GHGit.Core.Data.Graph.NodeType.ParamNode:
                    ComponentName = paramNode.Param.Name;
                    ComponentType = "Parameter";
                    break;
            }
            BeforeChanges = persistentDataDiffEvent.Before;
            AfterChanges = persistentDataDiffEvent.After;
        }

        public string ComponentName { get; private set; }
        public string ComponentType { get; private set; }
        public GHGit.Core.Data.PersistentDataObject BeforeChanges { get; private set; }
        public GHGit.Core.Data.PersistentDataObject AfterChanges { get; private set; }
    }
}
