/*
 * Writes pipeline rows to a remote entity store reached through the runtime connection, using one
 * of three actions: create, update or delete. At design time, ReinitializeMetaData builds one
 * input per entity in the chosen entity's composite list and adds a single error output. At run
 * time, PreExecute maps the columns, creates an InputProcessor per input and starts a worker
 * thread. ProcessInput hands each buffer to its input's processor. The worker builds a root record
 * per main-input row, sends records in batches and writes each result to the error output. A
 * worker failure is kept in m_thread_exception and rethrown on the pipeline thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// SageDestination Output Adapter targeting the 2016 version of Microsoft SQL Server.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DtsPipelineComponent(
		ComponentType = ComponentType.DestinationAdapter,
		IconResource = "Sage.Destination.Icon.ico",
		LocalizationType = typeof(SageDestination),
		UITypeName = "WelreRio.SqlServer.SSIS.SageDestinationUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[ComVisible(false)]
	[SpecialColumn(Consts.ErrorId, true)]
	public class SageDestination : PipelineComponentEx,
		ITableNamesProvider
	{
		/// <summary>
		/// Under the Delete action, only the property with exactly this name becomes an input
		/// column.
		/// </summary>
		private const string DeleteKeyProperty = "KEY_PROPERTY";
		/// <summary>
		/// Given to each non-composite input as its error/truncation operation so that input can
		/// carry a row disposition.
		/// </summary>
		private const string ErrorOperation = "ERROR_OPERATION";

		/// <summary>
		/// Key for the cached GetTables result: the connection manager ID followed by the action;
		/// the stored list is reused only while this key matches.
		/// </summary>
		private string m_tableNames_Key = string.Empty;
		private List<string> m_tableNames;

		ComponentHelper m_help;
		/// <summary>
		/// Set by AcquireConnections and cleared by ReleaseConnections; ReinitializeMetaData and
		/// PreExecute both need it non-null.
		/// </summary>
		WelreRio.Sage.IConnection m_connection;

		// indexed by input lineage ID
		Hashtable m_inputColumns;
		/// <summary>
		/// Unlike the column map above, this one is keyed by input ID and maps each input to its
		/// InputProcessor.
		/// </summary>
		Hashtable m_inputProcessors;

		// indexed by column name
		Hashtable m_outputColumns;

		/// <summary>
		/// Started at the end of PreExecute; joined in ProcessInput once the main input has
		/// enqueued every buffer, and completed again in PostExecute.
		/// </summary>
		Thread m_thread;
		/// <summary>
		/// Written only by the worker; the pipeline thread checks it before each enqueue and after
		/// the join.
		/// </summary>
		Exception m_thread_exception;

		/// <summary>
		/// Stays null when the error output is not attached, and the worker then skips copying rows
		/// to it.
		/// </summary>
		PipelineBuffer m_outputBuffer;

		/// <summary>
		/// Names of the custom properties, the runtime connection and the error output columns.
		/// </summary>
		internal static class Consts
		{
			public const string SageConnection = "SAGE";
			public const string Action = "Action";
			public const string BatchSize = "BatchSize";
			public const string Entity = "DestinationEntity";
			//
			// Error output columns
			public const string ErrorCode = "ErrorCode";
			/// <summary>
			/// Error-output column that receives the string result returned for each successfully
			/// written row.
			/// </summary>
			public const string ErrorId = "Id";
		}

		/// <summary>
		/// Chooses which entity call ExecuteAction makes, which properties become input columns and
		/// which list flag GetTables passes.
		/// </summary>
		public enum ActionTypes
		{
			Create,
			Update,
			Delete,
		}

		/// <summary>
		/// Holds one input's rows together with the entity they are written to; its children are
		/// the inputs whose entity name extends this one's name.
		/// </summary>
		internal sealed class InputProcessor : CompositeInputProcessor
		{
			private WelreRio.Sage.IEntity m_entity;

			public WelreRio.Sage.IEntity GetEntity()
			{
				return m_entity;
			}

			public InputProcessor(WelreRio.Sage.IEntity entity)
			{
				m_entity = entity;
			}

			/// <summary>
			/// The trailing dot keeps sibling names out: for a parent "Order", the name
			/// "Order.Lines" is a child, but "OrderLines" is not.
			/// </summary>
			protected override bool IsParentOf(CompositeProcessor child)
			{
				return ((InputProcessor) child).m_entity.Name.StartsWith(m_entity.Name + ".");
			}

			/// <summary>
			/// Creates a blank entity object, sets every mapped column value as a string, then
			/// attaches the records built by each child processor.
			/// </summary>
			protected override object BuildRecord(PipelineBuffer inputBuffer)
			{
				object record = m_entity.NewEntity();

				foreach (string propertyName in m_colsMap.Keys)
				{
					object value = ReadColumnValue(inputBuffer, propertyName);
					// A null value leaves that property as NewEntity created it.
					if (value == null)
						continue;

					try
					{
						m_entity.SetPropertyValue(record, propertyName, value.ToString());
					}
					catch (Exception e)
					{
						// The message names the value and the property; the original error is kept
						// as the inner exception.
						throw new Exception(string.Format(Res.Common.FailedToProcess_2P, value, propertyName), e);
					}
				}

				foreach (InputProcessor ip in m_children)
				{
					// Null means this child contributed no records; otherwise the child entity
					// merges the array into the parent record.
					object records = ip.BuildCompositeRecords();
					if (records == null)
						continue;

					ip.GetEntity().UpdateComposite(record, string.Empty, (object[])records);
				}
				return record;
			}
		}

		public SageDestination() : base()
		{
			m_help = new ComponentHelper(this);
		}

		public override void Initialize()
		{
			base.Initialize();

			// An empty property collection means ProvideComponentProperties has not run yet, so
			// there are no properties to set up.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try {
				m_help.SetComponentObjectReference();
				// The type converter and the table editor are reassigned every time the component
				// initializes.
				m_help.GetProperty(Consts.Action).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
				m_help.GetProperty(Consts.Entity).TypeConverter = Utils.GetTableEditor();
			}
			catch (System.ApplicationException e)
			{
				bool bCancel;
				// An ApplicationException is reported and turned into a failure HRESULT; any other
				// exception is ignored, so initialization goes on.
				ErrorSupport.FireErrorWithArgs(unchecked((int)0xC002F304), out bCancel, new object[] { e.Message });
				throw new PipelineComponentHResultException(unchecked((int)0xC0000032));
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Runs on the pipeline thread for every buffer on any input; the worker thread consumes
		/// what is queued here.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			try
			{
				// Any worker failure surfaces before more data is queued.
				CompositeUtils.RethrowProcessingExceptionIfAny(m_thread_exception);

				((InputProcessor) m_inputProcessors[inputID]).EnqueueBuffer(ComponentMetaData, buffer);

				// Check whether we need to join the async thread.
				IDTSInput100 mainInput = ComponentMetaData.InputCollection[0];
				// Only the main input's completion triggers the join; the worker's error, if any,
				// is then rethrown.
				if (((InputProcessor) m_inputProcessors[mainInput.ID]).WereAllBuffersEnqueued())
				{
					m_thread.Join();
					CompositeUtils.RethrowProcessingExceptionIfAny(m_thread_exception);
				}
			}
			catch (Exception e)
			{
				bool bCancel;
				// Every failure is reported twice, once with the message and once with the
				// component's identity, and then thrown as an HRESULT.
				ErrorSupport.FireErrorWithArgs(unchecked((int)0xC002F304), out bCancel, new object[] { e.Message });
				ErrorSupport.FireErrorWithArgs(unchecked((int)0xC02090F9), out bCancel, new object[] { ComponentMetaData.IdentificationString });
				throw new PipelineComponentHResultException(unchecked((int)0xC02090F9));
			}
		}

		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			// The buffer is kept only when a downstream path is attached to the error output.
			if (ComponentMetaData.OutputCollection[0].IsAttached)
				m_outputBuffer = buffers[0];
		}

		public override DTSValidationStatus Validate()
		{
			m_help.VerifyLicensed();

			//
			// Determine dynamic external metadata
			//
			if (m_connection != null && ComponentMetaData.ValidateExternalMetadata && ComponentMetaData.InputCollection.Count == 0)
			{
				// With a live connection and external-metadata validation on, the absence of
				// inputs asks the designer to call ReinitializeMetaData.
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			//
			// Basic pipeline validation
			//
			DTSValidationStatus status = base.Validate();
			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			//
			// Output and error outputs
			//
			if (ComponentMetaData.OutputCollection.Count != 1)
			{
				bool cancel;

				// The error output must be the only output.
				ErrorSupport.FireErrorWithArgs(unchecked((int)0xC0202018), out cancel, new object[] { 1 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			int errorPinOutputIndex = -1, errorPinId = -1;
			if (!GetErrorOutputInfo(ref errorPinOutputIndex, ref errorPinId))
			{
				bool bCancel;

				ErrorSupport.FireErrorWithArgs(unchecked((int)0xC8000008), out bCancel, new object[] { ComponentMetaData.InputCollection[0].ID });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			//
			// Properties
			//
			if (string.IsNullOrEmpty(Entity))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(unchecked((int)0xC002F304), out cancel, new object[] { Res.SageDestination.EntityNotSpecified });
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// The remaining destination checks are delegated.
			return CompositeUtils.DestinationValidate(this);
		}

		public override void PreExecute()
		{
			base.PreExecute();

			//
			//	(1) Index the input columns by their LineageID.
			//
			IDTSInput100 input_0 = ComponentMetaData.InputCollection[0];
			// Each entry pairs an input key with a Hashtable of that input's columns; step (2)
			// consumes these entries.
			Hashtable inputColumnsIndex = m_help.GetInputColumnsIndex();

			m_inputColumns = new Hashtable();
			// Maps lineage ID to buffer index in the main input's buffer; used to copy input rows
			// into the error output.
			foreach (IDTSInputColumn100 column in input_0.InputColumnCollection)
				m_inputColumns[column.LineageID] = BufferManager.FindColumnByLineageID(input_0.Buffer, column.LineageID);

			//
			//	(2) Categorize the input columns per parent input.
			//
			m_inputProcessors = new Hashtable();
			foreach (DictionaryEntry entry in inputColumnsIndex)
			{
				IDTSInput100 input = ComponentMetaData.InputCollection[entry.Key];
				Hashtable columnIndex = (Hashtable) entry.Value;

				// Input names use underscores where entity names use dots: "Order_Lines" becomes
				// "Order.Lines".
				string name = input.Name.Replace('_', '.');
				InputProcessor ip = new InputProcessor(m_connection.GetEntity(name));
				ip.SetColumns(columnIndex);

				m_inputProcessors[input.ID] = ip;
			}

			// Must run before the worker starts, because BuildRecord walks each processor's
			// children.
			CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_inputProcessors);

			//
			// (3) Index streaming output columns
			//
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			m_outputColumns = new Hashtable();
			// Maps column name to buffer index; ProcessResults and the worker look up the error
			// columns by name.
			foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
				m_outputColumns[column.Name] = m_help.GetColumnBufferIndex(output.Buffer, output, column.Name); 

			//
			// (4) Start asynchronous processing
			//
			m_thread = new Thread(SendDataToSage);
			m_thread.Start();
		}

		public override void PostExecute()
		{
			// The null check covers a run in which PreExecute never built the processors.
			CompositeUtils.CompleteProcessing(m_thread, m_inputProcessors == null ? null : m_inputProcessors.Values);
			
			base.PostExecute();

			m_inputProcessors = null;
			m_inputColumns = null;
			m_outputColumns = null;
			m_outputBuffer = null;
		}

		public override void AcquireConnections(object transaction)
		{
			// A second acquire without a release in between is reported as an error.
			if (m_connection != null)
			{
				bool cancel;
				ErrorSupport.FireError(unchecked((int)0xC020200A), out cancel);
				throw new PipelineComponentHResultException(unchecked((int)0xC020200A));
			}

			IDTSRuntimeConnection100 m_sage;
			try
			{
				// A missing connection named by Consts.SageConnection raises an exception here,
				// which is reported as a pipeline error.
				m_sage = ComponentMetaData.RuntimeConnectionCollection[Consts.SageConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020801A), out cancel, new object[] { Consts.SageConnection });
				throw new PipelineComponentHResultException(unchecked((int)0xC020801A));
			}

			IDTSConnectionManager100 cm = m_sage.ConnectionManager;
			if (null == cm)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020801B), out cancel, new object[] { m_sage.ConnectionManagerID });
				throw new PipelineComponentHResultException(unchecked((int)0xC020801B));
			}

			try
			{
				// Connect runs before the assignment, so a failed connect leaves m_connection
				// null.
				WelreRio.Sage.IConnection con = (WelreRio.Sage.IConnection) cm.AcquireConnection(null);
				con.Connect();
				m_connection = con;
			}
			catch (Exception e)
			{
				m_help.HandleAcquireConnectionError(e);
			}
		}

		public override void ReleaseConnections()
		{
			if (m_connection != null)
			{
				// Clearing the field lets AcquireConnections run again later.
				m_connection.Close();
				m_connection = null;
			}
		}

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			//
			//	Description and contact Information
			//
			RemoveAllInputsOutputsAndCustomProperties();
			ComponentMetaData.ValidateExternalMetadata = true;
			m_help.SetDescriptionAndContactInfo(Res.SageDestination.Description);

			//
			// Define connections
			//
			m_help.SetRuntimeConnection(Consts.SageConnection, Res.SageDestination.ConnectionDescription);
			m_help.SetComponentObjectReference();

			//
			// Designer properties
			//
			IDTSCustomPropertyCollection100 props = ComponentMetaData.CustomPropertyCollection;

			// Defaults: the Create action, a batch size of 200 and no entity.
			props.New(Consts.Action, Res.SageDestination.ActionDescription, ActionTypes.Create)
				.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
			props.New(Consts.BatchSize, Res.SageDestination.BatchSizeDescription, 200);
			props.New(Consts.Entity, Res.SageDestination.EntityDescription, string.Empty)
				.TypeConverter = Utils.GetTableEditor();
			//
			// Error Output
			//
			ComponentMetaData.UsesDispositions = true;
			// The error output is the component's only output and sits at index 0, where the rest
			// of the code expects it.
			AddErrorOutput(Res.SageDestination.ErrorOutput, 0, 0);

			IDTSOutput100 errorOutput = ComponentMetaData.OutputCollection[0];
			IDTSOutputColumn100 column = errorOutput.OutputColumnCollection.New();
			column.Name = Consts.ErrorId;
			// The ID column holds a Unicode string of up to 20 characters.
			column.SetDataTypeProperties(DataType.DT_WSTR, 20, 0, 0, 0);
			m_help.AddErrorDescriptionToErrorOutput(errorOutput);
		}

		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			if (string.IsNullOrEmpty(Entity))
			{
				throw new PipelineComponentHResultException(Res.SageDestination.EntityNotSpecified, unchecked((int)0xC0204026));
			}
			else if (m_connection == null)
			{
				throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, unchecked((int)0xC0204026));
			}

			// The root entity plus its composite entities; inputs are created in this order, so
			// the first entry becomes input 0, the main input.
			string[] entities = m_connection.GetCompositeEntityList(Entity);

			//
			//	Output columns
			//
			CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);

			//
			//	Inputs
			//
			ComponentMetaData.InputCollection.RemoveAll();

			ActionTypes action = Action;
			List<InputDefinition> inputs = new List<InputDefinition>();

			foreach (string entityName in entities)
			{
				WelreRio.Sage.IEntity entity = m_connection.GetEntity(entityName);
				// Delete leaves composite entities out, so they get no input.
				if (entity.IsComposite && action == ActionTypes.Delete)
					continue;

				WelreRio.Sage.IProperty[] props = entity.GetProperties();
				// An ordinal sort by name keeps the column order stable between refreshes.
				Array.Sort(props, delegate(WelreRio.Sage.IProperty a, WelreRio.Sage.IProperty b) { return string.Compare(a.Name, b.Name, StringComparison.Ordinal); });

				InputDefinition inputDef = new InputDefinition { Name = Utils.GetObjectName(entityName), HasSideEffects = true };
				inputs.Add(inputDef);

				List<RefreshColumn> columns = new List<RefreshColumn>();
				// Only non-composite inputs fail the component on error; composite inputs keep the
				// default disposition.
				if (!entity.IsComposite)
				{
					inputDef.ErrorOrTruncationOperation = ErrorOperation;
					inputDef.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
				}

				foreach (WelreRio.Sage.IProperty prop in props)
				{
					switch (action)
					{
						case ActionTypes.Create:
						case ActionTypes.Update:
							// Create and Update expose only writable properties.
							if (prop.IsReadOnly)
								continue;
							break;

						case ActionTypes.Delete:
							if (!prop.Name.Equals(DeleteKeyProperty))
								continue;
							break;
					}

					columns.Add(new RefreshColumn
					{
						Name = prop.Name,
						DataType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)prop.PropertyType,
						Length = prop.Length,
						Precision = prop.Precision,
						Scale = prop.Scale,
						CodePage = 0
					});
				}

				inputDef.Columns = columns;
			}

			// Creates the inputs and their external columns from the definitions.
			m_help.RefreshExternalColumns(inputs, false);

			// Sync
			CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
			// Outdated output columns are removed before syncing, so the error output mirrors the
			// current main-input columns.
			CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);
		}

		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);

			IDTSInput100 mainInput = ComponentMetaData.InputCollection[0];
			// The error output carries the main input's columns, so only attaching the main input
			// re-syncs them.
			if (inputID == mainInput.ID)
			{
				CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);
			}

			// assign exact external columns
			ComponentHelper.AssignExternalMetadataColumnID(ComponentMetaData.InputCollection.GetObjectByID(inputID));
		}

		public override void OnInputPathDetached(int inputID)
		{
			base.OnInputPathDetached(inputID);

			IDTSInput100 mainInput = ComponentMetaData.InputCollection[0];
			if (inputID == mainInput.ID)
			{
				// Always remove output columns before removing input columns.
				CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
			}

			ComponentHelper.RemoveAllInputColumns(ComponentMetaData.InputCollection.GetObjectByID(inputID));
		}

		#region Private methods

		/// <summary>
		/// Sends one batch with the main input's entity; the two lists run in parallel and are
		/// cleared only after ProcessResults succeeds.
		/// </summary>
		void ExecuteAction(ArrayList inputs, ArrayList sageObjects)
		{
			// An empty batch makes no call, as happens on the final flush when the row count is a
			// multiple of the batch size.
			if (inputs.Count == 0)
				return;

			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			WelreRio.Sage.IEntity entity = ((InputProcessor)m_inputProcessors[input.ID]).GetEntity();

			switch (Action)
			{
				case ActionTypes.Create:
				{
					object[] results = entity.Create(sageObjects);
					ProcessResults(inputs, results);
					break;
				}
				case ActionTypes.Update:
				{
					object[] results = entity.Update(sageObjects);
					ProcessResults(inputs, results);
					break;
				}
				case ActionTypes.Delete:
				{
					object[] results = entity.Delete(sageObjects);
					ProcessResults(inputs, results);
					break;
				}
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
			}

			sageObjects.Clear();
			inputs.Clear();
		}

		/// <summary>
		/// Pairs results[i] with inputs[i]: a string result is a success ID, anything else is an
		/// error. When the output is attached, each result adds an output row.
		/// </summary>
		void ProcessResults(ArrayList inputs, object[] results)
		{
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			int resultCount = results.Length;
			StringBuilder inputRowsCorrupted = new StringBuilder();

			int rowIndex = -1;
			for (int index = 0; index < resultCount; ++index)
			{
				object result = results[index];
				// Stays -1 for successes and for rows under FailComponent; it is written to the
				// error-ID column for every result.
				int errorID = -1;

				if (m_outputBuffer != null)
				{
					m_outputBuffer.AddRow();
					CompositeUtils.InsertInputToOutput((object[])inputs[index], m_inputColumns, output, m_outputColumns, m_outputBuffer);
				}

				// Set once from the output's current row, then advanced per result for the error
				// messages. If CurrentRow is 40, the third result is reported as "Row 43".
				if (rowIndex == -1)
					rowIndex = m_outputBuffer == null ? 0 : m_outputBuffer.CurrentRow;

				if (result is string)
				{
					// Count this row as written
					IncrementRowsWritten(1);

					int dstIndex = (int) m_outputColumns[Consts.ErrorId];
					if (dstIndex != -1)
						m_outputBuffer[dstIndex] = (string) result;					
				}
				else
				{
					string error = result.ToString();

					switch (input.ErrorRowDisposition)
					{
						case DTSRowDisposition.RD_RedirectRow:
							m_help.SetErrorColumn(m_outputBuffer, (int) m_outputColumns[Consts.ErrorCode], error);
							// Under redirect, the result itself, unboxed as an int, becomes the
							// error ID.
							errorID = (int) result;
							break;

						case DTSRowDisposition.RD_FailComponent:
							// Messages are collected so that every output row of the batch is
							// emitted first; a single exception follows the loop.
							inputRowsCorrupted.Append(Environment.NewLine).Append(string.Format("Row {0}: ", rowIndex + 1)).Append(error);
							break;
					}
				}

				// add error id
				m_help.SetErrorColumn(m_outputBuffer, (int) m_outputColumns[ErrorColumn.ErrorId], errorID);
				++rowIndex;
			}

			// The worker's catch stores this exception for the pipeline thread.
			if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && inputRowsCorrupted.Length > 0)
				throw new Exception(inputRowsCorrupted.ToString());
		}

		/// <summary>
		/// Runs on the worker thread: it reads main-input rows in order, builds records, sends them
		/// in batches and finally ends the output rowset.
		/// </summary>
		void SendDataToSage()
		{
			IDTSInput100 mainInput = ComponentMetaData.InputCollection[0];
			IDTSOutput100 errorOutput = ComponentMetaData.OutputCollection[0];
			InputProcessor mainInputProc = (InputProcessor) m_inputProcessors[mainInput.ID];

			// Accumulated records
			ArrayList accInputs = new ArrayList();
			ArrayList accSageObjects = new ArrayList();
			// The batch size is read once for the whole run.
			int batchSize = BatchSize;

			try
			{
				while (mainInputProc.NextInput())
				{
					object[] inputData = mainInputProc.GetInputData();
					object record = null;

					try
					{
						record = mainInputProc.BuildRootRecord();
					}
					catch (Exception e)
					{
						// Runs before the disposition is chosen, even when the error is rethrown.
						mainInputProc.FlushCompositeInputsAfterFailure();

						switch (mainInput.ErrorRowDisposition)
						{
							case DTSRowDisposition.RD_FailComponent:
								throw;

							case DTSRowDisposition.RD_IgnoreFailure:
								// An ignored row is neither sent nor written to the output.
								continue;

							case DTSRowDisposition.RD_RedirectRow:
								if (m_outputBuffer != null)
								{
									m_outputBuffer.AddRow();
									CompositeUtils.InsertInputToOutput(inputData, m_inputColumns, errorOutput, m_outputColumns, m_outputBuffer);

									m_help.SetErrorColumn(m_outputBuffer, (int) m_outputColumns[Consts.ErrorCode], e.ToString());
									// A row redirected because its record could not be built gets
									// error ID 1 and the full exception text.
									m_help.SetErrorColumn(m_outputBuffer, (int) m_outputColumns[ErrorColumn.ErrorId], 1);
								}
								continue;
						}
					}

					accInputs.Add(inputData);
					accSageObjects.Add(record);

					if (accSageObjects.Count >= batchSize)
					{
						ExecuteAction(accInputs, accSageObjects);
					}
				}

				ExecuteAction(accInputs, accSageObjects);
			}
			catch (Exception e)
			{
				// Kept for ProcessInput and PostExecute to rethrow; the main processor is told
				// about the failure as well.
				m_thread_exception = e;
				mainInputProc.Finish(e);
			}

			// The end of the rowset is signalled even after a failure.
			if (m_outputBuffer != null)
				m_outputBuffer.SetEndOfRowset();
		}

		#endregion Private methods

		#region Properties

		[Browsable(false)]
		public static string ComponentDescription { get { return Res.SageDestination.Description; } }

		[Browsable(false)]
		public static string ComponentDisplayName { get { return Res.SageDestination.DisplayName; } }

		#region Designer properties

		internal ActionTypes Action
		{
			// The stored property value is cast straight to ActionTypes.
			get { return (ActionTypes) m_help.GetProperty(Consts.Action).Value; }
		}

		internal int BatchSize
		{
			get { return (int) m_help.GetProperty(Consts.BatchSize).Value; }
		}

		internal string Entity
		{
			get { return m_help.GetPropertyAsString(Consts.Entity); }
		}

		#endregion Designer properties

		#endregion Properties

		#region

		/// <summary>
		/// Lists the entities valid for the current action. The result is cached per connection
		/// manager and action; on a cache miss it opens the given connection and returns the sorted
		/// names.
		/// </summary>
		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connection)
		{
			string newKey = string.Format(@"{0}{1}", ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID, Action);
			if (newKey == m_tableNames_Key)
			{
				return m_tableNames.ToArray();
			}

			List<string> tableNames = new List<string>();

			WelreRio.Sage.IConnection con = (WelreRio.Sage.IConnection) connection.AcquireConnection(null);
			con.Connect();

			try
			{
				// Every listed action overwrites this starting value with its own flag, and any
				// other action throws.
				uint flags = 0xFFFFFFFF;
				switch (Action)
				{
					case ActionTypes.Create:
					case ActionTypes.Update:
						flags = 1u;
						break;
					case ActionTypes.Delete:
						flags = 2u;
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
				}

				tableNames.AddRange(con.GetEntityList(flags));
				tableNames.Sort();

				m_tableNames = tableNames;
				m_tableNames_Key = newKey;
			}
			finally
			{
				// The connection closes even when listing fails; the cache is then left unchanged.
				con.Close();
			}

			return tableNames.ToArray();
		}


		#endregion

		#region Not supported

		/// <summary>
		/// The input and output layout is fixed, so each structural edit below reports an error and
		/// throws.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC020800E), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC020800E));
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC0208010), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC0208010));
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC020800F), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC020800F));
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC0208011), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC0208011));
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC0208019), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC0208019));
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(unchecked((int)0xC0208018), out cancel);
			throw new PipelineComponentHResultException(unchecked((int)0xC0208018));
		}

		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
		{
			// Data type changes on output columns are allowed and applied directly.
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#endregion
	}
}
