/*
 * Opens one authenticated SSH session through an optional HTTP-connect or SOCKS proxy, then hands
 * out clients bound to it (raw channel, SFTP, command execution, SCP) and forwards local TCP ports
 * through it. Settings arrive either as properties or as a semicolon-separated connection string
 * that Init parses; DoConnect validates them, builds the session, checks the host fingerprint and
 * authenticates. Connect(type) reuses the session while it stays connected and authenticated, and
 * caches one client per type string under a lock. The SFTP client rebinds itself through its
 * owning connection when the shared session has dropped, and Dispose tears down tunnels, session
 * and log writer.
 */
#region Using directives

using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net;

using Rebex;
using Rebex.Security.Cryptography;
using Rebex.Net;
using Rebex.IO;
using Rebex.TerminalEmulation;

using WelreRio.SqlServer.SSIS.Res;
using Ciloci.Flee;

#pragma warning disable 612, 618
#endregion

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// SSH/SFTP/SCP.
	/// </summary>
	internal sealed class SshClientConnection2 : BaseConnection, ISshClientConnection
	{
		/// <summary>
		/// Runs once before first use of the class: RSA and DSA crypto providers use the machine
		/// key store instead of the user profile store, and a Curve25519 factory is registered with
		/// the Rebex asymmetric algorithm registry so the session can negotiate it.
		/// </summary>
		static SshClientConnection2()
		{
			RSACryptoServiceProvider.UseMachineKeyStore = true;
			DSACryptoServiceProvider.UseMachineKeyStore = true;

			AsymmetricKeyAlgorithm.Register(Rebex.Security.Cryptography.Curve25519.Create);
		}

		/// <summary>
		/// Default proxy ports; the HTTP one also seeds m_proxyPort and is the sentinel Init treats
		/// as "not supplied".
		/// </summary>
		public const int ProxyHTTPDefaultPort = 80;
		public const int ProxySOCKS4DefaultPort = 1080;
		public const int ProxySOCKS5DefaultPort = 1080;

		/// <summary>
		/// Holds the last string given to the ConnectionString setter, or the full string with
		/// secrets that the getter rebuilt; Init parses it when it is non-empty.
		/// </summary>
		internal string m_connectionString = string.Empty;
		/// <summary>
		/// The single shared SSH session; null until the first Connect and after Dispose.
		/// </summary>
		private SshSession m_sshSession;
		/// <summary>
		/// Client objects keyed by the type string passed to Connect ("SSH", "SFTP", "SSHEXEC",
		/// "SCP").
		/// </summary>
		private Hashtable m_sessions = new Hashtable();
		/// <summary>
		/// Active port forwards keyed by their local endpoint string.
		/// </summary>
		private Hashtable m_tunnels = new Hashtable();
		/// <summary>
		/// Created in DoConnect only when LogFile is set, so it may be null; it is handed to every
		/// client and tunnel.
		/// </summary>
		private FileLogWriter m_logWriter;

		private string m_serverHost = string.Empty;
		/// <summary>
		/// Port and timeout defaults (22, 60 seconds) double as the "not supplied" values Init
		/// compares against.
		/// </summary>
		private int m_serverPort = 22;
		private string m_serverUser = string.Empty;
		private string m_serverPassword = string.Empty;
		private string m_serverKeyFile = string.Empty;
		private string m_serverPassphrase = string.Empty;
		/// <summary>
		/// Seconds; multiplied by 1000 wherever a Rebex timeout is set, so 60 becomes 60000 ms.
		/// </summary>
		private int m_serverTimeout = 60;
		private SshConnectionManager.ServerTypes m_serverType = SshConnectionManager.ServerTypes.Unknown;
		private string m_serverFingerprint = string.Empty;
		private bool m_transferBinary = true;
		private bool m_compression = true;

		private SshConnectionManager.ProxyTypes m_proxyType = SshConnectionManager.ProxyTypes.None;
		private string m_proxyHost = string.Empty;
		private int m_proxyPort = ProxyHTTPDefaultPort;
		private string m_proxyUser = string.Empty;
		private string m_proxyPassword = string.Empty;

		private string m_logFile = string.Empty;

		public SshClientConnection2()
		{
		}

		public override object Connect()
		{
			return Connect("SFTP");
		}

		/// <summary>
		/// Under a lock on this instance, reconnects only when IsConnected is false and builds a
		/// client for a type only the first time that type string is asked for; later calls with
		/// the same string return the cached object. An unknown type makes GetSession throw before
		/// anything is cached.
		/// </summary>
		public object Connect(string type)
		{
			lock (this)
			{
				if (!IsConnected())
					m_sshSession = DoConnect();

				if (!m_sessions.Contains(type))
					m_sessions[type] = GetSession(type);
			
				return m_sessions[type];
			}
		}

		/// <summary>
		/// Empties the client cache, disposes each tunnel (closing its listener and client
		/// sockets), then disposes the session and log writer and nulls them, so a later Connect
		/// starts from a fresh session.
		/// </summary>
		public override void Dispose()
		{
			lock (this)
			{
				m_sessions.Clear();

				foreach (Tunnel tunnel in m_tunnels.Values)
					tunnel.Dispose();

				m_tunnels.Clear();

				if (m_sshSession != null)
				{
					m_sshSession.Dispose();
					m_sshSession = null;
				}

				if (m_logWriter != null)
				{
					m_logWriter.Dispose();
					m_logWriter = null;
				}
			}
		}

		/// <summary>
		/// True only when a session exists and Rebex reports it both connected and authenticated; a
		/// session that connected but failed to authenticate counts as disconnected.
		/// </summary>
		public bool IsConnected()
		{
			return m_sshSession != null &&
				m_sshSession.IsConnected &&
				m_sshSession.IsAuthenticated;
		}

		/// <summary>
		/// Requires a live session. Any tunnel already under this name is stopped first, so calling
		/// twice with the same name replaces the forward instead of failing on a busy port.
		/// </summary>
		public void StartTunnel(string name, string localSocket)
		{
			if (!IsConnected())
				throw new Exception(Connections.ErrNotConnected);

			StopTunnel(name);

			Tunnel tunnel = new Tunnel(m_logWriter, m_sshSession, name, localSocket);
			m_tunnels[name] = tunnel;
		}

		/// <summary>
		/// Does nothing when no tunnel has this name.
		/// </summary>
		public void StopTunnel(string name)
		{
			if (m_tunnels.Contains(name))
			{
				((Tunnel)m_tunnels[name]).Dispose();
				m_tunnels.Remove(name);
			}
		}

		/// <summary>
		/// Null becomes empty and surrounding whitespace is removed, so Validate sees "  " as a
		/// missing host.
		/// </summary>
		public string ServerHost
		{
			get { return m_serverHost; }
			set
			{
				m_serverHost = value;
				if (m_serverHost == null)
					m_serverHost = string.Empty;

				m_serverHost = m_serverHost.Trim();
			}
		}

		public int ServerPort
		{
			get { return m_serverPort; }
			set { m_serverPort = value; }
		}

		/// <summary>
		/// Like the other string setters here, maps null to empty so callers and the connection
		/// string never see null.
		/// </summary>
		public string ServerUser
		{
			get { return m_serverUser; }
			set
			{
				m_serverUser = value;
				if (m_serverUser == null)
					m_serverUser = string.Empty;
			}
		}

		public string ServerPassword
		{
			get { return m_serverPassword; }
			set
			{
				m_serverPassword = value;
				if (m_serverPassword == null)
					m_serverPassword = string.Empty;
			}
		}

		public string ServerKeyFile
		{
			get { return m_serverKeyFile; }
			set
			{
				m_serverKeyFile = value;
				if (m_serverKeyFile == null)
					m_serverKeyFile = string.Empty;
			}
		}

		public string ServerPassphrase
		{
			get { return m_serverPassphrase; }
			set
			{
				m_serverPassphrase = value;
				if (m_serverPassphrase == null)
					m_serverPassphrase = string.Empty;
			}
		}

		public int ServerTimeout
		{
			get { return m_serverTimeout; }
			set { m_serverTimeout = value; }
		}

		public string LogFile
		{
			get { return m_logFile; }
			set { m_logFile = value; }
		}

		public bool TransferBinary
		{
			get { return m_transferBinary; }
			set { m_transferBinary = value; }
		}

		/// <summary>
		/// Explicit interface members expose the enums as plain ints; the setters cast without
		/// range checks, so an undefined number is stored as is.
		/// </summary>
		int ISshClientConnection.ServerType
		{
			get { return (int)ServerType; }
			set { ServerType = (SshConnectionManager.ServerTypes)value; }
		}

		public string ServerFingerprint
		{
			get { return m_serverFingerprint; }
			set { m_serverFingerprint = value; }
		}

		public bool Compression
		{
			get { return m_compression; }
			set { m_compression = value; }
		}

		int ISshClientConnection.ProxyType
		{
			get { return (int)m_proxyType; }
			set { m_proxyType = (SshConnectionManager.ProxyTypes)value; }
		}

		public string ProxyHost
		{
			get { return m_proxyHost; }
			set
			{
				m_proxyHost = value;
				if (m_proxyHost == null)
					m_proxyHost = string.Empty;

				m_proxyHost = m_proxyHost.Trim();
			}
		}

		public int ProxyPort
		{
			get { return m_proxyPort; }
			set { m_proxyPort = value; }
		}

		public string ProxyUser
		{
			get { return m_proxyUser; }
			set
			{
				m_proxyUser = value;
				if (m_proxyUser == null)
					m_proxyUser = string.Empty;
			}
		}

		public string ProxyPassword
		{
			get { return m_proxyPassword; }
			set
			{
				m_proxyPassword = value;
				if (m_proxyPassword == null)
					m_proxyPassword = string.Empty;
			}
		}

		/// <summary>
		/// Used by the base class as the RetainSameConnection value when none is set.
		/// </summary>
		protected override bool DefaultRetainSameConnection
		{
			get { return false; }
		}

		/// <summary>
		/// The getter builds "Key=value;" pairs for every setting except the three secrets and
		/// returns that, but as a side effect stores the same text plus Password, Passphrase and
		/// ProxyPassword in m_connectionString. Reading this property therefore replaces whatever
		/// string the setter stored.
		/// </summary>
		public new string ConnectionString
		{
			get
			{
				string retVal = string.Empty;

				retVal += "Host=" + ServerHost + ";";
				retVal += "Port=" + ServerPort + ";";
				retVal += "User=" + ServerUser + ";";
				retVal += "KeyFile=" + ServerKeyFile + ";";
				retVal += "Timeout=" + ServerTimeout + ";";
				retVal += "LogFile=" + LogFile + ";";
				retVal += "Binary=" + TransferBinary + ";";
				retVal += "Type=" + ServerType + ";";
				retVal += "Fingerprint=" + ServerFingerprint + ";";
				retVal += "Compression=" + Compression + ";";
				retVal += "RetainSameConnection=" + RetainSameConnection + ";";
				retVal += "ProxyType=" + ProxyType + ";";
				retVal += "ProxyHost=" + ProxyHost + ";";
				retVal += "ProxyPort=" + ProxyPort + ";";
				retVal += "ProxyUser=" + ProxyUser + ";";

				m_connectionString = retVal +
					"Password=" + ServerPassword + ";" +
					"Passphrase=" + ServerPassphrase + ";" +
					"ProxyPassword=" + ProxyPassword + ";";
				return retVal;
			}

			// Stores the string (null becomes empty) and calls Init with the same defaults each
			// field starts with. With a non-empty string Init parses it; with an empty one every
			// argument equals its sentinel, so the else branch leaves all settings unchanged.
			set
			{
				m_connectionString = value;
				if (m_connectionString == null)
					m_connectionString = string.Empty;

				Init(string.Empty, 22, string.Empty, string.Empty, string.Empty, string.Empty, 60, false,
					string.Empty, true, SshConnectionManager.ServerTypes.Unknown, string.Empty, true,
					SshConnectionManager.ProxyTypes.None, string.Empty, ProxyHTTPDefaultPort, string.Empty, string.Empty);
			}
		}

		public SshConnectionManager.ProxyTypes ProxyType
		{
			get { return m_proxyType; }
			set { m_proxyType = value; }
		}

		public SshConnectionManager.ServerTypes ServerType
		{
			get { return m_serverType; }
			set { m_serverType = value; }
		}

		/// <summary>
		/// Two modes. With a connection string, each key is read through Utils.GetParameter with
		/// the current property value as third argument, and numeric, boolean and enum keys are
		/// converted with Convert or Enum.Parse, which throw on malformed text. Without one, each
		/// argument overrides the current value only when it differs from its sentinel.
		/// </summary>
		private void Init(string serverHost, int serverPort, string serverUser, string serverPassword, string serverKeyFile,
			string serverPassphrase, int serverTimeout, bool retainSameConnection, string logFile, bool transferBinary,
			SshConnectionManager.ServerTypes serverType, string serverFingerprint, bool compression,
			SshConnectionManager.ProxyTypes proxyType, string proxyHost, int proxyPort, string proxyUser, string proxyPassword)
		{
			if (!string.IsNullOrEmpty(m_connectionString))
			{
				ServerHost = Utils.GetParameter(m_connectionString, "Host", ServerHost);
				ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "Port", ServerPort));
				ServerUser = Utils.GetParameter(m_connectionString, "User", ServerUser);
				ServerPassword = Utils.GetParameter(m_connectionString, "Password", ServerPassword);
				ServerKeyFile = Utils.GetParameter(m_connectionString, "KeyFile", ServerKeyFile);
				ServerPassphrase = Utils.GetParameter(m_connectionString, "Passphrase", ServerPassphrase);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "Timeout", ServerTimeout));
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
				LogFile = Utils.GetParameter(m_connectionString, "LogFile", LogFile);
				TransferBinary = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "Binary", TransferBinary));
				// Enum.Parse takes the enum member name, which is what the getter writes, since
				// concatenating an enum value produces its name.
				ServerType = (SshConnectionManager.ServerTypes)Enum.Parse(typeof(SshConnectionManager.ServerTypes), Utils.GetParameter(m_connectionString, "Type", ServerType));
				ServerFingerprint = Utils.GetParameter(m_connectionString, "Fingerprint", ServerFingerprint);
				Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "Compression", Compression));
				ProxyType = (SshConnectionManager.ProxyTypes)Enum.Parse(typeof(SshConnectionManager.ProxyTypes), Utils.GetParameter(m_connectionString, "ProxyType", ProxyType));
				ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
			}
			else
			{
				// Sentinels are empty string, 22, 60, false for RetainSameConnection, true for
				// TransferBinary and Compression, 0 for the enums and 80 for ProxyPort. For
				// example serverPort 2222 replaces ServerPort, while 22 keeps whatever ServerPort
				// already holds.
				ServerHost = string.IsNullOrEmpty(serverHost) ? ServerHost : serverHost;
				ServerPort = (serverPort == 22) ? ServerPort : serverPort;
				ServerUser = string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
				ServerPassword = string.IsNullOrEmpty(serverPassword) ? ServerPassword : serverPassword;
				ServerKeyFile = string.IsNullOrEmpty(serverKeyFile) ? ServerKeyFile : serverKeyFile;
				ServerPassphrase = string.IsNullOrEmpty(serverPassphrase) ? ServerPassphrase : serverPassphrase;
				ServerTimeout = (serverTimeout == 60) ? ServerTimeout : serverTimeout;
				RetainSameConnection = (retainSameConnection == false) ? RetainSameConnection : retainSameConnection;
				LogFile = string.IsNullOrEmpty(logFile) ? LogFile : logFile;
				TransferBinary = (transferBinary == true) ? TransferBinary : transferBinary;
				ServerType = ((int)serverType == 0) ? ServerType : serverType;
				ServerFingerprint = string.IsNullOrEmpty(serverFingerprint) ? ServerFingerprint : serverFingerprint;
				Compression = (compression == true) ? Compression : compression;
				ProxyType = ((int)proxyType == 0) ? ProxyType : proxyType;
				ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
				ProxyPort = (proxyPort == ProxyHTTPDefaultPort) ? ProxyPort : proxyPort;
				ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
				ProxyPassword = string.IsNullOrEmpty(proxyPassword) ? ProxyPassword : proxyPassword;
			}
		}

		/// <summary>
		/// Checks run in a fixed order and only the first failure is reported through err: host,
		/// user, then at least one of password or key file, then a proxy host whenever a proxy type
		/// is chosen. Returns true only when all pass.
		/// </summary>
		protected bool Validate(ref string err)
		{
			bool retVal = false;

			if (string.IsNullOrEmpty(ServerHost))
				err = Connections.InvalidServerHost;
			else if (string.IsNullOrEmpty(ServerUser))
				err = Connections.InvalidServerUser;
			else if (string.IsNullOrEmpty(ServerPassword) && string.IsNullOrEmpty(ServerKeyFile))
				err = Connections.InvalidServerPwd;
			else if (ProxyType != SshConnectionManager.ProxyTypes.None && string.IsNullOrEmpty(ProxyHost))
				err = Connections.InvalidProxyHost;
			else
				retVal = true;

			return retVal;
		}

		/// <summary>
		/// Maps the connection's proxy type to a Rebex proxy; the Tunnel choice becomes HTTP
		/// CONNECT. None yields a Proxy built with no arguments. Credentials are attached only when
		/// ProxyUser is non-empty, and then ProxyPassword may be empty.
		/// </summary>
		private Proxy GetProxy()
		{
			Proxy proxy = null;

			switch (ProxyType)
			{
				case SshConnectionManager.ProxyTypes.None:
				    proxy = new Proxy();
				    break;
			    case SshConnectionManager.ProxyTypes.Tunnel:
					proxy = new Proxy(Rebex.Net.ProxyType.HttpConnect, ProxyHost, ProxyPort);
					break;
				case SshConnectionManager.ProxyTypes.SOCKS4:
					proxy = new Proxy(Rebex.Net.ProxyType.Socks4, ProxyHost, ProxyPort);
					break;
				case SshConnectionManager.ProxyTypes.SOCKS5:
					proxy = new Proxy(Rebex.Net.ProxyType.Socks5, ProxyHost, ProxyPort);
					break;
				default:
					throw new ApplicationException("Unknown proxy type");
			}

			if (!string.IsNullOrEmpty(ProxyUser))
				proxy.Credentials = new System.Net.NetworkCredential(ProxyUser, ProxyPassword);

			return proxy;
		}

		/// <summary>
		/// Builds a client for the given type on top of m_sshSession, so it must run after
		/// DoConnect. SFTP, SSHEXEC and SCP clients receive this connection so they can close or
		/// reconnect it, plus the shared log writer and the timeout in milliseconds.
		/// </summary>
		private IDisposable GetSession(string type)
		{
			IDisposable session = null;

			switch (type)
			{
				case "SSH":
					// "SSH" yields a bare session channel wrapped so callers see only send,
					// receive and dispose.
					session = new Channel(m_sshSession.OpenSession());
					break;
				case "SFTP":
					SftpEx sftp = new SftpEx(this);
					sftp.LogWriter = m_logWriter;
					sftp.Timeout = ServerTimeout * 1000;
					sftp.Bind(m_sshSession);
					sftp.TransferType = TransferBinary ? SftpTransferType.Binary : SftpTransferType.Ascii;
					// Large buffers and four queued download requests are set for SFTP throughput;
					// server type values other than the three handled leave the Rebex default.
					sftp.Settings.UseLargeBuffers = true;
					sftp.Settings.DownloadQueueLength = 4;

					switch (ServerType)
					{
						case SshConnectionManager.ServerTypes.Unknown:
							sftp.ServerType = SftpServerType.Unknown;
							break;
						case SshConnectionManager.ServerTypes.Windows:
							sftp.ServerType = SftpServerType.Windows;
							break;
						case SshConnectionManager.ServerTypes.Unix:
							sftp.ServerType = SftpServerType.Unix;
							break;
					}
					session = sftp;

					break;
				case "SSHEXEC":
					SshEx ssh = new SshEx(this);
					ssh.LogWriter = m_logWriter;
					ssh.Timeout = ServerTimeout * 1000;
					ssh.Bind(m_sshSession);
					session = ssh;
					break;
				case "SCP":
					ScpEx scp = new ScpEx(this);
					scp.LogWriter = m_logWriter;
					scp.Timeout = ServerTimeout * 1000;
					scp.Bind(m_sshSession);
					session = scp;
					break;
				default:
					throw new Exception("Unknown session type");
			}

			return session;
		}

		/// <summary>
		/// Order matters: validate, open the optional log, prepare credentials, connect the
		/// transport, check the fingerprint, and only then send credentials, so a mismatched host
		/// never receives a password.
		/// </summary>
		private SshSession DoConnect()
		{
			SshSession sshSession = null;

			string err = string.Empty;
			if (!Validate(ref err))
				throw new Exception(err);

			// A new log writer is created on each connect when LogFile is set, and sessions,
			// clients and tunnels all write through it.
			if (!string.IsNullOrEmpty(LogFile))
				m_logWriter = new FileLogWriter(LogFile, Rebex.LogLevel.Debug);

			// password
			string password = ServerPassword;
			// Empty password and passphrase are turned into null before being handed to Rebex.
			if (password == string.Empty)
				password = null;

			// get private key
			SshPrivateKey key = null;
			if (!string.IsNullOrEmpty(ServerKeyFile))
			{
				string passphrase = ServerPassphrase;
				if (passphrase == string.Empty)
					passphrase = null;

				key = new SshPrivateKey(ServerKeyFile, passphrase);
			}

			// The socket is wrapped in a proxy socket even when no proxy is set, in which case
			// GetProxy returns an empty Proxy.
			sshSession = new SshSession(new ProxySocket(GetProxy()));
			sshSession.LogWriter = m_logWriter;
			sshSession.Timeout = ServerTimeout * 1000;
			sshSession.Parameters.Compression = Compression;

			// RSA is preferred, but all host key and key exchange algorithms known to Rebex stay
			// enabled, and RSA keys down to 512 bits are accepted.
			sshSession.Parameters.PreferredHostKeyAlgorithm = SshHostKeyAlgorithm.RSA; 
			sshSession.Parameters.HostKeyAlgorithms = SshHostKeyAlgorithm.All; 
			sshSession.Parameters.KeyExchangeAlgorithms = SshKeyExchangeAlgorithm.All;

            sshSession.Parameters.MinimumRsaKeySize = 512; 

            sshSession.Connect(ServerHost, ServerPort);

			// When a fingerprint is configured, it must equal the server's fingerprint text
			// ignoring case, otherwise connecting fails with a message that includes the
			// fingerprint actually seen.
			if (!string.IsNullOrEmpty(ServerFingerprint))
			{
				if (!ServerFingerprint.Equals(sshSession.Fingerprint.ToString(), StringComparison.OrdinalIgnoreCase))
					throw new Exception(string.Format(Connections.FingerprintNotMatch_1P, sshSession.Fingerprint.ToString()));
			}

			// The first attempt uses the key plus any password. The catch rethrows when only one
			// credential exists (password without key, or key without password); only when both a
			// key and a password are present does it retry with the password alone. Validate rules
			// out having neither.
			try
			{
				if (key != null)
					sshSession.Authenticate(ServerUser, password, key);
				else
					sshSession.Authenticate(ServerUser, password);
			}
			catch
			{
				// try without key, if key is challenged, but not authenticated
				if (key == null && !string.IsNullOrEmpty(password) || 
					key != null && string.IsNullOrEmpty(password))
					throw;
				sshSession.Authenticate(ServerUser, password);
			}

			return sshSession;
		}

		#region Implementation

		#region Channel

		/// <summary>
		/// Adapts a Rebex SSH channel to ISshChannel; Dispose closes the channel and send and
		/// receive pass straight through.
		/// </summary>
		private sealed class Channel : ISshChannel
		{
			private Rebex.Net.SshChannel m_channel;

			public Channel(Rebex.Net.SshChannel channel)
			{
				m_channel = channel;
			}

			public void Dispose()
			{
				m_channel.Close();
			}

			public void SendData(byte[] buff, int offset, int count)
			{
				m_channel.Send(buff, offset, count);
			}

			public int ReceiveData(byte[] buff, int offset, int count)
			{
				return m_channel.Receive(buff, offset, count);
			}
		}

		#endregion

		#region SftpEx

		/// <summary>
		/// SFTP client that is also IFtpClient. Every public operation calls ReopenConnection
		/// first, so a dropped shared session is replaced before the Rebex call. m_properties holds
		/// options from SetOptions, of which only "Remote.Mode" is read here.
		/// </summary>
		private sealed class SftpEx : Rebex.Net.Sftp, IFtpClient
		{
			private ISshClientConnection m_connection;
			private IDictionary m_properties;

			/// <summary>
			/// Listing entry whose size, times and directory flag are read live from the Rebex
			/// item; instances also serve as the Flee owner that filter expressions are compiled
			/// and evaluated against.
			/// </summary>
			private sealed class FileInfo : IFileInfo
			{
				public string Name;
				public string FullName;
				public Rebex.Net.SftpItem SftpItem;

				#region IFileInfo Members

				string IFileInfo.Name
				{
					get { return Name; }
				}

				string IFileInfo.FullName
				{
					get { return FullName; }
				}

				public long Size
				{
					get { return SftpItem.Length; }
				}

				public DateTime ModifiedTime
				{
					get { return SftpItem.Modified; }
				}

				public bool IsDirectory
				{
					get { return SftpItem.IsDirectory; }
				}

				/// <summary>
				/// Falls back to the modification time when the server reports no creation time.
				/// </summary>
				public DateTime CreatedTime
				{
					get
					{
						DateTime? time = SftpItem.CreationTime;
						return (time == null) ? SftpItem.Modified : (DateTime)time;
					}
				}

				/// <summary>
				/// SFTP listings supply no hash, so this is always null.
				/// </summary>
				string IFileInfo.Hash
				{
					get { return null; }
				}

				#endregion
			}

			public SftpEx(ISshClientConnection connection)
			{
				m_connection = connection;
			}
			
            #region IFtpClient Members

			/// <summary>
			/// An empty path counts as a directory; any error from DirectoryExists is swallowed and
			/// reported as false.
			/// </summary>
			public bool IsDirectory(string filePath)
			{
				ReopenConnection();
				bool isDir = false;
				try { isDir = string.IsNullOrEmpty(filePath) || DirectoryExists(filePath); }
				catch { }
				return isDir;
			}

			public long SendFile(string localFile, string remoteFile, bool overwrite)
			{
				ReopenConnection();

				using (Stream file = File.OpenRead(localFile))
					return SendStream(file, remoteFile, overwrite);
			}

			/// <summary>
			/// Returns the byte count from PutFile, or 0 when the target exists and overwrite is
			/// false. When the source is a FileStream and the remote path is an existing directory,
			/// the upload lands in that directory under the local file name. It switches into the
			/// target directory and uploads by bare name, restoring the previous directory
			/// afterwards.
			/// </summary>
			public long SendStream(Stream localFile, string remoteFile, bool overwrite)
			{
				ReopenConnection();

				long retVal = 0;

				lock (this)
				{
					remoteFile = Utils.GetAltDirectoryPath(remoteFile);
					if (overwrite || !FileExists(remoteFile))
					{
						string name = Path.GetFileName(remoteFile);
						string path = Utils.GetAltDirectoryPath(Path.GetDirectoryName(remoteFile));

						if (localFile is FileStream && DirectoryExists(remoteFile))
						{
							name = Path.GetFileName(((FileStream)localFile).Name);
							path = remoteFile;
						}

						// Stays null when no directory switch is attempted and becomes empty when
						// the switch fails; the finally block restores only a non-empty value, so
						// a failed switch is not undone.
						string currentDirectory = null;
						try
						{
							if (!string.IsNullOrEmpty(path))
							{
								try
								{
									currentDirectory = GetCurrentDirectory();
									ChangeDirectory(path);
								}
								catch
								{
									// When the directory cannot be entered, the upload falls back
									// to the combined directory and file path from the current
									// directory.
									name = Utils.GetAltDirectoryPath(Path.Combine(path, name));
									currentDirectory = string.Empty;
								}
							}

							retVal = PutFile(localFile, name);

							// "Remote.Mode" is parsed with int.Parse as a decimal number and
							// applied as the uploaded file's permission bits.
							if (m_properties != null && m_properties.Contains("Remote.Mode"))
							{
								int mode = int.Parse(m_properties["Remote.Mode"].ToString());
								SetAttributes(name, new SftpAttributes() { Permissions = (SftpPermissions)mode });
							}
						}
						finally
						{
							try
							{
								if (!string.IsNullOrEmpty(currentDirectory))
									ChangeDirectory(currentDirectory);
							}
							catch
							{
							}
						}
					}

					return retVal;
				}
			}

			/// <summary>
			/// Returns 0 without downloading when the local file exists and overwrite is false.
			/// </summary>
			public long ReceiveFile(string remoteFile, string localFile, bool overwrite)
			{
				ReopenConnection();

				long retVal = 0;

				if (overwrite || !File.Exists(localFile))
					retVal = GetFile(remoteFile, localFile);

				return retVal;
			}

			/// <summary>
			/// The caller owns the returned stream and must dispose it.
			/// </summary>
			public Stream ReceiveStream(string remoteFile)
			{
				ReopenConnection();
				return GetDownloadStream(remoteFile);
			}

			public void SetFileTime(string file, DateTime time)
			{
				ReopenConnection();

				SetFileDateTime(file, time);
			}

			public void CreateDirectory(string dir)
			{
				ReopenConnection();
				base.CreateDirectory(dir);
			}

			public void DeleteDirectory(string dir)
			{
				ReopenConnection();
				RemoveDirectory(dir);
			}

			public void RenameFile(string oldFile, string newFile)
			{
				ReopenConnection();
				Rename(oldFile, newFile);
			}

			public IFileInfo[] GetListing(string path, bool wildcard, bool dir1)
			{
				ReopenConnection();
				return GetListing(path, wildcard, dir1, false, string.Empty);
			}

			public IFileInfo[] GetListing(string path, bool wildcard, bool dir1, bool recursive, string filter)
			{
				ReopenConnection();

				ArrayList files = new ArrayList();

				if (wildcard)
				{
					string searchPath = path;
					string searchPattern = string.Empty;
					if (Utils.IsWildcard(path) || !IsDirectory(path))
					{
						searchPath = Path.GetDirectoryName(path);
						searchPattern = Utils.GetPosixFileName(path).ToUpper();
					}
					searchPath = Utils.GetAltDirectoryPath(searchPath);
					if (string.IsNullOrEmpty(searchPattern))
						searchPattern = "*";

					IGenericExpression<bool> exp = null;
					if (!string.IsNullOrEmpty(filter))
						exp = Utils.GetFLEEContext(new FileInfo()).CompileGeneric<bool>(filter);

					FindFiles(files, searchPath, searchPattern, dir1, recursive, exp);
				}
				else
				{
					SftpItemCollection sftpItems = GetList(path);
					if (sftpItems.Count > 0 && (!sftpItems[0].IsDirectory || dir1))
					{
						FileInfo fileInfo = new FileInfo();
						fileInfo.Name = Path.GetFileName(path);
						fileInfo.FullName = path;
						fileInfo.SftpItem = sftpItems[0];
						files.Add(fileInfo);
					}
				}

				return (IFileInfo[])files.ToArray(typeof(IFileInfo));
			}

			/// <summary>
			/// The dictionary is kept by reference, so later changes to it affect later uploads.
			/// </summary>
			public void SetOptions(IDictionary dict)
			{
				m_properties = dict;
			}

			#endregion

			/// <summary>
			/// Close and Dispose both close the owning connection rather than only this client.
			/// </summary>
			public void Close()
			{
				m_connection.Close();
			}

			protected override void Dispose(bool disposing)
			{
				if (m_connection != null)
				{
					m_connection.Close();
					m_connection = null;
				}
			}

			/// <summary>
			/// Lists path, or the current directory when path is empty, and joins each name onto
			/// path with "/". Matching is case-insensitive because both name and pattern are
			/// upper-cased, and the filter runs only for names the pattern already matched.
			/// Directories are added only when inclDirs is set and they match, but with subDirs
			/// every subdirectory is searched whether it matched or not.
			/// </summary>
			private void FindFiles(ArrayList files, string path, string pattern, bool inclDirs, bool subDirs, IGenericExpression<bool> exp)
			{
				SftpItemCollection sftpItems = string.IsNullOrEmpty(path) ? GetList() : GetList(path);
				foreach (SftpItem sftpItem in sftpItems)
				{
					string fileName = sftpItem.Name;

					FileInfo fi = new FileInfo();
					fi.SftpItem = sftpItem;
					fi.Name = fileName;
					fi.FullName = path;

					if (!string.IsNullOrEmpty(fi.FullName))
					{
						if (!fi.FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
							fi.FullName += Path.AltDirectorySeparatorChar;
					}
					fi.FullName += fileName;

					bool match = Utils.IsWildcardMatch(pattern, 0, fileName.ToUpper(), 0);
					if (match && exp != null)
					{
						exp.Owner = fi;
						match = exp.Evaluate();
					}

					if (sftpItem.IsDirectory)
					{
						if (inclDirs && match)
							files.Add(fi);

						if (subDirs)
							FindFiles(files, fi.FullName, pattern, inclDirs, subDirs, exp);
					}
					else
					{
						if (match)
							files.Add(fi);
					}
				}
			}

			/// <summary>
			/// Runs under a lock on this client. When the owning connection reports it is not
			/// connected, RetainSameConnection is set to false and back to its prior value, then
			/// Connect on the owner yields a new SFTP client. This client drops its old binding and
			/// rebinds to that client's session.
			/// </summary>
			private void ReopenConnection()
			{
				lock (this)
				{
					if (m_connection != null && !m_connection.IsConnected())
					{
						bool retainSameConnection = m_connection.RetainSameConnection;
						m_connection.RetainSameConnection = false;
						m_connection.RetainSameConnection = retainSameConnection;

						Sftp sftp = (Sftp)m_connection.Connect();

						base.Disconnect();
						base.Bind(sftp.Session);
					}
				}
			}
		}

		#endregion

		#region SshEx

		private sealed class SshEx : Rebex.Net.Ssh, ISshExecute
		{
			private ISshClientConnection m_connection;

			public SshEx(ISshClientConnection connection)
			{
				m_connection = connection;
			}

			#region ISshExecute Members

			/// <summary>
			/// Starts the command, reads output until the shell ends, then returns the exit code;
			/// output and exit code come from the same shell.
			/// </summary>
			public int RunCommand(string command, out string output)
			{
				Shell shell = StartCommand(command);
				output = shell.ReadAll();
				return shell.GetExitCode();
			}

			#endregion

			protected override void Dispose(bool disposing)
			{
				if (m_connection != null)
				{
					m_connection.Close();
					m_connection = null;
				}
			}
		}

		#endregion

		#region ScpEx

		private sealed class ScpEx : Rebex.Net.Scp, IScpClient
		{
			private ISshClientConnection m_connection;

			public ScpEx(ISshClientConnection connection)
			{
				m_connection = connection;
			}

			#region IScpClient Members

			/// <summary>
			/// Only overwrite set to false proceeds; passing true always throws.
			/// </summary>
			public void Send(string localFile, string remoteFile, bool overwrite)
			{
				if (overwrite)
					throw new Exception("Operation not supported by this protocol");
				base.PutFile(localFile, remoteFile);
			}

			public void Receive(string remoteFile, string localFile, bool overwrite)
			{
				if (overwrite)
					throw new Exception("Operation not supported by this protocol");
				base.GetFile(remoteFile, localFile);
			}

			#endregion

			protected override void Dispose(bool disposing)
			{
				if (m_connection != null)
				{
					m_connection.Close();
					m_connection = null;
				}
			}
		}

		#endregion

		#region Tunnel

		/// <summary>
		/// Forwards one local IPv4 TCP listener through the SSH session: each accepted client gets
		/// its own tunnel channel to the remote endpoint and two threads copying data in each
		/// direction. m_sockets tracks live client sockets so Dispose can close them.
		/// </summary>
		private sealed class Tunnel : IDisposable
		{
			private ILogWriter m_logWriter;
			private SshSession m_sshSession;
			private Socket m_listenSocket;
			private IPEndPoint m_remoteEP;
			/// <summary>
			/// Goes up by 2 per accepted client and down by 1 in each DoClose, so it returns to its
			/// previous value once both copy threads of a client finish; it is used only in log
			/// messages.
			/// </summary>
			private int m_connections;
			private ArrayList m_sockets = new ArrayList();

			public Tunnel(ILogWriter logWriter, SshSession sshSession, string name, string localSocket)
			{
				m_logWriter = logWriter;

				m_sshSession = sshSession;

				string[] tokens = name.Split(':');
				IPEndPoint localEP = new IPEndPoint(IPAddress.Parse(tokens[0]), int.Parse(tokens[1]));
				m_listenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				m_listenSocket.Bind(localEP);

				tokens = localSocket.Split(':');
				m_remoteEP = new IPEndPoint(IPAddress.Parse(tokens[0]), int.Parse(tokens[1]));

				StartListening();
			}

			/// <summary>
			/// Closing the listener makes Accept in the listening thread fail, which ends that
			/// loop; each tracked client socket is then closed under the lock, ignoring errors,
			/// which ends its copy threads.
			/// </summary>
			public void Dispose()
			{
				if (m_listenSocket != null)
				{
					m_listenSocket.Close();
					m_listenSocket = null;
				}

				lock (this)
				{
					foreach (Socket socket in m_sockets)
					{
						try
						{
							socket.Close();
						}
						catch
						{
						}
					}
					m_sockets.Clear();
				}
			}

			private void WriteLog(string msg)
			{
				if (m_logWriter != null)
					m_logWriter.Write(Rebex.LogLevel.Debug, m_sshSession.GetType(), 0, "SSH", msg);
			}

			private void StartListening()
			{
				// Backlog of 4 pending connections; the accept loop runs on its own thread so the
				// constructor returns at once.
				m_listenSocket.Listen(4);
				Thread listenThread = new Thread(new ThreadStart(DoListening));
				listenThread.Start();
			}

			/// <summary>
			/// Accept loop: a client whose tunnel channel cannot be opened is logged and closed
			/// while the loop continues. Any SocketException outside that step ends the loop and
			/// closes the client socket accepted last.
			/// </summary>
			private void DoListening()
			{
				Socket clientSocket = null;

				try
				{
					while (true)
					{
						clientSocket = null;
						clientSocket = m_listenSocket.Accept();
						WriteLog(string.Format("{0}: New client connection", DateTime.Now));

						SshChannel channel;
						try
						{
							channel = m_sshSession.OpenTcpIpTunnel(m_remoteEP);
						}
						catch (Exception ex)
						{
							WriteLog(string.Format("{0}: Channel failed: {1}", DateTime.Now, ex.Message));
							clientSocket.Close();
							continue;
						}
						lock (this)
							m_sockets.Add(clientSocket);
						m_connections += 2;
						WriteLog(string.Format("{0}: New channel {1} {2}", DateTime.Now, channel, m_connections));

						// The thread running ClientToSSHFunc copies channel data to the socket,
						// and the anonymous thread copies socket data into the channel; both
						// receive the same channel and socket.
						Thread sshThread = new Thread(new ParameterizedThreadStart(ClientToSSHFunc)); 
						Thread clientThread = new Thread(new ParameterizedThreadStart(
						delegate(object arg)
						{
							object[] args = (object[])arg;
							SshChannel channel2 = (SshChannel)args[0];
							Socket socket = (Socket)args[1];

							byte[] buff = new byte[4096];
							try
							{
								int n = 0;
								while ((n = socket.Receive(buff)) != 0)
									channel2.Send(buff, 0, n);
							}
							catch (ObjectDisposedException)
							{
							}
							catch (SocketException ex)
							{
								// Socket errors with codes 10054 and 10053 are not logged; other
								// socket errors are logged and an SSH error other than
								// ConnectionClosed is rethrown on this thread.
								if (ex.ErrorCode != 10054 && ex.ErrorCode != 10053)
									WriteLog(ex.Message);
							}
							catch (SshException ex)
							{
								if (ex.Status != SshExceptionStatus.ConnectionClosed)
									throw;
							}

							// Reached when the client stops sending (Receive returns 0) or after a
							// handled error.
							DoClose(channel2, socket);
						}));

						sshThread.Start(new object[] { channel, clientSocket });
						clientThread.Start(new object[] { channel, clientSocket }); 
					}
				}
				catch (SocketException)
				{
					if (clientSocket != null)
						clientSocket.Close();
				}
			}

			private void ClientToSSHFunc(object arg)
			{
				object[] args = (object[])arg;
				SshChannel channel = (SshChannel)args[0];
				Socket socket = (Socket)args[1];

				byte[] buff = new byte[4096];
				try
				{
					int bytesRead = 0;
					// Copies in 4096-byte chunks until the channel returns 0, then shuts down only
					// the socket's send side so the client sees end of data.
					while ((bytesRead = channel.Receive(buff, 0, buff.Length)) != 0)
						socket.Send(buff, 0, bytesRead, SocketFlags.None);
					socket.Shutdown(SocketShutdown.Send);
				}
				catch (ObjectDisposedException)
				{
				}
				catch (SocketException ex)
				{
					if (ex.ErrorCode != 10054 && ex.ErrorCode != 10053)
						WriteLog(ex.Message);
				}
				catch (SshException ex)
				{
					if (ex.Status != SshExceptionStatus.ConnectionClosed)
						throw;
				}
				DoClose(channel, socket);
			}

			/// <summary>
			/// Called once by each copy thread of a connection, so the socket and channel get
			/// closed twice. The lock on the socket keeps the two calls from interleaving, and the
			/// lock on this instance guards m_sockets against Dispose and the listener.
			/// </summary>
			private void DoClose(SshChannel channel, Socket socket)
			{
				lock (socket)
				{
					WriteLog(string.Format("{0}: Connection closed {1}", DateTime.Now, channel));
					socket.Close();
					channel.Close();
					m_connections--;
					WriteLog(string.Format("{0}: Channel closed {1} {2}", DateTime.Now, channel, m_connections));
				}

				lock (this)
				{
					int p = m_sockets.IndexOf(socket);
					if (p >= 0)
						m_sockets.RemoveAt(p);
				}
			}
		}

		#endregion

		#endregion
	}
}
