/*
 * Tests the diff engine on archives read from Sample settings. The default Sample is the "before"
 * side and an edited Sample the "after" side. The two are compared as a flat event stream
 * (DiffEventFactory), as a tree of root events with dependents (DiffTreeFactory,
 * DiffTreeTaskManager) and as member deltas (ObjectComparer). TreePatch then applies a tree, whole
 * or pruned, to the before graph. Success is checked by writing and re-reading the patched archive
 * and finding no difference left, or only the pruned one.
 */
using GHGit.Core.Data;
using GHGit.Core.Data.Graph;
using GHGit.Core.Diff;
using GHGit.Core.Diff.Events;
using GHGit.Core.Diff.Tree;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.IO.Hopper.FileIO;
using Xunit;

namespace BranchHopper.Tests
{
    public class DiffTests
    {
        /// <summary>
        /// Every field differs from a default Sample, so the first test expects exactly one root
        /// event per edit, eight in all.
        /// </summary>
        internal static Sample Edited() => new Sample
        {
            AddX = 150, WithExtra = true, WithNegative = false, WirePanelToAdd = false, NumberValue = 2, SliderValue = 7,
            PythonScript = "a = 2 * x", CSharpScript = "A = 2 * x;"
        };

        /// <summary>
        /// Formats an event as "EventType name", with the name resolved by GetName against the
        /// tree's before and after archives. The assertions compare these strings, for example
        /// "ComponentRemoved Negative".
        /// </summary>
        private static string Describe(IDiffEvent e, DiffTree tree)
        {
            e.GetName(tree.Before, tree.After, out var name, out _);
            return $"{e.EventType} {name}";
        }

        /// <summary>
        /// An expression-bodied property, so each use reads a new archive. That matters because
        /// TreePatch changes a graph in place, and a patched Before must not leak into later
        /// comparisons.
        /// </summary>
        private static GH_VPArchive Before => FileIOTests.Read(new Sample());

        [Fact]
        public void EachEditGivesItsEventNamingTheComponents()
        {
            var tree = DiffTreeFactory.CreateDiff(Before, FileIOTests.Read(Edited()));

            // The root events are sorted ordinally, so the test does not depend on the order in
            // which the tree yields them.
            Assert.Equal(new[]
            {
                "ComponentAdded Extra", "ComponentMoved Addition", "ComponentRemoved Negative", "ConnectionRemoved Panel -> Addition",
                "DataChanged Slider 'Value'", "PersistentDataChanged Number",
                "ScriptingComponentScriptChanged C# Script 'Script changed'", "ScriptingComponentScriptChanged Python Script 'Script changed'",
            }, tree.GetRootNodes().Select(e => Describe(e, tree)).OrderBy(n => n, StringComparer.Ordinal));

            // The added component's own dependents include its added parameters and their
            // connections. Events nest further: the connection from Addition sits under the added
            // "Value" input rather than under the component.
            var added = tree.GetRootNodes().Single(e => e.EventType == DiffEventType.ComponentAdded);
            var addedChildren = tree.GetDiffEvents(added).Select(e => Describe(e, tree)).ToList();
            Assert.Contains("ComponentAdded Value", addedChildren);
            Assert.Contains("ConnectionAdded Result -> Extra", addedChildren);
            var addedInput = tree.GetDiffEvents(added).Single(e => e.EventType == DiffEventType.ComponentAdded && Describe(e, tree).EndsWith("Value"));
            Assert.Contains("ConnectionAdded Addition -> Extra", tree.GetDiffEvents(addedInput).Select(e => Describe(e, tree)));
            Assert.Contains("DataChanged Extra: Result 'Name'", tree.GetDiffEvents(tree.GetDiffEvents(added).Single(e => Describe(e, tree) == "ComponentAdded Result")).Select(e => Describe(e, tree)));

            var moved = tree.GetRootNodes().Single(e => e.EventType == DiffEventType.ComponentMoved);
            // Split(' ')[1] keeps only the name, so this checks that the moved component's
            // dependents are events for its parameters A, B and Result.
            Assert.Equal(new[] { "A", "B", "Result" }, tree.GetDiffEvents(moved).Select(e => Describe(e, tree).Split(' ')[1]).OrderBy(n => n));
            var removed = tree.GetRootNodes().Single(e => e.EventType == DiffEventType.ComponentRemoved);
            // The removed component carries five dependent events in this sample.
            Assert.Equal(5, tree.GetDependentCount(removed));

            // removing a dependent from a copy unlinks it from its parent there and leaves the original whole
            var copy = new DiffTree(tree);
            // Picks a dependent that has no dependents of its own, so removing it from the copy
            // lowers the count by exactly one, from 5 to 4, while the original tree still reports
            // 5.
            var dependent = tree.GetDiffEvents(removed).First(e => tree.GetDependentCount(e) == 0);
            Assert.True(copy.Remove(dependent));
            Assert.Equal((4, false), (copy.GetDependentCount(removed), copy.GetDiffEvents(removed).Contains(dependent)));
            Assert.Equal((5, true), (tree.GetDependentCount(removed), tree.GetDiffEvents(removed).Contains(dependent)));
        }

        [Fact]
        public void StreamFactoriesAndTaskManagerAgree()
        {
            var before = Before;
            var after = FileIOTests.Read(new Sample { SliderValue = 9 });
            // Only the slider value differs, so the stream must hold a single DataChanged event.
            // The task manager and the async factory must then report an event with the same Path.
            var stream = DiffEventFactory.CreateDiffEventStream(before, after).ToList();
            var manager = new DiffTreeTaskManager();
            var states = 0;
            manager.StateChanged += (s, e) => states++;

            var jobId = manager.AddCompareJob(Guid.NewGuid(), before, after);
            // Polls every 10 ms until the job is done; Result then blocks only if the result task
            // is still pending.
            while (manager.IsRunning)
            {
                Thread.Sleep(10);
            }
            var fromManager = manager.GetCurrentResultAsync(jobId).Result;
            var fromAsync = DiffTreeFactory.CreateDiffAsync(before, after, CancellationToken.None).Result;

            Assert.Equal("DataChanged", stream.Single().EventType.ToString());
            Assert.Equal(stream.Single().Path, fromManager.GetDiffEvents().Single().Path);
            Assert.Equal(stream.Single().Path, fromAsync.GetRootNodes().Single().Path);
            Assert.False(manager.IsRunning);
            // One compare job is expected to raise StateChanged exactly twice.
            Assert.Equal(2, states);
        }

        /// <summary>
        /// A round trip through a .gh file, so a patched archive is compared as it reads back from
        /// disk. The file path is the same on every call, so each write replaces the last.
        /// </summary>
        private static GH_VPArchive WrittenAndRead(GH_VPArchive archive)
        {
            var path = Path.Combine(Sample.TempFolder(), "patched.gh");
            Assert.True(new GHWriter().TryWrite(archive, path));
            Assert.True(new GHReader().TryReadFile(path, out var read));
            return (GH_VPArchive)read;
        }

        [Fact]
        public void PatchBringsBeforeToAfterAndLeavesRemovedEventsOut()
        {
            var edited = Edited();
            // A changed slider maximum is added on top of the usual edits, so the patch must carry
            // that change as well.
            edited.SliderMax = 20;
            var after = FileIOTests.Read(edited);
            var before = Before;
            // TryPatch applies the whole tree to before.Graph. An empty stream after the round
            // trip shows that before now matches after.
            Assert.True(new TreePatch(DiffTreeFactory.CreateDiff(before, after), before.Graph).TryPatch());
            Assert.Empty(DiffEventFactory.CreateDiffEventStream(WrittenAndRead(before), after));

            // For each of these root changes, that root is removed from a fresh tree and the rest
            // is patched. The only difference left must be that change, with the same number of
            // dependents. This shows that a removed root keeps its dependents out of the patch
            // too.
            foreach (var change in new[] { "ComponentMoved Addition", "ConnectionRemoved Panel -> Addition", "ComponentRemoved Negative", "ScriptingComponentScriptChanged Python Script 'Script changed'" })
            {
                var undone = Before;
                var tree = DiffTreeFactory.CreateDiff(undone, after);
                var root = tree.GetRootNodes().Single(e => Describe(e, tree) == change);
                var dependents = tree.GetDependentCount(root);
                Assert.True(tree.Remove(root));
                Assert.True(new TreePatch(tree, undone.Graph).TryPatch());
                var left = DiffTreeFactory.CreateDiff(WrittenAndRead(undone), after);
                Assert.Equal(change, Describe(left.GetRootNodes().Single(), left));
                Assert.Equal(dependents, left.GetDependentCount(left.GetRootNodes().Single()));
            }
        }

        [Fact]
        public void MergedPatchesCarryBothEdits()
        {
            var target = Before;
            var ours = new TreePatch(DiffTreeFactory.CreateDiff(Before, FileIOTests.Read(new Sample { AddX = 150 })), target.Graph);
            // The second patch is built against another Before instance's graph. The merge must
            // still apply both edits to target's graph.
            var theirs = new TreePatch(DiffTreeFactory.CreateDiff(Before, FileIOTests.Read(new Sample { SliderValue = 8, NumberValue = 3 })), Before.Graph);

            Assert.True(ours.TryMerge(theirs));
            Assert.True(ours.TryPatch());

            Assert.Empty(DiffEventFactory.CreateDiffEventStream(target, FileIOTests.Read(new Sample { AddX = 150, SliderValue = 8, NumberValue = 3 })));
        }

        [Fact]
        public void UnsetMembersCompareEqualAndDeltasTellTheirNullSides()
        {
            // Members that are null on both sides must produce no delta, both for an anonymous
            // object and for a null AdditionalData.
            var unset = new { Graph = (NodeGraph)null, Data = (Dictionary<string, object>)null };
            Assert.Empty(ObjectComparer.Compare(unset, unset).Deltas);
            Assert.Empty(ObjectComparer.Compare(new InputParamObject { AdditionalData = null }, new InputParamObject { AdditionalData = null }).Deltas);

            var deltas = ObjectComparer.Compare(Before, FileIOTests.Read(Edited())).Deltas;
            // The first delta with a null left side is an addition and the first with a null right
            // side is a removal. Was and IsNow are checked against null on those sides.
            var (added, removed) = (deltas.First(d => d.Left.Value == null), deltas.First(d => d.Right.Value == null));
            Assert.Equal((true, false, true), (added.Was(null), added.IsNow(null), removed.IsNow(null)));
        }

        [Fact]
        public void DuplicateAndDotText()
        {
            var archive = Before;
            // The duplicate must have a graph of its own yet show no difference from the source.
            // Its graph text must contain component names, each enclosed between '>' and '<'.
            var copy = archive.Duplicate();
            var dot = copy.VisualizeGraph();

            Assert.NotSame(archive.Graph, copy.Graph);
            Assert.Empty(DiffEventFactory.CreateDiffEventStream(archive, copy));
            Assert.Contains(">Addition<", dot);
            Assert.Contains(">Negative<", dot);
            Assert.Contains(">Slider<", dot);
        }
    }
}
