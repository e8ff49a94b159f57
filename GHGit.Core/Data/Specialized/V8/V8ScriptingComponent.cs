/*
 * A scripting component whose Text is read from and written to its Script object instead of being
 * stored on the component. Script must therefore be set before Text is read or assigned. Equality
 * adds the ScriptObject comparison, which covers only Text and Title.
 */
namespace GHGit.Core.Data.Specialized.V8
{
    /// <summary>
    /// Represents a V8 scripting component.
    /// </summary>
    public class V8ScriptingComponent : ScriptingComponentObjectBase
    {
        public ScriptObject Script { get; set; }

        public override string Text
        {
            get
            {
                return Script.Text;
            }
            set
            {
                Script.Text = value;
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is V8ScriptingComponent Comp)) { return false; }

            if (!base.Equals(obj) || !Equals(Comp.Script, this.Script))
            {
                return false;
            }

            return true;
        }
    }
}
