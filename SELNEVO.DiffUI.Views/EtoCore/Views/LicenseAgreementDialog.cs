/*
 * Shows a licence text with an accept box and an optional e-mail field, copying the box and the
 * field into the view model on each change. When a DataContext is set, the labels, check state,
 * e-mail text, validity warning and both button commands are filled from the view model. After
 * that, any property change refreshes the accept box and the validity warning. The dialog closes
 * when the view model raises CloseRequested.
 */
using System;
using Eto.Forms;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.EtoCore.Views
{
    /// <summary>
    /// The licence agreement to accept; its DataContext is a <see cref="LicenseAgreementDialogViewModel"/>.
    /// </summary>
    public class LicenseAgreementDialog : Dialog
    {
        private readonly Label _version = new Label();
        private readonly Label _licenseContent = new Label();
        private readonly CheckBox _accept = new CheckBox { Text = "I accept the licence agreement" };
        private readonly TextBox _email = new TextBox();
        private readonly Label _emailNotValid = new Label { Text = "Please enter a valid e-mail address." };
        private readonly Button _ok = new Button { Text = "OK" };
        private readonly Button _cancel = new Button { Text = "Cancel" };

        public LicenseAgreementDialog()
        {
            Title = "License Agreement";
            Content = new StackLayout
            {
                Items = { _version, _licenseContent, _accept, new Label { Text = "E-mail (optional)" }, _email, _emailNotValid, _ok, _cancel }
            };
            // Checked is a nullable bool, so only a true state counts as accepted; both null and
            // false give false.
            _accept.CheckedChanged += (s, e) => ViewModel.IsAcceptChecked = _accept.Checked == true;
            _email.TextChanged += (s, e) => ViewModel.Email = _email.Text;
            DataContextChanged += LicenseAgreementDialog_DataContextChanged;
        }

        private LicenseAgreementDialogViewModel ViewModel => (LicenseAgreementDialogViewModel)DataContext;

        private void LicenseAgreementDialog_DataContextChanged(object sender, EventArgs e)
        {
            _version.Text = "Branch Hopper " + ViewModel.BranchHopperVersion;
            _licenseContent.Text = ViewModel.LicenseContent;
            _accept.Checked = ViewModel.IsAcceptChecked;
            _email.Text = ViewModel.Email;
            // The warning is visible only while the view model reports the address as not valid.
            _emailNotValid.Visible = ViewModel.IsEmailNotValid;
            _ok.Command = ViewModel.OkCommand;
            _cancel.Command = ViewModel.CancelCommand;
            // Every property change, whatever its name, re-reads the accept state and the validity
            // flag; the e-mail box is filled only once, above.
            ViewModel.PropertyChanged += (s, args) =>
            {
                _accept.Checked = ViewModel.IsAcceptChecked;
                _emailNotValid.Visible = ViewModel.IsEmailNotValid;
            };
            ViewModel.CloseRequested += (s, args) => Close();
        }
    }
}
