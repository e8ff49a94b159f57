/*
 * Builds a dependency tree of diff events between a before and an after node graph, with one node
 * per event keyed by the event's Path. The event constructor first adds every event as a node. For
 * each dependent event, it works out parent paths from the graph: the before graph for moves and
 * removals, the after graph for additions, and either graph for data changes. It then links the
 * event under each parent that exists, and demotes the event to independent if none do. Removal
 * cascades through all descendants. Enumeration exposes root events (IsDependent false) and their
 * direct children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GHGit.Core.Data.Graph;
using GHGit.Core.Diff.Events;
using GHGit.Core.Utilities;

namespace GHGit.Core.Diff.Tree
{
  public class DiffTree
  {
    public int Count => _treeNodes.Count;
    
    /// <summary>
    /// Each event is stored once under its Path, and edges live in the nodes' Children lists. A
    /// node can sit under several parents, because connection events can yield up to four parent
    /// paths.
    /// </summary>
    private Dictionary<string, DiffTreeNode> _treeNodes = new Dictionary<string, DiffTreeNode>();

    public NodeGraph Before { get; private set; } = new NodeGraph();
    public NodeGraph After { get; private set; } = new NodeGraph();
    
    public DiffTree()
    { }
    
    /// <summary>
    /// Runs in two passes: first it creates a fresh node for every key around the same event
    /// object, then it re-links children by looking up each child's Path in the new dictionary.
    /// Because of this, removing from the copy does not touch the node lists of the tree it was
    /// copied from.
    /// </summary>
    public DiffTree(DiffTree other)
    {
      Before = other.Before;
      After = other.After;
      _treeNodes = other._treeNodes.ToDictionary(kv => kv.Key, kv => new DiffTreeNode(kv.Value.Data));
      foreach (var kv in other._treeNodes)
      {
        foreach (var child in kv.Value.Children)
        {
          _treeNodes[kv.Key].AddChild(_treeNodes[child.Data.Path]);
        }
      }
    }

    public DiffTree(IEnumerable<IDiffEvent> diffEvents, NodeGraph before, NodeGraph after)
    {
      Before = before;
      After = after;

      var dependencies = new List<(IEnumerable<string> parentPaths, IDiffEvent diffEvent)>();

      // loop through the diff events
      foreach (var diffEvent in diffEvents.OrderBy(e => e.GetRank() + (e.IsDependent ? 10 : 0)))
      {
        // Every event gets a node, dependent or not. A repeated Path throws ArgumentException here
        // and aborts construction.
        AddIndependentNode(diffEvent);
        
        if (diffEvent.IsDependent)
        {
          // Parent paths are resolved now, but linking waits for the second loop, so parents that
          // sort later are already in the dictionary.
          dependencies.Add((FindParentPaths(diffEvent, before, after), diffEvent));
        }
      }

      foreach (var (parentPaths, diffEvent) in dependencies)
      {
        var parentFound = false;
        
        // Links the child under every parent path that has a node and silently skips paths with no
        // node in the tree.
        foreach (var parentPath in parentPaths)
        {
          if (_treeNodes.TryGetValue(parentPath, out var parent) &&
              _treeNodes.TryGetValue(diffEvent.Path, out var child))
          {
            parent.AddChild(child);
            parentFound = true;
          }
        }

        if (!parentFound)
        {
          // Sets the flag on the shared event object itself, so GetRootNodes and
          // GetStructuredDiffEvents then treat it as a root.
          diffEvent.IsDependent = false;
        }
      }
    }
    
    /// <summary>
    /// Finds any events that depend on the given event by exploiting the dependency graph
    /// </summary>
    /// <param name="parent">The event whose dependencies need to be found</param>
    /// <param name="children">The dependent events (empty if there aren't any)</param>
    /// <returns>True if the event is stored in the tree, False otherwise</returns>
    private bool TryGetDependentEvents(IDiffEvent parent, out IEnumerable<IDiffEvent> children)
    {
      children = Enumerable.Empty<IDiffEvent>();
      if (!_treeNodes.ContainsKey(parent.Path))
      {
        // the tree doesn't contain a reference to the given event
        return false;
      }

      // ToList is needed because Remove iterates this result while its recursive calls remove
      // entries from children lists. A lazy sequence would fail once a list it walks is modified.
      children = _treeNodes[parent.Path].GetAllChildrenData().ToList();
      return true;
    }

    /// <summary>
    /// Finds any events that depend on the given event by inspecting the diff tree
    /// </summary>
    /// <param name="parent">The event whose children need to be found</param>
    /// <returns>The number of depended events or -1 if event is not stored in the tree</returns>
    public int GetDependentCount(IDiffEvent parent)
    {
      if (!Contains(parent))
        return -1;

      // Counts all descendants, not just direct children. Distinct is needed because a node can be
      // reached twice: if C is under both A and B, and B is under A, then A's descendants list C
      // twice.
      return _treeNodes[parent.Path].GetAllChildrenData().Distinct().Count();
    }
    
    private DiffTreeNode AddIndependentNode(IDiffEvent diffEvent)
    {
      DiffTreeNode newParentNode = new DiffTreeNode(diffEvent);

      if (_treeNodes.ContainsKey(diffEvent.Path))
      {
        throw new ArgumentException("Duplicate Parent path " + diffEvent.Path);
      }

      _treeNodes[diffEvent.Path] = newParentNode;
      return newParentNode;
    }

    #region FIND PARENT PATHS

    private static IEnumerable<string> FindParentPaths(IDiffEvent childEvent, NodeGraph before, NodeGraph after)
    {
      var parentPaths = Enumerable.Empty<string>();
      // Event types not listed here return no paths, so the event finds no parent and is demoted
      // to independent.
      switch (childEvent.EventType)
      {
        case DiffEventType.ComponentMoved:
          parentPaths = FindParentPaths(childEvent as ComponentMovedDiffEvent, before);
          break;
        case DiffEventType.ComponentAdded:
          parentPaths = FindParentPaths(childEvent as ComponentAddedDiffEvent, after);
          break;
        case DiffEventType.ComponentRemoved:
          parentPaths = FindParentPaths(childEvent as ComponentRemovedDiffEvent, before);
          break;
        case DiffEventType.ConnectionAdded:
          parentPaths = FindParentPaths(childEvent as ConnectionAddedDiffEvent, after);
          break;
        case DiffEventType.ConnectionRemoved:
          parentPaths = FindParentPaths(childEvent as ConnectionRemovedDiffEvent, before);
          break;
        case DiffEventType.PersistentDataChanged:
          parentPaths = FindParentPaths(childEvent as PersistentDataDiffEvent, before, after);
          break;
        case DiffEventType.DataChanged:
          parentPaths = FindParentPaths(childEvent as ComponentDataEntryDiffEvent, before, after);
          break;
        case DiffEventType.ScriptingComponentScriptChanged:
          parentPaths = FindParentPaths(childEvent as ScriptingComponentScriptChangedEvent, before, after);
          break;
      }

      return parentPaths;
    }

    /// <summary>
    /// Returns nothing unless the moved node is a ParamNode. For an input param with one outgoing
    /// node, the pivot is that node. With several outgoing nodes, the pivot is the param itself.
    /// For an output param, the pivot is the first incoming node. The pivot is then turned into a
    /// path by VisitorPathUtils.
    /// </summary>
    private static IEnumerable<string> FindParentPaths(ComponentMovedDiffEvent childEvent, NodeGraph before)
    {
      Guid componentPivotId;
      if (before[childEvent.Before.Id].GetNodeType(out var paramNode, out _) != NodeType.ParamNode)
      {
        return Enumerable.Empty<string>();
      }

      if (paramNode.IsInput)
      {
        var connectedOutputs = before.GetOutgoingNodes(paramNode);

        // Parentless component
        if (!connectedOutputs.Any())
        {
          return Enumerable.Empty<string>();
        }
        
        if (connectedOutputs.Count() > 1)
        {
          componentPivotId = childEvent.Before.Id;
        }
        else
        {
          componentPivotId = connectedOutputs.Single().Id;
        }
      }
      else
      {
        var connectedInputs = before.GetIncomingNodes(paramNode);
        // First throws if the output param has no incoming node.
        componentPivotId = connectedInputs.First().Id;
      }

      var parentPath = VisitorPathUtils.GetComponentPivotPath(componentPivotId, before);
      return new[] { parentPath };
    }

    /// <summary>
    /// Shared by the add and remove lookups. A non-param node throws. An input param with no
    /// outgoing node yields null, and one with several makes Single throw. The as cast yields null
    /// if the neighbour is not a ComponentNode.
    /// </summary>
    private static ComponentNode GetParentComponentNode(Guid childId, NodeGraph graph)
    {
      ComponentNode parentComponentNode;
      if (graph[childId].GetNodeType(out var paramNode, out _) != NodeType.ParamNode)
      {
        throw new ArgumentException("Components cannot have components as parents!");
      }

      if (paramNode.IsInput)
      {
        var connectedOutputs = graph.GetOutgoingNodes(paramNode);
        if (!connectedOutputs.Any())
        {
          return null;
        }
        parentComponentNode = connectedOutputs.Single() as ComponentNode;
      }
      else
      {
        parentComponentNode = graph.GetIncomingNodes(paramNode).First() as ComponentNode;
      }

      return parentComponentNode;
    }

    /// <summary>
    /// Unlike moves, a parentless added component throws, which aborts the whole DiffTree
    /// constructor.
    /// </summary>
    private static IEnumerable<string> FindParentPaths(ComponentAddedDiffEvent childEvent, NodeGraph after)
    {
      var parentComponentNode = GetParentComponentNode(childEvent.After.Id, after);
      if (parentComponentNode == null)
      {
        throw new ArgumentException("Unexpected parentless node!");
      }
      return new[]{ parentComponentNode.GetPath() };
    }

    private static IEnumerable<string> FindParentPaths(ComponentRemovedDiffEvent childEvent, NodeGraph before)
    {
      var parentComponentNode = GetParentComponentNode(childEvent.Before.Id, before);
      if (parentComponentNode == null)
      {
        throw new ArgumentException("Unexpected parentless node!");
      }
      return new[]{ parentComponentNode.GetPath() };
    }

    /// <summary>
    /// Uses both endpoint paths, so the connection event hangs under whichever endpoint nodes exist
    /// in the tree.
    /// </summary>
    private static IEnumerable<string> FindParentPaths(ConnectionAddedDiffEvent childEvent, NodeGraph after)
    {
      var sourceNode = after[childEvent.After.Item1];
      var targetNode = after[childEvent.After.Item2];

      var parentPaths = new List<string> { sourceNode.GetPath(), targetNode.GetPath() };

      return parentPaths;
    }

    /// <summary>
    /// Adds the endpoints' parent components as well as the endpoints themselves. Repeated paths do
    /// no harm, because AddChild skips a node that is already a child.
    /// </summary>
    private static IEnumerable<string> FindParentPaths(ConnectionRemovedDiffEvent childEvent, NodeGraph before)
    {
      var sourceNode = before[childEvent.Before.Item1];
      var targetNode = before[childEvent.Before.Item2];

      var sourceParent = sourceNode.IsParentLess ? null : GetParentComponentNode(sourceNode.Id, before);
      var targetParent = targetNode.IsParentLess ? null : GetParentComponentNode(targetNode.Id, before);
      var parentPaths = new List<string> { sourceNode.GetPath(), targetNode.GetPath() };

      if (sourceParent != null) { parentPaths.Add(sourceParent.GetPath()); }
      if (targetParent != null) { parentPaths.Add(targetParent.GetPath()); }
      return parentPaths;
    }

    private static IEnumerable<string> FindParentPaths(PersistentDataDiffEvent childEvent, NodeGraph before, NodeGraph after)
    {
      string parentPath = null;

      // A null Before means the entry exists only in the after graph, so the parent is looked up
      // there. Otherwise the before graph is used.
      if (childEvent.Before == null)
      {
        parentPath = after[childEvent.ParentId].GetPath();
      }
      else
      {
        parentPath = before[childEvent.ParentId].GetPath();
      }

      return new[] {parentPath};
    }

    private static IEnumerable<string> FindParentPaths(ComponentDataEntryDiffEvent childEvent, NodeGraph before, NodeGraph after)
    {
      string parentPath = null;

      // Same rule as for persistent data: a null Before sends the parent lookup to the after
      // graph.
      if (childEvent.Before == null)
      {
        parentPath = after[childEvent.ParentId].GetPath();
      }
      else
      {
        parentPath = before[childEvent.ParentId].GetPath();
      }

      return new[] {parentPath};
    }

    private static IEnumerable<string> FindParentPaths(ScriptingComponentScriptChangedEvent childEvent, NodeGraph before, NodeGraph after)
    {
      string parentPath = null;

      // Same rule again: with no Before script, the parent path comes from the after graph.
      if (childEvent.Before == null)
      {
        parentPath = after[childEvent.ParentId].GetPath();
      }
      else
      {
        parentPath = before[childEvent.ParentId].GetPath();
      }

      return new[] {parentPath};
    }
    #endregion

    public bool Contains(IDiffEvent diffEvent)
    {
      return _treeNodes.ContainsKey(diffEvent.Path);
    }

    /// <summary>
    /// Removes all descendants first, depth first, then detaches this node from every parent and
    /// drops its key. Descendants already removed by an earlier recursive call are met again in the
    /// list and return false through Contains.
    /// </summary>
    public bool Remove(IDiffEvent diffEvent)
    {
      if (!Contains(diffEvent))
        return false;

      if (TryGetDependentEvents(diffEvent, out var dependentEvents))
      {
        foreach (var dependentEvent in dependentEvents)
        {
          Remove(dependentEvent);
        }
      }

      // Nodes keep no parent links, so every node is scanned to detach this one.
      foreach (var node in _treeNodes.Values)
      {
        node.RemoveChild(_treeNodes[diffEvent.Path]);
      }
      return _treeNodes.Remove(diffEvent.Path);
    }

    #region ENUMERATION
    
    /// <summary>
    /// Enumerates through all DiffEvents in the tree
    /// </summary>
    /// <returns>An enumeration of the DiffEvents</returns>
    public IEnumerable<IDiffEvent> GetDiffEvents()
    {
      // Includes dependent events as well as roots.
      return _treeNodes.Values.Select(n => n.Data);
    }
    
    /// <summary>
    /// Enumerates through all DiffEvents in the tree whose parent is the given event
    /// </summary>
    /// <param name="parent">The parent to look for</param>
    /// <returns>An enumeration of the child events</returns>
    public IEnumerable<IDiffEvent> GetDiffEvents(IDiffEvent parent)
    {
      if (!Contains(parent))
      {
        return Enumerable.Empty<IDiffEvent>();
      }

      // Returns direct children only, unlike GetDependentCount, which counts every descendant.
      return _treeNodes[parent.Path].Children.Select(c => c.Data);
    }

    /// <summary>
    /// Enumerates through the DiffEvents by structure, so the enumeration is an
    /// IEnumerable of IEnumerables, one for each independent event, that contain
    /// the events directly depending on it.
    /// </summary>
    /// <returns>The direct children of each independent event</returns>
    public IEnumerable<IEnumerable<IDiffEvent>> GetStructuredDiffEvents()
    {
      // select only the root parents
      return _treeNodes.Values
        .Where(v => v.Data.IsDependent == false)
        .Select(n =>
        {
          // Each inner sequence holds only the root's direct children, not the root itself, and is
          // read lazily from the node's live children list.
          return n.Children.Select(c =>
          {
            return c.Data;
          });
        });
    }

    /// <summary>
    /// Roots include dependent events that were demoted in the constructor because none of their
    /// parent paths was in the tree.
    /// </summary>
    public IEnumerable<IDiffEvent> GetRootNodes()
    {
      return _treeNodes.Values
        .Where(v => v.Data.IsDependent == false)
        .Select(v => v.Data);
    }
    
    #endregion
  }
}
