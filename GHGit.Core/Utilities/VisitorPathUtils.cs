/*
 * Builds colon-delimited path strings that locate a node, or a component node's pivot, inside an
 * archive's node graph.
 */
using System;
using GHGit.Core.Data.Graph;

namespace GHGit.Core.Utilities
{
    static class VisitorPathUtils
    {
        private const string ARCHIVE_NAME = "GH_VPArchive";
        private const string GRAPH_NAME = "Graph";
        private const string NODEGRAPH_NAME = "NodeGraph";
        private const char DELIMITER = ':';

        public static string GetPath(this Node node)
        {
            // For a node whose Id is X the result is :GH_VPArchive:Graph:NodeGraph[X][X], with the
            // id repeated in both brackets.
            return $"{DELIMITER}{ARCHIVE_NAME}{DELIMITER}{GRAPH_NAME}{DELIMITER}{NODEGRAPH_NAME}[{node.Id}][{node.Id}]";
        }

        private static string GetComponentObjectName(this ComponentNode node) => node.Component.GetType().Name;

        public static string GetComponentPivotPath(Guid parentNodeId, NodeGraph graph)
        {
            // Returns an empty string when the node is missing or is not a component node, so
            // callers test for that rather than for null.
            if (!graph.TryGetNode(parentNodeId, out Node node))
            {
                return "";
            }

            if (node.GetNodeType(out _, out var componentNode) != NodeType.ComponentNode)
            {
                return "";
            }

            // The segment after Component is the runtime type name of the node's component, and
            // Pivot follows it.
            return $"{DELIMITER}{ARCHIVE_NAME}{DELIMITER}{GRAPH_NAME}{DELIMITER}{NODEGRAPH_NAME}[{parentNodeId}]{DELIMITER}ComponentNode{DELIMITER}Component{DELIMITER}{GetComponentObjectName(componentNode)}{DELIMITER}Pivot";
        }
    }
}
