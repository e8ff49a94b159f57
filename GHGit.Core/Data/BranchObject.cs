/*
 * Describes one branch of a data tree by its path, a stored item count and its items. Two branches
 * are equal only when count, path and the items, compared through ObjectComparer, all match.
 */
using System.Collections.Generic;

namespace GHGit.Core.Data
{
    public class BranchObject
    {
        public int ItemsCount { get; set; }
        public string Path { get; set; }
        public List<BranchItemObject> Items { get; set; } = new List<BranchItemObject>();

        public override bool Equals(object obj)
        {
            if (!(obj is BranchObject Comp)) { return false; }

            if (this.ItemsCount == Comp.ItemsCount &&
                this.Path == Comp.Path &&
                Diff.ObjectComparer.AreEqual(this.Items, Comp.Items))
            {
                return true;
            }

            return false;
        }
    }
}
