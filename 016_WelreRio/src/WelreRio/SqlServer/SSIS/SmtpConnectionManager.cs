/*
 * Provides an SSIS connection manager that sends mail over SMTP through the Rebex client.
 * SmtpConnectionManager wraps a single SmtpConnection that holds every setting, and its properties
 * forward to that object. Its XML persistence stores the public connection string separately from
 * the user and passwords. AcquireConnection returns either that shared object or a copy rebuilt
 * from its full settings string. SmtpConnection.Connect validates the settings and builds a
 * logged-in Rebex Smtp client, taking an OAuth path that gets an access token through a REST token
 * connection. Before each send, SendMail and SendStream reconnect if that token has expired.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Xml;
using RC = Rebex;
using RN = Rebex.Net;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class with SSIS as a connection type and points the designer at a separate UI
    /// assembly. The manager itself keeps no settings; every value lives in m_connection.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), DtsConnection(ConnectionType = "SMTP+", LocalizationType = typeof(SmtpConnectionManager), ConnectionContact = "WELRERIO LLC", IconResource = "Connections.Smtp.ico", UITypeName = "WelreRio.SqlServer.SSIS.SmtpConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    public class SmtpConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// The one settings holder that is shared across the manager's properties, its persistence,
        /// and AcquireConnection. When RetainSameConnection is true, this same object is also the
        /// connection handed to callers.
        /// </summary>
        SmtpConnection m_connection = new SmtpConnection();

        public SmtpConnectionManager()
        {
        }

        #region IDTSComponentPersist Members

        /// <summary>
        /// Restores the state written by SaveToXML. The public settings come from an attribute, and
        /// the credentials come from separate entries read through Utils.LoadPassword. The
        /// credentials are applied after ConnectionString, because assigning ConnectionString
        /// re-reads every property from the string.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Rejects XML whose root element name differs from the one SaveToXML writes, so
            // foreign data is not parsed as SMTP settings.
            if (rootElement.Name != af.S.A.bme(1616505711))
                throw new Exception(Res.Connections.SmtpInvalidDataNode);

            ConnectionString = rootElement.GetAttribute(af.S.A.bme(1616505671), string.Empty);

            // The user is overwritten only when a non-empty value was stored, so an empty entry
            // keeps whatever the connection string parse left.
            string user = Utils.LoadPassword(rootElement, af.S.A.bme(1616465806));
            if (!string.IsNullOrEmpty(user))
                m_connection.ServerUser = user;
            // Both passwords are assigned unconditionally, so a missing entry replaces any current
            // password with whatever LoadPassword returns.
            m_connection.ServerPassword = Utils.LoadPassword(rootElement, af.S.A.bme(1616463115));
            m_connection.ProxyPassword = Utils.LoadPassword(rootElement, af.S.A.bme(1616464091));
        }

        /// <summary>
        /// Writes one element holding the public ConnectionString as an attribute. That string
        /// omits ServerUser, ServerPassword and ProxyPassword, so these three are written
        /// separately through Utils.SavePassword.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement connectionNode = doc.CreateElement(string.Empty, af.S.A.bme(1616505711), string.Empty);
            doc.AppendChild(connectionNode);

            XmlAttribute attribute;
            attribute = doc.CreateAttribute(af.S.A.bme(1616505671));
            attribute.Value = ConnectionString;
            connectionNode.Attributes.Append(attribute);

            // These keys match the ones LoadFromXML reads, so the two methods must change
            // together.
            Utils.SavePassword(connectionNode, af.S.A.bme(1616465806), m_connection.ServerUser);
            Utils.SavePassword(connectionNode, af.S.A.bme(1616463115), m_connection.ServerPassword);
            Utils.SavePassword(connectionNode, af.S.A.bme(1616464091), m_connection.ProxyPassword);
        }

        #endregion

        /// <summary>
        /// Checks the license, then decides which object the caller receives. If
        /// RetainSameConnection is true, every caller shares m_connection. Otherwise each call gets
        /// a fresh SmtpConnection, which the caller connects and later passes to ReleaseConnection.
        /// </summary>
        public override object AcquireConnection(object txn)
        {
            License.Check(Res.Connections.SmtpDisplayName, null);

            // The shared instance is the default result and is kept only when RetainSameConnection
            // is true.
            SmtpConnection connection = m_connection;
            if (!RetainSameConnection)
            {
                connection = new SmtpConnection();
                // The getter is read only for its side effect: it rebuilds m_connectionString,
                // which includes the user and both passwords that the returned string leaves out.
                _ = m_connection.ConnectionString;
                // Assigning the full string makes the new object's setter parse every setting,
                // including the escaped user, from it. The two passwords are then set directly
                // from the source object.
                connection.ConnectionString = m_connection.m_connectionString;
                connection.ServerPassword = m_connection.ServerPassword;
                connection.ProxyPassword = m_connection.ProxyPassword;
            }

            return connection;
        }

        /// <summary>
        /// Disposes whatever AcquireConnection returned. For the shared instance, Dispose clears
        /// m_smtp, so a later Connect builds and logs in a new client.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            (connection as IDisposable)?.Dispose();
        }

        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.SmtpConnectionDescription; }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.SmtpDisplayName; }
        }

        /// <summary>
        /// Reads and writes go through SmtpConnection.ConnectionString. Reading returns the string
        /// without user or passwords, and writing re-parses all settings.
        /// </summary>
        public override string ConnectionString
        {
            get { return m_connection.ConnectionString; }
            set { m_connection.ConnectionString = value; }
        }

        public ConnectionTypes ConnectionType { get => m_connection.ConnectionType; set => m_connection.ConnectionType = value; }

        public string ServerHost { get => m_connection.ServerHost; set => m_connection.ServerHost = value; }

        public int ServerPort { get => m_connection.ServerPort; set => m_connection.ServerPort = value; }

        public string TokenStoreType { get => m_connection.TokenStoreType; set => m_connection.TokenStoreType = value; }

        /// <summary>
        /// Write-only credential property: the designer can set it but never reads it back.
        /// ServerPassword and ProxyPassword follow the same pattern.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerUser { set => m_connection.ServerUser = value; }

        public string TokenId { get => m_connection.TokenId; set => m_connection.TokenId = value; }

        [PasswordPropertyText(true)]
        public string ServerPassword { set => m_connection.ServerPassword = value; }

        public int ServerTimeout { get => m_connection.ServerTimeout; set => m_connection.ServerTimeout = value; }

        public AuthenticationTypes AuthenticationType { get => m_connection.AuthenticationType; set => m_connection.AuthenticationType = value; }

        public string LogFile { get => m_connection.LogFile; set => m_connection.LogFile = value; }

        /// <summary>
        /// Controls whether AcquireConnection shares m_connection or hands out copies. The value is
        /// stored on the connection so it survives in the connection string.
        /// </summary>
        public bool RetainSameConnection { get => m_connection.RetainSameConnection; set => m_connection.RetainSameConnection = value; }

        public string ProxyHost { get => m_connection.ProxyHost; set => m_connection.ProxyHost = value; }

        public int ProxyPort { get => m_connection.ProxyPort; set => m_connection.ProxyPort = value; }

        public string ProxyUser { get => m_connection.ProxyUser; set => m_connection.ProxyUser = value; }

        [PasswordPropertyText(true)]
        public string ProxyPassword { set => m_connection.ProxyPassword = value; }

        /// <summary>
        /// The enum names are written into and parsed back from the connection string with
        /// Enum.Parse, so renaming a member breaks saved packages. In m_GetClient, both Explicit
        /// values map to SslMode.Explicit and both Implicit values map to SslMode.Implicit.
        /// </summary>
        public enum ConnectionTypes
        {
            Unsecure,
            ExplicitSSL,
            ImplicitSSL,
            ExplicitTLS,
            ImplicitTLS
        }

        /// <summary>
        /// The names are persisted the same way as ConnectionTypes. GoogleOAuth2 and
        /// MicrosoftOAuth2 both map to Rebex OAuth20 but take different routes to find the sender's
        /// email.
        /// </summary>
        public enum AuthenticationTypes
        {
            Auto,
            Plain,
            DigestMD5,
            CramMD5,
            Login,
            Ntlm,
            GssApi,
            NoAuthentication,
            GoogleOAuth2,
            MicrosoftOAuth2
        }
    }

    /// <summary>
    /// Holds the SMTP settings, builds a Rebex Smtp client from them on Connect, and sends through
    /// it. Of the IMailClient members it supports only sending, and the client lives in m_smtp
    /// until Dispose.
    /// </summary>
    internal sealed class SmtpConnection : BaseConnection, IMailClient, ISmtpConnection
    {
        static class Consts
        {
            /// <summary>
            /// Expressed in seconds: m_GetClient multiplies it by 1000, so 100 becomes a 100000 ms
            /// client timeout. It also serves as the "unchanged" marker for the timeout in
            /// SetConnection.
            /// </summary>
            public const int DefaultServerTimeout = 100;
            /// <summary>
            /// Zero works as an "unchanged" marker for the proxy port in SetConnection.
            /// </summary>
            public const int DefaultProxyPort = 0;
        }

        /// <summary>
        /// Full settings string including the user and both passwords. The ConnectionString getter
        /// refreshes it, and the setter assigns it and parses it. AcquireConnection reads it
        /// directly to copy a connection.
        /// </summary>
        internal string m_connectionString = string.Empty;
        /// <summary>
        /// Starts as ExplicitSSL. Because the ConnectionString setter passes Unsecure as its "keep
        /// current" marker, assigning an empty string leaves this value at ExplicitSSL.
        /// </summary>
        private SmtpConnectionManager.ConnectionTypes connectionType = SmtpConnectionManager.ConnectionTypes.ExplicitSSL;
        private string serverHost = string.Empty;
        /// <summary>
        /// Port 25 is both the initial value and the "keep current" marker in SetConnection.
        /// </summary>
        private int serverPort = 25;
        private string tokenStoreType = string.Empty;
        private string serverUser = string.Empty;
        private string tokenId = string.Empty;
        private string serverPassword = string.Empty;
        private int serverTimeout = Consts.DefaultServerTimeout;
        private SmtpConnectionManager.AuthenticationTypes authenticationType = SmtpConnectionManager.AuthenticationTypes.Auto;
        private string logFile = string.Empty;
        private bool pipelining = true;
        private bool chunking = true;
        private string proxyHost = string.Empty;
        private int proxyPort = Consts.DefaultProxyPort;
        private string proxyUser = string.Empty;
        private string proxyPassword = string.Empty;
        /// <summary>
        /// Non-null exactly while connected; IsConnected tests this field alone.
        /// </summary>
        private RN.Smtp m_smtp;
        /// <summary>
        /// Created only on the OAuth login path. It supplies the access token, and m_RefreshToken
        /// reads the token's expiry from it.
        /// </summary>
        private WelreRio.Rest.Connection m_tokenConnection;

        public SmtpConnection()
        {
        }

        #region IMailClient Members
        /// <summary>
        /// Sending is the only supported operation, so this and every other read, move, delete and
        /// folder member throw NotSupportedException.
        /// </summary>
        public void GetMail(IMailInfo mailAddress, string fileOut)
        {
            throw new NotSupportedException();
        }

        public object GetMailStream(IMailInfo mailAddress)
        {
            throw new NotSupportedException();
        }

        public void DeleteMail(IMailInfo mailAddress)
        {
            throw new NotSupportedException();
        }

        public IMailInfo[] GetMails(string folderName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Requires a prior Connect; otherwise it throws with the not-connected message. The token
        /// is refreshed first, so that a reconnect can replace m_smtp before the send uses it.
        /// </summary>
        public void SendMail(string fileIn)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            m_RefreshToken();
            m_smtp.Send(fileIn);
        }

        /// <summary>
        /// Same order as SendMail. The argument must be a System.IO.Stream, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public void SendStream(object streamIn)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            m_RefreshToken();
            m_smtp.Send((System.IO.Stream)streamIn);
        }

        public void CopyMail(IMailInfo mailAddress, string folderName)
        {
            throw new NotSupportedException();
        }

        public void MoveMail(IMailInfo mailAddress, string folderName)
        {
            throw new NotSupportedException();
        }

        public void CreateFolder(string folderName)
        {
            throw new NotSupportedException();
        }

        public void DeleteFolder(string folderName)
        {
            throw new NotSupportedException();
        }

        public string[] GetFolders(string folderName)
        {
            throw new NotSupportedException();
        }

        public IMailInfo GetMailInfo(string folderName)
        {
            throw new NotSupportedException();
        }

        public void SetMailSeen(IMailInfo mailAddress, bool seen)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region IConnection Members

        /// <summary>
        /// Builds a client only when none exists, so repeated calls reuse the open session. It
        /// returns this so callers can treat the connection itself as the acquired object. The lock
        /// serialises it with Dispose and with token refresh.
        /// </summary>
        public override object Connect()
        {
            lock (this)
            {
                if (!IsConnected())
                    m_smtp = m_GetClient();

                return this;
            }
        }

        /// <summary>
        /// Releases the Rebex client and then its file log writer, clearing both references so
        /// IsConnected turns false. It then closes any OAuth token connection. The object can be
        /// connected again afterwards.
        /// </summary>
        public override void Dispose()
        {
            lock (this)
            {
                if (IsConnected())
                {
                    m_smtp.Dispose();
                    if (m_smtp.LogWriter != null)
                    {
                        ((IDisposable)m_smtp.LogWriter).Dispose();
                        m_smtp.LogWriter = null;
                    }
                    m_smtp = null;
                }

                if (m_tokenConnection != null)
                {
                    m_tokenConnection.Close();
                    m_tokenConnection = null;
                }
            }
        }

        /// <summary>
        /// Reports whether a client object exists, not whether the server session is still alive.
        /// </summary>
        public bool IsConnected()
        {
            return m_smtp != null;
        }
        #endregion

        #region ISmtpConnection Members

        /// <summary>
        /// Explicit int views of the enums. Any int is stored without a range check, and an
        /// undefined value makes m_GetClient throw in its default branch.
        /// </summary>
        int ISmtpConnection.ConnectionType { get => (int)connectionType; set => connectionType = (SmtpConnectionManager.ConnectionTypes)value; }
        int ISmtpConnection.AuthenticationType { get => (int)authenticationType; set => authenticationType = (SmtpConnectionManager.AuthenticationTypes)value; }

        /// <summary>
        /// Getter and setter form a round trip with SetConnection. The getter returns the settings
        /// without secrets and stores the full version in m_connectionString. The setter stores the
        /// given string and re-reads each setting from it.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // Concatenates each key marker with its property value. Enums and booleans are
                // written as their names, which SetConnection later reads with Enum.Parse and
                // Convert.ToBoolean.
                var cs =
                    $"{af.S.A.bme(1616382211)}{ConnectionType}" +
                    $"{af.S.A.bme(1616462951)}{ServerHost}" +
                    $"{af.S.A.bme(1616450389)}{ServerPort}" +
                    $"{af.S.A.bme(1616500869)}{TokenStoreType}" +
                    $"{af.S.A.bme(1616446366)}{TokenId}" +
                    $"{af.S.A.bme(1616462880)}{ServerTimeout}{af.S.A.bme(1616465737)}" +
                    $"{af.S.A.bme(1616450378)}{AuthenticationType}" +
                    $"{af.S.A.bme(1616382446)}{LogFile}" +
                    $"{af.S.A.bme(1616594487)}{Pipelining}" +
                    $"{af.S.A.bme(1616594468)}{Chunking}{af.S.A.bme(1616465737)}" +
                    $"{af.S.A.bme(1616465918)}{RetainSameConnection}{af.S.A.bme(1616465737)}" +
                    $"{af.S.A.bme(1616463027)}{ProxyHost}" +
                    $"{af.S.A.bme(1616463010)}{ProxyPort}" +
                    $"{af.S.A.bme(1616462992)}{ProxyUser}{af.S.A.bme(1616465737)}";
                // Appends ServerPassword, the user, and ProxyPassword only to the stored copy. In
                // the user, the value that closes each group is swapped for another so it cannot
                // end the entry early. SetConnection swaps it back.
                m_connectionString = cs +
                    $"{af.S.A.bme(1616462982)}{ServerPassword}" +
                    $"{af.S.A.bme(1616462932)}{ServerUser.Replace(af.S.A.bme(1616465737), af.S.A.bme(1616474461))}" +
                    $"{af.S.A.bme(1616463224)}{ProxyPassword}" +
                    $"{af.S.A.bme(1616465737)}";
                // Returning the version without secrets keeps the user and passwords out of the
                // visible connection string and the saved XML attribute.
                return cs;
            }
            // A null value is stored as empty. SetConnection then either parses the string or,
            // when it is empty, receives only marker defaults, so every property keeps its current
            // value.
            set
            {
                m_connectionString = value;
                if (m_connectionString == null)
                    m_connectionString = string.Empty;

                // Use default values to fill out connection.
                SetConnection(SmtpConnectionManager.ConnectionTypes.Unsecure,
                    string.Empty,
                    25,
                    string.Empty,
                    string.Empty,
                    Consts.DefaultServerTimeout,
                    SmtpConnectionManager.AuthenticationTypes.Auto,
                    string.Empty,
                    true, // RetainSameConnection
                    true, // Pipelining
                    true, // Chunking
                    string.Empty,
                    Consts.DefaultProxyPort,
                    string.Empty,
                    string.Empty);
            }
        }

        public SmtpConnectionManager.ConnectionTypes ConnectionType { get => connectionType; set => connectionType = value; }

        public string ServerHost { get => serverHost; set => serverHost = value; }

        public int ServerPort { get => serverPort; set => serverPort = value; }

        public string TokenStoreType { get => tokenStoreType; set => tokenStoreType = value; }

        public string ServerUser { get => serverUser; set => serverUser = value; }

        public string TokenId { get => tokenId; set => tokenId = value; }

        public string ServerPassword { get => serverPassword; set => serverPassword = value; }

        public int ServerTimeout { get => serverTimeout; set => serverTimeout = value; }

        public SmtpConnectionManager.AuthenticationTypes AuthenticationType { get => authenticationType; set => authenticationType = value; }

        public string LogFile { get => logFile; set => logFile = value; }

        public bool Pipelining { get => pipelining; set => pipelining = value; }

        public bool Chunking { get => chunking; set => chunking = value; }

        public string ProxyHost { get => proxyHost; set => proxyHost = value; }

        public int ProxyPort { get => proxyPort; set => proxyPort = value; }

        public string ProxyUser { get => proxyUser; set => proxyUser = value; }

        public string ProxyPassword { get => proxyPassword; set => proxyPassword = value; }

        /// <summary>
        /// Takes one of two branches. With a non-empty m_connectionString, it reads every property
        /// from that string and ignores the arguments. Otherwise each argument replaces the current
        /// value only when it differs from its marker default.
        /// </summary>
        private void SetConnection(SmtpConnectionManager.ConnectionTypes type,
            string host,
            int port,
            string user,
            string password,
            int timeout,
            SmtpConnectionManager.AuthenticationTypes auth,
            string logFile,
            bool retainConnection,
            bool pipelining,
            bool chunking,
            string proxyHost,
            int proxyPort,
            string proxyUser,
            string proxyPassword)
        {
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                // Enum.Parse throws for a name that matches no member, and Convert.ToInt32 or
                // Convert.ToBoolean throw for malformed numbers or flags. A bad string therefore
                // fails the whole assignment partway through.
                ConnectionType = (SmtpConnectionManager.ConnectionTypes)Enum.Parse(typeof(SmtpConnectionManager.ConnectionTypes), Utils.GetParameter(m_connectionString, af.S.A.bme(1616492629), (object)ConnectionType));
                ServerHost = Utils.GetParameter(m_connectionString, af.S.A.bme(1616463124), ServerHost);
                ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(1616450521), (object)ServerPort));
                TokenStoreType = Utils.GetParameter(m_connectionString, af.S.A.bme(1616501339), TokenStoreType);

                var su = Utils.GetParameter(m_connectionString, af.S.A.bme(1616465806), ServerUser);
                ServerUser = su.Replace(af.S.A.bme(1616474461), af.S.A.bme(1616465737));
                TokenId = Utils.GetParameter(m_connectionString, af.S.A.bme(1616460810), TokenId);
                ServerPassword = Utils.GetParameter(m_connectionString, af.S.A.bme(1616463115), ServerPassword);
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(1616463319), (object)ServerTimeout));
                AuthenticationType = (SmtpConnectionManager.AuthenticationTypes)Enum.Parse(typeof(SmtpConnectionManager.AuthenticationTypes), Utils.GetParameter(m_connectionString, af.S.A.bme(1616450504), (object)AuthenticationType));
                LogFile = Utils.GetParameter(m_connectionString, af.S.A.bme(1616501489), LogFile);
                Pipelining = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(1616594459), (object)Pipelining));
                Chunking = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(1616594442), (object)Chunking));
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(1616463894), (object)RetainSameConnection));
                ProxyHost = Utils.GetParameter(m_connectionString, af.S.A.bme(1616463462), ProxyHost);
                ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(1616463446), (object)ProxyPort));
                ProxyUser = Utils.GetParameter(m_connectionString, af.S.A.bme(1616464107), ProxyUser);
                ProxyPassword = Utils.GetParameter(m_connectionString, af.S.A.bme(1616464091), ProxyPassword);
            }
            else
            {
                // With the marker defaults, nothing changes. For example, port 25 keeps
                // ServerPort, while port 587 would set it. Unsecure, empty strings, Auto, a
                // timeout of 100 and a proxy port of 0 all keep the current value.
                ConnectionType = type == SmtpConnectionManager.ConnectionTypes.Unsecure ? ConnectionType : type;
                ServerHost = string.IsNullOrEmpty(host) ? ServerHost : host;
                ServerPort = port == 25 ? ServerPort : port;
                ServerUser = string.IsNullOrEmpty(user) ? ServerUser : user;
                ServerPassword = string.IsNullOrEmpty(password) ? ServerPassword : password;
                ServerTimeout = timeout == Consts.DefaultServerTimeout ? ServerTimeout : timeout;
                AuthenticationType = auth == SmtpConnectionManager.AuthenticationTypes.Auto ? AuthenticationType : auth;
                LogFile = string.IsNullOrEmpty(logFile) ? LogFile : logFile;
                // For booleans, true keeps the current value and false forces it off, so a caller
                // can only switch Pipelining, Chunking or RetainSameConnection off here.
                Pipelining = pipelining ? Pipelining : pipelining;
                Chunking = chunking ? Chunking : chunking;
                RetainSameConnection = retainConnection ? RetainSameConnection : retainConnection;
                ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
                ProxyPort = proxyPort == Consts.DefaultProxyPort ? ProxyPort : proxyPort;
                ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
                ProxyPassword = string.IsNullOrEmpty(proxyPassword) ? ProxyPassword : proxyPassword;
            }
        }
        #endregion

        #region implementation
        /// <summary>
        /// Returns true when a client may be built. Otherwise it returns false with error set to a
        /// resource message. Only the server host and the OAuth token settings are checked; port,
        /// timeout and credentials for other auth types are left to the server.
        /// </summary>
        private bool m_IsConnectionStringValid(ref string error)
        {
            var connected = false;
            if (string.IsNullOrEmpty(ServerHost))
                error = Res.Connections.InvalidServerHost;
            else if (AuthenticationType == SmtpConnectionManager.AuthenticationTypes.GoogleOAuth2 || AuthenticationType == SmtpConnectionManager.AuthenticationTypes.MicrosoftOAuth2)
            {
                // An OAuth mode needs a token store type, and only two store types are accepted.
                // Both reuse ServerUser as the token store location and ServerPassword as the
                // token password.
                if (string.IsNullOrEmpty(TokenStoreType))
                    error = Res.Connections.InvalidTokenStoreType;
                else if (TokenStoreType == af.S.A.bme(1616500768))
                {
                    // For the first store type, ServerUser holds the token file and ServerPassword
                    // its password.
                    if (string.IsNullOrEmpty(ServerUser))
                        error = Res.Connections.InvalidTokenFile;
                    else if (string.IsNullOrEmpty(ServerPassword))
                        error = Res.Connections.InvalidTokenPwd;
                    else
                        connected = true;
                }
                else if (TokenStoreType == af.S.A.bme(1616447768))
                {
                    // For the second store type, ServerUser holds a connection string, and TokenId
                    // selects the token, so all three must be non-empty.
                    if (string.IsNullOrEmpty(ServerUser))
                        error = Res.Connections.InvalidTokenConnectionString;
                    else if (string.IsNullOrEmpty(TokenId))
                        error = Res.Connections.InvalidTokenName;
                    else if (string.IsNullOrEmpty(ServerPassword))
                        error = Res.Connections.InvalidTokenPwd;
                    else
                        connected = true;
                }
                else
                    error = Res.Connections.InvalidTokenStoreType;
            }
            else
                connected = true;
            return connected;
        }

        /// <summary>
        /// Creates the Rebex client, applies the timeout, proxy, TLS and extension settings, then
        /// connects and logs in. The caller receives an open, authenticated client; on any failure,
        /// the client and its log writer are disposed before the exception is rethrown.
        /// </summary>
        private RN.Smtp m_GetClient()
        {
            var client = new RN.Smtp();

            var error = string.Empty;
            // Validation runs before any network work, so a missing host or token setting fails
            // with its specific message.
            if (!m_IsConnectionStringValid(ref error))
                throw new Exception(error);

            client.Timeout = ServerTimeout * 1000;

            /// Use proxy.
            ///
            if (!string.IsNullOrEmpty(ProxyHost))
            {
                // Proxy credentials are attached only when ProxyUser is set. The proxy always uses
                // HTTP CONNECT with Basic authentication.
                System.Net.NetworkCredential credentials = null;
                if (!string.IsNullOrEmpty(ProxyUser))
                    credentials = new System.Net.NetworkCredential(ProxyUser, ProxyPassword);

                client.Proxy = new RN.Proxy
                {
                    ProxyType = RN.ProxyType.HttpConnect,
                    AuthenticationMethod = RN.ProxyAuthentication.Basic,
                    Host = ProxyHost,
                    Port = ProxyPort,
                    Credentials = credentials
                };
            }

            RN.SslMode sslMode;
            RN.SmtpAuthentication smtpAuthentication;

            /// SSL Settings.
            ///
            sslMode = RN.SslMode.None;
            // Every secure mode allows TLS 1.0 through 1.3, and differs only in explicit or
            // implicit SSL mode. Unsecure keeps SslMode.None.
            switch (ConnectionType)
            {
                case SmtpConnectionManager.ConnectionTypes.ExplicitSSL:
                    client.Settings.SslAllowedVersions = RN.TlsVersion.TLS10 | RN.TlsVersion.TLS11 | RN.TlsVersion.TLS12 | RN.TlsVersion.TLS13;
                    sslMode = RN.SslMode.Explicit;
                    break;
                case SmtpConnectionManager.ConnectionTypes.ImplicitSSL:
                    client.Settings.SslAllowedVersions = RN.TlsVersion.TLS10 | RN.TlsVersion.TLS11 | RN.TlsVersion.TLS12 | RN.TlsVersion.TLS13;
                    sslMode = RN.SslMode.Implicit;
                    break;

                case SmtpConnectionManager.ConnectionTypes.ExplicitTLS:
                    client.Settings.SslAllowedVersions = RN.TlsVersion.TLS10 | RN.TlsVersion.TLS11 | RN.TlsVersion.TLS12 | RN.TlsVersion.TLS13;
                    sslMode = RN.SslMode.Explicit;
                    break;
                case SmtpConnectionManager.ConnectionTypes.ImplicitTLS:
                    client.Settings.SslAllowedVersions = RN.TlsVersion.TLS10 | RN.TlsVersion.TLS11 | RN.TlsVersion.TLS12 | RN.TlsVersion.TLS13;
                    sslMode = RN.SslMode.Implicit;
                    break;
                case SmtpConnectionManager.ConnectionTypes.Unsecure:
                    break;

                default:
                    throw new Exception(af.S.A.bme(1616382971));
            }

            /// Authentication.
            ///
            smtpAuthentication = RN.SmtpAuthentication.Auto;
            // Maps the stored auth type to the Rebex mechanism. Auto and NoAuthentication both
            // leave Auto here; NoAuthentication is handled later by skipping login altogether.
            switch (AuthenticationType)
            {
                case SmtpConnectionManager.AuthenticationTypes.Plain:
                    smtpAuthentication = RN.SmtpAuthentication.Plain;
                    break;

                case SmtpConnectionManager.AuthenticationTypes.DigestMD5:
                    smtpAuthentication = RN.SmtpAuthentication.DigestMD5;
                    break;

                case SmtpConnectionManager.AuthenticationTypes.CramMD5:
                    smtpAuthentication = RN.SmtpAuthentication.CramMD5;
                    break;

                case SmtpConnectionManager.AuthenticationTypes.Login:
                    smtpAuthentication = RN.SmtpAuthentication.Login;
                    break;

                case SmtpConnectionManager.AuthenticationTypes.Ntlm:
                    smtpAuthentication = RN.SmtpAuthentication.Ntlm;
                    break;

                case SmtpConnectionManager.AuthenticationTypes.GssApi:
                    smtpAuthentication = RN.SmtpAuthentication.GssApi;
                    break;

                case SmtpConnectionManager.AuthenticationTypes.GoogleOAuth2:
                case SmtpConnectionManager.AuthenticationTypes.MicrosoftOAuth2:
                    smtpAuthentication = RN.SmtpAuthentication.OAuth20;
                    break;

                case SmtpConnectionManager.AuthenticationTypes.Auto:
                case SmtpConnectionManager.AuthenticationTypes.NoAuthentication:
                    break;

                default:
                    throw new Exception(af.S.A.bme(1616393721));
            }
            // Pipelining and Chunking are on by default in the client's enabled extensions. A
            // false setting clears just that flag with a bitwise AND of its complement.
            if (!Pipelining)
                client.EnabledExtensions &= ~RN.SmtpExtensions.Pipelining;
            if (!Chunking)
                client.EnabledExtensions &= ~RN.SmtpExtensions.Chunking;

            try
            {
                // The log writer is attached before Connect so the handshake is logged. It is
                // owned by the client and disposed with it in Dispose or in the catch block below.
                if (!string.IsNullOrEmpty(LogFile))
                    client.LogWriter = new RC.FileLogWriter(LogFile, RC.LogLevel.Debug);

                client.Connect(ServerHost, ServerPort, sslMode);
                if (AuthenticationType != SmtpConnectionManager.AuthenticationTypes.NoAuthentication)
                {
                    if (smtpAuthentication == RN.SmtpAuthentication.OAuth20)
                    {
                        // Builds the REST token connection from the provider's embedded
                        // configuration and the token store settings. It connects, and then sends
                        // a test request before the token is read.
                        m_tokenConnection = SmtpConnection.GetRestConnection(AuthenticationType);
                        m_tokenConnection.TokenStoreType = TokenStoreType;
                        m_tokenConnection.TokenStore = ServerUser;
                        m_tokenConnection.TokenId = TokenId;
                        m_tokenConnection.TokenPassword = ServerPassword;
                        m_tokenConnection.Connect();

                        m_tokenConnection.SendTestRequest();

                        // Reads the access token out of the token object. m_RefreshToken later
                        // reads an expiry field from the same object.
                        var at = m_tokenConnection.Token[af.S.A.bme(1616456446)].ToString();

                        string email;
                        // Google needs a REST call for the sender address. For Microsoft, the
                        // address is taken from the token's JWT, with a REST call only when that
                        // yields nothing.
                        if (AuthenticationType == SmtpConnectionManager.AuthenticationTypes.GoogleOAuth2)
                        {
                            var req = m_tokenConnection.SetupRequest(
                                new WelreRio.Rest.Configuration.RestRequest { Url = af.S.A.bme(1616393692) }, new System.Collections.Hashtable());
                            var user = m_tokenConnection.ExecuteRequest<Jurassic.Library.ObjectInstance>(req);
                            email = user[af.S.A.bme(1616393616)] as string;
                        }
                        else
                        {
                            email = Utils.GetEmailFromAzureJWT(at);
                            if (string.IsNullOrEmpty(email))
                            {
                                var req = m_tokenConnection.SetupRequest(
                                    new WelreRio.Rest.Configuration.RestRequest { Url = af.S.A.bme(1616393628) }, new System.Collections.Hashtable());
                                var user = m_tokenConnection.ExecuteRequest<Jurassic.Library.ObjectInstance>(req);
                                email = user[af.S.A.bme(1616393836)] as string;
                            }
                        }

                        // Builds the OAuth login string from the email, a (char)1 separator and
                        // the access token. It then Base64-encodes its ASCII bytes and hands it to
                        // Login as one credential.
                        var ts = string.Format(af.S.A.bme(1616393793), email, (char)1, at);
                        client.Login(System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(ts)), smtpAuthentication);
                    }
                    else if (string.IsNullOrEmpty(ServerUser))
                        client.Login(smtpAuthentication);
                    else
                        client.Login(ServerUser, ServerPassword, smtpAuthentication);
                }
            }
            catch
            {
                // The client is disposed before its log writer, the same order Dispose uses, and
                // the exception is rethrown unchanged.
                client.Dispose();
                if (client.LogWriter != null)
                {
                    ((IDisposable)client.LogWriter).Dispose();
                    client.LogWriter = null;
                }
                throw;
            }

            return client;
        }

        /// <summary>
        /// Reconnects only for OAuth modes whose token has passed its expiry time. Other modes, and
        /// tokens that are still valid, return without any work.
        /// </summary>
        private void m_RefreshToken()
        {
            if (!(AuthenticationType == SmtpConnectionManager.AuthenticationTypes.GoogleOAuth2 ||
                  AuthenticationType == SmtpConnectionManager.AuthenticationTypes.MicrosoftOAuth2))
                return;

            // Compares the current UTC time with the expiry value stored in the token object. This
            // relies on m_tokenConnection having been set by the OAuth login in m_GetClient.
            if (DateTime.UtcNow < ((Jurassic.Library.DateInstance)m_tokenConnection.Token[af.S.A.bme(1616500193)]).Value)
                return;

            lock (this)
            {
                // RetainSameConnection is switched off just for the Close call and restored before
                // Connect. Connect then builds a new client, and with it a new token, only if
                // Close left m_smtp cleared.
                var rs = RetainSameConnection;
                RetainSameConnection = false;
                Close();
                RetainSameConnection = rs;
                Connect();
            }
        }

        /// <summary>
        /// Creates a REST connection configured for Google or Microsoft mail from an embedded
        /// resource, taking its server host from that configuration's endpoint. Any auth type other
        /// than GoogleOAuth2 gets the Microsoft configuration.
        /// </summary>
        internal static WelreRio.Rest.Connection GetRestConnection(SmtpConnectionManager.AuthenticationTypes authType)
        {
            var tokenConnection = new WelreRio.Rest.Connection(true);
            tokenConnection.InitConfigurationFromXml(authType == SmtpConnectionManager.AuthenticationTypes.GoogleOAuth2 ? Res.Connections.GmailRcm : Res.Connections.MSMailRcm);
            tokenConnection.ServerHost = tokenConnection.GetConfiguration().Service.EndPoint;

            return tokenConnection;
        }
        #endregion
    }
}
