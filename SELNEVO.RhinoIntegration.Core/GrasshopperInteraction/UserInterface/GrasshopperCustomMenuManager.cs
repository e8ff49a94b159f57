/*
 * Keeps a list of custom menu items, each keyed by a main menu header and a parent dropdown name.
 * It inserts them into Grasshopper's native menus whenever the menu observer reports that a
 * matching dropdown is opening. Adding an item first asks the observer to watch that header and
 * dropdown, and returns null when the header is not found, so callers must check. Checkable items
 * also report their check changes through CustomMenuItemCheckedChanged, together with the header
 * and dropdown they were registered under.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.UserInterface
{
    public class GrasshopperCustomMenuManager
    {
        private readonly GrasshopperMenuObserver _menuObserver;

        public event EventHandler<CustomMenuItemCheckedChangedEventArgs> CustomMenuItemCheckedChanged;
        private void NotifyCustomMenuItemCheckedChanged(CustomMenuItemCheckedChangedEventArgs args) =>
            CustomMenuItemCheckedChanged?.Invoke(this, args);

        /// <summary>
        /// Items wait here until their menu opens. Registration order decides the on-screen order,
        /// because each one is inserted at index 0.
        /// </summary>
        private readonly List<InsertedCustomMenuItem> _customMenuItems = [];

        public GrasshopperCustomMenuManager(GrasshopperMenuObserver menuObserver)
        {
            _menuObserver = menuObserver;

            _menuObserver.MenuChanged += MenuObserver_MenuChanged;
        }

        private void MenuObserver_MenuChanged(object sender, GrasshopperMenuEventArgs e)
        {
            // Closing notifications are ignored; insertion happens only as the dropdown opens.
            if(!e.IsOpen)
            {
                return;
            }

            // With A registered before B, A is inserted at the top and then B above it, so the
            // menu shows B, A.
            foreach (var customMenuItem in GetCustomMenuItems(e.MainMenu, e.MenuName))
            {
                e.NativeItem.DropDownItems.Insert(0, customMenuItem.NativeItem);
            }
        }

        private IEnumerable<GrasshopperMenuItem> GetCustomMenuItems(GrasshopperNativeMenu mainMenu, string parentDropDownName)
        {
            // The header is compared by equality and the dropdown name without regard to case, so
            // "Edit" matches "edit". string.Equals treats two nulls as equal but null and "" as
            // different.
            return _customMenuItems
                .Where(cmi => cmi.MainMenu == mainMenu &&
                              string.Equals(cmi.ParentDropDownName, parentDropDownName,
                                  StringComparison.OrdinalIgnoreCase))
                .Select(cmi => cmi.CustomMenu);
        }

        /// <param name="mainHeader">The Grasshopper menu header where this button will be inserted</param>
        /// <param name="dropDownName">(Optional) The name of the Grasshopper menu dropdown where the button will be inserted, ie "Edit". Pass EMPTY for items on the header directly</param>
        /// <param name="menuName">The name of this button</param>
        /// <param name="icon">(Optional) The icon for this button</param>
        /// <returns>The created button</returns>
        public GrasshopperMenuItem AddCustomMenuItem(GrasshopperNativeMenu mainHeader, string dropDownName, string menuName, Image icon = null)
        {
            // This one call both starts observing the header and dropdown and reports whether the
            // header exists.
            var mainHeaderFound = _menuObserver.ObserveDropDownOpening(mainHeader, dropDownName);

            if (!mainHeaderFound)
            {
                return null;
            }

            // The item is only recorded here; it reaches the native menu on the next opening of
            // its dropdown.
            GrasshopperMenuItem item = new(menuName, icon);
            _customMenuItems.Add(new InsertedCustomMenuItem(mainHeader, dropDownName, item));
            return item;
        }

        public GrasshopperCheckableMenuItem AddCustomCheckableMenuItem(GrasshopperNativeMenu mainHeader,
            string dropDownName, string menuName, Image icon = null)
        {
            var mainHeaderFound = _menuObserver.ObserveDropDownOpening(mainHeader, dropDownName);

            if (!mainHeaderFound)
            {
                return null;
            }

            GrasshopperCheckableMenuItem customItem = new(menuName, icon);

            // The lambda captures mainHeader, dropDownName and customItem, so every toggle is
            // reported with its registration context.
            customItem.CheckedChanged += (o, e) =>
            {
                var args = new CustomMenuItemCheckedChangedEventArgs(mainHeader, dropDownName, customItem);
                NotifyCustomMenuItemCheckedChanged(args);
            };
            _customMenuItems.Add(new InsertedCustomMenuItem(mainHeader, dropDownName, customItem));
            return customItem;
        }
    }

    public class CustomMenuItemCheckedChangedEventArgs : EventArgs
    {
        public readonly GrasshopperNativeMenu MainMenu;
        public readonly string ParentDropDownName;
        public readonly GrasshopperCheckableMenuItem CustomMenu;

        public CustomMenuItemCheckedChangedEventArgs(GrasshopperNativeMenu mainMenu, string parentDropDownName,
            GrasshopperCheckableMenuItem customMenu)
        {
            MainMenu = mainMenu;
            ParentDropDownName = parentDropDownName;
            CustomMenu = customMenu;
        }
    }

    /// <summary>
    /// A registration record that MenuObserver_MenuChanged matches against each menu-open
    /// notification.
    /// </summary>
    internal class InsertedCustomMenuItem
    {
        internal readonly GrasshopperNativeMenu MainMenu;
        internal readonly string ParentDropDownName;
        internal readonly GrasshopperMenuItem CustomMenu;

        public InsertedCustomMenuItem(GrasshopperNativeMenu mainMenu, string parentDropDownName,
            GrasshopperMenuItem customMenu)
        {
            MainMenu = mainMenu;
            ParentDropDownName = parentDropDownName;
            CustomMenu = customMenu;
        }
    }
}
