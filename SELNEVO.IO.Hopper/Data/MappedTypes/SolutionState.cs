/*
 * Holds one saved solution state: its date, name, state count, ids and data items, copied from a
 * StateChunk. Equality compares these values.
 */
using GHGit.Core.Diff;
using SELNEVO.IO.Hopper.Data.Chunks.SolutionState;

namespace SELNEVO.IO.Hopper.Data.MappedTypes;

public class SolutionState
{

  #region Constructors

  #endregion

  #region Properties

  public DateTime Date { get; set; }

  public string Name { get; set; }

  public int StateCount { get; set; }

  public IEnumerable<Guid>? Ids { get; set; }

  public IEnumerable<string>? DataItems { get; set; }

  #endregion

  #region Methods

  internal SolutionState(StateChunk chunk)
  {
    Date = chunk.Date;
    Name = chunk.Name;
    StateCount = chunk.StateCount;
    DataItems = chunk.DataItems;
    // Ids and DataItems take whatever sequences the chunk returns and may be null.
    Ids = chunk.Ids;

    return;
  }

  public override bool Equals(object? obj)
  {
    if (obj is not SolutionState that)
    {
      return false;
    }

    // StateCount is not compared, so states that differ only in it count as equal. The two
    // sequences are compared with ObjectComparer.AreEqual.
    return Date == that.Date
        && Name == that.Name
        && ObjectComparer.AreEqual(Ids, that.Ids)
        && ObjectComparer.AreEqual(DataItems, that.DataItems);
  }

  #endregion

}
