/*
 * Builds small node graphs of params and components, then checks that edges can be walked in both
 * directions, that free nodes are picked out, that an applied diff removes nodes with their edges,
 * and that a graph renders as DOT text. Every test starts from Build, which wires a free slider
 * into an addition component and can also wire the addition's result into a negation component.
 * The ids are random but shared by every test in the run, so expected lists are compared after
 * sorting.
 */
using System.Drawing;
using GHGit.Core.Data;
using GHGit.Core.Data.Graph;
using GHGit.Core.Diff.Events;
using Xunit;

namespace BranchHopper.Tests
{
    public class NodeGraphTests
    {
        /// <summary>
        /// Concrete archive whose ApplyChanges hands the diff events straight to its graph, so a
        /// computed diff stream can be applied through the archive API.
        /// </summary>
        private class Archive : VisualProgrammingArchive
        {
            public Archive(NodeGraph graph) : base(graph) { }

            public override void ApplyChanges(IEnumerable<IDiffEvent> changeEvents) => Graph.ApplyChanges(changeEvents);
        }

        private static readonly Guid Slider = Guid.NewGuid(), Add = Guid.NewGuid(), A = Guid.NewGuid(), B = Guid.NewGuid(), R = Guid.NewGuid(),
            Neg = Guid.NewGuid(), X = Guid.NewGuid(), Y = Guid.NewGuid();

        /// <summary>
        /// Makes an input or output param with fixed 20 by 20 bounds; in Build only the slider is
        /// created with free set.
        /// </summary>
        private static ParamNode Param(Guid id, string name, bool input, bool free = false)
        {
            ParamObject param = input ? new InputParamObject() : new OutputParamObject();
            param.Id = id;
            param.Name = name;
            param.Bounds = new RectangleF(0, 0, 20, 20);
            return new ParamNode(id, param, free);
        }

        /// <summary>
        /// Edges follow the data: each input param points to the component, and the component
        /// points to each output param.
        /// </summary>
        private static void AddComponent(NodeGraph graph, Guid id, string name, Guid[] inputs, Guid[] outputs)
        {
            var component = new ComponentNode(id, new ComponentObject { Id = id, Name = name, Bounds = new RectangleF(0, 0, 50, 40) });
            graph.AddNode(component);
            foreach (var input in inputs)
            {
                graph.AddNode(Param(input, "In", true));
                graph.AddEdge(input, id);
            }
            foreach (var output in outputs)
            {
                graph.AddNode(Param(output, "Out", false));
                graph.AddEdge(id, output);
            }
        }

        /// <summary>
        /// With withNegative the wiring is Slider -&gt; A, A and B -&gt; Add -&gt; R, and R -&gt; X
        /// -&gt; Neg -&gt; Y; without it Neg, X, Y and the R -&gt; X wire are left out, which gives
        /// the "after" side of the removal test.
        /// </summary>
        private static NodeGraph Build(bool withNegative = true)
        {
            var graph = new NodeGraph();
            graph.AddNode(Param(Slider, "Slider", true, free: true));
            AddComponent(graph, Add, "Addition", new[] { A, B }, new[] { R });
            graph.AddEdge(Slider, A);
            if (withNegative)
            {
                AddComponent(graph, Neg, "Negative", new[] { X }, new[] { Y });
                graph.AddEdge(R, X);
            }
            return graph;
        }

        /// <summary>
        /// Sorting makes the comparison independent of the order in which the graph returns nodes.
        /// </summary>
        private static IEnumerable<Guid> Ids(IEnumerable<Node> nodes) => nodes.Select(n => n.Id).OrderBy(i => i);

        [Fact]
        public void EdgesAreFollowedBothWays()
        {
            var graph = Build();

            Assert.Equal(new[] { R }, Ids(graph.GetOutgoingNodes(Add)));
            // Both the Guid and the node overloads are exercised; Add's incoming side is its two
            // input params.
            Assert.Equal(new[] { A, B }.OrderBy(i => i), Ids(graph.GetIncomingNodes(graph[Add])));
            Assert.Equal(new[] { Slider }, Ids(graph.GetIncomingNodes(A)));
            Assert.Equal(new[] { X }, Ids(graph.GetOutgoingNodes(graph[R])));
            Assert.Equal(new[] { Add }, Ids(graph.GetOutgoingNodes(A)));
        }

        [Fact]
        public void FreeNodesAreComponentsAndFreeStandingParams()
        {
            // A, B, R, X and Y hang on components and are not free, so only the slider joins the
            // two components.
            Assert.Equal(new[] { Slider, Add, Neg }.OrderBy(i => i), Ids(Build().GetFreeNodes()));
        }

        [Fact]
        public void AddEdgeRefusesAnUnknownEnd()
        {
            var graph = Build();

            Assert.False(graph.AddEdge(Slider, Guid.NewGuid()));
            Assert.False(graph.AddEdge(Guid.NewGuid(), A));
            // A refused edge leaves nothing behind: the slider still has just its one outgoing
            // node.
            Assert.Equal(new[] { A }, Ids(graph.GetOutgoingNodes(Slider)));
        }

        [Fact]
        public void AppliedRemovalTakesTheNodesWithTheirEdges()
        {
            var before = new Archive(Build());
            var after = new Archive(Build(withNegative: false));

            // The stream runs from before to after and is applied to before, which must then lose
            // Neg, its params and the R -> X edge.
            before.ApplyChanges(DiffEventFactory.CreateDiffEventStream(before, after));

            Assert.False(before.Graph.TryGetNode(Neg, out _));
            Assert.False(before.Graph.TryGetNode(X, out _));
            Assert.Empty(before.Graph.GetOutgoingNodes(R));
            Assert.Equal(Ids(after.Graph.GetNodes()), Ids(before.Graph.GetNodes()));
        }

        [Fact]
        public void DotTextHasTheComponentsAndTheirWires()
        {
            var graph = Build();
            // Neg is the only id passed, and it goes in the first of the three sets.
            var dot = new Archive(graph).VisualizeGraph(new HashSet<Guid> { Neg }, new HashSet<Guid>(), new HashSet<Guid>());

            Assert.StartsWith("digraph", dot);
            Assert.Contains(">Addition<", dot);
            Assert.Contains(">Negative<", dot);
            // A wire into a component is written as the source id, then the component id and the
            // port param id joined by a colon; the free slider has no port part, while the second
            // wire has ports at both ends.
            Assert.Contains($"{graph[Slider].GetDotId()} -> {graph[Add].GetDotId()}:{graph[A].GetDotId()};", dot);
            Assert.Contains($"{graph[Add].GetDotId()}:{graph[R].GetDotId()} -> {graph[Neg].GetDotId()}:{graph[X].GetDotId()};", dot);
            Assert.Contains("palegreen", dot);
        }
    }
}
