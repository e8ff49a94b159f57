/*
 * Wraps a changed item from the Git integration for display: its path becomes the name, and its
 * type picks the item kind and icon. It derives from the expandable base but both overrides return
 * empty sequences, so it yields no child models.
 */
namespace SELNEVO.DiffUI.Core.Models
{
    public class VCTrackedItemModel : ExpandableModelBase<object, VCTrackedItemModel>
    {
        private readonly SELNEVO.GitIntegration.Data.ChangedItem _item;

        public string Name { get; set; }

        public byte[] Icon { get; set; }

        public TrackedItemType ItemType { get; set; }

        public VCTrackedItemModel(SELNEVO.GitIntegration.Data.ChangedItem changedItem)
        {
            _item = changedItem;
            Name = _item.Path;
            // A type outside the three cases leaves ItemType at its first value, Folder, and Icon
            // null.
            switch (_item.Type)
            {
                case SELNEVO.GitIntegration.Data.ChangedItemType.Folder:
                    ItemType = TrackedItemType.Folder;
                    Icon = SELNEVO.DiffUI.Core.Properties.Resources.folder;
                    break;
                case SELNEVO.GitIntegration.Data.ChangedItemType.File:
                    ItemType = TrackedItemType.File;
                    Icon = SELNEVO.DiffUI.Core.Properties.Resources.file;
                    break;
                case SELNEVO.GitIntegration.Data.ChangedItemType.VPFile:
                    ItemType = TrackedItemType.VPFile;
                    Icon = SELNEVO.DiffUI.Core.Properties.Resources.vp_file;
                    break;
            }
        }

        protected override System.Collections.Generic.IEnumerable<object> CalculateChildren()
        {
            return System.Linq.Enumerable.Empty<object>();
        }

        protected override System.Collections.Generic.IEnumerable<VCTrackedItemModel> ConvertChildModels(System.Collections.Generic.IEnumerable<object> children)
        {
            return System.Linq.Enumerable.Empty<VCTrackedItemModel>();
        }
    }
}
