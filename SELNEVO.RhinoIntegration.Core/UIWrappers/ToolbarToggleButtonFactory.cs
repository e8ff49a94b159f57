/*
 * Adds a toggle button to the Grasshopper editor's toolbar. Clicking it flips the overlay
 * settings' ShowAll value and saves it, and the button's checked state is updated when the
 * settings view model raises CloseRequested.
 */
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.GUI;
using SELNEVO.DiffUI.Core.ViewModels;
using System;

namespace SELNEVO.RhinoIntegration.Core.UIWrappers
{
    /// <summary>
    /// Toolbar button that toggles all UI overlay elements on/off.
    /// </summary>
    public class ToolbarToggleButtonFactory : IToolbarButtonFactory
    {
        private readonly UIOverlaySettingsViewModel uIOverlaySettingsViewModel;
        private ToolStripButton button;

        public ToolbarToggleButtonFactory(UIOverlaySettingsViewModel uIOverlaySettingsViewModel)
        {
            this.uIOverlaySettingsViewModel = uIOverlaySettingsViewModel;
            // The subscription is made in the constructor, while the button is only created by
            // CreateButton.
            uIOverlaySettingsViewModel.CloseRequested += UIOverlaySettingsViewModel_CloseRequested;
        }

        private void UIOverlaySettingsViewModel_CloseRequested(object sender, DiffUI.Core.Events.DialogCloseRequestedEventArgs e)
        {
            // A null ShowAll is shown as checked, which matches the button's initial state.
            button.Checked = uIOverlaySettingsViewModel.ShowAll ?? true;
        }

        public void CreateButton()
        {
            // The toolbar is taken as the second child of the editor's first control; with a
            // different layout this cast would fail.
            var toolstrip = (ToolStrip)Instances.DocumentEditor.Controls[0].Controls[1];

            button = new ToolStripButton(
                "Toggle UI Overlay",
                Properties.Resources.Altarix_1,
                ClickEventHandler,
                "Enable/Disable"
            );

            button.Name = "toggleUIOverlay";
            button.Checked = true; // default on
            button.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolstrip.Items.Add(button);
        }

        private void ClickEventHandler(object sender, EventArgs e)
        {
            // Null counts as shown, so a click turns the overlay off: null gives false, true gives
            // false, and false gives true.
            var newValue = uIOverlaySettingsViewModel.ShowAll == null ? false : !uIOverlaySettingsViewModel.ShowAll;
            uIOverlaySettingsViewModel.ShowAll = newValue;
            // Saving stores the new value; the click itself does not change the button's checked
            // state.
            uIOverlaySettingsViewModel.SaveCommand.Execute(null);
        }
    }
}
