// Stand-in for McNeel's GH_IO (not available here): our own binary format (NOT Grasshopper's).
//
// Layout (little endian, strings as BinaryWriter writes them: UTF-8 with a 7-bit encoded length):
//   header : "BHGHIO" (6 ASCII bytes), format version (byte, 1), has-root flag (byte 0/1)
//   chunk  : name (string), index (int32), item count (int32), items, child count (int32), chunks
//   item   : name (string), index (int32), type (byte, GH_Types), value
//   value  : fixed-size fields per type; string = present flag (byte) + string; byte[], double[] and
//            bitmap (PNG bytes) = length (int32, -1 for null) + data; DateTime = ticks (int64) + kind (byte);
//            decimal = its four int32 bits; Color = ARGB (int32); Guid = 16 bytes.

using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using GH_IO.Types;

namespace GH_IO.Serialization
{
    internal static class GH_BinaryFormat
    {
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("BHGHIO");

        private const byte FormatVersion = 1;

        internal static byte[] Write(GH_Chunk root)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
                {
                    writer.Write(Magic);
                    writer.Write(FormatVersion);
                    writer.Write(root != null);
                    if (root != null)
                    {
                        WriteChunk(writer, root);
                    }
                }

                return stream.ToArray();
            }
        }

        /// <summary>False for bytes that are not data of our format.</summary>
        internal static bool TryRead(byte[] bytes, out GH_Chunk root)
        {
            root = null;
            try
            {
                using (var reader = new BinaryReader(new MemoryStream(bytes, false), Encoding.UTF8))
                {
                    if (!reader.ReadBytes(Magic.Length).SequenceEqual(Magic) || reader.ReadByte() != FormatVersion)
                    {
                        return false;
                    }

                    root = reader.ReadBoolean() ? ReadChunk(reader) : null;
                    return true;
                }
            }
            catch (Exception)
            {
                // Truncated or corrupt data (including undecodable PNG bytes) is "not our format".
                return false;
            }
        }

        #region Writing

        private static void WriteChunk(BinaryWriter writer, GH_Chunk chunk)
        {
            writer.Write(chunk.Name);
            writer.Write(chunk.Index);

            writer.Write(chunk.ItemCount);
            foreach (var item in chunk.Items)
            {
                writer.Write(item.Name);
                writer.Write(item.Index);
                writer.Write((byte)item.Type);
                WriteValue(writer, item.Type, item.InternalData);
            }

            writer.Write(chunk.ChunkCount);
            foreach (GH_Chunk child in chunk.Chunks)
            {
                WriteChunk(writer, child);
            }
        }

        private static void WriteValue(BinaryWriter w, GH_Types type, object data)
        {
            switch (type)
            {
                case GH_Types.gh_bool:
                    w.Write((bool)data);
                    break;
                case GH_Types.gh_byte:
                    w.Write((byte)data);
                    break;
                case GH_Types.gh_int32:
                    w.Write((int)data);
                    break;
                case GH_Types.gh_int64:
                    w.Write((long)data);
                    break;
                case GH_Types.gh_single:
                    w.Write((float)data);
                    break;
                case GH_Types.gh_double:
                    w.Write((double)data);
                    break;
                case GH_Types.gh_decimal:
                    foreach (var bits in decimal.GetBits((decimal)data))
                    {
                        w.Write(bits);
                    }
                    break;
                case GH_Types.gh_date:
                    var date = (DateTime)data;
                    w.Write(date.Ticks);
                    w.Write((byte)date.Kind);
                    break;
                case GH_Types.gh_guid:
                    w.Write(((Guid)data).ToByteArray());
                    break;
                case GH_Types.gh_string:
                    w.Write(data != null);
                    if (data != null)
                    {
                        w.Write((string)data);
                    }
                    break;
                case GH_Types.gh_byte_array:
                    WriteBytes(w, (byte[])data);
                    break;
                case GH_Types.gh_double_array:
                    var doubles = (double[])data;
                    w.Write(doubles == null ? -1 : doubles.Length);
                    if (doubles != null)
                    {
                        foreach (var d in doubles)
                        {
                            w.Write(d);
                        }
                    }
                    break;
                case GH_Types.gh_point:
                    var point = (Point)data;
                    w.Write(point.X);
                    w.Write(point.Y);
                    break;
                case GH_Types.gh_pointf:
                    var pointF = (PointF)data;
                    w.Write(pointF.X);
                    w.Write(pointF.Y);
                    break;
                case GH_Types.gh_size:
                    var size = (Size)data;
                    w.Write(size.Width);
                    w.Write(size.Height);
                    break;
                case GH_Types.gh_sizef:
                    var sizeF = (SizeF)data;
                    w.Write(sizeF.Width);
                    w.Write(sizeF.Height);
                    break;
                case GH_Types.gh_rectangle:
                    var rect = (Rectangle)data;
                    w.Write(rect.X);
                    w.Write(rect.Y);
                    w.Write(rect.Width);
                    w.Write(rect.Height);
                    break;
                case GH_Types.gh_rectanglef:
                    var rectF = (RectangleF)data;
                    w.Write(rectF.X);
                    w.Write(rectF.Y);
                    w.Write(rectF.Width);
                    w.Write(rectF.Height);
                    break;
                case GH_Types.gh_colour:
                    w.Write(((Color)data).ToArgb());
                    break;
                case GH_Types.gh_bitmap:
                    WriteBytes(w, ToPng((Bitmap)data));
                    break;
                case GH_Types.gh_point2d:
                    var p2 = (GH_Point2D)data;
                    w.Write(p2.x);
                    w.Write(p2.y);
                    break;
                case GH_Types.gh_point3d:
                    WritePoint3D(w, (GH_Point3D)data);
                    break;
                case GH_Types.gh_point4d:
                    var p4 = (GH_Point4D)data;
                    w.Write(p4.x);
                    w.Write(p4.y);
                    w.Write(p4.z);
                    w.Write(p4.w);
                    break;
                case GH_Types.gh_interval1d:
                    WriteInterval(w, (GH_Interval1D)data);
                    break;
                case GH_Types.gh_interval2d:
                    var i2 = (GH_Interval2D)data;
                    WriteInterval(w, i2.u);
                    WriteInterval(w, i2.v);
                    break;
                case GH_Types.gh_line:
                    var line = (GH_Line)data;
                    WritePoint3D(w, line.a);
                    WritePoint3D(w, line.b);
                    break;
                case GH_Types.gh_boundingbox:
                    var box = (GH_BoundingBox)data;
                    WritePoint3D(w, box.min);
                    WritePoint3D(w, box.max);
                    break;
                case GH_Types.gh_plane:
                    var plane = (GH_Plane)data;
                    WritePoint3D(w, plane.origin);
                    WritePoint3D(w, plane.xaxis);
                    WritePoint3D(w, plane.yaxis);
                    break;
                case GH_Types.gh_version:
                    var version = (GH_Version)data;
                    w.Write(version.major);
                    w.Write(version.minor);
                    w.Write(version.revision);
                    break;
                default:
                    throw new InvalidOperationException($"Cannot serialise an item of type {type}.");
            }
        }

        private static void WriteBytes(BinaryWriter w, byte[] bytes)
        {
            w.Write(bytes == null ? -1 : bytes.Length);
            if (bytes != null)
            {
                w.Write(bytes);
            }
        }

        private static void WritePoint3D(BinaryWriter w, GH_Point3D p)
        {
            w.Write(p.x);
            w.Write(p.y);
            w.Write(p.z);
        }

        private static void WriteInterval(BinaryWriter w, GH_Interval1D i)
        {
            w.Write(i.a);
            w.Write(i.b);
        }

        private static byte[] ToPng(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        #endregion

        #region Reading

        private static GH_Chunk ReadChunk(BinaryReader reader)
        {
            var chunk = new GH_LooseChunk(reader.ReadString(), reader.ReadInt32());

            var itemCount = reader.ReadInt32();
            for (var i = 0; i < itemCount; i++)
            {
                var name = reader.ReadString();
                var index = reader.ReadInt32();
                var type = (GH_Types)reader.ReadByte();
                chunk.Items.Add(new GH_Item(name, index, type, ReadValue(reader, type)));
            }

            var chunkCount = reader.ReadInt32();
            for (var i = 0; i < chunkCount; i++)
            {
                chunk.AddChunk(ReadChunk(reader));
            }

            return chunk;
        }

        private static object ReadValue(BinaryReader r, GH_Types type)
        {
            switch (type)
            {
                case GH_Types.gh_bool:
                    return r.ReadBoolean();
                case GH_Types.gh_byte:
                    return r.ReadByte();
                case GH_Types.gh_int32:
                    return r.ReadInt32();
                case GH_Types.gh_int64:
                    return r.ReadInt64();
                case GH_Types.gh_single:
                    return r.ReadSingle();
                case GH_Types.gh_double:
                    return r.ReadDouble();
                case GH_Types.gh_decimal:
                    return new decimal(new[] { r.ReadInt32(), r.ReadInt32(), r.ReadInt32(), r.ReadInt32() });
                case GH_Types.gh_date:
                    return new DateTime(r.ReadInt64(), (DateTimeKind)r.ReadByte());
                case GH_Types.gh_guid:
                    return new Guid(r.ReadBytes(16));
                case GH_Types.gh_string:
                    return r.ReadBoolean() ? r.ReadString() : null;
                case GH_Types.gh_byte_array:
                    return ReadBytes(r);
                case GH_Types.gh_double_array:
                    var length = r.ReadInt32();
                    if (length == -1)
                    {
                        return null;
                    }
                    var doubles = new double[length];
                    for (var i = 0; i < length; i++)
                    {
                        doubles[i] = r.ReadDouble();
                    }
                    return doubles;
                case GH_Types.gh_point:
                    return new Point(r.ReadInt32(), r.ReadInt32());
                case GH_Types.gh_pointf:
                    return new PointF(r.ReadSingle(), r.ReadSingle());
                case GH_Types.gh_size:
                    return new Size(r.ReadInt32(), r.ReadInt32());
                case GH_Types.gh_sizef:
                    return new SizeF(r.ReadSingle(), r.ReadSingle());
                case GH_Types.gh_rectangle:
                    return new Rectangle(r.ReadInt32(), r.ReadInt32(), r.ReadInt32(), r.ReadInt32());
                case GH_Types.gh_rectanglef:
                    return new RectangleF(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case GH_Types.gh_colour:
                    return Color.FromArgb(r.ReadInt32());
                case GH_Types.gh_bitmap:
                    return FromPng(ReadBytes(r));
                case GH_Types.gh_point2d:
                    return new GH_Point2D(r.ReadDouble(), r.ReadDouble());
                case GH_Types.gh_point3d:
                    return ReadPoint3D(r);
                case GH_Types.gh_point4d:
                    return new GH_Point4D(r.ReadDouble(), r.ReadDouble(), r.ReadDouble(), r.ReadDouble());
                case GH_Types.gh_interval1d:
                    return ReadInterval(r);
                case GH_Types.gh_interval2d:
                    return new GH_Interval2D(ReadInterval(r), ReadInterval(r));
                case GH_Types.gh_line:
                    return new GH_Line(ReadPoint3D(r), ReadPoint3D(r));
                case GH_Types.gh_boundingbox:
                    return new GH_BoundingBox(ReadPoint3D(r), ReadPoint3D(r));
                case GH_Types.gh_plane:
                    return new GH_Plane(ReadPoint3D(r), ReadPoint3D(r), ReadPoint3D(r));
                case GH_Types.gh_version:
                    return new GH_Version(r.ReadInt32(), r.ReadInt32(), r.ReadInt32());
                default:
                    throw new InvalidDataException($"Unknown item type {(int)type}.");
            }
        }

        private static byte[] ReadBytes(BinaryReader r)
        {
            var length = r.ReadInt32();
            return length == -1 ? null : r.ReadBytes(length);
        }

        private static GH_Point3D ReadPoint3D(BinaryReader r) => new GH_Point3D(r.ReadDouble(), r.ReadDouble(), r.ReadDouble());

        private static GH_Interval1D ReadInterval(BinaryReader r) => new GH_Interval1D(r.ReadDouble(), r.ReadDouble());

        private static Bitmap FromPng(byte[] png)
        {
            if (png == null)
            {
                return null;
            }

            // GDI+ needs the stream of a decoded image kept open; copy into a bitmap that owns its pixels.
            using (var stream = new MemoryStream(png))
            using (var decoded = new Bitmap(stream))
            {
                return new Bitmap(decoded);
            }
        }

        #endregion
    }
}
