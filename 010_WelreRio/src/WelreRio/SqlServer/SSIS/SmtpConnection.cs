/*
 * Wraps a Rebex Smtp client as a send-only mail connection, configured either through properties
 * or through a semicolon-separated key=value connection string. Connect builds a client lazily
 * through _Connect, which validates the host and applies timeout, proxy, TLS mode and
 * authentication before connecting and logging in. The client is kept in m_client, and a non-null
 * m_client is the only meaning of being connected. SendMail and SendStream need a prior Connect,
 * and Close tears the client down only when RetainSameConnection is false. Every mailbox-reading
 * and folder operation throws NotSupportedException.
 */
using System;
using System.IO;
using System.Net;
using Rebex;
using Rebex.Net;

namespace WelreRio.SqlServer.SSIS
{
	internal class SmtpConnection : IMailClient, IDisposable, ISmtpConnection
	{
		#region Inner Classes

		public class Consts
		{
			/// <summary>
			/// Measured in seconds, because _Connect multiplies it by 1000; the default of 100
			/// gives a client timeout of 100000 ms. _Construct also treats this value as "not
			/// supplied" and keeps the current timeout when it is passed.
			/// </summary>
			public const int DefaultServerTimeout = 100;
			/// <summary>
			/// Also acts as the "not supplied" marker in _Construct, where a proxy port of 0 leaves
			/// the current port unchanged.
			/// </summary>
			public const int DefaultProxyPort = 0;
		}

		#endregion /Inner Classes

		#region Members

		/// <summary>
		/// Holds the live client between Connect and Close; null means not connected, and
		/// IsConnected checks only this reference, not the state of the socket.
		/// </summary>
		private Smtp m_client;

		/// <summary>
		/// Holds the raw string from the ConnectionString setter. The getter overwrites it with a
		/// copy that also carries both passwords, and _Construct parses it whenever it is
		/// non-empty.
		/// </summary>
		internal string m_connectionString = String.Empty;

		/// <summary>
		/// Defaults to explicit SSL on port 25 until a connection string or the properties change
		/// it; m_authType has no initializer and so starts at the enum's zero value.
		/// </summary>
		SmtpConnectionManager.ConnectionTypes m_connType = SmtpConnectionManager.ConnectionTypes.ExplicitSSL;
		string m_serverHost = String.Empty;
		int m_serverPort = 25;
		string m_serverUser = String.Empty;
		string m_serverPwd = String.Empty;
		int m_serverTimeout = Consts.DefaultServerTimeout;

		SmtpConnectionManager.AuthenticationTypes m_authType;

		string m_logFile = String.Empty;
		bool m_retainSameConnection = true;

		string m_proxyHost = String.Empty;
		int m_proxyPort = Consts.DefaultProxyPort;
		string m_proxyUser = String.Empty;
		string m_proxyPwd = String.Empty;

		#endregion /Members

		#region Constructors

		public SmtpConnection()
		{
		}

		#endregion /Constructors

		#region IDisposable Members

		/// <summary>
		/// Closes only when a client exists. It writes the field directly rather than the property,
		/// because the property setter would itself call Close. Clearing the flag first stops Close
		/// from skipping the teardown, and restoring it afterwards leaves the retention setting as
		/// it was.
		/// </summary>
		public void Dispose()
		{
			if (IsConnected())
			{
				bool retainSameConnection = m_retainSameConnection;
				m_retainSameConnection = false;
				Close();
				m_retainSameConnection = retainSameConnection;
			}
		}

		#endregion /IDisposable Members

		#region IMailClient Members

		public void GetMail(IMailInfo mi, String fileName)
		{
			throw new NotSupportedException();
		}

		public Object GetMailStream(IMailInfo mi)
		{
			throw new NotSupportedException();
		}

		public void DeleteMail(IMailInfo mi)
		{
			throw new NotSupportedException();
		}

		public IMailInfo[] GetMails(String search)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Requires Connect to have been called first. Otherwise m_client is null and the method
		/// throws the not-connected resource message instead of a null reference error.
		/// </summary>
		public void SendMail(String mail)
		{
			//
			// Check input.
			//
			if (!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			m_client.Send(mail);
		}

		public void SendStream(Object mail)
		{
			//
			// Check input.
			//
			if (!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// The argument must be a Stream; any other object makes this cast throw
			// InvalidCastException.
			m_client.Send((Stream)mail);
		}

		public void CopyMail(IMailInfo mi, String destinationFolder)
		{
			throw new NotSupportedException();
		}

		public void CreateFolder(String folder)
		{
			throw new NotSupportedException();
		}

		public void DeleteFolder(String folder)
		{
			throw new NotSupportedException();
		}

		public string[] GetFolders(string parent)
		{
			throw new NotSupportedException();
		}

		public IMailInfo GetMailInfo(string id)
		{
			throw new NotSupportedException();
		}

		public void SetMailSeen(IMailInfo mi, bool seen)
		{
			throw new NotSupportedException();
		}

		#endregion /IMailClient Members

		#region ISmtpConnection Members

		/// <summary>
		/// Locks on the instance so that concurrent callers build at most one client. If connected
		/// already, the existing client is reused. The method returns the connection object itself,
		/// not the Rebex client.
		/// </summary>
		public object Connect()
		{
			lock (this)
			{
				//
				// Check to see if not already connected and reopen
				// connection if it is.
				//
				if (!IsConnected())
					m_client = _Connect();

				return this;
			}
		}

		/// <summary>
		/// When RetainSameConnection is true this does nothing, so the same client survives across
		/// calls until retention is turned off or Dispose runs.
		/// </summary>
		public void Close()
		{
			//
			// Only close the connection if it should not be retained
			// between calls.
			//
			if (!RetainSameConnection)
			{
				lock (this)
				{
					//
					// Check to see if we need to really close.
					//
					if (IsConnected())
					{
						//
						// Close connection to server and log file if defined.
						//
						m_client.Dispose();
						// The log writer is released after the client and then cleared, so a later
						// connection starts without a stale writer.
						if (m_client.LogWriter != null)
						{
							((IDisposable)m_client.LogWriter).Dispose();
							m_client.LogWriter = null;
						}

						//
						// Remove the active client;
						//
						m_client = null;
					}
				}
			}
		}

		public bool IsConnected()
		{
			return (m_client != null);
		}

		/// <summary>
		/// This explicit interface view exposes the enum as an int; the cast back performs no range
		/// check.
		/// </summary>
		int ISmtpConnection.ConnectionType
		{
			get { return (int)m_connType; }
			set { m_connType = (SmtpConnectionManager.ConnectionTypes)value; }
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
			get { return m_serverPwd; }
			set { m_serverPwd = value; }
		}

		public int ServerTimeout
		{
			get { return m_serverTimeout; }
			set { m_serverTimeout = value; }
		}

		int ISmtpConnection.AuthenticationType
		{
			get { return (int)m_authType; }
			set { m_authType = (SmtpConnectionManager.AuthenticationTypes)value; }
		}

		string ISmtpConnection.LogFile
		{
			get { return m_logFile; }
			set { m_logFile = value; }
		}

		/// <summary>
		/// Every assignment calls Close, so setting this to false on a connected instance
		/// disconnects at once. Setting it to true leaves the client open, because Close returns
		/// early.
		/// </summary>
		public bool RetainSameConnection
		{
			get { return m_retainSameConnection; }
			set
			{
				m_retainSameConnection = value;
				Close();
			}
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

		/// <summary>
		/// ConnectionType and AuthenticationType here resolve to the public enum properties, so
		/// their names, such as ExplicitSSL, are written out; these are the names Enum.Parse in
		/// _Construct reads back. RetainSameConnection is written as True or False, which
		/// Convert.ToBoolean accepts.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				String connectionString =
					"ConnectionType" + "=" + ConnectionType + ";" +
					"ServerHost" + "=" + ServerHost + ";" +
					"ServerPort" + "=" + ServerPort + ";" +
					"ServerUser" + "=" + ServerUser + ";" +
					"ServerTimeout" + "=" + ServerTimeout + ";";
				connectionString +=
					"AuthenticationType" + "=" + AuthenticationType + ";" +
					"LogFile" + "=" + LogFile + ";" +
					"RetainSameConnection" + "=" + RetainSameConnection + ";" +
					"ProxyHost" + "=" + ProxyHost + ";" +
					"ProxyPort" + "=" + ProxyPort + ";" +
					"ProxyUser" + "=" + ProxyUser + ";";

				// The stored copy adds both passwords, while the returned string omits them.
				m_connectionString = connectionString +
					"ServerPassword" + "=" + ServerPassword + ";" +
					"ProxyPassword" + "=" + ProxyPassword + ";";

				return connectionString;
			}
			set
			{
                // A null value is turned into an empty string, so _Construct falls through to its
                // argument branch.
                m_connectionString = value;
                if (m_connectionString == null)
                    m_connectionString = string.Empty;

                // Every argument passed here equals the marker that the else branch of _Construct
                // treats as "keep current", so with an empty string the ordinary settings stay as
                // they were. Either branch assigns RetainSameConnection, which runs Close.
                _Construct(
				SmtpConnectionManager.ConnectionTypes.Unsecure,
					String.Empty,
					25,
					String.Empty,
					String.Empty,
					100,
					SmtpConnectionManager.AuthenticationTypes.Auto,
					String.Empty,
					true,
					String.Empty,
                    0,
					String.Empty,
					String.Empty);
			}
		}

		public SmtpConnectionManager.ConnectionTypes ConnectionType
		{
			get
			{
				return m_connType;
			}
			set
			{
				m_connType = value;
			}
		}

		public SmtpConnectionManager.AuthenticationTypes AuthenticationType
		{
			get
			{
				return m_authType;
			}
			set
			{
				m_authType = value;
			}
		}

		public string LogFile
		{
			get
			{
				return m_logFile;
			}
			set
			{
				m_logFile = value;
			}
		}

		#endregion /ISmtpConnection Members

		#region Private Methods

		/// <summary>
		/// With a stored connection string, each property is looked up by key, passing its current
		/// value as the third argument. Otherwise each argument replaces the current value only
		/// when it differs from its marker. For example, serverPort 25 keeps the existing port,
		/// while 587 sets it.
		/// </summary>
		private void _Construct(
			SmtpConnectionManager.ConnectionTypes connType,
			string serverHost,
			int serverPort,
			string serverUser,
			string serverPwd,
			int serverTimeout,

			SmtpConnectionManager.AuthenticationTypes authType,

			string logFile,
			bool retainSameConnection,

			string proxyHost,
			int proxyPort,
			string proxyUser,
			string proxyPwd)
		{
			//
			// Determine whether the connection has been established
			// with predefined connection string.
			//
			if (!String.IsNullOrEmpty(m_connectionString))
			{
				//
				// Extract information from the connection string.
				//
				ConnectionType = (SmtpConnectionManager.ConnectionTypes)Enum.Parse(typeof(SmtpConnectionManager.ConnectionTypes), Utils.GetParameter(m_connectionString, "ConnectionType", ConnectionType));
				ServerHost = Utils.GetParameter(m_connectionString, "ServerHost", ServerHost);
				// Convert.ToInt32 throws on text that is not numeric, so a malformed port or
				// timeout stops the whole parse midway. Properties already read keep their new
				// values.
				ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerPort", ServerPort));
				ServerUser = Utils.GetParameter(m_connectionString, "ServerUser", ServerUser);
				ServerPassword = Utils.GetParameter(m_connectionString, "ServerPassword", ServerPassword);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));

				AuthenticationType = (SmtpConnectionManager.AuthenticationTypes)Enum.Parse(typeof(SmtpConnectionManager.AuthenticationTypes), Utils.GetParameter(m_connectionString, "AuthenticationType", AuthenticationType));

				LogFile = Utils.GetParameter(m_connectionString, "LogFile", LogFile);
				// Assigning through the property here runs Close, so parsing a string that sets
				// retention to false disconnects an open client.
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));

				ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
			}
			else
			{
				//
				// Set as supplied or set default value.
				//
				ConnectionType = (connType == SmtpConnectionManager.ConnectionTypes.Unsecure ? ConnectionType : connType);
				ServerHost = (String.IsNullOrEmpty(serverHost) ? ServerHost : serverHost);
				ServerPort = (serverPort == 25 ? ServerPort : serverPort);
				ServerUser = (String.IsNullOrEmpty(serverUser) ? ServerUser : serverUser);
				ServerPassword = (String.IsNullOrEmpty(serverPwd) ? ServerPassword : serverPwd);
				ServerTimeout = (serverTimeout == Consts.DefaultServerTimeout ? ServerTimeout : serverTimeout);

				AuthenticationType = ((int)authType == 0 ? AuthenticationType : authType);

				LogFile = (String.IsNullOrEmpty(logFile) ? LogFile : logFile);
				// A true argument keeps the current setting and false sets it; the assignment
				// still goes through the setter and so calls Close.
				RetainSameConnection = (retainSameConnection == true ? RetainSameConnection : retainSameConnection);

				ProxyHost = (String.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost);
				ProxyPort = (proxyPort == Consts.DefaultProxyPort ? ProxyPort : proxyPort);
				ProxyUser = (String.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser);
				ProxyPassword = (String.IsNullOrEmpty(proxyPwd) ? ProxyPassword : proxyPwd);
			}
		}

		/// <summary>
		/// Only the server host is checked: an empty or null host yields the resource message and
		/// false, and anything else passes.
		/// </summary>
		private bool _Validate(ref string message)
		{
			//
			// Prepare result.
			//
			bool isValid = false;

			if (String.IsNullOrEmpty(ServerHost))
			{
				message = Res.Connections.InvalidServerHost;
				return isValid;
			}

			isValid = true;

			return isValid;
		}

		/// <summary>
		/// Builds and connects a new client without touching m_client; Connect stores the result
		/// only if this returns normally. The order matters: options are set before client.Connect,
		/// and login follows it.
		/// </summary>
		private Smtp _Connect()
		{
			//
			// Create client.
			//
			Smtp client = new Smtp();

			//
			// Execute basic param validation.
			//
			String message = String.Empty;
			if (!_Validate(ref message))
				throw new Exception(message);

			//
			// Configure network timeout.
			//
			// NOTE: The client timeout is in milliseconds while the user value is in seconds.
			//
			client.Timeout = (ServerTimeout * 1000);

			//
			// Configure proxy.
			//
			if (!String.IsNullOrEmpty(ProxyHost))
			{
				// Credentials are attached only when a proxy user is given, so an anonymous proxy
				// gets null. The proxy always uses HTTP CONNECT with Basic authentication.
				NetworkCredential cred = null;
				if (!String.IsNullOrEmpty(ProxyUser))
					cred = new NetworkCredential(ProxyUser, ProxyPassword);

				client.Proxy = new Proxy(
					ProxyType.HttpConnect,
					ProxyAuthentication.Basic,
					ProxyHost,
					ProxyPort,
					cred);
			}

			//
			// Server certificates are validated by the platform
			// when SSL/TLS is requested.
			//
			client.Settings.SslAcceptAllCertificates = false;

			//
			// Establish SSL communication based on connection type.
			//
			SslMode sslMode = SslMode.None;
			// The SSL and TLS variants map identically. Explicit modes connect in plain text and
			// upgrade, implicit modes negotiate TLS from the start, and Unsecure leaves
			// SslMode.None and the allowed protocol versions unchanged.
			switch (ConnectionType)
			{
				//
				// Establish connection for Explicit SSL.
				//
				case SmtpConnectionManager.ConnectionTypes.ExplicitSSL:
					client.Settings.SslAllowedVersions = (TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12);
					sslMode = SslMode.Explicit;
					break;

				//
				// Establish connection for Implicit SSL.
				//
				case SmtpConnectionManager.ConnectionTypes.ImplicitSSL:
					client.Settings.SslAllowedVersions = (TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12);
					sslMode = SslMode.Implicit;
					break;

				//
				// Establish connection for Explicit TLS.
				//
				case SmtpConnectionManager.ConnectionTypes.ExplicitTLS:
					client.Settings.SslAllowedVersions = (TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12);
					sslMode = SslMode.Explicit;
					break;

				//
				// Establish connection for Implicit TLS.
				//
				case SmtpConnectionManager.ConnectionTypes.ImplicitTLS:
					client.Settings.SslAllowedVersions = (TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12);
					sslMode = SslMode.Implicit;
					break;

				//
				// Establish connection for no security applied.
				//
				case SmtpConnectionManager.ConnectionTypes.Unsecure:
					break;

				default:
					throw new Exception("Unhandled connection type.");
			}

			//
			// Check to see if authentication is requested
			// and apply requested authentication type.
			//
			SmtpAuthentication authType = SmtpAuthentication.Auto;
			// Auto and NoAuthentication both leave the library's Auto mechanism selected; the
			// difference appears only after connecting, where NoAuthentication skips login
			// altogether.
			switch (AuthenticationType)
			{
				case SmtpConnectionManager.AuthenticationTypes.Plain:
					authType = SmtpAuthentication.Plain;
					break;
				case SmtpConnectionManager.AuthenticationTypes.DigestMD5:
					authType = SmtpAuthentication.DigestMD5;
					break;
				case SmtpConnectionManager.AuthenticationTypes.CramMD5:
					authType = SmtpAuthentication.CramMD5;
					break;
				case SmtpConnectionManager.AuthenticationTypes.Login:
					authType = SmtpAuthentication.Login;
					break;
				case SmtpConnectionManager.AuthenticationTypes.Ntlm:
					authType = SmtpAuthentication.Ntlm;
					break;
				case SmtpConnectionManager.AuthenticationTypes.GssApi:
					authType = SmtpAuthentication.GssApi;
					break;
				case SmtpConnectionManager.AuthenticationTypes.Auto:
				case SmtpConnectionManager.AuthenticationTypes.NoAuthentication:
					break;
				default:
					throw new Exception("Unhandled authentication type.");
			}

			try
			{
				//
				// Set log file if defined.
				//
				if (!String.IsNullOrEmpty(LogFile))
					client.LogWriter = new FileLogWriter(LogFile, LogLevel.Debug);

				//
				// Connect to server and proceed with
				// authentication if requested.
				//
				client.Connect(ServerHost, ServerPort, sslMode);
				// Without a server user, the overload taking only the mechanism is called, so no
				// user name or password is sent from this object.
				if (AuthenticationType != SmtpConnectionManager.AuthenticationTypes.NoAuthentication)
				{
					if (String.IsNullOrEmpty(ServerUser))
						client.Login(authType);
					else
						client.Login(ServerUser, ServerPassword, authType);
				}
			}
			catch
			{
				//
				// Cleanup on failure.
				//
				client.Dispose();
				// On any failure the half-built client and its log file are released before the
				// bare throw rethrows the original exception with its stack trace. Connect
				// therefore leaves m_client null, and IsConnected stays false.
				if (client.LogWriter != null)
				{
					((IDisposable)client.LogWriter).Dispose();
					client.LogWriter = null;
				}

				//
				// Forward up the exception.
				//
				throw;
			}

			//
			// Return active connection.
			//
			return client;
		}

		#endregion /Private Methods
	}
}
