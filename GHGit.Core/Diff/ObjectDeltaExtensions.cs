/*
 * Turns a structural diff of a visual programming archive into typed diff events, and adds small
 * query helpers over property deltas. ToEventStream walks each PropertyDelta, sorts it by the
 * colon-separated name its structure index reports, and drops the deltas that map to no event.
 * Connection changes go through ToConnectionChangedEvent. Events that only follow from another
 * change are flagged IsDependent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GHGit.Core.Data;
using GHGit.Core.Data.Graph;
using GHGit.Core.Diff.Events;
using GHGit.Core.Utilities;

namespace GHGit.Core.Diff
{
    public static class ObjectDeltaExtensions
    {
        /// <summary>
        /// Matches by substring of the full path, not by exact name, so 'Pivot' also picks a delta
        /// at ':Foo:ComponentObject:Pivot'. The first match in Deltas order is the one returned.
        /// </summary>
        public static PropertyDelta Delta<T>(this ObjectDelta<T> objectDelta, string name)
        {
            return objectDelta.Deltas.Where(d => d.Path.Contains(name)).FirstOrNull();
        }

        /// <summary>
        /// When exactly one of the old value and value is null the result is false. When both are
        /// null, Equals gives true, so Was(null) asks whether the property was absent before.
        /// </summary>
        public static bool Was(this PropertyDelta delta, object value)
        {
            return delta.Left.Value == null ^ value == null ? false : Equals(delta.Left.Value, value);
        }

        /// <summary>
        /// Same rule as Was, applied to the new (right) value.
        /// </summary>
        public static bool IsNow(this PropertyDelta delta, object value)
        {
            return delta.Right.Value == null ^ value == null ? false : Equals(delta.Right.Value, value);
        }
        /// <summary>
        /// A null left value means the connection was added; otherwise it was removed. The changed
        /// value is cast to Guid and looked up in the graph of the side that holds it, so a
        /// non-Guid value throws InvalidCastException.
        /// </summary>
        static IDiffEvent ToConnectionChangedEvent(this PropertyDelta delta, ObjectDelta<VisualProgrammingArchive> parentDiff)
        {
            if (delta.Left.Value == null && delta.Right.Value == null)
                return null;

            var add = delta.Left.Value == null;

            var valueChangedIndex = add ? delta.Right : delta.Left;

            var value = add
                ? parentDiff.Right.Graph[(Guid)valueChangedIndex.Value]
                : parentDiff.Left.Graph[(Guid)valueChangedIndex.Value];

            return add
                ? new ConnectionAddedDiffEvent(delta) { IsDependent = true }
                : new ConnectionRemovedDiffEvent(delta) { IsDependent = true };
        }

        public static IEnumerable<IDiffEvent> ToEventStream(this ObjectDelta<VisualProgrammingArchive> delta)
        {
            // Each delta is tested against the name rules below in order, and the first rule that
            // matches decides the result. A name containing both 'NodeChildren' and 'NodeGraph' is
            // therefore treated as a connection change. The Select is lazy, so deltas are
            // classified again on each enumeration.
            return delta.Deltas.Select<PropertyDelta, IDiffEvent>(d =>
            {
                if (d.Name.Contains("NodeChildren"))
                {
                    return d.ToConnectionChangedEvent(delta);
                }

                if (d.Name.Contains("NodeGraph"))
                {
                    if (d.Left.Value == null)
                    {
                        if (d.Right.Value is ComponentNode)
                            return new ComponentAddedDiffEvent(d);

                        if (d.Right.Value is ParamNode node)
                        {
                            // A parentless param node gives an independent event; any other param
                            // node is marked IsDependent.
                            if (node.IsParentLess)
                                return new ComponentAddedDiffEvent(d) { IsParam = true };
                            else
                                return new ComponentAddedDiffEvent(d) { IsParam = true, IsDependent = true };
                        }
                    }
                    else if (d.Right.Value == null)
                    {
                        if (d.Left.Value is ComponentNode)
                            return new ComponentRemovedDiffEvent(d);

                        if (d.Left.Value is ParamNode node)
                        {
                            if (node.IsParentLess)
                                return new ComponentRemovedDiffEvent(d) { IsParam = true };
                            else
                                return new ComponentRemovedDiffEvent(d) { IsParam = true, IsDependent = true };
                        }
                    }

                    // Reached when both sides hold a value, or when the node is neither a
                    // ComponentNode nor a ParamNode.
                    return null;
                }

                if (d.Name.EndsWith(":Pivot"))
                {
                    if (d.Left.Value == null || d.Right.Value == null)
                        return null;

                    // Moves are flagged dependent unless the name contains 'ComponentObject'.
                    var isDependent = !d.Name.Contains("ComponentObject");

                    return new ComponentMovedDiffEvent(d) { IsDependent = isDependent };
                }

                if (d.Name.Contains(":PersistentData"))
                {
                    var e = new PersistentDataDiffEvent(d);

                    if (e.Before == null || e.After == null)
                        e.IsDependent = true;

                    return e;
                }

                if (d.Name.EndsWith("ScriptingComponent:Text"))
                {
                    if (d.Left.Value == null && d.Right.Value == null)
                        return null;

                    return new ScriptingComponentScriptChangedEvent(d);
                }

                if (d.Name.StartsWith("Data:") || d.Name.Contains("AdditionalData:"))
                {
                    if (d.Left.Value == null && d.Right.Value == null)
                        return null;

                    // An entry whose right-side owner object is missing yields no event.
                    if (d.Right.Parent == null)
                        return null;

                    var e = new ComponentDataEntryDiffEvent(d, d.Name.Contains("AdditionalData:") ? DataEntryKind.AdditionalData : DataEntryKind.InternalData);

                    if (e.Before == null || e.After == null)
                        e.IsDependent = true;

                    if (e.Key.Contains("SourceCount"))
                        return null;

                    if (e.Key == "CodeInput" || e.Key == "ScriptSource")
                        return null; // Don't do this any more since we have more specific events.

                    return e;
                }

                return null;
            }).Where(e => e != null);
        }
    }
}
