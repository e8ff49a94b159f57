using System;

namespace GHGit.Core.Diff
{
    /// <summary>
    /// Acts as a null object pattern to mark when an object has no representation in a given dataset.
    /// </summary>
    class EmptyStructureIndex : IStructureIndex
    {
        public string Name => "";

        public string Path => "";

        public object Value => null;

        /// <summary>
        /// Reports the static Nullable helper type as a placeholder type; Name and Path are empty.
        /// </summary>
        public Type DataType => typeof(Nullable);

        public object Parent => null;

        public EmptyStructureIndex()
        {
        }
    }
}
