/*
 * Exposes the OFTP connection to SSIS as a connection manager that saves its settings as XML and
 * hands out OftpConnection objects. All settings live in one inner OftpConnection; the properties
 * forward to it, and the four passwords can be set but not read here. Saving writes the connection
 * string, which leaves out passwords, and then each password through Utils.SavePassword; loading
 * reads them back in the same way. AcquireConnection returns the inner connection itself when
 * RetainSameConnection is on, and otherwise a new copy with the same settings.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	[DtsConnection(ConnectionType = @"OFTP",
				   Description = "Connection manager for OFTP connections",
				   LocalizationType = typeof(OftpConnectionManager),
				   ConnectionContact = "WELRERIO LLC",
				   IconResource = @"Connections.Odette.ico",
				   UITypeName = @"WelreRio.SqlServer.SSIS.OftpConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0" +
								", Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	public class OftpConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		/// <summary>
		/// Holds every setting, and is the connection handed out while RetainSameConnection is
		/// true.
		/// </summary>
		private readonly OftpConnection m_conn = new OftpConnection();

		public OftpConnectionManager() { }

		/// <summary>
		/// Reading ConnectionString here also refreshes the full string, passwords included, that
		/// m_conn keeps for itself.
		/// </summary>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			XmlElement root = doc.CreateElement(string.Empty, "DTSConnection", string.Empty);
			doc.AppendChild(root);

			// Connection string
			root.SetAttribute(
				"ConnectionString", null, ConnectionString);

			// Sensitive information
			Utils.SavePassword(root, "TLSCertPassword", m_conn.TLSCertPass);
			Utils.SavePassword(root, "Password", m_conn.SSIDPassword);
			Utils.SavePassword(root, "LocalCertPass", m_conn.LocalCertPass);
			Utils.SavePassword(root, "RemoteCertPass", m_conn.RemoteCertPass);

	   }

		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			if (rootElement.Name != "DTSConnection")
			{
				throw new Exception(Res.Connections.OftpInvalidDataNode);
			}

			// The saved string carries no passwords, so each one is restored separately from its
			// own saved value.
			ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
			// Sensitive information
			m_conn.TLSCertPass = Utils.LoadPassword(rootElement, "TLSCertPassword");
			m_conn.SSIDPassword = Utils.LoadPassword(rootElement, "Password");
			m_conn.LocalCertPass = Utils.LoadPassword(rootElement, "LocalCertPass");
			m_conn.RemoteCertPass = Utils.LoadPassword(rootElement, "RemoteCertPass");
		}

		/// <summary>
		/// The ConnectionString getter leaves out passwords, so each password is copied through its
		/// own property after the new connection parses the string.
		/// </summary>
		public override object AcquireConnection(object txn)
		{
			License.Check(Res.Connections.OftpDisplayName, null);

			OftpConnection connection = m_conn;
			if (!RetainSameConnection)
			{
				connection = new OftpConnection
				{
					ConnectionString = m_conn.ConnectionString,
					TLSCertPass = m_conn.TLSCertPass,
					SSIDPassword = m_conn.SSIDPassword,
					LocalCertPass = m_conn.LocalCertPass,
					RemoteCertPass = m_conn.RemoteCertPass
				};
			}
			return connection;
		}

		public override void ReleaseConnection(object connection)
		{
			// Null stands for the manager's own connection: it is closed even with
			// RetainSameConnection on, by clearing the flag around Close and restoring it in
			// finally, so a throwing Close still keeps the setting.
			if (connection == null)
			{
				if (m_conn.IsConnected)
				{
					bool rsc = m_conn.RetainSameConnection;
					m_conn.RetainSameConnection = false;
					try
					{
						m_conn.Close();
					}
					finally
					{
						m_conn.RetainSameConnection = rsc;
					}             
				}
			}
			else ((OftpConnection)connection).Close();
		}

		[Browsable(false)]
		public string ConnectionDescription { get { return Res.Connections.OftpConnectionDescription; } }
		[Browsable(false)]
		public static string ConnectionDisplayName { get { return Res.Connections.OftpDisplayName; } }

		public override string ConnectionString
		{
			get { return m_conn.ConnectionString; }
			set { m_conn.ConnectionString = value; }
		}

		public IPAddress ServerHost
		{
			get { return m_conn.ServerHost; }
			set { m_conn.ServerHost = value; }
		}

		public int ServerPort
		{
			get { return m_conn.ServerPort; }
			set { m_conn.ServerPort = value; }
		}

		public int ServerTimeout
		{
			get { return m_conn.ServerTimeout; }
			set { m_conn.ServerTimeout = value; }
		}

		public bool RetainSameConnection
		{
			get { return m_conn.RetainSameConnection; }
			set { m_conn.RetainSameConnection = value; }
		}

		public string TLSCertPath
		{
			get { return m_conn.TLSCertPath; }
			set { m_conn.TLSCertPath = value; }
		}

		/// <summary>
		/// Write-only, so the password can be set from the designer but never read back through the
		/// manager.
		/// </summary>
		[PasswordPropertyText(true)]
		public string TLSCertPassword
		{
			set { m_conn.TLSCertPass = value; }
		}

		public IPAddress ProxyHost
		{
			get { return m_conn.ProxyHost; }
			set { m_conn.ProxyHost = value; }
		}

		public int ProxyPort
		{
			get { return m_conn.ProxyPort; }
			set { m_conn.ProxyPort = value; }
		}
		public string SSIDCode
		{
			get { return m_conn.SSIDCode; }
			set { m_conn.SSIDCode = value; }
		}

		[PasswordPropertyText(true)]
		public string SSIDPassword
		{
			set { m_conn.SSIDPassword = value; }
		}

		public string LocalCertPath
		{
			get { return m_conn.LocalCertPath; }
			set { m_conn.LocalCertPath = value; }
		}

		[PasswordPropertyText(true)]
		public string LocalCertPass
		{
			set { m_conn.LocalCertPass = value; }
		}

		public string RemoteCertPath
		{
			get { return m_conn.RemoteCertPath; }
			set { m_conn.RemoteCertPath = value; }
		}

		[PasswordPropertyText(true)]
		public string RemoteCertPass
		{
			set { m_conn.RemoteCertPass = value; }
		}
	}
}
