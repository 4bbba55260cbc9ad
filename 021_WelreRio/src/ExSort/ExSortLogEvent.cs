/*
 * Event kinds for logging the steps of a sort, including its offload and memory stages.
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
