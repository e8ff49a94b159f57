/*
 * An options page panel that creates its own options view model and shows only a heading label;
 * activating and applying always succeed, and cancelling does nothing.
 */
using Eto.Forms;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.EtoCore.Views
{
    public class PlugInOptionsPageControl : Panel
    {
        public PlugInOptionsPageControl()
        {
            DataContext = new OptionsPageViewModel();
            Content = new Label { Text = "Branch Hopper" };
        }

        public bool OnActivate(bool active) => true;

        public bool OnApply() => true;

        public void OnCancel() { }
    }
}
