using System;

namespace GHGit.Core.Diff
{
    /// <summary>
    /// Locates a value within the structure of a visited object graph.
    /// </summary>
    public interface IStructureIndex
    {
        /// <summary>
        /// In the visitor implementation, this is the last two colon-separated segments of Path.
        /// </summary>
        string Name { get; }

        string Path { get; }

        object Value { get; }

        Type DataType { get; }

        object Parent { get; }
    }
}
