/*
 * Base for graph nodes. Each node has a fixed Guid and an owned list of child nodes, and ConnectTo
 * keeps that list free of duplicates. Visit stores the node in the visitor under a bracketed path
 * and then asks the visitor to visit each child by Id. Equality and hashing both depend on Id, and
 * equality also compares the child lists.
 */
using GHGit.Core.Diff;
using GHGit.Core.Diff.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GHGit.Core.Data.Graph
{
    public abstract class Node : IVisitable
    {
        [VisitorIgnore]
        public abstract bool IsParentLess { get; }

        public Guid Id { get; private set; }

        protected List<Node> Children { get; private set; } = new List<Node>();

        public Node(Guid id)
        {
            Id = id;
        }

        public void ConnectTo(Node other)
        {
            // List.Contains uses the overridden Equals, which compares Ids and children, so
            // connecting an equal node a second time does nothing.
            if (this.Children.Contains(other)) { return; }

            this.Children.Add(other);
        }

        /// <summary>
        /// Only Id feeds the hash, which agrees with Equals because equal nodes must share an Id.
        /// </summary>
        public override int GetHashCode() => Id.GetHashCode();

        internal bool IsConnectedTo(Node other)
        {
            return this.Children.Contains(other);
        }

        internal IEnumerable<Node> GetChildren()
        {
            return this.Children;
        }

        /// <summary>
        /// Remove also uses Equals, drops only the first matching child, and returns false when
        /// none matches.
        /// </summary>
        internal bool TryRemoveChild(Node child)
        {
            return this.Children.Remove(child);
        }

        protected static string MakeDotCompatible(string text)
        {
            // Keeps only characters that char.IsLetterOrDigit accepts, so "Add Numbers (2)"
            // becomes "AddNumbers2". Non-ASCII letters are kept as well.
            return new string(text.Where(c => char.IsLetterOrDigit(c)).ToArray());
        }

        internal abstract string GetShortName();

        internal abstract string GetDotId();

        protected string GetPathRoot(string pathRoot) => $"{pathRoot}[{this.Id}]";

        public virtual void Visit(string pathRoot, ObjectGraphVisitor visitor)
        {
            string path = GetPathRoot(pathRoot);

            // Visit this object.
            visitor.StoredValues[path] = this;

            // Visit children
            foreach (var child in this.GetChildren().Select(c => c.Id))
            {
                visitor.Visit(child, $"{path}:NodeChildren[{child}]");
            }
        }

        internal abstract string GetNodeName();

        public override bool Equals(object obj)
        {
            if (!(obj is Node Comp)) { return false; }

            // Children go through ObjectComparer, so two nodes with the same Id but different
            // outgoing connections are unequal.
            if (Comp.Id != this.Id ||
                !ObjectComparer.AreEqual(this.Children, Comp.Children))
            {
                return false;
            }

            return true;
        }
    }
}
