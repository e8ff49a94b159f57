/*
 * Turns the chunks of a Grasshopper definition object into the component and parameter objects
 * that the graph is built from. Extract first checks whether the object is a scripting component
 * and, if it is, builds a V7 or V8 scripting component through the matching overload; otherwise it
 * fills a general ComponentObject. Parameter extraction returns deferred sequences, so each
 * enumeration constructs fresh objects. Monaco scripting containers yield scripting parameter
 * types that also carry converter data. V8 script text is stored Base64-encoded and is decoded
 * here as UTF-8.
 */
using GHGit.Core.Data;
using GHGit.Core.Data.Specialized;
using GHGit.Core.Data.Specialized.V7;
using GHGit.Core.Data.Specialized.V8;
using SELNEVO.IO.Hopper.Data.Chunks;
using SELNEVO.IO.Hopper.Data.Chunks.Scripting;

namespace SELNEVO.IO.Hopper.FileIO;

internal static class ObjectExtractor
{
    /// <summary>
    /// A component's FileIndex is the definition object's index in the file, whereas parameter
    /// FileIndex values are positions within the container's own parameter list.
    /// </summary>
    internal static ComponentObject Extract(this DefinitionObjectChunk definitionObject)
    {
        var container = definitionObject.Container;
        var attributes = container.Attributes;

        // A non-null result skips the generic path entirely, so scripting components never take
        // the plain ComponentObject shape.
        var scriptingComponent = definitionObject.ExtractScriptingComponent(container, attributes);

        if (scriptingComponent != null)
        {
            return scriptingComponent;
        }

        var component = new ComponentObject
        {
            Id = container.InstanceId,
            ComponentId = definitionObject.Id,
            Name = container.Name,
            NickName = container.NickName,
            Description = container.Description,
            Pivot = attributes.Pivot,
            Bounds = attributes.Bounds,
            InputParams = container.ExtractInputParameters().ToArray(),
            OutputParams = container.ExtractOutputParameters().ToArray(),
            FileIndex = definitionObject.Index,
            LibraryId = definitionObject.LibraryId,
            Data = container.ExtractAllItems(),
            HasVariableParams = container.IsVariableParam,
        };

        // Input and output ids are copied only when the container really is a
        // VariableParamContainerChunk. Otherwise they keep their defaults even though
        // HasVariableParams is true.
        if (component.HasVariableParams)
        {
            if (container is VariableParamContainerChunk vpContainer)
            {
                component.InputIds = vpContainer.Parameters.InputIds;
                component.OutputIds = vpContainer.Parameters.OutputIds;
            }
        }

        return component;
    }

    /// <summary>
    /// Returns null when the parameter chunk has no converter-data child, so such parameters end up
    /// with ConverterData null. The output overload below does the same for OutputParamChunk.
    /// </summary>
    internal static ScriptingComponentParamConverterData GetConverterData(this InputParamChunk inputParam)
    {
        if (!ChunkBase.TryExtractFromChunk<ConverterDataChunk, InputParamChunk>(inputParam, out var converterDataChunk))
        {
            return null;
        }

        return new ScriptingComponentParamConverterData
        {
            AssemblyName = converterDataChunk.AssemblyName, TypeName = converterDataChunk.TypeName
        };
    }

    internal static ScriptingComponentParamConverterData GetConverterData(this OutputParamChunk outputParam)
    {
        if (!ChunkBase.TryExtractFromChunk<ConverterDataChunk, OutputParamChunk>(outputParam, out var converterDataChunk))
        {
            return null;
        }

        return new ScriptingComponentParamConverterData
        {
            AssemblyName = converterDataChunk.AssemblyName, TypeName = converterDataChunk.TypeName
        };
    }

    /// <summary>
    /// Select is deferred: nothing is built until the sequence is enumerated, and enumerating it
    /// twice yields two distinct sets of objects. This matters because ReadGraph mutates the object
    /// it takes with First. FileIndex is the zero-based position, so the third input gets 2.
    /// </summary>
    internal static IEnumerable<InputParamObject> ExtractInputParameters(this ContainerChunk container)
    {
        if (container is ScriptingComponentContainerChunkMonaco monacoContainer)
        {
            return monacoContainer.InputParams.Select((i, index) =>
                new ScriptingComponentInputParamObject
                {
                    Id = i.Id,
                    Name = i.Name,
                    NickName = i.NickName,
                    Description = i.Description,
                    Pivot = i.Attributes.Pivot,
                    Bounds = i.Attributes.Bounds,
                    Optional = i.Optional,
                    SourcesCount = i.SourceCount,
                    Sources = i.Sources,
                    PersistentData = i.PersistentData?.ToPersistentDataObject(),
                    FileIndex = index,
                    ConverterData = i.GetConverterData(),
                    Data = i.ExtractAllItems()
                }
            );
        }

        // Non-scripting containers produce a plain InputParamObject without converter data.
        // PersistentData is null when the chunk holds none.
        return container.InputParams.Select((i, index) =>
            new InputParamObject
            {
                Id = i.Id,
                Name = i.Name,
                NickName = i.NickName,
                Description = i.Description,
                Pivot = i.Attributes.Pivot,
                Bounds = i.Attributes.Bounds,
                Optional = i.Optional,
                SourcesCount = i.SourceCount,
                Sources = i.Sources,
                PersistentData = i.PersistentData?.ToPersistentDataObject(),
                FileIndex = index,
                Data = i.ExtractAllItems()
            }
        );
    }

    /// <summary>
    /// Output parameters carry no sources or persistent data. Access and layout are copied the same
    /// way as for inputs.
    /// </summary>
    internal static IEnumerable<OutputParamObject> ExtractOutputParameters(this ContainerChunk container)
    {
        if (container is ScriptingComponentContainerChunkMonaco monacoContainer)
        {
            return monacoContainer.OutputParams.Select((i, index) =>
                new ScriptingComponentOutputParamObject
                {
                    Access = i.Access,
                    Id = i.Id,
                    Name = i.Name,
                    NickName = i.NickName,
                    Description = i.Description,
                    Pivot = i.Attributes.Pivot,
                    Bounds = i.Attributes.Bounds,
                    FileIndex = index,
                    ConverterData = i.GetConverterData(),
                    Data = i.ExtractAllItems()
                }
            );
        }

        return container.OutputParams.Select((i, index) =>
            new OutputParamObject
            {
                Access = i.Access,
                Id = i.Id,
                Name = i.Name,
                NickName = i.NickName,
                Description = i.Description,
                Pivot = i.Attributes.Pivot,
                Bounds = i.Attributes.Bounds,
                FileIndex = index,
                Data = i.ExtractAllItems()
            }
        );
    }

    internal static V7ScriptingComponent ExtractScriptingComponent(
        DefinitionObjectChunk definitionObject,
        VariableParamContainerChunk container,
        AttributeChunk attributes,
        ScriptingComponentType type)
    {
        // The script text stays empty for any scripting type without a case below.
        var script = "";
        switch (type)
        {
            case ScriptingComponentType.V7Python:
                // Python stores its code under the CodeInput[-1] item, which is read by direct key
                // lookup.
                script = container.ExtractAllItems()["CodeInput[-1]"] as string;
                break;
            case ScriptingComponentType.V7CSharp:
            case ScriptingComponentType.V7VisualBasic:
                // C# and Visual Basic store their code under ScriptSource[-1]. A missing key gives
                // an empty string, and a value that is not a string becomes null through as.
                if (!container.ExtractAllItems().TryGetValue("ScriptSource[-1]", out var scriptSource))
                {
                    script = "";
                }
                else
                {
                    script = scriptSource as string;
                }
                break;
            default:
                break;
        }


        // InputIds and OutputIds are taken directly from the variable-parameter container's
        // parameter list.
        return new V7ScriptingComponent
        {
            Id = container.InstanceId,
            ComponentId = definitionObject.Id,
            Name = container.Name,
            NickName = container.NickName,
            Description = container.Description,
            Pivot = attributes.Pivot,
            Bounds = attributes.Bounds,
            InputParams = container.ExtractInputParameters()
                .ToArray(),
            OutputParams = container.ExtractOutputParameters()
                .ToArray(),
            FileIndex = definitionObject.Index,
            LibraryId = definitionObject.LibraryId,
            Data = container.ExtractAllItems(),
            HasVariableParams = container.IsVariableParam,
            Text = script,
            InputIds = container.Parameters.InputIds,
            OutputIds = container.Parameters.OutputIds
        };
    }

    internal static V8ScriptingComponent ExtractScriptingComponent(
        DefinitionObjectChunk definitionObject,
        ScriptingComponentContainerChunkMonaco container,
        AttributeChunk attributes)
    {
        return new V8ScriptingComponent
        {
            Id = container.InstanceId,
            ComponentId = definitionObject.Id,
            Name = container.Name,
            NickName = container.NickName,
            Description = container.Description,
            Pivot = attributes.Pivot,
            Bounds = attributes.Bounds,
            InputParams = container.ExtractInputParameters()
                .ToArray(),
            OutputParams = container.ExtractOutputParameters()
                .ToArray(),
            FileIndex = definitionObject.Index,
            LibraryId = definitionObject.LibraryId,
            Data = container.ExtractAllItems(),
            HasVariableParams = container.IsVariableParam,
            Script = container.ExtractScriptObject(),
            InputIds = container.Parameters.InputIds,
            OutputIds = container.Parameters.OutputIds
        };
    }

    /// <summary>
    /// Dispatches on the scripting type reported by IsScriptingComponentChunk and casts the
    /// container to the chunk type that version uses. It returns null both for non-scripting
    /// objects and for any scripting type without a case here, and that null sends Extract down the
    /// generic path.
    /// </summary>
    internal static ScriptingComponentObjectBase ExtractScriptingComponent(
        this DefinitionObjectChunk definitionObject,
        ContainerChunk container,
        AttributeChunk attributes)
    {
        if (!definitionObject.IsScriptingComponentChunk(out var scriptingType))
        {
            return null;
        }

        ScriptingComponentObjectBase component = null;

        switch (scriptingType)
        {
            case ScriptingComponentType.V7VisualBasic:
            case ScriptingComponentType.V7Python:
            case ScriptingComponentType.V7CSharp:
                component = ExtractScriptingComponent(definitionObject,
                    container as VariableParamContainerChunk,
                    attributes,
                    scriptingType);
                break;

            case ScriptingComponentType.V8MonacoPython:
            case ScriptingComponentType.V8MonacoCSharp:
                component = ExtractScriptingComponent(definitionObject,
                    container as ScriptingComponentContainerChunkMonaco,
                    attributes);
                break;
        }

        return component;
    }

    internal static ScriptObject ExtractScriptObject(this ScriptingComponentContainerChunkMonaco container)
    {
        // Only the text is transformed; the title, marshalling settings and language taxon and
        // version are copied as stored.
        return new ScriptObject
        {
            Text = container.Script.Text.ExtractBase64EncodedText(),
            Title = container.Script.Title,
            MarshGuids = container.Script.MarshGuids,
            MarshInputs = container.Script.MarshInputs,
            MarshOutputs = container.Script.MarshOutputs,
            Taxon = container.Script.LanguageSpec.Taxon,
            Version = container.Script.LanguageSpec.Version
        };
    }

    internal static string ExtractBase64EncodedText(this string encoded)
    {
        // Convert here is System.Convert. For example, "aGk=" decodes to the bytes 0x68 0x69,
        // which give "hi". Malformed Base64 makes FromBase64String throw FormatException.
        var readCodeBytes = Convert.FromBase64String(encoded);
        return System.Text.Encoding.UTF8.GetString(readCodeBytes);
    }
}
