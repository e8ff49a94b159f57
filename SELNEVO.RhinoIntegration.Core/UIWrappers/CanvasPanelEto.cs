using Eto.Drawing;
using Eto.Forms;
using Grasshopper;

using SELNEVO.DiffUI.Core.Data;
using SELNEVO.DiffUI.EtoCore;
using SELNEVO.RhinoIntegration.Core.Extensions;

using System;
using System.ComponentModel;

namespace SELNEVO.RhinoIntegration.Core.UIWrappers
{
    /// <summary>
    /// Represents a panel for displaying content on a canvas using the Eto.Forms framework.
    /// </summary>
    /// <remarks>The <see cref="CanvasPanelEto"/> class provides a floating panel with customizable content,
    /// title,  and resizing behavior. It also supports visibility tracking and positioning relative to other UI
    /// elements. The panel is designed to prevent user-initiated closure, instead hiding itself when
    /// closed.</remarks>
    public class CanvasPanelEto : Form, ICanvasPanel
    {
        /// <summary>
        /// The name must match the embedded resource's full manifest name, or loading fails.
        /// </summary>
        private static Icon GetIconFromResource()
        {
            var bitmap = Bitmap.FromResource("SELNEVO.RhinoIntegration.Core.Resources.Altarix_1.png");
            return new Icon(1, bitmap);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CanvasPanelEto"/> class.
        /// </summary>
        /// <remarks>This constructor sets up a floating panel with predefined properties such as title,
        /// icon, resizing behavior, and content. The panel is configured to prevent user-initiated closure,
        /// minimizing, and maximizing, instead of being hidden when closing attempted.</remarks>
        /// <param name="wrapped">The wrapped control to display.</param>
        /// <param name="name">The title of created panel.</param>
        public CanvasPanelEto(Control wrapped, string name)
        {
            Title = name;
            Icon = GetIconFromResource();
            Resizable = true;
            Content = wrapped;
            Minimizable = false;
            Maximizable = false;
            // The panel cannot be resized below 200 by 500.
            MinimumSize = new Size(200, 500);
            ShowInTaskbar = false;
            Closing += CanvasPanelEto_Closing;
        }

        /// <summary>
        /// Cancelling the close keeps the form, its content and data context alive so it can be
        /// shown again. Hide also raises VisibilityChanged(false).
        /// </summary>
        private void CanvasPanelEto_Closing(object sender, CancelEventArgs e)
        {
            this.Hide();
            e.Cancel = true; // Prevent the form from closing
        }

        /// <summary>
        /// The title doubles as the panel's name.
        /// </summary>
        public string Name => Title;

        /// <summary>
        /// Determines whether the panel is currently visible.
        /// </summary>
        public bool IsVisible => Visible;

        public event EventHandler<bool> VisibilityChanged;

        /// <summary>
        /// Gets the data context of the content, cast to the specified type.
        /// </summary>
        /// <remarks>Use this method to retrieve the data context of the content if it matches the
        /// specified type. If the data context is not of the specified type, the method returns <see
        /// langword="null"/>.</remarks>
        /// <typeparam name="T">The type to which the data context of the content is cast. Must be a reference type.</typeparam>
        /// <returns>The data context of the content cast to type <typeparamref name="T"/>, or <see langword="null"/> if the
        /// data context is not of the specified type.</returns>
        public T GetDataContext<T>() where T : class
        {
            // Throws if the panel was built with null content.
            return Content.DataContext as T;
        }

        /// <summary>
        /// Sets the visibility of the control to <see langword="false"/>.
        /// </summary>
        /// <remarks>This method hides the control and invalidates it so that it is redrawn.
        /// It also raises the <see cref="VisibilityChanged"/>
        /// event  to notify subscribers of the visibility change.</remarks>
        public void Hide()
        {
            // Raises the event on every call, even when already hidden, unlike Show, which returns
            // early.
            Visible = false;
            Invalidate();
            VisibilityChanged?.Invoke(this, false);
        }

        /// <summary>
        /// Sets the location of the element to the specified point.
        /// </summary>
        /// <param name="pt">The point representing the new location. Must not be <see langword="null"/>.</param>
        public void SetLocation(in VPPoint2i pt)
        {
            Location = pt.ToEtoPoint();
        }

        /// <summary>
        /// Only a WinForms Form is accepted as owner. Anything else leaves the owner unchanged
        /// without error.
        /// </summary>
        public void SetOwner(object owningWindow)
        {
            if (owningWindow is not System.Windows.Forms.Form owner)
            {
                return;
            }

            Owner = owner.ToEto();
        }

        /// <summary>
        /// Inside this explicit implementation, Show() binds to the form's own Show, so there is no
        /// recursion. Returning early when visible keeps VisibilityChanged(true) from firing twice.
        /// </summary>
        void ICanvasPanel.Show()
        {
            if (Visible)
            {
                return;
            }
            Show();
            Visible = true;
            Show();
            VisibilityChanged?.Invoke(this, true);
        }

        /// <summary>
        /// Forwards to the public overload.
        /// </summary>
        void ICanvasPanel.SetLocation(in VPPoint2i pt) => SetLocation(pt);
    }
}
