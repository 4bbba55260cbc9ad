using System.Threading;

/// <summary>
/// Async result of an external sort.
/// </summary>
internal sealed class SortAsyncResult : System.IAsyncResult
{
    /**
     * Members.
     */

    object asyncState;

    /// <summary>
    /// Becomes true only through MarkSynchronous.
    /// </summary>
    bool completedSynchronously;
    bool completedWithSuccess;
    readonly ManualResetEvent asyncWaitHandle;

    /**
     * Constructors.
     */

    public SortAsyncResult ()
    {
        completedSynchronously = false;
        completedWithSuccess = false;
        asyncWaitHandle = new ManualResetEvent (false);
    }

    /**
     * Properties.
     */
    internal bool IsPrepared
    {
        // The handle is assigned in the constructor and is readonly, so this is true for every
        // instance.
        get { return asyncWaitHandle != null; }
    }

    /*
     * Internal methods.
     */
    internal void SetAsyncState (object asyncState)
    {
        this.asyncState = asyncState;
    }

    internal void MarkSynchronous ()
    {
        completedSynchronously = true;
    }

    internal void SignalComplete (bool completedWithSuccess)
    {
        // The success flag is written before the handle is set, so a woken waiter reads the final
        // value.
        this.completedWithSuccess = completedWithSuccess;
        asyncWaitHandle.Set ();
    }

    internal void Reset ()
    {
        // Only the handle is reset; the success and synchronous flags keep their values.
        asyncWaitHandle.Reset ();
    }


    #region IAsyncResult Members
    
    /// <summary>
    /// From the IAsyncResult interface.
    /// </summary>
    public object AsyncState
    {
        get
        {
            return asyncState;
        }
    }
    /// <summary>
    /// From the IAsyncResult interface.
    /// </summary>
    public WaitHandle AsyncWaitHandle
    {
        get
        {
            return asyncWaitHandle;
        }
    }

    
    /// <summary>
    /// From the IAsyncResult interface.
    /// </summary>
    public bool CompletedSynchronously
    {
        get
        {
            return completedSynchronously;
        }
    }

    /// <summary>
    /// From the IAsyncResult interface.
    /// </summary>
    public bool IsCompleted
    {
        get
        {
            // WaitOne(0) polls without blocking. The result stays true until Reset.
            return asyncWaitHandle != null && asyncWaitHandle.WaitOne (0);
        }
    }

    #endregion

    /// <summary>
    /// Indicates if the sort has completed without being cancelled.
    /// </summary>
    public bool IsSuccessful
    { 
        get 
        { 
            // False before completion as well as after a cancel.
            return completedWithSuccess;
        }
    }
}
