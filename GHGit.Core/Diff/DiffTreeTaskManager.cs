/*
 * Runs one background diff of two archives at a time and lets callers cancel it, ask whether it is
 * still busy, and await its result. Starting a job cancels the previous unfinished one and
 * replaces it as the single current job, so only the latest comparison is ever awaited. Starting,
 * cancelling and reading the current job are all guarded by one lock. StateChanged is raised after
 * a job is added, after it is cancelled, and after it is awaited to completion.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GHGit.Core.Data;
using GHGit.Core.Diff.Tree;

namespace GHGit.Core.Diff
{
    /// <summary>
    /// Bundles a caller-supplied id with the running diff task and the token source that can cancel
    /// it.
    /// </summary>
    public class DiffTreeJob
    {
        public Guid Id { get; }
        public Task<DiffTree> Task { get; }
        public CancellationTokenSource Cts { get; }

        public DiffTreeJob(Guid id, Task<DiffTree> task, CancellationTokenSource cts)
        {
            Id = id;
            Task = task;
            Cts = cts;
        }
    }

    public class DiffTreeTaskManager : IDiffTreeTaskManager
    {
        private readonly object _sync = new object();

        public bool IsRunning => IsTaskRunning();
        public event EventHandler StateChanged;

        private DiffTreeJob _currentJob;

        public Guid AddCompareJob(Guid jobId, VisualProgrammingArchive before, VisualProgrammingArchive after)
        {
            // The cancel, the start of the new diff and the swap of the current job happen under
            // one lock, and StateChanged handlers also run while it is held.
            lock (_sync)
            {
                // Stop previous job.
                if (_currentJob is not null && _currentJob.Task.Status != TaskStatus.RanToCompletion)
                {
                    _currentJob.Cts.Cancel();
                }

                var cts = new CancellationTokenSource();
                // The diff starts when this call creates its task; there is no separate start
                // step.
                var task = DiffTreeFactory.CreateDiffAsync(before, after, cts.Token);
                var job = new DiffTreeJob(jobId, task, cts);

                _currentJob = job;

                HandleStateChange();
                return job.Id;
            }
        }

        private bool IsTaskRunning()
        {
            // We only care about tracking one compute task at a time.
            var job = _currentJob;
            if (job is not null)
            {
                // Any status other than RanToCompletion or Faulted, including a task still waiting
                // to run, counts as running.
                if (job.Task.Status == TaskStatus.RanToCompletion
                   || job.Task.Status == TaskStatus.Faulted)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        public bool CancelCompareJob(Guid jobId)
        {
            lock (_sync)
            {
                // Cancels only when the id matches the current job and its task is in the Running
                // state; a job that has finished or has not yet been scheduled yields false and
                // stays current.
                if (_currentJob is not null && _currentJob.Id == jobId && _currentJob.Task.Status == TaskStatus.Running)
                {
                    _currentJob.Cts.Cancel();
                    _currentJob = null;

                    HandleStateChange();
                    return true;
                }

                return false;
            }
        }

        public async Task<DiffTree> GetCurrentResultAsync(Guid jobId)
        {
            DiffTreeJob job;
            lock (_sync)
            {
                if (_currentJob is null)
                {
                    return null;
                }
                job = _currentJob;
            }

            // Awaits whichever job was current when the lock was taken; a cancelled or faulted
            // task rethrows here, and then no StateChanged is raised.
            var result = await job.Task.ConfigureAwait(false);
            HandleStateChange();
            return result;
        }

        private void HandleStateChange()
        {
            StateChanged?.Invoke(this, new EventArgs());
        }
    }
}
