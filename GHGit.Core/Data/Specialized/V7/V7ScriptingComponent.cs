/*
 * A scripting component whose Text is a plain stored property. Equality also requires the other
 * object to be a V7ScriptingComponent.
 */
namespace GHGit.Core.Data.Specialized.V7
{
    public class V7ScriptingComponent : ScriptingComponentObjectBase
    {
        public override string Text { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is V7ScriptingComponent Comp)) { return false; }

            if (!base.Equals(obj) || this.Text != Comp.Text)
            {
                return false;
            }

            return true;
        }
    }
}
