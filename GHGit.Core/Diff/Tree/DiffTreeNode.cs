using System.Collections.Generic;
using System.Linq;
using GHGit.Core.Diff.Events;

namespace GHGit.Core.Diff.Tree
{
  /// <summary>
  /// A node in the <see cref="DiffTree"/>. This is used to represent changes between two
  /// <see cref="Data.VisualProgrammingArchive"/> such as:
  ///   - Object Added / Removed / Moved
  ///   - Data Changed
  ///   - Connection Added / Removed
  /// </summary>
  internal class DiffTreeNode
  {
    private readonly IDiffEvent _data;
    private List<DiffTreeNode> _children = new List<DiffTreeNode>();

    /// <summary>
    /// Initializes a new instance of the <see cref="DiffTreeNode"/> class with data. 
    /// </summary>
    /// <param name="data">The immutable data of the node: this data defines what has changed</param>
    internal DiffTreeNode(IDiffEvent data)
    {
      _data = data;
    }
    
    /// <summary>
    /// Gets the children of the node.
    /// </summary>
    public IEnumerable<DiffTreeNode> Children => _children;

    #region METHODS

    /// <summary>
    /// Adds a child to the node with a given data.
    /// </summary>
    /// <param name="child">The child to add.</param>
    internal void AddChild(IDiffEvent child)
    {
      // Children are unique by Path. A later event with a path already present is dropped, so the
      // first event for a path wins.
      if (_children.Where(c => c.Data.Path == child.Path).Any())
      {
        return;
      }

      _children.Add(new DiffTreeNode(child));
    }
    
    /// <summary>
    /// Adds a child node to the current node
    /// </summary>
    /// <param name="child">The child node to be added</param>
    internal void AddChild(DiffTreeNode child)
    {
      // DiffTreeNode does not override Equals, so this is a reference check. Two nodes with the
      // same path can both be added here, unlike the event overload.
      if (_children.Contains(child))
      {
        return;
      }
      
      _children.Add(child);
    }

    /// <summary>
    /// Removes a child node from the current node
    /// </summary>
    /// <param name="child">The child node to be removed</param>
    internal void RemoveChild(DiffTreeNode child)
    {
      _children.Remove(child);
    }

    /// <summary>
    /// Gets the data of all descendants of the node, recursively.
    /// </summary>
    /// <returns>The data of the children followed by that of their descendants</returns>
    internal IEnumerable<IDiffEvent> GetAllChildrenData()
    {
      // Yields all direct children's data first, then each child's subtree in turn. For example,
      // children A and B, with A1 under A, give A, B, A1. The walk is lazy and runs again on each
      // enumeration.
      return Children.Select(c => c._data)
        .Concat(Children.SelectMany(c => c.GetAllChildrenData()));
    }

    #endregion

    #region PROPERTY HANDLERS

    /// <summary>
    /// Gets the node's data.
    /// </summary>
    public IDiffEvent Data => _data;

    /// <summary>
    /// Gets a value indicating whether the node has no children.
    /// </summary>
    public bool IsLeaf => _children.Count == 0;

    #endregion

  }
}
