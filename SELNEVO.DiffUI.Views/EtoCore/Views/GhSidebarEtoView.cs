/*
 * Shows the versions of the active file in one list and the changes against the chosen version in
 * another, and keeps both lists in step with the view model held as DataContext. A selection in
 * either list is written into the view model. The view model's PropertyChanged events and its diff
 * tree's PropertyChanged events refill the lists and re-point the buttons. Commands and
 * subscriptions are attached only once a DataContext arrives, and the selection handlers read
 * ViewModel, so they expect a DataContext to be set before the lists are used.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Eto.Forms;
using SELNEVO.DiffUI.Core.Models;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.EtoCore.Custom;

namespace SELNEVO.DiffUI.EtoCore.Views
{
    /// <summary>
    /// The docked sidebar: versions of the active file and its changes against the chosen one;
    /// its DataContext is a <see cref="GhSidebarEtoViewModel"/>.
    /// </summary>
    public class GhSidebarEtoView : Panel
    {
        private readonly ListBox _versions = new ListBox();
        private readonly Label _loading = new Label { Text = "Comparing..." };
        private readonly Button _createVersion = new Button { Text = "New version" };
        private readonly Button _restoreVersion = new Button { Text = "Restore version" };
        private readonly Button _export = new Button { Text = "Export version" };
        private readonly ListBox _changes = new ListBox();
        private readonly Button _undoChange = new Button { Text = "Undo change" };
        private readonly Button _zoom = new Button { Text = "Zoom to change" };

        public GhSidebarEtoView()
        {
            Content = new StackLayout
            {
                Items =
                {
                    new Label { Text = "Compare with version" }, _versions, _loading, _createVersion, _restoreVersion, _export,
                    new Label { Text = "Changes" }, _changes, _undoChange, _zoom
                }
            };
            // Only a selected item of the version type is passed on; a cleared selection (null
            // SelectedValue) leaves CompareVersion as it was.
            _versions.SelectedIndexChanged += (s, e) =>
            {
                if (_versions.SelectedValue is GHFileVersionViewModel version)
                    ViewModel.CompareVersion = version;
            };
            _changes.SelectedIndexChanged += (s, e) =>
            {
                // The change list holds the ListItem wrappers built in ShowChanges, so the diff
                // event is read back from Tag; a cleared selection sets SelectedItem to null.
                ViewModel.DiffTree.ViewModel.SelectedItem = (_changes.SelectedValue as ListItem)?.Tag as NestedDiffEventModel;
                // The undo command is read again from the diff tree after each selection, so the
                // button takes whatever command the diff tree holds at that moment.
                _undoChange.Command = ViewModel.DiffTree.ViewModel.RemoveSelectedDiffEventCommand;
            };
            // The constructor has no view model to read yet, so commands and view-model
            // subscriptions are set up when the DataContext changes.
            DataContextChanged += GhSidebarEtoView_DataContextChanged;
        }

        private GhSidebarEtoViewModel ViewModel => (GhSidebarEtoViewModel)DataContext;

        private void GhSidebarEtoView_DataContextChanged(object sender, EventArgs e)
        {
            // Takes the three commands from the view model and subscribes to its changes, then
            // fills both lists and the loading label from its current state, so the view matches
            // before any event fires.
            _createVersion.Command = ViewModel.CreateVersionCommand;
            _restoreVersion.Command = ViewModel.RestoreVersionCommand;
            _export.Command = ViewModel.ExportCommand;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            // Any property change on the diff tree rebuilds the whole change list, whichever
            // property it was.
            ViewModel.DiffTree.PropertyChanged += (s, args) => ShowChanges();
            ShowVersions();
            _loading.Visible = ViewModel.IsLoading;
            ShowChanges();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Versions and IsLoading are acted on here; every other property name is ignored.
            if (e.PropertyName == nameof(GhSidebarEtoViewModel.Versions))
                ShowVersions();
            else if (e.PropertyName == nameof(GhSidebarEtoViewModel.IsLoading))
                _loading.Visible = ViewModel.IsLoading;
        }

        private void ShowVersions()
        {
            // Rebinds the whole list, then selects CompareVersion again so the chosen version
            // stays highlighted in the refreshed list.
            _versions.DataStore = ViewModel.Versions;
            _versions.SelectedValue = ViewModel.CompareVersion;
        }

        private void ShowChanges()
        {
            var diffTree = ViewModel.DiffTree.ViewModel;
            // Wraps each diff event in a ListItem whose Text is the event's Name and whose Tag is
            // the event itself, so the selection handler can get the event back; a new list is
            // built on every call.
            _changes.DataStore = diffTree.DiffEvents.Select(d => new ListItem { Text = d.Name, Tag = d }).ToList();
            // Both commands come from the same diff tree view model whose events were just listed.
            _undoChange.Command = diffTree.RemoveSelectedDiffEventCommand;
            _zoom.Command = diffTree.ZoomSelectedCommand;
        }
    }
}
