/*
 * Script component params extend the plain input and output param chunks with one extra
 * ConverterData child chunk. Each constructor first lets its base write every shared field:
 * persistent data for inputs, access for outputs. It then adds the converter data through
 * OverrideChildChunk.
 */
using System;
using System.Collections.Generic;
using SELNEVO.IO.Hopper.Data.Chunks.PersistentData;

namespace SELNEVO.IO.Hopper.Data.Chunks.Scripting
{
    /// <summary>
    /// Represents an input parameter of a script component, with the converter of its data
    /// </summary>
    internal class ScriptingComponentInputParamChunk : InputParamChunk
    {
        #region Constructors
        public ScriptingComponentInputParamChunk(
          Guid id,
          string name,
          string nickName,
          string description,
          bool optional,
          int sourceCount,
          IEnumerable<Guid> sources,
          AttributeChunk attributes,
          int index,
          PersistentDataChunk persistentData,
          ConverterDataChunk converterData,
          IDictionary<string, object> itemsMap
        ) : base(id, name, nickName, description, optional, sourceCount, sources, attributes, index, persistentData, itemsMap)
        {
            // The converter data is written only here. Neither class has a property to read or
            // replace it later, so it must be supplied at construction.
            OverrideChildChunk(converterData);
        }
        #endregion
    }

    /// <summary>
    /// Represents an output parameter of a script component, with the converter of its data
    /// </summary>
    internal class ScriptingComponentOutputParamChunk : OutputParamChunk
    {
        #region Constructors
        public ScriptingComponentOutputParamChunk(
          int access,
          Guid id,
          string name,
          string nickName,
          string description,
          bool optional,
          int sourceCount,
          IEnumerable<Guid> sources,
          AttributeChunk attributes,
          int index,
          ConverterDataChunk converterData,
          IDictionary<string, object> itemsMap
        ) : base(access, id, name, nickName, description, optional, sourceCount, sources, attributes, index, itemsMap)
        {
            // This is the same step as for inputs. Unlike their bases, neither type has a
            // parameterless constructor.
            OverrideChildChunk(converterData);
        }
        #endregion
    }
}
