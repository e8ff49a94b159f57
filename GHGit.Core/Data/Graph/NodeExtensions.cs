/*
 * Classifies a node as a component node or a parameter node and reads its layout rectangle from
 * whichever object it wraps.
 */
#nullable enable

using System;
using System.Drawing;

namespace GHGit.Core.Data.Graph
{
    public static class NodeExtensions
    {
        public static NodeType GetNodeType(this Node node, out ParamNode? pNode, out ComponentNode? cNode)
        {
            pNode = null;
            cNode = null;

            if (node is ComponentNode)
            {
                cNode = (ComponentNode)node;
                return NodeType.ComponentNode;
            }

            // Anything that is not a ComponentNode is cast to ParamNode, so any other subclass
            // throws InvalidCastException. A null node passes this cast and comes back as
            // ParamNode with pNode null.
            pNode = (ParamNode)node;
            return NodeType.ParamNode;
        }

        public static RectangleF GetBounds(this Node node)
        {
            switch (GetNodeType(node, out var pNode, out var cNode))
            {
                case NodeType.ComponentNode:
                    return cNode!.Component.Bounds;
                case NodeType.ParamNode:
                    return pNode!.Param.Bounds;
                default:
                    throw new ArgumentException();
            }
        }
    }
}
