/*
 * Extension helpers that move plain .NET values in and out of GH_IO chunk storage.
 * TryConvertToGHType maps a CLR type to a GH_Types tag. AddItem uses that tag to pick the matching
 * typed setter on a chunk, and GetValue reads an item back only when its tag and the requested
 * type agree. TryAppendChunk copies one chunk into another under a free index, renumbering the
 * source through the reflected SetIndex when its index is taken or would leave a gap. IsEqualTo
 * compares two chunk trees recursively, and the IndexKey overloads forward a key's name and index
 * to the existing GH_Chunk lookups.
 */
using GH_IO.Serialization;
using GH_IO.Types;
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace SELNEVO.IO.Hopper.Data.Chunks;

internal static class ChunkExtensions
{
    #region GH_Item
    /// <summary>
    /// Reads an item's stored object as T only when the item's type tag pairs with exactly that T,
    /// with no widening or conversion. Any mismatch, or a tag not listed below, falls through to
    /// default(T). For example, an item tagged gh_int32 read as GetValue&lt;long&gt;() yields 0,
    /// and read as GetValue&lt;int?&gt;() yields null, because typeof(int?) is not typeof(int) even
    /// though TryConvertToGHType accepts nullable types.
    /// </summary>
    internal static T GetValue<T>(this GH_Item item)
    {
        // Because the result starts at default, callers cannot tell a failed match from a stored
        // zero, false or null; check item.Type first when that difference matters.
        T val = default;
        switch (item.Type)
        {
            case GH_Types.gh_bool:
                if (typeof(T) == typeof(bool))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_byte:
                if (typeof(T) == typeof(byte))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_int32:
                if (typeof(T) == typeof(int))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_int64:
                if (typeof(T) == typeof(long))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_single:
                if (typeof(T) == typeof(float))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_double:
                if (typeof(T) == typeof(double))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_decimal:
                if (typeof(T) == typeof(decimal))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_date:
                if (typeof(T) == typeof(DateTime))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_guid:
                if (typeof(T) == typeof(Guid))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_string:
                if (typeof(T) == typeof(string))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_byte_array:
                if (typeof(T) == typeof(byte[]))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_double_array:
                if (typeof(T) == typeof(double[]))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_point:
                if (typeof(T) == typeof(Point))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_pointf:
                if (typeof(T) == typeof(PointF))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_size:
                if (typeof(T) == typeof(Size))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_sizef:
                if (typeof(T) == typeof(SizeF))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_rectangle:
                if (typeof(T) == typeof(Rectangle))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_rectanglef:
                if (typeof(T) == typeof(RectangleF))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_colour:
                if (typeof(T) == typeof(Color))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_bitmap:
                if (typeof(T) == typeof(Bitmap))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_point2d:
                if (typeof(T) == typeof(GH_Point2D))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_point3d:
                if (typeof(T) == typeof(GH_Point3D))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_point4d:
                if (typeof(T) == typeof(GH_Point4D))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_interval1d:
                if (typeof(T) == typeof(GH_Interval1D))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_interval2d:
                if (typeof(T) == typeof(GH_Interval2D))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_line:
                if (typeof(T) == typeof(GH_Line))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_boundingbox:
                if (typeof(T) == typeof(GH_BoundingBox))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_plane:
                if (typeof(T) == typeof(GH_Plane))
                    val = (T)item.InternalData;
                break;
            case GH_Types.gh_version:
                if (typeof(T) == typeof(GH_Version))
                    val = (T)item.InternalData;
                break;
        }
        return val;
    }
    #endregion
    #region GH_Chunk
    /// <summary>
    /// Creates a child of chunk named like other and copies other's values into it. Returns false
    /// when chunk is null or carries neither a name nor an index. When other's index is free and
    /// either it is 0 or its predecessor exists, the child takes that index unchanged. Otherwise
    /// the child goes directly after the highest existing index of that name, and other itself is
    /// renumbered to match.
    /// </summary>
    internal static bool TryAppendChunk(this GH_Chunk chunk, GH_Chunk other)
    {
        if (chunk is null) { return false; }
        if (!chunk.HasName && !chunk.HasIndex)
            return false;

        GH_Chunk actual;
        // Two cases force renumbering: a gap, where other.Index is above 0 but index minus one is
        // missing, and a collision, where other.Index is already used. Example: with children
        // "Param" 0 and 1, other "Param" 1 collides. With ChunkCount 2, max is 3, so the scan
        // checks 3 and 2, finds 1, and creates "Param" 2.
        if ((other.Index > 0 && !chunk.ChunkExists(other.Name, other.Index - 1))
            || chunk.ChunkExists(other.Name, other.Index))
        {
            // The scan starts at whichever is larger, other's index or one past the child count,
            // so it covers the requested slot as well as every index a dense numbering of the
            // children could reach.
            var max = Math.Max(other.Index, chunk.ChunkCount + 1);
            var next = other.Index;
            var found = false;
            for (int i = max; i >= 0; i--)
            {
                next = i;
                if (chunk.ChunkExists(other.Name, i))
                {
                    found = true;
                    break;
                }
            }

            // Reached when no child of that name exists at any scanned index. For example, other
            // asks for index 3 of a name the chunk does not contain yet. This case throws instead
            // of returning false.
            if (!found)
                throw new ArgumentException("Invalid chunk iterator!");

            // next + 1 is one past the highest existing index found, so the new child extends the
            // run without replacing any existing child.
            actual = chunk.CreateChunk(other.Name, next + 1) as GH_Chunk;
            // Writes the new index back into other through reflection, so the caller's chunk
            // matches where its copy now lives; other is changed even though it is only the
            // source.
            other.SetIndex(next + 1);
        }
        else
        {
            actual = chunk.CreateChunk(other.Name, other.Index) as GH_Chunk;
        }

        // Fills the newly created child from other; the branches above decide only which index it
        // sits at.
        actual.CopyValuesFromChunk(other);

        return true;
    }
    /// <summary>
    /// Hands the work to the ChunkBase's own TryAppendToChunk with chunk as the target, and returns
    /// its result unchanged.
    /// </summary>
    internal static bool TryAppendChunk(this GH_Chunk chunk, ChunkBase other)
        => other.TryAppendToChunk(chunk);

    /// <summary>
    /// Maps a CLR type to the GH_Types tag whose setter AddItem will call. Returns false and leaves
    /// ghType at its default for any type not listed.
    /// </summary>
    internal static bool TryConvertToGHType(this Type type, out GH_Types ghType)
    {
        // Nullable<T> is unwrapped first, so int? maps to gh_int32 just as int does.
        var nullable = Nullable.GetUnderlyingType(type);
        if (nullable != null) { type = nullable; }

        ghType = default;
        var converted = false;
        // Matching uses the full type name from ToString, so only these exact types match; a class
        // derived from Bitmap, for instance, has a different name and returns false.
        switch (type.ToString())
        {
            case "System.Boolean":
                ghType = GH_Types.gh_bool;
                converted = true;
                break;
            case "System.Byte":
                ghType = GH_Types.gh_byte;
                converted = true;
                break;
            case "System.Int32":
                ghType = GH_Types.gh_int32;
                converted = true;
                break;
            case "System.Int64":
                ghType = GH_Types.gh_int64;
                converted = true;
                break;
            case "System.Single":
                ghType = GH_Types.gh_single;
                converted = true;
                break;
            case "System.Double":
                ghType = GH_Types.gh_double;
                converted = true;
                break;
            case "System.Decimal":
                ghType = GH_Types.gh_decimal;
                converted = true;
                break;
            case "System.DateTime":
                ghType = GH_Types.gh_date;
                converted = true;
                break;
            case "System.Guid":
                ghType = GH_Types.gh_guid;
                converted = true;
                break;
            case "System.String":
                ghType = GH_Types.gh_string;
                converted = true;
                break;
            case "System.Byte[]":
                ghType = GH_Types.gh_byte_array;
                converted = true;
                break;
            case "System.Double[]":
                ghType = GH_Types.gh_double_array;
                converted = true;
                break;
            case "System.Drawing.Point":
                ghType = GH_Types.gh_point;
                converted = true;
                break;
            case "System.Drawing.PointF":
                ghType = GH_Types.gh_pointf;
                converted = true;
                break;
            case "System.Drawing.Size":
                ghType = GH_Types.gh_size;
                converted = true;
                break;
            case "System.Drawing.SizeF":
                ghType = GH_Types.gh_sizef;
                converted = true;
                break;
            case "System.Drawing.Rectangle":
                ghType = GH_Types.gh_rectangle;
                converted = true;
                break;
            case "System.Drawing.RectangleF":
                ghType = GH_Types.gh_rectanglef;
                converted = true;
                break;
            case "System.Drawing.Color":
                ghType = GH_Types.gh_colour;
                converted = true;
                break;
            case "System.Drawing.Bitmap":
                ghType = GH_Types.gh_bitmap;
                converted = true;
                break;
            case "GH_IO.Types.GH_Point2D":
                ghType = GH_Types.gh_point2d;
                converted = true;
                break;
            case "GH_IO.Types.GH_Point3D":
                ghType = GH_Types.gh_point3d;
                converted = true;
                break;
            case "GH_IO.Types.GH_Point4D":
                ghType = GH_Types.gh_point4d;
                converted = true;
                break;
            case "GH_IO.Types.GH_Interval1D":
                ghType = GH_Types.gh_interval1d;
                converted = true;
                break;
            case "GH_IO.Types.GH_Interval2D":
                ghType = GH_Types.gh_interval2d;
                converted = true;
                break;
            case "GH_IO.Types.GH_Line":
                ghType = GH_Types.gh_line;
                converted = true;
                break;
            case "GH_IO.Types.GH_BoundingBox":
                ghType = GH_Types.gh_boundingbox;
                converted = true;
                break;
            case "GH_IO.Types.GH_Plane":
                ghType = GH_Types.gh_plane;
                converted = true;
                break;
            case "GH_IO.Types.GH_Version":
                ghType = GH_Types.gh_version;
                converted = true;
                break;
        }

        return converted;
    }
    /// <summary>
    /// These three forward an IndexKey's Key and Index to the GH_Chunk overloads taking a name and
    /// an index, so callers can pass one key value.
    /// </summary>
    internal static bool ItemExists(this GH_Chunk chunk, IndexKey key)
        => chunk.ItemExists(key.Key, key.Index);
    internal static GH_Item FindItem(this GH_Chunk chunk, IndexKey key)
        => chunk.FindItem(key.Key, key.Index);
    internal static bool RemoveItem(this GH_Chunk chunk, IndexKey key)
        => chunk.RemoveItem(key.Key, key.Index);
    /// <summary>
    /// Name-only form; it passes -1 as the index to the indexed overload below.
    /// </summary>
    internal static bool AddItem<T>(this GH_Chunk chunk, T value, string name)
        => AddItem(chunk, value, name, -1);
    /// <summary>
    /// Stores value under name and index with the typed setter chosen from the static type T, not
    /// the runtime type of value. Returns false without touching chunk when T has no GH_Types
    /// mapping, and true after any mapped setter runs.
    /// </summary>
    internal static bool AddItem<T>(this GH_Chunk chunk, T value, string name, int index)
    {
        var converted = TryConvertToGHType(typeof(T), out var ghType);
        if (!converted) { return false; }

        switch (ghType)
        {
            case GH_Types.empty:
                return false;
            case GH_Types.gh_bool:
                // Each cast goes through object because C# will not convert a generic T straight
                // to a concrete type. Boxing then casting succeeds since the tag ensures T is that
                // type or its nullable form.
                chunk.SetBoolean(name, index, (bool)(object)value);
                break;
            case GH_Types.gh_byte:
                chunk.SetByte(name, index, (byte)(object)value);
                break;
            case GH_Types.gh_int32:
                chunk.SetInt32(name, index, (int)(object)value);
                break;
            case GH_Types.gh_int64:
                chunk.SetInt64(name, index, (long)(object)value);
                break;
            case GH_Types.gh_single:
                chunk.SetSingle(name, index, (float)(object)value);
                break;
            case GH_Types.gh_double:
                chunk.SetDouble(name, index, (double)(object)value);
                break;
            case GH_Types.gh_decimal:
                chunk.SetDecimal(name, index, (decimal)(object)value);
                break;
            case GH_Types.gh_date:
                chunk.SetDate(name, index, (DateTime)(object)value);
                break;
            case GH_Types.gh_guid:
                chunk.SetGuid(name, index, (Guid)(object)value);
                break;
            case GH_Types.gh_string:
                chunk.SetString(name, index, (string)(object)value);
                break;
            case GH_Types.gh_byte_array:
                chunk.SetByteArray(name, index, (byte[])(object)value);
                break;
            case GH_Types.gh_double_array:
                chunk.SetDoubleArray(name, index, (double[])(object)value);
                break;
            case GH_Types.gh_point:
                chunk.SetDrawingPoint(name, index, (Point)(object)value);
                break;
            case GH_Types.gh_pointf:
                chunk.SetDrawingPointF(name, index, (PointF)(object)value);
                break;
            case GH_Types.gh_size:
                chunk.SetDrawingSize(name, index, (Size)(object)value);
                break;
            case GH_Types.gh_sizef:
                chunk.SetDrawingSizeF(name, index, (SizeF)(object)value);
                break;
            case GH_Types.gh_rectangle:
                chunk.SetDrawingRectangle(name, index, (Rectangle)(object)value);
                break;
            case GH_Types.gh_rectanglef:
                chunk.SetDrawingRectangleF(name, index, (RectangleF)(object)value);
                break;
            case GH_Types.gh_colour:
                chunk.SetDrawingColor(name, index, (Color)(object)value);
                break;
            case GH_Types.gh_bitmap:
                chunk.SetDrawingBitmap(name, index, (Bitmap)(object)value);
                break;
            case GH_Types.gh_point2d:
                chunk.SetPoint2D(name, index, (GH_Point2D)(object)value);
                break;
            case GH_Types.gh_point3d:
                chunk.SetPoint3D(name, index, (GH_Point3D)(object)value);
                break;
            case GH_Types.gh_point4d:
                chunk.SetPoint4D(name, index, (GH_Point4D)(object)value);
                break;
            case GH_Types.gh_interval1d:
                chunk.SetInterval1D(name, index, (GH_Interval1D)(object)value);
                break;
            case GH_Types.gh_interval2d:
                chunk.SetInterval2D(name, index, (GH_Interval2D)(object)value);
                break;
            case GH_Types.gh_line:
                chunk.SetLine(name, index, (GH_Line)(object)value);
                break;
            case GH_Types.gh_boundingbox:
                chunk.SetBoundingBox(name, index, (GH_BoundingBox)(object)value);
                break;
            case GH_Types.gh_plane:
                chunk.SetPlane(name, index, (GH_Plane)(object)value);
                break;
            case GH_Types.gh_version:
                chunk.SetVersion(name, index, (GH_Version)(object)value);
                break;
        }

        return true;
    }
    #endregion

    #region IChunk
    /// <summary>
    /// Two chunks count as equal when they share name, index, item count and child count. Their
    /// items' stored data must also match pairwise in order, and their children must be equal
    /// recursively in order.
    /// </summary>
    internal static bool IsEqualTo(this GH_Chunk chunk, GH_Chunk other)
    {
        // XOR is true when exactly one side is null, which is unequal; the next check treats both
        // null as equal.
        if ((chunk is null) ^ (other is null))
        {
            return false;
        }
        if ((chunk is null) && (other is null))
        {
            return true;
        }

        if (chunk.Name != other.Name)
            return false;
        if (chunk.Index != other.Index)
            return false;

        // Counts are checked before zipping because Zip stops at the shorter sequence and would
        // otherwise ignore extra items or children.
        if (chunk.ItemCount != other.ItemCount)
            return false;
        if (chunk.ChunkCount != other.ChunkCount)
            return false;

        foreach ((var l, var r) in
            chunk.Items.Zip(other.Items, (l, r) => (l, r)))
        {
            // StructuralEqualityComparer compares arrays element by element, so two byte[] or
            // double[] items with the same contents are equal even as separate array objects;
            // other values fall back to Equals. Only InternalData is compared here, not the items'
            // names or indices.
            if (!StructuralComparisons.StructuralEqualityComparer.Equals(l.InternalData, r.InternalData))
                return false;
        }
        foreach ((var l, var r) in
            chunk.Chunks.Zip(other.Chunks, (l, r) => (l as GH_Chunk, r as GH_Chunk)))
        {
            // Recursion descends the whole child tree, pairing children by position.
            if (!l.IsEqualTo(r))
                return false;
        }

        return true;
    }
    /// <summary>
    /// Reflected handle to GH_Chunk's non-public m_index field, looked up once when this class is
    /// first used. GetField yields null if no such field exists, and SetValue on it would then
    /// throw.
    /// </summary>
    private static FieldInfo _privateChunkIndex =
        typeof(GH_Chunk).GetField("m_index", BindingFlags.Instance | BindingFlags.NonPublic);
    /// <summary>
    /// Overwrites a chunk's index in place by writing the reflected field directly; TryAppendChunk
    /// uses it to renumber the source chunk after picking a free slot.
    /// </summary>
    internal static void SetIndex(this GH_Chunk chunk, int index)
        => _privateChunkIndex.SetValue(chunk, index);
    #endregion
}
