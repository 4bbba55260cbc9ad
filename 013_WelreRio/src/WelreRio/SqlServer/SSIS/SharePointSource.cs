/*
 * Reads items from a SharePoint list into the single output of an SSIS data flow, paging through
 * the list web service. At design time ProvideComponentProperties creates the custom properties
 * and one output, and ReinitializeMetaData turns the list's fields into output columns, giving
 * duplicate display names unique output names. At run time AcquireConnections opens the connection
 * and keeps its lists service in listsEx. PrimeOutput then loops over GetListItems pages, mapping
 * each row attribute to a column by internal field name, and ReleaseConnections closes the
 * connection. GetViewName, GetListFields and PrimeOutput all need a prior successful
 * AcquireConnections. GetTables lists the site's list titles and caches them per connection
 * manager ID.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;
using WelreRio.SharePoint;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Collections.Generic;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    [
        EditorBrowsable(EditorBrowsableState.Never),
        ComVisible(false),
        DtsPipelineComponent
        (
            ComponentType = ComponentType.SourceAdapter,
            IconResource = "SharePoint.Source.Icon.ico",
            LocalizationType = typeof(SharePointSource),
            UITypeName = "WelreRio.SqlServer.SSIS.SharePointSourceUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        ),
        DataFlowDynamic
    ]
    public class SharePointSource : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Names of the component's custom properties, plus the query options template. Packages
        /// keep custom properties by these names, so renaming one stops saved packages from finding
        /// their values.
        /// </summary>
        internal static class Consts
        {
            /// <summary>
            /// Upper bound that Validate enforces on BatchSize. BatchSize is also the rowLimit for
            /// each GetListItems call, so no page asks for more than 5000 rows.
            /// </summary>
            public const int MaxBatchSize = 5000;

            /// <summary>
            /// In QueryOptions_1P, {0} becomes the view Scope ("Recursive" or empty) in
            /// GetListQueryOptions. The empty Paging attribute is only a placeholder that
            /// PrimeOutput overwrites before each page request.
            /// </summary>
            public const string
            SharePointConnection = "SHAREPOINT",
            BatchSize = "BatchSize",
            List = "InputList",
            Caml = "InputQuery",
            View = "InputView",
            IsRecursive = "IsRecursive",
            QueryOptions_1P = "<QueryOptions>" +
                             "<IncludeMandatoryColumns>FALSE</IncludeMandatoryColumns>" +
                             "<IncludeAttachmentUrls>TRUE</IncludeAttachmentUrls>" +
                             "<Paging ListItemCollectionPositionNext=\"\"/>" +
                             "<ViewAttributes Scope=\"{0}\"></ViewAttributes>" +
                             "</QueryOptions>";

            /// <summary>
            /// These two property names come from resources, so they are static readonly rather
            /// than const. A saved package's property names then depend on the resource values.
            /// </summary>
            public static readonly string IncludeFolders = Res.SpSource.IncludeFolders;
            public static readonly string IncludeHidden = Res.SpSource.IncludeHidden;

            /// <summary>The editor's filter choices; an index packs IncludeFolders (bit 0) and IsRecursive (bit 1).</summary>
            public static readonly string[] DataSourceFilter = { "Items", "Items and folders", "Items in subfolders", "Items and folders in subfolders" };
        }

        /// <summary>
        /// Created in the constructor so that property lookups, column indexing and error helpers
        /// are ready before any SSIS override runs.
        /// </summary>
        private ComponentHelper componentHelper;
        /// <summary>
        /// Non-null only between a successful AcquireConnections and ReleaseConnections.
        /// AcquireConnections refuses to run while it is set.
        /// </summary>
        private IConnection spConnection;
        /// <summary>
        /// Lists service taken from spConnection in AcquireConnections and used by PrimeOutput and
        /// GetListFields; it is cleared in ReleaseConnections.
        /// </summary>
        private WelreRio.SharePoint.Connection.ListsEx listsEx;
        /// <summary>
        /// List titles from the last successful GetTables call, paired with the connection manager
        /// ID they were read for.
        /// </summary>
        private List<string> cachedTableNames;
        private string tableNamesConnectionID = string.Empty;

        public SharePointSource()
        {
            componentHelper = new ComponentHelper(this);
        }

        #region PipelineComponent class overridden methods
        /// <summary>
        /// Refreshes the component properties and validates the configuration.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // A newly created component has no custom properties until ProvideComponentProperties
            // runs, so the GetProperty lookups below would fail. Editors and converters are
            // attached only once the properties exist.
            if (ComponentMetaData.CustomPropertyCollection.Count != 0)
            {
                try
                {
                    componentHelper.SetComponentObjectReference();
                    componentHelper.GetProperty(Consts.List).TypeConverter = Utils.GetTableEditor();
                    componentHelper.GetProperty(Consts.Caml).UITypeEditor = GetCamlExEditor();
                    componentHelper.GetProperty(Consts.View).TypeConverter = GetViewNameConverter();
                }
                catch (ApplicationException ex)
                {
                    // An ApplicationException is reported as an error event and turned into an
                    // HResult exception, which stops initialization. Any other exception falls to
                    // the next catch.
                    bool cancel = false;
                    ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
                    throw new PipelineComponentHResultException(-1073741774);
                }
                catch (Exception)
                {
                    // Silently ignore to continue
                }
            }
        }

        /// <summary>
        /// Download data from SharePoint.
        /// </summary>
        // Note: This call runs on the worker thread.
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);
            try
            {
                // Wraps the only output buffer together with the component's locale. Field values
                // are assigned to it as strings further down.
                PipelineBufferWS buffer = new PipelineBufferWS(buffers[0], CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
                IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

                int outputColumnCount = output.OutputColumnCollection.Count;
                // Column index table for this output. It is looked up below by the field's
                // internal name, which ReinitializeMetaData stores as each column's Name.
                Hashtable colMap = (Hashtable)componentHelper.GetOutputColumnsIndex()[output.Name];

                string listID = List;
                // May call SharePoint to resolve the view's display name. An unknown view throws
                // here, and the outer catch reports it.
                string viewName = GetViewName();
                XmlElement query = GetQueryCaml();
                XmlElement viewFields = GetListViewFields();
                string rowLimit = BatchSize.ToString();
                XmlElement queryOptions = GetListQueryOptions();
                // The Paging element lives inside queryOptions. Changing its attribute therefore
                // changes the options sent with every later GetListItems call.
                XmlElement pagingElement = (XmlElement)queryOptions.SelectSingleNode("Paging");
                bool includeFolders = IncludeFolders;

                // An empty position requests the first page. Each later pass carries the token
                // returned with the previous page.
                string nextPage = string.Empty;

                // Built once, from the first response's name table, and reused for the rs:data
                // lookups on every page.
                XmlNamespaceManager manager = null;
                do
                {
                    pagingElement.SetAttribute("ListItemCollectionPositionNext", nextPage);

                    // rowLimit is BatchSize as text. With the default of 1000, each call returns
                    // at most 1000 rows, and listItems holds that page.
                    XmlNode data = listsEx.GetListItems(listID, viewName, query, viewFields, rowLimit, queryOptions, string.Empty);

                    if (manager == null)
                    {
                        manager = new XmlNamespaceManager(data.OwnerDocument.NameTable);
                        manager.AddNamespace("rs", "urn:schemas-microsoft-com:rowset");
                    }

                    XmlElement listItems = (XmlElement)data.SelectSingleNode("rs:data", manager);
                    foreach (XmlNode node in listItems.ChildNodes)
                    {
                        // Only element children are rows. Whitespace or other nodes in rs:data are
                        // skipped.
                        if (node is XmlElement)
                        {
                            XmlElement xmlItem = (XmlElement)node;

                            // A row with ows_FSObjType exactly "1" is treated as a folder. It is
                            // dropped before being counted unless IncludeFolders is set.
                            if (!includeFolders && xmlItem.GetAttribute("ows_FSObjType") == "1")
                                continue;

                            IncrementRowsRead(1);

                            // Every column is nulled first, so a column with no matching attribute
                            // in this row ends up null rather than left unset.
                            buffer.AddRow();
                            for (int i = 0; i < outputColumnCount; i++)
                                buffer.SetNull(i);

                            foreach (XmlAttribute attribute in xmlItem.Attributes)
                            {
                                string fieldName = attribute.Name.Substring(4); // Truncate the ows_
                                // Attributes with no output column, such as fields the user
                                // removed, have no entry and are skipped.
                                object obj = colMap[fieldName];
                                if (obj != null)
                                {
                                    string fieldValue = attribute.InnerText;

                                    try
                                    {
                                        // If converting the text into the column's type fails, an
                                        // error event is fired and the row continues. The column
                                        // keeps the null set above.
                                        buffer[(int)obj] = fieldValue;
                                    }
                                    catch
                                    {
                                        bool fire = false;
                                        ErrorSupport.FireErrorWithArgs(-1073548540, out fire, string.Format(Res.Common.FailedToProcess_2P, fieldValue, fieldName));
                                    }
                                }
                            }
                        }
                    }

                    // When rs:data lacks ListItemCollectionPositionNext, or it is empty, the
                    // do-while stops after this page.
                    nextPage = listItems.HasAttribute("ListItemCollectionPositionNext") ? listItems.Attributes["ListItemCollectionPositionNext"].Value : string.Empty;
                } while (!string.IsNullOrEmpty(nextPage));

                // End of rowset is signalled only after the last page, so downstream components
                // see all pages as one stream.
                buffer.SetEndOfRowset();

            }
            catch (Exception ex)
            {
                // Any failure, including an unknown view or an XML error, fires two error events.
                // It then throws an HResult exception, which fails the component.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Utils.GetExceptionMessage(ex));
                ErrorSupport.FireErrorWithArgs(-1071607563, out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607563);
            }
        }

        /// <summary>
        /// Acquires the connection manager and connects to SharePoint.
        /// </summary>
        // Note: This is a worker thread.
        public override void AcquireConnections(object transaction)
        {
            IDTSRuntimeConnection100 conn;

            // Guards against acquiring twice without ReleaseConnections in between.
            if (spConnection != null)
            {
                bool fire;
                ErrorSupport.FireError(-1071636470, out fire);
                throw new PipelineComponentHResultException(-1071636470);
            }

            try
            {
                // Looks up the runtime connection under the name registered by
                // SetRuntimeConnection in ProvideComponentProperties. A missing entry is reported
                // with that name.
                conn = ComponentMetaData.RuntimeConnectionCollection[Consts.SharePointConnection];
            }
            catch (Exception)
            {
                bool fire;
                ErrorSupport.FireErrorWithArgs(-1071611878, out fire, Consts.SharePointConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager100 cm = conn.ConnectionManager;
            if (cm == null)
            {
                bool fire;
                ErrorSupport.FireErrorWithArgs(-1071611877, out fire, conn.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                // The connection must be connected before GetService. spConnection is assigned
                // only after both the connect and the cast succeed, so a failure leaves it null
                // and does not trip the guard above on a retry.
                IConnection sp = (IConnection)cm.AcquireConnection(null);
                sp.Connect();

                listsEx = (WelreRio.SharePoint.Connection.ListsEx)sp.GetService(ServiceTypes.List);
                spConnection = sp;
            }
            catch (Exception ex)
            {
                componentHelper.HandleAcquireConnectionError(ex);
            }
        }

        /// <summary>
        /// This Method <see cref="ReleaseConnections"/> releases the SharePoint Connection.
        /// </summary>
        public override void ReleaseConnections()
        {
            // Reset any internal variables used.
            listsEx = null;

            // Closing and nulling the connection lets the next AcquireConnections pass its guard.
            if (spConnection != null)
            {
                spConnection.Close();
                spConnection = null;
            }
        }

        /// <inheritdoc/>
        public override DTSValidationStatus Validate()
        {
            componentHelper.VerifyLicensed();

            DTSValidationStatus status = base.Validate();

            // The structural checks run only when the base validation did not already find
            // corruption. A source must have no inputs and exactly one output.
            if (status != DTSValidationStatus.VS_ISCORRUPT)
            {
                if (ComponentMetaData.InputCollection.Count > 0)
                {
                    return DTSValidationStatus.VS_ISCORRUPT;
                }

                if (ComponentMetaData.OutputCollection.Count != 1)
                {
                    return DTSValidationStatus.VS_ISCORRUPT;
                }

                // External checks depend on ValidateExternalMetadata, which
                // ProvideComponentProperties sets to true.
                if (ComponentMetaData.ValidateExternalMetadata)
                {
                    if (string.IsNullOrEmpty(this.List))
                    {
                        bool fire;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out fire, Res.SpSource.ListNotSpecified);
                        return DTSValidationStatus.VS_ISBROKEN;
                    }

                    // An out-of-range batch size marks the status broken but does not return at
                    // once. For example, BatchSize 6000 with no external columns yields
                    // VS_NEEDSNEWMETADATA, because that check below returns first.
                    if (BatchSize <= 0 || BatchSize > Consts.MaxBatchSize)
                    {
                        bool fire;
                        ErrorSupport.FireErrorWithArgs(-1071636447, out fire, Consts.BatchSize);
                        status = DTSValidationStatus.VS_ISBROKEN;
                    }

                    IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
                    if (output.ExternalMetadataColumnCollection.Count == 0)
                    {
                        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                }
            }

            return status;
        }

        /// <inheritdoc/>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            // Clearing everything first means calling this again resets the component to its
            // defaults.
            RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;

            componentHelper.SetDescriptionAndContactInfo(Res.SpSource.Description);
            componentHelper.SetRuntimeConnection(Consts.SharePointConnection, Res.SpSource.ConnectionDescription);
            componentHelper.SetComponentObjectReference();

            // Default batch size is 1000, inside the 1 to 5000 range that Validate accepts.
            ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.SpSource.BatchSizeDescription, 1000, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

            // List and Caml are created with CPET_NOTIFY, so they can be set by expressions. View
            // and the flags use CPET_NONE and cannot.
            IDTSCustomProperty100 listProperty = ComponentMetaData.CustomPropertyCollection.New(Consts.List, Res.SpSource.ListDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
            listProperty.TypeConverter = Utils.GetTableEditor();

            IDTSCustomProperty100 camlProperty = ComponentMetaData.CustomPropertyCollection.New(Consts.Caml, Res.SpSource.CamlDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
            camlProperty.UITypeEditor = GetCamlExEditor();

            IDTSCustomProperty100 viewProperty = ComponentMetaData.CustomPropertyCollection.New(Consts.View, Res.SpSource.ViewDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
            viewProperty.TypeConverter = GetViewNameConverter();

            ComponentMetaData.CustomPropertyCollection.New(Consts.IsRecursive, Res.SpSource.IsRecursiveDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
            ComponentMetaData.CustomPropertyCollection.New(Consts.IncludeFolders, Res.SpSource.IncludeFoldersDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
            ComponentMetaData.CustomPropertyCollection.New(Consts.IncludeHidden, Res.SpSource.IncludeHiddenDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

            // Output
            ComponentMetaData.OutputCollection.New();

            ComponentMetaData.OutputCollection[0].Name = Res.SpSource.OutputName;
            // External metadata is turned on for the output. GetListViewFields builds its FieldRef
            // list from each column's external metadata entry.
            ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.IsUsed = true;
        }

        /// <inheritdoc/>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // Requires an acquired connection, because GetListFields calls listsEx. Fields come
            // back view-selected first.
            ArrayList fields = GetListFields();

            // Counts are taken over the same non-hidden fields that the loop below turns into
            // columns, so each count matches the emitted columns.
            Hashtable nameCollisionsMap = GetFieldsNameCollisionsMap(fields);

            ArrayList metadataColumns = new ArrayList();

            foreach (XmlElement field in fields)
            {
                if (IsHiddenField(field))
                    continue;

                string name = field.Attributes["Name"].Value;
                string displayName = field.Attributes["DisplayName"].Value;

                // Name can be repeated in SP
                int nameCollisions = (int)nameCollisionsMap[displayName.ToLower()];

                RefreshColumn col = new RefreshColumn();

                col.Name = name;
                col.OutputName = nameCollisions > 1 ? string.Format("{0}-{1}", displayName, XmlConvert.DecodeName(name)) : displayName;

                // Fills the column's SSIS type, length, precision, scale and code page from the
                // field element.
                Connection.GetDtsTypeFromField(field, out col.DataType, out col.Length, out col.Precision, out col.Scale, out col.CodePage);

                metadataColumns.Add(col);
            }
            componentHelper.RefreshOutputColumns(metadataColumns, false);
        }
        #endregion

        #region ITableNamesProvider

        string[] ITableNamesProvider.GetTables(ConnectionManager cm)
        {
            // The cache key is the ID of this component's first runtime connection, even though
            // the titles are read through the cm argument.
            string thisID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (thisID == tableNamesConnectionID)
                return cachedTableNames.ToArray();

            List<string> names = new List<string>();

            // Opens a separate connection just for listing titles; the finally block below closes
            // it.
            IConnection connection = (IConnection)cm.AcquireConnection(null);
            connection.Connect();
            WelreRio.SharePoint.Lists.Lists list = (WelreRio.SharePoint.Lists.Lists)connection.GetService(ServiceTypes.List);

            try
            {
                XmlNode listItems = list.GetListCollection();
                foreach (XmlNode node in listItems.ChildNodes)
                {
                    // Each child of the list collection contributes its Title. The titles are then
                    // sorted with the default string comparer.
                    names.Add(node.Attributes["Title"].Value);
                }
                names.Sort();

                // The cache is replaced only after the whole list was read without error.
                cachedTableNames = names;
                tableNamesConnectionID = thisID;
            }
            finally
            {
                connection.Close();
            }

            return names.ToArray();
        }
        #endregion

        #region Overridden or not implemented methods.

        /// <summary>
        /// The input and output layout is fixed. Each insert or delete fires an error and throws,
        /// so the component keeps no inputs and one output.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool fire;
            ErrorSupport.FireError(-1071611890, out fire);
            throw new PipelineComponentHResultException(-1071611890);
        }

        public override void DeleteInput(int inputID)
        {
            bool fire;
            ErrorSupport.FireError(-1071611888, out fire);
            throw new PipelineComponentHResultException(-1071611888);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool fire;
            ErrorSupport.FireError(-1071611889, out fire);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID)
        {
            bool fire;
            ErrorSupport.FireError(-1071611887, out fire);
            throw new PipelineComponentHResultException(-1071611887);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            return base.InsertOutputColumnAt(outputID, outputColumnIndex, componentHelper.GetOutputColumnName(outputID, name), description);
        }

        /// <summary>
        /// Sets the type directly on the column, with no extra checks in this method.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).
            SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        /// <summary>
        /// Static and hidden from the properties window; both return resource strings.
        /// </summary>
        [BrowsableAttribute(false)] //<-- hide this property from properties window.
        public static string ComponentDescription { get { return Res.SpSource.Description; } }

        [BrowsableAttribute(false)] //<-- hide this property from properties window.
        public static string ComponentDisplayName { get { return Res.SpSource.DisplayName; } }
        #endregion

        #region Properties accessors
        internal int BatchSize
        {
            // The cast to int holds because the property was created with an int default.
            get { return (int)componentHelper.GetProperty(Consts.BatchSize).Value; }
        }

        /// <summary>
        /// An unset list reads as an empty string. Validate and GetListFields both reject an empty
        /// list.
        /// </summary>
        internal string List
        {
            get { return componentHelper.GetPropertyAsString(Consts.List, string.Empty); }
        }

        internal string Caml
        {
            get { return componentHelper.GetPropertyAsStringInvariant(Consts.Caml); }
        }

        internal string View { get { return componentHelper.GetPropertyAsString(Consts.View, string.Empty); } }

        internal bool IsRecursive
        {
            get { return (bool)componentHelper.GetProperty(Consts.IsRecursive).Value; }
        }

        internal bool IncludeFolders
        {
            get { return (bool)componentHelper.GetProperty(Consts.IncludeFolders).Value; }
        }

        internal bool IncludeHidden
        {
            get { return (bool)componentHelper.GetProperty(Consts.IncludeHidden).Value; }
        }
        #endregion
        #region Class methods
        private string GetViewNameConverter()
        {
            return ResrcPaths.SpSourceViewConverter;
        }

        private string GetCamlExEditor()
        {
            return ResrcPaths.CamlExEditor;
        }

        /// <summary>
        /// An empty View property yields an empty viewName, which is passed on as is. Otherwise the
        /// display name is matched case-insensitively, so "all items" matches "All Items", and the
        /// view's Name attribute is returned.
        /// </summary>
        private string GetViewName()
        {
            string viewName = string.Empty;
            string view = View;

            if (!string.IsNullOrEmpty(view))
            {
                // Uses spConnection, so this works only between AcquireConnections and
                // ReleaseConnections.
                XmlNode views = ((WelreRio.SharePoint.Views.Views)spConnection.GetService(ServiceTypes.View)).GetViewCollection(this.List);
                foreach (XmlNode node in views.ChildNodes)
                {
                    if (node.Attributes["DisplayName"].Value.Equals(view, StringComparison.OrdinalIgnoreCase))
                    {
                        viewName = node.Attributes["Name"].Value;
                        break;
                    }
                }

                // Throws ApplicationException when no view matches. PrimeOutput's catch reports it
                // with the view name.
                if (string.IsNullOrEmpty(viewName))
                    throw new ApplicationException(string.Format(Res.SpSource.ViewNotFound_1P, view));
            }

            return viewName;
        }

        private XmlElement LoadElement(string xml)
        {
            return Utils.LoadXmlDocSafe(xml).DocumentElement;
        }
        /// <summary>
        /// Builds one FieldRef for each output column that is tied to an external metadata column.
        /// Unmapped columns leave null entries, which string.Join writes as nothing. Example: three
        /// columns with the second unmapped give two FieldRef elements.
        /// </summary>
        private XmlElement GetListViewFields()
        {
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
            int columnCount = output.OutputColumnCollection.Count;

            string[] columnStrings = new string[columnCount];
            for (int i = 0; i < columnCount; i++)
            {
                IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];
                if (outputColumn.ExternalMetadataColumnID != 0)
                {
                    // Name is serialized
                    string columnName = output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID).Name;
                    columnStrings[i] = string.Format("<FieldRef Name='{0}' />", columnName);
                }
            }

            string query = string.Format("<ViewFields xmlns=\"http://schemas.microsoft.com/sharepoint/soap/\">{0}</ViewFields>", string.Join(string.Empty, columnStrings));
            return LoadElement(query);
        }
        private XmlElement GetListQueryOptions()
        {
            // IsRecursive true gives Scope="Recursive"; otherwise Scope is an empty string.
            string queryOptions = string.Format(Consts.QueryOptions_1P, IsRecursive ? "Recursive" : string.Empty);
            return LoadElement(queryOptions);
        }

        private XmlElement GetQueryCaml()
        {
            string query = this.Caml;
            // An empty CAML property becomes an empty Query element, so GetListItems always
            // receives a parsed query.
            if (string.IsNullOrEmpty(query)) query = "<Query />";

            return LoadElement(query);
        }

        /// <summary>
        /// Returns the list's field elements with the view's fields first, then all others. Both
        /// groups keep the order of the list's Fields collection, not the view's FieldRef order.
        /// Example: fields A, B, C with view fields C, A give A, C, B.
        /// </summary>
        internal ArrayList GetListFields()
        {
            ArrayList fields = new ArrayList();
            string list = this.List;
            if (string.IsNullOrEmpty(list))
            {
                throw new PipelineComponentHResultException(Res.SpSource.ListNotSpecified, -1071628250);
            }

            XmlNode data = listsEx.GetListAndView(list, GetViewName());
            XmlNamespaceManager manager = new XmlNamespaceManager(data.OwnerDocument.NameTable);
            // Registers the sp prefix used by the XPath lookups below.
            manager.AddNamespace(WelreRio.SharePoint.Lists.Factory.Consts.Prefix, WelreRio.SharePoint.Lists.Factory.Consts.Namespace);

            ArrayList orderedColumns = new ArrayList();
            foreach (XmlElement viewField in data.SelectNodes("sp:View/sp:ViewFields/sp:FieldRef", manager))
            {
                orderedColumns.Add(viewField.Attributes["Name"].Value);
            }


            XmlNodeList allFields = data.SelectNodes("sp:List/sp:Fields/sp:Field", manager);

            // First selected by View
            foreach (XmlElement fieldNode in allFields)
            {
                string internalName = fieldNode.Attributes["Name"].Value;
                if (orderedColumns.Contains(internalName))
                    fields.Add(fieldNode);
            }

            // Then the rest of the columns
            foreach (XmlElement fieldNode in allFields)
            {
                string internalName = fieldNode.Attributes["Name"].Value;
                if (!orderedColumns.Contains(internalName))
                    fields.Add(fieldNode);
            }

            return fields;
        }

        private bool IsHiddenField(XmlElement field)
        {
            // Hidden fields are dropped only when IncludeHidden is false. Convert.ToBoolean reads
            // "TRUE" or "true" as true, and throws on other text.
            return !IncludeHidden && field.HasAttribute("Hidden") && Convert.ToBoolean(field.Attributes["Hidden"].Value);
        }

        /// <summary>
        /// Returns a mapping of fields displayname and number of occurances of the displayname
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <returns></returns>
        private Hashtable GetFieldsNameCollisionsMap(IEnumerable fields)
        {
            // Keys are lower-cased display names, so "Title" and "title" count as the same name,
            // giving 2. ReinitializeMetaData looks up the count with the same ToLower, so the two
            // must stay in step.
            Hashtable fieldNameMap = new Hashtable();
            foreach (XmlElement field in fields)
            {
                if (IsHiddenField(field))
                    continue;

                string fieldDisplayName = field.Attributes["DisplayName"].Value.ToLower();
                if (!fieldNameMap.Contains(fieldDisplayName))
                    fieldNameMap[fieldDisplayName] = 0;
                fieldNameMap[fieldDisplayName] = (int)fieldNameMap[fieldDisplayName] + 1;
            }

            return fieldNameMap;
        }
        #endregion
    }
}
