/*
 * Delegate signatures for four callbacks: one gets an enumerator, a sorter and state; one builds a
 * cache bucket for a given size; one logs an event with arguments; one queues a WaitCallback with
 * state.
 */
using System.Collections.Generic;
using System.Threading;

internal delegate void EnumeratorCallback<T>(IEnumerator<T> enumerator, ExternalSorter<T> handler, object state);

internal delegate WelreRio.ExSort.ICacheBucket<T> CacheBucketFactory<T>(long size);

internal delegate void ExSortLogHandler(WelreRio.ExSort.ExSortLogEvent logEvent, params object[] args);

/// <summary>
/// The shape matches ThreadPool.QueueUserWorkItem(WaitCallback, object), so that method can be
/// passed where this delegate is expected.
/// </summary>
internal delegate bool QueueWorkItemHandler(WaitCallback callback, object state);
