/*
 * Watches the Grasshopper canvas and its document editor window, and turns their resize, move and
 * visibility events into three events of its own. If no canvas exists at construction, it waits
 * for Instances.CanvasCreated and registers that canvas then. Otherwise it registers the active
 * canvas at once. Registering first detaches from any previous canvas, so at most one canvas is
 * observed at a time, and then raises Initialized. The two EventArgs classes carry the canvas size
 * and editor location, or the editor's visible flag, to subscribers such as the docking code.
 */
using System;
using Grasshopper;
using Grasshopper.GUI.Canvas;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing
{
    public class GrasshopperCanvasObserver
    {
        private GH_Canvas _observedCanvas;
        public GH_Canvas ObservedCanvas => _observedCanvas;

        /// <summary>
        /// The constructor can register a canvas before anyone subscribes, so this may already have
        /// fired; CheckIsInitialized covers that case.
        /// </summary>
        public event EventHandler Initialized;
        private void NotifyInitialized() => Initialized?.Invoke(this, EventArgs.Empty);

        public bool CheckIsInitialized() => _observedCanvas != null;

        public event EventHandler<CanvasChangedEventArgs> CanvasChanged;

        private void NotifyCanvasChanged()
        {
            // Pairs the canvas control's size with the editor window's screen location, not the
            // canvas's own position; both resize and move end up here.
            var args = new CanvasChangedEventArgs(_observedCanvas.Size, Instances.DocumentEditor.Location);
            CanvasChanged?.Invoke(this, args);
        }

        public event EventHandler<CanvasVisibilityChangedEventArgs> CanvasVisibilityChanged;

        private void NotifyCanvasVisibilityChanged(bool isVisible) => 
            CanvasVisibilityChanged?.Invoke(this, new CanvasVisibilityChangedEventArgs(isVisible));

        public GrasshopperCanvasObserver()
        {
            var currentCanvas = Instances.ActiveCanvas;
            if (currentCanvas == null)
            {
                Instances.CanvasCreated += GrasshopperInstances_CanvasCreated;
            }
            else
            {
                RegisterCanvas(currentCanvas);
            }
        }

        public void RegisterCanvas(GH_Canvas canvas)
        {
            if (canvas == null)
            {
                return;
            }

            // Detaching first keeps the editor handlers from being attached twice; without it,
            // each move would raise CanvasChanged once per registration.
            UnregisterCanvas();

            _observedCanvas = canvas;
            _observedCanvas.Resize += Canvas_Resized;
            // LocationChanged and Move both route to Canvas_Moved, so a move that raises both
            // notifies subscribers twice.
            Instances.DocumentEditor.LocationChanged += Canvas_Moved;
            Instances.DocumentEditor.Move += Canvas_Moved;
            Instances.DocumentEditor.VisibleChanged += Canvas_VisibleChanged;

            NotifyInitialized();
        }

        private void Canvas_VisibleChanged(object sender, EventArgs e)
        {
            // Reports the editor window's Visible flag, so hiding the whole Grasshopper window
            // hides docked panels, not just a hidden canvas control.
            NotifyCanvasVisibilityChanged(Instances.DocumentEditor.Visible);
        }

        private void Canvas_Moved(object sender, EventArgs e)
        {
            NotifyCanvasChanged();
        }

        private void Canvas_Resized(object sender, EventArgs e)
        {
            NotifyCanvasChanged();
        }

        public void UnregisterCanvas()
        {
            if (_observedCanvas == null)
            {
                return;
            }

            _observedCanvas.Resize -= Canvas_Resized;
            Instances.DocumentEditor.LocationChanged -= Canvas_Moved;
            Instances.DocumentEditor.Move -= Canvas_Moved;
            Instances.DocumentEditor.VisibleChanged -= Canvas_VisibleChanged;
            // Clearing the field makes CheckIsInitialized return false until RegisterCanvas is
            // called again.
            _observedCanvas = null;
        }

        private void GrasshopperInstances_CanvasCreated(GH_Canvas canvas)
        {
            RegisterCanvas(canvas);
        }
    }

    public class CanvasChangedEventArgs : EventArgs
    {
        public readonly System.Drawing.Size CanvasSize;
        public readonly System.Drawing.Point CanvasTopLeft;

        public CanvasChangedEventArgs(System.Drawing.Size canvasSize, System.Drawing.Point canvasTopLeft)
        {
            CanvasSize = canvasSize;
            CanvasTopLeft = canvasTopLeft;
        }
    }

    public class CanvasVisibilityChangedEventArgs : EventArgs
    {
        public readonly bool IsCanvasVisible;

        public CanvasVisibilityChangedEventArgs(bool isVisible)
        {
            IsCanvasVisible = isVisible;
        }
    }
}
