using System;
using SELNEVO.DiffUI.Core.Data;

namespace SELNEVO.RhinoIntegration.Core.UIWrappers
{
    /// <summary>
    /// A panel floating over the Grasshopper canvas, docked to it by the dock manager.
    /// </summary>
    public interface ICanvasPanel
    {
        string Name { get; }

        int Height { get; set; }

        int Width { get; set; }

        bool IsVisible { get; }

        /// <summary>
        /// Raised with true when shown and false when hidden.
        /// </summary>
        event EventHandler<bool> VisibilityChanged;

        /// <summary>
        /// Takes screen coordinates as produced by DockLayoutCalculator.
        /// </summary>
        void SetLocation(in VPPoint2i pt);

        void SetOwner(object owningWindow);

        void Show();

        void Hide();
    }
}
