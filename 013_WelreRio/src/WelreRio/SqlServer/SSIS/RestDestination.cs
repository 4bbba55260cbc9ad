using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Net;
using System.Threading;
using System.Data;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;

using LIBDataType=Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// REST Destination.
	/// </summary>
    [SpecialColumn(Consts.IdResult, false)]
    [SpecialColumn("Description", false)]
    [SpecialColumn(Consts.IdResult, true)]
	[SpecialColumn(Consts.ActionResult, false)]
    [DtsPipelineComponent(
		ComponentType = ComponentType.DestinationAdapter,
		IconResource = "Rest.Destination.Icon.ico",
		LocalizationType = typeof(RestDestination),
		UITypeName = "WelreRio.SqlServer.SSIS.RestDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class RestDestination: PipelineComponentEx, ITableNamesProvider
	{
		#region Variables

		// component helper
		private ComponentHelper m_helper;
		// REST connection
		private WelreRio.Rest.IConnection m_restConnection = null;
		// resource names cache
		private List<string> m_resourcesCache;
		private string m_resourcesCacheKey = string.Empty;

		// column to input map
		private Hashtable m_inputColumnMap;
		// input to processor map
		private Hashtable m_colNameInputProcessors;
		// error column index
		private Hashtable m_errorColumnIndexes;
		// result column index
		private Hashtable m_resultColumnIndexes;


		// background thread
		private Thread m_thread;
		// processing exception
		private Exception m_processingException;
		// id output buffer
		private PipelineBuffer m_idBuffer;
		// result output buffer
		private PipelineBuffer m_resultBuffer;

		// parallel process support
		private bool m_parallelMode;
		private int m_currentBatch;
		private AutoResetEvent m_are;
		private List<Thread> m_threadsList;
		// guards writes to the output buffers
		private readonly object m_outputLock = new object();

		private const string PERFCOUNTER = "PerfCounter";

		#endregion

		#region Construction

		/// <summary>
		/// Contructs REST Destination instance.
		/// </summary>
		public RestDestination() : base()
		{
            m_helper = new ComponentHelper(this);
		}
		#endregion

		#region IDTSComponentMetaData90 Members

		/// <summary>
		/// Called when the component is initialized in the designer.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			// return if custom properties were not set yet
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

            try
            {
                m_helper.SetComponentObjectReference();

                // adjust existing properties
                m_helper.GetProperty(Consts.Action).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

                m_helper.GetProperty(Consts.Resource).TypeConverter = Utils.GetTableEditor();
                // Packages saved before ExtendMetadata existed do not have the property, so a
                // failed lookup adds it instead.
                try { m_helper.GetProperty(Consts.ExtendMetadata).UITypeEditor = Utils.GetTextEditor(); }
                catch { ComponentMetaData.CustomPropertyCollection.New(Consts.ExtendMetadata, Res.RestDestination.ExtendMetadataDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_PERSISTASCDATA).UITypeEditor = Utils.GetTextEditor(); }

                m_helper.GetProperty(Consts.Parameter).UITypeEditor = Utils.GetTextEditor();
                
                // This adds MaxParallelThreads for packages that were saved without it, so the
                // defaults stay the same.
                if (m_helper.GetProperty(Consts.MaxParallelThreads) == null)
					ComponentMetaData.CustomPropertyCollection.New(
						Consts.MaxParallelThreads,
						Res.RestDestination.MaxParallelThreadsDescription,
						Consts.MaxParallelThreadsDefault,
						DTSCustomPropertyExpressionType.CPET_NOTIFY,
						DTSPersistState.PS_DEFAULT
						);

				// set error output properties
				// get error output info
				int errorOutputID = -1, errorOutputIndex = -1;
				GetErrorOutputInfo(ref errorOutputID, ref errorOutputIndex);

				// get error output
				IDTSOutput100 error = ComponentMetaData.OutputCollection.GetObjectByID(errorOutputID);

                // set error output mapping explicitly
                error.SynchronousInputID = 0;
				// set exclusion group
				error.ExclusionGroup = 0;
				
				// add new result output

				// get new output
				IDTSOutput100 result = ExtensionMethods.FindByName(ComponentMetaData.OutputCollection, Res.RestDestination.ResultOutput);

				// new result output must be added
				if (result == null)
				{
					// add output columns
					CreateResultOutputColumns();

					// sync output columns with input
					CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 1);
				}
			}
			catch (ApplicationException e)
			{
				// fire error
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					-1073548540,
					out cancel,
					e.Message
					);

                // fail
                throw new PipelineComponentHResultException(-1073741774);
            }
			catch (Exception)
			{
				// ignore any failure since validation is supposed to fail and prompt for UI edit
			}
		}

		/// <summary>
		/// Processes the input.
		/// </summary>
		/// <param name="inputID">ID of the input.</param>
		/// <param name="buffer">Pipeline buffer object.</param>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			// call base
			base.ProcessInput(inputID, buffer);

            try
            {
                // rethrow processing exception if such
                CompositeUtils.RethrowProcessingExceptionIfAny(m_processingException);

                // process
                ((InputProcessor)m_colNameInputProcessors[inputID]).EnqueueBuffer(ComponentMetaData, buffer);

                // check if all buffers enqueued for main input
                if (((InputProcessor)m_colNameInputProcessors[InputMain.ID]).WereAllBuffersEnqueued())
                {
                    // wait for thread to complete
                    m_thread.Join();

                    // rethrow
                    CompositeUtils.RethrowProcessingExceptionIfAny(m_processingException);
                }
            }
            catch (Exception e)
            {
                // fire error
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    -1073548540,
                    out cancel,
                    e.Message
                );

                // fire
                ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, ComponentMetaData.IdentificationString);

                // fail
                throw new PipelineComponentHResultException(-1071607559);
            }
        }

		/// <summary>
		/// Prepares the component for execution
		/// </summary>
		/// <param name="outputs">the number of outputs</param>
		/// <param name="outputIDs">the IDs of the outputs</param>
		/// <param name="buffers">the buffers to receive data</param>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
            // base
            base.PrimeOutput(outputs, outputIDs, buffers);

            // get output by id
            IDTSOutput100 outputById = ComponentMetaData.OutputCollection[0];
            if (outputById.IsAttached)
                m_idBuffer = buffers[Array.IndexOf<int>(outputIDs, outputById.ID)];

            // get result output
            IDTSOutput100 outputResult = ComponentMetaData.OutputCollection[1];
            if (outputResult.IsAttached)
                m_resultBuffer = buffers[Array.IndexOf<int>(outputIDs, outputResult.ID)];
		}

		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <returns></returns>
		public override DTSValidationStatus Validate()
		{
            // make sure component is licensed
            m_helper.VerifyLicensed();

            // call base
            DTSValidationStatus result = base.Validate();
			if (result == DTSValidationStatus.VS_ISCORRUPT)
				return result;

			// assume failure
			if (ComponentMetaData.OutputCollection.Count != 2)
			{
				// fire error
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, 2);

				// fail
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			int errorOutputID = -1, errorOutputIndex = -1;
			if (!GetErrorOutputInfo(ref errorOutputID, ref errorOutputIndex))
			{
				// fire error
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-939524088, out cancel, InputMain.ID);

				// fail
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// check if resource specified
			if (string.IsNullOrEmpty(this.Resource))
			{
				// fire error
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.RestDestination.ResourceNotSpecified);

				// fail
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			if (m_restConnection != null && ComponentMetaData.ValidateExternalMetadata)
			{
				// refresh import/export column information for target table
                IDTSInput100 input = ComponentMetaData.InputCollection[0];
				// This check runs only once a connection has been acquired; at design time without
				// one the external columns are not checked.
				if (input.ExternalMetadataColumnCollection.Count == 0)
				{
					// external metadata is missing
					return DTSValidationStatus.VS_ISBROKEN;
				}
			}

            return CompositeUtils.DestinationValidate(this, new CompositeUtils.GetInputParent(GetInputParentName));
        }
		#endregion

		#region BackgroundThreadEntryPoints

		/// <summary>
		/// Prepares the input processors and starts the background write thread.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

            IDTSInput100 inputMain = InputMain;

            // build column name to buffer column index map
            Hashtable inputs = m_helper.GetInputColumnsIndex();

            // build col name to RestColumn map
            m_inputColumnMap = new Hashtable();
			foreach (IDTSInputColumn100 column in inputMain.InputColumnCollection)
			{
				m_inputColumnMap[column.LineageID] = BufferManager.FindColumnByLineageID(inputMain.Buffer, column.LineageID);
            }

            // build input to InputProcessor map
            m_colNameInputProcessors = new Hashtable();

            // iterate over all children
            foreach (string colName in ListResources())
            {
                // input being set?
                string name = ComponentMetaData.InputCollection.Count == 1 ? Res.RestDestination.InputName : Utils.GetObjectName(colName);

                IDTSInput100 input = null;
                try
                {
                    // An input indexer throws for a name that does not exist, so resources that
                    // have no matching input are skipped.
                    input = ComponentMetaData.InputCollection[name];
                }
                catch
                {
                    continue;
                }

                if (!m_colNameInputProcessors.Contains(input.ID))
                {
                    Hashtable colsMap = (Hashtable)inputs[name];
                    if (colsMap == null)
                    {
                        // check for a root input using full column name
                        colsMap = (Hashtable)inputs[colName];
                        if (colsMap == null)
                            continue;
                    }


                    InputProcessor processor = new InputProcessor(GetResourceManager(colName));
                    processor.SetColumns(colsMap);
                    m_colNameInputProcessors[input.ID] = processor;
                }
            }

            // init processors
            CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_colNameInputProcessors);

			// build output column index map
			m_errorColumnIndexes = m_helper.GetOutputColumnsIndexes(0);
			m_resultColumnIndexes = m_helper.GetOutputColumnsIndexes(1);

			// finally start thread
			m_thread = new Thread(new ThreadStart(ThreadEntryProcessInternal));
			// The writer thread starts last, after every map it reads has been built.
			m_thread.Start();
		}

		/// <summary>
		/// Completes the background processing and releases the execution state.
		/// </summary>
		public override void PostExecute()
		{
			// PostExecute waits for processing to finish before clearing the maps the thread
			// reads.
			CompositeUtils.CompleteProcessing(m_thread, m_colNameInputProcessors?.Values);

			base.PostExecute();

			m_colNameInputProcessors = null;
			m_inputColumnMap = null;
			m_errorColumnIndexes = null;
			m_resultColumnIndexes = null;
			m_idBuffer = null;
			m_resultBuffer = null;
		}

		/// <summary>
		/// The background thread method which builds and writes the records.
		/// </summary>
		private void ThreadEntryProcessInternal()
		{
            IDTSInput100 input = InputMain;
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

            InputProcessor rootProcessor = (InputProcessor)m_colNameInputProcessors[input.ID];

            ArrayList inputRows = new ArrayList();
			ArrayList records = new ArrayList();

			// get batch size
			int batchSize = BatchSize;
			// get parallel try
			m_currentBatch = MaxParallelThreads;
			// Parallel mode is on only when MaxParallelThreads is above 1; with 1 or less every
			// batch runs on this thread, and the event and thread list are never created.
			m_parallelMode = m_currentBatch > 1;
			if (m_parallelMode)
			{
				// create auto reset event
				m_are = new AutoResetEvent(false);
				// create threads array
				m_threadsList = new List<Thread>();
			}

			try
			{
				// iterate over incoming pipeline rows to send arguments
				while (rootProcessor.NextInput())
				{
					// build arguments
					object[] inputData = rootProcessor.GetInputData();

                    object record = null;
					try
					{
						record = rootProcessor.BuildRootRecord();
					}
					catch (Exception exc)
					{
						// flush composite inputs in case of failure
						rootProcessor.FlushCompositeInputsAfterFailure();

                        switch (input.ErrorRowDisposition)
                        {
                            case DTSRowDisposition.RD_FailComponent:
                                // This rethrows the build error, which ends the background thread
                                // through the outer catch.
                                throw;
                            case DTSRowDisposition.RD_IgnoreFailure:
                                continue;
                            case DTSRowDisposition.RD_RedirectRow:
                                if (m_idBuffer != null)
                                lock (m_outputLock)
                                {
                                    m_idBuffer.AddRow();

                                    // write composite row column values
                                    CompositeUtils.InsertInputToOutput(inputData, m_inputColumnMap, output, m_errorColumnIndexes, m_idBuffer);

                                    // write error info
                                    m_helper.SetErrorColumn(m_idBuffer, (int)m_errorColumnIndexes[Consts.ErrorCode], exc.ToString());
                                    // A row redirected because its record could not be built gets
                                    // ActionResult 1, while rows rejected by the service get the
                                    // service's status code.
                                    m_helper.SetErrorColumn(m_idBuffer, (int)m_errorColumnIndexes[Consts.ActionResult], 1);
                                }
                                continue;
                        }
                    }

					// cache read-in arguments and corresponding new record
					inputRows.Add(inputData);
					records.Add(record);

					// abort
					if (m_processingException != null)
						break;

					// batch full
					if (records.Count >= batchSize)
					{
						DoCreate(ref inputRows, ref records);
					}
				}

				// abort
				if (m_processingException == null)
					DoCreate(ref inputRows, ref records);

				// abort
				if (m_processingException == null)
					DoCreate(ref inputRows, ref records);

				// wait remaining threads to complete
				if (m_parallelMode)
				{
					Thread[] threads;
					// copy threads to array
					lock (m_threadsList)
						threads = new List<Thread>(m_threadsList).ToArray();

					// join each
					foreach (Thread tn in threads)
						tn.Join();

					// rethrow if necessary
					if (m_processingException != null)
						rootProcessor.Finish(m_processingException);
				}
			}
			catch (Exception e)
			{
				// record
				m_processingException = e;
				// reject
				rootProcessor.Finish(e);
			}

            // end idbuffer
            if (m_idBuffer != null)
                m_idBuffer.SetEndOfRowset();
            // end resultbuffer
            if (m_resultBuffer != null)
                m_resultBuffer.SetEndOfRowset();
        }

        private void DoCreate(ref ArrayList inputRows, ref ArrayList records)
        {
            if (m_parallelMode)
            {
                // wait for free thread
                while (m_currentBatch <= 0)
                    m_are.WaitOne();

                // atomic notify
                Interlocked.Decrement(ref m_currentBatch);

                Thread thread1 = new Thread(new ParameterizedThreadStart(ThreadEntryPerformInternal));
                lock (m_threadsList)
                    m_threadsList.Add(thread1);

                thread1.Start(new RecordsInfo { InputRows = inputRows, Records = records });

                // reset
                inputRows = new ArrayList();
                records = new ArrayList();
            }
            else
            {
                // perform sync
                Perform(inputRows, records);
                // reset
                inputRows.Clear();
                records.Clear();
            }
        }

        #endregion

        #region Helpers

        private string[] ResourceParameters
		{
			get { return WelreRio.Rest.Connection.GetParametersArray(Parameter); }
		}

		private WelreRio.Rest.IResourceManager GetResourceManager(string resourceName)
		{
			WelreRio.Rest.IResourceManager resourceManager = m_restConnection.GetResourceManager(resourceName);

            WelreRio.Rest.ResourceManager resourceManagerEx = resourceManager as WelreRio.Rest.ResourceManager;
            if (resourceManagerEx != null)
                resourceManagerEx.CreateComponentLogger(this.ComponentMetaData);

            // init resource manager
            resourceManager.LocaleID = ComponentMetaData.LocaleID;
            resourceManager.ExtendMetadata = ExtendMetadata;
			// init parameters
			resourceManager.SetParameters(ResourceParameters);

			return resourceManager;
		}

		private string[] ListResources()
		{
			ArrayList names = new ArrayList();

            // add the resource itself
            string resource = Resource;
			names.Add(resource);

            // get resource handle
			WelreRio.Rest.IResourceManager rm = GetResourceManager(resource);
            // init field collection
			GetActionFunc(rm)(null);

            // add all resource children
            names.AddRange(rm.GetCollections());

			// return an array
			return (string[])names.ToArray(typeof(string));
		}

        private ActionFunc GetActionFunc(WelreRio.Rest.IResourceManager rm)
        {
            ActionFunc func = null;
            switch (Action)
            {
                case ActionTypes.Create:
                    func = new ActionFunc(rm.Create);
                    break;
                case ActionTypes.Update:
                    func = new ActionFunc(rm.Update);
                    break;
                case ActionTypes.Delete:
                    func = new ActionFunc(rm.Delete);
                    break;
                case ActionTypes.Upsert:
                    func = new ActionFunc(rm.Upsert);
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
            }

            return func; 
        }

		/// <summary>
		/// Match the out resource name to existing input.
		/// </summary>
		/// <param name="resourceName"></param>
		/// <returns></returns>
		private string GetInputParentName(string resourceName)
		{
            // check for root input
            if (ComponentMetaData.InputCollection[0].Name == resourceName)
                return resourceName;

            string inputName = resourceName;
			// This walks up the name one composed-separator segment at a time until an input with that prefix
			// exists; if none does, the top segment is returned.
			int n = inputName.LastIndexOf(WelreRio.Rest.RestStrings.ComposedSeparator);
			while (n != -1)
			{
				inputName = inputName.Substring(0, n);

				IDTSInput100 input;
				try
				{
					input = ComponentMetaData.InputCollection[inputName];
				}
				catch
				{
					n = inputName.LastIndexOf(WelreRio.Rest.RestStrings.ComposedSeparator);
					continue;
				}

				return inputName;
			}

			return inputName;
		}

		/// <summary>
		/// Used for threaded write.
		/// Processes one meta.
		/// </summary>
		/// <param name="objInfo">Meta info for insertion.</param>
		private void ThreadEntryPerformInternal(object objInfo)
		{
			try
			{
				RecordsInfo info = objInfo as RecordsInfo;
				Perform(info.InputRows, info.Records);
			}
			catch (Exception e)
			{
				// record failure
				if (m_processingException == null)
					m_processingException = e;
			}

			// add
			Interlocked.Increment(ref m_currentBatch);
			// notify are
			m_are.Set();

			// remove thread ref
			lock (m_threadsList)
				m_threadsList.Remove(Thread.CurrentThread);
		}

		/// <summary>
		/// Writes data to REST connection.
		/// </summary>
		/// <param name="rowsInputs"></param>
		/// <param name="records"></param>
		private void Perform(ArrayList rowsInputs, ArrayList records)
        {
            WelreRio.Rest.IResourceManager resourceManager = ((InputProcessor)m_colNameInputProcessors[InputMain.ID]).GetResourceManager();

            object[] records2 = records.ToArray();
            WelreRio.Rest.IStatus[] statuses = GetActionFunc(resourceManager)(records2);

			#region Write statuses and results to pipelines

			IDTSInput100 inputMain = InputMain;
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			IDTSOutput100 result = ComponentMetaData.OutputCollection[1];

			int n = statuses.Length;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			int originatingRow = -1;
			int idIndex = (int)(m_errorColumnIndexes[Consts.IdResult] ?? -1);
			lock (m_outputLock)
			for (int i = 0; i < n; i++)
			{
				WelreRio.Rest.IStatus status = statuses[i];

				int actionResult = -1;

				// write to id output
				if (m_idBuffer != null)
				{
					// A row goes to the ID/error output when it failed, or when that output has an
					// Id column, so that successful rows can report their new ID there.
					if (status.Code != 0 || idIndex != -1)
					{
						m_idBuffer.AddRow();
						CompositeUtils.InsertInputToOutput((object[])rowsInputs[i], m_inputColumnMap, output, m_errorColumnIndexes, m_idBuffer);
						if (originatingRow == -1)
							originatingRow = m_idBuffer.CurrentRow;
					}
				}
				// With no ID/error output attached, row numbering still starts at 0, so the error
				// messages below count from 1 within the batch.
				if (originatingRow == -1)
				{
					originatingRow = 0;
				}
				
				// success write Id
				if (status.Code == 0)
				{
                    IncrementRowsWritten(1);

                    if (idIndex != -1 && m_idBuffer != null)
                    {
                        // This runs only when idIndex is not -1 and the ID/error output is
                        // attached, so a row was just added above.
                        m_idBuffer[idIndex] = status.ID;
                        // id result
                        if (!string.IsNullOrEmpty(status.Message))
							m_helper.SetErrorColumn(m_idBuffer, (int)m_errorColumnIndexes[Consts.ErrorCode], status.Message);
                    }

                    // write result to buffer
                    if (m_resultBuffer != null)
                    {
						m_resultBuffer.AddRow();
						CompositeUtils.InsertInputToOutput((object[])rowsInputs[i], m_inputColumnMap, result, m_resultColumnIndexes, m_resultBuffer);
						int idResult = (int)(m_resultColumnIndexes[Consts.IdResult] ?? -1);
						if (idResult != -1)
							m_resultBuffer[idResult] = status.ID;
						// fill query result
						int resultResult = (int)(m_resultColumnIndexes[ApplicationConstants.REST.Result] ?? -1);
						if (resultResult != -1)
						{
							// Jurassic is used here to turn the service's result value into text
							// for the Result column, which is a DT_WSTR of length 4000.
							Jurassic.ScriptEngine se = ((WelreRio.Rest.Connection)m_restConnection).Engine;
							string value = JavaScriptUtils.GetValueAsString(se, status.Result, null, null);
							m_helper.SetErrorColumn(m_resultBuffer, resultResult, value);
						}
						// get error column index
						if (!string.IsNullOrEmpty(status.Message))
						{
							int actionResultResult = (int)(m_resultColumnIndexes[Consts.ActionResult] ?? -1);
							if (actionResultResult != -1)
								m_helper.SetErrorColumn(m_resultBuffer, actionResultResult, status.Message);
						}
					}
				}
				else
				{
					string errorText = status.Message;

					// cannot import
					switch (inputMain.ErrorRowDisposition)
					{
						case DTSRowDisposition.RD_FailComponent:
							// With Fail Component every failed record in the batch is gathered
							// first, and one exception is thrown after the loop, so earlier rows
							// in the batch are still written and counted.
							sb.Append(System.Environment.NewLine).Append(string.Format(Res.RestDestination.Record_NUM, originatingRow + 1)).Append(errorText);
							break;
						case DTSRowDisposition.RD_RedirectRow:
							// fill out error info
							if (m_idBuffer != null)
								m_helper.SetErrorColumn(m_idBuffer, (int)m_errorColumnIndexes[Consts.ErrorCode], errorText);
							actionResult = status.Code;
							break;
					}
				}
				// write error info
				if (m_idBuffer != null)
				{
					if (status.Code != 0 || idIndex != -1)
						m_helper.SetErrorColumn(m_idBuffer, (int)m_errorColumnIndexes[Consts.ActionResult], actionResult);
				}

				originatingRow++;
			}

			if (inputMain.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && sb.Length > 0)
				throw new Exception(sb.ToString());

			#endregion
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Acquires REST connection.
		/// </summary>
		/// <param name="transaction">Not used.</param>
		public override void AcquireConnections(object transaction)
		{
			// process runtime ids
			WelreRio.Rest.ResourceManager.LoadInteractiveMode(VariableDispenser);
			
			// crash if connection is already initialized
			if (m_restConnection != null)
			{
				// fire error
				bool cancel;
				ErrorSupport.FireError(-1071636470, out cancel);

				// fail
				throw new PipelineComponentHResultException(-1071636470);
			}

            // acquire connection
            IDTSRuntimeConnection100 runtimeConnection;
			try
			{
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.Connection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Consts.Connection);

				// fail
				throw new PipelineComponentHResultException(-1071611878);
			}
			IDTSConnectionManager100 connMgr = runtimeConnection.ConnectionManager;

			// connection manager not found
			if (connMgr == null)
			{
				// fire error
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, runtimeConnection.ConnectionManagerID);

				// fail
				throw new PipelineComponentHResultException(-1071611877);
			}

			// fix NET limits
			if (ServicePointManager.DefaultConnectionLimit < MaxParallelThreads)
				ServicePointManager.DefaultConnectionLimit = MaxParallelThreads;
			ServicePointManager.UseNagleAlgorithm = false;

			// retrieve REST connection
			try
			{
				WelreRio.Rest.IConnection restConnection = (WelreRio.Rest.IConnection)connMgr.AcquireConnection(null);
				restConnection.Connect();
				m_restConnection = restConnection;
			}
			catch (Exception e)
			{
                m_helper.HandleAcquireConnectionError(e);
			}
		}
        
		/// <summary>
		/// Release source connection.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (m_restConnection != null)
			{
				m_restConnection.Close();
				m_restConnection = null;
			}
		}

		/// <summary>
		/// Must configure the following: 
		///		Custom properties
		///		Input
		///		Error output
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// start fresh
			RemoveAllInputsOutputsAndCustomProperties();

			// supports external metadata at the top component level
			ComponentMetaData.ValidateExternalMetadata = true;

			// component description
			m_helper.SetDescriptionAndContactInfo(Res.RestDestination.Description);

			// add REST connection info
			m_helper.SetRuntimeConnection(Consts.Connection, Res.RestDestination.ConnectionDescription);

			////////////////////////////////////////////////////////
			// add custom properties
			// component key
            m_helper.SetComponentObjectReference();

            // import mode
            ComponentMetaData.CustomPropertyCollection.New(
				Consts.Action,
				Res.RestDestination.ActionDescription,
				ActionTypes.Create,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT
                ).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Resource,
                Res.RestDestination.ResourceDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT
                ).TypeConverter = Utils.GetTableEditor();
            // extend metadata table
            ComponentMetaData.CustomPropertyCollection.New(
				Consts.ExtendMetadata,
				Res.RestDestination.ExtendMetadataDescription,
				string.Empty,
				DTSCustomPropertyExpressionType.CPET_NOTIFY,
				DTSPersistState.PS_PERSISTASCDATA
				).UITypeEditor = Utils.GetTextEditor();
			// batch size
			ComponentMetaData.CustomPropertyCollection.New(
				Consts.BatchSize,
				Res.RestDestination.BatchSizeDescription,
				200,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT
				);
			// resource parameters
			ComponentMetaData.CustomPropertyCollection.New(
                Consts.Parameter,
                Res.RestDestination.ParameterDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT
                ).UITypeEditor = Utils.GetTextEditor();
			// parallel mode
			ComponentMetaData.CustomPropertyCollection.New(
				Consts.MaxParallelThreads,
				Res.RestDestination.MaxParallelThreadsDescription,
				Consts.MaxParallelThreadsDefault,
				DTSCustomPropertyExpressionType.CPET_NOTIFY,
				DTSPersistState.PS_DEFAULT
				);

            // get inputs collection
            IDTSInput100 input = ComponentMetaData.InputCollection.New();
            // get input
            input.Name = Res.RestDestination.InputName;
            // mark as side-effects
            input.HasSideEffects = true;
            // external metadata is used
            input.ExternalMetadataColumnCollection.IsUsed = true;
			// configure error rows disposition
			input.ErrorOrTruncationOperation = "Insert";
            input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
            ComponentMetaData.UsesDispositions = true;

			// error output
			AddErrorOutput(Res.RestDestination.ErrorOutput, 0, 0);

			// get error output
			IDTSOutput100 error = ComponentMetaData.OutputCollection[0];
			m_helper.AddErrorDescriptionToErrorOutput(error);

			// add new result output
			CreateResultOutputColumns();
		}

		/// <summary>
		/// Refreshes the external metadata columns from the REST resource.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			// table name must be specified
			if (string.IsNullOrEmpty(Resource))
			{
				throw new PipelineComponentHResultException(Res.RestDestination.ResourceNotSpecified, -1071628250);
			}

			// check connection
			if (m_restConnection == null)
			{
				throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);
			}

			// get refresh columns
			List<InputDefinition> columns = GetRefreshColumns();
			if (columns.Count == 0)
			{
                // retaining some tradition
                throw new Exception(Res.RestDestination.EmptyMetadataError);
            }

            // get current incoming pipeline column name
            string columnName = columns[0].Name;
            // remove main input name
            columns[0].Name = InputMain.Name;
            // update import/export column information for target table
            m_helper.RefreshExternalColumns(columns, false);
            // set back name
            InputMain.Name = (columns.Count > 1 ? columnName : Res.RestDestination.InputName);

            // remove outdated output columns
            CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
			// sync output columns with input
			CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);

            // remove outdated output columns
            CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 1);
			// sync output columns with input
			CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 1);
        }

        // main input
        private IDTSInput100 InputMain
        {
            get { return ComponentMetaData.InputCollection[0]; }
        }

        private List<InputDefinition> GetRefreshColumns()
		{
			// get resource names
            string[] cmap = ListResources();

			#region External Metadata

			// sort children alphabetically
			Array.Sort(cmap);

            // get columns
            List<InputDefinition> columns = new List<InputDefinition>();

            // save current action mode
            ActionTypes action = Action;

            // for each child input resolve fields
            foreach (string resourceName in cmap)
            {
                WelreRio.Rest.IResourceManager rm = GetResourceManager(resourceName);

                // skip collections
                if (!string.IsNullOrEmpty(rm.Composite))
                {
                    // Child collection resources are left out when deleting, because a delete
                    // sends only the root records.
                    if (action == ActionTypes.Delete)
                        continue;
                }

                // get field collection
                WelreRio.Rest.IField[] fields = rm.GetFields();

                // add root input name
                InputDefinition col = new InputDefinition();
                col.Name = Utils.GetObjectName(resourceName);
                col.HasSideEffects = true;

                // build refresh columns
                List<RefreshColumn> rf = new List<RefreshColumn>();
                foreach (WelreRio.Rest.IField field in fields)
                {
                    // skip id field
                    if (field.Name == WelreRio.Rest.ResourceManager.FIELD_ID)
                        continue;

                    switch (action)
                    {
                        case ActionTypes.Create:
                        case ActionTypes.Update:
                        case ActionTypes.Delete:
                        case ActionTypes.Upsert:
                            // skip calculated and readonly fields
                            if (field.ReadOnly)
                                continue;
                            break;
                        default:
                            throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
                    }

                    // init params
                    bool ansi = field.FieldType == (int)LIBDataType.DT_STR || field.FieldType == (int)LIBDataType.DT_TEXT;
                    RefreshColumn rc = new RefreshColumn();
                    rc.Name = field.Id;
                    rc.DataType = (LIBDataType)field.FieldType;
                    rc.Length = field.Length;
                    rc.Precision = field.Precision;
                    rc.Scale = field.Scale;
                    // Only DT_STR and DT_TEXT carry a code page; every other type must use 0, or
                    // SSIS rejects the column metadata.
                    rc.CodePage = (ansi ? 1252 : 0);
                    // save
                    rf.Add(rc);
                }

                // set columns
                col.Columns = rf;

                // single root column
                if (string.IsNullOrEmpty(rm.Composite) || rf.Count > 0)
                    columns.Add(col);
            }

            #endregion

            // done
            return columns;
		}

		/// <summary>
		/// Add extra result output columns.
		/// </summary>
		private void CreateResultOutputColumns()
		{
			// add new result output
			IDTSOutput100 result = ComponentMetaData.OutputCollection.New();
			// set name
			result.Name = Res.RestDestination.ResultOutput;
			// add output columns
			IDTSOutputColumn100 idColumn = result.OutputColumnCollection.New();
			idColumn.Name = Consts.IdResult;
			// Id is a 250-character Unicode column and Result allows up to 4000 characters; longer
			// values have to fit these widths.
			idColumn.SetDataTypeProperties(LIBDataType.DT_WSTR, 250, 0, 0, 0);
			IDTSOutputColumn100 resultColumn = result.OutputColumnCollection.New();
			resultColumn.Name = ApplicationConstants.REST.Result;
			resultColumn.SetDataTypeProperties(LIBDataType.DT_WSTR, 4000, 0, 0, 0);

			// add descriptions
			m_helper.AddDescriptionToResultOutput(result);
		}

		/// <summary>
		/// When any input is attached, need to synchronize all the output column collections if the
		/// component is synchronous. If external metadata columns are in use, they must be 
		/// identified as self-mapping.
		/// </summary>
		/// <param name="inputID"></param>
		public override void OnInputPathAttached(int inputID)
		{
			// call base
			base.OnInputPathAttached(inputID);

            // synchronize output columns
            if (inputID == InputMain.ID)
            {
                // sync output columns with input
                CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);
                CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 1);
            }

			// get input
			IDTSInput100 input = ComponentMetaData.InputCollection.GetObjectByID(inputID);

			// assign column mappings
			ComponentHelper.AssignExternalMetadataColumnID(input);
		}

		/// <summary>
		/// When any input is detached, need to synchronize all the output column collections if the
		/// component is synchronous.
		/// </summary>
		/// <param name="inputID"></param>
		public override void OnInputPathDetached(int inputID)
		{
			// call base
			base.OnInputPathDetached(inputID);

            // synchronize output columns
            if (inputID == InputMain.ID)
            {
                // sync output columns with input
                CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
                CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 1);
            }

			// get input
			IDTSInput100 input = ComponentMetaData.InputCollection.GetObjectByID(inputID);

			// remove all columns
			ComponentHelper.RemoveAllInputColumns(input);
		}
		#endregion

		#region ITableNamesProvider Members

		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm)
		{
			// The cache key combines the connection manager ID, the current resource and the
			// action, so changing any of them forces a fresh resource list from the service.
			string key = string.Format(PERFCOUNTER + ":{0};" + this.Resource + ":{1}", ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID, this.Action);

			// check for cache
			if (key == m_resourcesCacheKey)
				return m_resourcesCache.ToArray();

			// prepare cache
			List<string> names = new List<string>();

			// acquire REST connection
			WelreRio.Rest.IConnection restConnection = (WelreRio.Rest.IConnection)cm.AcquireConnection(null);
			restConnection.Connect();

			try
			{
				// The action enum starts at zero and the connection's list filter is one higher,
				// so Create asks for 1, Update for 2, Delete for 3 and Upsert for 4.
				names.AddRange(restConnection.GetResourceList((uint)Action + 1));
				names.Sort();
				// save cache
				m_resourcesCache = names;
				// The key is saved only after the list has been fetched and sorted, so a failed
				// call leaves the previous cache and key together and still matching.
				m_resourcesCacheKey = key;
			}
			finally
			{
				// The designer-time connection is closed even when listing fails, so no open REST
				// session is left behind.
				restConnection.Close();
			}

			return names.ToArray();
		}
		#endregion

		#region Designtime methods

		/// <summary>
		/// The inputs, outputs and output columns are fixed, so the designer calls below always
		/// fail.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			// fire error
			bool cancel;
			ErrorSupport.FireError(-1071611890, out cancel);

			throw new PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(int inputID)
		{
			// fire error
			bool cancel;
			ErrorSupport.FireError(-1071611888, out cancel);

			throw new PipelineComponentHResultException(-1071611888);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			// fire error
			bool cancel;
			ErrorSupport.FireError(-1071611889, out cancel);

			throw new PipelineComponentHResultException(-1071611889);
		}

		public override void DeleteOutput(int outputID)
		{
			// fire error
			bool cancel;
			ErrorSupport.FireError(-1071611887, out cancel);

			throw new PipelineComponentHResultException(-1071611887);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			// fire error
			bool cancel;
			ErrorSupport.FireError(-1071611879, out cancel);

			throw new PipelineComponentHResultException(-1071611879);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			// fire error
			bool cancel;
			ErrorSupport.FireError(-1071611880, out cancel);

			throw new PipelineComponentHResultException(-1071611880);
		}

		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID,
			LIBDataType dataType, int length, int precision, int scale, int codePage)
		{
			IDTSOutputColumn100 column = ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID);

			// set metadata
			column.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}
		#endregion

		#region Public

		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.RestDestination.Description; }
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.RestDestination.DisplayName; }
		}
		#endregion

		#region Properties

		internal ActionTypes Action
		{
			get { return (ActionTypes)m_helper.GetProperty(Consts.Action).Value; }
		}

		internal string Resource
		{
			get { return m_helper.GetPropertyAsString(Consts.Resource); }
		}

		internal string ExtendMetadata
		{
			get { return m_helper.GetPropertyAsString(Consts.ExtendMetadata); }
		}

		internal int BatchSize
		{
			get { return (int)m_helper.GetProperty(Consts.BatchSize).Value; }
		}

		internal string Parameter
		{
			get
			{
				string val = m_helper.GetProperty(Consts.Parameter).Value.ToString();
				// Variable placeholders in Parameter are replaced at every read, so they take the
				// variable values current at the time of the read.
				return VariablesPlaceholdersHelper.ReplaceValues(val, this, null, null, WelreRio.Rest.Connection.EscapeRestParameterVariable(val));
			}
		}

		internal int MaxParallelThreads
		{
			get { return (int)m_helper.GetProperty(Consts.MaxParallelThreads).Value; }
		}
		#endregion

		#region Nested types

		/// <summary>
		/// Builds REST records from the rows of an input.
		/// </summary>
		internal sealed class InputProcessor : CompositeInputProcessor
		{
			// resource manager
			private WelreRio.Rest.IResourceManager m_resourceManager;

			public InputProcessor(WelreRio.Rest.IResourceManager resourceManager)
			{
				m_resourceManager = resourceManager;
			}

			public WelreRio.Rest.IResourceManager GetResourceManager()
			{
				return m_resourceManager;
			}

			protected override bool IsParentOf(CompositeProcessor processor)
			{
				// A processor is a child when its resource name begins with this one's name
				// followed by the composed separator.
				return ((InputProcessor)processor).m_resourceManager.Name.StartsWith(m_resourceManager.Name + WelreRio.Rest.RestStrings.ComposedSeparator);
			}

			protected override object BuildRecord(PipelineBuffer buffer)
			{
				// create new resource
				object record = m_resourceManager.NewResource();

				// set field values
				foreach (string column in ((DualHashtable)m_colsMap).OrderedList)
				{
					object value = ReadColumnValue(buffer, column);
					try
					{
						m_resourceManager.SetFieldValue(record, column, value);
					}
					catch (Exception e)
					{
						// The value and column name are wrapped around the original exception,
						// which is kept as the inner exception.
						throw new Exception(string.Format(Res.Common.FailedToProcess_2P, value, column), e);
					}
				}

				// add composite records
				foreach (InputProcessor child in m_children)
				{
					object childRecords = child.BuildCompositeRecords();
					// A child that has no rows for this parent returns null, and the parent's
					// composite field is then left untouched.
					if (childRecords != null)
						child.GetResourceManager().UpdateComposite(record, (object[])childRecords);
				}

				return record;
			}

			protected override object ReadColumnValue(PipelineBuffer buffer, int index)
			{
				if (ExtensionMethods.IsDbNull(buffer, index))
					return null;

				object value = buffer[index];
				if (value is BlobColumn)
				{
					BlobColumn blob = (BlobColumn)value;
					// Text blobs are read as strings, and binary blobs are passed as streams so
					// they are not loaded into memory.
					if (blob.ColumnInfo.DataType == LIBDataType.DT_TEXT || blob.ColumnInfo.DataType == LIBDataType.DT_NTEXT)
						value = buffer.GetString(index);
					else
						value = new BlobStream(blob);
				}

				return value;
			}
		}

		private sealed class RecordsInfo
		{
			private ArrayList m_rowsInputs;
			public ArrayList InputRows { get { return m_rowsInputs; } set { m_rowsInputs = value; } }
			private ArrayList m_rowsConverted;
			public ArrayList Records { get { return m_rowsConverted; } set { m_rowsConverted = value; } }
		}

		private delegate WelreRio.Rest.IStatus[] ActionFunc(object[] records);

		#endregion

		#region Enums

		/// <summary>
		/// Common action modes.
		/// </summary>
		public enum ActionTypes
		{
			Create = 0,
			Update,
			Delete,
            Upsert
		}
		#endregion

		#region Constants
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
		#endregion
    }

	/// <summary>Application-wide names: REST.Result is the REST result output's column with the service's answer.</summary>
	internal static class ApplicationConstants
	{
		internal static class REST
		{
			public const string Result = "Result";
		}
	}
}
