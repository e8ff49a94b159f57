// Stand-in for McNeel's GH_IO (not available here): a named, indexed node of an archive holding typed
// items and child chunks, both kept in insertion order.
//
// Rules of this stand-in:
// - Name "" (or null) means "no name" (HasName false); any index below 0 is stored as -1 and means
//   "no index" (HasIndex false).
// - Names are compared case-insensitively (ordinal); the stored casing is kept.
// - (name, index) overloads match exactly that name and index.
// - name-only overloads match any chunk/item of that name: the one with index -1 if there is one,
//   otherwise the first in order. Exists(name) is true exactly when Find(name) would find something,
//   and Remove(name) removes that one element only.
// - Setters replace an item with the same name and index in place, otherwise they append.

using System.Drawing;
using GH_IO.Types;

namespace GH_IO.Serialization
{
    /// <summary>
    /// Unlike GH_IO's GH_Chunk, this stub has no typed getters such as GetInt32 or GetString, so
    /// values are read through FindItem(name, index).InternalData.
    /// </summary>
    public class GH_Chunk : GH_IReader, GH_IWriter
    {
        private string m_name;

        // Kept under this exact name: callers set it by reflection.
        private int m_index;

        private readonly List<GH_Item> m_items = new List<GH_Item>();

        private readonly List<GH_Chunk> m_chunks = new List<GH_Chunk>();

        internal GH_Chunk(string name, int index)
        {
            m_name = name ?? string.Empty;
            m_index = index < 0 ? -1 : index;
        }

        public string Name => m_name;

        public int Index => m_index;

        public bool HasName => m_name.Length > 0;

        public bool HasIndex => m_index >= 0;

        public List<GH_Item> Items => m_items;

        public int ItemCount => m_items.Count;

        public IReadOnlyList<GH_IChunk> Chunks => m_chunks;

        public int ChunkCount => m_chunks.Count;

        public override string ToString() => HasIndex ? $"{m_name}[{m_index}]" : m_name;

        #region Items

        public bool ItemExists(string name) => IndexOfItem(name) >= 0;

        public bool ItemExists(string name, int index) => IndexOfItem(name, index) >= 0;

        public GH_Item FindItem(string name, int index)
        {
            var i = IndexOfItem(name, index);
            return i < 0 ? null : m_items[i];
        }

        public bool RemoveItem(string name) => RemoveItemAt(IndexOfItem(name));

        public bool RemoveItem(string name, int index) => RemoveItemAt(IndexOfItem(name, index));

        private bool RemoveItemAt(int i)
        {
            if (i < 0)
            {
                return false;
            }

            m_items.RemoveAt(i);
            return true;
        }

        private int IndexOfItem(string name)
        {
            var i = IndexOfItem(name, -1);
            return i >= 0 ? i : m_items.FindIndex(item => SameName(item.Name, name));
        }

        private int IndexOfItem(string name, int index)
        {
            index = index < 0 ? -1 : index;
            return m_items.FindIndex(item => item.Index == index && SameName(item.Name, name));
        }

        internal void SetItem(string name, int index, GH_Types type, object data)
        {
            var item = new GH_Item(name, index, type, data);
            var i = IndexOfItem(item.Name, item.Index);
            if (i >= 0)
            {
                m_items[i] = item;
            }
            else
            {
                m_items.Add(item);
            }
        }

        /// <summary>
        /// GH_IO also offers each setter with only a name. This stub has just the overloads that
        /// take an index.
        /// </summary>
        public void SetBoolean(string name, int index, bool value) => SetItem(name, index, GH_Types.gh_bool, value);

        public void SetByte(string name, int index, byte value) => SetItem(name, index, GH_Types.gh_byte, value);

        public void SetInt32(string name, int index, int value) => SetItem(name, index, GH_Types.gh_int32, value);

        public void SetInt64(string name, int index, long value) => SetItem(name, index, GH_Types.gh_int64, value);

        public void SetSingle(string name, int index, float value) => SetItem(name, index, GH_Types.gh_single, value);

        public void SetDouble(string name, int index, double value) => SetItem(name, index, GH_Types.gh_double, value);

        public void SetDecimal(string name, int index, decimal value) => SetItem(name, index, GH_Types.gh_decimal, value);

        public void SetDate(string name, int index, DateTime value) => SetItem(name, index, GH_Types.gh_date, value);

        public void SetGuid(string name, int index, Guid value) => SetItem(name, index, GH_Types.gh_guid, value);

        public void SetString(string name, int index, string value) => SetItem(name, index, GH_Types.gh_string, value);

        public void SetByteArray(string name, int index, byte[] value) => SetItem(name, index, GH_Types.gh_byte_array, value);

        public void SetDoubleArray(string name, int index, double[] value) => SetItem(name, index, GH_Types.gh_double_array, value);

        public void SetDrawingPoint(string name, int index, Point value) => SetItem(name, index, GH_Types.gh_point, value);

        public void SetDrawingPointF(string name, int index, PointF value) => SetItem(name, index, GH_Types.gh_pointf, value);

        public void SetDrawingSize(string name, int index, Size value) => SetItem(name, index, GH_Types.gh_size, value);

        public void SetDrawingSizeF(string name, int index, SizeF value) => SetItem(name, index, GH_Types.gh_sizef, value);

        public void SetDrawingRectangle(string name, int index, Rectangle value) => SetItem(name, index, GH_Types.gh_rectangle, value);

        public void SetDrawingRectangleF(string name, int index, RectangleF value) => SetItem(name, index, GH_Types.gh_rectanglef, value);

        // Stored as plain ARGB (a named colour becomes unnamed), so the value equals its round trip.
        public void SetDrawingColor(string name, int index, Color value) => SetItem(name, index, GH_Types.gh_colour, Color.FromArgb(value.ToArgb()));

        public void SetDrawingBitmap(string name, int index, Bitmap value) => SetItem(name, index, GH_Types.gh_bitmap, value);

        public void SetPoint2D(string name, int index, GH_Point2D value) => SetItem(name, index, GH_Types.gh_point2d, value);

        public void SetPoint3D(string name, int index, GH_Point3D value) => SetItem(name, index, GH_Types.gh_point3d, value);

        public void SetPoint4D(string name, int index, GH_Point4D value) => SetItem(name, index, GH_Types.gh_point4d, value);

        public void SetInterval1D(string name, int index, GH_Interval1D value) => SetItem(name, index, GH_Types.gh_interval1d, value);

        public void SetInterval2D(string name, int index, GH_Interval2D value) => SetItem(name, index, GH_Types.gh_interval2d, value);

        public void SetLine(string name, int index, GH_Line value) => SetItem(name, index, GH_Types.gh_line, value);

        public void SetBoundingBox(string name, int index, GH_BoundingBox value) => SetItem(name, index, GH_Types.gh_boundingbox, value);

        public void SetPlane(string name, int index, GH_Plane value) => SetItem(name, index, GH_Types.gh_plane, value);

        public void SetVersion(string name, int index, GH_Version value) => SetItem(name, index, GH_Types.gh_version, value);

        #endregion

        #region Chunks

        public bool ChunkExists(string name) => IndexOfChunk(name) >= 0;

        public bool ChunkExists(string name, int index) => IndexOfChunk(name, index) >= 0;

        /// <summary>The child of that name (index -1 preferred, else the first); null if there is none.</summary>
        public GH_IReader FindChunk(string name)
        {
            var i = IndexOfChunk(name);
            return i < 0 ? null : m_chunks[i];
        }

        /// <summary>The child of that name and index; null if there is none.</summary>
        public GH_IReader FindChunk(string name, int index)
        {
            var i = IndexOfChunk(name, index);
            return i < 0 ? null : m_chunks[i];
        }

        /// <summary>Appends a new empty child chunk (index -1) and returns it.</summary>
        public GH_IWriter CreateChunk(string name) => CreateChunk(name, -1);

        /// <summary>Appends a new empty child chunk and returns it, even if one of that name and index exists.</summary>
        public GH_IWriter CreateChunk(string name, int index)
        {
            var chunk = new GH_LooseChunk(name, index);
            m_chunks.Add(chunk);
            return chunk;
        }

        public bool RemoveChunk(string name) => RemoveChunkAt(IndexOfChunk(name));

        public bool RemoveChunk(string name, int index) => RemoveChunkAt(IndexOfChunk(name, index));

        private bool RemoveChunkAt(int i)
        {
            if (i < 0)
            {
                return false;
            }

            m_chunks.RemoveAt(i);
            return true;
        }

        private int IndexOfChunk(string name)
        {
            var i = IndexOfChunk(name, -1);
            return i >= 0 ? i : m_chunks.FindIndex(chunk => SameName(chunk.m_name, name));
        }

        private int IndexOfChunk(string name, int index)
        {
            index = index < 0 ? -1 : index;
            return m_chunks.FindIndex(chunk => chunk.m_index == index && SameName(chunk.m_name, name));
        }

        internal void AddChunk(GH_Chunk chunk) => m_chunks.Add(chunk);

        internal void RemoveChunkInstance(GH_Chunk chunk) => m_chunks.Remove(chunk);

        #endregion

        /// <summary>
        /// Deep-copies the items and child chunks of <paramref name="other"/> into this chunk. Items replace
        /// items of the same name and index; child chunks are appended after the existing ones. The name and
        /// index of this chunk are kept. Arrays and bitmaps are cloned.
        /// </summary>
        public void CopyValuesFromChunk(GH_Chunk other)
        {
            if (other is null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            if (ReferenceEquals(other, this))
            {
                return;
            }

            foreach (var item in other.m_items.ToArray())
            {
                SetItem(item.Name, item.Index, item.Type, CloneData(item.InternalData));
            }

            foreach (var child in other.m_chunks.ToArray())
            {
                var copy = new GH_LooseChunk(child.m_name, child.m_index);
                copy.CopyValuesFromChunk(child);
                m_chunks.Add(copy);
            }
        }

        private static object CloneData(object data)
        {
            switch (data)
            {
                case byte[] bytes:
                    return bytes.Clone();
                case double[] doubles:
                    return doubles.Clone();
                case Bitmap bitmap:
                    return bitmap.Clone();
                default:
                    return data;
            }
        }

        private static bool SameName(string stored, string wanted)
            => string.Equals(stored, wanted ?? string.Empty, StringComparison.OrdinalIgnoreCase);
    }
}
