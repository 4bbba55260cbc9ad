/*
 * Reads rows from a REST resource through a connection manager and writes them into an SSIS data
 * flow, with one output per resource, or per nested sub-collection when the resource has any, plus
 * an error output. Design-time calls set up the custom properties and outputs
 * (ProvideComponentProperties, Initialize) and build the output columns from the resource's fields
 * (ReinitializeMetaData). At run time AcquireConnections opens the shared IConnection. PrimeOutput
 * then builds a tree of OutputProcessor objects, one per resource, pulls root rows in batches and
 * hands each row to the tree, which fills the attached buffers. Rows that fail are sent to the
 * error output when it is attached, or else raised as errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

using WelreRio.Rest;

namespace WelreRio.SqlServer.SSIS
{
    [DtsPipelineComponent(
        IconResource = "Rest.Source.Icon.ico",
        ComponentType = ComponentType.Transform,
        LocalizationType = typeof(WelreRio.SqlServer.SSIS.RestSource),
        UITypeName = "WelreRio.SqlServer.SSIS.RestSourceUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [System.Runtime.InteropServices.ComVisible(false)]
    [WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class RestSource : PipelineComponent
    {
        /// <summary>
        /// Names of the custom properties, the runtime connection and the error column, plus
        /// numeric limits, shared by design-time and run-time code.
        /// </summary>
        internal static class Consts
        {
            public const string ComponentObject = "ComponentObject";
            public const string RestConnection = "REST";
            public const string Resource = "Resource";
            public const string ExtendMetadata = "ResourceExtendMetadata";
            public const string Parameter = "ResourceParameter";

            public const string BatchSize = "BatchSize";
            /// <summary>
            /// Upper bound for BatchSize; Validate repeats the same value as a literal, so both
            /// must change together.
            /// </summary>
            public const int MaxBatchSize = 10000;

            /// <summary>
            /// Length given to every DT_WSTR column that ReinitializeMetaData creates on the error
            /// output.
            /// </summary>
            public const int DefaultColumnLen = 250;

            public const string ErrorDescription = "ErrorDescription";

            public const string LimitResult = "LimitResult";
        }

        /// <summary>
        /// Error codes passed to ErrorSupport and PipelineComponentHResultException; each failure
        /// path reports one of these.
        /// </summary>
        enum HResult
        {
            FailedWithMessage = unchecked((int)0xC002F304),
            InitializeFailed = unchecked((int)0xC0000032),
            ProcessDataFailed = unchecked((int)0xC02090F5),
            ConnectionManagerNotFound = unchecked((int)0xC020801A),
            CannotAcquireConnection = unchecked((int)0xC020801B),
            CannotAcquireConnectionFromManager = unchecked((int)0xC020801C),
            NoDispositionSupport = unchecked((int)0xC004702F),
            PropertyCausesValidationError = unchecked((int)0xC0202021),
            RequiredProperty = unchecked((int)0xC02090A8),
            CannotInsertInputs = unchecked((int)0xC020800E),
            CannotInsertOutputs = unchecked((int)0xC020800F),
            CannotDeleteInputs = unchecked((int)0xC0208010),
            OutputColumnTruncationFailed = unchecked((int)0xC020401F)
        }

        /// <summary>
        /// Wraps this component for property, output and column lookups; created in the
        /// constructor, so it is available to every other member.
        /// </summary>
        private ComponentHelper m_helper;
        /// <summary>
        /// Set by AcquireConnections and cleared by ReleaseConnections; _GetResourceManager reads
        /// it, so any metadata or data call that resolves resources needs a connection acquired
        /// first.
        /// </summary>
        private WelreRio.Rest.IConnection m_connection;

        public RestSource()
            : base()
        {
            m_helper = new ComponentHelper(this);
        }

        /// <summary>
        /// Runs each time the component is loaded; it reattaches editors to the stored properties
        /// and adds any property or output that the stored metadata lacks.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            try
            {
                m_helper.CheckLicense();

                IDTSCustomProperty90 prop = null;

                prop = m_helper.GetProperty(Consts.ComponentObject);
                // The ComponentObject property holds the live component instance, so its value is
                // reset on every load.
                prop.Value = this;

                prop = m_helper.GetProperty(Consts.Resource);
                prop.TypeConverter = Utils.GetTableEditor();

                // GetProperty throws when the property is missing, and the catch then creates
                // Parameter, copying its initial value from a property named "ResourceFilter".
                try
                {
                    prop = m_helper.GetProperty(Consts.Parameter);
                    prop.UITypeEditor = Utils.GetTextEditor();
                }
                catch
                {
                    prop = this.ComponentMetaData.CustomPropertyCollection.New();
                    prop.Name = Consts.Parameter;
                    prop.Value = m_helper.GetProperty("ResourceFilter").Value;
                    prop.UITypeEditor = Utils.GetTextEditor();
                    prop.Description = Res.RestSource.ParameterDescription;
                    prop.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
                }

                // Same pattern for ExtendMetadata: if the lookup throws, the property is created
                // empty with its default persist state.
                try
                {
                    prop = m_helper.GetProperty(Consts.ExtendMetadata);
                    prop.UITypeEditor = Utils.GetTextEditor();
                }
                catch
                {
                    prop = this.ComponentMetaData.CustomPropertyCollection.New();
                    prop.Name = Consts.ExtendMetadata;
                    prop.Value = string.Empty;
                    prop.UITypeEditor = Utils.GetTextEditor();
                    prop.Description = Res.RestSource.ExtendMetadataDescription;
                    prop.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
                    prop.State = DTSPersistState.PS_DEFAULT;
                }

                // The error output is expected at position 1, so a component with only the main
                // output gets one added here.
                if (this.ComponentMetaData.OutputCollection.Count < 2)
                {
                    AddErrorOutput(Res.RestSource.ErrorOutput, 0, 0);
                }
            }
            catch (ApplicationException ex)
            {
                bool pbCancel = false;
                this.ErrorSupport.FireErrorWithArgs((int)HResult.FailedWithMessage, out pbCancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException((int)HResult.InitializeFailed);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pulls all data for the configured Resource and fills every attached output buffer, then
        /// marks end of rowset on each buffer; any exception is reported and rethrown as
        /// ProcessDataFailed.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            OutputProcessor targetProc = null;

            try
            {
                // Builds the processor tree and returns the processor of the root resource; null
                // means the root has no processor.
                targetProc = _GetProcessor(this.Resource, outputIDs, buffers);

                if (targetProc == null)
                {
                    throw new Exception(string.Format(Res.Common.OutputNotFound_1P, Utils.GetObjectName(this.Resource)));
                }

                // Returns the error output ID and its position in the output collection. The ID is
                // used for the metadata lookup and to find the buffer among outputIDs.
                int indxErrorOutput = 0, indxDummy = 0;
                GetErrorOutputInfo(ref indxErrorOutput, ref indxDummy);

                IDTSOutput90 output = this.ComponentMetaData.OutputCollection.GetObjectByID(indxErrorOutput);

                // The error buffer is used only when the error output is attached; the buffers
                // array is parallel to outputIDs, so the ID is turned into an index there.
                PipelineBuffer errorOutputBuffData = output.IsAttached ? buffers[Array.IndexOf(outputIDs, output.ID)] : null;

                int indxErrorColumn = m_helper.GetColumnBufferIndex(output.Buffer, output, Consts.ErrorDescription);

                IResourceManager rootResource = targetProc.GetResourceManager();

                // Only fields the user mapped to output columns are requested from the service.
                string[] selectedFields = _GetSelectedFields(rootResource);

                int maxRows = this.BatchSize;

                string key = null;

                string lastError = string.Empty;

                // LimitResult of 0 means no limit. Otherwise the batch size is capped by it, e.g.
                // BatchSize 200 with LimitResult 50 requests 50 rows at a time.
                int maxReadRows = this.LimitResult;

                int readRows = 0;

                if (maxReadRows != 0 && maxRows > maxReadRows)
                {
                    maxRows = maxReadRows;
                }

                // Pages through the resource: GetData receives the paging key by ref and updates
                // it, and the loop ends on an empty page or once the rows read reach a nonzero
                // limit.
                do
                {
                    object[] rootData = rootResource.GetData(selectedFields, maxRows, ref key);

                    if (rootData == null || rootData.Length == 0)
                    {
                        break;
                    }

                    foreach (object rowData in rootData)
                    {
                        // Counted before Read, so rows that fail also count toward LimitResult.
                        readRows++;

                        try
                        {
                            // Read pushes the row through the processor tree into the output
                            // buffers; on success the continue still runs the finally block first.
                            targetProc.Read(rowData);
                            continue;
                        }
                        catch (Exception exc)
                        {
                            lastError = exc.ToString();
                        }
                        finally
                        {
                            // The data cache is shared by every processor in the tree and holds
                            // one root row's values, so it is emptied after every row, whether
                            // that row succeeded or failed.
                            targetProc.DataCache.Clear();
                        }

                        // With no attached error output a failed row raises an error event with
                        // the exception text, and reading goes on with the next row.
                        if (errorOutputBuffData == null)
                        {
                            bool pbCancel = false;
                            ErrorSupport.FireErrorWithArgs((int)HResult.FailedWithMessage, out pbCancel, new object[] { lastError });
                            continue;
                        }

                        errorOutputBuffData.AddRow();

                        m_helper.SetErrorColumn(errorOutputBuffData, indxErrorColumn, lastError);

                        int indx = -1;

                        // indx tracks the column position in the error buffer and is advanced for
                        // every column, including skipped ones, so it stays aligned with the
                        // buffer layout.
                        foreach (IDTSOutputColumn90 outCol in output.OutputColumnCollection)
                        {
                            indx++;

                            // Special columns (such as the error code columns) and the description
                            // column are skipped; the rest take the root field value of the same
                            // name, and any lookup failure leaves the cell NULL.
                            if (outCol.SpecialFlags == 0 && outCol.Name != Consts.ErrorDescription)
                            {
                                try
                                {
                                    // get value from column name
                                    object value = rootResource.GetFieldValue(rowData, outCol.Name);

                                    if (value == null)
                                    {
                                        errorOutputBuffData.SetNull(indx);
                                        continue;
                                    }

                                    errorOutputBuffData[indx] = value;
                                }
                                catch
                                {
                                    errorOutputBuffData.SetNull(indx);
                                }
                            }
                        }

                        // Marks the row as a redirected error from the error output, with error
                        // code 1 and column 0.
                        errorOutputBuffData.SetErrorInfo(output.ID, 1, 0);
                    }
                } while (maxReadRows == 0 || readRows < maxReadRows);

                // Reached only when the loop ends normally; every buffer passed in is closed,
                // attached or not.
                foreach (PipelineBuffer buffer in buffers)
                {
                    buffer.SetEndOfRowset();
                }
            }
            catch (Exception exc)
            {
                bool pbCancel = false;

                ErrorSupport.FireErrorWithArgs((int)HResult.FailedWithMessage, out pbCancel, new object[] { exc.ToString() });

                this.ErrorSupport.FireErrorWithArgs((int)HResult.ProcessDataFailed, out pbCancel, new object[] { ComponentMetaData.IdentificationString });

                throw new PipelineComponentHResultException((int)HResult.ProcessDataFailed);
            }
        }

        /// <summary>
        /// Resolves the runtime connection named "REST" to its connection manager, asks it for an
        /// IConnection and opens it; each failure step raises its own error code and throws.
        /// </summary>
        public override void AcquireConnections(Object transaction)
        {
            m_connection = null;

            IDTSRuntimeConnection90 runConn = null;

            bool cancel;

            try
            {
                // The collection indexer throws when no runtime connection has that name, which
                // the catch reports as ConnectionManagerNotFound.
                runConn = ComponentMetaData.RuntimeConnectionCollection["REST"];
            }
            catch (Exception)
            {
                ErrorSupport.FireErrorWithArgs((int)HResult.ConnectionManagerNotFound, out cancel, new object[] { "REST" });
                throw new PipelineComponentHResultException((int)HResult.ConnectionManagerNotFound);
            }

            IDTSConnectionManager90 RestCM = runConn.ConnectionManager;

            if (RestCM == null)
            {
                this.ErrorSupport.FireErrorWithArgs((int)HResult.CannotAcquireConnection, out cancel, new object[] { runConn.ConnectionManagerID });
                throw new PipelineComponentHResultException((int)HResult.CannotAcquireConnection);
            }

            try
            {
                // The manager's object is cast to IConnection, so a manager of any other type
                // fails here and is reported with the cast exception's message.
                m_connection = (IConnection)RestCM.AcquireConnection(null);
                m_connection.Connect();
            }
            catch (Exception exc)
            {
                ErrorSupport.FireErrorWithArgs((int)HResult.FailedWithMessage, out cancel, new object[] { exc.Message });
                throw new PipelineComponentHResultException((int)HResult.CannotAcquireConnectionFromManager);
            }
        }

        /// <summary>
        /// Closes the connection opened by AcquireConnections; calling it twice is harmless because
        /// the field is nulled.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (m_connection != null)
            {
                m_connection.Close();
                m_connection = null;
            }
        }

        /// <summary>
        /// Checks run in order, and the first one that fails decides the result: corrupt base
        /// metadata, any inputs, no disposition support, then, only when external metadata is
        /// validated, a missing Resource, a BatchSize outside 1..10000, and finally a main output
        /// without external columns, which asks the designer to reinitialize metadata.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus status = base.Validate();

            if (status == DTSValidationStatus.VS_ISCORRUPT)
            {
                return status;
            }

            // The component is a source, so any input at all makes the metadata corrupt.
            if (ComponentMetaData.InputCollection.Count > 0)
            {
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            bool cancel;

            if (!this.ComponentMetaData.UsesDispositions)
            {
                this.ErrorSupport.FireError((int)HResult.NoDispositionSupport, out cancel);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (!ComponentMetaData.ValidateExternalMetadata)
            {
                return status;
            }

            if (string.IsNullOrEmpty(Resource))
            {
                this.ErrorSupport.FireErrorWithArgs((int)HResult.FailedWithMessage, out cancel, new object[] { Res.RestSource.ResourceNotSpecified });
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if (BatchSize <= 0 || BatchSize > 10000)
            {
                this.ErrorSupport.FireErrorWithArgs(
                    (int)HResult.PropertyCausesValidationError,
                    out cancel, new object[] { Consts.BatchSize });
                return DTSValidationStatus.VS_ISBROKEN;
            }

            IDTSOutput90 output = m_helper.GetOutput(false);

            if (output.ExternalMetadataColumnCollection.Count == 0)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }
            
            return status;
        }

        /// <summary>
        /// Resets the component to a clean state and creates the runtime connection, all custom
        /// properties, the main output and the error output with its description column.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            RemoveAllInputsOutputsAndCustomProperties();

            this.ComponentMetaData.UsesDispositions = true;

            this.ComponentMetaData.Description = Res.RestSource.Description;
            this.ComponentMetaData.ContactInfo = this.ComponentMetaData.Description + "; WELRERIO LLC;"
                + " SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;"
                + "0";

            IDTSRuntimeConnection90 runtimeConnection = ComponentMetaData.RuntimeConnectionCollection.New();
            runtimeConnection.Name = Consts.RestConnection;
            runtimeConnection.Description = Res.RestSource.ConnectionDescription;

            IDTSCustomProperty90 custProp = null;

            custProp = ComponentMetaData.CustomPropertyCollection.New();
            custProp.Name = Consts.ComponentObject;
            custProp.Value = this;
            custProp.TypeConverter = "NOTBROWSABLE";

            custProp = ComponentMetaData.CustomPropertyCollection.New();
            custProp.Name = Consts.BatchSize;
            // Default page size of 200 rows; Validate accepts values from 1 to 10000.
            custProp.Value = 200;
            custProp.Description = Res.RestSource.BatchSizeDescription;
            custProp.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

            custProp = ComponentMetaData.CustomPropertyCollection.New();
            custProp.Name = Consts.Resource;
            custProp.Value = string.Empty;
            custProp.TypeConverter = Utils.GetTableEditor();
            custProp.Description = Res.RestSource.ResourceDescription;
            custProp.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

            custProp = ComponentMetaData.CustomPropertyCollection.New();
            custProp.Name = Consts.Parameter;
            custProp.Value = string.Empty;
            custProp.UITypeEditor = Utils.GetTextEditor();
            custProp.Description = Res.RestSource.ParameterDescription;
            custProp.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

            custProp = ComponentMetaData.CustomPropertyCollection.New();
            custProp.Name = Consts.ExtendMetadata;
            custProp.Value = string.Empty;
            custProp.UITypeEditor = Utils.GetTextEditor();
            custProp.Description = Res.RestSource.ExtendMetadataDescription;
            custProp.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
            custProp.State = DTSPersistState.PS_DEFAULT;

            custProp = ComponentMetaData.CustomPropertyCollection.New();
            custProp.Name = Consts.LimitResult;
            // 0 turns the row limit off in PrimeOutput.
            custProp.Value = 0;
            custProp.Description = Res.RestSource.LimitResultDescription;

            IDTSOutput90 output = ComponentMetaData.OutputCollection.New();
            output.Name = Res.RestSource.OutputName;
            // Marking external metadata columns as used lets Validate report VS_NEEDSNEWMETADATA
            // until ReinitializeMetaData has filled them.
            output.ExternalMetadataColumnCollection.IsUsed = true;
            ComponentMetaData.ValidateExternalMetadata = true;

            AddErrorOutput(Res.RestSource.ErrorOutput, 0, 0);

            // AddErrorOutput appended the error output after the main output, so it sits at index
            // 1.
            IDTSOutput90 errorOutput = ComponentMetaData.OutputCollection[1];
            IDTSOutputColumn90 outCol = errorOutput.OutputColumnCollection.New();
            outCol.Name = Consts.ErrorDescription;
            outCol.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);
        }

        /// <summary>
        /// Rebuilds the columns of every output from the fields the service reports for the root
        /// resource and its sub-collections, and builds the error output's columns from the root
        /// resource's fields.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string resource = this.Resource;

            if (string.IsNullOrEmpty(resource))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs((int)HResult.RequiredProperty, out cancel,
                    new object[] { Consts.Resource, ComponentMetaData.IdentificationString });
                throw new PipelineComponentHResultException((int)HResult.RequiredProperty);
            }

            Hashtable hashCols = new Hashtable();
            ArrayList lstErrorCols = new ArrayList();
            Hashtable hashFieldCache = new Hashtable();

            // The root resource first, then its sub-collection names.
            string[] resources = _GetResources(resource);

            foreach (string resName in resources)
            {
                ArrayList lstCols = new ArrayList();

                // A nested name such as "A.B" is walked prefix by prefix ("A", then "A.B"), so
                // each sub-output also receives the columns of every ancestor that is in the
                // resource list.
                string[] subResources = resName.Split(new string[] { "." }, StringSplitOptions.None);

                string currentRes = string.Empty;

                foreach (string subRes in subResources)
                {
                    if (!string.IsNullOrEmpty(currentRes))
                    {
                        currentRes += ".";
                    }

                    currentRes += subRes;

                    // The anonymous method reads currentRes, which is updated on each pass, so it
                    // always compares against the current prefix.
                    Predicate<string> hasResource = delegate(string item)
                    {
                        return item.Equals(currentRes, StringComparison.OrdinalIgnoreCase);
                    };

                    if (Array.Exists(resources, hasResource))
                    {
                        IResourceManager rootResource = _GetResourceManager(currentRes);
                        string composite = rootResource.Composite;

                        // Fields are cached per resource name because the same ancestor is visited
                        // again for each of its sub-collections.
                        IField[] fields = (IField[])hashFieldCache[currentRes];

                        if (fields == null)
                        {
                            hashFieldCache[currentRes] = fields = rootResource.GetFields();
                        }

                        foreach (IField fld in fields)
                        {
                            // Fields named "{}" get no column.
                            if (fld.Name == "{}")
                            {
                                continue;
                            }

                            RefreshColumn rcol = new RefreshColumn();
                            // Output column names carry the resource's Composite prefix, which
                            // keeps same-named fields of different resources distinct;
                            // OutputProcessor uses the same prefix + Id keys.
                            rcol.Name = composite + fld.Id;
                            rcol.DataType = (DataType)fld.FieldType;
                            rcol.Length = fld.Length;
                            rcol.Precision = fld.Precision;
                            rcol.Scale = fld.Scale;
                            rcol.CodePage = 0;

                            lstCols.Add(rcol);

                            // The error list is non-null only while the first entry, the root
                            // resource, is processed, so error columns hold the root fields by
                            // bare Id, all as DT_WSTR of DefaultColumnLen.
                            if (lstErrorCols != null)
                            {
                                RefreshColumn rerr = new RefreshColumn();
                                rerr.Name = fld.Id;
                                rerr.DataType = DataType.DT_WSTR;
                                rerr.Length = Consts.DefaultColumnLen;
                                lstErrorCols.Add(rerr);
                            }
                        }
                    }
                }

                string subName = Utils.GetObjectName(resName);

                // A single resource maps to the fixed main output name; with sub-collections each
                // output is named after its resource.
                if (resources.Length == 1)
                {
                    subName = Res.RestSource.OutputName;
                }

                hashCols[subName] = lstCols;

                if (lstErrorCols != null)
                {
                    hashCols[m_helper.GetOutput(true).Name] = lstErrorCols;
                    lstErrorCols = null;
                }
            }

            // m_helper.RefreshColumns receives a map from output name to its RefreshColumn list.
            m_helper.RefreshColumns(hashCols, false);
        }

        // used from UI
        ArrayList m_tables;
        string m_prevTablesID = string.Empty;
        /// <summary>
        /// Lists the connection's resources, sorted, for the designer. The result is cached against
        /// the ID of the first runtime connection's manager, and the cache key is stored only after
        /// a successful listing.
        /// </summary>
        internal ArrayList GetTables(ConnectionManager manager)
        {
            // cache for current manager
            string managerID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

            if (managerID == m_prevTablesID)
            {
                return m_tables;
            }

            m_tables = new ArrayList();

            IConnection connection = (IConnection)manager.AcquireConnection(null);
            connection.Connect();

            try
            {
                string[] resourceList = connection.GetResourceList(0);

                Array.Sort(resourceList);

                m_tables.AddRange(resourceList);

                m_prevTablesID = managerID;
            }
            finally
            {
                connection.Close();
            }

            return m_tables;
        }

        /// <summary>
        /// Inputs and extra outputs cannot be added, and inputs cannot be deleted; each attempt
        /// raises its error and throws.
        /// </summary>
        public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError((int)HResult.CannotInsertInputs, out cancel);
            throw new PipelineComponentHResultException((int)HResult.CannotInsertInputs);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError((int)HResult.CannotDeleteInputs, out cancel);
            throw new PipelineComponentHResultException((int)HResult.CannotDeleteInputs);
        }

        public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError((int)HResult.CannotInsertOutputs, out cancel);
            throw new PipelineComponentHResultException((int)HResult.CannotInsertOutputs);
        }

        public override void DeleteOutput(int outputID)
        {
            this.ComponentMetaData.OutputCollection.RemoveObjectByID(outputID);
        }

        public override IDTSOutputColumn90 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            return base.InsertOutputColumnAt(outputID, outputColumnIndex, name, description);
        }

        /// <summary>
        /// Gives a text only for the truncation code; any other code returns null.
        /// </summary>
        public override string DescribeRedirectedErrorCode(int iErrorCode)
        {
            String msg = null;
            if (iErrorCode == (int)HResult.OutputColumnTruncationFailed)
            {
                msg = this.ComponentMetaData.GetErrorDescription(iErrorCode);
            }
            return msg;
        }

        /// <summary>
        /// Applies the requested data type to the output column as given, with no checks.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID,
            DataType dataType, int length, int precision, int scale, int codePage)
        {
            IDTSOutput90 output = this.ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            IDTSOutputColumn90 column = output.OutputColumnCollection.GetObjectByID(outputColumnID);
            column.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDescription
        {
            get
            {
                return Res.RestSource.Description;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDisplayName
        {
            get
            {
                return Res.RestSource.DisplayName;
            }
        }

        /// <summary>
        /// The property value is unboxed straight to int.
        /// </summary>
        internal int BatchSize
        {
            get
            {
                return (int)m_helper.GetProperty(Consts.BatchSize).Value;
            }
        }

        internal string Resource
        {
            get
            {
                return m_helper.GetPropertyAsString(Consts.Resource);
            }
        }

        /// <summary>
        /// Falls back to the "ResourceFilter" property when Parameter cannot be read.
        /// </summary>
        internal string Parameter
        {
            get
            {
                try
                {
                    return m_helper.GetPropertyAsString(Consts.Parameter);
                }
                catch
                {
                    return m_helper.GetPropertyAsString("ResourceFilter");
                }
            }
        }

        internal string ExtendMetadata
        {
            get
            {
                try
                {
                    return m_helper.GetPropertyAsString(Consts.ExtendMetadata);
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Any failure to read the property, such as a missing property, yields 0, which means no
        /// limit.
        /// </summary>
        internal int LimitResult
        {
            get
            {
                try
                {
                    return (int)m_helper.GetProperty(Consts.LimitResult).Value;
                }
                catch
                {
                    return 0;
                }
            }
        }

        // get processor tree
        private OutputProcessor _GetProcessor(string mainResource, int[] outputIDs, PipelineBuffer[] buffers)
        {
            OutputProcessor procMain = null;

            Hashtable mapRMToProc = new Hashtable();

            Hashtable procDataCache = new Hashtable();

            Hashtable hashOutputToCols = m_helper.GetOutputColumnsIndex();
            
            // order is important - everybody has parent here!
            string[] resources = _GetResources(mainResource);

            int length = resources.Length;

            // Walks the list backwards so sub-collections, which follow the root in the list,
            // exist in mapRMToProc before their parents call SetChildren; the root is built last.
            for (int indx = length - 1; indx >= 0; indx--)
            {
                string name = resources[indx];

                IResourceManager resMan = this._GetResourceManager(name);

                OutputProcessor proc = new OutputProcessor(resMan);

                proc.DataCache = procDataCache;

                proc.SetChildren(mapRMToProc);

                if (name == mainResource)
                {
                    procMain = proc;
                }

                string outputName = Utils.GetObjectName(name);

                if (resources.Length == 1)
                {
                    outputName = Res.RestSource.OutputName;
                }

                IDTSOutput90 output = null;

                try
                {
                    // An output missing from the collection throws, leaving output null.
                    output = this.ComponentMetaData.OutputCollection[outputName];
                }
                catch
                {
                    // ignore missing outputs - source API may contain more info than needed
                }

                if (output != null && output.IsAttached)
                {
                    proc.SetColumns((Hashtable)hashOutputToCols[outputName]);

                    // The output's ID is looked up in outputIDs to pick the buffer at the same
                    // index in buffers.
                    int indxOutput = Array.FindIndex<int>(outputIDs, delegate (int item)
                    {
                        return item == output.ID;
                    });

                    // The buffer is wrapped together with the culture given by the component's
                    // LocaleID.
                    PipelineBufferWS destBuffer = new PipelineBufferWS(
                        buffers[indxOutput], System.Globalization.CultureInfo.GetCultureInfo(this.ComponentMetaData.LocaleID));

                    proc.SetBuffer(destBuffer);
                }
                else if (!proc.HasChildren())
                {
                    // The root resource is never expected to reach this branch.
                    System.Diagnostics.Debug.Assert(name != mainResource);

                    // skip unnecessary selects if no output and no children
                    continue;
                }

                // Stored under the output name, which is the same key hashOutputToCols uses.
                mapRMToProc[outputName] = proc;
            }

            return procMain;
        }

        // get list of root resource and all subresources
        private string[] _GetResources(string root)
        {
            ArrayList list = new ArrayList();

            // main list first since all will link to it
            list.Add(root);

            // Sub-collection names come from the root's resource manager, so this needs an open
            // connection.
            IResourceManager rootResource = this._GetResourceManager(root);

            // sub collections
            list.AddRange(rootResource.GetCollections());

            return (string[])list.ToArray(typeof(string));
        }

        // get arguments
        private string[] _GetParameters()
        {
            // Each non-empty line of the Parameter text is one parameter; "x\r\n\r\ny" gives ["x",
            // "y"].
            return Parameter.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        // get resource manager for name and apply settings
        private IResourceManager _GetResourceManager(string name)
        {
            // Every call builds a fresh manager and gives it the current ExtendMetadata and
            // parameter values.
            IResourceManager rm = m_connection.GetResourceManager(name);

            rm.ExtendMetadata = ExtendMetadata;

            rm.SetParameters(_GetParameters());

            return rm;
        }

        // selected fields by user
        private string[] _GetSelectedFields(IResourceManager resourceMan)
        {
            Hashtable mapCols = new Hashtable();

            // With exactly two outputs, the main one and the error one, the main output is used;
            // otherwise the output named after the resource is looked up.
            IDTSOutput90 output = this.ComponentMetaData.OutputCollection.Count == 2
                ? m_helper.GetOutput(false)
                : this.ComponentMetaData.OutputCollection[resourceMan.Name];

            foreach (IDTSOutputColumn90 col in output.OutputColumnCollection)
            {
                // added by user
                if (col.ExternalMetadataColumnID != 0)
                {
                    IDTSExternalMetadataColumn90 extmd = output.ExternalMetadataColumnCollection.GetObjectByID(col.ExternalMetadataColumnID);
                    mapCols[extmd.Name] = null;
                }
            }

            ArrayList lst = new ArrayList();

            // The result keeps the resource's own field order, not the order of the output
            // columns.
            foreach (IField fld in resourceMan.GetFields())
            {
                if (mapCols.Contains(fld.Id))
                {
                    lst.Add(fld.Id);
                }
            }

            return (string[])lst.ToArray(typeof(string));
        }

        /// <summary>
        /// Custom processor.
        /// </summary>
        private class OutputProcessor : CompositeOutputProcessorWS
        {
            /// <summary>
            /// The resource this processor reads; its Composite prefix and Name drive column keys
            /// and parent checks.
            /// </summary>
            WelreRio.Rest.IResourceManager m_resourceMan;

            // build cache of columns
            public OutputProcessor(IResourceManager resourceMan) : base()
            {
                m_resourceMan = resourceMan;
                Hashtable cols = new Hashtable();

                foreach (IField fld in m_resourceMan.GetFields())
                {
                    // Registers every field under its prefixed key so LoadData knows which values
                    // to fetch; -1 stands for no buffer index.
                    cols[m_resourceMan.Composite + fld.Id] = -1; // do not track index
                }

                base.SetColumns(cols);
            }

            // get resource manager
            public IResourceManager GetResourceManager()
            {
                return m_resourceMan;
            }

            // child?
            protected override bool IsParent(CompositeProcessor proc)
            {
                OutputProcessor parent = (OutputProcessor)proc;
                return parent.m_resourceMan.Name.StartsWith(m_resourceMan.Name + ".");
            }

            // read every row as record using current processor
            protected override bool ReadComposite(Object resourceMan)
            {
                // invalid processor
                if (string.IsNullOrEmpty(m_resourceMan.Composite))
                {
                    // A resource with an empty Composite prefix has no nested rows to expand here.
                    return false;
                }

                // Gets the nested rows held inside the record passed in, and each one is read as
                // its own record.
                Object[] rows = m_resourceMan.GetCompositeData(resourceMan);

                if (rows != null)
                {
                    for (int length = rows.Length, indx = 0; indx < length; indx++)
                    {
                        Object rowData = rows[indx];

                        this.ReadRecord(rowData);
                    }
                }

                return true;
            }

            // load data from resource
            protected override void LoadData(object resource)
            {
                string prefix = m_resourceMan.Composite;

                foreach (DictionaryEntry de in m_colsMap)
                {
                    string key = (string)de.Key;

                    // skip wrong composite
                    if (!string.IsNullOrEmpty(prefix) && !key.StartsWith(prefix))
                    {
                        continue;
                    }

                    object val = null;

                    try
                    {
                        // get custom value
                        val = m_resourceMan.GetFieldValue(resource, key.Substring(prefix.Length));
                    }
                    catch(Exception exc)
                    {
                        // The wrapped exception names the full column key, with the original
                        // failure kept as the inner exception.
                        throw new Exception(string.Format(Res.Common.FailedGetField_1P, key), exc);
                    }
                    
                    // save in cache
                    this.DataCache[key] = val;
                }
            }
        }
    }
}
