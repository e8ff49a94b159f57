/*
 * Stores the assembly and type name of a script's converter as keyed items in a "ConverterData"
 * chunk. Other items can be carried along through the itemsMap constructor.
 */
using System;
using System.Collections.Generic;

namespace SELNEVO.IO.Hopper.Data.Chunks.Scripting
{
    /// <summary>
    /// Represents the Converter Support section of a script
    /// </summary>
    internal class ConverterDataChunk : ChunkBase
    {
        #region Constants
        const string ASSEMBLYNAME_KEY = "AssemblyName";
        const string TYPENAME_KEY = "TypeName";
        #endregion

        #region Overrides
        protected override string ChunkName => "ConverterData";
        #endregion

        #region Constructors
        public ConverterDataChunk() : base() { }

        /// <summary>
        /// itemsMap is passed to the base first. AssemblyName and TypeName are then written over
        /// any entries with the same keys.
        /// </summary>
        public ConverterDataChunk(string assemblyName, string typeName, IDictionary<string, object> itemsMap) : base (itemsMap)
        {
            AssemblyName = assemblyName;
            TypeName = typeName;
        }
        #endregion

        #region Properties
        public string AssemblyName
        {
            get => ExtractKeyedItem<string>(ASSEMBLYNAME_KEY);
            set => OverrideKeyedItem(ASSEMBLYNAME_KEY, value);
        }

        public string TypeName
        {
            get => ExtractKeyedItem<string>(TYPENAME_KEY);
            set => OverrideKeyedItem(TYPENAME_KEY, value);
        }
        #endregion
    }
}
