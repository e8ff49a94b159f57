using System;

namespace GHGit.Core.Data
{
    /// <summary>
    /// An abstract representation of a Grasshopper input parameter.
    /// </summary>
    public class InputParamObject : ParamObject
    {
        public PersistentDataObject PersistentData { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is InputParamObject Comp)) { return false; }

            if (!base.Equals(obj))
            {
                return false;
            }

            // Check persistent data.
            if (!Equals(this.PersistentData, Comp.PersistentData))
            {
                return false;
            }

            return true;
        }
    }
}
