/*
 * A WPF window that takes a view model from its caller and shows two read-only path rows. Each row
 * has a "..." button that runs the model's pick command for the first or the second file. The
 * paths only flow from the model to the boxes, so they change only through those commands or other
 * model code. OK is enabled while CanContinue is true and sets DialogResult to true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.WPFCore.Views
{
    /// <summary>
    /// Picks the two files to compare.
    /// </summary>
    public class PickTwoFilesWindow : Window
    {
        public PickTwoFilesWindow(PickTwoFilesDialogViewModel model)
        {
            Model = model;
            DataContext = model;
            Title = "Compare files";
            SizeToContent = SizeToContent.WidthAndHeight;
            var ok = new Button { Content = "OK", IsDefault = true };
            // Binds IsEnabled to CanContinue, so OK stays disabled until the model's CanContinue
            // becomes true.
            ok.SetBinding(IsEnabledProperty, nameof(PickTwoFilesDialogViewModel.CanContinue));
            ok.Click += (s, e) => DialogResult = true;
            Content = new StackPanel
            {
                Margin = new Thickness(10),
                Children =
                {
                    new Label { Content = "First file" }, FileRow(nameof(model.FirstFilePath), model.PickFirstFileCommand),
                    new Label { Content = "Second file" }, FileRow(nameof(model.SecondFilePath), model.PickSecondFileCommand),
                    ok, new Button { Content = "Cancel", IsCancel = true }
                }
            };
        }

        public PickTwoFilesDialogViewModel Model { get; }

        /// <summary>
        /// Builds one row: a "..." button docked on the left and a read-only box filling the rest.
        /// The box binds pathProperty against the inherited DataContext, not against an object
        /// passed in.
        /// </summary>
        private static UIElement FileRow(string pathProperty, System.Windows.Input.ICommand pickCommand)
        {
            var path = new TextBox { IsReadOnly = true, MinWidth = 300 };
            path.SetBinding(TextBox.TextProperty, new Binding(pathProperty) { Mode = BindingMode.OneWay });
            return new DockPanel { Children = { new Button { Content = "...", Command = pickCommand }, path } };
        }
    }
}
