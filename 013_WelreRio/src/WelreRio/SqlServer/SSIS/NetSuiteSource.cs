/*
 * Implements an SSIS source component that reads NetSuite data through a connection manager and
 * writes it to pipeline outputs. At design time, ProvideComponentProperties creates the custom
 * properties and the NETSUITE runtime connection. ReinitializeMetaData then runs a five-row search
 * and builds output columns from it: one output per composite record level for record results, or
 * a single output for search rows. At run time, AcquireConnections must run first, because it sets
 * netsuiteConnection and netsuiteService, which Validate, GetSearchResult, FindOutput and
 * PrimeOutput use. PrimeOutput pages through the search results with searchMoreWithId, and
 * ReleaseConnections closes the connection afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Data;
using WelreRio.NetSuite;
using WelreRio.NetSuite.Service;
using AssemblyInfo = System.Reflection.Assembly;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registered as a source adapter. Validate reports the component as corrupt if it has any
    /// input, and its outputs come only from ReinitializeMetaData, since inserting outputs is
    /// refused.
    /// </summary>
    [DtsPipelineComponent(IconResource = "NetSuite.NetSuiteSource.Icon.ico", ComponentType = ComponentType.SourceAdapter, LocalizationType = typeof(NetSuiteSource))]
	[System.Runtime.InteropServices.ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
    public class NetSuiteSource : PipelineComponentEx, ITableNamesProvider
    {
        #region Constants

        /// <summary>
        /// Holds the names of the custom properties and the runtime connection, which are looked up
        /// by name everywhere. It also holds the batch size bounds, which Validate enforces only
        /// when BatchSize is positive.
        /// </summary>
        internal static class Consts
        {
            public const string NetSuiteConnection = "NETSUITE";
            public const string DtsComponentDesigner = "DtsComponentDesigner";

            public const string BatchSize = "BatchSize";
            public const string InputType = "InputType";
            public const string Record = "Record";
            public const string SearchXML = "SearchXML";

            /// <summary>
            /// A BatchSize of 0, the default set in ProvideComponentProperties, skips the range
            /// check, and GetSearchResult then sets no page size.
            /// </summary>
            public const int MinBatchSize = 10; 
            public const int MaxBatchSize = 1000;
        }

        #endregion

        #region Enums

        /// <summary>
        /// Chooses what GetSearchResult runs: SearchBasic on the record named by the Record
        /// property, or Search on the text of the SearchXML property.
        /// </summary>
        internal enum InputTypes
        {
            Record,     // NetSuite record
            SearchXML   // SearchXML data
        }

        #endregion

        #region Class Variables

        private ComponentHelper helper;

        /// <summary>
        /// Set by AcquireConnections only after Connect succeeds, and nulled by ReleaseConnections.
        /// Code that searches or reads record metadata dereferences these without a null check, so
        /// connections must be acquired first.
        /// </summary>
        private IConnection      netsuiteConnection;
        private NetSuiteService  netsuiteService;

        /// <summary>
        /// Cache for ITableNamesProvider.GetTables. recordName holds the connection manager ID the
        /// list was read for, and the list is reused while that ID stays the same.
        /// </summary>
        List<string> recordList = new List<string>();
        string recordName = String.Empty;

        #endregion

        #region Constructor

        public NetSuiteSource()
        {
            helper = new ComponentHelper(this);
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Re-applies the converter and editor settings to the existing properties on each
        /// initialization. It returns early while the property collection is empty, which is the
        /// state before ProvideComponentProperties has created the properties.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                helper.SetComponentObjectReference();
                // If the hidden property exists, its value is overwritten with ProductName each
                // time.
                IDTSCustomProperty100 p1 = helper.GetProperty(CZProductAttribute.ObscureString("CZSSISPlusSSN"));
                if (p1 != null)
                    p1.Value = ProductName;
                helper.GetProperty(Consts.InputType).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
                // dialog box editors
                helper.GetProperty(Consts.Record   ).TypeConverter = Utils.GetTableEditor();
                helper.GetProperty(Consts.SearchXML).UITypeEditor  = GetUIQueryEditor();
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException is reported and rethrown as an HResult exception. Any
                // other exception is swallowed, and initialization simply stops at the step that
                // failed.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch
            {
            }
        }

        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                // Fetches the first page, using BatchSize as the page size when it is positive.
                SearchResult sr = GetSearchResult(BatchSize);

                if( sr.recordList != null && sr.recordList.Length > 0 )
                {
                    // Get the main record type to set up composite processor
                    IRecord mi = netsuiteConnection.GetRecord(sr.recordList[0]);

                    // FindOutput returns null when neither the top-level record's output nor any
                    // of its descendants' outputs is attached, and that case is reported as a
                    // missing output.
                    OutputProcessor mr = FindOutput(mi.Name, outputIDs, buffers);
                    if (mr == null)
                        throw new Exception(string.Format(Res.Common.OutputNotFound_1P, Utils.GetObjectName(mi.Name)));

                    // Each pass writes one page. For example, with totalPages 3, the pass for page
                    // 2 fetches page 3, and the pass for page 3 stops because pageIndex is no
                    // longer below totalPages.
                    while (sr.recordList != null && sr.recordList.Length > 0)
                    {
                        IncrementRowsRead(sr.recordList.Length);
                        foreach (var r in sr.recordList)
                        {
                            mr.OutputRecordWithChildren(r);
                            // The cache is shared by every processor in the tree, so clearing it
                            // after each top-level record keeps one record's field values out of
                            // the next record's rows.
                            mr.DataCache.Clear();
                        }
                        if (sr.pageIndex >= sr.totalPages)
                            break;
                        sr = netsuiteService.searchMoreWithId(sr.searchId, sr.pageIndex + 1);
                    }
                }
                else
                    if (sr.searchRowList != null && sr.searchRowList.Length > 0)
                    {
                        // Get the type of search row
                        ISearchRow mi = netsuiteConnection.GetSearchRow(sr.searchRowList[0]);

                        // Search rows go only to the first output and buffer, matching the single
                        // output that ReinitializeMetaData creates for this case.
                        IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[0]);
                        // cols maps each column name to its buffer index, and the column name is
                        // also the field name passed to GetFieldValue.
                        Hashtable cols = (Hashtable)helper.GetOutputColumnsIndex()[output.Name];
                        PipelineBuffer buff = buffers[0];

                        while (sr.searchRowList != null && sr.searchRowList.Length > 0)
                        {
                            int len = sr.searchRowList.Length;
                            IncrementRowsRead(len);
                            for (int i = 0; i < len; i++)
                            {
                                SearchRow r = sr.searchRowList[i];
                                buff.AddRow();
                                foreach (DictionaryEntry c in cols)
                                {
                                    string f = (string)c.Key;
                                    int ci = (int)c.Value;
                                    object o = mi.GetFieldValue(r, f);
                                    // Null values become SSIS nulls. A value the buffer rejects
                                    // fires an error for that cell, but the row is kept and
                                    // processing goes on with the next column.
                                    if (o == null) buff.SetNull(ci);
                                    else
                                    {
                                        try
                                        {
                                            buff[ci] = o;
                                        }
                                        catch (Exception)
                                        {
                                            bool cancel;
                                            ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { string.Format(Res.Common.FailedToProcess_2P, o, f) });
                                        }
                                    }
                                }
                            }
                            if (sr.pageIndex >= sr.totalPages)
                                break;
                            sr = netsuiteService.searchMoreWithId(sr.searchId, sr.pageIndex + 1);
                        }
                    }
                // End-of-rowset is set on every buffer, including unused ones and the empty-result
                // case, so downstream components are not left waiting.
                foreach (PipelineBuffer b in buffers)
                    b.SetEndOfRowset();
            }
            catch (Exception ex)
            {
                // Any failure while reading or writing is reported twice, first with the exception
                // text and then with the component's identification string, and is then rethrown
                // as an HResult exception.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Utils.GetExceptionMessage(ex, null) });
                ErrorSupport.FireErrorWithArgs(-1071607563, out cancel, new object[] { ComponentMetaData.IdentificationString });
                throw new PipelineComponentHResultException(-1071607563);
            }
        }

        public override void AcquireConnections(object transaction)
        {
            // Calling this twice without ReleaseConnections in between is an error.
            if (netsuiteConnection != null)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }
            IDTSRuntimeConnection100  runtimeConnection;
            try
            {
                // The collection indexer throws when no runtime connection has this name, and that
                // exception is turned into a reported error.
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.NetSuiteConnection];
            }
            catch
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Consts.NetSuiteConnection });
                throw new PipelineComponentHResultException(-1071611878);
            }
            // Get the connection manager from the RuntimeConnection object.
            IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;
            if (connectionManager == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { runtimeConnection.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877);
            }
            try
            {
                // The connection manager hands out an IConnection, and Connect returns the service
                // object used for searches and paging. Both fields are assigned only after both
                // calls succeed.
                IConnection conn = (IConnection)connectionManager.AcquireConnection(null);

                netsuiteService  = (NetSuiteService) conn.Connect();

                netsuiteConnection = conn;
            }
            catch (Exception ex)
            {
                // Errors are passed to the helper, so the fields stay null after a failed connect.
                helper.HandleAcquireConnectionError(ex);
            }
        }

        public override void ReleaseConnections()
        {
            if (netsuiteConnection != null)
            {
                netsuiteService = null;
                // The service reference is dropped before the connection is closed, and both
                // fields end up null, so AcquireConnections can run again.
                netsuiteConnection.Close();
                netsuiteConnection = null;
            }
        }

        public override DTSValidationStatus Validate()
        {
            // The license check runs before anything else.
            helper.VerifyLicensed();
            // With no outputs, the designer is asked to call ReinitializeMetaData to build them.
            if (ComponentMetaData.OutputCollection.Count == 0)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            DTSValidationStatus status = base.Validate();

            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            if (ComponentMetaData.InputCollection.Count != 0)
                return DTSValidationStatus.VS_ISCORRUPT;

            // When external metadata validation is off, the NetSuite-specific checks below are
            // skipped and the base status is returned.
            if (!ComponentMetaData.ValidateExternalMetadata)
                return status;


            switch (InputType)
            {
                case InputTypes.Record:

                    if (string.IsNullOrEmpty(Record))
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.NetSuiteSource.RecordNotSpecified });
                        return DTSValidationStatus.VS_ISBROKEN;
                    }
                    break;
                case InputTypes.SearchXML:
                    // This needs an acquired connection. The search result is discarded, so only
                    // exceptions from the call affect validation.
                    netsuiteConnection.Search(SearchXML, true);
                    break;
            }
            // Examples: 5 and 1001 mark the component broken, 500 passes, and 0 or a negative
            // value skips the check.
            if (BatchSize > 0)
            {
                if (BatchSize < Consts.MinBatchSize || BatchSize > Consts.MaxBatchSize)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1071636447, out cancel, new object[] { Consts.BatchSize });
                    status = DTSValidationStatus.VS_ISBROKEN;
                }
            }

            return status;
        }

        #endregion

        #region Design-Time Methods

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Removes everything before re-creating it, so calling this again resets the component
            // to defaults.
            RemoveAllInputsOutputsAndCustomProperties();
            ComponentMetaData.ValidateExternalMetadata = true;

            helper.SetDescriptionAndContactInfo(Res.NetSuiteSource.Description);
            // set up connection
            helper.SetRuntimeConnection(Consts.NetSuiteConnection, Res.NetSuiteSource.ConnectionDescription);
            helper.SetComponentObjectReference();

            ComponentMetaData.CustomPropertyCollection.NewHidden(CZProductAttribute.ObscureString("CZSSISPlusSSN"), ProductName);
            ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.NetSuiteSource.BatchSizeDescription, 0);
            ComponentMetaData.CustomPropertyCollection.New(Consts.InputType, Res.NetSuiteSource.InputTypeDescription, InputTypes.Record).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
            ComponentMetaData.CustomPropertyCollection.New(Consts.Record, Res.NetSuiteSource.RecordDescription, string.Empty).TypeConverter = Utils.GetTableEditor();
            // CPET_NOTIFY lets the SearchXML property be set by an expression. It reads back
            // through GetPropertyAsString, which is given variable value formatters.
            ComponentMetaData.CustomPropertyCollection.New(Consts.SearchXML, Res.NetSuiteSource.StatementDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY).UITypeEditor = GetUIQueryEditor();
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            OrderedDictionary outputs = new OrderedDictionary();

            // A five-row sample is enough here because only the first result's type is used to
            // derive the columns.
            SearchResult sr  = GetSearchResult(5);
            if (sr.recordList != null && sr.recordList.Length > 0)
            {
                // Get the main record type to set up composite processor
                IRecord mi = netsuiteConnection.GetRecord(sr.recordList[0]);

                // Each entry in the composite list becomes one output.
                string[] rec = netsuiteConnection.GetCompositeRecordList(mi.Name);
                foreach (string r in rec)
                {
                    ArrayList ol = new ArrayList();
                    // Walks each ancestor path of the entry. For example, with rec = [A, A.B] and
                    // r = "A.B", it visits "A" (prefix "") and then "A.B" (prefix "B."). Output
                    // A.B therefore gets A's fields plus B.-prefixed fields, so each child row
                    // also carries its ancestors' columns.
                    string[] recList = r.Split('.');
                    string currentRec = string.Empty;
                    foreach (string p in recList)
                    {
                        if (!string.IsNullOrEmpty(currentRec)) currentRec += ".";
                        currentRec += p;
                        // A path prefix adds columns only when it is itself an entry in the
                        // composite list, compared case-insensitively.
                        if (Array.Exists(rec, s => s.Equals(currentRec, StringComparison.OrdinalIgnoreCase)))
                        {
                            string Prefix = GetColumnPrefix(currentRec);
                            IField[] fields = netsuiteConnection.GetRecord(currentRec).GetFields();
                            foreach (IField f in fields)
                            {
                                string name = Prefix + f.Name;
                                RefreshColumn col = new RefreshColumn();
                                col.Name = name;
                                // The field's type code is cast directly to the SSIS DataType
                                // enumeration.
                                col.DataType = (DataType)f.FieldType;
                                col.Length = f.Length;
                                col.Precision = f.Precision;
                                col.Scale = f.Scale;
                                col.CodePage = 0;
                                ol.Add(col);
                            }
                        }
                    }
                    // The output is keyed by the object name of the full path, which is the same
                    // key FindOutput uses to find the output again.
                    outputs[Utils.GetObjectName(r)] = ol;
                }
            }
            else
                if (sr.searchRowList != null && sr.searchRowList.Length > 0)
                {
                    // Get the type of search row
                    ISearchRow mi = netsuiteConnection.GetSearchRow(sr.searchRowList[0]);

                    ArrayList ol = new ArrayList();

                    IField[] fields = mi.GetFields();
                    foreach (IField f in fields)
                    {
                        RefreshColumn col = new RefreshColumn();
                        col.Name = f.Name;
                        col.DataType = (DataType)f.FieldType;
                        col.Length = f.Length;
                        col.Precision = f.Precision;
                        col.Scale = f.Scale;
                        col.CodePage = 0;

                        ol.Add(col);
                    }

                    outputs[Utils.GetObjectName(mi.Record)] = ol;
                }
                else
                    throw new PipelineComponentHResultException(Res.NetSuiteSource.NoDataNoColumns, -1071628250);

            // Applies the collected column lists to the component's outputs by output name.
            helper.RefreshOutputColumns(outputs, true, false);
        }

        string[] ITableNamesProvider.GetTables(ConnectionManager connManager)
        {
            // Only the first runtime connection's manager ID is used as the cache key.
            IDTSRuntimeConnection100 netsuiteRuntimeConn = ComponentMetaData.RuntimeConnectionCollection[0];
            string connMgrId = netsuiteRuntimeConn.ConnectionManagerID;
            if (connMgrId == recordName)
                return recordList.ToArray();

            List<string> l = new List<string>();

            // Uses a separate connection from the one passed in rather than the component's
            // fields, so this works at design time before AcquireConnections has run.
            IConnection conn = (IConnection)connManager.AcquireConnection(null);
            conn.Connect();
            try
            {
                l.AddRange(conn.GetRecordList(0));
                // The list is sorted before it is cached, so both the cached and the fresh results
                // come back in sorted order.
                l.Sort();
                recordList = l;
                recordName = connMgrId;
            }
            finally
            {
                conn.Close();
            }

            return l.ToArray();
        }

        #endregion

        #region Disabled Public Methods

        /// <summary>
        /// Inserting inputs or outputs and deleting inputs always fire an error and throw. Deleting
        /// an output is allowed, and that output can only be brought back by ReinitializeMetaData.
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
            ComponentMetaData.OutputCollection.RemoveObjectByID(outputID);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            // The requested column name is first passed through the helper for that output before
            // the base method runs.
            return base.InsertOutputColumnAt(outputID, outputColumnIndex, helper.GetOutputColumnName(outputID, name), description);
        }

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
        {
            // Applies the requested type properties directly to the column, bypassing the base
            // implementation.
            ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public static string ComponentDescription => Res.NetSuiteSource.Description;

        [Browsable(false)]
        public static string ComponentDisplayName => Res.NetSuiteSource.DisplayName;

        /// <summary>
        /// This is a direct cast of the stored value, so the property must hold an int.
        /// </summary>
        internal int BatchSize => (int)helper.GetProperty(Consts.BatchSize).Value;

        internal InputTypes InputType => (InputTypes)helper.GetProperty(Consts.InputType).Value;

        internal string Record => helper.GetPropertyAsString(Consts.Record, string.Empty, null, null, null);

        /// <summary>
        /// The helper is given an XML UTC formatter and an invariant number formatter for variable
        /// values when it resolves the SearchXML property.
        /// </summary>
        internal string SearchXML => helper.GetPropertyAsString(Consts.SearchXML, string.Empty, VariableValueFormatter.ToXmlUtc, VariableValueFormatter.ToInvariantNumber, null);

        #endregion

        #region Other Public Methods

        /// <summary>
        /// Returns the assembly-qualified name of the string editor that the SearchXML property
        /// uses in its dialog.
        /// </summary>
        private string GetUIQueryEditor()
        {
            return "System.Windows.Forms.Design.StringValueUIEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
        }

        #endregion

        #region NSource Private Methods

        public class SearchResultEx
        {
            public SearchResult SR;
            public object[] CompositeData;
        }

        /// <summary>
        /// Temporarily replaces the service's searchPreferences with a clone, or with a new object
        /// if none exist. It sets pageSize on that copy when batchSize is positive and restores the
        /// original preferences in finally. The lock keeps other callers from seeing the temporary
        /// preferences.
        /// </summary>
        private SearchResult GetSearchResult(int batchSize)
        {
            SearchResult sr = null;

            lock (netsuiteService)
            {
                SearchPreferences pref = netsuiteService.searchPreferences;
                SearchPreferences localPref = netsuiteService.searchPreferences == null ? new SearchPreferences() : (SearchPreferences)Utils.CloneObject(netsuiteService.searchPreferences);
                if (batchSize > 0)
                {
                    localPref.pageSizeSpecified = true;
                    localPref.pageSize = batchSize;
                }
                netsuiteService.searchPreferences = localPref;
                try
                {
                    // Check if any output buffer has data from sub-records
                    foreach (IDTSOutput100 o in ComponentMetaData.OutputCollection)
                        if (o.IsAttached)
                            if (o.Name.Contains("."))
                            {
                                // An attached output whose name contains a dot takes data from a
                                // child record. In that case body-only results are turned off on
                                // the temporary preferences; otherwise the cloned setting is kept.
                                localPref.bodyFieldsOnly = false;
                                break;
                            }

                    switch (InputType)
                    {
                        case InputTypes.Record:
                            sr = (SearchResult)netsuiteConnection.SearchBasic(Record, null);
                            break;
                        case InputTypes.SearchXML:
                            sr = (SearchResult)netsuiteConnection.Search(SearchXML, false);
                            break;
                        default:
                            throw new Exception(string.Format(Res.Common.UnhandledType_1P, InputType));
                    }
                    // A non-success status is reported with its details and stops the caller. A
                    // null result passes through to the caller.
                    if (sr != null && !sr.status.isSuccess)
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Connection.GetStatusDetail(sr.status.statusDetail) });
                        throw new PipelineComponentHResultException(-1071628250);
                    }
                }
                finally
                {
                    netsuiteService.searchPreferences = pref;
                }
            }
            return sr;
        }


        // Returns column prefix depending on how deep this nested data is
        private static string GetColumnPrefix(string n)
        {
            string Prefix = string.Empty;
            // Strip the first record level as column names start with "." or empty string
            int i = n.IndexOf('.');
            if (i > 0)
                Prefix = n.Substring(i + 1) + ".";
            return Prefix;
        }

        /// <summary>
        /// Builds one processor per composite record, going from the end of the list to the start,
        /// so each SetChildren call sees the processors already added to HT. All processors share
        /// one data cache. Records whose output is unattached and that have no children are left
        /// out, so the returned top-level processor can be null.
        /// </summary>
        private OutputProcessor FindOutput(string name, int[] outputIDs, PipelineBuffer[] buffers)
        {
            Hashtable HT = new Hashtable();
            Dictionary<string, object> dataCache = new Dictionary<string, object>();
            Hashtable outputCols = helper.GetOutputColumnsIndex();
            string[] rec = netsuiteConnection.GetCompositeRecordList(name);
            for (int i = rec.Length - 1; i >= 0; i--)
            {
                string record = rec[i];
                OutputProcessor r = new OutputProcessor(netsuiteConnection.GetRecord(record));
                r.DataCache = dataCache;
                r.SetChildren(HT);
                string n = Utils.GetObjectName(record);
                IDTSOutput100 output = null;
                try
                {
                    output = ComponentMetaData.OutputCollection[n];
                }
                catch { }
                if (output != null && output.IsAttached)
                {
                    r.SetColumns((Hashtable)outputCols[n]);
                    // The output's ID is looked up in outputIDs, so each attached output is
                    // written to its matching buffer.
                    int index = Array.FindIndex(outputIDs, id => id == output.ID);
                    r.SetBuffer(buffers[index]);
                    r.SetOutput(output);
                }
                else
                    if (!r.HasChildren())
                        continue;
                HT[n] = r;
            }
            // Return the main record
            return (OutputProcessor)HT[Utils.GetObjectName(name)];
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Writes one record type and hands child records to the processors below it in the tree.
        /// IsParentOf tests the name with a trailing dot, so "A" is the parent of "A.B" and "A.B.C"
        /// but not of "AB.C".
        /// </summary>
        sealed class OutputProcessor : CompositeOutputProcessor
        {
            IRecord record;
            IField[] fields;

            public OutputProcessor(IRecord rec)
            {
                record = rec;
                fields = record.GetFields();
            }

            protected override bool IsParentOf(CompositeProcessor p)
            {
                return ((OutputProcessor)p).record.Name.StartsWith(record.Name + ".");
            }

            protected override void OutputChildRecords(object data)
            {
                // Gets the record's child objects and writes each of them, with its own children,
                // through OutputRecordWithChildren.
                object[] child = record.GetCompositeData(data, string.Empty);
                if (child != null)
                    foreach (object cr in child)
                        OutputRecordWithChildren(cr);
            }

            protected override void LoadRecordDataInCache(object data)
            {
                foreach (IField f in fields)
                {
                    object o = record.GetFieldValue(data, f.Name);
                    string Prefix = GetColumnPrefix(record.Name);
                    // Cache keys use the same prefix rule as the output column names in
                    // ReinitializeMetaData, so cached values line up with those columns.
                    DataCache[Prefix + f.Name] = o;
                    // A field named custbody_x is cached under both its own name and Cust_Body_x,
                    // so either column name finds the value. Replace changes every occurrence of
                    // the substring in the name.
                    if (f.Name.StartsWith("custbody_"))
                    {
                        string name = f.Name.Replace("custbody_", "Cust_Body_");
                        DataCache[Prefix + name] = o;
                    }
                }
            }
        }
        #endregion
    }
}
