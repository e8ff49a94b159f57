/*
 * Flags for the kinds of change shown in the overlay. CreateDefault turns all six on, while a
 * plain new instance has every flag false.
 */
namespace SELNEVO.DiffUI.Core.Models.Settings
{
    public class UIOverlaySettings
    {
        public bool DisplayMoved { get; set; }
        public bool DisplayDeleted { get; set; }
        public bool DisplayAdded { get; set; }
        public bool DisplayNewConnection { get; set; }
        public bool DisplayRemovedConnection { get; set; }
        public bool DisplayDataChanges { get; set; }

        public static UIOverlaySettings CreateDefault()
        {
            return new UIOverlaySettings
            {
                DisplayMoved = true,
                DisplayDeleted = true,
                DisplayAdded = true,
                DisplayNewConnection = true,
                DisplayRemovedConnection = true,
                DisplayDataChanges = true,
            };
        }
    }
}
