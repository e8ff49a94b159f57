namespace GHGit.Core.Diff
{
    /// <summary>
    /// An object that stores its own values in an <see cref="ObjectGraphVisitor"/>.
    /// </summary>
    public interface IVisitable
    {
        /// <summary>
        /// pathRoot is the path of the enclosing member, and the keys stored here should extend it.
        /// </summary>
        void Visit(string pathRoot, ObjectGraphVisitor visitor);
    }
}
