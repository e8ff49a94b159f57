/*
 * Compares two object graphs and reports which stored values differ. Each graph is loaded into its
 * own ObjectGraphVisitor, one after the other in Compare or on two thread-pool tasks in
 * CompareAsync. CompareCore then walks the union of both visitors' StoredValues keys and produces
 * a PropertyDelta for each key that is missing on one side or holds a different value. The side
 * without the key gets an EmptyStructureIndex, which ObjectDelta later uses to pick out values
 * found in only one graph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GHGit.Core.Diff
{
    public static class ObjectComparer
    {
        /// <summary>
        /// Returns if a sequence is equal to another sequence.
        /// </summary>
        public static bool AreEqual(IEnumerable left, IEnumerable right)
        {
            if (left is null && right is null) return true;

            if (left is null ^ right is null) return false;

            var leftEnum = left.GetEnumerator();
            var rightEnum = right.GetEnumerator();

            var leftMoved = false;
            var rightMoved = false;
            // The single & evaluates both MoveNext calls on every pass, so both enumerators
            // advance in step and both flags keep their last result when either runs out.
            while ((leftMoved = leftEnum.MoveNext()) & (rightMoved = rightEnum.MoveNext()))
            {
                if (leftEnum.Current is null ^ rightEnum.Current is null) return false;

                if (leftEnum.Current is null) continue;

                // Elements that are themselves sequences, strings included, are compared through
                // recursion; if the right element is not a sequence, the as cast yields null and
                // the recursive call returns false.
                if (leftEnum.Current.GetType().GetInterfaces().Contains(typeof(IEnumerable)))
                {
                    if (!AreEqual(leftEnum.Current as IEnumerable, rightEnum.Current as IEnumerable)) return false;
                }
                else
                {
                    if (!Equals(leftEnum.Current, rightEnum.Current)) return false;
                }
            }

            // Equal only if both ran out together: for [1,2] against [1,2,3] the third pass sees
            // leftMoved false and rightMoved true, so the result is false.
            return leftMoved == rightMoved;
        }

        public static bool AreEqual(IDictionary<string, object> left, IDictionary<string, object> right, out IEnumerable<string> keysOfUnequalValues)
        {
            // Collects every key missing from either side or whose values differ under
            // object.Equals, so nested collections match only when they are the same instance or
            // their own Equals says so; two null values match.
            var unequalKeys = new List<string>();
            foreach (var leftKey in left.Keys)
            {
                if (!right.ContainsKey(leftKey))
                {
                    unequalKeys.Add(leftKey);
                    continue;
                }

                var leftVal = left[leftKey];
                var rightVal = right[leftKey];
                if (leftVal is null ^ rightVal is null)
                {
                    unequalKeys.Add(leftKey);
                    continue;
                }

                if (!Equals(leftVal, rightVal)) unequalKeys.Add(leftKey);
            }

            // This second pass adds the keys present only on the right, since keys found on both
            // sides were handled in the first loop.
            foreach (var rightKey in right.Keys)
            {
                if (!left.ContainsKey(rightKey)) unequalKeys.Add(rightKey);
            }

            keysOfUnequalValues = unequalKeys;
            return unequalKeys.Count == 0;
        }

        /// <summary>
        /// Treats two deltas as matching when either side's value equals the other delta's value on
        /// the same side.
        /// </summary>
        private static bool ValueEquals(this PropertyDelta delta, PropertyDelta other)
        {
            if (delta.Left.Value is null ^ delta.Right.Value is null) return false;
            // This delta is just a null case so we should check on the other one.
            if ((delta.Left.Value.Equals(other.Left.Value)) | (delta.Right.Value.Equals(other.Right.Value))) return true;

            return false;
        }

        /// <summary>
        /// Appends the candidate unless an existing delta whose Path contains the candidate's Path
        /// has a matching value; returns whether it was added.
        /// </summary>
        private static bool AddDelta(this List<PropertyDelta> deltas, PropertyDelta candidate)
        {
            if (deltas.Count == 0)
            {
                deltas.Add(candidate);
                return true;
            }
            else
            {
                // odd case where we have a value of 0 to null
                if (deltas.Where(d => d.Path.Contains(candidate.Path)).Any(d => d.ValueEquals(candidate)))
                {
                    return false;
                }

                deltas.Add(candidate);
                return true;
            }
        }

        public static ObjectDelta<T> Compare<T>(T left, T right)
        {
            ObjectGraphVisitor leftVisitor = new ObjectGraphVisitor();
            ObjectGraphVisitor rightVisitor = new ObjectGraphVisitor();

            leftVisitor.Load(left);
            rightVisitor.Load(right);

            return CompareCore(left, right, leftVisitor, rightVisitor, cancellationToken: CancellationToken.None);
        }

        public static async Task<ObjectDelta<T>> CompareAsync<T>(T left, T right, CancellationToken cancellationToken = default)
        {
            ObjectGraphVisitor leftVisitor = new ObjectGraphVisitor();
            ObjectGraphVisitor rightVisitor = new ObjectGraphVisitor();

            // Both graphs load at the same time on the thread pool; the token is checked before
            // each load starts but not during it, and awaiting Task.WhenAll rethrows a failure
            // from either load.
            var leftTask = Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();
                leftVisitor.Load(left);
            }, cancellationToken);

            var rightTask = Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();
                rightVisitor.Load(right);
            }, cancellationToken);

            await Task.WhenAll(leftTask, rightTask).ConfigureAwait(false);

            return CompareCore(left, right, leftVisitor, rightVisitor, cancellationToken);
        }

        private static ObjectDelta<T> CompareCore<T>(T left, T right, ObjectGraphVisitor leftVisitor, ObjectGraphVisitor rightVisitor, CancellationToken cancellationToken)
        {
            var propDeltas = new List<PropertyDelta>();

            cancellationToken.ThrowIfCancellationRequested();

            // Union drops duplicates, so a key stored in both graphs is visited once.
            var allKeys = leftVisitor.StoredValues.Keys.Union(rightVisitor.StoredValues.Keys);

            foreach (var key in allKeys)
            {
                cancellationToken.ThrowIfCancellationRequested();

                var leftHasKey = leftVisitor.StoredValues.TryGetValue(key, out var leftVal);
                var rightHasKey = rightVisitor.StoredValues.TryGetValue(key, out var rightVal);

                // A key on one side only yields a delta whose other side is an
                // EmptyStructureIndex; ExclusiveInLeft and ExclusiveInRight rely on this.
                if (!rightHasKey)
                {
                    propDeltas.Add(new PropertyDelta(leftVisitor.CreateIndex(key), new EmptyStructureIndex()));
                    continue;
                }
                if (!leftHasKey)
                {
                    propDeltas.Add(new PropertyDelta(new EmptyStructureIndex(), rightVisitor.CreateIndex(key)));
                    continue;
                }

                // Visitable objects and bitmaps, matched by type name, produce no delta; only the
                // left value's type is checked.
                if (leftVal is IVisitable || leftVal.GetType().ToString() == "System.Drawing.Bitmap")
                {
                    continue;
                }

                // Compare dictionaries.
                if (leftVal.GetType().GetInterfaces().Contains(typeof(IDictionary<string, object>))
                    && !AreEqual(leftVal as IDictionary<string, object>, rightVal as IDictionary<string, object>, out var keysOfUnequalValues))
                {
                    propDeltas.Add(new PropertyDelta(leftVisitor.CreateIndex(key), rightVisitor.CreateIndex(key)));
                    continue;
                }

                // fast path for strings.
                if (leftVal is string leftString && rightVal is string rightString)
                {
                    if (leftString == rightString) continue;
                    propDeltas.Add(new PropertyDelta(leftVisitor.CreateIndex(key), rightVisitor.CreateIndex(key)));
                    continue;
                }

                // fast path for enumerables
                if (leftVal is IEnumerable leftEnum && rightVal is IEnumerable rightEnum)
                {
                    if (AreEqual(leftEnum, rightEnum)) continue;
                    propDeltas.Add(new PropertyDelta(leftVisitor.CreateIndex(key), rightVisitor.CreateIndex(key)));
                    continue;
                }

                // Any other value falls back to its own Equals, so reference types without an
                // override differ unless both sides hold the same instance.
                if (!leftVal.Equals(rightVal))
                {
                    propDeltas.Add(new PropertyDelta(leftVisitor.CreateIndex(key), rightVisitor.CreateIndex(key)));
                }
            }

            return new ObjectDelta<T>(left, right, propDeltas);
        }
    }

    public class ObjectDelta<T>
    {
        public T Left { get; set; }
        public T Right { get; set; }
        public IReadOnlyList<PropertyDelta> Deltas { get; set; }

        public ObjectDelta(T left, T right, IReadOnlyList<PropertyDelta> deltas)
        {
            Left = left;
            Right = right;
            Deltas = deltas;
        }

        public HashSet<object> ExclusiveInLeft()
        {
            var exclusiveDeltas = new HashSet<object>();
            // Picks the deltas whose right side is an EmptyStructureIndex, meaning the key existed
            // only in the left graph, and collects their values; equal values collapse into one
            // set entry.
            foreach (var deltaItem in Deltas.Where(d => d.Right.GetType() == typeof(EmptyStructureIndex)))
            {
                exclusiveDeltas.Add(deltaItem.Left.Value);
            }
            return exclusiveDeltas;
        }

        public HashSet<object> ExclusiveInRight()
        {
            var exclusiveDeltas = new HashSet<object>();
            // Mirror of ExclusiveInLeft for keys that existed only in the right graph.
            foreach (var deltaItem in Deltas.Where(d => d.Left.GetType() == typeof(EmptyStructureIndex)))
            {
                exclusiveDeltas.Add(deltaItem.Right.Value);
            }
            return exclusiveDeltas;
        }
    }
}
