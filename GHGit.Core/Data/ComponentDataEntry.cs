/*
 * A single key/value pair that is equal to another when the keys are identical strings and the
 * values are equal under object.Equals, so two null values match.
 */
namespace GHGit.Core.Data
{
    public class ComponentDataEntry
    {
        public string Key { get; set; }
        public object Value { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is ComponentDataEntry Comp)) { return false; }

            if (Comp.Key == this.Key && object.Equals(this.Value, Comp.Value)) { return true; }

            return false;
        }
    }
}
