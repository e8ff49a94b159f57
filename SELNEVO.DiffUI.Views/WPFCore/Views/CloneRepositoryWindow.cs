/*
 * A WPF window asking for a remote URL and a local folder, both bound to a view model that it
 * creates and sets as its DataContext straight away. The "..." button runs the model's
 * folder-picking command. Clone sets DialogResult to true, and Cancel closes the window without a
 * true result. Model is public, so the caller can read the entered values after the window closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.WPFCore.Views
{
    /// <summary>
    /// Asks for a remote repository and the local folder to clone it into.
    /// </summary>
    public class CloneRepositoryWindow : Window
    {
        public CloneRepositoryWindow()
        {
            // The Model initializer runs before the constructor body, so Model is already set when
            // it becomes the DataContext.
            DataContext = Model;
            Title = "Clone repository";
            SizeToContent = SizeToContent.WidthAndHeight;
            var remoteUrl = new TextBox { MinWidth = 300 };
            // Both text boxes push every keystroke to the model instead of waiting for the box to
            // lose focus.
            remoteUrl.SetBinding(TextBox.TextProperty, new Binding(nameof(CloneRepoViewModel.RemoteUrl)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var localPath = new TextBox();
            localPath.SetBinding(TextBox.TextProperty, new Binding(nameof(CloneRepoViewModel.LocalPath)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var ok = new Button { Content = "Clone", IsDefault = true };
            ok.Click += (s, e) => DialogResult = true;
            Content = new StackPanel
            {
                Margin = new Thickness(10),
                Children =
                {
                    new Label { Content = "Remote URL" }, remoteUrl,
                    new Label { Content = "Local folder" }, new DockPanel { Children = { new Button { Content = "...", Command = Model.PickFolderCommand }, localPath } },
                    ok, new Button { Content = "Cancel", IsCancel = true }
                }
            };
        }

        public CloneRepoViewModel Model { get; } = new CloneRepoViewModel();
    }
}
