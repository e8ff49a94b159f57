/*
 * Asks for an e-mail address. Each edit of the text box goes into the view model, and on a
 * DataContext change the box, the validity warning and the two button commands are filled from it.
 * After that, every view-model property change re-reads only the validity warning, and
 * CloseRequested closes the dialog.
 */
using System;
using Eto.Forms;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.EtoCore.Views
{
    /// <summary>
    /// The user's e-mail address; its DataContext is a <see cref="UserInfoViewModel"/>.
    /// </summary>
    public class UserInfoDialog : Dialog
    {
        private readonly TextBox _email = new TextBox();
        private readonly Label _emailNotValid = new Label { Text = "Please enter a valid e-mail address." };
        private readonly Button _ok = new Button { Text = "OK" };
        private readonly Button _cancel = new Button { Text = "Cancel" };

        public UserInfoDialog()
        {
            Title = "User info";
            Content = new StackLayout { Items = { new Label { Text = "E-mail" }, _email, _emailNotValid, _ok, _cancel } };
            // Writes on every keystroke, so the view model sees each partial address as it is
            // typed, not only the final text.
            _email.TextChanged += (s, e) => ViewModel.Email = _email.Text;
            DataContextChanged += UserInfoDialog_DataContextChanged;
        }

        private UserInfoViewModel ViewModel => (UserInfoViewModel)DataContext;

        private void UserInfoDialog_DataContextChanged(object sender, EventArgs e)
        {
            _email.Text = ViewModel.Email;
            // The warning starts out matching the address already in the view model.
            _emailNotValid.Visible = ViewModel.IsEmailNotValid;
            _ok.Command = ViewModel.OkCommand;
            _cancel.Command = ViewModel.CancelCommand;
            ViewModel.PropertyChanged += (s, args) => _emailNotValid.Visible = ViewModel.IsEmailNotValid;
            ViewModel.CloseRequested += (s, args) => Close();
        }
    }
}
