/*
 * Wraps a GH_Chunk and gives derived chunk types typed access to its keyed items and named child
 * chunks. Every helper reads or writes the shared _chunk field, which a constructor creates or
 * adopts and which SetChunk or InitializeFrom can replace. Items and child chunks with repeated
 * names are addressed by index: -1 marks a single value, and 0, 1, 2… mark collection members.
 * Collection readers and removers walk those indices from 0 and stop at the first one missing.
 * ExtractAllItems produces "name[index]" keys that the dictionary constructor parses back.
 */
using System.Collections;
using System.Reflection;

using GH_IO.Serialization;

using GHGit.Core.Diff;

using SELNEVO.IO.Hopper.Data.Chunks;

namespace SELNEVO.IO.Hopper.Data.Chunks;

internal abstract class ChunkBase
{
  #region Properties

  /// <summary>
  /// The constructor calls this before any derived constructor runs, so an override must not depend
  /// on instance state; the overrides shown return literals.
  /// </summary>
  protected abstract string ChunkName { get; }

  internal int Index => _chunk.Index;

  #endregion

  #region Constructors

  internal ChunkBase(int index = -1) : this(null, index) { }

  internal ChunkBase(IDictionary<string, object>? itemsMap, int index = -1)
  {
    _chunk = new GH_LooseChunk(ChunkName, index);

    if (itemsMap is not null && itemsMap.Count > 0)
    {
      // Each key must have the "name[index]" form, or OverwriteAllItems throws.
      OverwriteAllItems(itemsMap);
    }
  }

  internal ChunkBase(GH_Chunk chunk) => _chunk = chunk;

  /// <summary>
  /// Only the reference is copied, so both wrappers then read and write the same chunk.
  /// </summary>
  internal void InitializeFrom(ChunkBase other) => _chunk = other._chunk;

  #endregion

  #region Methods

  internal void SetChunk(GH_Chunk chunk) => _chunk = chunk;

  #region Items

  #region Discrete

  //Only keyed data should call OverrideKeyed.
  protected bool OverrideKeyedItem<T>(string key, T value)
  {
    if (value == null)
    {
      return false;
    }

    if (_chunk.ItemExists(key))
    {
      _chunk.RemoveItem(key);
    }

    return AddItem(key, value);
  }

  #endregion

  #region Lists

  internal SortedDictionary<string, object> ExtractAllItems()
  {
    // Each key becomes IndexKey text, e.g. an item "Name" at index -1 becomes "Name[-1]".
    // ToDictionary throws if two items share both name and index.
    return new SortedDictionary<string, object>
      (_chunk.Items.Select(i => new { Key = new IndexKey(i.Name, i.Index), Value = i.InternalData })
              .ToDictionary(t => t.Key.ToString(), t => t.Value));
  }

  internal void OverwriteItemGeneric(object value, IndexKey key)
  {
    if (_chunk is null || value is null)
    {
      return;
    }

    // A value whose runtime type fails TryConvertToGHType is dropped without any signal.
    if (!value.GetType().TryConvertToGHType(out _))
    {
      return;
    }

    _chunk.RemoveItem(key);

    // Reflection closes AddItem<T> over the value's runtime type instead of object. GetMethod
    // finds it by name, so renaming or overloading AddItem would break this.
    typeof(ChunkBase)
        .GetMethod("AddItem", BindingFlags.Instance | BindingFlags.NonPublic)!
        .MakeGenericMethod(value.GetType())
        .Invoke(this, [key.Key, value, key.Index]);
  }

  internal void OverwriteItemGeneric(object value, string key, int index = -1) => OverwriteItemGeneric(value
    , new
        IndexKey(key
               , index));

  protected void OverwriteAllItems(IDictionary<string, object> itemMap, bool clear = false)
  {
    if (clear)
    {
      ClearItems();
    }

    foreach (var kvp in itemMap)
    {
      if (!IndexKey.TryParse(kvp.Key, out var parsedKey))
      {
        // Keys are applied in order, so entries before an invalid key have already been written
        // when this throws.
        throw new ArgumentException("Invalid key literal!");
      }

      _chunk.RemoveItem(parsedKey!);
      OverwriteItemGeneric(kvp.Value, parsedKey!);
    }
  }

  protected void OverwriteAllItemsUnchecked(IEnumerable<KeyValuePair<string, object>> items)
  {
    ClearItems();

    foreach (var kvp in items)
    {
      // Unlike OverwriteAllItems, keys are not parsed: each whole key string becomes an item name
      // at index -1.
      OverwriteItemGeneric(kvp.Value, kvp.Key);
    }
  }

  protected void OverrideOptionalKeyedItemCollection<T>(string key, IEnumerable<T>? values)
  {
    // A null or empty input leaves any existing items under the key in place.
    if (values == null || !values.Any())
    {
      return;
    }

    OverrideKeyedItemCollection(key, values);
  }

  //Used for writing a collection of Keyed Items (e.g. Guids)
  protected void OverrideKeyedItemCollection<T>(string key, IEnumerable<T> values)
  {
    // Old members are removed only when index 0 or -1 exists; the new values then take indices 0,
    // 1, 2… in enumeration order.
    if (_chunk.ItemExists(key, 0) || _chunk.ItemExists(key, -1))
    {
      RemoveItems(key);
    }

    AddItems(key, values);
  }

  protected void OverrideChildChunk(GH_Chunk? chunk)
  {
    if (chunk == null)
    {
      return;
    }

    // An existing child with the same name is replaced, not duplicated; an unnamed chunk is simply
    // appended.
    if (chunk.HasName)
    {
      if (_chunk.ChunkExists(chunk.Name))
      {
        if(!_chunk.RemoveChunk(chunk.Name))
        {
          throw new ArgumentException("Failed to remove chunk to override!");
        }
      }
    }

    if(!_chunk.TryAppendChunk(chunk))
    {
      throw new ArgumentException("Failed to override chunk!");
    }
  }

  protected void OverrideChildChunk(ChunkBase? chunk)
  {
    if(chunk == null)
    {
      return;
    }

    OverrideChildChunk(chunk._chunk);
  }

  //use this for optional chunks && that confusing condition shit.
  protected void OverrideChildChunk<T>(T chunk, Func<T, bool> condition)
    where T : ChunkBase
  {
    // When the condition is false, any existing child of that name stays as it is.
    if (condition.Invoke(chunk))
    {
      OverrideChildChunk(chunk);
    }
  }

  protected void OverrideChunkCollection(IEnumerable<ChunkBase>? chunks)
  {
    if (chunks == null || !chunks.Any())
    {
      return;
    }

    // The first chunk's name is used for every member, so all chunks are expected to share one
    // ChunkName.
    var name = chunks.First().ChunkName;

    if (_chunk.ChunkExists(name))
    {
      RemoveChunks(name);
    }

    AddChunks(chunks);
  }

  internal bool TryAppendToChunk(GH_Chunk chunk) => chunk.TryAppendChunk(_chunk);

  //Required
  protected bool AddItems<T>(string key, IEnumerable<T> values)
  {
    // Each value's position in the sequence becomes its item index. Adding stops at the first
    // failure, and values added before it stay.
    foreach ((T Value, int Index) element in values.Select((Value, Index) => (Value, Index)))
    {
      if (!_chunk.AddItem(element.Value, key, element.Index))
      {
        return false;
      }
    }

    return true;
  }

  protected bool AddChunks(IEnumerable<ChunkBase> chunks)
  {
    // Chunks are appended in ascending Index order, whatever order they arrive in; appending stops
    // at the first failure.
    foreach (var c in chunks.OrderBy(c => c.Index))
    {
      if (!_chunk.TryAppendChunk(c))
      {
        return false;
      }
    }

    return true;
  }

  protected void ClearItems() => _chunk.Items.Clear();

  protected bool RemoveItems(string key)
  {
    var index = 0;

    // The single item at -1 is always removed first, even when the method then returns false
    // because index 0 is absent.
    _chunk.RemoveItem(key, -1);

    if (!_chunk.ItemExists(key, index))
    {
      return false;
    }

    // Removal stops at the first missing index: with items at 0, 1 and 3, only 0 and 1 are
    // removed.
    while (_chunk.RemoveItem(key, index))
    {
      index++;
    }

    return true;
  }

  protected bool RemoveChunks(string key)
  {
    var index = 0;

    if (!_chunk.ChunkExists(key, index))
    {
      return false;
    }

    while (_chunk.RemoveChunk(key, index))
    {
      index++;
    }

    return true;
  }

  /// <summary>
  /// AddItem is the target of the reflective call in OverwriteItemGeneric, so its name and its
  /// parameter order (key, value, index) must stay as they are.
  /// </summary>
  protected bool AddItem<T>(string key, T value, int index = -1) => _chunk.AddItem(value, key, index);

  #endregion

  #region Extraction

  protected T? ExtractKeyedItem<T>(string key)
  {
    if (!TryExtractItem(key, out var item))
    {
      // An absent item and a stored default value both return default(T).
      return default;
    }

    return item!.GetValue<T>();
  }

  protected bool TryExtractOptionalItem<T>(string key, out T? value)
  {
    value = default;

    if (!TryExtractItem(key, out var item))
    {
      return false;
    }

    value = item!.GetValue<T>();

    // An item that is found but holds null still reports false.
    return value is not null;
  }

  #endregion

  #region DataChunk

  protected bool TryExtractChunk<T>(string name, out T? chunk) where T : ChunkBase, new()
  {
    return TryExtractChunk(name, -1, out chunk);
  }

  internal static bool TryExtractFromChunk<T>(GH_Chunk inChunk, out T? outChunk) where T : ChunkBase, new()
  {
    // The new T supplies ChunkName and temporarily wraps inChunk, which acts as the parent; on
    // success outChunk wraps the child at index -1 instead.
    outChunk = new T();
    outChunk.SetChunk(inChunk);
    var key = outChunk.ChunkName;
    return outChunk.TryExtractChunk(key, out outChunk);
  }

  internal static bool TryExtractFromChunk<TTarget, TSource>(TSource inChunk, out TTarget? outChunk)
    where TTarget : ChunkBase, new()
    where TSource : ChunkBase
  {
    return TryExtractFromChunk(inChunk._chunk, out outChunk);
  }

  protected bool TryExtractChunk<T>(string name, int index, out T? chunk) where T : ChunkBase, new()
  {
    chunk = default;

    // The index must be below the total child count across all names; -1 passes whenever any child
    // exists.
    if (_chunk.ChunkCount == 0 | index >= _chunk.ChunkCount)
    {
      return false;
    }

    if (!_chunk.ChunkExists(name, index))
    {
      return false;
    }

    var inner = _chunk.FindChunk(name, index) as GH_Chunk;

    if (inner == null)
    {
      return false;
    }

    chunk = new T();
    chunk.SetChunk(inner);

    return true;
  }

  //Only use this helper when a single isn't expected to fail!
  protected T? ExtractChunkUnchecked<T>(int index = -1) where T : ChunkBase, new()
  {
    var helper = new T();

    // The helper instance exists only to read ChunkName; a missing chunk gives null.
    return TryExtractChunk<T>(helper.ChunkName, index, out var chunk) ? chunk : null;
  }

  protected IEnumerable<T> ExtractChunkCollection<T>(int count, string key) where T : ChunkBase, new()
  {
    if (count <= 0)
    {
      return [];
    }

    var chunks = new List<T>(count);

    var i = 0;

    // Count only handles the empty case and sizes the list. Reading covers indices 0, 1, 2… until
    // one is missing, so with count 3 and chunks at 0–4, five are returned.
    while (TryExtractChunk(key, i, out T? c))
    {
      if (i != chunks.Count)
      {
        throw new ArgumentException("Chunk collection index mismatch!");
      }

      chunks.Add(c!);
      i++;
    }

    return chunks;
  }

  protected IEnumerable<T> ExtractChunkCollection<T>(int count) where T : ChunkBase, new()
  {
    if (count <= 0)
    {
      return [];
    }

    var helper = new T();

    return ExtractChunkCollection<T>(count, helper.ChunkName);
  }

  #endregion

  #region ItemCollection

  protected bool TryExtractItem(string name, out GH_IO.Types.GH_Item? item) =>
    TryExtractItem(name, -1, out item);

  protected bool TryExtractItem(string name, int index, out GH_IO.Types.GH_Item? item)
  {
    item = null;

    // The index must be below the item count across all names, so a high index can be unreachable
    // even when the item exists.
    if (_chunk.ItemCount == 0 | index >= _chunk.ItemCount)
    {
      return false;
    }

    item = _chunk.FindItem(name, index);

    if (item == null)
    {
      return false;
    }

    return true;
  }

  protected IEnumerable<T?> ExtractKeyedItemCollection<T>(string name, int count) =>
    ExtractItemCollection(name, count).Select(i => i.GetValue<T>());

  protected IEnumerable<GH_IO.Types.GH_Item?> ExtractItemCollection(string name, int count)
  {
    if (count <= 0)
    {
      return [];
    }

    var items = new List<GH_IO.Types.GH_Item>();

    // The list's current length is the next index to read, so reading stops at the first gap from
    // 0.
    while (TryExtractItem(name, items.Count, out var i))
    {
      items.Add(i!);
    }

    return items;
  }

  #endregion

  #endregion

  #endregion

  #region Fields

  /// <summary>
  /// This field is the one piece of state every helper shares; it is reassigned only by the
  /// constructors, SetChunk and InitializeFrom.
  /// </summary>
  protected GH_Chunk _chunk;

  #endregion

  #region Methods

  public override bool Equals(object? obj)
  {
    if (obj is not ChunkBase that)
    {
      return false;
    }

    // Two wrappers are equal when their underlying chunks compare equal via IsEqualTo, whatever
    // their concrete types.
    return _chunk.IsEqualTo(that._chunk);
  }

  #endregion

}
