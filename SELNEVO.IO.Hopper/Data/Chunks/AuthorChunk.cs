/*
 * Wraps an "Author" chunk that has no typed members, so its items come only from the dictionary
 * constructor and are read back as a whole.
 */
namespace SELNEVO.IO.Hopper.Data.Chunks;

internal class AuthorChunk : ChunkBase
{

  #region Constructors

  public AuthorChunk() : base() { }

  public AuthorChunk(IDictionary<string, object> itemsMap) : base(itemsMap) { }

  #endregion

  #region Properties

  protected override string ChunkName => "Author";

  #endregion

}
