// Stand-in for McNeel's Grasshopper (host program, not available here): the editor window (a WinForms Form) with its main menu, canvas toolbar and canvas.
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.GUI
{
    public class GH_MenuStrip : MenuStrip
    {
    }

    // Controls[0] is a panel holding the canvas (Controls[0]) and the canvas toolbar (Controls[1]); Controls[1] is the main menu.
    public class GH_DocumentEditor : Form
    {
        internal GH_DocumentEditor()
        {
            Text = "Grasshopper";
            Size = new System.Drawing.Size(1200, 800);

            Canvas = new GH_Canvas { Dock = DockStyle.Fill };
            var canvasToolbar = new ToolStrip { Dock = DockStyle.Top };
            var canvasPanel = new Panel { Dock = DockStyle.Fill };
            canvasPanel.Controls.Add(Canvas);
            canvasPanel.Controls.Add(canvasToolbar);

            var menu = new GH_MenuStrip { Dock = DockStyle.Top };
            foreach (var header in new[] { "File", "Edit", "View", "Display", "Solution", "Help" })
            {
                menu.Items.Add(new ToolStripMenuItem(header));
            }

            Controls.Add(canvasPanel);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        internal GH_Canvas Canvas { get; }

        // Mono's WinForms has no Control.DeviceDpi; the stand-in reports the standard 96 dpi.
        public new int DeviceDpi => 96;

        // Saves the canvas document to its FilePath and clears its modified flag (raising ModifiedChanged).
        // False if there is no document or it has no file path yet.
        public bool ScriptAccess_SaveDocument()
        {
            var doc = Canvas.Document;
            if (doc == null || !doc.IsFilePathDefined)
            {
                return false;
            }
            var archive = new GH_Archive();
            if (!archive.AppendObject(doc, "Definition") || !archive.WriteToFile(doc.FilePath, true, false))
            {
                return false;
            }
            doc.SetModified(false);
            return true;
        }
    }
}
