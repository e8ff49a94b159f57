/*
 * Flattens an object graph by reflection into StoredValues, a map from colon-joined paths to
 * non-null values. Visit adds the runtime type name to the path, then walks each public instance
 * field and property. It stores each member's value under the path plus the member name and
 * recurses into non-leaf values. String-keyed dictionaries are stored entry by entry, and
 * IVisitable objects are also asked to visit themselves. Load starts at an empty root, so for an
 * object of type Foo with a field Bar of type Baz it stores ':Foo:Bar' and puts Baz's members
 * under ':Foo:Bar:Baz:...'.
 */
using GHGit.Core.Diff.Attributes;
using GHGit.Core.Diff.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GHGit.Core.Diff
{
    public class ObjectGraphVisitor
    {
        public ConcurrentDictionary<string, object> StoredValues { get; private set; } = new ConcurrentDictionary<string, object>();

        internal void Load(object @object)
        {
            Visit(@object, string.Empty);
        }

        public IStructureIndex CreateIndex(string valueKey)
        {
            // The map is copied, so values stored after this call are not seen by the returned
            // index.
            return new ObjectGraphVisitorStructureIndex(new Dictionary<string, object>(StoredValues), valueKey);
        }

        public IStructureIndex AddCustomValueAndCreateIndex(string baseKey, string keyOfValue, object value)
        {
            var key = baseKey + ":" + keyOfValue;

            StoreValue(key, value);

            return CreateIndex(key);
        }

        /// <summary>
        /// Null values are never stored. Storing a key a second time is allowed only when the new
        /// value Equals the old one; for reference types without an override this means the same
        /// instance, and otherwise it throws.
        /// </summary>
        private void StoreValue(string key, object value)
        {
            if (value == null)
                return;

            if (StoredValues.ContainsKey(key))
            {
                if (!StoredValues[key].Equals(value))
                    throw new ArgumentException("Tried to add two different values for the same key!");
            }
            else StoredValues[key] = value;
        }

        /// <summary>
        /// Leaves are never walked into. IsValueType already covers primitives and enums, so every
        /// struct is a leaf, and Bitmap is matched by type name.
        /// </summary>
        private static bool CanReturn(Type type)
        {
            //If we hit a value type.
            return type == typeof(string) ||
                   type.ToString() == "System.Drawing.Bitmap" || 
                   type.IsPrimitive ||
                   type.IsValueType ||
                   type.IsEnum;
        }

        private void Visit(object @object, FieldInfo info, string pathRoot)
        {
            if (info.IsDefined(typeof(VisitorIgnoreAttribute)))
                return;

            var value = info.GetValue(@object);

            string path = pathRoot + ":" + info.Name;

            StoreValue(path, value);

            // Dictionary entries are stored as ':key' under the member path, and nothing inside
            // them is walked.
            if (info.FieldType.GetInterfaces().Contains(typeof(IDictionary<string, object>)))
            {
                foreach (var kvp in (IDictionary<string, object>)value ?? new Dictionary<string, object>())
                    StoreValue(path + ":" + kvp.Key, kvp.Value);

                return;
            }

            if (info.FieldType.GetInterfaces().Contains(typeof(IVisitable)))
            {
                ((IVisitable)info.GetValue(@object))?.Visit(path, this);
            }

            // The check uses the declared member type. A leaf value declared as object still goes
            // into the recursive Visit, which stores it under the path plus its runtime type name.
            if (!CanReturn(info.FieldType))
            {
                Visit(value, path);
            }
        }

        private void Visit(object @object, PropertyInfo info, string pathRoot)
        {
            if (info.GetCustomAttribute(typeof(VisitorIgnoreAttribute)) != null)
                return;

            if (info.GetIndexParameters().Length > 0 && !info.PropertyType.GetInterfaces().Contains(typeof(IDictionary<string, object>)))
                return; //Cannot get these, and we don't want to?

            var value = info.GetValue(@object); //This will fail epicly if indexed!

            string path = pathRoot + ":" + info.Name;

            StoreValue(path, value);

            if (info.PropertyType.GetInterfaces().Contains(typeof(IDictionary<string, object>)))
            {
                foreach (var kvp in (IDictionary<string, object>)value ?? new Dictionary<string, object>())
                    StoreValue(path + ":" + kvp.Key, kvp.Value);

                return;
            }

            if (info.PropertyType.GetInterfaces().Contains(typeof(IVisitable)))
            {
                ((IVisitable)info.GetValue(@object))?.Visit(path, this);
            }

            if (!CanReturn(info.PropertyType))
            {
                Visit(value, path);
            }
        }

        public void Visit(object @object, string pathRoot)
        {
            if (@object == null)
                return;

            var type = @object.GetType();

            var path = pathRoot + ":" + type.Name;

            if (CanReturn(type))
            {
                StoreValue(path, @object);
                return;
            }

            var typeMembers = GetTypeMembers(type);

            foreach (var f in typeMembers.Item1)
                Visit(@object, f, path);

            foreach (var p in typeMembers.Item2)
                Visit(@object, p, path);

            // The object's own Visit gets pathRoot, not the path with the type name added, and
            // runs after its reflected members.
            if (typeof(IVisitable).IsAssignableFrom(type))
            {
                (@object as IVisitable).Visit(pathRoot, this);
                return;
            }
        }

        /// <summary>
        /// Shared across all visitors, it holds the public instance fields and properties of each
        /// type. Concurrent misses may each compute the arrays, and the last write stays.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Tuple<FieldInfo[], PropertyInfo[]>> ReflectionCache = new ConcurrentDictionary<Type, Tuple<FieldInfo[], PropertyInfo[]>>();

        private static Tuple<FieldInfo[], PropertyInfo[]> GetTypeMembers(Type type)
        {
            if (!ReflectionCache.TryGetValue(type, out var fieldProps))
            {
                var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                var props = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);

                fieldProps = Tuple.Create(fields, props);

                ReflectionCache[type] = fieldProps;
            }

            return fieldProps;
        }
    }
}
