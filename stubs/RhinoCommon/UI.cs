// Stand-in for McNeel's RhinoCommon (host program, not available here): Rhino.UI; a message box returns ShowMessageResult.Cancel at once (no user to answer it) unless a test answers it through Dialogs.Answer.
using Eto.Forms;

namespace Rhino.UI
{
    public enum ShowMessageButton
    {
        OK = 0,
        OKCancel = 1
    }

    public enum ShowMessageIcon
    {
        None = 0,
        Information = 0x40
    }

    public enum ShowMessageResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6
    }

    public static class Dialogs
    {
        // Stand-in only: answers message boxes (message, title -> result) in place of the user.
        public static Func<string, string, ShowMessageResult> Answer { get; set; }

        public static ShowMessageResult ShowMessage(string message, string title, ShowMessageButton buttons, ShowMessageIcon icon)
        {
            return Answer?.Invoke(message, title) ?? ShowMessageResult.Cancel;
        }
    }

    public static class RhinoEtoApp
    {
        private static Window _mainWindow;

        // Rhino's main window as an Eto window (owner of Rhino's Eto dialogs).
        public static Window MainWindow => _mainWindow ?? (_mainWindow = new Form { Title = "Rhinoceros" });
    }

    public abstract class OptionsDialogPage
    {
        protected OptionsDialogPage(string englishPageTitle)
        {
        }

        public virtual object PageControl => null;

        public virtual bool OnActivate(bool active)
        {
            return true;
        }

        public virtual bool OnApply()
        {
            return true;
        }

        public virtual void OnCancel()
        {
        }
    }
}
