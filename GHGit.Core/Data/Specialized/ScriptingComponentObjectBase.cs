namespace GHGit.Core.Data.Specialized
{
    /// <summary>
    /// Represents a simple scripting component that is supplied by a plugin.
    /// </summary>
    public abstract class ScriptingComponentObjectBase : ComponentObject
    {
        public abstract string Text { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is ScriptingComponentObjectBase Comp)) { return false; }

            // base.Equals runs the ComponentObject checks. Text is abstract, so the subclass
            // override is what gets read.
            if (!base.Equals(obj) || this.Text != Comp.Text)
            {
                return false;
            }

            return true;
        }
    }
}
