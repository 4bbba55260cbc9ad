/*
 * Manages one connection to a QuickBooks back end, either an online service reached through
 * OnlineConnection or a qbXML gateway reached over HTTP through QbService, picked by
 * DeploymentType. Connect opens the channel for the current deployment type. For the qbXML gateway
 * it then runs a host query, which sets the application code and version string that
 * IsTypeSupported uses to filter object lists and composite paths. Settings come from individual
 * properties or from a semicolon-separated ConnectionString parsed in _Construct. Execute sends a
 * QBXML request through the open QbService, first adding a sign-on ticket when one was obtained
 * while connecting. Connect and Close take a lock on the instance to guard the two channel fields.
 */
using System;
using System.Collections;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Intuit.QuickBooks
{
    #region Implementation
    internal class Connection : IDisposable, IConnection, IService
    {
        /// <summary>
        /// Names and markers used when building and reading qbXML objects by reflection.
        /// </summary>
        public class Consts
        {
            public const int DefaultServerTimeout = 100;
            public const int DefaultProxyPort = 0;
            public const int DefaultStringColumnLen = 250;

            public const string DefaultServerUrl = "https://apps.quickbooks.com";
            public const string DefaultServerLogin = "ssis.welrerio.com";
            public const string DefaultAppID = "YOUR_APP_ID";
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
            /// Indexed by the Read, Create and Update values of OperationTypes (0, 1, 2) to form
            /// request element names such as "CustomerQueryRq".
            /// </summary>
            public static string[] OperationSuffix = new string[]
            {
                "QueryRq",
                "AddRq",
                "ModRq"
            };

            /// <summary>
            /// Same indexing as OperationSuffix, giving the suffix of the object type for each
            /// operation, so Update (2) gives "Mod".
            /// </summary>
            public static string[] OperationObjectSuffix = new string[]
            {
                "Ret",
                "Add",
                "Mod"
            };
        }

        /// <summary>
        /// Cast from the uint operation arguments; Read, Create and Update double as indexes into
        /// the suffix arrays, while Delete and Void are handled separately.
        /// </summary>
        internal enum OperationTypes
        {
            Read,
            Create,
            Update,
            Delete,
            Void
        }

        /// <summary>
        /// Holds the last connection string assigned or built; _Construct parses it whenever it is
        /// not empty.
        /// </summary>
        internal string m_connectionString = string.Empty;

        public Connection()
        {
        }

        public void Dispose()
        {
            // Close does nothing while RetainSameConnection is true, so disposing only releases
            // the channel when that flag is false.
            if (IsConnected())
                Close();
        }

        static Connection()
        {
            // Correct SSL/TLS problems for older .NET versions
            WelreRio.SqlServer.SSIS.Utils.EnableStrongTls();
        }

        /// <summary>
        /// Returns the service object for the current deployment type, opening it first unless it
        /// is already open. Online returns the object from OnlineConnection, while the gateway path
        /// returns this instance, whose Execute does the sending.
        /// </summary>
        public object Connect()
        {
            object service = null;

            lock (this)
            {
                switch (DeploymentType)
                {
                    case QbConnectionManager.DeploymentTypes.Online:
                        // A second call on an open connection reuses the existing channel instead
                        // of opening a new one.
                        if (IsConnected())
                            return m_online.GetService();

                        m_online = new OnlineConnection(this);
                        try
                        {
                            m_online.Connect();
                        }
                        catch
                        {
                            // Clearing the field on failure keeps IsConnected false, so the next
                            // Connect tries again from scratch.
                            m_online = null;
                            throw;
                        }

                        service = m_online.GetService();
                        break;
                    case QbConnectionManager.DeploymentTypes.Premise:
                        if (IsConnected())
                            return this;

                        // m_qbxService has to be set before _LoadHostInfo, because that query goes
                        // through Execute, which throws while IsConnected is false.
                        m_qbxService = _ConnectQbx();
                        try
                        {
                            _LoadHostInfo();
                        }
                        catch
                        {
                            // A failed host query disposes the new service, so a half-open
                            // connection is never reported as connected.
                            m_qbxService.Dispose();
                            m_qbxService = null;
                            throw;
                        }

                        service = this;
                        break;
                    default:
                        throw new ArgumentException(string.Format(Res.Common.UnhandledType_1P, DeploymentType));
                }
            }
            return service;
        }

        public void Close()
        {
            // While connections are retained the channel stays open across Close calls; the
            // RetainSameConnection setter calls this method, so setting it to false releases the
            // channel at once.
            if (!RetainSameConnection)
            {
                lock (this)
                {
                    if (m_online != null)
                    {
                        m_online = null;
                    }

                    if (m_qbxService != null)
                    {
                        m_qbxService.Dispose();
                        m_qbxService = null;
                    }
                }
            }
        }

        public bool IsConnected()
        {
            // Counts as connected when either channel is open, whatever DeploymentType currently
            // says.
            return m_online != null || m_qbxService != null;
        }

        public object GetService()
        {
            switch (DeploymentType)
            {
                case QbConnectionManager.DeploymentTypes.Online:
                    // m_online is set only by a successful Connect, so for Online this must follow
                    // Connect.
                    return m_online.GetService();
                default:
                    return this;
            }
        }

        /// <summary>
        /// Lists the object names available for an operation (an OperationTypes value). Delete and
        /// Void list enum members of the delete and void types; other operations list request
        /// elements of QBXMLMsgsRq that end in the operation suffix and whose type IsTypeSupported
        /// accepts.
        /// </summary>
        public string[] GetObjectList(uint operation)
        {
            ArrayList result = new ArrayList();

            switch (DeploymentType)
            {
                case QbConnectionManager.DeploymentTypes.Online:
                    result = m_online.GetObjectList((OperationTypes)operation);
                    break;
                default:
                    switch ((OperationTypes)operation)
                    {
                        case OperationTypes.Delete:
                            result.AddRange(_GetEnumNames(typeof(ListDelType)));
                            result.AddRange(_GetEnumNames(typeof(TxnDelType)));
                            break;
                        case OperationTypes.Void:
                            result.AddRange(_GetEnumNames(typeof(TxnVoidType)));
                            break;
                        default:
                            // Delete (3) and Void (4) are handled above, so this rejects any value
                            // of 5 or more.
                            if (operation >= Consts.OperationSuffix.Length)
                                throw new Exception("Unhandled operation.");

                            string sfx = Consts.OperationSuffix[operation];

                            // The XmlElement attributes on QBXMLMsgsRq.Items list every request
                            // element it can hold, each with its element name and class.
                            XmlElementAttribute[] attrs = (XmlElementAttribute[])typeof(QBXMLMsgsRq).GetProperty(Consts.ItemsProp).GetCustomAttributes(typeof(XmlElementAttribute), true);
                            foreach (XmlElementAttribute attr in attrs)
                                if (!attr.ElementName.Equals("HostQueryRq") &&
                                    !attr.ElementName.Equals("ItemQueryRq") &&
                                    !attr.ElementName.Equals("TermsQueryRq") &&
                                    !attr.ElementName.Equals("EntityQueryRq"))
                                    if (attr.ElementName.EndsWith(sfx))
                                        if ((IsTypeSupported(attr.Type.Name)))
                                        {
                                            // Strips the suffix to give the object name, e.g.
                                            // "InvoiceAddRq" with sfx "AddRq" gives "Invoice".
                                            string name = attr.ElementName.Substring(0, attr.ElementName.Length - sfx.Length);
                                            result.Add(name);
                                        }
                            break;
                    }
                    
                    break;
            }
            return (string[])result.ToArray(typeof(string));
        }

        /// <summary>
        /// Returns the root name plus every nested path below it found by the recursive walk,
        /// sorted ordinally by ArrayList.Sort, e.g. "Invoice" and "Invoice.InvoiceLine".
        /// </summary>
        public string[] GetCompositeObjectList(string root, uint operation)
        {
            ArrayList result = new ArrayList();
            result.Add(root);

            switch (DeploymentType)
            {
                case QbConnectionManager.DeploymentTypes.Online:
                    m_online.AddCompositeObject(string.Empty, root, result);
                    break;
                default:
                    _AddCompositeObject(string.Empty, root, (OperationTypes)operation, result);
                    break;
            }
            
            result.Sort();
            return (string[])result.ToArray(typeof(string));
        }
        
        public IObject GetObject(string name)
        {
            switch (this.DeploymentType)
            {
                case QbConnectionManager.DeploymentTypes.Online:
                    return new QboObject(m_online, name);
                default:
                    return new QbxObject(this, name);
            }
        }

        #region Client Connection

        /// <summary>
        /// Used instead of QbService when Compression is on. It turns on response decompression and
        /// wraps each outgoing request in a GzipWebRequest.
        /// </summary>
        class GzipService : QbService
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
        /// Explicit interface form that exchanges the deployment type as an int by casting to and
        /// from the enum.
        /// </summary>
        int IConnection.DeploymentType
        {
            get
            {
                return (int)m_depType;
            }

            set
            {
                m_depType = (QbConnectionManager.DeploymentTypes)value;
            }
        }

        public string ServerHost
        {
            get
            {
                return m_serverHost;
            }

            set
            {
                m_serverHost = value;
            }
        }

        public string ServerLogin
        {
            get
            {
                return m_serverLogin;
            }

            set
            {
                m_serverLogin = value;
            }
        }

        public string ServerKey
        {
            get
            {
                return m_serverKey;
            }

            set
            {
                m_serverKey = value;
            }
        }
 
        public string ApplicationID
        {
            get
            {
                return m_appID;
            }

            set
            {
                m_appID = value;
            }
        }

        public int ServerTimeout
        {
            get
            {
                return m_serverTimeout;
            }

            set
            {
                m_serverTimeout = value;
            }
        }

        public bool RetainSameConnection
        {
            get
            {
                return m_retainSameConnection;
            }

            set
            {
                m_retainSameConnection = value;
                // Setting the flag closes the current channel when the new value is false; when it
                // is true the Close call does nothing.
                Close();
            }
        }

        public bool Compression
        {
            get
            {
                return m_compression;
            }

            set
            {
                m_compression = value;
            }
        }

        public bool ConnectionSharing
        {
            get
            {
                return m_connectionSharing;
            }

            set
            {
                m_connectionSharing = value;
            }
        }

        public string ProxyHost
        {
            get
            {
                return m_proxyHost;
            }

            set
            {
                m_proxyHost = value;
            }
        }

        public int ProxyPort
        {
            get
            {
                return m_proxyPort;
            }

            set
            {
                m_proxyPort = value;
            }
        }

        public string ProxyUser
        {
            get
            {
                return m_proxyUser;
            }

            set
            {
                m_proxyUser = value;
            }
        }

        public string ProxyPassword
        {
            get
            {
                return m_proxyPwd;
            }

            set
            {
                m_proxyPwd = value;
            }
        }

        /// <summary>
        /// Maps the code stored by _LoadHostInfo to an application type; before a gateway
        /// connection m_qbApp is null, which matches no case and throws.
        /// </summary>
        public ApplicationTypes ApplicationType
        {
            get
            {
                switch (m_qbApp)
                {
                    case "O":
                        return ApplicationTypes.Online;
                    case "D":
                        return ApplicationTypes.US;
                    case "C":
                        return ApplicationTypes.CA;
                    case "U":
                        return ApplicationTypes.UK;
                    case "A":
                        return ApplicationTypes.AU;
                }
                throw new Exception(string.Format(Res.Common.UnhandledType_1P, m_qbApp));
            }
        }

        public string ApplicationVersion
        {
            get
            {
                return m_qbVersion;
            }
        }

        /// <summary>
        /// Sends a QBXML request over the open gateway service and returns one response element.
        /// The request object passed in is changed when a sign-on ticket exists.
        /// </summary>
        public object Execute(object qbxml)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            QBXML request = (QBXML)qbxml;

            int offset = 0;
            // A ticket exists only after connecting to the hosted URL. The sign-on block then goes
            // first in the message, and its response comes first too, so offset 1 skips it and
            // returns the caller's reply.
            if (m_ticketRq != null)
            {
                ++offset;
                // The timestamp is refreshed on every call because the same ticket object is
                // reused across requests.
                m_ticketRq.ClientDateTime = DateTime.Now.ToString(Consts.DateTimeFormat);

                // ItemsElementName and Items are parallel arrays, so the "SignonMsgsRq" choice and
                // the sign-on object are both inserted at index 0 to keep them aligned.
                var itemsElementName = new ArrayList(request.ItemsElementName);
                itemsElementName.Insert(0, "SignonMsgsRq");
                SetItemsChoice(request, itemsElementName.ToArray());

                SignonMsgsRq msgRq = new SignonMsgsRq();
                msgRq.Items = new object[] { m_ticketRq };

                var items = new ArrayList((object[])request.Items);
                items.Insert(0, msgRq);
                request.Items = items.ToArray();
            }

            object[] resp = m_qbxService.Execute(request);
            return resp[offset];
        }

        #endregion

        #region Connection Manager

        string m_serverHost = Consts.DefaultServerUrl;
        string m_serverLogin = Consts.DefaultServerLogin;
        string m_serverKey = string.Empty;
        string m_appID = Consts.DefaultAppID;
        int m_serverTimeout = Consts.DefaultServerTimeout;
        /// <summary>
        /// Defaults to true, so Close and Dispose keep the channel open until this is set to false.
        /// </summary>
        bool m_retainSameConnection = true;

        bool m_compression;
        bool m_connectionSharing;
        string m_proxyHost = string.Empty;
        int m_proxyPort;
        string m_proxyUser = string.Empty;
        string m_proxyPwd = string.Empty;

        QbConnectionManager.DeploymentTypes m_depType = QbConnectionManager.DeploymentTypes.Premise;

        /// <summary>
        /// At most one of m_online and m_qbxService is set by Connect, depending on DeploymentType.
        /// </summary>
        OnlineConnection m_online;
        QbService m_qbxService;

        /// <summary>
        /// Single-letter application code set by _LoadHostInfo and read by ApplicationType and
        /// IsTypeSupported.
        /// </summary>
        string m_qbApp;
        string m_qbVersion;
        SignonTicketRqType m_ticketRq = null;

        /// <summary>
        /// The getter builds the full string, stores it with ServerKey and ProxyPassword appended,
        /// and returns the part without those two values. The setter stores the new string and
        /// reparses every setting from it.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                string cs = "DeploymentType=" + DeploymentType + ";ServerHost=" + ServerHost + ";ServerLogin=" + ServerLogin + ";ApplicationID=" + ApplicationID + ";ServerTimeout=" + ServerTimeout + ";";
                cs += "RetainSameConnection=" + RetainSameConnection + ";Compression=" + Compression + ";ConnectionSharing=" + ConnectionSharing + ";";
                cs += "ProxyHost=" + ProxyHost + ";ProxyPort=" + ProxyPort + ";ProxyUser=" + ProxyUser + ";";
                m_connectionString = cs + "ServerKey=" + ServerKey + ";ProxyPassword=" + ProxyPassword + ";";
                return cs;
            }

            set
            {
                m_connectionString = value;
                // Null becomes empty, so the parsing branch in _Construct runs only for a
                // non-empty string.
                if (m_connectionString == null)
                    m_connectionString = string.Empty;

                // Force parameter extraction
                _Construct(QbConnectionManager.DeploymentTypes.Premise, string.Empty, string.Empty, string.Empty, string.Empty, Consts.DefaultServerTimeout, true, false, false, string.Empty, 0, string.Empty, string.Empty);
            }
        }

        public QbConnectionManager.DeploymentTypes DeploymentType
        {
            get
            {
                return m_depType;
            }
            set
            {
                m_depType = value;
            }
        }

        /// <summary>
        /// With a non-empty connection string, each setting is read from it by name, falling back
        /// to the current property value when the key is missing. Otherwise each argument replaces
        /// the current value only when it differs from its default marker (Premise, the default
        /// URL, login and application ID, timeout 100, port 0, an empty string, or true/false for
        /// the flags).
        /// </summary>
        private void _Construct(QbConnectionManager.DeploymentTypes depType, string serverHost, string serverLogin, string serverKey, string appID, int serverTimeout, bool retainSameConnection, bool compression, bool connectionSharing, string proxyHost, int proxyPort, string proxyUser, string proxyPwd)
        {
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                // The parameter text must name a DeploymentTypes member, or Enum.Parse throws; the
                // boolean and integer conversions below likewise throw on text they cannot parse.
                DeploymentType = (QbConnectionManager.DeploymentTypes)Enum.Parse(typeof(QbConnectionManager.DeploymentTypes), WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "DeploymentType", DeploymentType));
                ServerHost = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ServerHost", ServerHost);
                ServerLogin = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ServerLogin", ServerLogin);
                ServerKey = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ServerKey", ServerKey);
                ApplicationID = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ApplicationID", ApplicationID);
                ServerTimeout = Convert.ToInt32(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));
                // This goes through the property setter, so reparsing also closes the open channel
                // when the parsed value is false.
                RetainSameConnection = Convert.ToBoolean(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
                Compression = Convert.ToBoolean(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "Compression", Compression));
                ConnectionSharing = Convert.ToBoolean(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ConnectionSharing", ConnectionSharing));
                ProxyHost = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
                ProxyPort = Convert.ToInt32(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
                ProxyUser = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
                ProxyPassword = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
            }
            else
            {
                DeploymentType = (depType == QbConnectionManager.DeploymentTypes.Premise) ? DeploymentType : depType;
                ServerHost = (serverHost == Consts.DefaultServerUrl) ? ServerHost : serverHost;
                ServerLogin = (serverLogin == Consts.DefaultServerLogin) ? ServerLogin : serverLogin;
                ServerKey = (string.IsNullOrEmpty(serverKey)) ? ServerKey : serverKey;
                ApplicationID = (appID == Consts.DefaultAppID) ? ApplicationID : appID;
                ServerTimeout = (serverTimeout == Consts.DefaultServerTimeout) ? ServerTimeout : serverTimeout;
                RetainSameConnection = (retainSameConnection) ? RetainSameConnection : retainSameConnection;
                Compression = (!compression) ? Compression : compression;
                ConnectionSharing = (!connectionSharing) ? ConnectionSharing : connectionSharing;
                ProxyHost = (string.IsNullOrEmpty(proxyHost)) ? ProxyHost : proxyHost;
                ProxyPort = (proxyPort == Consts.DefaultProxyPort) ? ProxyPort : proxyPort;
                ProxyUser = (string.IsNullOrEmpty(proxyUser)) ? ProxyUser : proxyUser;
                ProxyPassword = (string.IsNullOrEmpty(proxyPwd)) ? ProxyPassword : proxyPwd;
            }
        }

        private bool _Validate(ref string message)
        {
            bool ret = false;

            ret = true;

            return ret;
        }

        private string _GetUrl(string host)
        {
            string url = host;
            if (!url.StartsWith("http"))
                url = "https://" + url;
            if (!url.EndsWith("/j/AppGateway"))
                url += "/j/AppGateway";
            return url;
        }

        /// <summary>
        /// Builds an empty request envelope holding one QBXMLMsgsRq set to stop on the first error;
        /// callers fill the inner Items.
        /// </summary>
        internal static QBXML GetQbXmlRequest()
        {
            QBXML qbXml = new QBXML();
            QBXMLMsgsRq qbXmlMsgsRq = new QBXMLMsgsRq();
            qbXmlMsgsRq.onError = QBXMLMsgsRqOnError.stopOnError;
            SetItemsChoice(qbXml, "QBXMLMsgsRq");
            qbXml.Items = new object[] { qbXmlMsgsRq };
            return qbXml;
        }

        /// <summary>
        /// Sends a HostQueryRq through Execute and keeps the host's country and supported qbXML
        /// versions for later type filtering.
        /// </summary>
        private void _LoadHostInfo()
        {
            QBXML qbXml;
            QBXMLMsgsRq qbXmlMsgsRq;
            qbXml = GetQbXmlRequest();
            qbXmlMsgsRq = (QBXMLMsgsRq)((object[])qbXml.Items)[0];
            qbXmlMsgsRq.Items = new object[] { new HostQueryRqType() };

            IService service = (IService)GetService();
            QBXMLMsgsRs qbXmlMsgsRs = (QBXMLMsgsRs)service.Execute(qbXml);

            HostQueryRsType hostQueryRs =
                (HostQueryRsType)((object[])qbXmlMsgsRs.Items)[0];

            // A null country is taken as the online edition ("O"); any country not listed here
            // throws.
            switch (hostQueryRs.HostRet.Country)
            {
                case "US":
                    m_qbApp = "D";
                    break;
                case "CA":
                    m_qbApp = "C";
                    break;
                case "UK":
                    m_qbApp = "U";
                    break;
                case "AU":
                    m_qbApp = "A";
                    break;
                case null:
                    m_qbApp = "O";
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, hostQueryRs.HostRet.Country));
            }
            // Joins the versions with "|", e.g. { "13.0", "14.0" } becomes "13.0|14.0".
            m_qbVersion = string.Join("|", hostQueryRs.HostRet.SupportedQBXMLVersion);
        }

        internal static void SetItemsChoice(object target, params object[] choice)
        {
            SetChoice(target, Consts.ItemsNameProp, choice);
        }

        /// <summary>
        /// Sets an XmlChoiceIdentifier-style property from names. A scalar enum property needs
        /// exactly one name, and an array property gets a new array of the element enum type, one
        /// entry per name. Enum.Parse throws on a name that is not a member.
        /// </summary>
        internal static void SetChoice(object target, string property, params object[] choice)
        {
            PropertyInfo propInfo = target.GetType().GetProperty(property);
            if (!propInfo.PropertyType.IsArray)
            {
                if (choice.Length != 1)
                    throw new ArgumentException("Expected single value.", "choice");

                WelreRio.SqlServer.SSIS.Utils.SetProperty(target, property, Enum.Parse(propInfo.PropertyType, choice[0].ToString()));
                return;
            }

            int n = choice.Length;
            Type type = propInfo.PropertyType.GetElementType();

            Array value = Array.CreateInstance(type, n);
            for (int i = 0; i < n; ++i)
                value.SetValue(Enum.Parse(type, choice[i].ToString()), i);

            WelreRio.SqlServer.SSIS.Utils.SetProperty(target, property, value);
        }

        /// <summary>
        /// Looks up a generated qbXML class by short name in the assembly that defines QBXML;
        /// Type.GetType returns null when there is no such class.
        /// </summary>
        internal static Type GetQbType(string typeName)
        {
            return Type.GetType(string.Format("WelreRio.Intuit.QuickBooks.{0}, {1}", typeName, typeof(QBXML).Assembly.FullName));
        }

        #endregion

        internal bool IsTypeSupported(string type)
        {
            return WelreRio.Intuit.Utils.IsQbTypeSupported(type, m_qbApp, m_qbVersion);
        }

        /// <summary>
        /// Walks array properties of a qbXML type recursively and adds dotted paths to result.
        /// objName is first tried with the operation's object suffix, e.g. "Invoice" with Update
        /// tries "InvoiceMod", then plain "Invoice". Walking stops at types that cannot be found,
        /// are not supported, or have no array properties.
        /// </summary>
        private void _AddCompositeObject(string root, string objName, OperationTypes operation, ArrayList result)
        {
            if (objName.Equals("InventoryAdjustmentLine") ||
                objName.Equals("PriceLevelPerItem"))
                return;

            string opSfx = GetOperationObjectName(string.Empty, (uint)operation);
            Type type = GetQbType(objName + opSfx);
            if (type == null)
                type = GetQbType(objName);
            if (type == null)
                return;

            if (!IsTypeSupported(type.Name))
                return;

            PropertyInfo[] props = type.GetProperties();
            foreach (PropertyInfo prop in props)
            {
                if (prop.PropertyType.IsArray)
                {
                    string propName = prop.Name;
                    // Drops the suffix so paths read the same for every operation, e.g.
                    // "InvoiceLineMod" becomes "InvoiceLine".
                    if (propName.EndsWith(opSfx))
                        propName = propName.Substring(0, propName.Length - opSfx.Length);
                    string fullName = root + objName + Consts.FieldSep + propName;

                    // An Items array holds a choice of element types, so each allowed type from
                    // its XmlElement attributes becomes its own child path instead of the property
                    // name.
                    if (propName.Equals(Consts.ItemsProp))
                    {
                        XmlElementAttribute[] attrs = (XmlElementAttribute[])prop.GetCustomAttributes(typeof(XmlElementAttribute), true);
                        foreach (XmlElementAttribute attr in attrs)
                            if (!attr.Type.Name.Equals(Consts.ItemsNameProp))
                                if (IsTypeSupported(attr.Type.Name))
                                {
                                    string objCorName = attr.Type.Name;
                                    if (objCorName.EndsWith(opSfx))
                                        objCorName = objCorName.Substring(0, objCorName.Length - opSfx.Length);
                                    result.Add(fullName + Consts.FieldSep + objCorName);
                                    _AddCompositeObject(fullName + Consts.FieldSep, objCorName, operation, result);
                                }
                    }
                    else
                        if (IsTypeSupported(objName + Consts.FieldSep + prop.Name))
                        {
                            result.Add(fullName);
                            _AddCompositeObject(root + objName + Consts.FieldSep, propName, operation, result);
                        }
                }
            }
        }

        /// <summary>
        /// Returns the enum member names that IsTypeSupported accepts when qualified as
        /// "EnumType.Member".
        /// </summary>
        private ArrayList _GetEnumNames(Type enumType)
        {
            ArrayList result = new ArrayList();

            string[] names = Enum.GetNames(enumType);
            foreach (string name in names)
                if (IsTypeSupported(enumType.Name + Consts.FieldSep + name))
                    result.Add(name);

            return result;
        }

        /// <summary>
        /// Appends the object suffix for Read, Create or Update, e.g. ("", 1) gives "Add"; Delete,
        /// Void and larger values throw.
        /// </summary>
        internal static string GetOperationObjectName(string name, uint operation)
        {
            if (operation >= Consts.OperationObjectSuffix.Length)
                throw new Exception("Unhandled operation.");

            return name + Consts.OperationObjectSuffix[operation];
        }

        /// <summary>
        /// Performs the desktop sign-on against the hosted gateway and returns a ticket request
        /// carrying the session ticket, for Execute to put in front of later messages. It calls
        /// service.Execute directly, so no earlier ticket is involved.
        /// </summary>
        private SignonTicketRqType _GetSessionTicketRq(QbService service)
        {
            SignonTicketRqType ret = new SignonTicketRqType();

            // Get session ticket
            //
            ret.Language = "English";
            ret.AppID = ApplicationID;
            ret.AppVer = "1.0";

            SignonDesktopRqType rqSignonDesktopRq = new SignonDesktopRqType();
            rqSignonDesktopRq.ClientDateTime = DateTime.Now.ToString(Consts.DateTimeFormat);
            rqSignonDesktopRq.ApplicationLogin = ServerLogin;
            // ServerKey serves as the connection ticket on this path, while the other path uses it
            // as a network password.
            rqSignonDesktopRq.ConnectionTicket = ServerKey;
            rqSignonDesktopRq.Language = "English";
            rqSignonDesktopRq.AppID = ApplicationID;
            rqSignonDesktopRq.AppVer = "1.0";

            SignonMsgsRq rqSignonMsgsRq = new SignonMsgsRq();
            rqSignonMsgsRq.Items = new object[] { rqSignonDesktopRq };

            QBXML rqSignonDesktopQbxml = new QBXML();
            SetItemsChoice(rqSignonDesktopQbxml, "SignonMsgsRq");
            rqSignonDesktopQbxml.Items = new object[] { rqSignonMsgsRq };

            object[] resp = service.Execute(rqSignonDesktopQbxml);
            // Only one message was sent, so the sign-on response is the first and only item, and
            // its first item holds the session ticket.
            SignonMsgsRs rsSignonMsgsRs = (SignonMsgsRs)resp[0];

            SignonDesktopRsType rsSignonDesktopRsType = (SignonDesktopRsType)((object[])rsSignonMsgsRs.Items)[0];

            ret.SessionTicket = rsSignonDesktopRsType.SessionTicket;

            return ret;
        }

        /// <summary>
        /// Creates and configures the HTTP qbXML service from the current settings. For the hosted
        /// URL it also signs on and stores the session ticket; for any other host it sets network
        /// credentials. The returned service is owned by the caller.
        /// </summary>
        private QbService _ConnectQbx()
        {
            QbService qbService = null;

            string message = string.Empty;
            if (!_Validate(ref message))
                throw new Exception(message);

            // Init the service instance
            //
            if (Compression)
                qbService = new GzipService();
            else
                qbService = new QbService();

            qbService.UserAgent = Res.Common.LibraryTitle;
            // ServerTimeout is in seconds and the service timeout in milliseconds, so the default
            // 100 becomes 100000.
            qbService.Timeout = ServerTimeout * 1000;
            qbService.PreAuthenticate = true;
            qbService.Url = _GetUrl(ServerHost);

            // Allow self-signing certificates on on-premise hosts
            qbService.AllowSelfSignedCertificates = !qbService.Url.StartsWith("https://apps.quickbooks.com");

            if (!string.IsNullOrEmpty(ProxyHost))
            {
                WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
                // With no proxy user the current process credentials go to the proxy; otherwise
                // the given user and password are used.
                if (string.IsNullOrEmpty(ProxyUser))
                    proxy.UseDefaultCredentials = true;
                else
                    proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
                qbService.Proxy = proxy;
            }

            if (qbService.Url.StartsWith("https://apps.quickbooks.com"))
            {
                try
                {
                    m_ticketRq = _GetSessionTicketRq(qbService);
                }
                catch
                {
                    // The service is disposed here because the caller never receives it when
                    // sign-on fails.
                    qbService.Dispose();
                    throw;
                }
            }
            else
            {
                qbService.Credentials = new NetworkCredential(ServerLogin, ServerKey);
                qbService.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;
                // A fixed group name makes requests with sharing turned on draw from one
                // connection group.
                if (ConnectionSharing)
                    qbService.ConnectionGroupName = "default";
            }

            return qbService;
        }

    }
    #endregion
}
