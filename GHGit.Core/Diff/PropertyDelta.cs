/*
 * Pairs the left and right structure indexes for one property and reports a single name and path
 * for the pair.
 */
namespace GHGit.Core.Diff
{
    public class PropertyDelta
    {
        public IStructureIndex Left { get; }
        public IStructureIndex Right { get; }

        /// <summary>
        /// Left wins unless its name is empty, so a property present only on the right still gets a
        /// name. Left itself must not be null.
        /// </summary>
        public string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(Left.Name))
                    return Left.Name;

                return Right.Name;
            }
        }

        public string Path
        {
            get
            {
                if (!string.IsNullOrEmpty(Left.Path))
                    return Left.Path;

                return Right.Path;
            }
        }

        public PropertyDelta(IStructureIndex left, IStructureIndex right)
        {
            Left = left;
            Right = right;
        }

        public override string ToString()
        {
            return $"PropertyDelta: '{Name}' at '{Path}'";
        }
    }
}
