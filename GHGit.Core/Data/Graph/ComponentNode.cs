/*
 * Wraps a component object as a graph node and supplies its names for DOT output. Node equality is
 * extended with equality of the wrapped component.
 */
using System;

namespace GHGit.Core.Data.Graph
{
    /// <summary>
    /// A component node encapsulating a visual programming component.
    /// </summary>
    public class ComponentNode : Node
    {
        internal readonly ComponentObject _component;
        public override bool IsParentLess => true;

        public ComponentObject Component => _component;

        public ComponentNode(Guid id, ComponentObject component) : base(id)
        {
            _component = component;
        }

        public override string ToString()
        {
            return string.Format("ComponentNode {0}, Id: {1}", _component.Name, _component.Id);
        }

        /// <summary>
        /// The name and the first dash-separated group of the Guid are joined before
        /// MakeDotCompatible runs, so the underscore is stripped too. For example, the name "Add
        /// Numbers" and an Id starting "1a2b3c4d-" become "AddNumbers1a2b3c4d".
        /// </summary>
        internal override string GetDotId()
            => MakeDotCompatible(_component.Name + "_" + _component.Id.ToString().Split('-')[0]);

        internal override string GetShortName()
            => MakeDotCompatible(_component.Name);

        public override bool Equals(object obj)
        {
            if (!(obj is ComponentNode Comp)) { return false; }

            if (!base.Equals(obj) ||
                !object.Equals(this.Component, Comp.Component))
            {
                return false;
            }

            return true;
        }

        internal override string GetNodeName()
        {
            return this.Component.Name;
        }
    }
}
