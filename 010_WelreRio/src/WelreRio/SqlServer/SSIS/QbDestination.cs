/*
 * Writes data flow rows to external objects reached through an IConnection, running a create,
 * update, delete or void chosen by the Action property. At design time it builds one input per
 * object from the connection's field lists, plus an error output that carries Id, EditSequence and
 * description. At run time PreExecute builds an InputProcessor per input and starts a worker
 * thread. ProcessInput queues incoming buffers on those processors, while the worker pulls
 * finished records, sends them in batches of BatchSize and writes one result row per record to the
 * error output. An exception on the worker is kept and rethrown by PostExecute.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using WelreRio.Intuit.QuickBooks;
using ExecutionContextWrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper.ExecutionContext;

namespace WelreRio.SqlServer.SSIS
{
	[DtsPipelineComponent(
		IconResource = "Intuit.QbDestination.Icon.ico",
		ComponentType = ComponentType.DestinationAdapter,
		UITypeName = "WelreRio.SqlServer.SSIS.QbDestinationUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		LocalizationType = typeof(WelreRio.SqlServer.SSIS.QbDestination))]
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	[ComVisible(false)]
	public class QbDestination : PipelineComponent
	{
		/// <summary>
		/// Names of the custom properties, the runtime connection and the error output columns; the
		/// same strings are used to look up properties, the connection and the buffer indexes.
		/// </summary>
		internal static class Consts
		{
			public const string ComponentObject = "ComponentObject";

			public const string QbConnection = "QUICKBOOKS";
			public const string Object = "DestinationObject";
			public const string BatchSize = "BatchSize";
			public const string Action = "Action";

			public const string ErrorCode = "ErrorCode";
			public const string ErrorDescription = "ErrorDescription";

			public const string ErrorId = "Id";
			public const string ErrorSeq = "EditSequence";
			/// <summary>
			/// Name of the column that carries a whole record as XML; InputProcessor.WriteRecord
			/// looks for this key in its column map.
			/// </summary>
			public const string Xml = "[Xml]";
		}
		/// <summary>
		/// The numeric values matter: GetTables uses them as an index into its operation-code
		/// array, so reordering them changes which object list is loaded.
		/// </summary>
		public enum ActionTypes
		{
			Create = 0,
			Update = 1,
			Delete = 2,
			Void = 3,
		}
		#region Private Fields
		private ComponentHelper m_helper;
		/// <summary>
		/// Set by AcquireConnections and cleared by ReleaseConnections; Validate,
		/// ReinitializeMetaData and PreExecute read it.
		/// </summary>
		private WelreRio.Intuit.QuickBooks.IConnection m_connection;
		/// <summary>
		/// Cached result of GetTables, reused while m_prevTablesID still matches.
		/// </summary>
		private ArrayList m_tables;
		private String m_prevTablesID = String.Empty;

		/// <summary>
		/// Input ID to InputProcessor, built in PreExecute and set to null in PostExecute.
		/// </summary>
		private Hashtable m_procs;
		/// <summary>
		/// Lineage ID to buffer column index for the first input, used when input rows are copied
		/// into error rows.
		/// </summary>
		private Hashtable m_inputIdx;
		/// <summary>
		/// Error output column name to buffer index, filled in PreExecute.
		/// </summary>
		private Hashtable m_errorIdx;

		/// <summary>
		/// Worker that runs _ProcessBuffers; it is started at the end of PreExecute.
		/// </summary>
		private Thread m_procThread;
		/// <summary>
		/// Written by the worker thread and rethrown by PostExecute.
		/// </summary>
		private Exception m_procException;
		
		/// <summary>
		/// Stays null when the error output is not attached, so each write to it is guarded by a
		/// null check.
		/// </summary>
		private PipelineBuffer m_errorBuffer;
		#endregion

		#region Construction
		public QbDestination()
		{
			m_helper = new ComponentHelper(this);
		}
		#endregion

		#region Component Overrides
		public override void Initialize()
		{
			// A failed license check ends the call with a fired error and a failing HRESULT. After
			// that check, ComponentObject is pointed at this instance and the type converters for
			// Action and DestinationObject are set again.
			base.Initialize();
			try
			{
				m_helper.CheckLicense();
				//
				// Set up properties for the data flow UI to use for configuration and validation
				//
				IDTSCustomProperty90 prop = null;
				// This property enables us to access the component from the UI
				prop = m_helper.GetProperty(Consts.ComponentObject);
				prop.Value = this;
				// This property provides the UI with operation options
				prop = m_helper.GetProperty(Consts.Action);
				prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
				prop = m_helper.GetProperty(Consts.Object);
				prop.TypeConverter = Utils.GetTableEditor();
			}
			catch (ApplicationException ex)
			{
				bool pbCancel = false;
				this.ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, ex.Message);
				throw new PipelineComponentHResultException(-1073741774);//task fail
			}
			catch (Exception)
			{
				//ignore
			}
		}
		/// <summary>
		/// Runs on the pipeline thread. It only hands the buffer to the processor for inputID; the
		/// worker thread does the actual record building and sending.
		/// </summary>
		public override void ProcessInput(Int32 inputID, PipelineBuffer buffer)
		{
			try
			{
				InputProcessor proc = (InputProcessor)m_procs[inputID];
				proc.QueueBuffer(this.ComponentMetaData, buffer);

				uint pendingRows = (uint)buffer.RowCount;
				//
				// After an input buffer has been received, record the fact with
				// Performance Monitor.
				//
				IDTSInput90 input = this.ComponentMetaData.InputCollection[0];
				// Once the first input's processor reports it has finished, the worker is joined
				// so that it completes before this call returns.
				InputProcessor p = (InputProcessor)m_procs[input.ID];
				if (p.HasFinished())
					m_procThread.Join();
				// Adds this buffer's row count to a pipeline performance counter.
				this.ComponentMetaData.IncrementPipelinePerfCounter(
																	103,
																	pendingRows);
			}
			catch (Exception ex)
			{
				bool pbCancel = false;
				this.ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, ex.Message);
				this.ErrorSupport.FireErrorWithArgs(-1071607559, out pbCancel, this.ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(-1071607559);
			}
		}
		/// <summary>
		/// Keeps the error output buffer only when something is attached to it; otherwise result
		/// rows are not written anywhere.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			IDTSOutput90 output = this.ComponentMetaData.OutputCollection[0];
			if (output.IsAttached)
				m_errorBuffer = buffers[0];
		}
		public override DTSValidationStatus Validate()
		{
			// With a connection present, external metadata validation on and no inputs yet, this
			// asks the designer to call ReinitializeMetaData.
			if (m_connection != null && this.ComponentMetaData.ValidateExternalMetadata && this.ComponentMetaData.InputCollection.Count == 0)
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			DTSValidationStatus status = base.Validate();
			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;
			bool pbCancel;
			if (this.ComponentMetaData.OutputCollection.Count != 1)
			{
				this.ErrorSupport.FireErrorWithArgs(-1071636456, out pbCancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}
			int errOutID = -1;
			int errRowDisp = -1;
			if (!this.GetErrorOutputInfo(ref errOutID, ref errRowDisp))
			{
				this.ErrorSupport.FireErrorWithArgs(-939524088, out pbCancel, this.ComponentMetaData.InputCollection[0].ID);
				return DTSValidationStatus.VS_ISCORRUPT;
			}
			if (String.IsNullOrEmpty(this.Object))
			{
				this.ErrorSupport.FireError(-1071636414, out pbCancel);
				return DTSValidationStatus.VS_ISBROKEN;
			}
			// The delegate maps an input name to its object name. It drops the text after the last
			// underscore, and then one more segment if the rest ends in "Items". For example
			// "A_B_Items_1" becomes "A_B_Items" and then "A_B". The name must contain an
			// underscore, or Substring receives -1.
			return CompositeUtils.DestinationValidate(this, delegate(String name)
			{
				String objName = name.Substring(0, name.LastIndexOf("_"));
				if (objName.EndsWith("Items"))
					objName = objName.Substring(0, objName.LastIndexOf("_"));
				return objName;
			});
		}
		/// <summary>
		/// Every map the worker reads is built before the thread starts, because the worker starts
		/// using them at once.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			IDTSInput90 input = this.ComponentMetaData.InputCollection[0];

			// Input ID mapped to a column map; each entry becomes one InputProcessor.
			Hashtable gidx = m_helper.GetInputColumnsIndex();

			m_inputIdx = new Hashtable();

			foreach (IDTSInputColumn90 col in input.InputColumnCollection)
				m_inputIdx[col.LineageID] = BufferManager.FindColumnByLineageID(input.Buffer, col.LineageID);

			// Only Create (1) and Update (2) get an operation code. Delete and Void keep 0, and
			// InputProcessor.WriteRecord treats 0 as "emit a key value".
			uint opid = 0;
			switch (Action)
			{
				case ActionTypes.Create:
					opid = 1;
					break;
				case ActionTypes.Update:
					opid = 2;
					break;
			}
			m_procs = new Hashtable();
			foreach (DictionaryEntry de in gidx)
			{
				IDTSInput90 i = ComponentMetaData.InputCollection[de.Key];
				Hashtable colsMap = (Hashtable)de.Value;
				// Input names use underscores where object names use dots, so "A_B" asks the
				// connection for object "A.B".
				String objectName = i.Name.Replace("_", ".");
				InputProcessor proc = new InputProcessor(m_connection.GetObject(objectName), opid);
				proc.SetColumns(colsMap);
				m_procs[i.ID] = proc;
			}
			//Initialize InputProcessor relations
			CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_procs);

			IDTSOutput90 o = ComponentMetaData.OutputCollection[0];
			m_errorIdx = new Hashtable();
			foreach (IDTSOutputColumn90 col in o.OutputColumnCollection)
				m_errorIdx[col.Name] = m_helper.GetColumnBufferIndex(o.Buffer, o, col.Name);
			m_procThread = new Thread(_ProcessBuffers);
			m_procThread.Start();
		}
		/// <summary>
		/// Clears the per-run maps and buffer. If the worker failed, its exception becomes the
		/// inner exception of the one thrown here.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();
			m_procs = null;
			m_inputIdx = null;
			m_errorIdx = null;
			m_errorBuffer = null;
			if (m_procException != null)
				throw new Exception("Processor Exception", m_procException);
		}
		/// <summary>
		/// Looks up the connection named QUICKBOOKS, then acquires and opens it. Each failure fires
		/// an error and throws its own HRESULT, and m_connection stays null.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			m_connection = null;
			IDTSRuntimeConnection90 conn = null;
			bool pbCancel;
			try
			{
				conn = ComponentMetaData.RuntimeConnectionCollection[Consts.QbConnection];
			}
			catch (Exception)
			{
				ErrorSupport.FireErrorWithArgs(-1071611878, out pbCancel, Consts.QbConnection);
				throw new PipelineComponentHResultException(-1071611878);
			}
			IDTSConnectionManager90 cm = conn.ConnectionManager;
			if (cm == null)
			{
				ErrorSupport.FireErrorWithArgs(-1071611877, out pbCancel, conn.ConnectionManagerID);
				throw new PipelineComponentHResultException(-1071611877);
			}
			try
			{
				m_connection = (WelreRio.Intuit.QuickBooks.IConnection)cm.AcquireConnection(null);
				m_connection.Connect();
			}
			catch (Exception ex)
			{
				ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, ex.Message);
				throw new PipelineComponentHResultException(-1071611876);
			}
		}
		public override void ReleaseConnections()
		{
			if (m_connection != null)
			{
				m_connection.Close();
				m_connection = null;
			}
		}
		/// <summary>
		/// Rebuilds the component from scratch. It adds the connection reference, the
		/// ComponentObject (hidden), Action (default Create), BatchSize (default 200) and
		/// DestinationObject (empty) properties, and an error output with Id and EditSequence (20
		/// characters each) and ErrorDescription (1024).
		/// </summary>
		public override void ProvideComponentProperties()
		{
			IDTSCustomProperty90 prop = null;
			base.ProvideComponentProperties();

			base.RemoveAllInputsOutputsAndCustomProperties();

			this.ComponentMetaData.ValidateExternalMetadata = true;

			this.ComponentMetaData.UsesDispositions = true;

			this.ComponentMetaData.Description = Res.QbDestination.Description;
			this.ComponentMetaData.ContactInfo = this.ComponentMetaData.Description + "; Example Vendor LLC; SSIS+; © 2006-2018 Example Vendor LLC; All Rights Reserved; http://www.vendor.example/;" + 0.ToString();

			//
			// Create the reference to the external connection manager
			//
			IDTSRuntimeConnection90 qbConnection = this.ComponentMetaData.RuntimeConnectionCollection.New();
			qbConnection.Name = Consts.QbConnection;
			qbConnection.Description = Res.QbDestination.ConnectionDescription;

			// This property enables us to access the component from the UI
			prop = this.ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.ComponentObject;
			prop.Value = this;
			prop.TypeConverter = "NOTBROWSABLE";
			prop.Description = Res.QbDestination.Description;

			prop = this.ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.Action;
			prop.Value = ActionTypes.Create;
			prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
			prop.Description = Res.QbDestination.ActionDescription;
			//
			// Add properties to control the configuration of the custom component.
			//
			prop = this.ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.BatchSize;
			prop.Value = 200;
			prop.Description = Res.QbDestination.BatchSizeDescription;
			
			//
			// Add table selector
			//
			prop = this.ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.Object;
			prop.Value = String.Empty;
			prop.TypeConverter = Utils.GetTableEditor();
			prop.Description = Res.QbDestination.ObjectDescription;
			//
			// Error output.
			//
			this.AddErrorOutput(Res.QbDestination.ErrorOutput, 0, 0);
			IDTSOutput90 error = this.ComponentMetaData.OutputCollection[0];

			IDTSOutputColumn90 errorCol = error.OutputColumnCollection.New();
			errorCol.Name = Consts.ErrorId;
			errorCol.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 20, 0, 0, 0);

			errorCol = error.OutputColumnCollection.New();
			errorCol.Name = Consts.ErrorSeq;
			errorCol.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 20, 0, 0, 0);

			errorCol = error.OutputColumnCollection.New();
			errorCol.Name = Consts.ErrorDescription;
			errorCol.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 1024, 0, 0, 0);
		}
		/// <summary>
		/// Needs DestinationObject to be set and an open connection. It replaces every input with
		/// one per object in the composite list for the current operation.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			bool pbCancel;
			if (String.IsNullOrEmpty(this.Object))
			{
				ErrorSupport.FireErrorWithArgs(-1071607640, out pbCancel, "DestinationObject", this.ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(-1071607640);
			}
			if (m_connection == null) throw new Exception(Res.Common.NoConnectionForMetadata);

			ActionTypes action = this.Action;

			uint opid = 0;
			switch (action)
			{
				case ActionTypes.Create:
					opid = 1;
					break;
				case ActionTypes.Update:
					opid = 2;
					break;
			}
			String[] objects = m_connection.GetCompositeObjectList(this.Object, opid);

			// Detach and attach handling runs around the rebuild so that composite bookkeeping
			// follows the new inputs.
			CompositeUtils.OnInputPathDetached(this.ComponentMetaData);

			//
			// Rebuild the metadata.
			//
			this.ComponentMetaData.InputCollection.RemoveAll();
			
			foreach (String objName in objects)
			{
				WelreRio.Intuit.QuickBooks.IObject obj = m_connection.GetObject(objName);
				// Composite parts get no input for Delete and Void.
				if (obj.IsComposite && (action == ActionTypes.Delete || action == ActionTypes.Void))
					continue;
				WelreRio.Intuit.QuickBooks.IField[] fields = obj.GetFields(opid);
				// Fields are sorted by name so that the columns come out in a stable order.
				Array.Sort<WelreRio.Intuit.QuickBooks.IField>(fields, delegate(WelreRio.Intuit.QuickBooks.IField f1, WelreRio.Intuit.QuickBooks.IField f2)
				{
					return f1.Name.CompareTo(f2.Name);
				});

				//
				// Add the input to the collection.
				//
				IDTSInput90 input = this.ComponentMetaData.InputCollection.New();
				input.Name = Utils.GetObjectName(objName);
				input.ExternalMetadataColumnCollection.IsUsed = true;
				input.HasSideEffects = true;
				// Only non-composite objects get the [Xml] column, up to 4000 characters. Their
				// row errors default to failing the component.
				if (!obj.IsComposite)
				{
					IDTSExternalMetadataColumn90 emc = input.ExternalMetadataColumnCollection.New();
					emc.Name = Consts.Xml;
					emc.DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
					emc.Length = 4000;
					input.ErrorOrTruncationOperation = "Insert";
					input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
				}
				foreach (WelreRio.Intuit.QuickBooks.IField f in fields)
				{
					String colName = f.Name;
					switch (action)
					{
						case ActionTypes.Delete:
						case ActionTypes.Void:
							// Delete and Void keep only key fields.
							if (!f.IsKey)
								continue;
							break;
					}
					IDTSExternalMetadataColumn90 col = input.ExternalMetadataColumnCollection.New();
					col.Name = colName;
					col.DataType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)f.FieldType;
					col.Length = f.Length;
					col.Precision = f.Precision;
					col.Scale = f.Scale;
					col.CodePage = 0;
				}
			}

			CompositeUtils.OnInputPathAttached(this.ComponentMetaData);
		}
		/// <summary>
		/// Only the first input's path changes the composite state; attach and detach on other
		/// inputs only run the base handling.
		/// </summary>
		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);
			IDTSInput90 input = this.ComponentMetaData.InputCollection[0];
			if (inputID != input.ID) return;
			CompositeUtils.OnInputPathAttached(this.ComponentMetaData);
		}
		public override void OnInputPathDetached(int inputID)
		{
			base.OnInputPathDetached(inputID);
			IDTSInput90 input = this.ComponentMetaData.InputCollection[0];
			if (inputID != input.ID) return;
			CompositeUtils.OnInputPathDetached(this.ComponentMetaData);
		}
		#endregion

		#region Internal Implementation
		/// <summary>
		/// Loads the object list for the current Action and caches it by connection manager ID plus
		/// Action, for example "id_Update". It uses a temporary connection that is closed even on
		/// failure. The cache key is stored only after the list loads.
		/// </summary>
		internal ArrayList GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
		{
			//
			// Prevent reloading.
			//
			String tablesID = String.Format("{0}_{1}", ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID, Action);
			if (tablesID == m_prevTablesID)
				return m_tables;

			m_tables = new ArrayList();
			WelreRio.Intuit.QuickBooks.IConnection connection = (WelreRio.Intuit.QuickBooks.IConnection)manager.AcquireConnection(null);
			connection.Connect();
			try
			{
				uint[] ops = new uint[] { 1, 2, 3, 4 };
				// The Action value is used as an index, so Create→1, Update→2, Delete→3 and
				// Void→4. This differs from the codes used at run time.
				m_tables.AddRange(connection.GetObjectList(ops[(int)Action]));
				m_tables.Sort();
				m_prevTablesID = tablesID;
			}
			finally
			{
				connection.Close();
			}
			return m_tables;
		}
		#endregion

		#region Forbidden Designer Methods
		//
		// QbDestination needs to fail the attempts to modify the 
		// metadata collection, so these methods throw exceptions.
		//
		public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool pbCancel;
			this.ErrorSupport.FireError(-1071611890, out pbCancel);
			throw new PipelineComponentHResultException(-1071611890);
		}
		public override void DeleteInput(int inputID)
		{
			bool pbCancel;
			this.ErrorSupport.FireError(-1071611888, out pbCancel);
			throw new PipelineComponentHResultException(-1071611888);
		}
		public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool pbCancel;
			this.ErrorSupport.FireError(-1071611889, out pbCancel);
			throw new PipelineComponentHResultException(-1071611889);
		}
		public override void DeleteOutput(int outputID)
		{
			bool pbCancel;
			this.ErrorSupport.FireError(-1071611887, out pbCancel);
			throw new PipelineComponentHResultException(-1071611887);
		}
		public override IDTSOutputColumn90 InsertOutputColumnAt(
			int outputID,
			int outputColumnIndex,
			string name,
			string description)
		{
			bool pbCancel;
			this.ErrorSupport.FireError(-1071611879, out pbCancel);
			throw new PipelineComponentHResultException(-1071611879);
		}
		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool pbCancel;
			this.ErrorSupport.FireError(-1071611880, out pbCancel);
			throw new PipelineComponentHResultException(-1071611880);
		}
		//
		// If called, QbDestination sets the data type properties of the output column.
		//
		public override void SetOutputColumnDataTypeProperties(
			int outputID,
			int outputColumnID,
			Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType,
			int length,
			int precision,
			int scale,
			int codePage)
		{
			IDTSOutput90 output = this.ComponentMetaData.OutputCollection.GetObjectByID(outputID);
			IDTSOutputColumn90 outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);
			outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}
		#endregion

		#region Public Interface for Design-Time Support

		/// <summary>
		/// A localized description of the component.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.QbDestination.Description; }
		}

		/// <summary>
		/// A localized display name of the component.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.QbDestination.DisplayName; }
		}
		#endregion

		#region Internal Properties
		/// <summary>
		/// Casts the stored property value straight to the enum; values outside the enum pass
		/// through unchanged.
		/// </summary>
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
		internal String Object
		{
			get
			{
				return m_helper.GetPropertyAsString(Consts.Object);
			}
		}
		#endregion

		#region Proceessing
		/// <summary>
		/// Sends the collected records in one call for the current Action and returns how many
		/// succeeded. Delete and Void expect every record to be a string ID. Both lists are cleared
		/// afterwards so that the caller can keep filling them. An empty batch returns 0 and makes
		/// no call.
		/// </summary>
		private uint _SetupData(ArrayList inputRows, ArrayList records)
		{
			uint rows = 0;
			if (inputRows.Count == 0)
				return rows;

			IDTSInput90 input = this.ComponentMetaData.InputCollection[0];
			// The batch always goes through the first input's object; any child records are
			// already part of its records.
			InputProcessor p = (InputProcessor)m_procs[input.ID];
			WelreRio.Intuit.QuickBooks.IObject obj = p.GetObject();
			switch (Action)
			{
				case ActionTypes.Create:
					WelreRio.Intuit.QuickBooks.IStatus[] res_create = obj.Create(records.ToArray());
					rows = _HandleResult(inputRows, res_create);
					break;
				case ActionTypes.Update:
					WelreRio.Intuit.QuickBooks.IStatus[] res_update = obj.Update(records.ToArray());
					rows = _HandleResult(inputRows, res_update);
					break;
				case ActionTypes.Delete:
					String[] ids = (String[])records.ToArray(typeof(String));
					WelreRio.Intuit.QuickBooks.IStatus[] res_delete = obj.Delete(ids);
					rows = _HandleResult(inputRows, res_delete);
					break;
				case ActionTypes.Void:
					String[] ids1 = (String[])records.ToArray(typeof(String));
					WelreRio.Intuit.QuickBooks.IStatus[] res_void = obj.Void(ids1);
					rows = _HandleResult(inputRows, res_void);
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
			}
			records.Clear();
			inputRows.Clear();
			return rows;
		}
		/// <summary>
		/// Pairs each result with the input row at the same index, so the service must return
		/// results in request order and no more than there are rows. It writes one error output row
		/// per result and returns the number of successes.
		/// </summary>
		private uint _HandleResult(ArrayList inputRows, WelreRio.Intuit.QuickBooks.IStatus[] resList)
		{
			uint rows = 0;
			IDTSInput90 input = ComponentMetaData.InputCollection[0];
			IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
			int max = resList.Length;

			StringBuilder errors = new StringBuilder();
			// Row number used in the failure messages. It starts at the error buffer's current row
			// (or 0 without one) and goes up by one per result, so with no error buffer a failing
			// third result is reported as "(3)".
			int startRow = -1;
			for (int i = 0; i < max; ++i)
			{
				WelreRio.Intuit.QuickBooks.IStatus sr = resList[i];
				int errorCode = -1;
				if (m_errorBuffer != null)
				{
					m_errorBuffer.AddRow();
					CompositeUtils.InsertInputToOutput((object[])inputRows[i], m_inputIdx, output, m_errorIdx, m_errorBuffer);
				}
				if (startRow == -1)
					startRow = (m_errorBuffer != null) ? m_errorBuffer.CurrentRow : 0;
				// On success the new ID and EditSequence are copied out; ErrorCode stays -1.
				if (sr.Code == 0)
				{
					rows++;
					int idIdx = (int)m_errorIdx[Consts.ErrorId];
					if (idIdx != -1 && m_errorBuffer != null)
						m_errorBuffer[idIdx] = sr.ID;
					int seqIdx = (int)m_errorIdx[Consts.ErrorSeq];
					if (seqIdx != -1 && m_errorBuffer != null)
						m_errorBuffer[seqIdx] = sr.EditSequence;
				}
				else if (sr.Severity == "Warning")
				{
					// Warnings are told apart by a negated code, so a code of 5 is written as -5.
					errorCode = -sr.Code;
					m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorDescription], sr.Message);
				}
				else
				{
					String msg = sr.Message;
					// Failures are collected for RD_FailComponent and thrown together after the
					// loop. RedirectRow writes the message and code to the row. Any other
					// disposition leaves the code at -1.
					switch (input.ErrorRowDisposition)
					{
						case DTSRowDisposition.RD_FailComponent:
							errors.Append(Environment.NewLine).Append(String.Format("({0}) ", startRow + 1)).Append(msg);
							break;
						case DTSRowDisposition.RD_RedirectRow:
							m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorDescription], msg);
							errorCode = sr.Code;
							break;
					}
				}
				m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorCode], errorCode);
				startRow++;
			}
			if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && errors.Length > 0)
				throw new Exception(errors.ToString());
			return rows;
		}
		/// <summary>
		/// Worker loop. It builds records one at a time from the first input's processor, sends
		/// them every BatchSize records, and sends the rest at the end.
		/// </summary>
		private void _ProcessBuffers()
		{
			IDTSInput90 input = ComponentMetaData.InputCollection[0];
			IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
			InputProcessor p = (InputProcessor)m_procs[input.ID];
			ArrayList wait = new ArrayList();
			ArrayList rows = new ArrayList();

			int batchSize = this.BatchSize;

			try
			{
				while (p.NextInput())
				{
					Object[] inputData = p.GetInputData();
					Object data = null;
					try
					{
						// A failure while building a record is handled per row according to the
						// input's error disposition.
						data = p.GetData();
					}
					catch (Exception e)
					{
						switch (input.ErrorRowDisposition)
						{
							case DTSRowDisposition.RD_FailComponent:
								throw;
							case DTSRowDisposition.RD_IgnoreFailure:
								// Skips this row; continue applies to the while loop.
								continue;
							case DTSRowDisposition.RD_RedirectRow:
								if (m_errorBuffer != null)
								{
									m_errorBuffer.AddRow();
									CompositeUtils.InsertInputToOutput(
										inputData,
										m_inputIdx,
										output,
										m_errorIdx,
										m_errorBuffer);
									m_helper.SetErrorColumn(
										m_errorBuffer,
										(int)m_errorIdx[Consts.ErrorDescription],
										e.ToString());
									m_helper.SetErrorColumn(
										m_errorBuffer,
										(int)m_errorIdx[Consts.ErrorCode],
										1);
								}
								// With no error buffer the failed row is dropped.
								continue;
						}
					}
					wait.Add(inputData);
					rows.Add(data);
					if (rows.Count >= batchSize)
						_SetupData(wait, rows);
				}
				_SetupData(wait, rows);
			}
			catch (Exception ex)
			{
				// Finish lets the pipeline side see that processing stopped, so ProcessInput can
				// join the thread.
				m_procException = ex;
				p.Finish();
			}
			// Marks the end of the error rows whether or not processing failed.
			if (m_errorBuffer != null)
				m_errorBuffer.SetEndOfRowset();
		}
		#endregion
		#region Nested Types
		/// <summary>
		/// Turns one input's buffer rows into objects for m_object. Children are found by dotted
		/// name prefix, and their records are merged into the parent object.
		/// </summary>
		internal class InputProcessor : CompositeInputProcessor
		{
			private WelreRio.Intuit.QuickBooks.IObject m_object;
			private uint m_operation;
			private XmlSerializer m_serializer;
			public InputProcessor(WelreRio.Intuit.QuickBooks.IObject obj, uint operation)
			{
				m_object = obj;
				m_operation = operation;
			}
			public WelreRio.Intuit.QuickBooks.IObject GetObject()
			{
				return m_object;
			}
			protected override bool IsParent(CompositeProcessor proc)
			{
				//
				// We reached this method from an InputProcessor object.
				//
				InputProcessor i = (InputProcessor)proc;
				// proc is a parent of this when its object name is a dotted prefix of this one;
				// for example "A" is a parent of "A.B".
				return i.m_object.Name.StartsWith(this.m_object.Name + ".");
			}
			protected override bool IsComposite()
			{
				return m_object.IsComposite;
			}
			/// <summary>
			/// Builds the object for one row. For operation 0, or when no object is created, it
			/// returns the value of the first column the map enumerates, converted to a string for
			/// operation 0 and required to be non-null. Otherwise the whole object is read from
			/// [Xml] when that column is mapped, or filled field by field, and then gets its
			/// children's records.
			/// </summary>
			protected override object WriteRecord(PipelineBuffer buffer)
			{
				Object o = m_object.NewObject(m_operation);
				if (m_operation == 0 || o == null)
				{
					foreach (DictionaryEntry de in m_colsMap)
					{
						object v = buffer[(int)de.Value];
						if (m_operation == 0)
						{
							if (v == null)
								throw new Exception(Res.QbDestination.KeyNotSpecified);
							v = v.ToString();
						}
						return v;
					}
				}

				if (m_colsMap.Contains(QbDestination.Consts.Xml))
				{
					// Created lazily from the first object's type and reused for every later row
					// of this processor.
					if (m_serializer == null)
						m_serializer = new XmlSerializer(o.GetType());
					String xml = buffer.GetString((int)m_colsMap[QbDestination.Consts.Xml]);
					XmlReaderSettings settings = new XmlReaderSettings();
					// DTDs are refused and no resolver is set, so the XML text cannot pull in
					// outside content.
					settings.DtdProcessing = DtdProcessing.Prohibit;
					settings.XmlResolver = null;
					using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
						o = m_serializer.Deserialize(reader);
					return o;
				}

				foreach (DictionaryEntry de in m_colsMap)
				{
					String name = (String)de.Key;
					int idx = (int)de.Value;
					Object val = ReadColumnValue(buffer, name);
					// Null column values are skipped, so the field keeps whatever the new object
					// has.
					if (val == null)
						continue;
					try
					{
						m_object.SetFieldValue(o, name, val);
					}
					catch (Exception e)
					{
						throw new Exception(string.Format(Res.Common.FailedToProcess_2P, val, name), e);
					}
				}
				foreach (CompositeProcessor proc1 in m_children)
				{
					InputProcessor child = (InputProcessor)proc1;
					Object val = child.GetData();
					if (val == null)
						continue;
					// Each child returns an array of records, which is merged into this object.
					child.GetObject().UpdateComposite(o, String.Empty, (Object[])val);
				}
				return o;
			}
		}
		#endregion
	}
}
