/*
 * Abstract common base for the per-event detail models; it adds no members to ViewModelBase.
 */
using GHGit.Core.Data.Graph;
using GHGit.Core.Diff.Events;
using SELNEVO.DiffUI.Core.Commands;
using SELNEVO.DiffUI.Core.Data;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.Core.Models
{
    public abstract class DetailedEventModel : ViewModelBase
    {
        protected DetailedEventModel()
        {
        }
    }
}
