/*
 * A menu item that toggles its own check mark on each click and re-raises the native
 * CheckedChanged with this wrapper as sender.
 */
using System;
using System.Drawing;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.UserInterface
{
    public class GrasshopperCheckableMenuItem : GrasshopperMenuItem
    {
        public event EventHandler CheckedChanged;
        private void NotifyCheckedChanged() => CheckedChanged?.Invoke(this, EventArgs.Empty);

        public GrasshopperCheckableMenuItem(string name, Image icon = null) : base(name, icon)
        {
            NativeItem.CheckOnClick = true;
            // The native event also fires when Checked is set in code, so subscribers hear about
            // programmatic changes too.
            NativeItem.CheckedChanged += (o, e) => 
            {
                NotifyCheckedChanged();
            };
        }
    }
}
