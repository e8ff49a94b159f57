/*
 * Supplies a Rhino options dialog page whose control is created on first request; activation,
 * apply and cancel are forwarded to that control.
 */
using Rhino.UI;

namespace SELNEVO.DiffUI.EtoCore.Views
{
    public class PlugInOptionsPage : OptionsDialogPage
    {
        private PlugInOptionsPageControl _control;

        public PlugInOptionsPage()
            : base("SELNEVO") { }

        public PlugInOptionsPage(string englishPageTitle)
            : base(englishPageTitle) { }

        /// <summary>
        /// The control is built once and reused by every later call.
        /// </summary>
        public override object PageControl =>
            _control ?? (_control = new PlugInOptionsPageControl());

        /// <summary>
        /// Before the control exists, activation and apply both return true.
        /// </summary>
        public override bool OnActivate(bool active) =>
            _control == null || _control.OnActivate(active);

        public override bool OnApply() => _control == null || _control.OnApply();

        public override void OnCancel() => _control?.OnCancel();
    }
}
