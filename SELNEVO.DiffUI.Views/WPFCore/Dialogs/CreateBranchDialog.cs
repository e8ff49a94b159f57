/*
 * A WPF window asking for a new branch's name, the branch it starts from and whether to check it
 * out, all bound to a view model that the window creates itself and exposes as Model. The
 * base-branch list is taken from the model when the window is built. The bindings only start to
 * work once the window has loaded and Model has become the DataContext. OK sets DialogResult to
 * true, which closes a modally shown window; Cancel closes it with a false result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.WPFCore.Dialogs
{
    /// <summary>
    /// Asks for a new branch: its name, the branch it starts from and whether to check it out.
    /// </summary>
    public class CreateBranchDialog : Window
    {
        public CreateBranchDialog()
        {
            Title = "Create branch";
            SizeToContent = SizeToContent.WidthAndHeight;
            var newBranchName = new TextBox { MinWidth = 250 };
            // UpdateSourceTrigger.PropertyChanged sends every keystroke to the model instead of
            // waiting for the box to lose focus.
            newBranchName.SetBinding(TextBox.TextProperty, new Binding(nameof(CreateBranchViewModel.NewBranchName)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            // ItemsSource is assigned directly from Model at construction, not bound, so it keeps
            // the collection object that is present at this point.
            var baseBranchName = new ComboBox { ItemsSource = Model.LocalBranchNames };
            baseBranchName.SetBinding(Selector.SelectedItemProperty, nameof(CreateBranchViewModel.BaseBranchName));
            var checkout = new CheckBox { Content = "Check out the new branch" };
            checkout.SetBinding(ToggleButton.IsCheckedProperty, nameof(CreateBranchViewModel.Checkout));
            var ok = new Button { Content = "OK", IsDefault = true };
            // Setting DialogResult closes the window when it was opened with ShowDialog.
            ok.Click += (s, e) => DialogResult = true;
            Content = new StackPanel
            {
                Margin = new Thickness(10),
                Children =
                {
                    new Label { Content = "Branch name" }, newBranchName, new Label { Content = "Based on" }, baseBranchName, checkout,
                    ok, new Button { Content = "Cancel", IsCancel = true }
                }
            };
            // The caller fills the model after construction: bind when shown.
            Loaded += (s, e) => DataContext = Model;
        }

        /// <summary>
        /// Created by its initializer before the constructor body runs, so the constructor can read
        /// LocalBranchNames from it.
        /// </summary>
        public CreateBranchViewModel Model { get; } = new CreateBranchViewModel();
    }
}
