/*
 * Writes rows from an SSIS data flow into NetSuite, creating, updating, deleting or upserting
 * records in batches through a NetSuiteService obtained from the connection manager. PreExecute
 * builds one InputProcessor per input, links composite child inputs to their parents and starts a
 * worker thread running ProcessData. ProcessInput only queues buffers into those processors and,
 * once the main input has queued its last buffer, joins that thread. The worker turns each
 * main-input row into a root record, sends batches through Update and writes per-row results to
 * the error output when it is attached: the internal id on success, error text and code on
 * failure. An exception on the worker is kept in m_processingException and rethrown on the
 * pipeline thread at the next ProcessInput call.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using WelreRio.SqlServer.SSIS.Attributes;
using WelreRio.NetSuite;
using WelreRio.NetSuite.Service;
using System.Threading;
using System.Text;
using System.Runtime.InteropServices;
using System.Linq;
using WelreRio.SqlServer.SSIS;
using RecordRef = WelreRio.NetSuite.Service.RecordRef;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// The component has a single output, added as the error output, whose Id column receives the
	/// NetSuite internal id of each written row; inputs and outputs are fixed, so the insert and
	/// delete overrides below always refuse changes.
	/// </summary>
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[SpecialColumn(Consts.ErrorId, true)]
	[DtsPipelineComponent
		(
		IconResource = "NetSuite.NetSuiteDestination.Icon.ico",
		ComponentType = ComponentType.DestinationAdapter,
		UITypeName = "WelreRio.SqlServer.SSIS.NetSuiteDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		LocalizationType = typeof (NetSuiteDestination)
		)]
	public class NetSuiteDestination : PipelineComponentEx, ITableNamesProvider
	{
		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.NetSuiteDestination.Description; }
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.NetSuiteDestination.DisplayName; }
		}

		/// <summary>
		/// Member order must match the recortTypeValue array in GetTables, which is indexed by the
		/// enum's numeric value, Create 0 through Upsert 3.
		/// </summary>
		public enum ActionTypes
		{
			Create,
			Update,
			Delete,
			Upsert
		}

		/// <summary>
		/// Names of the custom properties, the runtime connection and the output columns looked up
		/// in m_outputColumnsIndex; ErrorId is the Id column created in ProvideComponentProperties.
		/// </summary>
		internal static class Consts
		{
			public const string NetSuiteConnection = "NETSUITE";
			public const string Action = "Action";
			public const string BatchSize = "BatchSize";
			public const string Record = "DestinationRecord";
			public const string AsyncProcess = "AsyncProcess";
			public const string ErrorCode = "ErrorCode";
			public const string ErrorId = "Id";
		}

		// separates a composite input name's record path segments (the composite inputs' node-name delimiter)
		const string INPUT_SEPARATOR = CommonConstants.SchemaNodeNameDelimiter;

		ComponentHelper m_componentHelper;
		/// <summary>
		/// Set only after both AcquireConnection and Connect succeed; non-null marks the component
		/// as connected for Validate, ReinitializeMetaData and PreExecute.
		/// </summary>
		IConnection m_connections;
		NetSuiteService m_service;
		List<string> m_tables;
		/// <summary>
		/// Keyed by input ID, holds an InputProcessor for each input; filled in PreExecute and
		/// cleared in PostExecute.
		/// </summary>
		Hashtable m_inputProcessors;
		/// <summary>
		/// Maps a main-input column lineage ID to its column index in the main input buffer, used
		/// when copying input values into an output row.
		/// </summary>
		Hashtable m_inputBuffers;
		/// <summary>
		/// Maps an output column name to its index in the error output buffer, so ProcessData and
		/// ProcessResult can write the Id and ErrorCode columns.
		/// </summary>
		Hashtable m_outputColumnsIndex;
		Thread m_processingThread;
		/// <summary>
		/// Written by the worker thread when ProcessData fails and read on the pipeline thread by
		/// ProcessInput.
		/// </summary>
		Exception m_processingException;
		/// <summary>
		/// Null when the error output is not attached, in which case no result rows are written.
		/// </summary>
		PipelineBuffer m_outputBuffer;
		/// <summary>
		/// Key of the last GetTables query, compared with the key built from the current connection
		/// manager ID and action.
		/// </summary>
		string m_tablesHash = string.Empty;

		public NetSuiteDestination()
			: base()
		{
			m_componentHelper = new ComponentHelper(this);
		}

		public override void Initialize()
		{
			base.Initialize();

			// Nothing to restore until ProvideComponentProperties has added the custom properties.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				m_componentHelper.SetComponentObjectReference();

				// Reassigns the editors for Action and DestinationRecord on each load, and adds
				// AsyncProcess with a default of false where the stored metadata lacks it.
				m_componentHelper.GetProperty(Consts.Action).TypeConverter = typeof (ActionTypes).AssemblyQualifiedName;
				m_componentHelper.GetProperty(Consts.Record).TypeConverter = Utils.GetTableEditor();
				if (m_componentHelper.GetProperty(Consts.AsyncProcess) == null)
					ComponentMetaData.CustomPropertyCollection.New(Consts.AsyncProcess,
						Res.NetSuiteDestination.AsyncProcessDescription, false);
			}
			catch (ApplicationException ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.DTS_E_ERROROCCURREDWITHFOLLOWINGMESSAGE, out cancel, ex.Message);
				throw new PipelineComponentHResultException(ErrorCodes.DTS_E_INITIALIZEFAILED);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Runs on the pipeline thread and writes nothing itself: a failure stored by the worker is
		/// surfaced first, then the buffer is queued for the worker. Join blocks until the worker
		/// has sent the last batch, so an error from the final batch is still reported from this
		/// call.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			try
			{
				// rethrow processing exception
				CompositeUtils.RethrowProcessingExceptionIfAny(m_processingException);

				((InputProcessor) m_inputProcessors[inputID]).EnqueueBuffer(ComponentMetaData, buffer);

				// The main input is index 0; only its completion ends processing, because
				// ProcessData reads the main input and child inputs are read through their
				// processors while root records are built.
				IDTSInput100 inputMain = ComponentMetaData.InputCollection[0];
				if (((InputProcessor)m_inputProcessors[inputMain.ID]).WereAllBuffersEnqueued())
				{
					// wait for data processing to finish
					m_processingThread.Join();
					// rethrow processing exception
					CompositeUtils.RethrowProcessingExceptionIfAny(m_processingException);
				}
			}
			catch (Exception ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.DTS_E_ERROROCCURREDWITHFOLLOWINGMESSAGE, out cancel, ex.Message);
				ErrorSupport.FireErrorWithArgs((int)ComponentErrorCodes.ERROR_PROCESSINPUT, out cancel, ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException((int)ComponentErrorCodes.ERROR_PROCESSINPUT);
			}
		}

		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			// The buffer is kept only when something downstream is attached; otherwise
			// m_outputBuffer stays null and results are not recorded.
			if (ComponentMetaData.OutputCollection[0].IsAttached)
				m_outputBuffer = buffers[0];
		}

		/// <summary>
		/// Checks run in order: license, inputs missing while connected (which asks for
		/// ReinitializeMetaData), base checks, output count, error output info and the
		/// DestinationRecord property; the per-input record checks run only when a connection is
		/// held.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			m_componentHelper.VerifyLicensed();

			if (m_connections != null && ComponentMetaData.ValidateExternalMetadata && ComponentMetaData.InputCollection.Count == 0)
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			DTSValidationStatus status = base.Validate();
			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			if (ComponentMetaData.OutputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.DTS_E_INVALIDNUMOUTPUTS, out cancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			int errorOutputID = -1, errorOutputColumnsCount = -1;
			if (!GetErrorOutputInfo(ref errorOutputID, ref errorOutputColumnsCount))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.DTS_W_FAILEDTOGETERRORINFO, out cancel,
					ComponentMetaData.InputCollection[0].ID);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (string.IsNullOrEmpty(Record))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.DTS_E_ERROROCCURREDWITHFOLLOWINGMESSAGE, out cancel,
					Res.NetSuiteDestination.RecordNotSpecified);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			if (m_connections == null)
				return status;

			// Maps each input name to the record path it belongs to. A composite child input maps
			// to itself; any other name has its last delimited segment removed, repeatedly, until
			// what is left matches an entry of recordList ignoring case, so the full name is never
			// itself tested. With segments a, b, c the candidates are a and b joined, then a
			// alone.
			string[] recordList = m_connections.GetCompositeRecordList(Record);
			return CompositeUtils.DestinationValidate(this,
				delegate(string name)
				{
					string n = name;
					if (!IsCompositeChildInput(name))
						while (true)
						{
							n = n.Substring(0, n.LastIndexOf(INPUT_SEPARATOR));
							if (Array.Exists(recordList, delegate(string s)
							{
								return s.Equals(n, StringComparison.OrdinalIgnoreCase);
							}))
								break;
						}
					return n;
				});
		}

		/// <summary>
		/// Order matters: every processor must exist before DestinationSetupChildren links them,
		/// and the output index must be filled before the worker starts, since ProcessData uses it
		/// at once.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			IDTSInput100 mainInput = ComponentMetaData.InputCollection[0];
			ActionTypes action = Action;

			Hashtable inputColsHash = m_componentHelper.GetInputColumnsIndex();

			m_inputBuffers = new Hashtable();
			foreach (IDTSInputColumn100 inputCol in mainInput.InputColumnCollection)
			{
				m_inputBuffers[inputCol.LineageID] = BufferManager.FindColumnByLineageID(
					mainInput.Buffer, inputCol.LineageID);
			}

			// create processors
			m_inputProcessors = new Hashtable();
			foreach (DictionaryEntry entry in inputColsHash)
			{
				IDTSInput100 childInput = ComponentMetaData.InputCollection[entry.Key];
				Hashtable childInputCols = (Hashtable) entry.Value;
				// A name whose first segment is the root type belongs to the chosen record itself;
				// other names become record paths by turning each delimiter into a slash, the form
				// IsParentOf compares.
				string recordName = IsCompositeChildInput(childInput.Name)
					? Record
					: childInput.Name.Replace(INPUT_SEPARATOR, "/");
				// The second argument is false only for Delete, which makes BuildRecord return a
				// record reference instead of a full record.
				InputProcessor inputProcessor = new InputProcessor(m_connections.GetRecord(recordName),
					action != ActionTypes.Delete);
				inputProcessor.SetColumns(childInputCols);
				m_inputProcessors[childInput.ID] = inputProcessor;
			}
			// setup child/parent relationships
			CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_inputProcessors);

			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			m_outputColumnsIndex = new Hashtable();
			foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
			{
				m_outputColumnsIndex[outputColumn.Name] = m_componentHelper.GetColumnBufferIndex(
					output.Buffer, output, outputColumn.Name);
			}

			// start writer thread
			m_processingThread = new Thread(() => ProcessData());
			m_processingThread.Start();
		}

		public override void PostExecute()
		{
			// CompleteProcessing receives the thread and the processors, or null when PreExecute
			// never built them; the per-run state is dropped afterwards.
			CompositeUtils.CompleteProcessing(m_processingThread, m_inputProcessors == null ? null : m_inputProcessors.Values);
			base.PostExecute();

			m_inputProcessors = null;
			m_inputBuffers = null;
			m_outputColumnsIndex = null;
			m_outputBuffer = null;
		}

		/// <summary>
		/// Calling this while already connected is an error. The service and connection fields are
		/// set only after Connect returns, so a failure leaves the component unconnected and is
		/// handed to HandleAcquireConnectionError.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			if (m_connections != null)
			{
				bool cancel;
				ErrorSupport.FireError((int)ComponentErrorCodes.ERROR_ACQUIRECONNECTION, out cancel);
				throw new PipelineComponentHResultException((int)ComponentErrorCodes.ERROR_ACQUIRECONNECTION);
			}

			IDTSRuntimeConnection100 runtimeConn;
			try
			{
				runtimeConn = ComponentMetaData.RuntimeConnectionCollection[Consts.NetSuiteConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs((int)ComponentErrorCodes.ERROR_ACQUIRECONNECTION_COLLECTION, out cancel,
					Consts.NetSuiteConnection);
				throw new PipelineComponentHResultException((int)ComponentErrorCodes.ERROR_ACQUIRECONNECTION_COLLECTION);
			}

			IDTSConnectionManager100 connManager = runtimeConn.ConnectionManager;
			if (connManager == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs((int)ComponentErrorCodes.ERROR_ACQUIRECONNECTION_NULL, out cancel,
					runtimeConn.ConnectionManagerID);
				throw new PipelineComponentHResultException((int)ComponentErrorCodes.ERROR_ACQUIRECONNECTION_NULL);
			}

			try
			{
				IConnection connection = (IConnection)connManager.AcquireConnection(null);
				m_service = (NetSuiteService)connection.Connect();
				m_connections = connection;
			}
			catch (Exception ex)
			{
				m_componentHelper.HandleAcquireConnectionError(ex);
			}
		}

		public override void ReleaseConnections()
		{
			if (m_connections != null)
			{
				// The service is cleared before the connection it came from is closed.
				m_service = null;
				m_connections.Close();
				m_connections = null;
			}
		}

		/// <summary>
		/// Builds the default layout: Create as action, a batch size of 200, an empty
		/// DestinationRecord that accepts expressions, and synchronous calls.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			RemoveAllInputsOutputsAndCustomProperties();

			ComponentMetaData.ValidateExternalMetadata = true;

			m_componentHelper.SetDescriptionAndContactInfo(Res.NetSuiteDestination.Description);
			m_componentHelper.SetRuntimeConnection(Consts.NetSuiteConnection, Res.NetSuiteDestination.ConnectionDescription);
			m_componentHelper.SetComponentObjectReference();

			ComponentMetaData.CustomPropertyCollection.New(Consts.Action, Res.NetSuiteDestination.ActionDescription, ActionTypes.Create)
				.TypeConverter = typeof (ActionTypes).AssemblyQualifiedName;
			ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.NetSuiteDestination.BatchSizeDescription, 200);
			ComponentMetaData.CustomPropertyCollection.New(Consts.Record, Res.NetSuiteDestination.RecordDescription,
					string.Empty, DTSCustomPropertyExpressionType.DCPET_CPET_EXPRESSION_PLACEHOLDER).TypeConverter = Utils.GetTableEditor();
			ComponentMetaData.CustomPropertyCollection.New(Consts.AsyncProcess, Res.NetSuiteDestination.AsyncProcessDescription, false);

			// Dispositions let the input choose fail, ignore or redirect, which ProcessData and
			// ProcessResult read from the main input.
			ComponentMetaData.UsesDispositions = true;

			// add error output
			AddErrorOutput(Res.NetSuiteDestination.ErrorOutput, 0, 0);

			// Id is a 20-character Unicode column that ProcessResult fills with the internal id
			// returned for a successful write, or with an error code for a failed one.
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			IDTSOutputColumn100 outColId = output.OutputColumnCollection.New();
			outColId.Name = "Id";
			outColId.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 20, 0, 0, 0);
			m_componentHelper.AddErrorDescriptionToErrorOutput(output);
		}

		/// <summary>
		/// Rebuilds inputs and external columns from the record structure of DestinationRecord; it
		/// needs both that property and a connection.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			if (string.IsNullOrEmpty(Record))
				throw new PipelineComponentHResultException(Res.NetSuiteDestination.RecordNotSpecified, ErrorCodes.DTS_E_PROCESSINPUTFAILED);

			if (m_connections == null)
				throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, ErrorCodes.DTS_E_PROCESSINPUTFAILED);

			string[] recordList = m_connections.GetCompositeRecordList(Record);

			// we need to remove output columns which are no longer part of the record set before
			// refreshing the columns from external metadata or we will end up in a screw up mess

			CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);

			ActionTypes action = Action;
			List<InputDefinition> inputs = new List<InputDefinition>();
			foreach (string recPath in recordList)
			{
				IRecord rec = m_connections.GetRecord(recPath);
				// For Delete, composite sub-records get no input, since deletion sends only
				// references to root records.
				if (!rec.IsComposite || action != ActionTypes.Delete)
				{
					IField[] recFields = rec.GetFields();

					InputDefinition inputDef = new InputDefinition
						{
							Name = Utils.GetObjectName(recPath),
							HasSideEffects = true
						};
					inputs.Add(inputDef);

					// Non-composite records get an input that fails the component on row errors by
					// default.
					if (!rec.IsComposite)
					{
						inputDef.ErrorOrTruncationOperation = "Updating";
						inputDef.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
					}

					List<RefreshColumn> refColumns = new List<RefreshColumn>();
					foreach (IField skey in recFields)
					{
						string fieldName = skey.Name;

						// Delete needs only key fields, which BuildRecord reads to form the
						// reference; other actions expose every field.
						if (action != ActionTypes.Delete || skey.IsKey)
							refColumns.Add(new RefreshColumn
								{
									Name = fieldName,
									DataType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)skey.FieldType,
									Length = skey.Length,
									Precision = skey.Precision,
									Scale = skey.Scale,
									CodePage = 0
								});
					}
					inputDef.Columns = refColumns;
				}
			}

			// Outdated output columns are removed again after the refresh, then the output is
			// aligned with the main input's columns.
			m_componentHelper.RefreshExternalColumns(inputs, true);

			CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
			CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);
		}

		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);

			IDTSInput100 mainInput = ComponentMetaData.InputCollection[0];
			// Only the main input drives the output columns, since output rows are copies of
			// main-input rows.
			if (inputID == mainInput.ID)
				CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);

			ComponentHelper.AssignExternalMetadataColumnID(ComponentMetaData.InputCollection.GetObjectByID(inputID));
		}

		public override void OnInputPathDetached(int inputID)
		{
			base.OnInputPathDetached(inputID);

			IDTSInput100 mainInput = ComponentMetaData.InputCollection[0];
			// Detaching the main input removes output columns that no longer match it; the
			// detached input loses all its columns.
			if (inputID == mainInput.ID)
				CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);

			ComponentHelper.RemoveAllInputColumns(ComponentMetaData.InputCollection.GetObjectByID(inputID));
		}

		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connManager)
		{
			// Results are cached per connection manager ID and action; for ID X and Update the key
			// is X:Update, and a repeat call with the same key returns the cached list without
			// connecting.
			string hash = string.Format("{0}:{1}", ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID, Action);
			if (hash == m_tablesHash)
				return m_tables.ToArray();

			List<string> recordListWrapper = new List<string>();

			IConnection conn = (IConnection)connManager.AcquireConnection(null);
			conn.Connect();
			try
			{
				uint[] recortTypeValue = new[]
                {
                    (uint) ETypes.createList,
                    (uint) ETypes.updateList,
                    (uint) ETypes.deleteList,
                    (uint) ETypes.upsertList
                };

				// Casting Action to int picks the array entry, so Delete (2) asks for the record
				// types listed for deleteList.
				recordListWrapper.AddRange(conn.GetRecordList(recortTypeValue[(int) Action]));
				recordListWrapper.Sort();
				
				m_tables = recordListWrapper;
				m_tablesHash = hash;
			}
			finally
			{
				conn.Close();
			}
			return recordListWrapper.ToArray();
		}

		/// <summary>
		/// The layout is fixed by ProvideComponentProperties and ReinitializeMetaData, so each
		/// attempt to add or remove inputs, outputs or output columns raises an error.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.DTS_E_CANTINSERTINPUT, out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.DTS_E_CANTINSERTINPUT);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.DTS_E_CANTDELETEINPUT, out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.DTS_E_CANTDELETEINPUT);
		}
		
		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.DTS_E_CANTINSERTOUTPUT, out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.DTS_E_CANTINSERTOUTPUT);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.DTS_E_CANTDELETEOUTPUT, out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.DTS_E_CANTDELETEOUTPUT);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.DTS_E_CANTINSERTOUTPUTCOLUMN, out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.DTS_E_CANTINSERTOUTPUTCOLUMN);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.DTS_E_CANTDELETEOUTPUTCOLUMN, out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.DTS_E_CANTDELETEOUTPUTCOLUMN);
		}

		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
		{
			// Applies the requested data type to the output column as given.
			IDTSOutputColumn100 outputCol =
				ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(
					outputColumnID);
			outputCol.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		internal ActionTypes Action
		{
			// Each property accessor reads the current custom property value on every access;
			// Action and BatchSize cast the stored value directly.
			get { return (ActionTypes)m_componentHelper.GetProperty(Consts.Action).Value; }
		}

		internal int BatchSize
		{
			get { return (int)m_componentHelper.GetProperty(Consts.BatchSize).Value; }
		}

		internal string Record
		{
			get { return m_componentHelper.GetPropertyAsString(Consts.Record, String.Empty); }
		}

		internal bool AsyncProcess
		{
			get { return m_componentHelper.GetPropertyValue(Consts.AsyncProcess, false); }
		}

		/// <summary>
		/// Runs on the worker thread. Rows collect in two parallel lists, input values in buffer
		/// and built records in rootRecords, whose matching indexes ProcessResult relies on; when
		/// rootRecords reaches batchSize, Update sends the batch and clears both. With a batch size
		/// of 200 and 450 rows, calls carry 200, 200 and then 50 records from the call after the
		/// loop.
		/// </summary>
		void ProcessData()
		{
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			InputProcessor mainInputProcessor = (InputProcessor)m_inputProcessors[input.ID];
			ArrayList buffer = new ArrayList();
			ArrayList rootRecords = new ArrayList();
			int batchSize = BatchSize;
			try
			{
				while (mainInputProcessor.NextInput())
				{
					object[] inputData = mainInputProcessor.GetInputData();
					object rootRecord = null;

					try
					{
						rootRecord = mainInputProcessor.BuildRootRecord();
					}
					catch (Exception ex)
					{
						// Called before the disposition is applied, so it runs for fail, ignore
						// and redirect alike.
						mainInputProcessor.FlushCompositeInputsAfterFailure();

						switch (input.ErrorRowDisposition)
						{
							case DTSRowDisposition.RD_FailComponent:
								throw;
							case DTSRowDisposition.RD_IgnoreFailure:
								continue;
							// A redirected row copies the input values to the output and puts the
							// exception text in ErrorCode and 1 in Id; without an attached output
							// the row is only skipped.
							case DTSRowDisposition.RD_RedirectRow:
								if (m_outputBuffer != null)
								{
									// fill Data
									m_outputBuffer.AddRow();
									CompositeUtils.InsertInputToOutput(inputData, m_inputBuffers, output, m_outputColumnsIndex, m_outputBuffer);

									m_componentHelper.SetErrorColumn(m_outputBuffer, (int)m_outputColumnsIndex[Consts.ErrorCode], ex.ToString());
									m_componentHelper.SetErrorColumn(m_outputBuffer, (int)m_outputColumnsIndex[Consts.ErrorId], 1);
								}
								continue;
						}
					}

					buffer.Add(inputData);
					rootRecords.Add(rootRecord);

					if (rootRecords.Count >= batchSize)
						Update(buffer, rootRecords);
				}

				// Sends the last partial batch; Update returns at once when nothing is left.
				Update(buffer, rootRecords);
			}
			catch (Exception ex)
			{
				// The failure is stored for ProcessInput to rethrow and passed to the main
				// processor's Finish.
				m_processingException = ex;
				mainInputProcessor.Finish(ex);
			}

			// End of rowset is set whether or not processing failed, so downstream components are
			// not left waiting.
			if (m_outputBuffer != null)
				m_outputBuffer.SetEndOfRowset();
		}

		bool IsCompositeChildInput(string name)
		{
			// True when the text before the first delimiter equals the root type; a name without a
			// delimiter is never a child input.
			int pos = name.IndexOf(INPUT_SEPARATOR);
			return pos != -1 && name.Substring(0, pos) == RecordDataSet.ROOT_TYPE;
		}

		/// <summary>
		/// Sends the batch with the call matching Action, using the asynchronous variant and
		/// UpdateWithAsyncResult when AsyncProcess is set. Records are copied into a typed array,
		/// Record for create, update and upsert and BaseRef for delete, since for Delete the
		/// builder produces references. Both lists are cleared only after ProcessResult, leaving
		/// them empty for the next batch.
		/// </summary>
		void Update(ArrayList buffer, ArrayList records)
		{
			if (buffer.Count == 0)
				return;

			ActionTypes action = Action;
			switch (action)
			{
				case ActionTypes.Create:
					{
						WelreRio.NetSuite.Service.Record[] r = (WelreRio.NetSuite.Service.Record[])records.ToArray(typeof(WelreRio.NetSuite.Service.Record));
						WriteResponseList list;
						list = AsyncProcess ? UpdateWithAsyncResult(m_service.asyncAddList(r)) : m_service.addList(r);
						ProcessResult(buffer, list);
					}
					break;

				case ActionTypes.Update:
					{
						WelreRio.NetSuite.Service.Record[] r = (WelreRio.NetSuite.Service.Record[])records.ToArray(typeof(WelreRio.NetSuite.Service.Record));
						WriteResponseList list;
						list = AsyncProcess ? UpdateWithAsyncResult(m_service.asyncUpdateList(r)) : m_service.updateList(r);
						ProcessResult(buffer, list);
					}
					break;

				case ActionTypes.Delete:
					{
						WelreRio.NetSuite.Service.BaseRef[] r = (WelreRio.NetSuite.Service.BaseRef[])records.ToArray(typeof(WelreRio.NetSuite.Service.BaseRef));
						WriteResponseList list;
						list = AsyncProcess ? UpdateWithAsyncResult(m_service.asyncDeleteList(r, GetDeletionReason())) : m_service.deleteList(r, GetDeletionReason());
						ProcessResult(buffer, list);
					}
					break;

				case ActionTypes.Upsert:
					{
						WelreRio.NetSuite.Service.Record[] r = (WelreRio.NetSuite.Service.Record[])records.ToArray(typeof(WelreRio.NetSuite.Service.Record));
						WriteResponseList list;
						list = AsyncProcess ? UpdateWithAsyncResult(m_service.asyncUpsertList(r)) : m_service.upsertList(r);
						ProcessResult(buffer, list);
					}
					break;

				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
			}

			records.Clear();
			buffer.Clear();
		}
		
		/// <summary>
		/// Every delete call carries the same reason: a fixed reason-code reference and a memo
		/// text.
		/// </summary>
		WelreRio.NetSuite.Service.DeletionReason GetDeletionReason()
		{
			return new DeletionReason
				{
					deletionReasonCode = new RecordRef
						{
							internalId = "3"
						},
					deletionReasonMemo = "DataFlow Upload"
				};
		}

		/// <summary>
		/// Pairs response i with buffer row i, so responses must come back in request order. Each
		/// response adds an output row when the output is attached; successes count as written and
		/// store the internal id, failures follow the disposition. baseRecord starts at the
		/// output's current row, or 0 without output, and rises by one per response; it numbers
		/// rows in the failure log, so row index 0 shows as Row 1.
		/// </summary>
		void ProcessResult(ArrayList buffer, WriteResponseList list)
		{
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			int count = list.writeResponse.Length;
			StringBuilder errorLog = new StringBuilder();
			int baseRecord = -1;
			for (int i = 0; i < count; i++)
			{
				WriteResponse wr = list.writeResponse[i];
				int errorCode = -1;

				if (m_outputBuffer != null)
				{
					// add row to error output
					m_outputBuffer.AddRow();
					CompositeUtils.InsertInputToOutput((object[])buffer[i], m_inputBuffers, output, m_outputColumnsIndex, m_outputBuffer);
				}

				if (baseRecord == -1)
					baseRecord = m_outputBuffer == null ? 0 : m_outputBuffer.CurrentRow;

				if (wr.status.isSuccess)
				{
					IncrementRowsWritten(1);

					int idColIndex = (int)m_outputColumnsIndex[Consts.ErrorId];
					if (idColIndex != -1 && m_outputBuffer != null)
						m_outputBuffer[idColIndex] = Utils.GetProperty(wr.baseRef, "internalId");
				}
				else
				{
					string errorMsg = Connection.GetStatusDetail(wr.status.statusDetail);
					switch (input.ErrorRowDisposition)
					{
						case DTSRowDisposition.RD_RedirectRow:
							m_componentHelper.SetErrorColumn(m_outputBuffer, (int)m_outputColumnsIndex[Consts.ErrorCode], errorMsg);
							// The redirected Id is the first detail's code, or 1 when the service
							// gave no details; with other dispositions the Id stays -1.
							errorCode = wr.status.statusDetail.Length == 0 ? 1 : (int)wr.status.statusDetail[0].code;
							break;

						case DTSRowDisposition.RD_FailComponent:
							// Failures are collected and thrown together after the loop, so each
							// row of the batch reaches the output first.
							errorLog.Append(Environment.NewLine).Append("Row ").Append(baseRecord + 1).Append(". ").Append(errorMsg);
							break;
					}
					m_componentHelper.SetErrorColumn(m_outputBuffer, (int)m_outputColumnsIndex[Consts.ErrorId], errorCode);
				}

				baseRecord++;
			}

			if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && errorLog.Length > 0)
				throw new Exception(errorLog.ToString());
		}

		/// <summary>
		/// Polls the job every 30 seconds while it is pending or processing, then fetches its
		/// result with getAsyncResult and reads the writeResponseList property from it. Any other
		/// status ends the wait at once.
		/// </summary>
		WriteResponseList UpdateWithAsyncResult(AsyncStatusResult result)
		{
			while (result.status == AsyncStatusType.processing || result.status == AsyncStatusType.pending)
			{
				Thread.Sleep(30000);
				result = m_service.checkAsyncStatus(result.jobId);
			}
			return (WriteResponseList)Utils.GetProperty(m_service.getAsyncResult(result.jobId, 1), "writeResponseList");
		}

		/// <summary>
		/// Builds NetSuite records for one input and, through its children, the composite
		/// sub-records beneath them.
		/// </summary>
		internal sealed class InputProcessor : CompositeInputProcessor
		{
			IRecord m_record;
			bool m_isUpdate;

			public InputProcessor(IRecord record, bool isUpdate)
			{
				m_record = record;
				m_isUpdate = isUpdate;
			}

			public IRecord GetRecord()
			{
				return m_record;
			}

			protected override bool IsParentOf(CompositeProcessor child)
			{
				// A child's record path must start with this path plus a slash, so a/b is a child
				// of a but ab is not.
				return ((InputProcessor)child).m_record.Name.StartsWith(m_record.Name + "/");
			}

			/// <summary>
			/// For Delete, m_isUpdate is false and the value of the first column enumerated in
			/// m_colsMap becomes a record reference; a null there raises IdNotSpecified. Otherwise
			/// a new record receives every non-null column value, with custom field prefixes
			/// rewritten to the internal prefix before SetFieldValue, and a failure reports the
			/// value and column. Each child processor then builds its composite records, which are
			/// attached to this record when not null.
			/// </summary>
			protected override object BuildRecord(PipelineBuffer buffer)
			{
				object record;
				if (!m_isUpdate)
				{
					foreach (DictionaryEntry entry in m_colsMap)
					{
						int colIndex = (int)entry.Value;
						if(buffer[colIndex] == null)
							throw new Exception(Res.NetSuiteDestination.IdNotSpecified);
						return m_record.GetRecordRef(buffer[colIndex].ToString());
					}
				}
				record = m_record.NewRecord();

				foreach (string fullName in m_colsMap.Keys)
				{
					object val = ReadColumnValue(buffer, fullName);
					if (val != null)
					{
						string name = fullName;
						if (name.StartsWith(RecordDataSet.CUSTOM_FIELD_PREFIX))
						{
							name = name.Replace(RecordDataSet.CUSTOM_FIELD_PREFIX, RecordDataSet.CUSTOM_FIELD_INTERNAL_PREFIX);
						}
						try
						{
							m_record.SetFieldValue(record, name, val);
						}
						catch (Exception ex)
						{
							throw new Exception(string.Format(Res.Common.FailedToProcess_2P, val, fullName), ex);
						}
					}
				}

				// process subrecord
				foreach (InputProcessor childProcessor in m_children)
				{
					object childRecord = childProcessor.BuildCompositeRecords();
					if (childRecord != null)
						childProcessor.GetRecord().UpdateComposite(record, string.Empty, childRecord);
				}
				return record;
			}
		}
	}
}
