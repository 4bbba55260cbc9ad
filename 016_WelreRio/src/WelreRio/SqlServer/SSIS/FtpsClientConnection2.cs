/*
 * Wraps a Rebex FTP client so callers can upload, download, list, rename and delete remote files
 * over plain FTP or FTP over TLS, optionally through a proxy. Settings live in private fields.
 * They are seeded by the constructor and can be changed through individual properties or by
 * parsing a connection string. Connect has _tryConnect build a configured client from them, and
 * every remote operation after that goes through m_conn. Remote paths pass through
 * _getServerSpecialPath so they use the configured separator. Uploads and listings change the
 * server's current directory temporarily under a lock on the instance and restore it before
 * returning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Holds at most one live client in m_conn. Remote operations use it directly, so Connect must
	/// have succeeded before any of them is called.
	/// </summary>
	internal sealed class FtpsClientConnection2 : BaseConnection, IFtpsClientConnection, IFtpClient
	{
		#region Field members
		/// <summary>
		/// Holds the text last given to the ConnectionString setter. The getter also overwrites it
		/// with the generated string plus the three passwords.
		/// </summary>
		internal string m_connectionString;
        internal const int DefaultProxyPort = 1080;                             // default port number of SOCKS Proxy

		/// <summary>
		/// Null before Connect and after Dispose. IsConnected treats null and a Disconnected state
		/// alike.
		/// </summary>
		private Rebex.Net.Ftp		m_conn;
        private FtpsConnectionManager.ConnectionTypes m_ConnectionType;
		private string				m_ServerHost;
		private int					m_ServerPort;
		private string				m_ServerUser;
		private string				m_ServerPassword;
		private int					m_ServerTimeout;
		private string				m_CertificateFile;
		private string				m_CertificatePassword;
		private string				m_LogFile;
		private bool				m_PassiveMode;
        private bool                m_PassiveIgnoreAddress;
		private bool				m_TransferBinary;
		private bool				m_ClearCommandChannel;
        private FtpsConnectionManager.CipherTypes m_CipherType;
		private bool				m_ClearDataChannel;
		/// <summary>
		/// Separator sent to the server. _getServerSpecialPath replaces each forward slash with
		/// this value.
		/// </summary>
		private string				m_PathSeparator;
        private FtpsConnectionManager.ProxyTypes m_ProxyType;
        private string              m_ProxyHost;                                // host address of proxy
        private int                 m_ProxyPort;                                // port number of proxy
        private string              m_ProxyUser;                                // username for proxy authentication
        private string              m_ProxyPassword;                            // password for proxy authentication
		#endregion

        /// <summary>
        /// Runs once, before the type is first used, so Curve25519 is registered with the Rebex key
        /// algorithms before any client is created.
        /// </summary>
        static FtpsClientConnection2()
        {
            Rebex.Security.Cryptography.AsymmetricKeyAlgorithm.Register(Rebex.Security.Cryptography.Curve25519.Create);
        }

        /// <summary>
        /// These defaults are the marker values that _setConnectionProperties tests for: port 21, a
        /// 60 second timeout, passive binary transfers, ExplicitSSL, a '/' separator and proxy port
        /// 1080.
        /// </summary>
        public FtpsClientConnection2()
		{
            m_connectionString = string.Empty;

		    m_ConnectionType = FtpsConnectionManager.ConnectionTypes.ExplicitSSL;
            m_ServerHost = string.Empty;
			m_ServerPort = 21;
			m_ServerUser = string.Empty;
			m_ServerPassword = string.Empty;
			m_ServerTimeout = 60;
            m_CertificateFile = string.Empty;
			m_CertificatePassword = string.Empty;
			m_LogFile = string.Empty;
			m_PassiveMode = true;
            m_PassiveIgnoreAddress = false;
			m_TransferBinary = true;
			m_ClearCommandChannel = false;
			m_ClearDataChannel = false;
            m_PathSeparator = Path.AltDirectorySeparatorChar.ToString();
            m_ProxyType = FtpsConnectionManager.ProxyTypes.None;
			m_ProxyHost = string.Empty;
            m_ProxyPort = DefaultProxyPort;
            m_ProxyUser = string.Empty;
            m_ProxyPassword = string.Empty;
		}

		#region IFtpsClientConnection members
        /// <summary>
        /// A path counts as a directory if it equals the current server directory, ignoring case,
        /// or if the server reports it exists as a directory. The first test spares a round trip
        /// for the current folder.
        /// </summary>
        public bool IsDirectory(string strPath)
        {
            strPath = _getServerSpecialPath(strPath);

            return m_conn.GetCurrentDirectory().Equals(strPath, StringComparison.OrdinalIgnoreCase) || m_conn.DirectoryExists(strPath);
        }

		/// <summary>
		/// The local file stays open only for the upload. The byte count from SendStream is
		/// returned unchanged, so it is 0 when an existing remote file blocks the write.
		/// </summary>
		public long SendFile(string strLocalFile, string strRemoteFile, bool bOverWrite)
		{
			using (Stream srLocal = File.OpenRead(strLocalFile))
			{
				return SendStream(srLocal, strRemoteFile, bOverWrite);
			}
		}

		/// <summary>
		/// Returns the byte count from PutFile, or 0 when nothing was sent. Directory changes
		/// happen under the instance lock, so concurrent uploads or listings cannot see a foreign
		/// working directory.
		/// </summary>
		public long SendStream(Stream srLocal, string strRemoteFile, bool bOverWrite)
		{
			long lRetVal = 0;

			lock (this)
			{
				// Check overwrite
				//
				if (bOverWrite || !_remoteFileExists(strRemoteFile))
				{
					string strRemoteFileName = Path.GetFileName(strRemoteFile);
					string strRemoteDir = Path.GetDirectoryName(strRemoteFile);

				    // A local FileStream sent to an existing remote directory keeps its own file
				    // name. For example, local "C:\x\a.txt" sent to remote "/in" is stored as
				    // "a.txt" inside "/in".
				    if (srLocal is FileStream && m_conn.DirectoryExists(strRemoteFile))
				    {
				        strRemoteFileName = Path.GetFileName(((FileStream)srLocal).Name);
				        strRemoteDir = strRemoteFile;
				    }

				    // Captured before any change so the finally block can move back to it.
				    string strPrevCurDir = m_conn.GetCurrentDirectory();
					try
					{
						if(!string.IsNullOrEmpty(strRemoteDir))
						{
							try
							{ 
								// If the directory cannot be entered, the upload falls back to the
								// combined full path. Clearing strPrevCurDir then skips the
								// restore, because the working directory never moved.
								m_conn.ChangeDirectory(_getServerSpecialPath(strRemoteDir)); 
							}
							catch
							{
								strRemoteFileName = _getServerSpecialPath(Path.Combine(strRemoteDir, strRemoteFileName));
								strPrevCurDir = string.Empty;
							}
						}

						// Runs relative to the directory entered above, or with the full path
						// after the fallback.
						lRetVal = m_conn.PutFile(srLocal, strRemoteFileName);
					}
					finally
					{
						// Restore prev cd
						//
						if (!string.IsNullOrEmpty(strPrevCurDir))
						{
							m_conn.ChangeDirectory(strPrevCurDir);
						}
					}
				}
			}

			return lRetVal;
		}

		/// <summary>
		/// Returns 0 without contacting the server when the local file exists and overwrite is off.
		/// Otherwise it returns the byte count from GetFile.
		/// </summary>
		public long ReceiveFile(string strRemoteFile, string strLocalFile, bool bOverWrite)
		{
			long lRetVal = 0;

			// Check overwrite
			//
			if (bOverWrite || !File.Exists(strLocalFile))
			{
				lRetVal = m_conn.GetFile(_getServerSpecialPath(strRemoteFile), strLocalFile);
            }

			return lRetVal;
		}

		public Stream ReceiveStream(string strRemoteFile)
		{
            return m_conn.GetDownloadStream(_getServerSpecialPath(strRemoteFile));
		}

	    public void SetFileTime(string strRemoteFile, DateTime dt)
	    {
	        m_conn.SetFileDateTime(_getServerSpecialPath(strRemoteFile), dt);
	    }

		/// <summary>
		/// Like the neighbouring single-call wrappers, this only converts the path and lets any
		/// library exception reach the caller.
		/// </summary>
		public void CreateDirectory(string strRemotePath)
		{
            m_conn.CreateDirectory(_getServerSpecialPath(strRemotePath));
		}

		public void DeleteDirectory(string strRemotePath)
		{
            m_conn.RemoveDirectory(_getServerSpecialPath(strRemotePath));
		}

		public void DeleteFile(string strRemoteFile)
		{
            m_conn.DeleteFile(_getServerSpecialPath(strRemoteFile));
		}

		public void RenameFile(string strRemoteFileOld, string strRemoteFileNew)
		{
            m_conn.Rename(_getServerSpecialPath(strRemoteFileOld), _getServerSpecialPath(strRemoteFileNew));
		}

		/// <summary>
		/// Non-recursive callers get no subfolder descent and no expression filter.
		/// </summary>
		public IFileInfo[] GetListing(string strRemoteFileMask, bool bRecursive, bool bIncludeDirs)
		{
			return ((IFtpClient)this).GetListing(strRemoteFileMask, bRecursive, bIncludeDirs, false, string.Empty);
		}

		/// <summary>
		/// Collects matches into an ArrayList and returns them as an IFileInfo array, which is
		/// empty when nothing matches. The recursive branch walks folders through
		/// _getRecursiveListing. The other branch lists one folder and keeps only its first match.
		/// </summary>
		public IFileInfo[] GetListing(string strRemoteFileMask, bool bRecursive, bool bIncludeDirs, bool bIncludeSubdirs, string strFileExpression)
		{
            var oFiles = new ArrayList();

            if (bRecursive)
			{
                string strFolder = strRemoteFileMask;
			    string strFileFilter = string.Empty;

			    if (Utils.IsWildcard(strRemoteFileMask) || !IsDirectory(strRemoteFileMask))
			    {
			        strFolder = Path.GetDirectoryName(strRemoteFileMask);
			        strFileFilter = Path.GetFileName(strRemoteFileMask).ToUpper();
			    }

			    strFolder = Utils.GetAltDirectoryPath(strFolder);

				// An empty filter, left when the mask was a directory, becomes "*" so every entry
				// passes the wildcard test.
				if (string.IsNullOrEmpty(strFileFilter)) strFileFilter = "*";

				// The expression is compiled once against a blank FileInfo. _getRecursiveListing
				// then points its Owner at each item before evaluating it.
				var fleeExpression = !string.IsNullOrEmpty(strFileExpression) ?
					Utils.GetFLEEContext(new FileInfo()).CompileGeneric<bool>(strFileExpression) : null;

                _getRecursiveListing(oFiles, strFolder, strFileFilter, bIncludeDirs, bIncludeSubdirs, fleeExpression);
            }
            else
            {
                // Without a folder part, the server's current directory is listed.
                string strFolder = Path.GetDirectoryName(strRemoteFileMask);
                string strFileFilter = Path.GetFileName(strRemoteFileMask).ToUpper();
                var cltRemote = _getListSafe(string.IsNullOrEmpty(strFolder) ? m_conn.GetCurrentDirectory() : Utils.GetAltDirectoryPath(strFolder));

                Rebex.Net.FtpItem ftpItem = null;
                // Names are compared in upper case on both sides, so matching ignores case. The
                // loop stops at the first hit, so this branch yields at most one entry.
                foreach (Rebex.Net.FtpItem item in cltRemote)
                {
                    if (Utils.IsWildcardMatch(strFileFilter, 0, item.Name.ToUpper(), 0))
                    {
                        ftpItem = item;
                        break;
                    }
                }

				if(ftpItem != null)
				{
					// If single file without wilcard skip EnableIncludeDirs
					//
					if(!ftpItem.IsDirectory || bIncludeDirs)
					{
						var fi = new FileInfo();
						// Name and FullName come from the mask, not from the matched item, so a
						// mask like "*.csv" yields an entry named "*.csv" that carries the matched
						// item's size and dates.
						fi.Name = Path.GetFileName(strRemoteFileMask);
						fi.FullName = strRemoteFileMask;
						fi.FtpItem = ftpItem;
						oFiles.Add(fi);
					}
				}
			}

			return (IFileInfo[]) oFiles.ToArray(typeof(IFileInfo));
		}

	    /// <summary>
	    /// Lists a folder by entering it, calling GetList and returning to the previous directory,
	    /// all under the instance lock. The directory change is skipped when the folder already
	    /// equals the current one, ignoring case.
	    /// </summary>
	    private Rebex.Net.FtpItemCollection _getListSafe(string strPath)
	    {
	        Rebex.Net.FtpItemCollection coll = null;

			lock (this)
			{
			    strPath = _getServerSpecialPath(strPath);

			    var strPrevCurDir = m_conn.GetCurrentDirectory();
			    try
			    {
			        // Cd to working folder
			        //
			        if (!strPath.Equals(strPrevCurDir, StringComparison.OrdinalIgnoreCase))
			        {
			            m_conn.ChangeDirectory(strPath);
			        }

			        coll = m_conn.GetList();
			    }
			    finally
			    {
			        // Restore prev cd
			        //
			        if (!strPath.Equals(strPrevCurDir, StringComparison.OrdinalIgnoreCase))
			        {
			            m_conn.ChangeDirectory(strPrevCurDir);
			        }
			    }
			}

			return coll;
		}

		/// <summary>
		/// Listing entry. Size, dates and the directory flag are read live from the wrapped
		/// FtpItem, so FtpItem must be set before those members are used.
		/// </summary>
		private sealed class FileInfo : IFileInfo
		{
			public string Name;
			public string FullName;
			public Rebex.Net.FtpItem FtpItem;
			string IFileInfo.Name		{ get { return Name; } }
			string IFileInfo.FullName	{ get { return FullName; } }
		    public long Size            { get { return FtpItem.Length;} }
            public DateTime ModifiedTime{ get { return FtpItem.Modified; } }
            public bool IsDirectory     { get { return FtpItem.IsDirectory; } }
		    /// <summary>
		    /// Falls back to the modification time when the server supplies no creation time. Hash
		    /// is always null.
		    /// </summary>
		    public DateTime CreatedTime { get { return FtpItem.CreationTime ?? FtpItem.Modified; } }
		    string IFileInfo.Hash       { get { return null; } }
		}

        /// <summary>
        /// Appends the matches in strFolder to oFiles and descends depth first into each subfolder
        /// when bIncludeSubdirs is set. The same filter and compiled expression apply at every
        /// level.
        /// </summary>
        private void _getRecursiveListing(ArrayList oFiles, string strFolder, string strFilter, bool bIncludeDirs, bool bIncludeSubdirs, Ciloci.Flee.IGenericExpression<bool> fleeExpression)
		{
			var cltRemote = _getListSafe(strFolder);

			foreach(Rebex.Net.FtpItem file in cltRemote)
			{
			    string strName = file.Name;

				var fi = new FileInfo();
				fi.FtpItem = file;
				fi.Name = strName;
	            // FullName joins folder and name with '/', adding the slash only when missing.
	            // Folder "/in" and name "a.txt" give "/in/a.txt", and an empty folder gives just
	            // "a.txt".
	            fi.FullName = strFolder;

				if (!string.IsNullOrEmpty(fi.FullName))
				{
					if (!fi.FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
					{
						fi.FullName += Path.AltDirectorySeparatorChar;
					}
				}

			    fi.FullName += strName;

			    // The expression runs only after the wildcard matches, with its Owner switched to
			    // this item. Because one compiled expression is shared, it must be evaluated right
			    // after Owner is set.
			    bool bMath = Utils.IsWildcardMatch(strFilter, 0, strName.ToUpper(), 0);
                if (bMath && fleeExpression != null)
			    {
			        fleeExpression.Owner = fi;
			        bMath = fleeExpression.Evaluate();
			    }

				if (fi.IsDirectory)
				{
				    if (bIncludeDirs && bMath)
				    {
				        oFiles.Add(fi);
				    }

					// Subfolders are entered whether or not their own name matched, so deeper
					// files are still found.
					if (bIncludeSubdirs)
					{
					    _getRecursiveListing(oFiles, fi.FullName, strFilter, bIncludeDirs, true, fleeExpression);
                    }
				}
				else if (bMath)
                {
					oFiles.Add(fi);
				}
			}
		}

		/// <summary>
		/// Options are not supported and always throw.
		/// </summary>
		public void SetOptions(IDictionary oOptions)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Reuses a live connection and connects only when IsConnected is false. It returns the
		/// instance itself, so callers use this object as the connection.
		/// </summary>
		public override object Connect()
		{
			lock(this)
			{
				if(!IsConnected())
				{
					m_conn = _tryConnect();
				}
			}
			return this;
		}

		/// <summary>
		/// Does nothing unless IsConnected is true. Otherwise it disconnects and disposes the
		/// client, closes its log writer and clears m_conn, so a later Connect opens a new session.
		/// </summary>
		public override void Dispose()
		{
			lock(this)
			{
				if(IsConnected())
				{
					m_conn.Disconnect();
					m_conn.Dispose();

					// Close connection log writer
					//
				    if (m_conn.LogWriter != null)
				    {
				        ((IDisposable) m_conn.LogWriter).Dispose();
				        m_conn.LogWriter = null;
				    }

				    m_conn = null;
				}
			}
		}

        /// <summary>
        /// False when there is no client or the client reports Disconnected.
        /// </summary>
        public bool IsConnected()
		{
			return (m_conn != null && m_conn.State != Rebex.Net.FtpState.Disconnected);
		}

		/// <summary>
		/// Sends the raw command and returns the raw text of the next server response. A connection
		/// must already exist.
		/// </summary>
		public string SendCommand(string strCommand)
		{
            m_conn.SendCommand(strCommand);
            return m_conn.ReadResponse().Raw;
		}

        int IFtpsClientConnection.ConnectionType { get { return (int) m_ConnectionType; } set { m_ConnectionType = (FtpsConnectionManager.ConnectionTypes) value; } }
		public string ServerHost				{ get { return m_ServerHost; } set { m_ServerHost = value; } }
		public int ServerPort					{ get { return m_ServerPort; } set { m_ServerPort = value; } }
		public string ServerUser				{ get { return m_ServerUser; } set { m_ServerUser = value; } }
		public string ServerPassword			{ get { return m_ServerPassword; } set { m_ServerPassword = value; } }
		public int ServerTimeout				{ get { return m_ServerTimeout; } set { m_ServerTimeout = value; } }
		/// <summary>
		/// Reports 0 and ignores assignments; the password is always kept as given.
		/// </summary>
		int IFtpsClientConnection.ServerPasswordEncryption	{ get { return 0; } set { } }
		public string CertificateFile			{ get { return m_CertificateFile; } set { m_CertificateFile = value; } }
		public string CertificatePassword		{ get { return m_CertificatePassword; } set { m_CertificatePassword = value; } }
		public string LogFile					{ get { return m_LogFile; } set { m_LogFile = value; } }
		public bool PassiveMode					{ get { return m_PassiveMode; } set { m_PassiveMode = value; } }
        public bool PassiveIgnoreAddress		{ get { return m_PassiveIgnoreAddress; } set { m_PassiveIgnoreAddress = value; } }
		public bool TransferBinary				{ get { return m_TransferBinary; } set { m_TransferBinary = value; } }
		public bool ClearCommandChannel			{ get { return m_ClearCommandChannel; } set { m_ClearCommandChannel = value; } }
		/// <summary>
		/// Goes through the typed CipherType property, so both views share m_CipherType.
		/// </summary>
		int IFtpsClientConnection.CipherType	{ get { return (int) CipherType; } set { CipherType = (FtpsConnectionManager.CipherTypes) value; } }
		public bool ClearDataChannel			{ get { return m_ClearDataChannel; } set { m_ClearDataChannel = value; } }
		public string PathSeparator				{ get { return m_PathSeparator; } set { m_PathSeparator = value; } }

        int IFtpsClientConnection.ProxyType		{ get { return (int) m_ProxyType; } set { m_ProxyType = (FtpsConnectionManager.ProxyTypes) value; } }
        public string ProxyHost					{ get { return m_ProxyHost; } set { m_ProxyHost = value; } }
        public int ProxyPort					{ get { return m_ProxyPort; } set { m_ProxyPort = value; } }
        public string ProxyUser					{ get { return m_ProxyUser; } set { m_ProxyUser = value; } }
        public string ProxyPassword				{ get { return m_ProxyPassword; } set { m_ProxyPassword = value; } }

        /// <summary>
        /// Tells the base class not to keep the same connection unless a setting says otherwise.
        /// </summary>
        protected override bool DefaultRetainSameConnection { get { return false; } }
		#endregion

		#region Protected props
		/// <summary>
		/// The setter parses connection text into the properties. The getter builds that text back
		/// from the current properties.
		/// </summary>
		public string ConnectionString
		{
			set
			{
                // A null value is stored as empty. The locals below equal the markers
                // _setConnectionProperties tests for, so with empty text the server, proxy,
                // certificate and flag properties keep their current values.
                m_connectionString = value ?? string.Empty;
                int       p_ConnectionType = 1;
			    string    p_ServerHost = string.Empty;
			    int       p_ServerPort = 21;
			    string    p_ServerUser = string.Empty;
			    string    p_ServerPassword = string.Empty;
			    int       p_ServerTimeout = 60;
			    string    p_CertificateFile = string.Empty;
			    string    p_CertificatePassword = string.Empty;
			    string    p_Logfile = string.Empty;
			    bool      p_PassiveMode = true;
			    bool      p_PassiveIgnoreAddress = false;
			    bool      p_TransferBinary = true;
			    bool      p_ClearCommandChannel = false;
			    int       p_CipherSuites = 0;
			    bool      p_ClearDataChannel = false;
			    string    p_PathSeparator = Path.AltDirectorySeparatorChar.ToString();
				bool      p_RetainSameConnection = false;
                int       p_ProxyType = 0;
                string    p_ProxyHost = string.Empty;
                int       p_ProxyPort = FtpsClientConnection2.DefaultProxyPort;
                string    p_ProxyUser = string.Empty;
                string    p_ProxyPassword = string.Empty;

				this._setConnectionProperties( 
					(FtpsConnectionManager.ConnectionTypes)p_ConnectionType,
					p_ServerHost,
					p_ServerPort,
					p_ServerUser,
					p_ServerPassword,
					p_ServerTimeout,
					p_RetainSameConnection,
                    p_CertificateFile,
                    p_CertificatePassword,
					p_Logfile,
					p_PassiveMode,
					p_PassiveIgnoreAddress,
					p_TransferBinary,
					p_ClearCommandChannel,
                    (FtpsConnectionManager.CipherTypes)p_CipherSuites,
					p_ClearDataChannel,
					p_PathSeparator,
					(FtpsConnectionManager.ProxyTypes)p_ProxyType,
					p_ProxyHost,
					p_ProxyPort,
					p_ProxyUser,
					p_ProxyPassword
				);
			}
			get
            {
                // Segments end with ";" and the next begins with "; ", so the result holds ";;"
                // joints, such as "Timeout=60;; Certificate=". The host and port are joined as
                // "DataSource=host:port".
                string strRetVal = "ConnectionType=" + ConnectionType +
					"; DataSource=" + ServerHost +
					":" + ServerPort +
					"; UserName=" + ServerUser +
					"; Timeout=" + ServerTimeout +
					";";
				
                strRetVal = strRetVal +
					"; Certificate=" + CertificateFile +
					"; LogFile=" + LogFile +
					"; PassiveMode=" + PassiveMode +
					"; PassiveIgnoreAddress=" + PassiveIgnoreAddress +
					"; TransferBinary=" + TransferBinary +
					"; ClearCommandChannel=" + ClearCommandChannel +
					"; CipherSuites=" + CipherType +
					"; ClearDataChannel=" + ClearDataChannel +
					"; PathSeparator=" + PathSeparator +
                    ";";

				strRetVal = strRetVal + "; RetainSameConnection=" + RetainSameConnection + ";";

                strRetVal = strRetVal +
                    "; ProxyType=" + ProxyType +
                    "; ProxyHost=" + ProxyHost +
                    ":" + ProxyPort +
                    "; ProxyUser=" + ProxyUser +
                    ";";

				// The returned text omits the three passwords. m_connectionString receives the
				// same text with Password, ProxyPassword and CertificatePwd appended.
				m_connectionString = strRetVal +
                    "; Password=" + ServerPassword +
                    "; ProxyPassword=" + ProxyPassword +
				    "; CertificatePwd=" + CertificatePassword +
                    ";";

				return strRetVal;
			}
		}

        public FtpsConnectionManager.ConnectionTypes ConnectionType
		{
			set 
            {
                m_ConnectionType = value;
            }
			get 
            {
                return m_ConnectionType;
            }
		}

        public FtpsConnectionManager.CipherTypes CipherType
		{
			set 
            {
                m_CipherType = value;
            }
			get 
            {
                return m_CipherType;
            }
		}

        public FtpsConnectionManager.ProxyTypes ProxyType
        {
            set
            {
                m_ProxyType = value;
            }
            get
            {
                return m_ProxyType;
            }
        }
		#endregion

        /// <summary>
        /// Either parses every setting out of m_connectionString, using each current property as
        /// the fallback, or merges the arguments. In the merge, an argument that equals its marker
        /// value leaves the property untouched.
        /// </summary>
        private void _setConnectionProperties( 
            FtpsConnectionManager.ConnectionTypes p_ConnectionType,
            string    p_ServerHost,
            int       p_ServerPort,
            string    p_ServerUser,
            string    p_ServerPassword,
            int       p_ServerTimeout,
            bool      p_RetainSameConnection,
            string    p_CertificateFile,
            string    p_CertificatePassword,
            string    p_LogFile,
            bool      p_PassiveMode,
            bool      p_PassiveIgnoreAddress,
            bool      p_TransferBinary,
            bool      p_ClearCommandChannel,
            FtpsConnectionManager.CipherTypes  p_CipherType,
            bool      p_ClearDataChannel,
            string    p_PathSeparator,
            FtpsConnectionManager.ProxyTypes   p_ProxyType,
            string    p_ProxyHost,
            int       p_ProxyPort,
            string    p_ProxyUser,
            string    p_ProxyPassword)
        {
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                // "ftps" and "ftpss" are shorthands for explicit and implicit SSL. Any other value
                // must be an enum member name or number, or Enum.Parse throws.
                var strValue = Utils.GetParameter(m_connectionString, "ConnectionType", ConnectionType);

                if (strValue == "ftps") ConnectionType = FtpsConnectionManager.ConnectionTypes.ExplicitSSL;
                else if (strValue == "ftpss") ConnectionType = FtpsConnectionManager.ConnectionTypes.ImplicitSSL;
                else ConnectionType = (FtpsConnectionManager.ConnectionTypes)Enum.Parse(typeof(FtpsConnectionManager.ConnectionTypes), strValue);

                ServerHost = Utils.GetParameter(m_connectionString, "DataSource", ServerHost);
                // The numeric, boolean and enum conversions throw on malformed text, and the
                // properties assigned before the failing key keep their new values.
                ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "DataSourcePort", ServerPort));
                ServerUser = Utils.GetParameter(m_connectionString, "UserName", ServerUser);
                ServerPassword = Utils.GetParameter(m_connectionString, "Password", ServerPassword);
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "Timeout", ServerTimeout));
                CertificateFile = Utils.GetParameter(m_connectionString, "Certificate", CertificateFile);
                CertificatePassword = Utils.GetParameter(m_connectionString, "CertificatePwd", CertificatePassword);
                LogFile = Utils.GetParameter(m_connectionString, "LogFile", LogFile);
                PassiveMode = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "PassiveMode", PassiveMode));
                PassiveIgnoreAddress = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "PassiveIgnoreAddress", PassiveIgnoreAddress));
                TransferBinary = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "TransferBinary", TransferBinary));
                ClearCommandChannel = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ClearCommandChannel", ClearCommandChannel));
                CipherType = (FtpsConnectionManager.CipherTypes)Enum.Parse(typeof(FtpsConnectionManager.CipherTypes), Utils.GetParameter(m_connectionString, "CipherSuites", CipherType));
                ClearDataChannel = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ClearDataChannel", ClearDataChannel));
                PathSeparator = Utils.GetParameter(m_connectionString, "PathSeparator", PathSeparator);
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
                ProxyType = (FtpsConnectionManager.ProxyTypes)Enum.Parse(typeof(FtpsConnectionManager.ProxyTypes), Utils.GetParameter(m_connectionString, "ProxyType", ProxyType));
                ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
                ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
                ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
                ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
            }
            else
            {
                // Markers are the constructor defaults: empty strings, port 21, timeout 60,
                // ExplicitSSL, zero enums, '/' and proxy port 1080. Passing the default value
                // explicitly therefore cannot reset a property that was changed earlier.
                ConnectionType = p_ConnectionType == FtpsConnectionManager.ConnectionTypes.ExplicitSSL ? ConnectionType : p_ConnectionType;
                ServerHost = string.IsNullOrEmpty(p_ServerHost) ? ServerHost : p_ServerHost;
                ServerPort = p_ServerPort == 21 ? ServerPort : p_ServerPort;
                ServerUser = string.IsNullOrEmpty(p_ServerUser) ? ServerUser : p_ServerUser;
                ServerPassword = string.IsNullOrEmpty(p_ServerPassword) ? ServerPassword : p_ServerPassword;
                ServerTimeout = p_ServerTimeout == 60 ? ServerTimeout : p_ServerTimeout;
                CertificateFile = string.IsNullOrEmpty(p_CertificateFile) ? CertificateFile : p_CertificateFile;
                CertificatePassword = string.IsNullOrEmpty(p_CertificatePassword) ? CertificatePassword : p_CertificatePassword;
                LogFile = string.IsNullOrEmpty(p_LogFile) ? LogFile : p_LogFile;
                // Flags that default to true can only be switched off here, and flags that default
                // to false can only be switched on.
                PassiveMode = p_PassiveMode ? PassiveMode : p_PassiveMode;
                PassiveIgnoreAddress = !p_PassiveIgnoreAddress ? PassiveIgnoreAddress : p_PassiveIgnoreAddress;
                TransferBinary = p_TransferBinary ? TransferBinary : p_TransferBinary;
                ClearCommandChannel = !p_ClearCommandChannel ? ClearCommandChannel : p_ClearCommandChannel;
                CipherType = (int)p_CipherType == 0 ? CipherType : p_CipherType;
                ClearDataChannel = !p_ClearDataChannel ? ClearDataChannel : p_ClearDataChannel;
                PathSeparator = p_PathSeparator == Path.AltDirectorySeparatorChar.ToString() ? PathSeparator : p_PathSeparator;
                RetainSameConnection = !p_RetainSameConnection ? RetainSameConnection : p_RetainSameConnection;
                ProxyType = (int)p_ProxyType == 0 ? ProxyType : p_ProxyType;
                ProxyHost = string.IsNullOrEmpty(p_ProxyHost) ? ProxyHost : p_ProxyHost;
                ProxyPort = p_ProxyPort == DefaultProxyPort ? ProxyPort : p_ProxyPort;
                ProxyUser = string.IsNullOrEmpty(p_ProxyUser) ? ProxyUser : p_ProxyUser;
                ProxyPassword = string.IsNullOrEmpty(p_ProxyPassword) ? ProxyPassword : p_ProxyPassword;
            }
        }

	    /// <summary>
	    /// Checks host, user and password in that order, then the proxy settings. The first failure
	    /// writes its message to strError and returns false, and strError is left untouched on
	    /// success.
	    /// </summary>
	    protected bool Validate(ref string strError)
	    {
	        bool bIsValid = false;

			if(string.IsNullOrEmpty(ServerHost))
			{
				strError = Res.Connections.InvalidServerHost;
			}
			else if(string.IsNullOrEmpty(ServerUser))
			{
				strError = Res.Connections.InvalidServerUser;
			}
			else if(string.IsNullOrEmpty(ServerPassword))
			{
				strError = Res.Connections.InvalidServerPwd;
			}
            else if (ProxyType != FtpsConnectionManager.ProxyTypes.None)
            {
                if(string.IsNullOrEmpty(ProxyHost))
                {
                    strError = Res.Connections.InvalidProxyHost;
                }
                else if (ConnectionType != FtpsConnectionManager.ConnectionTypes.Unsecure && (ProxyType == FtpsConnectionManager.ProxyTypes.FTPUser || ProxyType == FtpsConnectionManager.ProxyTypes.FTPSite || ProxyType == FtpsConnectionManager.ProxyTypes.FTPOpen))
                {
                    strError = Res.Connections.InvalidCombinationProxyProtocol;
                }
                else
                {
                    bIsValid = true;
                }
            }
            else
			{
				bIsValid = true;
			}

	        return bIsValid;
	    }

		/// <summary>
		/// Builds the proxy description from the current settings. Host and port are always copied,
		/// even when the type is None.
		/// </summary>
		private Rebex.Net.FtpProxy _getFtpProxy()
		{
            var objFtpProxy = new Rebex.Net.FtpProxy();
            switch(ProxyType)
            {
                case FtpsConnectionManager.ProxyTypes.SOCKS4:
                    objFtpProxy.ProxyType = Rebex.Net.FtpProxyType.Socks4;
                    break;

                case FtpsConnectionManager.ProxyTypes.SOCKS5:
                    objFtpProxy.ProxyType = Rebex.Net.FtpProxyType.Socks5;
                    break;

                case FtpsConnectionManager.ProxyTypes.HTTP:
                    objFtpProxy.ProxyType = Rebex.Net.FtpProxyType.HttpConnect;
                    break;

                case FtpsConnectionManager.ProxyTypes.FTPSite:
                    objFtpProxy.ProxyType = Rebex.Net.FtpProxyType.FtpSite;
                    break;

                case FtpsConnectionManager.ProxyTypes.FTPOpen:
                    objFtpProxy.ProxyType = Rebex.Net.FtpProxyType.FtpOpen;
                    break;

                case FtpsConnectionManager.ProxyTypes.FTPUser:
                    objFtpProxy.ProxyType = Rebex.Net.FtpProxyType.FtpUser;
                    break;

                // None leaves the proxy type at the library's default.
                case FtpsConnectionManager.ProxyTypes.None:
                    break;
            }

            objFtpProxy.Host = ProxyHost;
            objFtpProxy.Port = ProxyPort;

            // Credentials are attached only when a proxy user is set. The password is then passed
            // as stored, even if empty.
            if (!string.IsNullOrEmpty(ProxyUser))
            {
                objFtpProxy.Credentials = new System.Net.NetworkCredential(ProxyUser, ProxyPassword);
            }

            return objFtpProxy;
		}

		/// <summary>
		/// Any exception from the existence check is swallowed and reported as false.
		/// </summary>
		private bool _remoteFileExists(string strFile)
		{
			bool bRetVal = false;
			try
			{
				bRetVal = m_conn.FileExists(_getServerSpecialPath(strFile));
			}
			catch{}
			return bRetVal;
		}

		/// <summary>
		/// Normalises the path with Utils.GetAltDirectoryPath, then swaps forward slashes for
		/// PathSeparator. With the default '/' the replace changes nothing; with a backslash,
		/// "in/a.txt" becomes "in\a.txt".
		/// </summary>
		private string _getServerSpecialPath(string strPath)
		{
            return Utils.GetAltDirectoryPath(strPath).Replace(Path.AltDirectorySeparatorChar.ToString(), this.PathSeparator);
		}

		/// <summary>
		/// Validates the settings, configures a new client, connects and logs in. It returns only a
		/// fully logged-in client. On any failure after validation it disposes the client and its
		/// log writer and rethrows.
		/// </summary>
		private Rebex.Net.Ftp _tryConnect()
		{
			Rebex.Net.Ftp ftp = new Rebex.Net.Ftp();

			string strError = string.Empty;
			// Validation failures surface as a plain Exception carrying the resource message.
			if(!Validate(ref strError))
			{
				throw new Exception(strError);
			}

			try
			{
				// Proxy
				//
                ftp.Timeout = ServerTimeout * 1000;
				ftp.Passive = PassiveMode;
				ftp.Proxy = this._getFtpProxy();
				ftp.TransferType = TransferBinary ? Rebex.Net.FtpTransferType.Binary : Rebex.Net.FtpTransferType.Ascii;
				// The data channel is encrypted unless ClearDataChannel is set. This setting has
				// effect only on secured connection types.
				ftp.SecureTransfers = !ClearDataChannel;
                ftp.Settings.EnableControlConnectionFlushing = true;
				ftp.Settings.EnableFactsNegotiation = false;
                ftp.Settings.UseLargeBuffers = true;   // To improve data transfer speeds
                ftp.Settings.SslMinimumDiffieHellmanKeySize = 768;

                // The setting is only turned on, never off, so the library default holds
                // otherwise.
                if(PassiveIgnoreAddress) {
					ftp.Settings.IgnorePassiveModeAddress = true;
				}

				// If user specifies see more control cipher suites
				switch(CipherType)
				{
					case FtpsConnectionManager.CipherTypes.FIPS:
						ftp.Settings.SslAllowedSuites = Rebex.Net.TlsCipherSuite.FIPS;
						break;
					case FtpsConnectionManager.CipherTypes.RSAOnly:
						ftp.Settings.SslAllowedSuites = Rebex.Net.TlsCipherSuite.SE_RSA;
						break;
				} 

                Rebex.Net.SslMode sslMode = Rebex.Net.SslMode.None;

                // Each secured type allows TLS 1.0 through 1.3, picks explicit or implicit mode
                // and then jumps to the Unsecure case for the shared connect steps. A plain
                // Unsecure connection keeps SslMode.None.
                switch (ConnectionType)
                {
                    case FtpsConnectionManager.ConnectionTypes.ExplicitSSL:
                        ftp.Settings.SslAllowedVersions = Rebex.Net.TlsVersion.TLS10 | Rebex.Net.TlsVersion.TLS11 | Rebex.Net.TlsVersion.TLS12 | Rebex.Net.TlsVersion.TLS13;
                        sslMode = Rebex.Net.SslMode.Explicit;
                        goto case FtpsConnectionManager.ConnectionTypes.Unsecure;

                    case FtpsConnectionManager.ConnectionTypes.ImplicitSSL:
                        ftp.Settings.SslAllowedVersions = Rebex.Net.TlsVersion.TLS10 | Rebex.Net.TlsVersion.TLS11 | Rebex.Net.TlsVersion.TLS12 | Rebex.Net.TlsVersion.TLS13;
                        sslMode = Rebex.Net.SslMode.Implicit;
                        goto case FtpsConnectionManager.ConnectionTypes.Unsecure;

                    case FtpsConnectionManager.ConnectionTypes.ExplicitTLS:
                        ftp.Settings.SslAllowedVersions = Rebex.Net.TlsVersion.TLS10 | Rebex.Net.TlsVersion.TLS11 | Rebex.Net.TlsVersion.TLS12 | Rebex.Net.TlsVersion.TLS13;
                        sslMode = Rebex.Net.SslMode.Explicit;
                        goto case FtpsConnectionManager.ConnectionTypes.Unsecure;

                    case FtpsConnectionManager.ConnectionTypes.ImplicitTLS:
                        ftp.Settings.SslAllowedVersions = Rebex.Net.TlsVersion.TLS10 | Rebex.Net.TlsVersion.TLS11 | Rebex.Net.TlsVersion.TLS12 | Rebex.Net.TlsVersion.TLS13;
                        sslMode = Rebex.Net.SslMode.Implicit;
                        goto case FtpsConnectionManager.ConnectionTypes.Unsecure;

                    // Shared tail for every type. The certificate and log writer must be in place
                    // before Connect so they apply to the handshake and to the whole session.
                    case FtpsConnectionManager.ConnectionTypes.Unsecure:
                        if(!string.IsNullOrEmpty(CertificateFile)) 
                        {
                            // Load client certificate							
                            Rebex.Security.Certificates.CertificateChain objCertChain = Rebex.Security.Certificates.CertificateChain.LoadPfx(CertificateFile, CertificatePassword);
                            ftp.Settings.SslClientCertificateRequestHandler = Rebex.Net.CertificateRequestHandler.CreateRequestHandler(objCertChain);
                        }
                        if (!string.IsNullOrEmpty(LogFile))
                        {
                            //Enable logging
                            ftp.LogWriter = new Rebex.FileLogWriter(LogFile, Rebex.LogLevel.Verbose);
                        }

                        ftp.Connect(ServerHost, ServerPort, sslMode);
                        // Login is skipped when the session is already authenticated after
                        // Connect.
                        if (!ftp.IsAuthenticated)
                        {
                            ftp.Login(ServerUser, ServerPassword, ProxyPassword);
                        }

                        // CCC is sent only after login, so the credentials still travel over the
                        // encrypted command channel.
                        if (ClearCommandChannel)
                        {
                            ftp.ClearCommandChannel();
                        }
                        break;

                    // An enum value outside the handled cases fails here instead of connecting
                    // without a known mode.
                    default:
                        throw new Exception("Connection type not recognized.");
                }
			}
			catch
			{
				// The partly built client is released so a failed attempt leaves no open socket or
				// log file behind. The original exception is then rethrown with its stack intact.
				ftp.Dispose();

				// Close connection log writer
				//
                if (ftp.LogWriter != null)
                {
                    ((IDisposable) ftp.LogWriter).Dispose();
                    ftp.LogWriter = null;
                }

			    throw;
			}
			
			return ftp;
		}
	}
}
