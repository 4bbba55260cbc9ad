using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.Intuit.QuickBooks;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
    [System.Runtime.InteropServices.ComVisible(false)]
    [DtsPipelineComponent(
        ComponentType = ComponentType.SourceAdapter,
        IconResource = "Intuit.QbSource.Icon.ico",
        LocalizationType = typeof(QbSource)
    )]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public partial class QbSource : PipelineComponentEx, ITableNamesProvider
    {
        #region Component properties

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDescription => Res.QbSource.Description;
                
        [System.ComponentModel.Browsable(false)]
        public static string ComponentDisplayName => Res.QbSource.DisplayName;

        internal int BatchSize => (int)componentHelper.GetProperty(Consts.BatchSize).Value;
        
        internal string Object => componentHelper.GetPropertyAsString(Consts.Object);

        internal string Filter => componentHelper.GetProperty(Consts.Filter) != null ? 
            componentHelper.GetPropertyAsStringInvariant(Consts.Filter) : 
            componentHelper.GetPropertyAsString(Consts.ObjectFilter);

        #endregion

        #region Fields

        private static partial class Consts
        {
            public const string QbConnection = "QUICKBOOKS";
            public const string BatchSize = "BatchSize";
            public const string Object = "Object";
            public const string Filter = "ObjectFilter";

            public const int MinBatchSize = 10;
            public const int MaxBatchSize = 1000;
        }

        private const string PathSeparator = ".";

        /// <summary>
        /// Encapsulates the access to different level objects.
        /// </summary>
        private ComponentHelper componentHelper;

        /// <summary>
        /// Instance of the QuickBooks connection.
        /// </summary>
        private IConnection connection;

        private List<string> tableNamesCache;

        private string tableNamesConnectionId = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public QbSource() : base()
        {
            componentHelper = new ComponentHelper(this);
        }

        #endregion

        /// <summary>
        /// Performs one-time initialization of an instance of a data flow task component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // An empty property collection means ProvideComponentProperties has not yet run for
            // this instance, so there are no properties to attach editors to.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
            {
                return;
            }

            try
            {
                // Set componentObject property value as this refers to the instance of current component.
                // This is required to deserialize the collections at design time. Setting this value
                // is required because instance data is stored at the design time as well.
                componentHelper.SetComponentObjectReference();

                // Editors are not persisted with the package, so they are reattached every time
                // the component is loaded.
                componentHelper.GetProperty(Consts.Object).TypeConverter = Utils.GetTableEditor();
                componentHelper.GetProperty(Consts.Filter).UITypeEditor = GetFilterEditor();
            }
            catch (ApplicationException ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    -1073548540,
                    out cancel,
                    ex.Message
                );
                // An ApplicationException fails initialization after reporting the error. Any
                // other exception is ignored and leaves the editors unset.
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Retrieves the rows of data at the end of the data flow and prepare the component to retrieve data. 
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                string where = BuildWhere();
                string pagination = string.Empty;

                int batchSize = BatchSize;

                IObject obj = connection.GetObject(Object);
                // Pagination is passed by reference and carries the paging position from one batch
                // call to the next, so the same variable must be reused for the whole loop.
                object[] data = obj.GetData(where, null, ref pagination, batchSize);

                OutputProcessor OutputProcessor;
                // With no rows at all, every buffer must still be marked end of rowset, or the
                // downstream components would keep waiting for data.
                if (data == null || data.Length == 0)
                {
                    foreach (PipelineBuffer pb in buffers)
                    {
                        pb.SetEndOfRowset();
                    }
                    return;
                }

                IncrementRowsRead(data.Length);

                OutputProcessor = GetOutputProcessor(outputIDs, buffers);

                if (OutputProcessor == null)
                {
                    throw new Exception(
                        string.Format(Res.Common.OutputNotFound_1P, obj.Name)
                    );
                }

                while (data != null && data.Length > 0)
                {
                    foreach (object o in data)
                    {
                        OutputProcessor.OutputRecordWithChildren(o);

                        // Clears values after each top-level record and its children, so that
                        // fields from one record never appear in the next row.
                        OutputProcessor.DataCache.Clear();
                    }

                    data = obj.GetData(where, null, ref pagination, batchSize);
                }

                // Every buffer is closed once paging returns null or an empty batch, including
                // buffers whose outputs received no rows.
                foreach (PipelineBuffer outBuffer in buffers)
                {
                    outBuffer.SetEndOfRowset();
                }
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Utils.GetExceptionMessage(ex));
                ErrorSupport.FireErrorWithArgs(-1071607563, out cancel, ComponentMetaData.IdentificationString);
                // The error is reported twice, first with the exception message and then with the
                // component identity, before the pipeline is failed with an HRESULT.
                throw new PipelineComponentHResultException(-1071607563);
            }
        }

        /// <summary>
        /// Processes one object of the composite tree and writes its rows to that object's output.
        /// Child processors write their rows from inside the parent's record handling, so a parent
        /// row and its children share one DataCache.
        /// </summary>
        private sealed class OutputProcessor : CompositeOutputProcessorWS
        {
            private IObject qbObject;
            private IField[] qbObjectFields;
            
            public OutputProcessor(
                IObject qbObject
            )
            {
                this.qbObject = qbObject;
                this.qbObjectFields = this.qbObject.GetFields();
            }

            protected override bool IsParentOf(CompositeProcessor op)
            {
                // Matches any descendant at any depth, so "Invoice" is parent of "Invoice.Line"
                // and "Invoice.Line.Item". The trailing separator keeps a sibling such as
                // "InvoiceLine" from matching.
                return ((OutputProcessor)op).qbObject.Name.StartsWith(qbObject.Name + ".");
            }

            protected override void OutputChildRecords(object parentKey)
            {
                string pagination = string.Empty;
                // Children are fetched by parent key in one call, with no batch size, so all child
                // rows of one parent arrive together.
                object[] data = qbObject.GetData(parentKey, null, ref pagination);
                if (data != null)
                {
                    foreach (object o in data)
                    {
                        // Recursion lets grandchildren be written under each child record before
                        // the next child is read.
                        OutputRecordWithChildren(o);
                    }
                }
            }

            protected override void LoadRecordDataInCache(object rec)
            {
                foreach (IField fld in qbObjectFields)
                {
                    object val = qbObject.GetFieldValue(rec, fld.Name);
                    string prefix = GetPrefix(qbObject.Name);
                    // The key is prefixed the same way as the column names built in
                    // ReinitializeMetaData. Without the prefix, a child field would overwrite a
                    // parent field with the same name in the shared cache.
                    DataCache[prefix + fld.Name] = val;
                }
            }
        }

        /// <summary>
        /// Acquire the connections for the data flow task component. This method is called after the PrepareForExecute
        /// method and includes any operations that must be performed once for the component.
        /// </summary>
        /// <param name="transaction">
        /// An object that represents a DTS transaction. This parameter is provided only when a transaction exists; it
        /// will be a null reference (Nothing in Visual Basic) otherwise. The component can join the transaction,
        /// but should not commit or abort it.
        /// </param>
        public override void AcquireConnections(object transaction)
        {
            // A second acquisition while a connection is still held is reported as an error and
            // stopped, instead of replacing the open connection.
            if (connection != null)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }

            IDTSRuntimeConnection100 runtimeConnection;
            try
            {
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.QbConnection];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Consts.QbConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;
            if (null == connectionManager)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, runtimeConnection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }
            
            try
            {
                IConnection qbConnection = (IConnection)connectionManager.AcquireConnection(null);
                qbConnection.Connect();
                // The field is set only after Connect succeeds, so a failed connect never leaves a
                // half-open connection stored.
                connection = qbConnection;
            }
            catch (Exception ex)
            {
                componentHelper.HandleAcquireConnectionError(ex);
            }
        }

        /// <summary>
        /// Release the connections after execution. This method is called once per execution and includes any operations
        /// that must be performed once after the data flow task component has performed its processing.
        /// </summary>
        public override void ReleaseConnections()
        {
            // ReleaseConnections may run when no connection was acquired, so the null check is
            // needed.
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
        }

        /// <summary>
        /// Indicate whether the component has configuration errors that prevent run-time execution. 
        /// You can call this code from the programming code within the data flow task during design time to
        /// validate the component.
        /// </summary>
        /// <returns>
        /// DTSValidationStatus.VS_ISVALID if the component is correctly configured and can run; otherwise,
        /// DTSValidationStatus.VS_ISCORRUPT if the component requires repair.
        /// </returns>
        public override DTSValidationStatus Validate()
        {
            componentHelper.VerifyLicensed();

            // With no outputs, metadata must be rebuilt through ReinitializeMetaData before any
            // other check can mean anything.
            if (ComponentMetaData.OutputCollection.Count == 0)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            var baseValidationStatus = base.Validate();
            if (DTSValidationStatus.VS_ISCORRUPT == baseValidationStatus)
            {
                return baseValidationStatus;
            }

            // This is a source component, so any input makes the metadata corrupt.
            if (0 != ComponentMetaData.InputCollection.Count)
            {
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // When external metadata validation is off, the object name and batch size are not
            // checked here.
            if (!ComponentMetaData.ValidateExternalMetadata)
            {
                return baseValidationStatus;
            }

            if (string.IsNullOrEmpty(Object))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.QbSource.ObjectNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // validate BatchSize property
            if (BatchSize < Consts.MinBatchSize || BatchSize > Consts.MaxBatchSize)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636447, out cancel, Consts.BatchSize);
                baseValidationStatus = DTSValidationStatus.VS_ISBROKEN;
            }

            return baseValidationStatus;
        }

        /// <summary>
        /// Called by the containing data flow task at design time. This method is equivalent to the IDtsComponent::ProvideComponentProperties.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            // Starts from an empty set of inputs, outputs and properties, so the properties below
            // are the only ones this component has.
            RemoveAllInputsOutputsAndCustomProperties();
            ComponentMetaData.ValidateExternalMetadata = true;

            componentHelper.SetDescriptionAndContactInfo(Res.QbSource.Description);

            componentHelper.SetRuntimeConnection(Consts.QbConnection, Res.QbSource.ConnectionDescription);

            componentHelper.SetComponentObjectReference();

            // create the Custom properties
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.BatchSize,
                Res.QbSource.BatchSizeDescription,
                1000,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT
            );
            // create a custom property and set the TableNameEditor to be a TableNamesSelectionConverter.
            ComponentMetaData.CustomPropertyCollection.New(
                    Consts.Object,
                    Res.QbSource.ObjectDescription,
                    string.Empty,
                    DTSCustomPropertyExpressionType.CPET_NOTIFY,
                    DTSPersistState.PS_DEFAULT
                )
                .TypeConverter = Utils.GetTableEditor();

            ComponentMetaData.CustomPropertyCollection.New(
                    Consts.Filter,
                    Res.QbSource.StatementDescription,
                    string.Empty,
                    DTSCustomPropertyExpressionType.CPET_NOTIFY,
                    DTSPersistState.PS_DEFAULT
                )
                .UITypeEditor = GetFilterEditor();
        }

        private string GetFilterEditor()
        {
            return Utils.GetFilterEditor();
        }

        /// <summary>
        /// Redefines component's data flow metadata (output columns).
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // Get the object name from the component property
            string activeTable = Object;

            // Reinitialize the metatdata
            if (string.IsNullOrEmpty(activeTable))
            {
                throw new PipelineComponentHResultException(Res.QbSource.ObjectNotSpecified, -1071628250);
            }

            string[] compositeObjectList = connection.GetCompositeObjectList(activeTable);

            Hashtable fieldsCache = new Hashtable();
            OrderedDictionary outCols = new OrderedDictionary();

            foreach (string compositeObjectName in compositeObjectList)
            {
                ArrayList outputCharacteristicsObjectList = new ArrayList();
                // Splits a composite name into its path segments, for example "Invoice.Line" gives
                // "Invoice" and "Line". The name is then built up again one segment at a time.
                string[] objectList = compositeObjectName.Split(new string[] { PathSeparator }, StringSplitOptions.None);

                string objectOrParent = string.Empty;
                foreach (string objectName in objectList)
                {
                    if (!string.IsNullOrEmpty(objectOrParent))
                    {
                        objectOrParent += PathSeparator;
                    }
                    objectOrParent += objectName;

                    // An enum node adds no columns of its own, but it stays part of objectOrParent
                    // so that deeper segments still resolve by their full path.
                    if (objectName.Equals(EnumNode))
                    {
                        // skip enum node
                        continue;
                    }

                    string prefix = GetPrefix(objectOrParent);

                    // Several composite names share their parent paths, so fields are fetched once
                    // for each path and reused.
                    if (!fieldsCache.Contains(objectOrParent))
                    {
                        IObject qbObj = connection.GetObject(objectOrParent);
                        fieldsCache[objectOrParent] = qbObj.GetFields();
                    }

                    foreach (IField fld in (IField[])fieldsCache[objectOrParent])
                    {
                        // Objects can have fields with the same name
                        // Column names therefore must be prefixed
                        string columnName = prefix + fld.Name;
                        RefreshColumn rc = new RefreshColumn();
                        rc.Name = columnName;
                        rc.DataType = (DataType)fld.FieldType;
                        rc.Length = fld.Length;
                        rc.Precision = fld.Precision;
                        rc.Scale = fld.Scale;
                        // A code page of 0 is used for every column, whatever the field type.
                        rc.CodePage = 0;
                        outputCharacteristicsObjectList.Add(rc);
                    }
                }
                // Each composite object gets one output, keyed by the name that GetOutputProcessor
                // later uses to look up the output.
                outCols[Utils.GetObjectName(compositeObjectName)] = outputCharacteristicsObjectList;
            }

            componentHelper.RefreshOutputColumns(outCols, true, false);
        }

        /// <summary>
        /// Drops the root segment and keeps the rest as a column prefix, for example "Invoice"
        /// gives "", "Invoice.Line" gives "Line." and "Invoice.Line.Item" gives "Line.Item.". A
        /// name that starts with the separator gets no prefix because index 0 is excluded.
        /// </summary>
        private static string GetPrefix(string s)
        {
            string prefix = string.Empty;
            int index = s.IndexOf(PathSeparator);
            if (index > 0)
            {
                prefix = s.Substring(index + 1) + PathSeparator;
            }

            return prefix;
        }

        private OutputProcessor GetOutputProcessor(int[] outputIDs, PipelineBuffer[] buffers)
        {
            Hashtable opCache = new Hashtable();
            Dictionary<string, object> dataCache = new Dictionary<string, object>();
            Hashtable oc = componentHelper.GetOutputColumnsIndex();

            string[] compositeObjectList = connection.GetCompositeObjectList(Object);

            // Walks the list backwards so that child processors are already in opCache when
            // SetChildren runs for their parent. This relies on the list placing parents before
            // their children.
            for (int i = compositeObjectList.Length - 1; i >= 0; i--)
            {
                string qbCompositeObjName = compositeObjectList[i];
                OutputProcessor op = new OutputProcessor(connection.GetObject(qbCompositeObjName));
                op.DataCache = dataCache;

                op.SetChildren(opCache);

                string objectName = Utils.GetObjectName(qbCompositeObjName);
                IDTSOutput100 output = null;
                try
                {
                    output = ComponentMetaData.OutputCollection[objectName];
                }
                catch { }

                // Only attached outputs get columns and a buffer. An unattached object is still
                // kept when it has children, so that attached descendants can be reached through
                // it.
                if (output != null && output.IsAttached)
                {
                    op.SetColumns((Hashtable)oc[objectName]);

                    // Maps the output to its buffer by ID, because the order of buffers follows
                    // outputIDs and not the composite list.
                    int bufferIndex = Array.FindIndex(outputIDs, h => h == output.ID);
                    PipelineBufferWS buffer = new PipelineBufferWS(buffers[bufferIndex], System.Globalization.CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
                    op.SetBuffer(buffer);

                    op.SetOutput(output);
                }
                else if (!op.HasChildren())
                {
                    continue;
                }

                opCache[objectName] = op;
            }

            // Returns null when the root object was neither attached nor a parent of an attached
            // output, and PrimeOutput reports that as a missing output.
            return (OutputProcessor)opCache[Object];
        }

        private string BuildWhere()
        {
            string where = Filter;

            // For this deployment type the query text always starts with an ordering on the
            // object's Id field, and the filter is appended after it.
            if (connection.DeploymentType == QBDeploymentType.QBPOS)
            {
                where = string.Format("ORDER BY {0}Id", Object);

                if (!string.IsNullOrEmpty(Filter))
                {
                    where += string.Format(" WHERE {0}", Filter);
                }
            }

            return where;
        }

        #region IDTS API implementation

        string[] ITableNamesProvider.GetTables(ConnectionManager connectionManager)
        {
            string conMgrID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            // The object list is cached per connection manager ID, so the designer does not
            // reconnect each time it asks for the list. Choosing another connection manager
            // refreshes the list.
            if (conMgrID == tableNamesConnectionId)
            {
                return tableNamesCache.ToArray();
            }

            List<string> lstTables = new List<string>();

            IConnection conn = (IConnection)connectionManager.AcquireConnection(null);
            conn.Connect();
            // The connection is closed even when listing fails, and the cache is updated only
            // after a successful listing.
            try
            {
                lstTables.AddRange(conn.GetObjectList());
                lstTables.Sort();
                tableNamesCache = lstTables;
                tableNamesConnectionId = conMgrID;
            }
            finally
            {
                conn.Close();
            }
            return lstTables.ToArray();
        }

        /// <summary>
        /// Redefines the input through which component acquires data from data flow.i.e Not supported as this is a source component
        /// </summary>
        /// <param name="insertPlacement"></param>
        /// <param name="inputID">ID of input before which new input is created</param>
        /// <returns>New IDTSInput100 object</returns>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611890, out cancel);
            throw new PipelineComponentHResultException(-1071611890);
        }

        /// <summary>
        /// Removes the specified input from the inputs collection. Since this component is a source component so there will not be any input to delete.
        /// </summary>
        /// <param name="inputID"></param>
        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611888, out cancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        /// <summary>
        /// Adds a new output to component's Outputs collection.
        /// </summary>
        /// <param name="insertPlacement">Position in outputs collection where new output should go.</param>
        /// <param name="outputID">ID of the newly added output.</param>
        /// <returns></returns>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611889, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        /// <summary>
        /// Deletes the specified output.
        /// </summary>
        /// <param name="outputID">ID of the output, which need to be deleted.</param>
        public override void DeleteOutput(int outputID)
        {
            // Outputs may be deleted even though they cannot be inserted. ReinitializeMetaData
            // rebuilds the full set of outputs from the chosen object.
            ComponentMetaData.OutputCollection.RemoveObjectByID(outputID);
        }

        /// <summary>
        /// Adds column to component's Output Columns collection.
        /// </summary>
        /// <param name="outputID">ID of the output, to which new output column should be added.</param>
        /// <param name="outputColumnIndex"></param>
        /// <param name="name">Unused</param>
        /// <param name="description">Unused</param>
        /// <returns></returns>
        public override IDTSOutputColumn100 InsertOutputColumnAt(
            int outputID,
            int outputColumnIndex,
            string name,
            string description)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611879, out cancel);
            throw new PipelineComponentHResultException(-1071611879);
        }

        /// <summary>
        /// Sets Output column data type properties.
        /// </summary>
        /// <param name="outputID">ID of the output where specified column belongs.</param>
        /// <param name="outputColumnID">ID of the column.</param>
        /// <param name="dataType">Data Type.</param>
        /// <param name="length">Length.</param>
        /// <param name="precision">Precision.</param>
        /// <param name="scale">Scale.</param>
        /// <param name="codePage">CodePage.</param>
        public override void SetOutputColumnDataTypeProperties(
            int outputID,
            int outputColumnID,
            DataType dataType,
            int length,
            int precision,
            int scale,
            int codePage)
        {
            ComponentMetaData.OutputCollection
                .GetObjectByID(outputID)
                .OutputColumnCollection
                .GetObjectByID(outputColumnID)
                .SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion
    }
}
