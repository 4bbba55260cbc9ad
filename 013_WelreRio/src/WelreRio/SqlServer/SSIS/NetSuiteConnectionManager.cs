/*
 * A connection manager that keeps every setting in one NetSuite Connection object, with each
 * public property passing through to it. LoadFromXML and SaveToXML persist the connection string
 * plus four secrets under a NetSuiteConnectionManager element, going through Utils for the secret
 * values. AcquireConnection checks the license and then returns either the shared Connection or a
 * new one that copies the connection string and secrets, depending on RetainSameConnection. The
 * secret properties have setters only, so their values can be set but not read through the
 * manager.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using System.Windows.Forms;
using WelreRio.NetSuite;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DtsConnection(
		ConnectionType = "NETSUITE",
		ConnectionContact = "WELRERIO LLC",
		IconResource = "Connections.NetSuite.ico",
		LocalizationType = typeof(NetSuiteConnectionManager),
		UITypeName = "WelreRio.SqlServer.SSIS.NetSuiteConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
		)]
	public class NetSuiteConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		/// <summary>
		/// The explicit values 0 and 1 are the ones the Connection stores for the authentication
		/// type.
		/// </summary>
		public enum AuthenticationTypes
		{
			Session = 0,
			Token = 1,
		}

		/// <summary>
		/// The single object holding all settings; when RetainSameConnection is set, it is also the
		/// object handed to every caller.
		/// </summary>
		Connection m_connection = new Connection();

		public NetSuiteConnectionManager()
		{
		}

		[Browsable(false)]
		static public string ConnectionDescription
		{
			get { return Res.Connections.NetSuiteConnectionDescription; }
		}

		[Browsable(false)]
		static public string ConnectionDisplayName
		{
			get { return Res.Connections.NetSuiteDisplayName; }
		}

		#region IDTSComponentPersist Members

		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			// Only the element name written by SaveToXML is accepted; any other root element fails
			// the load.
			if (rootElement.Name != "NetSuiteConnectionManager")
				throw new Exception(Res.Connections.NetSuiteInvalidDataNode);

			// An attribute that is missing gives an empty string, as GetAttribute does for missing
			// attributes.
			ConnectionString = rootElement.GetAttribute("ConnectionString", String.Empty);
			// Each secret is read under the same name that SaveToXML writes it with.
			m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
			m_connection.ConsumerSecret = Utils.LoadPassword(rootElement, "ConsumerSecret");
			m_connection.TokenSecret = Utils.LoadPassword(rootElement, "TokenSecret");
			m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
		}

		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			XmlElement e = doc.CreateElement(String.Empty, "NetSuiteConnectionManager", String.Empty);
			// The new element is appended directly to the document, so it becomes the document's
			// root element.
			doc.AppendChild(e);
			XmlAttribute attr = doc.CreateAttribute("ConnectionString");
			attr.Value = ConnectionString;
			e.Attributes.Append(attr);
			Utils.SavePassword(e, "ServerPassword", m_connection.ServerPassword);
			Utils.SavePassword(e, "ConsumerSecret", m_connection.ConsumerSecret);
			Utils.SavePassword(e, "TokenSecret", m_connection.TokenSecret);
			Utils.SavePassword(e, "ProxyPassword", m_connection.ProxyPassword);
		}

		#endregion

		#region ConnectionManagerBase Members

		public override object AcquireConnection(object txn)
		{
			// The license check comes first, so an unlicensed call fails before any connection
			// object is prepared.
			License.Check(Res.Connections.NetSuiteDisplayName);

			// With RetainSameConnection every caller gets the one shared Connection. Otherwise
			// each caller gets a fresh copy that holds the connection string, server password,
			// proxy password, consumer secret and token secret.
			Connection conn = m_connection;
			if (!RetainSameConnection)
			{
				conn = new Connection();
				string str = m_connection.ConnectionString;
				conn.ConnectionString = m_connection.m_connectionString;
				conn.ServerPassword = m_connection.ServerPassword;
				conn.ProxyPassword = m_connection.ProxyPassword;
				conn.ConsumerSecret = m_connection.ConsumerSecret;
				conn.TokenSecret = m_connection.TokenSecret;
			}
			// Every returned connection, shared or copied, points back to this manager.
			conn.ConnectionManager = this;
			return conn;
		}

		public override void ReleaseConnection(object connection)
		{
			// The connection is disposed only when it implements IDisposable and is not the
			// shared instance, which later acquires return again when RetainSameConnection is set.
			if (connection is IDisposable && !ReferenceEquals(connection, m_connection))
				((IDisposable)connection).Dispose();
		}

		public override string ConnectionString
		{
			get
			{
				// Both get and set go to the shared Connection, so LoadFromXML, the designer and
				// AcquireConnection all see the same connection string.
				return m_connection.ConnectionString;
			}
			set
			{
				m_connection.ConnectionString = value;
			}
		}

		#endregion

		#region Properties

		public string ServerUrl
		{
			get { return m_connection.ServerUrl; }
			set { m_connection.ServerUrl = value; }
		}

		public AuthenticationTypes AuthenticationType
		{
			get { return m_connection.AuthenticationType; }
			set { m_connection.AuthenticationType = value; }
		}

		public string ServerUser
		{
			get { return m_connection.ServerUser; }
			set { m_connection.ServerUser = value; }
		}

		[PasswordPropertyText(true)]
		public string ServerPassword
		{
			// Write-only, like ConsumerSecret, TokenSecret and ProxyPassword. These values can
			// still be read back internally and are persisted by SaveToXML.
			set { m_connection.ServerPassword = value; }
		}

		public string AccountId
		{
			get { return m_connection.AccountId; }
			set { m_connection.AccountId = value; }
		}

		public string ConsumerKey
		{
			get { return m_connection.ConsumerKey; }
			set { m_connection.ConsumerKey = value; }
		}

		[PasswordPropertyText(true)]
		public string ConsumerSecret
		{
			set { m_connection.ConsumerSecret = value; }
		}

		public string TokenId
		{
			get { return m_connection.TokenId; }
			set { m_connection.TokenId = value; }
		}

		[PasswordPropertyText(true)]
		public string TokenSecret
		{
			set { m_connection.TokenSecret = value; }
		}

		public string RoleId
		{
			get { return m_connection.RoleId; }
			set { m_connection.RoleId = value; }
		}

		public string ApplicationId
		{
			get { return m_connection.ApplicationId; }
			set { m_connection.ApplicationId = value; }
		}

		public int ServerTimeout
		{
			get { return m_connection.ServerTimeout; }
			set { m_connection.ServerTimeout = value; }
		}

		public bool RetainSameConnection
		{
			// This setting lives on the shared Connection, and AcquireConnection reads it to
			// choose between the shared instance and a copy.
			get { return m_connection.RetainSameConnection; }
			set { m_connection.RetainSameConnection = value; }
		}

		public bool Compression
		{
			get { return m_connection.Compression; }
			set { m_connection.Compression = value; }
		}

		public string ProxyHost
		{
			get { return m_connection.ProxyHost; }
			set { m_connection.ProxyHost = value; }
		}

		public int ProxyPort
		{
			get { return m_connection.ProxyPort; }
			set { m_connection.ProxyPort = value; }
		}

		public string ProxyUser
		{
			get { return m_connection.ProxyUser; }
			set { m_connection.ProxyUser = value; }
		}

		[PasswordPropertyText(true)]
		public string ProxyPassword
		{
			set { m_connection.ProxyPassword = value; }
		}

		#endregion
	}
}
