/*
 * Wraps an OFTP link over TCP for an SSIS connection manager, with settings held as properties and
 * read from and written to a semicolon-separated connection string. A link is built either by
 * dialling the server through Connect, upgraded to TLS when the link reports it is secure, or by
 * listening on the server port for a peer through ReceiveSingleFile. Once a link exists,
 * InitiateSession builds an OftpSession over it from the shared static config, and Upload or
 * Download then moves the file described by SetFileDescriptor. The file factory installed by the
 * constructor maps each transferred dataset to a local path. Each session call blocks on its async
 * result and throws TimeoutException when the wait runs out.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Threading;
using OftpConnector;
using OftpConnector.data;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class OftpConnection : IOftpConnection, IOftpNetClient
	{
		/// <summary>
		/// Defaults shared with DecodeConnectionString, where an argument equal to
		/// DefaultServerPort or DefaultServerTimeout counts as not given and keeps the current
		/// value.
		/// </summary>
		public static class Consts
		{
			public const int DefaultServerPort = 3305;
			public const int DefaultSecuredServerPort = 6619;
			public const int DefaultServerTimeout = 60;
			public const int DefaultProxyPort = 0;
		}

		/// <summary>
		/// Static, so one config serves every instance; GetOftpSession writes this instance's
		/// Odette code and password into it before each session, and SetFileDescriptor reads UserId
		/// from it as the originator.
		/// </summary>
		static OftpConfig ms_globalConfig;

		bool m_isLoaded;
		bool m_isSecure;
		OftpConnector.control.NetType m_netType;

		#region Public members

		/// <summary>
		/// Holds the last string given to the ConnectionString setter, or after the getter runs,
		/// the full string with passwords; DecodeConnectionString parses from it.
		/// </summary>
		internal string m_connectionString = string.Empty;

		/// <summary>
		/// Enables strong TLS through Utils and installs the file factory that every session built
		/// by this instance uses to open local files.
		/// </summary>
		public OftpConnection()
		{
			Utils.EnableStrongTls();
			ms_fileFactory = fd =>
			{
				// A file being sent is read from the path given by SetFilePath; a received file
				// goes into the local directory under the file-name part of its dataset name, so
				// dataset in/orders.txt with directory C:\Data gives C:\Data\orders.txt.
				string filePath = fd.IsSource ? ms_filePath : Path.Combine(ms_LocalDirectory, Path.GetFileName(fd.DatasetName));
				// Runs after the path is built, so the local file keeps the received case while
				// the descriptor carries ORDERS.TXT.
				fd.DatasetName = Path.GetFileName(fd.DatasetName).ToUpper();
				return new PlainFile(filePath, fd.IsSource, false);
			};
		}

		#endregion Public members

		#region Private members

		int m_serverPort = Consts.DefaultServerPort;
		int m_serverTimeout = Consts.DefaultServerTimeout;

		string m_TLSCertPath = string.Empty;
		string m_TLSCertPass = string.Empty;

		string m_SSIDCode = string.Empty;
		string m_SSIDPassword = string.Empty;

		string m_LocalCertPath = string.Empty;
		string m_LocalCertPass = string.Empty;
		string m_RemoteCertPath = string.Empty;
		string m_RemoteCertPass = string.Empty;

		OftpTcpNet m_tcp;

		OftpSession m_session;

		/// <summary>
		/// Set by SetFileDescriptor and read by Upload and Download, so it must be set before
		/// either runs.
		/// </summary>
		OftpFileDescriptor ms_fileDescriptor;

		Func<OftpFileDescriptor, IOftpFile> ms_fileFactory;

		IPAddress m_serverHost;

		/// <summary>
		/// Runs once before the class is first used: fixes the shared protocol settings (no
		/// compression, restart allowed, 2048-byte buffers, 2 credits, a 10000 ms wait limit) and
		/// sets up assembly loading from the install folder.
		/// </summary>
		static OftpConnection()
		{
			ms_globalConfig = new OftpConfig
			{
				AllowCompression = false,
				AllowedModes = OftpConnector.data.TransferMode.Both,
				AllowedRoles = OftpConnector.control.RoleCaps.Both,
				AllowRestart = true,
				MaxBufferSize = 2048,
				MaxCredits = 2,
				SpecialLogicCaps = OftpConnector.control.Capabilities.None,
				Timeout = 10000
			};
			AssemblyResolver.InitLoadingFromInstallFolder();
		}

		/// <summary>
		/// The lock keeps two callers from building links at once; the instance itself is returned
		/// as the SSIS connection object.
		/// </summary>
		public object Connect()
		{
			lock (this)
			{
				if (m_tcp == null || !m_tcp.IsConnected)
				{
					// A link that is still connected is reused; otherwise a new one is built.
					m_tcp = InitiateInbound();
				}
				return this;
			}
		}

		/// <summary>
		/// With RetainSameConnection on, the link stays open for Connect to reuse; the manager's
		/// ReleaseConnection clears the flag for a moment when it must force a close.
		/// </summary>
		public void Close()
		{
			if (!RetainSameConnection)
			{
				lock (this)
				{
					if (m_tcp != null && m_tcp.IsConnected)
					{
						m_tcp.Disconnect();
						m_tcp = null;
					}
				}
			}
		}

		/// <summary>
		/// Each call builds a new listening link without the reuse check that Connect makes.
		/// </summary>
		public object ReceiveSingleFile()
		{
			lock (this)
			{
				m_tcp = InitiateOutbound();
				return this;
			}
		}

		/// <summary>
		/// Needs a link from Connect first, because the session is built over m_tcp; msec 0 waits
		/// up to the config timeout.
		/// </summary>
		public void InitiateSession()
		{
			m_session = GetOftpSession();
			OftpCallWithTimeout("OFTP InitiateSession", m_session.Initiate(), 0);
		}

		/// <summary>
		/// Needs InitiateSession and SetFileDescriptor first; the session reads or writes the local
		/// file through the factory set in the constructor.
		/// </summary>
		public void Upload()
		{
			OftpCallWithTimeout(string.Format("Oftp upload of {0}", ms_fileDescriptor.DatasetName),
				m_session.Upload(ms_fileDescriptor), 0);
		}

		public void Download()
		{
			OftpCallWithTimeout(
				string.Format("Oftp download of {0}", ms_fileDescriptor.DatasetName),
				m_session.Download(ms_fileDescriptor), 0);
		}

		/// <summary>
		/// Parses a colon-separated spec: field 1 is the cipher number, field 2 the dataset name,
		/// field 3 an optional FileFormat name, field 4 an optional restart position, and field 5
		/// the description. Missing trailing fields take their defaults, and a missing description
		/// is empty.
		/// </summary>
		public void SetFileDescriptor(string a)
		{
			// Example: 0:1:ORDERS.TXT:Binary:500 gives c = 5, cipher 1, dataset ORDERS.TXT, format
			// Binary, restart at 500 and an empty description; field 0 is never read, and fewer
			// than three fields makes dtl[2] throw.
			string[] dtl = a.Split(':');
			int c = dtl.Length;
			// Originator comes from the shared config, which GetOftpSession fills in, so it holds
			// the user of the most recent session built.
			ms_fileDescriptor = new OftpFileDescriptor
			{
				DatasetName = dtl[2],
				Format = c <= 3 ? FileFormat.Binary : (FileFormat)Enum.Parse(typeof(FileFormat), dtl[3]),
				DateTime = new OftpDateTime(),
				RestartPos = c <= 4 ? 0 : long.Parse(dtl[4]),
				Cipher = (CipherSelection)int.Parse(dtl[1]),
				Compression = CompressionType.Off,
				Description = c <= 5 ? string.Empty : dtl[5],
				Envelope = EnvelopeFormat.No,
				SecurityLevel = SecurityLevel.None,
				Destination = new OftpIdCode(SSIDCode), Originator = ms_globalConfig.UserId,
				ShouldSign = true
			};
		}
		
		public void SetFilePath(string a)
		{
			ms_filePath = a;
		}

		public void SetLocalDirectory(string a)
		{
			ms_LocalDirectory = a;
		}

		/// <summary>
		/// msec 0 selects the config timeout of 10000 ms, and -1 is WaitOne's infinite wait; if the
		/// call has not signalled by then, TimeoutException is thrown.
		/// </summary>
		private static void OftpCallWithTimeout(string errMsg, IAsyncResult ar, int msec)
		{
			if (!ar.AsyncWaitHandle.WaitOne(msec == 0 ? ms_globalConfig.Timeout : msec))
			{
				throw new TimeoutException();
			}
		}

		#endregion Private members

		#region IOftpConnection Members

		public IPAddress ServerHost
		{
			get { return m_serverHost; }
			set { m_serverHost = value; }
		}

		public int ServerPort
		{
			get { return m_serverPort; }
			set { m_serverPort = value; }
		}

		public int ServerTimeout
		{
			get { return m_serverTimeout; }
			set { m_serverTimeout = value; }
		}

		public string TLSCertPath
		{
			get { return m_TLSCertPath; }
			set { m_TLSCertPath = value; }
		}

		public string TLSCertPass
		{
			get { return m_TLSCertPass; }
			set { m_TLSCertPass = value; }
		}

		public IPAddress ProxyHost
		{
			get { return m_proxyHost; }
			set { m_proxyHost = value; }
		}

		public int ProxyPort
		{
			get { return m_proxyPort; }
			set { m_proxyPort = value; }
		}

		public string SSIDCode
		{
			get { return m_SSIDCode; }
			set { m_SSIDCode = value; }
		}

		public string SSIDPassword
		{
			get { return m_SSIDPassword; }
			set { m_SSIDPassword = value; }
		}

		public string LocalCertPath
		{
			get { return m_LocalCertPath; }
			set { m_LocalCertPath = value; }
		}

		public string LocalCertPass
		{
			get { return m_LocalCertPass; }
			set { m_LocalCertPass = value; }
		}

		public string RemoteCertPath
		{
			get { return m_RemoteCertPath; }
			set { m_RemoteCertPath = value; }
		}

		public string RemoteCertPass
		{
			get { return m_RemoteCertPass; }
			set { m_RemoteCertPass = value; }
		}

		/// <summary>
		/// These IOftpNetClient members forward to the current link and need Connect or
		/// ReceiveSingleFile to have set m_tcp.
		/// </summary>
		public void Disconnect()
		{
			m_tcp.Disconnect();
		}

		public Stream GetInputStream()
		{
			return m_tcp.GetInputStream();
		}

		public Stream GetOutputStream()
		{
			return m_tcp.GetOutputStream();
		}

		public bool IsConnected
		{
			get { return m_isLoaded; }
		}

		public bool IsSecure
		{
			get { return m_isSecure; }
		}

		public OftpConnector.control.NetType NetworkType
		{
			get { return m_netType; }
		}

		/// <summary>
		/// Builds Key=value; pairs for each non-secret setting, such as Host=;Port=3305; when no
		/// host is set, and returns only those.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				// Internal variables
				string result = "Host=" + ServerHost + ";";
				result += "Port=" + ServerPort + ";";
				result += "TlsCertPath=" + TLSCertPath + ";";
				result += "Timeout=" + ServerTimeout + ";";
				// Local identification
				result += "RemoteId=" + SSIDCode + ";";
				result += "LocalCertPath=" + LocalCertPath + ";";
				result += "RemoteCertPath=" + RemoteCertPath + ";";
				result += "Retain=" + RetainSameConnection + ";";
				// Proxy
				result += "ProxyHost=" + ProxyHost + ";";
				result += "ProxyPort=" + ProxyPort + ";";

				// Internal variables
				string secured = result + "TlsCertPass=" + TLSCertPass + ";";
				// Local identification
				secured += "Password=" + SSIDPassword + ";";
				secured += "LocalCertPass=" + LocalCertPass + ";";
				secured += "RemoteCertPass=" + RemoteCertPass + ";";

				// Kept with the four passwords appended but not returned, so a later
				// DecodeConnectionString on this instance can still read the passwords while
				// callers never see them.
				m_connectionString = secured;

				return result;
			}

			// Every argument passed below is a not-given value, so a non-empty string is parsed by
			// key, and an empty one leaves all current settings as they are.
			set
			{
				m_connectionString = value;
                if (m_connectionString == null)
                    m_connectionString = string.Empty;
				// Internal variables
				DecodeConnectionString(
					// Host
					null,
					// Port
					Consts.DefaultServerPort,
					// User (Logical name)
					string.Empty,
					// Password
					string.Empty,
					// Timeout
					Consts.DefaultServerTimeout,
					// Prefered format
					false,
					// TLS cert path
					string.Empty,
					// TLS cert pass
					string.Empty,
					// Local cert path
					string.Empty,
					// Local cert pass
					string.Empty,
					// Remote cert path
					string.Empty,
					// Remote cert pass
					string.Empty,
					// Odette code
					string.Empty,
					// Odette password
					string.Empty,
					// Proxy host
					null,
					// Proxy port
					0,
					// Proxy user name
					string.Empty,
					// Proxy user pass
					string.Empty
					);
			}
		}
        
		public bool RetainSameConnection
		{
			get { return m_retainSameConnection; }
			set { m_retainSameConnection = value; }
		}


		/// <summary>
		/// A non-empty m_connectionString takes precedence and every argument is ignored; otherwise
		/// each argument replaces its property only when it differs from its not-given value: null,
		/// empty, the default port or timeout, false or 0.
		/// </summary>
		void DecodeConnectionString(
			// Host
			IPAddress host,

			// Port
			int port,

			// User (Logical name)
			string user,
			// Password
			string pass,

			// Timeout
			int timeout,

			// Prefered format
			bool pref,

			// Path to TLS cert file
			string TLSCertPath,
			// TLS cert pass
			string TLSCertPass,

			// Path to local cert file
			string localCertPath,
			// Local cert pass
			string localCertPass,
			// Remote cert file path
			string remoteCertPath,
			// Remote cert per pass
			string remoteCertPass,

			// Odette code
			string code,
			// Odette password
			string odettePass,

			// Proxy host
			IPAddress proxyHost,

			// Proxy port
			int proxyPort,
			// Proxy user name
			string proxyUser,
			// Proxy user pass
			string proxyPass
			)
		{
			// Connection managers have stored information in a connection string, hence, parse it on every call.
			if (!string.IsNullOrEmpty(m_connectionString))
			{
				// Internal variables
				IPAddress ip;
				// Each key is read with the current property value as fallback; a Host that does
				// not parse as an IP address, such as a DNS name, leaves ServerHost null, which
				// ValidateConnetionParameters then rejects.
				ServerHost = IPAddress.TryParse(Utils.GetParameter(m_connectionString, "Host", ServerHost), out ip) ? ip : null;
				ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "Port", ServerPort));
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "Timeout", ServerTimeout));
				this.TLSCertPath = Utils.GetParameter(m_connectionString, "TlsCertPath", this.TLSCertPath);
				this.TLSCertPass = Utils.GetParameter(m_connectionString, "TlsCertPass", this.TLSCertPass);
				// Local identification
				SSIDCode = Utils.GetParameter(m_connectionString, "RemoteId", SSIDCode);
				SSIDPassword = Utils.GetParameter(m_connectionString, "Password", SSIDPassword);
				LocalCertPath = Utils.GetParameter(m_connectionString, "LocalCertPath", LocalCertPath);
				LocalCertPass = Utils.GetParameter(m_connectionString, "LocalCertPass", LocalCertPass);
				RemoteCertPath = Utils.GetParameter(m_connectionString, "RemoteCertPath", RemoteCertPath);
				RemoteCertPass = Utils.GetParameter(m_connectionString, "RemoteCertPass", RemoteCertPass);
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "Retain",
					RetainSameConnection));
				// Proxy
				ProxyHost = IPAddress.TryParse(Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost), out ip)
					? ip
					: null;
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
				return;
			}
			
			ServerHost = host == null ? ServerHost : host;
			// A default port argument keeps the current port.
			ServerPort = port == Consts.DefaultServerPort ? ServerPort : port;
			ServerTimeout = timeout == Consts.DefaultServerTimeout ? ServerTimeout : timeout;
			this.TLSCertPath = string.IsNullOrEmpty(TLSCertPath) ? this.TLSCertPath : TLSCertPath;
			this.TLSCertPass = string.IsNullOrEmpty(TLSCertPass) ? this.TLSCertPass : TLSCertPass;
			SSIDCode = string.IsNullOrEmpty(code) ? SSIDCode : code;
			SSIDPassword = string.IsNullOrEmpty(odettePass) ? SSIDPassword : odettePass;
			LocalCertPath = string.IsNullOrEmpty(localCertPath) ? LocalCertPath : localCertPath;
			LocalCertPass = string.IsNullOrEmpty(localCertPass) ? LocalCertPass : localCertPass;
			RemoteCertPath = string.IsNullOrEmpty(remoteCertPath) ? RemoteCertPath : remoteCertPath;
			RemoteCertPass = string.IsNullOrEmpty(remoteCertPass) ? RemoteCertPass : remoteCertPass;
			// pref can only switch RetainSameConnection on; false keeps the current value.
			RetainSameConnection = !pref ? RetainSameConnection : pref;
			ProxyHost = proxyHost == null ? ProxyHost : proxyHost;
			ProxyPort = proxyPort == 0 ? ProxyPort : proxyPort;
		}

		/// <summary>
		/// Checks the host before the Odette code, so only the first problem is reported in error;
		/// true only when both are set.
		/// </summary>
		bool ValidateConnetionParameters(ref string error)
		{
			bool result = false;

			if (ServerHost == null)
			{
				error = Res.Connections.InvalidServerHost;
			}
			else if (string.IsNullOrEmpty(SSIDCode))
			{
				error = Res.Connections.InvalidOdetteCode;
			}
			else
			{
				result = true;
			}

			return result;
		}

		OftpTcpNet InitiateInbound()
		{
			// Empty certificate paths are passed as null; a failure after validation disconnects
			// the link and rethrows.
			m_tcp = new OftpTcpNet(
				string.IsNullOrEmpty(LocalCertPath) ? null : LocalCertPath, LocalCertPass,
				string.IsNullOrEmpty(RemoteCertPath) ? null : RemoteCertPath, RemoteCertPass);
			string msg = string.Empty;
			if (!ValidateConnetionParameters(ref msg))
			{
				throw new Exception(msg);
			}

			try
			{
				m_tcp.Connect(ServerHost, ServerPort);
				// The link itself decides after connecting whether TLS is needed; a plain link is
				// returned as it is.
				if (!m_tcp.IsSecure)
					return m_tcp;

				// The TLS stream wraps the input stream. Once authenticated, the link reads and
				// writes through it; a failed authentication closes it.
				SslStream stream = new SslStream(m_tcp.GetInputStream(), false, Utils.ValidateServerCertificate, null);
				try
				{
					// The server certificate is checked by Utils.ValidateServerCertificate, with
					// the server's IP address text given as the target host.
					stream.AuthenticateAsClient(ServerHost.ToString());
					m_tcp.SetSecureStream(stream);
				}
				catch (Exception ex)
				{
					stream.Close();
					throw ex;
				}
			}
			catch
			{
				m_tcp.Disconnect();
				throw;
			}

			return m_tcp;
		}

		OftpTcpNet InitiateOutbound()
		{
			m_tcp = new OftpTcpNet(
				string.IsNullOrEmpty(LocalCertPath) ? null : LocalCertPath, LocalCertPass,
				string.IsNullOrEmpty(RemoteCertPath) ? null : RemoteCertPath, RemoteCertPass);
			string msg = string.Empty;
			if (!ValidateConnetionParameters(ref msg))
			{
				throw new Exception(msg);
			}
			try
			{
				CancellationTokenSource cts = new CancellationTokenSource();
				
				// Listens on all local addresses at ServerPort; the callback answers the peer as
				// responder, takes the speaker role, closes the session and cancels the token it
				// passed to Listen, so one exchange is served.
				m_tcp.Listen(IPAddress.Any, ServerPort, cts.Token, a =>
				{
					OftpRespond();
					// -1 waits with no limit, so this step never times out.
					OftpCallWithTimeout("OFTP BecomeSpeaker", m_session.BecomeSpeaker(), -1);
					OftpCallWithTimeout("OFTP Close", m_session.Close(null), 0);
					cts.Cancel();
				});
			}
			catch (Exception)
			{
				m_tcp.Disconnect();
				throw;
			}
			return m_tcp;
		}

		/// <summary>
		/// Puts this instance's credentials into the shared config, then builds the session with
		/// m_tcp passed twice, so m_tcp must be set first.
		/// </summary>
		OftpSession GetOftpSession()
		{
			ms_globalConfig.UserId = new OftpIdCode(SSIDCode);
			ms_globalConfig.UserPass = SSIDPassword;
			ms_globalConfig.UserData = string.Empty;

			return new OftpSession(ms_globalConfig, new OftpFileFactory(ms_fileFactory), m_tcp, m_tcp);
		}

		/// <summary>
		/// Responder counterpart of InitiateSession, used for a peer that connected to the
		/// listener.
		/// </summary>
		private void OftpRespond()
		{
			m_session = GetOftpSession();
			OftpCallWithTimeout("OFTP Respond", m_session.Respond(), 0);
		}
		private string ms_filePath = string.Empty;
		private string ms_LocalDirectory = string.Empty;
		private IPAddress m_proxyHost;
		private int m_proxyPort;
		private bool m_retainSameConnection;
		#endregion
	}


}
