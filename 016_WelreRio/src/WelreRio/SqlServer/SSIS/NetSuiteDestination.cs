/*
 * Provides a pipeline destination that turns each input row into a service record, sends the
 * records in batches to create, update, delete or upsert them, and writes every result to a single
 * error output. At design time it builds the inputs from the chosen record and its composite child
 * records, and for Delete it keeps only key columns. PreExecute builds the column maps and one
 * InputProcessor per input, then starts DoSend on a worker thread. ProcessInput hands buffers to
 * those processors, and DoSend pulls root records from them, batches them and posts each batch
 * through DoBatch and DoPostBatch. The two threads share m_ex, the processors and the output
 * buffer, and AcquireConnections must set m_sf before PreExecute or Validate can use the service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using WelreRio.NetSuite;
using WelreRio.NetSuite.Service;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Destination adapter for NetSuite.
	/// </summary>
	[DtsPipelineComponent
	(
		ComponentType = ComponentType.DestinationAdapter,
		IconResource = "NetSuite.NetSuiteDestination.Icon.ico",
		LocalizationType = typeof(NetSuiteDestination), UITypeName = "WelreRio.SqlServer.SSIS.NetSuiteDestinationUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
	)]
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[SpecialColumn("Id", true)]
	public class NetSuiteDestination : PipelineComponentEx, ITableNamesProvider
	{
		#region Inner types

		/// <summary>
		/// Action constants.
		/// </summary>
		public enum ActionTypes
		{
			/// <summary>
			/// The numeric values are relied on: the stored Action property is cast straight to
			/// this enum, and GetTables uses the value as an array index.
			/// </summary>
			Create = 0,
			Update = 1,
			Delete = 2,
			Upsert = 3,
		}

		/// <summary>
		/// Input processor logic.
		/// </summary>
		internal sealed class InputProcessor : CompositeInputProcessor
		{
			/// <summary>
			/// With update_id false, which is the Delete case, BuildRecord returns a record
			/// reference built from the mapped id column instead of a full record.
			/// </summary>
			public InputProcessor(WelreRio.NetSuite.IRecord record, bool update_id)
			{
				m_record = record;
				m_update_id = update_id;
			}

			/// <summary>
			/// Gets record definition.
			/// </summary>
			/// <returns>Record definition.</returns>
			public WelreRio.NetSuite.IRecord GetRecord()
			{
				return m_record;
			}

			/// <summary>
			/// Matches every descendant, not only direct children: for example a processor for "a"
			/// followed by the separator and "b" counts as a child of "a", and so does one whose
			/// name goes a level deeper.
			/// </summary>
			protected override bool IsParentOf(WelreRio.SqlServer.SSIS.CompositeProcessor obj)
			{
				return ((NetSuiteDestination.InputProcessor)obj).m_record.Name.StartsWith(m_record.Name + Utils.ChildPathSeparator);
			}

			protected override object BuildRecord(PipelineBuffer buffer)
			{
				object obj;

				// The delete path returns from inside the loop, so only the first entry in the
				// hashtable's enumeration order is read; ReinitializeMetaData gives Delete inputs
				// only key columns.
				if (!m_update_id)
				{
					foreach (DictionaryEntry de in m_colsMap)
					{
						int colIndex = (int)de.Value;

						object o = buffer[colIndex];
						if (o == null)
							throw new Exception(Res.NetSuiteDestination.IdNotSpecified);

						// A null id throws rather than sending a reference with no id.
						return m_record.GetRecordRef(o.ToString());
					}
				}

				// For create, update and upsert, every mapped column is copied into a new record
				// object.
				obj = m_record.NewRecord();

				foreach (string _colName in m_colsMap.Keys)
				{
					// A null column value is skipped, so that field is left unset on the record
					// rather than set to null.
					object value = ReadColumnValue(buffer, _colName);

					if (value == null)
						continue;

					// normalize column name for child record refs
					string colName = _colName;
					// Only names that start with the tag are rewritten, and Replace changes every
					// occurrence of the tag in the name.
					if (colName.StartsWith(Utils.ChildPathTag_0))
					{
						colName = colName.Replace(Utils.ChildPathTag_0, Utils.ChildPathTag_1);
					}

					// The rethrown exception names the value and the original column name, and
					// keeps the cause as the inner exception.
					try
					{
						m_record.SetFieldValue(obj, colName, value);
					}
					catch (Exception ex)
					{
						throw new Exception(
							string.Format(Res.Common.FailedToProcess_2P, value, _colName),
							ex
						);
					}
				}

				// Each child builds its own composite value from its queued rows and merges it
				// into this record; a null result adds nothing.
				foreach (NetSuiteDestination.InputProcessor child in m_children)
				{
					object compValue = child.BuildCompositeRecords();

					if (compValue != null)
					{
						child.GetRecord().UpdateComposite(obj, string.Empty, compValue);
					}
				}

				return obj;
			}

			private WelreRio.NetSuite.IRecord m_record;
			private bool m_update_id;
		}

		/// <summary>
		/// Generic constants.
		/// </summary>
		internal static class Consts
		{
			/// <summary>
			/// Names of the custom properties and of the runtime connection; ErrorId is also the
			/// name of the error output column that receives the written record's id.
			/// </summary>
			public const string NetSuiteConnection = "NETSUITE";
			public const string Action = "Action";
			public const string BatchSize = "BatchSize";
			public const string Record = "DestinationRecord";
			public const string AsyncProcess = "AsyncProcess";
			public const string ErrorCode = "ErrorCode";
			public const string ErrorId = "Id";
		}

		#endregion

		public NetSuiteDestination()
			: base()
		{
			m_helper = new ComponentHelper(this);
		}

		/// <summary>
		/// Gets component description.
		/// </summary>
		[Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.NetSuiteDestination.Description;
			}
		}

		/// <summary>
		/// Gets component friendly name.
		/// </summary>
		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.NetSuiteDestination.DisplayName;
			}
		}

		#region Properties

		/// <summary>
		/// Casts the stored property value directly, so the value must be one of the ActionTypes
		/// members.
		/// </summary>
		internal ActionTypes Action
		{
			get
			{
				object action = m_helper.GetProperty(Consts.Action).Value;

				return (ActionTypes)action;
			}
		}

		internal int BatchSize
		{
			get
			{
				return (int)m_helper.GetProperty(Consts.BatchSize).Value;
			}
		}

		internal string Record
		{
			get
			{
				return m_helper.GetPropertyAsString(Consts.Record, string.Empty);
			}
		}

		/// <summary>
		/// Falls back to false for packages whose metadata lacks this property.
		/// </summary>
		internal bool AsyncProcess
		{
			get
			{
				return m_helper.GetPropertyValue<bool>(Consts.AsyncProcess, false);
			}
		}

		#endregion

		#region Design time

		public override void Initialize()
		{
			base.Initialize();

			// Metadata with no custom properties skips the rest, since the properties updated
			// below would not exist yet.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			// An ApplicationException is reported and turned into a component failure; any other
			// exception is ignored, so Initialize still completes. Type converters are set again
			// on every load, and AsyncProcess is added to metadata saved without it.
			try
			{
				// Reference
				m_helper.SetComponentObjectReference();

				m_helper.GetProperty(Consts.Action).TypeConverter = typeof(NetSuiteDestination.ActionTypes).AssemblyQualifiedName;

				m_helper.GetProperty(Consts.Record).TypeConverter = Utils.GetTableEditor();

				// Async
				if (m_helper.GetProperty(Consts.AsyncProcess) == null)
					ComponentMetaData.CustomPropertyCollection.New(Consts.AsyncProcess, Res.NetSuiteDestination.AsyncProcessDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			}
			catch (ApplicationException ae)
			{
				bool cancel;

				ErrorSupport.FireErrorWithArgs(
					-1073548540,
					out cancel,
					ae.Message
				);

				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
			}
		}

		public override DTSValidationStatus Validate()
		{
			// When a connection is held, external metadata is validated and there are no inputs
			// yet, the component asks for new metadata so that ReinitializeMetaData creates them.
			m_helper.VerifyLicensed();

			// While connected and without inputs, new metadata is requested
			if (m_sf != null && ComponentMetaData.ValidateExternalMetadata && ComponentMetaData.InputCollection.Count == 0)
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;

			DTSValidationStatus hr = base.Validate();

			if (hr == DTSValidationStatus.VS_ISCORRUPT)
				return hr;

			// one and only one output.
			if (ComponentMetaData.OutputCollection.Count != 1)
			{
				bool cancel;

				ErrorSupport.FireErrorWithArgs(
					-1071636456,
					out cancel,
					1
				);

				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// get input/output info for error output
			int inputId = -1, outputId = -1;

			if (!GetErrorOutputInfo(ref inputId, ref outputId))
			{
				bool cancel;

				ErrorSupport.FireErrorWithArgs(
					-939524088,
					out cancel,
					ComponentMetaData.InputCollection[0].ID
				);

				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// A missing record name marks the component broken rather than corrupt, so editing the
			// property can repair it.
			if (string.IsNullOrEmpty(Record))
			{
				bool cancel;

				ErrorSupport.FireErrorWithArgs(
					-1073548540,
					out cancel,
					Res.NetSuiteDestination.RecordNotSpecified
				);

				return DTSValidationStatus.VS_ISBROKEN;
			}

			// Without a connection only the local checks above apply.
			if (m_sf == null)
				return hr;

			// Each input name is mapped back to one of the composite record names before the
			// shared validation runs.
			string[] recordNames = m_sf.GetCompositeRecordList(Record);

			return CompositeUtils.DestinationValidate
			(
				this,
				(string s) => { return GetRelatedRecordName(recordNames, s); }
			);
		}

		#endregion

		#region Execution

		public override void PreExecute()
		{
			base.PreExecute();

			// map columns
			IDTSInput100 mainInput = ComponentMetaData.InputCollection[0];

			ActionTypes action = this.Action;

			// Setup input columns index
			Hashtable inputsIndex = m_helper.GetInputColumnsIndex();

			// Maps lineage ID to buffer column index for the main input; DoPostBatch and DoSend
			// use it to copy source rows to the error output.
			m_inputColIdToPipelineIndex = new Hashtable();

			foreach (IDTSInputColumn100 inputCol in mainInput.InputColumnCollection)
			{
				m_inputColIdToPipelineIndex[inputCol.LineageID] = BufferManager.FindColumnByLineageID(
					mainInput.Buffer,
					inputCol.LineageID
				);
			}

			// One processor per input, keyed by input ID. The root input takes the Record property
			// as its record name; child inputs turn their name into a child path by swapping
			// separators.
			m_inputProcessors = new Hashtable();

			foreach (DictionaryEntry entry in inputsIndex)
			{
				int id = (int)entry.Key;
				IDTSInput100 input = ComponentMetaData.InputCollection[id];

				Hashtable cols = (Hashtable)entry.Value;

				string recName = IsRootInput(input.Name) ? Record : input.Name.Replace(Utils.NameLineageSeparator, Utils.ChildPathSeparator);

				// Every processor except under Delete builds full records; under Delete they build
				// references only.
				InputProcessor inputProcessor = new InputProcessor(
					m_sf.GetRecord(recName),
					action != ActionTypes.Delete
				);

				inputProcessor.SetColumns(cols);

				m_inputProcessors[input.ID] = inputProcessor;
			}

			// Links child processors to their parents so that BuildRecord can walk m_children.
			CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_inputProcessors);

			IDTSOutput100 outputError = ComponentMetaData.OutputCollection[0];

			// Keyed by column name, not ID, so lookups such as ErrorCode, ErrorDescription and Id
			// use the names given to the error output.
			m_outputColIdToPipelineIndex = new Hashtable();

			// Only for the Error Output
			foreach (IDTSOutputColumn100 outputCol in outputError.OutputColumnCollection)
			{
				m_outputColIdToPipelineIndex[outputCol.Name] = m_helper.GetColumnBufferIndex(
					outputError.Buffer,
					outputError,
					outputCol.Name
				);
			}

			// The sender starts last because it reads the maps and processors built above.
			m_th = new Thread(DoSend);
			m_th.Start();
		}

		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			try
			{
				// Fails early if the sender thread has already stored an exception, instead of
				// queueing more buffers that would never be sent.
				CompositeUtils.RethrowProcessingExceptionIfAny(m_ex);

				((NetSuiteDestination.InputProcessor)m_inputProcessors[inputID]).EnqueueBuffer(ComponentMetaData, buffer);

				IDTSInput100 mainInput = ComponentMetaData.InputCollection[0];
				InputProcessor mainInputProcessor = (InputProcessor)m_inputProcessors[mainInput.ID];

				// Once the main input has queued its last buffer, this call waits for the sender
				// so that every batch is posted before ProcessInput returns, then surfaces any
				// failure the thread hit.
				if (mainInputProcessor.WereAllBuffersEnqueued())
				{
					m_th.Join();

					CompositeUtils.RethrowProcessingExceptionIfAny(m_ex);
				}
			}
			catch (Exception ex)
			{
				// Any failure is reported twice, first with its message and then with the
				// component's identification string, before the pipeline is failed.
				bool cancel;

				ErrorSupport.FireErrorWithArgs(
					-1073548540,
					out cancel,
					ex.Message
				);

				ErrorSupport.FireErrorWithArgs(
					-1071607559,
					out cancel,
					ComponentMetaData.IdentificationString
				);

				throw new PipelineComponentHResultException(-1071607559);
			}
		}

		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			// When the error output has no path attached, m_outBuff stays null and rows for that
			// output are skipped.
			if (ComponentMetaData.OutputCollection[0].IsAttached)
				m_outBuff = buffers[0];
		}

		public override void ReleaseConnections()
		{
			if (m_sf != null)
			{
				// The service reference is dropped before the connection is closed, and m_sf
				// becomes null so the next AcquireConnections can succeed.
				m_nss = null;

				m_sf.Close();

				m_sf = null;
			}
		}

		public override void AcquireConnections(object transaction)
		{
			// Get the connection
			if (m_sf != null)
			{
				// A second acquisition while a connection is still held is reported as an error.
				bool cancel = false;
				ErrorSupport.FireError(
					-1071636470, out cancel);

				throw new PipelineComponentHResultException(
					-1071636470);
			}

			IDTSRuntimeConnection100 connection;
			try
			{
				// This component uses a single connection, but multiple connections are possible
				// and would be obtained by index.
				connection = ComponentMetaData.RuntimeConnectionCollection[Consts.NetSuiteConnection];
			}
			catch (Exception)
			{
				bool cancel;

				ErrorSupport.FireErrorWithArgs(
					-1071611878,
					out cancel,
					Consts.NetSuiteConnection
				);

				throw new PipelineComponentHResultException(
					-1071611878
				);
			}

			// A runtime connection with no connection manager assigned is reported by its
			// connection manager ID.
			Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 connMgr = connection.ConnectionManager;
			if (connMgr == null)
			{
				bool cancel;

				ErrorSupport.FireErrorWithArgs(
					-1071611877,
					out cancel,
					connection.ConnectionManagerID
				);

				throw new PipelineComponentHResultException(
					-1071611877
				);
			}

			try
			{
				// Get the NetSuite client from the CM

				WelreRio.NetSuite.IConnection cn = (WelreRio.NetSuite.IConnection)connMgr.AcquireConnection(null);

				// m_sf is assigned only after Connect succeeds, so a failed connect leaves the
				// component without a connection.
				m_nss = (WelreRio.NetSuite.Service.NetSuiteService)cn.Connect();

				m_sf = cn;
			}
			catch (Exception ex)
			{
				m_helper.HandleAcquireConnectionError(ex);
			}
		}

		/// <summary>
		/// Waits for the sending thread to complete and releases the execution state.
		/// </summary>
		public override void PostExecute()
		{
			// The processors are passed only if PreExecute created them; the null-conditional
			// keeps this call from failing when it did not.
			CompositeUtils.CompleteProcessing(m_th, m_inputProcessors?.Values);

			base.PostExecute();

			// Clears execution state so that nothing from one run carries into the next.
			m_inputProcessors = null;
			m_inputColIdToPipelineIndex = null;
			m_outputColIdToPipelineIndex = null;

			m_outBuff = null;
		}

		#endregion

		#region Design Time

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// Starts from empty metadata; inputs are created later by ReinitializeMetaData from
			// the chosen record.
			RemoveAllInputsOutputsAndCustomProperties();

			ComponentMetaData.ValidateExternalMetadata = true;

			m_helper.SetDescriptionAndContactInfo(Res.NetSuiteDestination.Description);

			m_helper.SetRuntimeConnection(Consts.NetSuiteConnection, Res.NetSuiteDestination.ConnectionDescription);

			// Reference
			m_helper.SetComponentObjectReference();

			// Default action is Create.
			ComponentMetaData.CustomPropertyCollection.
				New(
				Consts.Action,
				Res.NetSuiteDestination.ActionDescription,
				NetSuiteDestination.ActionTypes.Create,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT
			).TypeConverter = typeof(NetSuiteDestination.ActionTypes).AssemblyQualifiedName;

			ComponentMetaData.CustomPropertyCollection.
				New(
				Consts.BatchSize,
				Res.NetSuiteDestination.BatchSizeDescription,
					/* Default batch size is 200 */ 200,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT
			);

			// CPET_NOTIFY lets the designer react when the record property changes.
			ComponentMetaData.CustomPropertyCollection.
				New(
				Consts.Record,
				Res.NetSuiteDestination.RecordDescription,
				string.Empty,
				DTSCustomPropertyExpressionType.CPET_NOTIFY,
				DTSPersistState.PS_DEFAULT
			).TypeConverter = Utils.GetTableEditor();

			// Async
			ComponentMetaData.CustomPropertyCollection.New(Consts.AsyncProcess, Res.NetSuiteDestination.AsyncProcessDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

			// Dispositions let each input choose to fail, ignore or redirect bad rows to the error
			// output.
			ComponentMetaData.UsesDispositions = true;

			AddErrorOutput(Res.NetSuiteDestination.ErrorOutput, 0, 0);

			IDTSOutput100 errorOutput = ComponentMetaData.OutputCollection[0];

			// Receives the id of each successfully written record; DT_WSTR of length 20 holds it
			// as text.
			IDTSOutputColumn100 col = errorOutput.OutputColumnCollection.New();

			col.Name = Consts.ErrorId;

			col.SetDataTypeProperties(
				Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR,
				20,
				0,
				0,
				0
			);

			m_helper.AddErrorDescriptionToErrorOutput(errorOutput);
		}

		/// <summary>
		/// Reconciling the metadata changes in the connection and the custom properties
		/// with the component columns.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			// Execution properties
			if (string.IsNullOrEmpty(Record))
				throw new PipelineComponentHResultException(
					Res.NetSuiteDestination.RecordNotSpecified,
					-1071628250
				);

			// could happen if the package was autor-saved after a failure
			if (m_sf == null)
				throw new PipelineComponentHResultException(
					Res.Common.NoConnectionForMetadata,
					-1071628250
				);

			// A connection and a record name are required here, because the inputs are built from
			// the record's composite list.
			string[] recordNames = m_sf.GetCompositeRecordList(Record);

			// fix output
			CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);

			// Get current action
			ActionTypes action = this.Action;

			// One InputDefinition per record name. Only non-composite records get the add
			// operation and the FailComponent default; under Delete composite records get no input
			// at all.
			List<InputDefinition> list = new List<InputDefinition>();

			foreach (string recordName in recordNames)
			{
				WelreRio.NetSuite.IRecord rec = m_sf.GetRecord(recordName);

				// When deleting, child records get no input
				if (rec.IsComposite && action == ActionTypes.Delete)
					continue;

				WelreRio.NetSuite.IField[] fields = rec.GetFields();

				InputDefinition input = new InputDefinition()
				{
					Name = Utils.GetObjectName(recordName),
					HasSideEffects = true
				};

				list.Add(input);

				if (!rec.IsComposite)
				{
					input.ErrorOrTruncationOperation = Res.Common.Add;
					input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
				}

				List<RefreshColumn> columns = new List<RefreshColumn>();

				foreach (WelreRio.NetSuite.IField col in fields)
				{
					// Under Delete only key fields become columns, which matches the single id
					// read by BuildRecord.
					string fieldName = col.Name;

					// For removing, only include the keys
					if (action == ActionTypes.Delete && !col.IsKey)
						continue;

					// Data type, length, precision and scale come from the field definition; the
					// code page is forced to 0.
					columns.Add(new RefreshColumn
					{
						Name = fieldName,
						DataType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)col.FieldType,
						Length = col.Length,
						Precision = col.Precision,
						Scale = col.Scale,
						CodePage = /* Fix for BIDS things column code page is -1 */ 0
					});
				}

				input.Columns = columns;
			}

			// Outdated output columns are removed both before and after the refresh, and then the
			// output is synchronised with the main input's current columns.
			m_helper.RefreshExternalColumns(list, /* Refresh the virtual input*/ true);

			// fix output
			CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
			CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);
		}

		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);

			IDTSInput100 input = ComponentMetaData.InputCollection[0];

			// Only the main input drives the error output's columns; child inputs affect only
			// their own metadata IDs.
			if (inputID == input.ID)
			{
				CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);
			}

			ComponentHelper.AssignExternalMetadataColumnID(ComponentMetaData.InputCollection.GetObjectByID(inputID));
		}

		public override void OnInputPathDetached(int inputID)
		{
			base.OnInputPathDetached(inputID);

			IDTSInput100 input = ComponentMetaData.InputCollection[0];

			// Detaching the main input removes its columns from the output; any input detached
			// loses all its input columns.
			if (inputID == input.ID)
			{
				CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
			}

			ComponentHelper.RemoveAllInputColumns(ComponentMetaData.InputCollection.GetObjectByID(inputID));
		}

		#endregion

		#region ITableNamesProvider Members

		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager conn)
		{
			// The cache key joins the connection manager ID and action, for example "{id}-Update",
			// so changing either refetches the list.
			string id = string.Format("{0}-{1}", ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID, Action);

			// Returns a copy of the cached list, so callers cannot change the cache.
			if (id == m_tableNamesProviderId)
				return m_tableNames.ToArray();

			List<string> entires = new List<string>();

			// Factory
			WelreRio.NetSuite.IConnection sf = (WelreRio.NetSuite.IConnection)conn.AcquireConnection(null);

			sf.Connect();

			try
			{
				// Indexed by the action's enum value: Create (0) picks 1u and Upsert (3) picks 4u,
				// which is passed to GetRecordList.
				uint[] actions = new uint[] {
					1u,
					2u,
					3u,
					4u
				};

				entires.AddRange(sf.GetRecordList(actions[(int)Action]));

				entires.Sort();

				m_tableNames = entires;
				m_tableNamesProviderId = id;
			}
			finally
			{
				// The connection opened for this lookup is closed even when listing fails; the
				// cache is updated only on success.
				sf.Close();
			}

			return entires.ToArray();
		}

		#endregion

		#region Unsupported Operations

		// The component does not support adding or removing inputs, outputs and output columns

		public override IDTSInput100 InsertInput(Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSInsertPlacement insertPlacement, int inputID)
		{
			// These overrides fire a design-time error and throw, so users cannot add or remove
			// inputs, outputs or output columns.
			bool cancel;

			ErrorSupport.FireError(
				-1071611890,
				out cancel
			);

			throw new PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;

			ErrorSupport.FireError(
				-1071611888,
				out cancel
			);

			throw new PipelineComponentHResultException(-1071611888);
		}

		public override IDTSOutput100 InsertOutput(Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;

			ErrorSupport.FireError(
				-1071611889,
				out cancel
			);

			throw new PipelineComponentHResultException(-1071611889);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;

			ErrorSupport.FireError(
				-1071611887,
				out cancel
			);

			throw new PipelineComponentHResultException(-1071611887);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool cancel;

			ErrorSupport.FireError(
				-1071611879,
				out cancel
			);

			throw new PipelineComponentHResultException(-1071611879);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;

			ErrorSupport.FireError(
				-1071611880,
				out cancel
			);

			throw new PipelineComponentHResultException(-1071611880);
		}

		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
		{
			// Unlike the operations above, changing an output column's data type is allowed and
			// applied directly.
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(
				dataType,
				length,
				precision,
				scale,
				codePage
			);

		}

		#endregion

		#region Internal

		/// <summary>
		/// Sends one batch with the current action, synchronously or through the async job loop,
		/// then clears both lists for the next batch; an empty batch returns at once.
		/// </summary>
		private void DoBatch(ArrayList inputs, ArrayList record)
		{
			if (inputs.Count == 0)
				return;

			ActionTypes action = this.Action;

			switch (action)
			{
				case ActionTypes.Create:
					Record[] recs = (Record[])record.ToArray(typeof(Record));
					WriteResponseList wrl = AsyncProcess ? DoAsyncLoop(m_nss.asyncAddList(recs)) : m_nss.addList(recs);
					DoPostBatch(inputs, wrl);
					break;
				case ActionTypes.Update:
					Record[] recsu = (Record[])record.ToArray(typeof(Record));
					WriteResponseList wrlu = AsyncProcess ? DoAsyncLoop(m_nss.asyncUpdateList(recsu)) : m_nss.updateList(recsu);
					DoPostBatch(inputs, wrlu);
					break;
				// Delete sends references, not records, which is what BuildRecord returns when
				// update_id is false.
				case ActionTypes.Delete:
					BaseRef[] recsd = (BaseRef[])record.ToArray(typeof(BaseRef));
					WriteResponseList wrld = AsyncProcess ? DoAsyncLoop(m_nss.asyncDeleteList(recsd, GetDeletionReason())) : m_nss.deleteList(recsd, GetDeletionReason());
					DoPostBatch(inputs, wrld);
					break;
				case ActionTypes.Upsert:
					Record[] recsup = (Record[])record.ToArray(typeof(Record));
					WriteResponseList wrlup = AsyncProcess ? DoAsyncLoop(m_nss.asyncUpsertList(recsup)) : m_nss.upsertList(recsup);
					DoPostBatch(inputs, wrlup);
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, this.Action));
			}

			// The lists are cleared only after DoPostBatch has matched each response to its source
			// row by position.
			record.Clear();
			inputs.Clear();
		}

		/// <summary>
		/// A new reason object is built for each batch, with a fixed reason code id and memo.
		/// </summary>
		private DeletionReason GetDeletionReason()
		{
			DeletionReason reason = new DeletionReason();

			reason.deletionReasonCode = new RecordRef();
			reason.deletionReasonCode.internalId = "1";

			reason.deletionReasonMemo = "SSIS Generated";

			return reason;
		}

		/// <summary>
		/// Pairs each write response with the source row at the same index. It writes one output
		/// row per response when the output is attached, counts successes, and applies the input's
		/// error disposition to failures.
		/// </summary>
		private void DoPostBatch(ArrayList inputs, WriteResponseList wrl)
		{
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			// The loop follows the response count, so inputs[i] is assumed to line up with
			// writeResponse[i].
			int count = wrl.writeResponse.Length;

			StringBuilder errorMessages = new StringBuilder();
			int firstInputRowErrorID = -1;

			for (int i = 0; i < count; i++)
			{
				WelreRio.NetSuite.Service.WriteResponse wr = wrl.writeResponse[i];

				int errorCode = -1;

				if (m_outBuff != null)
				{
					m_outBuff.AddRow();

					CompositeUtils.InsertInputToOutput(
						(object[])inputs[i],
						m_inputColIdToPipelineIndex,
						output,
						m_outputColIdToPipelineIndex,
						m_outBuff
					);
				}

				// mark the first row that generated the error
				if (firstInputRowErrorID == -1)
					firstInputRowErrorID = (m_outBuff != null ? m_outBuff.CurrentRow : 0);

				// firstInputRowErrorID starts at the first output row (or 0 without a buffer) and
				// is incremented after each response, so it tracks the current row: with the first
				// row at 5, the third response is row 7 and is reported as row 8.
				if (wr.status.isSuccess)
				{
					IncrementRowsWritten(1);

					// store the id of the written record
					int idIndex = (int)m_outputColIdToPipelineIndex[Consts.ErrorId];
					// The id column index is -1 when the output has no Id column, and then the id
					// is not stored.
					if (idIndex != -1 && m_outBuff != null)
						m_outBuff[idIndex] = Utils.GetProperty(wr.baseRef, "internalId");
				}
				else
				{
					string statusDetail = Connection.GetStatusDetail(wr.status.statusDetail);

					switch (input.ErrorRowDisposition)
					{
						case DTSRowDisposition.RD_RedirectRow:
							m_helper.SetErrorColumn(
								m_outBuff,
								(int)m_outputColIdToPipelineIndex["ErrorDescription"],
								statusDetail
							);

							// The error code comes from the first status detail, or 1 when the
							// service returned no detail.
							errorCode = (wr.status.statusDetail.Length > 0 ? (int)wr.status.statusDetail[0].code : 1);

							break;
						case DTSRowDisposition.RD_FailComponent:
							// Failures are collected rather than thrown here, so the whole batch
							// is written to the output before the component fails.
							if (firstInputRowErrorID != -1)
							{
								errorMessages.Append(Environment.NewLine).Append(String.Format(CultureInfo.CurrentCulture, Res.NetSuiteDestination.InputRowError, /* +1 to be 1-based*/ firstInputRowErrorID + 1)).Append(statusDetail);
							}
							break;
					}
				}

				// Set for every response: successes and failures that are not redirected keep the
				// default of -1.
				m_helper.SetErrorColumn(
					m_outBuff,
					(int)m_outputColIdToPipelineIndex[Consts.ErrorCode],
					errorCode
				);

				++firstInputRowErrorID;
			}

			// Ignored failures add no message, so only FailComponent with at least one failure
			// throws.
			if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && errorMessages.Length > 0)
				throw new Exception(errorMessages.ToString());
		}

		/// <summary>
		/// Runs on the worker thread started by PreExecute: it reads composed root rows, builds
		/// records, sends them in batches of BatchSize, and always ends the output rowset.
		/// </summary>
		private void DoSend()
		{
			// output the composed rows
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			InputProcessor root = (InputProcessor)m_inputProcessors[input.ID];

			ArrayList inputs = new ArrayList();
			ArrayList record = new ArrayList();

			// Read once before the loop; because the count is checked after each add, a size of
			// zero or less sends every row alone.
			int BATCH_SIZE = BatchSize;

			try
			{
				// The loop continues while the root processor reports another input row.
				while (root.NextInput())
				{
					object[] source = root.GetInputData();

					object py = null;

					try
					{
						py = root.BuildRootRecord();
					}
					catch (Exception ex)
					{
						// Queued composite inputs are flushed before the disposition is applied.
						root.FlushCompositeInputsAfterFailure();

						switch (input.ErrorRowDisposition)
						{
							case DTSRowDisposition.RD_FailComponent:
								throw;
							case DTSRowDisposition.RD_IgnoreFailure:
								continue;
							// A redirected build failure is written with the full exception text
							// and error code 1, and the row is not sent.
							case DTSRowDisposition.RD_RedirectRow:

								if (m_outBuff != null)
								{
									m_outBuff.AddRow();

									// Transfer the left columns for this batch
									CompositeUtils.InsertInputToOutput(source, m_inputColIdToPipelineIndex, output, m_outputColIdToPipelineIndex, /* out buffer*/ m_outBuff);

									m_helper.SetErrorColumn(
										m_outBuff,
										(int)m_outputColIdToPipelineIndex["ErrorDescription"],
										ex.ToString()
									);

									m_helper.SetErrorColumn(
										m_outBuff,
										(int)m_outputColIdToPipelineIndex[Consts.ErrorCode],
										1
									);
								}

								continue;
						}
					}

					inputs.Add(source);
					record.Add(py);

					// With a size of 200, 450 rows go out as batches of 200, 200 and, from the
					// final call, 50.
					if (record.Count >= BATCH_SIZE)
						DoBatch(inputs, record);
				}

				// Sends the remainder; DoBatch returns at once when nothing is left.
				DoBatch(inputs, record);
			}
			catch (Exception ex)
			{
				// Stored so that ProcessInput and PostExecute on the pipeline thread can rethrow
				// it.
				m_ex = ex;

				// if anything bad happens forces the enqueuer to shutdown - otherwise we deadlock
				// Note: no big deal since the records will be discarded
				root.Finish(ex);
			}
			finally
			{
				// Always notify that we are done. Kind of a courtesy since rows will just stop comming.
				if (m_outBuff != null)
					m_outBuff.SetEndOfRowset();
			}
		}

		/// <summary>
		/// Checks if a container is the main component input
		/// </summary>
		/// <param name="name">Input name.</param>
		/// <returns>True for the main input.</returns>
		private bool IsRootInput(string name)
		{
			// The part before the first separator must equal the root tag; a name with no
			// separator is never the root.
			int pos = name.IndexOf(Utils.NameLineageSeparator);

			return (pos == -1 ? false : name.Substring(0, pos) == Utils.RootObjectTag_0);
		}

		/// <summary>
		/// For a non-root input, trims the name at its last separator until the result equals a
		/// record name, ignoring case; root names are returned unchanged.
		/// </summary>
		private string GetRelatedRecordName(string[] recordNames, string name)
		{
			string text = name;

			if (!IsRootInput(name))
			{
				bool found = false;

				while (!found)
				{
					// For example, a name of "a", "b" and "c" joined by separators tries "a" and
					// "b" joined by a separator first, then "a".
					text = text.Substring(0, text.LastIndexOf(Utils.NameLineageSeparator));

					found = Array.Exists(recordNames, delegate (string s) { return s.Equals(text, StringComparison.OrdinalIgnoreCase); });
				}
			}

			return text;
		}

		/// <summary>
		/// Polls the job every 30 seconds while it is pending or processing. Any other status ends
		/// the loop, and the write responses are then read from the job's result.
		/// </summary>
		private WriteResponseList DoAsyncLoop (AsyncStatusResult asr)
		{
			while (asr.status == AsyncStatusType._pending || asr.status == AsyncStatusType._processing) {
				Thread.Sleep(30000); // sleep for 30 seconds then check again
				// CheckAsyncStatus creates a new asyncStatusResult
				asr = m_nss.checkAsyncStatus(asr.jobId);
			}
			// Each check returns a new status object, so asr is replaced rather than updated.
			return (WriteResponseList)Utils.GetProperty( m_nss.getAsyncResult(asr.jobId, 1), "writeResponseList");
		}

		#endregion

		#region Members

		private ComponentHelper m_helper;

		// connector
		private WelreRio.NetSuite.IConnection m_sf;
		/// <summary>
		/// m_sf is set only by AcquireConnections and cleared by ReleaseConnections; m_nss is the
		/// service returned by Connect and is used by DoBatch and DoAsyncLoop.
		/// </summary>
		private WelreRio.NetSuite.Service.NetSuiteService m_nss;

		// custom props cache
        private string m_tableNamesProviderId = string.Empty;
		/// <summary>
		/// Record names from the last GetTables call, valid while m_tableNamesProviderId matches.
		/// </summary>
		private List<string> m_tableNames;

		// input enqueuer data
		private Thread m_th;
		/// <summary>
		/// Written by the sender thread and read by ProcessInput, which rethrows it.
		/// </summary>
		private Exception m_ex;
		/// <summary>
		/// Maps input ID to InputProcessor; built in PreExecute and shared with the sender thread.
		/// </summary>
		private Hashtable m_inputProcessors;

		// map pipeline col Id -> pipeline col index
		private Hashtable m_inputColIdToPipelineIndex;

		/// <summary>
		/// Maps error output column name to buffer index.
		/// </summary>
		private Hashtable m_outputColIdToPipelineIndex;

		// Output in/out data
		private PipelineBuffer m_outBuff;

		#endregion
	}
}
