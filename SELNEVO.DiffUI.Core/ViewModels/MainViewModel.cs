/*
 * Holds the main diff view: a diff tree panel built from a DiffTree whose Before and After graphs
 * are kept, and a component canvas that is rebuilt whenever the tree's selected item changes. The
 * parameterless constructor leaves DiffTree null and subscribes to nothing.
 */
using GHGit.Core.Data.Graph;
using GHGit.Core.Diff.Tree;
using System.Drawing;
using SELNEVO.DiffUI.Core.Interfaces;
using System.ComponentModel;

namespace SELNEVO.DiffUI.Core.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        // Actual Data
        private readonly NodeGraph _before;
        private readonly NodeGraph _after;
        private readonly IFilePickerService _filePickerService;

        // Properties ///////////////
        public DiffTreePanelViewModel DiffTree { get; set; }
        public ComponentCanvasViewModel Canvas { get; set; } = new ComponentCanvasViewModel();
        public NodeGraphCanvasViewModel NodeGraphCanvas { get; set; } = new NodeGraphCanvasViewModel();

        // Constructors ////////////
        public MainViewModel()
        {
        }

        public MainViewModel(DiffTree diffTree)
        {
            _before = diffTree.Before;
            _after = diffTree.After;
            DiffTree = new DiffTreePanelViewModel(diffTree);

            DiffTree.PropertyChanged += DiffTree_PropertyChanged;
            OnPropertyChanged(nameof(DiffTree));
        }

        private void DiffTree_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DiffTree.SelectedItem))
            {
                // Remember the size between component changes
                SizeF size = Canvas.Size;
                // Reads DiffTree.SelectedItem.DiffEvent directly, so a selection must be set when
                // this change fires. The new canvas is then given the old canvas's size, so its
                // size carries over from one selection to the next.
                Canvas = new ComponentCanvasViewModel(
                    DiffTree.SelectedItem.DiffEvent,
                    _before, _after);
                Canvas.Size = size;

                OnPropertyChanged(nameof(Canvas));
            }
        }

        private void PickCompareFile()
        {
            if (!_filePickerService.PickFile("Grasshopper Files(*.gh;*.ghx;)|*.GH;*.GHX", out string path, FilePickMode.Open))
            {
                return;
            }

            NodeGraphCanvas.CompareFilePath = path;
        }
    }
}
