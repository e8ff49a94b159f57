using System;
using System.Threading;
using System.Threading.Tasks;
using GHGit.Core.Data;
using GHGit.Core.Diff.Events;

namespace GHGit.Core.Diff.Tree
{
  /// <summary>
  /// A factory class to construct a new DiffTree
  /// </summary>
  public static class DiffTreeFactory
  {
    /// <summary>
    /// Creates a DiffTree comparing two Grasshopper archives by constructing their diff streams
    /// </summary>
    /// <param name="before">A Grasshopper archive before any changes</param>
    /// <param name="after">A Grasshopper archive after any changes</param>
    /// <returns>A DiffTree comparing the two archives</returns>
    public static DiffTree CreateDiff(VisualProgrammingArchive before, VisualProgrammingArchive after)
    {
      // The event stream is built first; the tree then also gets both graphs so it can look up ids
      // on either side.
      var diffEvents = DiffEventFactory.CreateDiffEventStream(before, after);
      
      return new DiffTree(diffEvents, before.Graph, after.Graph);
    }

    /// <summary>
    /// Same as CreateDiff, but passes cancellationToken on to building the event stream.
    /// </summary>
    public static async Task<DiffTree> CreateDiffAsync(VisualProgrammingArchive before, VisualProgrammingArchive after, CancellationToken cancellationToken)
    {
      var diffEvents = await DiffEventFactory.CreateDiffEventStreamAsync(before, after, cancellationToken);
      return new DiffTree(diffEvents, before.Graph, after.Graph);
    }
  }
}
