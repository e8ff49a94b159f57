/*
 * Wraps a WinForms ToolStripMenuItem with the given text and optional image, and exposes the
 * native item for click hookup and menu insertion.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.UserInterface
{
    public class GrasshopperMenuItem
    {
        public readonly ToolStripMenuItem NativeItem;

        public GrasshopperMenuItem(string name, Image icon = null)
        {
            NativeItem = new ToolStripMenuItem(name);
            if (icon != null)
            {
                NativeItem.Image = icon;
            }
        }
    }
}
