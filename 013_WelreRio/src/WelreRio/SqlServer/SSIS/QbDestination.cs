/*
 * Writes incoming pipeline rows to QuickBooks objects through a connection manager, and the Action
 * property chooses whether it creates, updates, deletes or voids them. At design time
 * ReinitializeMetaData asks the connection for the composite object tree and builds an input
 * definition for each object from its fields, while GetTables supplies the object list to the
 * editor. At run time PreExecute maps buffer columns, builds an InputProcessor for each input and
 * starts a worker thread. ProcessInput hands buffers to those processors and waits for the worker
 * once the main input is fully queued. The worker builds root records with their child records,
 * sends them in batches, and writes per-row results to the error output when it is attached.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using System.Collections;
using System.IO;
using WelreRio.SqlServer.SSIS;
using WelreRio.SqlServer.SSIS.Attributes;
using WelreRio.Intuit.QuickBooks;
using IObject = WelreRio.Intuit.QuickBooks.IObject;
using IConnection = WelreRio.Intuit.QuickBooks.IConnection;
using IField = WelreRio.Intuit.QuickBooks.IField;
using WelreRio.Intuit;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// The two SpecialColumn attributes name the Id and EditSequence columns, which
	/// ProvideComponentProperties adds to the error output and PerformAfterWork fills after a
	/// successful write.
	/// </summary>
	[DtsPipelineComponent(
		ComponentType = Microsoft.SqlServer.Dts.Pipeline.ComponentType.DestinationAdapter,
		IconResource = "Intuit.QbDestination.Icon.ico",
		LocalizationType = typeof(QbDestination),
		UITypeName = "WelreRio.SqlServer.SSIS.QbDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[SpecialColumn("EditSequence", true)]
	[SpecialColumn("Id", true)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class QbDestination :
		PipelineComponentEx,
		ITableNamesProvider
	{
		#region Static

		/// <summary>
		/// The numeric values 0 to 3 matter: GetTables uses them as indexes into its level array,
		/// and the Action property is read back by casting the stored value.
		/// </summary>
		public enum ActionTypes : int
		{
			Create = 0,
			Update,
			Delete,
			Void,
		}

		#endregion

		#region Consts

		/// <summary>
		/// Names of custom properties, the runtime connection and special columns; the "[Xml]"
		/// literal used in ReinitializeMetaData and BuildRecord must stay equal to Xml.
		/// </summary>
		internal static class Consts
		{
			public const string QbConnection = "QUICKBOOKS";

			public const string Object		= "DestinationObject";

			public const string BatchSize	= "BatchSize";
			public const string Action		= "Action";

			public const string ErrorCode	= "ErrorCode";
			public const string ErrorId		= "Id";
			public const string ErrorSeq	= "EditSequence";
			public const string Xml			= "[Xml]";
		}

		#endregion

		#region Members

		/// <summary>
		/// Helper bound to this component that wraps property access, column lookup and
		/// error-column writes.
		/// </summary>
		ComponentHelper							comp;

		/// <summary>
		/// Open QuickBooks connection; set by AcquireConnections and cleared by ReleaseConnections,
		/// and a non-null value is what makes a second AcquireConnections fail.
		/// </summary>
		protected IConnection					m_connection;

		/// <summary>
		/// Object names returned by the last real GetTables query, reused while cachedObjectListKey
		/// still matches.
		/// </summary>
		List<string>							cachedObjectList = new List<string>();

		// Link to Input Index in PipelineBuffer
		Hashtable								componentInputColumnToBufferColumnMap			= null;
		/// <summary>
		/// Input ID to InputProcessor, rebuilt in PreExecute and read by both the pipeline thread
		/// and the worker thread.
		/// </summary>
		Hashtable								cachedInputProcessors							= null;
		/// <summary>
		/// Error output column name to buffer index, used to place Message, ErrorCode, Id and
		/// EditSequence values.
		/// </summary>
		Hashtable								cachedOutputErrorColumnMap						= null;
		/// <summary>
		/// Worker that runs ProcessRows; ProcessInput joins it once the main input has queued every
		/// buffer.
		/// </summary>
		Thread									processThread									= null;
		/// <summary>
		/// Set by the worker when processing fails and rethrown on the pipeline thread by
		/// ProcessInput.
		/// </summary>
		Exception								processingException								= null;
		/// <summary>
		/// Error output buffer, captured in PrimeOutput only when that output is attached; null
		/// means results and redirected rows are not written.
		/// </summary>
		PipelineBuffer							cachedDirectErrOutputBuffer						= null;
		/// <summary>
		/// Key of the form "connectionManagerId_Action" that identifies which query filled
		/// cachedObjectList.
		/// </summary>
		string									cachedObjectListKey								= string.Empty;
		#endregion

		#region Constructor / Destructor

		/// <summary>
		/// Creates the helper immediately so every later override can use comp.
		/// </summary>
		public QbDestination()
			: base()
		{
			comp = new ComponentHelper(this);
		}

		#endregion

		#region PipelineComponentEx

		public override void Initialize()
		{
			base.Initialize();
			// A component with no custom properties yet has not been through
			// ProvideComponentProperties, so there is nothing to reattach.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;
			// Type converters are set again on load so the designer shows the enum picker for
			// Action and the table editor for the object; an ApplicationException fails
			// initialization, and any other exception is ignored.
			try
			{
				comp.SetComponentObjectReference();
				comp.GetProperty(Consts.Action).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
				comp.GetProperty(Consts.Object).TypeConverter = Utils.GetTableEditor();
			}
			catch (ApplicationException ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Runs on the pipeline thread and only queues buffers; the worker started in PreExecute
		/// does the real work.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			try
			{
				// Checking first stops the queueing of more buffers once the worker has already
				// failed.
				CompositeUtils.RethrowProcessingExceptionIfAny(processingException);

				((InputProcessor)cachedInputProcessors[inputID]).EnqueueBuffer(ComponentMetaData, buffer);

				// Only the main input, at index 0, decides when to wait, because the worker loops
				// on that input.
				IDTSInput100 input = ComponentMetaData.InputCollection[0];
				if (((InputProcessor)cachedInputProcessors[input.ID]).WereAllBuffersEnqueued())
				{
					// Waiting here makes the worker's writes and failures finish before the last
					// main buffer is returned to the pipeline.
					processThread.Join();
					CompositeUtils.RethrowProcessingExceptionIfAny(processingException);
				}
			}
			catch (Exception ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
				ErrorSupport.FireErrorWithArgs(-1071607559/*PipelineComponentHR.ProcessInputFailed*/, out cancel, new object[] { ComponentMetaData.IdentificationString });
				throw new PipelineComponentHResultException(-1071607559/*PipelineComponentHR.ProcessInputFailed*/);
			}
		}

		/// <summary>
		/// The error output is the only output, so buffers[0] is its buffer.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			// Leaving the field null when no path is attached makes the worker skip all
			// error-output writes.
			if (ComponentMetaData.OutputCollection[0].IsAttached)
				cachedDirectErrOutputBuffer = buffers[0];
		}

		/// <summary>
		/// Checks happen in order, and the first failure decides the result: licence, missing
		/// inputs, base checks, output count, error output, object name, then the composite input
		/// layout.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			comp.VerifyLicensed();
			// With a live connection and no inputs yet, asking for new metadata makes the designer
			// call ReinitializeMetaData to build the inputs.
			if (m_connection != null
				&& ComponentMetaData.ValidateExternalMetadata
				&& ComponentMetaData.InputCollection.Count == 0)
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;

			DTSValidationStatus status = base.Validate();
			if (status == DTSValidationStatus.VS_ISBROKEN)
				return status;

			if (ComponentMetaData.OutputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636456/*PipelineComponentHR.OutputCountMismatch*/, out cancel, new object[] { 1 });

				return DTSValidationStatus.VS_ISBROKEN;
			}

			int di, idi;
			di = idi = -1;

			// The two values start at -1 and are filled by GetErrorOutputInfo; a false return
			// means the error output is not configured as expected.
			if (!GetErrorOutputInfo(ref di, ref idi))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-939524088, out cancel, new object[] { ComponentMetaData.InputCollection[0].ID });

				return DTSValidationStatus.VS_ISBROKEN;
			}

			if (string.IsNullOrEmpty(Object))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.QbDestination.ObjectNotSpecified });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// The lambda derives a parent input name by cutting the last "->" segment, so
			// "A->B->C" gives "A->B".
			return CompositeUtils.DestinationValidate(this,
				(string objectName) =>
				{
					// If the result ends in "-", one more segment is cut: "A->B-->C" first gives
					// "A->B-", then "A".
					string parentObjectName = objectName.Substring(0, objectName.LastIndexOf("->"));
					if (parentObjectName.EndsWith("-"))
						parentObjectName = parentObjectName.Substring(0, parentObjectName.LastIndexOf("->"));
					return parentObjectName;
				});
		}

		/// <summary>
		/// Prepares all run-time caches before any buffer arrives, then starts the worker thread
		/// last so it sees them filled.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			// Perform pipeline optimizations.
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			// Lineage ID to buffer column index for the main input, used when rows are copied to
			// the error output.
			Hashtable inputColumnsIndex = comp.GetInputColumnsIndex();

			componentInputColumnToBufferColumnMap = new Hashtable();
			foreach (IDTSInputColumn100 column in input.InputColumnCollection)
				componentInputColumnToBufferColumnMap[column.LineageID] = BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);

			// The same Action-to-level mapping as ReinitializeMetaData: Create 1, Update 2, Delete
			// and Void 0; level 0 makes BuildRecord return only a key string.
			uint isolationLevel = 0;
			switch (Action)
			{
				case ActionTypes.Create:
					isolationLevel = 1;
					break;
				case ActionTypes.Update:
					isolationLevel = 2;
					break;
			}

			// Each input gets its own processor bound to the QuickBooks object named after the
			// input, with its own column map.
			cachedInputProcessors = new Hashtable();
			foreach (DictionaryEntry de in inputColumnsIndex)
			{
				IDTSInput100 i = ComponentMetaData.InputCollection[de.Key];
				Hashtable colsMap = (Hashtable)de.Value;
				// Input names use "->" between levels, and the connection expects "." instead, so
				// "Invoice->Line" is looked up as "Invoice.Line".
				string objectName = i.Name.Replace("->", ".");

				InputProcessor inputProcessor = new InputProcessor(m_connection.GetObject(objectName), isolationLevel);
				inputProcessor.SetColumns(colsMap);
				cachedInputProcessors[i.ID] = inputProcessor;
			}

			// Links child processors to their parents so BuildRecord can walk m_children.
			CompositeUtils.DestinationSetupChildren(ComponentMetaData, cachedInputProcessors);

			// Perform pipeline optimizations.
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			// Maps every error output column by name, including Message, ErrorCode, Id and
			// EditSequence, which the worker indexes directly.
			cachedOutputErrorColumnMap = new Hashtable();
			foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
				cachedOutputErrorColumnMap[column.Name] = comp.GetColumnBufferIndex(output.Buffer, output, column.Name);

			// Create a thread to perform the actual work of inserting rows.
			processThread = new Thread(ProcessRows);
			processThread.Start();
		}

		/// <summary>
		/// Waits for the worker and finishes every input processor before the base cleanup runs;
		/// the null-conditional covers a run where PreExecute never filled the table.
		/// </summary>
		public override void PostExecute()
		{
			CompositeUtils.CompleteProcessing(processThread, cachedInputProcessors?.Values);

			base.PostExecute();

			// Dropping the caches releases the buffers and objects held between runs.
			cachedInputProcessors = null;
			componentInputColumnToBufferColumnMap = null;
			cachedOutputErrorColumnMap = null;
			cachedDirectErrOutputBuffer = null;
		}

		/// <summary>
		/// Opens the QuickBooks connection from the manager registered under Consts.QbConnection
		/// and keeps it in m_connection.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			// Code to get connections from ConnectionManagers.
			IDTSRuntimeConnection100 connection;
			IDTSConnectionManager100 cm;

			// A second call without ReleaseConnections in between is rejected.
			if (m_connection != null)
			{
				bool cancel;
				ErrorSupport.FireError(-1071636470/*PipelineComponentHR.ResAcquireConnectionCalledTwice*/, out cancel);
				throw new PipelineComponentHResultException(-1071636470/*PipelineComponentHR.ResAcquireConnectionCalledTwice*/);
			}

			try
			{
				connection = ComponentMetaData.RuntimeConnectionCollection[Consts.QbConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611878/*PipelineComponentHR.MissingRuntimeConnection*/, out cancel, new object[] { Consts.QbConnection });
				throw new PipelineComponentHResultException(-1071611878/*PipelineComponentHR.MissingRuntimeConnection*/);
			}

			cm = connection.ConnectionManager;
			if (cm == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877/*PipelineComponentHR.MissingRuntimeConnectionManager*/, out cancel, new object[] { connection.ConnectionManagerID });
				throw new PipelineComponentHResultException(-1071611877/*PipelineComponentHR.MissingRuntimeConnectionManager*/);
			}

			try
			{
				// m_connection is assigned only after Connect succeeds, so a failed connect leaves
				// it null and the helper reports the error.
				IConnection connectionObj = (IConnection)cm.AcquireConnection(null);
				connectionObj.Connect();
				m_connection = connectionObj;
			}
			catch (Exception ex)
			{
				comp.HandleAcquireConnectionError(ex);
			}
		}

		/// <summary>
		/// Closes and clears the connection so AcquireConnections can run again.
		/// </summary>
		public override void ReleaseConnections()
		{
			// Code to release connections acquired in AcquireConnections.
			if (m_connection != null)
			{
				m_connection.Close();
				m_connection = null;
			}
		}

		/// <summary>
		/// Builds the component from scratch: runtime connection, the Action, BatchSize and object
		/// properties, then an error output with result columns.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// Remove any existing inputs, outputs, and custom properties.
			RemoveAllInputsOutputsAndCustomProperties();

			// Indicate that this component will make use of external metadata methods.
			ComponentMetaData.ValidateExternalMetadata = true;

			comp.SetDescriptionAndContactInfo(Res.QbDestination.Description);

			comp.SetRuntimeConnection(Consts.QbConnection, Res.QbDestination.ConnectionDescription);

			comp.SetComponentObjectReference();

			// Action defaults to Create and BatchSize to 200 rows per QuickBooks call.
			ComponentMetaData.CustomPropertyCollection.New(
				Consts.Action,
				Res.QbDestination.ActionDescription,
				ActionTypes.Create,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.BatchSize,
				Res.QbDestination.BatchSizeDescription,
				200,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT);

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.Object,
				Res.QbDestination.ObjectDescription,
				string.Empty,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();

			ComponentMetaData.UsesDispositions = true;

			// UsesDispositions together with this error output lets rows be redirected rather than
			// failing the component.
			AddErrorOutput(Res.QbDestination.ErrorOutput, 0, 0);

			// Id and EditSequence are wide strings of 20 characters that receive the values
			// QuickBooks returns after a successful write.
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			IDTSOutputColumn100 outputID = output.OutputColumnCollection.New();
			outputID.Name = Consts.ErrorId;
			outputID.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 20, 0, 0, 0);

			IDTSOutputColumn100 outputES = output.OutputColumnCollection.New();
			outputES.Name = Consts.ErrorSeq;
			outputES.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 20, 0, 0, 0);

			comp.AddErrorDescriptionToErrorOutput(output);
		}

		/// <summary>
		/// Rebuilds the input definitions from the object's composite tree; it needs both an object
		/// name and an open connection.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			if (String.IsNullOrEmpty(Object))
				throw new PipelineComponentHResultException(Res.QbDestination.ObjectNotSpecified, -1071628250/*PipelineComponentHR.ComponentNotReinitializable*/);
			if (m_connection == null)
				throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250/*PipelineComponentHR.ComponentNotReinitializable*/);

			ActionTypes action = Action;
			uint isolationLevel = 0;
			switch (action)
			{
				case ActionTypes.Create:
					isolationLevel = 1;
					break;
				case ActionTypes.Update:
					isolationLevel = 2;
					break;
			}

			// Returns the object and its composite children for the chosen level; each name
			// becomes one input definition.
			string[] objectList = m_connection.GetCompositeObjectList(Object, isolationLevel);

			// Called before and after the refresh so error output columns follow the new main
			// input layout.
			CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);

			List<InputDefinition> columns = new List<InputDefinition>();

			foreach (string o in objectList)
			{
				IObject qbFieldsObj = m_connection.GetObject(o);
				// Delete and Void need only the key of the root record, so composite child objects
				// get no input.
				if (qbFieldsObj.IsComposite &&
					(action == ActionTypes.Delete || action == ActionTypes.Void))
					continue;

				IField[] qbFields = qbFieldsObj.GetFields(isolationLevel);

				InputDefinition column = new InputDefinition()
				{
					Name = Utils.GetObjectName(o),
					HasSideEffects = true,
				};

				List<RefreshColumn> cols = new List<RefreshColumn>();
				// A non-composite object also accepts a whole record as XML text of up to 4000
				// characters, and a conversion failure on that text fails the component.
				if (!qbFieldsObj.IsComposite)
				{
					cols.Add(new RefreshColumn()
					{
						Name = "[Xml]",
						DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR,
						Length = 4000
					});
					column.ErrorOrTruncationOperation = "Text to Xml";
					column.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
				}
				foreach (IField f in qbFields)
				{
					string name = f.Name;
					// For Delete and Void only key fields are kept, which BuildRecord then reads
					// as the single key value.
					if ((action == ActionTypes.Delete || action == ActionTypes.Void) && !f.IsKey)
						continue;

					cols.Add(new RefreshColumn()
					{
						Name = name,
						DataType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)f.FieldType,
						Length = f.Length,
						Precision = f.Precision,
						Scale = f.Scale,
						CodePage = 0
					});
				}

				column.Columns = cols;
				columns.Add(column);
			}

			// The false argument is passed through to the helper together with the definitions
			// built above.
			comp.RefreshExternalColumns(columns, false);

			CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
			CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);
		}

		/// <summary>
		/// Attaching a path to the main input copies its columns into the error output; every input
		/// gets external metadata column IDs.
		/// </summary>
		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);

			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			if (inputID == input.ID)
				CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);
			ComponentHelper.AssignExternalMetadataColumnID(ComponentMetaData.InputCollection.GetObjectByID(inputID));
		}

		/// <summary>
		/// Detaching the main input removes its copied error output columns; the detached input
		/// loses all its selected columns.
		/// </summary>
		public override void OnInputPathDetached(int inputID)
		{
			base.OnInputPathDetached(inputID);

			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			if (inputID == input.ID)
				CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
			ComponentHelper.RemoveAllInputColumns(ComponentMetaData.InputCollection.GetObjectByID(inputID));
		}

		#endregion

		#region ITableNamesProvider

		/// <summary>
		/// Returns the QuickBooks object names for the editor, using a private short-lived
		/// connection rather than m_connection.
		/// </summary>
		string[] ITableNamesProvider.GetTables(ConnectionManager cm)
		{
			// For example "{managerId}_Update"; a change of connection manager or Action forces a
			// new query.
			string objectListKey = string.Format("{0}_{1}",
				ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID,
				Action);

			// Avoid duplicate calls. If key is same, use the previous value
			if (objectListKey == cachedObjectListKey)
				return cachedObjectList.ToArray();

			List<string> result = new List<string>();

			IConnection qbconn = (IConnection)cm.AcquireConnection(null);
			qbconn.Connect();
			try
			{
				// Indexed by the Action value: Create 1, Update 2, Delete 3, Void 4.
				uint[] isolationLevels = { 1, 2, 3, 4 };
				result.AddRange(qbconn.GetObjectList(isolationLevels[(int)Action]));
				result.Sort();

				// Save the current cached value
				cachedObjectList = result;
				cachedObjectListKey = objectListKey;
			}
			finally
			{
				qbconn.Close();
			}

			return result.ToArray();
		}

		#endregion

		#region AlterMetaData

		/// <summary>
		/// Structural edits to inputs, outputs and output columns are refused; only the data type
		/// of an output column may be changed.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611890/*PipelineComponentHR.InsertInputFailed*/, out cancel);
			throw new PipelineComponentHResultException(-1071611890/*PipelineComponentHR.InsertInputFailed*/);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611888/*PipelineComponentHR.DeleteInputFailed*/, out cancel);
			throw new PipelineComponentHResultException(-1071611888/*PipelineComponentHR.DeleteInputFailed*/);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611889/*PipelineComponentHR.InsertOutputFailed*/, out cancel);
			throw new PipelineComponentHResultException(-1071611889/*PipelineComponentHR.InsertOutputFailed*/);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611887/*PipelineComponentHR.DeleteOutputFailed*/, out cancel);
			throw new PipelineComponentHResultException(-1071611887/*PipelineComponentHR.DeleteOutputFailed*/);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611879/*PipelineComponentHR.InsertOutputColumnAtFailed*/, out cancel);
			throw new PipelineComponentHResultException(-1071611879/*PipelineComponentHR.InsertOutputColumnAtFailed*/);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611880/*PipelineComponentHR.DeleteOutputColumnFailed*/, out cancel);
			throw new PipelineComponentHResultException(-1071611880/*PipelineComponentHR.DeleteOutputColumnFailed*/);
		}

		/// <summary>
		/// Applies the requested type to the column without further checks.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
		{
			IDTSOutputColumn100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID);
			output.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#endregion

		#region Properties

		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.QbDestination.Description; }
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.QbDestination.DisplayName; }
		}

		/// <summary>
		/// Casts the stored property value to the enum; it expects ProvideComponentProperties to
		/// have created the property.
		/// </summary>
		internal ActionTypes Action
		{
			get { return (ActionTypes)comp.GetProperty(Consts.Action).Value; }
		}

		internal int BatchSize
		{
			get { return (int)comp.GetProperty(Consts.BatchSize).Value; }
		}

		/// <summary>
		/// Name of QuickBook object to be update
		/// </summary>
		internal string Object
		{
			// Read as a string; an empty value makes Validate and ReinitializeMetaData fail.
			get { return comp.GetPropertyAsString(Consts.Object); }
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Worker thread body: pulls complete root records from the main processor, builds the
		/// QuickBooks record and sends full batches.
		/// </summary>
		private void ProcessRows()
		{
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			InputProcessor mainInput = (InputProcessor)cachedInputProcessors[input.ID];
			ArrayList inputRows = new ArrayList();
			ArrayList data = new ArrayList();
			// Read once so a property change during the run does not alter batching.
			int batchSize = BatchSize;

			try
			{
				// Only rows whose record was built are queued: with BatchSize 200 and 450 good
				// rows, calls carry 200, 200 and then 50 rows.
				while (mainInput.NextInput())
				{
					object[] inputData = mainInput.GetInputData();

					object dataRow = null;
					try
					{
						// Builds the root record and asks child processors for their matching
						// composite records.
						dataRow = mainInput.BuildRootRecord();
					}
					catch (Exception ex)
					{
						// Discards child rows tied to the failed root so they are not attached to
						// the next root record.
						mainInput.FlushCompositeInputsAfterFailure();
						switch (input.ErrorRowDisposition)
						{
							case DTSRowDisposition.RD_FailComponent:
								// Let the user know what went wrong.
								throw;
							case DTSRowDisposition.RD_IgnoreFailure:
								// Skip over rest of processing and do not save the row.
								// This row will be lost.
								continue;
							case DTSRowDisposition.RD_RedirectRow:
								// Redirected rows get their input values and the exception text,
								// with ErrorCode 1; without an error buffer the row is dropped.
								if (cachedDirectErrOutputBuffer != null)
								{
									// Send the row to the error output.
									cachedDirectErrOutputBuffer.AddRow();

									// Must need to specify non Error Columns first as PiplineBuffer overrides the errorColumnData
									CompositeUtils.InsertInputToOutput(inputData,
										componentInputColumnToBufferColumnMap,
										output,
										cachedOutputErrorColumnMap,
										cachedDirectErrOutputBuffer);

									comp.SetErrorColumn(cachedDirectErrOutputBuffer,
										(int)cachedOutputErrorColumnMap["Message"],
										ex.ToString());
									comp.SetErrorColumn(cachedDirectErrOutputBuffer,
										(int)cachedOutputErrorColumnMap[Consts.ErrorCode],
										1);
								}
								continue;
							default:
								break;
						}
					}

					// inputRows and data stay parallel so the statuses returned later match their
					// source rows by position.
					inputRows.Add(inputData);
					data.Add(dataRow);

					if (data.Count >= batchSize)
						PerformInsert(inputRows, data);
				}

				// Runs after the loop ends normally; PerformInsert returns early when nothing is
				// queued.
				PerformInsert(inputRows, data);// Insert any leftover rows.
			}
			catch (Exception ex)
			{
				// Stored for ProcessInput to rethrow on the pipeline thread, because an exception
				// cannot leave a worker thread to the caller.
				processingException = ex;

				// This is important; InputProcessor Finish must be called to release any waiting buffers.
				mainInput.Finish(ex);
			}

			// Stop sending rows.
			if (cachedDirectErrOutputBuffer != null)
				cachedDirectErrOutputBuffer.SetEndOfRowset();
		}

		/// <summary>
		/// Sends one batch with the call that matches Action, records the results, then clears both
		/// lists for the next batch.
		/// </summary>
		private void PerformInsert(ArrayList inputRows, ArrayList data)
		{
			if (inputRows.Count == 0)
				return;

			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IObject df = ((InputProcessor)cachedInputProcessors[input.ID]).GetObject();

			// Action is read again here rather than from PreExecute, and an unknown value throws.
			switch (Action)
			{
				case ActionTypes.Create:
					WelreRio.Intuit.QuickBooks.IStatus[] rsCreate = df.Create(data.ToArray());
					PerformAfterWork(inputRows, rsCreate);
					break;
				case ActionTypes.Update:
					WelreRio.Intuit.QuickBooks.IStatus[] rsUpdate = df.Update(data.ToArray());
					PerformAfterWork(inputRows, rsUpdate);
					break;
				case ActionTypes.Delete:
					// For Delete and Void, BuildRecord returned key strings, so the batch is a
					// string array of IDs.
					string[] ids = (string[])data.ToArray(typeof(string));
					WelreRio.Intuit.QuickBooks.IStatus[] rsDelete = df.Delete(ids);
					PerformAfterWork(inputRows, rsDelete);
					break;
				case ActionTypes.Void:
					string[] idVoids = (string[])data.ToArray(typeof(string));
					WelreRio.Intuit.QuickBooks.IStatus[] rsVoid = df.Void(idVoids);
					PerformAfterWork(inputRows, rsVoid);
					break;
				default:
					throw new Exception(String.Format(Res.Common.UnhandledType_1P, Action));
			}

			// Clearing happens only after PerformAfterWork returns; if it throws, the run stops
			// through ProcessRows' handler.
			data.Clear();
			inputRows.Clear();
		}

		/// <summary>
		/// Matches status i to inputRows[i], writes one error output row for each status and
		/// collects failures when the input's disposition is to fail.
		/// </summary>
		private void PerformAfterWork(ArrayList inputRows, WelreRio.Intuit.QuickBooks.IStatus[] rss)
		{
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			int count = rss.Length;
			StringBuilder errors = new StringBuilder();

			// -1 means "not set yet"; it takes the error buffer's current row on the first status,
			// or 0 without a buffer, and grows by one per status, so without a buffer the third
			// status is reported as row 3.
			int outputRowNumber = -1;

			for (int i = 0; i < count; i++)
			{
				WelreRio.Intuit.QuickBooks.IStatus rs = rss[i];

				int code = -1;

				// Add the row even if there are some failures, we need to populate the ErrColumns as the component is configured with
				// Error output On.
				if (cachedDirectErrOutputBuffer != null)
				{
					cachedDirectErrOutputBuffer.AddRow();
					CompositeUtils.InsertInputToOutput((object[])inputRows[i],
						componentInputColumnToBufferColumnMap,
						output,
						cachedOutputErrorColumnMap,
						cachedDirectErrOutputBuffer);
				}

				if (outputRowNumber == -1)
					outputRowNumber = cachedDirectErrOutputBuffer?.CurrentRow ?? 0;

				// Success counts one written row and copies the new Id and EditSequence when those
				// columns exist; the error code stays at -1.
				if (rs.Code == 0)
				{
					IncrementRowsWritten(1);
					int outputIdColumnIndex = (int)cachedOutputErrorColumnMap[Consts.ErrorId];
					if (outputIdColumnIndex != -1 && cachedDirectErrOutputBuffer != null)
						cachedDirectErrOutputBuffer[outputIdColumnIndex] = rs.ID;
					int outputEditSequenceIndex = (int)cachedOutputErrorColumnMap[Consts.ErrorSeq];
					if (outputEditSequenceIndex != -1 && cachedDirectErrOutputBuffer != null)
						cachedDirectErrOutputBuffer[outputEditSequenceIndex] = rs.EditSequence;
				}
				else if (rs.Severity == "Error")
				{
					// Error-severity statuses are stored with the sign flipped, so a code of 5 is
					// written as -5, keeping them apart from the positive codes written under
					// redirect.
					code = -rs.Code;
					comp.SetErrorColumn(cachedDirectErrOutputBuffer,
						(int)cachedOutputErrorColumnMap["Message"],
						rs.Message);
				}
				// Other non-zero statuses follow the input's disposition: redirect keeps the
				// positive code, fail is handled below with error statuses, and ignore leaves
				// the code at -1.
				else if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
				{
					comp.SetErrorColumn(cachedDirectErrOutputBuffer,
						(int)cachedOutputErrorColumnMap["Message"],
						rs.Message);
					code = rs.Code;
				}
				// Under the fail disposition every non-zero status, an error status included, has
				// its message collected, and the component throws after the whole batch.
				if (rs.Code != 0 && input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
					errors
						.Append(Environment.NewLine)
						.Append(String.Format("Failed in row {0}: ", outputRowNumber + 1))
						.Append(rs.Message);

				// Every status writes ErrorCode, so success rows carry -1 and redirected warnings
				// carry the positive code.
				comp.SetErrorColumn(cachedDirectErrOutputBuffer,
					(int)cachedOutputErrorColumnMap[Consts.ErrorCode],
					code);

				outputRowNumber = outputRowNumber + 1;
			}

			// Throwing only after the loop lets every row of the batch be written and every
			// failure be listed in one message.
			if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent
				&& errors.Length > 0)
				throw new Exception(errors.ToString());
		}

		#endregion

		#region InputProcessor

		/// <summary>
		/// Builds QuickBooks records from one input's buffer rows; the processor for the main input
		/// builds root records and asks its children for composite records.
		/// </summary>
		internal sealed class InputProcessor : CompositeInputProcessor
		{
			#region Members

			IObject										df;
			uint										isolationLevel;

			XmlSerializer								xmlSerializer;

			#endregion

			#region Construction

			/// <summary>
			/// The level is fixed for the run and decides which record shape NewObject returns and
			/// whether only a key is read.
			/// </summary>
			public InputProcessor(IObject o, uint il)
			{
				this.df = o;
				isolationLevel = il;
			}

			#endregion

			#region Handle Composite objects

			public IObject GetObject()
			{
				return df;
			}

			/// <summary>
			/// Parenthood is a name-prefix test: a processor whose object name is "X.Y" is a child
			/// of "X", while "XY" is not.
			/// </summary>
			protected override bool IsParentOf(CompositeProcessor ip)
			{
				return ((InputProcessor)ip).df.Name.StartsWith(df.Name + ".");
			}

			#endregion

			#region BuildRecord

			/// <summary>
			/// Chooses among three record forms: a bare key string, a record read from XML text, or
			/// a record filled field by field with child composites attached.
			/// </summary>
			protected override object BuildRecord(PipelineBuffer buffer)
			{
				object dataRow = df.NewObject(isolationLevel);

				// With level 0 (Delete, Void), or when no record object exists, the first entry
				// the Hashtable enumerates is returned as is; for Delete and Void the metadata
				// keeps only key fields.
				if (isolationLevel == 0 || dataRow == null)
				{
					foreach (DictionaryEntry de in m_colsMap)
					{
						int col = (int)de.Value;
						object value = buffer[col];

						// A missing key at level 0 fails the row, and a present one is turned into
						// the ID string that PerformInsert expects.
						if (isolationLevel == 0)
						{
							if (value == null)
								throw new Exception(Res.QbDestination.KeyNotSpecified);
							value = value.ToString();
						}
						return value;
					}
				}

				// When the XML column is mapped, the whole record comes from that text, and other
				// columns and children are not read.
				if (m_colsMap.Contains("[Xml]"))
				{
					// Created once per processor from the type of the record that NewObject
					// returned on the first XML row.
					if (xmlSerializer == null)
						xmlSerializer = new XmlSerializer(dataRow.GetType());
					string s = buffer.GetString((int)m_colsMap[Consts.Xml]);
					dataRow = xmlSerializer.Deserialize(new StringReader(s));
					return dataRow;
				}

				// Null column values are skipped, so those fields keep whatever NewObject set; a
				// failed set is wrapped with the value and column name.
				foreach (string keyId in m_colsMap.Keys)
				{
					object value = ReadColumnValue(buffer, keyId);
					if (value != null)
					{
						try
						{
							df.SetFieldValue(dataRow, keyId, value);
						}
						catch (Exception ex)
						{
							throw new Exception(String.Format(Res.Common.FailedToProcess_2P,
								value,
								keyId), ex);
						}
					}
				}

				// Each child supplies the composite records matching this root, and they are added
				// to the new record; a null result adds nothing.
				foreach (InputProcessor i in m_children)
				{
					object data = i.BuildCompositeRecords();
					if (data != null)
						i.GetObject().UpdateComposite(dataRow, String.Empty, (object[])data);
				}

				return dataRow;
			}

			#endregion
		}
		#endregion
	}
}
