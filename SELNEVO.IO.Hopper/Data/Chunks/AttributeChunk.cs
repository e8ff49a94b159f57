/*
 * Stores a node's bounds and pivot as the "Bounds" and "Pivot" items of an "Attributes" chunk,
 * read and written through the keyed-item helpers inherited from ChunkBase.
 */
using System.Drawing;

using SELNEVO.IO.Hopper.Utilities;

namespace SELNEVO.IO.Hopper.Data.Chunks;

internal class AttributeChunk : ChunkBase
{

  #region Constructors

  public AttributeChunk() : base() {}

  public AttributeChunk(IDictionary<string, object> itemsMap) : base(itemsMap) { }

  public AttributeChunk(RectangleF bounds, PointF pivot) : base()
  {
    // Bounds has to be set before Pivot: SetPivot reads Bounds and discards the pivot while Bounds
    // is still default.
    Bounds = bounds;
    Pivot = pivot;
  }

  #endregion

  #region Properties

  protected override string ChunkName => "Attributes";

  //Required
  internal RectangleF Bounds
  {
    get => ExtractKeyedItem<RectangleF>(BOUNDS_ITEM_KEY);

    set
    {
      // RectangleF is never null, so this throws only when the chunk rejects the add.
      if (!OverrideKeyedItem(BOUNDS_ITEM_KEY, value))
      {
        throw new ArgumentException($"Failed to write bounds: {value}");
      }
    }
  }

  internal PointF Pivot
  {
    get => ExtractKeyedItem<PointF>(PIVOT_ITEM_KEY);
    set { SetPivot(value); }
  }

  #endregion

  #region Methods

  protected void SetPivot(PointF pivot)
  {
    // Any old pivot is removed first. A default pivot, or one within 0.01 of the bounds' location,
    // is then left unstored, and Pivot reads back default; e.g. bounds at (10,20) with pivot
    // (10,20.005) reads (0,0).
    _chunk.RemoveItem(PIVOT_ITEM_KEY);

    if (Bounds == default || pivot == default)
    {
      return;
    }

    if(!Bounds.Location.EpsilonEquals(pivot, 0.01))
    {
      OverrideKeyedItem(PIVOT_ITEM_KEY, pivot);
    }
  }

  #endregion

  #region Fields

  private const string BOUNDS_ITEM_KEY = "Bounds";

  private const string PIVOT_ITEM_KEY = "Pivot";

  #endregion

}
