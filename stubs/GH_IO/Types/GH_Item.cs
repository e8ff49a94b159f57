// Stand-in for McNeel's GH_IO (not available here): one named, indexed, typed value of a chunk.
// Items are created by the GH_Chunk setters only.

namespace GH_IO.Types
{
    public class GH_Item
    {
        internal GH_Item(string name, int index, GH_Types type, object data)
        {
            Name = name ?? string.Empty;
            Index = index < 0 ? -1 : index;
            Type = type;
            InternalData = data;
        }

        public string Name { get; }

        /// <summary>-1 for a single item, 0..n for the elements of a list.</summary>
        public int Index { get; }

        public GH_Types Type { get; }

        /// <summary>The value, boxed as the exact CLR type of <see cref="Type"/> (may be null for strings, arrays, bitmaps).</summary>
        public object InternalData { get; }
    }
}
