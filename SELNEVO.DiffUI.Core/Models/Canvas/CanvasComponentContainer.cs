/*
 * Describes a component as drawn on a canvas: names, global bounds, input and output param
 * containers, and view bounds.
 */
namespace SELNEVO.DiffUI.Core.Models.Canvas
{
    public class CanvasComponentContainer : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        private System.Drawing.RectangleF _viewBounds;

        public string Name { get; set; }
        public string NickName { get; set; }
        public System.Drawing.RectangleF GlobalBounds { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<CanvasParamContainer> InputParams { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<CanvasParamContainer> OutputParams { get; set; }

        public System.Drawing.RectangleF ViewBounds
        {
            get { return _viewBounds; }
            // SetProperty raises PropertyChanged only when the value differs; the other properties
            // are plain auto-properties, so bound views are not told of their changes.
            set { this.SetProperty(ref _viewBounds, value); }
        }
    }
}
