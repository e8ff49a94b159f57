/*
 * Small helpers for taking the first element or null, and for dictionary lookups that fall back to
 * the default value.
 */
using System.Collections.Generic;

namespace GHGit.Core.Utilities
{
    public static class CollectionExtensions
    {
        public static T FirstOrNull<T>(this IEnumerable<T> sequence) where T : class
        {
            // Returns on the first pass, so only one element is read; an empty sequence gives
            // null, and so does a first element that is itself null.
            foreach (var element in sequence)
            {
                return element;
            }
            return null;
        }

        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            // TryGetValue sets value to its default when the key is absent, for example 0 for int
            // or null for a class.
            dictionary.TryGetValue(key, out value);
            return value;
        }
    }
}
