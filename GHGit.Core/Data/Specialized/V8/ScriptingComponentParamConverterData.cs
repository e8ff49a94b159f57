using System;

namespace GHGit.Core.Data.Specialized.V8
{
    /// <summary>
    /// With no Equals override, two instances are equal only when they are the same reference.
    /// </summary>
    public class ScriptingComponentParamConverterData
    {
        /// <summary>
        /// The assembly name or path of the converter.
        /// </summary>
        public string AssemblyName { get; set; }

        /// <summary>
        /// The FullName of the Type.
        /// </summary>
        public string TypeName { get; set; }
    }
}
