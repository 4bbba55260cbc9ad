/*
 * Holds the settings of one SugarCRM SOAP web-service session, and opens and closes that session.
 * Settings arrive either one by one through properties, or together as a semicolon-separated
 * connection string that _Construct parses back into the fields. Connect lazily builds a service
 * client, optionally gzip-enabled and optionally routed through a proxy. It logs in with the MD5
 * digest of the password and keeps the session id, and later calls reuse the client under a lock.
 * Close logs out and drops the client only when RetainSameConnection is false, and setting that
 * flag runs Close. A static helper maps field type names to SSIS column types.
 */
using System;
using System.Web.Services.Protocols;
using System.Security.Cryptography;
using System.Net;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Wrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SugarCrm
{
    internal class Connection : IDisposable, SqlServer.SSIS.ISugarCrmConnection
    {
        public class Consts
        {
            /// <summary>
            /// In seconds; _Connect multiplies by 1000 for the client's millisecond timeout, so 100
            /// gives 100000 ms. The parameter path of _Construct also treats this value as "not
            /// given".
            /// </summary>
            public const int DefaultServerTimeout = 100;
            /// <summary>
            /// Zero also means "not given" in the parameter path of _Construct.
            /// </summary>
            public const int DefaultProxyPort = 0;
            /// <summary>
            /// Length given to every field type that GetDtsTypeFromField does not recognise; those
            /// fields become DT_WSTR.
            /// </summary>
            public const int DefaultStringColumnLen = 250;
        }

        /// <summary>
        /// Client variant used when Compression is on: response decompression is enabled and each
        /// request is wrapped in a GzipWebRequest.
        /// </summary>
        private class GzipService : Service.SugarCrmService
        {
            public GzipService()
            {
                EnableDecompression = true;
            }
            protected override WebRequest GetWebRequest(Uri uri)
            {
                return new SqlServer.SSIS.GzipWebRequest(base.GetWebRequest(uri));
            }
        }

        /// <summary>
        /// Last full settings text, including passwords once the ConnectionString getter has run;
        /// internal so the manager can copy it.
        /// </summary>
        internal string m_connectionString = String.Empty;

        private string m_serverHost = String.Empty;
        private string m_serverUser = String.Empty;
        private string m_serverPwd = String.Empty;
        private int m_serverTimeout = Consts.DefaultServerTimeout;
        /// <summary>
        /// True by default, so Close does nothing until retention is switched off.
        /// </summary>
        private bool m_retainSameConnection = true;
        private bool m_compression = false;
        private string m_proxyHost = String.Empty;
        private int m_proxyPort = Consts.DefaultProxyPort;
        private string m_proxyUser = String.Empty;
        private string m_proxyPwd = String.Empty;

        /// <summary>
        /// Set by a successful login in _Connect, sent with logout in Close, then cleared.
        /// </summary>
        private string m_sessionId = String.Empty;

        /// <summary>
        /// Null means not connected; IsConnected tests only this field.
        /// </summary>
        private Service.SugarCrmService m_service;

        public Connection()
        {
        }

        public void Dispose()
        {
            // Close honours RetainSameConnection, so with retention on, disposal leaves the
            // session logged in.
            if (IsConnected())
                Close();
        }

        public object Connect()
        {
            // The lock ensures that concurrent first calls create and log in only one client.
            lock (this)
            {
                if (!IsConnected())
                    m_service = _Connect();
                return m_service;
            }
        }

        public void Close()
        {
            // With retention on, nothing is closed; the flag is read outside the lock.
            if (!RetainSameConnection)
                lock (this)
                {
                    if (IsConnected())
                    {
                        m_service.logout(m_sessionId);
                        m_sessionId = string.Empty;

                        m_service.Dispose();
                        m_service = null;
                    }
                }
        }

        public bool IsConnected()
        {
            return null != m_service;
        }

        public string GetSessionId()
        {
            return m_sessionId;
        }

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

        public string ServerPassword
        {
            get { return m_serverPwd; }
            set { m_serverPwd = value; }
        }

        public int ServerTimeout
        {
            get { return m_serverTimeout; }
            set { m_serverTimeout = value; }
        }

        public bool RetainSameConnection
        {
            get { return m_retainSameConnection; }
            set
            {
                // The value is stored first so that Close sees it: setting false logs out an open
                // session, while setting true leaves it open.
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
            get
            {
                // Passwords are left out of the returned text but appended to m_connectionString,
                // so this getter has a side effect that the manager relies on to copy full
                // settings. Booleans appear as True or False.
                string connectionString =
                    "ServerHost=" + ServerHost + ";"
                    + "ServerUser=" + ServerUser + ";"
                    + "ServerTimeout=" + ServerTimeout + ";"
                    + "RetainSameConnection=" + RetainSameConnection + ";"
                    + "Compression=" + Compression + ";"
                    + "ProxyHost=" + ProxyHost + ";"
                    + "ProxyPort=" + ProxyPort + ";"
                    + "ProxyUser=" + ProxyUser + ";";

                m_connectionString = connectionString
                    + "ServerPassword=" + ServerPassword + ";"
                    + "ProxyPassword=" + ProxyPassword + ";";

                return connectionString;
            }
            set
            {
                // Null is treated as an empty string.
                m_connectionString = value;

                if (null == m_connectionString)
                    m_connectionString = string.Empty;

                // Every argument is the marker that the parameter path treats as unchanged, so an
                // empty string keeps all current settings, while a non-empty one is parsed.
                _Construct(
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    Consts.DefaultServerTimeout,
                    true,
                    false,
                    string.Empty,
                    Consts.DefaultProxyPort,
                    string.Empty,
                    string.Empty);
            }
        }

        private void _Construct(
            string serverHost,
            string serverUser,
            string serverPwd,
            int serverTimeout,
            bool retainSameConnection,
            bool compression,
            string proxyHost,
            int proxyPort,
            string proxyUser,
            string proxyPwd)
        {
            // Each key falls back to the current property value passed as the third argument.
            // Setting RetainSameConnection here can close an open session through its setter.
            if (!String.IsNullOrEmpty(m_connectionString))
            {
                // connection string constructor
                ServerHost = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ServerHost", ServerHost);
                ServerUser = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ServerUser", ServerUser);
                ServerPassword = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ServerPassword", ServerPassword);
                ServerTimeout = Convert.ToInt32(SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));
                RetainSameConnection = Convert.ToBoolean(SqlServer.SSIS.Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
                Compression = Convert.ToBoolean(SqlServer.SSIS.Utils.GetParameter(m_connectionString, "Compression", Compression));
                ProxyHost = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
                ProxyPort = Convert.ToInt32(SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
                ProxyUser = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
                ProxyPassword = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
            }
            else
            {
                // parameter constructor
                ServerHost = String.IsNullOrEmpty(serverHost) ? ServerHost : serverHost;
                ServerUser = String.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
                ServerPassword = String.IsNullOrEmpty(serverPwd) ? ServerPassword : serverPwd;
                ServerTimeout = serverTimeout == Consts.DefaultServerTimeout ? ServerTimeout : serverTimeout;
                // Only false is applied; true keeps the current flag.
                RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
                Compression = !compression ? Compression : compression;
                ProxyHost = String.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
                ProxyPort = proxyPort == Consts.DefaultProxyPort ? ProxyPort : proxyPort;
                ProxyUser = String.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
                ProxyPassword = String.IsNullOrEmpty(proxyPwd) ? ProxyPassword : proxyPwd;
            }
        }

        /// <summary>
        /// Checks host, then user, then password, and reports only the first missing one in
        /// message.
        /// </summary>
        private bool _Validate(ref string message)
        {
            bool res = false;

            if (string.IsNullOrEmpty(ServerHost))
                message = Res.Connections.InvalidServerHost;
            else if (string.IsNullOrEmpty(ServerUser))
                message = Res.Connections.InvalidServerUser;
            else if (string.IsNullOrEmpty(ServerPassword))
                message = Res.Connections.InvalidServerPwd;
            else
                res = true;

            return res;
        }

        private string _GetUrl(string host)
        {
            string res = host;

            if (!res.StartsWith("http"))
                res = "http://" + res;

            if (!res.EndsWith(@"/service/v2_1/soap.php"))
                res += @"/service/v2_1/soap.php";

            return res;
        }

        private string _computeMD5(string plainText)
        {
            // Instantiate an MD5 object.
            MD5 md5 = MD5.Create();

            // Convert the text to bytes.
            byte[] plainTextBytes = Encoding.ASCII.GetBytes(plainText);

            // Calculate the hash.
            byte[] texthashedBytes = md5.ComputeHash(plainTextBytes);

            // Convert back to hex string.
            int iLen = texthashedBytes.Length;
            // The 16-byte MD5 hash becomes 32 uppercase hex digits; the builder grows beyond its
            // initial capacity of 16 as needed.
            StringBuilder sb = new StringBuilder(iLen);
            for (int i = 0; i < iLen; i++)
            {
                // Convert each byte back to hex string.
                sb.Append(texthashedBytes[i].ToString("X2"));
            }
            // Return the hashed string.
            return sb.ToString();
        }

        /// <summary>
        /// Maps a SugarCRM field type name, matched case-insensitively, to SSIS column metadata.
        /// All outputs start as DT_WSTR with zeros; for example, "Currency" becomes DT_NUMERIC with
        /// precision 18 and scale 8, and an unlisted name such as "varchar" stays DT_WSTR with
        /// length 250.
        /// </summary>
        internal static void GetDtsTypeFromField(
            Service.field field,
            out Wrapper.DataType DtsType,
            out int Length,
            out int Precision,
            out int Scale,
            out int CodePage)
        {
            DtsType = Wrapper.DataType.DT_WSTR;
            Length = 0;
            Precision = 0;
            Scale = 0;
            CodePage = 0;


            switch (field.type.ToLower())
            {
                case "bool":
                    DtsType = Wrapper.DataType.DT_BOOL;
                    break;
                case "date":
                    DtsType = Wrapper.DataType.DT_DBDATE;
                    break;
                case "datetime":
                    DtsType = Wrapper.DataType.DT_DBTIMESTAMP;
                    break;
                case "int":
                    DtsType = Wrapper.DataType.DT_I4;
                    break;
                case "decimal":
                case "float":
                case "currency":
                    DtsType = Wrapper.DataType.DT_NUMERIC;
                    Precision = 18;
                    Scale = 8;
                    break;
                case "id":
                    DtsType = Wrapper.DataType.DT_GUID;
                    break;
                default:
                    Length = Consts.DefaultStringColumnLen;
                    break;
            }
        }

        private Service.SugarCrmService _Connect()
        {
            Service.SugarCrmService res = null;

            string message = string.Empty;
            // Validation runs before any client is built, so a missing host, user or password
            // throws with the matching resource message.
            if (!_Validate(ref message))
                throw new Exception(message);

            if (Compression)
            {
                res = new GzipService();
            }
            else
            {
                res = new Service.SugarCrmService();
            }
            res.UserAgent = Res.Common.LibraryTitle;
            // ServerTimeout is in seconds, and the client expects milliseconds.
            res.Timeout = ServerTimeout * 1000;
            res.Url = _GetUrl(ServerHost);

            if (!string.IsNullOrEmpty(ProxyHost))
            {
                WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
                // Without a proxy user, the process's default credentials are sent to the proxy;
                // otherwise ProxyUser and ProxyPassword are used.
                if (string.IsNullOrEmpty(ProxyUser))
                    proxy.UseDefaultCredentials = true;
                else
                    proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
                res.Proxy = proxy;
            }

            try
            {
                Service.user_auth user_auth = new Service.user_auth();
                user_auth.user_name = ServerUser;
                // The password is sent as its uppercase MD5 hex digest, not as plain text.
                user_auth.password = _computeMD5(ServerPassword);
                Service.entry_value result = res.login(user_auth, Res.Common.LibraryTitle, new Service.name_value[] { });
                // The id from the login result is the one Close later passes to logout.
                m_sessionId = result.id;
            }
            catch (Exception)
            {
                // A failed login disposes the client and rethrows; because Connect assigns
                // m_service only after a normal return, the connection stays unconnected.
                res.Dispose();
                throw;
            }

            return res;
        }
    }
}
