using SELNEVO.DiffUI.Core.Models;

namespace SELNEVO.DiffUI.Core.Interfaces
{
    /// <summary>
    /// Zooms the host's canvas to the objects of a diff event.
    /// </summary>
    public interface IDiffEventZoomService
    {
        /// <summary>
        /// The model chooses the diff event whose objects the canvas is framed on.
        /// </summary>
        void ZoomTo(NestedDiffEventModel model);
    }
}
