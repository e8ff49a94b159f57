/*
 * Finds native Grasshopper menu items in the document editor's menu strips and lets callers
 * subscribe to their drop-down opening. A top-level header is matched by the exact ToString text
 * of a GrasshopperNativeMenu value, and a sub item by a case-insensitive prefix of its text.
 * ObserveDropDownOpening resolves one of these and forwards each DropDownOpening as a MenuChanged
 * event carrying the found item.
 */
using Grasshopper;
using Grasshopper.GUI;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

public class GrasshopperMenuObserver
{
    public event EventHandler<GrasshopperMenuEventArgs>? MenuChanged;

    private void NotifyMenuChanged(GrasshopperMenuEventArgs e)
    {
        MenuChanged?.Invoke(this, e);
    }

    private static ToolStripMenuItem? GetMenuHeader(GrasshopperNativeMenu menu)
    {
        var editor = Instances.DocumentEditor;

        // Without a window handle or any child controls there is nothing to search, so null is
        // returned instead of an empty query.
        if (editor.Handle == IntPtr.Zero ||
            editor.Controls.Count == 0)
        {
            return null;
        }

        return editor.Controls
            .OfType<GH_MenuStrip>()
            .SelectMany(m => m.Items.Cast<ToolStripMenuItem>())
            .Where(mi => mi != null && mi.Text == menu.ToString())
            .FirstOrDefault();
    }

    private static ToolStripMenuItem? GetSubMenuItem(GrasshopperNativeMenu menu, string itemName) => GetSubMenuItem(GetMenuHeader(menu), itemName);

    private static ToolStripMenuItem? GetSubMenuItem(ToolStripMenuItem? header, string itemName)
    {
        if (header == null)
            return null;

        // With a prefix match, an itemName of "Save" returns the first item in order whose text
        // starts with "save" in any case, such as "Save As...".
        return header.DropDownItems
           .OfType<ToolStripMenuItem>()
           .Where(di => di.Text.StartsWith(itemName, StringComparison.OrdinalIgnoreCase))
           .FirstOrDefault();
    }
    
    public bool ObserveDropDownOpening(GrasshopperNativeMenu mainMenu, string? dropDownItemName)
    {
        var dropDown = dropDownItemName != null
            ? GetSubMenuItem(mainMenu, dropDownItemName)
            : GetMenuHeader(mainMenu);

        if (dropDown == null)
            return false;

        // Each successful call adds one more handler, so repeated calls for the same item raise
        // MenuChanged that many times per opening. IsOpen is always true here.
        dropDown.DropDownOpening += (_, _) =>
            NotifyMenuChanged(new (mainMenu, dropDownItemName, true, dropDown));
        
        return true;
    }
}

public class GrasshopperMenuEventArgs : EventArgs
{
    public readonly GrasshopperNativeMenu MainMenu;
    public readonly string? MenuName;
    public readonly bool IsOpen;
    public readonly ToolStripMenuItem NativeItem;
    public GrasshopperMenuEventArgs(GrasshopperNativeMenu mainMenu, string? menuName, bool isOpen, ToolStripMenuItem nativeItem)
    {
        MainMenu = mainMenu;
        MenuName = menuName;
        IsOpen = isOpen;
        NativeItem = nativeItem;
    }
}
