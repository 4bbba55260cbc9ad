using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.ExSort;
using WelreRio.SqlServer.SSIS;
using LoggingLevel = WelreRio.SortPlus.LoggingLevel;

/// <summary>
/// Implements thread safe sorted queue. It memory caps the amount of memory consumption in a predictable way 
/// which in turn prevents unexpected failures due to out of memory specific issues.
/// </summary>
internal sealed class SortPlusSession : IDisposable
{
	/// <summary>
	/// The default number of parallel offloads.
	/// </summary>
	private const int DefaultMaxParallelOffloads = 2;

	/// <summary>
	/// The sort completed.
	/// </summary>
	private bool sortCompleted;

	/// <summary>
	/// The sort binds.
	/// </summary>
	private readonly ExternalSorter<BufferRow> sortBinds;

	/// <summary>
	/// The owning sort component.
	/// </summary>
	private readonly SortPlus sortPlus;

	/// <summary>
	/// The binds full row comparer.
	/// </summary>
	private readonly RowComparer bindsFullRowComparer;

	/// <summary>
	/// The thread gate.
	/// </summary>
	private readonly AutoResetEvent threadGate;

	/// <summary>
	/// The offload gate.
	/// </summary>
	private readonly ManualResetEvent offloadGate;

	/// <summary>
	/// The tasks running count.
	/// </summary>
	private int tasksRunningCount;

	/// <summary>
	/// The tasks pending count.
	/// </summary>
	private int tasksPendingCount;

	/// <summary>
	/// The active listeners count.
	/// </summary>
	private int activeListenersCount;

	/// <summary>
	/// The binds current limit.
	/// </summary>
	private long bindsCurrentLimit;

	/// <summary>
	/// The binds base limit.
	/// </summary>
	private long bindsBaseLimit;

	/// <summary>
	/// The exception.
	/// </summary>
	private Exception exception;

	/// <summary>
	/// The logging level.
	/// </summary>
	private LoggingLevel loggingLevel;

	/// <summary>
	/// The max memory peak.
	/// </summary>
	private long threadMemoryPeak;

	/// <summary>
	/// The max memory all peak.
	/// </summary>
	private long totalMemoryPeak;

	/// <summary>
	/// The first buffer arrived flag.
	/// </summary>
	private bool firstBufferArrived;

	/// <summary>
	/// The cache subfolder for this component instance.
	/// </summary>
	private Guid cacheSubFolder;

	/// <summary>
	/// Create new queue with specific size and resolution. It needs number of active inputs.
	/// </summary>
	/// <param name="pairs">The coma pair column indexes.</param>
	/// <param name="sortPlus">The sort plus.</param>
	/// <param name="removeDuplicates">Whether duplicate rows are removed.</param>
	internal SortPlusSession(ICollection<SortKeySpec> pairs, SortPlus sortPlus, bool removeDuplicates)
	{
		// Fields are set before the temp-folder probe and the limit maths below, because CachePath
		// and PrepareCache read sortPlus.
		this.sortPlus = sortPlus;
		this.bindsFullRowComparer = new RowComparer(pairs);
		this.sortCompleted = false;

		this.threadGate = new AutoResetEvent(false);
		this.offloadGate = new ManualResetEvent(true);

		this.tasksPendingCount = 0;
		// tasksRunningCount counts free worker slots, not running tasks. Pool takes a slot and
		// TaskExec gives it back.
		this.tasksRunningCount = MaxThreads;

		// SaveSortOutput finishes the sort only after every active input has reported end of
		// rowset.
		this.activeListenersCount = sortPlus.NumberOfActiveInputs;

		this.loggingLevel = sortPlus.LoggingLevel;

		// check whether temporary path is accessible
		try
		{
			// This first read of CachePath fixes the GUID subfolder before any worker can read it.
			// Creating and disposing cache 0 shows the folder is writable, so a bad path fails
			// here with an error that names it.
			Directory.CreateDirectory(CachePath);
			PrepareCache(0).Create()?.Dispose();
		}
		catch (Exception ex)
		{
			bool cancel;
			sortPlus.ComponentMetaData.FireError(0, sortPlus.ComponentMetaData.Name, string.Format(Res.SortPlus.ErrInaccessibleTempFolder, CachePath), String.Empty, 0, out cancel);
			throw ex;
		}

		// calculate base limit

		int output_bufferid = sortPlus.ComponentMetaData.OutputCollection[0].Buffer;
		// Estimated bytes per row are the column data plus one pointer per buffer column. Three
		// DT_I4 columns, one DT_WSTR of length 50 and four buffer columns on 64-bit give 12 + 120
		// + 32 = 164.
		long rowsize = this.GetDataRowSize(sortPlus.ComponentMetaData.OutputCollection[0].OutputColumnCollection) + IntPtr.Size * sortPlus.BufferManager.GetColumnCount(output_bufferid);

		// Each MaxMemory unit counts as 512 KiB. MaxMemory 1024 with 164-byte rows gives
		// 536,870,912 / 164 = 3,273,603 rows.
		long rowsinmem = sortPlus.MaxMemory * (1024L * 512) / rowsize;

		// The budget is shared by the in-memory set and each parallel offload. With two offloads,
		// 3,273,603 / 3 = 1,091,201 rows per set.
		this.bindsBaseLimit = rowsinmem / (this.MaxParallelOffloads + 1);
		this.bindsCurrentLimit = this.bindsBaseLimit;

		this.sortBinds = new ExternalSorter<BufferRow>(this.bindsFullRowComparer)
		{
			BucketCacher = this.PrepareCache,
			TaskScheduler = this.Pool,
			AreDuplicatesRemoved = removeDuplicates,
			MaxRowsAllowed = this.bindsBaseLimit,
			MaxParallelOffloads = MaxParallelOffloads,
			MaxCachesAllowed = int.MaxValue
		};

		// The logger is attached only with Basic logging, and the second group of events maps only
		// with Verbose. Events in neither group leave logMessage null and are dropped.
		if ((this.loggingLevel & LoggingLevel.Basic) != 0)
		{
			this.sortBinds.EventLogger = delegate (ExSortLogEvent ev, object[] parameters)
			{
				string logMessage = null;

				switch (ev)
				{
					case ExSortLogEvent.SortBegan:
						logMessage = Res.SortPlus.LogSortBegan_2P;
						break;
					case ExSortLogEvent.DataSorted:
						logMessage = Res.SortPlus.LogDataSorted_4P;
						break;
					case ExSortLogEvent.OffloadStarted:
						logMessage = Res.SortPlus.LogOffloadStarted_4P;
						break;
					case ExSortLogEvent.OffloadCached:
						logMessage = Res.SortPlus.LogOffloadCached_5P;
						break;
					case ExSortLogEvent.OffloadDone:
						logMessage = Res.SortPlus.LogOffloadDone_5P;
						break;
				}
				if ((this.loggingLevel & LoggingLevel.Verbose) != 0)
				{
					switch (ev)
					{
						case ExSortLogEvent.SortCancelled:
							logMessage = Res.SortPlus.LogSortCancelled_2P;
							break;
						case ExSortLogEvent.SortReset:
							logMessage = Res.SortPlus.LogSortReset;
							break;
						case ExSortLogEvent.DataEnded:
							logMessage = Res.SortPlus.LogDataEnded_2P;
							break;
						case ExSortLogEvent.DataAdded:
							logMessage = Res.SortPlus.LogDataAdded_3P;
							break;
						case ExSortLogEvent.OffloadWait:
							logMessage = Res.SortPlus.LogOffloadWait_2P;
							break;
						case ExSortLogEvent.OffloadPrepared:
							logMessage = Res.SortPlus.LogOffloadPrepared_2P;
							break;
						case ExSortLogEvent.OffloadRebucket:
							logMessage = Res.SortPlus.LogOffloadRebucket;
							break;
						case ExSortLogEvent.MemoryAllocation:
							logMessage = Res.SortPlus.LogMemoryAllocation_1P;
							break;
						case ExSortLogEvent.MemoryReused:
							logMessage = Res.SortPlus.LogMemoryReused_2P;
							break;
					}
				}
				
				if (logMessage != null)
				{
					// The raw parameters are passed on so LogMemoryUsage can read the OffloadDone
					// flag.
					LogMemoryUsage(ev, string.Format(logMessage, parameters), parameters);
				}
			};

			bool cancel = false;
			// Nothing has been queued yet, so tasksRunningCount still equals MaxThreads.
			sortPlus.ComponentMetaData.FireInformation(0, sortPlus.ComponentMetaData.Name, string.Format(Res.SortPlus.InfoThreads_2P, tasksRunningCount, this.bindsBaseLimit), string.Empty, 0, ref cancel);
		}

		// start sorting
		sortBinds.BeginSorting(null);
	}

	/// <summary>
	/// Adds new rows into sort queue. If queue is full, call blocks till enough space
	/// is available. Call might actually sort rows and offload sorted batches to the file.
	/// When source is complete, it is expected to mark queue as completed by calling <see cref="SaveSortOutput"/>
	/// </summary>
	internal bool AddBuffer(PipelineBuffer buffer, int[] columnMap)
	{
		// return flag indicating that sort is completed
		// meaning no more buffers will be sent
		bool sortCompleted = false;

		// After any worker failure, later buffers are ignored and false is returned. The error is
		// read through ThreadException.
		if (exception != null)
			return sortCompleted;

		// Residual rows of the final buffer are added on the caller thread, not through the pool,
		// before the end of data is marked.
		if (buffer.EndOfRowset)
		{
			// pass residual buffers
			if (buffer.RowCount > 0)
				sortBinds.AddBucket(new MemoryRowBucket(buffer, columnMap, 0, buffer.RowCount));
			// mark end of data
			sortCompleted = SaveSortOutput();
		}
		else if (buffer.RowCount > 0)
		{
			// wait till offloads are complete to allow more cache creation
			sortBinds.WaitOffload.WaitOne();

			// split buffer in smaller buckets
			long requiredRowsInBucket = this.bindsBaseLimit / (MaxThreads - MaxParallelOffloads);

			// The first buffer's row count is reported next to the part size used for splitting.
			if(!this.firstBufferArrived)
			{
				bool cancel = false;
				sortPlus.ComponentMetaData.FireInformation(0, sortPlus.ComponentMetaData.Name, string.Format(Res.SortPlus.LogRecommendedBufferRows_2P, buffer.RowCount, requiredRowsInBucket), string.Empty, 0, ref cancel);
				this.firstBufferArrived = true;
			}

			// Parts hold at most bindsBaseLimit / (MaxThreads - MaxParallelOffloads) rows, and
			// that divisor is at least 1. For example, 10,001 rows with a part size of 3,000 give
			// 4 parts of 2,501 rows, and the last part runs from 7,503 to 10,001.
			int subBuffersCnt = (int)Math.Ceiling((decimal)buffer.RowCount / (decimal)requiredRowsInBucket);
			int subBufferRowsCnt = (int)Math.Ceiling((decimal)buffer.RowCount / (decimal)subBuffersCnt);

			// All parts share one source wrapper and one ProcessedRows tracker, so several workers
			// read the same pipeline buffer.
			QueueBuffer sourceBuffer = new QueueBuffer(this.sortPlus.ComponentMetaData, buffer);
			PartialQueueBuffer.ProcessedRows processedRows = new PartialQueueBuffer.ProcessedRows();

			for (int i = 0; i < subBuffersCnt; i++)
			{
				// The part is counted and offloadGate is closed before queuing, so SaveSortOutput
				// and Dispose cannot get past the gate while this part is still unsorted.
				Interlocked.Increment(ref this.tasksPendingCount);
				offloadGate.Reset();

				// wait offloading to be completed
				sortBinds.WaitOffload.WaitOne();

				// Row ranges are end-exclusive, like the whole-buffer bucket built from 0 to
				// RowCount.
				int startRow = i * subBufferRowsCnt;
				int endRow = i != subBuffersCnt - 1 ? (i + 1) * subBufferRowsCnt : buffer.RowCount;

				// Pool blocks while no worker slot is free, which holds back the caller.
				this.Pool((object context) =>
				{
					try
					{
						this.LogMemory(Res.SortPlus.LogBeforeBufferReadMemory, LoggingLevel.Verbose);

						PartialQueueBuffer partialSourceBuffer = context as PartialQueueBuffer;

						MemoryRowBucket buffers;

						// Rows are read and the shared buffer's processed/dispose bookkeeping is
						// done under its LockObject, one part at a time.
						lock (partialSourceBuffer.LockObject)
						{
							buffers = new MemoryRowBucket(partialSourceBuffer.Buffer, columnMap, partialSourceBuffer.StartRow, partialSourceBuffer.EndRow);

							partialSourceBuffer.RowsProcessed();
							partialSourceBuffer.DisposeWhenProcessed();
						}

						this.LogMemory(Res.SortPlus.LogBufferReadMemory, LoggingLevel.Verbose);

						// queue next bucket of data and wait if no offload thread kicks off 
						if (this.sortBinds.AddBucketSync(buffers))
						{
							// call will control min/max cache size
							this.AdjustLimits();
						}
					}
					catch (Exception ex)
					{
						// Only the first error is kept. The sort is then cancelled so the other
						// parts and the final wait can end.
						if (this.exception == null)
						{
							this.exception = ex;
						}

						// cancel it all
						this.sortBinds.CancelSorting();
					}
					finally
					{
						// The last part to finish reopens offloadGate. This runs in finally, so a
						// failing part cannot leave the gate closed.
						Interlocked.Decrement(ref this.tasksPendingCount);

						if (this.tasksPendingCount == 0)
						{
							offloadGate.Set();
						}
					}
				}, new PartialQueueBuffer(sourceBuffer, startRow, endRow, processedRows));
			}
		}
		return sortCompleted;
	}

	/// <summary>
	/// Action to take when all of the currently running tasks are competed.
	/// </summary>
	/// <returns>True if successfully completed the sorting, False otherwise</returns>
	private bool SaveSortOutput()
	{
		// Each input calls this once at end of rowset. Only the last input waits and returns the
		// sort result, and the others return false. The gate wait has to come before MarkDataEnd,
		// or rows still held by workers would arrive after the end was marked.
		bool success = false;

		// decrement active listeners counter
		Interlocked.Decrement(ref this.activeListenersCount);

		// check whether this is the last input to end
		if (this.activeListenersCount == 0)
		{
			// ensure thread are done with sorting
			this.offloadGate.WaitOne();

			// mark binds as effectively completed, but they might 
			// initiate offload in the end of the process
			SortAsyncResult bindsHead = this.sortBinds.MarkDataEnd();

			// blocking wait
			bindsHead.AsyncWaitHandle.WaitOne();

			success = bindsHead.IsSuccessful;
		}

		return success;
	}

	/// <summary>
	/// Update current limit to let cache to grow.
	/// </summary>
	private void AdjustLimits()
	{
		// Each call lowers bindsBaseLimit by 2, retrying the compare-and-swap on contention. It
		// never goes to half of bindsCurrentLimit or below, and bindsCurrentLimit keeps its
		// starting value. Starting from 1,000,000, it stops at 500,002.
		long currlimit, newlimit;
		do
		{
			currlimit = this.bindsBaseLimit;

			newlimit = currlimit - 2;
		}
		while (newlimit > this.bindsCurrentLimit / 2 && currlimit != Interlocked.CompareExchange(ref this.bindsBaseLimit, newlimit, currlimit));

		// The sorter gets the current base limit whether or not it changed.
		this.sortBinds.MaxRowsAllowed = this.bindsBaseLimit;
	}

	/// <summary>
	/// Used to enumerate sorted data when available.
	/// </summary>
	/// <param name="buffer">The buffer.</param>
	/// <param name="bufferid">The bufferid.</param>
	/// <param name="columnMap">The column map.</param>
	/// <param name="rowsToOutput">The rows to output.</param>
	internal void DumpEnumerator(PipelineBuffer buffer, int bufferid, int[] columnMap, long rowsToOutput = -1)
	{
		// Memory is logged before output, every 100,000 rows, and after the last row.
		int GCRowQuantum = 100000;
		long GCRowCount = 0;

		this.LogMemory(string.Format(Res.SortPlus.LogOutputMemory_1P, GCRowCount), LoggingLevel.Verbose);

		using (IEnumerator<BufferRow> enumerator = this.sortBinds.GetEnumerator(false))
		{
			// A negative rowsToOutput, such as the default -1, never reaches zero, so every row is
			// written.
			while (rowsToOutput != 0 && enumerator.MoveNext())
			{
				BufferRow row = enumerator.Current;

				buffer.AddRow();

				int len = columnMap.Length;
				for (int i = 0; i < len; i++)
				{
					object val = row[i];
					if (val == null)
					{
						buffer.SetNull(columnMap[i]);
					}
					else
					{
						buffer[columnMap[i]] = val;
					}
				}

				GCRowCount++;
				if (GCRowCount % GCRowQuantum == 0)
				{
					this.LogMemory(string.Format(Res.SortPlus.LogOutputMemory_1P, GCRowCount), LoggingLevel.Verbose);
				}
				rowsToOutput--;
			}
			this.LogMemory(string.Format(Res.SortPlus.LogOutputMemory_1P, GCRowCount), LoggingLevel.Verbose);

			// End of rowset is set even when no row was written.
			buffer.SetEndOfRowset();
		}
	}

	/// <summary>
	/// Stop sorting forcefully.
	/// </summary>
	/// <returns>True if the sort was already ready, False if it had to be cancelled.</returns>
	internal bool Stop()
	{
		// A null sorter counts as ready. Otherwise the sort is cancelled, and the call blocks
		// until the cancellation completes.
		bool res = this.sortBinds?.IsReady ?? true;

		if (!res)
		{
			sortBinds.CancelSorting().AsyncWaitHandle.WaitOne();
		}

		return res;
	}

	/// <summary>
	/// Gets the exception that was throws in one of the offload threads.
	/// </summary>
	internal Exception ThreadException
	{
		get
		{
			// The session's own worker error takes precedence over the sorter's.
			if (this.exception != null)
			{
				return this.exception;
			}

			if (this.sortBinds.ThreadException != null)
			{
				return this.sortBinds.ThreadException;
			}

			return null;
		}
	}

	/// <summary>
	/// The max threads allowed.
	/// </summary>
	internal int MaxThreads
	{
		get
		{
			// A zero or negative setting means the processor count, and the result is at least 2
			// either way.
			return Math.Max(2, this.sortPlus.MaxThreads > 0 ? this.sortPlus.MaxThreads : Environment.ProcessorCount);
		}
	}

	/// <summary>
	/// The max offloads parallelism.
	/// </summary>
	internal int MaxParallelOffloads
	{
		get
		{
			// The cap at half of MaxThreads keeps the AddBuffer split divisor at least 1. With
			// MaxThreads 2 this gives 1, even though the default is 2.
			return Math.Min(this.sortPlus.MaxParallelOffloads > 0 ? this.sortPlus.MaxParallelOffloads : DefaultMaxParallelOffloads, this.MaxThreads / 2);
		}
	}

	/// <summary>
	/// The directory that all the temporary binaries will be written into.
	/// </summary>
	internal string CachePath
	{
		get
		{
			// The GUID is made once and then kept, so the probe, every cache file and the final
			// delete all use one folder. A null setting falls back to the system temp path.
			if (this.cacheSubFolder == Guid.Empty)
			{
				this.cacheSubFolder = Guid.NewGuid();
			}

			return Path.Combine(this.sortPlus.CachePath ?? Path.GetTempPath(), "CSS+_" + this.cacheSubFolder.ToString());
		}
	}

	/// <summary>
	/// Gets a value indicating whether sort is completed.
	/// </summary>
	internal bool SortCompleted
	{
		get
		{
			return this.sortCompleted;
		}
		set
		{
			this.sortCompleted = value;
		}
	}

	/// <summary>
	/// Will log current memory usage if logger is set up.
	/// </summary>
	/// <param name="message">The message.</param>
	/// <param name="logType">The log type.</param>
	internal void LogMemory(string message, LoggingLevel logType)
	{
		// This logs as DataAdded, so the OffloadDone thread-peak branch is never taken from here.
		if ((this.loggingLevel & logType) != 0)
		{
			this.LogMemoryUsage(ExSortLogEvent.DataAdded, message);
		}
	}

	/// <summary>
	/// Thread pool.
	/// </summary>
	/// <param name="tsk">The task to run.</param>
	/// <param name="o">The task state.</param>
	/// <returns>True if the task was queued.</returns>
	private bool Pool(WaitCallback tsk, Object o)
	{
		// The loop waits for a free slot. Each finished task wakes one waiter, and the loop checks
		// the count again.
		var task = new TaskWorkItem(tsk, o);

		while (this.tasksRunningCount <= 0)
		{
			this.threadGate.WaitOne();
		}

		Interlocked.Decrement(ref this.tasksRunningCount);
		return ThreadPool.QueueUserWorkItem(this.TaskExec, task);
	}

	/// <summary>
	/// Called when thread once returns means the task is definitely done
	/// so we should let restart new one.
	/// </summary>
	/// <param name="o">The queued task.</param>
	private void TaskExec(Object o)
	{
		// The slot is returned only after the callback has returned.
		var task = o as TaskWorkItem;

		task.Task(task.State);

		Interlocked.Increment(ref this.tasksRunningCount);
		threadGate.Set();
	}

	/// <summary>
	/// Return new cache instance for given ID.
	/// </summary>
	/// <param name="id">The cache ID.</param>
	/// <returns>The cache instance.</returns>
	private FileRowBucket PrepareCache(long id)
	{
		// During the constructor probe sortBinds is still null, so cache 0 is built with duplicate
		// removal on.
		return new FileRowBucket(id, this.sortPlus.ComponentMetaData, this.CachePath, 4096, this.sortBinds?.AreDuplicatesRemoved ?? true);
	}

	/// <summary>
	/// Determines the size of a row from an output column collection of a specific component.
	/// </summary>
	/// <param name="idtsOutputColumnCollection">The IDTSOutputColumnCollection collection.</param>
	/// <returns>The size of the row in bytes.</returns>
	private long GetDataRowSize(IDTSOutputColumnCollection100 idtsOutputColumnCollection)
	{
		// This is an estimate. STR and WSTR both count 20 bytes plus 2 per character, blobs count
		// BlobColumnsMaxBytes, and types not listed add nothing.
		long result = 0;
		for (var i = 0; i < idtsOutputColumnCollection.Count; i++)
		{
			IDTSOutputColumn100 outputColumn = idtsOutputColumnCollection[i];
			switch (outputColumn.DataType)
			{
				case DataType.DT_BOOL:
				case DataType.DT_UI1:
				case DataType.DT_I1:
					result += 1;
					break;
				case DataType.DT_I2:
				case DataType.DT_UI2:
					result += 2;
					break;
				case DataType.DT_UI4:
				case DataType.DT_I4:
				case DataType.DT_R4:
					result += 4;
					break;
				case DataType.DT_UI8:
				case DataType.DT_R8:
				case DataType.DT_I8:
					result += 8;
					break;
				case DataType.DT_BYTES:
					result += outputColumn.Length;
					break;
				case DataType.DT_CY:
				case DataType.DT_DECIMAL:
				case DataType.DT_GUID:
				case DataType.DT_NUMERIC:
				case DataType.DT_DBTIMESTAMPOFFSET:
					result += 16;
					break;
				case DataType.DT_DATE:
				case DataType.DT_FILETIME:
				case DataType.DT_DBDATE:
				case DataType.DT_DBTIME:
				case DataType.DT_DBTIMESTAMP:
				case DataType.DT_DBTIME2:
				case DataType.DT_DBTIMESTAMP2:
					result += 8;
					break;
				case DataType.DT_STR:
				case DataType.DT_WSTR:
					result += 20 + 2 * outputColumn.Length;
					break;
				case DataType.DT_IMAGE:
				case DataType.DT_NTEXT:
				case DataType.DT_TEXT:
					result += this.sortPlus.BlobColumnsMaxBytes;
					break;
				default:
					break;
			}
		}
		return result;
	}

	/// <summary>
	/// Writes the message along with the current memory usage as component information.
	/// </summary>
	/// <param name="logEvent">The log event.</param>
	/// <param name="message">The message.</param>
	/// <param name="parameters">The parameters.</param>
	private void LogMemoryUsage(ExSortLogEvent logEvent, string message, params object[] parameters)
	{
		// Any failure here, including a bad parameter cast, is swallowed so that logging cannot
		// stop the sort.
		try
		{
			using (var process = System.Diagnostics.Process.GetCurrentProcess())
			{
				// This is the managed heap only, in KB, without forcing a collection.
				long totalMemUsage = GC.GetTotalMemory(false) / 1024;

				// Worker threads share the peaks, so they are updated under the lock.
				lock (this)
				{
					// The thread peak moves only for OffloadDone events whose fourth parameter is
					// 1.
					if (logEvent == ExSortLogEvent.OffloadDone && (int)parameters[3] == 1)
					{
						this.threadMemoryPeak = Math.Max(this.threadMemoryPeak, totalMemUsage);
					}

					this.totalMemoryPeak = Math.Max(this.totalMemoryPeak, totalMemUsage);
				}

				bool cancel = false;
				this.sortPlus.ComponentMetaData.FireInformation(0, this.sortPlus.ComponentMetaData.Name, string.Format(Res.SortPlus.LogPeakMemory_4P, new object[] { message, totalMemUsage, this.threadMemoryPeak, this.totalMemoryPeak, process.PeakWorkingSet64 / 1024, process.PeakPagedMemorySize64 / 1024, process.PeakVirtualMemorySize64 / 1024 }), string.Empty, 0, ref cancel);
			}
		}
		catch (Exception) { }
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected void Dispose(bool disposing)
	{
		// wait all sorting to be over including the rebucketing and swapping in the few remaining rows in cache
		if (disposing)
		{
			// Every queued part is waited for first. If the caller did not set SortCompleted to
			// true, an error is fired with the worker exception or a generic message.
			offloadGate.WaitOne();

			// instantiate component error if no rows were output to output at the end
			if(!this.SortCompleted)
               {
				bool cancel;
				this.sortPlus.ComponentMetaData.FireError(-1073548540, this.sortPlus.ComponentMetaData.Name, this.ThreadException != null ? Utils.GetExceptionMessage(this.ThreadException, null) : Res.SortPlus.UnknownException, String.Empty, 0, out cancel);
			}
		}

		// This runs on both paths, including from the finalizer, so an unfinished sort gets
		// cancelled.
		this.Stop();

		if (disposing)
		{
			this.sortBinds.Dispose();

			try
			{
				// Delete failures are ignored, and the folder may remain.
				Utils.DeleteFolderWithRetry(this.CachePath, 3, 500);
			}
			catch (Exception) { }
		}
	}

	~SortPlusSession()
	{
		Dispose(false);
	}

	/// <summary>
	/// A task queued on the thread pool along with its state.
	/// </summary>
	private sealed class TaskWorkItem
	{
		/// <summary>
		/// The callback and its state travel together so TaskExec can run the task and then free
		/// its slot.
		/// </summary>
		internal WaitCallback Task;

		internal object State;

		public TaskWorkItem(WaitCallback task, object state)
		{
			Task = task;
			State = state;
		}
	}
}
