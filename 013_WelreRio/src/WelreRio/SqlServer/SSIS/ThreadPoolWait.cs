using System;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Queues work items on the thread pool and waits until every queued item has finished.
    /// </summary>
    internal sealed class ThreadPoolWait : IDisposable
    {
        private readonly ManualResetEvent done = new ManualResetEvent(true);
        private int pending;

        public void QueueUserWorkItem(WaitCallback callback, object state)
        {
            if (Interlocked.Increment(ref pending) == 1)
                done.Reset();
            ThreadPool.QueueUserWorkItem(delegate (object s)
            {
                try
                {
                    callback(s);
                }
                finally
                {
                    if (Interlocked.Decrement(ref pending) == 0)
                        done.Set();
                }
            }, state);
        }

        public bool WaitOne()
        {
            return done.WaitOne();
        }

        public void Dispose()
        {
            done.Close();
        }
    }
}
