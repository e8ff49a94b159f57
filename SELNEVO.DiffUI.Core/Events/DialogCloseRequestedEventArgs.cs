/*
 * Event data telling by CloseWithSuccess whether a dialog should close as succeeded, with a
 * matching handler delegate.
 */
namespace SELNEVO.DiffUI.Core.Events
{
    public class DialogCloseRequestedEventArgs : System.EventArgs
    {
        public readonly bool CloseWithSuccess;

        public DialogCloseRequestedEventArgs(bool closeWithSuccess)
        {
            CloseWithSuccess = closeWithSuccess;
        }

        public delegate void DialogCloseRequestedEventHandler(object sender, DialogCloseRequestedEventArgs e);
    }
}
