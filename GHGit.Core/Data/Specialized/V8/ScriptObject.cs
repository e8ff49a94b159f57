/*
 * Holds a script's source text and title, the Marsh flags, Taxon and Version. Equality compares
 * only Text and Title, so objects that differ only in the other fields count as equal.
 */
namespace GHGit.Core.Data.Specialized.V8
{
    public class ScriptObject
    {
        public string Text { get; set; }
        public string Title { get; set; }
        public bool MarshGuids { get; set; }
        public bool MarshInputs { get; set; }
        public bool MarshOutputs { get; set; }
        public string Taxon { get; set; }
        public string Version { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is ScriptObject Comp)) { return false; }

            if (this.Text != Comp.Text || this.Title != Comp.Title) { return false; }

            return true;
        }
    }
}
