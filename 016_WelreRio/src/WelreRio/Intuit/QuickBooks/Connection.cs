/*
 * Connects an SSIS connection manager to a qbXML service and exposes its object model. There are
 * two deployment modes: Online work is handed to an OnlineConnection, and Premise work runs here
 * over a QbService SOAP client. Connect runs CreateService, which may obtain a sign-on ticket, and
 * then CreateSession, which records the host country and supported qbXML versions. IsTypeSupported
 * relies on those two values, so GetObjectList, GetCompositeObjectList and the other catalog
 * methods must follow a successful Connect. Execute prepends the stored sign-on ticket to each
 * request. ConnectionString and setProperties turn the settings into text and read them back.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using WelreRio.Intuit.QuickBooks.qbXML;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

#endregion

namespace WelreRio.Intuit.QuickBooks
{
    /// <summary>
    /// In Premise mode this instance is itself the service returned by Connect and GetService, so
    /// callers send qbXML requests through its Execute.
    /// </summary>
    internal sealed class Connection : BaseConnection, IConnection, IService
    {
        #region Static constructor

        /// <summary>
        /// Runs once, before the first instance is created or any static member is used, so every
        /// service built by this type is created after this call.
        /// </summary>
        static Connection()
        {
            Utils.EnableStrongTls();
        }

        #endregion
        
        #region Consts

        public static class Consts
        {
            /// <summary>
            /// Measured in seconds; CreateService multiplies it by 1000 to get the client timeout
            /// in milliseconds.
            /// </summary>
            public const int DefaultServerTimeout = 100;
            /// <summary>
            /// Zero also means "unchanged" in setProperties, so an explicit port of 0 cannot
            /// override a previously set port.
            /// </summary>
            public const int DefaultProxyPort = 0;
            public const int DefaultStringColumnLen = 250;

            public const string DefaultServerUrl = "https://apps.quickbooks.com";
            public const string DefaultServerLogin = "qb-connector.example";
            public const string DefaultAppID = "YOUR_APP_ID";
            public const string DefaultQBXMLVersion = "6.0";


            public const string FieldSep = ".";
            public const string ListIdProp = "ListID";
            public const string TxnIdProp = "TxnID";
            public const string SpecifiedSuffix = "Specified";
            public const string IteratorNotSupported = "_NOT_SUPPORTED_";
            public const string ItemsProp = "Items";
            public const string ItemsNameProp = "ItemsElementName";
            public const string MaxReturnedFilter = "MaxReturned";
            public const string IteratorProp = "iterator";
            public const string IteratorIdProp = "iteratorID";
            public const string ParamSep = ";";
            public const string ReportType = "Report";
            public const string IdFilter = "TxnID";
            public const string IncludeRetProp = "IncludeRetElement";
            public const string DateTimeFormat = "yyyy-MM-ddTHH:mm:sszzz";
            public const string DateFormat = "yyyy-MM-dd";
            public const string QueryType = "QueryRqType";
            public const string QueryRsType = "QueryRsType";
            public const string TxnLineIdProp = "TxnLineID";
            public const string EditSeqProp = "EditSequence";
            public const string RefNumberProp = "RefNumber";
            public const string StatusCode = "statusCode";
            public const string StatusSeverity = "statusSeverity";
            public const string StatusMessage = "statusMessage";
            public const string ToTxnDateProp = "ToTxnDate";
            public const string FromNameProp = "FromName";
            public const string TxnDateProp = "TxnDate";
            public const string ItemProp = "Item";
            public const string ItemElementNameProp = "ItemElementName";
            public const string SalesRepObject = "SalesRep";
            public const string Value = "Value";
            /// <summary>
            /// Indexed by OperationTypes: Read (0) gives "Query", Create (1) gives "Add" and Update
            /// (2) gives "Mod". Used to filter request element names in GetObjectList.
            /// </summary>
            public static string[] OperationSuffix = {"Query", "Add", "Mod"};
            /// <summary>
            /// Indexed the same way as OperationSuffix; GetOperationObjectName appends these to
            /// build response type names, so Read on Invoice looks up InvoiceRet.
            /// </summary>
            public static string[] OperationObjectSuffix = {"Ret", "AddRs", "ModRs"};
        }

        #endregion Consts

        #region Fields

        private bool connectionSharing;
        private int proxyPort;

        private OnlineConnection m_connection;
        private QbService m_service;
        private string m_applicationType;
        private string m_applicationVersion;
        /// <summary>
        /// Set by CreateService only when the URL starts with DefaultServerUrl. When it is
        /// non-null, Execute prepends it to every request.
        /// </summary>
        private SignonTicketRqType m_sessionRq;

        /// <summary>
        /// Holds the full settings text, including the key and the proxy password. setProperties
        /// parses it when it is non-empty; the ConnectionString getter overwrites it.
        /// </summary>
        internal string m_connectionString = string.Empty;

        private QbConnectionManager.DeploymentTypes m_deploymentType = QbConnectionManager.DeploymentTypes.Premise;
        private string m_serverHost = Consts.DefaultServerUrl;
        private string m_serverLogin = Consts.DefaultServerLogin;
        private string m_serverKey = string.Empty;
        private string m_applicationID = Consts.DefaultAppID;
        private int m_serverTimeout = Consts.DefaultServerTimeout;
        private string m_QBXMLVersion = Consts.DefaultQBXMLVersion;
        private string m_proxyHost = string.Empty;
        private string m_proxyUser = string.Empty;
        private string m_proxyPassword = string.Empty;

        #endregion

        #region Constructor

        public Connection()
        {
        }

        #endregion

        #region IConnection implementation

        /// <summary>
        /// Calls are serialized by locking the instance. A repeated call returns the existing
        /// service instead of reconnecting. On any failure the half-built connection or service is
        /// cleared and the exception is rethrown, so IsConnected stays false.
        /// </summary>
        public override object Connect()
        {
            lock (this)
            {
                switch (DeploymentType)
                {
                    case QbConnectionManager.DeploymentTypes.Online:
                        {
                            if (IsConnected())
                                return m_connection.GetService();
                            m_connection = new OnlineConnection(this);
                            try
                            {
                                m_connection.Connect();
                            }
                            catch
                            {
                                m_connection = null;
                                throw;
                            }
                            return m_connection.GetService();
                        }
                    case QbConnectionManager.DeploymentTypes.Premise:
                        {
                            if (IsConnected())
                                return this;
                            // m_service must be assigned before CreateSession, because
                            // CreateSession sends its host query through Execute, which checks
                            // IsConnected and calls m_service.
                            m_service = CreateService();
                            try
                            {
                                CreateSession();
                            }
                            catch
                            {
                                m_service.Dispose();
                                m_service = null;
                                throw;
                            }
                            return this;
                        }
                    default:
                        throw new ArgumentException(
                            string.Format(Res.Common.UnhandledType_1P, DeploymentType));
                }
            }
        }

        public override void Dispose()
        {
            lock (this)
            {
                m_connection?.Dispose();
                m_connection = null;
                m_service?.Dispose();
                m_service = null;
            }
        }

        /// <summary>
        /// True if either mode has a live object. Connect and Dispose clear these fields, so after
        /// a failed Connect this returns false.
        /// </summary>
        public bool IsConnected()
        {
            return m_connection != null || m_service != null;
        }

        /// <summary>
        /// For Online this dereferences m_connection, so it must only be called after Connect has
        /// succeeded.
        /// </summary>
        public object GetService()
        {
            switch (DeploymentType)
            {
                case QbConnectionManager.DeploymentTypes.Online:
                    return m_connection.GetService();
                default:
                    return this;
            }
        }

        /// <summary>
        /// Returns object names for an OperationTypes value. Delete and Void list enum member names
        /// from the batch delete and void types. Read, Create and Update scan the element names
        /// declared on QBXMLMsgsRq.Items, skip the iterator and sign-on entries, keep those that
        /// end in the operation suffix and whose type is supported, and strip the suffix. For
        /// Update the suffix is "Mod", so a name such as CustomerMod would yield Customer.
        /// </summary>
        public string[] GetObjectList(uint operationType)
        {
            var items = new ArrayList();

            switch (DeploymentType)
            {
                case QbConnectionManager.DeploymentTypes.Online:
                    items = m_connection.GetObjectList((OperationTypes) (int) operationType);
                    break;
                default:
                    switch ((OperationTypes) operationType)
                    {
                        case OperationTypes.Delete:
                            items.AddRange(getBatchOperationNames(typeof (ListDelType)));
                            items.AddRange(getBatchOperationNames(typeof (TxnDelType)));
                            break;
                        case OperationTypes.Void:
                            items.AddRange(getBatchOperationNames(typeof (TxnVoidType)));
                            break;
                        default:
                        {
                            // OperationSuffix has three entries, so only Read, Create and Update
                            // reach the lookup below.
                            if (operationType > Consts.OperationSuffix.Length)
                                throw new Exception("unhandled operation");
                            var opSuffix = Consts.OperationSuffix[operationType];
                            foreach (var attr in
                                (XmlElementAttribute[])
                                    typeof (QBXMLMsgsRq)
                                        .GetProperty(Consts.ItemsProp)
                                        .GetCustomAttributes(typeof (XmlElementAttribute), true))
                                if (!attr.ElementName.Equals(Consts.IteratorProp) &&
                                    !attr.ElementName.Equals(Consts.IteratorIdProp) &&
                                    !attr.ElementName.Equals("SignonAppCertRq") &&
                                    !attr.ElementName.Equals("SignonDesktopRq") &&
                                    attr.ElementName.EndsWith(opSuffix) &&
                                    IsTypeSupported(attr.Type.Name))
                                {
                                    // Removes the operation suffix so that only the object name is
                                    // listed, for use with GetObject and GetCompositeObjectList.
                                    var opName = attr.ElementName.Substring(0, attr.ElementName.Length - opSuffix.Length);
                                    items.Add(opName);
                                }
                            break;
                        }
                    }
                    break;
            }
            return (string[]) items.ToArray(typeof (string));
        }

        /// <summary>
        /// The result always contains objectName itself, followed by every dotted child path found
        /// by walking the object's array properties. The list is sorted alphabetically, so the root
        /// is not guaranteed to come first.
        /// </summary>
        public string[] GetCompositeObjectList(string objectName, uint operationType)
        {
            var items = new ArrayList();
            items.Add(objectName);

            switch (DeploymentType)
            {
                case QbConnectionManager.DeploymentTypes.Online:
                    m_connection.AddCompositeObject(string.Empty, objectName, items);
                    break;
                default:
                    addCompositeObject(string.Empty, objectName, (OperationTypes) (int) operationType, items);
                    break;
            }
            items.Sort();
            return (string[]) items.ToArray(typeof (string));
        }

        /// <summary>
        /// Creates a fresh wrapper on each call; the connection or this instance is passed in, so
        /// the wrapper shares its live service.
        /// </summary>
        public IObject GetObject(string objectName)
        {
            switch (DeploymentType)
            {
                case QbConnectionManager.DeploymentTypes.Online:
                    return new QboObject(m_connection, objectName);
                default:
                    return new QbxObject(this, objectName);
            }
        }

        #endregion IConnection implementation

        #region Public implementation

        int IConnection.DeploymentType
        {
            get { return (int) m_deploymentType; }
            set { m_deploymentType = (QbConnectionManager.DeploymentTypes) value; }
        }

        public string ServerHost
        {
            get { return m_serverHost; }
            set { m_serverHost = value; }
        }

        public string ServerLogin
        {
            get { return m_serverLogin; }
            set { m_serverLogin = value; }
        }

        public string ServerKey
        {
            get { return m_serverKey; }
            set { m_serverKey = value; }
        }

        public string ApplicationID
        {
            get { return m_applicationID; }
            set { m_applicationID = value; }
        }

        public int ServerTimeout
        {
            get { return m_serverTimeout; }
            set { m_serverTimeout = value; }
        }

        public bool Compression { get; set; }

        public bool ConnectionSharing
        {
            get { return connectionSharing; }
            set { connectionSharing = value; }
        }


        public string QBXMLVersion
        {
            get { return m_QBXMLVersion; }
            set { m_QBXMLVersion = value; }
        }

        public string ProxyHost
        {
            get { return m_proxyHost; }
            set { m_proxyHost = value; }
        }

        public int ProxyPort
        {
            get { return proxyPort; }
            set { proxyPort = value; }
        }

        public string ProxyUser
        {
            get { return m_proxyUser; }
            set { m_proxyUser = value; }
        }

        public string ProxyPassword
        {
            get { return m_proxyPassword; }
            set { m_proxyPassword = value; }
        }

        /// <summary>
        /// Maps the country code recorded by CreateSession. Before a Premise session exists
        /// m_applicationType is null, which falls to the default branch and throws.
        /// </summary>
        public ApplicationTypes ApplicationType
        {
            get
            {
                switch (m_applicationType)
                {
                    case "US":
                        return ApplicationTypes.US;
                    case "CA":
                        return ApplicationTypes.CA;
                    case "UK":
                        return ApplicationTypes.UK;
                    case "AU":
                        return ApplicationTypes.AU;
                    case "Online":
                        return ApplicationTypes.Online;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, m_applicationType));
                }
            }
        }

        public string ApplicationVersion
        {
            get { return m_applicationVersion; }
        }

        /// <summary>
        /// Changes rq in place when a session ticket is held: it inserts a SignonDesktopRq choice
        /// and a SignonMsgsRq wrapper at position 0 of both parallel arrays, so the element names
        /// stay aligned with the items. The service then returns two responses, and the caller
        /// receives the second one (index 1), which answers its own message.
        /// </summary>
        public object Execute(object rq)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);
            var r = (QBXML) rq;
            var rsIndex = 0;
            if (m_sessionRq != null)
            {
                rsIndex = 1;
                // The timestamp is refreshed on every call, so each sign-on carries the current
                // local time with its UTC offset.
                m_sessionRq.ClientDateTime = DateTime.Now.ToString(Consts.DateTimeFormat);
                var itemsElementName = new ArrayList(r.ItemsElementName);
                itemsElementName.Insert(0, ItemsChoiceType3.SignonDesktopRq);
                SetItemsChoice(r, itemsElementName.ToArray());
                var m = new SignonMsgsRq();
                m.Items = new object[] {m_sessionRq};
                var items = new ArrayList((object[]) r.Items);
                items.Insert(0, m);
                r.Items = items.ToArray();
            }
            return m_service.Execute(r)[rsIndex];
        }

        #endregion

        #region Private implementation

        /// <summary>
        /// The getter returns the settings without SERVERKEY and PROXYPASSWORD, but as a side
        /// effect it stores a copy that includes both in m_connectionString. The setter stores the
        /// text and then reparses it.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                var result = "DEPLOYMENT=" + DeploymentType +
                                      ";SERVERHOST=" + ServerHost +
                                      ";SERVERLOGIN=" + ServerLogin +
                                      ";APPID=" + ApplicationID +
                                      ";SERVERTIMEOUT=" + ServerTimeout +
                                      ";;RETAINCONNECTION=" + RetainSameConnection +
                                      ";COMPRESSION=" + Compression +
                                      ";CONNECTIONSHARING=" + ConnectionSharing +
                                      ";QBXMLVERSION=" + QBXMLVersion +
                                      ";;PROXYHOST=" + ProxyHost +
                                      ";PROXYPORT=" + ProxyPort +
                                      ";PROXYUSER=" + ProxyUser +
                                      ";";
                m_connectionString = result + "SERVERKEY=" + ServerKey + ";PROXYPASSWORD=" + ProxyPassword + ";";
                return result;
            }
            set
            {
                m_connectionString = value ?? string.Empty;
                // These arguments equal the "keep current" values tested in setProperties. An
                // empty or null string therefore leaves every property unchanged, and a non-empty
                // one is parsed key by key.
                setProperties(
                    QbConnectionManager.DeploymentTypes.Premise,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    100,
                    true,
                    false,
                    false,
                    Consts.DefaultQBXMLVersion,
                    string.Empty,
                    0,
                    string.Empty,
                    string.Empty);
            }
        }

        public QbConnectionManager.DeploymentTypes DeploymentType
        {
            get { return m_deploymentType; }
            set { m_deploymentType = value; }
        }

        #endregion

        #region Service management

        /// <summary>
        /// Has two modes. If m_connectionString is non-empty, each property is read from it, and
        /// the current value serves as the fallback when a key is missing. Otherwise each argument
        /// overrides its property only when it differs from the sentinel that means "not given":
        /// empty strings, the default URL, login or app id, timeout 100, port 0, version "6.0",
        /// false for compression and sharing, and true for retaining the connection.
        /// </summary>
        private void setProperties(
            QbConnectionManager.DeploymentTypes deploymentType,
            string serverHost,
            string serverLogin,
            string serverKey,
            string applicationID,
            int serverTimeout,
            bool retainSameConnection,
            bool compression,
            bool connectionSharing,
            string qbxmlVersion,
            string proxyHost,
            int proxyPort,
            string proxyUser,
            string proxyPassword)
        {
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                DeploymentType =
                    (QbConnectionManager.DeploymentTypes) Enum.Parse(
                        typeof (QbConnectionManager.DeploymentTypes),
                        Utils.GetParameter(m_connectionString, "DEPLOYMENT", DeploymentType));
                ServerHost = Utils.GetParameter(m_connectionString, "SERVERHOST", ServerHost);
                ServerLogin = Utils.GetParameter(m_connectionString, "SERVERLOGIN", ServerLogin);
                ServerKey = Utils.GetParameter(m_connectionString, "SERVERKEY", ServerKey);
                ApplicationID = Utils.GetParameter(m_connectionString, "APPID", ApplicationID);
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "SERVERTIMEOUT", ServerTimeout));
                RetainSameConnection =
                    Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RETAINCONNECTION", RetainSameConnection));
                Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "COMPRESSION", Compression));
                ConnectionSharing =
                    Convert.ToBoolean(Utils.GetParameter(m_connectionString, "CONNECTIONSHARING", ConnectionSharing));
                QBXMLVersion = Utils.GetParameter(m_connectionString, "QBXMLVERSION", QBXMLVersion);
                ProxyHost = Utils.GetParameter(m_connectionString, "PROXYHOST", ProxyHost);
                ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "PROXYPORT", ProxyPort));
                ProxyUser = Utils.GetParameter(m_connectionString, "PROXYUSER", ProxyUser);
                ProxyPassword = Utils.GetParameter(m_connectionString, "PROXYPASSWORD", ProxyPassword);
            }
            else
            {
                DeploymentType = deploymentType == QbConnectionManager.DeploymentTypes.Premise
                        ? DeploymentType
                        : deploymentType;
                ServerHost = string.IsNullOrEmpty(serverHost) || serverHost == Consts.DefaultServerUrl ? ServerHost : serverHost;
                ServerLogin = string.IsNullOrEmpty(serverLogin) || serverLogin == Consts.DefaultServerLogin ? ServerLogin : serverLogin;
                ServerKey = string.IsNullOrEmpty(serverKey) ? ServerKey : serverKey;
                ApplicationID = string.IsNullOrEmpty(applicationID) || applicationID == Consts.DefaultAppID ? ApplicationID : applicationID;
                ServerTimeout = serverTimeout == 100 ? ServerTimeout : serverTimeout;
                // This inverts the pattern used for the other booleans: true keeps the current
                // value and only false is applied.
                RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
                Compression = !compression ? Compression : compression;
                ConnectionSharing = !connectionSharing ? ConnectionSharing : connectionSharing;
                QBXMLVersion = qbxmlVersion == Consts.DefaultQBXMLVersion ? QBXMLVersion : qbxmlVersion;
                ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
                ProxyPort = proxyPort == 0 ? ProxyPort : proxyPort;
                ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
                ProxyPassword = string.IsNullOrEmpty(proxyPassword) ? ProxyPassword : proxyPassword;
            }
        }

        #endregion

        #region Service management

        private bool validate(ref string message)
        {
            return true;
        }

        private string toGoodUrl(string url)
        {
            var urlTmp = url;
            if (!urlTmp.StartsWith("http://") && !urlTmp.StartsWith("https://"))
                urlTmp = "https://" + urlTmp;
            if (!urlTmp.EndsWith("/AppGateway.dll?Service=com.intuit.quickbooks.qbms"))
                urlTmp += "/AppGateway.dll?Service=com.intuit.quickbooks.qbms";
            return urlTmp;
        }

        /// <summary>
        /// Builds an envelope holding a single QBXMLMsgsRq set to stop on the first error, with the
        /// element-name choice set to HostQueryRq. Callers fill in the inner Items.
        /// </summary>
        internal static QBXML GetQbXmlRequest()
        {
            var rq = new QBXML();
            var appQuery = new QBXMLMsgsRq();
            appQuery.onError = QBXMLMsgsRqOnError.StopOnError;
            SetItemsChoice(rq, ItemsChoiceType.HostQueryRq);
            rq.Items = new object[] {appQuery};
            return rq;
        }

        /// <summary>
        /// Sends a host query through Execute and records the host's country and supported
        /// versions. These feed IsTypeSupported and ApplicationType. A null country is treated as
        /// "Online"; the supported versions are joined with ", ", so ["6.0","7.0"] becomes "6.0,
        /// 7.0".
        /// </summary>
        private void CreateSession()
        {
            //establish connection, fetch supported versions
            var rq = GetQbXmlRequest();
            ((QBXMLMsgsRq) ((object[]) rq.Items)[0]).Items = new object[] {new HostQueryRqType()};
            var rs = (HostQueryRsType) ((object[]) ((QBXMLMsgsRs) ((IService) GetService()).Execute(rq)).Items)[0];
            // Any country other than the four listed codes makes Connect fail, and Connect then
            // disposes the service.
            switch (rs.HostRet.Country)
            {
                case null:
                    m_applicationType = "Online";
                    break;
                case "US":
                    m_applicationType = "US";
                    break;
                case "CA":
                    m_applicationType = "CA";
                    break;
                case "UK":
                    m_applicationType = "UK";
                    break;
                case "AU":
                    m_applicationType = "AU";
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, rs.HostRet.Country));
            }
            //gather connection info here as country is tied it
            m_applicationVersion = string.Join(", ", rs.HostRet.SupportedQBXMLVersion);
        }

        internal static void SetItemsChoice(object o, params object[] items)
        {
            SetChoice(o, "ItemsElementName", items);
        }

        /// <summary>
        /// Finds the choice property by reflection and converts each item to the property's enum
        /// type by its name. For that reason a value from a different enum, such as
        /// ItemsChoiceType3.SignonDesktopRq, works as long as a member with the same name exists.
        /// Array properties receive one element per item; any other property requires exactly one
        /// item.
        /// </summary>
        internal static void SetChoice(object o, string choiceName, params object[] items)
        {
            var pi = o.GetType().GetProperty(choiceName);
            if (pi.PropertyType.IsArray)
            {
                var len = items.Length;
                var et = pi.PropertyType.GetElementType();
                var arr = Array.CreateInstance(et, len);
                for (var i = 0; i < len; i++)
                    arr.SetValue(Enum.Parse(et, items[i].ToString()), i);
                Utils.SetProperty(o, choiceName, arr);
            }
            else
            {
                if (items.Length != 1)
                    throw new ArgumentException("The value has to be single element enum.", "items");
                Utils.SetProperty(o, choiceName, Enum.Parse(pi.PropertyType, items[0].ToString()));
            }
        }

        /// <summary>
        /// Looks up the name in the qbXML namespace of the assembly that contains QBXML.
        /// Type.GetType returns null when no such type exists, and the callers rely on that.
        /// </summary>
        internal static Type GetQbType(string name)
        {
            return Type.GetType(
                string.Format(
                    "WelreRio.Intuit.QuickBooks.qbXML.{0}, {1}",
                    name,
                    typeof (QBXML).Assembly.FullName));
        }

        /// <summary>
        /// Before CreateSession has run, both country and version are null, so results depend on
        /// how Utils treats nulls.
        /// </summary>
        internal bool IsTypeSupported(string name)
        {
            return Utils.IsQbTypeSupported(name, m_applicationType, m_applicationVersion);
        }


        #endregion

        #region Supported classification

        /// <summary>
        /// Walks a response type depth first. Each array property becomes a dotted path and is then
        /// explored under its own name. The property named Items is special: it is expanded through
        /// its XmlElement types, keeping only complex supported ones. ORListTxn and ORTxnLine are
        /// not expanded. For Read on a type with an array property InvoiceLineRet, the suffix "Ret"
        /// is stripped, so "Invoice.InvoiceLine" is added and InvoiceLineRet is searched next.
        /// </summary>
        private void addCompositeObject(string path, string typeName, OperationTypes operationType, ArrayList items)
        {
            if (typeName.Equals("ORListTxn") || typeName.Equals("ORTxnLine"))
                return;
            var suffix = GetOperationObjectName(string.Empty, (uint) operationType);
            var type = GetQbType(typeName + suffix);
            // Falls back to the bare name for nested types that lack the operation suffix.
            if (type == null)
                type = GetQbType(typeName);
            if (type == null || !IsTypeSupported(type.Name))
                return;
            foreach (var pi in type.GetProperties())
                if (pi.PropertyType.IsArray)
                {
                    var name = pi.Name;
                    if (name.EndsWith(suffix))
                        name = name.Substring(0, name.Length - suffix.Length);
                    var fullPath = path + typeName + Consts.FieldSep + name;
                    if (name.Equals(Consts.ItemsProp))
                    {
                        //cover special case
                        var attrs =
                            (XmlElementAttribute[])
                                pi.GetCustomAttributes(
                                    typeof (XmlElementAttribute),
                                    true);
                        foreach (var attr in attrs)
                            if (!attr.Type.Name.Equals("ItemsElementName") &&
                                IsTypeSupported(attr.Type.Name) &&
                                QbxObject.IsComplexType(attr.Type))
                            {
                                var name1 = attr.Type.Name;
                                if (name1.EndsWith(suffix))
                                    name1 = name1.Substring(0, name1.Length - suffix.Length);
                                items.Add(fullPath + Consts.FieldSep + name1);
                                addCompositeObject(fullPath + Consts.FieldSep, name1, operationType, items);
                            }
                    }
                    else
                    {
                        // Support is checked against the raw property name, before the suffix is
                        // stripped, and qualified by the parent type.
                        if (IsTypeSupported(typeName + Consts.FieldSep + pi.Name))
                        {
                            items.Add(fullPath);
                            // The stripped name is passed on, so the recursive call can add the
                            // suffix back when it looks up the child type.
                            addCompositeObject(path + typeName + Consts.FieldSep, name, operationType, items);
                        }
                    }
                }
        }

        /// <summary>
        /// Keeps only the enum members that pass the support check as "TypeName.Member".
        /// </summary>
        private ArrayList getBatchOperationNames(Type type)
        {
            var r = new ArrayList();
            foreach (var s in Enum.GetNames(type))
                if (IsTypeSupported(type.Name + Consts.FieldSep + s))
                    r.Add(s);
            return r;
        }

        /// <summary>
        /// Only Read, Create and Update have entries in OperationObjectSuffix.
        /// </summary>
        internal static string GetOperationObjectName(string objectName, uint operationType)
        {
            if (operationType > Consts.OperationObjectSuffix.Length)
                throw new Exception("unhandled operation");
            return objectName + Consts.OperationObjectSuffix[operationType];
        }

        /// <summary>
        /// Signs on by sending the login and ServerKey as the connection ticket. The returned
        /// session ticket is copied into a ticket request that Execute reuses on every later call.
        /// It calls the service directly, because m_service is not yet assigned when CreateService
        /// runs.
        /// </summary>
        private SignonTicketRqType createSession(QbService qbService)
        {
            var ticketRq = new SignonTicketRqType();
            ticketRq.Language = "English";
            ticketRq.AppID = ApplicationID;
            ticketRq.AppVer = "1.0";
            var client = new SignonDesktopRqType();
            client.ClientDateTime = DateTime.Now.ToString(Consts.DateTimeFormat);
            client.ApplicationLogin = ServerLogin;
            client.ConnectionTicket = ServerKey;
            client.Language = "English";
            client.AppID = ApplicationID;
            client.AppVer = "1.0";
            var appQuery = new SignonMsgsRq();
            appQuery.Items = new object[] {client};
            var rq = new QBXML();
            SetItemsChoice(rq, ItemsChoiceType3.SignonDesktopRq);
            rq.Items = new object[] {appQuery};
            var rs = (SignonDesktopRsType)((object[])
                ((SignonMsgsRs)qbService.Execute(rq)[0]).Items)[0];
            ticketRq.SessionTicket = rs.SessionTicket;
            return ticketRq;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Compression selects the gzip-capable subclass. The timeout is in seconds, so the default
        /// 100 becomes 100000 ms. A proxy with no user name falls back to default credentials. The
        /// hosted default URL signs on with a session ticket, and any other host gets network
        /// credentials built from the login and key instead. If sign-on fails, the service is
        /// disposed before the error is rethrown.
        /// </summary>
        private QbService CreateService()
        {
            QbService qbService = null;
            var message = string.Empty;
            if (!validate(ref message))
                throw new Exception(message);
            if (Compression)
                qbService = new GzipService();
            else
                qbService = new QbService();
            qbService.UserAgent = "WelreRio SSIS+ Intuit QuickBooks Connection";
            qbService.Timeout = ServerTimeout*1000;
            qbService.PreAuthenticate = true;
            qbService.Url = toGoodUrl(ServerHost);
            qbService.QBXMLVersion = QBXMLVersion;

            if (!string.IsNullOrEmpty(ProxyHost))
            {
                var proxy = new WebProxy(ProxyHost, ProxyPort);
                if (string.IsNullOrEmpty(ProxyUser))
                    proxy.UseDefaultCredentials = true;
                else
                    proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
                qbService.Proxy = proxy;
            }

            if (qbService.Url.StartsWith(Consts.DefaultServerUrl))
            {
                try
                {
                    m_sessionRq = createSession(qbService);
                }
                catch
                {
                    qbService.Dispose();
                    throw;
                }
            }
            else
            {
                qbService.Credentials = new NetworkCredential(
                    ServerLogin, ServerKey);
                qbService.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;
                // Sharing puts every request from these services into one named connection group.
                if (ConnectionSharing)
                    qbService.ConnectionGroupName = "SSIS+ Intuit QuickBooks Connection";
            }
            return qbService;
        }

        /// <summary>
        /// Turns on response decompression and wraps each outgoing web request in GzipWebRequest.
        /// </summary>
        private sealed class GzipService : QbService
        {
            public GzipService()
            {
                EnableDecompression = true;
            }

            protected override WebRequest GetWebRequest(Uri uri)
            {
                return new GzipWebRequest(base.GetWebRequest(uri));
            }
        }

        /// <summary>
        /// The first three values index OperationSuffix and OperationObjectSuffix; Delete and Void
        /// are handled only by the enum-name branches of GetObjectList.
        /// </summary>
        internal enum OperationTypes
        {
            Read,
            Create,
            Update,
            Delete,
            Void
        }

        #endregion
    }
}
