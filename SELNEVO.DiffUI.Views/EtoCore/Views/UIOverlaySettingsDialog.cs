/*
 * Lets the user choose which kinds of changes an overlay shows. It has one three-state "show all"
 * box and six boxes, one for each single kind. Each box writes into the view model when it
 * changes. Every view-model property change then rewrites all seven boxes from the view model, so
 * the view model decides how "show all" and the single kinds affect each other. Save and Cancel
 * run view-model commands. The dialog closes on the view model's CloseRequested and removes its
 * subscriptions while closing.
 */
using System;
using System.ComponentModel;
using Eto.Forms;
using SELNEVO.DiffUI.Core.Events;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.EtoCore.Views
{
    /// <summary>
    /// Which kinds of changes the canvas overlay shows; its DataContext is a <see cref="UIOverlaySettingsViewModel"/>.
    /// </summary>
    public class UIOverlaySettingsDialog : Dialog
    {
        /// <summary>
        /// ThreeState allows a null (indeterminate) state besides checked and unchecked.
        /// </summary>
        private readonly CheckBox _showAll = new CheckBox { Text = "Show all", ThreeState = true };
        private readonly CheckBox _showAdded = new CheckBox { Text = "Added" };
        private readonly CheckBox _showDeleted = new CheckBox { Text = "Deleted" };
        private readonly CheckBox _showMoved = new CheckBox { Text = "Moved" };
        private readonly CheckBox _showNewConnection = new CheckBox { Text = "New connections" };
        private readonly CheckBox _showRemovedConnection = new CheckBox { Text = "Removed connections" };
        private readonly CheckBox _showDataChanges = new CheckBox { Text = "Data changes" };
        private readonly Button _save = new Button { Text = "Save" };
        private readonly Button _cancel = new Button { Text = "Cancel" };

        public UIOverlaySettingsDialog()
        {
            Title = "Overlay settings";
            Content = new StackLayout
            {
                Items = { _showAll, _showAdded, _showDeleted, _showMoved, _showNewConnection, _showRemovedConnection, _showDataChanges, _save, _cancel }
            };
            // Passes the nullable value on unchanged, so ShowAll can receive null; the six other
            // boxes turn null into false with "== true".
            _showAll.CheckedChanged += (s, e) => ViewModel.ShowAll = _showAll.Checked;
            _showAdded.CheckedChanged += (s, e) => ViewModel.ShowAdded = _showAdded.Checked == true;
            _showDeleted.CheckedChanged += (s, e) => ViewModel.ShowDeleted = _showDeleted.Checked == true;
            _showMoved.CheckedChanged += (s, e) => ViewModel.ShowMoved = _showMoved.Checked == true;
            _showNewConnection.CheckedChanged += (s, e) => ViewModel.ShowNewConnection = _showNewConnection.Checked == true;
            _showRemovedConnection.CheckedChanged += (s, e) => ViewModel.ShowRemovedConnection = _showRemovedConnection.Checked == true;
            _showDataChanges.CheckedChanged += (s, e) => ViewModel.ShowDataChanges = _showDataChanges.Checked == true;
            DataContextChanged += UIOverlaySettingsDialog_DataContextChanged;
        }

        private UIOverlaySettingsViewModel ViewModel => (UIOverlaySettingsViewModel)DataContext;

        private void UIOverlaySettingsDialog_DataContextChanged(object sender, EventArgs e)
        {
            _save.Command = ViewModel.SaveCommand;
            _cancel.Command = ViewModel.CancelCommand;
            // Named methods are used instead of lambdas so that the Closing handler can remove
            // exactly these delegates.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            ViewModel.CloseRequested += ViewModel_CloseRequested;
            // the overlay menu item shows the one view model in every dialog it makes: let go of it on closing
            Closing += (s, args) =>
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                ViewModel.CloseRequested -= ViewModel_CloseRequested;
            };
            // Fills the boxes from the view model's current values before any change event
            // arrives.
            ShowValues();
        }

        /// <summary>
        /// Any property change, whatever its name, refreshes every box.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) => ShowValues();

        /// <summary>
        /// Closes on the view model's request; the event arguments are not read.
        /// </summary>
        private void ViewModel_CloseRequested(object sender, DialogCloseRequestedEventArgs e) => Close();

        private void ShowValues()
        {
            // Rewrites all seven boxes on every call, so a change to "show all" in the view model
            // shows up on the single-kind boxes as well.
            _showAll.Checked = ViewModel.ShowAll;
            _showAdded.Checked = ViewModel.ShowAdded;
            _showDeleted.Checked = ViewModel.ShowDeleted;
            _showMoved.Checked = ViewModel.ShowMoved;
            _showNewConnection.Checked = ViewModel.ShowNewConnection;
            _showRemovedConnection.Checked = ViewModel.ShowRemovedConnection;
            _showDataChanges.Checked = ViewModel.ShowDataChanges;
        }
    }
}
