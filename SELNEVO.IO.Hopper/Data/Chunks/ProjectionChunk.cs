/*
 * Stores a canvas projection as two keyed items: an integer Point target and a float zoom. The
 * chunk is written under the name "Projection".
 */
using System.Drawing;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    internal class ProjectionChunk : ChunkBase
    {
        #region Constants
        const string TARGET_ITEM_KEY = "Target";
        const string ZOOM_ITEM_KEY = "Zoom";
        #endregion

        #region Overrides
        protected override string ChunkName => "Projection";
        #endregion

        #region Constructors
        public ProjectionChunk() : base() { }

        /// <summary>
        /// Each argument is written through its property setter, which overwrites the keyed item.
        /// </summary>
        public ProjectionChunk(Point target, float zoom) : base()
        {
            Target = target;
            Zoom = zoom;
        }
        #endregion

        #region Properties
        public Point Target
        {
            get => ExtractKeyedItem<Point>(TARGET_ITEM_KEY);
            set => OverrideKeyedItem(TARGET_ITEM_KEY, value);
        }
        public float Zoom
        {
            get => ExtractKeyedItem<float>(ZOOM_ITEM_KEY);
            set => OverrideKeyedItem(ZOOM_ITEM_KEY, value);
        }
        #endregion
    }
}
