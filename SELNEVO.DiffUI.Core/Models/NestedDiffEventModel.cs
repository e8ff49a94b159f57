/*
 * Tree-node view model for a diff event, named from the before and after graphs, with child events
 * loaded from the diff tree only on demand. ExpandChildren fetches the children once and clears
 * CanExpand; CollapseChildren drops them and sets it again. IsExpanded and ExpandCommand both go
 * through Expand, which switches between the two. Until expanded, Children holds one null
 * placeholder so a tree view can show an expander.
 */
namespace SELNEVO.DiffUI.Core.Models
{
    public class NestedDiffEventModel : DiffEventModel
    {
        private readonly GHGit.Core.Diff.Tree.DiffTree _tree;
        private System.Collections.Generic.IEnumerable<GHGit.Core.Diff.Events.IDiffEvent> _children;
        protected string _name;
        public string NickName;
        public readonly bool HasParent;
        private bool _canHaveChildren;
        private bool _canExpand;

        public GHGit.Core.Diff.Tree.DiffTree Tree
        {
            get { return _tree; }
        }

        public override string Name
        {
            get
            {
                // Falls back to the base name when GetName left the name null or empty.
                if (!string.IsNullOrEmpty(_name))
                    return _name;
                return base.Name;
            }
        }

        public NestedDiffEventModel(GHGit.Core.Diff.Events.IDiffEvent diffEvent, GHGit.Core.Diff.Tree.DiffTree tree, bool hasParent = false)
            : base(diffEvent)
        {
            // Both flags start true, and only _canExpand changes afterwards, so CanExpand tracks
            // whether children are loaded.
            _canHaveChildren = true;
            _canExpand = true;
            _tree = tree;
            HasParent = hasParent;
            // GetName fills both _name and the public NickName from the event and the two graphs.
            GHGit.Core.Diff.Events.DiffEventExtensions.GetName(diffEvent, tree.Before, tree.After, out _name, out NickName);
        }

        public void ExpandChildren()
        {
            if (!_canHaveChildren)
                return;
            // Children are fetched only once; calling again does nothing until CollapseChildren
            // clears them.
            if (_children == null)
            {
                _children = _tree.GetDiffEvents(_diffEvent);
                this.OnPropertyChanged("Children");
                CanExpand = false;
                this.OnPropertyChanged("CanExpand");
            }
        }

        public void CollapseChildren()
        {
            if (_children != null)
            {
                _children = null;
                this.OnPropertyChanged("Children");
                CanExpand = true;
                this.OnPropertyChanged("CanExpand");
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<NestedDiffEventModel> GetChildren()
        {
            System.Collections.ObjectModel.ObservableCollection<NestedDiffEventModel> result = null;
            if (_children == null)
            {
                if (_canHaveChildren)
                {
                    // A one-element collection holding null serves as a placeholder child before
                    // loading.
                    result = new System.Collections.ObjectModel.ObservableCollection<NestedDiffEventModel>(new NestedDiffEventModel[1]);
                }
                else
                {
                    result = null;
                }
            }
            else
            {
                // Each read of Children wraps the stored events in new models with no parent flag,
                // so state set on a child model is not kept between reads.
                result = new System.Collections.ObjectModel.ObservableCollection<NestedDiffEventModel>(
                    System.Linq.Enumerable.Select(_children, child => new NestedDiffEventModel(child, _tree, false))
                );
            }
            return result;
        }

        public System.Collections.ObjectModel.ObservableCollection<NestedDiffEventModel> Children
        {
            get { return this.GetChildren(); }
        }

        public bool CanExpand
        {
            get { return _canHaveChildren && _canExpand; }
            protected set { _canExpand = value; }
        }

        public bool IsExpanded
        {
            get
            {
                if (!_canHaveChildren)
                    return false;
                return !CanExpand;
            }
            set
            {
                // Any actual change toggles through Expand; setting the current value does
                // nothing.
                if (value != IsExpanded)
                    Expand();
            }
        }

        private void Expand()
        {
            if (CanExpand)
                ExpandChildren();
            else
                CollapseChildren();
        }

        public System.Windows.Input.ICommand ExpandCommand
        {
            get
            {
                // A new command object on every read, each calling Expand.
                return new SELNEVO.DiffUI.Core.Commands.RelayCommand(() => { Expand(); });
            }
        }
    }
}
