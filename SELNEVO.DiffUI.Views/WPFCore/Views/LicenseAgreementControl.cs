/*
 * A WPF control showing a licence text with an accept box, an optional e-mail field and OK/Cancel
 * buttons. All of them, including the button commands, are wired by bindings to whatever
 * DataContext the control receives, so no code copies values by hand. When a view model of the
 * licence type arrives as DataContext, the control subscribes to its CloseRequested and then
 * closes the window that hosts it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.WPFCore.Views
{
    /// <summary>
    /// The licence agreement to accept; its DataContext is a <see cref="LicenseAgreementDialogViewModel"/>.
    /// Closes its window when the view model asks to.
    /// </summary>
    public class LicenseAgreementControl : UserControl
    {
        public LicenseAgreementControl()
        {
            Width = 500;
            Height = 450;
            var version = new TextBlock();
            // StringFormat puts the version value in place of {0} after the fixed prefix.
            version.SetBinding(TextBlock.TextProperty, new Binding(nameof(LicenseAgreementDialogViewModel.BranchHopperVersion)) { StringFormat = "Branch Hopper {0}" });
            var licenseContent = new TextBox { IsReadOnly = true, TextWrapping = TextWrapping.Wrap, Height = 250, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            // OneWay because the box is read-only, so the text only flows from the view model to
            // the box.
            licenseContent.SetBinding(TextBox.TextProperty, new Binding(nameof(LicenseAgreementDialogViewModel.LicenseContent)) { Mode = BindingMode.OneWay });
            var accept = new CheckBox { Content = "I accept the licence agreement" };
            accept.SetBinding(ToggleButton.IsCheckedProperty, nameof(LicenseAgreementDialogViewModel.IsAcceptChecked));
            var email = new TextBox();
            // Sends every keystroke to the view model, so the validity warning can follow the
            // typing.
            email.SetBinding(TextBox.TextProperty, new Binding(nameof(LicenseAgreementDialogViewModel.Email)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var emailNotValid = new TextBlock { Text = "Please enter a valid e-mail address." };
            // BooleanToVisibilityConverter maps true to Visible and false to Collapsed, so the
            // warning takes no space while the address is valid.
            emailNotValid.SetBinding(VisibilityProperty, new Binding(nameof(LicenseAgreementDialogViewModel.IsEmailNotValid)) { Converter = new BooleanToVisibilityConverter() });
            var ok = new Button { Content = "OK" };
            ok.SetBinding(Button.CommandProperty, nameof(LicenseAgreementDialogViewModel.OkCommand));
            var cancel = new Button { Content = "Cancel" };
            cancel.SetBinding(Button.CommandProperty, nameof(LicenseAgreementDialogViewModel.CancelCommand));
            Content = new StackPanel
            {
                Margin = new Thickness(10),
                Children = { version, licenseContent, accept, new TextBlock { Text = "E-mail (optional)" }, email, emailNotValid, ok, cancel }
            };
            DataContextChanged += (s, e) =>
            {
                // Only a view model of this type is hooked up; a null DataContext or one of
                // another type is ignored.
                if (e.NewValue is LicenseAgreementDialogViewModel viewModel)
                {
                    // GetWindow looks up the hosting window when the request comes; "?." skips the
                    // close when the control is not inside a window.
                    viewModel.CloseRequested += (sender, args) => Window.GetWindow(this)?.Close();
                }
            };
        }
    }
}
