/*
 * Acts as the FTP/FTPS client used by SSIS components, wrapping a SharpFtp FTPConnection behind
 * IFtpClient and IFtpsClientConnection. Settings arrive either as properties or as a
 * semicolon-separated connection string. The string setter feeds the string to _Construct, which
 * parses each key back into the properties. Connect validates those settings, translates them into
 * a SharpFtp Properties bag in _Connect, and opens the link. File, stream and directory calls then
 * act on m_connection, which is null until Connect runs and again after Close. Listings are
 * returned as FileInfo wrappers and can be filtered by wildcard, recursion and a compiled Flee
 * Boolean expression.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

using Ciloci.Flee;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SharpFtp;

namespace WelreRio.SqlServer.SSIS
{
	class FtpsClientConnection :
		IFtpClient,
		IDisposable,
		IFtpsClientConnection
	{
		#region Constructors
		public FtpsClientConnection()
		{
		}
		#endregion

		#region INetworkInterop Interfaces
		/// <summary>
		/// Dispose goes through Close, so a connection kept open by RetainSameConnection is not
		/// disconnected here.
		/// </summary>
		public void Dispose()
		{
			Close();
		}
		#endregion

		#region IFtpClient Interfaces
		public void SetWorkingDirectory(string path)
		{
            m_connection.changeDirectory(path);
		}

		public string GetWorkingDirectory()
		{
            return m_connection.getWorkDirectory();
        }

		/// <summary>
		/// A path whose last segment is empty, such as "/in/data/", counts as a directory without
		/// contacting the server. Otherwise the parent folder is listed and the first entry whose
		/// name matches the last segment case-insensitively decides the result. For "/in/data" that
		/// means listing "/in" and finding "data". When nothing matches, the result is false.
		/// </summary>
		public bool IsDirectory(string path)
		{
            bool isDir = false;

            string localName = Path.GetFileName(path);
            isDir = string.IsNullOrEmpty(localName);

            if (!isDir)
            {
                // Backslashes produced by Path.GetDirectoryName on Windows are turned into forward
                // slashes before the listing request.
                List<FTPFile> localDirList = m_connection.getDirectoryListing(Path.GetDirectoryName(path).Replace(
                    Path.DirectorySeparatorChar,
                    Path.AltDirectorySeparatorChar));

                foreach (FTPFile file in localDirList)
                    if (file.getName().Equals(localName, StringComparison.OrdinalIgnoreCase))
                    {
                        isDir = file.isDirectory();
                        break;
                    }
            }

            return isDir;
        }

		/// <summary>
		/// The overwrite flag is passed negated, so false asks uploadFile to refuse replacing an
		/// existing file. Whether dest is a folder is checked on the server through IsDirectory.
		/// The transferred size is not reported, and -1 is returned instead.
		/// </summary>
		public Int64 SendFile(
			string src,
			string dest,
            Boolean overwrite)
		{
            m_connection.uploadFile(
                new FTPFile(src, false), 
                new FTPFile(dest, IsDirectory(dest)), 
                !overwrite);

            return -1;
        }

		/// <summary>
		/// The caller must pass a Stream, since the cast throws for any other object. The overwrite
		/// flag is not used on this path.
		/// </summary>
		public Int64 SendStream(
			object src,
			string dest,
            Boolean overwrite)
		{
            m_connection.uploadStream((Stream)src, new FTPFile(dest, false));

            return -1;
        }

		/// <summary>
		/// Unlike SendFile, the folder check on dest uses the local file system, because the
		/// download target is local.
		/// </summary>
		public Int64 ReceiveFile(
			string src,
			string dest,
            Boolean overwrite)
		{
            m_connection.downloadFile(
                new FTPFile(src, false), 
                new FTPFile(dest, Directory.Exists(dest)),
                !overwrite);

            return -1;
        }

		/// <summary>
		/// Returns whatever downloadStream gives back, typed as object to fit IFtpClient.
		/// </summary>
		public object ReceiveStream(string src)
		{
            return m_connection.downloadStream(new FTPFile(src, false));
        }

		public void SetFileTime(string file, System.DateTime time)
		{
            m_connection.setModificationTime(new FTPFile(file, false), time);
        }

		public void CreateDirectory(string directory)
		{
            m_connection.makeDirectory(directory);
        }

		public void DeleteDirectory(string directory)
		{
            m_connection.deleteDirectory(new FTPFile(directory, true));
        }

		public void DeleteFile(string file)
		{
            m_connection.deleteFile(new FTPFile(file, false));
		}

        public void RenameFile(string oldFile, string newFile)
        {
            m_connection.renameFile(new FTPFile(oldFile, false), new FTPFile(newFile, false));
        }

		/// <summary>
		/// Shorthand for a non-recursive listing with no filter expression.
		/// </summary>
		public IFileInfo[] GetListing(string searchPath, Boolean isWildcard, Boolean includeDir)
		{
            return GetListing(searchPath, isWildcard, includeDir, false, string.Empty);
		}

        public IFileInfo[] GetListing(string searchPath, Boolean isWildcard, Boolean includeDir, Boolean recursive, String filter)
        {
            ArrayList lFiles = new ArrayList();

            string path = string.Empty;
            string fileName = string.Empty;

            if (!IsDirectory(searchPath))
            {
                path = Path.GetDirectoryName(searchPath);
                fileName = Path.GetFileName(searchPath).ToUpper();
            }

            if (string.IsNullOrEmpty(path)) path = searchPath;

            path = path.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

            if (isWildcard)
            {
                // An empty pattern occurs when searchPath is itself a directory, and it is widened
                // to "*" so every entry matches.
                if (string.IsNullOrEmpty(fileName)) fileName = "*";

                IGenericExpression<Boolean> exprFilter = null;

                if (!String.IsNullOrEmpty(filter))
                {
                    // The Flee context is built around a FileInfo with no file, which gives the
                    // expression its member types. The real entry is attached per item in
                    // _GetRemoteFiles through Owner.
                    ExpressionContext context = Utils.GetFLEEContext(new FileInfo(null));
                    exprFilter = context.CompileGeneric<Boolean>(filter);
                }

                _GetRemoteFiles(lFiles, path, fileName, includeDir, recursive, exprFilter);
            }
            else
            {
                List<FTPFile> localDirList = m_connection.getDirectoryListing(path);

                foreach (FTPFile file in localDirList)
                    if (file.getName().Equals(fileName, StringComparison.OrdinalIgnoreCase))
                    {
                        lFiles.Add(new FileInfo(file));
                        break;
                    }
            }

            return (IFileInfo[])lFiles.ToArray(typeof(IFileInfo));
		}

		/// <summary>
		/// The lock keeps two callers from opening connections at the same time. An existing open
		/// connection is reused. The return value is this wrapper, not the SharpFtp connection.
		/// </summary>
		public virtual object Connect()
		{
			object x;

			lock (this)
			{
                if (!IsConnected())
                    m_connection = _Connect();

				x = this;
			}

			return x;
		}

		/// <summary>
		/// Does nothing while RetainSameConnection is set. Otherwise it disconnects and drops
		/// m_connection, so the next Connect builds a new one.
		/// </summary>
		public virtual void Close()
		{
			if (!(RetainSameConnection))
			{
				lock (this)
				{
                    if (IsConnected())
                    {
                        m_connection.disconnect();
                        m_connection = null;
                    }
				}
			}
		}

		/// <summary>
		/// Closed means a null m_connection or a status equal to ConnectionStatusClosed; any other
		/// status counts as connected.
		/// </summary>
		public virtual bool IsConnected()
		{
			return m_connection != null && m_connection.getConnectionStatus() != ConnectionStatusClosed;
		}

		public virtual string SendCommand(string command)
		{
            throw new NotSupportedException();
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Integer views of the enum settings for IFtpsClientConnection; the value is cast straight
		/// to and from the enum.
		/// </summary>
		int IFtpsClientConnection.ConnectionType
		{
			get { return (int)m_connType; }
			set { m_connType = (FtpsConnectionManager.ConnectionTypes)value; }
		}

		public String ServerHost
		{
			get { return m_serverHost; }
			set { m_serverHost = value; }
		}

		public Int32 ServerPort
		{
			get { return m_serverPort; }
			set { m_serverPort = value; }
		}

		public String ServerUser
		{
			get { return m_serverUser; }
			set { m_serverUser = value; }
		}

		public String ServerPassword
		{
			get { return m_serverPwd; }
			set { m_serverPwd = value; }
		}

		public Int32 ServerTimeout
		{
			get { return m_serverTimeout; }
			set { m_serverTimeout = value; }
		}

		public bool RetainSameConnection
		{
			get { return m_retainSameConnection; }
			// Close runs after every assignment. Turning retention off therefore disconnects an
			// open connection at once, while turning it on leaves the connection open.
			set { m_retainSameConnection = value; Close(); }
		}

		/// <summary>
		/// Fixed at 0, and writes are ignored.
		/// </summary>
		int IFtpsClientConnection.ServerPasswordEncryption
		{
			get { return 0; }
			set { }
		}

		public String CertificateFile
		{
			get { return m_certFile; }
			set { m_certFile = value; }
		}

		public String CertificatePassword
		{
			get { return m_certPwd; }
			set { m_certPwd = value; }
		}

		/// <summary>
		/// Logging is not supported in this class: reads give an empty string and writes are
		/// dropped. The same pattern holds for ClearCommandChannel, ClearDataChannel and CipherType
		/// below.
		/// </summary>
		public virtual String LogFile
		{
			get { return String.Empty; }
			set { }
		}

		public Boolean PassiveMode
		{
			get { return m_passiveMode; }
			set { m_passiveMode = value; }
		}

		public bool PassiveIgnoreAddress
		{
			get { return m_passiveIgnoreAddress; }
			set { m_passiveIgnoreAddress = value; }
		}

		public Boolean TransferBinary
		{
			get { return m_transferBinary; }
			set { m_transferBinary = value; }
		}

		public virtual Boolean ClearCommandChannel
		{
			get { return false; }
			set { }
		}

		int IFtpsClientConnection.CipherType
		{
			get { return 0; }
			set { }
		}

		public virtual Boolean ClearDataChannel
		{
			get { return false; }
			set { }
		}

		int IFtpsClientConnection.ProxyType
		{
			get { return (int)m_proxyType; }
			set { m_proxyType = (FtpsConnectionManager.ProxyTypes)value; }
		}

		public String ProxyHost
		{
			get { return m_proxyHost; }
			set { m_proxyHost = value; }
		}

		public Int32 ProxyPort
		{
			get { return m_proxyPort; }
			set { m_proxyPort = value; }
		}

		public String ProxyUser
		{
			get { return m_proxyUser; }
			set { m_proxyUser = value; }
		}

		public String ProxyPassword
		{
			get { return m_proxyPwd; }
			set { m_proxyPwd = value; }
		}

		/// <summary>
		/// The returned string leaves out all three passwords. As a side effect, the getter stores
		/// the full string, passwords included, in m_connectionString. Each value is written with
		/// its default ToString form, so enums appear by name and Booleans as True or False.
		/// _Construct can parse those forms back.
		/// </summary>
		public String ConnectionString
		{
			get
			{
				String cs =
					"ConnectionType=" + ConnectionType + ";" +
					"ServerHost=" + ServerHost + ";" +
					"ServerPort=" + ServerPort + ";" +
					"ServerUser=" + ServerUser + ";" +
					"ServerTimeout=" + ServerTimeout + ";" +
					"CertificateFile=" + CertificateFile + ";" +
					"LogFile=" + LogFile + ";" +
					"PassiveMode=" + PassiveMode + ";" +
					"PassiveIgnoreAddress=" + PassiveIgnoreAddress + ";" +
					"TransferBinary=" + TransferBinary + ";" +
					"ClearCommandChannel=" + ClearCommandChannel + ";" +
					"CipherType=" + CipherType + ";" +
					"ClearDataChannel=" + ClearDataChannel + ";" +
					"RetainSameConnection=" + RetainSameConnection + ";" +
					"ProxyType=" + ProxyType + ";" +
					"ProxyHost=" + ProxyHost + ";" +
					"ProxyPort=" + ProxyPort + ";" +
					"ProxyUser=" + ProxyUser + ";";

                m_connectionString = cs +
					"ServerPassword=" + ServerPassword + ";" +
					"ProxyPassword=" + ProxyPassword + ";" +
					"CertificatePassword=" + CertificatePassword + ";";

                return cs;
			}
			set
			{
                // A null value is stored as an empty string, so _Construct only has to test for
                // empty.
                m_connectionString = value;

                if (m_connectionString == null) m_connectionString = string.Empty;

                // Every argument here is a default: strings empty, ports and timeout at their
                // defaults, Boolean flags at their initial values. When the string is empty, the
                // fallback branch of _Construct therefore keeps most current settings.
                _Construct(
                    FtpsConnectionManager.ConnectionTypes.ExplicitSSL,
                    string.Empty,
                    DefaultServerPort,
                    string.Empty,
                    string.Empty,
                    DefaultServerTimeout,
                    false,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    true,
                    false,
                    true,
                    false,
                    FtpsConnectionManager.CipherTypes.All,
                    false,
                    FtpsConnectionManager.ProxyTypes.None,
                    string.Empty,
                    FtpsClientConnection.DefaultProxyPort,
                    string.Empty,
                    string.Empty);
			}
		}

		public FtpsConnectionManager.ConnectionTypes ConnectionType
		{
			get { return m_connType; }
			set { m_connType = value; }
		}

		public virtual FtpsConnectionManager.CipherTypes CipherType
		{
			get { return FtpsConnectionManager.CipherTypes.All; }
			set {  }
		}

		public FtpsConnectionManager.ProxyTypes ProxyType
		{
			get { return m_proxyType; }
			set { m_proxyType = value; }
		}
		#endregion

		#region Private Members
		/// <summary>
		/// A non-empty m_connectionString is the only source used. Each key is looked up with the
		/// current property value as the third argument to Utils.GetParameter. Otherwise each
		/// argument replaces the current value only when it differs from its default, as tested in
		/// that branch.
		/// </summary>
		private void _Construct(
			FtpsConnectionManager.ConnectionTypes connType,
			String serverHost,
			int serverPort,
			String serverUser,
			String serverPwd,
			int serverTimeout,
			bool retainSameConnection,
			String certFile,
			String certPwd,
			string logFile,
			bool passiveMode,
			bool passiveIgnoreAddress,
			bool transferBinary,
			bool clearCommandChannel,
			FtpsConnectionManager.CipherTypes cipherType,
			bool clearDataChannel,
			FtpsConnectionManager.ProxyTypes proxyType,
			String proxyHost,
			int proxyPort,
			String proxyUser,
			String proxyPwd)
		{
			if (!String.IsNullOrEmpty(m_connectionString))
			{
                string cstmp = Utils.GetParameter(m_connectionString, "ConnectionType", (object)ConnectionType);

                // The short values Explicit and Implicit map to the SSL variants. Any other text
                // must be an exact ConnectionTypes name, or Enum.Parse throws.
                if (cstmp == "Explicit")
                {
                    ConnectionType = FtpsConnectionManager.ConnectionTypes.ExplicitSSL;
                }
                else if (cstmp == "Implicit")
                {
                    ConnectionType = FtpsConnectionManager.ConnectionTypes.ImplicitSSL;
                }
                else
                {
                    ConnectionType = (FtpsConnectionManager.ConnectionTypes)Enum.Parse(typeof(FtpsConnectionManager.ConnectionTypes), cstmp);
                }

                ServerHost = Utils.GetParameter(m_connectionString, "ServerHost", ServerHost);
				ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerPort", (object)ServerPort));
				ServerUser = Utils.GetParameter(m_connectionString, "ServerUser", ServerUser);
				ServerPassword = Utils.GetParameter(m_connectionString, "ServerPassword", ServerPassword);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", (object)ServerTimeout));
				CertificateFile = Utils.GetParameter(m_connectionString, "CertificateFile", CertificateFile);
				CertificatePassword = Utils.GetParameter(m_connectionString, "CertificatePassword", CertificatePassword);
				LogFile = Utils.GetParameter(m_connectionString, "LogFile", LogFile);
				PassiveMode = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "PassiveMode", (object)PassiveMode));
				PassiveIgnoreAddress = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "PassiveIgnoreAddress", (object)PassiveIgnoreAddress));
				TransferBinary = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "TransferBinary", (object)TransferBinary));
				ClearCommandChannel = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ClearCommandChannel", (object)ClearCommandChannel));
				CipherType = (FtpsConnectionManager.CipherTypes)Enum.Parse(typeof(FtpsConnectionManager.CipherTypes), Utils.GetParameter(m_connectionString, "CipherType", (object)CipherType));
				ClearDataChannel = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ClearDataChannel", (object)ClearDataChannel));
				// Assigning RetainSameConnection runs Close, so applying a connection string with
				// this key set to False disconnects an open connection.
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", (object)RetainSameConnection));
				ProxyType = (FtpsConnectionManager.ProxyTypes)Enum.Parse(typeof(FtpsConnectionManager.ProxyTypes), Utils.GetParameter(m_connectionString, "ProxyType", (object)ProxyType));
				ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", (object)ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
			}
			else
			{
				ConnectionType = connType == FtpsConnectionManager.ConnectionTypes.ExplicitSSL ? ConnectionType : connType;
				ServerHost = String.IsNullOrEmpty(serverHost) ? ServerHost : serverHost;
				ServerPort = serverPort == DefaultServerPort ? ServerPort : serverPort;
				ServerUser = String.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
				ServerPassword = String.IsNullOrEmpty(serverPwd) ? ServerPassword : serverPwd;
				ServerTimeout = serverTimeout == DefaultServerTimeout ? ServerTimeout : serverTimeout;
				CertificateFile = String.IsNullOrEmpty(certFile) ? CertificateFile : certFile;
				CertificatePassword = String.IsNullOrEmpty(certPwd) ? CertificatePassword : certPwd;
				LogFile = String.IsNullOrEmpty(logFile) ? LogFile : logFile;
				PassiveMode = passiveMode ? PassiveMode : passiveMode;
				PassiveIgnoreAddress = !passiveIgnoreAddress ? PassiveIgnoreAddress : passiveIgnoreAddress;
				TransferBinary = transferBinary ? TransferBinary : transferBinary;
				ClearCommandChannel = !clearCommandChannel ? ClearCommandChannel : clearCommandChannel;
				CipherType = cipherType == 0 ? CipherType : cipherType;
				ClearDataChannel = !clearDataChannel ? ClearDataChannel : clearDataChannel;
				RetainSameConnection = !retainSameConnection ? RetainSameConnection : retainSameConnection;
				ProxyType = proxyType == 0 ? ProxyType : proxyType;
				ProxyHost = String.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
				ProxyPort = proxyPort == DefaultProxyPort ? ProxyPort : proxyPort;
				ProxyUser = String.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
				ProxyPassword = String.IsNullOrEmpty(proxyPwd) ? ProxyPassword : proxyPwd;
			}
		}

        /// <summary>
        /// The checks run in a fixed order, and only the first failure sets message. The order is
        /// host, user, password, then proxy host. Proxy types FTPUser, FTPSite and FTPOpen are
        /// accepted only with an Unsecure connection type. A SOCKS or HTTP proxy passes with any
        /// connection type.
        /// </summary>
        protected virtual Boolean Validate(ref String message)
        {
            Boolean result = false;

            if (String.IsNullOrEmpty(ServerHost))
                message = Res.Connections.InvalidServerHost;
            else if (String.IsNullOrEmpty(ServerUser))
                message = Res.Connections.InvalidServerUser;
            else if (String.IsNullOrEmpty(ServerPassword))
                message = Res.Connections.InvalidServerPwd;
            else if (ProxyType != FtpsConnectionManager.ProxyTypes.None)
            {
                if (String.IsNullOrEmpty(ProxyHost))
                    message = Res.Connections.InvalidProxyHost;
                else if (
                    ConnectionType != FtpsConnectionManager.ConnectionTypes.Unsecure &&
                    (ProxyType == FtpsConnectionManager.ProxyTypes.FTPUser ||
                     ProxyType == FtpsConnectionManager.ProxyTypes.FTPSite ||
                     ProxyType == FtpsConnectionManager.ProxyTypes.FTPOpen))
                {
                    message = Res.Connections.InvalidCombinationProxyProtocol;
                }
                else result = true;
            }
            else
                result = true;

            return result;
        }

        /// <summary>
        /// The "." and ".." entries are skipped, so recursion cannot loop back on itself. Names are
        /// upper-cased before wildcard matching, because GetListing upper-cases the pattern. The
        /// filter expression runs only on names that already match the wildcard, with Owner pointed
        /// at the current entry. Subfolders are always descended into when recursive is set, even
        /// if the folder itself does not pass. Folders are added to the result only when includeDir
        /// is set and they pass.
        /// </summary>
        private void _GetRemoteFiles(
            ArrayList list,
            string directoryName,
            string matchName,
            Boolean includeDir,
            Boolean recursive,
            IGenericExpression<Boolean> filterExpr)
		{
            List<FTPFile> files = m_connection.getDirectoryListing(directoryName);

            foreach (FTPFile file in files)
            {
                string entryName = file.getName();

                if (entryName == "." || entryName == "..") continue;

                FileInfo fi = new FileInfo(file);

                Boolean add = Utils.IsWildcardMatch(matchName, 0, entryName.ToUpper(), 0);

                // Check custom filter expression
                if (add && filterExpr != null)
                {
                    filterExpr.Owner = fi;
                    add = (Boolean)filterExpr.Evaluate();
                }

                if (fi.IsDirectory)
                {
                    if (includeDir)
                        if (add) list.Add(fi);

                    if (recursive)
                        _GetRemoteFiles(list, fi.FullName, matchName, includeDir, true, filterExpr);
                }
                else
                    if (add) list.Add(fi);
            }
		}

		/// <summary>
		/// Validation runs before any network work, and a failure is thrown with the first error
		/// message. Each ConnectionTypes value is mapped to a SharpFtp connection type name; an
		/// unknown value throws.
		/// </summary>
		private FTPConnection _Connect()
		{
			string msg = string.Empty;

			/// Validate
			if (!Validate(ref msg)) throw new Exception(msg);

            WelreRio.SharpFtp.Properties p = new WelreRio.SharpFtp.Properties();

            switch (ConnectionType)
            {
                case FtpsConnectionManager.ConnectionTypes.Unsecure:
                    p.setProperty("connection.type", "FTP_CONNECTION");
                    break;
                case FtpsConnectionManager.ConnectionTypes.ExplicitSSL:
                    p.setProperty("connection.type", "AUTH_SSL_FTP_CONNECTION");
                    break;
                case FtpsConnectionManager.ConnectionTypes.ImplicitSSL:
                    p.setProperty("connection.type", "IMPLICIT_SSL_WITH_CRYPTED_DATA_FTP_CONNECTION");
                    break;
                case FtpsConnectionManager.ConnectionTypes.ExplicitTLS:
                    p.setProperty("connection.type", "AUTH_TLS_FTP_CONNECTION");
                    break;
                case FtpsConnectionManager.ConnectionTypes.ImplicitTLS:
                    p.setProperty("connection.type", "IMPLICIT_TLS_WITH_CRYPTED_DATA_FTP_CONNECTION");
                    break;
                default:
                    throw new Exception("Unhandled connection type.");
            }

            p.setProperty("connection.host", ServerHost);
            p.setProperty("connection.port", ServerPort.ToString());
            p.setProperty("user.login", ServerUser);
            p.setProperty("user.password", ServerPassword);
            p.setProperty("user.account", ProxyPassword);
            // ServerTimeout is held in seconds, and the default of 60 is sent as "60000".
            p.setProperty("connection.timeout", (ServerTimeout * 1000).ToString());
            p.setProperty("connection.passive", PassiveMode.ToString());
            p.setProperty("connection.passive.ignoreaddress", PassiveIgnoreAddress.ToString());
            p.setProperty("connection.transfer.type", TransferBinary ? "binary" : "ascii");
            // The certificate is passed as file and password in one value, joined by "|", and only
            // when a file is set.
            if (!String.IsNullOrEmpty(CertificateFile))
                p.setProperty("connection.certificate", CertificateFile + "|" + CertificatePassword);

            // Proxy settings are sent only for a proxy type other than None. Each type maps to a
            // SharpFtp name, and an unmapped value throws.
            if (ProxyType != FtpsConnectionManager.ProxyTypes.None)
            {
                switch (ProxyType)
                {
                    case FtpsConnectionManager.ProxyTypes.SOCKS4:
                        p.setProperty("proxy.type", "SOCKS4");
                        break;
                    case FtpsConnectionManager.ProxyTypes.SOCKS5:
                        p.setProperty("proxy.type", "SOCKS5");
                        break;
                    case FtpsConnectionManager.ProxyTypes.HTTP:
                        p.setProperty("proxy.type", "HTTP");
                        break;
                    case FtpsConnectionManager.ProxyTypes.FTPUser:
                        p.setProperty("proxy.type", "FTP_USER");
                        break;
                    case FtpsConnectionManager.ProxyTypes.FTPSite:
                        p.setProperty("proxy.type", "FTP_SITE");
                        break;
                    case FtpsConnectionManager.ProxyTypes.FTPOpen:
                        p.setProperty("proxy.type", "FTP_OPEN");
                        break;
                    default:
                        throw new Exception("Unhandled proxy type.");
                }

                p.setProperty("proxy.host", ProxyHost);
                p.setProperty("proxy.port", ProxyPort.ToString());
                p.setProperty("proxy.user", ProxyUser);
                p.setProperty("proxy.pass", ProxyPassword);
            }

            // The factory builds the connection from the properties, and connect opens it before
            // it is returned. Any failure passes up to Connect and leaves m_connection unchanged.
            FTPConnection c = FTPConnectionFactory.getInstance(p);
            c.connect();

			return c;
		}
		#endregion

		#region Private Member Variables
		/// <summary>
		/// Default control port, also used by _Construct to tell whether a port argument was given.
		/// </summary>
		private const int DefaultServerPort = 21;
		internal const int DefaultProxyPort = 1080;
		/// <summary>
		/// Default timeout in seconds; _Connect converts it to milliseconds.
		/// </summary>
		private const int DefaultServerTimeout = 60;
		/// <summary>
		/// Status code from getConnectionStatus that IsConnected treats as closed.
		/// </summary>
		private const int ConnectionStatusClosed = 1002;

		private FTPConnection m_connection = null;

		private bool m_retainSameConnection = false;

		private bool m_passiveIgnoreAddress = false;

		/// Connection variables
		private FtpsConnectionManager.ConnectionTypes m_connType = FtpsConnectionManager.ConnectionTypes.ExplicitSSL;
		private String m_serverHost = string.Empty;
		private Int32 m_serverPort = DefaultServerPort;
		private String m_serverUser = string.Empty;
		private String m_serverPwd = string.Empty;
		private Int32 m_serverTimeout = DefaultServerTimeout;

        /// <summary>
        /// Set by the ConnectionString setter and, with passwords included, by its getter.
        /// _Construct parses settings from it.
        /// </summary>
        internal string m_connectionString = string.Empty;

		/// Connection parameters
		private String m_certFile = string.Empty;
		private String m_certPwd = string.Empty;
		private Boolean m_passiveMode = true;
		private Boolean m_transferBinary = true;

        /// Proxy variables
        private FtpsConnectionManager.ProxyTypes m_proxyType = FtpsConnectionManager.ProxyTypes.None;
        private String m_proxyHost = string.Empty;
        private Int32 m_proxyPort = DefaultProxyPort;
        private String m_proxyUser = string.Empty;
        private String m_proxyPwd = string.Empty;
		#endregion

        #region Inner Classes

        /// <summary>
        /// Exposes a SharpFtp FTPFile through IFileInfo. It serves both as listing results and as
        /// the Owner that Flee filter expressions are evaluated against.
        /// </summary>
        private class FileInfo : IFileInfo
        {
            FTPFile m_file = null;

            public FileInfo(FTPFile file)
            {
                m_file = file;
            }

            #region IFileInfo Members

            public string Name
            {
                get
                {
                    // Strips any folder part from the entry name, so only the last segment is
                    // returned.
                    return Path.GetFileName(m_file.getName());
                }
            }

            public string FullName
            {
                get
                {
                    // Full path of the entry; _GetRemoteFiles lists this path when it recurses
                    // into a subfolder.
                    return m_file.getFile();
                }
            }

            public long Size
            {
                get
                {
                    return m_file.getSize();
                }
            }

            public System.DateTime ModifiedTime
            {
                get
                {
                    return m_file.getDate();
                }
            }

            public Boolean IsDirectory
            {
                get
                {
                    return m_file.isDirectory();
                }
            }

            #endregion
        }
        #endregion
	}
}
