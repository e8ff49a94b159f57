/*
 * Rebuilds a Grasshopper archive from a GH_VPArchive's stored document metadata and its node
 * graph, then writes the result to a file, a stream or raw bytes. Convert assembles all the
 * definition chunks and attaches them to a fresh root. The file overload of TryWrite then reads
 * the converted archive back into a graph and compares it node by node with the source graph
 * before writing. The stream and raw-byte methods write without that comparison.
 */
using GH_IO.Serialization;
using GHGit.Core.Data;
using GHGit.Core.Data.Graph;
using GHGit.Core.Diff;
using GHGit.Core.Serde;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.IO.Hopper.Data.Chunks;
using SELNEVO.IO.Hopper.Data.Chunks.Panel;
using SELNEVO.IO.Hopper.Data.Chunks.Slider;
using SELNEVO.IO.Hopper.Data.Chunks.SolutionState;

namespace SELNEVO.IO.Hopper.FileIO;

/// <summary>
/// Handle writing a <see cref="GH_VPArchive"/> to a Grasshopper archive.
/// </summary>
public class GHWriter : IWriter
{
    internal static GH_Archive Convert(VisualProgrammingArchive archive)
    {
        // Only a GH_VPArchive carries the Grasshopper metadata read below. Any other archive type
        // yields null, which each write method turns into false.
        if (archive is not GH_VPArchive ghArchive)
        {
            return null;
        }

        var newArchive = new GH_Archive();
        newArchive.CreateNewRoot(true);
        var root = new RootChunk(newArchive.GetRootNode);

        var header = new DocumentHeaderChunk(
            ghArchive.ArchiveId,
            ghArchive.Preview,
            ghArchive.MeshType,
            ghArchive.NormalPreview,
            ghArchive.SelectedPreview
        );
        // Revisions, named views and libraries are numbered by their position in the source list,
        // starting at 0.
        var definitionProperties = new DefinitionPropertiesChunk(
            ghArchive.Date,
            ghArchive.Description,
            ghArchive.Name,
            new RevisionsChunk(
                ghArchive.Revisions.Count,
                ghArchive.Revisions.Select((r, index) => new RevisionChunk(r.Content, r.Date, index))
            ),
            new ProjectionChunk(ghArchive.ProjectionTarget, ghArchive.ProjectionZoom),
            new ViewsChunk(
                ghArchive.NamedViews.Count,
                ghArchive.NamedViews.Select((v, index) => v.ToViewChunk(index))
            )
        );
        var rcpLayout = new RcpLayoutChunk(ghArchive.RcpLayoutGroupCount);
        var ghaLibraries = new GHALibrariesChunk(
            ghArchive.PlugIns.Count,
            ghArchive.PlugIns.Select((p, index) => new LibraryChunk(
                   p.AssemblyName,
                   p.AssemblyVersion,
                   p.Author,
                   p.Id,
                   p.Name,
                   p.Version,
                   index
               )
            )
        );
        // The definition objects come from the graph rather than from stored chunks, so the
        // graph's current state is what gets written.
        var definitionObjects = archive.Graph.ToDefinitionObjectsChunk();

        // The author and state-server chunks stay null when there is no data, rather than being
        // built empty.
        AuthorChunk authorChunk = null;
        if (ghArchive.AuthorData.Count > 0)
        {
            authorChunk = new AuthorChunk(ghArchive.AuthorData);
        }

        StateServerChunk stateServer = null;
        if (ghArchive.SolutionStates.Count > 0)
        {
            stateServer = new StateServerChunk(ghArchive.SolutionStates);
        }

        var definition = new DefinitionChunk(
            header,
            definitionProperties,
            rcpLayout,
            ghaLibraries,
            definitionObjects,
            authorChunk,
            stateServer
        );

        root.Definition = definition;

        root.Thumbnail = new ThumbnailChunk(ghArchive.Thumbnail);

        return newArchive;
    }

    private static bool IsValidConversion(VisualProgrammingArchive vpArchive, GH_Archive ghArchive)
    {
        // The converted archive is read back with the same ReadGraph that loading uses, so the
        // comparison sees the graph a later load would produce.
        var newGraph = GHReader.ReadGraph(ghArchive);
        var oldGraph = vpArchive.Graph;

        // Only ids present in the original graph are checked. Deltas named
        // ComponentNode:Component, or whose name contains Script, are ignored. For example, deltas
        // named ComponentNode:Component and ScriptText count as 0 and the node passes, while one
        // more delta with any other name makes the count 1 and fails the conversion.
        foreach (var id in oldGraph.GetIds())
        {
            var oldNode = oldGraph[id];
            var newNode = newGraph[id];

            var delta = ObjectComparer.Compare(oldNode, newNode);
            var nonScriptingDeltas = delta
                                    .Deltas.Where(d => d.Name != "ComponentNode:Component")
                                    .Where(d => !d.Name.Contains("Script"))
                                    .Count();

            if (nonScriptingDeltas > 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Try to write a <see cref="GH_VPArchive"/> to a file, after checking that it reads back alike.
    /// </summary>
    /// <returns>True if write was successful and false otherwise</returns>
    public bool TryWrite(VisualProgrammingArchive archive, string path)
    {
        var ghArchive = GHWriter.Convert(archive);

        if (ghArchive == null)
        {
            return false;
        }
        
        // A mismatch throws instead of returning false. This overload therefore returns false only
        // for a non-GH_VPArchive or when WriteToFile itself reports failure.
        if (!IsValidConversion(archive, ghArchive))
        {
            throw new ArgumentException("Failed conversion!");
        }

        return ghArchive.WriteToFile(path, true, true);
    }

    /// <summary>
    /// Try to write a <see cref="GH_VPArchive"/> to a <see cref="MemoryStream"/>.
    /// </summary>
    /// <returns>True if write was successful and false otherwise</returns>
    public bool TryWrite(VisualProgrammingArchive archive, MemoryStream ms)
    {
        var ghArchive = GHWriter.Convert(archive);

        if (ghArchive == null)
        {
            return false;
        }

        var bytes = ghArchive.Serialize_Binary();
        // The bytes go in at the stream's current position, and the stream is not rewound
        // afterwards.
        ms.Write(bytes, 0, bytes.Length);

        return true;
    }

    /// <summary>
    /// Try to write a <see cref="GH_VPArchive"/> to a file as raw bytes.
    /// </summary>
    /// <returns>True if write was successful and false otherwise</returns>
    public bool TryWriteBytes(VisualProgrammingArchive archive, string path)
    {
        var ghArchive = GHWriter.Convert(archive);

        if (ghArchive == null)
        {
            return false;
        }

        var bytes = ghArchive.Serialize_Binary();
        // WriteAllBytes creates or overwrites the file. Like the stream overload, this path skips
        // the read-back comparison.
        File.WriteAllBytes(path, bytes);

        return true;
    }
}
