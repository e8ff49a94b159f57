/*
 * Converts an in-memory node graph and its component, parameter, script and persistent-data
 * objects into the chunk types written to file, and turns branch and persistent-data chunks back
 * into objects. ToDefinitionObjectsChunk is the entry point: it takes the graph's free nodes and
 * dispatches each by node type. Component nodes then collect their input and output parameters by
 * looking each parameter id up in the same graph. Scripting components also get their script text
 * stored in their container chunk. Every method here only reads the graph.
 */
using GHGit.Core.Data;
using GHGit.Core.Data.Graph;
using GHGit.Core.Data.Specialized;
using GHGit.Core.Data.Specialized.V8;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.IO.Hopper.Data.Chunks;
using SELNEVO.IO.Hopper.Data.Chunks.PersistentData;
using SELNEVO.IO.Hopper.Data.Chunks.Scripting;
using MappedTypes = SELNEVO.IO.Hopper.Data.MappedTypes;

namespace SELNEVO.IO.Hopper.FileIO
{
    internal static class ConversionHelper
    {
        internal static ViewChunk ToViewChunk(this MappedTypes.NamedView view, int index)
            => new ViewChunk(view.Anchor, view.IsAnchorTarget, view.Name, view.Zoom, index);

        /// <summary>
        /// Only parameter and component nodes can be converted; any other node type throws an
        /// ArgumentException.
        /// </summary>
        internal static DefinitionObjectChunk ToDefinitionObjectChunk(this Node node, int index, NodeGraph graph) => node switch
        {
            ParamNode param => param.ToDefinitionObjectChunk(index, graph),
            ComponentNode component => component.ToDefinitionObjectChunk(index, graph),
            _ => throw new ArgumentException("Invalid node type!")
        };

        internal static DefinitionObjectChunk ToDefinitionObjectChunk(this ParamNode node, int index, NodeGraph graph)
        {
            ParamObject param = node.Param;
            // A FileIndex of -1 means no stored position, so the caller's index is kept; otherwise
            // the stored one wins, e.g. index 3 with FileIndex 7 gives 7.
            if (param.FileIndex != -1 && param.FileIndex != index)
            {
                index = param.FileIndex;
            }

            return new(param.ParamId, param.Name, node.GetContainerChunk(graph), index, param.LibraryId);
        }

        internal static DefinitionObjectChunk ToDefinitionObjectChunk(this ComponentNode node, int index, NodeGraph graph)
        {
            ComponentObject component = node.Component;
            // Same rule as for parameters: a stored FileIndex other than -1 replaces the
            // enumeration position.
            if (component.FileIndex != -1 && component.FileIndex != index)
            {
                index = component.FileIndex;
            }

            // Scripting components take a separate path because their script text has to be placed
            // inside the container chunk.
            if (component is ScriptingComponentObjectBase scriptingComponent)
            {
                return scriptingComponent.ToDefinitionObjectChunk(node, index, graph);
            }

            return new(component.ComponentId, component.Name, node.GetContainerChunk(graph), index, component.LibraryId);
        }

        internal static DefinitionObjectChunk ToDefinitionObjectChunk
        (
            this ScriptingComponentObjectBase scriptingComponent,
            ComponentNode node,
            int index,
            NodeGraph graph
        )
        {
            ScriptingComponentType type;
            // The bool result is discarded; type keeps whatever value the out parameter receives,
            // and that value alone picks the branch below.
            _ = scriptingComponent.ComponentId.IsScriptingComponentId(out type);

            // The container is expected to be a variable-parameter container; the later
            // null-forgiving uses rely on that.
            VariableParamContainerChunk? containerChunk = node.GetContainerChunk(graph) as VariableParamContainerChunk;
            // V8 Monaco scripts wrap the container in a Monaco container and carry the script as
            // its own chunk, with the text Base64-encoded.
            if (type is ScriptingComponentType.V8MonacoCSharp or ScriptingComponentType.V8MonacoPython)
            {
                ScriptingComponentContainerChunkMonaco monaco = new(containerChunk);
                ScriptObject script = (scriptingComponent as V8ScriptingComponent)!.Script;
                LanguageSpecChunk spec = new()
                {
                    Taxon = script.Taxon,
                    Version = script.Version
                };
                ScriptChunkMonaco scriptChunk = new()
                {
                    LanguageSpec = spec,
                    Text = script.Text.ToBase64Encoded(),
                    Title = script.Title,
                    MarshGuids = script.MarshGuids,
                    MarshInputs = script.MarshInputs,
                    MarshOutputs = script.MarshOutputs
                };
                monaco.Script = scriptChunk;
                containerChunk = monaco;
            }
            else
            {
                // V7 scripts write the text into an existing container item: Python uses the key
                // CodeInput, C# and Visual Basic use ScriptSource, and any other type passes a
                // null key.
                IndexKey? indexKey = type switch
                {
                    ScriptingComponentType.V7Python => new("CodeInput"),
                    ScriptingComponentType.V7CSharp or ScriptingComponentType.V7VisualBasic => new("ScriptSource"),
                    _ => null
                };

                containerChunk!.OverwriteItemGeneric(scriptingComponent.Text, indexKey);
            }

            // The returned chunk uses the container built above, which is either the Monaco
            // wrapper or the original container with its script item overwritten.
            return new
            (
                scriptingComponent.ComponentId,
                scriptingComponent.Name,
                containerChunk!,
                index,
                scriptingComponent.LibraryId
            );
        }

        /// <summary>
        /// Encodes the UTF-8 bytes of the string, e.g. "A" becomes byte 0x41 and then "QQ==". An
        /// empty string gives an empty result.
        /// </summary>
        internal static string ToBase64Encoded(this string content) => Convert.ToBase64String(Encoding.UTF8.GetBytes(content));

        internal static AttributeChunk GetAttributeChunk(this ComponentObject component)
            => new(component.Bounds, component.Pivot);

        internal static AttributeChunk GetAttributeChunk(this ParamObject param)
            => new(param.Bounds, param.Pivot);

        /// <summary>
        /// Branch items are numbered by their position, starting at 0.
        /// </summary>
        internal static BranchChunk ToBranchChunk(this BranchObject branch, int index)
            => new(branch.ItemsCount, branch.Path, branch.Items.Select((BranchItemObject bi, int itemIndex)
                => new TreeBranchItemChunk(itemIndex, bi.Entries)), index);

        /// <summary>
        /// Returns null when the input is missing or has no persistent data; otherwise builds the
        /// same chunk as TryGetPersistentData.
        /// </summary>
        internal static PersistentDataChunk? GetPersistentDataUnchecked(this InputParamObject? input)
        {
            return input is null || input.PersistentData is null
                ? null
                : new
                (
                    input.PersistentData.BranchCount,
                    input.PersistentData.Branches.Select((BranchObject b, int index) => b.ToBranchChunk(index))
                );
        }

        internal static bool TryGetPersistentData
        (
            this InputParamObject? input,
            [NotNullWhen(true)] out PersistentDataChunk? data
        )
        {
            // data is set to null first so that the false return leaves the out value null, as
            // NotNullWhen(true) promises.
            data = null;
            if (input is null || input.PersistentData is null)
            {
                return false;
            }

            data = new PersistentDataChunk
            (
                input.PersistentData.BranchCount,
                input.PersistentData.Branches.Select((BranchObject b, int index) => b.ToBranchChunk(index))
            );
            return true;
        }

        /// <summary>
        /// Reverse of ToBranchChunk: item indices are dropped, and ToList fills the lists when this
        /// is called.
        /// </summary>
        internal static BranchObject ToBranchObject(this BranchChunk chunk)
            => new()
            {
                ItemsCount = chunk.ItemsCount,
                Path = chunk.Path,
                Items = chunk.Items.Select
                (
                    static (TreeBranchItemChunk i) => new BranchItemObject()
                    {
                        Entries = i.ItemEntries.ToList()
                    }
                ).ToList()
            };

        /// <summary>
        /// Branches are converted one by one through ToBranchObject and collected into a list right
        /// away.
        /// </summary>
        internal static PersistentDataObject ToPersistentDataObject(this PersistentDataChunk chunk)
            => new()
            {
                BranchCount = chunk.BranchesCount,
                Branches = chunk.Branches.Select(static (BranchChunk b) => b.ToBranchObject()).ToList()
            };

        internal static ParameterDataChunk GetParameterDataChunk(this ComponentNode node, NodeGraph graph)
        {
            // Both sequences are lazy queries. Count() runs the graph lookups once, and the chunk
            // receives the queries themselves rather than lists.
            IEnumerable<VariableInputParamChunk> inputParams = node.Component
                .GetInputParams(graph)
                .Select((InputParamChunk i) => new VariableInputParamChunk(i));

            IEnumerable<VariableOutputParamChunk> outputParams = node.Component
                .GetOutputParams(graph)
                .Select((OutputParamChunk o) => new VariableOutputParamChunk(o));

            return new
            (
                inputParams.Count(),
                outputParams.Count(),
                inputParams,
                outputParams,
                node.Component.InputIds,
                node.Component.OutputIds
            );
        }

        /// <summary>
        /// Returns null when the parameter has no converter data; otherwise copies the assembly and
        /// type names.
        /// </summary>
        internal static ConverterDataChunk? GetConverterData(this ScriptingComponentInputParamObject param)
            => param.ConverterData is null
                ? null
                : new()
                {
                    AssemblyName = param.ConverterData.AssemblyName,
                    TypeName = param.ConverterData.TypeName
                };

        internal static ConverterDataChunk? GetConverterData(this ScriptingComponentOutputParamObject param)
            => param.ConverterData is null
                ? null
                : new()
                {
                    AssemblyName = param.ConverterData.AssemblyName,
                    TypeName = param.ConverterData.TypeName
                };

        /// <summary>
        /// Each declared input id is looked up in the graph, and the Param of that graph node is
        /// used instead of the object in the component's list. V8 scripting components cast it to a
        /// scripting input and also export converter data.
        /// </summary>
        internal static IEnumerable<InputParamChunk> GetInputParams(this ComponentObject component, NodeGraph graph)
            => component switch
            {
                V8ScriptingComponent scriptExtended
                    => scriptExtended.InputParams.Select((InputParamObject i) =>
                    {
                        return (graph[i.Id] as ParamNode)!.Param as ScriptingComponentInputParamObject;
                    })
                    .Select((ScriptingComponentInputParamObject i, int index) =>
                    {
                        return new ScriptingComponentInputParamChunk
                        (
                            i.Id,
                            i.Name,
                            i.NickName,
                            i.Description,
                            i.Optional,
                            graph.GetIncomingNodes(i.Id).Count(),
                            graph.GetIncomingNodes(i.Id).Select((Node n) => n.Id),
                            i.GetAttributeChunk(),
                            i.FileIndex,
                            i.GetPersistentDataUnchecked(),
                            i.GetConverterData(),
                            i.Data
                        );
                    }),
                _ => component.InputParams.Select((InputParamObject i) =>
                    {
                        return (graph[i.Id] as ParamNode)!.Param as InputParamObject;
                    })
                    .Select
                    (
                        (InputParamObject i, int index) => new InputParamChunk
                        (
                            i.Id,
                            i.Name,
                            i.NickName,
                            i.Description,
                            i.Optional,
                            graph.GetIncomingNodes(i.Id).Count(),
                            graph.GetIncomingNodes(i.Id).Select((Node n) => n.Id),
                            i.GetAttributeChunk(),
                            i.FileIndex,
                            i.GetPersistentDataUnchecked(),
                            i.Data
                        )
                    ),
            };

        internal static IEnumerable<OutputParamChunk> GetOutputParams(this ComponentObject component, NodeGraph graph)
            => component switch
            {
                V8ScriptingComponent scriptExtended => scriptExtended.OutputParams.Select((OutputParamObject i) =>
                {
                    return (graph[i.Id] as ParamNode)!.Param as ScriptingComponentOutputParamObject;
                }).Select((ScriptingComponentOutputParamObject i, int index) =>
                {
                    return new ScriptingComponentOutputParamChunk
                    (
                        i.Access,
                        i.Id,
                        i.Name,
                        i.NickName,
                        i.Description,
                        i.Optional,
                        i.SourcesCount,
                        i.Sources,
                        i.GetAttributeChunk(),
                        i.FileIndex,
                        i.GetConverterData(),
                        i.Data
                    );
                }),
                _ => component.OutputParams.Select((OutputParamObject i) =>
                {
                    return (graph[i.Id] as ParamNode)!.Param as OutputParamObject;
                }).Select((OutputParamObject i, int index) =>
                {
                    return new OutputParamChunk
                    (
                        i.Access,
                        i.Id,
                        i.Name,
                        i.NickName,
                        i.Description,
                        i.Optional,
                        i.SourcesCount,
                        i.Sources,
                        i.GetAttributeChunk(),
                        i.FileIndex,
                        i.Data
                    );
                })
            };

        internal static ContainerChunk GetContainerChunk(this ParamNode node, NodeGraph graph)
            => ContainerChunk.Create(node, graph);
        internal static ContainerChunk GetContainerChunk(this ComponentNode node, NodeGraph graph)
            => ContainerChunk.Create(node, graph);

        internal static DefinitionObjectsChunk ToDefinitionObjectsChunk(this NodeGraph graph)
        {
            // Free nodes get their enumeration position as index, which a stored FileIndex may
            // replace; the results are then sorted by the final index. Example: three nodes at
            // positions 0, 1 and 2, where node 0 has FileIndex 5, come out ordered 1, 2, 5.
            IOrderedEnumerable<DefinitionObjectChunk> defs = graph.GetFreeNodes()
                .Select((node, index) => node.ToDefinitionObjectChunk(index, graph)).OrderBy(static o => o.Index);
            // defs stays lazy, so Count() converts and sorts every node once, and the chunk
            // receives the ordered query itself.
            return new DefinitionObjectsChunk(defs.Count(), defs);
        }
    }
}
