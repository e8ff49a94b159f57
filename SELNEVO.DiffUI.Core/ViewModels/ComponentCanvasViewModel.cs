/*
 * Turns one diff event into canvas item models and lays them out inside the canvas size. For an
 * added component it builds a component model plus models for its incoming and outgoing params,
 * all read from the after graph, and stores them in Items. UpdateLayout then positions each
 * component model within a padded area of Size. Changing Size reruns the layout and notifies views
 * of both Size and Items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

using SELNEVO.DiffUI.Core.Models;
using SELNEVO.DiffUI.Core.Models.Canvas;

using GHGit.Core.Diff.Events;
using GHGit.Core.Data.Graph;

namespace SELNEVO.DiffUI.Core.ViewModels;

public class ComponentCanvasViewModel : ViewModelBase
{
    public ObservableCollection<CanvasItemModelBase> Items { get; set; } = [];

    public ComponentCanvasViewModel()
    {
    }

    /// <summary>
    /// Returns the component first, then its inputs, then its outputs, with each param list ordered
    /// by FileIndex. Every neighbour of the component must be a ParamNode, or Cast throws when
    /// ToArray enumerates it. Any other node type yields an empty sequence.
    /// </summary>
    private static IEnumerable<CanvasItemModelBase> CreateModels(ComponentAddedDiffEvent diffEvent, NodeGraph after)
    {
        IEnumerable<CanvasItemModelBase> items = Enumerable.Empty<CanvasItemModelBase>();
        switch (diffEvent.After.GetNodeType(out ParamNode? paramNode, out ComponentNode? componentNode))
        {
            case NodeType.ComponentNode:
                var incomingParams = after.GetIncomingNodes(componentNode)
                    .Cast<ParamNode>()
                    .OrderBy(p => p.Param.FileIndex)
                    .Select(p => new CanvasParamModel(
                        p.Param.Name,
                        p.Param.NickName,
                        p.Param.Pivot,
                        p.Param.Bounds)
                    );


                var outgoingParams = after.GetOutgoingNodes(componentNode)
                    .Cast<ParamNode>()
                    .OrderBy(p => p.Param.FileIndex)
                    .Select(p => new CanvasParamModel(
                        p.Param.Name,
                        p.Param.NickName,
                        p.Param.Pivot,
                        p.Param.Bounds)
                    );

                // Materialised once because Select is lazy: enumerating it again would build new
                // CanvasParamModel objects, so the ones handed to the component would differ from
                // the ones placed in Items.
                CanvasParamModel[] arrIn = incomingParams.ToArray();
                CanvasParamModel[] arrOut = outgoingParams.ToArray();

                var componentModel = new CanvasComponentModel(
                        arrIn,
                        arrOut,
                        componentNode.Component.Name,
                        componentNode.Component.NickName,
                        componentNode.Component.Pivot,
                        componentNode.Component.Bounds);

                items = [componentModel, .. arrIn, .. arrOut];
                break;

            case NodeType.ParamNode:
                var paramModel = new CanvasComponentModel(paramNode.Param.Name, paramNode.Param.NickName, paramNode.Param.Pivot, paramNode.Param.Bounds);
                items = [paramModel];
                break;
            default:
                break;
        }
        return items;
    }

    /// <summary>
    /// Only a ComponentAdded event fills Items; the other listed types leave it empty. If a
    /// ComponentAdded event is not a ComponentAddedDiffEvent, the constructor returns before
    /// UpdateLayout.
    /// </summary>
    public ComponentCanvasViewModel(IDiffEvent diffEvent, NodeGraph before, NodeGraph after)
    {
        switch (diffEvent.EventType)
        {
            case DiffEventType.ComponentMoved:
                if (diffEvent is not ComponentMovedDiffEvent)
                    Items = [];
                break;
            case DiffEventType.ComponentAdded:
                if (diffEvent is not ComponentAddedDiffEvent added)
                    return;

                Items = new(CreateModels(added, after));
                break;
            case DiffEventType.ComponentRemoved:
                break;
            case DiffEventType.ComponentNameChanged:
                break;
            case DiffEventType.ComponentNickNameChanged:
                break;
            case DiffEventType.PersistentDataChanged:
                break;
            case DiffEventType.ParamAdded:
                break;
        }

        // Size is still 0x0 here, so components get a zero area; setting Size later lays them out
        // again.
        UpdateLayout();
    }

    public SizeF Size
    {
        get
            => _size;
        set
        {
            if (_size == value)
                return;

            _size = value;

            UpdateLayout();

            OnPropertyChanged(nameof(Size));
            // Items is announced too, because UpdateLayout has just recomputed the component
            // layouts.
            OnPropertyChanged(nameof(Items));
        }
    }

    private SizeF _size = new(0, 0);

    /// <summary>
    /// Updates layout of all the <see cref="Items"/>
    /// </summary>
    public void UpdateLayout()
    {
        // Each side keeps a 15% margin, leaving 70% for layout; for a 200x100 canvas, components
        // get a 140x70 area starting at (30,15).
        const float paddingPercentage = 0.15f;
        const float sizeLayoutSizeCorrectionFactor = 1.0f - (2.0f * paddingPercentage);

        // Param models in Items are not passed to CalculateLayout directly.
        var comps = Items.OfType<CanvasComponentModel>();
        foreach (var c in comps)
        {
            c.CalculateLayout(
                new SizeF(
                    Size.Width * sizeLayoutSizeCorrectionFactor,
                    Size.Height * sizeLayoutSizeCorrectionFactor),
                new PointF(
                    Size.Width * paddingPercentage,
                    Size.Height * paddingPercentage)
            );
        }
    }
}
