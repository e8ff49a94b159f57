/*
 * Dialog wired to its view model when DataContext is set. The text boxes push every edit into the
 * view model, the buttons run its OK and Cancel commands, and its PropertyChanged refreshes the OK
 * command and the suggestion label. The view model's CloseRequested closes the dialog. Both
 * handlers are removed on Closing because the service reuses the same view model for later
 * dialogs.
 */
using System;
using System.ComponentModel;
using Eto.Forms;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.EtoCore.Views
{
    /// <summary>
    /// Name and description of a new file version; its DataContext is a <see cref="CreateFileVersionDialogViewModel"/>.
    /// </summary>
    public class CreateFileVersionDialog : Dialog
    {
        private readonly Label _versionNameSuggestion = new Label();
        private readonly TextBox _newVersionName = new TextBox();
        private readonly TextBox _description = new TextBox();
        private readonly Button _ok = new Button { Text = "OK" };
        private readonly Button _cancel = new Button { Text = "Cancel" };

        public CreateFileVersionDialog()
        {
            Title = "New file version";
            Content = new StackLayout
            {
                Items = { _versionNameSuggestion, _newVersionName, new Label { Text = "Description" }, _description, _ok, _cancel }
            };
            _newVersionName.TextChanged += (s, e) => ViewModel.NewVersionName = _newVersionName.Text;
            _description.TextChanged += (s, e) => ViewModel.Description = _description.Text;
            // Wiring waits for DataContext, because the view model is not known at construction.
            DataContextChanged += CreateFileVersionDialog_DataContextChanged;
        }

        private CreateFileVersionDialogViewModel ViewModel => (CreateFileVersionDialogViewModel)DataContext;

        private void CreateFileVersionDialog_DataContextChanged(object sender, EventArgs e)
        {
            _versionNameSuggestion.Text = ViewModel.VersionNameSuggestion;
            _newVersionName.Text = ViewModel.NewVersionName;
            _description.Text = ViewModel.Description;
            // Command references are copied here; a replaced command reaches the button through
            // PropertyChanged.
            _ok.Command = ViewModel.OkCommand;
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
            // Only OkCommand and VersionNameSuggestion are tracked; other view-model changes do
            // not update the text boxes.
            if (e.PropertyName == nameof(CreateFileVersionDialogViewModel.OkCommand))
            {
                _ok.Command = ViewModel.OkCommand;
            }
            else if (e.PropertyName == nameof(CreateFileVersionDialogViewModel.VersionNameSuggestion))
            {
                _versionNameSuggestion.Text = ViewModel.VersionNameSuggestion;
            }
        }
    }
}
