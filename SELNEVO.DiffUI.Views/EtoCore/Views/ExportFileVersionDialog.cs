using System;
using System.ComponentModel;
using Eto.Forms;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.EtoCore.Views
{
    /// <summary>
    /// Picks a file version to export; its DataContext is an <see cref="ExportFileVersionDialogViewModel"/>.
    /// </summary>
    public class ExportFileVersionDialog : Dialog
    {
        private readonly ListBox _versions = new ListBox();
        private readonly Button _export = new Button { Text = "Export" };
        private readonly Button _cancel = new Button { Text = "Cancel" };

        public ExportFileVersionDialog()
        {
            Title = "Export file version";
            Content = new StackLayout { Items = { _versions, _export, _cancel } };
            // Each selection is pushed to the view model; a selected value that is not a
            // GHFileVersionViewModel gives null.
            _versions.SelectedIndexChanged += (s, e) => ViewModel.SelectedVersion = _versions.SelectedValue as GHFileVersionViewModel;
            DataContextChanged += ExportFileVersionDialog_DataContextChanged;
        }

        private ExportFileVersionDialogViewModel ViewModel => (ExportFileVersionDialogViewModel)DataContext;

        private void ExportFileVersionDialog_DataContextChanged(object sender, EventArgs e)
        {
            // The list shows the view model's collection, and the selection is restored from it;
            // the service has just set it to null.
            _versions.DataStore = ViewModel.Versions;
            _versions.SelectedValue = ViewModel.SelectedVersion;
            // Export runs the view model's AcceptCommand; a replaced command reaches the button
            // through PropertyChanged.
            _export.Command = ViewModel.AcceptCommand;
            _cancel.Command = ViewModel.CancelCommand;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            ViewModel.CloseRequested += ViewModel_CloseRequested;
            // the service shows its one view model in every dialog it makes: let go of it on closing
            Closing += (s, args) =>
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                ViewModel.CloseRequested -= ViewModel_CloseRequested;
            };
        }

        private void ViewModel_CloseRequested(object sender, EventArgs e) => Close();

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ExportFileVersionDialogViewModel.AcceptCommand))
            {
                _export.Command = ViewModel.AcceptCommand;
            }
            else if (e.PropertyName == nameof(ExportFileVersionDialogViewModel.Versions))
            {
                // A replaced Versions collection is rebound, so the list shows the new one.
                _versions.DataStore = ViewModel.Versions;
            }
        }
    }
}
