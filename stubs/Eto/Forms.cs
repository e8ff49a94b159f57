// Stand-in for the Eto.Forms UI toolkit (no served package): controls and windows keep their values and raise their events when set from code; nothing is drawn.
// A test plays the user through the controls: Button.PerformClick presses a button, setting CheckBox.Checked ticks a box, setting TextBox.Text types.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Eto.Drawing;

namespace Eto.Forms
{
    public class BindableWidget
    {
        private object _dataContext;

        public event EventHandler<EventArgs> DataContextChanged;

        public object DataContext
        {
            get { return _dataContext; }
            set
            {
                _dataContext = value;
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class Control : BindableWidget
    {
        public Size Size { get; set; }

        public int Width
        {
            get { return Size.Width; }
            set { Size = new Size(value, Size.Height); }
        }

        public int Height
        {
            get { return Size.Height; }
            set { Size = new Size(Size.Width, value); }
        }

        public bool Visible { get; set; } = true;

        public bool Enabled { get; set; } = true;

        public void Invalidate()
        {
            // Nothing is drawn.
        }
    }

    public abstract class Container : Control
    {
        public abstract IEnumerable<Control> Controls { get; }

        // All contained controls, those of child containers included.
        public IEnumerable<Control> Children => Controls.SelectMany(c => new[] { c }.Concat((c as Container)?.Children ?? Enumerable.Empty<Control>()));
    }

    public class Panel : Container
    {
        public Control Content { get; set; }

        public override IEnumerable<Control> Controls => Content == null ? Enumerable.Empty<Control>() : new[] { Content };
    }

    public class StackLayoutItem
    {
        public Control Control { get; set; }

        public static implicit operator StackLayoutItem(Control control)
        {
            return new StackLayoutItem { Control = control };
        }
    }

    public class StackLayout : Container
    {
        public Collection<StackLayoutItem> Items { get; } = new Collection<StackLayoutItem>();

        public override IEnumerable<Control> Controls => Items.Select(i => i.Control);
    }

    public class Label : Control
    {
        public string Text { get; set; }
    }

    public class TextBox : Control
    {
        private string _text = string.Empty;

        public event EventHandler<EventArgs> TextChanged;

        public string Text
        {
            get { return _text; }
            set
            {
                if (_text == (value ?? string.Empty))
                {
                    return;
                }
                _text = value ?? string.Empty;
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class CheckBox : Control
    {
        private bool? _checked = false;

        public event EventHandler<EventArgs> CheckedChanged;

        public string Text { get; set; }

        public bool ThreeState { get; set; }

        public bool? Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                {
                    return;
                }
                _checked = value;
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class Button : Control
    {
        private ICommand _command;

        public string Text { get; set; }

        // Runs on a click; the button is enabled while the command can execute.
        public ICommand Command
        {
            get { return _command; }
            set
            {
                if (_command != null)
                {
                    _command.CanExecuteChanged -= Command_CanExecuteChanged;
                }
                _command = value;
                if (_command != null)
                {
                    _command.CanExecuteChanged += Command_CanExecuteChanged;
                }
                Command_CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        private void Command_CanExecuteChanged(object sender, EventArgs e)
        {
            Enabled = _command == null || _command.CanExecute(null);
        }

        // Presses the button as a user would: nothing happens while it is disabled.
        public void PerformClick()
        {
            if (!Enabled)
            {
                return;
            }
            _command?.Execute(null);
        }
    }

    public class ListItem
    {
        public string Text { get; set; }

        public object Tag { get; set; }
    }

    // Lists its items (shown by their ToString, a ListItem by its Text); setting DataStore clears the selection.
    public class ListBox : Control
    {
        private IEnumerable<object> _dataStore = Enumerable.Empty<object>();
        private int _selectedIndex = -1;

        public event EventHandler<EventArgs> SelectedIndexChanged;

        public IEnumerable<object> DataStore
        {
            get { return _dataStore; }
            set
            {
                _dataStore = value ?? Enumerable.Empty<object>();
                SelectedIndex = -1;
            }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex == value)
                {
                    return;
                }
                _selectedIndex = value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object SelectedValue
        {
            get { return _selectedIndex < 0 ? null : _dataStore.ElementAtOrDefault(_selectedIndex); }
            set { SelectedIndex = _dataStore.ToList().IndexOf(value); }
        }
    }

    public class Window : Panel
    {
        private Size _minimumSize;

        // A window is hidden until shown.
        public Window()
        {
            Visible = false;
        }

        public string Title { get; set; }

        public Icon Icon { get; set; }

        public bool Resizable { get; set; } = true;

        public bool Minimizable { get; set; } = true;

        public bool Maximizable { get; set; } = true;

        public bool ShowInTaskbar { get; set; } = true;

        public Point Location { get; set; }

        public Window Owner { get; set; }

        // Like a real window, the size never goes below the minimum size.
        public Size MinimumSize
        {
            get { return _minimumSize; }
            set
            {
                _minimumSize = value;
                Size = new Size(Math.Max(Size.Width, value.Width), Math.Max(Size.Height, value.Height));
            }
        }

        public event EventHandler<CancelEventArgs> Closing;

        // Raises Closing; the window hides unless a handler cancels.
        public void Close()
        {
            var args = new CancelEventArgs();
            Closing?.Invoke(this, args);
            if (!args.Cancel)
            {
                Visible = false;
            }
        }
    }

    public class Form : Window
    {
        public void Show()
        {
            Visible = true;
        }
    }

    public class Dialog : Window
    {
        // Stand-in only: raised by ShowModal with the dialog as sender, so that a test can act as the user while the dialog is up.
        public static event EventHandler ShowingModal;

        // A modal dialog returns at once: there is no user to answer it unless a test handles ShowingModal.
        public void ShowModal()
        {
            Visible = true;
            ShowingModal?.Invoke(this, EventArgs.Empty);
            Visible = false;
        }
    }

    // Real Eto keeps this in the Eto.WinForms platform assembly (Eto.Forms.WinFormsHelpers).
    public static class WinFormsHelpers
    {
        public static Window ToEto(this System.Windows.Forms.Form form)
        {
            return new Form
            {
                Title = form.Text,
                Location = new Point(form.Location.X, form.Location.Y),
                Size = new Size(form.Width, form.Height),
                Visible = form.Visible
            };
        }
    }
}
