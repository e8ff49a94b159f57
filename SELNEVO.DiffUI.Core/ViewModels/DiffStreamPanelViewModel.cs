/*
 * Presents a flat list of diff events with one selected by index, and lets the selected one be
 * removed, reporting each removal through DiffEventRemoved.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using SELNEVO.DiffUI.Core.Commands;

using GHGit.Core.Diff.Events;

using System.Windows.Input;
using SELNEVO.DiffUI.Core.Events;
using SELNEVO.DiffUI.Core.Models;

namespace SELNEVO.DiffUI.Core.ViewModels;

public class DiffStreamPanelViewModel : ViewModelBase
{
    public ObservableCollection<DiffEventExpanderViewModel> DiffEvents { get; set; } = [];
    
    /// <summary>
    /// Starts at 0, so the first event is selected once the list has items.
    /// </summary>
    private int _selectedEventIndex = 0;

    public DiffStreamPanelViewModel(IEnumerable<DiffEventExpanderViewModel> events)
    {
        DiffEvents = new(events);
    }

    public DiffStreamPanelViewModel(IEnumerable<IDiffEvent> events)
    {
        DiffEvents = new(events.Select(e => new DiffEventExpanderViewModel(new(e))));
    }

    /// <summary>
    /// Yields null for an index outside 0..Count-1, such as -1.
    /// </summary>
    public DiffEventExpanderViewModel SelectedEvent => _selectedEventIndex >= 0 && _selectedEventIndex < DiffEvents.Count ? DiffEvents[_selectedEventIndex] : null;

    public int SelectedEventIndex
    {
        get => _selectedEventIndex;
        set
        {
            if (value == _selectedEventIndex)
                return;

            _selectedEventIndex = value;
            OnPropertyChanged(nameof(SelectedEventIndex));
            OnPropertyChanged(nameof(SelectedEvent));
        }
    }






    /// <summary>
    /// Occurs if a diff event was removed within this diff stream panel.
    /// </summary>
    public event DiffEventRemovedEvent.DiffEventRemovedEventHandler? DiffEventRemoved;

    private void OnDiffEventRemoved(IDiffEvent removed) => DiffEventRemoved?.Invoke(this, new DiffEventRemovedEvent(removed));


    private void RemoveSelectedDiffEvent()
    {
        if (SelectedEventIndex < 0 || SelectedEventIndex >= DiffEvents.Count)
            return;

        // Captured before RemoveAt because SelectedEvent reads by index. The index is kept, so the
        // following event slides into the selection; removing the last of three leaves index 2
        // with Count 2, and SelectedEvent becomes null.
        var selected = SelectedEvent;
        DiffEvents.RemoveAt(SelectedEventIndex);
        // Only SelectedEvent is announced, since the index itself has not changed.
        OnPropertyChanged(nameof(SelectedEvent));

        OnDiffEventRemoved(selected.DiffEvent);
    }

    public ICommand RemoveSelectedDiffEventCommand => new RelayCommand(() => RemoveSelectedDiffEvent());
}
