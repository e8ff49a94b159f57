/*
 * Shows a directory tree rooted at one folder and lets the user open a selected file or switch to
 * another folder. Root and Items are always replaced together, from an item made by
 * DirectoryUtils.TryCreate, either in the constructor, in UpdateRoot or in OpenFolder. OpenFolder
 * borrows a temporary FileTreeViewModel to build the new tree. The file opener and folder picker
 * are supplied after construction through the RegisterService overloads, and until then the open
 * actions return without effect. DirectoryItemFilter is a static predicate that keeps folders not
 * starting with a dot and files with a .gh or .ghx extension.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using SELNEVO.DiffUI.Core.Commands;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Models;
using GHGit.Core.Data;
using GHGit.Core.FileSystem;
using System.IO;

namespace SELNEVO.DiffUI.Core.ViewModels
{
    public class FileTreeViewModel : ViewModelBase
    {
        // Properties //////////////////////
        public DirectoryItemModel Root { get; set; }
        public ObservableCollection<DirectoryItemModel> Items { get; set; }

        private DirectoryItemModel _selectedItem;
        private IGhFileOpener _fileOpener;
        public DirectoryItemModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (_selectedItem == value)
                    return;

                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
                OnPropertyChanged(nameof(CanOpenSelectedDirectoryItem));
                // OpenSelectedFileCommand returns a new Command on each read, so raising this
                // makes bindings pick up one whose can-execute reflects the new selection.
                OnPropertyChanged(nameof(OpenSelectedFileCommand));
            }
        }

        public void RegisterService(IGhFileOpener fileOpener)
            => _fileOpener = fileOpener;

        private void OpenSelectedFile()
        {
            if (SelectedItem == null)
                return;

            if (SelectedItem.Type != DirectoryItemType.File)
                return;

            if (_fileOpener == null)
                return;

            _fileOpener.OpenFile(SelectedItem.Path);
        }

        public bool CanOpenSelectedDirectoryItem => SelectedItem?.Type == DirectoryItemType.File;
        public ICommand OpenSelectedFileCommand => new Command(
            _ => OpenSelectedFile(),
            _ => CanOpenSelectedDirectoryItem
        );

        private IFolderPickerService _folderPickerService;
        public void RegisterService(IFolderPickerService service)
            => _folderPickerService = service;

        private void OpenFolder()
        {
            if (_folderPickerService == null)
                return;

            if (!_folderPickerService.PickFolder(out string absPath, Root?.Path))
                return;

            // Builds a throwaway view model only to reuse the constructor's tree building. If the
            // picked path cannot be turned into a tree, that constructor leaves its Root and Items
            // null, and those nulls are copied over here.
            var rootViewModel = new FileTreeViewModel(absPath);
            Root = rootViewModel.Root;
            Items = rootViewModel.Items;

            OnPropertyChanged(nameof(Items));
            // Assigning through the property raises the selection-dependent notifications, so the
            // open command and CanOpenSelectedDirectoryItem refresh as well.
            SelectedItem = Root;
        }
        public ICommand OpenFolderCommand => new RelayCommand(OpenFolder);

        // Constructors ///////////////////
        public FileTreeViewModel(string root)
        {
            // On failure the constructor logs to the console and returns early, leaving Root and
            // Items null. GhSidebarViewModel creates one with an empty path as its default.
            if (!DirectoryUtils.TryCreate(root, out DirectoryItem rootItem))
            {
                Console.WriteLine("Failed to create root directory for " + root + "!");
                return;
            }

            Root = new DirectoryItemModel(rootItem);
            Items = new ObservableCollection<DirectoryItemModel>() { Root };
        }

        public void UpdateRoot(string root)
        {
            // Unlike OpenFolder, a path that cannot be turned into a tree leaves the current tree
            // and selection untouched.
            if (!DirectoryUtils.TryCreate(root, out var rootItem))
            {
                return;
            }

            Root = new DirectoryItemModel(rootItem);
            Items = new ObservableCollection<DirectoryItemModel>() { Root };
            OnPropertyChanged(nameof(Items));
            SelectedItem = Root;
        }

        // Filtering //////////////////
        internal static bool DirectoryItemFilter(object item)
        {
            if (item is not DirectoryItemModel dirItem)
                return false;

            if(dirItem.Type == DirectoryItemType.Folder)
            {
                // Do not show hidden files
                if (Path.GetFileName(dirItem.Path).First() == '.')
                    return false;

                return true;
            }

            // Anything that is not a folder passes only when its Extension equals .gh or .ghx
            // exactly.
            return dirItem.Extension == ".gh" || dirItem.Extension == ".ghx";
        }
    }
}
