// Stand-in for the Eto.Forms UI toolkit (no served package): the Eto.Drawing values the callers use; nothing is drawn.
using System.Reflection;

namespace Eto.Drawing
{
    public struct Size
    {
        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    public struct Point
    {
        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }
    }

    public class Bitmap
    {
        private readonly byte[] _data;

        /// <summary>
        /// The stream's bytes are only kept, not decoded as an image, unlike Eto, which reads the
        /// image data.
        /// </summary>
        public Bitmap(Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                _data = copy.ToArray();
            }
        }

        // Reads an embedded resource: first from the calling and entry assemblies, then from any loaded assembly.
        public static Bitmap FromResource(string resourceName)
        {
            var assemblies = new[] { Assembly.GetCallingAssembly(), Assembly.GetEntryAssembly() }
                .Concat(AppDomain.CurrentDomain.GetAssemblies())
                .Where(a => a != null && !a.IsDynamic)
                .Distinct();
            foreach (var assembly in assemblies)
            {
                if (!assembly.GetManifestResourceNames().Contains(resourceName))
                {
                    continue;
                }
                using (var stream = assembly.GetManifestResourceStream(resourceName))
                {
                    return new Bitmap(stream);
                }
            }
            throw new ArgumentException($"Embedded resource '{resourceName}' not found in any loaded assembly.", nameof(resourceName));
        }
    }

    public class Icon
    {
        /// <summary>
        /// Both arguments are ignored in this stub; Eto builds an icon frame from them.
        /// </summary>
        public Icon(float scale, Bitmap bitmap)
        {
        }
    }
}
