/*
 * Extends the shared base fields with the id of the component type and the ids and objects of its
 * inputs and outputs. Equality builds on the base comparison and adds the type id, the
 * variable-parameter flag and the input and output id sequences. The InputParams and OutputParams
 * arrays are not compared.
 */
using GHGit.Core.Diff;
using GHGit.Core.Diff.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GHGit.Core.Data
{
    public class ComponentObject : BaseObject
    {
        /// <summary>
        /// Defaults to an empty sequence, so ObjectComparer receives null here only if a caller
        /// assigns it.
        /// </summary>
        [VisitorIgnore] public IEnumerable<Guid> InputIds { get; set; } = Enumerable.Empty<Guid>();

        [VisitorIgnore] public IEnumerable<Guid> OutputIds { get; set; } = Enumerable.Empty<Guid>();

        [VisitorIgnore] public InputParamObject[] InputParams { get; set; }

        [VisitorIgnore] public OutputParamObject[] OutputParams { get; set; }

        [VisitorIgnore] public Guid ComponentId { get; set; }

        [VisitorIgnore] public bool HasVariableParams { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is ComponentObject Comp)) { return false; }

            if (!base.Equals(obj) ||
                this.ComponentId != Comp.ComponentId ||
                this.HasVariableParams != Comp.HasVariableParams ||
                !ObjectComparer.AreEqual(this.InputIds, Comp.InputIds) ||
                !ObjectComparer.AreEqual(this.OutputIds, Comp.OutputIds))
            {
                return false;
            }

            return true;
        }
    }
}
