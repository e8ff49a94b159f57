/*
 * The two node kinds that GetNodeType reports alongside typed out casts.
 */
namespace GHGit.Core.Data.Graph
{
    public enum NodeType
    {
        ComponentNode,
        ParamNode
    }
}
