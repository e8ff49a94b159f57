/*
 * Adds a numeric access value to a parameter. Two outputs are equal only if the parameter
 * comparison holds and Access also matches.
 */
namespace GHGit.Core.Data
{
    public class OutputParamObject : ParamObject
    {
        public int Access { get; set; }

        public override bool Equals(object obj)
        {
            OutputParamObject Comp = obj as OutputParamObject;
            if (Comp == null) { return false; }

            if (!base.Equals(obj) || this.Access != Comp.Access)
            {
                return false;
            }

            return true;
        }
    }
}
