/*
 * Shows the diff tree's root events, tracks a selected item and builds a detail model for it from
 * the tree's before and after graphs. Removing the selected event is allowed only for events that
 * are not dependent, and each removal is reported through DiffEventRemoved. Zooming is delegated
 * to a service registered later.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using SELNEVO.DiffUI.Core.Commands;
using SELNEVO.DiffUI.Core.Events;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Models;

using GHGit.Core.Diff.Events;
using GHGit.Core.Diff.Tree;
using GHGit.Core.Data.Graph;

namespace SELNEVO.DiffUI.Core.ViewModels;

public class DiffTreePanelViewModel : ViewModelBase
{
    public ObservableCollection<NestedDiffEventModel> DiffEvents { get; set; } = [];

    public DiffTreePanelViewModel()
    {
    }

    public DiffTreePanelViewModel(IEnumerable<NestedDiffEventModel> events)
    {
        DiffEvents = new(events);
    }

    public DiffTreePanelViewModel(DiffTree diffTree)
    {
        // Only root nodes are wrapped here.
        DiffEvents = new(diffTree.GetRootNodes().Select(e => new NestedDiffEventModel(e, diffTree, false)));
    }

    private NestedDiffEventModel? _selectedItem;

    public NestedDiffEventModel? SelectedItem
    {
        get => _selectedItem;
        set
        {
            if (_selectedItem == value)
                return;

            _selectedItem = value;
            // The remove command's enabled state depends on SelectedItem, so it is refreshed on
            // each change; SelectedDetailedItem is announced because it is derived from the
            // selection.
            _removeSelectedDiffEventCommand.UpdateCanExecute();

            OnPropertyChanged(nameof(SelectedItem));
            OnPropertyChanged(nameof(SelectedDetailedItem));
        }
    }

    /// <summary>
    /// Moved and removed events read the before graph, added events read the after graph, and
    /// persistent-data changes read both; ParamAdded and any other type give null.
    /// </summary>
    private static DetailedEventModel? CreateDetailedEventModel(IDiffEvent diffEvent, NodeGraph before, NodeGraph after)
    {
        DetailedEventModel? model = null;
        switch (diffEvent.EventType)
        {
            case DiffEventType.ComponentMoved:
                model = new ComponentMovedEventModel(diffEvent, before);
                break;
            case DiffEventType.ComponentAdded:
                model = new ComponentAddedEventModel(diffEvent, after);
                break;
            case DiffEventType.ComponentRemoved:
                model = new ComponentRemovedEventModel(diffEvent, before);
                break;
            case DiffEventType.PersistentDataChanged:
                model = new PersistentDataChangedEventModel(diffEvent, before, after);
                break;
            case DiffEventType.ParamAdded:
            default:
                break;
        }

        return model;
    }

    public DetailedEventModel? SelectedDetailedItem
    {
        get
        {
            if (SelectedItem == null)
                return null;

            // A fresh detail model is built on every read.
            return CreateDetailedEventModel(SelectedItem.DiffEvent, SelectedItem.Tree.Before, SelectedItem.Tree.After);
        }
    }





    /// <summary>
    /// Occurs if a diff event was removed within this diff stream panel.
    /// </summary>
    public event DiffEventRemovedEvent.DiffEventRemovedEventHandler? DiffEventRemoved;

    private void OnDiffEventRemoved(IDiffEvent removed) => DiffEventRemoved?.Invoke(this, new DiffEventRemovedEvent(removed));

    /// <summary>
    /// Dependent events cannot be removed on their own, and nothing is removable when there is no
    /// selection or the list is empty.
    /// </summary>
    private bool CanRemoveSelectedDiffEvent() => DiffEvents.Any() && SelectedItem != null && !SelectedItem.DiffEvent.IsDependent;

    private void RemoveSelectedDiffEvent()
    {
        var selected = SelectedItem;
        DiffEvents.Remove(selected);

        OnDiffEventRemoved(selected.DiffEvent);
    }

    private Command? _removeCommand;

    /// <summary>
    /// Created once and cached, so the instance the view binds to is the same one UpdateCanExecute
    /// refreshes in the SelectedItem setter.
    /// </summary>
    private Command _removeSelectedDiffEventCommand
        => _removeCommand ??= new(
            obj => RemoveSelectedDiffEvent(),
            obj => CanRemoveSelectedDiffEvent());

    public ICommand RemoveSelectedDiffEventCommand
        => _removeSelectedDiffEventCommand;


    private IDiffEventZoomService? _zoomService;

    public void RegisterZoomable(IDiffEventZoomService zoomService)
        => _zoomService = zoomService;

    /// <summary>
    /// Does nothing until RegisterZoomable has been called; the selection is passed as is, even
    /// when null.
    /// </summary>
    public ICommand ZoomSelectedCommand
        => new RelayCommand(() => _zoomService?.ZoomTo(SelectedItem));
}
