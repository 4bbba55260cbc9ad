/*
 * Holds the settings for a remote web service and opens a NavService client from them. Settings
 * come either from individual properties or from the ConnectionString setter, which parses a
 * key=value string through _Construct; the getter rebuilds that string from the properties.
 * Connect builds the client once under a lock: it validates the host, sets up URL, credentials,
 * sharing and proxy, and caches the company list. Each data call checks first for a live client
 * and then for a non-empty CompanyName before forwarding to it. Close and Dispose release the
 * client only while RetainSameConnection is false.
 */
#region
using System;
using System.Net;
using System.Web.Services.Protocols;
using WelreRio.SqlServer.SSIS;
#endregion

namespace WelreRio.Dynamics.Nav
{
    internal class Connection : IDisposable, IConnection
    {
        #region Members

        /// <summary>
        /// Holds defaults that _Construct compares arguments against to decide whether an argument
        /// overrides the current property value.
        /// </summary>
        public class Consts
        {
            public static string ColumnSeparator = "]::[";
            public const string ValueSeparator = ":";
            /// <summary>
            /// Seconds: _Connect multiplies ServerTimeout by 1000, so this default becomes a client
            /// timeout of 100000 milliseconds.
            /// </summary>
            public const int DefaultServerTimeout = 100;
            public const int DefaultProxyPort = 0;
            public const int DefaultStringColumnLen = 250;
            public const string DefaultInstanceName = "DynamicsNAV";
        }

        // used as an internal connection string
        internal string m_connectionString = string.Empty;

        // connection properties
        private string m_serverHost = string.Empty;
        private string m_serverUser = string.Empty;
        /// <summary>
        /// Appears only in the internal m_connectionString the getter stores, not in the string the
        /// ConnectionString getter returns.
        /// </summary>
        private string m_serverPwd = string.Empty;
        private string m_companyName = string.Empty;
        /// <summary>
        /// Kept in seconds, matching Consts.DefaultServerTimeout.
        /// </summary>
        private int m_serverTimeout = 100;
        private string m_instanceName = "DynamicsNAV";
        /// <summary>
        /// While true, Close leaves the client open, so the same service object is reused across
        /// Close and Connect calls.
        /// </summary>
        private bool m_retainSameConnection = true;
        private bool m_compression = false;
        private bool m_connectionSharing = false;
        private string m_proxyHost = string.Empty;
        private int m_proxyPort = 0;
        private string m_proxyUser = string.Empty;
        private string m_proxyPwd = string.Empty;

        // dynamics nav service
        private NavService m_service;
        /// <summary>
        /// Filled by _Connect from the server and cleared by Close, so GetCompanies returns the
        /// list fetched at connect time without another round trip.
        /// </summary>
        private string[] m_companies;

        #endregion

        #region Construction

        public Connection()
        {
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Goes through Close, so the client is released here only when RetainSameConnection is
        /// false.
        /// </summary>
        public void Dispose()
        {
            if (IsConnected())
                Close();
        }

        #endregion

        #region IConnection Members

        public void Connect()
        {
            // The lock keeps two concurrent Connect calls from both building clients, and the
            // check inside it makes repeated calls no-ops while connected.
            lock (this)
            {
                if (!IsConnected())
                {
                    // If _Connect throws, whether from validation or from the company fetch,
                    // m_service stays null and the object remains disconnected.
                    m_service = _Connect();
                }
            }
        }

        public void Close()
        {
            // chose not to reuse this connection
            // close it now
            if (!RetainSameConnection)
            {
                lock (this)
                {
                    // Re-checked inside the lock because another thread may have closed the client
                    // between the outer check and acquiring the lock.
                    if (IsConnected())
                    {
                        m_service.Dispose();
                        m_service = null;
                        // Cleared together with the service so GetCompanies cannot return a list
                        // from a closed client.
                        m_companies = null;
                    }
                }
            }
        }

        public bool IsConnected()
        {
            return (m_service != null);
        }

        /// <summary>
        /// Returns the array cached during _Connect, never calling the server.
        /// </summary>
        public string[] GetCompanies()
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            return m_companies;
        }


        /// <summary>
        /// Returns a list of all pages available on the server.
        /// </summary>
        public string[] GetPages()
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            // Page operations are scoped to a company, so an empty name fails here before any
            // request is sent.
            if (string.IsNullOrEmpty(CompanyName))
                throw new Exception(Res.Connections.InvalidOrganization);

            return m_service.GetPages(CompanyName);
        }

        public IPageField[] GetPageFields(string page)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            if (string.IsNullOrEmpty(CompanyName))
                throw new Exception(Res.Connections.InvalidOrganization);

            // Each returned string describes one field and becomes one PageField in the same
            // order; an empty array gives an empty result.
            string[] columns = m_service.GetPageFields(CompanyName, page);

            int n = columns.Length;
            IPageField[] pfs = new IPageField[n];
            for (int i = 0; i < n; i++)
                pfs[i] = new PageField(columns[i]);

            return pfs;
        }

        /// <summary>
        /// Read from specified page with the given filter.
        /// </summary>
        public string[] ReadMultiple(string page, string filter, string bookmark, int size)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            if (string.IsNullOrEmpty(CompanyName))
                throw new Exception(Res.Connections.InvalidOrganization);

            // Page, filter, bookmark and size pass through unchanged, with the configured company
            // added first.
            return m_service.ReadMultiple(CompanyName, page, filter, bookmark, size);
        }

        /// <summary>
        /// Insert a batch of records into the page.
        /// </summary>
        public string[] CreateMultiple(string page, string[] data)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            if (string.IsNullOrEmpty(CompanyName))
                throw new Exception(Res.Connections.InvalidOrganization);

            return m_service.CreateMultiple(CompanyName, page, data);
        }

        /// <summary>
        /// Update a batch of records in the page.
        /// </summary>
        public string[] UpdateMultiple(string page, string[] data)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            if (string.IsNullOrEmpty(CompanyName))
                throw new Exception(Res.Connections.InvalidOrganization);

            return m_service.UpdateMultiple(CompanyName, page, data);
        }

        /// <summary>
        /// Delete a single record from the page.
        /// </summary>
        public bool Delete(string page, string key)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            if (string.IsNullOrEmpty(CompanyName))
                throw new Exception(Res.Connections.InvalidOrganization);

            return m_service.Delete(CompanyName, page, key);
        }

        #endregion

        #region Properties

        public string ServerHost
        {
            get { return m_serverHost; }
            set { m_serverHost = value; }
        }

        public string ServerUser
        {
            get { return m_serverUser; }
            set { m_serverUser = value; }
        }
        /// <summary>
        /// Read back only into the internal connection string, never into the returned one.
        /// </summary>
        public string ServerPassword
        {
            set { m_serverPwd = value; }
            get { return m_serverPwd; }
        }

        public string CompanyName
        {
            get { return m_companyName; }
            set { m_companyName = value; }
        }

        public int ServerTimeout
        {
            get { return m_serverTimeout; }
            set { m_serverTimeout = value; }
        }

        public string InstanceName
        {
            get { return m_instanceName; }
            set
            {
                // Null or empty falls back to the default, so the URL never gets an empty segment:
                // setting "" yields a path ending "/DynamicsNAV/WS".
                m_instanceName = value;
                if (string.IsNullOrEmpty(m_instanceName))
                    m_instanceName = Consts.DefaultInstanceName;
            }
        }

        public bool RetainSameConnection
        {
            get { return m_retainSameConnection; }
            set
            {
                m_retainSameConnection = value;
                // Calling Close here means switching to false releases an open client at once,
                // while switching to true leaves it open because Close then does nothing.
                Close();
            }
        }

        public bool Compression
        {
            get { return m_compression; }
            set { m_compression = value; }
        }

        public bool ConnectionSharing
        {
            get { return m_connectionSharing; }
            set { m_connectionSharing = value; }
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
            set
            {
                // Null is stored as empty so that _Construct's IsNullOrEmpty check selects the
                // else branch instead of parsing.
                m_connectionString = value;
                if (m_connectionString == null)
                    m_connectionString = string.Empty;

                // With a non-empty string every property is parsed from it. With an empty one the
                // else branch runs with all-default arguments, so each property keeps its current
                // value, as traced in _Construct.
                _Construct(
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    Consts.DefaultServerTimeout,
                    Consts.DefaultInstanceName,
                    true,
                    false,
                    false,
                    string.Empty,
                    Consts.DefaultProxyPort,
                    string.Empty,
                    string.Empty
                    );
            }
            get
            {
                // Booleans and ints are concatenated in their default text form, for example
                // "RetainSameConnection=True;", which is text Convert.ToBoolean and
                // Convert.ToInt32 accept when _Construct reads it back.
                string connectionString = string.Concat(
                    "ServerHost=", ServerHost, ";",
                    "ServerUser=", ServerUser, ";",
                    "CompanyName=", CompanyName, ";",
                    "ServerTimeout=", ServerTimeout, ";"
                    );

                connectionString += "InstanceName=" + InstanceName + ";";

                connectionString = string.Concat(
                    connectionString,
                    "RetainSameConnection=", RetainSameConnection, ";",
                    "Compression=", Compression, ";",
                    "ConnectionSharing=", ConnectionSharing, ";");

                connectionString = string.Concat(
                    connectionString,
                    "ProxyHost=", ProxyHost, ";",
                    "ProxyPort=", ProxyPort, ";",
                    "ProxyUser=", ProxyUser, ";");

                // The field gets the full string including both passwords, while the value
                // returned to the caller stops after ProxyUser.
                m_connectionString = connectionString +
                    "ServerPassword=" + ServerPassword + ";" +
                    "ProxyPassword=" + ProxyPassword + ";";

                return connectionString;
            }

        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Sets every property either from m_connectionString or from the arguments, through the
        /// property setters, so the InstanceName fallback and RetainSameConnection's Close run here
        /// as well.
        /// </summary>
        private void _Construct(
            string serverHost,
            string serverUser,
            string serverPwd,
            string compName,
            int serverTimeout,
            string instanceName,
            bool retainSameConnection,
            bool compression,
            bool connectionSharing,
            string proxyHost,
            int proxyPort,
            string proxyUser,
            string proxyPwd
            )
        {
            // use connection string value if initialized
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                // Each key is looked up in the stored string, with the current property value
                // passed alongside it.
                ServerHost = Utils.GetParameter(m_connectionString, "ServerHost", ServerHost);
                ServerUser = Utils.GetParameter(m_connectionString, "ServerUser", ServerUser);
                ServerPassword = Utils.GetParameter(m_connectionString, "ServerPassword", ServerPassword);
                CompanyName = Utils.GetParameter(m_connectionString, "CompanyName", CompanyName);
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));
                InstanceName = Utils.GetParameter(m_connectionString, "InstanceName", InstanceName);
                // Assigning through the setter calls Close, so parsing a string with
                // RetainSameConnection=False releases an open client.
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
                Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "Compression", Compression));
                ConnectionSharing = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ConnectionSharing", ConnectionSharing));
                ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
                ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
                ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
                ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
            }
            else
            {
                // An argument replaces the property only when it differs from its default; empty
                // strings, 100, the default instance name, port 0 and the default booleans keep
                // the current values.
                ServerHost = string.IsNullOrEmpty(serverHost) ? ServerHost : serverHost;
                ServerUser = string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
                ServerPassword = string.IsNullOrEmpty(serverPwd) ? ServerPassword : serverPwd;
                CompanyName = string.IsNullOrEmpty(compName) ? CompanyName : compName;
                ServerTimeout = serverTimeout == Consts.DefaultServerTimeout ? ServerTimeout : serverTimeout;

                InstanceName = instanceName == Consts.DefaultInstanceName ? InstanceName : instanceName;
                // Only false takes effect here: a true argument keeps the current value, so this
                // branch can turn retention off but never on.
                RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
                // Only true takes effect, so this branch can enable Compression but never disable
                // it; the same holds for ConnectionSharing below.
                Compression = !compression ? Compression : compression;
                ConnectionSharing = !connectionSharing ? ConnectionSharing : connectionSharing;
                ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
                ProxyPort = proxyPort == Consts.DefaultProxyPort ? ProxyPort : proxyPort;
                ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
                ProxyPassword = string.IsNullOrEmpty(proxyPwd) ? ProxyPassword : proxyPwd;
            }
        }

        /// <summary>
        /// ServerHost is the only required setting; on failure the message is passed back through
        /// the ref parameter and the method returns false.
        /// </summary>
        private bool _Validate(ref string message)
        {
            bool returnValue = false;
            if (string.IsNullOrEmpty(ServerHost))
            {
                message = Res.Connections.InvalidServerHost;
                return returnValue;
            }
            returnValue = true;
            return returnValue;
        }

        private string _GetUrl(string host)
        {
            string returnValue = host;
            if (!returnValue.StartsWith("http"))
                returnValue = "http://" + returnValue;

            returnValue += string.Format("/{0}/WS", InstanceName);

            return returnValue;
        }

        /// <summary>
        /// Configures a fresh client step by step and returns it only after a successful company
        /// fetch.
        /// </summary>
        private NavService _Connect()
        {
            NavService service = null;

            string message = string.Empty;
            if (!_Validate(ref message))
                throw new Exception(message);

            //
            // Create object
            //

            if (Compression)
            {
                // Chosen when Compression is on, so responses are decompressed and requests go
                // through the gzip wrapper.
                service = new GzipService();
            }
            else
            {
                service = new NavService();
            }

            service.UserAgent = Res.Common.LibraryTitle;
            // The property holds seconds and the client expects milliseconds, so 30 becomes 30000.
            service.Timeout = ServerTimeout * 1000;
            // Sends the Authorization header with later requests rather than waiting for a
            // challenge each time.
            service.PreAuthenticate = true;

            //
            // Service URL
            //

            service.Url = _GetUrl(ServerHost);

            //
            // Credentials
            //

            if (!string.IsNullOrEmpty(ServerUser))
            {
                string user = ServerUser;
                // The domain is split out of the user name, and user may be rewritten through ref,
                // before the credential is built with the server password.
                string domain = Utils.GetDomainFromUser(ref user);
                service.Credentials = new NetworkCredential(user, ServerPassword, domain);
            }

            //
            // Connection sharing
            //

            service.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;
            // Shared authenticated connections are pooled under one fixed group name, so every
            // connection built with sharing on uses the same group.
            if (ConnectionSharing)
            {
                service.ConnectionGroupName = "default";
            }

            //
            // Proxy
            //

            if (!string.IsNullOrEmpty(ProxyHost))
            {
                WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);

                if (string.IsNullOrEmpty(ProxyUser))
                {
                    // With no proxy user, the proxy is authenticated with the process's default
                    // credentials.
                    proxy.UseDefaultCredentials = true;
                }
                else
                {
                    // Proxy credentials carry no domain, unlike the server credentials built
                    // above.
                    proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
                }

                service.Proxy = proxy;
            }

            try
            {
                // The company fetch is the first real request, so it also checks reachability and
                // credentials; its result feeds GetCompanies.
                m_companies = service.GetCompanies();
            }
            catch
            {
                // Disposes the half-built client before rethrowing, so a failed connect leaves
                // neither an open client nor an assigned m_service.
                service.Dispose();
                throw;
            }

            return service;
        }

        #endregion

        #region GzipService class

        /// <summary>
        /// Variant client used when Compression is on, adding decompression and wrapped requests to
        /// NavService.
        /// </summary>
        private class GzipService : NavService
        {
            public GzipService()
                : base()
            {
                // Lets the client accept compressed responses and decode them.
                EnableDecompression = true;
            }

            protected override WebRequest GetWebRequest(Uri uri)
            {
                // Wraps each request built by the base class in a GzipWebRequest.
                return new GzipWebRequest(base.GetWebRequest(uri));
            }
        }

        #endregion
    }
}
