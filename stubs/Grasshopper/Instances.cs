// Stand-in for McNeel's Grasshopper (host program, not available here): the static access point to the running editor, canvas and document server.
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace Grasshopper
{
    public static class Instances
    {
        public delegate void CanvasCreatedEventHandler(GH_Canvas canvas);

        public static event CanvasCreatedEventHandler CanvasCreated;

        public static GH_Canvas ActiveCanvas { get; private set; }

        public static GH_DocumentEditor DocumentEditor { get; private set; }

        // The server exists as soon as Grasshopper is loaded, so it is never null here.
        public static GH_DocumentServer DocumentServer { get; } = new GH_DocumentServer();

        // The stand-in has no component server: it counts as loaded once the editor is up.
        public static bool IsComponentServer => DocumentEditor != null;

        public static bool IsDocumentServer => DocumentServer != null;

        public static bool IsDocumentEditor => DocumentEditor != null;

        public static void RedrawCanvas()
        {
            ActiveCanvas?.Refresh();
        }

        // What Grasshopper does at start-up (the host calls it): creates the editor with its canvas once,
        // raises CanvasCreated and shows the window. Later calls show the existing editor.
        public static GH_DocumentEditor ShowDocumentEditor()
        {
            if (DocumentEditor == null)
            {
                var editor = new GH_DocumentEditor();
                DocumentEditor = editor;
                ActiveCanvas = editor.Canvas;
                CanvasCreated?.Invoke(editor.Canvas);
            }
            DocumentEditor.Show();
            return DocumentEditor;
        }
    }
}
