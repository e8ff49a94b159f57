namespace GHGit.Core.Data.Specialized.V8
{
    /// <summary>
    /// With no Equals override here, ConverterData does not affect equality.
    /// </summary>
    public class ScriptingComponentOutputParamObject : OutputParamObject
    {
        /// <summary>
        /// The converter of data assigned to this parameter.
        /// </summary>
        public ScriptingComponentParamConverterData ConverterData { get; set; }
    }
}
