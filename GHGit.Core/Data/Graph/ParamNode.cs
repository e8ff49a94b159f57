/*
 * Wraps a ParamObject as a graph node. Whether it is free-standing comes from the constructor
 * flag, and IsInput from whether the param is an InputParamObject. DOT names come from the param
 * name, made DOT-compatible.
 */
using System;

namespace GHGit.Core.Data.Graph
{
    /// <summary>
    /// A param node encapsulating a visual programming parameter, either free-standing or owned by a component.
    /// </summary>
    public class ParamNode : Node
    {
        internal readonly ParamObject _param;
        private readonly bool _isFree;

        public override bool IsParentLess => _isFree;

        public ParamObject Param => _param;

        public bool IsInput => _param is InputParamObject;

        public ParamNode(Guid id, ParamObject param, bool isFree) : base(id)
        {
            _param = param;
            _isFree = isFree;
        }

        public override string ToString()
        {
            return string.Format("ParamNode {0}, Id: {1}", _param.Name, _param.Id);
        }

        /// <summary>
        /// Appends the id's part before its first hyphen to tell apart params of the same name,
        /// e.g. name Radius with id 0a1b2c3d-… gives Radius_0a1b2c3d before MakeDotCompatible.
        /// </summary>
        internal override string GetDotId()
            => MakeDotCompatible(_param.Name + "_" + Id.ToString().Split('-')[0]);

        internal override string GetShortName()
            => MakeDotCompatible(_param.Name);

        /// <summary>
        /// Equal only when the base Node equality holds and both Params are equal by object.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ParamNode Comp)) { return false; }

            if (!base.Equals(obj) ||
                !object.Equals(this.Param, Comp.Param))
            {
                return false;
            }

            return true;
        }

        internal override string GetNodeName()
        {
            return this.Param.Name;
        }
    }
}
