// Stand-in for McNeel's Grasshopper (host program, not available here): tag artists paint over the canvas, once per channel.
namespace Grasshopper.GUI.Canvas.TagArtists
{
    public interface IGH_TagArtist
    {
        void Paint(GH_Canvas canvas, GH_CanvasChannel channel);
    }

    public abstract class GH_TagArtist : IGH_TagArtist
    {
        protected GH_TagArtist(Guid id)
        {
            ID = id;
        }

        public Guid ID { get; }

        public abstract void Paint(GH_Canvas canvas, GH_CanvasChannel channel);
    }
}
