/*
 * Keeps a persistent first-in, first-out queue of entity updates, numbered by consecutive integers
 * in the half-open range [head, tail), stored in the database and partly cached in memory. Enqueue
 * gives new items indexes at tail and writes them to storage. Peek reads a batch from head, taking
 * cached items and loading the rest from storage. Delete only advances head and records the
 * removed indexes, which reach storage on the next Enqueue or FlushDelayedDeletions. cacheSync
 * guards the bounds, cache and delayed list; storageSync serializes storage calls and is always
 * entered while cacheSync is still held.
 */
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Brarovo.CashServer.EntityManager.UpdateQueue
{
    internal sealed class RmsUploadQueue
    {
        /// <summary>
        /// Upper bound on cached items; once it is reached, new items are only saved to storage and
        /// Peek must load them from there.
        /// </summary>
        private const int MaxCachedEntitiesCount = 1000000;

        private static readonly ILog Log = LogFactory.Instance.GetLogger<RmsUploadQueue>();

        /// <summary>
        /// Read once from configuration and clamped to at least 1, so a Peek without a custom size
        /// never asks for a zero-sized batch.
        /// </summary>
        private static readonly int MaxBatchSize = Math.Max(1, ServiceFactory.Instance.Config.CashServerConfig.UpdateQueueBatchSendingCount);

        private readonly object cacheSync = new object();
        private readonly Dictionary<int, EntitiesUpdateItem> cache = new Dictionary<int, EntitiesUpdateItem>();

        private readonly object storageSync = new object();
        /// <summary>
        /// Null when no deletions are pending; otherwise it holds indexes already removed from the
        /// head but not yet removed from storage.
        /// </summary>
        private List<int> delayedDeletions;

        /// <summary>
        /// head is the first live index and tail the next index to assign, so Count is tail minus
        /// head.
        /// </summary>
        private int head;
        private int tail;

        private RmsUploadQueue(int head, int tail)
        {
            this.head = head;
            this.tail = tail;
        }

        public void Enqueue(IReadOnlyList<EntitiesUpdateItem> entities)
        {
            if (entities == null)
            {
                throw new ArgumentNullException(nameof(entities));
            }
            if (entities.IsEmpty())
            {
                throw new ArgumentException(@"Entities is empty", nameof(entities));
            }

            List<UploadQueueItem> queueItems;
            IReadOnlyCollection<int> pendingDeletions;
            lock (cacheSync)
            {
                queueItems = new List<UploadQueueItem>(entities.Count);
                foreach (var entity in entities)
                {
                    // Items past the cache limit still get an index and are saved; only the
                    // in-memory copy is skipped.
                    if (cache.Count < MaxCachedEntitiesCount)
                    {
                        cache[tail] = entity;
                    }
                    queueItems.Add(new UploadQueueItem { Index = tail, Id = entity.Id, Type = entity.Type, IsDeleted = entity.Deleted, Xml = entity.Xml });
                    ++tail;
                }

                // Pending deletions are written along with this batch, and the list is reset under
                // the lock so they are not written a second time.
                pendingDeletions = (IReadOnlyCollection<int>)delayedDeletions ?? Array.Empty<int>();
                delayedDeletions = null;

                Log.Debug($"Enqueued {entities.Count} objects, now {Count} objects in queue [{head}, {tail})");

                // storageSync is entered before cacheSync is released, so a later Enqueue cannot
                // write its higher indexes first, while the slow database write runs without
                // blocking cache users.
                Monitor.Enter(storageSync);
            }
            try
            {
                var sw = Stopwatch.StartNew();
                Storage.SaveUploadQueueItems(queueItems, pendingDeletions);
                Log.Debug($"Flushed {queueItems.Count} objects and {pendingDeletions.Count} deletions to db in {sw.ElapsedMilliseconds} ms");
            }
            finally
            {
                Monitor.Exit(storageSync);
            }
        }

        public (IReadOnlyCollection<EntitiesUpdateItem> Items, int EntitiesLeftInQueueCount) Peek(int? customBatchSize = null)
        {
            // A null value selects MaxBatchSize.
            if (customBatchSize != null && customBatchSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(customBatchSize), customBatchSize, "Batch size must be a positive value.");
            }

            List<int> notCachedIndexes = null;
            EntitiesUpdateItem[] items;
            int entitiesLeftInQueueCount;
            int firstIndex;
            lock (cacheSync)
            {
                // A custom batch size is capped by Count like the default one, so the batch never
                // reads indexes at or beyond tail.
                var batchSize = Math.Min(customBatchSize ?? MaxBatchSize, Count);
                firstIndex = head;
                // Example: with head 10, tail 13 and a batch size of 100, batchSize is 3, the
                // batch covers indexes 10 to 12, and 0 items are left.
                items = new EntitiesUpdateItem[batchSize];
                entitiesLeftInQueueCount = Count - batchSize;

                for (int i = 0; i < batchSize; ++i)
                {
                    var index = head + i;
                    if (cache.TryGetValue(index, out var item))
                    {
                        items[i] = item;
                    }
                    else
                    {
                        if (notCachedIndexes == null)
                        {
                            notCachedIndexes = new List<int>();
                        }
                        notCachedIndexes.Add(index);
                    }
                }

                if (notCachedIndexes == null)
                {
                    return (items, entitiesLeftInQueueCount);
                }

                // Same hand-over as in Enqueue: storage access is serialized, and cacheSync is
                // released before the database load.
                Monitor.Enter(storageSync);
            }
            try
            {
                var sw = Stopwatch.StartNew();
                var queueItems = Storage.LoadUploadQueueItems(notCachedIndexes);

                foreach (var queueItem in queueItems)
                {
                    var item = new EntitiesUpdateItem(queueItem.Id, queueItem.Type, queueItem.Xml, queueItem.IsDeleted);
                    // A row's slot is its queue index minus firstIndex; index 12 with firstIndex
                    // 10 goes to slot 2. Slots with no returned row stay null.
                    items[queueItem.Index - firstIndex] = item;
                }

                Log.Debug($"Loaded {notCachedIndexes.Count} objects from db in {sw.ElapsedMilliseconds} ms");
            }
            finally
            {
                Monitor.Exit(storageSync);
            }

            // Rows read back from the database are cached again, so the next Peek of the
            // same range does not hit the database; rows deleted meanwhile are not.
            lock (cacheSync)
            {
                foreach (var index in notCachedIndexes)
                {
                    if (index >= head && items[index - firstIndex] != null)
                    {
                        cache[index] = items[index - firstIndex];
                    }
                }
            }

            // The batch can contain null entries for indexes that were neither cached nor returned
            // by storage.
            return (items, entitiesLeftInQueueCount);
        }

        public void Delete(int count)
        {
            if (count <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count), count, null);
            }

            lock (cacheSync)
            {
                if (delayedDeletions == null)
                {
                    delayedDeletions = new List<int>(count);
                }

                // Example: head 10 and count 3 record indexes 10, 11 and 12, drop them from the
                // cache, and move head to 13.
                Enumerable.Range(head, count).ForEach(index =>
                {
                    delayedDeletions.Add(index);
                    cache.Remove(index);
                });

                head += count;

                Log.Debug($"Delayed {count} objects deletion, now {Count} objects in queue [{head}, {tail}) and {delayedDeletions.Count} delayed deletions");
            }
        }

        public void FlushDelayedDeletions()
        {
            lock (cacheSync)
            {
                // The locks are taken in the same order as in Enqueue and Peek. cacheSync stays
                // held for the whole write, so no Delete can add to the list while it is being
                // saved.
                lock (storageSync)
                {
                    if (delayedDeletions == null)
                    {
                        return;
                    }

                    Storage.SaveUploadQueueItems(Array.Empty<UploadQueueItem>(), delayedDeletions);

                    Log.Debug($"Flushed {delayedDeletions.Count} objects deleting");

                    delayedDeletions = null;
                }
            }
        }

        private int Count => tail - head;

        public bool IsEmpty
        {
            get
            {
                lock (cacheSync)
                {
                    return Count == 0;
                }
            }
        }

        /// <summary>
        /// Resolved through the service factory on every access rather than stored in a field.
        /// </summary>
        private static EntitiesStorage Storage => ((EntitiesManager)ServiceFactory.Instance.EntitiesManager).Storage;

        public static RmsUploadQueue LoadQueue()
        {
            // Only the bounds are restored at start; the cache begins empty, so the first Peek
            // loads its batch from storage.
            var (head, tail) = Storage.LoadUploadQueueBounds();
            var initialCount = tail - head;
            Log.Debug(initialCount > 0
                          ? $"Initialized with {initialCount} objects [{head}, {tail}]"
                          : "Initialized empty queue");

            Log.Debug($"{nameof(MaxBatchSize)}={MaxBatchSize}");

            return new RmsUploadQueue(head, tail);
        }
    }
}
