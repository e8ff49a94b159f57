/*
 * Extends the shared base fields with the parameter's id, an optional flag, its sources, plugin
 * data and a free tag. Equality adds only AdditionalData and Tag to the base comparison. ParamId,
 * Optional, SourcesCount and Sources are left out.
 */
using GHGit.Core.Diff;
using GHGit.Core.Diff.Attributes;
using System;
using System.Collections.Generic;

namespace GHGit.Core.Data
{
    public class ParamObject : BaseObject
    {
        [VisitorIgnore]
        public Guid ParamId { get; set; }

        [VisitorIgnore]
        public bool Optional { get; set; }

        [VisitorIgnore]
        public int SourcesCount { get; set; }

        [VisitorIgnore]
        public IEnumerable<Guid> Sources { get; set; }

        /// <summary>
        /// Contains a custom set of data belonging to a plugin.
        /// </summary>
        public SortedDictionary<string, object> AdditionalData = new SortedDictionary<string, object>();

        public object Tag { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is ParamObject Comp)) { return false; }

            if (!base.Equals(obj) ||
                !ObjectComparer.AreEqual(this.AdditionalData, Comp.AdditionalData, out _) ||
                !Equals(this.Tag, Comp.Tag))
            {
                return false;
            }

            return true;
        }
    }
}
