/*
 * Keeps values within a byte budget and evicts the least recently used keys first. The dictionary
 * holds each value with the size the caller declared. The linked list orders keys from most
 * recently used at First to least at Last, and currentSize tracks the sum of declared sizes; Add
 * and TryGetValue keep all three in step. A ReaderWriterLockSlim guards every access, and reads
 * take the write lock on a hit because moving a key to the front changes the list.
 */
using System.Collections.Generic;
using System.Threading;

namespace Daldevel.Utils.Android
{
    public class LruCache<TKey, TValue>
    {
        private readonly Dictionary<TKey, CacheEntry> cache;
        private readonly LinkedList<TKey> evictionList;
        /// <summary>
        /// Sizes are whatever callers pass to Add; the cache never measures values itself.
        /// </summary>
        private readonly int capacity; // Capacity in bytes
        private readonly ReaderWriterLockSlim cacheLock = new ReaderWriterLockSlim();
        private int currentSize; // Current size of the cache in bytes

        public LruCache(int capacityInBytes)
        {
            this.capacity = capacityInBytes;
            this.currentSize = 0;
            this.evictionList = new LinkedList<TKey>();
            this.cache = new Dictionary<TKey, CacheEntry>();
        }

        public void Add(TKey key, TValue value, int sizeInBytes)
        {
            cacheLock.EnterWriteLock();
            try
            {
                // Replacing a key first drops the old entry and its size, so the new value is
                // counted once.
                if (this.cache.TryGetValue(key, out CacheEntry? existingEntry))
                {
                    // Update existing item
                    this.evictionList.Remove(key);
                    this.cache.Remove(key);
                    this.currentSize -= existingEntry.Size;
                }

                // Evict items if necessary
                if (this.currentSize + sizeInBytes > this.capacity)
                {
                    // Evicts from Last, the least recently used end, until the new item fits or
                    // the cache is empty. An item larger than the whole capacity empties the cache
                    // and is still stored.
                    while (this.currentSize + sizeInBytes > this.capacity && this.evictionList.Last != null)
                    {
                        TKey lru = this.evictionList.Last.Value;
                        CacheEntry entry = this.cache[lru];
                        this.evictionList.RemoveLast();
                        this.cache.Remove(lru);
                        this.currentSize -= entry.Size;
                    }
                }

                this.cache[key] = new CacheEntry(value, sizeInBytes);
                this.evictionList.AddFirst(key);
                this.currentSize += sizeInBytes;
            }
            finally
            {
                cacheLock.ExitWriteLock();
            }
        }

        public bool TryGetValue(TKey key, out TValue? value)
        {
            cacheLock.EnterReadLock();

            try
            {
                // The read lock cannot be upgraded in place, so on a hit it is released before the
                // write lock is taken.
                if (this.cache.TryGetValue(key, out CacheEntry entry))
                {
                    cacheLock.ExitReadLock();
                    cacheLock.EnterWriteLock();
                    try
                    {
                        // The key may have been evicted or replaced while no lock was held.
                        if (!this.cache.TryGetValue(key, out entry))
                        {
                            value = default;
                            return false;
                        }

                        // Update the eviction list
                        this.evictionList.Remove(key);
                        this.evictionList.AddFirst(key);
                    }
                    finally
                    {
                        cacheLock.ExitWriteLock();
                    }

                    value = entry.Value;
                    return true;
                }

                value = default;

                return false;
            }
            finally
            {
                // On a hit the read lock was already released, so it is exited here only on a
                // miss.
                if (cacheLock.IsReadLockHeld)
                {
                    cacheLock.ExitReadLock();
                }
            }
        }

        public void Clear()
        {
            cacheLock.EnterWriteLock();
            try
            {
                this.cache.Clear();
                this.evictionList.Clear();
                this.currentSize = 0;
            }
            finally
            {
                cacheLock.ExitWriteLock();
            }
        }

        private class CacheEntry
        {
            public CacheEntry(TValue value, int size)
            {
                this.Value = value;
                this.Size = size;
            }

            public TValue Value { get; }
            public int Size { get; }
        }
    }
}
