/*
 * The axis along which a component table is laid out in DOT output.
 */
namespace GHGit.Core.Data.Graph
{
    internal enum ComponentTableDirection
    {
        LeftToRight,
        TopToBottom
    }
}
