/*
 * Runs comparisons of two archives as jobs keyed by id, with cancellation, a running flag with
 * change notifications, and asynchronous access to each job's DiffTree.
 */
using System;
using System.Threading.Tasks;
using GHGit.Core.Data;
using GHGit.Core.Diff.Tree;

namespace GHGit.Core.Diff
{
    public interface IDiffTreeTaskManager
    {
        bool IsRunning { get; }

        event EventHandler StateChanged;

        Guid AddCompareJob(Guid jobId, VisualProgrammingArchive before, VisualProgrammingArchive after);

        bool CancelCompareJob(Guid jobId);

        Task<DiffTree> GetCurrentResultAsync(Guid jobId);
    }
}
