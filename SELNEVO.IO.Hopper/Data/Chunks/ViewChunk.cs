/*
 * Describes a saved canvas view in a chunk named "View". It holds a float anchor point, a flag for
 * whether that anchor is the target, a name, and a zoom, all as keyed items. The index passed to
 * the base tells sibling views apart.
 */
using System.Drawing;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    internal class ViewChunk : ChunkBase
    {
        #region Constants
        const string ANCHOR_ITEM_KEY = "Anchor";
        /// <summary>
        /// The item key is "AnchorIsTarget" while the property is IsAnchorTarget. Keep the key
        /// string when renaming the property.
        /// </summary>
        const string ANCHORISTARGET_ITEM_KEY = "AnchorIsTarget";
        const string NAME_ITEM_KEY = "Name";
        const string ZOOM_ITEM_KEY = "Zoom";
        #endregion

        #region Overrides
        protected override string ChunkName => "View";
        #endregion

        #region Constructors
        public ViewChunk() : base() { }

        /// <summary>
        /// The index goes to the base. The four values are then written as keyed items.
        /// </summary>
        public ViewChunk(PointF anchor, bool isAnchorTarget, string name, float zoom, int index) : base(index)
        {
            Anchor = anchor;
            IsAnchorTarget = isAnchorTarget;
            Name = name;
            Zoom = zoom;
        }
        #endregion
        #region Properties
        public PointF Anchor 
        {
            get => ExtractKeyedItem<PointF>(ANCHOR_ITEM_KEY);
            set => OverrideKeyedItem(ANCHOR_ITEM_KEY, value);
        }
        public bool IsAnchorTarget 
        {
            get => ExtractKeyedItem<bool>(ANCHORISTARGET_ITEM_KEY);
            set => OverrideKeyedItem(ANCHORISTARGET_ITEM_KEY, value);
        }
        public string Name 
        {
            get => ExtractKeyedItem<string>(NAME_ITEM_KEY);
            set => OverrideKeyedItem(NAME_ITEM_KEY, value);
        }
        public float Zoom 
        {
            get => ExtractKeyedItem<float>(ZOOM_ITEM_KEY);
            set => OverrideKeyedItem(ZOOM_ITEM_KEY, value);
        }
        #endregion
    }
}
