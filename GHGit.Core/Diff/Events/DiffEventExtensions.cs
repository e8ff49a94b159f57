/*
 * Helpers that give every diff event type a numeric rank and build a readable label for an event.
 * Labels are resolved against two node graphs: the before graph for removals and the after graph
 * for additions. Both helpers switch on EventType, and GetName also pattern-matches the concrete
 * event class before reading it.
 */
using GHGit.Core.Data.Graph;
using System.Linq;

namespace GHGit.Core.Diff.Events
{
    public static class DiffEventExtensions
    {
        /// <summary>
        /// Component additions rank 0, moves and connection additions 1, connection removals 2,
        /// component removals 3, and all data and script changes 4; any other value yields
        /// int.MaxValue.
        /// </summary>
        public static int GetRank(this DiffEventType eventType)
        {
            var rank = int.MaxValue;

            switch (eventType)
            {
                case DiffEventType.ComponentMoved:
                    rank = 1;
                    break;
                case DiffEventType.ComponentAdded:
                    rank = 0;
                    break;
                case DiffEventType.ComponentRemoved:
                    rank = 3;
                    break;
                case DiffEventType.ConnectionAdded:
                    rank = 1;
                    break;
                case DiffEventType.ConnectionRemoved:
                    rank = 2;
                    break;
                case DiffEventType.PersistentDataChanged:
                    rank = 4;
                    break;
                case DiffEventType.MetaDataChanged:
                    rank = 4;
                    break;
                case DiffEventType.DataChanged:
                    rank = 4;
                    break;
                case DiffEventType.ScriptingComponentScriptChanged:
                    rank = 4;
                    break;
            }

            return rank;
        }

        public static int GetRank(this IDiffEvent diffEvent) => diffEvent.EventType.GetRank();

        /// <summary>
        /// nickName is filled only for moved, added and removed components, and every other type
        /// writes only name. Both outputs start empty, so a type mismatch or an unlisted type
        /// returns empty strings.
        /// </summary>
        public static void GetName(this IDiffEvent diffEvent, NodeGraph before, NodeGraph after, out string name,
            out string nickName)
        {
            name = "";
            nickName = "";
            switch (diffEvent.EventType)
            {
                case DiffEventType.ComponentMoved:
                    // An event whose class does not match its EventType leaves name and nickName
                    // empty instead of throwing.
                    if (!(diffEvent is ComponentMovedDiffEvent cmDiffEvent)) { return; }
                    name = cmDiffEvent.Before.Name;
                    nickName = cmDiffEvent.Before.NickName;
                    break;
                case DiffEventType.ComponentAdded:
                    if (!(diffEvent is ComponentAddedDiffEvent caDiffEvent)) { return; }

                    // GetNodeType fills the matching out parameter, and node types other than
                    // these two leave the name empty.
                    switch (caDiffEvent.After.GetNodeType(out var caParamNode, out var caComponentNode))
                    {
                        case NodeType.ComponentNode:
                            name = caComponentNode.Component.Name;
                            nickName = caComponentNode.Component.NickName;
                            break;
                        case NodeType.ParamNode:
                            name = caParamNode.Param.Name;
                            nickName = caParamNode.Param.NickName;
                            break;
                    }

                    break;
                case DiffEventType.ComponentRemoved:
                    if (!(diffEvent is ComponentRemovedDiffEvent crDiffEvent)) { return; }

                    switch (crDiffEvent.Before.GetNodeType(out var crParamNode, out var crComponentNode))
                    {
                        case NodeType.ComponentNode:
                            name = crComponentNode.Component.Name;
                            nickName = crComponentNode.Component.NickName;
                            break;
                        case NodeType.ParamNode:
                            name = crParamNode.Param.Name;
                            nickName = crParamNode.Param.NickName;
                            break;
                    }

                    break;
                case DiffEventType.ConnectionAdded:
                    if (!(diffEvent is ConnectionAddedDiffEvent caeDiffEvent)) { return; }

                    // The connection exists only in the after graph, so both endpoints are looked
                    // up there; the TryGetNode results are not checked, so both nodes are expected
                    // to be present.
                    after.TryGetNode(caeDiffEvent.After.Item1, out var caeNode);
                    after.TryGetNode(caeDiffEvent.After.Item2, out var caeNextNode);

                    // A parentless source uses its own name, otherwise the name of its first
                    // incoming node; with no incoming nodes the null result appends nothing,
                    // leaving only " -> ...".
                    name += caeNode.IsParentLess ? caeNode.GetNodeName() : after.GetIncomingNodes(caeNode).FirstOrDefault()?.GetNodeName();
                    name += " -> ";
                    // The target label is its own name when parentless, otherwise its first
                    // outgoing node's name, or its own name in angle brackets when there are no
                    // outgoing nodes, for example "Slider -> <x>".
                    name += caeNextNode.IsParentLess
                        ? caeNextNode.GetNodeName()
                        : after.GetOutgoingNodes(caeNextNode).Any()
                            ? after.GetOutgoingNodes(caeNextNode).First().GetNodeName()
                            : $"<{caeNextNode.GetNodeName()}>";
                    break;
                case DiffEventType.ConnectionRemoved:
                    if (!(diffEvent is ConnectionRemovedDiffEvent crcDiffEvent)) { return; }

                    // Removed connections are resolved in the before graph, where both endpoints
                    // still exist.
                    before.TryGetNode(crcDiffEvent.Before.Item1, out var crcNode);
                    before.TryGetNode(crcDiffEvent.Before.Item2, out var crcNextNode);

                    if (crcNode.IsParentLess)
                    {
                        name += crcNode.GetNodeName();
                    }
                    else
                    {
                        // Unlike the added case, a source without incoming nodes falls back to its
                        // own name, so this side is never blank.
                        name += before.GetIncomingNodes(crcNode).Any()
                            ? before.GetIncomingNodes(crcNode).First().GetNodeName()
                            : crcNode.GetNodeName();
                    }

                    name += " -> ";
                    name += crcNextNode.IsParentLess
                        ? crcNextNode.GetNodeName()
                        : before.GetOutgoingNodes(crcNextNode).Any()
                            ? before.GetOutgoingNodes(crcNextNode).First().GetNodeName()
                            : $"<{crcNextNode.GetNodeName()}>";
                    break;
                case DiffEventType.PersistentDataChanged:
                    if (!(diffEvent is PersistentDataDiffEvent pdDiffEvent)) { return; }

                    // A null After means the persistent data was removed, so the parent is looked
                    // up in the before graph; otherwise it is looked up in the after graph.
                    if (pdDiffEvent.After == null)
                    {
                        before.TryGetNode(pdDiffEvent.ParentId, out var pdbnNode);
                        // A non-parentless parameter is labelled "Owner: Param" from its first
                        // outgoing node; First throws InvalidOperationException if it has none.
                        name = pdbnNode.IsParentLess ? pdbnNode.GetNodeName() ?? "" : $"{before.GetOutgoingNodes(pdbnNode.Id).First().GetNodeName()}: {pdbnNode.GetNodeName()}";
                    }
                    else
                    {
                        after.TryGetNode(pdDiffEvent.ParentId, out var pdanNode);
                        name = pdanNode.IsParentLess ? pdanNode.GetNodeName() ?? "" : $"{after.GetOutgoingNodes(pdanNode.Id).First().GetNodeName()}: {pdanNode.GetNodeName()}";
                    }

                    break;
                case DiffEventType.DataChanged:
                    if (!(diffEvent is ComponentDataEntryDiffEvent dcDiffEvent)) { return; }

                    if (dcDiffEvent.After == null)
                    {
                        before.TryGetNode(dcDiffEvent.ParentId, out var dcbNode);
                        // Incoming and outgoing neighbours are combined and the first
                        // ComponentNode among them names the owner, giving "Owner: Node 'Key'";
                        // with no ComponentNode neighbour, First throws.
                        name = dcbNode.IsParentLess ? $"{dcbNode.GetNodeName()} '{dcDiffEvent.Key}'" : $"{before.GetIncomingNodes(dcbNode.Id).Concat(before.GetOutgoingNodes(dcbNode.Id)).OfType<ComponentNode>().First().GetNodeName()}: {dcbNode.GetNodeName()} '{dcDiffEvent.Key}'";
                    }
                    else
                    {
                        after.TryGetNode(dcDiffEvent.ParentId, out var dcaNode);
                        name = dcaNode.IsParentLess ? $"{dcaNode.GetNodeName()} '{dcDiffEvent.Key}'" : $"{after.GetIncomingNodes(dcaNode.Id).Concat(after.GetOutgoingNodes(dcaNode.Id)).OfType<ComponentNode>().First().GetNodeName()}: {dcaNode.GetNodeName()} '{dcDiffEvent.Key}'";
                    }

                    break;
                case DiffEventType.ScriptingComponentScriptChanged:
                    if (!(diffEvent is ScriptingComponentScriptChangedEvent sccDiffEvent)) { return; }

                    // Tries the before graph first and falls back to after, so script changes on a
                    // component present in only one graph still resolve.
                    if (!before.TryGetNode(sccDiffEvent.ParentId, out var sccNode))
                    {
                        after.TryGetNode(sccDiffEvent.ParentId, out sccNode);
                    }

                    name = $"{sccNode.GetNodeName()} 'Script changed'";
                    break;
            }
        }
    }
}
