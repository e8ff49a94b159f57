/*
 * Holds create-branch form inputs: new and base branch names, a checkout flag and selectable local
 * branch names.
 */
using System.Collections.ObjectModel;

namespace SELNEVO.DiffUI.Core.ViewModels;

public class CreateBranchViewModel : ViewModelBase
{
    public string NewBranchName { get; set; } = "";
    public string BaseBranchName { get; set; } = "";
    public bool Checkout { get; set; } = false;

    public ObservableCollection<string> LocalBranchNames { get; set; } = [];
}
