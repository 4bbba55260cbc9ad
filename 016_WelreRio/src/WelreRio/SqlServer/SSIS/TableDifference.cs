/*
 * Compares an old and a new row set as an SSIS asynchronous transform, walking both in arrival
 * order by their key columns. Each row goes to the New, Deleted or Unchanged output, or to the
 * Updated output that belongs to the UpdateId of its first differing column, and each difference
 * can also go to a log output. Configuration reads and writes the column pairs, the compare
 * settings and the output definitions stored as custom properties on the component metadata. At
 * run time ProcessInput copies incoming rows into two InputInformation caches, while a worker
 * thread running ProcessRows merges the cache heads and writes rows through OutputInformation
 * writers. The two threads share the Buffer caches under locks and coordinate through the
 * dataAvailable and processingDone events; PostExecute rethrows any error the worker caught.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Data.SqlTypes;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Runtime.InteropServices;
using System.Reflection;
using WelreRio.SqlServer.SSIS.Res;

namespace WelreRio.SqlServer.SSIS
{
	[
	DtsPipelineComponent
	(
	ComponentType = ComponentType.Transform,
	IconResource = "TableDifference.Icon.ico",
	CurrentVersion = 3,
	LocalizationType = typeof(TableDifference),
	UITypeName = 
	"WelreRio.SqlServer.SSIS.TableDifferenceUI, WelreRio.SSISPlus.UI.2016, Version=" +
	"1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
	)
	]
	[EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
	public partial class TableDifference : PipelineComponentEx
	{
		#region Constants
		[Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.TableDifference.Description;
			}
		}
		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.TableDifference.DisplayName;
			}
		}
		#endregion

		#region Private Member Variables
		/// <summary>
		/// Component helper used for the license check in Validate and for raising errors from both
		/// threads.
		/// </summary>
		private ComponentHelper helper;
		// information about inputs
		private InputInformation oldInputInfo;
		/// <summary>
		/// Row caches for the two inputs: ProcessInput fills them on the pipeline thread and
		/// ProcessRows drains them on the worker thread.
		/// </summary>
		private InputInformation newInputInfo;
		// output types
		private OutputInformation unchangedOutput;
		/// <summary>
		/// PreExecute assigns each writer from the flow of its type. An unselected flow still
		/// yields a writer, one without a buffer that drops rows, so ProcessRows can call these
		/// fields without null checks.
		/// </summary>
		private OutputInformation newOutput;
		private OutputInformation deletedOutput;
		private OutputInformation logOutput;
		// core
		private Configuration configuration;
		// rest updated outputs
		private Dictionary<int, OutputInformation> updatedOutputs;
		// for synchronizing buffers
		private AutoResetEvent dataAvailable;
		/// <summary>
		/// processingDone is set once, in the finally block of ProcessRows. dataAvailable wakes the
		/// worker after each input buffer has been cached.
		/// </summary>
		private ManualResetEvent processingDone;
		// process thread
		private Thread processThread;
		// error raised by process thread
		private Exception processException;
		// biggest buffer row count seen so far
		private int maxBufferRowCount;
		#endregion

		#region Constructor, Overriden Methods


		public TableDifference()
			: base()
		{
			helper = new ComponentHelper(this);
		}

		public override void Initialize()
		{

			base.Initialize();
		}

		/// <summary>
		/// Prepares the run-time state before any buffer arrives: the configuration, both input
		/// caches, one writer per output flow, and then the worker thread. Configuration must be
		/// loaded first, because InputInformation and OutputInformation read it through the parent.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			// Keyed by UpdateID. ProcessRows uses it to find the output for a row whose first
			// differing column is a Compare column.
			updatedOutputs = new Dictionary<int, OutputInformation>();
			// load configuration
            configuration = new Configuration(ComponentMetaData, false);
			// prepare inputs
			oldInputInfo = new InputInformation(this, configuration.OldInput, false);
			// The flag chooses whether the new or the old column's lineage ID is located in this
			// input's buffer.
			newInputInfo = new InputInformation(this, configuration.NewInput, true);
			// choose output flows specifed in configuration
			foreach (Configuration.OutputFlow of in configuration.OutputFlows)
			{
				// A flow gets a working writer only when it is selected and already saved with an
				// output ID. Otherwise the writer is built without a flow and discards rows.
				if (of.Selected && of.ID != Configuration.EmptyOutputFlowId)
				{
					switch (of.Type)
					{
						case Configuration.OutputType.New:
							newOutput = new OutputInformation(this, Configuration.OutputType.New, of);
							break;
						case Configuration.OutputType.Deleted:
							deletedOutput = new OutputInformation(this, Configuration.OutputType.Deleted, of);
							break;
						case Configuration.OutputType.Unchanged:
							unchangedOutput = new OutputInformation(this, Configuration.OutputType.Unchanged, of);
							break;
						case Configuration.OutputType.Updated:
							updatedOutputs.Add(of.UpdateID, new OutputInformation(this, Configuration.OutputType.Updated, of));
							break;
						case Configuration.OutputType.DiffLog:
							logOutput = new OutputInformation(this, Configuration.OutputType.DiffLog, of);
							break;
					}
				}
				else
				{
					switch (of.Type)
					{
						case Configuration.OutputType.New:
							newOutput = new OutputInformation(this, Configuration.OutputType.New, null);
							break;
						case Configuration.OutputType.Deleted:
							deletedOutput = new OutputInformation(this, Configuration.OutputType.Deleted, null);
							break;
						case Configuration.OutputType.Unchanged:
							unchangedOutput = new OutputInformation(this, Configuration.OutputType.Unchanged, null);
							break;
						case Configuration.OutputType.Updated:
							updatedOutputs.Add(of.UpdateID, new OutputInformation(this, Configuration.OutputType.Updated, null));
							break;
						case Configuration.OutputType.DiffLog:
							logOutput = new OutputInformation(this, Configuration.OutputType.DiffLog, null);
							break;
					}
				}


			}
			// helpers
			processingDone = new ManualResetEvent(false);
			dataAvailable = new AutoResetEvent(false);
			// start thread
			processThread = new Thread(ProcessRows);
			// Started last, so every field the worker reads already exists. The worker then waits
			// on dataAvailable for rows.
			processThread.Start();
		}

		/// <summary>
		/// Attaches each output buffer to the writer whose OutputID matches. Writers left without a
		/// buffer, such as those of unselected flows, write nothing.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			for (int i = 0; i < outputIDs.Length; i++)
			{
				if (outputIDs[i] == newOutput.OutputID)
					newOutput.OutputBuffer = buffers[i];
				else
					if (outputIDs[i] == unchangedOutput.OutputID)
						unchangedOutput.OutputBuffer = buffers[i];
					else
						if (outputIDs[i] == deletedOutput.OutputID)
							deletedOutput.OutputBuffer = buffers[i];
						else
							if (outputIDs[i] == logOutput.OutputID)
								logOutput.OutputBuffer = buffers[i];
				// Updated outputs are checked for every ID as well, because they live in the
				// dictionary rather than in named fields.
				foreach (OutputInformation x in updatedOutputs.Values)
				{
					if (x.OutputID == outputIDs[i])
					{
						x.OutputBuffer = buffers[i];
						break;
					}
				}
			}
		}

		/// <summary>
		/// Runs on the pipeline thread for each input buffer. It copies the rows into the matching
		/// cache, marks the input finished at end of rowset, wakes the worker, and then throttles
		/// so the caches stay bounded relative to the buffer size.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			InputInformation ii;
			// Any input ID other than the old input's is treated as the new input.
			if (inputID == oldInputInfo.InputId)
			{
				ii = oldInputInfo;
                // For the old input only, the buffer's pBuffer field is read through
                // Utils.GetField and turned into an IUnknown pointer. Marshal turns it back into a
                // managed object, which Utils.SetField writes back before any row is read.
                var temp = Marshal.GetIUnknownForObject(Utils.GetField(buffer, "pBuffer"));
			    var temp2 = Marshal.GetObjectForIUnknown(temp);
                Utils.SetField(buffer, "pBuffer", temp2);
			}
			else
				ii = newInputInfo;
			// copy all data from buffer to cache
			while (buffer.NextRow())
				ii.AddRow(buffer);
			// check if this is last buffer (rowcount is not available in ProcessInput, so use EndOfRows)
			if (buffer.EndOfRowset)
				ii.LoadFinished = true;
			// notify all waiters that there is some data to process
			dataAvailable.Set();

			// suspend input processing if buffers are full -
			//   between two and ten times bigger than buffer size multiplied by number of outputs
			if (buffer.RowCount > maxBufferRowCount)
				maxBufferRowCount = buffer.RowCount;
			// The thresholds scale with the largest buffer seen so far. With maxBufferRowCount at
			// 10000, okBufferSize is 20000 and failBufferSize is 100000.
			int okBufferSize = maxBufferRowCount * 2;
			int failBufferSize = maxBufferRowCount * 10;
			// While both inputs are still loading, the call waits only if both caches exceed
			// okBufferSize, because the merge consumes rows only while both caches hold data. Each
			// wait also ends once processingDone is set, so a stopped worker does not hold the
			// pipeline.
			if (!oldInputInfo.LoadFinished && !newInputInfo.LoadFinished)
				while (oldInputInfo.Count > okBufferSize && newInputInfo.Count > okBufferSize && !processingDone.WaitOne(0))
					Thread.Sleep(1000);
			else
			{
				// Once one input has finished, the other may grow to failBufferSize before it
				// waits, because its leftover rows are drained straight to New or Deleted.
				if (oldInputInfo.LoadFinished)
					while (newInputInfo.Count > failBufferSize && !processingDone.WaitOne(0))
						Thread.Sleep(1000);
				if (newInputInfo.LoadFinished)
					while (oldInputInfo.Count > failBufferSize && !processingDone.WaitOne(0))
						Thread.Sleep(1000);
			}

			// After both inputs have ended, this last call blocks until ProcessRows has written
			// every row and closed all outputs.
			if (oldInputInfo.LoadFinished && newInputInfo.LoadFinished)
				processingDone.WaitOne();

		}

		/// <summary>
		/// An exception on the worker thread is only stored there, so it is raised here, wrapped
		/// with a localized message.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();

			if (processException != null)
				throw new Exception(Res.TableDifference.ErrPostExecute, processException);
		}

        /// <summary>
        /// Runs only when the stored metadata version is below CurrentVersion. It parses the
        /// version 1.0 layout, saves it in the current layout and records the new version; metadata
        /// that is already current is left untouched.
        /// </summary>
        public override void PerformUpgrade(int pipelineVersion)
        {
            Type thisType = this.GetType();

            DtsPipelineComponentAttribute dtsPipelineAttribute;

            dtsPipelineAttribute = (DtsPipelineComponentAttribute)Attribute.GetCustomAttribute(thisType, typeof(DtsPipelineComponentAttribute), false);

            if (ComponentMetaData.Version < dtsPipelineAttribute.CurrentVersion)
            {
                var configHelper = new Configuration();

                configHelper.LoadFromConfiguration_1_0(ComponentMetaData);

                configHelper.Save();

                ComponentMetaData.Version = dtsPipelineAttribute.CurrentVersion;
            }
        }

		/// <summary>
		/// Checks licensing first, then runs the base validation. Unless the metadata is corrupt,
		/// it reloads Configuration and reports every column problem through FireError, returning
		/// VS_ISBROKEN if any check failed instead of stopping at the first one.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			// check licensing
			helper.VerifyLicensed();

			// check if this is valid
			DTSValidationStatus r;
			// A VS_ISCORRUPT result from the base is returned unchanged without further checks.
			r = base.Validate();

			// if metadata is not corrupted
			if (r != DTSValidationStatus.VS_ISCORRUPT)
			{
				try
				{
					configuration = new Configuration(ComponentMetaData, false);
					// Both inputs must be attached, or there are no columns to pair, so validation
					// returns at once.
					if (!configuration.OldInput.IsAttached || !configuration.NewInput.IsAttached)
					{
						helper.FireError(Res.TableDifference.ErrInputsNotAttached);
						return DTSValidationStatus.VS_ISBROKEN;
					}
					try
					{
						// The old and new columns of one pair must agree in type, length,
						// precision, scale and code page. CompareColumns converts both values by
						// one DataType, and the output columns are typed from the old input.
						foreach (Configuration.OutputColumnType column in configuration.OutputColumnTypes)
						{
							IDTSInputColumn100 ic_old = column.OldInputColumn;
							IDTSInputColumn100 ic_new = column.NewInputColumn;
							// check existence of corrupted columns
							if (ic_old == null)
							{
								helper.FireError(string.Format(Res.TableDifference.ErrColumnNotFoundOld_1P, column.Name));
								r = DTSValidationStatus.VS_ISBROKEN;
							}
							else
							{
								// column.DataType is taken from a bound input column when
								// Configuration loads, so each side is checked against it as well
								// as against the other side.
								if (ic_old.DataType != column.DataType)
								{
									helper.FireError(string.Format(Res.TableDifference.ErrColumnOutOfDate_1P, column.Name));
									r = DTSValidationStatus.VS_ISBROKEN;
								}
								if (ic_new == null)
								{
									helper.FireError(string.Format(Res.TableDifference.ErrColumnNotFoundNew_1P, column.Name));
									r = DTSValidationStatus.VS_ISBROKEN;
								}
								else
								{
									if (ic_new.DataType != column.DataType)
									{
										helper.FireError(string.Format(Res.TableDifference.ErrColumnOutOfDate_1P, column.Name));
										r = DTSValidationStatus.VS_ISBROKEN;
									}
									// check incoming column type differences
									if (ic_new.DataType != ic_old.DataType)
									{
										helper.FireError(string.Format(Res.TableDifference.ErrColumnDiffType_1P, column.Name));
										r = DTSValidationStatus.VS_ISBROKEN;
									}
									// check incoming length differences
									if (ic_new.Length != ic_old.Length)
									{
										helper.FireError(string.Format(Res.TableDifference.ErrColumnDiffLength_1P, column.Name));
										r = DTSValidationStatus.VS_ISBROKEN;
									}
									// check incoming precision differences
									if (ic_new.Precision != ic_old.Precision)
									{
										helper.FireError(string.Format(Res.TableDifference.ErrColumnDiffPrec_1P, column.Name));
										r = DTSValidationStatus.VS_ISBROKEN;
									}
									// check incoming scale differences
									if (ic_new.Scale != ic_old.Scale)
									{
										helper.FireError(string.Format(Res.TableDifference.ErrColumnDiffScale_1P, column.Name));
										r = DTSValidationStatus.VS_ISBROKEN;
									}
									// check incoming code page differences
									if (ic_new.CodePage != ic_old.CodePage)
									{
										helper.FireError(string.Format(Res.TableDifference.ErrColumnDiffPage_1P, column.Name));
										r = DTSValidationStatus.VS_ISBROKEN;
									}
								}
							}
						}
					}
					catch
					{
						// column list is corrupted
						helper.FireError(Res.TableDifference.ErrInternal);
						r = DTSValidationStatus.VS_ISBROKEN;
					}
				}
				catch
				{
					// cannot load configuration
					helper.FireError(Res.TableDifference.ErrGetFields);
					r = DTSValidationStatus.VS_ISBROKEN;
				}
			}

			return r;
		}

		/// <summary>
		/// A change to any input's path resets the column selection on all inputs.
		/// </summary>
		public override void OnInputPathAttached(int inputID)
		{
			// input path changed, refresh metadata
			ReinitializeMetaData();
		}

		/// <summary>
		/// Rebuilds each input's column selection from scratch and discards any earlier selection.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			// grab all input columns
			foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
			{
				// remove input columns
				input.InputColumnCollection.RemoveAll();
				// add all virtual input columns again
				IDTSVirtualInput100 vi = input.GetVirtualInput();
				// Every upstream virtual column is selected read-only, so the column pairing can
				// see all of them.
				foreach (IDTSVirtualInputColumn100 entry in vi.VirtualInputColumnCollection)
					// mark these columns as used
					vi.SetUsageType(entry.LineageID, DTSUsageType.UT_READONLY);
			}
		}

		/// <summary>
		/// Creates the component's starting shape: two inputs that are told apart by a key property
		/// rather than by name, plus the current version. Outputs are created later by
		/// Configuration.SaveOutputs.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			// remove default inputs and outputs
			base.ProvideComponentProperties();
			// remove all inputs, outputs and custom properties that we may have
			RemoveAllInputsOutputsAndCustomProperties();

			// create new named inputs
			CreateInput(InputNameNew, InputKeyNew);
			// Configuration.LoadFromConfiguration finds each input by its key value, so the
			// creation order does not affect that lookup.
			CreateInput(InputNameOld, InputKeyOld);

			// store version of this component
			DtsPipelineComponentAttribute myDTSAttribute = (DtsPipelineComponentAttribute)Attribute.GetCustomAttribute(GetType(), typeof(DtsPipelineComponentAttribute), false);
			// The version comes from CurrentVersion in the class attribute, so PerformUpgrade
			// treats newly created components as current.
			ComponentMetaData.Version = myDTSAttribute.CurrentVersion;

		}
		#endregion

		#region Private Methodes
		/// <summary>
		/// Adds an input with the given name and stores inputKey in a custom property named Key,
		/// which identifies the input independently of its name.
		/// </summary>
		private void CreateInput(string inputName, string inputKey)
		{
			IDTSInput100 input;

			// create new input
			input = ComponentMetaData.InputCollection.New();

			// name input
			input.Name = inputName;

			// add new input key
			IDTSCustomProperty100 icp = input.CustomPropertyCollection.New();
			icp.Name = "Key";
			icp.Value = inputKey;
		}

		/// <summary>
		/// Worker thread body. It merges the heads of the old and new caches and assumes both
		/// arrive ordered by the key columns. Equal rows go to Unchanged; a key difference sends
		/// the smaller side to New or Deleted; a difference in a Compare column sends the row to
		/// the Updated output of that column's UpdateId. Any exception is reported and stored for
		/// PostExecute, and processingDone is set in every case.
		/// </summary>
		private void ProcessRows()
		{
			try
			{
				// ct and oo are indexed like OutputColumnTypes and like the values in each Row, so
				// index j below addresses the same column in all three.
				int cc = configuration.OutputColumnTypes.Count;
				Configuration.CheckOptionType[] ct = new Configuration.CheckOptionType[cc];
				OutputInformation[] oo = new OutputInformation[cc];
				int i = 0;

				foreach (Configuration.OutputColumnType c in configuration.OutputColumnTypes)
				{
					ct[i] = c.CheckOption;

					// Only columns with a nonzero UpdateId get an Updated output.
					// RefreshOutputList creates a flow for every such ID and PreExecute registers
					// each one in updatedOutputs, so this lookup finds an entry.
					if (c.UpdateId != 0)
						oo[i] = updatedOutputs[c.UpdateId];

					i++;
				}

				// Loops until both inputs have delivered their last buffer and both caches are
				// empty.
				while (!oldInputInfo.Processed || !newInputInfo.Processed)
				{
					// The five-second timeout lets the loop re-check the caches and the Processed
					// state even when no new buffer arrives.
					dataAvailable.WaitOne(5000, true);

					// merge rows
					while (oldInputInfo.ContainsData && newInputInfo.ContainsData)
					{
						// next rows to be merged
						Row rnew = newInputInfo.BufferCache.First;
						Row rold = oldInputInfo.BufferCache.First;

						// do compares
						int compareRest = 0;
						// compareFirstColumn stays -1 only when no Key or Compare column differs.
						// In that case compareRest is 0 and the index is never used.
						int compareFirstColumn = -1;

						// Columns are scanned in configured order and the scan stops at the first
						// difference. SaveInputs sorts columns with a nonzero KeyOrder ahead of
						// the rest, so key differences are found before value differences. UseOld
						// and UseNew columns are never compared.
						for (int j = 0; j < cc; j++)
						{

							if (ct[j] == Configuration.CheckOptionType.Compare || ct[j] == Configuration.CheckOptionType.Key)
							{
								// A negative result means the new row sorts before the old one;
								// for example, new key 5 against old key 7 gives -1.
								compareRest = newInputInfo.BufferCache.CompareColumns(rnew, rold, j);
								if (compareRest != 0)
								{
									compareFirstColumn = j;
									break;
								}
							}
						}

						// if whole row does not differ
						if (compareRest == 0)
						{
							// copy not writable values
							for (int j = 0; j < cc; j++)
							{
								// UseOld columns take the old value by writing into the new row's
								// value array, so the emitted row carries the old value there and
								// the new value in every other column.
								if (ct[j] == Configuration.CheckOptionType.UseOld)
									rnew[j] = rold[j];
							}
							// Both heads matched, so both caches advance together.
							unchangedOutput.AddRowToOutputBuffer(rnew);
							oldInputInfo.BufferCache.RemoveFirst();
							newInputInfo.BufferCache.RemoveFirst();
						}
							// check if compare column is key - forcing delete and insert
						else
							if (ct[compareFirstColumn] == Configuration.CheckOptionType.Key)
							{
								// Key mismatch: the row with the smaller key has no partner. With
								// new key 5 and old key 7, compareRest is -1, so new row 5 goes to
								// New and only the new cache advances, while old row 7 is compared
								// again with the next new row.
								LogDifference(true, compareFirstColumn, rold, rnew, cc);
								if (compareRest < 0)
								{
									newOutput.AddRowToOutputBuffer(rnew);
									newInputInfo.BufferCache.RemoveFirst();
								}
								else
								{
									deletedOutput.AddRowToOutputBuffer(rold);
									oldInputInfo.BufferCache.RemoveFirst();
								}
							}
							else
							{
								// copy not writable values
								for (int j = 0; j < cc; j++)
								{
									if (ct[j] == Configuration.CheckOptionType.UseOld)
										rnew[j] = rold[j];
								}
								// find output 
								OutputInformation outputInfo = oo[compareFirstColumn];
								// A differing Compare column whose UpdateId is 0 has no Updated
								// output, so the run stops with an error that names the column.
								if (outputInfo == null)
									throw new Exception(string.Format(Res.TableDifference.ErrFailedRows_1P, configuration.OutputColumnTypes[compareFirstColumn].Name));
								// log activity
								LogDifference(false, compareFirstColumn, rold, rnew, cc);
								// When the log output has a buffer, every later Compare column
								// that also differs gets its own log row. Earlier columns were
								// equal, or the scan would have stopped there.
								if (logOutput.OutputBuffer != null)
									// log all other rows that will be updated as well
									for (int j = compareFirstColumn + 1; j < cc; j++)
										if (ct[j] == Configuration.CheckOptionType.Compare)
											if (newInputInfo.BufferCache.CompareColumns(rnew, rold, j) != 0)
												LogDifference(false, j, rold, rnew, cc);
								// update row in buffer
								outputInfo.AddRowToOutputBuffer(rnew);
								oldInputInfo.BufferCache.RemoveFirst();
								newInputInfo.BufferCache.RemoveFirst();
							}
					}

					// check if any row of other set is left
					if (oldInputInfo.Processed)
						while (newInputInfo.ContainsData)
							newOutput.AddRowToOutputBuffer(newInputInfo.BufferCache.RemoveFirst());
					// Once one side is fully processed, every remaining row of the other side is
					// unmatched: leftover new rows go to New and leftover old rows go to Deleted.
					if (newInputInfo.Processed)
						while (oldInputInfo.ContainsData)
							deletedOutput.AddRowToOutputBuffer(oldInputInfo.BufferCache.RemoveFirst());
				}

				// close all buffers
				unchangedOutput.SetEndOfRowset();
				// Every writer is closed, selected or not; SetEndOfRowset does nothing on a writer
				// without a buffer.
				newOutput.SetEndOfRowset();
				deletedOutput.SetEndOfRowset();
				logOutput.SetEndOfRowset();
				foreach (OutputInformation oi in updatedOutputs.Values)
					oi.SetEndOfRowset();
			}
			catch (Exception ex)
			{
				helper.FireError(ex.Message);
				processException = ex;
			}
			finally
			{
				processingDone.Set();
			}
		}

		/// <summary>
		/// Writes one log row describing a column difference, or nothing when the log output has no
		/// buffer. The order of values must match the log flow's column order, because
		/// OutputInformation maps log buffer columns to Row positions by their place in the flow.
		/// Eight fixed fields come first, then, when IncludeInputColumnsInLogOutput is set, an
		/// old/new pair for each configured column, as SaveLogOutput defines.
		/// </summary>
		private void LogDifference
			(
			bool isKey,
			int columnIndex,
			Row rold,
			Row rnew,
			int cc
			)
		{
			if (logOutput.OutputBuffer == null)
				return;
			object vo = rold[columnIndex];
			object vn = rnew[columnIndex];
			// The first two values count the rows already removed from each cache, which equals
			// the zero-based position of the rows being compared. For example, after three old
			// rows were consumed, the current old row logs 3.
			List<object> le = new List<object>() 
			{
				oldInputInfo.BufferCache.NumberOfProcessedRows,
				newInputInfo.BufferCache.NumberOfProcessedRows,
				configuration.OutputColumnTypes[columnIndex].Name,
				isKey,
				FormatLogValue(vn),
				FormatLogValue(vo),
				GetLogValueLength(vn),
				GetLogValueLength(vo)
			};
			if (configuration.IncludeInputColumnsInLogOutput)
			{
				for (int i = 0; i < cc; i++)
				{
					le.Add(rold[i]);
					le.Add(rnew[i]);
				}
			}
			// log
            logOutput.AddRowToOutputBuffer(new Row(le.ToArray()));
		}

		/// <summary>
		/// Renders a value for the log text columns. Byte arrays become dash-separated hex pairs,
		/// so bytes 0x0A and 0xFF give "0A-FF"; other values go through Convert.ToString. The
		/// result is cut to MaxStrLengthValueInLog, 4000 characters, the width of the log value
		/// columns.
		/// </summary>
		private static string FormatLogValue(object v)
		{
			string r;
			if (v == null)
				r = NullValueInLog;
			else if (v == DBNull.Value)
				r = DBNullValueInLog;
			else
			{
				var b = v as byte[];
				if (b != null)
					r = BitConverter.ToString(b);
				else
					r = Convert.ToString(v);
			}
			// trim long values
			if (r.Length > Configuration.MaxStrLengthValueInLog)
				r = r.Substring(0, Configuration.MaxStrLengthValueInLog);
			return r;
		}

		/// <summary>
		/// Returns the size before truncation: the byte count for arrays, otherwise the length of
		/// the string form, and 0 for null. A 5000-character string logs only 4000 characters but a
		/// length of 5000.
		/// </summary>
		private static int GetLogValueLength(object v)
		{
			if (v == null)
				return 0;
			if (v == DBNull.Value)
				return 0;
			var b = v as byte[];
			if (b != null)
				return b.Length;
			return Convert.ToString(v).Length;
		}
		#endregion

		#region Internals
		#region Buffer
		/// <summary>
		/// First-in first-out cache of rows for one input, plus the typed, culture-aware column
		/// comparison the merge uses. AddLast and RemoveFirst lock the instance because
		/// ProcessInput appends on the pipeline thread while ProcessRows removes on the worker
		/// thread.
		/// </summary>
		internal sealed class Buffer
		{
			// rows
			public LinkedList<Row> rows;
			// column information
			private Configuration.OutputColumnType[] columnTypes;
			// string culture id
			private int stringCultureId;
			// culture
			private CultureInfo culture = CultureInfo.CurrentCulture;
			// compare options
			private CompareOptions compareOptions;
			// number of rows procecessed
			private int processedRows;

			/// <summary>
			/// columnTypes is an array snapshot of the configured columns, indexed like Row values.
			/// </summary>
			public Buffer(Configuration.OutputColumnTypeList ct)
			{
				rows = new LinkedList<Row>();
				columnTypes = ct.ToArray();
			}
			/// <summary>
			/// Counts the rows removed through RemoveFirst; LogDifference writes it as a row
			/// position.
			/// </summary>
			public int NumberOfProcessedRows
			{
				get
				{
					return processedRows;
				}
			}

			/// <summary>
			/// Callers check ContainsData first, because an empty list has no first node to remove.
			/// </summary>
			public Row RemoveFirst()
			{
				Row r;
				lock (this)
				{
					r = rows.First.Value;
					rows.RemoveFirst();
					processedRows++;
				}
				return r;
			}

			public void AddLast(Row r)
			{
				lock (this)
				{
					rows.AddLast(r);
				}
			}

			/// <summary>
			/// Compares one column of two rows by the configured DataType, with the sign convention
			/// of CompareTo: negative when r1 sorts first. Null sorts before any value, and two
			/// nulls are equal. Conversion or cast failures are rethrown with the column name
			/// added.
			/// </summary>
			public int CompareColumns(Row r1, Row r2, int columnIndex)
			{
				// optimization: check if values are not null (more goes with string)
				object v1 = r1[columnIndex];
				object v2 = r2[columnIndex];
				if (v1 == null && v2 == null)
					return 0;
				if (v1 == null && v2 != null)
					return -1;
				if (v1 != null && v2 == null)
					return 1;

				// compare given types
				try
				{
					DataType dataType = columnTypes[columnIndex].DataType;
					switch (dataType)
					{
						case DataType.DT_BOOL:
							bool vb1 = Convert.ToBoolean(v1);
							return vb1.CompareTo(Convert.ToBoolean(v2));
						case DataType.DT_CY:
						case DataType.DT_DECIMAL:
						case DataType.DT_NUMERIC:
							return Convert.ToDecimal(v1).CompareTo(Convert.ToDecimal(v2));
						case DataType.DT_DATE:
						case DataType.DT_DBDATE:
						case DataType.DT_DBTIMESTAMP:
							return Convert.ToDateTime(v1).CompareTo(Convert.ToDateTime(v2));
						case DataType.DT_DBTIME:
						case DataType.DT_DBTIME2:
							return ((TimeSpan)v1).CompareTo((TimeSpan)v2);
						case DataType.DT_DBTIMESTAMP2:
							return Convert.ToDateTime(v1).CompareTo(Convert.ToDateTime(v2));
						case DataType.DT_DBTIMESTAMPOFFSET:
							return ((DateTimeOffset)v1).CompareTo((DateTimeOffset)v2);
						case DataType.DT_FILETIME:
							return Convert.ToUInt64(v1).CompareTo(Convert.ToUInt64(v2));
						case DataType.DT_GUID:
							// SqlGuid orders values the way SQL Server sorts uniqueidentifier,
							// which differs from Guid.CompareTo, so key order matches a SQL Server
							// ORDER BY on such columns.
							return (new SqlGuid((Guid)v1)).CompareTo(new SqlGuid((Guid)v2));
						case DataType.DT_I1:
							return Convert.ToSByte(v1).CompareTo(Convert.ToSByte(v2));
						case DataType.DT_I2:
							return Convert.ToInt16(v1).CompareTo(Convert.ToInt16(v2));
						case DataType.DT_I4:
							return Convert.ToInt32(v1).CompareTo(Convert.ToInt32(v2));
						case DataType.DT_I8:
							return Convert.ToInt64(v1).CompareTo(Convert.ToInt64(v2));
						case DataType.DT_BYTES:
						case DataType.DT_IMAGE:
						case DataType.DT_NTEXT:
						case DataType.DT_TEXT:
							// Compares byte by byte, then by length. {1,2} against {1,2,3} matches
							// on the shared bytes and returns -1 because the first array is
							// shorter. Text and ntext arrive as byte arrays because AddRow reads
							// blob columns with GetBlobData.
							byte[] vb11 = (byte[])v1;
							byte[] vb21 = (byte[])v2;
							for (int i = 0; i < Math.Min(vb11.Length, vb21.Length); i++)
								if (vb11[i] != vb21[i])
									return vb11[i].CompareTo(vb21[i]);
							if (vb11.Length != vb21.Length)
								return vb11.Length.CompareTo(vb21.Length);
							return 0;
						case DataType.DT_R4:
							return Convert.ToSingle(v1).CompareTo(Convert.ToSingle(v2));
						case DataType.DT_R8:
							return Convert.ToDouble(v1).CompareTo(Convert.ToDouble(v2));
						case DataType.DT_UI1:
							return Convert.ToByte(v1).CompareTo(Convert.ToByte(v2));
						case DataType.DT_UI2:
							return Convert.ToUInt16(v1).CompareTo(Convert.ToUInt16(v2));
						case DataType.DT_UI4:
							return Convert.ToUInt32(v1).CompareTo(Convert.ToUInt32(v2));
						case DataType.DT_UI8:
							return Convert.ToUInt64(v1).CompareTo(Convert.ToUInt64(v2));
						case DataType.DT_STR:
						case DataType.DT_WSTR:
							// Strings use the culture and CompareOptions taken from Configuration;
							// with IgnoreCase, "abc" and "ABC" compare equal.
							return culture.CompareInfo.Compare((string)v1, (string)v2, compareOptions);
						default:
							throw new Exception(Res.TableDifference.ErrDataTypeUnknown);
					}
				}
				catch (Exception ex)
				{
					throw new Exception(string.Format(Res.TableDifference.FailedToProcess_2P, columnTypes[columnIndex].Name, ex.Message));
				}
			}

			/// <summary>
			/// 0 selects the current culture; any other value is passed to
			/// CultureInfo.GetCultureInfo as a culture identifier.
			/// </summary>
			public int StringCultureID
			{
				get
				{
					return stringCultureId;
				}
				set
				{
					stringCultureId = value;
					if (value != 0)
						culture = CultureInfo.GetCultureInfo(StringCultureID);
					else
						culture = CultureInfo.CurrentCulture;
				}
			}

			public CompareOptions StringOptions
			{
				get
				{
					return compareOptions;
				}
				set
				{
					compareOptions = value;
				}
			}

			/// <summary>
			/// Returns the head row without removing it. Callers check ContainsData first, because
			/// an empty list has no First node.
			/// </summary>
			public Row First
			{
				get
				{
					return rows.First.Value;
				}
			}

			public bool IsEmpty
			{
				get
				{
					lock (this)
						return rows.First == null;
				}
			}
		}
		#endregion

		#region Configuration
		/// <summary>
		/// Holds the component's design: which input is old and which is new, the paired columns
		/// with their check option, key order and UpdateId, the output flows and the string compare
		/// settings. LoadFromConfiguration reads it from custom properties; Save writes it back and
		/// creates or deletes outputs as needed; LoadFromConfiguration_1_0 reads the earlier layout
		/// for PerformUpgrade.
		/// </summary>
		internal sealed class Configuration
		{
			// general
			internal const int EmptyOutputFlowId = 0;
			/// <summary>
			/// Zero marks an output flow not yet saved, a lineage ID not yet known, and a column
			/// without an Updated output.
			/// </summary>
			internal const int EmptyLineageID = 0;
			internal const int EmptyUpdateID = 0;
			/// <summary>
			/// Sets the width of the log value columns and caps the output of FormatLogValue.
			/// </summary>
			internal const int MaxStrLengthValueInLog = 4000;
			// connections
			public IDTSInput100 NewInput;
			public IDTSInput100 OldInput;
			// reference to component
			private IDTSComponentMetaData100 metaData;
			// string compare options
			public int StringCompareCultureId; // see LCID in Windows API
			/// <summary>
			/// InputInformation maps these flags one-to-one onto CompareOptions;
			/// StringCompareCultureId is 0 for the current culture.
			/// </summary>
			public bool StringCompareIgnoreCase;
			public bool StringCompareIgnoreKana;
			public bool StringCompareIgnoreWidth;
			public bool StringCompareIgnoreNonSpace;
			public bool StringCompareIgnoreSymbols;
			public bool StringCompareSort;
			// other
			public bool IncludeInputColumnsInLogOutput;
			// check options
			public static List<CheckOption> CheckOptions;
			/// <summary>
			/// Pairs each check option with its display string, in the order Compare, Key, UseNew,
			/// UseOld.
			/// </summary>
			static Configuration()
			{
				CheckOptions = new List<CheckOption>();
				CheckOptions.Add(new CheckOption(CheckOptionKey, CheckOptionType.Compare));
				CheckOptions.Add(new CheckOption(CheckOptionPrimaryKey, CheckOptionType.Key));
				CheckOptions.Add(new CheckOption(CheckOptionNewUnchanged, CheckOptionType.UseNew));
				CheckOptions.Add(new CheckOption(CheckOptionOldUnchanged, CheckOptionType.UseOld));
			}
			/// <summary>
			/// The order of OutputColumnTypes defines the column index used by Row values, by the
			/// ct and oo arrays in ProcessRows, and by the ColumnIndex property on output columns.
			/// </summary>
			public OutputColumnTypeList OutputColumnTypes = new OutputColumnTypeList();
			public OutputFlowList OutputFlows = new OutputFlowList();
			public List<Warning> Warnings = new List<Warning>();

			#region Public Methods
			public Configuration()
			{
			}

			public Configuration(IDTSComponentMetaData100 md, bool isValidate)
			{
				LoadFromConfiguration(md, isValidate);
			}

			/// <summary>
			/// Rebuilds the configuration from metadata in several steps. It finds the inputs by
			/// key, reads the stored column arrays and binds each entry to input columns by lineage
			/// ID. When validating it repairs broken bindings, then it loads the output flows and
			/// compare settings and finally fills in missing flows. hasInvalidColumns records any
			/// mismatch between the stored arrays and the current inputs.
			/// </summary>
			public void LoadFromConfiguration(IDTSComponentMetaData100 md, bool isValidate)
			{
				// remember previous instance
				metaData = md;

				// get components
				foreach (IDTSInput100 input in metaData.InputCollection)
				{
					// Each input is identified by the value of its key property, whatever its name
					// or position.
					string key = input.CustomPropertyCollection[InputKey].Value.ToString();
					if (key == InputKeyNew)
						NewInput = input;
					if (key == InputKeyOld)
						OldInput = input;
				}

				bool hasInvalidColumns;

				int[] newcolumns;
				int[] oldcolumns;
				int[] keyOrders;
				int[] updateIds;
				int[] checkOptionIds;
				string[] columnNames;


				hasInvalidColumns = false;
				// The six arrays are parallel, with one entry per configured column in saved
				// order. If any is missing or has the wrong type, all six become empty and the
				// configuration is flagged invalid.
				try
				{
					// get output column names
					newcolumns = (int[])metaData.CustomPropertyCollection[NewColumns].Value;
					oldcolumns = (int[])metaData.CustomPropertyCollection[OldColumns].Value;
					keyOrders = (int[])metaData.CustomPropertyCollection[KeyOrders].Value;
					updateIds = (int[])metaData.CustomPropertyCollection[UpdateIds].Value;
					checkOptionIds = (int[])metaData.CustomPropertyCollection[TableDifference.CheckOptions].Value;
					columnNames = (string[])metaData.CustomPropertyCollection[ColumnNames].Value;
				}
				catch
				{
					hasInvalidColumns = true;
					newcolumns = new int[0];
					oldcolumns = new int[0];
					keyOrders = new int[0];
					updateIds = new int[0];
					checkOptionIds = new int[0];
					columnNames = new string[0];
				}
				// something went wrong?
				if (NewInput.GetVirtualInput().VirtualInputColumnCollection.Count != newcolumns.Length)
					hasInvalidColumns = true;
				// The stored arrays must have one entry per available and per selected input
				// column on both sides; any count mismatch flags the configuration invalid.
				if (NewInput.InputColumnCollection.Count != newcolumns.Length)
					hasInvalidColumns = true;
				if (OldInput.InputColumnCollection.Count != oldcolumns.Length)
					hasInvalidColumns = true;
				if (OldInput.GetVirtualInput().VirtualInputColumnCollection.Count != oldcolumns.Length)
					hasInvalidColumns = true;

				// get output columns
				for (int i = 0; i < newcolumns.Length; i++)
				{
					// Both lookups run before any assignment, so if either lineage ID no longer
					// resolves, the entry keeps its key order, check option and UpdateId but gets
					// no bound columns or name.
					Configuration.OutputColumnType ct = new Configuration.OutputColumnType();
					try
					{
						IDTSInputColumn100 nc = NewInput.InputColumnCollection.GetInputColumnByLineageID(newcolumns[i]);
						IDTSInputColumn100 oc = OldInput.InputColumnCollection.GetInputColumnByLineageID(oldcolumns[i]);
						ct.NewInputColumn = nc;
						ct.OldInputColumn = oc;
						ct.Name = nc.Name;
						ct.DataType = nc.DataType;
					}
					catch
					{
						hasInvalidColumns = true;
					}
					ct.KeyOrder = keyOrders[i];
					ct.CheckOption = (Configuration.CheckOptionType)Enum.ToObject(typeof(Configuration.CheckOptionType), checkOptionIds[i]);
					ct.UpdateId = updateIds[i];
					OutputColumnTypes.Add(ct);
				}

				// Repair path, used only when validating. It reselects all input columns, rebinds
				// configured columns by name and data type, records warnings for columns that did
				// not match, and discards entries that cannot be rebound.
				if (hasInvalidColumns && isValidate)
				{
					// clear all (if column was rebinded to different table/view then all is removed)
					foreach (IDTSInput100 input in md.InputCollection)
					{
						// remove input columns
						input.InputColumnCollection.RemoveAll();
						// add all virtual input columns again
						IDTSVirtualInput100 vi = input.GetVirtualInput();
						foreach (IDTSVirtualInputColumn100 entry in vi.VirtualInputColumnCollection)
							// mark these columns as used
							vi.SetUsageType(entry.LineageID, DTSUsageType.UT_READONLY);
					}
					// reset column bindings
					foreach (Configuration.OutputColumnType oct in OutputColumnTypes)
					{
						oct.NewInputColumn = null;
						oct.OldInputColumn = null;
					}
					// get columns
					List<IDTSInputColumn100> newcs = new List<IDTSInputColumn100>();
					foreach (IDTSInputColumn100 ic in NewInput.InputColumnCollection)
						newcs.Add(ic);
					List<IDTSInputColumn100> oldcs = new List<IDTSInputColumn100>();
					foreach (IDTSInputColumn100 ic in OldInput.InputColumnCollection)
						oldcs.Add(ic);
					// dictComparer
					Dictionary<string, int> dictComparer = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
					// Builds a lookup of old columns by "name (type)" text, ignoring case; a DT_I4
					// column Id gives the key "Id (DT_I4)". When two old columns share a key, the
					// first one wins.
					foreach (IDTSInputColumn100 ic in OldInput.InputColumnCollection)
					{
						string name_dt = string.Format("{0} ({1})", ic.Name, ic.DataType);
						if (!dictComparer.ContainsKey(name_dt))
							dictComparer.Add(name_dt, ic.ID);
					}
					// first match exactly
					foreach (IDTSInputColumn100 nic in NewInput.InputColumnCollection)
					{
						int j = -1;
						string name_dt = string.Format("{0} ({1})", nic.Name, nic.DataType);
						// A new column matches only an old column with the same name and data
						// type. An existing entry is found by the old column's name; otherwise a
						// new entry is built from the old column's sort key position, so sorted
						// columns become keys in that order and the rest become Compare columns
						// with UpdateId 10.
						if (dictComparer.TryGetValue(name_dt, out j))
						{
							IDTSInputColumn100 oic = OldInput.InputColumnCollection.GetObjectByID(j);
							Configuration.OutputColumnType oct = OutputColumnTypes.GetColumnByName(oic.Name);
							if (oct == null)
							{
								oct = new Configuration.OutputColumnType();
								oct.Name = oic.Name;
								oct.UpdateId = Configuration.EmptyUpdateID;
								if (oic.SortKeyPosition != 0)
								{
									oct.CheckOption = Configuration.CheckOptionType.Key;
									oct.KeyOrder = oic.SortKeyPosition;
								}
								else
								{
									oct.CheckOption = Configuration.CheckOptionType.Compare;
									oct.UpdateId = 10;
								}
								OutputColumnTypes.Add(oct);
							}
							oct.NewInputColumn = nic;
							oct.OldInputColumn = oic;
							oct.DataType = oic.DataType;
							// Matched columns leave the candidate lists, so only unmatched columns
							// remain for the warnings below.
							for (int i = 0; i < newcs.Count; i++)
								if (newcs[i].LineageID == nic.LineageID)
								{
									newcs.RemoveAt(i);
									break;
								}
							for (int i = 0; i < oldcs.Count; i++)
								if (oldcs[i].LineageID == oic.LineageID)
								{
									oldcs.RemoveAt(i);
									break;
								}
						}
					}
					// report and drop not matched columns
					Warnings.Clear();
					// Each unmatched new column is looked up by name among all old columns: a hit
					// means its data type changed, a miss means the column is new, and in both
					// cases it is set to ignored. ToDictionary throws if two old input columns
					// share a name.
					Dictionary<string, IDTSInputColumn100> dictUnusedOld = OldInput.InputColumnCollection.Cast<IDTSInputColumn100>().ToDictionary(x => x.Name);
					List<string> matchedColumns = new List<string>();
					foreach (IDTSInputColumn100 nc in newcs)
					{
						IDTSVirtualInput100 vi = NewInput.GetVirtualInput();
						IDTSInputColumn100 ic;
						if (dictUnusedOld.TryGetValue(nc.Name, out ic))
						{
							Warnings.Add(new Configuration.Warning(string.Format(Res.TableDifference.WarnColumnChangedDetails_3P, nc.Name, nc.DataType, ic.DataType)));
							matchedColumns.Add(nc.Name);
						}
						else
							Warnings.Add(new Configuration.Warning(string.Format(Res.TableDifference.WarnColumnChanged_1P, nc.Name)));
						vi.SetUsageType(nc.LineageID, DTSUsageType.UT_IGNORED);
					}
					// Unmatched old columns are set to ignored as well, and are warned about as
					// removed unless they were already reported as a type change.
					foreach (IDTSInputColumn100 oc in oldcs)
					{
						IDTSVirtualInput100 vi = OldInput.GetVirtualInput();
						if (!matchedColumns.Contains(oc.Name))
							Warnings.Add(new Configuration.Warning(string.Format(Res.TableDifference.WarnColumnRemoved_1P, oc.Name)));
						vi.SetUsageType(oc.LineageID, DTSUsageType.UT_IGNORED);
					}

					// remove all not fully matched columns
					Configuration.OutputColumnTypeList badCols = new Configuration.OutputColumnTypeList();
					// Entries not bound on both sides are collected first and removed in a second
					// pass, because a List cannot change while it is being enumerated.
					foreach (Configuration.OutputColumnType ct in OutputColumnTypes)
						if (ct.NewInputColumn == null || ct.OldInputColumn == null)
							badCols.Add(ct);
					foreach (Configuration.OutputColumnType ct in badCols)
						OutputColumnTypes.Remove(ct);
				}

				// check output flows
				foreach (IDTSOutput100 output in md.OutputCollection)
				{
					Configuration.OutputFlow of = new Configuration.OutputFlow();
					of.Name = output.Name;
					of.Description = output.Description;
					// Type is assigned before UpdateID because the UpdateID setter rejects a
					// nonzero value on any flow that is not Updated.
					of.ID = output.ID;
					// all found outputs are visible
					of.Selected = true;
					// set type
					of.Type = (Configuration.OutputType)Enum.Parse(typeof(Configuration.OutputType), output.CustomPropertyCollection[TableDifference.OutputType].Value.ToString(), true);
					// set update ID
					if (of.Type == Configuration.OutputType.Updated)
						of.UpdateID = (int)output.CustomPropertyCollection[UpdateId].Value;
					// set output columns
					foreach (IDTSOutputColumn100 oc in output.OutputColumnCollection)
					{
						Configuration.OutputColumn ecc = new Configuration.OutputColumn();
						ecc.Name = oc.Name;
						ecc.Selected = true;
						ecc.LineageID = oc.LineageID;
						// check if this is log output
						if (of.Type == Configuration.OutputType.DiffLog)
						{
							of.Columns.Add(ecc);
						}
						else
						{
							// Each non-log output column points back to a configured column
							// through the ColumnIndex written by SaveOutputs. When bindings were
							// repaired, the saved name is used instead, and columns with no match
							// are dropped.
							int iColumnIndex = (int)oc.CustomPropertyCollection[ColumnIndex].Value;
							if (!hasInvalidColumns)
								ecc.OutputColumnType = OutputColumnTypes[iColumnIndex];
							else
								ecc.OutputColumnType = OutputColumnTypes.GetColumnByName(columnNames[iColumnIndex]);
							if (ecc.OutputColumnType != null)
								of.Columns.Add(ecc);
						}
					}
					// update column list for not detected columns
					of.UpdateColumnList(OutputColumnTypes, false);
					// UpdateColumnList has just appended, unselected, every configured column that
					// the flow did not list yet, so each flow now references all columns.
					OutputFlows.Add(of);
				}

				// load limited local numeric settings
				try
				{
					// Settings are read in groups, so metadata lacking later properties falls back
					// to defaults for that group only: culture and case here, the other string
					// flags next, and the log option last.
					StringCompareCultureId = (int)metaData.CustomPropertyCollection[CompareCultureId].Value;
					StringCompareIgnoreCase = (bool)metaData.CustomPropertyCollection[CompareIgnoreCase].Value;
				}
				catch
				{
					StringCompareCultureId = 0;
					StringCompareIgnoreCase = false;
				}
				// load full local string settings
				try
				{
					StringCompareIgnoreKana = (bool)metaData.CustomPropertyCollection[CompareIgnoreKana].Value;
					StringCompareIgnoreWidth = (bool)metaData.CustomPropertyCollection[CompareIgnoreWidth].Value;
					StringCompareIgnoreNonSpace = (bool)metaData.CustomPropertyCollection[CompareIgnoreNonSpace].Value;
					StringCompareIgnoreSymbols = (bool)metaData.CustomPropertyCollection[CompareIgnoreSymbols].Value;
					StringCompareSort = (bool)metaData.CustomPropertyCollection[CompareSort].Value;
				}
				catch
				{
					StringCompareIgnoreKana = false;
					StringCompareIgnoreWidth = false;
					StringCompareIgnoreNonSpace = false;
					StringCompareIgnoreSymbols = false;
					StringCompareSort = false;
				}
				// other
				try
				{
					IncludeInputColumnsInLogOutput = (bool)metaData.CustomPropertyCollection[IncludeInputColumnsInLog].Value;
				}
				catch
				{
					IncludeInputColumnsInLogOutput = false;
				}
				RefreshOutputList();
			}

			/// <summary>
			/// Reads the version 1.0 layout for PerformUpgrade. Outputs are typed by upper-cased
			/// strings, and every column definition comes from the custom properties of the NEW
			/// output's columns, so that output must exist. Each flow then receives every column,
			/// selected, with LineageID -1.
			/// </summary>
			public void LoadFromConfiguration_1_0(IDTSComponentMetaData100 md)
			{
				// remember previous instance
				metaData = md;

				// get components
				foreach (IDTSInput100 input in metaData.InputCollection)
				{
					string key = input.CustomPropertyCollection[InputKey].Value.ToString();
					if (key == InputKeyNew)
						NewInput = input;
					if (key == InputKeyOld)
						OldInput = input;
				}

				// check output flows
				IDTSOutput100 commonOutput = null;
				// Every output becomes a selected flow, and the NEW output is kept as the source
				// of the column definitions.
				foreach (IDTSOutput100 output in md.OutputCollection)
				{
					Configuration.OutputFlow of = new Configuration.OutputFlow();
					of.ID = output.ID;
					of.Name = output.Name;
					of.Selected = true;
					OutputFlows.Add(of);

					// output type
					switch (output.CustomPropertyCollection[TableDifference.OutputType].Value.ToString().ToUpper())
					{
						case "NEW":
							of.Type = Configuration.OutputType.New;
							of.UpdateID = Configuration.EmptyUpdateID;
							commonOutput = output;
							break;
						case "DELETED":
							of.Type = Configuration.OutputType.Deleted;
							of.UpdateID = Configuration.EmptyUpdateID;
							break;
						case "UNCHANGED":
							of.Type = Configuration.OutputType.Unchanged;
							of.UpdateID = Configuration.EmptyUpdateID;
							break;
						case "UPDATE":
							of.Type = Configuration.OutputType.Updated;
							int iup1 = (int)output.CustomPropertyCollection[OutTblDiffsUpdateID].Value;
							// An UPDATE output whose update ID is 0 is dropped from the flow list.
							if (iup1 == 0)
							{
								OutputFlows.Remove(of);
							}
							else
							{
								of.UpdateID = iup1;
							}
							break;
						case "RESTUPDATE":
							of.Type = Configuration.OutputType.DiffLog;
							of.UpdateID = Configuration.EmptyUpdateID;
							break;
					}
				}

				// restore output columns for each ouput
				foreach (IDTSOutputColumn100 oc in commonOutput.OutputColumnCollection)
				{
					// use full column and input instead of names - keep in mind that columns can change
					// but we assume that column will stay where we put it :(

					// get indexes
					int colOld = (int)oc.CustomPropertyCollection[OutTblDiffsOldColNo].Value;
					// Each output column stores the old and new column numbers, which are looked
					// up as lineage IDs, together with its key order and UpdateId.
					int colNew = (int)oc.CustomPropertyCollection[NewColNo].Value;
					int keyOrder = (int)oc.CustomPropertyCollection[OutTblDiffsKeyOrder].Value;
					int updateId = (int)oc.CustomPropertyCollection[UpdateId].Value;
					Configuration.CheckOptionType observationType;
					try
					{
						// A missing or unreadable check option falls back to Compare.
						observationType = (Configuration.CheckOptionType)oc.CustomPropertyCollection[OutCheckObservationType].Value;
					}
					catch
					{
						observationType = Configuration.CheckOptionType.Compare;
					}

					// set output column
					Configuration.OutputColumnType ct = new Configuration.OutputColumnType();
					ct.NewInputColumn = NewInput.InputColumnCollection.GetInputColumnByLineageID(colNew);
					ct.OldInputColumn = OldInput.InputColumnCollection.GetInputColumnByLineageID(colOld);
					ct.KeyOrder = keyOrder;
					ct.Name = oc.Name;
					ct.UpdateId = updateId;
					ct.DataType = oc.DataType;
					ct.CheckOption = observationType;
					OutputColumnTypes.Add(ct);
				}

				// check what columns are selected for which outputs
				foreach (Configuration.OutputFlow ecof in OutputFlows)
				{
					foreach (Configuration.OutputColumnType ct in OutputColumnTypes)
					{
						Configuration.OutputColumn c = new Configuration.OutputColumn();
						c.OutputColumnType = ct;
						c.Name = ct.Name;
						c.Selected = true;
						c.LineageID = -1;
						ecof.Columns.Add(c);
					}
				}
			}

			/// <summary>
			/// The order of steps matters: SaveInputs sorts the columns and assigns savedIndex,
			/// which SaveOutputs then writes into each output column's ColumnIndex.
			/// </summary>
			public void Save()
			{
				// check inputs
				SaveInputs();
				// check outputs
				SaveOutputs();
				// store miscellaneous
				SaveMiscOptions();
				// set component version
				SaveComponentVersion();
			}

			public void SaveMiscOptions()
			{
				SetPropertyValue(CompareCultureId, StringCompareCultureId, false);
				SetPropertyValue(CompareIgnoreCase, StringCompareIgnoreCase, false);
				SetPropertyValue(CompareIgnoreKana, StringCompareIgnoreKana, false);
				SetPropertyValue(CompareIgnoreWidth, StringCompareIgnoreWidth, false);
				SetPropertyValue(CompareIgnoreNonSpace, StringCompareIgnoreNonSpace, false);
				SetPropertyValue(CompareIgnoreSymbols, StringCompareIgnoreSymbols, false);
				SetPropertyValue(CompareSort, StringCompareSort, false);
				// Always stored as false, and hidden by SetPropertyValue.
				SetPropertyValue(SupportsIgnoreWidthSort, false, false);
				SetPropertyValue(IncludeInputColumnsInLog, IncludeInputColumnsInLogOutput, false);
			}

			/// <summary>
			/// Sorts the columns and then validates them. Key columns need a positive KeyOrder that
			/// strictly increases after sorting, so with two keys both at KeyOrder 1 the second one
			/// fails. Compare columns need a positive UpdateId; UseOld and UseNew columns are not
			/// checked.
			/// </summary>
			public void CheckConfiguration()
			{
				// sort all columns
				OutputColumnTypes.Sort();
				// check column order
				int currentKey = 0;
				foreach (Configuration.OutputColumnType ct in OutputColumnTypes)
				{
					var opt = ct.CheckOption;
					switch (opt)
					{
						case Configuration.CheckOptionType.Key:
							if (ct.KeyOrder <= 0)
								throw new Exception(string.Format(Res.TableDifference.ExcWrongKey_1P, ct.Name));
							if (ct.KeyOrder <= currentKey)
								throw new Exception(string.Format(Res.TableDifference.ExcWrongKeyIndex_1P, ct.Name));
							currentKey = ct.KeyOrder;
							break;
						case Configuration.CheckOptionType.Compare:
							if (ct.UpdateId <= 0)
								throw new Exception(string.Format(Res.TableDifference.ExcUpdateIDiNotDefined_1P, ct.Name));
							break;
					}
				}
			}

			/// <summary>
			/// Makes the flow list agree with the columns: one Updated flow per distinct nonzero
			/// UpdateId, none for an ID that no column uses, and one each of New, Deleted,
			/// Unchanged and DiffLog. With UpdateIds {10, 10, 20, 0}, flows for 10 and 20 are kept
			/// or created.
			/// </summary>
			public void RefreshOutputList()
			{
				// find what flags should exists
				List<int> updateIDs = new List<int>();
				foreach (Configuration.OutputColumnType ct in OutputColumnTypes)
				{
					// Collects the distinct nonzero UpdateIds in the order they are first seen.
					if (!updateIDs.Contains(ct.UpdateId) && (ct.UpdateId != Configuration.EmptyUpdateID))
						updateIDs.Add(ct.UpdateId);
				}
				// remove unused update flags
				List<Configuration.OutputFlow> delOfs = new List<OutputFlow>();
				foreach (Configuration.OutputFlow of in OutputFlows)
				{
					// Stale Updated flows are gathered first and removed afterwards, because the
					// list cannot change while it is being enumerated.
					if (of.Type == Configuration.OutputType.Updated && (!updateIDs.Contains(of.UpdateID)))
						delOfs.Add(of);
				}
				foreach (Configuration.OutputFlow of in delOfs)
					OutputFlows.Remove(of);
				// add not defined update flags
				foreach (int uid in updateIDs)
				{
					// New Updated flows start selected with all columns. The fixed flows added
					// below start unselected, with ID 0 meaning no output exists for them yet.
					if (OutputFlows.GetFlowByUpdateID(uid) == null)
					{
						Configuration.OutputFlow ecof = new Configuration.OutputFlow();
						ecof.Name = string.Format(Res.TableDifference.OutputOp_Row, uid);
						ecof.Description = string.Format(Res.TableDifference.OutputOp_Row_Description, uid);
						ecof.ID = 0;
						ecof.Selected = true;
						ecof.Type = Configuration.OutputType.Updated;
						ecof.UpdateID = (int)uid;
						ecof.UpdateColumnList(OutputColumnTypes, true);
						this.OutputFlows.Add(ecof);
					}
				}
				// add rest of outputs
				if (OutputFlows.GetFlowByOutputType(Configuration.OutputType.New) == null)
				{
					Configuration.OutputFlow of = new Configuration.OutputFlow();
					of.Name = Res.TableDifference.OutputOp_New;
					of.Description = Res.TableDifference.OutputOp_New_Description;
					of.ID = 0;
					of.Selected = false;
					of.Type = Configuration.OutputType.New;
					of.UpdateColumnList(OutputColumnTypes, true);
					this.OutputFlows.Add(of);
				}
				if (OutputFlows.GetFlowByOutputType(Configuration.OutputType.Deleted) == null)
				{
					Configuration.OutputFlow of = new Configuration.OutputFlow();
					of.Name = Res.TableDifference.OutputOp_Deleted;
					of.Description = Res.TableDifference.OutputOp_Deleted_Description;
					of.ID = 0;
					of.Selected = false;
					of.Type = Configuration.OutputType.Deleted;
					of.UpdateColumnList(OutputColumnTypes, true);
					this.OutputFlows.Add(of);
				}
				if (OutputFlows.GetFlowByOutputType(Configuration.OutputType.Unchanged) == null)
				{
					Configuration.OutputFlow of = new Configuration.OutputFlow();
					of.Name = Res.TableDifference.OutputOp_Unchanged;
					of.Description = Res.TableDifference.OutputOp_Unchanged_Description;
					of.ID = 0;
					of.Selected = false;
					of.Type = Configuration.OutputType.Unchanged;
					of.UpdateColumnList(OutputColumnTypes, true);
					this.OutputFlows.Add(of);
				}
				if (OutputFlows.GetFlowByOutputType(Configuration.OutputType.DiffLog) == null)
				{
					Configuration.OutputFlow of = new Configuration.OutputFlow();
					of.Name = Res.TableDifference.OutputOp_Diff;
					of.Description = Res.TableDifference.OutputOp_Diff_Description;
					of.ID = 0;
					of.Selected = false;
					of.Type = Configuration.OutputType.DiffLog;
					this.OutputFlows.Add(of);
				}
			}
			#endregion

			#region Private Methods
			void SaveComponentVersion()
			{
				// store version of this component
				int iVersion = ((DtsPipelineComponentAttribute)Attribute.GetCustomAttribute
					(typeof(TableDifference), typeof(DtsPipelineComponentAttribute), false)).CurrentVersion;
				metaData.Version = iVersion;
			}

			/// <summary>
			/// Writes the column configuration as parallel arrays in sorted order, so both input
			/// columns of every entry must be bound. The lineage arrays are saved with ContainsID
			/// set, which marks them as holding lineage IDs.
			/// </summary>
			void SaveInputs()
			{
				// prepare values
				int cols = OutputColumnTypes.Count;
				int[] newcolumns = new int[cols];
				int[] oldcolumns = new int[cols];
				int[] keyOrders = new int[cols];
				int[] updateIds = new int[cols];
				int[] checkOptionIds = new int[cols];
				string[] columnNames = new string[cols];

				// sort properties so we can save them in known and readable order
				OutputColumnTypes.Sort();
				for (int i = 0; i < cols; i++)
				{
					Configuration.OutputColumnType ct = OutputColumnTypes[i];
					// savedIndex is this column's position in the saved arrays, and it later
					// becomes the ColumnIndex of the output columns.
					ct.savedIndex = i;
					// get columns
					newcolumns[i] = ct.NewInputColumn.LineageID;
					oldcolumns[i] = ct.OldInputColumn.LineageID;
					// get comparison types
					keyOrders[i] = ct.KeyOrder;
					updateIds[i] = ct.UpdateId;
					checkOptionIds[i] = (int)ct.CheckOption;
					// name for some backward compatibility (cannot cope renaming input columns)
					columnNames[i] = ct.Name;
				}

				// check column settings
				// output column names
				SetPropertyValue(NewColumns, newcolumns, true);
				SetPropertyValue(OldColumns, oldcolumns, true);
				SetPropertyValue(KeyOrders, keyOrders, false);
				SetPropertyValue(UpdateIds, updateIds, false);
				SetPropertyValue(TableDifference.CheckOptions, checkOptionIds, false);
				SetPropertyValue(ColumnNames, columnNames, false);
			}

			/// <summary>
			/// Updates the component custom property that has exactly this name, creating it when
			/// absent.
			/// </summary>
			void SetPropertyValue(string name, object value, bool containsId)
			{
				IDTSCustomProperty100 entry = null;
				foreach (IDTSCustomProperty100 item in metaData.CustomPropertyCollection)
					if (item.Name == name)
					{
						entry = item;
						break;
					}
				if (entry == null)
					entry = metaData.CustomPropertyCollection.New();
				entry.Name = name;
				entry.Value = value;
				entry.ContainsID = containsId;
				// hide internal properties
				if (entry.Name == SupportsIgnoreWidthSort)
					entry.Hide();
			}

			/// <summary>
			/// Reconciles the metadata outputs with OutputFlows in two passes. First, each existing
			/// output is matched to a flow by ID, or by its type string for older metadata, in
			/// which case the flow adopts the output's ID. Outputs of unselected or unmatched flows
			/// are deleted after enumeration. Second, each selected flow is created or updated and
			/// its columns are rebuilt.
			/// </summary>
			void SaveOutputs()
			{
				// store removed outputs (cannot delete them while they are enumerated)
				List<int> OutputsForDelete = new List<int>();
				foreach (IDTSOutput100 o in metaData.OutputCollection)
				{
					// get outputs related to this flow
					Configuration.OutputFlow of = OutputFlows.GetFlowByID(o.ID);
					// if this output is mapped to flow object
					if (of != null)
					{
						// if it is not selected (remove it)
						if (!of.Selected)
							OutputsForDelete.Add(o.ID);
					}
					else
					{
						// try to match old configuration versions
						Configuration.OutputFlow of2 = null;
						// Type strings are compared upper-cased; an output whose string matches no
						// case, or whose matching flow is missing, is deleted.
						switch (o.CustomPropertyCollection[TableDifference.OutputType].Value.ToString().ToUpper())
						{
							case "NEW":
								of2 = OutputFlows.GetFlowByOutputType(Configuration.OutputType.New);
								break;
							case "DELETED":
								of2 = OutputFlows.GetFlowByOutputType(Configuration.OutputType.Deleted);
								break;
							case "UNCHANGED":
								of2 = OutputFlows.GetFlowByOutputType(Configuration.OutputType.Unchanged);
								break;
							case "UPDATE":
								try
								{
									int iup = (int)o.CustomPropertyCollection[UpdateId].Value;
									of2 = OutputFlows.GetFlowByUpdateID(iup);
								}
								catch
								{
									// invalid update not matched
								}
								break;
							case "RESTUPDATE":
								of2 = OutputFlows.GetFlowByOutputType(Configuration.OutputType.DiffLog);
								break;
						}
						if (of2 == null)
							OutputsForDelete.Add(o.ID);
						else
							of2.ID = o.ID;
					}
				}

				// delete output that are not defined in new configuration
				foreach (int id in OutputsForDelete)
					metaData.OutputCollection.RemoveObjectByID(id);

				// save selected outputs
				foreach (Configuration.OutputFlow of in OutputFlows)
				{
					// not selected output will be ignored
					if (!of.Selected)
						continue;

					// Each saved output is asynchronous (SynchronousInputID 0), so its rows come
					// only from AddRowToOutputBuffer on the worker thread.
					IDTSOutput100 o;
					// get output if it is already defined
					if (of.ID != Configuration.EmptyOutputFlowId)
					{
						// find output
						o = metaData.OutputCollection.GetObjectByID(of.ID);
						// optimize performance
						o.SynchronousInputID = 0;
						// set update ID
						try
						{
							// Outputs from version 1.0 metadata may lack the UpdateId property;
							// the indexer then throws and the property is created instead.
							o.CustomPropertyCollection[UpdateId].Value = of.UpdateID;
						}
						catch
						{
							// if from old version (1.0) then create it
							IDTSCustomProperty100 cp2 = o.CustomPropertyCollection.New();
							cp2.Name = UpdateId;
							cp2.Value = of.UpdateID;
						}
					}
					else
					{
						// create output
						o = metaData.OutputCollection.New();
						// optimize performance
						o.SynchronousInputID = 0;
						// store ID so next time we can find output
						of.ID = o.ID;
						// store output type
						IDTSCustomProperty100 cp = o.CustomPropertyCollection.New();
						// New outputs record their type by enum name, which LoadFromConfiguration
						// parses back.
						cp.Name = TableDifference.OutputType;
						cp.Value = of.Type.ToString();
						// set update ID
						IDTSCustomProperty100 cp2 = o.CustomPropertyCollection.New();
						cp2.Name = UpdateId;
						cp2.Value = of.UpdateID;
						// ready!
					}

					// set output properties
					o.Name = of.Name;
					o.Description = of.Description;

					// remove all output columns and set them again - buffer will be refreshed
					o.OutputColumnCollection.RemoveAll();
					// Columns are recreated from scratch, and IsSorted becomes true again only if
					// a key column is written.
					o.IsSorted = false;

					// set columns in output
					if (of.Type == OutputType.DiffLog)
					{
						// special case - diff log
						SaveLogOutput(o);
					}
					else
					{
						// normal case - insert columns
						int k = 1;
						// Columns are written in OutputColumnType order, keys first, and each key
						// takes the next SortKeyPosition: with two keys, positions 1 and 2.
						of.Columns.Sort();
						foreach (var col in of.Columns)
						{
							if (!col.Selected) continue;
							// create output column
							IDTSOutputColumn100 oc = o.OutputColumnCollection.New();
							// we are converting types trough "old" table
							IDTSInputColumn100 old_ic = OldInput.InputColumnCollection.GetInputColumnByLineageID(col.OutputColumnType.OldInputColumn.LineageID);
							// set output column
							oc.Name = col.Name;
							// Type, length, precision, scale and code page come from the old input
							// column; Validate requires the new side to agree.
							oc.SetDataTypeProperties
								(
								old_ic.DataType,
								old_ic.Length,
								old_ic.Precision,
								old_ic.Scale,
								old_ic.CodePage
								);
							if (col.OutputColumnType.IsKey)
							{
								oc.SortKeyPosition = k++;
								o.IsSorted = true;
							}
							// store column index as reference
							IDTSCustomProperty100 cp = oc.CustomPropertyCollection.New();
							cp.Name = ColumnIndex;
							// ColumnIndex ties the output column back to its configured column
							// through savedIndex, and LoadFromConfiguration reads it back.
							cp.Value = col.OutputColumnType.savedIndex;
							cp.ContainsID = false;
						}
					}
				}
			}

			/// <summary>
			/// Defines the DiffLog output: eight fixed columns, then optionally an OLD_CURR_ and a
			/// NEW_CURR_ copy of each configured column, alternating, which matches the value order
			/// LogDifference builds. SortOutputColumns forces this list order onto the output.
			/// </summary>
			private void SaveLogOutput(IDTSOutput100 o)
			{
				List<RefreshColumn> columns = new List<RefreshColumn>()
				{
					new RefreshColumn() { Name = LogColLogID , Description = Res.TableDifference.LogFieldLogId, DataType = DataType.DT_I8 },
					new RefreshColumn() { Name = LogColTimestamp, Description = Res.TableDifference.LogFieldTimestamp, DataType = DataType.DT_I8 },
					new RefreshColumn() { Name = LogColDiffType, Description = Res.TableDifference.LogFieldDiffType, DataType = DataType.DT_WSTR, Length = 255 },
					new RefreshColumn() { Name = LogColDiffIsKey, Description = Res.TableDifference.LogFieldDiffIsKey, DataType = DataType.DT_BOOL },
					new RefreshColumn() { Name = LogColNewValue, Description = Res.TableDifference.LogFieldDiffNewValue, DataType = DataType.DT_WSTR, Length = MaxStrLengthValueInLog },
					new RefreshColumn() { Name = LogColOldValue, Description = Res.TableDifference.LogFieldDiffOldValue, DataType = DataType.DT_WSTR, Length = MaxStrLengthValueInLog },
					new RefreshColumn() { Name = LogColNewValueLen, Description = Res.TableDifference.LogFieldDiffNewValueLen, DataType = DataType.DT_I4 },
					new RefreshColumn() { Name = LogColOldValueLen, Description = Res.TableDifference.LogFieldDiffOldValueLen, DataType = DataType.DT_I4 }
				};

				// should we include input columns in error log?
				if (IncludeInputColumnsInLogOutput)
				{
					// The candidates carry the metadata of every input column under a prefixed
					// name; only those matching configured columns are added below.
					List<RefreshColumn> colOldValues = RemappedColumn(OldInput, "OLD_CURR_");
					List<RefreshColumn> colNewValues = RemappedColumn(NewInput, "NEW_CURR_");

					// remaped columns match same field
					foreach (OutputColumnType col in OutputColumnTypes)
					{
						// For each configured column, the prefixed old column and then the
						// prefixed new column are appended, keeping the pairs in configured order.
						columns.Add(colOldValues.Find(delegate(RefreshColumn col2)
						{
							return col2.Name == "OLD_CURR_" + col.Name;
						}));
						columns.Add(colNewValues.Find(delegate(RefreshColumn col2)
						{
							return col2.Name == "NEW_CURR_" + col.Name;
						}));
					}
				}

				// update ouput
				ComponentMetadataUpdater.SyncOutputColumns(o, columns, false);
				// force column ordering
				ComponentMetadataUpdater.SortOutputColumns(o.OutputColumnCollection, columns.Select(x => x.Name).ToList());
			}

			/// <summary>
			/// Copies each input column's type metadata under a prefixed name; Amount on the old
			/// input becomes OLD_CURR_Amount.
			/// </summary>
			private List<RefreshColumn> RemappedColumn(IDTSInput100 i, string prefix)
			{
				List<RefreshColumn> outCols = new List<RefreshColumn>();
				foreach (IDTSInputColumn100 col in i.InputColumnCollection)
				{
					outCols.Add(new RefreshColumn()
					{
						Name = prefix + col.Name,
						Description = Res.TableDifference.WarnColumnContent_2P(col.Name, i.Name),
						DataType = col.DataType,
						Length = col.Length,
						CodePage = col.CodePage,
						Precision = col.Precision,
						Scale = col.Scale
					});
				}
				return outCols;
			}
			#endregion

			#region Internals
			/// <summary>
			/// Pairs a display name with a check option value, as listed in
			/// Configuration.CheckOptions.
			/// </summary>
			public sealed class CheckOption
			{
				private string name;
				private TableDifference.Configuration.CheckOptionType value;
				public CheckOption(string name, TableDifference.Configuration.CheckOptionType id)
				{
					this.Name = name;
					this.Value = id;
				}
				public string Name
				{
					get
					{
						return this.name;
					}
					set
					{
						this.name = value;
					}
				}
				public TableDifference.Configuration.CheckOptionType Value
				{
					get
					{
						return this.value;
					}
					set
					{
						this.value = value;
					}
				}
			}
			/// <summary>
			/// One entry in an output flow: which configured column it shows, under what name,
			/// whether it is selected, and the output column's lineage ID once saved. Sorting
			/// follows the referenced OutputColumnType.
			/// </summary>
			public sealed class OutputColumn : System.IComparable
			{
				private bool selected;
				private TableDifference.Configuration.OutputColumnType outputColumnType;
				private Nullable<int> lineageId;
				private string name;
				public OutputColumn()
				{
				}
				public int CompareTo(object obj)
				{
					TableDifference.Configuration.OutputColumn c = obj as TableDifference.Configuration.OutputColumn;
					return this.OutputColumnType.CompareTo(c.OutputColumnType);
				}
				public string Name
				{
					get
					{
						return this.name;
					}
					set
					{
						this.name = value;
					}
				}
				public bool Selected
				{
					get
					{
						return this.selected;
					}
					set
					{
						this.selected = value;
					}
				}
				/// <summary>
				/// Reading the value before any was set throws InvalidOperationException from
				/// Nullable.Value.
				/// </summary>
				public int LineageID
				{
					get
					{
						return this.lineageId.Value;
					}
					set
					{
						this.lineageId = new Nullable<int>(value);
					}
				}
				public string OriginalName
				{
					get
					{
						return this.OutputColumnType.Name;
					}
				}
				public TableDifference.Configuration.OutputColumnType OutputColumnType
				{
					get
					{
						return this.outputColumnType;
					}
					set
					{
						this.outputColumnType = value;
					}
				}
			}
			/// <summary>
			/// One compared column: its name, the bound old and new input columns, data type, check
			/// option, key order and UpdateId. SaveInputs sets savedIndex.
			/// </summary>
			public sealed class OutputColumnType : System.IComparable
			{
				private string name;
				private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 newInputColumn;
				private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 oldInputColumn;
				private int keyOrder;
				private int updateId;
				private Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType;
				private TableDifference.Configuration.CheckOptionType checkOption;
				internal int savedIndex;
				public OutputColumnType()
				{
				}
				/// <summary>
				/// Puts columns with a nonzero KeyOrder first, ordered by KeyOrder. Within equal
				/// KeyOrder, a nonzero UpdateId comes before zero, then UpdateIds ascend, then
				/// names compare ignoring case. Example: A (key 1), B (key 2), C (key 0, update
				/// 10), D (key 0, update 0) sort as A, B, C, D.
				/// </summary>
				public int CompareTo(object obj)
				{
					TableDifference.Configuration.OutputColumnType ct = (TableDifference.Configuration.OutputColumnType)obj;
					if (this.KeyOrder == ct.KeyOrder)
					{
						if (this.UpdateId == ct.UpdateId)
						{
							return System.String.Compare(this.Name, ct.Name, true);
						}
						if (ct.UpdateId == TableDifference.Configuration.EmptyUpdateID)
						{
							return -1;
						}
						if (this.UpdateId == TableDifference.Configuration.EmptyUpdateID)
						{
							return 1;
						}
						return this.UpdateId.CompareTo(ct.UpdateId);
					}
					if (ct.KeyOrder == 0)
					{
						return -1;
					}
					if (this.KeyOrder == 0)
					{
						return 1;
					}
					return this.KeyOrder.CompareTo(ct.KeyOrder);
				}
				public TableDifference.Configuration.CheckOptionType CheckOption
				{
					get
					{
						return this.checkOption;
					}
					set
					{
						this.checkOption = value;
					}
				}
				public int KeyOrder
				{
					get
					{
						return this.keyOrder;
					}
					set
					{
						this.keyOrder = value;
					}
				}
				public int UpdateId
				{
					get
					{
						return this.updateId;
					}
					set
					{
						this.updateId = value;
					}
				}
				public Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType DataType
				{
					get
					{
						return this.dataType;
					}
					set
					{
						this.dataType = value;
					}
				}
				public string Name
				{
					get
					{
						return this.name;
					}
					set
					{
						this.name = value;
					}
				}
				public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 NewInputColumn
				{
					get
					{
						return this.newInputColumn;
					}
					set
					{
						this.newInputColumn = value;
					}
				}
				public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 OldInputColumn
				{
					get
					{
						return this.oldInputColumn;
					}
					set
					{
						this.oldInputColumn = value;
					}
				}
				public bool IsKey
				{
					get
					{
						return this.CheckOption == Configuration.CheckOptionType.Key;
					}
				}
			}
			public sealed class OutputColumnTypeList : System.Collections.Generic.List<TableDifference.Configuration.OutputColumnType>
			{
				public OutputColumnTypeList()
				{
				}
				/// <summary>
				/// Matches ignoring case with an ordinal comparison, skips entries without a name,
				/// and returns null when nothing matches.
				/// </summary>
				public TableDifference.Configuration.OutputColumnType GetColumnByName(string columnName)
				{
					foreach (TableDifference.Configuration.OutputColumnType ct in this)
					{
						if (ct.Name != null && ct.Name.Equals(columnName, System.StringComparison.OrdinalIgnoreCase))
						{
							return ct;
						}
					}
					return null;
				}
			}
			/// <summary>
			/// Describes one output: its type, its metadata ID (0 until saved), an UpdateID for
			/// Updated flows, whether it is selected, and its column list.
			/// </summary>
			public sealed class OutputFlow
			{
				private string name;
				private string description;
				private TableDifference.Configuration.OutputType type;
				private int id;
				private int updateId;
				private System.Collections.Generic.List<TableDifference.Configuration.OutputColumn> columns;
				private bool selected;
				/// <summary>
				/// Type is set before UpdateID because the UpdateID setter throws for a nonzero
				/// value on a flow that is not Updated.
				/// </summary>
				public OutputFlow()
				{
					this.Columns = new System.Collections.Generic.List<TableDifference.Configuration.OutputColumn>();
					this.Name = Res.TableDifference.OutputOp_DefaultName;
					this.Description = System.String.Empty;
					this.Type = TableDifference.Configuration.OutputType.Unchanged;
					this.ID = TableDifference.Configuration.EmptyOutputFlowId;
					this.UpdateID = TableDifference.Configuration.EmptyUpdateID;
				}
				/// <summary>
				/// Appends an entry for each configured column not yet referenced, comparing by
				/// reference, with the given selection and lineage 0. DiffLog flows are left as
				/// they are, because SaveLogOutput defines their columns.
				/// </summary>
				public void UpdateColumnList(TableDifference.Configuration.OutputColumnTypeList colTypes, bool selected)
				{
					if (this.type == TableDifference.Configuration.OutputType.DiffLog)
					{
						return;
					}
					foreach (TableDifference.Configuration.OutputColumnType ct in colTypes)
					{
						bool flag = false;
						foreach (TableDifference.Configuration.OutputColumn col in this.Columns)
						{
							if (col.OutputColumnType == ct)
							{
								flag = true;
								break;
							}
						}
						if (!flag)
						{
							TableDifference.Configuration.OutputColumn col2 = new TableDifference.Configuration.OutputColumn();
							col2.OutputColumnType = ct;
							col2.Name = ct.Name;
							col2.Selected = selected;
							col2.LineageID = TableDifference.Configuration.EmptyLineageID;
							this.Columns.Add(col2);
						}
					}
				}
				/// <summary>
				/// Returns the position in Columns of the first selected entry for this column
				/// type, or -1 if there is none. The index advances for every entry, so it equals
				/// the list position even past unselected entries.
				/// </summary>
				public int GetSelectedIndexOfColumnType(TableDifference.Configuration.OutputColumnType outputColumnType)
				{
					int index = 0;
					OutputColumn col;
					for (int i = 0; i < this.Columns.Count; i++)
					{
						col = this.Columns[i];
						if (col.OutputColumnType == outputColumnType && col.Selected)
							return index;
						index++;
					}
					return -1;
				}
				public override string ToString()
				{
					string r;
					if (this.UpdateID != 0)
						r = string.Format(Res.TableDifference.OutputUpdateNameId, Name, UpdateID);
					else
						r = Name;
					return r;
				}
				public int SelectedCount
				{
					get
					{
						int l = 0;
						foreach (TableDifference.Configuration.OutputColumn col in this.Columns)
						{
							if (col.Selected)
							{
								l++;
							}
						}
						return l;
					}
				}
				public bool Selected
				{
					get
					{
						return this.selected;
					}
					set
					{
						this.selected = value;
					}
				}
				public string Description
				{
					get
					{
						return this.description;
					}
					set
					{
						this.description = value;
					}
				}
				public int UpdateID
				{
					get
					{
						return this.updateId;
					}
					set
					{
                        // Only Updated flows may carry a nonzero ID.
                        if (this.Type != TableDifference.Configuration.OutputType.Updated && value != 0)
						{
							throw new System.Exception(Res.TableDifference.ErrBadUpdateID);
						}
						this.updateId = value;
					}
				}
				public System.Collections.Generic.List<TableDifference.Configuration.OutputColumn> Columns
				{
					get
					{
						return this.columns;
					}
					set
					{
						this.columns = value;
					}
				}
				public int ID
				{
					get
					{
						return this.id;
					}
					set
					{
						this.id = value;
					}
				}
				public TableDifference.Configuration.OutputType Type
				{
					get
					{
						return this.type;
					}
					set
					{
						this.type = value;
						// Switching to any other type clears UpdateID, which keeps the rule
						// enforced by the UpdateID setter.
						if (value != TableDifference.Configuration.OutputType.Updated)
						{
							this.UpdateID = TableDifference.Configuration.EmptyUpdateID;
						}
					}
				}
				public string Name
				{
					get
					{
						return this.name;
					}
					set
					{
						this.name = value;
					}
				}
			}
			public sealed class OutputFlowList : System.Collections.Generic.List<TableDifference.Configuration.OutputFlow>
			{
				public OutputFlowList()
				{
				}
				public TableDifference.Configuration.OutputFlow GetFlowByID(int id)
				{
					foreach (TableDifference.Configuration.OutputFlow of in this)
					{
						if (of.ID == id)
						{
							return of;
						}
					}
					return null;
				}
				/// <summary>
				/// Only Updated flows hold nonzero IDs, so a nonzero ID finds the Updated flow for
				/// that ID.
				/// </summary>
				public TableDifference.Configuration.OutputFlow GetFlowByUpdateID(int id)
				{
					foreach (TableDifference.Configuration.OutputFlow of in this)
					{
						if (of.UpdateID == id)
						{
							return of;
						}
					}
					return null;
				}
				public TableDifference.Configuration.OutputFlow GetFlowByOutputType(Configuration.OutputType outflow)
				{
					foreach (TableDifference.Configuration.OutputFlow of in this)
					{
						if (of.Type == outflow)
							return of;
					}
					return null;
				}
			}
			public sealed class Warning
			{
				private string description;
				public Warning(string desc)
				{
					this.Description = desc;
				}
				public string Description
				{
					get
					{
						return this.description;
					}
					set
					{
						this.description = value;
					}
				}
			}

            /// <summary>
            /// Key and Compare columns take part in the merge comparison, while UseOld and UseNew
            /// columns are only copied. SaveInputs stores the numeric values, so reordering the
            /// members would change the meaning of saved metadata.
            /// </summary>
            public enum CheckOptionType
            {
                Key,
                Compare,
                UseOld,
                UseNew
            }

            /// <summary>
            /// Each output stores the member name as text in its type property, and
            /// LoadFromConfiguration parses it back ignoring case, so renamed members would no
            /// longer parse.
            /// </summary>
            public enum OutputType
            {
                New,
                Deleted,
                Unchanged,
                Updated,
                DiffLog
            }
			#endregion
		}
		#endregion

		#region InputInformation
		/// <summary>
		/// Run-time state for one input: the row cache, whether the last buffer has arrived, and
		/// the map from configured column index to pipeline buffer column.
		/// </summary>
		private sealed class InputInformation
		{
			// input ID
			public int InputId;
			// data 
			public Buffer BufferCache;
			// finished
			public bool LoadFinished;
			// number of rows read
			internal int NumberOfRows;
			// Buffer column indexes
			private int[] columnIndexes;

			/// <summary>
			/// Requires parent.configuration to be loaded, as PreExecute ensures first.
			/// </summary>
			public InputInformation(TableDifference parent, IDTSInput100 input, bool isNewInput)
			{
				InputId = input.ID;
				LoadFinished = false;
				NumberOfRows = 0;
				columnIndexes = new int[parent.configuration.OutputColumnTypes.Count];
				// create array of columns
				for (int i = 0; i < parent.configuration.OutputColumnTypes.Count; i++)
				{
					Configuration.OutputColumnType ts = parent.configuration.OutputColumnTypes[i];
					if (isNewInput)
						columnIndexes[i] = parent.BufferManager.FindColumnByLineageID(input.Buffer, ts.NewInputColumn.LineageID);
					else
						columnIndexes[i] = parent.BufferManager.FindColumnByLineageID(input.Buffer, ts.OldInputColumn.LineageID);
				}
				// create simple buffer
				BufferCache = new Buffer(parent.configuration.OutputColumnTypes);
				// set locale settings
				BufferCache.StringCultureID = parent.configuration.StringCompareCultureId;
				// Both caches receive the same culture and options, so string comparison behaves
				// the same whichever cache's CompareColumns is called.
				CompareOptions f = CompareOptions.None;
				if (parent.configuration.StringCompareIgnoreCase)
					f |= CompareOptions.IgnoreCase;
				if (parent.configuration.StringCompareIgnoreKana)
					f |= CompareOptions.IgnoreKanaType;
				if (parent.configuration.StringCompareIgnoreWidth)
					f |= CompareOptions.IgnoreWidth;
				if (parent.configuration.StringCompareIgnoreNonSpace)
					f |= CompareOptions.IgnoreNonSpace;
				if (parent.configuration.StringCompareIgnoreSymbols)
					f |= CompareOptions.IgnoreSymbols;
				if (parent.configuration.StringCompareSort)
					f |= CompareOptions.StringSort;
				BufferCache.StringOptions = f;
			}

			/// <summary>
			/// Copies the current pipeline row into a Row ordered like OutputColumnTypes. Database
			/// nulls become null, which CompareColumns sorts first. Blob columns are read whole
			/// into byte arrays, so a 10-byte blob is read with GetBlobData(index, 0, 10).
			/// </summary>
			public void AddRow(PipelineBuffer pb)
			{
				// fill row
				object[] data = new object[columnIndexes.Length];
				NumberOfRows++;
				for (int i = 0; i < columnIndexes.Length; i++)
				{
					// get column index
					int index = columnIndexes[i];
					// check if null
					if (pb.IsDbNull(index))
						data[i] = null;
					else
						if (pb[index] is BlobColumn)
							data[i] = pb.GetBlobData(index, 0, (int)pb.GetBlobLength(index));
						else
							data[i] = pb[index];
				}
				// lock buffer while inserting data
				lock (BufferCache)
				{
					// The cache is locked here and again inside AddLast; Monitor locks are
					// reentrant, so the same thread takes the lock twice without blocking.
					BufferCache.AddLast(new Row(data));
				}
			}

			public bool ContainsData
			{
				get
				{
					return !BufferCache.IsEmpty;
				}
			}

			/// <summary>
			/// An input counts as processed only when its last buffer has arrived and every cached
			/// row has been consumed.
			/// </summary>
			public bool Processed
			{
				get
				{
					return LoadFinished && !ContainsData;
				}
			}

			/// <summary>
			/// The cached row count, which ProcessInput compares against its throttling thresholds.
			/// </summary>
			public int Count
			{
				get
				{
					return BufferCache.rows.Count;
				}
			}
		}
		#endregion

		#region OutputInformation
		/// <summary>
		/// Writes Rows into one output's pipeline buffer. bufferColumnIndexes[k] is the buffer
		/// column and rowColumnIndexes[k] is the Row position that feeds it. Without a flow the
		/// writer has OutputID -1, so PrimeOutput matches no buffer to it and its rows are dropped.
		/// </summary>
		private sealed class OutputInformation
		{
			// output buffer
			public PipelineBuffer OutputBuffer;
			// buffer column indexes
			private int[] bufferColumnIndexes;
			private int[] rowColumnIndexes;
			// output types
			private Configuration.OutputType outputType;
			// output buffer Id
			public int OutputID;
			// owning component
			private TableDifference parent;
			// number of rows written
			internal int NumberOfRows;

			/// <summary>
			/// For DiffLog the Row positions are each column's place in the flow, matching the
			/// value order of LogDifference. For other outputs they are the configured column index
			/// of each selected column.
			/// </summary>
			public OutputInformation(TableDifference parent, Configuration.OutputType ot, Configuration.OutputFlow outputFlow)
			{
				int targetOutputRowNumber = 0;
				outputType = ot;
				this.parent = parent;
				NumberOfRows = 0;
				if (outputFlow != null)
				{
					// get output id
					OutputID = outputFlow.ID;
					// get indexes
					bufferColumnIndexes = new int[outputFlow.SelectedCount];
					rowColumnIndexes = new int[outputFlow.SelectedCount];

					// get output
					IDTSOutput100 output = parent.ComponentMetaData.OutputCollection.FindObjectByID(outputFlow.ID);

					// check if this is log flow
					if (ot == Configuration.OutputType.DiffLog)
					{
						// log flow
						for (int i = 0; i < outputFlow.Columns.Count; i++)
						{
							// Log columns without a saved lineage ID are skipped, and so are
							// columns missing from the buffer, which raise ArgumentException.
							if (outputFlow.Columns[i].LineageID > Configuration.EmptyLineageID)
							{
								try
								{
									// and try to find descriptor for use when buffer is to be updated
									bufferColumnIndexes[targetOutputRowNumber] = parent.BufferManager.FindColumnByLineageID(output.Buffer, outputFlow.Columns[i].LineageID);

									// remember source value index
									rowColumnIndexes[targetOutputRowNumber] = i;

									targetOutputRowNumber++;
								}
								catch (ArgumentException)
								{
									// column not found in buffer
								}
							}
						}
					}
					else
					{
						// normal flow
						for (int i = 0; i < parent.configuration.OutputColumnTypes.Count; i++)
						{
							// find i-th column in output flow
							int columnOffset = outputFlow.GetSelectedIndexOfColumnType(parent.configuration.OutputColumnTypes[i]);
							// if found then add it
							if (columnOffset != -1)
							{
								// A selected column that is not found in the output buffer is
								// skipped, and targetOutputRowNumber advances only for columns
								// that were mapped.
								try
								{
									// and try to find descriptor for use when buffer is to be updated
									bufferColumnIndexes[targetOutputRowNumber] = parent.BufferManager.FindColumnByLineageID(output.Buffer, outputFlow.Columns[columnOffset].LineageID);

									// remember source value index
									rowColumnIndexes[targetOutputRowNumber] = i;

									targetOutputRowNumber++;
								}
								catch (ArgumentException)
								{
									// column not found in buffer
								}
							}
						}
					}
				}
				else
				{
					// no output flow selected - empty output
					OutputID = -1;
				}
			}

			/// <summary>
			/// Appends a buffer row and fills each mapped column: null becomes a buffer NULL, blob
			/// columns receive the byte array through AddBlobData, and other values are assigned
			/// directly. Without an attached buffer nothing is written and NumberOfRows does not
			/// change.
			/// </summary>
			public void AddRowToOutputBuffer(Row r)
			{
				if (OutputBuffer != null)
				{
					NumberOfRows++;
					OutputBuffer.AddRow();
					for (int i = 0; i < bufferColumnIndexes.Length; i++)
					{
						int val = rowColumnIndexes[i];
						// check if null
						if (r[val] == null)
							OutputBuffer.SetNull(bufferColumnIndexes[i]);
						else
							if (OutputBuffer[bufferColumnIndexes[i]] is BlobColumn)
								OutputBuffer.AddBlobData(bufferColumnIndexes[i], (byte[])r[val]);
							else
								OutputBuffer[bufferColumnIndexes[i]] = r[val];
					}
				}
			}

			public void SetEndOfRowset()
			{
				if (OutputBuffer != null)
					OutputBuffer.SetEndOfRowset();
			}
		}
		#endregion

		#region Row 
		/// <summary>
		/// Stores the given array itself, so writes through the indexer change that array, as
		/// ProcessRows does when it copies UseOld values into the new row.
		/// </summary>
		internal sealed class Row
		{
			private object[] values;

			public Row(object[] data)
			{
				values = data;
			}

			public object this[int index]
			{
				get
				{
					return values[index];
				}
				set
				{
					values[index] = value;
				}
			}
		}
		#endregion
		#endregion
	}
}
