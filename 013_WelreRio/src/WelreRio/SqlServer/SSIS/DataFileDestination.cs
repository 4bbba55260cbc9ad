/*
 * Writes data-flow rows to a file as an abstract SSIS destination whose format-specific work goes
 * through DataFileHelper. At design time ProvideComponentProperties creates the schema property,
 * one input and a file connection, and ReinitializeMetaData derives external columns for the main
 * and child inputs from the schema. At run time AcquireConnections stores the file path and
 * PreExecute either sets up a subclass's direct buffer writer or builds one processor per input
 * plus a file writer and starts a worker thread. ProcessInput then writes each buffer directly or
 * queues it for that thread, and PostExecute finishes the processing and disposes the writers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using WelreRio.MongoDb;

namespace WelreRio.SqlServer.SSIS
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class DataFileDestination : PipelineComponentEx
    {
        public enum DataFileDestinationType
        {
            File,
            Variable
        }

        /// <summary>
        /// Handles schema checks, schema parsing, writer and processor creation and the format
        /// name. Nothing in this class assigns it, yet Validate, ReinitializeMetaData, PreExecute
        /// and ProvideComponentProperties all call through it.
        /// </summary>
        internal IDataFileDestination DataFileHelper;
        private ComponentHelper _componentHelper;

        /// <summary>
        /// Holds the path from the file connection manager; it is empty until AcquireConnections
        /// succeeds and again after ReleaseConnections.
        /// </summary>
        protected string m_outputFile = string.Empty;
        /// <summary>
        /// Written by the worker thread when _ProcessBuffers fails and checked by ProcessInput on
        /// the pipeline thread, which rethrows it there.
        /// </summary>
        protected Exception m_procException = null;
        /// <summary>
        /// Input processors keyed by input ID, rebuilt in each PreExecute and left empty on the
        /// direct-writer path.
        /// </summary>
        protected Hashtable m_procs = null;
        private Thread m_processorThread = null;
        protected IDataFileWriter m_writer;
        /// <summary>
        /// When this is set, ProcessInput writes buffers straight to it, and no processors, file
        /// writer or worker thread are created.
        /// </summary>
        protected IDataFileDirectBufferWriter m_directBufferWriter = null;

        public DataFileDestination()
            : base()
        {
            _componentHelper = new ComponentHelper(this);
        }

        /// <summary>
        /// An ApplicationException is reported with its message and turned into a failing HRESULT;
        /// any other exception is ignored.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // nothing was persisted
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                _componentHelper.SetComponentObjectReference();
                _componentHelper.GetProperty(Const.Schema).UITypeEditor = Utils.GetTextEditor();
            }
            catch (ApplicationException e)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { e.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
                // nothing to worry about at this point
            }
        }

        public override void AcquireConnections(Object transaction)
        {
            // With no runtime connection defined, m_outputFile keeps its current value.
            if (ComponentMetaData.RuntimeConnectionCollection.Count == 0)
                return;

            IDTSRuntimeConnection100 rc;
            try
            {
                rc = ComponentMetaData.RuntimeConnectionCollection[Const.ConnectionName];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Const.ConnectionName });
                throw new PipelineComponentHResultException(-1071611878);
            }

            Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 connectionManager = rc.ConnectionManager;

            if (null == (object)connectionManager)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { rc.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                // A file connection manager's AcquireConnection returns the file path, hence the
                // cast; failures go to the helper's shared handler.
                m_outputFile = (string)connectionManager.AcquireConnection(null);
            }
            catch (Exception e)
            {
                _componentHelper.HandleAcquireConnectionError(e);
            }
        }

        public override void ReleaseConnections()
        {
            m_outputFile = string.Empty;
        }

        /// <summary>
        /// Removes whatever already exists, then creates the fixed layout: the Schema custom
        /// property, one input and one file runtime connection.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // remove any existing
            RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;

            _componentHelper.SetDescriptionAndContactInfo(string.Format(Res.DataFileSource.Description_1P, GetDataFormatName()));

            ComponentMetaData.CustomPropertyCollection.New(Const.Schema, Res.DataFileDestination.Schema, string.Empty,
                                                           DTSCustomPropertyExpressionType.CPET_NOTIFY,
                                                           DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();

            IDTSInput100 input = ComponentMetaData.InputCollection.New();
            input.Name = string.Format(Res.DataFileDestination.InputName_1P, GetDataFormatName());
            // Keeps the data flow engine from treating this component, which has no outputs, as
            // unused and removing it.
            input.HasSideEffects = true;
            input.ExternalMetadataColumnCollection.IsUsed = true;
            input.ErrorOrTruncationOperation = Const.ErrorOrTruncationException; // default to fail component

            _componentHelper.SetRuntimeConnection(Const.ConnectionName, Res.Connections.FileConnectionDescription);

            _componentHelper.SetComponentObjectReference();
        }

        /// <summary>
        /// Keeps going after each problem, setting VS_ISBROKEN each time so that all errors are
        /// reported; only VS_ISCORRUPT from the base returns at once. The schema itself is checked
        /// only when external metadata validation is on.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            _componentHelper.VerifyLicensed();

            DTSValidationStatus status = base.Validate();

            // We can only continue validation if the component configuration is valid.
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            // check input columns
            if (MainInput.InputColumnCollection.Count == 0)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636453, out cancel, new object[] { MainInput.IdentificationString });
                status = DTSValidationStatus.VS_ISBROKEN;
            }

            // check all child inputs for their input columns - for some reason base does not do this
            IDTSInputCollection100 inputs = ComponentMetaData.InputCollection;
            // Starts at 1 because index 0 is the main input, which is checked above.
            for (int i = 1; i < inputs.Count; i++)
            {
                IDTSInput100 input = inputs[i];
                // unattached arms in nested component are not evaluated by other component logic
                if (input.IsAttached && input.InputColumnCollection.Count == 0)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1071636453, out cancel, new object[] { input.IdentificationString });
                    status = DTSValidationStatus.VS_ISBROKEN;
                }
            }

            if (!ComponentMetaData.ValidateExternalMetadata)
                return status;

            string message;
            if (!DataFileHelper.IsSchemaValid(Schema, out message))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { message });
                status = DTSValidationStatus.VS_ISBROKEN;
            }

            return status;
        }

        /// <summary>
        /// An invalid schema throws. Otherwise the top-level schema nodes describe the main input,
        /// PrepareChildInputsColumns adds a definition per nested array, and all definitions are
        /// refreshed together.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string schema = Schema;
            string errorMsg;
            if (!DataFileHelper.IsSchemaValid(schema, out errorMsg))
                throw new PipelineComponentHResultException(errorMsg, -1071628250);

            List<SchemaNode> schemaNodes = DataFileHelper.ExtractSchemaNodes(schema);
            List<InputDefinition> inputDefs = new List<InputDefinition>();

            // main input
            InputDefinition inputDef = new InputDefinition
                                           {
                                               Name = MainInput.Name,
                                               HasSideEffects = true,
                                               ErrorRowDisposition = DTSRowDisposition.RD_NotUsed
                                           };
            inputDefs.Add(inputDef);
            inputDef.Columns = BaseFileHelper.GetMetadataFromSchemaNodes(schemaNodes, false);

            // children inputs
            BaseFileHelper.PrepareChildInputsColumns(schemaNodes, inputDefs, string.Empty, null, false);

            _componentHelper.RefreshExternalColumns(inputDefs, false);
        }

        /// <summary>
        /// Every processor must exist, and be linked by DestinationSetupChildren, before the worker
        /// thread starts reading m_procs. Each input's processor is built from its columns mapped
        /// to external metadata and from the schema nodes under its array path; the main input uses
        /// an empty path, and a child input lacking the path property aborts with an exception.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            IDTSInput100 mainInput = MainInput;
            m_directBufferWriter = null;
            m_procs = new Hashtable();

            Hashtable columnIndexes = _componentHelper.GetInputColumnsIndex();
            string schema = Schema;

            List<SchemaNode> schemaNodes = DataFileHelper.ExtractSchemaNodes(schema);

            // When a subclass returns true, m_writer is not created and no thread is started.
            if (_TryInitializeDirectBufferWriter(schemaNodes))
                return;

            m_writer = DataFileHelper.GetDataFileWriterInstance(m_outputFile, schemaNodes);

            foreach (DictionaryEntry colsMap in columnIndexes)
            {
                IDTSInput100 input = ComponentMetaData.InputCollection[colsMap.Key];
                Hashtable columns = (Hashtable)colsMap.Value;

                List<DestinationColumnInfo> destinationColumnsInfo = _GetExternalColumnsInfoFromInput(input);

                CompositePath arrayPath;
                if (input.ID == mainInput.ID)
                    arrayPath = new CompositePath();
                else
                {
                    arrayPath = CompositePath.GetArrayElementPath(input.CustomPropertyCollection.FindByName(Const.ArrayElementPath), Const.ShapedPath);
                    if (arrayPath == null)
                        throw new Exception(string.Format(Res.DataFileDestination.MissingArrayPathProperty_2P, input.Name, Const.ArrayElementPath));
                }

                string arrayPathFullDisplayPath = arrayPath.FullDisplayPath;
                List<SchemaNode> schemaNodesChild = findSchemaNodesForSchemaArray(schemaNodes, arrayPathFullDisplayPath, string.Empty);

                DataFileInputProcessor dataFileInputProcessor =
                    DataFileHelper.GetInputProcessor(arrayPath, destinationColumnsInfo, schemaNodesChild);

                dataFileInputProcessor.SetColumns(columns);

                m_procs[input.ID] = dataFileInputProcessor;
            }

            CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_procs);

            m_processorThread = new Thread(_ProcessBuffers);
            m_processorThread.Start();
        }

        /// <summary>
        /// Searches the schema depth-first, building each candidate path as prefix plus name, with
        /// "." after a record and "[X]." after a list. Example: "orders[X].items" does not equal
        /// "orders", so the search enters the list of orders with prefix "orders[X]." and matches
        /// "items". A match returns the node's fields, or its list if fields is null. An empty path
        /// returns the whole schema, and no match returns null.
        /// </summary>
        private List<SchemaNode> findSchemaNodesForSchemaArray(List<SchemaNode> schemaNodes, string arrayPath, string prefix)
        {
            if (arrayPath == string.Empty)
                return schemaNodes;

            foreach (SchemaNode schemaNode in schemaNodes)
            {
                if (prefix + schemaNode.name == arrayPath)
                    return schemaNode.fields == null ? schemaNode.list : schemaNode.fields;
                if (schemaNode.fields != null)
                {
                    List<SchemaNode> res = findSchemaNodesForSchemaArray(schemaNode.fields, arrayPath, prefix + schemaNode.name + '.');
                    if (res != null)
                        return res;
                }
                if (schemaNode.list != null)
                {
                    List<SchemaNode> res = findSchemaNodesForSchemaArray(schemaNode.list, arrayPath, prefix + schemaNode.name + "[X].");
                    if (res != null)
                        return res;
                }
            }
            return null;
        }

        public override void PostExecute()
        {
            // Serves both paths: m_procs?.Values copes with a null table, and each writer is
            // disposed only if it exists.
            CompositeUtils.CompleteProcessing(m_processorThread, m_procs?.Values);
            if (m_directBufferWriter != null)
                m_directBufferWriter.Dispose();
            m_writer?.Dispose();
            base.PostExecute();
        }

        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            // Rethrows an error the worker has already raised on this pipeline thread, before any
            // more buffers are queued.
            CompositeUtils.RethrowProcessingExceptionIfAny(m_procException);

            base.ProcessInput(inputID, buffer);

            if (m_directBufferWriter != null)
            {
                int rowsWritten = m_directBufferWriter.WriteBuffer(buffer);
                IncrementRowsWritten(rowsWritten);
                if (buffer.EndOfRowset)
                    m_directBufferWriter.Dispose();
                return;
            }

            DataFileInputProcessor dataFileInputProcessor = ((DataFileInputProcessor)m_procs[inputID]);

            // Buffers are queued per input; the worker builds rows from them while this call
            // returns for the next buffer.
            dataFileInputProcessor.EnqueueBuffer(ComponentMetaData, buffer);

            DataFileInputProcessor mainDataFileInputProcessor = ((DataFileInputProcessor)m_procs[MainInput.ID]);

            // Once the main input has queued its last buffer, this call waits for the worker so
            // that every row is written, then rethrows any error it recorded. This can happen
            // during a call for a child input.
            if (mainDataFileInputProcessor.WereAllBuffersEnqueued())
            {
                // wait for processing thread to finish
                m_processorThread.Join();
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
        /// Each of these four overrides fires an error and throws, so the input and output layout
        /// can't be changed.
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

        #region Protected

        internal string Schema
        {
            get
            {
                // Falls back to an empty string when no schema is set.
                return _componentHelper.GetPropertyAsString(Const.Schema, string.Empty, null, null, null);
            }
        }

        protected IDTSInput100 MainInput
        {
            get
            {
                return ComponentMetaData.InputCollection[0];
            }
        }

        private string GetDataFormatName()
        {
            return DataFileHelper.GetFormatName();
        }

        /// <summary>
        /// Takes only the input columns linked to an external column, each with its buffer index
        /// found by lineage ID and with the external column's name and data type.
        /// </summary>
        protected List<DestinationColumnInfo> _GetExternalColumnsInfoFromInput(IDTSInput100 input)
        {
            List<DestinationColumnInfo> destinationColumnsInfo = new List<DestinationColumnInfo>();

            // The external and internal column count are expected to be equal, as this is way we design 
            // DDS component. This is just a double check, for some strange cases, when some of the columns are invalid
            foreach (IDTSInputColumn100 inputColumn in input.InputColumnCollection)
            {
                if (inputColumn.ExternalMetadataColumnID != 0)
                {
                    IDTSExternalMetadataColumn100 externalColumn = input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);

                    int colIndex = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
                    destinationColumnsInfo.Add(new DestinationColumnInfo { BufferColumnIndex = colIndex, ColumnName = externalColumn.Name, DataType = externalColumn.DataType });
                }
            }
            return destinationColumnsInfo;
        }

        protected virtual bool _TryInitializeDirectBufferWriter(List<SchemaNode> schemaNodes)
        {
            return false;
        }

        /// <summary>
        /// Pulls root records from the main input processor and writes them in groups of 5000.
        /// Example: 12,000 rows are written as 5000 and 5000 inside the loop, and the last 2000
        /// after it. Any exception is stored for ProcessInput and passed to the processor's Finish.
        /// </summary>
        protected virtual void _ProcessBuffers()
        {
            DataFileInputProcessor dataFileInputProcessor = ((DataFileInputProcessor)m_procs[MainInput.ID]);
            try
            {
                List<DataFileRow> rows = new List<DataFileRow>();

                while (dataFileInputProcessor.NextInput())
                {
                    DataFileRow row = (DataFileRow)dataFileInputProcessor.BuildRootRecord();

                    // performance optimization where amount of rows is fit in memory
                    // most DB destinations are still faster
                    if (rows.Count < 5000)
                    {
                        rows.Add(row);
                    }
                    else
                    {
                        _WriteRows(rows);
                        rows.Clear();
                        rows.Add(row);
                    }
                }

                _WriteRows(rows);
            }
            catch (Exception e)
            {
                m_procException = e;
                dataFileInputProcessor.Finish(e);
            }
        }

        protected void _WriteRows(List<DataFileRow> rows)
        {
            // Only an empty run reaches the final write with no rows; the count grows only after
            // WriteData returns.
            if (rows.Count == 0)
                return;

            DataFileRowGroup group = new DataFileRowGroup { DataRows = rows };
            m_writer.WriteData(group);

            IncrementRowsWritten(rows.Count);
        }

        #endregion
    }
}
