/*
 * Wraps a diff event model for display, exposing its name and event and tracking whether its
 * expander is open.
 */
using GHGit.Core.Diff.Events;

using SELNEVO.DiffUI.Core.Models;

namespace SELNEVO.DiffUI.Core.ViewModels;

public class DiffEventExpanderViewModel : ViewModelBase
{
    private readonly DiffEventModel _model;
    private bool _isExpanded;

    public DiffEventExpanderViewModel(DiffEventModel model)
    {
        _model = model;
    }

    public string Name => _model.Name;
    public IDiffEvent DiffEvent => _model.DiffEvent;

    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            // Notifies only on a real change, so setting the same state raises nothing.
            if (_isExpanded == value)
                return;

            _isExpanded = value;
            OnPropertyChanged(nameof(IsExpanded));
        }
    }
}
