/*
 * Reads NetSuite data into an SSIS data flow as a source adapter that has no inputs.
 * ProvideComponentProperties creates the "NETSUITE" connection slot and the BatchSize, InputType,
 * Record and SearchXML properties. ReinitializeMetaData runs a small sample search to build one
 * output per composite record entry, or a single output for saved-search rows. AcquireConnections
 * must run before either metadata or data work, because it sets the shared connection and service
 * fields. PrimeOutput then pages through the search results, sending records through a tree of
 * OutputProcessor objects or writing saved-search rows straight into the first buffer.
 * GetSearchResult serves both paths and swaps the service's search preferences only for the
 * duration of one call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.InteropServices;
using WelreRio.NetSuite;
using WelreRio.NetSuite.Service;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using IDTSCustomProperty100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSCustomProperty100;
using IDTSInput100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100;
using IDTSOutput100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100;
using IDTSOutputColumn100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100;
using IDTSRuntimeConnection100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100;
using SearchRow = WelreRio.NetSuite.Service.SearchRow;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registered as a source adapter; inputs can never be added and outputs can only be deleted,
    /// because outputs come from ReinitializeMetaData.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    [DtsPipelineComponent(
        ComponentType = ComponentType.SourceAdapter,
        IconResource = "NetSuite.NetSuiteSource.Icon.ico",
        LocalizationType = typeof(NetSuiteSource))]
    public class NetSuiteSource : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Error codes passed to ErrorSupport and PipelineComponentHResultException when
        /// design-time or run-time steps fail.
        /// </summary>
        private const int DTS_E_ERROROCCURREDWITHFOLLOWINGMESSAGE = -1073548540;
        private const int DTS_E_UPGRADEFAILED = -1073741774;
        private const int DTS_E_PRIMEOUTPUTFAILED = -1071607563;
        private const int DTS_E_CONNECTIONISBUSY = -1071636470;
        private const int DTS_E_CANTGETRUNTIMECONNECTION = -1071611878;
        private const int DTS_E_CANTGETCONNECTIONMANAGER = -1071611877;
        private const int DTS_E_DONOTINSERTINPUTS = -1071611890;
        private const int DTS_E_DONOTDELETEINPUTS = -1071611888;
        private const int DTS_E_DONOTINSERTOUTPUTS = -1071611889;
        private const int DTS_E_INVALIDPROPERTY = -1071636447;
        private const int DTS_E_METADATA_NO_COLUMNS_AVAILABLE = -1071628250;

        /// <summary>
        /// Created in the constructor and used for all custom property reads, connection setup and
        /// output column index lookups.
        /// </summary>
        private ComponentHelper helper;
        /// <summary>
        /// Set by AcquireConnections only after Connect succeeds and cleared by ReleaseConnections;
        /// while it is non-null, another AcquireConnections call fails as busy.
        /// </summary>
        private IConnection connection;
        /// <summary>
        /// Result of Connect; used for paging with searchMoreWithId, and locked by GetSearchResult
        /// while it swaps searchPreferences.
        /// </summary>
        private NetSuiteService service;

        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.NetSuiteSource.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.NetSuiteSource.DisplayName; }
        }

        #region Component

        public NetSuiteSource()
        {
            helper = new ComponentHelper(this);
        }

        #endregion

        #region Design Time

        /// <summary>
        /// Re-attaches the designer name, the InputType converter, the Record table editor and the
        /// SearchXML editor to properties that already exist.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Backward compatibility for ssis 2005.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            // An ApplicationException is reported and turned into an upgrade-failed error; any
            // other exception is swallowed so design time keeps working.
            try
            {
                helper.SetComponentObjectReference();

                IDTSCustomProperty100 componentTypeProand = helper.GetProperty(Consts.DtsComponentDesigner);

                if (componentTypeProand != null)
                    componentTypeProand.Value = GetComponentDesigner();

                helper.GetProperty(Consts.InputType).TypeConverter = typeof (InputTypes).AssemblyQualifiedName;
                helper.GetProperty(Consts.Record).TypeConverter = Utils.GetTableEditor();
                helper.GetProperty(Consts.SearchXML).UITypeEditor = GetQueryBuilderEditor();
            }
            catch (ApplicationException a)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(DTS_E_ERROROCCURREDWITHFOLLOWINGMESSAGE, out cancel, a.Message);
                throw new PipelineComponentHResultException(DTS_E_UPGRADEFAILED);
            }
            catch
            {
                // Don't let design-time exceptions escape.
            }
        }

        /// <summary>
        /// Needs AcquireConnections to have run first, since it uses connection and, through
        /// GetSearchResult, service. A sample search decides the shape: a record result gives one
        /// output per entry in the first record's composite record list, while a search-row result
        /// gives one output.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            OrderedDictionary outputs = new OrderedDictionary();

            // A page size of 5 is enough, because only the first returned record or row is
            // inspected to find its type.
            var res = GetSearchResult(5);

            // Retrieving from record.
            if (res.recordList != null && res.recordList.Length > 0)
            {
                IRecord rec = connection.GetRecord(res.recordList[0]);

                string[] recList = connection.GetCompositeRecordList(rec.Name);

                foreach (var recName in recList)
                {
                    ArrayList columns = new ArrayList();

                    // For an entry "A::B::C" the loop builds "A", "A::B" and "A::B::C" in turn and
                    // adds the fields of each one that appears in recList, so a nested output also
                    // carries its ancestors' columns.
                    var splitRecs = recName.Split(new[] {"::"}, StringSplitOptions.None);

                    // Combining columns from splitted records using '::'

                    string currentRec = string.Empty;

                    foreach (var splitRec in splitRecs)
                    {
                        if (!string.IsNullOrEmpty(currentRec))
                            currentRec += "::";
                        currentRec += splitRec;

                        // Checking if combination is part of record list.

                        if (!Array.Exists(recList, a => a.Equals(currentRec, StringComparison.OrdinalIgnoreCase)))
                            continue;

                        // The root record gets an empty prefix, so its fields keep their plain
                        // names; nested records get a prefix ending in "::" so their columns do
                        // not clash with the root's.
                        var prefix = GetRecordPrefix(currentRec);

                        foreach (IField fld in connection.GetRecord(currentRec).GetFields())
                        {
                            string name = prefix + fld.Name;

                            RefreshColumn col = new RefreshColumn();
                            col.Name = name;
                            col.DataType = (DataType) fld.FieldType;
                            col.Length = fld.Length;
                            col.Precision = fld.Precision;
                            col.Scale = fld.Scale;
                            // Code page 0 is passed for every column whatever its field type.
                            col.CodePage = 0;
                            columns.Add(col);
                        }
                    }

                    // Eventually we would have all columns combined from all splitted records using '::'
                    outputs[Utils.GetObjectName(recName)] = columns;
                }
            }
            
            // Retrieving from record type (SavedSearch).
            else if (res.searchRowList != null && res.searchRowList.Length > 0)
            {
                // Saved-search columns come from the first row's field list without prefixes, and
                // the single output is named after that row's Record.
                ISearchRow rec = connection.GetSearchRow(res.searchRowList[0]);

                ArrayList columns = new ArrayList();
                
                foreach (IField fld in rec.GetFields())
                {
                    RefreshColumn col = new RefreshColumn();
                    col.Name = fld.Name;
                    col.DataType = (DataType) fld.FieldType;
                    col.Length = fld.Length;
                    col.Precision = fld.Precision;
                    col.Scale = fld.Scale;
                    col.CodePage = 0;
                    columns.Add(col);
                }

                outputs[Utils.GetObjectName(rec.Record)] = columns;
            }
            else
            {
                // When both lists are missing or empty, no columns can be found, so an empty
                // search result fails metadata refresh instead of producing empty outputs.
                throw new PipelineComponentHResultException(Res.NetSuiteSource.NoDataNoColumns, DTS_E_METADATA_NO_COLUMNS_AVAILABLE);
            }

            // Outputs are keyed by Utils.GetObjectName of the record name, the same key
            // PrimeOutput and GetOutputProcessor use to find them again.
            helper.RefreshOutputColumns(outputs, true, false);
        }

        /// <summary>
        /// Checks run in order: license, missing outputs (needs new metadata), base corruption, any
        /// input (corrupt), then, only when external metadata validation is on, input-type and
        /// BatchSize checks.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            helper.VerifyLicensed();

            if (ComponentMetaData.OutputCollection.Count == 0)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            DTSValidationStatus status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            if (ComponentMetaData.InputCollection.Count > 0)
                return DTSValidationStatus.VS_ISCORRUPT;

            if (!ComponentMetaData.ValidateExternalMetadata)
                return status;

            // Record mode only requires a record name; SearchXML mode runs the search through the
            // connection, so validating in that mode needs an acquired connection.
            switch (InputType)
            {
                case InputTypes.Record:
                    if (string.IsNullOrEmpty(Record))
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(DTS_E_ERROROCCURREDWITHFOLLOWINGMESSAGE, out cancel, Res.NetSuiteSource.RecordNotSpecified);
                        return DTSValidationStatus.VS_ISBROKEN;
                    }
                    break;
                case InputTypes.SearchXML:
                    connection.Search(SearchXML, true);
                    break;
            }

            // 0 or a negative value means the page size is not overridden; otherwise the value
            // must be between 10 and 1000 inclusive, so 5 or 2000 marks the component broken while
            // 10 passes.
            if (BatchSize > 0)
            {
                if (BatchSize < Consts.MinBatchSize || BatchSize > Consts.MaxBatchSize)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(DTS_E_INVALIDPROPERTY, out cancel, "BatchSize");
                    status = DTSValidationStatus.VS_ISBROKEN;
                }                    
            }

            return status;
        }

        /// <summary>
        /// Wipes any existing inputs, outputs and properties, then recreates them with defaults:
        /// BatchSize 0, InputType Record, and empty Record and SearchXML.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;

            // Name it the same as the component.
            helper.SetDescriptionAndContactInfo(Res.NetSuiteSource.Description);

            // The slot is named Consts.NetSuiteConnection, the name AcquireConnections looks up
            // later.
            helper.SetRuntimeConnection(Consts.NetSuiteConnection, Res.NetSuiteSource.ConnectionDescription);

            helper.SetComponentObjectReference();

            ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.DtsComponentDesigner, GetComponentDesigner());

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.BatchSize, 
                Res.NetSuiteSource.BatchSizeDescription, 
                0);

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.InputType, 
                Res.NetSuiteSource.InputTypeDescription,
                InputTypes.Record).TypeConverter = typeof (InputTypes).AssemblyQualifiedName;

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Record, 
                Res.NetSuiteSource.RecordDescription, 
                string.Empty).TypeConverter = Utils.GetTableEditor();

            // CPET_NOTIFY lets SearchXML be set by a property expression.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.SearchXML,
                Res.NetSuiteSource.StatementDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT).UITypeEditor = GetQueryBuilderEditor();
        }

        // This component has no input.
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(DTS_E_DONOTINSERTINPUTS, out cancel);
            throw new PipelineComponentHResultException(DTS_E_DONOTINSERTINPUTS);
        }

        // This component has no input.
        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(DTS_E_DONOTDELETEINPUTS, out cancel);
            throw new PipelineComponentHResultException(DTS_E_DONOTDELETEINPUTS);
        }

        // Not allow user to add output because all outputs are system generated.
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(DTS_E_DONOTINSERTOUTPUTS, out cancel);
            throw new PipelineComponentHResultException(DTS_E_DONOTINSERTOUTPUTS);
        }

        /// <summary>
        /// Unlike inserting, deleting a generated output is allowed.
        /// </summary>
        public override void DeleteOutput(int outputID)
        {
            ComponentMetaData.OutputCollection.RemoveObjectByID(outputID);
        }

        // Frequent metadata updates may corrupt previous outputs so checking name availability here.
        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            return base.InsertOutputColumnAt(outputID, outputColumnIndex, helper.GetOutputColumnName(outputID, name), description);
        }

        // Frequent metadata updates may corrupt previous outputs so using properties here.
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion

        #region Run Time

        /// <summary>
        /// Runs the search with BatchSize as the page size, then repeats with
        /// searchMoreWithId(searchId, pageIndex + 1) until pageIndex reaches totalPages. With
        /// totalPages 3, pages 1, 2 and 3 are written and the loop stops after page 3. Any
        /// exception is reported twice and rethrown as a prime-output failure, so the buffers then
        /// get no end-of-rowset.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                // Retrieving data.
                SearchResult res = GetSearchResult(BatchSize);

                if (res.recordList != null && res.recordList.Length > 0)
                {
                    // The first record's type picks the root processor for the whole result.
                    IRecord rec = connection.GetRecord(res.recordList[0]);

                    // Create processors for all types because we don't know what we will need.
                    CompositeOutputProcessor rootProc = GetOutputProcessor(rec.Name, outputIDs, buffers);

                    // GetOutputProcessor gives null when the root type has no attached output and
                    // no child processors, so there is nowhere to write.
                    if (rootProc == null)
                        throw new Exception(string.Format(Res.Common.OutputNotFound_1P, Utils.GetObjectName(rec.Name)));

                    while (res.recordList != null && res.recordList.Length > 0)
                    {
                        // Rows read are counted per page, before that page is written.
                        IncrementRowsRead(res.recordList.Length);

                        foreach (WelreRio.NetSuite.Service.Record rs in res.recordList)
                        {
                            rootProc.OutputRecordWithChildren(rs);
                            // The cache is shared by every processor in the tree, so clearing it
                            // after each root record keeps one record's values from showing up in
                            // the next one's rows.
                            rootProc.DataCache.Clear();
                        }

                        if (res.pageIndex >= res.totalPages)
                            break;

                        res = service.searchMoreWithId(res.searchId, res.pageIndex + 1);
                    }
                }
                else if (res.searchRowList != null && res.searchRowList.Length > 0)
                {
                    ISearchRow rec = connection.GetSearchRow(res.searchRowList[0]);

                    // Saved-search results always go to the first output ID and buffer.
                    IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[0]);

                    // Maps each field identifier to the buffer column index for this output, so
                    // only the mapped columns are filled.
                    Hashtable outputIndex = (Hashtable)helper.GetOutputColumnsIndex()[output.Name];

                    // We have only one output for saved search at the moment;
                    PipelineBuffer pb = buffers[0];

                    // We need to keep polling plus we can't get total count upfront.
                    while (res.searchRowList != null && res.searchRowList.Length > 0)
                    {
                        int cnt = res.searchRowList.Length;

                        IncrementRowsRead(cnt);

                        for (int i = 0; i < cnt; i++)
                        {
                            SearchRow rw = res.searchRowList[i];

                            pb.AddRow();

                            foreach (DictionaryEntry de in outputIndex)
                            {
                                string identifier = (string)de.Key;
                                int bufferIndex = (int)de.Value;

                                object val = rec.GetFieldValue(rw, identifier);

                                if (val == null)
                                    pb.SetNull(bufferIndex);
                                else
                                {
                                    try
                                    {
                                        pb[bufferIndex] = val;
                                    }
                                    catch (Exception)
                                    {
                                        bool cancel;
                                        // A value the buffer rejects is reported, and the row
                                        // continues with the next column.
                                        ErrorSupport.FireErrorWithArgs(DTS_E_ERROROCCURREDWITHFOLLOWINGMESSAGE, out cancel, string.Format(Res.Common.FailedToProcess_2P, val, identifier));
                                    }
                                }
                            }
                        }

                        if (res.pageIndex >= res.totalPages)
                            break;

                        res = service.searchMoreWithId(res.searchId, res.pageIndex + 1);
                    }
                }

                // End-of-rowset is set on every buffer, including outputs that got no rows, only
                // after all pages are done.
                foreach (PipelineBuffer pb in buffers)
                    pb.SetEndOfRowset();
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(DTS_E_ERROROCCURREDWITHFOLLOWINGMESSAGE, out cancel, Utils.GetExceptionMessage(ex, null));
                ErrorSupport.FireErrorWithArgs(DTS_E_PRIMEOUTPUTFAILED, out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(DTS_E_PRIMEOUTPUTFAILED);
            }
        }

        /// <summary>
        /// Resolves the "NETSUITE" runtime connection to its manager, failing with a specific error
        /// when the slot or its manager is missing. Connect runs before connection is assigned, so
        /// the field stays null if acquiring or connecting throws, and
        /// helper.HandleAcquireConnectionError deals with that error.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (connection != null)
            {
                bool cancel;
                ErrorSupport.FireError(DTS_E_CONNECTIONISBUSY, out cancel);
                throw new PipelineComponentHResultException(DTS_E_CONNECTIONISBUSY);
            }

            IDTSRuntimeConnection100 runtimeConnection;

            try
            {
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.NetSuiteConnection];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(DTS_E_CANTGETRUNTIMECONNECTION, out cancel, Consts.NetSuiteConnection);
                throw new PipelineComponentHResultException(DTS_E_CANTGETRUNTIMECONNECTION);
            }

            IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;

            if (connectionManager == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(DTS_E_CANTGETCONNECTIONMANAGER, out cancel, runtimeConnection.ConnectionManagerID);
                throw new PipelineComponentHResultException(DTS_E_CANTGETCONNECTIONMANAGER);
            }

            try
            {
                IConnection conn = (IConnection) connectionManager.AcquireConnection(null);
                service = (NetSuiteService) conn.Connect();
                connection = conn;
            }
            catch (Exception ex)
            {
                helper.HandleAcquireConnectionError(ex);
            }
        }

        /// <summary>
        /// Does nothing when no connection is held; otherwise it drops service, closes the
        /// connection and clears it so AcquireConnections can run again.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (connection != null)
            {
                service = null;
                connection.Close();
                connection = null;
            }
        }

        #endregion

        #region Metadata

        /// <summary>
        /// Record searches by the record name in Record through SearchBasic; SearchXML runs the
        /// search text from the SearchXML property.
        /// </summary>
        internal enum InputTypes
        {
            Record,
            SearchXML
        }

        /// <summary>
        /// The stored value is cast straight to int; 0 leaves the service's page size unchanged.
        /// </summary>
        internal int BatchSize
        {
            get
            {
                return (int)helper.GetProperty(Consts.BatchSize).Value;
            }
        }

        internal InputTypes InputType
        {
            get { return (InputTypes) helper.GetProperty(Consts.InputType).Value; }
        }

        internal string Record
        {
            get { return helper.GetPropertyAsString(Consts.Record); }
        }

        /// <summary>
        /// Read through the helper with a date formatter and a numeric formatter from
        /// VariableValueFormatter, with an empty string as the default.
        /// </summary>
        internal string SearchXML
        {
            get
            {
                return helper.GetPropertyAsString(
                    Consts.SearchXML,
                    string.Empty,
                    new VariableValueFormatter.DateFormatter(VariableValueFormatter.ToXmlUtc),
                    new VariableValueFormatter.NumericFormatter(VariableValueFormatter.ToInvariantNumber),
                    null);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Assembly-qualified name of the UI editor attached to the SearchXML property in
        /// ProvideComponentProperties and Initialize.
        /// </summary>
        private string GetQueryBuilderEditor()
        {
            return "WelreRio.SqlServer.SSIS.NetSuiteSearchEditor, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea, processorArchitecture=MSIL";
        }

        private string GetComponentDesigner()
        {
            return "NetSuiteSourceDesigner";
        }

        /// <summary>
        /// Locks service so that concurrent callers do not see each other's preferences. It works
        /// on a copy of the current preferences, or a new object if there are none, sets pageSize
        /// when batchSize is positive, and always restores the previous preferences in finally,
        /// even when the search throws.
        /// </summary>
        private SearchResult GetSearchResult(int batchSize)
        {
            SearchResult res = null;

            lock (service)
            {
                var prevSearchPreferences = service.searchPreferences;

                var searchPref = service.searchPreferences == null ? new SearchPreferences() : (SearchPreferences)Utils.CloneObject(service.searchPreferences);
                
                if (batchSize > 0)
                {
                    searchPref.pageSizeSpecified = true;
                    searchPref.pageSize = batchSize;
                }

                service.searchPreferences = searchPref;

                try
                {
                    foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                    {
                        if (output.IsAttached && output.Name.Contains("List"))
                        {
                            // searchPref is already assigned to the service, so this late change
                            // still applies; an attached output whose name contains "List" needs
                            // more than body fields.
                            searchPref.bodyFieldsOnly = false;
                            break;
                        }
                    }
                        
                    switch (InputType)
                    {
                        case InputTypes.Record:
                            res = (SearchResult) connection.SearchBasic(Record, null);
                            break;
                        case InputTypes.SearchXML:
                            res = (SearchResult) connection.Search(SearchXML, false);
                            break;
                        default:
                            throw new Exception(string.Format(Res.Common.UnhandledType_1P, InputType));
                    }

                    // A null result is returned as it is, while a result with an unsuccessful
                    // status is reported with its details and raised as a no-columns error.
                    if (res != null && !res.status.isSuccess)
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(DTS_E_ERROROCCURREDWITHFOLLOWINGMESSAGE, out cancel, WelreRio.NetSuite.Connection.GetStatusDetail(res.status.statusDetail));
                        throw new PipelineComponentHResultException(DTS_E_METADATA_NO_COLUMNS_AVAILABLE);
                    }
                }
                finally
                {
                    service.searchPreferences = prevSearchPreferences;
                }
            }

            return res;
        }

        public class SearchResultEx
	    {
            /// <summary>
            /// Result of SuiteTalk call
            /// </summary>
            public SearchResult SR;
            /// <summary>
            /// Data obtained from search result
            /// </summary>
            public object[] CompositeData;
	    }

        /// <summary>
        /// Gives an empty prefix for names without "::" or names starting with it; otherwise it
        /// builds a prefix ending in "::" from the part after the first "::". LoadRecordDataInCache
        /// uses the same function, so its cache keys match the column names built in
        /// ReinitializeMetaData.
        /// </summary>
        private static string GetRecordPrefix(string recordName)
        {
            string prefix = string.Empty;
            int idx = recordName.IndexOf("::");
            if (idx > 0)
                prefix = recordName.Substring(idx + 1) + "::";
            return prefix;
        }

        /// <summary>
        /// Builds one processor per composite record entry, walking the list from last to first so
        /// each SetChildren call sees processors already made for later entries. All processors
        /// share one cache. A processor is kept if its output exists and is attached, or if it has
        /// children, and the root processor is returned, or null if it was not kept.
        /// </summary>
        private OutputProcessor GetOutputProcessor(string typeName, int[] outputIDs, PipelineBuffer[] buffers)
        {
            Hashtable output2proc = new Hashtable();
            Dictionary<string, object> cache = new Dictionary<string, object>();

            Hashtable columnsMap = helper.GetOutputColumnsIndex();

            var recList = connection.GetCompositeRecordList(typeName);

            for (int i = recList.Length - 1; i >= 0; i--)
            {
                string recName = recList[i];

                OutputProcessor op = new OutputProcessor(connection.GetRecord(recName));
                op.DataCache = cache;
                op.SetChildren(output2proc);

                string outputName = Utils.GetObjectName(recName);

                IDTSOutput100 output = null;

                // A name missing from the output collection throws; the catch treats it as having
                // no output.
                try
                {
                    output = ComponentMetaData.OutputCollection[outputName];
                }
                catch
                {
                }

                if (output != null && output.IsAttached)
                {
                    op.SetColumns((Hashtable)columnsMap[outputName]);
                    // buffers is parallel to outputIDs, so the matching position of the output's
                    // ID selects its buffer.
                    var bufferIndex = Array.FindIndex(outputIDs, (id) => { return id == output.ID; });
                    op.SetBuffer(buffers[bufferIndex]);
                    op.SetOutput(output);
                }
                else if (!op.HasChildren())
                    continue;

                output2proc[outputName] = op;
            }

            return (OutputProcessor) output2proc[Utils.GetObjectName(typeName)];
        }

        /// <summary>
        /// One processor per record type, with that type's fields read once in the constructor.
        /// </summary>
        private sealed class OutputProcessor : CompositeOutputProcessor
        {
            private readonly IRecord rec;
            private IField[] flds;

            public OutputProcessor(IRecord rec)
            {
                this.rec = rec;
                flds = rec.GetFields();
            }

            protected override bool IsParentOf(CompositeProcessor op)
            {
                // Parenthood is a name-prefix test: "A" counts as parent of both "A::B" and
                // "A::B::C", while "AB" does not count as parent of "A::B".
                return ((OutputProcessor) op).rec.Name.StartsWith(rec.Name + "::");
            }

            protected override void OutputChildRecords(object parent)
            {
                // Child records come from GetCompositeData on the parent record, and each child is
                // written together with its own children.
                object [] detailRecs = rec.GetCompositeData(parent, string.Empty);
                if (detailRecs != null)
                    foreach(object rr in detailRecs)
                        OutputRecordWithChildren(rr);
            }

            /// <summary>
            /// Stores every field value under prefix + field name, the same names
            /// ReinitializeMetaData gave the columns. A field such as "custbody_x" is also stored
            /// under "custcolx".
            /// </summary>
            protected override void LoadRecordDataInCache(object record)
            {
                foreach (IField fld in flds)
                {
                    object val = rec.GetFieldValue(record, fld.Name);
                    
                    string prefix = GetRecordPrefix(rec.Name); 
                                        
                    DataCache[prefix + fld.Name] = val;
                    if (fld.Name.StartsWith("custbody"))
                    {
                        string k2 = fld.Name.Replace("custbody_", "custcol");
                        DataCache[prefix + k2] = val;
                    }
                }
            }
        }

        /// <summary>
        /// Names of the custom properties and runtime connection, plus the inclusive BatchSize
        /// range that Validate checks.
        /// </summary>
        internal static class Consts
        {
            public const string NetSuiteConnection = "NETSUITE";
            public const string DtsComponentDesigner = "DtsComponentDesigner";
            public const string BatchSize = "BatchSize";
            public const string InputType = "InputType";
            public const string Record = "Record";
            public const string SearchXML = "SearchXML";

            public const int MinBatchSize = 10;
            public const int MaxBatchSize = 1000;
        }

        /// <summary>
        /// Cache for GetTables: the record names last fetched, and the connection manager ID they
        /// were fetched for.
        /// </summary>
        private string connectionId = string.Empty;
        private List<string> tableNames;

        /// <summary>
        /// Returns the cached list while the first runtime connection's manager ID is unchanged.
        /// Otherwise it connects through the given manager, sorts the record list and closes the
        /// connection in finally; the cache is updated only when fetching succeeds.
        /// </summary>
        string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connection)
        {
            string newConnectionId = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (newConnectionId == connectionId)
                return tableNames.ToArray();

            List<string> recs = new List<string>();

            IConnection conn = (IConnection) connection.AcquireConnection(null);
            conn.Connect();
            try
            {
                recs.AddRange(conn.GetRecordList(0u));
                recs.Sort();
                tableNames = recs;
                connectionId = newConnectionId;
            }
            finally
            {
                conn.Close();
            }

            return recs.ToArray();

        }

#endregion
    }
}
