/// <summary>
/// Delegate types for a logging callback taking an event and variable arguments, work queuing, item
/// enumeration, and a size-keyed bucket factory.
/// </summary>
internal delegate void ExSortLogHandler(WelreRio.ExSort.ExSortLogEvent logEvent, params object[] args);

internal delegate bool QueueWorkItemHandler(System.Threading.WaitCallback callback, object state);

internal delegate void EnumerationHandler<T>(System.Collections.Generic.IEnumerator<T> items, ItemConsumer<T> consumer, object state);

internal delegate WelreRio.ExSort.ICacheBucket<T> CacheBucketFactory<T>(long size);
