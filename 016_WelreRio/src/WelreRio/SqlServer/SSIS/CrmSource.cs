/*
 * Reads records from a Dynamics CRM connection through paged FetchXML queries and writes them to
 * the single output of an SSIS data flow source. ProvideComponentProperties creates the custom
 * properties, the named runtime connection and one output. AcquireConnections opens the connection
 * that ReinitializeMetaData and PrimeOutput use, and ReleaseConnections closes it.
 * ReinitializeMetaData builds the output columns from an unpaged fetch. PreExecute turns the
 * current columns or the user's FetchXML into a query template with page and paging-cookie
 * placeholders. PrimeOutput fills those placeholders page after page until the server reports no
 * more records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Globalization;
using ADODB;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registered as a source adapter whose design-time UI is loaded by type name from a separate
    /// UI assembly. It also implements ITableNamesProvider, so editors can list CRM entities
    /// through GetTables.
    /// </summary>
    [DataFlowDynamic]
    [ComVisible(false)]
    [DtsPipelineComponent(ComponentType = ComponentType.SourceAdapter,
        IconResource = "Dynamics.CrmSource.Icon.ico", LocalizationType = typeof(CrmSource),
        UITypeName = "WelreRio.SqlServer.SSIS.CrmSourceUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CrmSource : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Bound to this component and used for property lookup by name, the output column index,
        /// column refresh and connection error handling.
        /// </summary>
        private ComponentHelper helper;

        /// <summary>
        /// Set by AcquireConnections only after Connect succeeds and cleared by ReleaseConnections.
        /// ReinitializeMetaData and PrimeOutput dereference it directly, so they expect
        /// AcquireConnections to have run first.
        /// </summary>
        private WelreRio.Dynamics.Crm.IConnection conn;

        /// <summary>
        /// Sorted entity names cached by GetTables. They are valid only while entityNamesCmId
        /// matches the current connection manager id.
        /// </summary>
        private List<string> entityNames;

        /// <summary>
        /// Id of connection manager for which entities were fetched from database.
        /// </summary>
        private string entityNamesCmId = string.Empty;

        /// <summary>
        /// Format template built in PreExecute. Placeholder {0} takes the page number and {1} the
        /// escaped paging cookie on each PrimeOutput fetch.
        /// </summary>
        private string queryStatement;

        /// <summary>
        /// Properties are looked up by these names, so they must match the names created in
        /// ProvideComponentProperties.
        /// </summary>
        internal static class Consts
        {
            public const string CrmConnection = "DYNAMICS-CRM";

            public const string DtsComponentDesigner = "DtsComponentDesigner";

            public const string BatchSize = "BatchSize";

            public const string InputType = "InputType";

            public const string Entity = "Entity";

            public const string FetchXML = "FetchXML";

            /// <summary>
            /// Inclusive upper bound for the BatchSize property, checked in Validate.
            /// </summary>
            public const int MaxBatchSize = 5000;

            /// <summary>
            /// Unpaged fetch of every attribute of one entity, used only for metadata discovery.
            /// </summary>
            public const string FetchEntityAll_1P = "<fetch mapping='logical'><entity name='{0}'><all-attributes/></entity></fetch>";

            /// <summary>
            /// Format arguments in order are count, page, paging cookie, entity name and the
            /// concatenated attribute elements.
            /// </summary>
            public const string FetchEntity_5P = "<fetch mapping='logical' count='{0}' page='{1}' paging-cookie='{2}'><entity name='{3}'>{4}</entity></fetch>";

            /// <summary>
            /// One element per mapped output column, concatenated by GetQueryStatement.
            /// </summary>
            public const string FetchAttribute_1P = "<attribute name='{0}'/>";
        }

        /// <summary>
        /// Stored in the InputType custom property and chooses which branch GetFetchXml and
        /// GetQueryStatement take.
        /// </summary>
        internal enum InputTypes
        {
            Entity = 0,
            FetchXML = 1,
        }

        public CrmSource()
        {
            helper = new ComponentHelper(this);
        }

        /// <summary>
        /// Runs on every load. The metadata file name, type converters and UI editor are applied
        /// again so the stored property settings match the current assembly. An
        /// ApplicationException is reported and rethrown as an HRESULT; any other exception is
        /// ignored and Initialize returns normally.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // No custom properties means ProvideComponentProperties has not yet created them, so
            // there is nothing to update.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;
            try
            {
                helper.SetComponentObjectReference();

                helper.GetProperty("ComponentMetaDataFile").Value = GetMetaDataFileName();
                helper.GetProperty("InputType").TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
                helper.GetProperty("Entity").TypeConverter = Utils.GetTableEditor();
                helper.GetProperty("FetchXML").UITypeEditor = GetFetchmlUIEditor();
            }
            catch (ApplicationException aex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { aex.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only buffers[0] is used because Validate requires exactly one output.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                // Text values read from the XML are assigned through this wrapper, which is built
                // with the invariant culture.
                PipelineBufferWS buf = new PipelineBufferWS(buffers[0], CultureInfo.InvariantCulture);
                IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
                int colCount = output.OutputColumnCollection.Count;
                // Maps output column names to buffer indexes. A Hashtable lookup returns null for
                // an unknown key, which is how XML elements with no matching column are skipped
                // below.
                Hashtable columnIndex = (Hashtable)helper.GetOutputColumnsIndex()[output.Name];

                int page = 1;
                // The first page uses page 1 and an empty cookie. For example, count='500'
                // page='{0}' paging-cookie='{1}' becomes count='500' page='1' paging-cookie=''.
                XmlDocument xreader = Utils.LoadXmlDocSafe(conn.Fetch(string.Format(queryStatement, page, string.Empty)));
                while (true)
                {
                    // Each child of the result root is one record, and each child of a record
                    // holds one attribute value.
                    XmlNodeList elems = xreader.DocumentElement.ChildNodes;
                    int rows = elems.Count;
                    IncrementRowsRead(rows);
                    for (int i = 0; i < rows; i++)
                    {
                        XmlNodeList childs = elems[i].ChildNodes;
                        buf.AddRow();
                        // Every column starts as null, so a column that is missing from this
                        // record stays null instead of being left unset.
                        for (int j = 0; j < colCount; j++)
                        {
                            buf.SetNull(j);
                        }
                        foreach (XmlElement elem in childs)
                        {
                            string elemName = elem.Name;
                            object o = columnIndex[elemName];
                            if (o != null)
                            {
                                int idx = (int)o;
                                String value = elem.InnerText;
                                try
                                {
                                    // An empty element becomes null rather than an empty string.
                                    if (String.IsNullOrEmpty(value))
                                    {
                                        buf.SetNull(idx);
                                    }
                                    else
                                    {
                                        buf[idx] = value;
                                    }
                                    // Each XML attribute on a value element can feed its own
                                    // column. Its lookup name is the element name followed by the
                                    // attribute name, for example "ownerid" + "name", after
                                    // passing through GetCorrectAttributeName.
                                    foreach (XmlAttribute attr in elem.Attributes)
                                    {
                                        // elemName is overwritten here, so a failure message names
                                        // the attribute column rather than the element.
                                        elemName = WelreRio.Dynamics.Crm.Connection.GetCorrectAttributeName(elem.Name + attr.Name);
                                        o = columnIndex[elemName];
                                        if (o != null)
                                        {
                                            idx = (int)o;
                                            if (String.IsNullOrEmpty(attr.Value))
                                            {
                                                buf.SetNull(idx);
                                            }
                                            else
                                            {
                                                buf[idx] = attr.Value;
                                            }
                                        }
                                    }
                                }
                                catch (Exception exx)
                                {
                                    // A failed value is reported and the loop moves on to the next
                                    // element, so the row is still written with that column left
                                    // as it was.
                                    bool cancel;
                                    ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { String.Format(Res.CrmSource.FailedToProcess_2P, elemName, exx.Message) });
                                }
                            }
                        }
                    }
                    // Paging continues only while the root's morerecords attribute is exactly "1".
                    // If the attribute is missing, GetAttribute returns an empty string and the
                    // loop ends.
                    if (xreader.DocumentElement.GetAttribute("morerecords") != "1") break;
                    page++;
                    // The cookie from the previous response is XML-escaped because it is placed
                    // inside an attribute value in the template. The same XmlDocument is reloaded
                    // with the next page.
                    xreader.LoadXml(conn.Fetch(String.Format(queryStatement, page, SecurityElement.Escape(xreader.DocumentElement.Attributes["paging-cookie"].Value))));

                }
                // End of rowset is signalled only after the last page has been written.
                buf.SetEndOfRowset();
            }
            catch (Exception exx)
            {
                bool cancel;
                // Any failure reports the underlying message first, then the component-failure
                // error, and then aborts with an HRESULT.
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Utils.GetExceptionMessage(exx, null) });
                ErrorSupport.FireErrorWithArgs(-1071607563, out cancel, new object[] { ComponentMetaData.IdentificationString });
                throw new PipelineComponentHResultException(-1071607563);
            }
        }

        public override void PreExecute()
        {
            base.PreExecute();

            // Built once per execution, so the query reflects the output columns as they are when
            // execution starts.
            queryStatement = GetQueryStatement();
        }

        /// <summary>
        /// Looks up the runtime connection registered under the name DYNAMICS-CRM in
        /// ProvideComponentProperties and opens the CRM connection obtained from its connection
        /// manager. A connection that is already held makes the call fail.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            // Check the connections
            if (conn != null)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470 /*DTS_E_ACQUIRECONNECTIONSFAILED*/, out cancel);
                throw new PipelineComponentHResultException(-1071636470 /*DTS_E_ACQUIRECONNECTIONSFAILED*/);
            }
            IDTSRuntimeConnection100 rc;
            {
                string cmName = Consts.CrmConnection;
                try
                {
                    rc = ComponentMetaData.RuntimeConnectionCollection[cmName];
                }
                catch (Exception)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1071611878/*DTS_E_CONNECTIONNAMENOTFOUND*/, out cancel, new object[] { cmName });
                    throw new PipelineComponentHResultException(-1071611878/*DTS_E_CONNECTIONNAMENOTFOUND*/);
                }
            }

            // Get the connection manager
            IDTSConnectionManager100 cm = rc.ConnectionManager;
            if (cm == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877/*DTS_E_CONNMGRNOTFOUND*/, out cancel, new object[] { rc.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877/*DTS_E_CONNMGRNOTFOUND*/);
            }
            try
            {
                // Pass the connection to the component's connection property
                WelreRio.Dynamics.Crm.IConnection newConn = (WelreRio.Dynamics.Crm.IConnection)cm.AcquireConnection(null);
                // conn is assigned only after Connect succeeds, so a failed connect leaves conn
                // null and helper.HandleAcquireConnectionError decides how the error is reported.
                newConn.Connect();
                conn = newConn;
            }
            catch (Exception ex)
            {
                helper.HandleAcquireConnectionError(ex);
            }
        }

        public override void ReleaseConnections()
        {
            // Close the connection
            if (conn != null)
            {
                conn.Close();
                // Clearing the field lets a later AcquireConnections pass its already-held check.
                conn = null;
            }
        }

        /// <summary>
        /// Checks run in order: licence, base validation, structure (no inputs, exactly one
        /// output), then, only when external metadata validation is on, the required property for
        /// the input type and the batch size. A bad batch size only downgrades the status, so the
        /// external column check still runs and can return VS_ISBROKEN. For example, BatchSize 0
        /// with no external columns returns VS_ISBROKEN.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            helper.VerifyLicensed();

            // Validates cm runtime and connection cis
            DTSValidationStatus validStatus = base.Validate();

            if (validStatus == DTSValidationStatus.VS_ISCORRUPT)
                return validStatus;

            // no inputs
            if (ComponentMetaData.InputCollection.Count != 0)
                return DTSValidationStatus.VS_ISCORRUPT;

            // has output
            if (ComponentMetaData.OutputCollection.Count != 1)
                return DTSValidationStatus.VS_ISCORRUPT;

            // Don't check for external metadata columns since refresh can ensure it.
            if (!ComponentMetaData.ValidateExternalMetadata)
                return validStatus;

            switch (InputType)
            {
                case InputTypes.Entity:
                    if (string.IsNullOrEmpty(Entity))
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.CrmSource.EntityNotSpecified });
                        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                    break;
                case InputTypes.FetchXML:
                    if (string.IsNullOrEmpty(FetchXML))
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.CrmSource.FetchXmlNotSpecified });
                        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                    break;
            }

            // Validate BatchSize
            {
                // Valid range is 1 to 5000 inclusive. For example, 6000 or 0 reports the property
                // error.
                if (BatchSize <= 0 || BatchSize > Consts.MaxBatchSize)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1071636447/*DTS_E_PROPERTYNOTSUPPORTED*/, out cancel, new object[] { Consts.BatchSize });
                    validStatus = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                }
            }

            // Check for the existence of external metadata columns
            if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
                return DTSValidationStatus.VS_ISBROKEN;

            return validStatus;
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Clears any existing inputs, outputs and properties so that repeated calls produce
            // the same fixed layout.
            RemoveAllInputsOutputsAndCustomProperties();

            // Indicate that this component is to be validates its external metadata columns.
            ComponentMetaData.ValidateExternalMetadata = true;

            helper.SetDescriptionAndContactInfo(Res.CrmSource.Description);

            helper.SetRuntimeConnection(Consts.CrmConnection, Res.CrmSource.ConnectionDescription);

            helper.SetComponentObjectReference();

            {
                ComponentMetaData.CustomPropertyCollection.NewHidden("ComponentMetaDataFile", GetMetaDataFileName());

                {
                    // Default batch size is 500 rows per page.
                    ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize,
                        Res.CrmSource.BatchSizeDescription,
                        500,
                        DTSCustomPropertyExpressionType.CPET_NONE,
                        DTSPersistState.PS_DEFAULT);
                }

                ComponentMetaData.CustomPropertyCollection.New(Consts.InputType,
                    Res.CrmSource.InputTypeDescription,
                    InputTypes.Entity,
                    DTSCustomPropertyExpressionType.CPET_NONE,
                    DTSPersistState.PS_DEFAULT).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;

                // CPET_NOTIFY allows Entity and FetchXML to be driven by expressions.
                ComponentMetaData.CustomPropertyCollection.New(Consts.Entity,
                    Res.CrmSource.EntityDescription,
                    string.Empty,
                    DTSCustomPropertyExpressionType.CPET_NOTIFY,
                    DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();

                ComponentMetaData.CustomPropertyCollection.New(Consts.FetchXML,
                    Res.CrmSource.FetchXmlDescription,
                    string.Empty,
                    DTSCustomPropertyExpressionType.CPET_NOTIFY,
                    DTSPersistState.PS_DEFAULT).UITypeEditor = GetFetchmlUIEditor();
            }

            IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
            output.Name = Res.CrmSource.OutputName;
            // External metadata columns are marked as used, which Validate relies on when it
            // counts them.
            output.ExternalMetadataColumnCollection.IsUsed = true;
        }

        /// <summary>
        /// Discovers columns from the unpaged fetch returned by GetFetchXml rather than from the
        /// paged query, and needs an acquired connection. Unreadable attributes are skipped, and an
        /// attribute without a fetch name aborts the refresh.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            WelreRio.Dynamics.Crm.IAttribute[] columns = conn.GetAttributes(GetFetchXml());

            ArrayList updatedColumns = new ArrayList();

            foreach (WelreRio.Dynamics.Crm.IAttribute attribute in columns)
            {
                if (!attribute.CanRead)
                    continue;
                string columnName = attribute.FetchName;
                if (string.IsNullOrEmpty(columnName))
                {
                    bool cancel;
                    ErrorSupport.FireError(-1071615978/*DTS_E_INVALIDANDORMISSINGARGUMENT*/, out cancel);
                    throw new PipelineComponentHResultException(-1071615978/*DTS_E_INVALIDANDORMISSINGARGUMENT*/);
                }

                RefreshColumn column = new RefreshColumn();
                column.Name = columnName;
                // The connection's attribute type is cast straight to the SSIS DataType, so its
                // numeric values must already be DataType values.
                column.DataType = (DataType)attribute.AttributeType;
                column.Length = attribute.Length;
                column.Precision = attribute.Precision;
                column.Scale = attribute.Scale;
                column.CodePage = 0;
                updatedColumns.Add(column);

            }
            helper.RefreshOutputColumns(updatedColumns);
        }

        /// <summary>
        /// Results are cached under the id of the component's first runtime connection. The
        /// entities themselves are read through a temporary connection opened from the cm argument
        /// and closed in the finally block.
        /// </summary>
        string[] ITableNamesProvider.GetTables(ConnectionManager cm)
        {
            string tmpCMID = ((IDTSRuntimeConnection100)ComponentMetaData.RuntimeConnectionCollection[0]).ConnectionManagerID;
            // entityNamesCmId starts empty, so the first call always queries unless the id is also
            // empty.
            if (tmpCMID == entityNamesCmId)
            {
                return entityNames.ToArray();
            }
            List<string> res = new List<string>();
            WelreRio.Dynamics.Crm.IConnection tmpCon = (WelreRio.Dynamics.Crm.IConnection)cm.AcquireConnection(null);
            tmpCon.Connect();
            try
            {
                res.AddRange(tmpCon.GetEntityList(2));
                res.Sort();
                entityNames = res;
                entityNamesCmId = tmpCMID;
            }
            finally
            {
                tmpCon.Close();
            }

            return res.ToArray();
        }

        [Browsable(false)]
        public static string ComponentDescription
        {
            get
            {
                return Res.CrmSource.Description;
            }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get
            {
                return Res.CrmSource.DisplayName;
            }
        }

        /// <summary>
        /// Casts to the concrete connection class; the result is null when no connection is held.
        /// </summary>
        internal WelreRio.Dynamics.Crm.Connection Connection
        {
            get
            {
                return (WelreRio.Dynamics.Crm.Connection)this.conn;
            }
        }

        internal int BatchSize
        {
            get
            {
                // Unboxed directly, so the stored property value must be an int.
                return (int)helper.GetProperty(Consts.BatchSize).Value;
            }
        }

        internal InputTypes InputType
        {
            get
            {
                return (InputTypes)helper.GetProperty(Consts.InputType).Value;
            }
        }

        internal string Entity
        {
            get
            {
                return helper.GetPropertyAsString(Consts.Entity);
            }
        }

        internal string FetchXML
        {
            get
            {
                // Read with the invariant-culture helper, unlike Entity.
                return helper.GetPropertyAsStringInvariant(Consts.FetchXML);
            }
        }

        /// <summary>
        /// Produces the fetch used for metadata discovery. For example, Entity "account" gives
        /// &lt;fetch mapping='logical'&gt;&lt;entity
        /// name='account'&gt;&lt;all-attributes/&gt;&lt;/entity&gt;&lt;/fetch&gt;, while FetchXML
        /// mode returns the user's text unchanged. An empty required property throws a design-time
        /// check error.
        /// </summary>
        private string GetFetchXml()
        {
            string fetchXML = string.Empty;
            switch (this.InputType)
            {
                case InputTypes.Entity:
                    string entity = this.Entity;
                    if (string.IsNullOrEmpty(entity))
                    {
                        throw new PipelineComponentHResultException(Res.CrmSource.EntityNotSpecified, -1071628250/*DTS_E_DESIGNTIMECHECKFAILED*/);
                    }
                    fetchXML = string.Format(Consts.FetchEntityAll_1P, entity);
                    break;
                case InputTypes.FetchXML:
                    fetchXML = this.FetchXML;
                    if (string.IsNullOrEmpty(fetchXML))
                    {
                        throw new PipelineComponentHResultException(Res.CrmSource.FetchXmlNotSpecified, -1071628250/*DTS_E_DESIGNTIMECHECKFAILED*/);
                    }
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, InputType));
            }
            return fetchXML;
        }

        /// <summary>
        /// Returns a format template rather than a runnable query. In Entity mode only output
        /// columns linked to an external metadata column are requested, under the external column's
        /// name. For example, BatchSize 500, entity "account" and the columns name and accountid
        /// give count='500' page='{0}' paging-cookie='{1}' with two attribute elements.
        /// </summary>
        public string GetQueryStatement()
        {
            string queryText = string.Empty;
            switch (this.InputType)
            {
                case InputTypes.Entity:
                    string attributes = string.Empty;

                    IDTSOutput100 outputTmp = ComponentMetaData.OutputCollection[0];
                    int columnCount = outputTmp.OutputColumnCollection.Count;
                    for (int col = 0; col < columnCount; col++)
                    {
                        IDTSOutputColumn100 outputCol = outputTmp.OutputColumnCollection[col];
                        if (outputCol.ExternalMetadataColumnID != 0)
                        {
                            IDTSExternalMetadataColumn100 extMetaCol = outputTmp.ExternalMetadataColumnCollection.GetObjectByID(outputCol.ExternalMetadataColumnID);
                            attributes += string.Format(Consts.FetchAttribute_1P, extMetaCol.Name);
                        }
                    }

                    // "{0}" and "{1}" are passed as literal arguments so that they survive this
                    // Format call and remain placeholders for PrimeOutput.
                    queryText = string.Format(Consts.FetchEntity_5P, BatchSize, "{0}", "{1}", this.Entity, attributes);
                    break;
                case InputTypes.FetchXML:
                    // Macro tokens are swapped for their MacroSubstitution values before parsing
                    // and swapped back in the serialized text on return.
                    XmlDocument xreader = Utils.LoadXmlDocSafe(FetchXML.Replace(MacroSubstitution.CountMacro, MacroSubstitution.CountValue).Replace(MacroSubstitution.CookieMacro, MacroSubstitution.CookieValue));
                    // The document root must be a fetch element for the attribute checks below.
                    XmlElement root = (XmlElement)xreader.SelectSingleNode("/fetch");
                    // Paging attributes are added only when the user gave no count. Otherwise the
                    // user's text is kept as given, together with any paging it already contains.
                    if (string.IsNullOrEmpty(root.GetAttribute("count")))
                    {
                        root.SetAttribute("count", null, BatchSize.ToString());
                        // The page placeholder is placed in the page attribute.
                        root.SetAttribute("page", null, "{0}");
                        root.SetAttribute("paging-cookie", null, "{1}");
                    }

                    queryText = xreader.InnerXml.Replace(MacroSubstitution.CountValue, MacroSubstitution.CountMacro).Replace(MacroSubstitution.CookieValue, MacroSubstitution.CookieMacro);
                    break;

                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, InputType));
            }
            return queryText;
        }

        /// <summary>
        /// Add custom column behavior...
        /// Not supported.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611890/*DTS_E_INPUTSNOTSUPPORTED*/, out cancel);
            throw new PipelineComponentHResultException(-1071611890/*DTS_E_INPUTSNOTSUPPORTED*/);
        }

        /// <summary>
        /// Inputs are fixed at none; deletion is reported and then aborted with an HRESULT.
        /// </summary>
        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611888/*DTS_E_INPUTSCANNOTBEDELETED*/, out cancel);
            throw new PipelineComponentHResultException(-1071611888/*DTS_E_INPUTSCANNOTBEDELETED*/);
        }

        /// <summary>
        /// Add custom column behavior...
        /// Not supported.
        /// </summary>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611889/*DTS_E_OUTPUTSNOTSUPPORTED*/, out cancel);
            throw new PipelineComponentHResultException(-1071611889/*DTS_E_OUTPUTSNOTSUPPORTED*/);
        }

        /// <summary>
        /// The single output is fixed; deletion is reported and then aborted with an HRESULT.
        /// </summary>
        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611887/*DTS_E_OUTPUTSCANNOTBEDELETED*/, out cancel);
            throw new PipelineComponentHResultException(-1071611887/*DTS_E_OUTPUTSCANNOTBEDELETED*/);
        }

        /// <summary>
        /// Add custom column behavior...
        /// User provides names of columns being added.
        /// </summary>
        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            // The new column takes the name returned by helper.GetOutputColumnName for the
            // requested name.
            return base.InsertOutputColumnAt(outputID, outputColumnIndex, helper.GetOutputColumnName(outputID, name), description);
        }

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            // Applies the given type properties directly to the output column without further
            // checks.
            base.ComponentMetaData.OutputCollection.GetObjectByID(outputID)
                .OutputColumnCollection.GetObjectByID(outputColumnID)
                .SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        /// <summary>
        /// Stored in the hidden ComponentMetaDataFile property, both at creation and on every
        /// Initialize.
        /// </summary>
        private string GetMetaDataFileName()
        {
            return "WelreRio.SqlServer.SSIS.CrmSourceMD.bin";
        }

        private string GetFetchmlUIEditor()
        {
            // Built with the current Utils.AssemblyVersion, unlike the fixed version in the
            // class's UITypeName attribute.
            return "WelreRio.SqlServer.SSIS.CrmFetchmlEditor, WelreRio.SSISPlus.UI.2016, Version=" + Utils.AssemblyVersion + ", Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";
        }
    }
}
