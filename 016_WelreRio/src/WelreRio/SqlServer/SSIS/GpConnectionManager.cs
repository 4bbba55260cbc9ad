using System;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.Dynamics.Gp;
using System.Xml;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Security.Cryptography;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Represents a connection to Dynamics GP.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DtsConnectionAttribute(
		ConnectionType = "DYNAMICS-GP",
		UITypeName = "WelreRio.SqlServer.SSIS.GpConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		LocalizationType = typeof(WelreRio.SqlServer.SSIS.GpConnectionManager),
		ConnectionContact = "WELRERIO LLC", IconResource = "Connections.Dynamics.ico")]
	public class GpConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		#region Variables

		/// <summary>
		/// Holds every setting of this manager. The properties below delegate to it, and
		/// AcquireConnection returns either this instance or a copy of it.
		/// </summary>
		Connection m_oDynamicsGpConnection = new Connection();

		#endregion Variables

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="WelreRio.SqlServer.SSIS.GpConnectionManager"></see> class.
		/// </summary>
		public GpConnectionManager()
		{
		}

		#endregion Constructor

		#region Method

		/// <summary>
		/// Loads the connection manager object information from the package XML document.
		/// </summary>
		/// <param name="rootElement">A System.Xml.XmlElement value that represents an element of the loaded package XML document.</param>
		/// <param name="events">An Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents interface that is used by the Integration Services
		/// run-time engine to report events that occur during the loading event.</param>
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			// Only the element written by SaveToXML is accepted. Any other node throws before any
			// setting changes.
			if (rootElement.Name != Constants.xmlConnectionString_a)
				throw new Exception(Res.Connections.GpInvalidDataNode);

			// The connection string goes in first and the passwords after it, so the values from
			// the password attributes are the last ones written.
			ConnectionString = rootElement.GetAttribute(Constants.xmlConnectionString_b, string.Empty);
			m_oDynamicsGpConnection.ServerPassword = Utils.LoadPassword(rootElement, Constants.xmlConnectionString_c);
			m_oDynamicsGpConnection.ProxyPassword = Utils.LoadPassword(rootElement, Constants.xmlConnectionString_d);
		}

		/// <summary>
		/// Allows the client component to save information about its connection managers to XML. (SaveToXML)
		/// </summary>
		/// <param name="doc">An System.Xml.XmlDocument value that is used as the target document for saving.</param>
		/// <param name="events">An Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents interface that is used by the Integration Services
		/// run-time engine to report events that occur during the saving event.</param>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			// This element name must match the one LoadFromXML checks for.
			XmlElement rootElem = doc.CreateElement(string.Empty, Constants.xmlConnectionString_a, string.Empty);
			// The element becomes the document root, so the target document is expected to be
			// empty.
			doc.AppendChild(rootElem);

			XmlAttribute attr;
			// Same attribute name that LoadFromXML reads, written here through an explicit
			// XmlAttribute.
			attr = doc.CreateAttribute(Constants.xmlConnectionString_b);
			attr.Value = ConnectionString;
			rootElem.Attributes.Append(attr);

			// The passwords go into their own attributes, matching the two LoadPassword calls.
			Utils.SavePassword(rootElem, Constants.xmlConnectionString_c, m_oDynamicsGpConnection.ServerPassword);
			Utils.SavePassword(rootElem, Constants.xmlConnectionString_d, m_oDynamicsGpConnection.ProxyPassword);
		}

		/// <summary>
		/// Gets the IDtsConnection100::AcquireConnection method, which returns the run-time Dynamics GP connection.
		/// </summary>
		/// <param name="txn">Specifies the transaction enlistment.</param>
		/// <returns>
		/// An System.Object value that represents the run-time connection.
		/// </returns>
		public override object AcquireConnection(object txn)
		{
			// The license is checked on every acquire, before any connection is handed out.
			License.Check(Res.Connections.GpDisplayName, null);
			
			// With RetainSameConnection on, every caller shares this one object.
			Connection connection = m_oDynamicsGpConnection;

			// Otherwise a new Connection is built from the current string and passwords, so
			// callers do not share state.
			if (!RetainSameConnection)
			{
				// Creates the external connection from the connection manager for the run-time connection.
				connection = new Connection();
				string property = m_oDynamicsGpConnection.ConnectionString;
				connection.ConnectionString = m_oDynamicsGpConnection.m_connectionString;
				
				// Instantiate encrypted variables
				connection.ServerPassword = m_oDynamicsGpConnection.ServerPassword;
				// Only the connection string and the two passwords are copied onto the new object.
				connection.ProxyPassword = m_oDynamicsGpConnection.ProxyPassword;
			}

			return connection;
		}
	
		public override void ReleaseConnection(object connection)
		{
			// Disposes any IDisposable passed in but the shared instance.
			if (connection is IDisposable && !ReferenceEquals(connection, m_oDynamicsGpConnection))
				((IDisposable) connection).Dispose();
		}
		#endregion Method

		#region Properties

		/// <summary>
		/// Returns connection description.
		/// </summary>
		[Browsable(false)]
		public static string ConnectionDescription { get { return Res.Connections.GpConnectionDescription; } }
		
		/// <summary>
		/// Returns connection display name.
		/// </summary>
		[Browsable(false)]
		public static string ConnectionDisplayName { get { return Res.Connections.GpDisplayName; } }
		
		/// <summary>
		/// Gets the connection string.
		/// </summary>
		public override string ConnectionString
		{
			get
			{
				// The connection string lives only on the inner Connection.
				return m_oDynamicsGpConnection.ConnectionString;
			}
			set
			{
				m_oDynamicsGpConnection.ConnectionString = value;
			}
		}

		/// <summary>
		/// The host name of the GP server.
		/// </summary>
		public string ServerHost
		{
			get { return m_oDynamicsGpConnection.ServerHost; }
			set { m_oDynamicsGpConnection.ServerHost = value; }
		}

		/// <summary>
		/// The user name to authenticate with the GP server.
		/// </summary>
		public string ServerUser
		{
			get { return m_oDynamicsGpConnection.ServerUser; }
			set { m_oDynamicsGpConnection.ServerUser = value; }
		}

		/// <summary>
		/// The password for the user.
		/// </summary>
		[PasswordPropertyText(true)]
		public string ServerPassword
		{
			// Write-only. It is persisted separately through Utils.SavePassword.
			set { m_oDynamicsGpConnection.ServerPassword = value; }
		}

		/// <summary>
		/// The name of Dynamics GP company.
		/// </summary>
		public string CompanyName
		{
			get { return m_oDynamicsGpConnection.CompanyName; }
			set { m_oDynamicsGpConnection.CompanyName = value; }
		}

		/// <summary>
		/// Server timeout.
		/// </summary>
		public int ServerTimeout
		{
			get { return m_oDynamicsGpConnection.ServerTimeout; }
			set { m_oDynamicsGpConnection.ServerTimeout = value; }
		}

		/// <summary>
		/// Login on behalf user.
		/// </summary>
		public string WorkOnBehalfOf
		{
			get { return m_oDynamicsGpConnection.WorkOnBehalfOf; }
			set { m_oDynamicsGpConnection.WorkOnBehalfOf = value; }
		}

		/// <summary>
		/// CultureName is returned to client code.
		/// </summary>
		public string CultureName
		{
			get { return m_oDynamicsGpConnection.CultureName; }
			set { m_oDynamicsGpConnection.CultureName = value; }
		}

		/// <summary>
		/// CurrencyType is returned to client code.
		/// </summary>
		public int CurrencyType
		{
			// Exposed as an int. The setter casts any integer to CurrencyType, and the enum cast
			// does not check that the value is a defined member.
			get { return (int)m_oDynamicsGpConnection.CurrencyType; }
			set { m_oDynamicsGpConnection.CurrencyType = (WelreRio.Dynamics.Gp.Service.CurrencyType)value; }
		}

		/// <summary>
		/// Business unit.
		/// </summary>
		public string RoleId
		{
			get { return m_oDynamicsGpConnection.RoleId; }
			set { m_oDynamicsGpConnection.RoleId = value; }
		}

		/// <summary>
		/// Sets if runtime should retain same connection.
		/// </summary>
		public bool RetainSameConnection
		{
			// Stored on the inner connection and decides whether AcquireConnection shares or
			// copies it.
			get { return m_oDynamicsGpConnection.RetainSameConnection; }
			set { m_oDynamicsGpConnection.RetainSameConnection = value; }
		}

		/// <summary>
		/// Gets or sets the Compression configuration.
		/// </summary>
		public bool Compression
		{
			get { return m_oDynamicsGpConnection.Compression; }
			set { m_oDynamicsGpConnection.Compression = value; }
		}

		/// <summary>
		/// Gets or sets the ConnectionSharing configuration.
		/// </summary>
		public bool ConnectionSharing
		{
			get { return m_oDynamicsGpConnection.ConnectionSharing; }
			set { m_oDynamicsGpConnection.ConnectionSharing = value; }
		}

		/// <summary>
		/// Gets or sets the Proxy Host.
		/// </summary>
		public string ProxyHost
		{
			get { return m_oDynamicsGpConnection.ProxyHost; }
			set { m_oDynamicsGpConnection.ProxyHost = value; }
		}

		/// <summary>
		/// Gets or sets the Proxy Port.
		/// </summary>
		public int ProxyPort
		{
			get { return m_oDynamicsGpConnection.ProxyPort; }
			set { m_oDynamicsGpConnection.ProxyPort = value; }
		}

		/// <summary>
		/// Gets or sets the Proxy User.
		/// </summary>
		public string ProxyUser
		{
			get { return m_oDynamicsGpConnection.ProxyUser; }
			set { m_oDynamicsGpConnection.ProxyUser = value; }
		}

		/// <summary>
		/// Gets or sets the Proxy Password.
		/// </summary>
		[PasswordPropertyText(true)]
		public string ProxyPassword
		{
			// Write-only. It is copied into each new connection at acquire time.
			set { m_oDynamicsGpConnection.ProxyPassword = value; }
		}

		#endregion Properties
	}
}
