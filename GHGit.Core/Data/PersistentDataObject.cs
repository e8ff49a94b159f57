using GHGit.Core.Diff;
using System.Collections.Generic;

namespace GHGit.Core.Data
{
    /// <summary>
    /// Represents the state of the persistent data of a Param on a Grasshopper component.
    /// </summary>
    public class PersistentDataObject
    {
        public string Key { get; set; }

        public int BranchCount { get; set; }

        public List<BranchObject> Branches { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is PersistentDataObject Comp)) { return false; }

            if (Comp.Key == this.Key &&
                Comp.BranchCount == this.BranchCount &&
               ObjectComparer.AreEqual(Branches, Comp.Branches))
            {
                return true;
            }

            return false;
        }
    }
}
