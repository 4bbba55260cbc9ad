using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using WelreRio.ExSort;
using WelreRio.Sort;
using Resources = Res.SortPlus;

/// <summary>
/// Pools the buckets of one sort, tracks their memory use in rows, and merges them to cache buckets
/// when the limit is passed.
/// </summary>
internal sealed class BucketPool<T> : System.IDisposable
{
    long count;                             // Total count of all data available.
    /// <summary>
    /// Rows held by placed in-memory buckets. Local buckets count their full storage length, not
    /// just their filled rows.
    /// </summary>
    long totalLoadedSize;                   // Total loaded (memory) size.
    /// <summary>
    /// Rows in allocated buffers not yet placed, counted by buffer length.
    /// </summary>
    long totalUnloadedSize;                 // Total unloaded.
    /// <summary>
    /// Offloads larger than the memory limit. Subtracted from the unsorted count before the
    /// rebucket threshold is checked.
    /// </summary>
    int loadedFlushing;
    int flushCount;
    readonly long maxResultSize;            // Maximum amount of rows held in memory.
    readonly int maxUnsortedAllowed;        // Maximum unsorted buckets allowed before re-bucketing.
    readonly bool AreDuplicatesRemoved;     // Should we eliminate duplicates during the merge process.
    readonly int maxOffloads;

    // Merging containers.
    List<BucketHandle<T>> buckets;          // Sorted buckets.
    
    List<BucketHandle<T>> unsortedBuckets;  // Unsorted buckets.

    // Extra memory if any is available.
    List<T[]> memoryBuffers;

    ExternalSorter<T> exSort;

    // Thread Event.
    ManualResetEvent offloadEvent;
    /// <summary>
    /// Auto-reset: each placed bucket releases only one thread waiting in CheckOffload.
    /// </summary>
    readonly EventWaitHandle FlushWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);

    public BucketPool(ExternalSorter<T> exSort, long maxRows, int maxCaches, int maxOffloads, bool areDuplicatesRemoved)
    {
        this.exSort = exSort;

        this.buckets = new List<BucketHandle<T>>(16);
        this.unsortedBuckets = new List<BucketHandle<T>>(16);
        this.memoryBuffers = new List<T[]>(16);

        this.maxResultSize = maxRows;
        this.AreDuplicatesRemoved = areDuplicatesRemoved;

        this.flushCount = 0;
        this.maxUnsortedAllowed = maxCaches;
        this.maxOffloads = maxOffloads;

        // Starts signalled. It is reset only while the number of active offloads is at the limit.
        this.offloadEvent = new ManualResetEvent(true);
    }

    /*
     * Properties.
     */

    /// <summary>
    /// Determines the total amount of buckets include the unsorted and the sorted buckets.
    /// </summary>
    internal int Count
    {
        get { return buckets.Count + unsortedBuckets.Count; }
    }

    /// <summary>
    /// Gets the total amount of all merged rows, regardless their storage place.
    /// </summary>
    internal long SortedRows
    {
        get { return count; }
    }

    internal ManualResetEvent WaitOffload
    {
        get { return offloadEvent; }
    }

    /*
     * Methods
     */
    /// <summary>
    /// Returns an enumerator merging all buckets.
    /// </summary>
    internal IEnumerator<T> GetEnumerator(bool removeOnDispose = false)
    {
        // With duplicate removal a single bucket still has to pass through the merger, so the fast
        // path applies only without it.
        if (!AreDuplicatesRemoved)
        {
            // If we only have one bucket, return its enumerator - rather than sort just one bucket.
            if (buckets.Count == 1 && unsortedBuckets.Count == 0)
            {
                return buckets[0].GetEnumerator(removeOnDispose);
            }
            else if (buckets.Count == 0 && unsortedBuckets.Count == 1)
            {
                return unsortedBuckets[0].GetEnumerator (removeOnDispose);
            }
        }

        // The merger takes one source per bucket, sorted and unsorted alike.
        var pushSorter = new MergeEnumerator<T>(exSort.Comparer, Count, AreDuplicatesRemoved, true, removeOnDispose);

        pushSorter.ImportBuckets(buckets.GetEnumerator());
        pushSorter.ImportBuckets(unsortedBuckets.GetEnumerator());

        return pushSorter;
    }

    internal void Reset()
    {
        foreach (var bucket in unsortedBuckets)
        {
            bucket.Dispose();
        }

        foreach (var bucket in buckets)
        {
            bucket.Dispose();
        }

        this.memoryBuffers.Clear();
        this.buckets.Clear();
        this.unsortedBuckets.Clear();

        this.count = this.totalLoadedSize = this.totalUnloadedSize = 0;
    }

    /// <summary>
    /// Object pattern dispose.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Protected Dispose.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (disposing)
        {
            Reset();
        }

        memoryBuffers = null;
        this.buckets = this.unsortedBuckets = null;
    }

    // Default D'tor.
    ~BucketPool()
    {
        Dispose(true);
    }

    /// <summary>
    /// Places a bucket into the pool and offloads if the memory limit is exceeded.
    /// </summary>
    internal bool PlaceABucket(BucketHandle<T> newBucket)
    {
        // Add the bucket while maintaining association row count.
        if (newBucket._available)
        {
            // Sorted bucket.
            lock (buckets)
            {
                buckets.Add (newBucket);

                if (newBucket._local)
                {
                    // Local size tracking - subtract them from unloaded and add them to loaded.
                    long bucketSize = ((SortableBucket<T>)newBucket._bucket).Storage.Length;

                    totalUnloadedSize -= bucketSize;
                    totalLoadedSize += bucketSize;
                }
                else
                {
                    // Non-local buckets are counted by their row count.
                    totalLoadedSize += newBucket._size;
                }
            }
        }
        else
        {
            // Non-sorted bucket.
            lock (unsortedBuckets)
            {
                unsortedBuckets.Add (newBucket);
            }
        }

        if (exSort.EventLogger != null)
        {
            exSort.EventLogger (ExSortLogEvent.DataSorted, !newBucket._available, newBucket._size, count, totalLoadedSize, totalUnloadedSize);
        }

        // Updated outside the lock through Interlocked, because the sorted and unsorted paths hold
        // different locks.
        Interlocked.Add (ref count, newBucket._size);

        // Signal if anyone waits for a placed bucket.
        FlushWaitHandle.Set ();

        return CheckOffload ();
    }
    
    #region Buffers Management

    /// <summary>
    /// Allocates a buffer for unsorted entries, reusing a released buffer when possible.
    /// Offloads sorted buckets first if the memory limit would be exceeded.
    /// </summary>
    internal T[] AllocateBuffer (int size)
    {
        if (exSort.EventLogger != null)
        {
            exSort.EventLogger (ExSortLogEvent.MemoryAllocation, size);
        }

        // Make room for the new buffer.
        CheckOffload (size);

        var buffer = RetrieveMemoryBuffer (size) ?? new T[size];
        Interlocked.Add (ref totalUnloadedSize, buffer.Length);

        // Eight 12800-row buffers fill a 102400 limit exactly. If a ninth still does not fit after
        // offloading, the call throws instead of growing past the limit.
        if (totalLoadedSize + totalUnloadedSize > maxResultSize)
        {
            throw new OverflowException (string.Format (Resources.BaseMemoryExceeded, totalUnloadedSize + totalLoadedSize, maxResultSize));
        }

        return buffer;
    }

    /// <summary>
    /// This method checks the entry count and offloads the sorted buckets from memory
    /// when the limit is exceeded.
    /// </summary>
    /// <param name="newRows"></param>
    /// <returns>True if any processing has been done.</returns>
    bool CheckOffload (long newRows = 0L)
    {
        // Memory ok ?
        if (totalLoadedSize + totalUnloadedSize + newRows <= maxResultSize)
        {
            return false;
        }

        Interlocked.Increment (ref flushCount);

        try
        {
            // Once active offloads reach the limit, WaitOffload blocks until one finishes.
            if (flushCount >= maxOffloads)
            {
                offloadEvent.Reset ();
            }

            // While buffers are still being filled, and loaded rows are fewer than the room
            // needed, waits for another bucket to be placed. Each placement wakes one waiter to
            // re-check.
            while (totalUnloadedSize > 0 && this.totalLoadedSize < newRows)
            {
                if (exSort.EventLogger != null)
                {
                    exSort.EventLogger (ExSortLogEvent.OffloadWait, newRows, totalLoadedSize);
                }

                // Wait until another bucket is placed.
                FlushWaitHandle.WaitOne();
            }

            // Release sorted entries from memory.
            OffloadBatch cacheArgs;
            lock (buckets)
            {
                // Extract all the sorted buckets into a separate batch.
                cacheArgs = ExtractSortedBuckets (this.buckets, -1, true);
                this.buckets.Clear ();
            }

            // Nothing to offload.
            if (cacheArgs.GetTotalSize() == 0)
            {
                Interlocked.Decrement (ref flushCount);
                if (flushCount < maxOffloads)
                {
                    offloadEvent.Set ();
                }
                return false;
            }

            // The merge and cache write run on the calling thread: a sort job or the input reader.
            CacheSorted (cacheArgs);

        }
        catch (Exception)
        {
            Interlocked.Decrement (ref flushCount);

            // Let no one keep waiting.
            offloadEvent.Set ();

            // The event is set before rethrowing, whatever the flush count, so no thread stays
            // blocked on WaitOffload.
            throw;
        }

        return true;
    }

    /// <summary>
    /// Moves up to the given number of buckets into an offload batch and releases their
    /// memory accounting. With loaded false (unsorted buckets, which PlaceABucket never adds
    /// to the loaded total) the loaded total is left as it is.
    /// </summary>
    OffloadBatch ExtractSortedBuckets(List<BucketHandle<T>> interimBuckets, int takeout, bool loaded)
    {
        long totalSize = 0;		// Tracking the total size of the result.
        List<BucketHandle<T>> intBuckets = new List<BucketHandle<T>>(16);

        foreach (var bucket in interimBuckets)
        {
            intBuckets.Add(bucket);
            
            // Update loaded size.
            if (bucket._local)
            {
                var storage = ((SortableBucket<T>)bucket._bucket).Storage;

                // Track a recyclable memory buffer.
                lock (memoryBuffers)
                {
                    memoryBuffers.Add(storage);
                }
                // Subtracts the storage length, the same amount PlaceABucket added.
                if (loaded)
                {
                    totalLoadedSize -= storage.Length;
                }
            }
            else if (loaded)
            {
                totalLoadedSize -= bucket._size;
            }

            totalSize += bucket._size;

            // Update all count variables.
            Interlocked.Add(ref count, -bucket._size);

            // A positive takeout stops after that many buckets.
            if (--takeout == 0)
            {
                break;
            }
        }
        
        if (exSort.EventLogger != null)
        {
            exSort.EventLogger (ExSortLogEvent.OffloadPrepared, intBuckets.Count, totalSize);
        }

        return new OffloadBatch (totalSize, intBuckets);
    }


    /// <summary>
    /// Merges the batch buckets and writes them into cache buckets.
    /// </summary>
    void CacheSorted(object state)
    {
        OffloadBatch args = state as OffloadBatch;
        long remaining = args.GetTotalSize();
        long cachedCount = 0;
        int cachesCount = 0;

        if (exSort.EventLogger != null)
        {
            exSort.EventLogger (ExSortLogEvent.OffloadStarted, args.GetBuckets().Count, remaining, totalLoadedSize, flushCount);
        }

        // Merges the batch into one ordered stream. With duplicate removal fewer rows than the
        // batch total may come out, so the loop also stops when the merger is empty.
        using (var bucket = new MergeEnumerator<T>(args.GetBuckets().GetEnumerator(), exSort.Comparer, args.GetBuckets().Count, AreDuplicatesRemoved, true, false))
        {
            while (remaining > 0L && !bucket.IsEmpty)
            {
                // The cacher receives the number of rows still to write.
                ICacheBucket<T> newBucket = exSort.BucketCacher (remaining);

                var add = newBucket.CacheEntries(bucket);

                // A cacher that takes no entries would make this loop run forever, so it is
                // rejected.
                if (add == 0)
                {
                    throw new InvalidOperationException (Resources.ZeroEntriesNotAllowed);
                }

                // Add bucket
                cachedCount += add;
                remaining -= add;
                // Each cache bucket goes through PlaceABucket, which adds its rows back to the
                // count and may start another offload.
                PlaceABucket (new BucketHandle<T> (newBucket, add));
                ++cachesCount;
            }
        }
        
        if (exSort.EventLogger != null)
        {
            exSort.EventLogger (ExSortLogEvent.OffloadCached, cachesCount, cachedCount, totalLoadedSize, flushCount, loadedFlushing);
        }

        // Source buckets are disposed only after all their entries have been written to the cache.
        foreach (var bucket in args.GetBuckets())
        {
            bucket.Dispose();
        }

        if (exSort.EventLogger != null)
        {
            exSort.EventLogger (ExSortLogEvent.OffloadDone, cachesCount, cachedCount, totalLoadedSize, flushCount, loadedFlushing);
        }


        Interlocked.Decrement(ref flushCount);

        // Release waiters for a free offload slot.
        if (flushCount < maxOffloads)
        {
            offloadEvent.Set ();
        }

        // A batch larger than the memory limit is only counted here and does not lead to
        // rebucketing.
        if (args.GetTotalSize() > maxResultSize)
        {
            // Count the offloads larger than the memory limit.
            Interlocked.Increment (ref loadedFlushing);
        }
        else if (unsortedBuckets.Count - loadedFlushing > maxUnsortedAllowed)
        {
            BucketSort ();
        }
    }
    
    /// <summary>
    /// Offloads the unsorted buckets that fit within the memory limit in a single batch.
    /// </summary>
    void BucketSort()
    {
        List<BucketHandle<T>> bucket;

        OffloadBatch cacheArgs;
        lock (this.unsortedBuckets)
        {
            if (exSort.EventLogger != null)
            {
                exSort.EventLogger (ExSortLogEvent.OffloadRebucket);
            }

            // Only buckets of at most maxResultSize rows are merged; larger ones stay. Both calls
            // use the same predicate under one lock, so they select the same buckets.
            bucket = this.unsortedBuckets.FindAll (FitsInMemory);
            // Unsorted buckets were never added to the loaded total.
            cacheArgs = ExtractSortedBuckets (bucket,-1, false);

            this.unsortedBuckets.RemoveAll (FitsInMemory);
        }

        Interlocked.Increment (ref flushCount);
        CacheSorted (cacheArgs);
    }
    #endregion

    #region Memory Buffers

    /// <summary>
    /// First fit, not best fit. Returns null when no pooled buffer is large enough, and the caller
    /// then allocates a new one.
    /// </summary>
    T[] RetrieveMemoryBuffer(int size)
    {
        lock (this.memoryBuffers)
        {
            T [] memory = null;
            int index = 0;

            // Find a buffer that is big enough to hold all elements.
            foreach (var buffer in this.memoryBuffers)
            {
                if (buffer.Length >= size)
                {
                    memory = buffer;
                    break;
                }
                ++index;
            }

            // Remove from avail buffer count.
            if (memory != null)
            {
                this.memoryBuffers.RemoveAt (index);
                if (exSort.EventLogger != null)
                {
                    exSort.EventLogger (ExSortLogEvent.MemoryReused, size, memory.Length);
                }
            }

            return memory;
        }
    }

    bool FitsInMemory(BucketHandle<T> bucket)
    {
        return bucket._size <= maxResultSize;
    }
    #endregion

    #region Support Classes

    sealed class OffloadBatch
    {
        long totalSize;
        List<BucketHandle<T>> buckets;

        public OffloadBatch(long totalSize, List<BucketHandle<T>> buckets)
        {
            SetTotalSize(totalSize);
            SetBuckets(buckets);
        }

        public long GetTotalSize()
        {
            return totalSize;
        }

        void SetTotalSize(long value)
        {
            totalSize = value;
        }

        public List<BucketHandle<T>> GetBuckets()
        {
            return buckets;
        }

        void SetBuckets(List<BucketHandle<T>> value)
        {
            buckets = value;
        }
    }

    /// <summary>
    /// Orders buckets by key range: x comes first when its last value is not above y's first.
    /// Overlapping ranges compare as equal.
    /// </summary>
    sealed class BucketRangeComparer : IComparer<BucketHandle<T>>
    {
        IComparer<T> valueComparer;

        public BucketRangeComparer (IComparer<T> valueComparer)
        {
            this.valueComparer = valueComparer;
        }

        public int Compare (BucketHandle<T> x, BucketHandle<T> y)
        {
            if (valueComparer.Compare (x._last, y._first) <= 0)
            {
                return -1;
            }

            if (valueComparer.Compare (y._last, x._first) <= 0)
            {
                return +1;
            }

            return 0;
        }
    }
    #endregion
}
