/*
 * Loads a Grasshopper archive from a file path or an in-memory stream and turns its definition
 * objects into a node graph, which is paired with the archive in a GH_VPArchive. Each definition
 * object becomes either a single standalone parameter node or a component node wired to one node
 * per input and output parameter. Input parameters are collected during that pass, and their
 * source links become graph edges only after every node exists.
 */
using GH_IO.Serialization;
using GHGit.Core.Data;
using GHGit.Core.Data.Graph;
using GHGit.Core.Serde;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.IO.Hopper.Data.Chunks;
using SELNEVO.IO.Hopper.Data.Chunks.Panel;
using SELNEVO.IO.Hopper.Data.Chunks.Slider;

namespace SELNEVO.IO.Hopper.FileIO;

public class GHReader : IReader
{
    internal static NodeGraph ReadGraph(GH_Archive archive)
    {
        var root = new RootChunk(archive.GetRootNode);
        var definitionObjects = root.Definition.DefinitionObjects;

        var inputParams = new List<InputParamObject>();
        var graph = new NodeGraph();

        foreach (var definitionObject in definitionObjects.Objects)
        {
            var container = definitionObject.Container;
            // Extract and the two parameter extractions each construct their own objects. The
            // component's InputParams and OutputParams arrays are therefore separate instances
            // from the parameter objects placed on the graph nodes below.
            var component = definitionObject.Extract();
            var inputParameters = container.ExtractInputParameters();
            var outputParameters = container.ExtractOutputParameters();

            if (container.IsParam)
            {
                // A standalone parameter's node is built from its first input parameter, and First
                // throws InvalidOperationException if the container lists none.
                var inputParam = inputParameters.First();
                inputParam.FileIndex = definitionObject.Index;
                inputParam.ParamId = component.ComponentId;
                inputParam.LibraryId = component.LibraryId;

                if (container.IsSlider)
                {
                    var sliderData = new SliderContainerChunk(container).Slider.ExtractAllItems();
                    inputParam.AdditionalData = sliderData;
                }
                else if (container.IsPanel)
                {
                    var panel = new PanelContainerChunk();
                    panel.InitializeFrom(container);
                    inputParam.AdditionalData = panel.Attributes.ExtractAllItems();
                    inputParam.Tag = panel.Properties;
                }

                // A standalone parameter node is keyed by the container's instance id and flagged
                // true. Parameters that belong to a component are flagged false below.
                var node = new ParamNode(component.Id, inputParam, true);

                graph.AddNode(node);

                inputParams.Add(inputParam);

                continue;
            }

            var componentNode = new ComponentNode(component.Id, component);
            graph.AddNode(componentNode);

            foreach (var outputParameter in outputParameters)
            {
                var outputNode = new ParamNode(outputParameter.Id, outputParameter, false);
                componentNode.ConnectTo(outputNode);
                graph.AddNode(outputNode);
            }

            foreach (var inputParameter in inputParameters)
            {
                var inputNode = new ParamNode(inputParameter.Id, inputParameter, false);
                inputNode.ConnectTo(componentNode);
                graph.AddNode(inputNode);
                inputParams.Add(inputParameter);
            }
        }

        // Edges are added in a second pass because a source may belong to an object that appears
        // later in the file. A false result from AddEdge becomes an ArgumentException, which the
        // Try methods below do not catch.
        foreach (var param in inputParams)
        {
            foreach (var source in param.Sources)
            {
                if (!graph.AddEdge(source, param.Id))
                {
                    throw new ArgumentException($"Failed to create connection between {source} and {param.Id}");
                }
            }
        }

        return graph;
    }

    public bool TryReadFile(string path, out VisualProgrammingArchive archive)
    {
        archive = null;
        var ghArchive = new GH_Archive();

        // On a failed read the method returns false and leaves archive null.
        if (!ghArchive.ReadFromFile(path))
        {
            return false;
        }

        archive = new GH_VPArchive(ghArchive, ReadGraph(ghArchive));

        return archive != null;
    }

    public bool TryReadStream(MemoryStream ms, out VisualProgrammingArchive archive)
    {
        archive = null;
        var ghArchive = new GH_Archive();

        // ToArray copies the stream's whole buffer regardless of its current Position.
        if (!ghArchive.Deserialize_Binary(ms.ToArray()))
        {
            return false;
        }

        archive = new GH_VPArchive(ghArchive, ReadGraph(ghArchive));

        return archive != null;
    }

    public static GH_VPArchive Read(GH_Archive archive)
    {
        return new GH_VPArchive(archive, ReadGraph(archive));
    }
}
