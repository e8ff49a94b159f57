/*
 * Reads and writes definitions built by Sample and checks what the reader makes of them: graph
 * nodes and links, typed component data, and document-level data on GH_VPArchive. A written
 * archive must read back with no diff events, no deltas and the same ids, whether it went through
 * a file path, a stream or a byte write. The last test pins how chunk items are keyed and
 * replaced.
 */
using System.Drawing;
using GHGit.Core.Data;
using GHGit.Core.Data.Graph;
using GHGit.Core.Data.Specialized.V7;
using GHGit.Core.Data.Specialized.V8;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.IO.Hopper.Data.Chunks;
using SELNEVO.IO.Hopper.Data.Chunks.SolutionState;
using SELNEVO.IO.Hopper.FileIO;
using Xunit;

namespace BranchHopper.Tests
{
    public class FileIOTests
    {
        /// <summary>
        /// Parses the sample's serialized bytes from memory, fails the test if the reader refuses
        /// them, and casts the result to GH_VPArchive. GitTests also uses it to build the expected
        /// archive for a merge.
        /// </summary>
        internal static GH_VPArchive Read(Sample sample)
        {
            Assert.True(new GHReader().TryReadStream(new MemoryStream(sample.Bytes()), out var archive));
            return (GH_VPArchive)archive;
        }

        [Fact]
        public void ReadsTheGraphAndTheDocumentData()
        {
            // Saved into a fresh temp folder so the file-reading path is exercised, not only the
            // stream path.
            var path = new Sample().Save(Path.Combine(Sample.TempFolder(), "sample.gh"));
            Assert.True(new GHReader().TryReadFile(path, out var read));
            var archive = (GH_VPArchive)read;
            var graph = archive.Graph;

            Assert.Equal(new[] { "Addition", "C# Script", "Negative", "Python Script" },
                graph.GetNodes().OfType<ComponentNode>().Select(c => c.Component.Name).OrderBy(n => n));
            // Only the three standalone objects count as free nodes; the params built inside
            // components are left out.
            Assert.Equal(new[] { "Number", "Panel", "Slider" },
                graph.GetFreeNodes().OfType<ParamNode>().Select(p => p.Param.Name).OrderBy(n => n));
            // A component's incoming nodes are its own input params, not the objects wired into
            // them.
            Assert.Equal(new[] { Sample.AddA, Sample.AddB }, graph.GetIncomingNodes(Sample.Add).Select(n => n.Id).OrderBy(i => i));
            // PanelFirstIntoA is false by default, so A has the slider as its only source.
            Assert.Equal(new[] { Sample.Slider }, graph.GetIncomingNodes(Sample.AddA).Select(n => n.Id));
            Assert.Equal(new[] { Sample.NegX }, graph.GetOutgoingNodes(Sample.AddR).Select(n => n.Id));
            // Item keys carry their index in brackets: Sample writes Value with index -1, which
            // reads back as "Value[-1]".
            Assert.Equal(5.0, ((ParamNode)graph[Sample.Slider]).Param.AdditionalData["Value[-1]"]);
            var number = (InputParamObject)((ParamNode)graph[Sample.Number]).Param;
            // Persistent data nests Branch, Item and entry, and each entry is keyed the same way
            // as the slider value.
            Assert.Equal(1.0, number.PersistentData.Branches.Single().Items.Single().Entries.Single(e => e.Key == "number[-1]").Value);
            Assert.Equal("a = x", ((V7ScriptingComponent)((ComponentNode)graph[Sample.Py]).Component).Text);
            // Sample stores the C# text base64-encoded, and the reader returns it decoded.
            Assert.Equal("A = x;", ((V8ScriptingComponent)((ComponentNode)graph[Sample.Cs]).Component).Script.Text);
            Assert.Equal(new[] { Sample.Number }, graph.GetIncomingNodes(Sample.CsX).Select(n => n.Id));

            Assert.Equal("Shaded", archive.Preview);
            Assert.Equal("sample.gh", archive.Name);
            Assert.Equal("Sample Tools", archive.PlugIns.Single().Name);
            Assert.Equal("Overview", archive.NamedViews.Single().Name);
            Assert.Equal("first", archive.Revisions.Single().Content);
            // This is the blank 4×3 bitmap that Sample puts on the root.
            Assert.Equal(4, archive.Thumbnail.Width);
        }
    
        [Fact]
        public void WritesBackToTheSameGraph()
        {
            // With the panel first into A, the order of A's two sources can be checked after the
            // round trip.
            var archive = Read(new Sample { PanelFirstIntoA = true });
            var folder = Sample.TempFolder();
            var writer = new GHWriter();
            var stream = new MemoryStream();

            // The same archive goes out three ways: to a path, to a stream, and as bytes to a
            // path.
            Assert.True(writer.TryWrite(archive, Path.Combine(folder, "a.gh")));
            Assert.True(writer.TryWrite(archive, stream));
            Assert.True(writer.TryWriteBytes(archive, Path.Combine(folder, "b.gh")));

            var reader = new GHReader();
            Assert.True(reader.TryReadFile(Path.Combine(folder, "a.gh"), out var fromFile));
            Assert.True(reader.TryReadStream(stream, out var fromStream));
            Assert.True(reader.TryReadFile(Path.Combine(folder, "b.gh"), out var fromBytes));
            foreach (var copy in new[] { fromFile, fromStream, fromBytes })
            {
                // Each copy must equal the original under both the diff event stream and the
                // object comparer.
                Assert.Empty(GHGit.Core.Diff.Events.DiffEventFactory.CreateDiffEventStream(archive, copy));
                Assert.Empty(GHGit.Core.Diff.ObjectComparer.Compare(archive, copy).Deltas);
                Assert.Equal(archive.Graph.GetIds().OrderBy(i => i), copy.Graph.GetIds().OrderBy(i => i));
            }
            Assert.Equal("A = x;", ((V8ScriptingComponent)((ComponentNode)fromFile.Graph[Sample.Cs]).Component).Script.Text);
            Assert.Equal(new[] { Sample.Panel, Sample.Slider }, fromFile.Graph.GetIncomingNodes(Sample.AddA).Select(n => n.Id));
            Assert.Equal("Overview", ((GH_VPArchive)fromFile).NamedViews.Single().Name);
        }

        [Fact]
        public void ChunksReplaceTheirItemsAndRefuseKeysWithoutAnIndex()
        {
            var attributes = new AttributeChunk(new RectangleF(10, 10, 40, 20), new PointF(30, 20));
            attributes.Pivot = new PointF(10, 10);
            // The test pins that reading Pivot after this assignment gives PointF.Empty.
            Assert.Equal(PointF.Empty, attributes.Pivot);

            var state = new StateChunk();
            // The item is written under "ID" without an index. Assigning Ids afterwards leaves
            // only the indexed key "ID[0]", so the setter replaces every earlier ID item.
            state.OverwriteItemGeneric(Guid.NewGuid(), "ID");
            state.Ids = new[] { Sample.Add };
            Assert.Equal(new[] { "ID[0]" }, state.ExtractAllItems().Keys);

            // An index is required between the brackets: empty brackets or a bare minus sign fail,
            // while "-1" parses to ("Value", -1).
            Assert.False(IndexKey.TryParse("Value[]", out _) || IndexKey.TryParse("Value[-]", out _));
            Assert.True(IndexKey.TryParse("Value[-1]", out var key));
            Assert.Equal(("Value", -1), (key.Key, key.Index));
        }
    }
}
