/*
 * Compares two row streams, an old input and a new input, and sends each row to an unchanged, new,
 * deleted or per-column updated output, with an optional diff log of the differing values. At run
 * time ProcessInput copies the rows of each input into its own Buffer of Row objects. A background
 * thread started in PreExecute merges the heads of both buffers using the configured key and
 * compare columns, and writes to the output buffers that PrimeOutput assigns. The two threads
 * share the buffers, the LoadFinished flags and the hasData and done events; ProcessInput
 * throttles itself as the buffers grow, waits for the thread once both inputs have ended, and
 * PostExecute rethrows any error the thread kept. The nested Configuration class reads and writes
 * the column mapping, options and output layout stored as custom properties in the component
 * metadata, remaps columns by name and type when the inputs change, and upgrades metadata stored
 * in the older layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// TableDifference is a pipeline component of type Transform.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DtsPipelineComponentAttribute(ComponentType = Microsoft.SqlServer.Dts.Pipeline.ComponentType.Transform, IconResource = "TableDifference.Icon.ico", LocalizationType = typeof(TableDifference), CurrentVersion = 3, UITypeName = "WelreRio.SqlServer.SSIS.TableDifferenceUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[ComVisible(false)]
	public partial class TableDifference : PipelineComponentEx
	{
		/// <summary>
		/// Fires errors into the pipeline and provides VerifyLicensed for Validate; it is created
		/// in the constructor, so it exists at design time as well as at run time.
		/// </summary>
		private ComponentHelper helper;
		/// <summary>
		/// Row caches for the two inputs, created in PreExecute; ProcessInput fills them on the
		/// pipeline thread and Compare drains them from the head on its own thread.
		/// </summary>
		private InputInformation oldInput;
		private InputInformation newInput;
		/// <summary>
		/// One wrapper per fixed output kind. All four are non-null after PreExecute, because
		/// Configuration.RefreshOutputList adds a flow of each of these types when one is absent. A
		/// wrapper whose output is unselected or not yet created gets no buffer and drops the rows
		/// it is given.
		/// </summary>
		private OutputInformation unchangedOutput;
		private OutputInformation newOutput;
		private OutputInformation deletedOutput;
		private OutputInformation logOutput;
		private Configuration configuration;
		/// <summary>
		/// Update outputs keyed by their flow's UpdateID. Compare picks one through the UpdateId of
		/// the first compare column that differs, so several columns sharing an UpdateId feed the
		/// same output.
		/// </summary>
		private Dictionary<int, OutputInformation> updateOutputs;
		/// <summary>
		/// Auto-reset event that ProcessInput sets after every buffer so Compare wakes to consume
		/// new rows; Compare also times out after five seconds, so a missed signal only delays it.
		/// </summary>
		private AutoResetEvent hasData;
		/// <summary>
		/// Manual-reset event set in Compare's finally block, whether the thread ends normally or
		/// by an exception; once set it stays set, which ends the throttling sleeps in ProcessInput
		/// and releases its final wait.
		/// </summary>
		private ManualResetEvent done;
		private Thread thread;
		/// <summary>
		/// Exception caught on the Compare thread; it can't propagate across threads, so
		/// PostExecute rethrows it wrapped on the pipeline thread.
		/// </summary>
		private Exception exception;
		/// <summary>
		/// Largest RowCount seen in any input buffer so far; ProcessInput scales both throttling
		/// limits from it.
		/// </summary>
		private int bufferMaxRows;

		public TableDifference()
		{
			helper = new ComponentHelper(this);
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		#region Public Methods

		/// <summary>
		/// Loads the configuration, prepares inputs and outputs and starts the comparison thread.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();
			// Rebuilt on every execution, before the loop below adds update outputs to it.
			updateOutputs = new Dictionary<int, OutputInformation>();
			// Loaded with autoMapColumns false, so run time never rewrites the metadata; it must
			// be assigned before the InputInformation constructors, which read the column list and
			// string options through parent.configuration.
			configuration = new Configuration(ComponentMetaData, false);
			// The old wrapper maps each configured column through OldInputColumn and the new one
			// through NewInputColumn, so both caches hold the values of each row in the same
			// column order.
			oldInput = new InputInformation(this, configuration.OldInput, false);
			newInput = new InputInformation(this, configuration.NewInput, true);
			foreach (Configuration.OutputFlow currOutputFlow in configuration.OutputFlows)
			{
				// A flow that is selected and already has an output ID gets a wrapper bound to its
				// columns; otherwise the else branch builds a wrapper with OutputID -1, which
				// PrimeOutput never matches, so rows sent to it are dropped.
				if (currOutputFlow.Selected && currOutputFlow.ID != Configuration.EmptyOutputFlowId)
				{
					switch (currOutputFlow.Type)
					{
						case Configuration.OutputType.New:
							newOutput = new OutputInformation(this, Configuration.OutputType.New, currOutputFlow);
							break;

						case Configuration.OutputType.Deleted:
							deletedOutput = new OutputInformation(this, Configuration.OutputType.Deleted, currOutputFlow);
							break;

						case Configuration.OutputType.Unchanged:
							unchangedOutput = new OutputInformation(this, Configuration.OutputType.Unchanged, currOutputFlow);
							break;

						case Configuration.OutputType.Updated:
							// Dictionary.Add throws if two flows share an UpdateID.
							updateOutputs.Add(currOutputFlow.UpdateID, new OutputInformation(this, Configuration.OutputType.Updated, currOutputFlow));
							break;

						case Configuration.OutputType.DiffLog:
							logOutput = new OutputInformation(this, Configuration.OutputType.DiffLog, currOutputFlow);
							break;
					}
				}
				else
				{
					switch (currOutputFlow.Type)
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
							updateOutputs.Add(currOutputFlow.UpdateID, new OutputInformation(this, Configuration.OutputType.Updated, null));
							break;

						case Configuration.OutputType.DiffLog:
							logOutput = new OutputInformation(this, Configuration.OutputType.DiffLog, null);
							break;
					}
				}
			}
			// The events exist before the thread starts, because Compare waits on hasData and sets
			// done from its first pass onward.
			done = new ManualResetEvent(false);
			hasData = new AutoResetEvent(false);
			thread = new Thread(Compare);
			thread.Start();
		}

		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{ 
			base.PrimeOutput(outputs, outputIDs, buffers);

			// Each buffer is matched to a wrapper by output ID; wrappers built without a flow
			// carry OutputID -1 and keep a null buffer. Every ID is also tried against the update
			// outputs, and the inner loop stops at the first one that matches.
			for (int ii = 0; ii < outputIDs.Length; ii++)
			{
				if (outputIDs[ii] == newOutput.OutputID)
				{
					newOutput.OutputBuffer = buffers[ii];
				}
				else if (outputIDs[ii] == unchangedOutput.OutputID)
				{
					unchangedOutput.OutputBuffer = buffers[ii];
				}
				else if (outputIDs[ii] == deletedOutput.OutputID)
				{
					deletedOutput.OutputBuffer = buffers[ii];
				}
				else if (outputIDs[ii] == logOutput.OutputID)
				{
					logOutput.OutputBuffer = buffers[ii];
				}
				foreach (OutputInformation className in updateOutputs.Values)
				{
					if (className.OutputID == outputIDs[ii])
					{
						className.OutputBuffer = buffers[ii];
						break;
					}
				}
			}
		}

		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			InputInformation tmp;
			base.ProcessInput(inputID, buffer);

			// Rows go to the cache that matches the input ID; any ID other than the old input's is
			// treated as the new input.
			if (inputID == oldInput.InputId)
			{
				tmp = oldInput;
				Utils.SetField(buffer, "outPipelineBuffersRow", Marshal.GetObjectForIUnknown(Marshal.GetIUnknownForObject(Utils.GetField(buffer, "outPipelineBuffersRow"))));
			}
			else
			{
				tmp = newInput;
			}
			// Each row is copied into a new Row in the cache, so Compare works on its own copies
			// and not on the pipeline buffer that this call was handed.
			while (buffer.NextRow())
			{
				tmp.AddRow(buffer);
			}
			// LoadFinished must be set only after the last rows are cached, because Compare treats
			// LoadFinished with an empty cache as Processed and then flushes the other side's rows
			// as unmatched.
			if (buffer.EndOfRowset == true)
			{
				tmp.LoadFinished = true;
			}
			// Compare is woken even after an empty buffer, so it also notices that an input has
			// ended.
			hasData.Set();
			if (buffer.RowCount > bufferMaxRows)
			{
				bufferMaxRows = buffer.RowCount;
			}
			// throttle the inputs while the comparison thread catches up
			int maxRows = bufferMaxRows * 2;
			// Example: with buffers of 10000 rows, this call pauses while both caches hold more
			// than 20000 rows, or, once one input has ended, while the other cache holds more than
			// 100000.
			int maxRows2 = bufferMaxRows * 10;
			// While both inputs load, the pause needs both caches over the limit. Compare then has
			// rows on both sides to consume, whereas holding back one input while the other cache
			// is short would not let it advance. done.WaitOne(0) only polls, so the pause also
			// ends if Compare has stopped.
			if (oldInput.LoadFinished == false && newInput.LoadFinished == false)
			{
				while (oldInput.Count > maxRows && newInput.Count > maxRows && !done.WaitOne(0))
				{
					Thread.Sleep(1000);
				}
			}
			else
			{
				// Once one input has ended, only the other input's cache size is checked, against
				// the looser tenfold limit.
				if (oldInput.LoadFinished == true)
				{
					while (newInput.Count > maxRows2 && !done.WaitOne(0))
					{
						Thread.Sleep(1000);
					}
				}
				if (newInput.LoadFinished == true)
				{
					while (oldInput.Count > maxRows2 && !done.WaitOne(0))
					{
						Thread.Sleep(1000);
					}
				}
			}
			// Only a call that sees both inputs finished blocks here; Compare sets done after
			// writing end-of-rowset to every output, or after failing.
			if (oldInput.LoadFinished == true && newInput.LoadFinished == true)
			{
				// waits until the thread has output all data
				done.WaitOne();
			}
		}

		public override void PostExecute()
		{
			base.PostExecute();
			// Errors from the Compare thread surface here on the pipeline's thread, with the
			// original exception kept as the inner one.
			if (exception != null)
			{
				throw new Exception(
					"Task Failed: The task encountered a problem in the user code. Refer to inner exception for details.",
					exception);
			}
		}

		/// <summary>
		/// PerformUpgrade is where you check the pipeline version (which identifies the ObjectVersion of the component)
		/// and perform any upgrades to your custom properties that may be required.
		/// Part of the IDTSPipelineComponent100 interface.
		/// </summary>
		/// <param name="pipelineVersion"></param>
		public override void PerformUpgrade(int pipelineVersion)
		{
			// The target is the CurrentVersion declared in this class's
			// DtsPipelineComponentAttribute.
			int targetVersion = ((DtsPipelineComponentAttribute)Attribute.GetCustomAttribute(this.GetType(), typeof(DtsPipelineComponentAttribute), false)).CurrentVersion;
			// Check if component needs upgrade.
			if (ComponentMetaData.Version < targetVersion)
			{
				// Metadata from an older version is read in the older layout and written back in
				// the current layout by Save, which also stamps the new version.
				Configuration tmp = new Configuration();
				tmp.LoadFromConfiguration_1_0(ComponentMetaData);
				tmp.Save();
				ComponentMetaData.Version = targetVersion;
			}
		}

		#endregion

		#region Component Design Time

		public override DTSValidationStatus Validate()
		{
			helper.VerifyLicensed();
			DTSValidationStatus status = base.Validate();
			// A corrupt status from base validation is returned unchanged, without reading the
			// configuration.
			if (status != DTSValidationStatus.VS_ISCORRUPT)
			{
				try
				{
					// Loaded without auto-mapping, so columns whose lineage IDs no longer resolve
					// keep null input columns and are reported below, not remapped.
					configuration = new Configuration(ComponentMetaData, false);
					// Both inputs must be attached; otherwise validation stops at this first error
					// with VS_ISBROKEN.
					if (configuration.OldInput.IsAttached == false || configuration.NewInput.IsAttached == false)
					{
						helper.FireError(Res.TableDifference.ErrInputsNotAttached);
						return DTSValidationStatus.VS_ISBROKEN;
					}
					try
					{
						// Every problem fires its own error and the loop goes on, so one run
						// reports all broken columns; a missing old or new column skips the rest
						// of that column's checks, which would read from it.
						foreach (Configuration.OutputColumnType outputColumnType in configuration.OutputColumnTypes)
						{
							IDTSInputColumn100 oldColumn = outputColumnType.OldInputColumn;
							IDTSInputColumn100 newColumn = outputColumnType.NewInputColumn;
							if (oldColumn == null)
							{
								helper.FireError(string.Format(Res.TableDifference.ErrColumnNotFoundOld_1P, outputColumnType.Name));
								status = DTSValidationStatus.VS_ISBROKEN;
								continue;
							}
							// The column type's DataType is taken from the new input column when
							// loading resolves it, so this check flags an old column whose type
							// differs from it.
							if (oldColumn.DataType != outputColumnType.DataType)
							{
								helper.FireError(string.Format(Res.TableDifference.ErrColumnOutOfDate_1P, outputColumnType.Name));
								status = DTSValidationStatus.VS_ISBROKEN;
							}
							if (newColumn == null)
							{
								helper.FireError(string.Format(Res.TableDifference.ErrColumnNotFoundNew_1P, outputColumnType.Name));
								status = DTSValidationStatus.VS_ISBROKEN;
								continue;
							}
							if (newColumn.DataType != outputColumnType.DataType)
							{
								helper.FireError(string.Format(Res.TableDifference.ErrColumnOutOfDate_1P, outputColumnType.Name));
								status = DTSValidationStatus.VS_ISBROKEN;
							}
							// Old and new columns must agree on type, length, precision, scale and
							// code page, because the merge compares both sides with one rule per
							// column and the output columns are typed from the old column.
							if (newColumn.DataType != oldColumn.DataType)
							{
								helper.FireError(string.Format(Res.TableDifference.ErrColumnDiffType_1P, outputColumnType.Name));
								status = DTSValidationStatus.VS_ISBROKEN;
							}
							if (newColumn.Length != oldColumn.Length)
							{
								helper.FireError(string.Format(Res.TableDifference.ErrColumnDiffLength_1P, outputColumnType.Name));
								status = DTSValidationStatus.VS_ISBROKEN;
							}
							if (newColumn.Precision != oldColumn.Precision)
							{
								helper.FireError(string.Format(Res.TableDifference.ErrColumnDiffPrec_1P, outputColumnType.Name));
								status = DTSValidationStatus.VS_ISBROKEN;
							}
							if (newColumn.Scale != oldColumn.Scale)
							{
								helper.FireError(string.Format(Res.TableDifference.ErrColumnDiffScale_1P, outputColumnType.Name));
								status = DTSValidationStatus.VS_ISBROKEN;
							}
							// Equal code pages end this column's checks; only a mismatch falls
							// through to the error below.
							if (newColumn.CodePage == oldColumn.CodePage)
							{
								continue;
							}
							helper.FireError(string.Format(Res.TableDifference.ErrColumnDiffPage_1P, outputColumnType.Name));
							status = DTSValidationStatus.VS_ISBROKEN;
						}
					}
					catch
					{
						// An exception while checking columns becomes a generic internal error;
						// one while loading the configuration is caught by the outer handler as
						// ErrGetFields.
						helper.FireError(Res.TableDifference.ErrInternal);
						status = DTSValidationStatus.VS_ISBROKEN;
					}

				}
				catch
				{
					helper.FireError(Res.TableDifference.ErrGetFields);
					status = DTSValidationStatus.VS_ISBROKEN;
				}
			}
			return status;
		}

		#endregion

		#region Component Run Time

		public override void OnInputPathAttached(int inputID)
		{
			// Attaching either input resets the column selection of every input.
			ReinitializeMetaData();
		}

		public override void ReinitializeMetaData()
		{
			foreach (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 input in ComponentMetaData.InputCollection)
			{
				// Each input drops its selection and then selects every upstream column read-only,
				// so the configuration can map any of them; any earlier selection is lost.
				input.InputColumnCollection.RemoveAll();
				IDTSVirtualInput100 vInput = input.GetVirtualInput();
				foreach (IDTSVirtualInputColumn100 vColumn in vInput.VirtualInputColumnCollection)
				{
					vInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_READONLY);
				}
			}
		}

		public override void ProvideComponentProperties()
		{
			//  Called once when the component is dragged onto the canvas.
			base.ProvideComponentProperties();
			// Start by removing anything always removed such as inputs and outputs.
			base.RemoveAllInputsOutputsAndCustomProperties();
			// The two inputs are told apart by the custom property AddInput sets, which
			// LoadFromConfiguration reads, not by their position or name.
			AddInput(assemblyQualifiedName.TableDifferenceNewInput, assemblyQualifiedName.TableDifferenceNEW);
			AddInput(assemblyQualifiedName.TableDifferenceOldInput, assemblyQualifiedName.TableDifferenceOLD);
			Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponentAttribute compAttrib = (Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponentAttribute)Attribute.GetCustomAttribute(this.GetType(), typeof(Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponentAttribute), false);
			// Stamping the current version here lets PerformUpgrade leave newly created components
			// alone.
			ComponentMetaData.Version = compAttrib.CurrentVersion;
		}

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

		#region Private Methods

		/// <summary>
		/// Adds an input with the given name and input type.
		/// </summary>
		/// <param name="name">Input name</param>
		/// <param name="inputType">Value of the input type property</param>
		private void AddInput(string name, string inputType)
		{
			// Creates the input and gives it a single custom property holding inputType, which
			// identifies it as old or new.
			IDTSInput100 input = ComponentMetaData.InputCollection.New();
			input.Name = name;
			IDTSCustomProperty100 inputTypeProp = input.CustomPropertyCollection.New();
			inputTypeProp.Name = assemblyQualifiedName.TableDifferenceInputTypeProp;
			inputTypeProp.Value = inputType;
		}

		private void Compare()
		{
			try
			{
				// checkOptions and updateOutputInformations are parallel to OutputColumnTypes, the
				// same order in which InputInformation.AddRow lays out each Row, so index ii names
				// the same column in both rows and in the configuration.
				int columnCount = configuration.OutputColumnTypes.Count;
				Configuration.CheckOptionType[] checkOptions = new Configuration.CheckOptionType[columnCount];
				OutputInformation[] updateOutputInformations = new OutputInformation[columnCount];
				int j = 0;
				foreach (Configuration.OutputColumnType currOutputColumnType in configuration.OutputColumnTypes)
				{
					checkOptions[j] = currOutputColumnType.CheckOption;
					// A column with UpdateId 0 gets no update output, and if it is the first
					// compare column to differ the update branch throws. An UpdateId without an
					// update output makes this lookup throw KeyNotFoundException, which ends the
					// thread through the catch below.
					if (currOutputColumnType.UpdateId != 0)
					{
						updateOutputInformations[j] = updateOutputs[currOutputColumnType.UpdateId];
					}
					j++;
				}
				// The outer loop runs until each input has finished loading and emptied its cache;
				// each pass waits for a signal or five seconds, then merges while both caches have
				// rows.
				while (oldInput.Processed == false || newInput.Processed == false)
				{
					hasData.WaitOne(5000, true);
					// Only the two head rows are examined, and each pass removes at most one row
					// from each cache. Matching keys therefore meet only if both inputs arrive
					// sorted ascending on the key columns, in the configured key order and by the
					// rules CompareColumns uses.
					while (oldInput.ContainsData == true && newInput.ContainsData == true)
					{
						// Despite their names, oldRow holds the head of the new-input cache and
						// newRow holds the head of the old-input cache. Every CompareColumns call
						// below passes them in this order, so a negative comparison means the
						// new-input row sorts first.
						Row oldRow = newInput.BufferCache.First;
						Row newRow = oldInput.BufferCache.First;
						int i = 0;
						// first different key column index
						int outIndex = -1;
						// Columns are visited in the order SaveNew stored them, sorted by
						// OutputColumnType.CompareTo with nonzero KeyOrder first, so differing
						// keys are found before any compare column. UseOld and UseNew columns
						// never count as a difference.
						for (int ii = 0; ii < columnCount; ii++)
						{
							if (checkOptions[ii] == Configuration.CheckOptionType.Compare || checkOptions[ii] == Configuration.CheckOptionType.Key)
							{
								i = newInput.BufferCache.CompareColumns(oldRow, newRow, ii);
								if (i != 0)
								{
									outIndex = ii;
									break;
								}
							}
						}
						// i stays 0 only when every Key and Compare column matched, which includes
						// a configuration with no such columns; the pair is then unchanged.
						if (i == 0)
						{
							// process unchanged
							for (int ii = 0; ii < columnCount; ii++)
							{
								// UseOld columns take the old input's value and every other column
								// keeps the new input's value. Example: with Name set to UseOld,
								// an unchanged pair emits the new row carrying the old Name.
								if (checkOptions[ii] == Configuration.CheckOptionType.UseOld)
								{
									oldRow[ii] = newRow[ii];
								}
							}
							// An unchanged pair consumes the head of each cache.
							unchangedOutput.AddRowToOutputBuffer(oldRow);
							newInput.BufferCache.RemoveFirst();
							oldInput.BufferCache.RemoveFirst();
							continue;
						}
						else if (checkOptions[outIndex] == Configuration.CheckOptionType.Key)
						{
							// A key mismatch means the heads are different rows: the one with the
							// smaller key has no partner, because the other input has already
							// passed it. Only that head is removed. Example: new head key 5 and
							// old head key 7 give i < 0, so 5 goes to the new output and old row 7
							// meets the next new row.
							AddLogRow(true, outIndex, oldRow, newRow, columnCount);
							if (i < 0)
							{
								// new row
								newOutput.AddRowToOutputBuffer(oldRow);
								newInput.BufferCache.RemoveFirst();
								continue;
							}
							// deleted row
							deletedOutput.AddRowToOutputBuffer(newRow);
							// i > 0 means the old-input head sorts first, so that old row has no
							// match in the new input.
							oldInput.BufferCache.RemoveFirst();
							continue;
						}
						else
						{
							// Keys matched but a compare column differs. UseOld values are copied
							// before logging, so log rows that include all input columns show
							// UseOld columns with the old value on both sides.
							for (int ii = 0; ii < columnCount; ii++)
							{
								if (checkOptions[ii] == Configuration.CheckOptionType.UseOld)
								{
									oldRow[ii] = newRow[ii];
								}
							}
							// updated rows
							// get output from different column update id
							OutputInformation updateOutputInformation = updateOutputInformations[outIndex];
							if (updateOutputInformation == null)
							{
								throw new Exception(string.Format("Internal error while processing output. Could not find an output for the update output column {0}.", configuration.OutputColumnTypes[outIndex].Name));
							}
							// The first difference is logged with isMissing false.
							AddLogRow(false, outIndex, oldRow, newRow, columnCount);
							// Later differences are searched only when a log buffer exists, since
							// AddLogRow would discard them anyway; only Compare columns are
							// checked, as the keys already matched.
							if (logOutput.OutputBuffer != null)
							{
								// log the remaining different columns after the first one
								for (int ii = outIndex + 1; ii < columnCount; ii++)
								{
									if (checkOptions[ii] == Configuration.CheckOptionType.Compare && newInput.BufferCache.CompareColumns(oldRow, newRow, ii) != 0)
									{
										AddLogRow(false, ii, oldRow, newRow, columnCount);
									}
								}
							}
							updateOutputInformation.AddRowToOutputBuffer(oldRow);
							newInput.BufferCache.RemoveFirst();
							oldInput.BufferCache.RemoveFirst();
							continue;
						}
					}
					// Once the old input is processed, every remaining new-input row has no
					// partner and goes to the new output; the mirror case sends old rows to
					// deleted. Processed requires LoadFinished, so no row is flushed while the
					// other input can still deliver its match.
					if (oldInput.Processed == true)
					{
						while (newInput.ContainsData == true)
						{
							newOutput.AddRowToOutputBuffer(newInput.BufferCache.RemoveFirst());
						}
					}
					if (newInput.Processed == true)
					{
						while (oldInput.ContainsData == true)
						{
							deletedOutput.AddRowToOutputBuffer(oldInput.BufferCache.RemoveFirst());
						}
					}
				}
				// End-of-rowset is written only after both inputs are exhausted; an exception ends
				// the loop before this point, so it is then not written.
				unchangedOutput.SetEndOfRowset();
				newOutput.SetEndOfRowset();
				deletedOutput.SetEndOfRowset();
				logOutput.SetEndOfRowset();
				foreach (OutputInformation output in updateOutputs.Values)
				{
					output.SetEndOfRowset();
				}
			}
			catch (Exception ex)
			{
				// The error is fired from this thread and kept for PostExecute; done is still set
				// in finally, so the waits in ProcessInput end.
				helper.FireError(ex.Message);
				exception = ex;
			}
			finally
			{
				done.Set();
			}
		}

		/// <summary>
		/// Adds row to output buffer into log output
		/// </summary>
		/// <param name="isMissing">if difference type is missing row</param>
		/// <param name="columnIndex">index of difference column</param>
		/// <param name="newRow">row from new set</param>
		/// <param name="oldRow">row old set</param>
		/// <param name="columnCount">number of output columns</param>
		private void AddLogRow(bool isMissing, int columnIndex, Row newRow, Row oldRow, int columnCount)
		{
			// Returns at once when the log output has no buffer, so callers can log without
			// checking.
			if (logOutput.OutputBuffer == null)
			{
				return;
			}
			// Both values come from the same column index; for a missing row the other side's
			// value belongs to that input's current head, which has a different key.
			object oldObj = oldRow[columnIndex];
			object newObj = newRow[columnIndex];
			// Field order must match the log output columns as SaveDiffLogOutput lays them out.
			// The row numbers count the rows already removed from each cache, which equals the
			// zero-based position of each current head within its input.
			List<object> row = new List<object>
			{
				oldInput.BufferCache.NumberOfProcessedRows,
				newInput.BufferCache.NumberOfProcessedRows,
				configuration.OutputColumnTypes[columnIndex].Name,
				isMissing,
				ObjectToLogString(oldObj),
				ObjectToLogString(newObj),
				GetLogObjectLength(oldObj),
				GetLogObjectLength(newObj)
			};
			// Each configured column adds an old value then a new value, in OutputColumnTypes
			// order, matching the OldInput_ and NewInput_ column pairs SaveDiffLogOutput adds.
			if (configuration.IncludeInputColumnsInLogOutput == true)
			{
				for (int ii = 0; ii < columnCount; ii++)
				{
					row.Add(oldRow[ii]);
					row.Add(newRow[ii]);
				}
			}
			// OutputInformation writes these values to buffer columns by their position in the
			// Row.
			logOutput.AddRowToOutputBuffer(new Row(row.ToArray()));
		}

		/// <summary>
		/// Converts object to string representation.
		/// </summary>
		/// <param name="o">Object</param>
		/// <returns>String representation</returns>
		private static string ObjectToLogString(object o)
		{
			string res;
			// Example: a byte array 0x0A, 0xFF becomes "0A-FF"; values other than arrays and nulls
			// go through Convert.ToString with the current culture.
			if (o == null)
			{
				res = "(null)";
			}
			else if (o == DBNull.Value)
			{
				res = "(DBNull)";
			}
			else if (o is byte[])
			{
				res = BitConverter.ToString(o as byte[]);
			}
			else
			{
				res = Convert.ToString(o);
			}
			// The cut length, MaxStrLengthValueInLog, is the DT_WSTR length SaveDiffLogOutput
			// gives ValueOld and ValueNew.
			if (res.Length > Configuration.MaxStrLengthValueInLog)
			{
				// may not fit in varchar column
				res = res.Substring(0, Configuration.MaxStrLengthValueInLog);
			}
			return res;
		}

		/// <summary>
		/// Retuns length of the object
		/// </summary>
		/// <param name="o">Object</param>
		/// <returns>Length of the object</returns>
		private static int GetLogObjectLength(object o)
		{
			// Measures the untruncated value: bytes for arrays, characters of Convert.ToString
			// otherwise, and 0 for null, so a 5000-character string logs length 5000 beside a
			// ValueOld cut to 4000.
			if (o == null)
			{
				return 0;
			}
			if (o == DBNull.Value)
			{
				return 0;
			}
			if (o is byte[])
			{
				return (o as byte[]).Length;
			}
			return Convert.ToString(o).Length;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Used to store data for input type.
		/// </summary>
		private sealed class InputInformation
		{
			/// <summary>
			/// Buffer column numbers of the input columns.
			/// </summary>
			private int[] BufferColumnNumberList;

			/// <summary>
			/// Input ID 
			/// </summary>
			public int InputId;

			/// <summary>
			/// Input buffer storage
			/// </summary>
			public Buffer BufferCache;

			/// <summary>
			/// Load is finished 
			/// All rows in buffer
			/// </summary>
			public bool LoadFinished;

			/// <summary>
			/// Number of rows added to BufferCache.
			/// </summary>
			internal int NumberOfRows;

			/// <summary>
			/// Initializes an instance wrapping an SSIS input (PipelineBuffer).
			/// </summary>
			public InputInformation(TableDifference parent, IDTSInput100 input, bool isInputNew)
			{
				// Resolves once, for each configured column, its index in this input's pipeline
				// buffer from the new or old input column's lineage ID, so AddRow reads values in
				// configuration order without lookups.
				InputId = input.ID;
				LoadFinished = false;
				NumberOfRows = 0;

				BufferColumnNumberList = new int[parent.configuration.OutputColumnTypes.Count];
				for (int i = 0; i < parent.configuration.OutputColumnTypes.Count; i++)
				{
					Configuration.OutputColumnType outputColumn = parent.configuration.OutputColumnTypes[i];
					if (isInputNew == true)
					{
						BufferColumnNumberList[i] = parent.BufferManager.FindColumnByLineageID(input.Buffer, outputColumn.NewInputColumn.LineageID);
					}
					else
					{
						BufferColumnNumberList[i] = parent.BufferManager.FindColumnByLineageID(input.Buffer, outputColumn.OldInputColumn.LineageID);
					}
				}

				// Each cache gets its own Buffer with the same column types and string rules, so
				// comparisons agree whichever cache's CompareColumns is called; Compare uses the
				// new input's.
				BufferCache = new Buffer(parent.configuration.OutputColumnTypes);
				// 0 selects the current culture.
				BufferCache.StringCultureID = parent.configuration.StringCompareCultureId;
				// Each enabled option is OR-ed into one value; for example, IgnoreCase and
				// IgnoreWidth together give IgnoreCase | IgnoreWidth.
				CompareOptions opt = CompareOptions.None;
				if (parent.configuration.StringCompareIgnoreCase == true)
				{
					opt |= CompareOptions.IgnoreCase;
				}
				if (parent.configuration.StringCompareIgnoreKana == true)
				{
					opt |= CompareOptions.IgnoreKanaType;
				}
				if (parent.configuration.StringCompareIgnoreWidth == true)
				{
					opt |= CompareOptions.IgnoreWidth;
				}
				if (parent.configuration.StringCompareIgnoreNonSpace == true)
				{
					opt |= CompareOptions.IgnoreNonSpace;
				}
				if (parent.configuration.StringCompareIgnoreSymbols == true)
				{
					opt |= CompareOptions.IgnoreSymbols;
				}
				if (parent.configuration.StringCompareSort == true)
				{
					opt |= CompareOptions.StringSort;
				}
				BufferCache.StringOptions = opt;
			}

			/// <summary>
			/// Adds the specified buffer row to the values storage.
			/// </summary>
			/// <param name="row"></param>
			public void AddRow(PipelineBuffer row) 
			{
				// Values are stored in configuration order; database nulls become null, which
				// CompareColumns sorts before any value and AddRowToOutputBuffer writes back as a
				// null.
				object[] fields = new object[BufferColumnNumberList.Length];
				NumberOfRows++;
				for (int i = 0; i < BufferColumnNumberList.Length; i++) 
				{
					int columnNumber = BufferColumnNumberList[i];
					if (row.IsDbNull(columnNumber))
					{
						fields[i] = null;
						continue;
					}
					// A blob column, returned by the buffer as a BlobColumn, is read whole into a
					// byte array, the form CompareColumns expects for DT_IMAGE, DT_TEXT and
					// DT_NTEXT.
					if (row[columnNumber] is BlobColumn)
					{
						fields[i] = row.GetBlobData(columnNumber, 0, (int)row.GetBlobLength(columnNumber));
						continue;
					}
					fields[i] = row[columnNumber];
				}
				// The append is locked because Compare removes rows from the same list on its own
				// thread.
				lock (BufferCache)
				{
					BufferCache.AddLast(new Row(fields));
				}
			}

			/// <summary>
			/// Indicates if there are any values in the BufferCache.
			/// </summary>
			public bool ContainsData
			{
				get
				{
					return !BufferCache.IsEmpty;
				}
			}

			/// <summary>
			/// Indicates if all values are processed.
			/// </summary>
			public bool Processed
			{
				get
				{
					// An input is processed once its last buffer has arrived and every cached row
					// has been consumed; an input with no rows at all is processed as soon as its
					// end is reported.
					return LoadFinished && !ContainsData;
				}
			}

			/// <summary>
			/// Returns number of rows in BufferCache.
			/// </summary>
			public int Count
			{
				get
				{
					// Read by ProcessInput for throttling.
					return BufferCache.rows.Count;
				}
			}
		}

		/// <summary>
		/// Used to store data for output type.
		/// </summary>
		private sealed class OutputInformation
		{
			/// <summary>
			/// List of buffer numbers 
			/// </summary>
			/// <remarks>
			/// The pipeline output buffer columns
			/// </remarks>
			private int[] BufferColumnNumberList;
			/// <summary>
			/// List of row column numbers 
			/// </summary>
			/// <remarks>
			/// Indexes of row values that are written to the output
			/// </remarks>
			private int[] OutputColumnNumberList;

			/// <summary>
			/// Output type
			/// </summary>
			private Configuration.OutputType OutputType;

			/// <summary>
			/// Pipeline output buffer
			/// </summary>
			public PipelineBuffer OutputBuffer;

			/// <summary>
			/// ID of output buffer
			/// </summary>
			public int OutputID;

			/// <summary>
			/// Parent class
			/// </summary>
			private TableDifference Parent;

			internal int NumberOfRows;

			/// <summary>
			/// Initializes an instance wrapping an SSIS output (PipelineBuffer).
			/// </summary>
			public OutputInformation(TableDifference parent, Configuration.OutputType type, Configuration.OutputFlow outputFlow)
			{
				int columnNumber = 0;
				OutputType = type;
				Parent = parent;
				NumberOfRows = 0;
				// Without a flow, OutputID is -1 and the column maps stay null; PrimeOutput never
				// gives such a wrapper a buffer, so AddRowToOutputBuffer returns before reading
				// the maps.
				if (outputFlow != null)
				{
					OutputID = outputFlow.ID;
					BufferColumnNumberList = new int[outputFlow.SelectedCount];
					OutputColumnNumberList = new int[outputFlow.SelectedCount];
					IDTSOutput100 output = parent.ComponentMetaData.OutputCollection.FindObjectByID(outputFlow.ID);
					// For the log output, each slot maps a buffer column to position i in
					// flow.Columns, which must equal that value's position in the Row built by
					// AddLogRow; that holds when the log output's columns are in the order
					// SaveDiffLogOutput sorts them into.
					if (type == Configuration.OutputType.DiffLog)
					{
						for (int i = 0; i < outputFlow.Columns.Count; i++)
						{
							// Only columns with a positive lineage ID are mapped; a lineage ID
							// absent from the buffer throws ArgumentException and that column is
							// skipped.
							if (outputFlow.Columns[i].LineageID > 0)
							{
								try
								{
									BufferColumnNumberList[columnNumber] = parent.BufferManager.FindColumnByLineageID(output.Buffer, outputFlow.Columns[i].LineageID);
									OutputColumnNumberList[columnNumber] = i;
									columnNumber++;
								}
								catch (ArgumentException)
								{
									// ok
								}
							}
						}
					}
					else
					{
						// For data outputs, each configured column selected in this flow maps its
						// buffer column to i, its index in every Row; unselected columns are never
						// written.
						for (int i = 0; i < parent.configuration.OutputColumnTypes.Count; i++)
						{
							int index = outputFlow.GetSelectedIndexOfColumnType(parent.configuration.OutputColumnTypes[i]);
							if (index != -1)
							{
								try
								{
									BufferColumnNumberList[columnNumber] = parent.BufferManager.FindColumnByLineageID(output.Buffer, outputFlow.Columns[index].LineageID);
									OutputColumnNumberList[columnNumber] = i;
									columnNumber++;
								}
								catch (ArgumentException)
								{
									// ok
								}
							}
						}
					}
				}
				else
				{
					OutputID = -1;
				}
			}

			/// <summary>
			/// Adds row to output buffer
			/// </summary>
			public void AddRowToOutputBuffer(Row row)
			{
				// Rows for an output without a buffer are dropped, which is how unselected outputs
				// are ignored while Compare still routes rows to them.
				if (OutputBuffer == null)
				{
					return;
				}

				NumberOfRows++;
				// AddRow appends a row to the output buffer and makes it current; the loop fills
				// its mapped columns.
				OutputBuffer.AddRow();
				for (int i = 0; i < BufferColumnNumberList.Length; i++)
				{
					int index = OutputColumnNumberList[i];
					int index2 = BufferColumnNumberList[i];
					// A null value becomes a database null; blob columns receive the stored byte
					// array through AddBlobData; other values are assigned directly.
					if (row[index] == null) 
					{
						OutputBuffer.SetNull(index2);
						
					}
					else if (OutputBuffer[index2] is BlobColumn)
					{
						OutputBuffer.AddBlobData(index2, (byte[])row[index]);
					}
					else
					{
						OutputBuffer[BufferColumnNumberList[i]] = row[index];
					}
				}
			}

			/// <summary>
			/// Indicates that there is no more rows to be appended to output
			/// </summary>
			public void SetEndOfRowset()
			{
				// Does nothing without a buffer, so Compare can end every output without checking.
				if (OutputBuffer != null)
				{
					OutputBuffer.SetEndOfRowset();
				}
			}
		}

		/// <summary>
		/// Used to store values from rows.
		/// </summary>
		internal sealed class Row {
			/// <summary>
			/// The array is kept by reference, not copied; the indexer writes into it, which is how
			/// Compare puts UseOld values into the new-input row before output.
			/// </summary>
			private object[] values;

			public Row(object[] values) {
				this.values = values;
			}

			public object this[int index] {
				set {
					values[index] = value;
				}
				get {
					return values[index];
				}
			}
		}

		internal sealed class Buffer {
			/// <summary>
			/// FIFO of cached rows; public because InputInformation.Count reads it directly.
			/// </summary>
			public LinkedList<Row> rows;
			private Configuration.OutputColumnType[] columnTypes;
			private int stringCultureID;
			private CompareOptions stringOptions;
			private CultureInfo stringCulture = CultureInfo.CurrentCulture;
			private int numberOfProcessedRows;

			/// <summary>
			/// Initializes new buffer with a given preset
			/// </summary>
			public Buffer(Configuration.OutputColumnTypeList outputColumnTypeList) {
				rows = new LinkedList<Row>();
				// Column types are copied into an array so CompareColumns can pick the rule for a
				// position by index.
				columnTypes = outputColumnTypeList.ToArray();
			}

			/// <summary>
			/// Number of already removed rows
			/// </summary>
			public int NumberOfProcessedRows {
				get
				{
					return numberOfProcessedRows;
				}
			}
		
			/// <summary>
			/// Removes first element
			/// </summary>
			public Row RemoveFirst() {
				Row tmp;
				// Throws NullReferenceException on an empty list, since First is then null;
				// callers check ContainsData first. The lock pairs with AddLast on the pipeline
				// thread, and the processed count feeds the log's row numbers.
				lock (this)
				{
					tmp = rows.First.Value;
					rows.RemoveFirst();
					numberOfProcessedRows++;
				}
				return tmp;
			}

			/// <summary>
			/// Appends row at the end of storage.
			/// </summary>
			/// <param name="row">Values to be added</param>
			public void AddLast(Row row)
			{
				lock (this)
				{
					rows.AddLast(row);
				}
			}

			/// <summary>
			/// Compares two values obtained from the buffer at a given position.
			/// </summary>
			/// <param name="a">First buffer row</param>
			/// <param name="b">Second buffer row</param>
			/// <param name="pos">Position at which value is obtained from both rows</param>
			/// <returns></returns>
			public int CompareColumns(Row a, Row b, int pos) {
				// Compares a[pos] with b[pos] by the column's DataType: negative when a sorts
				// first, zero when equal, positive otherwise.
				object oldObj = a[pos];
				object newObj = b[pos];

				// Null equals null and sorts before any value; for example null against 5 gives
				// -1.
				if (oldObj == null && newObj == null)
				{
					return 0;
				}
				if (oldObj == null && newObj != null)
				{
					return -1;
				}
				if (oldObj != null && newObj == null)
				{
					return 1;
				}
				// Each case converts both values to one .NET type and uses its CompareTo; any
				// failure, including the unknown-type exception below, is rethrown with the column
				// name.
				try {
					switch (columnTypes[pos].DataType) {
						case DataType.DT_BOOL:
							bool bValue1 = Convert.ToBoolean(oldObj);
							return bValue1.CompareTo(Convert.ToBoolean(newObj));
						case DataType.DT_DECIMAL:
						case DataType.DT_NUMERIC:
						case DataType.DT_CY:
							decimal dcValue1 = Convert.ToDecimal(oldObj);
							return dcValue1.CompareTo(Convert.ToDecimal(newObj));
						case DataType.DT_DATE:
						case DataType.DT_DBDATE:
						case DataType.DT_DBTIMESTAMP:
							DateTime dtValue1 = Convert.ToDateTime(oldObj);
							return dtValue1.CompareTo(Convert.ToDateTime(newObj));
						case DataType.DT_DBTIME:
						case DataType.DT_DBTIME2:
							TimeSpan tsvalue1 = (TimeSpan)oldObj;
							return tsvalue1.CompareTo((TimeSpan)newObj);
						case DataType.DT_DBTIMESTAMP2:
							DateTime dtValue11 = Convert.ToDateTime(oldObj);
							return dtValue11.CompareTo(Convert.ToDateTime(newObj));
						case DataType.DT_DBTIMESTAMPOFFSET:
							DateTimeOffset tsvalue11 = (DateTimeOffset)oldObj;
							return tsvalue11.CompareTo((DateTimeOffset)newObj);
						case DataType.DT_FILETIME:
							ulong ui8Value = Convert.ToUInt64(oldObj);
							return ui8Value.CompareTo(Convert.ToUInt64(newObj));
						// SqlGuid orders values the way SQL Server sorts uniqueidentifier, which
						// differs from Guid.CompareTo, so the merge agrees with input sorted by
						// SQL Server.
						case DataType.DT_GUID:
							SqlGuid sgValue11 = new SqlGuid((Guid)oldObj);
							return sgValue11.CompareTo(new SqlGuid((Guid)newObj));
						case DataType.DT_I1:
							sbyte i1Value = Convert.ToSByte(oldObj);
							return i1Value.CompareTo(Convert.ToSByte(newObj));
						case DataType.DT_I2:
							Int16 i2Value = Convert.ToInt16(oldObj);
							return i2Value.CompareTo(Convert.ToInt16(newObj));
						case DataType.DT_I4:
							Int32 i4Value = Convert.ToInt32(oldObj);
							return i4Value.CompareTo(Convert.ToInt32(newObj));
						case DataType.DT_I8:
							long i8Value = Convert.ToInt64(oldObj);
							return i8Value.CompareTo(Convert.ToInt64(newObj));
						// Binary and blob values compare byte by byte, then by length, so a prefix
						// sorts first. Example: {1,3} against {1,2,9} is positive at the second
						// byte; {1,2} against {1,2,0} is negative by length.
						case DataType.DT_BYTES:
						case DataType.DT_IMAGE:
						case DataType.DT_TEXT:
						case DataType.DT_NTEXT:
							byte[] oldSrc = (byte[])oldObj;
							byte[] newSrc = (byte[])newObj;
							for (int jj = 0; jj < Math.Min(oldSrc.Length, newSrc.Length); jj++) {
								if (oldSrc[jj]!=newSrc[jj]) {
									return oldSrc[jj].CompareTo(newSrc[jj]);
								}						
							}
							if (oldSrc.Length != newSrc.Length) {
								return oldSrc.Length.CompareTo(newSrc.Length);
							}
							return 0;
						case DataType.DT_R4:
							Single r4Value = Convert.ToSingle(oldObj);
							return r4Value.CompareTo(Convert.ToSingle(newObj));
						case DataType.DT_R8:
							double r8Value = Convert.ToDouble(oldObj);
							return r8Value.CompareTo(Convert.ToDouble(newObj));
						case DataType.DT_UI1:
							byte ui1Value = Convert.ToByte(oldObj);
							return ui1Value.CompareTo(Convert.ToByte(newObj));
						case DataType.DT_UI2:
							UInt16 ui2Value = Convert.ToUInt16(oldObj);
							return ui2Value.CompareTo(Convert.ToUInt16(newObj));
						case DataType.DT_UI4:
							UInt32 ui4Value = Convert.ToUInt32(oldObj);
							return ui4Value.CompareTo(Convert.ToUInt32(newObj));
						case DataType.DT_UI8:
							ulong ui8Value1 = Convert.ToUInt64(oldObj);
							return ui8Value1.CompareTo(Convert.ToUInt64(newObj));
						// Strings use the configured culture and options; with IgnoreCase, "abc"
						// and "ABC" compare equal, so such a pair counts as matching and the input
						// sort must follow the same rule.
						case DataType.DT_STR:
						case DataType.DT_WSTR:
							return stringCulture.CompareInfo.Compare((string)oldObj, (string)newObj, stringOptions);
						default:
							throw new Exception("Not expected DataType");
					}
				}				
				catch (Exception ex)
				{
					throw new Exception(String.Format(Res.TableDifference.FailedToProcess_2P, this.columnTypes[pos].Name, ex.Message));
				}
			}

			/// <summary>
			/// Gets or sets StringCultureID
			/// </summary>
			/// <remarks>
			/// 0 value means current culture.
			/// </remarks>
			public int StringCultureID
			{
				set
				{
					stringCultureID = value;
					// 0 selects the current culture; any other value is an LCID passed to
					// CultureInfo.GetCultureInfo, which throws for an unknown one.
					if (value != 0)
					{
						stringCulture = CultureInfo.GetCultureInfo(StringCultureID);
					}
					else
					{
						stringCulture = CultureInfo.CurrentCulture;
					}
				}
				get
				{
					return stringCultureID;
				}
			}

			/// <summary>
			/// Gets or sets StringOptions
			/// </summary>
			public CompareOptions StringOptions
			{
				set
				{
					stringOptions = value;
				}
				get
				{
					return stringOptions;
				}
			}

			/// <summary>
			/// Returns first item in buffer
			/// </summary>
			public Row First
			{
				get
				{
					// Not locked, and throws NullReferenceException when empty; Compare reads it
					// only after ContainsData is true, and rows are removed only by Compare, so
					// the head it reads stays in place.
					return rows.First.Value;
				}
			}

			/// <summary>
			/// Is container empty
			/// </summary>
			public bool IsEmpty
			{
				get
				{
					lock (this)
					{
						return rows.First == null;
					}
				}
			}
		}

		/// <summary>
		/// Configuration storage.
		/// </summary>
		internal sealed class Configuration {
			
			/// <summary>
			/// Id of empty outputflowid value
			/// </summary>
			internal const int EmptyOutputFlowId = 0;

			/// <summary>
			/// Id of empty lineage id value
			/// </summary>
			internal const int EmptyLineageID = 0;

			/// <summary>
			/// Id of empty update id value
			/// </summary>
			internal const int EmptyUpdateID = 0;

			/// <summary>
			/// Maximum length of a value string in the log output
			/// </summary>
			internal const int MaxStrLengthValueInLog = 4000;

			/// <summary>
			/// NewInput input.
			/// </summary>
			public IDTSInput100 NewInput;

			/// <summary>
			/// OldInput input.
			/// </summary>
			public IDTSInput100 OldInput;

			/// <summary>
			/// For internal use.
			/// </summary>
			private IDTSComponentMetaData100 md;

			/// <summary>
			/// Typ pro operace porovnavani stringu
			/// </summary>
			/// <remarks>
			/// 0 znamena aktualni kulturu.
			/// 1033 znamena English (US)
			/// </remarks>
			public int StringCompareCultureId;

			/// <summary>
			/// Ignorovat velikost pri porovnani stringu
			/// </summary>
			/// <remarks>
			/// Velke pismena jsou povazoovany za male pismena pri porovnani.
			/// </remarks>
			public bool StringCompareIgnoreCase;

			/// <summary>
			/// Ignorovat typ Kana pri porovnani stringu
			/// </summary>
			/// <remarks>
			/// Ignoruje rozdily jako kipsko katakana/hiragana typy
			/// </remarks>
			public bool StringCompareIgnoreKana;

			/// <summary>
			/// Ignorovat Sirku pri porovnani stringu
			/// </summary>
			/// <remarks>
			/// Rozdily v sirce je mozno ignorovat. 
			/// Zname jako Japonsky rozdil
			/// </remarks>
			public bool StringCompareIgnoreWidth;

			/// <summary>
			/// Ignorovat NonSpace pri porovnani stringu
			/// </summary>
			public bool StringCompareIgnoreNonSpace;

			/// <summary>
			/// Ignorovat Symboly pri porovnani stringu
			/// </summary>
			/// <remarks>
			/// Ignorovat ciselne znaky - # 
			/// </remarks>
			public bool StringCompareIgnoreSymbols;

			/// <summary>
			/// Setridit pri porovnani stringu
			/// </summary>
			/// <remarks>
			/// Nebude probihat binarni porovnani. 
			/// </remarks>
			public bool StringCompareSort;

			/// <summary>
			/// Ukladat do log vystupu vstupni hodnoty.
			/// </summary>
			public bool IncludeInputColumnsInLogOutput;

			/// <summary>
			/// Pouzije se pri CheckOption rezimu
			/// </summary>
			public static List<CheckOption> CheckOptions;

			static Configuration() {
				// Pairs each list entry name with the CheckOptionType it selects; ListEntryIgnore
				// selects Compare. Only four options are listed, so CompareToInput and
				// ValueComparison have no entry.
				CheckOptions = new List<CheckOption>();
				CheckOptions.Add(new CheckOption(assemblyQualifiedName.ListEntryIgnore, CheckOptionType.Compare));
				CheckOptions.Add(new CheckOption(assemblyQualifiedName.ListEntryKey, CheckOptionType.Key));
				CheckOptions.Add(new CheckOption(assemblyQualifiedName.ListEntryNew, CheckOptionType.UseNew));
				CheckOptions.Add(new CheckOption(assemblyQualifiedName.ListEntryOld, CheckOptionType.UseOld));	
			}

			/// <summary>
			/// OutputColumnTypes is the list of output columns from the metadata. 
			/// </summary>
			public OutputColumnTypeList OutputColumnTypes = new OutputColumnTypeList();

			/// <summary>
			/// OutputFlows is the list of outputs. 
			/// </summary>
			public OutputFlowList OutputFlows = new OutputFlowList();

			/// <summary>
			/// List of warnings
			/// </summary>
			/// <remarks>
			/// Used on errors during configuration, and displays information as to what was done.
			/// </remarks>
			public List<Warning> Warnings = new List<Warning>();

			/// <summary>
			/// Default c'tor
			/// </summary>
			public Configuration() {
			}

			/// <summary>
			/// Initializes and loads the configuration data from md.
			/// </summary>
			public Configuration(IDTSComponentMetaData100 md, bool autoMapColumns) {
				LoadFromConfiguration(md, autoMapColumns);
			}
			
			/// <summary>
			/// Initializes and loads the configuration data from md.
			/// </summary>
			public void LoadFromConfiguration(IDTSComponentMetaData100 md, bool autoMapColumns) {
				// Keeps md for the save methods, which write back into it.
				this.md = md;
				bool configurationChanges;

				// Inputs are told apart by the type property AddInput set, not by position.
				foreach (IDTSInput100 inp in this.md.InputCollection) {
					string type = inp.CustomPropertyCollection[assemblyQualifiedName.TableDifferenceInputTypeProp].Value.ToString();
					if (type == assemblyQualifiedName.TableDifferenceNEW) {
						this.NewInput = inp;
					}
					if (type == assemblyQualifiedName.TableDifferenceOLD) {
						this.OldInput = inp;
					}
				}
				configurationChanges = false;
				// configurationChanges - if column removed/added in underlying graph
				// autoMapColumns - if we want to remap columns after changes
				int[] newColumns;
				int[] oldColumns;
				int[] keyOrders;
				int[] updateIds;
				int[] checkOptionsInt;
				string[] oldNames;
				try
				{
					 // The column configuration is six parallel arrays written by SaveNew, indexed
					 // by saved column position.
					 newColumns = (int[])this.md.CustomPropertyCollection[assemblyQualifiedName.TDNewInputColumns].Value;
					 oldColumns = (int[])this.md.CustomPropertyCollection[assemblyQualifiedName.TDOldInputColumns].Value;
					 keyOrders = (int[])this.md.CustomPropertyCollection[assemblyQualifiedName.TDKeyOrders].Value;
					 updateIds = (int[])this.md.CustomPropertyCollection[assemblyQualifiedName.TDUpdateIDs].Value;
					 checkOptionsInt = (int[])this.md.CustomPropertyCollection[assemblyQualifiedName.TDCheckOptions].Value;
					 oldNames = (string[])this.md.CustomPropertyCollection[assemblyQualifiedName.TDOldNames].Value;
				}
				catch {
					// can happen when old package is loaded and the component configuration is corrupted in some specific case
					configurationChanges = true;
					// Empty arrays with configurationChanges set let auto-mapping, when requested,
					// rebuild the columns from names and types.
					newColumns = new int[0];
					oldColumns = new int[0];
					keyOrders = new int[0];
					updateIds = new int[0];
					checkOptionsInt = new int[0];
					oldNames = new string[0];
				}
				
				// Any input whose selected or upstream column count differs from the saved count
				// marks the configuration as changed.
				if (NewInput.GetVirtualInput().VirtualInputColumnCollection.Count != newColumns.Length)
				{
					// number of columns has chaged
					configurationChanges = true;
				}
				if (NewInput.InputColumnCollection.Count != newColumns.Length)
				{
					// number of columns has chaged
					configurationChanges = true;
				}
				if (OldInput.InputColumnCollection.Count != oldColumns.Length)
				{
					// number of columns has chaged
					configurationChanges = true;
				}
				if (OldInput.GetVirtualInput().VirtualInputColumnCollection.Count != oldColumns.Length)
				{
					// number of columns has chaged
					configurationChanges = true;
				}

				// Each saved column is rebuilt. If a lineage ID no longer resolves, the column
				// keeps its key order, option and update ID but gets null input columns and no
				// name, which Validate reports and auto-mapping drops.
				for (int i = 0; i < newColumns.Length; i++) 
				{
					OutputColumnType col = new OutputColumnType();
					// throws if changed
					try
					{
						IDTSInputColumn100 newIC = this.NewInput.InputColumnCollection.GetInputColumnByLineageID(newColumns[i]);
						IDTSInputColumn100 oldIC = this.OldInput.InputColumnCollection.GetInputColumnByLineageID(oldColumns[i]);
						col.NewInputColumn = newIC;
						col.OldInputColumn = oldIC;
						col.Name = newIC.Name;
						col.DataType = newIC.DataType;
					}
					catch {
						configurationChanges = true;
						// nothing because of wrong mapping (changes)
					}
					col.KeyOrder = keyOrders[i];
					col.CheckOption = (CheckOptionType)Enum.ToObject(typeof(CheckOptionType), (object)checkOptionsInt[i]);
					col.UpdateId = updateIds[i];
					OutputColumnTypes.Add(col);
				}

				// configuration has changed
				if (configurationChanges == true && autoMapColumns == true)
				{
					// reset all input columns
					foreach (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 inp in md.InputCollection)
					{
						// Every upstream column is selected again on both inputs before mapping.
						inp.InputColumnCollection.RemoveAll();
						IDTSVirtualInput100 vInput = inp.GetVirtualInput();
						foreach (IDTSVirtualInputColumn100 vColumn in vInput.VirtualInputColumnCollection)
						{
							vInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_READONLY);
						}
					}
					// unmap params
					foreach (OutputColumnType ocType in OutputColumnTypes)
					{
						// All mappings are cleared and rebuilt below by name and type.
						ocType.NewInputColumn = null;
						ocType.OldInputColumn = null;
					}
					// create lists of columns with no mapping
					List<IDTSInputColumn100> noMapNewColumns;
					List<IDTSInputColumn100> noMapOldColumns;
					{
						List<IDTSInputColumn100> lNewColumns = new List<IDTSInputColumn100>();
						foreach (IDTSInputColumn100 ic in NewInput.InputColumnCollection)
						{
							lNewColumns.Add(ic);
						}
						List<IDTSInputColumn100> lOldColumns = new List<IDTSInputColumn100>();
						foreach (IDTSInputColumn100 ic in OldInput.InputColumnCollection)
						{
							lOldColumns.Add(ic);
						}
						// Keys are "Name:DataType" compared case-insensitively, for example
						// "OrderId:DT_I4"; only the first old column per key is kept, and the
						// value is the column's ID, looked up again with GetObjectByID.
						Dictionary<string, int> nameDataTypeLineageIDOld = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
						foreach (IDTSInputColumn100 ic in OldInput.InputColumnCollection)
						{
							string lineageIdName = string.Format("{0}:{1}", ic.Name, ic.DataType);
							if (nameDataTypeLineageIDOld.ContainsKey(lineageIdName) == false)
							{
								nameDataTypeLineageIDOld.Add(lineageIdName, ic.ID);
							}
						}
						// map columns with same name
						foreach (IDTSInputColumn100 ic in NewInput.InputColumnCollection)
						{
							int lineageID = -1;
							string lineageIdName = string.Format("{0}:{1}", ic.Name, ic.DataType);
							// A new column maps to the old column with the same name and type,
							// reusing an OutputColumnType of that name so its key order, option
							// and update ID survive.
							if (nameDataTypeLineageIDOld.TryGetValue(lineageIdName, out lineageID) == true)
							{
								IDTSInputColumn100 oldIC = OldInput.InputColumnCollection.GetObjectByID(lineageID);
								OutputColumnType col = OutputColumnTypes.GetColumnByName(oldIC.Name);
								if (col == null)
								{
									col = new OutputColumnType();
									col.Name = oldIC.Name;
									col.UpdateId = 0; // default New,Deleted,Common
									// check if the column is key column
									if (oldIC.SortKeyPosition != 0)
									{
										col.CheckOption = CheckOptionType.Key;
										col.KeyOrder = oldIC.SortKeyPosition;
									}
									else
									{
										col.CheckOption = CheckOptionType.Compare;
										col.UpdateId = 10;
									}
									OutputColumnTypes.Add(col);
								}
								col.NewInputColumn = ic;
								col.OldInputColumn = oldIC;
								col.DataType = oldIC.DataType;
								// delete from new side
								for (int i = 0; i < lNewColumns.Count; i++)
								{
									if (lNewColumns[i].LineageID == ic.LineageID)
									{
										lNewColumns.RemoveAt(i);
										break;
									}
								}
								// delete from old side
								for (int i = 0; i < lOldColumns.Count; i++)
								{
									if (lOldColumns[i].LineageID == oldIC.LineageID)
									{
										lOldColumns.RemoveAt(i);
										break;
									}
								}
							}
						}
						// columns left without mapping
						noMapNewColumns = lNewColumns;
						noMapOldColumns = lOldColumns;
					}
					{
						Warnings.Clear();
						// Old columns by exact name, used to tell a new column whose type changed
						// from one that was truly removed.
						Dictionary<string, IDTSInputColumn100> oldNamesErrors = OldInput.InputColumnCollection.Cast<IDTSInputColumn100>().ToDictionary(x => x.Name);
						List<string> removeColumns = new List<string>();
						foreach (IDTSInputColumn100 ic1 in noMapNewColumns)
						{
							IDTSVirtualInput100 vInput = NewInput.GetVirtualInput();
							IDTSInputColumn100 value;
							// A same-named old column of another type means the type changed; the
							// warning says so, and the name is recorded so that old column gets no
							// second warning.
							if (oldNamesErrors.TryGetValue(ic1.Name, out value) == true)
							{
								Warnings.Add(new Warning(string.Format("New column '{0}:{1}' likely not removed. Column with this name exists in the OLD input set but has different type '{2}'.", ic1.Name, ic1.DataType, value.DataType)));
								removeColumns.Add(ic1.Name);
							}
							else
							{								
								Warnings.Add(new Warning(string.Format("New column '{0}' removed.", ic1.Name)));
							}
							// Unmapped columns are deselected on their input.
							vInput.SetUsageType(ic1.LineageID, DTSUsageType.UT_IGNORED);
						}
						foreach (IDTSInputColumn100 ic1 in noMapOldColumns)
						{
							IDTSVirtualInput100 vInput = OldInput.GetVirtualInput();
							if (removeColumns.Contains(ic1.Name) == false)
							{
								Warnings.Add(new Warning(string.Format("Old column '{0}' removed.", ic1.Name)));
							}
							vInput.SetUsageType(ic1.LineageID, DTSUsageType.UT_IGNORED);
						}
						List<OutputColumnType> removeColumnTypes = new List<OutputColumnType>();
						// Column types lacking either input column are dropped; they are collected
						// first so the list isn't changed while it is enumerated.
						foreach (OutputColumnType ot in OutputColumnTypes)
						{
							if (ot.NewInputColumn == null || ot.OldInputColumn == null)
							{
								removeColumnTypes.Add(ot);
							}
						}
						foreach (OutputColumnType rt in removeColumnTypes)
						{
							OutputColumnTypes.Remove(rt);
						}
					}
				}
				// One flow per existing output, keeping its ID and Selected true, so SaveOutputs
				// updates that output and does not recreate it.
				foreach (IDTSOutput100 outp in this.md.OutputCollection) {
					OutputFlow flow = new OutputFlow();
					flow.Name = outp.Name;
					flow.Description = outp.Description;
					flow.ID = outp.ID;
					flow.Selected = true;
					// Type is parsed case-insensitively and set before UpdateID, because the
					// UpdateID setter refuses a nonzero value unless Type is Updated.
					flow.Type = (OutputType)Enum.Parse(typeof(OutputType), outp.CustomPropertyCollection[assemblyQualifiedName.TableDifferenceOutputTypeProp].Value.ToString(), true);
					if (flow.Type == OutputType.Updated)
					{
						flow.UpdateID = (int)outp.CustomPropertyCollection[assemblyQualifiedName.TDUpdateID].Value;
					}
					foreach (IDTSOutputColumn100 outcol in outp.OutputColumnCollection) {
						OutputColumn col = new OutputColumn();
						col.Name = outcol.Name;
						col.Selected = true;
						col.LineageID = outcol.LineageID;
						if (flow.Type == OutputType.DiffLog)
						{
							// load logging column
							flow.Columns.Add(col);
						} 
						else 
						{
							// mapped to old inputs
							int index = (int)outcol.CustomPropertyCollection[assemblyQualifiedName.TDIndex].Value;
							// TDIndex holds the column's saved position written by SaveOutputs.
							// When the saved arrays still match, it indexes OutputColumnTypes
							// directly; otherwise the saved name is looked up, and a column that
							// no longer exists is left out of the flow.
							if (configurationChanges == false)
							{
								col.OutputColumnType = OutputColumnTypes[index];
							}
							else
							{
								col.OutputColumnType = OutputColumnTypes.GetColumnByName(oldNames[index]);
							}
							if (col.OutputColumnType != null)
							{
								flow.Columns.Add(col);
							}
						}
					}
					// fill output flow with empty columns
					flow.UpdateColumnList(OutputColumnTypes, false);
					OutputFlows.Add(flow);
				}
				// MISCELANEOUS
				try
				{
					// Settings are read in three groups, and each group falls back to defaults as
					// a whole if any property in it can't be read, so metadata without later-added
					// properties still loads.
					StringCompareCultureId = (int)this.md.CustomPropertyCollection[assemblyQualifiedName.TDUseCulture].Value;
					StringCompareIgnoreCase = (bool)this.md.CustomPropertyCollection[assemblyQualifiedName.TDIgnoreCase].Value;
				}
				// fallback
				catch {
					StringCompareCultureId = 0;
					StringCompareIgnoreCase = false;
				}
				try
				{
					StringCompareIgnoreKana = (bool)this.md.CustomPropertyCollection[assemblyQualifiedName.TDIgnoreKana].Value;
					StringCompareIgnoreWidth = (bool)this.md.CustomPropertyCollection[assemblyQualifiedName.TDIgnoreWidth].Value;
					StringCompareIgnoreNonSpace = (bool)this.md.CustomPropertyCollection[assemblyQualifiedName.TDIgnoreNon].Value;
					StringCompareIgnoreSymbols = (bool)this.md.CustomPropertyCollection[assemblyQualifiedName.TDIgnoreSymbol].Value;
					StringCompareSort = (bool)this.md.CustomPropertyCollection[assemblyQualifiedName.TDStringSort].Value;
				}
				// fallback
				catch {
					StringCompareIgnoreKana = false;
					StringCompareIgnoreWidth = false;
					StringCompareIgnoreNonSpace = false;
					StringCompareIgnoreSymbols = false;
					StringCompareSort = false;
				}
				try
				{
					IncludeInputColumnsInLogOutput = (bool)this.md.CustomPropertyCollection[assemblyQualifiedName.TDIncludeInput].Value;
				}
				// fallback
				catch
				{
					IncludeInputColumnsInLogOutput = false;
				}
				// Runs last so the flow list matches the loaded update IDs and holds a flow of
				// each fixed type.
				RefreshOutputList();
			}

			/// <summary>
			/// Initializes and loads the configuration data from md installed by versions 1.0 and 1.1.
			/// </summary>
			public void LoadFromConfiguration_1_0(IDTSComponentMetaData100 md) {
				// Reads the older layout, where each column's mapping and options were custom
				// properties on the New output's columns, not arrays on the component.
				this.md = md;
				foreach (IDTSInput100 inp in this.md.InputCollection) {
					string type = inp.CustomPropertyCollection[assemblyQualifiedName.TableDifferenceInputTypeProp].Value.ToString();
					if (type == assemblyQualifiedName.TableDifferenceNEW) {
						NewInput = inp;
					}
					if (type == assemblyQualifiedName.TableDifferenceOLD) {
						OldInput = inp;
					}
				}

				IDTSOutput100 newOutput = null;
				foreach (IDTSOutput100 outp in this.md.OutputCollection) {
					OutputFlow outflow = new OutputFlow();
					outflow.ID = outp.ID;
					outflow.Name = outp.Name;
					outflow.Selected = true;
					OutputFlows.Add(outflow);
					// Types are matched in upper case; a type not listed here leaves the flow at
					// the constructor's default type.
					switch (outp.CustomPropertyCollection[assemblyQualifiedName.TableDifferenceOutputTypeProp].Value.ToString().ToUpper())
					{
						case "NEW":
							outflow.Type = OutputType.New;
							outflow.UpdateID = 0;
							newOutput = outp;
							break;
						case "DELETED":
							outflow.Type = OutputType.Deleted;
							outflow.UpdateID = 0;
							break;
						case "UNCHANGED":
							outflow.Type = OutputType.Unchanged;
							outflow.UpdateID = 0;
							break;
						case "UPDATED":
							outflow.Type = OutputType.Updated;
							int updateID = (int)outp.CustomPropertyCollection[assemblyQualifiedName.TableDifferenceUpdateIDProp].Value;
							// An update output with UpdateID 0 is removed from the flow list, and
							// continue moves on to the next output.
							if (updateID == 0)
							{
								// version with allowed on/off updated columns
								OutputFlows.Remove(outflow);
								continue;
							}
							outflow.UpdateID = updateID;
							break;
						case "DIFFLOG":
							outflow.Type = OutputType.DiffLog;
							outflow.UpdateID = 0;
							break;
					}
				}

				// Column settings come only from the New output's columns, one OutputColumnType
				// each, named and typed like the output column.
				foreach (IDTSOutputColumn100 outcol in newOutput.OutputColumnCollection) {
					int lineageOld = (int)outcol.CustomPropertyCollection[assemblyQualifiedName.TableDifferenceOldLineageIDProp].Value;
					int lineageNew = (int)outcol.CustomPropertyCollection[assemblyQualifiedName.TableDifferenceNewLineageIDProp].Value;
					int keyOrder = (int)outcol.CustomPropertyCollection[assemblyQualifiedName.TableDifferenceKeyOrderProp].Value;
					int updateID = (int)outcol.CustomPropertyCollection[assemblyQualifiedName.TableDifferenceUpdateIDProp].Value;

					Configuration.CheckOptionType commonOptionType;
					try
					{
						// If the option property can't be read or converted, the column falls back
						// to Compare.
						commonOptionType = (Configuration.CheckOptionType)outcol.CustomPropertyCollection[assemblyQualifiedName.TableDifferenceCommonOptionTypeProp].Value;
					}
					catch
					{
						commonOptionType = Configuration.CheckOptionType.Compare;
					}

					OutputColumnType ocType = new OutputColumnType();
					ocType.NewInputColumn = NewInput.InputColumnCollection.GetInputColumnByLineageID(lineageNew);
					ocType.OldInputColumn = OldInput.InputColumnCollection.GetInputColumnByLineageID(lineageOld);
					ocType.KeyOrder = keyOrder;
					ocType.Name = outcol.Name;
					ocType.UpdateId = updateID;
					ocType.DataType = outcol.DataType;
					ocType.CheckOption = commonOptionType;

					OutputColumnTypes.Add(ocType);
				}

				// Every flow lists every column as selected, the log flow included; SaveOutputs
				// builds the log flow's columns separately and doesn't use this list for it.
				foreach (OutputFlow outflow in OutputFlows)
				{
					foreach (OutputColumnType col in OutputColumnTypes)
					{
						OutputColumn outcol = new OutputColumn();
						outcol.OutputColumnType = col;
						outcol.Name = col.Name;
						outcol.Selected = true;
						outcol.LineageID = -1;
						outflow.Columns.Add(outcol);
					}
				}
			}

			/// <summary>
			/// Saves configuration.
			/// </summary>
			public void Save() {
				// SaveNew must precede SaveOutputs: it sorts the columns and sets savedIndex,
				// which SaveOutputs writes into each output column's TDIndex property.
				SaveNew();
				SaveOutputs();
				SaveMiscOptions();
				SaveComponentVersion();
			}
			/// <summary>
			/// Saves misc configuration. If not present creates it.
			/// </summary>
			public void SaveMiscOptions()
			{
				// Every option is written on each save; TDUseMinCol is always saved as false, and
				// setProperty hides it.
				setProperty(assemblyQualifiedName.TDUseCulture, StringCompareCultureId, false);
				setProperty(assemblyQualifiedName.TDIgnoreCase, StringCompareIgnoreCase, false);
				setProperty(assemblyQualifiedName.TDIgnoreKana, StringCompareIgnoreKana, false);
				setProperty(assemblyQualifiedName.TDIgnoreWidth, StringCompareIgnoreWidth, false);
				setProperty(assemblyQualifiedName.TDIgnoreNon, StringCompareIgnoreNonSpace, false);
				setProperty(assemblyQualifiedName.TDIgnoreSymbol, StringCompareIgnoreSymbols, false);
				setProperty(assemblyQualifiedName.TDStringSort, StringCompareSort, false);
				setProperty(assemblyQualifiedName.TDUseMinCol, false, false);
				setProperty(assemblyQualifiedName.TDIncludeInput, IncludeInputColumnsInLogOutput, false);
			}
			/// <summary>
			/// Sorts output columns, and checks if they are valid.
			/// </summary>
			public void CheckConfiguration() {
				// After sorting, key columns come first in ascending KeyOrder; each must be
				// positive and above the previous one, so orders 1, 2, 3 pass while 1, 1 or a 0
				// throw. Compare columns must name an update output through a positive UpdateId.
				OutputColumnTypes.Sort();
				int maxKeyOrder = 0;
				foreach (OutputColumnType outputcol in OutputColumnTypes)
				{
					CheckOptionType type = outputcol.CheckOption;
					switch (type)
					{
						case CheckOptionType.Key:
							if (outputcol.KeyOrder <= 0)
							{
								throw new Exception(string.Format("Internal error. Unexpected key order for key column. Column {0} is ignored.", outputcol.Name));
							}
							if (outputcol.KeyOrder <= maxKeyOrder)
							{
								throw new Exception(string.Format("Internal error. Column {0} is not greater than sort order of preceding keys. ", outputcol.Name));
							}
							maxKeyOrder = outputcol.KeyOrder;
							break;
						case CheckOptionType.Compare:
							// a compared column must have an update output
							if (outputcol.UpdateId <= 0)
							{
								throw new Exception(string.Format("Internal error. Unexpected update ID for non-key column. Column {0} is ignored.", outputcol.Name));
							}
							break;
						default:
							break;
					}
				}
			}

			/// <summary>
			/// Updates configuration of outputs so the behavior of the editor is consistent with the SSIS behavior.
			/// </summary>
			public void RefreshOutputList() {
				// Collects each distinct nonzero UpdateId used by a column; for example, columns
				// with 10, 10, 20 and 0 give 10 and 20.
				List<int> updateOutputCount = new List<int>();
				// delete unused update outputs, required on edit
				foreach (OutputColumnType c in OutputColumnTypes)
				{
					if (updateOutputCount.Contains(c.UpdateId) == false)
					{
						if (c.UpdateId != 0)
						{
							updateOutputCount.Add(c.UpdateId);
						}
					}
				}
				List<OutputFlow> removeOutputs = new List<OutputFlow>();
				// Update flows whose ID no column uses are collected and then removed, so the list
				// isn't changed during the loop.
				foreach (OutputFlow currOutputFlow in OutputFlows)
				{
					if (currOutputFlow.Type == OutputType.Updated)
					{
						if (updateOutputCount.Contains(currOutputFlow.UpdateID) == false)
						{
							removeOutputs.Add(currOutputFlow);
						}
					}
				}
				foreach (OutputFlow removeOutput in removeOutputs)
				{
					OutputFlows.Remove(removeOutput);
				}
				// Create update outputs whereever required
				foreach (int currUpdateId in updateOutputCount)
				{
					// Absent update flows are created selected, with ID 0 marking an output not
					// yet in the metadata, and with every column selected.
					if (OutputFlows.GetFlowByUpdateID(currUpdateId) == null)
					{
						OutputFlow outputFlow = new OutputFlow();
						outputFlow.Name = string.Format("Updated {0}", currUpdateId);
						outputFlow.Description = string.Format("Updated {0} of old values for non-key columns (compare)", currUpdateId);
						outputFlow.ID = 0; // new
						outputFlow.Selected = true;
						outputFlow.Type = OutputType.Updated;
						outputFlow.UpdateID = currUpdateId;
						outputFlow.UpdateColumnList(OutputColumnTypes, true);
						OutputFlows.Add(outputFlow);
					}
				}

				// Create default new outputs whereever required
				if (OutputFlows.GetFlowByOutputType(OutputType.New) == null)
				{
					// The fixed flows are added unselected when absent, so they exist for the
					// editor and for PreExecute but create no output until selected.
					OutputFlow outputFlow = new OutputFlow();
					outputFlow.Name = "New";
					outputFlow.Description = "Rows present in the old input, but not present in the new input (inserted)";
					outputFlow.ID = 0; // new
					outputFlow.Selected = false;
					outputFlow.Type = OutputType.New;
					outputFlow.UpdateColumnList(OutputColumnTypes, true);
					OutputFlows.Add(outputFlow);
				}

				// Create default deleted outputs whereever required
				if (OutputFlows.GetFlowByOutputType(OutputType.Deleted) == null)
				{
					OutputFlow outputFlow = new OutputFlow();
					outputFlow.Name = "Deleted";
					outputFlow.Description = "Rows present in the new input, but not present in the old input (deleted)";
					outputFlow.ID = 0; // new
					outputFlow.Selected = false;
					outputFlow.Type = OutputType.Deleted;
					outputFlow.UpdateColumnList(OutputColumnTypes, true);
					OutputFlows.Add(outputFlow);
				}

				// Create default unchanged outputs whereever required
				if (OutputFlows.GetFlowByOutputType(OutputType.Unchanged) == null)
				{
					OutputFlow outputFlow = new OutputFlow();
					outputFlow.Name = "Unchanged";
					outputFlow.Description = "Rows identical in old input and new input (unchanged)";
					outputFlow.ID = 0; // new
					outputFlow.Selected = false;
					outputFlow.Type = OutputType.Unchanged;
					outputFlow.UpdateColumnList(OutputColumnTypes, true);
					OutputFlows.Add(outputFlow);
				}
				// Create default log output whereever required
				if (OutputFlows.GetFlowByOutputType(OutputType.DiffLog) == null)
				{
					// The log flow gets no column list; SaveDiffLogOutput builds its columns.
					OutputFlow outputFlow = new OutputFlow();
					outputFlow.Name = "DiffLog";
					outputFlow.Description = "All difference detected in rows that were updated (diff log)";
					outputFlow.ID = 0; // new
					outputFlow.Selected = false;
					outputFlow.Type = OutputType.DiffLog;
					OutputFlows.Add(outputFlow);
				}
			}

			/// <summary>
			/// Sets actual version to the component.
			/// </summary>
			private void SaveComponentVersion()
			{
				// Reads CurrentVersion from TableDifference's DtsPipelineComponentAttribute, the
				// same source PerformUpgrade uses.
				int targetVersion = ((Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponentAttribute)Attribute.GetCustomAttribute(typeof(TableDifference), typeof(Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponentAttribute), false)).CurrentVersion;
				// change version to target version
				md.Version = targetVersion;
			}

			/// <summary>
			/// Saves column configuration. If not present creates it.
			/// </summary>
			private void SaveNew() {
				int i; 
				int cnt = OutputColumnTypes.Count;
				int[] oldColumns = new int[cnt];
				int[] newColumns = new int[cnt];
				int[] keyOrders = new int[cnt];
				int[] updateIDs = new int[cnt];
				int[] checkOptionsInt = new int[cnt];
				string[] oldNames = new string[cnt];
				// Sorting fixes the saved order, which run time also uses as the merge's column
				// order; savedIndex records each column's position in it.
				OutputColumnTypes.Sort();
				for (i=0; i<cnt; i++) {
					OutputColumnType ocType = OutputColumnTypes[i];
					ocType.savedIndex = i;
					// The local names are the reverse of their contents: oldColumns holds
					// new-input lineage IDs and is saved under TDNewInputColumns, newColumns holds
					// old-input ones under TDOldInputColumns, the pairing LoadFromConfiguration
					// reads back.
					oldColumns[i] = ocType.NewInputColumn.LineageID;
					newColumns[i] = ocType.OldInputColumn.LineageID;
					keyOrders[i] = ocType.KeyOrder;
					updateIDs[i] = ocType.UpdateId;
					checkOptionsInt[i] = (int)ocType.CheckOption;
					oldNames[i] = ocType.Name;
				}
				// The lineage arrays are flagged ContainsID since their values are lineage IDs.
				setProperty(assemblyQualifiedName.TDNewInputColumns,oldColumns, true);
				setProperty(assemblyQualifiedName.TDOldInputColumns,newColumns, true);
				setProperty(assemblyQualifiedName.TDKeyOrders,keyOrders, false);
				setProperty(assemblyQualifiedName.TDUpdateIDs,updateIDs, false);
				setProperty(assemblyQualifiedName.TDCheckOptions,checkOptionsInt, false);
				setProperty(assemblyQualifiedName.TDOldNames,oldNames, false);
			}

			/// <summary>
			/// Sets property in metadata, creates if not present.
			/// </summary>
			/// <param name="propName">Property Name</param>
			/// <param name="propValue">Property Value</param>
			/// <param name="containsID">Is lineage ID</param>
			private void setProperty(string propName, object propValue, bool containsID) {
				IDTSCustomProperty100 prop = null;				
				// Finds the property by exact name, creating it if absent, then overwrites name,
				// value and ContainsID, so repeated saves update one property and add no
				// duplicates.
				foreach (IDTSCustomProperty100 p in md.CustomPropertyCollection) 
				{
					if (p.Name == propName)
					{
						prop = p;
						break;
					}
				}
				if (prop == null) 
				{
					prop = md.CustomPropertyCollection.New();
				}
				prop.Name = propName;
				prop.Value = propValue;
				prop.ContainsID = containsID;
				if (prop.Name == assemblyQualifiedName.TDUseMinCol)
				{
					prop.Hide();
				}
			}

			/// <summary>
			/// Saves Output configuration.
			/// </summary>
			private void SaveOutputs()
			{
				// IDs of outputs to delete are gathered first and removed after the loop.
				List<int> unusedOutputIds = new List<int>();
				// update existing outputs
				foreach (IDTSOutput100 currOutput in md.OutputCollection)
				{
					OutputFlow outputFlow = OutputFlows.GetFlowByID(currOutput.ID);
					// An output already known by ID is kept unless its flow was deselected.
					if (outputFlow != null)
					{
						if (outputFlow.Selected == false)
						{
							unusedOutputIds.Add(currOutput.ID);
						}
					}
					else
					{ // try to find outputflow by Type
						// An output whose ID no flow holds is matched to a flow by its type
						// property, and for update outputs by TDUpdateID; a match takes over the
						// output's ID so the existing output is reused, and an unmatched output is
						// deleted.
						OutputFlow unusedBySelected = null;
						switch (currOutput.CustomPropertyCollection[assemblyQualifiedName.TableDifferenceOutputTypeProp].Value.ToString().ToUpper())
						{
							case "NEW":
								unusedBySelected = OutputFlows.GetFlowByOutputType(OutputType.New);
								break;
							case "DELETED":
								unusedBySelected = OutputFlows.GetFlowByOutputType(OutputType.Deleted);
								break;
							case "UNCHANGED":
								unusedBySelected = OutputFlows.GetFlowByOutputType(OutputType.Unchanged);
								break;
							case "UPDATED":
								try
								{
									int tmpValue = (int)currOutput.CustomPropertyCollection[assemblyQualifiedName.TDUpdateID].Value;
									unusedBySelected = OutputFlows.GetFlowByUpdateID(tmpValue);
								}
								catch
								{
									// nothing
								}
								break;
							case "DIFFLOG":
								unusedBySelected = OutputFlows.GetFlowByOutputType(OutputType.DiffLog);
								break;
							default:
								unusedBySelected = null;
								break;
						}
						if (unusedBySelected == null)
						{
							unusedOutputIds.Add(currOutput.ID);
						}
						else
						{
							unusedBySelected.ID = currOutput.ID;
						}
					}
				}

				// remove deselected outflows
				foreach (int outputIDToDel in unusedOutputIds)
				{
					this.md.OutputCollection.RemoveObjectByID(outputIDToDel);
				}

				foreach (OutputFlow currOutputFlow in OutputFlows)
				{
					if (currOutputFlow.Selected == true)
					{
						IDTSOutput100 currOutput;
						// Flows with an ID update their existing output; TDUpdateID is
						// overwritten, or created in the catch when setting it fails, as when the
						// output lacks it.
						if (currOutputFlow.ID != EmptyOutputFlowId)
						{
							currOutput = this.md.OutputCollection.GetObjectByID(currOutputFlow.ID);
							currOutput.SynchronousInputID = 0;
							try
							{
								currOutput.CustomPropertyCollection[assemblyQualifiedName.TDUpdateID].Value = currOutputFlow.UpdateID;
							}
							catch
							{
								IDTSCustomProperty100 customUpdateIDProp = currOutput.CustomPropertyCollection.New();
								customUpdateIDProp.Name = assemblyQualifiedName.TDUpdateID;
								customUpdateIDProp.Value = currOutputFlow.UpdateID;
							}
						}
						else
						{
							// New outputs are asynchronous, with SynchronousInputID 0, and get the
							// type and update ID properties LoadFromConfiguration reads back; the
							// new ID is stored in the flow.
							currOutput = this.md.OutputCollection.New();
							currOutput.SynchronousInputID = 0;
							currOutputFlow.ID = currOutput.ID;// Save ID to allow connections in editor
							IDTSCustomProperty100 customOutputTypeProp = currOutput.CustomPropertyCollection.New();
							customOutputTypeProp.Name = assemblyQualifiedName.TableDifferenceOutputTypeProp;
							customOutputTypeProp.Value = currOutputFlow.Type.ToString();
							IDTSCustomProperty100 customUpdateIDProp = currOutput.CustomPropertyCollection.New();
							customUpdateIDProp.Name = assemblyQualifiedName.TDUpdateID;
							customUpdateIDProp.Value = currOutputFlow.UpdateID;
						}
						currOutput.Name = currOutputFlow.Name;
						currOutput.Description = currOutputFlow.Description;
						// All output columns are recreated on each save and IsSorted reset; it is
						// set again below only if a key column is written.
						currOutput.OutputColumnCollection.RemoveAll();
						currOutput.IsSorted = false;
						
						// create output columns
						if (currOutputFlow.Type == Configuration.OutputType.DiffLog)
						{
							SaveDiffLogOutput(currOutput);
						}
						else
						{
							// Selected columns are written in OutputColumnType order, each typed
							// from its old input column; key columns get SortKeyPosition 1, 2, ...
							// in that order, and TDIndex stores savedIndex so loading can find the
							// column type again.
							int sortOrder = 1;
							currOutputFlow.Columns.Sort();
							foreach (OutputColumn currOutputColumn in currOutputFlow.Columns)
							{
								if (currOutputColumn.Selected == true)
								{
									IDTSOutputColumn100 outputColumn100 = currOutput.OutputColumnCollection.New();
									IDTSInputColumn100 oldInputColumn = OldInput.InputColumnCollection.GetInputColumnByLineageID(currOutputColumn.OutputColumnType.OldInputColumn.LineageID);
									outputColumn100.Name = currOutputColumn.Name;
									outputColumn100.SetDataTypeProperties(oldInputColumn.DataType, oldInputColumn.Length, oldInputColumn.Precision, oldInputColumn.Scale, oldInputColumn.CodePage);
									if (currOutputColumn.OutputColumnType.IsKey == true)
									{
										outputColumn100.SortKeyPosition = sortOrder++;
										currOutput.IsSorted = true;
									}
									IDTSCustomProperty100 oldIndexProp = outputColumn100.CustomPropertyCollection.New();
									oldIndexProp.Name = assemblyQualifiedName.TDIndex;
									oldIndexProp.Value = currOutputColumn.OutputColumnType.savedIndex;
									oldIndexProp.ContainsID = false;
								}
							}
						}
					}
				}

			}

			/// <summary>
			/// Saves output columns for DIFFLOG column.
			/// </summary>
			/// <param name="output">SSIS output</param>
			private void SaveDiffLogOutput(IDTSOutput100 output)
			{
				// The eight fixed columns come first, in the order AddLogRow fills a log row; the
				// row numbers are DT_I8 and the value columns are DT_WSTR of
				// MaxStrLengthValueInLog characters.
				List<RefreshColumn> refreshColumns = new List<RefreshColumn> 
				{ 
					new RefreshColumn { Name = "RowNumberOld", Description = "RowNumber from 'old input'", DataType = DataType.DT_I8 },
					new RefreshColumn { Name = "RowNumberNew", Description = "RowNumber from 'new input'", DataType = DataType.DT_I8 },
					new RefreshColumn { Name = "Column", Description = "Column name in which the difference is", DataType = DataType.DT_WSTR, Length = 255 },
					new RefreshColumn { Name = "IsMissing", Description = "True, if existing record was missing in the other input", DataType = DataType.DT_BOOL },
					new RefreshColumn { Name = "ValueOld", Description = "True, if existing record was missing in the other input", DataType = DataType.DT_WSTR, Length = MaxStrLengthValueInLog },
					new RefreshColumn { Name = "ValueNew", Description = "True, if existing record was missing in the other input", DataType = DataType.DT_WSTR, Length = MaxStrLengthValueInLog },
					new RefreshColumn { Name = "ValueOldLength", Description = "Length of the value from 'old input' - blob length", DataType = DataType.DT_I4 },
					new RefreshColumn { Name = "ValueNewLength", Description = "Length of the value from 'new input' - blob length", DataType = DataType.DT_I4 }
				};

				// With input columns included, each configured column adds an OldInput_ then a
				// NewInput_ column copying its input column's type, matching the value pairs
				// AddLogRow appends.
				if (IncludeInputColumnsInLogOutput == true)
				{
					List<RefreshColumn> oldRows = GetColumnsFromInput(OldInput, "OldInput_");
					List<RefreshColumn> newRows = GetColumnsFromInput(NewInput, "NewInput_");
					foreach (OutputColumnType col in OutputColumnTypes)
					{
						refreshColumns.Add(oldRows.Find(x => x.Name == "OldInput_" + col.Name));
						refreshColumns.Add(newRows.Find(x => x.Name == "NewInput_" + col.Name));
					}
				}
				// The order passed to SortOutputColumns is the order of refreshColumns.
				ComponentMetadataUpdater.SyncOutputColumns(output, refreshColumns, false);
				ComponentMetadataUpdater.SortOutputColumns(output.OutputColumnCollection, 
					refreshColumns.Select(x => x.Name).ToList());
			}

			/// <summary>
			/// Returns converted list of RefreshColumns from input columns.
			/// </summary>
			/// <param name="input">Input to work with</param>
			/// <param name="prefix">Prefix of the column names</param>
			/// <returns>List of columns that needs to be refreshed.</returns>
			private List<RefreshColumn> GetColumnsFromInput(IDTSInput100 input, string prefix)
			{
				// One entry per selected column of the input, named prefix plus the column name
				// and typed like the column.
				List<RefreshColumn> cols = new List<RefreshColumn>();
				foreach (IDTSInputColumn100 col in input.InputColumnCollection)
				{
					cols.Add(new RefreshColumn
					{
						Name = prefix + col.Name,
						Description = "Value from '" + col.Name + "' for '" + input.Name,
						DataType = col.DataType,
						Length = col.Length,
						CodePage = col.CodePage,
						Precision = col.Precision,
						Scale = col.Scale
					});
				}
				return cols;
			}

			/// <summary>
			/// Numeric values are saved in TDCheckOptions and restored with Enum.ToObject, so
			/// existing values must keep their numbers.
			/// </summary>
			public enum CheckOptionType
			{
				Key = 0,
				Compare = 1,
				UseOld = 2,
				UseNew = 3,
				// the editor unlocks a column's CheckInput cell for this option, its Value cell for ValueComparison
				CompareToInput = 4,
				ValueComparison = 5
			};

			/// <summary>
			/// Saved by name in each output's type property and parsed back by name,
			/// case-insensitively; the older layout compared upper-case names.
			/// </summary>
			public enum OutputType
			{
				New = 0,
				Deleted = 1,
				Unchanged = 2,
				Updated = 3,
				DiffLog = 4,
				// an error output: the editor lists it in no output choice
				ErrorFlow = 5
			};

			/// <summary>
			/// Pairs a list entry name with the CheckOptionType it selects;
			/// Configuration.CheckOptions holds the list.
			/// </summary>
			public sealed class CheckOption
			{
				private string name;
				private CheckOptionType val;

				public CheckOption(string n, CheckOptionType value)
				{
					this.Name = n;
					this.Value = value;
				}

				public string Name
				{
					set
					{
						name = value;
					}
					get
					{
						return name;
					}
				}

				public CheckOptionType Value
				{
					set
					{
						val = value;
					}
					get
					{
						return val;
					}
				}
			}

			/// <summary>
			/// Class for single output column representation. 
			/// </summary>
			public sealed class OutputColumn : IComparable
			{
				/// <summary>
				/// Name of output column.
				/// </summary>
				private string name;

				/// <summary>
				/// Nested reference to column type.
				/// </summary>
				private OutputColumnType oct;

				/// <summary>
				/// Selected flag.
				/// </summary>
				private bool selected;

				/// <summary>
				/// Lineage ID.
				/// </summary>
				private int? lineageID;

				public OutputColumn()
				{
				}

				/// <summary>
				/// Orders by the referenced OutputColumnType, so a flow's columns sort like the
				/// configuration; obj must be an OutputColumn that has a column type.
				/// </summary>
				public int CompareTo(object obj)
				{ //used by list.Sort() method
					OutputColumn outputCol = obj as OutputColumn;
					return this.OutputColumnType.CompareTo(outputCol.OutputColumnType);
				}

				public string Name
				{
					get
					{
						return name;
					}
					set
					{
						name = value;
					}
				}

				/// <summary>
				/// Indicates whether or not the column is selected for the output.
				/// </summary>
				public bool Selected
				{
					get
					{
						return selected;
					}
					set
					{
						selected = value;
					}
				}

				/// <summary>
				/// The backing field is a nullable int, so reading LineageID before any value is
				/// set throws InvalidOperationException; every column built here sets it, to a
				/// lineage ID, 0 or -1.
				/// </summary>
				public int LineageID
				{
					get
					{
						return (int)lineageID;
					}
					set
					{
						lineageID = value;
					}
				}

				/// <summary>
				/// The configured column's name, which can differ from Name, the output column's
				/// own name.
				/// </summary>
				public string OriginalName
				{
					get
					{
						return OutputColumnType.Name;
					}
				}

				public OutputColumnType OutputColumnType
				{
					get
					{
						return oct;
					}
					set
					{
						oct = value;
					}
				}
			}

			/// <summary>
			/// Class for single output column type representation. Holds all possible information to export.
			/// </summary>
			public sealed class OutputColumnType : IComparable
			{
				private string myName;
				private IDTSInputColumn100 iColNew;
				private IDTSInputColumn100 iColOld;
				private int myKeyOrder;
				private int myUpdateID;
				private DataType myType;
				private CheckOptionType myCheckOption;
				/// <summary>
				/// Set by SaveNew to the column's position in the saved arrays and written to
				/// output columns as TDIndex.
				/// </summary>
				internal int savedIndex;

				public OutputColumnType()
				{
				}

				/// <summary>
				/// Columns with nonzero KeyOrder come first, ascending; the rest follow by
				/// UpdateId, nonzero ascending before 0, ties broken by case-insensitive name.
				/// Example: K2 (key 2), K1 (key 1), Price (update 10), Qty (update 20) and Note
				/// (update 0) sort as K1, K2, Price, Qty, Note.
				/// </summary>
				public int CompareTo(object obj)
				{ //used by list.Sort() method
					OutputColumnType oct = (OutputColumnType)obj;
					if (KeyOrder == oct.KeyOrder)
					{
						if (UpdateId == oct.UpdateId)
						{
							return string.Compare(Name, oct.Name, true);
						}
						else
						{
							if (oct.UpdateId == 0)
							{
								return -1;
							}
							else if (UpdateId == 0)
							{
								return 1;
							}
							else
							{
								return UpdateId.CompareTo(oct.UpdateId);
							}
						}
					}
					else
					{
						if (oct.KeyOrder == 0)
						{
							return -1;
						}
						else if (KeyOrder == 0)
						{
							return 1;
						}
						else
						{
							return KeyOrder.CompareTo(oct.KeyOrder);
						}
					}
				}

				public CheckOptionType CheckOption
				{
					set
					{
						myCheckOption = value;
					}
					get
					{
						return myCheckOption;
					}
				}

				public int KeyOrder
				{
					set
					{
						myKeyOrder = value;
					}
					get
					{
						return myKeyOrder;
					}
				}

				public int UpdateId
				{
					set
					{
						myUpdateID = value;
					}
					get
					{
						return myUpdateID;
					}
				}

				public DataType DataType
				{
					set
					{
						myType = value;
					}
					get
					{
						return myType;
					}
				}

				public string Name
				{
					set
					{
						myName = value;
					}
					get
					{
						return myName;
					}
				}

				public IDTSInputColumn100 NewInputColumn
				{
					set
					{
						iColNew = value;
					}
					get
					{
						return iColNew;
					}
				}

				public IDTSInputColumn100 OldInputColumn
				{
					set
					{
						iColOld = value;
					}
					get
					{
						return iColOld;
					}
				}
				
				/// <summary>
				/// Is OutputColumnType key column
				/// </summary>
				public bool IsKey
				{
					get
					{
						return CheckOption == Configuration.CheckOptionType.Key;
					}
				}
			}

			/// <summary>
			/// Wrapper type for the list of columns. 
			/// </summary>
			public sealed class OutputColumnTypeList : List<OutputColumnType>
			{
				/// <summary>
				/// Returns the first column whose name matches ordinally, ignoring case; columns
				/// without a name are skipped, and no match returns null.
				/// </summary>
				public OutputColumnType GetColumnByName(string name)
				{
					foreach (OutputColumnType column in this)
					{
						if (column.Name != null && column.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
						{
							return column;
						}
					}
					return null;
				}
			}

			/// <summary>
			/// Class for single output representation.
			/// </summary>
			public sealed class OutputFlow
			{
				private string name;
				private string description;
				private OutputType type;
				private int id;
				private int updateID;
				private List<OutputColumn> columns;
				private bool selected;

				/// <summary>
				/// Type is set before UpdateID, because the UpdateID setter accepts a nonzero value
				/// only on Updated flows; ID 0 marks an output not yet created.
				/// </summary>
				public OutputFlow()
				{
					Columns = new List<OutputColumn>();
					Name = "";
					Description = string.Empty;
					Type = OutputType.Unchanged;
					ID = EmptyOutputFlowId;
					UpdateID = EmptyUpdateID;
				}

				/// <summary>
				/// Adds missing columns into list on the edit time.
				/// </summary>
				/// <param name="existingColumns">Columns that are actualy in the data flow</param>
				/// <param name="addSelection">Default add for new ones</param>
				public void UpdateColumnList(OutputColumnTypeList existingColumns, bool addSelection)
				{
					// Log flows keep no configured columns.
					if (Type == OutputType.DiffLog)
					{
						// do not add anything to the column list
						return;
					}
					// Membership is by reference to the OutputColumnType; each absent type is
					// appended with LineageID 0 and the given selection, so existing entries and
					// their order are kept.
					foreach (OutputColumnType outputColumn in existingColumns)
					{
						bool columnPresent = false;
						foreach (OutputColumn currOutputColumn in Columns)
						{
							if (currOutputColumn.OutputColumnType == outputColumn)
							{
								columnPresent = true;
								break;
							}
						}

						if (columnPresent == false)
						{
							OutputColumn outputColumnObj = new OutputColumn();
							outputColumnObj.OutputColumnType = outputColumn;
							outputColumnObj.Name = outputColumn.Name;
							outputColumnObj.Selected = addSelection;
							outputColumnObj.LineageID = EmptyLineageID;
							Columns.Add(outputColumnObj);
						}
					}
				}

				public int SelectedCount
				{
					get
					{
						// OutputInformation sizes its column maps from this count.
						int selectedCountProp = 0;
						foreach (OutputColumn currentOutputColumn in Columns)
						{
							if (currentOutputColumn.Selected == true)
							{
								selectedCountProp++;
							}
						}
						return selectedCountProp;
					}
				}
				
				/// <summary>
				/// Returns -1 when column is not found or not selected
				/// </summary>
				/// <param name="outputColumnType">OutputColumnType that is checked</param>
				/// <returns>index to OutputFlow.Columns</returns>
				public int GetSelectedIndexOfColumnType(OutputColumnType outputColumnType)
				{
					// Returns the first selected entry for the type, passing over unselected
					// entries for it.
					for (int i = 0; i < Columns.Count; i++)
					{
						OutputColumn col = Columns[i];
						if (col.OutputColumnType == outputColumnType)
						{
							if (col.Selected == true)
							{
								return i;
							}
						}
					}
					return -1;
				}

				public override string ToString()
				{
					string ret;
					// Update flows show their ID; for example a flow named "Updated 10" with
					// UpdateID 10 displays "Updated 10 (10)".
					if (UpdateID != 0)
					{
						ret = string.Format("{0} ({1})", Name, UpdateID);
					}
					else
					{
						ret = Name;
					}
					return ret;
				}

				public bool Selected
				{
					get
					{
						return selected;
					}
					set
					{
						selected = value;
					}
				}

				public string Description
				{
					set
					{
						description = value;
					}
					get
					{
						return description;
					}
				}

				public int UpdateID
				{
					set
					{
						// A nonzero UpdateID on a flow of any other type throws; 0 is accepted for
						// every type.
						if (Type != OutputType.Updated)
						{
							if (value != 0)
							{
								throw new Exception("Internal error. UpdateID is not allowed for non-Update type.");
							}
						}
						updateID = value;
					}
					get
					{
						return updateID;
					}
				}

				public List<OutputColumn> Columns
				{
					set
					{
						columns = value;
					}
					get
					{
						return columns;
					}
				}

				public int ID
				{
					set
					{
						//we need to be able to set ID to zero to distinguish between not yet created outputs and dropped outputs
						id = value;
					}
					get
					{
						return id;
					}
				}

				public OutputType Type
				{
					set
					{
						// Switching a flow away from Updated clears its UpdateID through the
						// setter, which keeps the rule the UpdateID setter enforces.
						type = value;
						// only update outputs carry an update ID
						if (type != OutputType.Updated)
						{
							UpdateID = EmptyUpdateID;
						}
					}
					get
					{
						return type;
					}
				}

				public string Name
				{
					set
					{
						name = value;
					}
					get
					{
						return name;
					}
				}
			}

			/// <summary>
			/// Class for list of outputs.
			/// </summary>
			public sealed class OutputFlowList : List<OutputFlow>
			{
				/// <summary>
				/// Gets flow definition by its flow ID.
				/// </summary>
				/// <param name="id">ID of output</param>
				/// <returns>null if not found</returns>
				public OutputFlow GetFlowByID(int id)
				{
					// Linear search returning the first flow with the ID; before saving, several
					// flows can share ID 0, so a lookup of 0 returns the first of them.
					foreach (OutputFlow outflow in this)
					{
						if (outflow.ID == id)
						{
							return outflow;
						}
					}
					return null;
				}

				/// <summary>
				/// Gets flow definition by its update ID.
				/// </summary>
				/// <param name="updateId">Update ID of output</param>
				/// <returns>null if not found</returns>
				public OutputFlow GetFlowByUpdateID(int updateId)
				{
					// Flows of other types carry UpdateID 0, so a lookup with 0 returns the first
					// such flow, not null.
					foreach (OutputFlow outflow in this)
					{
						if (outflow.UpdateID == updateId)
						{
							return outflow;
						}
					}
					return null;
				}
				
				/// <summary>
				/// Gets flow definition by its OutputType.
				/// </summary>
				/// <param name="outType">OutputType</param>
				/// <returns>null if not found</returns>
				public OutputFlow GetFlowByOutputType(OutputType outType)
				{
					// Returns the first flow of the given type, or null.
					foreach (OutputFlow outflow in this)
					{
						if (outflow.Type == outType)
						{
							return outflow;
						}
					}
					return null;
				}
			}

			/// <summary>
			/// Class for single warning message representation. 
			/// </summary>
			public sealed class Warning
			{
				private string description;

				public Warning(string descr)
				{
					Description = descr;
				}

				public string Description
				{
					get
					{
						return description;
					}
					set
					{
						description = value;
					}
				}
			}
		}
		#endregion
	}

}
