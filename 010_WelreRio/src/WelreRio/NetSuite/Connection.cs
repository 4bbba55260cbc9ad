/*
 * Manages a session against the NetSuite SOAP service and exposes record metadata and searches
 * that run over it. Settings come from properties or from a semicolon-separated connection string
 * that _Construct parses. Connect lazily creates a NetSuiteServiceEx, or a GzipService when
 * compression is on, through _Connect, which resolves the data-center domain and logs in; the
 * stored m_service is then used by every call that talks to the server. Record and search types
 * are found by reflection over the generated Service proxy classes, and custom record types and
 * fields are fetched once per customization kind and cached in m_customs. Criteria dictionaries
 * are turned into typed search field objects by _SetSearchField before a search is sent, and
 * several server-facing methods first require Connect through _CheckConnected.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Web.Services;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.NetSuite
{
    /// <summary>
    /// Holds one service session per instance; Connect and Close take the instance lock, so
    /// concurrent Connect calls share a single login.
    /// </summary>
    internal class Connection : IDisposable, WelreRio.NetSuite.IConnection
    {
        #region Nested types, constants and statics

        /// <summary>
        /// Runs once before the type is first used: it calls EnableStrongTls and then fills
        /// g_searchCustomFields, the map from record name to customization kind that
        /// GetCustomFields consults. Keys are matched exactly, including case, by the Hashtable,
        /// and a record missing from the map gets no custom fields.
        /// </summary>
        static Connection()
        {
            // Runs before the map is built and before any instance exists, so even the first
            // request in the process is sent after this setup.
            WelreRio.SqlServer.SSIS.Utils.EnableStrongTls();

            // Additional custom fields:
            // at header level for tran* records

            g_searchCustomFields = new Hashtable();

            // Entity records map to entityCustomField, item types to itemCustomField, the CRM
            // records to crmCustomField, transactions to transactionBodyCustomField and the
            // remaining lists to otherCustomField.
            g_searchCustomFields["Customer"]                      = Service.GetCustomizationType.entityCustomField;
            g_searchCustomFields["ProjectTask"]                   = Service.GetCustomizationType.entityCustomField;
            g_searchCustomFields["Vendor"]                        = Service.GetCustomizationType.entityCustomField;
            g_searchCustomFields["Contact"]                       = Service.GetCustomizationType.entityCustomField;
            g_searchCustomFields["Partner"]                       = Service.GetCustomizationType.entityCustomField;
            g_searchCustomFields["EntityGroup"]                   = Service.GetCustomizationType.entityCustomField;
            g_searchCustomFields["Employee"]                      = Service.GetCustomizationType.entityCustomField;
            g_searchCustomFields["OtherNameCategory"]             = Service.GetCustomizationType.entityCustomField;
            g_searchCustomFields["EntityGroup"]                   = Service.GetCustomizationType.entityCustomField;
            g_searchCustomFields["PayrollItem"]                   = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["LotNumberedAssemblyItem"]       = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["SerializedAssemblyItem"]        = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["AssemblyItem"]                  = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["KitItem"]                       = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["GiftCertificateItem"]           = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["LotNumberedInventoryItem"]      = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["SerializedInventoryItem"]       = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["SalesTaxItem"]                  = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["OtherChargeSaleItem"]           = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["ServiceSaleItem"]               = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["ServicePurchaseItem"]           = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["ServiceResaleItem"]             = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["OtherChargePurchaseItem"]       = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["OtherChargeResaleItem"]         = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["NonInventoryResaleItem"]        = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["NonInventorySaleItem"]          = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["NonInventoryPurchaseItem"]      = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["SubtotalItem"]                  = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["PaymentItem"]                   = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["MarkupItem"]                    = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["DownloadItem"]                  = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["DiscountItem"]                  = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["DescriptionItem"]               = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["InventoryItem"]                 = Service.GetCustomizationType.itemCustomField;
            g_searchCustomFields["PhoneCall"]                     = Service.GetCustomizationType.crmCustomField;
            g_searchCustomFields["Campaign"]                      = Service.GetCustomizationType.crmCustomField;
            g_searchCustomFields["SupportCase"]                   = Service.GetCustomizationType.crmCustomField;
            g_searchCustomFields["Calendar"]                      = Service.GetCustomizationType.crmCustomField;
            g_searchCustomFields["Solution"]                      = Service.GetCustomizationType.crmCustomField;
            g_searchCustomFields["Task"]                          = Service.GetCustomizationType.crmCustomField;
            g_searchCustomFields["CalendarEvent"]                 = Service.GetCustomizationType.crmCustomField;
            g_searchCustomFields["Check"]                         = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["InventoryAdjustment"]           = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["AssemblyBuild"]                 = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["AssemblyUnbuild"]               = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["VendorBill"]                    = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["VendorPayment"]                 = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["PurchaseOrder"]                 = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["ItemReceipt"]                   = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["CashRefund"]                    = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["CustomerPayment"]               = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["ReturnAuthorization"]           = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["CreditMemo"]                    = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["CustomerRefund"]                = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["CustomerDeposit"]               = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["DepositApplication"]            = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["TimeBill"]                      = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["ExpenseReport"]                 = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["Budget"]                        = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["Opportunity"]                   = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["SalesOrder"]                    = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["ItemFulfillment"]               = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["Invoice"]                       = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["CashSale"]                      = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["Estimate"]                      = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["JournalEntry"]                  = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["InterCompanyJournalEntry"]      = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["TransferOrder"]                 = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["WorkOrder"]                     = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["InterCompanyTransferOrder"]     = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["InventoryCostRevaluation"]      = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["WorkOrderClose"]                = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["WorkOrderCompletion"]           = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["WorkOrderIssue"]                = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["BinWorksheet"]                  = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["BinTransfer"]                   = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["InventoryTransfer"]             = Service.GetCustomizationType.transactionBodyCustomField;
            g_searchCustomFields["InventoryTransfer"]             = Service.GetCustomizationType.transactionBodyCustomField;
            // For these records GetCustomFields prefixes each OtherCustomField label with the name
            // of the record type the field belongs to.
            g_searchCustomFields["Account"]                       = Service.GetCustomizationType.otherCustomField;
            g_searchCustomFields["Bin"]                           = Service.GetCustomizationType.otherCustomField;
            g_searchCustomFields["Classification"]                = Service.GetCustomizationType.otherCustomField;
            g_searchCustomFields["Department"]                    = Service.GetCustomizationType.otherCustomField;
            g_searchCustomFields["Location"]                      = Service.GetCustomizationType.otherCustomField;
            g_searchCustomFields["PromotionCode"]                 = Service.GetCustomizationType.otherCustomField;
            g_searchCustomFields["SalesRole"]                     = Service.GetCustomizationType.otherCustomField;
            g_searchCustomFields["ContactRole"]                   = Service.GetCustomizationType.otherCustomField;
            // These two keys are not record names; passing them to GetCustomFields as the record
            // string lists the item option and transaction column custom fields.
            g_searchCustomFields[Consts.ItemOptions]              = Service.GetCustomizationType.itemOptionCustomField;
            g_searchCustomFields[Consts.TransactionColumn]        = Service.GetCustomizationType.transactionColumnCustomField;
        }
        /// <summary>
        /// Shared names used to build and parse reflected property paths and record strings;
        /// FieldSep both joins CustomRecord with a custom record name and separates nested property
        /// paths, and TypeSep splits list references.
        /// </summary>
        public class Consts
        {
            /// <summary>
            /// Search base types left out when listing records, in both branches of GetRecordList,
            /// compared case-insensitively.
            /// </summary>
            public static string[] IgnoreSearchRecords = { "CustomRecordSearchBasic", "EntitySearchBasic", "GroupMemberSearchBasic", "OriginatingLeadSearchBasic", "ProjectTaskAssignmentSearchBasic", "TransactionSearchBasic", "ItemSearchBasic" };

            /// <summary>
            /// In seconds; _Connect multiplies it by 1000 for the proxy Timeout, and _Construct
            /// treats this exact value as "not given".
            /// </summary>
            public const int     DefaultServerTimeout = 100;
            /// <summary>
            /// Zero acts as "not given" in _Construct, so passing a port of 0 as an argument keeps
            /// the configured one.
            /// </summary>
            public const int     DefaultProxyPort = 0;
            public const int     DefaultStringColumnLen = 250;
            /// <summary>
            /// Generated search classes are named &lt;Record&gt;SearchBasic; GetRecordList strips
            /// this suffix and SearchBasic appends it to find the class.
            /// </summary>
            public const string  SearchBasicSuffix = "SearchBasic";
            /// <summary>
            /// Properties with this name and with CustomFieldList are skipped when
            /// _AddCompositeAttributes walks a record type.
            /// </summary>
            public const string  NullFieldList = "nullFieldList";
            /// <summary>
            /// XmlSerializer writes a value-type member only when the matching
            /// &lt;name&gt;Specified flag is true; IsValueSpecified reads that flag.
            /// </summary>
            public const string  SpecifiedSuffix = "Specified";
            public const string  FieldSep = ".";
            public const string  ListSuffix = "List";
            /// <summary>
            /// Property that identifies a custom field entry; SetCustomField matches existing
            /// entries by it.
            /// </summary>
            public const string  IdField = "internalId";
            public const string  ParamSep = ";";
            public const string  CustomRecord = "CustomRecord";
            public const string  TypeSep = ":";
            public const string  CustomList = "CustomList";
            public const string  CustomFieldList = "customFieldList";
            public const string  SearchValue = "searchValue";
            public const string  Options = "options";
            public const string  ItemOptions = "itemOptionCustomField";
            public const string  TransactionColumn = "transactionColumnCustomField";
        }
        /// <summary>
        /// GetRecordList distinguishes Read only; every other value lists the regular record types.
        /// </summary>
        internal enum OperationTypes : int
        {
            Read = 0,
            Create = 1,
            Update = 2,
            Delete = 3,
            Upsert = 4,
        }
        #endregion

        #region Attached properties

        /// <summary>
        /// Holds the last string given to the ConnectionString setter, or the full string with
        /// passwords rebuilt by the getter; _Construct parses it whenever it is non-empty.
        /// </summary>
        internal string          m_connectionString                         = string.Empty;

        string                   m_serverUrl                                = string.Empty;
        string                   m_serverUser                               = string.Empty;
        string                   m_serverPwd                                = string.Empty;
        string                   m_accountId                                = string.Empty;
        string                   m_roleId                                   = "3"; // Admin
        string                   m_applicationId                            = string.Empty;
        /// <summary>
        /// In seconds.
        /// </summary>
        int                      m_serverTimeout                            = Consts.DefaultServerTimeout;

        /// <summary>
        /// When true, Close keeps the session open, so Dispose does not log out either.
        /// </summary>
        bool                     m_retainSameConnection                     = true;
        bool                     m_compression                              = false;

        string                   m_proxyHost                                = string.Empty;
        int                      m_proxyPort                                = Consts.DefaultProxyPort;
        string                   m_proxyUser                                = string.Empty;
        string                   m_proxyPwd                                 = string.Empty;

        /// <summary>
        /// Cache of Customization arrays keyed by GetCustomizationType, filled by
        /// GetCustomizations; Close does not clear it.
        /// </summary>
        Hashtable                m_customs                                  = new Hashtable();

        /// <summary>
        /// Null while disconnected; IsConnected tests exactly this field.
        /// </summary>
        Service.NetSuiteService  m_service;
        #endregion

        #region Inner classes

        /// <summary>
        /// Pairs a customization reference from getCustomizationId with the record read for it;
        /// Record may be a placeholder built in GetCustomizations when the server returned none.
        /// </summary>
        public class Customization
        {
            public Service.CustomizationRef Reference;
            public Service.Record Record;
        }
        /// <summary>
        /// Proxy subclass that logs in again before a request once the session is older than 55
        /// minutes, replaying the first passport it was given.
        /// </summary>
        private class NetSuiteServiceEx : Service.NetSuiteService
        {
            /// <summary>
            /// Set by the first login only.
            /// </summary>
            private Service.Passport m_passport;
            /// <summary>
            /// Stays DateTime.MinValue until the first login, which switches the expiry check off.
            /// </summary>
            private DateTime m_expiration;

            public NetSuiteServiceEx()
            {
            }

            /// <summary>
            /// Hides rather than overrides the proxy login, so the stored passport and deadline are
            /// only updated for calls made through a NetSuiteServiceEx-typed reference, as _Connect
            /// and GetWebRequest do.
            /// </summary>
            public new Service.SessionResponse login(Service.Passport passport)
            {
                // Keeps only the first passport, so every later re-login replays the credentials
                // of the first login.
                if (m_passport == null)
                    m_passport = passport;

                // The deadline is moved before base.login sends its request; base.login passes
                // through GetWebRequest itself, and with the new deadline that nested call does
                // not start another login. For a login at time T, the first request after T plus
                // 55 minutes re-authenticates.
                m_expiration = DateTime.Now.AddMinutes(55);
                return base.login(passport);
            }

            /// <summary>
            /// Runs for every SOAP request, including the data-center lookup and the login; because
            /// m_expiration is MinValue before the first login, requests made before it never
            /// trigger a re-login.
            /// </summary>
            protected override WebRequest GetWebRequest(Uri uri)
            {
                // Check if we stepped in the expiration window
                if (m_expiration != DateTime.MinValue && DateTime.Now > m_expiration)
                {
                    // Expire the cookie
                    var cookies = this.CookieContainer.GetCookies(new Uri(Url));
                    // Marking the session cookies for the service Url as expired keeps them from
                    // being sent with the new login, which then starts a fresh session.
                    foreach (Cookie cookie in cookies)
                        cookie.Expired = true;

                    // Do the login again
                    this.login(m_passport);
                }

                return base.GetWebRequest(uri);
            }
        }
        /// <summary>
        /// Adds gzip handling by wrapping each request from the expiry-aware base in
        /// GzipWebRequest, with EnableDecompression set on the proxy for responses.
        /// </summary>
        private class GzipService : NetSuiteServiceEx
        {
            public GzipService()
            {
                this.EnableDecompression = true;
            }

            protected override WebRequest GetWebRequest(Uri uri)
            {
                // base.GetWebRequest runs the expiry check first, so any re-login happens before
                // the request is wrapped.
                return new WelreRio.SqlServer.SSIS.GzipWebRequest(base.GetWebRequest(uri));
            }
        }
        #endregion

        #region Connection

        public Connection()
        {
        }
        /// <summary>
        /// Goes through Close, so with RetainSameConnection true the session stays logged in and
        /// m_service remains set.
        /// </summary>
        public void Dispose()
        {
            if (IsConnected()) Close();
        }

        /// <summary>
        /// Checks again under the instance lock so concurrent callers get a single login; later
        /// calls return the existing service. Validation and login errors from _Connect propagate
        /// and leave m_service null.
        /// </summary>
        public object Connect()
        {
            lock (this)
                if (!IsConnected())
                    m_service = _Connect();
            return m_service;
        }
        /// <summary>
        /// Logs out only when RetainSameConnection is false.
        /// </summary>
        public void Close()
        {
            if (RetainSameConnection == false)
            {
                lock (this)
                {
                    if (IsConnected())
                    {
                        // logout may throw; the finally block still disposes the proxy and clears
                        // m_service, so IsConnected turns false and the next Connect logs in anew.
                        try
                        {
                            m_service.logout();
                        }
                        finally
                        {
                            m_service.Dispose();
                            m_service = null;
                        }
                    }
                }
            }
        }
        public bool IsConnected()
        {
            return m_service != null;
        }

        /// <summary>
        /// Returns null when not connected.
        /// </summary>
        public object GetService()
        {
            return m_service;
        }

        /// <summary>
        /// Builds record names from the XmlInclude attributes on the generated base classes and
        /// then appends custom record types read from the server, so both branches need a
        /// connection.
        /// </summary>
        public string[] GetRecordList(UInt32 operation)
        {
            _CheckConnected();

            ArrayList list = new ArrayList();

            // Read lists searchable records: each included type whose name ends with SearchBasic,
            // apart from the ignore list, loses the suffix, so CustomerSearchBasic becomes
            // Customer.
            if (operation == (uint)Connection.OperationTypes.Read)
            {
                // Add search records

                object[] attrs = typeof(Service.SearchRecord).GetCustomAttributes(typeof(System.Xml.Serialization.XmlIncludeAttribute), true);
                foreach (System.Xml.Serialization.XmlIncludeAttribute attr in attrs)
                {
                    string typeName = attr.Type.Name;
                    if (typeName.EndsWith(Consts.SearchBasicSuffix))
                    {
                        // Ignore-list names are compared before the suffix is removed, so the list
                        // holds them with their SearchBasic ending.
                        bool ignore = Array.Exists<string>(Consts.IgnoreSearchRecords, delegate(string item) { return typeName.Equals(item, StringComparison.OrdinalIgnoreCase); });
                        if (ignore == false)
                        {
                            typeName = typeName.Substring(0, typeName.Length - Consts.SearchBasicSuffix.Length);
                            list.Add(typeName);
                        }
                    }
                }
            }
            else
            {
                // Add regular records

                object[] attrs = typeof(Service.Record).GetCustomAttributes(typeof(System.Xml.Serialization.XmlIncludeAttribute), true);
                // Other operations list the Record subtypes by their type names unchanged.
                foreach (System.Xml.Serialization.XmlIncludeAttribute attr in attrs)
                {
                    string typeName = attr.Type.Name;
                    bool ignore = Array.Exists<string>(Consts.IgnoreSearchRecords, delegate(string item) { return typeName.Equals(item, StringComparison.OrdinalIgnoreCase); });
                    if (ignore == false) list.Add(typeName);
                }
            }

            // Add custom records

            Customization[] customs = GetCustomizations(Service.GetCustomizationType.customRecordType);
            // Custom record types are added as CustomRecord.<name>, the form IsCustomRecord
            // recognises elsewhere; the call fetches and caches them on first use.
            foreach (Customization custom in customs)
                list.Add(String.Format("{0}{1}{2}", Consts.CustomRecord, Consts.FieldSep, custom.Reference.name));

            return (string[])list.ToArray(typeof(string));
        }
        /// <summary>
        /// Returns root plus, for standard records, every reachable array property path below it;
        /// custom records give only the root. IsCustomRecord strips the prefix from the local copy
        /// of root only after root has been added, so the result keeps the CustomRecord. form.
        /// </summary>
        public string[] GetCompositeRecordList(string root)
        {
            ArrayList result = new ArrayList();

            result.Add(root);

            // Add aggregates
            if (IsCustomRecord(ref root) == false)
                _AddCompositeAttributes( /*client.billingAccount*/root + Consts.FieldSep, GetNsType(root), result);

            // Sorts with the default comparer, so nested paths end up in alphabetical order rather
            // than in discovery order.
            result.Sort();

            return (string[])result.ToArray(typeof(string));
        }

        /// <summary>
        /// Wraps a record name in NsRecord; a Service.Record instance is named through
        /// GetRecordName, so custom records become CustomRecord.&lt;type name&gt;. Any other
        /// argument type raises ArgumentException.
        /// </summary>
        public IRecord GetRecord(object record)
        {
            NsRecord res = null;

            if (record is string)
                res = new NsRecord(this, (string)record);
            else if (record is Service.Record)
                res = new NsRecord(this, GetRecordName(record));
            else
                throw new ArgumentException(String.Format(Res.Common.UnhandledType_1P, record.GetType().Name), "record");
            return res;
        }

        /// <summary>
        /// Creates an empty basic search for the record and fills it from criteria, whose keys are
        /// property names of that search class or customFieldList.&lt;custom field name&gt;; null
        /// values are skipped.
        /// </summary>
        public object SearchBasic(string record, IDictionary criteria)
        {
            _CheckConnected();

            Service.SearchRecord search = null;

            // For CustomRecord.<name>, IsCustomRecord leaves only <name> in record; the search
            // targets that type through the internalId found by a case-insensitive name lookup.
            if (IsCustomRecord(ref record))
            {
                Service.CustomRecordSearchBasic search2 = new Service.CustomRecordSearchBasic();
                Customization custom = GetCustomization(Service.GetCustomizationType.customRecordType, record);
                search2.recType = new Service.RecordRef();
                search2.recType.internalId = custom.Reference.internalId;
                search = search2;
            }
            else
            {
                // Other records map to the generated <record>SearchBasic class, created through
                // its parameterless constructor; an unknown name throws from GetNsType.
                Type t = GetNsType(record + Consts.SearchBasicSuffix);
                search = (Service.SearchRecord)t.GetConstructor(new Type[0]).Invoke(new Object[0]);
            }

            // A null criteria runs the search with no filters.
            if (criteria != null)
            {
                foreach (DictionaryEntry entry in criteria)
                    _SetSearchField(search, (string)entry.Key, entry.Value);
            }

            // The raw search response is returned; its status is not checked here.
            return m_service.search(search);
        }
        /// <summary>
        /// Parses searchXML into the search class named by its root element; with validateOnly true
        /// only the parse runs, nothing is sent, null is returned and no connection is needed.
        /// </summary>
        public object Search(string searchXML, bool validateOnly)
        {
            object res = null;

            // Parsing comes before the connection check, so malformed XML fails even when not
            // connected.
            Service.SearchRecord searchRecord = (Service.SearchRecord)DeserializeObject(searchXML);

            if (validateOnly == false)
            {
                _CheckConnected();
                res = m_service.search(searchRecord);
            }

            return res;
        }

        /// <summary>
        /// Derives the record name from the row class name before SearchRow, so a CustomerSearchRow
        /// gives Customer; custom record rows are named CustomRecord.&lt;name&gt; from their
        /// basic.recType internalId.
        /// </summary>
        public ISearchRow GetSearchRow(object searchRow)
        {
            string searchRowType = searchRow.GetType().Name;
            // A row class without SearchRow in its name is reported as unsupported.
            int i = searchRowType.IndexOf("SearchRow");
            if (i == -1)
                throw new Exception(String.Format(Res.Connections.NotSupported_1P, searchRowType));
            string recordType = searchRowType.Substring(0, i);

            if (recordType.Equals(Consts.CustomRecord, StringComparison.OrdinalIgnoreCase))
            {
                Service.CustomRecordSearchRowBasic basic = (Service.CustomRecordSearchRowBasic)Utils.GetProperty(searchRow, "basic");
                Service.RecordRef recType = (Service.RecordRef)Utils.GetProperty(basic, "recType");
                Customization[] customs = GetCustomizations(Service.GetCustomizationType.customRecordType);
                // The row's recType internalId is looked up among the cached custom record types
                // and that type's name is used.
                recordType = ((Service.BaseRef)Array.Find<Customization>(customs, delegate(Customization item) { return item.Reference.internalId.Equals(recType.internalId); }).Reference).name;
                recordType = String.Format("{0}{1}{2}", Consts.CustomRecord, Consts.FieldSep, recordType);
            }

            return new NsSearchRow(this, recordType);
        }

        /// <summary>
        /// Lists internal ids of the saved searches for the SearchRecordType matching searchType;
        /// an unmatched type returns an empty array without a server call, and an unsuccessful
        /// response throws with the joined status details.
        /// </summary>
        public string[] GetSavedSearch(Type searchType)
        {
            _CheckConnected();

            ArrayList res = new ArrayList();

            int type = _GetSearchRecordType(searchType);
            if (type == -1)
                return new string[0];

            Service.GetSavedSearchRecord search = new Service.GetSavedSearchRecord();
            // searchTypeSpecified must be set, or XmlSerializer leaves the enum value out of the
            // request.
            search.searchTypeSpecified = true;
            search.searchType = (Service.SearchRecordType)type;

            Service.GetSavedSearchResult result = m_service.getSavedSearch(search);
            if (result.status.isSuccess == false)
                throw new Exception(GetStatusDetail(result.status.statusDetail));

            // Each saved search is reported by its internalId only.
            foreach (Service.RecordRef recordRef in result.recordRefList)
                res.Add(recordRef.internalId);

            return (string[])res.ToArray(typeof(string));
        }

        #endregion

        #region Properties

        public string ServerUrl
        {
            get { return m_serverUrl; }
            set { m_serverUrl = value; }
        }
        public string ServerUser
        {
            get { return m_serverUser; }
            set { m_serverUser = value; }
        }
        public string ServerPassword
        {
            get { return m_serverPwd; }
            set { m_serverPwd = value; }
        }
        public string AccountId
        {
            get { return m_accountId; }
            set { m_accountId = value; }
        }
        public string RoleId
        {
            get { return m_roleId; }
            set { m_roleId = value; }
        }
        public string ApplicationId
        {
            get { return m_applicationId; }
            set { m_applicationId = value; }
        }
        /// <summary>
        /// In seconds; it is converted to milliseconds at connect time, so a change applies from
        /// the next login.
        /// </summary>
        public int ServerTimeout
        {
            get { return m_serverTimeout; }
            set { m_serverTimeout = value; }
        }
        public bool RetainSameConnection
        {
            get { return m_retainSameConnection; }
            // Setting this always calls Close, so switching to false on a live connection logs out
            // at once, while setting true leaves the session open.
            set
            {
                m_retainSameConnection = value;
                Close();
            }
        }
        public bool Compression
        {
            get { return m_compression; }
            set { m_compression = value; }
        }
        public string ProxyHost
        {
            get { return m_proxyHost; }
            set { m_proxyHost = value; }
        }
        public int ProxyPort
        {
            get { return m_proxyPort; }
            set { m_proxyPort = value; }
        }
        public string ProxyUser
        {
            get { return m_proxyUser; }
            set { m_proxyUser = value; }
        }
        public string ProxyPassword
        {
            get { return m_proxyPwd; }
            set { m_proxyPwd = value; }
        }
        public string ConnectionString
        {
            // Returns the settings without passwords but, as a side effect, stores the full string
            // with both passwords in m_connectionString.
            get
            {
                // Built from the current property values, so it reflects changes made after the
                // last string was set.
                string connStr = "ServerUrl=" + ServerUrl + ";ServerUser=" + ServerUser + ";AccountId=" + AccountId + ";RoleId=" + RoleId + ";ApplicationId=" + ApplicationId + ";ServerTimeout=" + ServerTimeout + ";";
                connStr += "RetainSameConnection=" + RetainSameConnection + ";Compression=" + Compression + ";";
                connStr += "ProxyHost=" + ProxyHost + ";ProxyPort=" + ProxyPort + ";ProxyUser=" + ProxyUser + ";";

                // Passwords are kept internally, but not exposed
                m_connectionString = connStr + "ServerPassword=" + ServerPassword + ";ProxyPassword=" + ProxyPassword + ";";
                return connStr;
            }
            // Stores the string, null becoming empty, then calls _Construct with every sentinel
            // default: a non-empty string sets each property from its parameter, keeping the
            // current value for missing keys, and an empty string leaves all properties unchanged.
            set
            {
                m_connectionString = value;
                if (m_connectionString == null)
                    m_connectionString = string.Empty;

                _Construct(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, Consts.DefaultServerTimeout,
                    true, false,
                    string.Empty, Consts.DefaultProxyPort, string.Empty, string.Empty);
            }
        }

        #endregion

        #region Attached methods

        /// <summary>
        /// Applies settings from m_connectionString when it is non-empty; otherwise each argument
        /// replaces the current value only when it differs from its sentinel (empty string,
        /// DefaultServerTimeout, true, false, DefaultProxyPort), so a serverTimeout of 100 keeps a
        /// current timeout of 30.
        /// </summary>
        private void _Construct(
            string      serverUrl,
            string      serverUser,
            string      serverPwd,
            string      accountId,
            string      roleId,
            string      appId,
            int         serverTimeout,

            bool        retainSameConnection,
            bool        compression,

            string      proxyHost,
            int         proxyPort,
            string      proxyUser,
            string      proxyPwd
            )
        {
            // A stored connection string takes precedence and the arguments are then ignored; each
            // missing key falls back to the current property value.
            if (string.IsNullOrEmpty(m_connectionString) == false)
            {
                ServerUser             = Utils.GetParameter(m_connectionString, "ServerUser", ServerUser);
                ServerPassword         = Utils.GetParameter(m_connectionString, "ServerPassword", ServerPassword);
                AccountId              = Utils.GetParameter(m_connectionString, "AccountId", AccountId);
                RoleId                 = Utils.GetParameter(m_connectionString, "RoleId", RoleId);
                ApplicationId          = Utils.GetParameter(m_connectionString, "ApplicationId", ApplicationId);
                // Numeric and boolean entries pass through Convert, which throws on values it
                // cannot convert.
                ServerTimeout          = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));

                ServerUrl              = Utils.GetParameter(m_connectionString, "ServerUrl", ServerUrl);
                // Assigning RetainSameConnection runs its setter, which calls Close, so False in
                // the string logs out an open connection here.
                RetainSameConnection   = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
                Compression            = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "Compression", Compression));

                ProxyHost              = Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
                ProxyPort              = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
                ProxyUser              = Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
                ProxyPassword          = Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
            }
            else
            {
                ServerUser             = (string.IsNullOrEmpty(serverUser)) ? ServerUser : serverUser;
                ServerPassword         = (string.IsNullOrEmpty(serverPwd)) ? ServerPassword : serverPwd;
                AccountId              = (string.IsNullOrEmpty(accountId)) ? AccountId : accountId;
                RoleId                 = (string.IsNullOrEmpty(roleId)) ? RoleId : roleId;
                ApplicationId          = (string.IsNullOrEmpty(appId)) ? ApplicationId : appId;
                ServerTimeout          = (serverTimeout == Consts.DefaultServerTimeout) ? ServerTimeout : serverTimeout;

                ServerUrl              = (string.IsNullOrEmpty(serverUrl)) ? ServerUrl : serverUrl;
                RetainSameConnection   = (retainSameConnection == true) ? RetainSameConnection : retainSameConnection;
                Compression            = (compression == false) ? Compression : compression;

                ProxyHost              = (string.IsNullOrEmpty(proxyHost)) ? ProxyHost : proxyHost;
                ProxyPort              = (proxyPort == Consts.DefaultProxyPort) ? ProxyPort : proxyPort;
                ProxyUser              = (string.IsNullOrEmpty(proxyUser)) ? ProxyUser : proxyUser;
                ProxyPassword          = (string.IsNullOrEmpty(proxyPwd)) ? ProxyPassword : proxyPwd;
            }
        }
        /// <summary>
        /// Checks the required settings in order and reports the first one missing; ServerUrl,
        /// RoleId and the proxy settings are optional.
        /// </summary>
        private bool _Validate(ref string message)
        {
            bool valid = false;
            // The first failing check decides the message and the later checks are not reached.
            if (string.IsNullOrEmpty(ServerUser))
                message = Res.Connections.InvalidServerUser;
            else if (string.IsNullOrEmpty(ServerPassword))
                message = Res.Connections.InvalidServerPwd;
            else if (string.IsNullOrEmpty(AccountId))
                message = Res.Connections.InvalidAccountId;
            else if (string.IsNullOrEmpty(ApplicationId))
                message = Res.Connections.InvalidApplication;
            else
                valid = true;
            return valid;
        }
        /// <summary>
        /// Guards the server calls; throws ErrNotConnected when m_service is null.
        /// </summary>
        private void _CheckConnected()
        {
            if (IsConnected() == false)
                throw new Exception(Res.Connections.ErrNotConnected);
        }

        /// <summary>
        /// Formats each detail as "&lt;type&gt;, Code: &lt;code&gt;, Message: &lt;message&gt;" on
        /// its own line; null or empty input gives an empty string.
        /// </summary>
        internal static string GetStatusDetail(Service.StatusDetail[] details)
        {
            if (details == null || details.Length == 0)
                return string.Empty;

            StringBuilder msg = new StringBuilder();
            foreach (Service.StatusDetail detail in details)
            {
                // A line break goes before every detail except the first.
                if (msg.Length > 0) msg.Append(Environment.NewLine);
                string text = String.Format("{0}, Code: {1}, Message: {2}", detail.type, detail.code, detail.message);
                msg.Append(text);
            }

            return msg.ToString();
        }
        /// <summary>
        /// Resolves a short name to a class in the WelreRio.NetSuite.Service namespace of the
        /// assembly that holds Service.Record; Type.GetType returns null for an unknown name, which
        /// becomes an ObjectNotFound exception.
        /// </summary>
        internal static Type GetNsType(string shortTypeName)
        {
            Type res = Type.GetType(String.Format("WelreRio.NetSuite.Service.{0}, {1}", shortTypeName, typeof(Service.Record).Assembly.FullName));
            if (res == null)
                throw new Exception(String.Format(Res.Common.ObjectNotFound_1P, shortTypeName));
            return res;
        }
        /// <summary>
        /// The root element's local name chooses the target class, so the XML must start with an
        /// element named after a generated Service type.
        /// </summary>
        internal static object DeserializeObject(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // document.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlSerializer serializer = new XmlSerializer(GetNsType(doc.DocumentElement.LocalName));
            // Deserializes from the document's re-serialized inner XML rather than from the
            // original string.
            return serializer.Deserialize(new StringReader(doc.InnerXml));
        }
        /// <summary>
        /// Returns the SearchRecord subtypes declared through XmlInclude, without the abstract
        /// ones.
        /// </summary>
        internal static Type[] GetSearchRecordTypeList()
        {
            ArrayList types = new ArrayList();
            object[] attrs = typeof(Service.SearchRecord).GetCustomAttributes(typeof(System.Xml.Serialization.XmlIncludeAttribute), true);
            foreach (System.Xml.Serialization.XmlIncludeAttribute attr in attrs)
            {
                // Abstract types are left out because they cannot be instantiated.
                if (attr.Type.IsAbstract == false)
                    types.Add(attr.Type);
            }
            return (Type[])types.ToArray(typeof(Type));
        }

        /// <summary>
        /// Walks public properties recursively and appends the dotted paths of array properties
        /// whose elements are complex; complex non-array properties are only descended into. With
        /// root "R." and a complex property P holding an array Q of complex items, it adds "R.P.Q"
        /// and then explores Q's element type under "R.P.Q.".
        /// </summary>
        private void _AddCompositeAttributes(string root, Type type, ArrayList result)
        {
            PropertyInfo[] methods = type.GetProperties();
            foreach (PropertyInfo method in methods)
            {
                // Only arrays and complex types are considered, so simple properties never appear
                // in the result.
                if (method.PropertyType.IsArray || NsRecord.IsComplexType(method.PropertyType))
                {
                    if (method.Name.Equals(Consts.NullFieldList, StringComparison.OrdinalIgnoreCase) == false &&
                        method.Name.Equals(Consts.CustomFieldList, StringComparison.OrdinalIgnoreCase) == false)
                    {
                        // Arrays of simple element types are left out as well.
                        if (method.PropertyType.IsArray == false || NsRecord.IsComplexType(method.PropertyType.GetElementType()))
                        {
                            // RecordRef, CustomFieldRef[] and ListOrRecordRef are treated as
                            // leaves and not explored.
                            if (method.PropertyType != typeof(Service.RecordRef) &&
                                method.PropertyType != typeof(Service.CustomFieldRef[]) &&
                                method.PropertyType != typeof(Service.ListOrRecordRef))
                            {
                                string attrPath = root + method.Name;
                                // Only array properties are added to the result; their element
                                // type is explored further under the same path.
                                if (method.PropertyType.IsArray)
                                {
                                    result.Add(attrPath);
                                    _AddCompositeAttributes(attrPath + Consts.FieldSep, method.PropertyType.GetElementType(), result);
                                }
                                else
                                {
                                    _AddCompositeAttributes(attrPath + Consts.FieldSep, method.PropertyType, result);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches every customization of one kind: the references through getCustomizationId, then
        /// the full records through getList. Results are cached per kind in m_customs for the life
        /// of this object.
        /// </summary>
        internal Customization[] GetCustomizations(Service.GetCustomizationType type)
        {
            // Try getting from cache
            if (m_customs.Contains(type))
                return (Customization[])m_customs[type];

            // The Specified flag is needed for the enum value to be serialized.
            Service.CustomizationType customizationType = new Service.CustomizationType();
            customizationType.getCustomizationTypeSpecified = true;
            customizationType.getCustomizationType = type;

            Service.GetCustomizationIdResult results1 = m_service.getCustomizationId(customizationType, false);
            // A failed status throws with all status details joined.
            if (results1.status.isSuccess == false)
                throw new Exception(GetStatusDetail(results1.status.statusDetail));

            // An empty list returns early and is not cached, so the server is asked again on the
            // next call.
            if (results1.customizationRefList.Length == 0)
                return new Customization[0];

            // Get custom records
            Customization[] customs = new Customization[results1.customizationRefList.Length];
            int length = results1.customizationRefList.Length;
            // Reads in batches of at most 200 references: 450 references give getList calls of
            // 200, 200 and 50, and each result is stored at index i + j, in the order of the
            // references.
            for (int i = 0; i < length; i += 200)
            {
                int count = Math.Min(200, length - i);
                Service.CustomizationRef[] customizationRefs = new WelreRio.NetSuite.Service.CustomizationRef[count];
                Array.Copy(results1.customizationRefList, i, customizationRefs, 0, count);

                Service.ReadResponseList results2 = m_service.getList(customizationRefs);
                for (int j = 0; j < count; j++)
                {
                    // Responses are taken by position, matched to the reference sent at the same
                    // index.
                    Service.ReadResponse resp = results2.readResponse[j];

                    Customization custom = new Customization();
                    custom.Reference = results1.customizationRefList[i + j];
                    custom.Record = resp.record;
                    // Some getLists are not supported - fake a record
                    if (custom.Record == null)
                    {
                        // A missing custom record type becomes a CustomRecordType with just its
                        // name and id; any other missing customization becomes a text-area
                        // CustomRecordCustomField, so every Customization returned has a non-null
                        // Record.
                        if (type == Service.GetCustomizationType.customRecordType)
                        {
                            Service.CustomRecordType tmp = new Service.CustomRecordType();
                            tmp.recordName = custom.Reference.name;
                            tmp.internalId = custom.Reference.internalId;
                            custom.Record = tmp;
                        }
                        else
                        {
                            Service.CustomRecordCustomField tmp = new Service.CustomRecordCustomField();
                            tmp.label = custom.Reference.name;
                            tmp.fieldType = Service.CustomizationFieldType._textArea;
                            tmp.internalId = custom.Reference.internalId;
                            tmp.scriptId = custom.Reference.scriptId;
                            custom.Record = tmp;
                        }
                    }
                    customs[i + j] = custom;
                }
            }

            // Add to cache
            m_customs[type] = customs;

            return customs;
        }
        /// <summary>
        /// Matches Reference.name case-insensitively and throws ObjectNotFound when nothing
        /// matches.
        /// </summary>
        internal Customization GetCustomization(Service.GetCustomizationType type, string refName)
        {
            Customization res = Array.Find<Customization>(GetCustomizations(type),
                delegate(Customization item) { return item.Reference.name.Equals(refName, StringComparison.OrdinalIgnoreCase); });
            if (res == null)
                throw new Exception(String.Format(Res.Common.ObjectNotFound_1P, refName));
            return res;
        }

        /// <summary>
        /// Validates the settings, configures a new proxy, points it at the account's data center
        /// and logs in; Connect stores the result.
        /// </summary>
        private Service.NetSuiteService _Connect()
        {
            NetSuiteServiceEx nsService = null;

            string message = string.Empty;
            if (_Validate(ref message) == false)
                throw new Exception(message);
            // Both choices derive from NetSuiteServiceEx, so the session refresh applies with or
            // without compression.
            if (this.Compression)
                nsService = new GzipService();
            else
                nsService = new NetSuiteServiceEx();
            nsService.UserAgent = WelreRio.NetSuite.Res.Common.LibraryTitle;
            // ServerTimeout is in seconds; the default 100 becomes 100000 ms.
            nsService.Timeout = this.ServerTimeout * 1000;
            // The cookie container keeps the login session across calls, and NetSuiteServiceEx
            // expires its cookies before a re-login.
            nsService.CookieContainer = new CookieContainer();
            if (string.IsNullOrEmpty(ServerUrl) == false)
                nsService.Url = ServerUrl;
            if (string.IsNullOrEmpty(ProxyHost) == false)
            {
                WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
                // Without a proxy user, the process's default credentials are sent to the proxy.
                if (string.IsNullOrEmpty(ProxyUser))
                    proxy.UseDefaultCredentials = true;
                else
                    proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);

                nsService.Proxy = proxy;
            }

            Service.Passport passport = new WelreRio.NetSuite.Service.Passport();
            passport.email = ServerUser;
            passport.password = ServerPassword;
            passport.account = this.AccountId;
            // An empty RoleId sends no role in the passport.
            if (string.IsNullOrEmpty(this.RoleId) == false)
            {
                Service.RecordRef role = new WelreRio.NetSuite.Service.RecordRef();
                role.internalId = this.RoleId;
                passport.role = role;
            }

            nsService.applicationInfo = new Service.ApplicationInfo();
            nsService.applicationInfo.applicationId = ApplicationId;

            // Resolve domain
            Service.GetDataCenterUrlsResult recs = nsService.getDataCenterUrls(AccountId);
            // On a successful lookup the returned webservices domain replaces the scheme and host
            // and the path of the current Url is kept; because this runs before login, the login
            // goes to that domain. A null or failed result keeps the current Url.
            if (recs != null && recs.status.isSuccess)
            {
                string webservicesDomain = recs.dataCenterUrls.webservicesDomain;
                nsService.Url = webservicesDomain + new Uri(nsService.Url).AbsolutePath;
            }

            // A failed login disposes the proxy and rethrows, so Connect leaves m_service null.
            try
            {
                nsService.login(passport);
            }
            catch (Exception)
            {
                nsService.Dispose();
                throw;
            }

            return nsService;
        }

        /// <summary>
        /// Returns the SearchRecordType whose name is a case-insensitive prefix of the type name,
        /// or -1. Every name is tested and the last match in enum declaration order wins when
        /// several names match.
        /// </summary>
        private int _GetSearchRecordType(Type searchType)
        {
            int res = -1;
            string[] names = Enum.GetNames(typeof(Service.SearchRecordType));
            foreach (string name in names)
            {
                if (searchType.Name.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                    res = (int)Enum.Parse(typeof(Service.SearchRecordType), name);
            }
            return res;
        }

        /// <summary>
        /// Record name to customization kind map, filled in the static constructor and read by
        /// GetCustomFields.
        /// </summary>
        static private Hashtable g_searchCustomFields;
        /// <summary>
        /// Lists custom fields as Field objects: for CustomRecord.&lt;name&gt;, the record type's
        /// own customFieldList; for other names, every customization of the kind mapped in
        /// g_searchCustomFields. A name missing from that map gives an empty array.
        /// </summary>
        internal Field[] GetCustomFields(string record)
        {
            _CheckConnected();

            ArrayList customs = new ArrayList();

            if (IsCustomRecord(ref record))
            {
                // The record type comes from the customization cache, so its field list is the one
                // read at the first fetch.
                Service.CustomRecordType customRecordType = (Service.CustomRecordType)GetCustomization(Service.GetCustomizationType.customRecordType, record).Record;
                if (customRecordType.customFieldList != null)
                {
                    foreach (Service.CustomRecordCustomField field in customRecordType.customFieldList.customField)
                    {
                        Customization[] customs1 = GetCustomizations(Service.GetCustomizationType.customRecordType);
                        // A field whose recType is another custom record type gets that type's
                        // name as a label prefix, such as Other.Label, so it can be told apart
                        // from the record's own fields.
                        string customRecordName = ((Service.BaseRef)Array.Find<Customization>(customs1, delegate(Customization item) { return item.Reference.internalId.Equals(field.recType); }).Reference).name;
                        if (customRecordName.Equals(record, StringComparison.OrdinalIgnoreCase) == false)
                            field.label = String.Format("{0}{1}{2}", customRecordName, Consts.FieldSep, field.label);

                        customs.Add(new Field(field));
                    }
                }
            }
            else
            {
                // The lookup is by exact key, so customer finds nothing where Customer is mapped.
                if (g_searchCustomFields.Contains(record))
                {
                    // The map holds boxed enum values, which are unboxed through int and cast
                    // back.
                    Service.GetCustomizationType type = (Service.GetCustomizationType)(int)g_searchCustomFields[record];
                    Customization[] customs1 = GetCustomizations(type);
                    foreach (Customization custom in customs1)
                    {
                        // OtherCustomField labels get their record type's name as a prefix; other
                        // field kinds are added unchanged.
                        if (custom.Record is Service.OtherCustomField)
                        {
                            Service.OtherCustomField field = (Service.OtherCustomField)custom.Record;
                            // This label edit is also made on the cached object, so the prefix is
                            // only added when the label does not already start with it.
                            string prefix = ((Service.BaseRef)field.recType).name + Consts.FieldSep;
                            if (field.label == null || field.label.StartsWith(prefix) == false)
                                field.label = String.Format("{0}{1}{2}", ((Service.BaseRef)field.recType).name, Consts.FieldSep, field.label);
                        }

                        // Every customization of the mapped kind is returned, not only the fields
                        // that apply to this record.
                        customs.Add(new Field(custom.Record));
                    }
                }
            }

            return (Field[])customs.ToArray(typeof(Field));
        }

        /// <summary>
        /// Detects the CustomRecord.&lt;name&gt; form and, through ref, replaces record with the
        /// bare name, so CustomRecord.Foo becomes Foo; other names stay as they are. The prefix
        /// test is case-sensitive.
        /// </summary>
        internal static bool IsCustomRecord(ref string record)
        {
            bool customRecord = record.StartsWith(Consts.CustomRecord + Consts.FieldSep);
            if (customRecord)
                record = record.Substring(Consts.CustomRecord.Length + Consts.FieldSep.Length);
            return customRecord;
        }

        /// <summary>
        /// Parses "&lt;type id&gt;:&lt;internal id&gt;[:&lt;external id&gt;]" after trimming:
        /// 12:345 sets typeId 12 and internalId 345, 12:345:X also sets externalId X, segments
        /// after the third are ignored, and fewer than two segments throw.
        /// </summary>
        internal static Service.ListOrRecordRef GetListReference(object value)
        {
            Service.ListOrRecordRef list = new Service.ListOrRecordRef();
            string[] values = Convert.ToString(value).Trim().Split(new string[] { Consts.TypeSep }, StringSplitOptions.None);
            if (values.Length < 2)
                throw new Exception("Invalid list reference. Expected: <type id>:<internal id>(:<external id>)");
            list.typeId = values[0];
            list.internalId = values[1];
            if (values.Length > 2)
                list.externalId = values[2];
            return list;
        }
        /// <summary>
        /// Puts field into the array property listProperty of record: an entry with the same
        /// internalId, compared case-insensitively, is replaced in place; otherwise a new array
        /// with field appended is assigned back, which also covers a null array.
        /// </summary>
        internal static void SetCustomField(object record, string listProperty, object field)
        {
            object[] arr = (object[])Utils.GetProperty(record, listProperty);
            string fieldId = (string)Utils.GetProperty(field, Consts.IdField);
            int i = -1;
            // A null array property means there are no entries yet, so the field is appended.
            if (arr != null)
                i = Array.FindIndex<object>(arr, delegate(object item) { string id = (string)Utils.GetProperty(item, Consts.IdField); return id.Equals(fieldId, StringComparison.OrdinalIgnoreCase); });
            if (i != -1)
            {
                arr[i] = field;
            }
            else
            {
                ArrayList a = new ArrayList();
                if (arr != null)
                    a.AddRange(arr);
                a.Add(field);
                // ToArray with the property's element type gives an array the setter accepts; a
                // plain object[] would not match the declared array type.
                Type t = record.GetType().GetProperty(listProperty).PropertyType.GetElementType();
                Utils.SetProperty(record, listProperty, (Array)a.ToArray(t));
            }
        }
        /// <summary>
        /// Converts one criteria value into the typed search field the SOAP schema expects and sets
        /// it on the search record. Null values are ignored; keys starting with customFieldList.
        /// become custom field criteria, and any other key must name a property of the search
        /// class.
        /// </summary>
        private void _SetSearchField(Service.SearchRecord record, string fieldName, object value)
        {
            if (value == null)
                return;

            Type recordType = record.GetType();

            string type;
            if (fieldName.StartsWith(Consts.CustomFieldList + "."))
            {
                // Drops everything up to the first dot, so customFieldList.a.b looks up a field
                // named a.b.
                fieldName = fieldName.Substring(fieldName.IndexOf(Consts.FieldSep) + 1);
                // The record name is needed because custom fields are listed per record.
                int i = recordType.Name.IndexOf(Consts.SearchBasicSuffix);
                if (i == -1)
                    throw new Exception(String.Format(Res.Connections.NotSupported_1P, recordType.Name));
                // The record name comes from the search type's name without "SearchBasic". Custom
                // record searches use "CustomRecord.<name>" of the record type they target.
                string recordName = recordType.Name.Substring(0, i);
                // The recType internalId set by SearchBasic is mapped back to its custom record
                // name, giving CustomRecord.<name>.
                if (record is Service.CustomRecordSearchBasic)
                {
                    string recTypeId = ((Service.CustomRecordSearchBasic)record).recType.internalId;
                    recordName = Consts.CustomRecord + Consts.FieldSep + Array.Find<Customization>(GetCustomizations(Service.GetCustomizationType.customRecordType), delegate(Customization item) { return item.Reference.internalId.Equals(recTypeId); }).Reference.name;
                }
                // GetCustomFields needs a connection and loads the customization cache on first
                // use.
                Field[] customFields = GetCustomFields(recordName);
                Field field = Array.Find<Field>(customFields, delegate(Field item) { return item.Name.Equals(fieldName, StringComparison.OrdinalIgnoreCase); });
                if (field == null)
                    throw new Exception(String.Format(Res.Connections.PropertyNotFound_1P, Consts.CustomFieldList + Consts.FieldSep + fieldName));

                // Each custom field kind gets a fixed operator: equality for checkboxes and
                // numbers, on for dates, anyOf with one parsed list reference for list and
                // multi-select fields, and is for anything else, compared as text.
                switch (field.CustomType)
                {
                    case Service.CustomizationFieldType._checkBox:
                        {
                            Service.SearchBooleanCustomField f = new Service.SearchBooleanCustomField();
                            f.internalId = field.InternalId;
                            // The searchValueSpecified and operatorSpecified flags must be set for
                            // value-type members, or XmlSerializer leaves those members out of the
                            // request.
                            f.searchValueSpecified = true;
                            f.searchValue = Convert.ToBoolean(value);
                            value = f;
                            break;
                        }
                    case Service.CustomizationFieldType._date:
                    case Service.CustomizationFieldType._datetime:
                        {
                            Service.SearchDateCustomField f = new Service.SearchDateCustomField();
                            f.internalId = field.InternalId;
                            f.operatorSpecified = true;
                            f.@operator = Service.SearchDateFieldOperator.on;
                            f.searchValueSpecified = true;
                            f.searchValue = Convert.ToDateTime(value);
                            value = f;
                            break;
                        }
                    case Service.CustomizationFieldType._currency:
                    case Service.CustomizationFieldType._decimalNumber:
                        {
                            Service.SearchDoubleCustomField f = new Service.SearchDoubleCustomField();
                            f.internalId = field.InternalId;
                            f.operatorSpecified = true;
                            f.@operator = Service.SearchDoubleFieldOperator.equalTo;
                            f.searchValueSpecified = true;
                            f.searchValue = Convert.ToDouble(value);
                            value = f;
                            break;
                        }
                    case Service.CustomizationFieldType._integerNumber:
                        {
                            Service.SearchLongCustomField f = new Service.SearchLongCustomField();
                            f.internalId = field.InternalId;
                            f.operatorSpecified = true;
                            f.@operator = Service.SearchLongFieldOperator.equalTo;
                            f.searchValueSpecified = true;
                            // Convert.ToInt32 limits accepted values to the Int32 range.
                            f.searchValue = Convert.ToInt32(value);
                            value = f;
                            break;
                        }
                    case Service.CustomizationFieldType._listRecord:
                    case Service.CustomizationFieldType._multipleSelect:
                        {
                            Service.SearchMultiSelectCustomField f = new WelreRio.NetSuite.Service.SearchMultiSelectCustomField();
                            f.internalId = field.InternalId;
                            f.operatorSpecified = true;
                            f.@operator = WelreRio.NetSuite.Service.SearchMultiSelectFieldOperator.anyOf;
                            // The value must be a "<type id>:<internal id>" string as parsed by
                            // GetListReference.
                            Service.ListOrRecordRef list = Connection.GetListReference(value);
                            f.searchValue = new WelreRio.NetSuite.Service.ListOrRecordRef[] { list };
                            value = f;
                            break;
                        }
                    default:
                        {
                            Service.SearchStringCustomField f = new Service.SearchStringCustomField();
                            f.internalId = field.InternalId;
                            f.operatorSpecified = true;
                            f.@operator = WelreRio.NetSuite.Service.SearchStringFieldOperator.@is;
                            f.searchValue = Convert.ToString(value);
                            value = f;
                            break;
                        }
                }

                // The criterion is merged into customFieldList, replacing an earlier criterion
                // with the same internalId.
                Connection.SetCustomField(record, Consts.CustomFieldList, value);
            }
            else
            {
                // The switch keys on the declared property type name, so only the search field
                // kinds listed below are handled and any other type throws UnhandledType.
                type = recordType.GetProperty(fieldName).PropertyType.Name;
                switch (type)
                {
                    case "SearchStringField":
                        {
                            // No searchValueSpecified here: string values are references and are
                            // written whenever non-null.
                            Service.SearchStringField f = new Service.SearchStringField();
                            f.operatorSpecified = true;
                            f.@operator = Service.SearchStringFieldOperator.@is;
                            f.searchValue = Convert.ToString(value);
                            value = f;
                            break;
                        }
                    case "SearchLongField":
                        {
                            Service.SearchLongField f = new Service.SearchLongField();
                            f.operatorSpecified = true;
                            f.@operator = Service.SearchLongFieldOperator.equalTo;
                            f.searchValueSpecified = true;
                            f.searchValue = Convert.ToInt64(value);
                            value = f;
                            break;
                        }
                    case "SearchTextNumberField":
                        {
                            Service.SearchTextNumberField f = new Service.SearchTextNumberField();
                            f.operatorSpecified = true;
                            f.@operator = Service.SearchTextNumberFieldOperator.equalTo;
                            f.searchValue = Convert.ToString(value);
                            value = f;
                            break;
                        }
                    case "SearchDoubleField":
                        {
                            Service.SearchDoubleField f = new Service.SearchDoubleField();
                            f.operatorSpecified = true;
                            f.@operator = Service.SearchDoubleFieldOperator.equalTo;
                            f.searchValueSpecified = true;
                            f.searchValue = Convert.ToDouble(value);
                            value = f;
                            break;
                        }
                    case "SearchBooleanField":
                        {
                            Service.SearchBooleanField f = new Service.SearchBooleanField();
                            f.searchValueSpecified = true;
                            f.searchValue = Convert.ToBoolean(value);
                            value = f;
                            break;
                        }
                    case "SearchDateField":
                        {
                            Service.SearchDateField f = new Service.SearchDateField();
                            f.operatorSpecified = true;
                            f.@operator = Service.SearchDateFieldOperator.on;
                            f.searchValueSpecified = true;
                            f.searchValue = Convert.ToDateTime(value);
                            value = f;
                            break;
                        }
                    case "SearchMultiSelectField":
                        {
                            // The value is taken as a single internal id and matched with anyOf.
                            Service.SearchMultiSelectField f = new Service.SearchMultiSelectField();
                            f.operatorSpecified = true;
                            f.@operator = Service.SearchMultiSelectFieldOperator.anyOf;
                            Service.RecordRef recordRef = new Service.RecordRef();
                            recordRef.internalId = Convert.ToString(value);
                            f.searchValue = new Service.RecordRef[] { recordRef };
                            value = f;
                            break;
                        }
                    case "SearchEnumMultiSelectField":
                        {
                            Service.SearchEnumMultiSelectField f = new Service.SearchEnumMultiSelectField();
                            f.operatorSpecified = true;
                            f.@operator = Service.SearchEnumMultiSelectFieldOperator.anyOf;
                            // The value is sent as one enum string and matched with anyOf.
                            f.searchValue = new string[] { Convert.ToString(value) };
                            value = f;
                            break;
                        }
                    default:
                        throw new Exception(String.Format(Res.Common.UnhandledType_1P, type));
                }

                // Set by reflection on the property named by the criteria key.
                Utils.SetProperty(record, fieldName, value);
            }
        }

        /// <summary>
        /// Returns the record's type name, with custom records extended to CustomRecord.&lt;recType
        /// name&gt;, the same form IsCustomRecord parses.
        /// </summary>
        internal static string GetRecordName(object record)
        {
            string res = record.GetType().Name;
            // Only the plain CustomRecord class gets the recType name appended.
            if (res == Consts.CustomRecord)
            {
                Service.RecordRef recordRef = (Service.RecordRef)Utils.GetProperty(record, "recType");
                res = String.Format("{0}{1}{2}", res, Consts.FieldSep, recordRef.name);
            }
            return res;
        }

        /// <summary>
        /// Follows the XmlSerializer &lt;name&gt;Specified convention: a member without such a flag
        /// counts as specified, and otherwise the flag's value is returned.
        /// </summary>
        internal static bool IsValueSpecified(object obj, string valName)
        {
            PropertyInfo prop = obj.GetType().GetProperty(valName + Consts.SpecifiedSuffix);
            if (prop == null) return true;
            return (bool)prop.GetValue(obj, null);
        }

        #endregion
    }
}
