/*
 * Generic lazily expanded tree node, where T is the raw child type a subclass computes and M is
 * the model type shown for it. A null _children means collapsed. ExpandChildren computes the
 * children once and CollapseChildren drops them, and each one announces Children and CanExpand.
 * Children is rebuilt on every read, either converting _children into new models or returning a
 * single default placeholder so a collapsed node still shows an expander.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.Core.Models
{
    public abstract class ExpandableModelBase<T, M> : ModelBase
    {
        protected bool _canHaveChildren = true;
        protected bool _canExpand = true;
        protected IEnumerable<T> _children;
        protected abstract IEnumerable<T> CalculateChildren();
        protected abstract IEnumerable<M> ConvertChildModels(IEnumerable<T> children);

        public void ExpandChildren()
        {
            if (!_canHaveChildren)
                return;
            if (_children is null)
            {
                _children = CalculateChildren();
                OnPropertyChanged(nameof(Children));
                CanExpand = false;
                OnPropertyChanged(nameof(CanExpand));
            }
        }

        public void CollapseChildren()
        {
            if (_children is { })
            {
                _children = null;
                OnPropertyChanged(nameof(Children));
                CanExpand = true;
                OnPropertyChanged(nameof(CanExpand));
            }
        }
        private ObservableCollection<M> GetChildren()
        {
            ObservableCollection<M> children = null;
            if (_children is null)
            {
                // A node that cannot have children reports null rather than an empty collection.
                if (_canHaveChildren)
                    children = new ObservableCollection<M>(new M[] { default });
                else
                    children = null;
            }
            else
            {
                // New model instances are produced on every read of Children.
                children = new ObservableCollection<M>(ConvertChildModels(_children));
            }
            return children;
        }
        public ObservableCollection<M> Children => GetChildren();
        public bool CanExpand
        {
            get
            {
                if (!_canHaveChildren)
                    return false;
                return _canExpand;
            }
            protected set => _canExpand = value;
        }
        /// <summary>
        /// Derived entirely from CanExpand. The setter toggles once when the requested state
        /// differs from the current one.
        /// </summary>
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
                if (value != IsExpanded)
                    Expand();
            }
        }
        /// <summary>
        /// Toggles: expands when CanExpand is true, collapses otherwise.
        /// </summary>
        protected void Expand()
        {
            if (CanExpand)
            {
                ExpandChildren();
            }
            else
            {
                CollapseChildren();
            }
        }
    }
}
