/*
 * Writes rows from an SSIS data flow into NetSuite as create, update, delete or upsert calls, and
 * reports each outcome through a single error output. At design time, ProvideComponentProperties
 * adds the custom properties, the connection slot and the error output, and ReinitializeMetaData
 * builds one input per record in the selected record's composite list. At run time,
 * AcquireConnections opens the connection and service first. PreExecute then builds the column
 * index maps, creates one InputProcessor per input, links children to parents, and starts a worker
 * thread. ProcessInput queues buffers for that thread, and PostExecute rethrows any exception the
 * thread stored.
 */
using WelreRio.NetSuite;
using WelreRio.NetSuite.Service;
using System;
using System.Collections;
using System.Text;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
	using wrapper = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
	using runtime = Microsoft.SqlServer.Dts.Runtime.Wrapper;
	using buffer = Microsoft.SqlServer.Dts.Pipeline;

	/// <summary>
	/// Registers the class as a destination adapter and names the UI type that edits it in the
	/// designer.
	/// </summary>
	[buffer.DtsPipelineComponent(
		IconResource = "NetSuite.NetSuiteDestination.Icon.ico",
		LocalizationType = typeof(NetSuiteDestination),
		UITypeName = "WelreRio.SqlServer.SSIS.NetSuiteDestinationUI, " + AssemblyRef.CzSsisPlusUI,
		ComponentType = buffer.ComponentType.DestinationAdapter
	)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[System.Runtime.InteropServices.ComVisible(false)]
	public class NetSuiteDestination : buffer.PipelineComponent
	{
		/// <summary>
		/// Created in the constructor so property and column lookups work before Initialize or
		/// ProvideComponentProperties run.
		/// </summary>
		private ComponentHelper m_helper;

		/// <summary>
		/// Set only by AcquireConnections and null otherwise; Validate skips its composite checks
		/// and ReinitializeMetaData refuses to run while it is null.
		/// </summary>
		private IConnection m_connection = null;
		/// <summary>
		/// Service proxy returned by Connect; the worker thread uses it in _SetupData for every
		/// batch call.
		/// </summary>
		private NetSuiteService m_service = null;
		/// <summary>
		/// Cached record name list, valid only while m_prevTablesID equals the key that GetTables
		/// computes.
		/// </summary>
		private ArrayList m_tables = null;

		/// <summary>
		/// Maps input ID to InputProcessor; built in PreExecute, read by ProcessInput and the
		/// worker thread, and dropped in PostExecute.
		/// </summary>
		private Hashtable m_procs = null;

		/// <summary>
		/// Maps input column LineageID to its index in the first input's buffer, used to copy input
		/// values into error rows.
		/// </summary>
		private Hashtable m_inputIdx = null;
		/// <summary>
		/// Maps error output column name to its buffer index; a value of -1 marks a column that is
		/// not present.
		/// </summary>
		private Hashtable m_errorIdx = null;

		private string m_prevTablesID = string.Empty;
		/// <summary>
		/// Worker running _ProcessBuffers; ProcessInput joins it once the first input's processor
		/// reports it has finished.
		/// </summary>
		private Thread m_procThread = null;

		/// <summary>
		/// Written by the worker thread when processing fails, then rethrown on the pipeline thread
		/// in PostExecute.
		/// </summary>
		private Exception m_procException = null;
		/// <summary>
		/// Assigned in PrimeOutput only when the error output is attached, so every write to it is
		/// guarded by a null check.
		/// </summary>
		private buffer.PipelineBuffer m_errorBuffer = null;

		public NetSuiteDestination()
		{
			m_helper = new ComponentHelper(this);
		}

		/// <summary>
		/// Runs on every load; on an ApplicationException from the license check or a property
		/// lookup it fires an error and fails, while any other exception is swallowed.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			try
			{
				m_helper.CheckLicense();

				wrapper.IDTSCustomProperty90 prop = null;
				prop = m_helper.GetProperty(Consts.ComponentObject);
				// Points ComponentObject at the live instance; ProvideComponentProperties sets it
				// only when the component is first created.
				prop.Value = this;

				prop = m_helper.GetProperty(Consts.Action);
				prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
				prop = m_helper.GetProperty(Consts.Record);
				prop.TypeConverter = Utils.GetTableEditor();
			}
			catch (ApplicationException e)
			{
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs(
					-1073548540,
					out cancel,
					new object[] { e.Message });
				throw new buffer.PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
			}
		}

		///////////////////////////////////////////////////////////////////////
		// Runtime

		/// <summary>
		/// Called by the containing Data Flow task for each input buffer of data
		/// </summary>
		public override void ProcessInput(
			int inputID,
			buffer.PipelineBuffer buffer)
		{
			try
			{
				// The processor for whichever input delivered this buffer receives it, so buffers
				// for child inputs reach their own processors.
				InputProcessor procCver = (InputProcessor)m_procs[inputID];

				procCver.QueueBuffer(
					ComponentMetaData,
					buffer);

				// Read after queueing and used only for the performance counter increment below.
				uint rowCount = (uint)buffer.RowCount;

				// Check if finished
				wrapper.IDTSInput90 input = ComponentMetaData.InputCollection[0];
				// Completion is checked only on the first input, because that is the processor the
				// worker thread drives; joining makes the call wait until the remaining batches
				// are submitted and the error rowset is closed.
				InputProcessor proc = (InputProcessor)m_procs[input.ID];
				if (proc.HasFinished())
				{
					// Wait for thread processing this input to finish
					m_procThread.Join();
				}

				ComponentMetaData.IncrementPipelinePerfCounter(
					103u,
					rowCount);
			}
			catch (Exception e)
			{
				// Any failure is reported twice, once with the message and once with the component
				// identification, and then turned into an HResult failure.
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs(
					-1073548540,
					out cancel,
					new object[] { e.Message });
				ErrorSupport.FireErrorWithArgs(
					-1071607559,
					out cancel,
					new object[] { ComponentMetaData.IdentificationString });
				throw new buffer.PipelineComponentHResultException(-1071607559);
			}
		}

		/// <summary>
		/// Allows the output buffers to be accessed and primed with data, if needed
		/// </summary>
		/// <param name="outputs"></param>
		/// <param name="outputIDs"></param>
		/// <param name="buffers"></param>
		public override void PrimeOutput(
			int outputs,
			int[] outputIDs,
			buffer.PipelineBuffer[] buffers)
		{
			// The only output is the error output; when nothing is attached, m_errorBuffer stays
			// null and result rows are not emitted.
			wrapper.IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
			if (output.IsAttached)
			{
				m_errorBuffer = buffers[0];
			}
		}

		/// <summary>
		/// Validates the metadata and sets the component state.
		/// </summary>
		/// <returns>The component state as defined in the DTSValidationStatus enumeration.</returns>
		public override wrapper.DTSValidationStatus Validate()
		{
			// Inputs are created only by ReinitializeMetaData, so if a connection exists but there
			// are no inputs, the metadata has not been built yet.
			if (m_connection != null
			&&
				ComponentMetaData.ValidateExternalMetadata
			&&
				ComponentMetaData.InputCollection.Count == 0)
			{
				return wrapper.DTSValidationStatus.VS_ISBROKEN;
			}

			wrapper.DTSValidationStatus validationStatus = base.Validate();
			if (validationStatus == wrapper.DTSValidationStatus.VS_ISCORRUPT)
			{
				return validationStatus;
			}

			// There must be 1 output
			bool cancel;
			// Exactly one output, the error output created in ProvideComponentProperties, is
			// allowed.
			if (ComponentMetaData.OutputCollection.Count != 1)
			{
				ErrorSupport.FireErrorWithArgs(
					-1071636456,
					out cancel,
					new object[] { 1 });
				return wrapper.DTSValidationStatus.VS_ISCORRUPT;
			}

			// Must have associated error output
			int errorOutput = -1;
			int outputID = -1;
			if (!GetErrorOutputInfo(ref errorOutput, ref outputID))
			{
				ErrorSupport.FireErrorWithArgs(
					-939524088,
					out cancel,
					new object[] { ComponentMetaData.InputCollection[0].ID });
				return wrapper.DTSValidationStatus.VS_ISCORRUPT;
			}

			// Must have table selected
			if (string.IsNullOrEmpty(Record))
			{
				ErrorSupport.FireError(
					-1071636414,
					out cancel);
				return wrapper.DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			// Without a connection the composite list cannot be fetched, so the base status is
			// returned unchanged.
			if (m_connection == null)
				return validationStatus;

			// Check if record composite
			string[] recList = m_connection.GetCompositeRecordList(Record);

			// Maps an input name to its parent record. Custom record names are returned as given;
			// any other name is cut at its last underscore, repeatedly, until a composite list
			// entry matches it ignoring case. For example, with "A_B" in the list, "A_B_C" becomes
			// "A_B". The name is always cut at least once before the first comparison.
			CompositeUtils.GetInputParent getInputParent = delegate(string name)
			{
				if (!_IsCustomRecord(name))
				{
					bool found = false;
					while (!found)
					{
						name = name.Substring(0, name.LastIndexOf("_"));
						found = Array.Exists(recList, delegate(string item)
						{
							return item.Equals(name, StringComparison.OrdinalIgnoreCase);
						});
					}
				}

				return name;
			};

			return CompositeUtils.DestinationValidate(this, getInputParent);
		}

		/// <summary>
		/// Called by the Data Flow task to allow the component to prepare for execution. 
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			// Get attached input / output
			wrapper.IDTSInput90 input = ComponentMetaData.InputCollection[0];

			ActionTypes action = Action;

			// Per-input column maps, keyed so that InputCollection indexed by the key yields the
			// input they belong to.
			Hashtable colsMeta = m_helper.GetInputColumnsIndex();

			// Find input buffer columns indices
			m_inputIdx = new Hashtable();

			foreach (wrapper.IDTSInputColumn90 inputColumn in input.InputColumnCollection)
			{
				// Only the first input's columns are indexed, because that input's rows are the
				// ones copied into error output rows.
				m_inputIdx[inputColumn.LineageID] = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
			}

			// Create composite processors
			m_procs = new Hashtable();

			foreach (DictionaryEntry de in colsMeta)
			{
				wrapper.IDTSInput90 curInput = ComponentMetaData.InputCollection[de.Key];
				Hashtable colsMap = (Hashtable)de.Value;

				// Custom record inputs take the record name from the Record property; other input
				// names turn underscores into dots, so "A_B" becomes "A.B". Delete passes
				// usesRecord false, so processors build record references instead of full records.
				string recName = _IsCustomRecord(curInput.Name) ? Record : curInput.Name.Replace("_", ".");

				InputProcessor cver = new InputProcessor(
					m_connection.GetRecord(recName),
					action != ActionTypes.Delete);

				cver.SetColumns(colsMap);

				m_procs[curInput.ID] = cver;
			}

			// Links each child processor to its parent so that WriteRecord can pull child data
			// into the parent record.
			CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_procs);

			// Index columns
			wrapper.IDTSOutput90 output = ComponentMetaData.OutputCollection[0];

			m_errorIdx = new Hashtable();

			foreach (wrapper.IDTSOutputColumn90 outputColumn in output.OutputColumnCollection)
			{
				// Indexes error output columns by name so _HandleResult and _ProcessBuffers can
				// write Id, ErrorCode and ErrorDescription.
				m_errorIdx[outputColumn.Name] = m_helper.GetColumnBufferIndex(output.Buffer, output, outputColumn.Name);
			}

			// Output processing thread
			m_procThread = new Thread(new ThreadStart(this._ProcessBuffers));
			m_procThread.Start();
		}

		/// <summary>
		/// Called by the containing Data Flow task to release resources acquired during execution.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();

			// Run-time state is released before the check below, so it is cleared even when the
			// worker's failure is rethrown.
			m_procs = null;

			m_inputIdx = null;
			m_errorIdx = null;

			m_errorBuffer = null;

			// Has the thread failed
			if (m_procException != null)
			{
				// Wraps the worker's exception so the failure surfaces on the pipeline thread that
				// called PostExecute.
				throw new Exception("Processor Exception", m_procException);
			}
		}

		/// <summary>
		/// Acquire connection.
		/// </summary>
		/// <param name="transaction"></param>
		public override void AcquireConnections(object transaction)
		{
			// Cleared first, so a failed acquisition leaves no earlier connection for Validate to
			// use.
			m_connection = null;

			// Get the connection
			wrapper.IDTSRuntimeConnection90 runtimeConnection;
			try
			{
				// The runtime connection is looked up by the NETSUITE name that
				// ProvideComponentProperties gave it.
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.NetSuiteConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					-1071611878,
					out cancel,
					new object[] { Consts.NetSuiteConnection });

				// Cannot continue without connection
				throw new buffer.PipelineComponentHResultException(-1071611878);
			}

			runtime.IDTSConnectionManager90 connMgr = runtimeConnection.ConnectionManager;
			if (connMgr == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					-1071611877,
					out cancel,
					new object[] { runtimeConnection.ConnectionManagerID });

				// Cannot continue without connection
				throw new buffer.PipelineComponentHResultException(-1071611877);
			}

			try
			{
				// Acquiring and connecting share one handler, so any failure in either step is
				// reported with its message.
				m_connection = (IConnection)connMgr.AcquireConnection(null);
				m_service = (NetSuiteService)m_connection.Connect();
			}
			catch (Exception e)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					-1073548540,
					out cancel,
					new object[] { e.Message });

				// Cannot continue without connection
				throw new buffer.PipelineComponentHResultException(-1071611876);
			}
		}


		/// <summary>
		/// Allows the component to release resources acquired in AcquireConnections.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (m_connection != null)
			{
				// The service proxy is dropped before the connection that produced it is closed.
				m_service = null;

				m_connection.Close();
				m_connection = null;
			}
		}

		///////////////////////////////////////////////////////////////////////
		// Import/Export

		[System.ComponentModel.Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.NetSuiteDestination.Description;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.NetSuiteDestination.DisplayName;
			}
		}

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// Starts from an empty component; inputs are created only later, in
			// ReinitializeMetaData.
			RemoveAllInputsOutputsAndCustomProperties();

			ComponentMetaData.ValidateExternalMetadata = true;
			// Enables the row dispositions that _ProcessBuffers and _HandleResult branch on.
			ComponentMetaData.UsesDispositions = true;

			ComponentMetaData.Description = Res.NetSuiteDestination.Description;
			ComponentMetaData.ContactInfo = ComponentMetaData.Description
				+ "; " + global::Res.Common.CompanyName
				+ "; " + global::Res.Common.ProductName
				+ "; " + global::Res.Common.Copyright
				+ "; " + global::Res.Common.Rights
				+ "; " + global::Res.Common.Website
				+ ";"
				+ global::Res.Common.ProductVersion;

			// Create connection for NetSuite connection manager
			wrapper.IDTSRuntimeConnection90 conn = ComponentMetaData.RuntimeConnectionCollection.New();
			conn.Name = Consts.NetSuiteConnection;
			conn.Description = Res.NetSuiteDestination.ConnectionDescription;

			// Metadata values
			wrapper.IDTSCustomProperty90 prop = null;

			// Reference to this instance
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.ComponentObject;
			prop.Value = this;
			// NOTBROWSABLE keeps the instance reference out of the property grid.
			prop.TypeConverter = "NOTBROWSABLE";
			prop.Description = Res.NetSuiteDestination.Description;

			// Required action
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.Action;
			// Defaults to Create; the value is stored as ActionTypes and cast back in the Action
			// property.
			prop.Value = ActionTypes.Create;
			prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
			prop.Description = Res.NetSuiteDestination.ActionDescription;

			// Optimize resource usage
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.BatchSize;
			// Default batch size: the worker submits once this many records have accumulated.
			prop.Value = 200;
			prop.Description = Res.NetSuiteDestination.BatchSizeDescription;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.Record;
			prop.Value = string.Empty;
			prop.TypeConverter = Utils.GetTableEditor();
			prop.Description = Res.NetSuiteDestination.RecordDescription;
			// CPET_NOTIFY lets an expression drive the record name.
			prop.ExpressionType = wrapper.DTSCustomPropertyExpressionType.CPET_NOTIFY;

			// Create error output
			AddErrorOutput(
				Res.NetSuiteDestination.ErrorOutput,
				0,
				0);

			// Edit error output metadata
			wrapper.IDTSOutput90 output = ComponentMetaData.OutputCollection[0];

			wrapper.IDTSOutputColumn90 column;

			column = output.OutputColumnCollection.New();
			column.Name = Consts.ErrorId;
			// Holds the internalId that NetSuite returns for successful writes; DT_WSTR with
			// length 20.
			column.SetDataTypeProperties(runtime.DataType.DT_WSTR, 20, 0, 0, 0);

			column = output.OutputColumnCollection.New();
			column.Name = Consts.ErrorDescription;
			// Holds the status detail text or exception text for failed rows; DT_WSTR with length
			// 1024.
			column.SetDataTypeProperties(runtime.DataType.DT_WSTR, 1024, 0, 0, 0);
		}

		public override void ReinitializeMetaData()
		{
			// Implementation pattern
			base.ReinitializeMetaData();

			bool cancel;
			// The literal DestinationRecord matches Consts.Record, so the error names the property
			// that is missing.
			if (string.IsNullOrEmpty(Record))
			{
				ErrorSupport.FireErrorWithArgs(
					-1071607640,
					out cancel,
					new object[] { "DestinationRecord", ComponentMetaData.IdentificationString });

				throw new buffer.PipelineComponentHResultException(-1071607640);
			}

			// Check if record composite
			if (m_connection == null)
			{
				throw new Exception(Res.Common.NoConnectionForMetadata);
			}

			// Returns the record names used to build inputs; a composite record yields several,
			// one input each.
			string[] recList = m_connection.GetCompositeRecordList(Record);

			// Remove current inputs before attempting to add new ones.
			CompositeUtils.OnInputPathDetached(ComponentMetaData);
			// All inputs are removed and rebuilt, so column mappings on the old inputs are lost.
			ComponentMetaData.InputCollection.RemoveAll();

			ActionTypes action = Action;

			foreach (string recName in recList)
			{
				IRecord rec = m_connection.GetRecord(recName);
				// Composite parts get no input under Delete, since deletion works from references
				// on the main record.
				if (rec.IsComposite
				&&
					action == ActionTypes.Delete)
				{
					continue;
				}

				IField[] recFields = rec.GetFields();

				// Sort by name
				Array.Sort(recFields, delegate(IField f1, IField f2)
				{
					// Sorting by name gives the external columns a stable order on every rebuild.
					return f1.Name.CompareTo(f2.Name);
				});

				// Create new input
				wrapper.IDTSInput90 input = ComponentMetaData.InputCollection.New();
				input.Name = Utils.GetObjectName(recName);

				// Metadata from external
				input.ExternalMetadataColumnCollection.IsUsed = true;

				input.HasSideEffects = true;

				// Only non-composite inputs get the fail-component disposition; composite inputs
				// keep the default.
				if (!rec.IsComposite) // Not composite
				{
					// Set error handling
					input.ErrorOrTruncationOperation = "Insert";
					input.ErrorRowDisposition = wrapper.DTSRowDisposition.RD_FailComponent;
				}

				foreach (IField recField in recFields)
				{
					string name = recField.Name;

					switch (action)
					{
						default:
							break;
						case ActionTypes.Delete:
							// For Delete, only key fields become external columns, since a
							// reference needs nothing more.
							if (!recField.IsKey)
							{	// Only key fields for deletion
								continue;
							}
							break;
					}

					wrapper.IDTSExternalMetadataColumn90 meta = input.ExternalMetadataColumnCollection.New();
					meta.Name = name;
					// Field types are cast directly to SSIS data types, so the field type values
					// must use the same numbering.
					meta.DataType = (runtime.DataType)recField.FieldType;
					meta.Length = recField.Length;
					meta.Precision = recField.Precision;
					meta.Scale = recField.Scale;
					meta.CodePage = 0;
				}
			}

			CompositeUtils.OnInputPathAttached(ComponentMetaData);
		}

		/// <summary>
		/// Called by the Data Flow task when an input is attached to or pipeline time when catching up with external metadata.
		/// </summary>
		/// <param name="inputID">The ID of the input being attached or caught up.</param>
		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);

			// Only an event on the first input triggers composite path handling; events on child
			// inputs are ignored.
			wrapper.IDTSInput90 input = ComponentMetaData.InputCollection[0];
			if (inputID != input.ID)
			{
				return;
			}

			CompositeUtils.OnInputPathAttached(ComponentMetaData);
		}

		/// <summary>
		/// Called by the Data Flow task when an input is detached from the data flow task.
		/// </summary>
		/// <param name="inputID">The ID of the input being detached.</param>
		public override void OnInputPathDetached(int inputID)
		{
			base.OnInputPathDetached(inputID);

			wrapper.IDTSInput90 input = ComponentMetaData.InputCollection[0];
			if (inputID != input.ID)
			{
				return;
			}

			CompositeUtils.OnInputPathDetached(ComponentMetaData);
		}

		// Fetch records from NetSuite
		internal ArrayList GetTables(
			Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
		{
			// The cache key combines the connection manager ID with the action name, for example
			// "X_Update"; changing either one forces a refetch.
			string key = string.Format("{0}_{1}",
				ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID,
				Action);

			if (key == m_prevTablesID)
			{
				return m_tables;
			}

			m_tables = new ArrayList();

			// Opens a separate connection from m_connection and always closes it in the finally
			// block.
			IConnection conn = (IConnection)manager.AcquireConnection(null);
			conn.Connect();

			try
			{
				uint[] recTypes = {
					1u,
					2u,
					3u,
					4u
				};

				// The action's ordinal picks the record type, so Create selects 1u and Upsert
				// selects 4u; reordering ActionTypes changes the selection.
				m_tables.AddRange(conn.GetRecordList(recTypes[(int)Action]));

				m_tables.Sort();

				// The key is stored only after a successful fetch, so a failed fetch is retried on
				// the next call.
				m_prevTablesID = key;
			}
			finally
			{
				conn.Close();
			}

			return m_tables;
		}

		public override wrapper.IDTSInput90 InsertInput(
			wrapper.DTSInsertPlacement insertPlacement,
			int inputID)
		{
			// The input and output layout is fixed, so this and the structural overrides below
			// reject edits with an error.
			bool cancel;
			ErrorSupport.FireError(
				-1071611890,
				out cancel);

			throw new buffer.PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(
			int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(
				-1071611888,
				out cancel);

			throw new buffer.PipelineComponentHResultException(-1071611888);
		}

		public override wrapper.IDTSOutput90 InsertOutput(
			wrapper.DTSInsertPlacement insertPlacement,
			int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(
				-1071611889,
				out cancel);

			throw new buffer.PipelineComponentHResultException(-1071611889);
		}

		public override void DeleteOutput(
			int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(
				-1071611887,
				out cancel);

			throw new buffer.PipelineComponentHResultException(-1071611887);
		}

		public override wrapper.IDTSOutputColumn90 InsertOutputColumnAt(
			int outputID,
			int outputColumnIndex,
			string name,
			string description)
		{
			bool cancel;
			ErrorSupport.FireError(
				-1071611879,
				out cancel);

			throw new buffer.PipelineComponentHResultException(-1071611879);
		}

		public override void DeleteOutputColumn(
			int outputID,
			int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(
				-1071611880,
				out cancel);

			throw new buffer.PipelineComponentHResultException(-1071611880);
		}

		public override void SetOutputColumnDataTypeProperties(
			int outputID,
			int outputColumnID,
			runtime.DataType dataType,
			int length,
			int precision,
			int scale,
			int codePage)
		{
			// Data type changes on output columns are allowed and applied as given.
			wrapper.IDTSOutput90 outputCol = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
			wrapper.IDTSOutputColumn90 outputColumn = outputCol.OutputColumnCollection.GetObjectByID(outputColumnID);

			outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		///////////////////////////////////////////////////////////////////////
		// Aux

		public enum ActionTypes
		{
			Create,
			Update,
			Delete,
			Upsert
		}

		internal ActionTypes Action
		{
			get
			{
				return (ActionTypes)m_helper.GetProperty(Consts.Action).Value;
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
				return m_helper.GetPropertyAsString(Consts.Record);
			}
		}

		///////////////////////////////////////////////////////////////////////
		// Processing

		private uint _SetupData(ArrayList inputRows, ArrayList records)
		{
			// Submits one batch, mapping each action to the matching list call; an empty batch
			// returns 0 without a call.
			uint successNum = 0;

			if (inputRows.Count == 0)
			{
				return successNum;
			}

			switch (Action)
			{
				case ActionTypes.Create:
					{
						Record[] recList = (Record[])records.ToArray(typeof(Record));
						WriteResponseList resList = m_service.addList(recList);
						successNum = _HandleResult(inputRows, resList);
					}
					break;

				case ActionTypes.Update:
					{
						Record[] recList = (Record[])records.ToArray(typeof(Record));
						WriteResponseList resList = m_service.updateList(recList);
						successNum = _HandleResult(inputRows, resList);
					}
					break;

				case ActionTypes.Delete:
					{
						// Under Delete the processors return references rather than records, so
						// the batch is converted to BaseRef.
						BaseRef[] refList = (BaseRef[])records.ToArray(typeof(BaseRef));
						WriteResponseList resList = m_service.deleteList(refList, new DeletionReason());
						successNum = _HandleResult(inputRows, resList);
					}
					break;

				case ActionTypes.Upsert:
					{
						Record[] recList = (Record[])records.ToArray(typeof(Record));
						WriteResponseList resList = m_service.upsertList(recList);
						successNum = _HandleResult(inputRows, resList);
					}
					break;

				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
			}

			// Clear data
			records.Clear();
			inputRows.Clear();

			return successNum;
		}

		/// <summary>
		/// Pairs response i with inputRows[i], so the responses must come back in submission order.
		/// When the error output is attached, every response adds an error row, whether it
		/// succeeded or not.
		/// </summary>
		private uint _HandleResult(ArrayList inputRows, WriteResponseList resList)
		{
			uint success = 0;

			wrapper.IDTSInput90 input = ComponentMetaData.InputCollection[0];
			wrapper.IDTSOutput90 output = ComponentMetaData.OutputCollection[0];

			int count = resList.writeResponse.Length;

			StringBuilder errors = new StringBuilder();

			// Running 1-based label for failure messages: it starts at the error buffer's current
			// row, or 0 without one, so the third response is labelled "(3)" in the unbuffered
			// case.
			int pos = -1;
			for (int i = 0; i < count; i++)
			{
				WriteResponse res = resList.writeResponse[i];

				// Stays -1 for successes and for failures under any disposition other than
				// redirect; that value goes into ErrorCode.
				int errCode = -1;

				if (m_errorBuffer != null)
				{
					m_errorBuffer.AddRow();

					CompositeUtils.InsertInputToOutput(
						(object[])inputRows[i],
						m_inputIdx,
						output,
						m_errorIdx,
						m_errorBuffer);
				}

				if (pos == -1)
				{
					pos = m_errorBuffer != null ? m_errorBuffer.CurrentRow : 0;
				}

				if (res.status.isSuccess == true)
				{
					success++;

					// Only for CREATE
					int id = (int)m_errorIdx[Consts.ErrorId];
					// Skipped when no Id column was indexed or no error buffer exists.
					if (id != -1 && m_errorBuffer != null)
					{
						m_errorBuffer[id] = Utils.GetProperty(res.baseRef, "internalId");
					}
				}
				else
				{
					string statDetail = Connection.GetStatusDetail(res.status.statusDetail);

					switch (input.ErrorRowDisposition)
					{
						case wrapper.DTSRowDisposition.RD_FailComponent:
							{
								errors
									.Append(Environment.NewLine)
									.Append(string.Format("({0}) ", pos + 1))
									.Append(statDetail);
							}
							break;

						case wrapper.DTSRowDisposition.RD_RedirectRow:
							{
								// Add explanation
								m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorDescription], statDetail);
								// Uses the first status detail code, or 1 when there is none.
								errCode = res.status.statusDetail.Length > 0 ? (int)res.status.statusDetail[0].code : 1;
							}
							break;
					}
				}

				m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorCode], errCode);

				pos++;
			}

			// Failures are collected across the whole batch and thrown together only after every
			// response has been written.
			if (input.ErrorRowDisposition == wrapper.DTSRowDisposition.RD_FailComponent
			&&
				errors.Length > 0)
			{
				throw new Exception((errors).ToString());
			}

			return success;
		}

		/// <summary>
		/// Runs on the worker thread, driving the first input's processor; child inputs are read
		/// through WriteRecord.
		/// </summary>
		private void _ProcessBuffers()
		{
			wrapper.IDTSInput90 input = ComponentMetaData.InputCollection[0];
			wrapper.IDTSOutput90 output = ComponentMetaData.OutputCollection[0];

			// Get processor for this input
			InputProcessor proc = (InputProcessor)m_procs[input.ID];

			ArrayList inputRows = new ArrayList();
			ArrayList records = new ArrayList();

			// Read once, so a property change during execution does not affect the running
			// batches.
			int batchSize = BatchSize;

			try
			{
				while (proc.NextInput())
				{
					// Save input data
					object[] inputContext = proc.GetInputData();

					// Create record
					object o = null;

					try
					{
						o = proc.GetData();
					}
					catch (Exception e)
					{
						// Any disposition not handled here falls out of the switch, and the row is
						// batched with a null record.
						switch (input.ErrorRowDisposition)
						{
							// Throw exception on row error?
							case wrapper.DTSRowDisposition.RD_FailComponent:
								throw;

							// Ignore rows with errors
							case wrapper.DTSRowDisposition.RD_IgnoreFailure:
								continue;

							// Redirect rows with errors
							case wrapper.DTSRowDisposition.RD_RedirectRow:
								{
									if (m_errorBuffer != null)
									{
										m_errorBuffer.AddRow();

										// Transfer input to output
										CompositeUtils.InsertInputToOutput(
											inputContext,
											m_inputIdx,
											output,
											m_errorIdx,
											m_errorBuffer);

										// Add explanation
										m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorDescription], e.ToString());
										m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorCode], 1);
									}
								}
								continue;
						}
					}

					inputRows.Add(inputContext);
					records.Add(o);

					// Limit resource usage
					if (records.Count >= batchSize)
					{
						_SetupData(inputRows, records);
					}
				}

				// Submit last data
				_SetupData(inputRows, records);
			}
			catch (Exception e)
			{
				// Cache exception for main thread
				m_procException = e;

				// Marks the processor finished after a failure, so it no longer expects input.
				proc.Finish();
			}

			if (m_errorBuffer != null)
			{
				// Closes the error rowset after the loop, whether processing succeeded or failed.
				m_errorBuffer.SetEndOfRowset();
			}
		}

		/// <summary>
		/// True only when the text before the first underscore is exactly "CustomRecord":
		/// "CustomRecord_5" is true, while "CustomRecordX_1" and "CustomRecord" are false.
		/// </summary>
		private bool _IsCustomRecord(string input)
		{
			int idx = input.IndexOf("_");
			return idx != -1 && input.Substring(0, idx) == "CustomRecord";
		}

		///////////////////////////////////////////////////////////////////////
		// Input processor

		internal class InputProcessor : CompositeInputProcessor
		{
			private IRecord m_record;
			/// <summary>
			/// False under Delete, in which case WriteRecord returns a reference built from an ID
			/// column instead of a full record.
			/// </summary>
			private bool m_usesRecord;

			public InputProcessor(IRecord record, bool usesRecord)
			{
				m_record = record;
				m_usesRecord = usesRecord;
			}

			public IRecord GetRecord()
			{
				return m_record;
			}

			protected override bool IsParent(CompositeProcessor proc)
			{
				NetSuiteDestination.InputProcessor sip = (NetSuiteDestination.InputProcessor)proc;
				// True when the other processor's record name extends this one's with a dot, for
				// example "A.B" against "A".
				return sip.m_record.Name.StartsWith(m_record.Name + ".");
			}

			protected override bool IsComposite()
			{
				return m_record.IsComposite;
			}

			protected override object WriteRecord(buffer.PipelineBuffer buffer)
			{
				if (!m_usesRecord)
				{
					// Need to find ID column
					foreach (DictionaryEntry colMap in m_colsMap)
					{
						int colID = (int)colMap.Value;

						object id = buffer[colID];
						if (id == null)
						{
							throw new Exception(global::Res.NetSuiteDestination.IdNotSpecified);
						}

						return m_record.GetRecordRef(id.ToString());
					}
				}

				// Null column values are skipped, so the matching fields stay unset on the new
				// record.
				object rec = m_record.NewRecord();

				foreach (DictionaryEntry colMap in m_colsMap)
				{
					string colName = (string)colMap.Key;

					object val = ReadColumnValue(buffer, colName);

					if (val == null)
					{
						continue;
					}

					string fieldName = colName;

					if (fieldName.StartsWith("CustomField."))
					{
						// Column names prefixed "CustomField." map to the customFieldList path, so
						// "CustomField.x" becomes "customFieldList.x".
						fieldName = fieldName.Replace("CustomField.", "customFieldList.");
					}

					try
					{
						m_record.SetFieldValue(rec, fieldName, val);
					}
					catch (System.Exception e)
					{
						// Wraps the failure with the value and column name; _ProcessBuffers
						// applies the input's row disposition to it.
						throw new System.Exception(
							string.Format(
								global::Res.Common.FailedToProcess_2P,
								val,
								colName),
							e);
					}
				}

				// Each child's data is merged into this record, and children that return null are
				// skipped.
				foreach (NetSuiteDestination.InputProcessor child in m_children)
				{
					object childData = child.GetData();
					if (childData != null)
					{
						child.GetRecord().UpdateComposite(rec, string.Empty, childData);
					}
				}
				return rec;
			}
		}

		/// <summary>
		/// Names shared by the custom properties, the connection slot and the error output columns;
		/// run-time lookups depend on them matching.
		/// </summary>
		internal static class Consts
		{
			public const string ComponentObject = "ComponentObject";
			public const string NetSuiteConnection = "NETSUITE";
			public const string Action = "Action";
			public const string BatchSize = "BatchSize";

			public const string Record = "DestinationRecord";

			public const string ErrorCode = "ErrorCode";
			public const string ErrorDescription = "ErrorDescription";
			/// <summary>
			/// The "Id" column receives the internalId of each successfully written record.
			/// </summary>
			public const string ErrorId = "Id";
		}
	}
}
