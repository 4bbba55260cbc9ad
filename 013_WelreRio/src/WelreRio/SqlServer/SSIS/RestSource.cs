/*
 * Implements a data-flow source component for SSIS that reads records from REST resources through
 * an IConnection and writes them to one or more pipeline outputs plus an error output. At design
 * time ProvideComponentProperties creates the custom properties and outputs, Initialize adds
 * properties that older saved metadata lacks, and ReinitializeMetaData builds output columns from
 * the fields that each resource manager reports. At run time AcquireConnections opens the
 * connection that GetResourceManager depends on. PrimeOutput then builds a tree of nested
 * OutputProcessor objects, pulls records in batches, and pushes each record and its child records
 * into the attached buffers, sending conversion errors to the error output. ReleaseConnections
 * closes the connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.Rest;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class with the pipeline as a source adapter whose editor is loaded by type
    /// name from a separate UI assembly.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsPipelineComponent(
        ComponentType = ComponentType.SourceAdapter,
        IconResource = "Rest.Source.Icon.ico",
        LocalizationType = typeof(RestSource),
        UITypeName = "WelreRio.SqlServer.SSIS.RestSourceUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
    )]
    [System.Runtime.InteropServices.ComVisible(false)]
    [WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
    public class RestSource : PipelineComponentEx, ITableNamesProvider
    {
        #region Consts

        /// <summary>
        /// Names used as keys into the custom property collection and the runtime connection
        /// collection, so each must match the names created in ProvideComponentProperties and
        /// Initialize.
        /// </summary>
        internal static class Consts
        {
            public const string RestConnection = "REST";
            public const string Resource = "Resource";
            public const string RootOutput = "RootOutput";
            public const string Endpoint = "Endpoint";
            public const string ExtendMetadata = "ResourceExtendMetadata";
            public const string Parameter = "ResourceParameter";
            public const string BatchSize = "BatchSize";
            /// <summary>
            /// Validate rejects any BatchSize above this value or below 1.
            /// </summary>
            public const int MaxBatchSize = 10000;
            public const string LimitResult = "LimitResult";
        }

        #endregion

        #region Error Codes

        /// <summary>
        /// HRESULT-style codes passed to ErrorSupport and PipelineComponentHResultException.
        /// DTS_E_INITIALIZE and ERROR_PROPERTIES hold the same value.
        /// </summary>
        const int DTS_E_INITIALIZE = -1073548540;
        const int DTS_E_THROWFROMINIT = -1073741774;
        const int ERROR_OUTPUTCELLCONVERT = -2147290364;
        const int ERROR_CONNECTION = -1071636470;
        const int ERROR_INCORRECTCONNECTIONMANAGERASSIGNMENT = -1071611878;
        const int ERROR_CONNECTIONMANAGERASSIGNMENT = -1071611877;
        const int ERROR_USESDISPOSITIONS = -1073450961;
        const int ERROR_PROPERTIES = -1073548540;
        const int ERROR_BATCHSIZE = -1071636447;
        const int ERROR_COMPONENTVALIDATION = -1071628250;
        const int ERROR_INSERTINPUTS = -1071611890;
        const int ERROR_DELETEINPUTS = -1071611888;
        const int ERROR_INSERTOUTPUTS = -1071611889;
        const int ERROR_BUFFERTYPEREDIRECTED = -1071628257;

        #endregion

        #region OutputProcessor

        /// <summary>
        /// One processor per resource level. Each one fills the DataCache that all processors
        /// share, using keys of the form Composite plus field Id, and finds its children by
        /// resource-name prefix.
        /// </summary>
        sealed class OutputProcessor : CompositeOutputProcessorWS
        {
            bool m_isCustomRootOutput;
            IResourceManager m_resourceManager;

            public OutputProcessor(IResourceManager resourceManager)
            {
                m_resourceManager = resourceManager;

                // Keys use the same Composite-plus-Id form that ReinitializeMetaData gives to
                // column names, so LoadRecordDataInCache can strip the prefix again. Each key
                // starts at -1, and CreateOutputHierarchy replaces the whole map for outputs that
                // are attached.
                var colsMap = new Hashtable();
                foreach (var f in m_resourceManager.GetFields())
                    colsMap[m_resourceManager.Composite + f.Id] = -1;
                SetColumns(colsMap);
            }

            public IResourceManager GetResourceManager()
            {
                return m_resourceManager;
            }

            public bool IsCustomRootOutput
            {
                get { return m_isCustomRootOutput; }
                set { m_isCustomRootOutput = value; }
            }

            protected override bool IsParentOf(CompositeProcessor op)
            {
                // The other processor counts as a descendant when its name starts with this name
                // plus '/'. For example, 'orders' matches 'orders/lines' and also
                // 'orders/lines/tax', but not 'ordersArchive'.
                return ((OutputProcessor)op).m_resourceManager.Name.StartsWith(m_resourceManager.Name + '/');
            }

            protected override void OutputChildRecords(object o)
            {
                // GetCompositeData returns the nested records of o for this level. A null result
                // outputs nothing, and each record that is returned is written together with its
                // own children.
                object[] data = m_resourceManager.GetCompositeData(o);
                if (data != null)
                    foreach (object d in data)
                        OutputRecordWithChildren(d);
            }

            protected override void AddBlankRowAsDelimiter()
            {
                // A processor marked as the custom root output writes no blank delimiter row; all
                // other processors use the base behaviour.
                if (!IsCustomRootOutput)
                    base.AddBlankRowAsDelimiter();
            }

            /// <summary>
            /// Loads only the columns whose key starts with this level's Composite, or every column
            /// when Composite is empty. It strips the prefix to get the field path inside o: with
            /// Composite C, the key C+"qty" reads field "qty". The value is stored under the full
            /// key in the shared cache.
            /// </summary>
            protected override void LoadRecordDataInCache(object o)
            {
                // load from source
                string comp = m_resourceManager.Composite;
                foreach (DictionaryEntry de in m_colsMap)
                {
                    var path = (string)de.Key;
                    if (String.IsNullOrEmpty(comp) || path.StartsWith(comp))
                    {
                        object value = null;
                        try
                        {
                            value = m_resourceManager.GetFieldValue(o, path.Substring(comp.Length));
                        }
                        catch (Exception x)
                        {
                            // Any failure is rethrown with the full column key in the message, and
                            // the original exception is kept as the inner exception.
                            throw new Exception(String.Format(Res.Common.FailedGetField_1P, path), x);
                        }
                        DataCache[path] = value;
                    }
                }
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// These hold the resource, endpoint and root output from the last metadata refresh.
        /// ReinitializeMetaData compares them with the current properties to decide whether to keep
        /// column mappings, and the internal Current* properties set them from outside.
        /// </summary>
        string m_currentResource;
        string m_currentEndpoint;
        string m_currentRootOutput;

        ComponentHelper m_helper;
        /// <summary>
        /// Set only by AcquireConnections after Connect succeeds, and cleared by
        /// ReleaseConnections. GetResourceManager dereferences it, so ReinitializeMetaData and
        /// PrimeOutput need an open connection.
        /// </summary>
        IConnection m_connection;
        /// <summary>
        /// Holds the sorted resource list that GetTables returned for the connection manager ID
        /// stored in m_tablesConnection.
        /// </summary>
        List<string> m_tablesCache;
        string m_tablesConnection = String.Empty;

        #endregion

        #region Constructors

        public RestSource()
        {
            m_helper = new ComponentHelper(this);
        }

        #endregion

        #region Design-Time code

        /// <summary>
        /// A new component has no custom properties yet and returns at once, because
        /// ProvideComponentProperties creates them. For saved components it adds the RootOutput,
        /// Parameter and ExtendMetadata properties when they are missing, and adds an error output
        /// when fewer than two outputs exist.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                m_helper.SetComponentObjectReference();

                // force table editor
                m_helper.GetProperty(Consts.Resource).TypeConverter = Utils.GetTableEditor();

                // fix previous version that did not have root output
                if (m_helper.GetProperty(Consts.RootOutput) == null)
                {
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.RootOutput,
                        Res.RestSource.RootOutputDescription,
                        String.Empty,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY,
                        DTSPersistState.PS_DEFAULT
                        );
                }

                // force text editor in case parameter property was missing expression and did not have editor
                try
                {
                    // GetProperty throwing is treated as "property missing", and the catch block
                    // creates the property.
                    m_helper.GetProperty(Consts.Parameter).UITypeEditor = Utils.GetTextEditor();
                }
                catch
                {
                    // The recreated Parameter property takes the current Resource property value
                    // as its initial value.
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.Parameter,
                        Res.RestSource.ParameterDescription,
                        m_helper.GetProperty(Consts.Resource).Value,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY,
                        DTSPersistState.PS_DEFAULT
                        ).UITypeEditor = Utils.GetTextEditor();
                }

                // force text editor in case extend metadata property was missing expression and did not have editor
                try
                {
                    m_helper.GetProperty(Consts.ExtendMetadata).UITypeEditor = Utils.GetTextEditor();
                }
                catch
                {
                    // Persisted as CDATA, matching how ProvideComponentProperties creates it.
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.ExtendMetadata,
                        Res.RestSource.ExtendMetadataDescription,
                        String.Empty,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY,
                        DTSPersistState.PS_PERSISTASCDATA
                        ).UITypeEditor = Utils.GetTextEditor();
                }

                // Output index 0 is the main output and index 1 the error output, so a count below
                // two means the error output is missing.
                if (ComponentMetaData.OutputCollection.Count < 2)
                    AddErrorOutput(Res.RestSource.ErrorOutput, 0, 0);
            }
            catch (ApplicationException ex)
            {
                // Only an ApplicationException is reported and turned into DTS_E_THROWFROMINIT.
                // Every other exception is swallowed.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(DTS_E_INITIALIZE, out cancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException(DTS_E_THROWFROMINIT);
            }
            catch (Exception)
            {
                // ignore initialize errors, this is sometimes OK in design mode
            }
        }

        [Browsable(false)]
        public static string ComponentDescription
        {
            get
            {
                return Res.RestSource.Description;
            }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get
            {
                return Res.RestSource.DisplayName;
            }
        }

        #endregion

        #region Public Properties

        internal int BatchSize
        {
            // The property is created with the int 200, and the direct cast throws if it ever
            // holds another type.
            get { return (int)m_helper.GetProperty(Consts.BatchSize).Value; }
        }

        internal string Resource
        {
            get { return m_helper.GetPropertyAsString(Consts.Resource); }
        }

        internal string RootOutput
        {
            get { return m_helper.GetPropertyAsString(Consts.RootOutput); }
        }

        internal string Endpoint
        {
            get { return m_helper.GetPropertyAsString(Consts.Endpoint); }
        }

        internal string Parameter
        {
            get
            {
                // The raw value goes through VariablesPlaceholdersHelper, which fills variable
                // placeholders using the escaping that Connection.EscapeRestParameterVariable
                // derives from the same string. When the property is absent, the value falls back
                // to GetPropertyAsString.
                var p = m_helper.GetProperty(Consts.Parameter);

                if (p != null)
                {
                    string s = p.Value.ToString();
                    return VariablesPlaceholdersHelper.ReplaceValues(
                        s,
                        this,
                        null,
                        null,
                        WelreRio.Rest.Connection.EscapeRestParameterVariable(s)
                        );
                }

                return m_helper.GetPropertyAsString(Consts.Parameter);
            }
        }

        internal string ExtendMetadata
        {
            get { return m_helper.GetPropertyAsString(Consts.ExtendMetadata); }
        }

        internal int LimitResult
        {
            // 0 means no limit, as PrimeOutput treats it.
            get { return m_helper.GetPropertyValue<int>(Consts.LimitResult); }
        }

        internal string CurrentResource
        {
            set { m_currentResource = value; }
            get { return m_currentResource; }
        }

        internal string CurrentEndpoint
        {
            set { m_currentEndpoint = value; }
            get { return m_currentEndpoint; }
        }

        internal string CurrentRootOutput
        {
            set { m_currentRootOutput = value; }
            get { return m_currentRootOutput; }
        }

        #endregion

        #region PipelineComponent Overrides

        /// <summary>
        /// PrimeOutput sends every exception in the whole run to HandleFatalPrimeOutputError, and
        /// buffers are closed only when the loop finishes normally.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                OutputProcessor rootProcessor;
                // rootProcessor is set only when RootOutput names a resource; GetFields uses it to
                // add the identifier column.
                OutputProcessor processor = CreateOutputHierarchy(Resource, outputIDs, buffers, out rootProcessor);
                if (processor == null)
                    throw new Exception(String.Format(Res.Common.OutputNotFound_1P, Utils.GetObjectName(Resource)));

                int errorOutputID = 0;
                int errorOutputIndex = 0;
                // The error buffer is found by matching the error output ID in outputIDs. When
                // that output is not attached, errorHandler stays null and conversion errors
                // become warnings.
                GetErrorOutputInfo(ref errorOutputID, ref errorOutputIndex);
                IDTSOutput100 errorOutput = ComponentMetaData.OutputCollection.GetObjectByID(errorOutputID);
                PipelineBuffer buffer = errorOutput.IsAttached ? buffers[Array.IndexOf(outputIDs, errorOutput.ID)] : null;
                ErrorOutputHelper errorHandler = (buffer != null ? new ErrorOutputHelper(errorOutput, buffer, this, m_helper) : null);

                // get resource
                IResourceManager resourceManager = processor.GetResourceManager();
                string[] fields = GetFields(resourceManager, rootProcessor);

                int batchSize = BatchSize;
                // Passed by ref to every GetData call, so the resource manager can carry state
                // from one batch to the next. It starts as null.
                string oDataSection = null;

                int recordsToOutput = LimitResult;
                int recordsCounter = 0;
                // This stops the first request from fetching more than needed. With BatchSize 200
                // and LimitResult 50, the batch becomes 50.
                if (recordsToOutput != 0 && batchSize > recordsToOutput)
                    batchSize = recordsToOutput; // reset to limit duplicate download

                bool moreRecords = true;
                while (moreRecords)
                {
                    object[] data = resourceManager.GetData(fields, batchSize, ref oDataSection);
                    // Reading stops at the first null or empty batch.
                    if (data == null || data.Length == 0)
                        break;

                    // The whole batch is counted before the limit is checked. With limit 250 and
                    // batch size 200, the second batch still counts 200 rows read, even though
                    // only 50 of them are output.
                    IncrementRowsRead(data.Length);

                    foreach (object o in data)
                    {
                        recordsCounter++;

                        try
                        {
                            // Writes the record to this level's buffer and recurses into child
                            // levels through OutputChildRecords.
                            processor.OutputRecordWithChildren(o);
                        }
                        catch (OutputWriteException x)
                        {
                            IDTSOutputColumn100 col = x.OutputColumn;
                            // HandleOutputColumnError decides the disposition for the failing
                            // column. The error handler receives it together with the current
                            // cache values for the redirected row.
                            int action = m_helper.HandleOutputColumnError(col, x);
                            if (errorHandler != null)
                                errorHandler.RegisterError(x, action, col.ID, processor.DataCache, null);
                            else
                                ErrorSupport.FireWarningWithArgs(ERROR_OUTPUTCELLCONVERT, new object[] { x.Message });
                        }
                        finally
                        {
                            // All processors share this cache, so it is cleared after every
                            // record, whether it succeeded or failed. Without this, values from
                            // one record would leak into the next.
                            processor.DataCache.Clear();
                        }

                        // With limit 250, the 250th record sets moreRecords to false, which ends
                        // both the inner loop and the outer loop. With limit 0 it always stays
                        // true.
                        moreRecords = !(recordsToOutput != 0 && recordsCounter >= recordsToOutput);
                        if (!moreRecords)
                            break;
                    }
                }

                // close output
                foreach (PipelineBuffer buffer1 in buffers)
                    buffer1.SetEndOfRowset();
            }
            catch (Exception ex)
            {
                m_helper.HandleFatalPrimeOutputError(ex);
            }
        }

        public override void AcquireConnections(object transaction)
        {
            Rest.ResourceManager.LoadInteractiveMode(VariableDispenser); // needed for custom in-line oauth

            // get component manager
            if (m_connection != null)
            {
                bool cancel;
                ErrorSupport.FireError(
                    ERROR_CONNECTION,
                    out cancel
                    );
                throw new PipelineComponentHResultException(ERROR_CONNECTION);
            }

            // get runtime connection 
            IDTSRuntimeConnection100 conn;
            try
            {
                // The indexer throws when no runtime connection has this name, and the catch
                // reports it as a wrong assignment.
                conn = ComponentMetaData.RuntimeConnectionCollection[Consts.RestConnection];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    ERROR_INCORRECTCONNECTIONMANAGERASSIGNMENT,
                    out cancel,
                    new object[] { Consts.RestConnection }
                    );
                throw new PipelineComponentHResultException(ERROR_INCORRECTCONNECTIONMANAGERASSIGNMENT);
            }

            IDTSConnectionManager100 cm = conn.ConnectionManager;
            if (cm == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    ERROR_CONNECTIONMANAGERASSIGNMENT,
                    out cancel,
                    new object[] { conn.ConnectionManagerID }
                    );
                throw new PipelineComponentHResultException(ERROR_CONNECTIONMANAGERASSIGNMENT);
            }

            try
            {
                // m_connection is assigned only after Connect returns, so a failed connect leaves
                // it null and the failure goes to HandleAcquireConnectionError.
                IConnection connection = (IConnection)cm.AcquireConnection(null);
                connection.Connect();

                m_connection = connection;
                // This assumes the concrete connection type Rest.Connection and may create the
                // Endpoint property with a default value taken from the configuration.
                SetRestConnectionCredentialsFormat((Rest.Connection)m_connection);
            }
            catch (Exception x)
            {
                m_helper.HandleAcquireConnectionError(x);
            }
        }

        /// <summary>
        /// Closes the connection and clears the field so AcquireConnections can run again.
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
        /// The checks run in order: licence, base validation, no inputs, dispositions enabled.
        /// Then, only when ValidateExternalMetadata is on, a Resource must be set, BatchSize must
        /// be between 1 and MaxBatchSize, and the main output must have external metadata columns.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            m_helper.VerifyLicensed();

            DTSValidationStatus status = base.Validate();

            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            if (ComponentMetaData.InputCollection.Count != 0)
            {
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (!ComponentMetaData.UsesDispositions)
            {
                bool cancel;
                ErrorSupport.FireError(ERROR_USESDISPOSITIONS, out cancel);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (!ComponentMetaData.ValidateExternalMetadata)
                return status;


            // resource

            if (String.IsNullOrEmpty(Resource))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    ERROR_PROPERTIES,
                    out cancel,
                    new object[] { Res.RestSource.ResourceNotSpecified }
                    );
                return DTSValidationStatus.VS_ISBROKEN;
            }


            // batch size

            if (BatchSize <= 0 || BatchSize > Consts.MaxBatchSize)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    ERROR_BATCHSIZE,
                    out cancel,
                    new object[] { Consts.BatchSize }
                    );
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // check columns

            if (m_helper.GetOutput(false).ExternalMetadataColumnCollection.Count == 0)
            {
                // Missing external columns ask the designer to run ReinitializeMetaData, instead
                // of failing validation.
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            return status;
        }

        /// <summary>
        /// Rebuilds the component from nothing: it removes all inputs, outputs and properties, then
        /// creates the properties with their defaults (BatchSize 200, LimitResult 0 with no
        /// expression support), output 0 as the main output and output 1 as the error output.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            RemoveAllInputsOutputsAndCustomProperties();
            ComponentMetaData.ValidateExternalMetadata = true;

            // main

            m_helper.SetDescriptionAndContactInfo(Res.RestSource.Description);

            m_helper.SetRuntimeConnection(Consts.RestConnection, Res.RestSource.ConnectionDescription);
            m_helper.SetComponentObjectReference();

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.BatchSize,
                Res.RestSource.BatchSizeDescription,
                200,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT
                );
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Resource,
                Res.RestSource.ResourceDescription,
                String.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT
                ).TypeConverter = Utils.GetTableEditor();
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.RootOutput,
                Res.RestSource.RootOutputDescription,
                String.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT
                );
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Endpoint,
                Res.RestSource.EndpointDescription,
                String.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT
                );
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Parameter,
                Res.RestSource.ParameterDescription,
                String.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT
                ).UITypeEditor = Utils.GetTextEditor();
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.ExtendMetadata,
                Res.RestSource.ExtendMetadataDescription,
                String.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_PERSISTASCDATA
                ).UITypeEditor = Utils.GetTextEditor();
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.LimitResult,
                Res.RestSource.LimitResultDescription,
                0,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT
                );

            // output

            IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
            output.Name = Res.RestSource.OutputName;
            output.ExternalMetadataColumnCollection.IsUsed = true;
            // Validate requires this flag, and it is what makes InsertInput and InsertOutput
            // refuse changes.
            ComponentMetaData.UsesDispositions = true;

            // error output

            AddErrorOutput(Res.RestSource.ErrorOutput, 0, 0);
            // Index 1 is the error output that was just added.
            m_helper.AddErrorDescriptionToErrorOutput(ComponentMetaData.OutputCollection[1]);
        }

        /// <summary>
        /// Builds an ordered map from output name to a list of RefreshColumn for the root resource
        /// and every resource beneath it. HelpER RefreshOutputColumns then applies the map. An
        /// empty Resource throws before any connection use.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string resourcePath = Resource;
            if (String.IsNullOrEmpty(resourcePath))
                throw new PipelineComponentHResultException(Res.RestSource.ResourceNotSpecified, ERROR_COMPONENTVALIDATION);

            var oc = new OrderedDictionary();

            var fieldsCache = new Hashtable();

            var resources = GetResources(resourcePath);
            string rootResource = FindRootResource(resources);
            // This keeps the root resource and its descendants, compared without regard to case.
            // For resources [a, a/b, a/b/c, x] with root a/b, it keeps a/b and a/b/c.
            string[] subResources = Array.FindAll(resources, new Predicate<string>(delegate(string r) {
                return
                    String.Equals(r, rootResource, StringComparison.OrdinalIgnoreCase) ||
                    r.StartsWith(rootResource + '/', StringComparison.OrdinalIgnoreCase);
            }));

            // Common columns come from the requested resource path and all have type DT_WSTR with
            // length 250.
            ArrayList commonColumns = GetCommonColumns(resourcePath);

            bool isFirstOutput = false;
            string rootOutput = RootOutput;
            foreach (string subResource in subResources)
            {
                // extract links
                ArrayList cols = new ArrayList();
                // Walks the prefixes of the path. For 'a/b/c' these are 'a', 'a/b' and 'a/b/c'.
                // Each prefix that is itself a listed resource adds its fields, so a child output
                // also carries its ancestors' columns.
                string[] links = subResource.Split(new string[] { "/" }, StringSplitOptions.None);
                string currentRes = string.Empty;
                foreach (string link in links)
                {
                    if (!string.IsNullOrEmpty(currentRes))
                        currentRes += "/";

                    currentRes += link;

                    if (Array.Exists(resources, new Predicate<string>(delegate(string r) { return String.Equals(r, currentRes, StringComparison.OrdinalIgnoreCase); })))
                    {
                        IResourceManager resMgr = GetResourceManager(currentRes);
                        string composit = resMgr.Composite;

                        // The cache means each resource manager's fields are read only once, even
                        // though ancestor prefixes repeat across sub-resources.
                        IField[] fields = (IField[])fieldsCache[currentRes];
                        if (fields == null)
                            fieldsCache[currentRes] = fields = resMgr.GetFields();

                        foreach (IField field in fields)
                        {
                            // Fields named exactly "id" (case-sensitive) are left out of every
                            // output.
                            if (field.Name == "id")
                                continue;

                            bool isStringType = field.FieldType == (int)DataType.DT_TEXT || field.FieldType == (int)DataType.DT_STR;
                            var col = new RefreshColumn();
                            col.Name = composit + field.Id;
                            col.DataType = (DataType)field.FieldType;
                            col.Length = field.Length;
                            col.Precision = field.Precision;
                            col.Scale = field.Scale;
                            // String types get code page 1252, and all other types get 0.
                            col.CodePage = isStringType ? 1252 : 0;

                            if (!field.AutoSelectForRead)
                            {
                                // A field that is not auto-selected is hidden, unless a RootOutput
                                // is set and this sub-resource is the root resource.
                                if (string.IsNullOrWhiteSpace(rootOutput) || !String.Equals(subResource, rootResource, StringComparison.OrdinalIgnoreCase))
                                {
                                    col.SkipInOutput = true;
                                }
                            }

                            cols.Add(col);
                        }
                    }
                }

                string outputName = GetOutputName(subResource, resources);
                // Assigning through the indexer means a later sub-resource with the same output
                // name replaces an earlier one.
                oc[outputName] = cols;

                // The main output's common columns are added once, right after the first
                // sub-resource's entry.
                if (!isFirstOutput)
                {
                    oc[m_helper.GetOutput(true).Name] = commonColumns;
                    isFirstOutput = true;
                }
            }

            // Mappings are kept only when the resource, endpoint and root output all equal the
            // values from the last refresh.
            bool keepMappings = m_currentResource != null && 
                m_currentResource == resourcePath && 
                m_currentEndpoint == Endpoint &&
                m_currentRootOutput == RootOutput
                ;
            m_helper.RefreshOutputColumns(oc, false, keepMappings);

            // The snapshot is updated only when it was set before. Otherwise it stays null until
            // the CurrentResource, CurrentEndpoint and CurrentRootOutput setters assign it.
            if (m_currentResource != null)
            {
                m_currentResource = resourcePath;
                m_currentEndpoint = Endpoint;
                m_currentRootOutput = RootOutput;
            }
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Creates processors from the last resource to the first, all sharing one data cache and
        /// one table of registered processors. Attached outputs get their column index,
        /// locale-aware buffer and output. Unattached levels are kept only when they have children.
        /// Returns the processor for resourcePath.
        /// </summary>
        OutputProcessor CreateOutputHierarchy(
            string resourcePath,
            int[] outputIDs,
            PipelineBuffer[] buffers,
            out OutputProcessor rootProcessor
            )
        {
            rootProcessor = null;

            // create buffer wrappers
            Hashtable virtualBufferTable = new Hashtable();

            // build data cache
            Dictionary<string, object> dataCache = new Dictionary<string, object>();

            // create column index
            Hashtable outputColumnsIndex = m_helper.GetOutputColumnsIndex();

            // create the output processors
            var resources = GetResources(resourcePath);
            string rootResource = FindRootResource(resources);
            int currentIndex = resources.Length;
            string rootOutput = RootOutput;
            OutputProcessor requestedProcessor = null;
            while (--currentIndex >= 0)
            {
                // populate parent virtual outputs 
                string currentResource = resources[currentIndex];
                OutputProcessor processor = new OutputProcessor(GetResourceManager(currentResource));
                processor.DataCache = dataCache;
                processor.SetChildren(virtualBufferTable);

                if (currentResource == resourcePath)
                    requestedProcessor = processor;

                // check 
                string name = GetOutputName(currentResource, resources);
                IDTSOutput100 outputWS = null;
                try
                {
                    // The indexer throws for an unknown name, and that case is treated as "no such
                    // output".
                    outputWS = ComponentMetaData.OutputCollection[name];
                }
                catch // no such output
                {
                }

                // Marks the processor for the named root resource; FindRootResource has already
                // resolved it case-insensitively.
                if (!String.IsNullOrEmpty(rootOutput) && currentResource.Equals(rootResource, StringComparison.OrdinalIgnoreCase))
                {
                    processor.IsCustomRootOutput = true;
                    rootProcessor = processor;
                }

                if (outputWS != null && outputWS.IsAttached)
                {
                    // output on this level
                    processor.SetColumns((Hashtable)outputColumnsIndex[name]);
                    // Buffers are matched to outputs by ID, and values are written using the
                    // component's locale.
                    int bufferIndex = Array.FindIndex(outputIDs, delegate(int i) { return i == outputWS.ID; });
                    PipelineBufferWS pipelineBuffer = new PipelineBufferWS(buffers[bufferIndex], CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
                    processor.SetBuffer(pipelineBuffer);
                    processor.SetOutput(outputWS);
                }
                else if (!processor.HasChildren())
                {
                    // conduit only - don't keep in list
                    continue;
                }

                // setup link for parent
                virtualBufferTable[name] = processor;
            }

            return requestedProcessor;
        }

        /// <summary>
        /// The result always starts with path itself, followed by the collections the resource
        /// manager reports. GetCollections is read after a GetData call with no fields and batch
        /// size -1 on the same manager.
        /// </summary>
        string[] GetResources(string path)
        {
            ArrayList result = new ArrayList();

            // root resource
            result.Add(path);

            // sub-resources
            IResourceManager rm = GetResourceManager(path);
            string nextRead = string.Empty;
            rm.GetData(new string[] { }, -1, ref nextRead);
            result.AddRange(rm.GetCollections());

            return (string[])result.ToArray(typeof(string));
        }

        /// <summary>
        /// An empty RootOutput means the requested resource, resources[0], is the root. Otherwise
        /// the first resource whose output name matches, ignoring case, is used, and the method
        /// throws when none matches.
        /// </summary>
        string FindRootResource(string[] resources)
        {
            if (String.IsNullOrEmpty(RootOutput))
                return resources[0];

            var rootResource = Array.Find(resources, delegate(string r) { return GetOutputName(r, resources).Equals(RootOutput, StringComparison.OrdinalIgnoreCase); } );
            if (rootResource == null)
                throw new PipelineComponentHResultException(String.Format(Res.RestSource.RootOutputNotFound_1P, RootOutput), ERROR_COMPONENTVALIDATION);

            return rootResource;
        }

        static string GetOutputName(string resource, string[] resources)
        {
            // A single resource uses the fixed main output name. With several resources, each
            // output is named from its own resource.
            return resources.Length != 1 ? Utils.GetObjectName(resource) : Res.RestSource.OutputName;
        }

        /// <summary>
        /// Lists the fields of the resource itself, except "id", as 250-character Unicode columns.
        /// Fields that are not auto-selected are marked to be skipped.
        /// </summary>
        ArrayList GetCommonColumns(string path)
        {
            ArrayList cols = new ArrayList();

            foreach (IField field in GetResourceManager(path).GetFields())
            {
                if (field.Name == "id")
                    continue;

                var col = new RefreshColumn();
                col.Name = field.Id;
                col.DataType = DataType.DT_WSTR;
                col.Length = 250;
                col.SkipInOutput = !field.AutoSelectForRead;
                cols.Add(col);
            }

            return cols;
        }

        string[] GetParameters()
        {
            // Splits the placeholder-substituted Parameter string into the array the resource
            // managers receive.
            return Rest.Connection.GetParametersArray(Parameter);
        }

        /// <summary>
        /// Requires m_connection to be open. Every call configures the returned manager with the
        /// locale, extend metadata, endpoint and parameters. Only a concrete ResourceManager gets a
        /// component logger.
        /// </summary>
        IResourceManager GetResourceManager(string path)
        {
            IResourceManager result = m_connection.GetResourceManager(path);
            var resMgr = result as ResourceManager;
            if (resMgr != null)
                resMgr.CreateComponentLogger(ComponentMetaData);

            result.LocaleID = ComponentMetaData.LocaleID;
            result.ExtendMetadata = ExtendMetadata;
            result.Endpoint = Endpoint;
            result.SetParameters(GetParameters());

            return result;
        }

        /// <summary>
        /// Collects the names of the external metadata columns mapped on the main output, then
        /// keeps the manager's field Ids found in that set, in the manager's order.
        /// </summary>
        string[] GetFields(IResourceManager resourceManager, OutputProcessor rootProcessor)
        {
            Hashtable fieldsToRead = new Hashtable();
            IDTSOutput100 output = m_helper.GetOutput(false);
            foreach (IDTSOutputColumn100 col in output.OutputColumnCollection)
                if (col.ExternalMetadataColumnID != 0)
                {
                    IDTSExternalMetadataColumn100 ec = output.ExternalMetadataColumnCollection.GetObjectByID(col.ExternalMetadataColumnID);
                    fieldsToRead[ec.Name] = null;
                }

            var resultList = new ArrayList();
            foreach (IField f in resourceManager.GetFields())
                if (fieldsToRead.Contains(f.Id))
                    resultList.Add(f.Id);

            if (rootProcessor != null)
            {
                // Ensure unique identifier is always retrieved. It might not exist if user only selects specific columns.
                string uniqueIdentifier = rootProcessor.GetResourceManager().Composite;
                // Only the part before the first '/' is used, so a Composite of 'orders/lines'
                // yields 'orders'.
                int idx = uniqueIdentifier.IndexOf('/');
                if (idx >= 0)
                    uniqueIdentifier = uniqueIdentifier.Substring(0, idx);
                if (!resultList.Contains(uniqueIdentifier))
                    resultList.Add(uniqueIdentifier);
            }

            return (string[])resultList.ToArray(typeof(string));
        }

        /// <summary>
        /// When the Endpoint property exists, its UI editor is cleared. When GetProperty throws
        /// because the property is missing, it is created with a default taken from the connection
        /// configuration.
        /// </summary>
        void SetRestConnectionCredentialsFormat(Rest.Connection conn)
        {
            try
            {
                m_helper.GetProperty(Consts.Endpoint).UITypeEditor = String.Empty;
            }
            catch
            {
                ComponentMetaData.CustomPropertyCollection.New(
                    Consts.Endpoint,
                    Res.RestSource.EndpointDescription,
                    GetConnectionEndpoint(conn),
                    DTSCustomPropertyExpressionType.CPET_NOTIFY,
                    DTSPersistState.PS_DEFAULT
                    );
            }
        }

        /// <summary>
        /// Finds the configured resource whose name equals Resource, ignoring case. It returns the
        /// first parameter name, taken as the text before '=', that matches one of that resource's
        /// Read Ids. For "id=5;status=open" with Read Id "status", the result is "status". If
        /// anything throws, for example a parameter without '=', the result is empty.
        /// </summary>
        string GetConnectionEndpoint(Rest.Connection conn)
        {
            string endpoint = String.Empty;
            try
            {
                var cm = conn.GetConfiguration();

                var resourceName = Resource;
                var resource = Array.Find(cm.Resources.Resource, delegate(WelreRio.Rest.Configuration.Resource c) { return c.Name.Equals(resourceName, StringComparison.OrdinalIgnoreCase); });
                if (resource == null)
                    return endpoint;

                foreach (string p in GetParameters())
                {
                    int pos = p.IndexOf('=');
                    string parameterName = p.Substring(0, pos);
                    if (Array.Exists(resource.Read, delegate(WelreRio.Rest.Configuration.Read i) { return i.Id.Equals(parameterName, StringComparison.OrdinalIgnoreCase); }))
                    {
                        endpoint = parameterName;
                        break;
                    }
                }
            }
            catch
            {
                // just default
            }

            return endpoint;
        }

        #endregion

        #region Output Collection

        // If it's set to UsesDispositions = true, we are not allowed to insert inputs/outputs.

        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(ERROR_INSERTINPUTS, out cancel);
            throw new PipelineComponentHResultException(ERROR_INSERTINPUTS);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(ERROR_DELETEINPUTS, out cancel);
            throw new PipelineComponentHResultException(ERROR_DELETEINPUTS);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(ERROR_INSERTOUTPUTS, out cancel);
            throw new PipelineComponentHResultException(ERROR_INSERTOUTPUTS);
        }

        public override void DeleteOutput(int outputID)
        {
            // Unlike the insert methods, deletion is allowed and removes the output directly.
            ComponentMetaData.OutputCollection.RemoveObjectByID(outputID);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            // The helper may adjust the requested name before the base class inserts the column.
            return base.InsertOutputColumnAt(
                outputID,
                outputColumnIndex,
                m_helper.GetOutputColumnName(outputID, name),
                description
                );
        }

        public override string DescribeRedirectedErrorCode(int iErrorCode)
        {
            string desc = null;
            // Only ERROR_BUFFERTYPEREDIRECTED gets a description from the metadata, and every
            // other code returns null.
            switch (iErrorCode)
            {
                case ERROR_BUFFERTYPEREDIRECTED:
                    desc = ComponentMetaData.GetErrorDescription(iErrorCode);
                    break;
            }

            return desc;
        }

        public override void SetOutputColumnDataTypeProperties(
            int outputID,
            int outputColumnID,
            DataType dataType,
            int length,
            int precision,
            int scale,
            int codePage
            )
        {
            // Applies the requested types directly to the column without calling the base
            // implementation.
            IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);
            outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion

        #region ITableNamesProvider Members

        /// <summary>
        /// Results are cached under the connection manager ID of the component's first runtime
        /// connection, and a hit returns a copy of the cached list. On a miss it connects through
        /// cm, reads and sorts the resource list, and closes the connection. The cache is updated
        /// only when reading succeeds.
        /// </summary>
        string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm)
        {
            string cmId = this.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (cmId == m_tablesConnection)
                return m_tablesCache.ToArray(); ;

            var res = new List<string>();

            IConnection connection = (IConnection)cm.AcquireConnection(null);
            connection.Connect();

            try
            {
                res.AddRange(connection.GetResourceList(0));
                res.Sort();

                m_tablesCache = res;
                m_tablesConnection = cmId;
            }
            finally
            {
                connection.Close();
            }

            return res.ToArray();
        }

        #endregion
    }
}
