/*
 * Holds a named canvas view's anchor, anchor-target flag, name and zoom, copied from a ViewChunk,
 * and compares views by those values.
 */
using System.Drawing;
using SELNEVO.IO.Hopper.Data.Chunks;

namespace SELNEVO.IO.Hopper.Data.MappedTypes;

public class NamedView
{
  #region Constructors

  internal NamedView(ViewChunk view)
  {
    Anchor = view.Anchor;
    IsAnchorTarget = view.IsAnchorTarget;
    Name = view.Name;
    Zoom = view.Zoom;

    return;
  }

  #endregion

  #region Properties

  public PointF Anchor { get; set; }

  public bool IsAnchorTarget { get; set; }

  public string Name { get; set; }

  public float Zoom { get; set; }

  #endregion

  #region Methods

  public override bool Equals(object? obj)
  {
    if (obj is not NamedView that)
    {
      return false;
    }

    // All four values must match; Zoom uses exact float equality, so views differing by any amount
    // of zoom are unequal.
    return Anchor == that.Anchor && IsAnchorTarget == that.IsAnchorTarget && Name == that.Name && Zoom == that.Zoom;
  }

  #endregion

}
