// Stand-in for McNeel's Grasshopper (host program, not available here): the canvas control; it paints no objects itself, only its tag artists, channel by channel.
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI.Canvas.TagArtists;
using Grasshopper.Kernel;

namespace Grasshopper.GUI.Canvas
{
    public enum GH_CanvasChannel
    {
        Background,
        Groups,
        Wires,
        Objects,
        Overlay
    }

    public class GH_CanvasDocumentChangedEventArgs : EventArgs
    {
        internal GH_CanvasDocumentChangedEventArgs(GH_Document oldDocument, GH_Document newDocument)
        {
            OldDocument = oldDocument;
            NewDocument = newDocument;
        }

        public GH_Document OldDocument { get; }

        public GH_Document NewDocument { get; }
    }

    public class GH_Canvas : Control
    {
        public delegate void DocumentChangedEventHandler(GH_Canvas sender, GH_CanvasDocumentChangedEventArgs e);

        private readonly List<IGH_TagArtist> _tagArtists = new List<IGH_TagArtist>();
        private GH_Document _document;

        public GH_Canvas()
        {
            DoubleBuffered = true;
            BackColor = Color.FromArgb(212, 208, 200);
            Viewport = new GH_Viewport(this);
            Painter = new GH_Painter(this);
        }

        public event DocumentChangedEventHandler DocumentChanged;

        public GH_Document Document
        {
            get { return _document; }
            set
            {
                if (_document == value)
                {
                    return;
                }
                var oldDocument = _document;
                _document = value;
                DocumentChanged?.Invoke(this, new GH_CanvasDocumentChangedEventArgs(oldDocument, value));
                Invalidate();
            }
        }

        public GH_Viewport Viewport { get; }

        public GH_Painter Painter { get; }

        // The graphics being painted on, in canvas coordinates; null outside painting.
        public Graphics Graphics { get; private set; }

        public void AddTagArtist(IGH_TagArtist artist)
        {
            if (artist != null && !_tagArtists.Contains(artist))
            {
                _tagArtists.Add(artist);
            }
        }

        public void RemoveTagArtist(IGH_TagArtist artist)
        {
            _tagArtists.Remove(artist);
        }

        // With a document on the canvas, each tag artist paints once per channel, in channel order.
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_document == null)
            {
                return;
            }
            var state = e.Graphics.Save();
            e.Graphics.ScaleTransform(Viewport.Zoom, Viewport.Zoom);
            e.Graphics.TranslateTransform(-Viewport.Target.X, -Viewport.Target.Y);
            Graphics = e.Graphics;
            try
            {
                foreach (GH_CanvasChannel channel in Enum.GetValues(typeof(GH_CanvasChannel)))
                {
                    foreach (var artist in _tagArtists.ToList())
                    {
                        artist.Paint(this, channel);
                    }
                }
            }
            finally
            {
                Graphics = null;
                e.Graphics.Restore(state);
            }
        }
    }
}
