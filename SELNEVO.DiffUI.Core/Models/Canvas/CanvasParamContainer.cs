/*
 * Observable holder of a param's names and two rectangles. Only ViewBounds notifies: SetProperty
 * raises PropertyChanged when the new value differs.
 */
namespace SELNEVO.DiffUI.Core.Models.Canvas
{
    public class CanvasParamContainer : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        private System.Drawing.RectangleF _viewBounds;

        public string Name { get; set; }
        public string NickName { get; set; }
        public System.Drawing.RectangleF GlobalBounds { get; set; }

        public System.Drawing.RectangleF ViewBounds
        {
            get { return _viewBounds; }
            set { this.SetProperty(ref _viewBounds, value); }
        }
    }
}
