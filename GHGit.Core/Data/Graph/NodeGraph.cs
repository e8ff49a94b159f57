using GHGit.Core.Data.Specialized;
using GHGit.Core.Diff;
using GHGit.Core.Diff.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GHGit.Core.Data.Graph
{
    /// <summary>
    /// The directed graph of a visual programming definition. Its edges are the children of each node:
    /// a component points to its output params, an input param to its component and a source param to the input it feeds.
    /// </summary>
    public class NodeGraph : IVisitable
    {
        private const string NODEGRAPH_NAME = "NodeGraph";

        /// <summary>
        /// Holds one node per id; AddNode assigns by key, so adding a node whose id is already
        /// present replaces the stored node.
        /// </summary>
        private readonly Dictionary<Guid, Node> _nodes = new Dictionary<Guid, Node>();

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id; TryGetNode is the non-throwing form.
        /// </summary>
        public Node this[Guid id] => _nodes[id];

        public void AddNode(Node node)
        {
            _nodes[node.Id] = node;
        }

        /// <summary>
        /// Returns false and changes nothing when either end is not in the graph.
        /// </summary>
        public bool AddEdge(Guid from, Guid to)
        {
            if (!TryGetNode(from, out var source) || !TryGetNode(to, out var target))
            {
                return false;
            }

            source.ConnectTo(target);
            return true;
        }

        public bool TryGetNode(Guid id, out Node node) => _nodes.TryGetValue(id, out node);

        public IEnumerable<Guid> GetIds() => _nodes.Keys;

        public IEnumerable<Node> GetNodes() => _nodes.Values;

        public IEnumerable<Node> GetIncomingNodes(Node node) => GetIncomingNodes(node.Id);

        /// <summary>
        /// The nodes that point to a node; the sources of a param come in its wire order (its Source list), unlisted ones last.
        /// </summary>
        public IEnumerable<Node> GetIncomingNodes(Guid id) => _nodes.Values.Where(n => n.GetChildren().Any(c => c.Id == id))
            .OrderBy(n => GetWireIndex(id, n.Id));

        /// <summary>
        /// Returns the wire position of a source in a param's data. The first entry whose key
        /// starts with "Source[" and whose value equals the source id is parsed, e.g. key
        /// "Source[2]" becomes "2]" after the prefix is cut and then 2 after TrimEnd. An unknown
        /// id, a non-param node or no matching entry gives int.MaxValue, which sorts that source
        /// last.
        /// </summary>
        private int GetWireIndex(Guid id, Guid source)
        {
            // FirstOrDefault on key-value pairs yields a default pair with a null Key when nothing
            // matches, which is why the next line tests for null.
            var wire = ((TryGetNode(id, out var node) ? node : null) as ParamNode)?.Param.Data
                .FirstOrDefault(d => d.Key.StartsWith("Source[") && Equals(d.Value, source)).Key;
            return wire == null ? int.MaxValue : int.Parse(wire.Substring("Source[".Length).TrimEnd(']'));
        }

        public IEnumerable<Node> GetOutgoingNodes(Node node) => GetOutgoingNodes(node.Id);

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id, unlike GetIncomingNodes, which returns an
        /// empty sequence.
        /// </summary>
        public IEnumerable<Node> GetOutgoingNodes(Guid id) => _nodes[id].GetChildren();

        /// <summary>
        /// The nodes that a file lists as top-level objects: components and free-standing params.
        /// </summary>
        public IEnumerable<Node> GetFreeNodes() => _nodes.Values.Where(n => n.IsParentLess);

        public void Visit(string pathRoot, ObjectGraphVisitor visitor)
        {
            foreach (var node in _nodes.Values)
            {
                // Each node gets its own path under the root, e.g. root "R" gives
                // "R:NodeGraph[<id>]".
                visitor.Visit(node, $"{pathRoot}:{NODEGRAPH_NAME}[{node.Id}]");
            }
        }

        #region Changes

        /// <summary>
        /// Does nothing for an unknown id. Otherwise it also detaches the node from the child list
        /// of every remaining node, so no edge keeps pointing at it; its own outgoing edges leave
        /// with it.
        /// </summary>
        private void RemoveNode(Guid id)
        {
            if (!_nodes.TryGetValue(id, out var node)) { return; }

            _nodes.Remove(id);
            foreach (var other in _nodes.Values)
            {
                other.TryRemoveChild(node);
            }
        }

        /// <summary>
        /// Silently does nothing when either end is missing.
        /// </summary>
        private void RemoveEdge(Guid from, Guid to)
        {
            if (TryGetNode(from, out var source) && TryGetNode(to, out var target))
            {
                source.TryRemoveChild(target);
            }
        }

        /// <summary>
        /// Maps an id to the object behind its node: the Component for component nodes, otherwise
        /// the Param, and null for an unknown id. The null case lets the `when` guards in
        /// ApplyChanges skip events about nodes absent here.
        /// </summary>
        private BaseObject GetObject(Guid id)
        {
            if (!TryGetNode(id, out var node)) { return null; }

            return node.GetNodeType(out var paramNode, out var componentNode) == NodeType.ComponentNode
                ? componentNode.Component
                : paramNode.Param;
        }

        /// <summary>
        /// Builds a new node of the same kind and id over the same Component or Param reference,
        /// keeping the param's free-standing flag.
        /// </summary>
        private static Node CopyNode(Node node)
        {
            return node.GetNodeType(out var paramNode, out var componentNode) == NodeType.ComponentNode
                ? new ComponentNode(node.Id, componentNode.Component)
                : new ParamNode(node.Id, paramNode.Param, paramNode.IsParentLess);
        }

        /// <summary>
        /// AdditionalData entries go only to ParamObject targets; any other target yields null and
        /// the event is ignored. Deleted removes the key, while Added and Changed both assign
        /// After, which adds the key if it is absent.
        /// </summary>
        private static void ApplyDataEntry(BaseObject target, ComponentDataEntryDiffEvent entry)
        {
            var data = entry.Kind == DataEntryKind.AdditionalData
                ? (target as ParamObject)?.AdditionalData
                : target.Data;
            if (data == null) { return; }

            if (entry.ChangeKind == DataChangeKind.Deleted)
            {
                data.Remove(entry.GetKeyIndex());
            }
            else
            {
                data[entry.GetKeyIndex()] = entry.After;
            }
        }

        /// <summary>
        /// Applies diff events of another comparison to this graph, by the ids of the nodes they name.
        /// </summary>
        public void ApplyChanges(IEnumerable<IDiffEvent> events)
        {
            // Events run in GetRank order. The order matters because AddEdge and the guarded cases
            // below skip ids that do not yet exist, so a node must be added before its connections
            // or data.
            foreach (var diffEvent in events.OrderBy(e => e.GetRank()))
            {
                switch (diffEvent)
                {
                    case ComponentAddedDiffEvent added:
                        // The node is copied so this graph does not share a Node object, and with
                        // it a child list, with the graph the event came from.
                        AddNode(CopyNode(added.After));
                        break;
                    case ComponentRemovedDiffEvent removed:
                        RemoveNode(removed.Before.Id);
                        break;
                    case ConnectionAddedDiffEvent connectionAdded:
                        AddEdge(connectionAdded.After.Item1, connectionAdded.After.Item2);
                        break;
                    case ConnectionRemovedDiffEvent connectionRemoved:
                        RemoveEdge(connectionRemoved.Before.Item1, connectionRemoved.Before.Item2);
                        break;
                    // When the guard fails because the id is not in this graph, no case matches
                    // and the event is skipped.
                    case ComponentMovedDiffEvent moved when GetObject(moved.Before.Id) is BaseObject movedObject:
                        movedObject.Pivot = moved.After.Pivot;
                        movedObject.Bounds = moved.After.Bounds;
                        break;
                    // Only input params receive persistent data; events for other objects fall
                    // through unapplied.
                    case PersistentDataDiffEvent persistentData when GetObject(persistentData.ParentId) is InputParamObject input:
                        input.PersistentData = persistentData.After;
                        break;
                    case ComponentDataEntryDiffEvent entry when GetObject(entry.ParentId) is BaseObject entryObject:
                        ApplyDataEntry(entryObject, entry);
                        break;
                    case ScriptingComponentScriptChangedEvent script when GetObject(script.ParentId) is ScriptingComponentObjectBase scripting:
                        scripting.Text = script.After?.Text;
                        // Keeps the stored script copies under these two keys equal to Text, but
                        // does not add either key when it is absent. ToList copies the keys first
                        // because the loop writes to the same dictionary.
                        foreach (var key in scripting.Data.Keys.Where(k => k == "CodeInput[-1]" || k == "ScriptSource[-1]").ToList())
                        {
                            scripting.Data[key] = scripting.Text;
                        }
                        break;
                }
            }

            // Runs once after all events, so derived values reflect the final graph.
            UpdateStoredValues();
        }

        /// <summary>
        /// Brings the values that a file stores beside the graph in line with it, as reading the written file gives them:
        /// the wires of each input param and the order of the free nodes.
        /// </summary>
        private void UpdateStoredValues()
        {
            // Only input params that already store a SourceCount entry are rewritten; other params
            // keep their data as is.
            foreach (var input in _nodes.Values.OfType<ParamNode>().Where(p => p.IsInput && p.Param.Data.ContainsKey("SourceCount[-1]")))
            {
                // Sources are collected before the Source keys are removed, because
                // GetIncomingNodes orders them by those same keys.
                var sources = GetIncomingNodes(input).Select(n => n.Id).ToList();
                foreach (var key in input.Param.Data.Keys.Where(k => k.StartsWith("Source[")).ToList())
                {
                    input.Param.Data.Remove(key);
                }

                // Renumbers densely in wire order, e.g. sources stored as Source[3]=A and
                // Source[5]=B become Source[0]=A, Source[1]=B and SourceCount 2.
                for (var i = 0; i < sources.Count; i++)
                {
                    input.Param.Data[$"Source[{i}]"] = sources[i];
                }

                input.Param.Data["SourceCount[-1]"] = sources.Count;
            }

            var index = 0;
            // Free objects are sorted by their old FileIndex and renumbered 0, 1, 2… This closes
            // gaps left by removals and places added objects by their own index; ties keep
            // dictionary order.
            foreach (var free in GetFreeNodes().Select(n => GetObject(n.Id)).OrderBy(o => o.FileIndex).ToList())
            {
                free.FileIndex = index++;
            }
        }

        #endregion

        #region Visualization

        /// <summary>
        /// Precedence is added, then removed, then changed; an id in none of the sets gets an empty
        /// style.
        /// </summary>
        private static string GetDotStyle(Guid id, HashSet<Guid> added, HashSet<Guid> changed, HashSet<Guid> removed)
        {
            if (added.Contains(id)) { return "bgcolor=\"palegreen\""; }
            if (removed.Contains(id)) { return "bgcolor=\"lightpink\""; }
            if (changed.Contains(id)) { return "bgcolor=\"lightyellow\""; }
            return "";
        }

        /// <summary>
        /// Writes the graph in the DOT language: a table per free node, an edge per wire.
        /// </summary>
        public string ToDotString(HashSet<Guid> added, HashSet<Guid> changed, HashSet<Guid> removed)
        {
            // identifiers maps node ids to DOT ids, and the edge loop draws only between ids
            // recorded here.
            var builder = new StringBuilder();
            var identifiers = new Dictionary<Guid, string>();

            builder.AppendLine("digraph G {");
            builder.AppendLine("rankdir=LR;");
            builder.AppendLine("node [shape=plaintext];");

            foreach (var node in GetFreeNodes())
            {
                var isComponent = node is ComponentNode;
                // A component is drawn with its incoming and outgoing nodes as table rows, while a
                // free param gets a table with no rows. identifiers is passed by ref so
                // AppendComponent can record DOT ids in it.
                builder.AppendComponent(
                    isComponent ? GetIncomingNodes(node) : Enumerable.Empty<Node>(),
                    node,
                    isComponent ? GetOutgoingNodes(node) : Enumerable.Empty<Node>(),
                    ComponentTableDirection.LeftToRight,
                    GetDotStyle(node.Id, added, changed, removed),
                    ref identifiers);

                if (!isComponent)
                {
                    // A free param is recorded under its own DOT id so wires to and from it can be
                    // drawn.
                    identifiers[node.Id] = node.GetDotId();
                }
            }

            // Only param-to-param children become DOT edges, and an edge is skipped when either
            // end has no recorded identifier.
            foreach (var source in _nodes.Values.OfType<ParamNode>())
            {
                foreach (var target in source.GetChildren().OfType<ParamNode>())
                {
                    if (identifiers.TryGetValue(source.Id, out var from) && identifiers.TryGetValue(target.Id, out var to))
                    {
                        builder.AppendLine($"{from} -> {to};");
                    }
                }
            }

            builder.AppendLine("}");
            return builder.ToString();
        }

        #endregion
    }
}
