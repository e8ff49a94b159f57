/*
 * Keeps one value per file path in an in-memory dictionary, with replace-on-add, lookup and
 * in-place changes to a stored entry.
 */
using System;
using System.Collections.Generic;

namespace GHGit.Core.FileSystem
{
    public class FileArtifactCache<T> where T : class
    {
        private readonly Dictionary<string, T> _cache = new Dictionary<string, T>();

        public void AddOrReplace(string filePath, T value)
        {
            _cache[filePath] = value;
        }

        public bool TryModifyEntry(string filePath, Action<T> modifyFn)
        {
            var entry = GetEntryOrDefault(filePath);
            if (entry == null) return false;

            // The callback receives the stored instance itself, so its changes persist in the
            // cache.
            modifyFn(entry);
            return true;
        }

        public T GetEntryOrDefault(string filePath)
        {
            // A null path is looked up as the empty string instead of throwing, and a missing
            // entry returns null.
            _cache.TryGetValue(filePath ?? "", out var data);
            return data;
        }
    }
}
