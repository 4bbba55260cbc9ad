using System.Collections;
using System.Collections.Generic;
using System.Threading;
using WelreRio.ExSort;

/// <summary>
/// ExternalSorter implements p-way merge sort.
/// 
/// The input is split into buckets that are sorted on worker threads. When the rows held in
/// memory exceed the maximum allowed, the sorted buckets are merged and offloaded through the
/// bucket cacher. The sorted result is produced by merging all buckets on enumeration.
/// </summary>
internal sealed class ExternalSorter<T> : System.IDisposable
{
    /*
     * Members.
     */

    long maxRows;
    /// <summary>
    /// Set in BeginSorting to maxRows / 8. This is the number of rows per input buffer when pulling
    /// from an enumerator.
    /// </summary>
    int bufferSize;
    int cacheCount;
    bool isCancelled;
    bool isDataFinished;

    /// <summary>
    /// Callback invoked when the sort completes.
    /// </summary>
    EnumeratorCallback<T> asyncMethod;

    /// <summary>
    /// Factory creating the cache buckets used for offloaded data.
    /// </summary>
    CacheBucketFactory<T> cacheMethod;

    /// <summary>
    /// Holds the sorted and unsorted buckets of the current sort.
    /// </summary>
    BucketPool<T> result;

    /// <summary>
    /// Queues the sorting work items.
    /// </summary>
    QueueWorkItemHandler taskScheduler;

    /// <summary>
    /// Delegate object for logging.
    /// </summary>
    ExSortLogHandler logMethod;

    /// <summary>
    /// Async result of the current sort.
    /// </summary>
    SortAsyncResult asyncState;

    /// <summary>
    /// Holds comparison properties for items.
    /// </summary>
    readonly IComparer<T> comparer;

    /// <summary>
    /// Holds exception thrown in internal methods.
    /// </summary>
    System.Exception exception;

    /// <summary>
    /// Default maximum amount of rows held in memory.
    /// </summary>
    public const long MaxRowsDefault = 102400L;

    /// <summary>
    /// Default timeout for waiting on a cancelled sort.
    /// </summary>
    public const int CancelTimeoutDefault = 800;

    /// <summary>
    /// Default maximum number of unsorted buckets allowed.
    /// </summary>
    public const int MaxCachesDefault = 64;

    /// <summary>
    /// Passed to BucketPool only in BeginSorting, so a change after that has no effect on the
    /// running sort.
    /// </summary>
    int maxOffloads;

    /// <summary>
    /// Synchronization lock object.
    /// </summary>
    readonly System.Object lockObject = new System.Object();
    /// <summary>
    /// Jobs and input streams in flight. Completion is signalled only when this is zero and the
    /// data end has been marked.
    /// </summary>
    int offloadsCount;

    public ExternalSorter(IComparer<T> comparer)
    {
        this.comparer = comparer;
        maxRows = MaxRowsDefault;
        cacheCount = MaxCachesDefault;
        // The default scheduler runs sort jobs on the thread pool.
        taskScheduler = new QueueWorkItemHandler(ThreadPool.QueueUserWorkItem);
        isCancelled = isDataFinished = AreDuplicatesRemoved = false;
    }

    /// <summary>
    /// Supporting constructor. Allows a comparison method to be specified instead of a constant
    /// comparer.
    /// </summary>
    /// <param name="comparer"></param>
    public ExternalSorter(System.Comparison<T> comparer) : this((IComparer<T>)new ComparisonComparer<T>(comparer))
    {
    }

    /**
     * Properties.
     */

    /// <summary>Gets or sets the maximum number of rows, trigerring the caching algorithm.</summary>
    public long MaxRowsAllowed
    {
        get
        {
            return maxRows;
        }

        set
        {
            // Zero or negative values fall back to the default instead of being rejected.
            maxRows = value > 0 ? value : MaxRowsDefault;
        }
    }

    /// <summary>Gets or sets the maximum number of unsorted buckets allowed.</summary>
    public int MaxCachesAllowed
    {
        get
        {
            return cacheCount;
        }
        set
        {
            cacheCount = value > 0 ? value : MaxCachesDefault;
        }
    }

    /// <summary>Gets or sets the factory creating cache buckets.</summary>
    public CacheBucketFactory<T> BucketCacher
    {
        get
        {
            return cacheMethod;
        }
        set
        {
            cacheMethod = value;
        }
    }

    /// <summary>Gets or sets the object implementing a thread scheduling interface.</summary> 
    public QueueWorkItemHandler TaskScheduler
    {
        get
        {
            return taskScheduler;
        }
        set
        {
            taskScheduler = value;
        }
    }

    /// <summary>Gets or sets the logging method for the algorithm.</summary> 
    public ExSortLogHandler EventLogger
    {
        get
        {
            return logMethod;
        }
        set
        {
            logMethod = value;
        }
    }

    /// <summary>Gets or sets a value telling if the sort is unique or allowing duplicates.</summary> 
    public bool AreDuplicatesRemoved { get; set; }

    public IComparer<T> Comparer
    {
        get { return comparer; }
    }

    public bool IsSorting
    {
        get
        {
            return offloadsCount > 0;
        }
    }

    /// <summary>
    /// Lets you know if the merging is done.
    /// </summary>
    public bool IsReady
    {
        get { return asyncState != null && asyncState.IsCompleted; }
    }

    /// <summary>
    /// Determines the amount of sorted rows.
    /// </summary>
    public long Count
    {
        // Returns 0 whenever duplicates are removed, however many rows were placed.
        get { return result == null || AreDuplicatesRemoved ? 0 : result.SortedRows; }
    }

    /// <summary>
    /// Determines the amount of buckets involved in the current operation.
    /// </summary>
    public int BucketsCount
    {
        // Includes jobs and streams still in flight, not only placed buckets.
        get { return result == null ? 0 : result.Count + offloadsCount; }
    }
    
    /// <summary>
    /// Gets the async result of the current sort.
    /// </summary>
    public SortAsyncResult SortProgress
    {
        get { return asyncState; }
    }

    /// <summary>
    /// MaxParallelOffloads sets the maximum amount of active offloads.
    /// </summary>
    public int MaxParallelOffloads
    {
        get { return maxOffloads; }
        set { maxOffloads = value; }
    }

    /// <summary>
    /// For internal use only.
    /// </summary>
    internal ManualResetEvent WaitOffload
    {
        get { return result.WaitOffload; }
    }

    /// <summary>
    /// For internal use only.
    /// </summary>
    internal System.Exception ThreadException
    {
        get { return exception; }
    }

    /**
     * Methods.
     */

    /// <summary>
    /// Adds a bucket to the sort in progress. The call is asynchronous, meaning the
    /// main method flow continues.
    /// </summary>
    /// <param name="bucket"></param>
    public void AddBucket(ISortableBucket<T> bucket)
    {
        if (result == null)
        {
            throw new System.InvalidOperationException("Sort not initialized by BeginSorting method.");
        }

        // Empty buckets are dropped before offloadsCount is touched, so they never delay
        // completion.
        if (bucket.Count == 0)
        {
            return;
        }

        if (logMethod != null)
        {
            logMethod(ExSortLogEvent.DataAdded, false, bucket.Count, offloadsCount);
        }

        // Prepare a bucket to start sorting it in an independent thread.
        QueueSortJob(delegate (System.Object state)
        {
            bucket.Sort(comparer);

            return new BucketHandle<T>(bucket);
        }, bucket);
    }
    
    /// <summary>
    /// Retrieve and add data from any other source. Data entries are pulled until the
    /// enumerator ends and are sorted in buffers.
    /// </summary>
    /// <param name="dataGenerator"></param>
    public void AddBucket(IEnumerator<T> dataGenerator)
    {
        if (cacheMethod == null)
        {
            throw new System.InvalidOperationException("There is no dynamic data bucketCacher detected. Initialize BucketCacher property by a function with exported delegate.");
        }

        if (result == null)
        {
            throw new System.InvalidOperationException("Sort not initialized by BeginSorting method.");
        }

        if (logMethod != null)
        {
            logMethod(ExSortLogEvent.DataAdded, false, -1, offloadsCount);
        }

        // Held for the whole pull, so completion cannot be signalled between two buffer jobs while
        // the stream is still being read. No SignalComplete follows the decrement; a later job or
        // MarkDataEnd performs the check.
        Interlocked.Increment(ref offloadsCount);

        try
        {
            // Iterate thru all the data and queue the buffers for sorting.
            SortDataDelegated(dataGenerator, new BufferAddHandler(CacheSorted));
        }
        finally
        {
            Interlocked.Decrement(ref offloadsCount);
        }
    }

    /// <summary>
    /// Adds a bucket to the sort in progress. The call is synchronous, meaning it will wait
    /// until this bucket is sorted and placed.
    /// </summary>
    /// <param name="bucket"></param>
    /// <returns></returns>
    public bool AddBucketSync(ISortableBucket<T> bucket)
    {
        if (result == null)
        {
            throw new System.InvalidOperationException("Sort not initialized by BeginSorting method.");
        }

        if (bucket.Count == 0)
        {
            return false;
        }

        if (logMethod != null)
        {
            logMethod(ExSortLogEvent.DataAdded, true, bucket.Count, offloadsCount);
        }

        // Counted as in flight while sorting on the caller's thread, for the same reason as the
        // async path.
        Interlocked.Increment(ref offloadsCount);

        bucket.Sort(comparer);

        // True when placing this bucket triggered an offload.
        var returnCode = result.PlaceABucket(new BucketHandle<T>(bucket));

        Interlocked.Decrement(ref offloadsCount);

        // Check if done.
        SignalComplete();

        return returnCode;
    }
    
    /// <summary>
    /// Starts asynchronous operation with custom callback method. Use AddBucket to add
    /// buckets. After all data has been supplied, call MarkDataEnd to mark the last input.
    /// EndSorting blocks the current thread and waits until the end.
    /// </summary>
    /// <param name="finalCallback"> The completion callback </param>
    /// <param name="asyncState"> The user state </param>
    /// <returns></returns>
    public SortAsyncResult BeginSorting(EnumeratorCallback<T> finalCallback, System.Object asyncState)
    {
        // Allocate an async result that can be used by the user to poll if the worker is done or not.
        if (this.asyncState != null)
        {
            throw new System.InvalidOperationException("Sort already initialized - must Reset before retry.");
        }

        // Reset flags.
        isCancelled = isDataFinished = false;

        // Reset result variables.
        this.result = new BucketPool<T>(this, maxRows, cacheCount, MaxParallelOffloads, AreDuplicatesRemoved);

        // Set buffer sizes.
        this.bufferSize = (int)(maxRows / 8L);

        // Create and retain the async bucket.
        this.asyncState = new SortAsyncResult();
        this.asyncState.SetAsyncState(asyncState);

        this.asyncMethod = finalCallback;

        if (logMethod != null)
        {
            logMethod(ExSortLogEvent.SortBegan, maxRows, bufferSize);
        }

        return this.asyncState;
    }

    /// <summary>
    /// Starts sorting without a completion callback.
    /// </summary>
    public SortAsyncResult BeginSorting(System.Object asyncState = null)
    {
        // Just call the parent BeginSorting method with a call back method of null.
        return BeginSorting(null, asyncState);
    }

    /// <summary>
    /// Marks the end of the data input stream. 
    /// </summary>
    public SortAsyncResult MarkDataEnd()
    {
        if (asyncState == null)
        {
            throw new System.InvalidOperationException("Sort not initialized by BeginSorting method.");
        }

        if (logMethod != null)
        {
            logMethod(ExSortLogEvent.DataEnded, result.Count, offloadsCount);
        }

        // Mark end of data.
        isDataFinished = true;

        // Check if done.
        SignalComplete();

        // If every job had already finished, the sort completed inside this call.
        if (IsReady)
        {
            asyncState.MarkSynchronous();
        }
        return this.asyncState;
    }

    /// <summary>
    /// Wait for the sort to end.
    /// </summary>
    public IEnumerator<T> EndSorting()
    {
        if (asyncState == null)
        {
            throw new System.InvalidOperationException("Sort not initialized by BeginSorting method.");
        }

        // Also returns after a cancel. SortProgress.IsSuccessful tells the two outcomes apart.
        asyncState.AsyncWaitHandle.WaitOne();

        return GetEnumerator();
    }

    /// <summary>
    /// Cancels any processing capable of.
    /// </summary>
    public SortAsyncResult CancelSorting()
    {
        if (asyncState == null)
        {
            throw new System.InvalidOperationException("Sort not initialized by BeginSorting method.");
        }

        if (logMethod != null)
        {
            logMethod(ExSortLogEvent.SortCancelled, result.Count, offloadsCount);
        }

        // Only sets the flag. Running jobs finish their sort; queued jobs see the flag at start
        // and skip their work.
        isCancelled = true;

        SignalComplete();

        return this.asyncState;
    }

    /// <summary>
    /// Resets this Sort object for another use.
    /// </summary>
    public void ResetSorting(int timeout = CancelTimeoutDefault)
    {
        // If no call was made, that's an error.
        if (asyncState == null)
        {
            throw new System.InvalidOperationException ("No call back method initialized.");
        }

        // If the call has not finished, cancel it and wait.
        if (!asyncState.IsCompleted)
        {
            // Cancel thread.
            CancelSorting().AsyncWaitHandle.WaitOne (timeout > -1 ? timeout : -1);
        }

        // Dispose of the allocated results.
        result.Dispose();
        result = null;

        // Reset offload count.
        offloadsCount = 0;

        // Dispose of the async result.
        asyncState.Reset();
        asyncState = null;

        if (logMethod != null)
        {
            logMethod(ExSortLogEvent.SortReset);
        }
    }

    /// <summary>
    /// Gets an enumerator for the sorted data after the instance has completed its work.
    /// Supply true if you wish to remove this instance on Dispose.
    /// </summary>
    /// <returns></returns>
    public IEnumerator<T> GetEnumerator(bool removeOnDispose = false)
    {
        // IsReady is also true after a cancel, so this can return a partial result.
        if (!IsReady)
        {
            throw new System.InvalidOperationException("Sorting not completed.");
        }

        return result.GetEnumerator(removeOnDispose);
    }

    /// <summary>
    /// Free resources.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Protected Dispose.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        // On the finalizer path other managed objects may already be finalized, so nothing is
        // touched.
        if (!disposing)
        {
            return;
        }

        if (asyncState != null && !asyncState.IsCompleted)
        {
            CancelSorting().AsyncWaitHandle.WaitOne(CancelTimeoutDefault);
        }

        if (result != null)
        {
            result.Dispose();
        }

        taskScheduler = null;
        cacheMethod = null;

        asyncMethod = null;
        asyncState = null;
    }

    // D'tor.
    ~ExternalSorter()
    {
        Dispose(false);
    }

    /**
     * Private methods.
     */

    /// <summary>
    /// Checks if the sorting has ended and signals the end to the user.
    /// </summary>
    void SignalComplete()
    {
        // Check if all is done and aggregate.
        lock (lockObject)
        {
            // Completion requires a cancel, or the data end with nothing in flight. The lock makes
            // the check and the signal one step, so the callback runs at most once.
            if (!isCancelled && (offloadsCount != 0 || !isDataFinished))
            {
                return;
            }

            // Signal only once.
            if (asyncState != null && !asyncState.IsCompleted)
            {
                // Signal.
                asyncState.SignalComplete(!isCancelled);

                if (asyncMethod != null)
                {
                    // A cancelled sort passes a null enumerator. The callback runs inside the
                    // lock, on whichever thread made the last call: a worker or the caller.
                    asyncMethod(isCancelled ? null : GetEnumerator(), this, asyncState.AsyncState);
                }
            }
        }
    }

    /// <summary>
    /// Queues a sort job that runs the supplied sort action and places the resulting bucket.
    /// </summary>
    void QueueSortJob(BucketFactory dataSorter, System.Object asyncValue)
    {
        var job = new SortJob {
            owner = this,
            sortAction = dataSorter
        };

        // Incremented before scheduling. If the job could finish first, its decrement could drop
        // the count to zero and signal completion early.
        Interlocked.Increment(ref offloadsCount);
        taskScheduler(job.ExecuteSort, asyncValue);
    }

    sealed class SortJob
    {
        public ExternalSorter<T> owner;
        public BucketFactory sortAction;

        internal void ExecuteSort(object asyncValue)
        {
            // Bucket sorted and placed (or null if canceled)
            BucketHandle<T> sortedBucket = null;

            // Cancelled jobs skip their work but still decrement and check for completion below.
            if (!owner.isCancelled)
            {
                // Sort away.
                try
                {
                    sortedBucket = sortAction(asyncValue);

                    // Place the sorted bucket in the queue. This call may offload buckets when
                    // the memory limit is exceeded.
                    owner.result.PlaceABucket(sortedBucket);
                }
                catch (System.Exception e)
                {
                    // Only the first exception is kept; later ones are dropped.
                    if (owner.exception == null)
                    {
                        owner.exception = e;
                    }
                    // Cancelling on failure releases anyone waiting on the async handle.
                    owner.CancelSorting();
                }
            }

            // Mark thread complete.
            Interlocked.Decrement(ref owner.offloadsCount);

            // Check if done and call the result method if supplied.
            owner.SignalComplete();
        }
    }

    void SortDataDelegated(IEnumerator<T> dataGenerator, BufferAddHandler synchronizedSort)
    {
        int size = 0;
        T[] buffer = null;

        // MoveNext runs before the cancel check, so one more item may be pulled after a cancel.
        while (dataGenerator.MoveNext() && !isCancelled)
        {
            var data = dataGenerator.Current;

            if (buffer == null)
            {
                // Allocated lazily, so no buffer is taken when the stream ends exactly on a buffer
                // boundary. The call may offload first, and throws OverflowException if the rows
                // still do not fit.
                buffer = result.AllocateBuffer(bufferSize);
            }

            buffer[size++] = data;

            // We'll generate a new buffer for the next iteration.
            if (size >= buffer.Length)
            {
                // The buffer now belongs to the queued job; the reference is dropped so it is
                // never written again here.
                synchronizedSort(buffer, size);

                buffer = null;
                size = 0;
            }
        }
        
        // Capture remainder.
        if (size > 0 && !isCancelled)
        {
            synchronizedSort(buffer, size);
        }

        buffer = null;
    }

    delegate void BufferAddHandler(T[] buffer, int size);

    delegate BucketHandle<T> BucketFactory(object state);

    /// <summary>
    /// Queues the sort of a filled buffer.
    /// </summary>
    void CacheSorted(T[] buffer, int bufferSize)
    {
        int size = bufferSize;

        if (size < 1)
        {
            return;
        }

        QueueSortJob(delegate (System.Object state)
        {
            var buf = (T[])state;
            // Only the first size entries are sorted. A reused buffer may be longer, and its tail
            // is ignored.
            System.Array.Sort(buf, 0, size, comparer);
            return new BucketHandle<T>(buf, size);
        }, buffer);
    }
}
