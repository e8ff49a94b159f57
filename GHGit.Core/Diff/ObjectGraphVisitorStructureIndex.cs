/*
 * Gives a read-only view of one path in a snapshot taken by ObjectGraphVisitor, exposing its
 * value, its two-segment name and the value stored at its parent path.
 */
using GHGit.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GHGit.Core.Diff
{
    internal class ObjectGraphVisitorStructureIndex : IStructureIndex
    {
        readonly Dictionary<string, object> _structure;
        readonly string _name;
        readonly string _path;

        public string Name => _name;
        public string Path => _path;

        /// <summary>
        /// Throws KeyNotFoundException when the path was never stored, as happens for values that
        /// were null.
        /// </summary>
        public object Value => _structure[_path];
        public Type DataType => _structure[_path].GetType();
        public object Parent => GetParent();

        private object GetParent()
        {
            string parentPath = GetParentPath(_path);

            if (!string.IsNullOrEmpty(parentPath))
                return _structure.GetValueOrDefault(parentPath);

            return null;
        }

        public ObjectGraphVisitorStructureIndex(Dictionary<string, object> structure, string path)
        {
            _structure = structure;
            _path = path;

            _name = GetName(path);
        }

        /// <summary>
        /// Drops the member and type-name segments, so ':Foo:Bar:Baz:Qux' becomes ':Foo:Bar', the
        /// path of the object that holds Qux. A path ending in ']' drops one more segment, and too
        /// few segments yield an empty string.
        /// </summary>
        private static string GetParentPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return "";

            var split = path.Split(':');
            var indexLength = IsIndexed(path) ? 3 : 2; // [0]: or :
            return string.Join(":", split.Take(split.Length - indexLength));
        }

        private static bool IsIndexed(string path)
        {
            return path.EndsWith("]");
        }

        /// <summary>
        /// Keeps the last two segments, e.g. 'Baz:Qux', which is what the 'ScriptingComponent:Text'
        /// and 'Data:' name checks match against.
        /// </summary>
        private static string GetName(string path)
        {
            if (string.IsNullOrEmpty(path))
                return "";

            var split = path.Split(':');
            return string.Join(":", split.Skip(split.Length - 2));
        }
    }
}
