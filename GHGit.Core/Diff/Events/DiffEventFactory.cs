/*
 * Entry point that turns two archives into a diff event stream: ObjectComparer compares them, and
 * ToEventStream converts the comparison result. The async variant awaits CompareAsync with the
 * cancellation token before doing the same conversion.
 */
using GHGit.Core.Data;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GHGit.Core.Diff.Events
{
    public static class DiffEventFactory
    {
        public static IEnumerable<IDiffEvent> CreateDiffEventStream(VisualProgrammingArchive before, VisualProgrammingArchive after)
        {
            return ObjectComparer.Compare(before, after).ToEventStream();
        }

        public static async Task<IEnumerable<IDiffEvent>> CreateDiffEventStreamAsync(VisualProgrammingArchive before, VisualProgrammingArchive after, CancellationToken cancellationToken)
        {
            return (await ObjectComparer.CompareAsync(before, after, cancellationToken)).ToEventStream();
        }
    }
}
