/*
 * Provides an SSIS connection manager of type "SSH" that wraps one SSH client object in
 * m_connection; nearly every property simply reads or writes that object. BackendVersion picks the
 * client class (1 or 2), and changing it swaps in a new object that carries over only the
 * connection string. XML persistence stores BackendVersion, the connection string and three
 * secrets, and loading sets BackendVersion first so later values land on the final object.
 * AcquireConnection hands out either the shared object or a fresh copy, depending on
 * RetainSameConnection, and ReleaseConnection closes whichever it is given.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Registers the class with SSIS under connection type "SSH" and names the designer UI type
	/// that edits it.
	/// </summary>
	[DtsConnectionAttribute(
		ConnectionType = @"SSH",
		LocalizationType = typeof(SshConnectionManager),
		ConnectionContact = "WELRERIO LLC",
		IconResource = @"Connections.Ssh.ico",
		UITypeName = @"WelreRio.SqlServer.SSIS.SshConnectionManagerUI, WelreRio.SSISPlus.UI.2008, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SshConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		public enum ServerTypes
		{
			Unknown,
			Windows,
			Unix
		}

		public enum ProxyTypes
		{
			None,
			Tunnel,
			SOCKS4,
			SOCKS5
		}

		/// <summary>
		/// Replaced by the BackendVersion setter, so any reference to it held elsewhere can become
		/// stale after a backend change.
		/// </summary>
		private SshClientConnection m_connection;
		private int m_backendVersion = 2;

		/// <summary>
		/// m_backendVersion starts at 2, so a new manager is backed by SshClientConnection2.
		/// </summary>
		public SshConnectionManager()
		{
			m_connection = _NewConnection(BackendVersion);
		}

		/// <summary>
		/// Throws if the element is not named ConnectionManager. A missing BackendVersion attribute
		/// means backend 1. For example, a fresh manager (backend 2) loading such an element swaps
		/// to SshClientConnection before anything else is set.
		/// </summary>
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			if (rootElement.Name != "ConnectionManager")
			{
				throw new Exception(Res.Connections.SshInvalidDataNode);
			}
			if (rootElement.HasAttribute("BackendVersion"))
			{
				BackendVersion = Convert.ToInt32(rootElement.GetAttribute("BackendVersion", string.Empty));
			}
			else
			{
				BackendVersion = 1;
			}
			// Must follow the BackendVersion assignment: that setter may replace m_connection, and
			// values assigned earlier would stay on the discarded object.
			ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
			m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
			m_connection.ServerPassphrase = Utils.LoadPassword(rootElement, "ServerPassphrase");
			m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
		}

		/// <summary>
		/// Appends the element as the document's root, so doc must not already have a root element.
		/// </summary>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			XmlElement newChild = doc.CreateElement(string.Empty, "ConnectionManager", string.Empty);
			doc.AppendChild(newChild);
			newChild.SetAttribute("BackendVersion", null, BackendVersion.ToString());
			newChild.SetAttribute("ConnectionString", null, ConnectionString);
			Utils.SavePassword(newChild, "ServerPassword", m_connection.ServerPassword);
			Utils.SavePassword(newChild, "ServerPassphrase", m_connection.ServerPassphrase);
			Utils.SavePassword(newChild, "ProxyPassword", m_connection.ProxyPassword);
		}

		/// <summary>
		/// With RetainSameConnection on, every caller receives the same m_connection object.
		/// Otherwise each call builds a new client of the current backend and copies the connection
		/// string and the three secrets.
		/// </summary>
		public override object AcquireConnection(object txn)
		{
			License.Check(Res.Connections.SshDisplayName);
			SshClientConnection sshClientConnection = m_connection;
			if (!RetainSameConnection)
			{
				sshClientConnection = _NewConnection(BackendVersion);
				string connectionString = m_connection.ConnectionString;
				sshClientConnection.ConnectionString = m_connection.m_connectionString;
				sshClientConnection.ServerPassword = m_connection.ServerPassword;
				sshClientConnection.ServerPassphrase = m_connection.ServerPassphrase;
				sshClientConnection.ProxyPassword = m_connection.ProxyPassword;
			}
			return sshClientConnection;
		}

		/// <summary>
		/// A null argument closes the shared m_connection, and only if it is connected. Any other
		/// argument is cast to SshClientConnection and closed.
		/// </summary>
		public override void ReleaseConnection(object connection)
		{
			if (connection == null)
			{
				if (m_connection.IsConnected())
				{
					// RetainSameConnection is switched off only for the Close call. The finally
					// block restores it even if Close throws, so the user's setting survives.
					bool retainSameConnection = m_connection.RetainSameConnection;
					m_connection.RetainSameConnection = false;
					try
					{
						m_connection.Close();
					}
					finally
					{
						m_connection.RetainSameConnection = retainSameConnection;
					}
				}
				return;
			}
			SshClientConnection sshClientConnection = (SshClientConnection)connection;
			sshClientConnection.Close();
		}

		[Browsable(false)]
		public static string ConnectionDescription => Res.Connections.SshConnectionDescription;

		[Browsable(false)]
		public static string ConnectionDisplayName => Res.Connections.SshDisplayName;

		public override string ConnectionString
		{
			get
			{
				return m_connection.ConnectionString;
			}
			set
			{
				m_connection.ConnectionString = value;
			}
		}

		/// <summary>
		/// Setting the current value does nothing. A different value throws while connected, and
		/// otherwise replaces the client with one of the new backend.
		/// </summary>
		public int BackendVersion
		{
			get
			{
				return m_backendVersion;
			}
			set
			{
				if (m_backendVersion != value)
				{
					if (m_connection.IsConnected())
					{
						throw new Exception("Unable to change SSH backend when connected. Please close connection.");
					}
					SshClientConnection sshClientConnection = _NewConnection(value);
					// Only the connection string moves to the new client; other values set on the
					// old object are not copied here.
					sshClientConnection.ConnectionString = m_connection.m_connectionString;
					m_connection = sshClientConnection;
					m_backendVersion = value;
				}
			}
		}

		/// <summary>
		/// This and the following properties forward to m_connection, so they always reflect the
		/// client of the current backend.
		/// </summary>
		public string ServerHost
		{
			get
			{
				return m_connection.ServerHost;
			}
			set
			{
				m_connection.ServerHost = value;
			}
		}

		public int ServerPort
		{
			get
			{
				return m_connection.ServerPort;
			}
			set
			{
				m_connection.ServerPort = value;
			}
		}

		public string ServerUser
		{
			get
			{
				return m_connection.ServerUser;
			}
			set
			{
				m_connection.ServerUser = value;
			}
		}

		/// <summary>
		/// Masks the value in property grids.
		/// </summary>
		[PasswordPropertyText(true)]
		public string ServerPassword
		{
			get
			{
				return m_connection.ServerPassword;
			}
			set
			{
				m_connection.ServerPassword = value;
			}
		}

		public string ServerKeyFile
		{
			get
			{
				return m_connection.ServerKeyFile;
			}
			set
			{
				m_connection.ServerKeyFile = value;
			}
		}

		[PasswordPropertyText(true)]
		public string ServerPassphrase
		{
			get
			{
				return m_connection.ServerPassphrase;
			}
			set
			{
				m_connection.ServerPassphrase = value;
			}
		}

		public int ServerTimeout
		{
			get
			{
				return m_connection.ServerTimeout;
			}
			set
			{
				m_connection.ServerTimeout = value;
			}
		}

		/// <summary>
		/// Stored on the wrapped client and read on each AcquireConnection call.
		/// </summary>
		public bool RetainSameConnection
		{
			get
			{
				return m_connection.RetainSameConnection;
			}
			set
			{
				m_connection.RetainSameConnection = value;
			}
		}

		public string LogFile
		{
			get
			{
				return m_connection.LogFile;
			}
			set
			{
				m_connection.LogFile = value;
			}
		}

		public bool TransferBinary
		{
			get
			{
				return m_connection.TransferBinary;
			}
			set
			{
				m_connection.TransferBinary = value;
			}
		}

		public ServerTypes ServerType
		{
			get
			{
				return m_connection.ServerType;
			}
			set
			{
				m_connection.ServerType = value;
			}
		}

		public string ServerFingerprint
		{
			get
			{
				return m_connection.ServerFingerprint;
			}
			set
			{
				m_connection.ServerFingerprint = value;
			}
		}

		public ProxyTypes ProxyType
		{
			get
			{
				return m_connection.ProxyType;
			}
			set
			{
				m_connection.ProxyType = value;
			}
		}

		public string ProxyHost
		{
			get
			{
				return m_connection.ProxyHost;
			}
			set
			{
				m_connection.ProxyHost = value;
			}
		}

		public int ProxyPort
		{
			get
			{
				return m_connection.ProxyPort;
			}
			set
			{
				m_connection.ProxyPort = value;
			}
		}

		public string ProxyUser
		{
			get
			{
				return m_connection.ProxyUser;
			}
			set
			{
				m_connection.ProxyUser = value;
			}
		}

		[PasswordPropertyText(true)]
		public string ProxyPassword
		{
			get
			{
				return m_connection.ProxyPassword;
			}
			set
			{
				m_connection.ProxyPassword = value;
			}
		}

		/// <summary>
		/// Maps backend 1 to SshClientConnection and 2 to SshClientConnection2. Any other number,
		/// such as 3, throws "Unsupported backend version."
		/// </summary>
		private static SshClientConnection _NewConnection(int backend)
		{
			SshClientConnection result = null;
			int num = backend;
			if (num != 1)
			{
				if (num != 2)
				{
					throw new Exception("Unsupported backend version.");
				}
				result = new SshClientConnection2();
			}
			else
			{
				result = new SshClientConnection();
			}
			return result;
		}
	}
}
