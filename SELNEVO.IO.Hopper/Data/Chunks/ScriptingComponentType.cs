/*
 * Tells whether a component type id belongs to one of five script components, and if so which one.
 */
using System;
using System.Collections.Generic;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    internal enum ScriptingComponentType
    {
        V7CSharp,
        V7VisualBasic,
        V7Python,
        V8MonacoCSharp,
        V8MonacoPython
    }

    internal static class ScriptingComponentTypeExtensions
    {
        // Component type ids of Grasshopper's script components
        private static readonly Dictionary<Guid, ScriptingComponentType> _ids = new()
        {
            [new Guid("a9a8ebd2-fff5-4c44-a8f5-739736d129ba")] = ScriptingComponentType.V7CSharp,
            [new Guid("079bd9bd-54a0-41d4-98af-db999015f63d")] = ScriptingComponentType.V7VisualBasic,
            [new Guid("410755b1-224a-4c1e-a407-bf32fb45ea7e")] = ScriptingComponentType.V7Python,
            [new Guid("b6ba1144-02d6-4a2d-b53c-ec62e290eeb7")] = ScriptingComponentType.V8MonacoCSharp,
            [new Guid("719467e6-7cf5-4848-99b0-c5dd57e5442c")] = ScriptingComponentType.V8MonacoPython,
        };

        /// <summary>
        /// TryGetValue returns false for any id that is not one of the five keys and sets type to
        /// its default. That default is V7CSharp, the first member, so callers must test the result
        /// before using type.
        /// </summary>
        internal static bool IsScriptingComponentId(this Guid id, out ScriptingComponentType type) => _ids.TryGetValue(id, out type);
    }
}
