/*
 * Wraps a file-system entry as a lazily loaded node of a file tree. A node that can have children
 * starts with a single null child so the view shows an expander. Expanding replaces that
 * placeholder with filtered child models, each built the same way, and collapsing puts the
 * placeholder back. IsExpanded is derived from the placeholder, while CanExpand records which way
 * the next toggle goes.
 */
using GHGit.Core.Data.Graph;
using GHGit.Core.FileSystem;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Input;
using SELNEVO.DiffUI.Core.Commands;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Properties;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.Core.Models
{
    public class DirectoryItemModel : ModelBase
    {
        private readonly DirectoryItem _item;

        private ICollectionView _childrenView;

        public string Name => _item.Name;
        public string Path => _item.FullPath;
        public DirectoryItemType Type => _item.Type;
        public string Extension => _item.Extension;
        public byte[] Icon { get;}
        public ObservableCollection<DirectoryItemModel> Children { get; set; } = new ObservableCollection<DirectoryItemModel>();

        public DirectoryItemModel(DirectoryItem item)
        {
            this._item = item;
            if (_item.CanHaveChildren)
            {
                this.Children = new ObservableCollection<DirectoryItemModel>(new[] { (DirectoryItemModel)null });
                this.CanExpand = true;
            }
            this.Icon = GetIcon(this.Type);
        }

        private static byte[] GetIcon(DirectoryItemType itemType)
        {
            // Types other than folder and file get an empty icon array.
            byte[] iconBytes = new byte[0];
            switch (itemType)
            {
                case DirectoryItemType.Folder:
                    iconBytes = Resources.folder;
                    break;
                case DirectoryItemType.File:
                    iconBytes = Resources.vp_file;
                    break;
            }
            return iconBytes;
        }

        public bool CanExpand { get; set; }
        public bool IsExpanded
        {
            // Expanded means anything other than exactly one null child. An unloaded folder
            // ([null]) reports false; a loaded folder whose children were all filtered out (count
            // 0) reports true.
            get => Children.Count != 1 || Children[0] != null;
            set
            {
                if (value != IsExpanded)
                    ToggleExpandedState();
            }
        }
        /// <summary>
        /// The direction comes from CanExpand, not IsExpanded: true loads the children, false
        /// discards them.
        /// </summary>
        private void ToggleExpandedState()
        {
            if (CanExpand)
            {
                Expand();
            }
            else
            {
                Collapse();
            }
        }

        public void Expand()
        {
            if(!CanExpand)
                return;
            // Children that are already loaded are kept; only the placeholder state triggers a
            // directory read.
            if (Children.Count != 1 || Children[0] != null)
                return;
            Children.Clear();
            // Filtering runs after conversion, so FileTreeViewModel.DirectoryItemFilter receives
            // models, not raw items.
            foreach (var item in _item.GetChildren()
                                      .Select(c => new DirectoryItemModel(c))
                                      .Where(c => FileTreeViewModel.DirectoryItemFilter(c)))
            {
                Children.Add(item);
            }
            this.CanExpand = false;
        }
        public void Collapse()
        {
            // Discards the loaded models, so the next Expand reads the directory again.
            Children.Clear();
            Children.Add(null);
            this.CanExpand = true;
        }
        /// <summary>
        /// A new command is created on each read of this property.
        /// </summary>
        public ICommand ExpandCommand => new RelayCommand(() => { Expand(); });
    }
}
