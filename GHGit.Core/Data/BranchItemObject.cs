/*
 * One item of a data branch, stored as an ordered list of key/value pairs.
 */
using System.Collections.Generic;
using System.Linq;

namespace GHGit.Core.Data
{
    public class BranchItemObject
    {
        public List<KeyValuePair<string, object>> Entries { get; set; } = new List<KeyValuePair<string, object>>();

        public override bool Equals(object obj)
        {
            if (!(obj is BranchItemObject Comp)) { return false; }

            // Keys and values are split into two projected sequences, each pair of sequences is
            // handed to ObjectComparer, and both must match.
            if (Diff.ObjectComparer.AreEqual(this.Entries.Select(e => e.Key), Comp.Entries.Select(e => e.Key)) &&
                Diff.ObjectComparer.AreEqual(this.Entries.Select(e => e.Value), Comp.Entries.Select(e => e.Value)))
            {
                return true;
            }

            return false;
        }
    }
}
