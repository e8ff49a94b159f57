/*
 * Presents a version-control panel over a repository read from a directory: its branches, the
 * current branch, the list of changed items, and commit, fetch, pull, push and stash commands.
 * Every command that changes the repository rebuilds TrackedItems afterwards. While the repository
 * is invalid, branch and item loading are skipped, and InitializeRepoCommand can create a
 * repository at the tracked path, after which branches and commit commands are rebuilt. Selecting
 * a branch calls into the repository, and BranchChanged fires only after a switch succeeds.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using SELNEVO.DiffUI.Core.Commands;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Models;
using SELNEVO.GitIntegration;
using SELNEVO.GitIntegration.Data;

namespace SELNEVO.DiffUI.Core.ViewModels
{
    public class VCPanelViewModel : ViewModelBase
    {
        public int OutgoingCount { get; set; } = 0;
        public int IncomingCount { get; set; } = 0;

        public VCTrackedItemModel TrackedRoot { get; set; }
        
        public string UserName { get; set; } = "Sam";
        public string UserEmail { get; set; } = "sam.miller@mail.example";

        public ObservableCollection<string> Branches { get; set; } = new();
        public ObservableCollection<VCTrackedItemModel> TrackedItems { get; set; } =new();
        public ObservableCollection<ICommand> CommitCommands { get; set; } =new();

        public bool HasTrackedItems => TrackedItems.Count > 0;

        private VPRepository _repo;
        /// <summary>
        /// Raised explicitly at the end of InitializeRepo, since nothing else notifies this
        /// property.
        /// </summary>
        public bool IsRepoInvalid => !_repo.IsValid;

        public event EventHandler BranchChanged;

        private void NotifyBranchChanged()
        {
            BranchChanged?.Invoke(this, EventArgs.Empty);
        }
        
        private void UpdateTrackedItems(VPRepository repo)
        {
            if (!repo.IsValid) return;

            // Replaces the collection rather than editing it, so both TrackedItems and
            // HasTrackedItems must be announced.
            TrackedItems = new ObservableCollection<VCTrackedItemModel>(repo
                .GetChangedItems()
                .Select(ci => new VCTrackedItemModel(ci)));

            OnPropertyChanged(nameof(TrackedItems));
            OnPropertyChanged(nameof(HasTrackedItems));
        }
        
        internal void InitializeFromRepo(VPRepository repo)
        {
            if (!repo.IsValid) return;
            Branches = new ObservableCollection<string>(repo.LocalBranches);
            // Goes through the setter, which calls TrySwitchBranch on _repo, so _repo must already
            // point at this repository before this method runs.
            CurrentBranch = repo.CurrentBranch;

            UpdateTrackedItems(repo);
        }

        public VCPanelViewModel(string directory)
        {
            _repo = RepositoryReader.Read(directory);
            
            InitializeFromRepo(_repo);
            // The commit commands are captured once here; each command property creates a new
            // RelayCommand per read, so this array holds the instances that CommitCommand returns.
            _commitCommands = GetCommitCommands();
            CommitCommands = new ObservableCollection<ICommand>(_commitCommands);
        }

        private void InitializeRepo()
        {
            if (_repo.IsValid) return;
            if (!VPRepository.TryInitialize(_repo.TrackedPath, out var repo)) return;

            // Assigned before InitializeFromRepo because the CurrentBranch setter it triggers uses
            // _repo.
            _repo = repo;
            InitializeFromRepo(_repo);
            // InitializeFromRepo replaces Branches without notifying, so the view is told here.
            OnPropertyChanged(nameof(Branches));
            
            _commitCommands = GetCommitCommands();
            CommitCommands = new ObservableCollection<ICommand>(_commitCommands);
            OnPropertyChanged(nameof(CommitCommands));
            
            OnPropertyChanged(nameof(IsRepoInvalid));
        }

        public ICommand InitializeRepoCommand => new RelayCommand(() =>
        {
            InitializeRepo();
        });
        
        private string _currentBranch;

        public string CurrentBranch
        {
            get => _currentBranch;
            set
            {
                if (value == _currentBranch) return;

                if (!_repo.TrySwitchBranch(value))
                {
                    // On a failed switch the field is unchanged, but notifying anyway makes a
                    // bound selector read back the old branch instead of showing the rejected one.
                    OnPropertyChanged(nameof(CurrentBranch));
                    return;
                }
                
                _currentBranch = value;
                OnPropertyChanged(nameof(CurrentBranch));
                NotifyBranchChanged();
            }
        }
        
        private IBranchCreatorService _branchCreatorService;

        public void RegisterService(IBranchCreatorService branchCreatorService)
        {
            _branchCreatorService = branchCreatorService;
        }

        private void CreateBranch()
        {
            if(_branchCreatorService == null) return;
            
            // gets new branch information
            if (!_branchCreatorService.TryCreateBranch(out var name, out var reference, out var checkOut)) return;
            // Nothing is added unless the branch service supplies details and the repository
            // accepts the branch.
            if (!_repo.TryCreateBranch(name, reference, checkOut)) return;
            
            // adds to branches
            Branches.Add(name);
            OnPropertyChanged(nameof(Branches));

            // switches to branch if checked out after creation
            if (checkOut) CurrentBranch = name;
        }

        public ICommand CreateBranchCommand => new RelayCommand(() =>
        {
            CreateBranch();
        });
        
        private void Fetch()
        {
            _repo.Fetch(string.Empty);
            UpdateTrackedItems(_repo);
        }

        public RelayCommand FetchCommand => new(Fetch);

        private void Pull()
        {
            _repo.Pull(UserName, UserEmail);
            UpdateTrackedItems(_repo);
        }

        public RelayCommand PullCommand => new(Pull);

        private void Push()
        {
            _repo.Push();
            UpdateTrackedItems(_repo);
        }

        public RelayCommand PushCommand => new(Push);

        private ICommand[] GetCommitCommands()
        {
            return new ICommand[]
            {
                CommitAllCommand,
                CommitAllAndPushCommand,
                StashAllCommand
            };
        }

        private ICommand[] _commitCommands;

        private int _selectedCommitCommandIndex;

        /// <summary>
        /// Index into the three-entry array from GetCommitCommands: 0 commits, 1 commits and
        /// pushes, 2 stashes; a value outside 0 to 2 makes CommitCommand throw when read.
        /// </summary>
        public int SelectedCommitCommandIndex
        {
            get => _selectedCommitCommandIndex;
            set
            {
                if(value == _selectedCommitCommandIndex) return;
                
                // updates command
                _selectedCommitCommandIndex = value;
                OnPropertyChanged(nameof(SelectedCommitCommandIndex));
                
                // CommitCommand is derived from the index, so its change is announced alongside.
                OnPropertyChanged(nameof(CommitCommand));
            }
        }

        public string CommitMessage { get; set; } = "";
        public ICommand CommitCommand => _commitCommands[SelectedCommitCommandIndex];

        private void CommitAll()
        {
            // An empty message makes the commit a no-op, with no staging.
            if (string.IsNullOrEmpty(CommitMessage)) return;
            
            _repo.StageChanges();
            _repo.CommitChanges(CommitMessage, UserName, UserEmail);
            CommitMessage = "";
            OnPropertyChanged(nameof(CommitMessage));
            
            UpdateTrackedItems(_repo);
        }

        public RelayCommand CommitAllCommand => new (CommitAll);

        private void CommitAllAndPush()
        {
            // Checked here too: CommitAll would silently return on an empty message, but Push
            // would still run.
            if (string.IsNullOrEmpty(CommitMessage)) return;
            CommitAll();
            Push();
            UpdateTrackedItems(_repo);
        }

        public RelayCommand CommitAllAndPushCommand => new(CommitAllAndPush);

        private void StashAll()
        {
            // Stashing ignores CommitMessage and runs even when it is empty.
            _repo.StashChanges(UserName, UserEmail);
            UpdateTrackedItems(_repo);
        }

        public RelayCommand StashAllCommand => new(StashAll);
    }
}
