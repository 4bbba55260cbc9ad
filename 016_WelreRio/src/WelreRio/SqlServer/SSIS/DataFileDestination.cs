/*
 * Writes rows from an SSIS data flow to a data file whose layout comes from the Schema custom
 * property. Subclasses supply the format through DataFileHelper and can take over writing with a
 * direct buffer writer. At design time, ProvideComponentProperties creates the one input and the
 * OutputFile connection, while Validate and ReinitializeMetaData check the schema and rebuild the
 * external columns. At run time, AcquireConnections reads the file path and PreExecute builds one
 * input processor per input and starts a worker thread. ProcessInput then queues buffers for that
 * thread, and PostExecute waits for it and disposes the writers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [ComVisible(false)]
    public abstract class DataFileDestination : PipelineComponentEx
    {
        public enum DataFileDestinationType
        {
            File,
            Variable
        }

        /// <summary>
        /// This field is not assigned in this class. It must be set before
        /// ProvideComponentProperties, Validate, ReinitializeMetaData or PreExecute run, because
        /// each of them calls it.
        /// </summary>
        internal IDataFileDestination DataFileHelper;
        /// <summary>
        /// Holds the path returned by the OutputFile connection manager; ReleaseConnections resets
        /// it to empty.
        /// </summary>
        protected string m_outputFile;
        private readonly ComponentHelper m_componentHelper;
        /// <summary>
        /// Set by the worker thread when it fails and checked by ProcessInput, so a failure there
        /// surfaces on the pipeline thread at the next buffer or join.
        /// </summary>
        protected Exception m_procException;
        /// <summary>
        /// Maps an input ID to its DataFileInputProcessor. It is rebuilt in each PreExecute and
        /// read by both the pipeline thread and the worker thread.
        /// </summary>
        protected Hashtable m_procs;
        private Thread m_processingThread;
        protected IDataFileWriter m_writer;
        protected IDataFileDirectBufferWriter m_directBufferWriter;

        public DataFileDestination()
        {
            m_componentHelper = new ComponentHelper(this);
            m_outputFile = string.Empty;
        }

        /// <summary>
        /// Returns early when no custom properties exist yet, i.e. before
        /// ProvideComponentProperties has created them. An ApplicationException is reported and
        /// rethrown as an HRESULT exception, while any other exception is ignored so Initialize
        /// still completes.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (ComponentMetaData.CustomPropertyCollection.Count == 0) return;
            try
            {
                m_componentHelper.SetComponentObjectReference();

                m_componentHelper.GetProperty("Schema").UITypeEditor = Utils.GetTextEditor();
            }
            catch (ApplicationException ae)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ae.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A missing OutputFile connection or a null connection manager each fires an error and
        /// throws with the same code. Failures inside AcquireConnection go to the helper. The
        /// returned object is cast to string, so the manager has to yield a file path.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (ComponentMetaData.RuntimeConnectionCollection.Count == 0) return;
            IDTSRuntimeConnection100 outputFileConnection;
            try
            {
                outputFileConnection = ComponentMetaData.RuntimeConnectionCollection["OutputFile"];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { "OutputFile" });
                throw new PipelineComponentHResultException(-1071611878);
            }
            IDTSConnectionManager100 connectionManager = outputFileConnection.ConnectionManager;
            if (null == connectionManager)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel,
                    new object[] { outputFileConnection.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877);
            }
            try
            {
                m_outputFile = (string) connectionManager.AcquireConnection(null);
            }
            catch (Exception e)
            {
                m_componentHelper.HandleAcquireConnectionError(e);
            }
        }

        public override void ReleaseConnections()
        {
            m_outputFile = string.Empty;
        }

        /// <summary>
        /// Rebuilds the component from nothing and leaves exactly one input, one Schema property
        /// and the OutputFile connection. The input is marked with side effects so the engine
        /// treats writing as useful work even though the component has no outputs.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            RemoveAllInputsOutputsAndCustomProperties();
            ComponentMetaData.ValidateExternalMetadata = true;
            m_componentHelper.SetDescriptionAndContactInfo(string.Format(Res.DataFileSource.Description_1P, _getFormatName()));
            ComponentMetaData.CustomPropertyCollection
                .New("Schema", Res.DataFileDestination.Schema, string.Empty,
                    DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT)
                .UITypeEditor = Utils.GetTextEditor();
            IDTSInput100 input = ComponentMetaData.InputCollection.New();
            input.Name = String.Format(Res.DataFileDestination.InputName_1P, _getFormatName());
            input.HasSideEffects = true;
            input.ExternalMetadataColumnCollection.IsUsed = true;
            input.ErrorOrTruncationOperation = "";

            m_componentHelper.SetRuntimeConnection("OutputFile", Res.Connections.FileConnectionDescription);
            m_componentHelper.SetComponentObjectReference();
        }

        /// <summary>
        /// The license check runs first and may throw. Only a corrupt base result returns at once.
        /// Otherwise errors accumulate, so one call reports every empty input and a bad schema
        /// together. The schema is checked only when ValidateExternalMetadata is on.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            m_componentHelper.VerifyLicensed();
            DTSValidationStatus r = base.Validate();
            if (r == DTSValidationStatus.VS_ISCORRUPT)
                return r;
            //
            // Check whether inputs have any input columns
            //
            if (MainInput.InputColumnCollection.Count == 0)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636453, out cancel, new object[] { MainInput.IdentificationString });
                r = DTSValidationStatus.VS_ISBROKEN;
            }

            IDTSInputCollection100 iis = ComponentMetaData.InputCollection;
            // Index 0 is MainInput, already checked above. Child inputs need columns only when
            // they are attached.
            for (int i = 1; i < iis.Count; ++i)
            {
                IDTSInput100 ii = iis[i];
                if (ii.IsAttached && ii.InputColumnCollection.Count == 0)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1071636453, out cancel, new object[] { ii.IdentificationString });
                    r = DTSValidationStatus.VS_ISBROKEN;
                }
            }

            //
            // Check whether component should verify external metadata
            //
            if (!ComponentMetaData.ValidateExternalMetadata)
                return r;
            //
            // Check whether schema is correct
            //
            string schema = Schema;
            string errorMessage;
            if (!DataFileHelper.IsSchemaValid(schema, out errorMessage))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { errorMessage });
                r = DTSValidationStatus.VS_ISBROKEN;
            }
            return r;
        }

        /// <summary>
        /// An invalid schema throws with the helper's message. Otherwise the main input definition
        /// is built from the top-level schema nodes, PrepareChildInputsColumns adds definitions for
        /// nested parts, and then the external columns are refreshed from that list.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();
            string schema = Schema;
            string errorMessage;
            if (!DataFileHelper.IsSchemaValid(schema, out errorMessage))
                throw
                    new PipelineComponentHResultException(errorMessage,
                        -1071628250);
            List<SchemaNode> json = DataFileHelper.ExtractSchemaNodes(schema);
            List<InputDefinition> input = new List<InputDefinition>();
            InputDefinition mainInput = new InputDefinition
            {
                Name = MainInput.Name,
                HasSideEffects = true,
                ErrorRowDisposition = DTSRowDisposition.RD_NotUsed
            };
            input.Add(mainInput);
            mainInput.Columns = BaseFileHelper.GetMetadataFromSchemaNodes(json,false);
            BaseFileHelper.PrepareChildInputsColumns(json, input, string.Empty,null, false);
            m_componentHelper.RefreshExternalColumns(input, false);
        }

        public override void PreExecute()
        {
            base.PreExecute();
            IDTSInput100 mainInput = MainInput;
            // ProcessInput takes the direct path only when this field is non-null, so it is
            // cleared before the subclass hook may set it.
            m_directBufferWriter = null;
            m_procs = new Hashtable();
            Hashtable inputColumnsIndex = m_componentHelper.GetInputColumnsIndex();
            string schema = Schema;
            // If _TryInitializeDirectBufferWriter returns true, PreExecute returns before creating
            // m_writer, the processors or the worker thread.
            List<SchemaNode> schemaNodes = DataFileHelper.ExtractSchemaNodes(schema);
            //
            // Check whether we can open direct writer
            if (_TryInitializeDirectBufferWriter(schemaNodes))
                return;
            //
            m_writer = DataFileHelper.GetDataFileWriterInstance(m_outputFile, schemaNodes);
            //
            foreach (DictionaryEntry de in inputColumnsIndex)
            {
                IDTSInput100 input = ComponentMetaData.InputCollection[de.Key];
                Hashtable inputColumns = (Hashtable) de.Value;
                List<WelreRio.MongoDb.DestinationColumnInfo> externalColumnsInfo = _GetExternalColumnsInfoFromInput(input);
                CompositePath childPath;
                // The main input maps to the schema root with an empty path. A child input finds
                // its array through the ArrayPath custom property and throws when that property
                // gives no path.
                if (input.ID == mainInput.ID)
                {
                    childPath = new CompositePath();
                }
                else
                {
                    childPath =
                        CompositePath.GetArrayElementPath(
                            input.CustomPropertyCollection.FindByName(ComponentUtils.ArrayPathProperty),
                            CompositePath.ArrayPathArrayKeyword);
                    if (childPath == null)
                        throw new Exception(String.Format(Res.DataFileDestination.MissingArrayPathProperty_2P,
                            input.Name, ComponentUtils.ArrayPathProperty));
                }

                string nodePath = childPath.FullDisplayPath;
                // The display path is looked up in the schema tree, and a null result (no node
                // found) is passed to the processor unchanged.
                List<SchemaNode> inputSchemaNodes = _ExtractSchemaNodes(schemaNodes, nodePath, string.Empty);
                DataFileInputProcessor inputProcessor = DataFileHelper.GetInputProcessor(childPath,
                    externalColumnsInfo, inputSchemaNodes);
                inputProcessor.SetColumns(inputColumns);
                m_procs[input.ID] = inputProcessor;
            }

            CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_procs);
            // The worker starts only after every processor is registered and children are wired,
            // since _ProcessBuffers reads m_procs as soon as it runs.
            m_processingThread = new Thread(_ProcessBuffers);
            m_processingThread.Start();
        }

        /// <summary>
        /// Searches depth-first with the path built so far, adding "." below fields and "[]." below
        /// a list. Example: for target "orders[].items", a root "orders" with a list recurses with
        /// prefix "orders[].", where "items" matches and its fields or list is returned. An empty
        /// target returns the root nodes, and a path with no match returns null.
        /// </summary>
        private List<SchemaNode> _ExtractSchemaNodes(List<SchemaNode> nodes, string targetPath, string currentPath)
        {
            if (targetPath == string.Empty)
                return nodes;
            foreach (SchemaNode node in nodes)
            {
                if (currentPath + node.name == targetPath)
                {
                    // Only the full path is compared, so a name matches only at its own depth.
                    return node.fields ?? node.list;
                }
                if (node.fields != null)
                {
                    List<SchemaNode> extracted = _ExtractSchemaNodes(node.fields, targetPath, currentPath + node.name + ".");
                    if (extracted != null)
                        return extracted;
                }
                if (node.list != null)
                {
                    List<SchemaNode> extracted = _ExtractSchemaNodes(node.list, targetPath, currentPath + node.name + "[].");
                    if (extracted != null)
                        return extracted;
                }
            }
            return null;
        }

        public override void PostExecute()
        {
            // Waits for the worker and completes the processors before disposing the writers. The
            // null-conditional calls cover runs where PreExecute took the direct path or never
            // built the processors.
            CompositeUtils.CompleteProcessing(m_processingThread, m_procs?.Values);
            m_directBufferWriter?.Dispose();
            m_writer?.Dispose();
            base.PostExecute();
        }

        /// <summary>
        /// Any stored worker exception is rethrown first. On the direct path, the buffer is written
        /// at once, its rows are counted, and the writer is disposed at end of rowset. Otherwise
        /// the buffer is queued on its input's processor. Once the main processor reports all
        /// buffers queued, the pipeline thread joins the worker and rethrows whatever it stored.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            CompositeUtils.RethrowProcessingExceptionIfAny(m_procException);
            base.ProcessInput(inputID, buffer);
            if (m_directBufferWriter != null)
            {
                int count = m_directBufferWriter.WriteBuffer(buffer);
                IncrementRowsWritten(count);
                if (buffer.EndOfRowset)
                    m_directBufferWriter.Dispose();
                return;
            }

            ((DataFileInputProcessor) m_procs[inputID]).EnqueueBuffer(ComponentMetaData, buffer);
            if (((DataFileInputProcessor) m_procs[MainInput.ID]).WereAllBuffersEnqueued())
            {
                m_processingThread.Join();
                CompositeUtils.RethrowProcessingExceptionIfAny(m_procException);
            }
        }

        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);
            ComponentHelper.AssignExternalMetadataColumnID(ComponentMetaData.InputCollection.GetObjectByID(inputID));
        }

        public override void OnInputPathDetached(int inputID)
        {
            base.OnInputPathDetached(inputID);
            ComponentHelper.RemoveAllInputColumns(ComponentMetaData.InputCollection.GetObjectByID(inputID));
        }

        /// <summary>
        /// This method and the three that follow always fire an error and throw, so the inputs and
        /// outputs stay as ProvideComponentProperties created them.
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

        /// <summary>
        /// Only input columns mapped to an external column are included. Each entry gets its buffer
        /// index, found by lineage ID, plus the external column's name and type.
        /// </summary>
        protected List<WelreRio.MongoDb.DestinationColumnInfo> _GetExternalColumnsInfoFromInput(IDTSInput100 input)
        {
            List<WelreRio.MongoDb.DestinationColumnInfo> arr = new List<WelreRio.MongoDb.DestinationColumnInfo>();
            foreach (IDTSInputColumn100 inputColumn in input.InputColumnCollection)
            {
                if (inputColumn.ExternalMetadataColumnID != 0)
                {
                    IDTSExternalMetadataColumn100 externalColumn =
                        input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);
                    int index = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
                    arr.Add(new WelreRio.MongoDb.DestinationColumnInfo
                    {
                        BufferColumnIndex = index,
                        ColumnName = externalColumn.Name,
                        DataType = externalColumn.DataType
                    });
                }
            }
            return arr;
        }

        /// <summary>
        /// Hook for subclasses. Returning true makes PreExecute skip the file writer, processors
        /// and worker, so every buffer goes to m_directBufferWriter.
        /// </summary>
        protected virtual bool _TryInitializeDirectBufferWriter(List<SchemaNode> schemaNodes)
        {
            return false;
        }

        /// <summary>
        /// Runs on the worker thread and writes root records in batches of at most 5000. Example:
        /// 12,001 rows are written as 5000, 5000 and then 2001 after the loop. On failure, the
        /// exception is stored for the pipeline thread and passed to the main processor's Finish.
        /// </summary>
        protected virtual void _ProcessBuffers()
        {
            DataFileInputProcessor mainInputProcessor = (DataFileInputProcessor) m_procs[MainInput.ID];
            try
            {
                List<DataFileRow> buffer = new List<DataFileRow>();
                while (mainInputProcessor.NextInput())
                {
                    DataFileRow row = (DataFileRow) mainInputProcessor.BuildRootRecord();
                    if (buffer.Count < 5000)
                        buffer.Add(row);
                    else
                    {
                        _WriteRows(buffer);
                        buffer.Clear();
                        buffer.Add(row);
                    }
                }

                _WriteRows(buffer);
            }
            catch (Exception ex)
            {
                m_procException = ex;
                mainInputProcessor.Finish(ex);
            }
        }

        /// <summary>
        /// An empty list is skipped, so the final flush after no rows writes nothing. The row
        /// counter increases only after WriteData returns.
        /// </summary>
        protected void _WriteRows(List<DataFileRow> rows)
        {
            if (rows.Count == 0) return;
            DataFileRowGroup arr = new DataFileRowGroup();
            arr.DataRows = rows;
            m_writer.WriteData(arr);
            IncrementRowsWritten(rows.Count);
        }

        /// <summary>
        /// Reads the Schema custom property as a string, with an empty string as the default.
        /// </summary>
        internal string Schema
        {
            get
            {
                return
                    m_componentHelper.GetPropertyAsString(
                        "Schema",
                        string.Empty, null, null, null);
            }
        }

        /// <summary>
        /// Index 0 is the main input because ProvideComponentProperties creates it first.
        /// </summary>
        protected IDTSInput100 MainInput => ComponentMetaData.InputCollection[0];

        private string _getFormatName()
        {
            return DataFileHelper.GetFormatName();
        }
    }
}
