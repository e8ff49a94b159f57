using GH_IO.Types;

using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using Grasshopper.GUI;

using Rhino;
using SELNEVO.DiffUI.Core.Data;
using SELNEVO.DiffUI.WPFCore;

namespace SELNEVO.RhinoIntegration.Core.UIWrappers
{
    /// <summary>
    /// Represents a WPF panel used as a child window in the Canvas(Grasshopper window).
    /// </summary>
    /// <remarks>The panel is created with a custom icon, and fixed size, and supports customization of its
    /// title and content. It also provides mechanisms to track and manage its visibility state.</remarks>
    public class CanvasPanelWPF : System.Windows.Window, ICanvasPanel
    {
        /// <summary>
        /// Converts a <see cref="System.Drawing.Bitmap"/> object to a <see cref="BitmapImage"/> object.
        /// </summary>
        /// <remarks>This method saves the provided bitmap to a memory stream in PNG format and uses it to
        /// create a <see cref="BitmapImage"/>. The resulting <see cref="BitmapImage"/> can be used in WPF
        /// applications for rendering purposes.</remarks>
        /// <param name="src">The source bitmap to convert. Cannot be null.</param>
        /// <returns>A <see cref="BitmapImage"/> representation of the provided bitmap.</returns>
        public BitmapImage Convert(System.Drawing.Bitmap src)
        {
            // The stream is left open. Without BitmapCacheOption.OnLoad the image may still read
            // from it after EndInit.
            MemoryStream ms = new MemoryStream();
            src.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // Save leaves the position at the end of the stream, so it must be rewound or the
            // decoder would find no data.
            ms.Seek(0, SeekOrigin.Begin);
            image.StreamSource = ms;
            image.EndInit();
            return image;
        }

        private static System.Drawing.Bitmap GetMainIconFromResources()
        {
            var assembly = Assembly.GetExecutingAssembly();
            // This is a substring match, so the first of several matching resource names wins.
            // First throws InvalidOperationException when none match.
            var name = assembly.GetManifestResourceNames().Where(n => n.Contains("Altarix_1.png")).First();
            return new(assembly.GetManifestResourceStream(name));
        }

        private System.Windows.Media.ImageSource GetMainIconSource()
        {
            return Convert(GetMainIconFromResources());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CanvasPanelWPF"/> class with the specified control and
        /// title.
        /// </summary>
        /// <remarks>The panel is configured with a fixed size and a non-resizable window mode by default.
        /// It is intended to be used as a floating control panel in WPF applications.</remarks>
        /// <param name="control">The WPF control to be displayed within the panel. Cannot be <see langword="null"/>.</param>
        /// <param name="name">The title of the panel window. Cannot be <see langword="null"/> or empty.</param>
        public CanvasPanelWPF(System.Windows.Controls.Control control, string name)
        {
            this.Icon = GetMainIconSource();
            // Only the width is fixed here. The height is left to WPF until ICanvasPanel.Height is
            // set.
            this.Width = 400;
            this.Title = name;
            this.Content = control;
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            // Manual placement lets SetLocation decide where the panel appears.
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            // VisibilityChanged fires on every Show and Hide, including the hide that replaces
            // closing.
            IsVisibleChanged += CanvasPanelWPF_IsVisibleChanged;
        }

        private void CanvasPanelWPF_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool isVisible)
            {
                VisibilityChanged?.Invoke(this, isVisible);
            }
        }

        /// <summary>
        /// Gets or sets the height of the control, in device-independent units (1/96th inch per unit).
        /// </summary>
        int ICanvasPanel.Height
        {
            // Reads the rendered ActualHeight truncated to int but writes the requested Height, so
            // a read before layout can differ from the value just set. For example, 250.7 reads as
            // 250.
            get { return (int)ActualHeight; }
            set { Height = value; }
        }

        /// <summary>
        /// Gets or sets the width of the control, in device-independent units (1/96th inch per unit).
        /// </summary>
        int ICanvasPanel.Width
        {
            // Same pattern as Height: reads the truncated ActualWidth and writes the requested
            // Width.
            get { return (int)ActualWidth; }
            set { Width = value; }
        }

        public event EventHandler<bool> VisibilityChanged;

        public void SetLocation(in SELNEVO.DiffUI.Core.Data.VPPoint2i pt)
        {
            // With an owner, pt.X is offset by the owner's width. For example, pt.X 100 with an
            // owner 800 wide gives Left 900.
            Left = Owner != null ? pt.X + Owner.Width : pt.X;
            Top = pt.Y;
        }

        public void SetOwner(object owningWindow)
        {
            // Anything other than a GH_DocumentEditor is ignored, and the panel keeps its current
            // owner.
            if (owningWindow is not GH_DocumentEditor owner)
            {
                return;
            }

            // Setting the native owner keeps the panel above the Grasshopper editor and minimizes
            // it along with the editor.
            new System.Windows.Interop.WindowInteropHelper(this).Owner = owner.Handle;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing is turned into hiding so the same instance can be shown again, since a
            // closed WPF window cannot be reopened.
            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// Gets the data context of the panel, cast to the specified type.
        /// </summary>
        /// <remarks>Use this method to retrieve the data context of the panel if it matches the
        /// specified type. If the data context is not of the specified type, the method returns <see
        /// langword="null"/>.</remarks>
        /// <typeparam name="T">The type to which the data context of the panel is cast. Must be a reference type.</typeparam>
        /// <returns>The data context of the panel cast to type <typeparamref name="T"/>, or <see langword="null"/> if the
        /// data context is not of the specified type.</returns>
        public T GetDataContext<T>() where T : class
        {
            return DataContext as T;
        }

        string ICanvasPanel.Name => this.Title;

        /// <summary>
        /// Determines whether the control is currently visible.
        /// </summary>
        bool ICanvasPanel.IsVisible => IsVisible;

        /// <summary>
        /// Hides the control, making it invisible to the user.
        /// </summary>
        void ICanvasPanel.Hide() => Hide();

        void ICanvasPanel.Show() => Show();

        void ICanvasPanel.SetLocation(in SELNEVO.DiffUI.Core.Data.VPPoint2i pt) => SetLocation(pt);
    }
}
