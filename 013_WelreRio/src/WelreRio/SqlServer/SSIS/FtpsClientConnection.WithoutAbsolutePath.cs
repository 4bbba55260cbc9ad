/*
 * Wraps a Rebex Ftp session as an FTP/FTPS client behind the IFtpClient and IFtpsClientConnection
 * interfaces. DoConnect validates the configured properties, turns them into session settings,
 * connects and logs in, and Connect stores the result in m_ftp, which every transfer, listing and
 * command method then uses. Settings arrive either one property at a time or through the
 * ConnectionString setter, which reparses them from a parameter string that the getter rebuilds.
 * Remote paths go through GetPath so they use the configured PathSeparator. Uploads and listings
 * change the server's working directory and restore it in finally blocks under lock(this).
 */
using System;
using System.IO;
using System.Collections;
using Flee.PublicTypes;
using Rebex;
using Rebex.IO;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace WelreRio.SqlServer.SSIS
{
    // Represents a connection to a FTPS Server.
    internal sealed partial class FtpsClientConnection2 : BaseConnection, IFtpsClientConnection, IFtpClient
    {
        /// <summary>
        /// Used three ways: as the initial proxy port, as the default passed to the parser by the
        /// ConnectionString setter, and in ParsePropertiesFromConnectionString as the value that
        /// means "keep the current port".
        /// </summary>
        internal const int DefaultProxyPort = 1080;

        // Connection string section 
        internal string m_connectionString = string.Empty;

        // Underlying ftp object
        Ftp m_ftp = null;

        // Connection types
        FtpsConnectionManager.ConnectionTypes m_connectionType = FtpsConnectionManager.ConnectionTypes.ExplicitSSL;
        /// <summary>
        /// The connection fields below start at the same values that the ConnectionString setter
        /// passes as defaults. The parser treats those values as "no override".
        /// </summary>
        String m_serverHost = string.Empty;
        /// <summary>
        /// Port 21 is also the value the parser treats as "no override" when no connection string
        /// is stored.
        /// </summary>
        int m_serverPort = 21;
        String m_serverUser = string.Empty;
        String m_serverPassword = string.Empty;
        /// <summary>
        /// Kept in seconds. DoConnect multiplies it by 1000 to get the milliseconds that
        /// Ftp.Timeout expects.
        /// </summary>
        int m_serverTimeout = 60; // Seconds

        // Security
        string m_certificateFile = string.Empty;
        /// <summary>
        /// Password for the PFX file in m_certificateFile. It is used only when a certificate file
        /// is set.
        /// </summary>
        string m_certificatePassword = string.Empty;
        /// <summary>
        /// When not empty, DoConnect attaches a verbose FileLogWriter to this path. Both Dispose
        /// and DoConnect's failure path dispose that writer.
        /// </summary>
        string m_logFile = string.Empty;

        // Data channel
        bool m_passiveMode = true;
        /// <summary>
        /// When true, DoConnect sets IgnorePassiveModeAddress on the session. When false, the
        /// library setting is left untouched.
        /// </summary>
        bool m_passiveIgnoreAddress = false;
        /// <summary>
        /// Chooses between binary and ASCII transfer type for the session.
        /// </summary>
        bool m_transferBinary = true;
        /// <summary>
        /// When true, DoConnect sends the clear-command-channel request after login.
        /// </summary>
        bool m_clearCommandChannel = false;
        /// <summary>
        /// Only FIPS and RSAOnly change the allowed suites in DoConnect. All other values keep the
        /// library defaults.
        /// </summary>
        FtpsConnectionManager.CipherTypes m_cipherType = FtpsConnectionManager.CipherTypes.All;
        /// <summary>
        /// Inverted into Ftp.SecureTransfers, so true means data transfers are not protected.
        /// </summary>
        bool m_clearDataChannel = false;

        /// <summary>
        /// Path.AltDirectorySeparatorChar is '/'. GetPath replaces each '/' with this string, so
        /// the default leaves paths unchanged.
        /// </summary>
        String m_pathSeparator = Path.AltDirectorySeparatorChar.ToString();

        /// <summary>
        /// With None, GetProxyFromProxyType still builds an FtpProxy and copies host and port, but
        /// it never sets its ProxyType.
        /// </summary>
        FtpsConnectionManager.ProxyTypes m_proxyType = FtpsConnectionManager.ProxyTypes.None;
        /// <summary>
        /// The proxy host must be non-empty whenever ProxyType is not None, or Validate fails.
        /// </summary>
        String m_proxyHost = string.Empty;
        /// <summary>
        /// Starts at DefaultProxyPort.
        /// </summary>
        int m_proxyPort = DefaultProxyPort;
        /// <summary>
        /// Credentials are attached to the proxy only when this is non-empty. The proxy password is
        /// then paired with it.
        /// </summary>
        String m_proxyUser = string.Empty;
        /// <summary>
        /// Besides proxy credentials, DoConnect passes this as the third argument of Ftp.Login.
        /// </summary>
        String m_proxyPassword = string.Empty;

        // Method definitions

        /*
        * RetainSameConnection = false by default
        */
        protected override bool DefaultRetainSameConnection
        {
            // The base class gets false here. The ConnectionString setter can still change
            // RetainSameConnection.
            get { return false; }
        }

        /// <summary>
        /// A static constructor runs once per type before first use, so the algorithm registration
        /// happens before any instance can connect.
        /// </summary>
        static FtpsClientConnection2()
        {
            // Registers Curve25519 with Rebex's asymmetric algorithm registry so the TLS layer can
            // use it.
            Rebex.Security.Cryptography.AsymmetricKeyAlgorithm.Register(Rebex.Security.Cryptography.Curve25519.Create);
        }


        #region IFtpClient Members

        /// <summary>
        /// A path counts as a directory if it matches the server's current directory, ignoring
        /// case, or if the server reports it exists. The first test covers the current directory
        /// without an extra existence query.
        /// </summary>
        public bool IsDirectory(string path)
        {
            // Converted first so that both comparisons use the server-side separator.
            path = GetPath(path);
            return ((m_ftp.GetCurrentDirectory().Equals(path, StringComparison.OrdinalIgnoreCase)) || m_ftp.DirectoryExists(path));
        }

        /// <summary>
        /// The file is opened read-only and closed when the upload returns or throws. Passing a
        /// FileStream lets SendStream fall back on the local file name when remotePath is a
        /// directory.
        /// </summary>
        public long SendFile(string localPath, string remotePath, bool overwrite)
        {
            // File.OpenRead throws if localPath is missing. Nothing is sent in that case.
            using (Stream stream = File.OpenRead(localPath))
            {
                return SendStream(stream, remotePath, overwrite);
            }
        }

        /// <summary>
        /// Returns the byte count reported by PutFile. It returns 0 when the target exists and
        /// overwrite is false, because nothing is sent.
        /// </summary>
        public long SendStream(Stream stream, string remotePath, bool overwrite)
        {
            long size = 0;
            // Held for the whole upload because the method changes the session's working directory
            // and must restore it before another locked caller runs.
            lock (this)
            {
                // FileExists swallows errors and returns false. A failed existence check therefore
                // lets the upload go ahead.
                if (overwrite || !FileExists(remotePath))
                {
                    // The remote path is split locally. For "in/a.csv", filename is "a.csv" and
                    // remoteDir is the "in" part.
                    string filename = Path.GetFileName(remotePath);
                    string remoteDir = Path.GetDirectoryName(remotePath);

                    // Only a FileStream carries a local name. Other streams always use the name
                    // from remotePath.
                    if ((stream is System.IO.FileStream))
                    {
                        // If remotePath names an existing remote directory, the upload keeps the
                        // local file name. For example, a local "C:\data\a.csv" sent to directory
                        // "in" is stored as "a.csv" inside "in".
                        if (m_ftp.DirectoryExists(remotePath))
                        {
                            filename = Path.GetFileName(((System.IO.FileStream)(stream)).Name);
                            remoteDir = remotePath;
                        }
                    }

                    // Remembered so the finally block can return the session to where it started.
                    string currentDir = m_ftp.GetCurrentDirectory();
                    try
                    {
                        // A bare file name has no directory part, so the upload goes to the
                        // current directory.
                        if (!string.IsNullOrEmpty(remoteDir))
                        {
                            try
                            {
                                // Changing into the target directory lets PutFile use just the
                                // file name.
                                m_ftp.ChangeDirectory(GetPath(remoteDir));
                            }
                            catch
                            {
                                // If the directory change fails, the whole converted path is
                                // uploaded relative to the unchanged current directory instead.
                                filename = GetPath(Path.Combine(remoteDir, filename));
                                // Cleared because no directory change happened. The finally block
                                // then skips the restore.
                                currentDir = string.Empty;
                            }
                        }
                        // Uploads relative to whatever directory is current at this point.
                        size = m_ftp.PutFile(stream, filename);
                    }
                    finally
                    {
                        // Runs on success and on failure, so an exception from PutFile still
                        // restores the previous working directory.
                        if (!string.IsNullOrEmpty(currentDir))
                        {
                            m_ftp.ChangeDirectory(currentDir);
                        }
                    }
                }
            }

            return size;
        }

        /// <summary>
        /// Returns 0 without contacting the server when the local file exists and overwrite is
        /// false. Otherwise it returns the byte count from GetFile.
        /// </summary>
        public long ReceiveFile(string remotePath, string localPath, bool overwrite)
        {
            long size = 0;
            if (overwrite || !File.Exists(localPath))
            {
                size = m_ftp.GetFile(GetPath(remotePath), localPath);
            }
            return size;
        }

        /// <summary>
        /// Returns the library's download stream for the converted path. Closing it is left to the
        /// caller.
        /// </summary>
        public Stream ReceiveStream(string remotePath)
        {
            return m_ftp.GetDownloadStream(GetPath(remotePath));
        }

        public void SetFileTime(string remotePath, DateTime timestamp)
        {
            m_ftp.SetFileDateTime(GetPath(remotePath), timestamp);
        }

        public void CreateDirectory(String remotePath)
        {
            m_ftp.CreateDirectory(GetPath(remotePath));
        }

        public void DeleteDirectory(String remotePath)
        {
            m_ftp.RemoveDirectory(GetPath(remotePath));
        }

        public void DeleteFile(String remotePath)
        {
            m_ftp.DeleteFile(GetPath(remotePath));
        }

        /// <summary>
        /// Both names go through GetPath, so newName is given in the same '/'-based form as
        /// remotePath.
        /// </summary>
        public void RenameFile(String remotePath, String newName)
        {
            m_ftp.Rename(GetPath(remotePath), GetPath(newName));
        }

        /*
         * GetListing overloaded method
         */
        public IFileInfo[] GetListing(String remotePath, bool wildcard, bool includeDirs)
        {
            // The call goes through the interface cast to the five-argument overload, with no
            // recursion and no filter expression.
            return ((IFtpClient)(this)).GetListing(remotePath, wildcard, includeDirs, false, string.Empty);
        }

        /// <summary>
        /// Adapter that exposes an FtpItem through IFileInfo. Size, ModifiedTime, IsDirectory and
        /// CreatedTime read FtpItem, so FtpItem must be set before those members are read.
        /// </summary>
        sealed class FileInfo : IFileInfo
        {
            /// <summary>
            /// Just the entry name. FullName carries the directory prefix.
            /// </summary>
            public string Name;
            /// <summary>
            /// Built by GetListing or GetListingPrivate: either the caller's remotePath or the
            /// listed directory joined to the entry name with '/'.
            /// </summary>
            public string FullName;

            /// <summary>
            /// FTP item.
            /// </summary>
            public FtpItem FtpItem;

            string IFileInfo.Name
            {
                get
                {
                    return this.Name;
                }
            }

            string IFileInfo.FullName
            {
                get
                {
                    return this.FullName;
                }
            }

            public long Size
            {
                get
                {
                    return this.FtpItem.Length;
                }
            }

            public DateTime ModifiedTime
            {
                get
                {
                    return this.FtpItem.Modified;
                }
            }

            public bool IsDirectory
            {
                get
                {
                    return this.FtpItem.IsDirectory;
                }
            }

            /// <summary>
            /// Gets the time of file creation.
            /// </summary>
            public DateTime CreatedTime
            {
                get
                {
                    // Some servers give no creation time. In that case Modified is returned
                    // instead, so the property never yields null.
                    DateTime? v = this.FtpItem.CreationTime;

                    if (v == null)
                        return this.FtpItem.Modified;
                    else
                        return v.GetValueOrDefault();
                }
            }

            /// <summary>
            /// FTP listings give no content hash here, so IFileInfo.Hash is always null.
            /// </summary>
            string IFileInfo.Hash
            {
                get
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns entries matching remotePath. The wildcard form filters one directory, with
        /// optional recursion and a FLEE filter. The non-wildcard form looks up a single entry in
        /// its parent directory. The result is never null; no match gives an empty array.
        /// </summary>
        public IFileInfo[] GetListing(string remotePath, bool wildcard, bool includeDirs, bool recurDirs, string filterExpression)
        {
            ArrayList infos = new ArrayList();

            if (wildcard)
            {
                string dirName = remotePath;
                string wildcardExpression = string.Empty;

                if (Utils.IsWildcard(remotePath) || (!IsDirectory(remotePath)))
                {
                    dirName = System.IO.Path.GetDirectoryName(remotePath);
                    // Upper-casing the pattern here and each name in GetListingPrivate makes
                    // matching ignore ASCII letter case.
                    wildcardExpression = System.IO.Path.GetFileName(remotePath).ToUpper();
                }

                // Normalised with the same helper GetPath uses before the directory is listed.
                dirName = Utils.GetAltDirectoryPath(dirName);

                // An empty pattern comes from a directory path or from a trailing separator. A
                // fixed default pattern replaces it.
                if (string.IsNullOrEmpty(wildcardExpression))
                {
                    wildcardExpression = af.S.A.bme(-516172482);
                }

                // Compile FLEE
                IGenericExpression<bool> f = null;
                // The filter expression is compiled once here and then evaluated against each
                // listed item.
                if (!string.IsNullOrEmpty(filterExpression))
                {
                    // A blank FileInfo supplies the context for compilation. GetListingPrivate
                    // later sets the expression's Owner to each real entry before evaluating.
                    f = Utils.GetFLEEContext(new FileInfo()).CompileGeneric<bool>(filterExpression);
                }

                // Fills infos in place, possibly recursively. Directory changes inside happen
                // through GetFtpListing.
                GetListingPrivate(infos, dirName, wildcardExpression, includeDirs, recurDirs, f);
            }
            else
            {
                // Lists the parent directory rather than querying the item directly. This yields
                // the FtpItem details (size, dates, type) needed to build the result.
                FtpItemCollection ftpListing = GetFtpListing(Utils.GetAltDirectoryPath(System.IO.Path.GetDirectoryName(remotePath)));
                string itemName = Path.GetFileName(remotePath);
                FtpItem item = null;
                foreach (FtpItem ftpi in ftpListing)
                {
                    // Names compare case-insensitively and the first match wins. If the server
                    // lists two names that differ only in case, only the earlier one is used.
                    if (ftpi.Name.Equals(itemName, StringComparison.OrdinalIgnoreCase))
                    {
                        item = ftpi;
                        break;
                    }
                }

                // A matching directory is returned only when includeDirs is true. A missing item
                // simply leaves the list empty.
                if ((item != null) && ((!item.IsDirectory) || includeDirs))
                {
                    FileInfo fileInfo = new FileInfo();

                    fileInfo.Name = itemName;
                    // Keeps the caller's path as given, unlike the wildcard branch, which rebuilds
                    // FullName from the directory and name.
                    fileInfo.FullName = remotePath;
                    fileInfo.FtpItem = item;

                    infos.Add(fileInfo);
                }
            }

            // ArrayList.ToArray with a type gives a typed IFileInfo[] of the collected entries.
            return (IFileInfo[])infos.ToArray(typeof(IFileInfo));
        }

        /// <summary>
        /// Options cannot be set through this method. Every call throws, whatever the dictionary
        /// holds.
        /// </summary>
        public void SetOptions(IDictionary options)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IConnection Members

        /// <summary>
        /// Connects only when there is no live session, so repeated calls reuse the open session.
        /// It returns this object, not the Ftp instance.
        /// </summary>
        public override object Connect()
        {
            lock (this)
            {
                // Checked inside the lock so two threads cannot both see "not connected" and open
                // two sessions.
                if (!IsConnected())
                {
                    m_ftp = DoConnect();
                }
            }
            return this;
        }

        /// <summary>
        /// Does nothing unless a session is open. Afterwards m_ftp is null, so a later Connect
        /// builds a new session.
        /// </summary>
        public override void Dispose()
        {
            lock (this)
            {
                if (IsConnected())
                {
                    // Ends the session with the server before the object is released.
                    m_ftp.Disconnect();
                    m_ftp.Dispose();
                    // The log writer was created by DoConnect and is owned by this object, so it
                    // is disposed here and detached.
                    if (m_ftp.LogWriter != null)
                    {
                        ((IDisposable)m_ftp.LogWriter).Dispose();
                        m_ftp.LogWriter = null;
                    }
                    // Clearing the field makes IsConnected report false from now on.
                    m_ftp = null;
                }
            }
        }

        /// <summary>
        /// True only when a session object exists and the library does not report it as Closed.
        /// </summary>
        public bool IsConnected()
        {
            return ((m_ftp != null) && (m_ftp.State != NetworkSessionState.Closed));
        }

        /// <summary>
        /// Sends a raw command and reads exactly one response, returning its raw text. Multi-reply
        /// commands may leave later replies unread.
        /// </summary>
        public string SendCommand(string command)
        {
            m_ftp.SendCommand(command);
            // Requires an open session. m_ftp is null before Connect and after Dispose.
            return m_ftp.ReadResponse().Raw;
        }

        #endregion

        #region COM props

        /// <summary>
        /// COM callers use ints. The value is cast to the enum without checking that it names a
        /// defined member, and DoConnect throws for connection types outside its switch.
        /// </summary>
        int IFtpsClientConnection.ConnectionType
        {
            get { return (int)m_connectionType; }
            // The ConnectionString getter and the parser's fallback use the typed ConnectionType
            // property, which shares this field.
            set { m_connectionType = (FtpsConnectionManager.ConnectionTypes)value; }
        }

        public string ServerHost
        {
            get { return m_serverHost; }
            set { m_serverHost = value; }
        }

        public int ServerPort
        {
            get { return m_serverPort; }
            set { m_serverPort = value; }
        }

        public string ServerUser
        {
            get { return m_serverUser; }
            set { m_serverUser = value; }
        }

        public string ServerPassword
        {
            get { return m_serverPassword; }
            set { m_serverPassword = value; }
        }

        public int ServerTimeout
        {
            get { return m_serverTimeout; }
            set { m_serverTimeout = value; }
        }

        /// <summary>
        /// Always reads 0 and discards writes. The interface member exists without affecting
        /// connections.
        /// </summary>
        int IFtpsClientConnection.ServerPasswordEncryption  // No longer used
        {
            get { return 0; }
            set { }
        }

        public string CertificateFile
        {
            get { return m_certificateFile; }
            set { m_certificateFile = value; }
        }

        public string CertificatePassword
        {
            get { return m_certificatePassword; }
            set { m_certificatePassword = value; }
        }

        public string LogFile
        {
            get { return m_logFile; }
            set { m_logFile = value; }
        }

        public bool PassiveMode
        {
            get { return m_passiveMode; }
            set { m_passiveMode = value; }
        }

        public bool PassiveIgnoreAddress
        {
            get { return m_passiveIgnoreAddress; }
            set { m_passiveIgnoreAddress = value; }
        }

        public bool TransferBinary
        {
            get { return m_transferBinary; }
            set { m_transferBinary = value; }
        }

        public bool ClearCommandChannel
        {
            get { return m_clearCommandChannel; }
            set { m_clearCommandChannel = value; }
        }

        /// <summary>
        /// Forwards to the typed CipherType property, casting between int and the enum in each
        /// direction.
        /// </summary>
        int IFtpsClientConnection.CipherType
        {
            get { return ((int)CipherType); }
            set { CipherType = (FtpsConnectionManager.CipherTypes)value; }
        }

        public bool ClearDataChannel
        {
            get { return m_clearDataChannel; }
            set { m_clearDataChannel = value; }
        }

        /// <summary>
        /// Used by GetPath as the replacement for '/' in every remote path sent to the server.
        /// </summary>
        public string PathSeparator
        {
            get { return m_pathSeparator; }
            set { m_pathSeparator = value; }
        }

        int IFtpsClientConnection.ProxyType
        {
            get { return ((int)m_proxyType); }
            set { m_proxyType = (FtpsConnectionManager.ProxyTypes)value; }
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
            get { return m_proxyPassword; }
            set { m_proxyPassword = value; }
        }

        #endregion

        #region Other props

        /// <summary>
        /// The getter returns the connection string without any password. As a side effect it
        /// stores that string with the three passwords appended in m_connectionString.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // Fixed key/separator pieces are concatenated with each property's text in a fixed
                // order. The setter's parser looks values up by key.
                string cn =
                        af.S.A.bme(-516256471) + ConnectionType.ToString() + af.S.A.bme(-516177843) + ServerHost + af.S.A.bme(-516188289) + ServerPort + af.S.A.bme(-516177794) + ServerUser + af.S.A.bme(-516177910) + ServerTimeout.ToString() +
                        af.S.A.bme(-516175005) +
                        af.S.A.bme(-516256289) + CertificateFile + af.S.A.bme(-516256316) + LogFile + af.S.A.bme(-516256268) + PassiveMode.ToString() + af.S.A.bme(-516256360) + PassiveIgnoreAddress.ToString() + af.S.A.bme(-516256377) + TransferBinary.ToString() +
                        af.S.A.bme(-516256340) + ClearCommandChannel.ToString() + af.S.A.bme(-516256184) + CipherType.ToString() + af.S.A.bme(-516256131) + ClearDataChannel.ToString() + af.S.A.bme(-516256156) + PathSeparator +
                        af.S.A.bme(-516175005) +
                        af.S.A.bme(-516174892) + RetainSameConnection.ToString() + af.S.A.bme(-516175005) +
                        af.S.A.bme(-516256246) + ProxyType.ToString() + af.S.A.bme(-516256195) + ProxyHost + af.S.A.bme(-516177784) + ProxyPort.ToString() + af.S.A.bme(-516177734) + ProxyUser +
                        af.S.A.bme(-516175005);
                // Appends the server, proxy and certificate passwords, in that order, after the
                // returned part. This fuller form stays only in the field.
                m_connectionString = cn +
                        af.S.A.bme(-516177748) + ServerPassword + af.S.A.bme(-516177582) + ProxyPassword + af.S.A.bme(-516256209) + CertificatePassword +
                        af.S.A.bme(-516175005);
                // Returns cn, so passwords never appear in the returned text.
                return cn;
            }
            // IMPORTANT: NEW PARAMETERS SHOULD BE ADDED AT THE END - TO PRESERVE ORDER INSIDE CONNECTION STRING !!!!!!!!!!!!!!
            set
            {
                // Null is stored as empty. An empty string makes the parser keep the current
                // property values.
                m_connectionString = value;

                if (m_connectionString == null)
                {
                    m_connectionString = string.Empty;
                }

                // Default values
                FtpsConnectionManager.ConnectionTypes connectionType = FtpsConnectionManager.ConnectionTypes.ExplicitSSL;
                // These locals repeat the field initialisers and are passed to the parser as
                // arguments. In the empty-string branch, each argument equal to its default leaves
                // the matching property unchanged.
                String remoteHost = string.Empty;
                int remoteTransferPort = 21;
                String serverUser = string.Empty;
                String serverPassword = string.Empty;
                int serverTimeout = 60; // Seconds
                bool retainSameConnection = false;

                string certificateFile = string.Empty;
                string certificatePassword = string.Empty;
                string logFile = string.Empty;

                bool passiveMode = true;
                bool passiveIgnoreAddress = false;
                bool transferBinary = true;
                bool clearCommandChannel = false;
                FtpsConnectionManager.CipherTypes cipherType = FtpsConnectionManager.CipherTypes.All;
                bool clearDataChannel = false;
                String pathSeparator = Path.AltDirectorySeparatorChar.ToString();

                FtpsConnectionManager.ProxyTypes proxyType = FtpsConnectionManager.ProxyTypes.None;
                String proxyHost = string.Empty;
                int proxyPort = DefaultProxyPort;
                String proxyUser = string.Empty;
                String proxyPassword = string.Empty;

                // The argument order must match the parser's parameters. The seventh argument,
                // retainSameConnection, feeds the parameter named pMode, which drives
                // RetainSameConnection.
                ParsePropertiesFromConnectionString(
                    connectionType, remoteHost, remoteTransferPort, serverUser, serverPassword, serverTimeout,
                    retainSameConnection, certificateFile, certificatePassword, logFile, passiveMode, passiveIgnoreAddress,
                    transferBinary, clearCommandChannel, cipherType, clearDataChannel, pathSeparator,
                    proxyType, proxyHost, proxyPort, proxyUser, proxyPassword);
            }
        }


        /// <summary>
        /// Typed view of m_connectionType, used by Validate, DoConnect and the connection string
        /// code.
        /// </summary>
        public FtpsConnectionManager.ConnectionTypes ConnectionType
        {
            get { return m_connectionType; }
            set { m_connectionType = value; }
        }

        public FtpsConnectionManager.CipherTypes CipherType
        {
            get { return m_cipherType; }
            set { m_cipherType = value; }
        }

        public FtpsConnectionManager.ProxyTypes ProxyType
        {
            get { return m_proxyType; }
            set { m_proxyType = value; }
        }

        #endregion

        #region Internal Methods

        // pseudo-parse connection string to set necessary properties

        void ParsePropertiesFromConnectionString(
            FtpsConnectionManager.ConnectionTypes cType, String host, int transferPort, String user, String password, int timeout,
            Boolean pMode, String certFile, String certPW, String lFile, Boolean pasvMode, Boolean pasvIgnoreAddr, Boolean tBin,
            Boolean clearCommChannel, FtpsConnectionManager.CipherTypes cipName, Boolean clearDC, String pathSep,
            FtpsConnectionManager.ProxyTypes pType, String pHost, int pPort, String pUser, String pPw)
        {
            // When a string is stored, every property is reassigned from it through
            // Utils.GetParameter with its key. Each call also receives the current property value.
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                // parse connection string

                string ct = Utils.GetParameter(m_connectionString, af.S.A.bme(-516211585), ConnectionType);
                // Two shortcut spellings map directly to ExplicitSSL and ImplicitSSL. Any other
                // text must be an enum member name, or Enum.Parse throws.
                if (ct == af.S.A.bme(-516256053)) // shortcut
                {
                    ConnectionType = FtpsConnectionManager.ConnectionTypes.ExplicitSSL;
                }
                else if (ct == af.S.A.bme(-516256008)) // shortcut
                {
                    ConnectionType = FtpsConnectionManager.ConnectionTypes.ImplicitSSL;
                }
                else
                {
                    // Enum.Parse also accepts numeric text, so "1" parses to whichever member has
                    // value 1.
                    ConnectionType = (FtpsConnectionManager.ConnectionTypes)Enum.Parse(typeof(FtpsConnectionManager.ConnectionTypes), ct);
                }

                ServerHost = Utils.GetParameter(m_connectionString, af.S.A.bme(-516177602), ServerHost);
                // Numeric and boolean values go through Convert. Text that is not a valid number
                // or "True"/"False" throws FormatException and stops the parse partway.
                ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(-516188173), ServerPort));
                ServerUser = Utils.GetParameter(m_connectionString, af.S.A.bme(-516174940), ServerUser);
                ServerPassword = Utils.GetParameter(m_connectionString, af.S.A.bme(-516177631), ServerPassword);
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(-516177411), ServerTimeout));

                CertificateFile = Utils.GetParameter(m_connectionString, af.S.A.bme(-516256023), CertificateFile);
                CertificatePassword = Utils.GetParameter(m_connectionString, af.S.A.bme(-516256097), CertificatePassword);
                LogFile = Utils.GetParameter(m_connectionString, af.S.A.bme(-516202789), LogFile);
                PassiveMode = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(-516256071), PassiveMode));
                PassiveIgnoreAddress = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(-516256085), PassiveIgnoreAddress));

                TransferBinary = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(-516255916), TransferBinary));
                ClearCommandChannel = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(-516255877), ClearCommandChannel));
                // The cipher and proxy types must parse as enum names or numbers, just as
                // ConnectionType does.
                CipherType = (FtpsConnectionManager.CipherTypes)Enum.Parse(typeof(FtpsConnectionManager.CipherTypes),
                                            Utils.GetParameter(m_connectionString, af.S.A.bme(-516255899), CipherType));

                ClearDataChannel = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(-516255980), ClearDataChannel));
                PathSeparator = Utils.GetParameter(m_connectionString, af.S.A.bme(-516255939), PathSeparator);

                // RetainSameConnection is stored by the base class. It is read and written here
                // with the other settings.
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(-516174788), RetainSameConnection));

                ProxyType = (FtpsConnectionManager.ProxyTypes)Enum.Parse(typeof(FtpsConnectionManager.ProxyTypes),
                                            Utils.GetParameter(m_connectionString, af.S.A.bme(-516255967), ProxyType));
                ProxyHost = Utils.GetParameter(m_connectionString, af.S.A.bme(-516177332), ProxyHost);
                ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(-516177284), ProxyPort));
                ProxyUser = Utils.GetParameter(m_connectionString, af.S.A.bme(-516174655), ProxyUser);
                ProxyPassword = Utils.GetParameter(m_connectionString, af.S.A.bme(-516174607), ProxyPassword);
            }
            else
            {
                // no connection string saved - keep current values unless a non-default value is given

                ConnectionType = cType == FtpsConnectionManager.ConnectionTypes.ExplicitSSL ? ConnectionType : cType;

                // With no stored string, an empty argument means "not given" and keeps the current
                // value. The comment below explains the limitation of this rule.
                ServerHost = String.IsNullOrEmpty(host) ? ServerHost : host;
                /* EMPTY-OVERRIDE LIMITATION:
                This portable trick does not work meaningfully in contexts where we must be able to override a property
                value with an empty string. This could be a pain in the neck when dealing with tasks, for which we may
                decide to design a mechanism to take a snapshot of connection manager properties before overriding them
                via expressions/parameter binding. Anyway, let's work around the problem for the time being.

                This applies to many places through the component, not just here.
                * */
                ServerPort = (transferPort == 21) ? ServerPort : transferPort;
                // The same empty-means-unset rule applies to user, password, certificate, log file
                // and proxy text.
                ServerUser = String.IsNullOrEmpty(user) ? ServerUser : user;
                ServerPassword = String.IsNullOrEmpty(password) ? ServerPassword : password;
                // A timeout argument of exactly 60 is indistinguishable from the default and keeps
                // the current timeout. For example, 30 replaces it, but 60 does not.
                ServerTimeout = timeout == 60 ? ServerTimeout : timeout;

                CertificateFile = String.IsNullOrEmpty(certFile) ? CertificateFile : certFile;
                CertificatePassword = String.IsNullOrEmpty(certPW) ? CertificatePassword : certPW;
                LogFile = String.IsNullOrEmpty(lFile) ? LogFile : lFile;
                // Default true, so only false overrides. A true argument keeps the current
                // PassiveMode even if that is false.
                PassiveMode = pasvMode ? PassiveMode : pasvMode;
                // Default false, so only true overrides. The same inverted test applies to
                // ClearCommandChannel, ClearDataChannel and RetainSameConnection.
                PassiveIgnoreAddress = !pasvIgnoreAddr ? PassiveIgnoreAddress : pasvIgnoreAddr;

                TransferBinary = tBin ? TransferBinary : tBin;
                ClearCommandChannel = !clearCommChannel ? ClearCommandChannel : clearCommChannel;
                // Here the "unset" test is the numeric value 0 rather than a named member.
                CipherType = cipName == 0 ? CipherType : cipName;
                ClearDataChannel = !clearDC ? ClearDataChannel : clearDC;
                // Only a separator different from '/' replaces the current PathSeparator.
                PathSeparator = pathSep == Path.AltDirectorySeparatorChar.ToString() ? PathSeparator : pathSep;

                // pMode is the retainSameConnection value from the setter.
                RetainSameConnection = !pMode ? RetainSameConnection : pMode;

                ProxyType = pType == FtpsConnectionManager.ProxyTypes.None ? ProxyType : pType;
                ProxyHost = String.IsNullOrEmpty(pHost) ? ProxyHost : pHost;
                // A port equal to DefaultProxyPort (1080) counts as unset and keeps the current
                // proxy port.
                ProxyPort = pPort == DefaultProxyPort ? ProxyPort : pPort;
                ProxyUser = String.IsNullOrEmpty(pUser) ? ProxyUser : pUser;
                ProxyPassword = String.IsNullOrEmpty(pPw) ? ProxyPassword : pPw;
            }
        }

        // validation
        protected bool Validate(ref string retStr)
        {
            // Checks run in order and stop at the first failure. Only that failure's message goes
            // into retStr, and retStr is left untouched on success.
            bool val = false;

            // Host, user and password are all required, even for Unsecure connections.
            if (string.IsNullOrEmpty(ServerHost))
                retStr = Res.Connections.InvalidServerHost;

            else if (string.IsNullOrEmpty(ServerUser))
                retStr = Res.Connections.InvalidServerUser;

            else if (string.IsNullOrEmpty(ServerPassword))
                retStr = Res.Connections.InvalidServerPwd;

            else if (ProxyType != FtpsConnectionManager.ProxyTypes.None)
            {
                // Any proxy type other than None needs a host.
                if (string.IsNullOrEmpty(ProxyHost))
                    retStr = Res.Connections.InvalidProxyHost;
                else
                {
                    // The FTP-command proxy types (FTPUser, FTPSite, FTPOpen) are accepted only
                    // with Unsecure connections. For example, FTPSite with ExplicitTLS fails here.
                    if (ConnectionType != FtpsConnectionManager.ConnectionTypes.Unsecure && ((ProxyType == FtpsConnectionManager.ProxyTypes.FTPUser) ||
                        (ProxyType == FtpsConnectionManager.ProxyTypes.FTPSite) || (ProxyType == FtpsConnectionManager.ProxyTypes.FTPOpen)))
                    {
                        retStr = Res.Connections.InvalidCombinationProxyProtocol;
                    }
                    else
                    {
                        val = true;
                    }
                }
            }
            else
            {
                val = true;
            }

            // True only when the chain reached a branch that sets val to true.
            return val;
        }

        /// <summary>
        /// Builds the Rebex proxy object from the proxy properties. DoConnect assigns it to the
        /// session even when ProxyType is None.
        /// </summary>
        private FtpProxy GetProxyFromProxyType()
        {
            // New FtpProxy each call, so settings from an earlier connection never carry over.
            FtpProxy proxy = new FtpProxy();

            // Maps each of the six proxy enum values to its library equivalent. None leaves the
            // FtpProxy's own default type.
            switch (ProxyType)
            {
                case FtpsConnectionManager.ProxyTypes.SOCKS4:
                    proxy.ProxyType = FtpProxyType.Socks4;
                    break;
                case FtpsConnectionManager.ProxyTypes.SOCKS5:
                    proxy.ProxyType = FtpProxyType.Socks5;
                    break;
                case FtpsConnectionManager.ProxyTypes.HTTP:
                    proxy.ProxyType = FtpProxyType.HttpConnect;
                    break;
                case FtpsConnectionManager.ProxyTypes.FTPSite:
                    proxy.ProxyType = FtpProxyType.FtpSite;
                    break;
                case FtpsConnectionManager.ProxyTypes.FTPOpen:
                    proxy.ProxyType = FtpProxyType.FtpOpen;
                    break;
                case FtpsConnectionManager.ProxyTypes.FTPUser:
                    proxy.ProxyType = FtpProxyType.FtpUser;
                    break;
                case FtpsConnectionManager.ProxyTypes.None:
                    break;
            }

            // Host and port are copied for every proxy type, including None.
            proxy.Host = ProxyHost;
            proxy.Port = ProxyPort;

            // Credentials are set only with a user name. A password with no user is ignored.
            if (!string.IsNullOrEmpty(ProxyUser))
            {
                proxy.Credentials = new System.Net.NetworkCredential(ProxyUser, ProxyPassword);
            }

            return proxy;
        }

        /// <summary>
        /// Any exception from the server check, such as a permission error, is treated as "does not
        /// exist".
        /// </summary>
        bool FileExists(String remotePath)
        {
            bool ret = false;
            try
            {
                ret = m_ftp.FileExists(GetPath(remotePath));
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Lists one directory by changing into it and listing the current directory, then changing
        /// back. The directory is not passed to GetList.
        /// </summary>
        FtpItemCollection GetFtpListing(String remotePath)
        {
            FtpItemCollection ftpListing = null;
            // lock(this) is re-entrant on the same thread, so calls nested inside another locked
            // method on this object do not deadlock.
            lock (this)
            {
                remotePath = GetPath(remotePath);

                // Stored as the server reports it, so the restore goes to the exact original path.
                string curDir = m_ftp.GetCurrentDirectory();
                try
                {
                    // Case-insensitive comparison skips the round trip of directory changes when
                    // already in the target.
                    if (!remotePath.Equals(curDir, StringComparison.OrdinalIgnoreCase))
                    {
                        m_ftp.ChangeDirectory(remotePath);
                    }
                    // Returns the library's collection. If the directory change throws, nothing is
                    // listed, and the finally block still attempts to restore.
                    ftpListing = m_ftp.GetList();
                }
                finally
                {
                    // The same test as above, so a restore is attempted exactly when a change was
                    // attempted.
                    if (!remotePath.Equals(curDir, StringComparison.OrdinalIgnoreCase))
                    {
                        m_ftp.ChangeDirectory(curDir);
                    }
                }
            }
            return ftpListing;
        }

        /// <summary>
        /// Appends each matching entry of remotePath to list and descends into subdirectories when
        /// recurDirs is true. Order is listing order, depth-first.
        /// </summary>
        void GetListingPrivate(ArrayList list, String remotePath, String wildcardExpression, bool includeDirs, bool recurDirs, IGenericExpression<bool> fleeExpression)
        {
            // Each recursive level calls GetFtpListing, which changes into the subdirectory and
            // back.
            FtpItemCollection ftpListing = GetFtpListing(remotePath);

            foreach (FtpItem ftpi in ftpListing)
            {
                string name = ftpi.Name;

                FileInfo fileInfo = new FileInfo();
                fileInfo.FtpItem = ftpi;
                fileInfo.Name = name;
                // FullName is built as the directory plus '/' plus the name. For example, "out"
                // and "a.csv" give "out/a.csv", while an empty directory gives "a.csv".
                fileInfo.FullName = remotePath;

                if (!string.IsNullOrEmpty(fileInfo.FullName))
                {
                    if (!fileInfo.FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                    {
                        fileInfo.FullName += Path.AltDirectorySeparatorChar.ToString();
                    }
                }

                // A '/' is appended only when missing, so "out/" plus "a.csv" still gives
                // "out/a.csv".
                fileInfo.FullName += name;

                // Matches the upper-cased name against the pattern already upper-cased by
                // GetListing.
                bool isMatch = Utils.IsWildcardMatch(wildcardExpression, 0, name.ToUpper(), 0);

                // evaluate FLEE expression
                if (isMatch && (fleeExpression != null))
                {
                    // The same compiled expression is reused, so its Owner is set to each entry
                    // before Evaluate. The filter then sees that entry's size, dates and names.
                    fleeExpression.Owner = fileInfo;
                    isMatch = fleeExpression.Evaluate();
                }

                // Directories and files are handled separately because directories may also be
                // recursed into.
                if (fileInfo.IsDirectory)
                {
                    if (includeDirs && isMatch)
                    {
                        list.Add(fileInfo);
                    }

                    // Recursion does not depend on isMatch, so subdirectories whose names fail the
                    // pattern or filter are still searched.
                    if (recurDirs)
                    {
                        // Passes the child's FullName as the next directory. The pattern, filter
                        // and includeDirs apply at every depth.
                        GetListingPrivate(
                            list,
                            fileInfo.FullName,
                            wildcardExpression,
                            includeDirs,
                            true,
                            fleeExpression);
                    }
                }
                else
                {
                    // Files need both the wildcard match and, if present, the filter to pass.
                    if (isMatch)
                    {
                        list.Add(fileInfo);
                    }
                }
            }
        }


        /// <summary>
        /// Builds, configures, connects and logs in a new session. On any failure inside the try
        /// block it disposes the session and log writer and rethrows, so Connect gets either a live
        /// session or an exception.
        /// </summary>
        Ftp DoConnect()
        {
            // A fresh session each time. Connect stores it in m_ftp only on success.
            Ftp ftp = new Ftp();

            string errMsg = string.Empty;

            // Validation failures become a plain Exception carrying the message Validate chose.
            if (!Validate(ref errMsg))
            {
                throw new Exception(errMsg);
            }

            try
            {
                // For example, the default 60 seconds becomes 60000 ms.
                ftp.Timeout = ServerTimeout * 1000; // convert seconds to milliseconds

                /* Passivemode / Activemode (defaults to passive) */
                ftp.Passive = PassiveMode;

                /* Set proxy according to ProxyType*/
                ftp.Proxy = GetProxyFromProxyType();

                /* Transfer Mode */
                ftp.TransferType = TransferBinary ? FtpTransferType.Binary : FtpTransferType.Ascii;

                /* Data channel protection */
                ftp.SecureTransfers = !ClearDataChannel;

                // Flushing of the control connection is enabled for all sessions.
                ftp.Settings.EnableControlConnectionFlushing = true;

                // Facts negotiation is disabled.
                ftp.Settings.EnableFactsNegotiation = false;

                /* Large buffers - use for bigger files */
                ftp.Settings.UseLargeBuffers = true;

                /* Work around servers that are announcing a strange passive mode address
                   (e.g. 0.0.0.0 or 192.168.1.1) */
                if (PassiveIgnoreAddress)
                {
                    // Set only when requested, so the library's own setting applies otherwise.
                    ftp.Settings.IgnorePassiveModeAddress = true;
                }

                /* Work around problematic Diffie-Hellman implementations used by other servers  */
                ftp.Settings.SslMinimumDiffieHellmanKeySize = 768;

                /* Sets cipher suite - default, FIPS or RSAOnly */
                switch (CipherType)
                {
                    // The FIPS and RSAOnly cases restrict the allowed suites to fixed library bit
                    // masks.
                    case FtpsConnectionManager.CipherTypes.FIPS:
                        ftp.Settings.SslAllowedSuites = (TlsCipherSuite)14738496L;
                        break;

                    // RSAOnly uses a different fixed mask.
                    case FtpsConnectionManager.CipherTypes.RSAOnly:
                        ftp.Settings.SslAllowedSuites = (TlsCipherSuite)2047L;
                        break;
                    // All other cipher types keep the library's default suite list.
                    default:
                        break;
                }

                // Stays None for Unsecure, so Connect opens a plain FTP session.
                SslMode smType = SslMode.None;

                // SSL and TLS variants share the same allowed versions. They differ only in
                // explicit versus implicit mode.
                switch (ConnectionType)
                {
                    case FtpsConnectionManager.ConnectionTypes.ExplicitSSL:

                        // TLS 1.0, 1.1, 1.2 & 1.3
                        ftp.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
                        smType = SslMode.Explicit;
                        break;

                    case FtpsConnectionManager.ConnectionTypes.ImplicitSSL:

                        // TLS 1.0, 1.1, 1.2 & 1.3
                        ftp.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
                        smType = SslMode.Implicit;
                        break;

                    case FtpsConnectionManager.ConnectionTypes.ExplicitTLS:

                        // TLS 1.0, 1.1, 1.2 & 1.3
                        ftp.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
                        smType = SslMode.Explicit;
                        break;

                    case FtpsConnectionManager.ConnectionTypes.ImplicitTLS:

                        // TLS 1.0, 1.1, 1.2 & 1.3
                        ftp.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
                        smType = SslMode.Implicit;
                        break;

                    // No TLS settings apply to Unsecure, so the connection is plain FTP.
                    case FtpsConnectionManager.ConnectionTypes.Unsecure:
                        break;

                    // Any other value, such as an undefined int set through the COM property,
                    // stops the connect with an error.
                    default:
                        throw new Exception(af.S.A.bme(-516255791));
                }

                // A client certificate is offered only when a file is configured.
                if (!string.IsNullOrEmpty(CertificateFile))
                {
                    // Loads the PFX with its password. A wrong path or password throws and reaches
                    // the catch block below.
                    CertificateChain chain = CertificateChain.LoadPfx(CertificateFile, CertificatePassword);
                    ftp.Settings.SslClientCertificateRequestHandler = CertificateRequestHandler.CreateRequestHandler(chain);
                }

                // enable logging - default to OFF
                if (!string.IsNullOrEmpty(LogFile))
                {
                    // Verbose logging to the named file. Disposal is handled by Dispose or by the
                    // catch block.
                    ftp.LogWriter = new Rebex.FileLogWriter(LogFile, Rebex.LogLevel.Verbose);
                }

                // Uses the port as configured, so implicit modes need the caller to set the
                // server's implicit port.
                ftp.Connect(ServerHost, ServerPort, smType);
                // Login runs only if the connect step did not already authenticate the session.
                if (!ftp.IsAuthenticated)
                {
                    // The proxy password goes in as the third Login argument alongside the server
                    // credentials.
                    ftp.Login(ServerUser, ServerPassword, ProxyPassword);
                }

                // Done after login, so the credentials are sent while the control channel is still
                // protected.
                if (ClearCommandChannel)
                {
                    // Only the control channel is affected. Data channel protection follows
                    // ClearDataChannel.
                    ftp.ClearCommandChannel();
                }
            }
            catch
            {
                // Releases the session and its log writer before the exception propagates, so a
                // failed connect leaves no open file.
                ftp.Dispose();
                if (ftp.LogWriter != null)
                {
                    ((IDisposable)ftp.LogWriter).Dispose();
                    ftp.LogWriter = null;
                }
                // Rethrows the original exception with its stack trace.
                throw;
            }

            // Returned only when every step succeeded. Connect stores it in m_ftp.
            return ftp;
        }


        /// <summary>
        /// Converts a caller path to server form. Every remote operation except the listing's own
        /// directory split goes through it.
        /// </summary>
        string GetPath(string path)
        {
            // After Utils.GetAltDirectoryPath, each '/' becomes PathSeparator. For example,
            // "in/a.csv" stays as is with the default, or becomes "in\a.csv" when PathSeparator is
            // "\".
            return (Utils.GetAltDirectoryPath(path)).Replace(Path.AltDirectorySeparatorChar.ToString(), PathSeparator);
        }

        #endregion
    }
}
