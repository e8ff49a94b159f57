/*
 * Wraps one nested diff event for an expandable UI row. Name and DiffEvent pass through from the
 * model, and only the expanded state is kept locally. IsExpanded notifies only when its value
 * actually changes.
 */
using GHGit.Core.Diff.Events;
using SELNEVO.DiffUI.Core.Models;

namespace SELNEVO.DiffUI.Core.ViewModels
{
    public class NestedDiffEventExpanderViewModel : ViewModelBase
    {
        // Field backing
        private readonly NestedDiffEventModel _model;

        private bool _isExpanded;

        public NestedDiffEventExpanderViewModel(NestedDiffEventModel model)
        {
            _model = model;
        }

        // Public accessors of model properties
        public string Name => _model.Name;
        public IDiffEvent DiffEvent => _model.DiffEvent;
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value)
                {
                    return;
                }

                _isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }
    }
}
