/*
 * Holds one revision entry's content and date, copied from a RevisionChunk, and compares revisions
 * by both values.
 */
using SELNEVO.IO.Hopper.Data.Chunks;

namespace SELNEVO.IO.Hopper.Data.MappedTypes;

public class RevisionData
{

  #region Constructors

  #endregion

  #region Properties

  public string Content { get; set; }

  public DateTime Date { get; set; }

  #endregion

  #region Methods

  /// <summary>
  /// The constructor is internal, so code outside this assembly gets instances only from a loaded
  /// archive.
  /// </summary>
  internal RevisionData(RevisionChunk chunk)
  {
    Content = chunk.Content;
    Date = chunk.Date;

    return;
  }

  public override bool Equals(object? obj)
  {
    if (obj is not RevisionData that)
    {
      return false;
    }

    return that.Content == Content && that.Date == Date;
  }

  #endregion

}
