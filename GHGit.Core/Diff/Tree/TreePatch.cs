/*
 * Reduces a DiffTree's events to a patch and applies it to a NodeGraph. Each event is filed under
 * every node Guid it touches, and this change set is simplified. The tree's events are then kept
 * only if they survive in the simplified set. TryMerge can fold another patch's tree into the same
 * computation, and TryPatch applies the resulting stream to the graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GHGit.Core.Data.Graph;
using GHGit.Core.Diff.Events;

namespace GHGit.Core.Diff.Tree
{
    public class TreePatch
    {
        private readonly DiffTree _tree;
        private readonly NodeGraph _graph;
        /// <summary>
        /// Set by the first instance CalculatePatchEvents call or replaced by a successful
        /// TryMerge, and never reset; it holds a deferred LINQ query, so it is re-evaluated on each
        /// enumeration.
        /// </summary>
        private IEnumerable<IDiffEvent> _patchEventsCache;

        public TreePatch(DiffTree tree, NodeGraph graph)
        {
            _tree = tree;
            _graph = graph;
        }

        /// <summary>
        /// Connection events are filed under both endpoint ids, so one event can sit in two lists.
        /// For example, ConnectionAdded(A, B) gives changeSet[A] = [e] and changeSet[B] = [e].
        /// </summary>
        private static Dictionary<Guid, List<IDiffEvent>> CalculateRawChangeSet(DiffTree tree, out HashSet<Guid> addedIds, out HashSet<Guid> removedIds)
        {
            var changeSet = new Dictionary<Guid, List<IDiffEvent>>();
            addedIds = new HashSet<Guid>();
            removedIds = new HashSet<Guid>();

            foreach (var diffEvent in tree.GetDiffEvents())
            {
                var ids = Enumerable.Empty<Guid>();

                switch (diffEvent.EventType)
                {
                    case DiffEventType.ComponentMoved:
                        // An event whose class disagrees with its EventType throws, rather than
                        // being dropped silently.
                        if (!(diffEvent is ComponentMovedDiffEvent cmEvent)) { throw new ArgumentException(); }

                        ids = new[] { cmEvent.Before.Id };

                        break;
                    case DiffEventType.ComponentAdded:
                        if (!(diffEvent is ComponentAddedDiffEvent caEvent)) { throw new ArgumentException(); }

                        ids = new[] { caEvent.After.Id };
                        addedIds.Add(caEvent.After.Id);

                        break;
                    case DiffEventType.ComponentRemoved:
                        if (!(diffEvent is ComponentRemovedDiffEvent crEvent)) { throw new ArgumentException(); }

                        ids = new[] { crEvent.Before.Id };
                        removedIds.Add(crEvent.Before.Id);

                        break;
                    case DiffEventType.ConnectionAdded:
                        if (!(diffEvent is ConnectionAddedDiffEvent cnaEvent)) { throw new ArgumentException(); }

                        ids = new[] { cnaEvent.After.Item1, cnaEvent.After.Item2 };

                        break;
                    case DiffEventType.ConnectionRemoved:
                        if (!(diffEvent is ConnectionRemovedDiffEvent cnrEvent)) { throw new ArgumentException(); }

                        ids = new[] { cnrEvent.Before.Item1, cnrEvent.Before.Item2 };

                        break;
                    case DiffEventType.PersistentDataChanged:
                        if (!(diffEvent is PersistentDataDiffEvent pdEvent)) { throw new ArgumentException(); }

                        ids = new[] { pdEvent.ParentId };

                        break;
                    case DiffEventType.DataChanged:
                        if (!(diffEvent is ComponentDataEntryDiffEvent cdeEvent)) { throw new ArgumentException(); }

                        ids = new[] { cdeEvent.ParentId };

                        break;
                    case DiffEventType.ScriptingComponentScriptChanged:
                        if (!(diffEvent is ScriptingComponentScriptChangedEvent scscEvent)) { throw new ArgumentException(); }

                        ids = new[] { scscEvent.ParentId };

                        break;
                }

                // Event types outside the switch leave ids empty, so they reach no list and never
                // survive into a patch.
                foreach (var id in ids)
                {
                    if (!changeSet.ContainsKey(id))
                    {
                        changeSet[id] = new List<IDiffEvent> { diffEvent };
                    }
                    else
                    {
                        changeSet[id].Add(diffEvent);
                    }
                }
            }

            return changeSet;
        }

        /// <summary>
        /// Mutates the lists in place. It first reduces removed components, then collapses repeated
        /// event types per node.
        /// </summary>
        private static void SimplifyChangeSet(NodeGraph graph, Dictionary<Guid, List<IDiffEvent>> changeSet, HashSet<Guid> addedIds, HashSet<Guid> removedIds)
        {
            // Reduce the events of removed components to a single removal event
            foreach (var id in removedIds)
            {
                if (!changeSet.TryGetValue(id, out var events)) continue;

                // A removed id that the target graph does not contain has nothing to remove, so
                // all of its events are cleared.
                if (!graph.GetIds().Contains(id))
                {
                    events.Clear();
                    continue;
                }

                // Other events on a removed node are dropped from its own list; a connection event
                // can still survive through its other endpoint's list.
                events.RemoveAll(de => de.EventType != DiffEventType.ComponentRemoved);

                if (events.Count > 1)
                {
                    events.RemoveRange(1, events.Count - 1);
                }
            }

            var keys = changeSet.Keys.ToArray();
            foreach (var key in keys)
            {
                var currEvents = changeSet[key];
                // A node with at most one event cannot hold duplicates, so it is skipped.
                if (currEvents.Count <= 1) continue;

                var diffEventsGrouped = new Dictionary<DiffEventType, List<IDiffEvent>>();
                var toBeSkippedEvents = new HashSet<DiffEventType>();

                foreach (var diffEvent in currEvents)
                {
                    // A type seen a second time is marked for collapsing; the first occurrence
                    // stays first in its group.
                    if (diffEventsGrouped.ContainsKey(diffEvent.EventType))
                    {
                        diffEventsGrouped[diffEvent.EventType].Add(diffEvent);
                        toBeSkippedEvents.Add(diffEvent.EventType);
                    }
                    else
                    {
                        diffEventsGrouped[diffEvent.EventType] = new List<IDiffEvent> {diffEvent};
                    }
                }

                if (toBeSkippedEvents.Count <= 0) continue;

                foreach (var type in toBeSkippedEvents)
                {
                    // Connection additions and removals and data changes keep every occurrence,
                    // because each can describe a different edge or entry.
                    if (type == DiffEventType.ConnectionAdded || type == DiffEventType.ConnectionRemoved || type == DiffEventType.DataChanged) continue;

                    // Only the first event of a repeated type survives; for example, two
                    // ComponentMoved events for node X leave only the earlier one.
                    var skippedEvents = diffEventsGrouped[type].Skip(1);

                    foreach (var e in skippedEvents)
                    {
                        changeSet[key].Remove(e);
                    }
                }
            }
        }

        /// <summary>
        /// Combines the change sets of mvTree and every merger before one simplification, so
        /// duplicates across trees are collapsed together.
        /// </summary>
        private static IEnumerable<IDiffEvent> CalculatePatchEvents(NodeGraph graph, DiffTree mvTree,
            IEnumerable<DiffTree> mergers)
        {
            // Minimal Viable Tree
            var mvTreeChangeSet = CalculateRawChangeSet(mvTree, out var mvTreeAddedIds, out var mvTreeRemovedIds);

            // Tree Mergers
            foreach (var merger in mergers)
            {
                var mergerTreeChangeSet = CalculateRawChangeSet(merger, out var mergerAddedIds, out var mergerRemovedIds);

                // Added and removed ids are pooled so the removal pass also covers components
                // removed in a merger tree.
                mvTreeAddedIds.UnionWith(mergerAddedIds);
                mvTreeRemovedIds.UnionWith(mergerRemovedIds);

                foreach (var key in mergerTreeChangeSet.Keys)
                {
                    if (mvTreeChangeSet.ContainsKey(key))
                    {
                        mvTreeChangeSet[key].AddRange(mergerTreeChangeSet[key]);
                    }
                    else
                    {
                        // A merger's list is adopted by reference for keys that mvTree lacks.
                        mvTreeChangeSet[key] = mergerTreeChangeSet[key];
                    }
                }
            }

            SimplifyChangeSet(graph, mvTreeChangeSet, mvTreeAddedIds, mvTreeRemovedIds);

            // Intersect keeps mvTree's event order and yields each event once, even when the event
            // sits under two ids.
            IEnumerable<IDiffEvent> allPatchEvents = mvTree.GetDiffEvents().Intersect(mvTreeChangeSet.Values.SelectMany(x => x));

            foreach (var merger in mergers)
            {
                // Union appends surviving merger events after mvTree's and drops any already
                // present.
                allPatchEvents = allPatchEvents.Union(merger.GetDiffEvents().Intersect(mvTreeChangeSet.Values.SelectMany(x => x)));
            }

            return allPatchEvents;
        }

        /// <summary>
        /// Single-tree variant: the first call builds and caches the query, and later calls,
        /// including TryPatch after a merge, return the cache.
        /// </summary>
        private IEnumerable<IDiffEvent> CalculatePatchEvents()
        {
            if (_patchEventsCache != null) return _patchEventsCache;

            var changeSet = CalculateRawChangeSet(_tree, out var addedIds, out var removedIds);

            SimplifyChangeSet(_graph, changeSet, addedIds, removedIds);

            _patchEventsCache = _tree.GetDiffEvents().Intersect(changeSet.Values.SelectMany(x => x));

            return _patchEventsCache;
        }

        public bool TryPatch()
        {
            // Must be called to precalculate the diff events
            var eventStream = this.CalculatePatchEvents();
            // An empty patch leaves the graph untouched and reports false.
            if (!eventStream.Any()) return false;

            _graph.ApplyChanges(eventStream);

            return true;
        }

        /// <summary>
        /// Does not modify the graph; the cache is replaced only when the merged stream is
        /// non-empty, and a later TryPatch applies it.
        /// </summary>
        public bool TryMerge(TreePatch other)
        {
            var stream = CalculatePatchEvents(_graph, _tree, new [] {other._tree});
            if (!stream.Any()) return false;

            _patchEventsCache = stream;

            return true;
        }
    }
}
