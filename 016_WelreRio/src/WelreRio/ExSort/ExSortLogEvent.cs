/*
 * Names the log events of the external sort, covering sort stages, offload stages and memory
 * allocation or reuse.
 */
namespace WelreRio.ExSort
{
  public enum ExSortLogEvent
  {
    SortBegan,
    SortCancelled,
    SortReset,
    DataEnded,
    DataAdded,
    DataSorted,
    OffloadWait,
    OffloadPrepared,
    OffloadStarted,
    OffloadCached,
    OffloadDone,
    OffloadRebucket,
    MemoryAllocation,
    MemoryReused
  }
}
