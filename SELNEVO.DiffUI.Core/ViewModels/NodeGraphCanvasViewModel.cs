/*
 * Shows the components and params of one file on a zoomable, pannable canvas and overlays its
 * differences against a second file. Setting MainFilePath reads the archive, builds view
 * containers and transforms them with Target and ZoomPercentage. Setting CompareFilePath reads a
 * second archive. Once both archives are loaded, either setter rebuilds the diff tree that
 * DrawDiffEvents paints. Changing Target or ZoomPercentage re-transforms the existing containers
 * in place.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using GHGit.Core.Data;
using GHGit.Core.Diff.Tree;
using GHGit.Core.Utilities;
using System.Collections.ObjectModel;
using System.Drawing;
using SELNEVO.DiffUI.Core.DiffEventsOverlay.Extensions;
using SELNEVO.DiffUI.Core.Models.Canvas;
using GHGit.Core.Data.Graph;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.IO.Hopper.FileIO;
using System.Collections.Generic;
using System.Linq;

namespace SELNEVO.DiffUI.Core.ViewModels
{
    public class NodeGraphCanvasViewModel : ObservableObject
    {
        private readonly GHReader _reader = new GHReader();

        private GH_VPArchive _mainArchive;
        private GH_VPArchive _compareArchive;
        private DiffTree _diffTree;

        /// <summary>
        /// Lazily yields one container per component node, with its input and output params nested
        /// inside it. GlobalBounds and ViewBounds both start as the archive bounds before any view
        /// transform is applied.
        /// </summary>
        private static IEnumerable<CanvasComponentContainer> ExtractComponents(GH_VPArchive archive)
        {
            var componentNodes = archive.Graph.GetNodes().OfType<ComponentNode>();
            foreach (var node in componentNodes)
            {
                var inputs = node.Component.InputParams.Select(p => new CanvasParamContainer
                {
                    Name = p.Name,
                    NickName = p.NickName,
                    GlobalBounds = p.Bounds,
                    ViewBounds = p.Bounds,
                });

                var outputs = node.Component.OutputParams.Select(p => new CanvasParamContainer
                {
                    Name = p.Name,
                    NickName = p.NickName,
                    GlobalBounds = p.Bounds,
                    ViewBounds = p.Bounds,
                });

                yield return new CanvasComponentContainer
                {
                    Name = node.Component.Name,
                    NickName = node.Component.NickName,
                    GlobalBounds = node.Component.Bounds,
                    ViewBounds = node.Component.Bounds,

                    InputParams = new ObservableCollection<CanvasParamContainer>(inputs),
                    OutputParams = new ObservableCollection<CanvasParamContainer>(outputs)
                };
            }
        }

        /// <summary>
        /// Yields containers for ParamNode graph nodes only. The params of components are gathered
        /// by ExtractComponents instead.
        /// </summary>
        private static IEnumerable<CanvasParamContainer> ExtractParams(GH_VPArchive archive)
        {
            var paramNodes = archive.Graph.GetNodes().OfType<ParamNode>();
            foreach (var node in paramNodes)
            {
                yield return new CanvasParamContainer
                {
                    Name = node.Param.Name,
                    NickName = node.Param.NickName,
                    GlobalBounds = node.Param.Bounds,
                    ViewBounds = node.Param.Bounds,
                };
            }
        }

        // Field Backings /////////////////////
        private double _zoomPercentage = 1;
        /// <summary>
        /// Zoom starts at 1 and Target at (0, 0), so a file loaded before any pan or zoom is
        /// transformed with those values.
        /// </summary>
        private PointF _target = PointF.Empty;
        private string _mainFilePath;
        private string _compareFilePath;
        private ObservableCollection<CanvasComponentContainer> _components = new();
        private ObservableCollection<CanvasParamContainer> _params = new();

        // Helper methods /////////////
        public void Zoom(int delta)
        {
            // Each delta unit changes zoom by 0.01, so a delta of 120 adds 1.2. From 1.0 that
            // gives 2.2, while from 4.5 the result 5.7 is clamped to 5.0; the lower limit is 0.1.
            var increment = 0.01 * delta;
            var newValue = ZoomPercentage + increment;

            ZoomPercentage = BranchHopperMath.Clamp(newValue, 0.1, 5.0);
        }

        public void DrawDiffEvents(Graphics graphics, GraphicsExtensions.TryFindBounds tryFindBoundsFn)
        {
            // Nothing is drawn until both files are loaded, because _diffTree is built only once
            // both archives exist.
            if (_diffTree == null) { return; }

            foreach (var diffEvent in _diffTree.GetRootNodes())
            {
                graphics.DrawDiffEvent(diffEvent, _diffTree.Before, _diffTree.After, tryFindBoundsFn);
            }
        }

        // Properties /////////////////////
        public double ZoomPercentage
        {
            get => _zoomPercentage;
            set
            {
                // SetProperty returns false for an equal value, so setting the same zoom again
                // skips the re-transform and the notifications.
                if (!SetProperty(ref _zoomPercentage, value)) return;
                foreach (var component in Components)
                {
                    // Containers are changed in place and the collection instances stay the same.
                    // The explicit Components and Params notifications below make bindings re-read
                    // them.
                    component.TransformToView((Target.X, Target.Y), (float)ZoomPercentage);
                }

                foreach (var param in Params)
                {
                    param.TransformToView((Target.X, Target.Y), (float)ZoomPercentage);
                }

                OnPropertyChanged(nameof(Components));
                OnPropertyChanged(nameof(Params));
            }
        }

        public PointF Target
        {
            get => _target;
            set
            {
                if (!SetProperty(ref _target, value)) return;
                foreach (var component in Components)
                {
                    component.TransformToView((Target.X, Target.Y), (float)ZoomPercentage);
                }

                foreach (var param in Params)
                {
                    param.TransformToView((Target.X, Target.Y), (float)ZoomPercentage);
                }

                OnPropertyChanged(nameof(Components));
                OnPropertyChanged(nameof(Params));
            }
        }

        public string MainFilePath
        {
            get => _mainFilePath;
            set
            {
                if (!SetProperty(ref _mainFilePath, value)) return;
                // If the file cannot be read, the new path is still stored, but the previous
                // components, params and diff stay in place.
                if (!_reader.TryReadFile(MainFilePath, out var archive)) return;
                _mainArchive = archive as GH_VPArchive;
                // New containers are transformed with the current Target and zoom, so a newly
                // loaded file appears at the existing pan and zoom.
                Components = new ObservableCollection<CanvasComponentContainer>(ExtractComponents(_mainArchive)
                    .TransformToView((Target.X, Target.Y), (float)ZoomPercentage));
                Params =
                    new ObservableCollection<CanvasParamContainer>(ExtractParams(_mainArchive).TransformToView((Target.X, Target.Y),
                        (float)ZoomPercentage));
                if (_compareArchive != null)
                {
                    // Uses the same argument order as CompareFilePath, so loading the two files in
                    // either order yields the same diff.
                    _diffTree = DiffTreeFactory.CreateDiff(_compareArchive, _mainArchive);
                }
            }
        }

        public string CompareFilePath
        {
            get => _compareFilePath;
            set
            {
                if (!SetProperty(ref _compareFilePath, value)) return;
                if (!_reader.TryReadFile(CompareFilePath, out var archive)) return;
                _compareArchive = archive as GH_VPArchive;
                // Loading the compare file never changes the displayed components or params; it
                // only affects the diff overlay.
                if (_mainArchive != null)
                {
                    _diffTree = DiffTreeFactory.CreateDiff(_compareArchive, _mainArchive);
                }
            }
        }

        public ObservableCollection<CanvasComponentContainer> Components
        {
            get => _components;
            set => SetProperty(ref _components, value);
        }

        public ObservableCollection<CanvasParamContainer> Params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }
}
