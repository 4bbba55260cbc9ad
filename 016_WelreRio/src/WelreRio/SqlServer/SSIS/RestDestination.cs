/*
 * Implements an SSIS data flow destination that sends incoming rows to a REST resource as Create,
 * Update, Delete or Upsert calls and writes per-row outcomes to two outputs. At design time it
 * creates its custom properties, one main input, an error output at index 0 and a result output at
 * index 1, and derives input columns from the fields of the chosen resource and its child
 * collections. At run time PreExecute builds one InputProcessor per resource input and starts
 * ProcessRecords on its own thread; ProcessInput only enqueues buffers and joins that thread once
 * the main input is fully enqueued. ProcessRecords groups records into batches of BatchSize and
 * runs ActionOutputBatch inline or on up to MaxParallelThreads worker threads. Workers write to
 * the buffers captured in PrimeOutput under m_outputLock, and the first failure is kept in
 * m_threadException for the pipeline thread to rethrow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Data;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Destination adapter with a separate UI type; it also supplies resource names to the designer
	/// through ITableNamesProvider.
	/// </summary>
	[DtsPipelineComponent(ComponentType=ComponentType.DestinationAdapter,
		IconResource="Rest.Destination.Icon.ico",
		LocalizationType=typeof(RestDestination),
		UITypeName="WelreRio.SqlServer.SSIS.RestDestinationUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[SpecialColumn("ActionResult", false)]
	[SpecialColumn("Id", false)]
	[SpecialColumn("Description", false)]
	[SpecialColumn("Id", true)]
	[EditorBrowsable(EditorBrowsableState.Never), ComVisible(false)]
	public class RestDestination : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// The integer values 0 to 3 matter: GetTables passes 1 + the value to the connection's
		/// resource listing.
		/// </summary>
		public enum ActionTypes
		{
			Create,
			Update,
			Delete,
			Upsert
		}

		/// <summary>
		/// Names of the custom properties and result columns, plus the runtime connection name
		/// looked up in AcquireConnections.
		/// </summary>
		internal static class Consts
		{
			public const string Connection = "REST";

			public const string Action = "Action";
			public const string Resource = "DestinationResource";
			public const string ExtendMetadata = "ExtendMetadata";
			public const string BatchSize = "BatchSize";
			public const string Parameter = "Parameter";
			public const string MaxParallelThreads = "MaxParallelThreads";

			public const string ErrorCode = "ErrorCode";

			public const string IdResult = "Id";
			public const string ActionResult = "ActionResult";

			public const int MaxParallelThreadsDefault = 1;
		}

		/// <summary>
		/// Helper that reads and writes this component's properties, columns and error columns.
		/// </summary>
		private ComponentHelper m_helper;
		private WelreRio.Rest.IConnection m_connection;
		/// <summary>
		/// Cache for GetTables; m_resourceListInput is the key (connection manager ID and action)
		/// that m_resourceList was loaded for.
		/// </summary>
		private List<string> m_resourceList;
		private string m_resourceListInput = string.Empty;
		/// <summary>
		/// Maps each main-input column lineage ID to its index in the input buffer; filled in
		/// PreExecute and read when copying input rows to outputs.
		/// </summary>
		private Hashtable m_inputColumnMap;
		/// <summary>
		/// Column indexes of output 0 (the error output), keyed by column name.
		/// </summary>
		private Hashtable m_outputColumnsIndexes;
		/// <summary>
		/// Column indexes of output 1 (the result output), keyed by column name.
		/// </summary>
		private Hashtable m_outputColumnsIndexesErrors;
		/// <summary>
		/// Maps input ID to its InputProcessor; ProcessInput feeds buffers into these and
		/// ProcessRecords reads from the main one.
		/// </summary>
		private Hashtable m_inputProcessors;
		private Thread m_mainThread;
		/// <summary>
		/// First exception raised on the background or worker threads; checked by ProcessInput and
		/// ProcessRecords to stop work.
		/// </summary>
		private Exception m_threadException;
		/// <summary>
		/// Buffer of output 0 (error output) when it is attached, otherwise null and no rows are
		/// written to it.
		/// </summary>
		private PipelineBuffer m_outputBuffer;
		/// <summary>
		/// Buffer of output 1 (result output) when it is attached, otherwise null.
		/// </summary>
		private PipelineBuffer m_outputErrorBuffer;

		private delegate WelreRio.Rest.IStatus[] ActionFunc(object[] args);

		/// <summary>
		/// Threaded mode is on when MaxParallelThreads is above 1; m_availableTreads counts free
		/// worker slots and m_threadEvent is signalled each time a worker frees one.
		/// </summary>
		private bool m_useThreadedActions;
		private int m_availableTreads;
		private AutoResetEvent m_threadEvent;
		/// <summary>
		/// Workers still running; workers remove themselves on exit, so access is always under a
		/// lock on the list.
		/// </summary>
		private List<Thread> m_workingThreads;
		// guards writes to the output buffers
		private readonly object m_outputLock = new object();

		public RestDestination()
		{
			m_helper = new ComponentHelper(this);
		}

		/// <summary>
		/// Runs on every load; a component whose ProvideComponentProperties has not yet run has no
		/// custom properties and is left alone.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				m_helper.SetComponentObjectReference();

				m_helper.GetProperty(Consts.Action).TypeConverter =
					typeof(ActionTypes).AssemblyQualifiedName;
				m_helper.GetProperty(Consts.Resource).TypeConverter =
					Utils.GetTableEditor();

				try
				{
					// When setting the editor on ExtendMetadata throws, the property is created
					// instead, with an empty value stored as CDATA.
					m_helper.GetProperty(Consts.ExtendMetadata).UITypeEditor =
						Utils.GetTextEditor();
				}
				catch
				{
					ComponentMetaData.CustomPropertyCollection.New(
						Consts.ExtendMetadata,
						Res.RestDestination.ExtendMetadataDescription,
						string.Empty,
						DTSCustomPropertyExpressionType.CPET_NOTIFY,
						DTSPersistState.PS_PERSISTASCDATA
						).UITypeEditor = Utils.GetTextEditor();
				}

				m_helper.GetProperty(Consts.Parameter).UITypeEditor =
					Utils.GetTextEditor();

				// Older metadata without MaxParallelThreads gains it with the default of 1.
				if (m_helper.GetProperty(Consts.MaxParallelThreads) == null)
					ComponentMetaData.CustomPropertyCollection.New(
						Consts.MaxParallelThreads,
						Res.RestDestination.MaxParallelThreadsDescription,
						Consts.MaxParallelThreadsDefault,
						DTSCustomPropertyExpressionType.CPET_NOTIFY
						, DTSPersistState.PS_DEFAULT);

				// get error outputs
				int errorOutputId = -1;
				// SynchronousInputID 0 makes the error output asynchronous, so rows are added to
				// it from the processing threads instead of flowing through with the input.
				int errorOutputIndex = -1;
				base.GetErrorOutputInfo(ref errorOutputId, ref errorOutputIndex);
				IDTSOutput100 errorOutput = ComponentMetaData.OutputCollection.GetObjectByID(errorOutputId);
				errorOutput.SynchronousInputID = 0;
				errorOutput.ExclusionGroup = 0;

				// Metadata that lacks the result output gets it added and its columns synced with
				// the main input.
				if (ComponentMetaData.OutputCollection.FindByName(Res.RestDestination.ResultOutput) == null)
				{
					AddResultOutput();
					CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 1);
				}
			}
			catch (ApplicationException ex)
			{
				// Only ApplicationException is reported and turned into an HRESULT failure; any
				// other exception is ignored and initialization simply stops at that point.
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Does no row work itself: it hands the buffer to the InputProcessor of that input, where
		/// ProcessRecords picks it up on the background thread.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			try
			{
				// A failure already recorded by the background thread stops the pipeline before
				// more buffers are queued.
				CompositeUtils.RethrowProcessingExceptionIfAny(m_threadException);

				((InputProcessor)m_inputProcessors[inputID]).EnqueueBuffer(
					ComponentMetaData, buffer
					);

				// Once the main input's last buffer is queued, waits for ProcessRecords to finish
				// so every output row and end-of-rowset is written before returning, then surfaces
				// any failure it hit.
				if (((InputProcessor)m_inputProcessors[MainInput.ID]).WereAllBuffersEnqueued())
				{
					m_mainThread.Join();
					CompositeUtils.RethrowProcessingExceptionIfAny(m_threadException);
				}
			}
			catch (Exception ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });

				ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, new object[] { ComponentMetaData.IdentificationString });
				throw new PipelineComponentHResultException(-1071607559);
			}
		}

		/// <summary>
		/// Captures the buffers of attached outputs; an unattached output leaves its field null,
		/// and every writer checks for null before adding rows.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			IDTSOutput100 resultOutput = ComponentMetaData.OutputCollection[0];
			if (resultOutput.IsAttached)
				m_outputBuffer = buffers[Array.IndexOf(outputIDs, resultOutput.ID)];

			IDTSOutput100 resultOutputErrors = ComponentMetaData.OutputCollection[1];
			if (resultOutputErrors.IsAttached)
				m_outputErrorBuffer = buffers[Array.IndexOf(outputIDs, resultOutputErrors.ID)];
		}

		/// <summary>
		/// Checks run in order and stop at the first problem: license, base checks, exactly two
		/// outputs, an error output, a non-empty Resource, external metadata when connected, then
		/// the shared destination checks.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			m_helper.VerifyLicensed();

			DTSValidationStatus status = base.Validate();

			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			if (ComponentMetaData.OutputCollection.Count != 2)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 2 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			int dummy1 = -1, dummy2 = -1;
			if (!GetErrorOutputInfo(ref dummy1, ref dummy2))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-939524088, out cancel, new object[] { MainInput.ID });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (string.IsNullOrEmpty(Resource))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.RestDestination.ResourceNotSpecified });
				return DTSValidationStatus.VS_ISBROKEN;
			}

			if (m_connection != null)
			{
				// With a live connection and no external metadata columns on the main input, the
				// designer is asked to refresh metadata.
				if (ComponentMetaData.ValidateExternalMetadata)
				{
					if (ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
						return DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}
			}

			// GetInputParent lets the shared validation map each child input to its parent input.
			return CompositeUtils.DestinationValidate(this, GetInputParent);
		}

		public override void PreExecute()
		{
			base.PreExecute();

			IDTSInput100 input = MainInput;

			// Input column indexes keyed by input name (or resource name); each InputProcessor
			// gets the set for its input.
			Hashtable inputsColumns = m_helper.GetInputColumnsIndex();

			m_inputColumnMap = new Hashtable();

			foreach (IDTSInputColumn100 inputColumn in input.InputColumnCollection)
			{
				m_inputColumnMap[inputColumn.LineageID] = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
			}

			m_inputProcessors = new Hashtable();

			// Needs an acquired connection: GetResourceList and GetResourceManager both go through
			// m_connection.
			foreach (string resourceName in GetResourceList())
			{
				// Matches the naming in ReinitializeMetaData: a lone input keeps the fixed input
				// name, otherwise inputs are named after their resource.
				string inputName = ComponentMetaData.InputCollection.Count == 1 ?
					Res.RestDestination.InputName :
					Utils.GetObjectName(resourceName);

				IDTSInput100 input2 = null;

				try
				{
					input2 = ComponentMetaData.InputCollection[inputName];
				}
				catch
				{
					// could happen if there is dymanic input
					continue;
				}

				// Two resources can resolve to the same input; only the first gets a processor.
				if (m_inputProcessors.Contains(input2.ID))
					continue;

				Hashtable cols = (Hashtable)inputsColumns[inputName];

				// Column sets are looked up by input name first, then by resource name; an input
				// with neither is skipped.
				if (cols == null)
				{
					cols = (Hashtable)inputsColumns[resourceName];
					if (cols == null)
						continue;
				}

				InputProcessor proc = new InputProcessor(GetResourceManager(resourceName));
				proc.SetColumns(cols);

				m_inputProcessors[input2.ID] = proc;
			}

			// Links child processors to their parents so BuildRecord can fill composites.
			CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_inputProcessors);

			m_outputColumnsIndexes = m_helper.GetOutputColumnsIndexes(0);

			m_outputColumnsIndexesErrors = m_helper.GetOutputColumnsIndexes(1);

			// We need own thread because we need to read data nonstop from main input.
			m_mainThread = new Thread(ProcessRecords);
			// Started last because ProcessRecords reads every map built above.
			m_mainThread.Start();
		}

		public override void PostExecute()
		{
			// The null-conditional covers a run where PreExecute did not build the processors; all
			// per-run state is cleared afterwards so nothing leaks into the next execution.
			CompositeUtils.CompleteProcessing(m_mainThread, m_inputProcessors?.Values);

			base.PostExecute();

			m_inputProcessors = null;
			m_inputColumnMap = null;
			m_outputColumnsIndexes = null;
			m_outputColumnsIndexesErrors = null;
			m_outputBuffer = null;
			m_outputErrorBuffer = null;
		}

		public override void AcquireConnections(object transaction)
		{
			WelreRio.Rest.ResourceManager.LoadInteractiveMode(base.VariableDispenser);

			// A second acquire without a release is an error.
			if (m_connection != null)
			{
				bool cancel;
				ErrorSupport.FireError(-1071636470, out cancel);
				throw new PipelineComponentHResultException(-1071636470);
			}

			IDTSRuntimeConnection100 runtimeConnection;

			try
			{
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.Connection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Consts.Connection });
				throw new PipelineComponentHResultException(-1071611878);
			}

			IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;

			if (connectionManager == null)
			{
				// Connection is linked but does not exist.
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { runtimeConnection.ConnectionManagerID });
				throw new PipelineComponentHResultException(-1071611877);
			}

			// Increase connection limits
			if (ServicePointManager.DefaultConnectionLimit < MaxParallelThreads)
				ServicePointManager.DefaultConnectionLimit = MaxParallelThreads;

			// Disable Nagle's algorithm
			ServicePointManager.UseNagleAlgorithm = false;

			try
			{
				// m_connection is set only after Connect succeeds; failures go to the helper
				// instead.
				WelreRio.Rest.IConnection connection = (WelreRio.Rest.IConnection)connectionManager.AcquireConnection(null);

				connection.Connect();

				m_connection = connection;
			}
			catch (Exception ex)
			{
				m_helper.HandleAcquireConnectionError(ex);
			}
		}

		public override void ReleaseConnections()
		{
			// Clearing the field lets AcquireConnections run again later.
			if (m_connection != null)
			{
				m_connection.Close();
				m_connection = null;
			}
		}

		/// <summary>
		/// Rebuilds the component from scratch: properties with defaults (Create, BatchSize 200,
		/// MaxParallelThreads 1), the main input, then the error output at index 0 and the result
		/// output at index 1, an order the rest of the class relies on.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			RemoveAllInputsOutputsAndCustomProperties();
			ComponentMetaData.ValidateExternalMetadata = true;

			m_helper.SetDescriptionAndContactInfo(Res.RestDestination.Description);
			m_helper.SetRuntimeConnection(Consts.Connection, Res.RestDestination.ConnectionDescription);
			m_helper.SetComponentObjectReference();

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.Action,
				Res.RestDestination.ActionDescription,
				ActionTypes.Create,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.Resource,
				Res.RestDestination.ResourceDescription,
				string.Empty,
				DTSCustomPropertyExpressionType.CPET_NOTIFY,
				DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.ExtendMetadata,
				Res.RestDestination.ExtendMetadataDescription,
				string.Empty,
				DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_PERSISTASCDATA
				).UITypeEditor = Utils.GetTextEditor();

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.BatchSize,
				Res.RestDestination.BatchSizeDescription,
				200,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT);

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.Parameter,
				Res.RestDestination.ParameterDescription,
				string.Empty,
				DTSCustomPropertyExpressionType.CPET_NOTIFY,
				DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.MaxParallelThreads,
				Res.RestDestination.MaxParallelThreadsDescription,
				Consts.MaxParallelThreadsDefault,
				DTSCustomPropertyExpressionType.CPET_NOTIFY,
				DTSPersistState.PS_DEFAULT);

			// main input
			IDTSInput100 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.RestDestination.InputName;
			// Marks the input as having side effects so the engine keeps the component even when
			// no output is used.
			input.HasSideEffects = true;
			input.ExternalMetadataColumnCollection.IsUsed = true;
			input.ErrorOrTruncationOperation = Res.Common.Operation_Conversion;
			// Failing rows fail the component unless the user changes the disposition.
			input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;

			ComponentMetaData.UsesDispositions = true;

			AddErrorOutput(Res.RestDestination.ErrorOutput, 0, 0);
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			m_helper.AddErrorDescriptionToErrorOutput(output);

			AddResultOutput();
		}

		/// <summary>
		/// Rebuilds input columns from the resource fields; needs both a Resource and a live
		/// connection, and throws when the resource yields no input definitions.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			if (String.IsNullOrEmpty(Resource))
			{
				throw new PipelineComponentHResultException(
					Res.RestDestination.ResourceNotSpecified,
					-1071628250);
			}

			if (m_connection == null)
				throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata,
					-1071628250);

			List<InputDefinition> inputs = CompositeMetaData;

			if (inputs.Count == 0)
				throw new Exception(Res.RestDestination.EmptyMetadataError);

			string inputName = inputs[0].Name;

			// Temporarily gives the first definition the current main input name so the refresh
			// matches it to the existing main input rather than creating a new one.
			inputs[0].Name = MainInput.Name;

			m_helper.RefreshExternalColumns(inputs, false);

			// With child inputs the main input keeps the resource-derived name; alone it gets the
			// fixed input name, as PreExecute expects.
			MainInput.Name = inputs.Count > 1 ? inputName : Res.RestDestination.InputName;

			CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);

			CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);

			CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 1);

			CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 1);
		}


		private IDTSInput100 MainInput
		{
			get
			{
				return ComponentMetaData.InputCollection[0];
			}
		}

		/// <summary>
		/// Builds one input definition per resource in sorted order; composite resources are
		/// dropped for Delete, and composite ones that end up with no writable fields are dropped
		/// too.
		/// </summary>
		private List<InputDefinition> CompositeMetaData
		{
			get
			{
				string[] resources = GetResourceList();

				Array.Sort(resources);

				List<InputDefinition> inputs = new List<InputDefinition>();

				// Read once so every resource in the list is judged by the same action.
				ActionTypes action = Action;

				foreach (string resource in resources)
				{
					WelreRio.Rest.IResourceManager resourceManager = GetResourceManager(resource);

					if (!string.IsNullOrEmpty(resourceManager.Composite))
					{
						if (action == ActionTypes.Delete)
							continue;
					}

					WelreRio.Rest.IField[] cozyFields = resourceManager.GetFields();

					InputDefinition input = new InputDefinition();
					input.Name = Utils.GetObjectName(resource);
					input.HasSideEffects = true;

					List<RefreshColumn> fields = new List<RefreshColumn>();

					foreach (WelreRio.Rest.IField cozyField in cozyFields)
					{
						// Fields named MARK_FOR_REMOVAL never become columns.
						if (cozyField.Name == WelreRio.Rest.ResourceManager.MARK_FOR_REMOVAL)
							continue;

						// Every known action skips read-only fields; an action value outside the
						// enum throws.
						switch (action)
						{
							case ActionTypes.Create:
								if (cozyField.ReadOnly)
									continue;
								break;
							case ActionTypes.Update:
								if (cozyField.ReadOnly)
									continue;
								break;
							case ActionTypes.Delete:
								if (cozyField.ReadOnly)
									continue;
								break;
							case ActionTypes.Upsert:
								if (cozyField.ReadOnly)
									continue;
								break;
							default:
								throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
						}

						// Single-byte text columns get code page 1252; other types get 0.
						bool isTextColumn =
							cozyField.FieldType == (int)DataType.DT_STR ||
							cozyField.FieldType == (int)DataType.DT_TEXT;

						fields.Add(new RefreshColumn()
						{
							Name = cozyField.Id,
							DataType = (DataType)cozyField.FieldType,
							Length = cozyField.Length,
							Precision = cozyField.Precision,
							Scale = cozyField.Scale,
							CodePage = isTextColumn ? 1252 : 0
						});
					}

					input.Columns = fields;

					if (!string.IsNullOrEmpty(resourceManager.Composite))
					{
						if (fields.Count == 0)
							continue;
					}

					inputs.Add(input);
				}

				return inputs;
			}
		}

		/// <summary>
		/// Adds output 1 with an Id column (WSTR 250) and an ActionResult column (WSTR 4000).
		/// </summary>
		private void AddResultOutput()
		{
			IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
			output.Name = Res.RestDestination.ResultOutput;

			IDTSOutputColumn100 output_id = output.OutputColumnCollection.New();
			output_id.Name = Consts.IdResult;
			output_id.SetDataTypeProperties(DataType.DT_WSTR, 250, 0, 0, 0);

			IDTSOutputColumn100 output_ar = output.OutputColumnCollection.New();
			output_ar.Name = Consts.ActionResult;
			output_ar.SetDataTypeProperties(DataType.DT_WSTR, 4000, 0, 0, 0);

			m_helper.AddDescriptionToResultOutput(output);
		}

		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);

			// Output columns mirror the main input columns, so both outputs are resynced only when
			// the main input changes.
			if (inputID == MainInput.ID)
			{
				CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);
				CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 1);
			}

			ComponentHelper.AssignExternalMetadataColumnID(ComponentMetaData.InputCollection.GetObjectByID(inputID));
		}

		public override void OnInputPathDetached(int inputID)
		{
			base.OnInputPathDetached(inputID);

			// Output columns copied from the detached main input are removed from both outputs.
			if (inputID == MainInput.ID)
			{
				CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
				CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 1);
			}

			ComponentHelper.RemoveAllInputColumns(
				ComponentMetaData.InputCollection.GetObjectByID(inputID));
		}

		/// <summary>
		/// Background thread body: pulls root records from the main processor, batches them and
		/// sends each batch, then always ends both output rowsets so downstream components finish.
		/// </summary>
		private void ProcessRecords()
		{
			IDTSInput100 input = MainInput;
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			InputProcessor proc = (InputProcessor)m_inputProcessors[input.ID];

			ArrayList inputRows = new ArrayList();
			ArrayList records = new ArrayList();
			int batchSize = BatchSize;

			// Worker slots start at MaxParallelThreads; threaded mode needs more than one.
			m_availableTreads = MaxParallelThreads;
			m_useThreadedActions = m_availableTreads > 1;

			if (m_useThreadedActions)
			{
				m_threadEvent = new AutoResetEvent(false);
				m_workingThreads = new List<Thread>();
			}

			try
			{
				// Advances through the rows queued by ProcessInput on the pipeline thread.
				while (proc.NextInput())
				{
					object[] inputRow = proc.GetInputData();

					object record = null;

					try
					{
						record = proc.BuildRootRecord();
					}
					catch (Exception ex)
					{
						// Flush all streams to be sure nothing is blocked
						proc.FlushCompositeInputsAfterFailure();

						// With RD_FailComponent the rethrow reaches the outer catch and ends
						// processing; RD_IgnoreFailure drops the row; RD_RedirectRow writes it to
						// output 0, when attached, with the exception text and ErrorCode 1.
						switch (input.ErrorRowDisposition)
						{
							case DTSRowDisposition.RD_FailComponent:
								throw;
							case DTSRowDisposition.RD_IgnoreFailure:
								continue;
							case DTSRowDisposition.RD_RedirectRow:
								if (m_outputBuffer != null)
								lock (m_outputLock)
								{
									m_outputBuffer.AddRow();

									CompositeUtils.InsertInputToOutput(inputRow, m_inputColumnMap,
										output, m_outputColumnsIndexes, m_outputBuffer);

									m_helper.SetErrorColumn(m_outputBuffer, (int)m_outputColumnsIndexes[Consts.ActionResult],
										ex.ToString());

									m_helper.SetErrorColumn(m_outputBuffer, (int)m_outputColumnsIndexes[Consts.ErrorCode],
										1);
								}
								continue;
						}
					}

					inputRows.Add(inputRow);
					records.Add(record);

					// Stops reading once a worker has reported a failure.
					if (m_threadException != null)
						break;

					// With BatchSize 200 and 450 rows, batches go out after rows 200 and 400, and
					// the last 50 are sent after the loop.
					if (records.Count >= batchSize)
					{
						ActionOutputBatch(ref inputRows, ref records);
					}
				}

				// Sends the last partial batch unless a failure was recorded.
				if (m_threadException == null)
					ActionOutputBatch(ref inputRows, ref records);

				if (m_threadException == null)
					ActionOutputBatch(ref inputRows, ref records);

				if (m_useThreadedActions)
				{
					// Wait for all threads to finish
					List<Thread> ThreadListCopy;
					// Works on a copy because finishing workers remove themselves from the list;
					// Join on a finished thread returns at once.
					lock (m_workingThreads)
					{
						ThreadListCopy = new List<Thread>(m_workingThreads);
					}

					foreach (Thread thread in ThreadListCopy)
					{
						thread.Join();
					}

					if (m_threadException != null)
						proc.Finish(m_threadException);
				}
			}
			catch (Exception ex)
			{
				// Recorded so ProcessInput rethrows it on the pipeline thread.
				m_threadException = ex;
				proc.Finish(ex);
			}

			// Flush output buffers if any
			if (m_outputBuffer != null)
				m_outputBuffer.SetEndOfRowset();

			if (m_outputErrorBuffer != null)
				m_outputErrorBuffer.SetEndOfRowset();
		}

		/// <summary>
		/// In threaded mode the caller's lists are handed to a worker and replaced with new ones,
		/// so the worker owns its batch; inline, the lists are processed and then cleared for
		/// reuse.
		/// </summary>
		private void ActionOutputBatch(ref ArrayList inputRows, ref ArrayList records)
		{
			if (m_useThreadedActions)
			{
				// Blocks while all slots are busy; each finishing worker frees a slot and signals
				// the event. With MaxParallelThreads 3 a fourth batch waits until one of three
				// running batches finishes.
				while (m_availableTreads <= 0)
				{
					m_threadEvent.WaitOne();
				}

				Interlocked.Decrement(ref m_availableTreads);

				Thread thread = new Thread(ActionOutputBatchThread);

				lock (m_workingThreads)
				{
					m_workingThreads.Add(thread);
				}

				thread.Start(new RecordsInfo
				{
					InputRows = inputRows,
					Records = records
				});
				inputRows = new ArrayList();
				records = new ArrayList();
			}
			else
			{
				ActionOutputBatch(inputRows, records);
				inputRows.Clear();
				records.Clear();
			}
		}

		/// <summary>
		/// Sends all records of a batch in one call and matches the returned statuses to input rows
		/// by position, so statuses[i] describes inputRows[i].
		/// </summary>
		private void ActionOutputBatch(ArrayList inputRows, ArrayList records)
		{
			IDTSInput100 input = MainInput;

			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			IDTSOutput100 resultOutput = ComponentMetaData.OutputCollection[1];

			InputProcessor proc = (InputProcessor)m_inputProcessors[input.ID];

			WelreRio.Rest.IResourceManager resourceManager = proc.GetResourceManager();

			object[] array = records.ToArray();

			ActionFunc actionFunc = GetActionFunc(resourceManager);

			// The REST call runs outside m_outputLock, so worker threads can have calls in flight
			// at the same time.
			WelreRio.Rest.IStatus[] statuses = actionFunc(array);

			int count = statuses.Length;

			StringBuilder failLog = new StringBuilder();
			int rowNumber = -1;

			// -1 when output 0 has no Id column.
			int outputIdOrdinal = m_outputColumnsIndexes[Consts.IdResult] == null ? -1 : (int)m_outputColumnsIndexes[Consts.IdResult];

			// The whole status loop is locked so one batch's AddRow and column writes are not
			// interleaved with another worker's rows.
			lock (m_outputLock)
			for (int i = 0; i < count; i++)
			{
				WelreRio.Rest.IStatus status = statuses[i];

				int errorCode = -1;

				// A row goes to output 0 when its action failed, or for every row when output 0
				// has an Id column.
				if ((m_outputBuffer != null) && (status.Code != 0 || outputIdOrdinal != -1))
				{
					m_outputBuffer.AddRow();

					CompositeUtils.InsertInputToOutput((object[])inputRows[i], m_inputColumnMap, output,
							m_outputColumnsIndexes, m_outputBuffer);
					
					if (rowNumber == -1)
						rowNumber = m_outputBuffer.CurrentRow;
				}
				else
				{
					if (rowNumber == -1)
						rowNumber = 0;
				}

				if (status.Code == 0)
				{
					// Successful rows are counted as written, and output 0 gets the returned ID
					// and any message.
					IncrementRowsWritten(1);

					if (outputIdOrdinal != -1 && m_outputBuffer != null)
					{
						m_outputBuffer[outputIdOrdinal] = status.ID;

						if (!string.IsNullOrEmpty(status.Message))
						{
							m_helper.SetErrorColumn(m_outputBuffer, (int)m_outputColumnsIndexes[Consts.ActionResult],
								status.Message);
						}
					}

					// prepare data for result output
					if (m_outputErrorBuffer != null)
					{
						m_outputErrorBuffer.AddRow();

						CompositeUtils.InsertInputToOutput((object[])inputRows[i], m_inputColumnMap, resultOutput,
							m_outputColumnsIndexesErrors, m_outputErrorBuffer);

						int id = m_outputColumnsIndexesErrors[Consts.IdResult] == null ? -1 : (int)m_outputColumnsIndexesErrors[Consts.IdResult];
						if (id != -1)
							m_outputErrorBuffer[id] = status.ID;

						int index = m_outputColumnsIndexesErrors[Consts.ActionResult] == null ? -1 : (int)m_outputColumnsIndexesErrors[Consts.ActionResult];
						if (index != -1)
						{
							// The raw result is turned into text with the connection's script
							// engine, so this cast needs m_connection to be the concrete
							// connection type.
							string value = JavaScriptUtils.GetValueAsString(((WelreRio.Rest.Connection)m_connection).Engine, status.Result, null, null);
							m_helper.SetErrorColumn(m_outputErrorBuffer, index, value);
						}

						if (!string.IsNullOrEmpty(status.Message))
						{
							// Messages on successful rows go to a column named by the result
							// output name followed by "[Message]", when that column exists.
							int messageIndex = m_outputColumnsIndexesErrors[Res.RestDestination.ResultOutputErrors + "[Message]"] == null ? -1 : (int)m_outputColumnsIndexesErrors[Res.RestDestination.ResultOutputErrors + "[Message]"];
							if (messageIndex != -1)
								m_helper.SetErrorColumn(m_outputErrorBuffer, messageIndex, status.Message);
						}
					}
				}
				else
				{
					string message = status.Message;

					switch (input.ErrorRowDisposition)
					{
						// Failures are collected and thrown once after the loop, so every failing
						// row in the batch is reported; with RD_IgnoreFailure nothing is recorded
						// and the ErrorCode stays -1.
						case DTSRowDisposition.RD_FailComponent:
							failLog.Append(Environment.NewLine)
								.Append(string.Format("Failed on line {0}. Reason = ", rowNumber + 1))
								.Append(message);
							break;
						case DTSRowDisposition.RD_RedirectRow:
							if (m_outputBuffer != null)
								m_helper.SetErrorColumn(m_outputBuffer, (int)m_outputColumnsIndexes[Consts.ActionResult],
									message);
							errorCode = status.Code;
							break;
					}
				}

				// Every row added to output 0 gets an ErrorCode: the status code when redirected,
				// otherwise -1.
				if (m_outputBuffer != null)
				{
					if (status.Code != 0 || outputIdOrdinal != -1)
					{
						m_helper.SetErrorColumn(m_outputBuffer, (int)m_outputColumnsIndexes[Consts.ErrorCode],
							errorCode);
					}
				}

				rowNumber++;
			}

			if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && failLog.Length > 0)
				throw new Exception(failLog.ToString());
		}

		/// <summary>
		/// Splits the variable-resolved Parameter property into the array the resource manager
		/// takes.
		/// </summary>
		private string[] GetParameters()
		{
			return WelreRio.Rest.Connection.GetParametersArray(this.Parameter);
		}

		/// <summary>
		/// Configures a manager with this component's logger, locale, ExtendMetadata and
		/// parameters; requires an acquired connection.
		/// </summary>
		private WelreRio.Rest.IResourceManager GetResourceManager(string resource)
		{
			WelreRio.Rest.IResourceManager manager = m_connection.GetResourceManager(resource);

			WelreRio.Rest.ResourceManager resManager;
			if ((resManager = manager as WelreRio.Rest.ResourceManager) != null)
				resManager.CreateComponentLogger(ComponentMetaData);

			manager.LocaleID = ComponentMetaData.LocaleID;
			manager.ExtendMetadata = ExtendMetadata;

			manager.SetParameters(GetParameters());

			return manager;
		}

		/// <summary>
		/// Returns the main resource followed by its collections; the chosen action is invoked with
		/// a null argument before the collections are read.
		/// </summary>
		private string[] GetResourceList()
		{
			ArrayList list = new ArrayList();

			string resource = this.Resource;

			list.Add(resource);

			WelreRio.Rest.IResourceManager resourceManager = GetResourceManager(resource);

			ActionFunc actionFunc = GetActionFunc(resourceManager);

			actionFunc(null);

			list.AddRange(resourceManager.GetCollections());

			return (string[])list.ToArray(typeof(string));
		}

		/// <summary>
		/// Maps the Action property to the matching manager method; a value outside the enum
		/// throws.
		/// </summary>
		private ActionFunc GetActionFunc(WelreRio.Rest.IResourceManager resourceManager)
		{
			ActionFunc actionFunc = null;

			switch (this.Action)
			{
				case ActionTypes.Create:
					actionFunc = new ActionFunc(resourceManager.Create);
					break;
				case ActionTypes.Update:
					actionFunc = new ActionFunc(resourceManager.Update);
					break;
				case ActionTypes.Delete:
					actionFunc = new ActionFunc(resourceManager.Delete);
					break;
				case ActionTypes.Upsert:
					actionFunc = new ActionFunc(resourceManager.Upsert);
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, this.Action));
			}
			return actionFunc;
		}

		/// <summary>
		/// Finds the parent input of a dotted input name by dropping the last segment until an
		/// input with that name exists. For "A.B.C" it tries "A.B", then "A"; when neither exists
		/// it returns "A". The main input's own name returns itself.
		/// </summary>
		private string GetInputParent(string inputName)
		{
			if (ComponentMetaData.InputCollection[0].Name == inputName)
				return inputName;

			// Lazy solution. Dot is reserved here only.
			string parent = inputName; // input for which we search for parents
			int k = parent.LastIndexOf('.');
			while (k != -1)
			{
				parent = parent.Substring(0, k);
				try
				{
					// The indexer throwing is how a missing input is detected.
					IDTSInput100 parentInput = ComponentMetaData.InputCollection[parent];
				}
				catch
				{
					k = parent.LastIndexOf('.');
					continue;
				}

				break;
			}

			return parent;
		}

		/// <summary>
		/// Worker body; only the first failure is kept, and the slot is always freed and signalled
		/// so ActionOutputBatch never waits forever.
		/// </summary>
		void ActionOutputBatchThread(object objRecords)
		{
			try
			{
				RecordsInfo info = objRecords as RecordsInfo;
				ActionOutputBatch(info.InputRows, info.Records);
			}
			catch (Exception ex)
			{
				if (m_threadException == null)
					m_threadException = ex;
			}

			Interlocked.Increment(ref m_availableTreads);
			m_threadEvent.Set();

			lock (m_workingThreads)
			{
				m_workingThreads.Remove(Thread.CurrentThread);
			}
		}

		/// <summary>
		/// Carries one batch's input rows and records to a worker thread as the single Thread.Start
		/// argument.
		/// </summary>
		private sealed class RecordsInfo
		{
			public ArrayList InputRows
			{
				get { return m_inputRows; }
				set { m_inputRows = value; }
			}
			public ArrayList Records
			{
				get { return m_records; }
				set { m_records = value; }
			}

			private ArrayList m_inputRows;
			private ArrayList m_records;
		}

		#region Overrides of PipelineComponent

		[Browsable(false)]
		public static string ComponentDescription { get { return Res.RestDestination.Description; } }
		[Browsable(false)]
		public static string ComponentDisplayName { get { return Res.RestDestination.DisplayName; } }

		#endregion

		#region Implementation of ITableNamesProvider

		/// <summary>
		/// Caches by connection manager ID and action, so repeat calls with both unchanged reuse
		/// the list without a round trip.
		/// </summary>
		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager)
		{
			string resourceListInput = string.Format(@"Connection={0}\nAction={1}",
				ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID, Action);

			if (resourceListInput == m_resourceListInput)
				return m_resourceList.ToArray();

			List<string> resourceList = new List<string>();

			// Uses its own connection, closed in the finally, independent of m_connection.
			WelreRio.Rest.IConnection connection = (WelreRio.Rest.IConnection)connectionManager.AcquireConnection(null);
			connection.Connect();
			try
			{
				// The listing kind is 1 plus the action, so Create asks for 1 and Upsert for 4;
				// the cache is updated only after a successful load.
				resourceList.AddRange(connection.GetResourceList(1U + (uint)Action));
				resourceList.Sort();
				m_resourceList = resourceList;
				m_resourceListInput = resourceListInput;
			}
			finally
			{
				connection.Close();
			}

			return resourceList.ToArray();
		}

		#endregion

		#region Overrides of PipelineComponent

		/// <summary>
		/// Inputs, outputs and output columns are fixed by this component; each structural edit
		/// fires an error and throws.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611890, out cancel);
			throw new PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611888, out cancel);
			throw new PipelineComponentHResultException(-1071611888);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611889, out cancel);
			throw new PipelineComponentHResultException(-1071611889);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611887, out cancel);
			throw new PipelineComponentHResultException(-1071611887);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611879, out cancel);
			throw new PipelineComponentHResultException(-1071611879);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611880, out cancel);
			throw new PipelineComponentHResultException(-1071611880);
		}

		/// <summary>
		/// Data type changes to existing output columns are allowed and applied directly.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#endregion

		#region Properties

		internal ActionTypes Action
		{
			// Throws if the stored value is not an ActionTypes value.
			get { return (ActionTypes)m_helper.GetProperty(Consts.Action).Value; }
		}

		internal string Resource
		{
			// Empty string when unset.
			get { return m_helper.GetPropertyAsString(Consts.Resource, string.Empty); }
		}

		internal string ExtendMetadata
		{
			get { return m_helper.GetPropertyAsString(Consts.ExtendMetadata, string.Empty); }
		}

		internal int BatchSize
		{
			get { return (int)(m_helper.GetProperty(Consts.BatchSize)).Value; }
		}

		internal string Parameter
		{
			get
			{
				// Variable placeholders in the parameter text are replaced with their values,
				// escaped for REST parameters.
				string parameter = (m_helper.GetProperty(Consts.Parameter)).Value.ToString();
				return VariablesPlaceholdersHelper.ReplaceValues(parameter, this, null, null, WelreRio.Rest.Connection.EscapeRestParameterVariable(parameter));
			}
		}

		internal int MaxParallelThreads
		{
			get { return (int)(m_helper.GetProperty(Consts.MaxParallelThreads)).Value; }
		}
		#endregion
		#region InputProcessor

		/// <summary>
		/// Turns rows of one resource input into resource objects; children built from child inputs
		/// are attached to each root record as composites.
		/// </summary>
		internal sealed class InputProcessor : CompositeInputProcessor
		{
			WelreRio.Rest.IResourceManager m_resourceManager;

			public InputProcessor(WelreRio.Rest.IResourceManager resourceManager)
			{
				m_resourceManager = resourceManager;
			}

			public WelreRio.Rest.IResourceManager GetResourceManager()
			{
				return m_resourceManager;
			}

			protected override bool IsParentOf(CompositeProcessor child)
			{
				// A child is any resource whose name starts with this name plus a dot, so "Orders"
				// is parent of "Orders.Lines" but not of "OrdersArchive".
				return ((InputProcessor)child).m_resourceManager.Name.StartsWith(
					m_resourceManager.Name + ".");
			}

			protected override object BuildRecord(PipelineBuffer buffer)
			{
				// Fields are set in the ordered list order of the column map; a failing set is
				// rethrown with the value and field ID.
				object record = m_resourceManager.NewResource();

				// first get record column data

				foreach (string fieldId in ((DualHashtable)m_colsMap).OrderedList)
				{
					object fieldValue = ReadColumnValue(buffer, fieldId);

					try
					{
						m_resourceManager.SetFieldValue(record, fieldId, fieldValue);
					}
					catch (Exception ex)
					{
						throw new Exception(string.Format(Res.Common.FailedToProcess_2P, fieldValue, fieldId), ex);
					}
				}

				// build composites for this record if any

				foreach (InputProcessor child in m_children)
				{
					object childRecords = child.BuildCompositeRecords();
					if (childRecords != null)
					{
						child.GetResourceManager().UpdateComposite(record, (object[])childRecords);
					}
				}

				return record;
			}

			/// <summary>
			/// DBNull becomes null; text and ntext blobs become strings, and other blobs are passed
			/// on as streams for the resource manager to handle.
			/// </summary>
			protected override object ReadColumnValue(PipelineBuffer buffer, int columnIndex)
			{
				if (buffer.IsDbNull(columnIndex))
					return null;

				object value = buffer[columnIndex];

				// Let dynamic inputs to stay streams.
				// We handle(export) them in ResourceManager implementation.
				if (value is BlobColumn)
				{
					// Convert text blobs to string.
					BlobColumn blob = (BlobColumn)value;

					if (blob.ColumnInfo.DataType == DataType.DT_NTEXT ||
						blob.ColumnInfo.DataType == DataType.DT_TEXT)
					{
						value = buffer.GetString(columnIndex);
					}
					else
					{
						value = new BlobStream(blob);
					}
				}

				return value;
			}
		}
		#endregion
	}
}
