using System;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using System.Xml;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Security.Cryptography;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Represents an FTPS connection.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DtsConnectionAttribute(
		ConnectionType = "FTPS",
		UITypeName = "WelreRio.SqlServer.SSIS.FtpsConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		LocalizationType = typeof(WelreRio.SqlServer.SSIS.FtpsConnectionManager),
		ConnectionContact = "WELRERIO LLC", IconResource = "Connections.Ftps.ico")]
	public class FtpsConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		#region Variables

		/// <summary>
		/// Holds every setting of this manager. The properties below read and write through to it,
		/// and AcquireConnection hands out either this same instance or a copy built from it.
		/// </summary>
		FtpsClientConnection2 m_ftpsConnection = new FtpsClientConnection2();

		/// <summary>
		/// The first member is set to 0 and the rest follow on in order, so inserting or reordering
		/// members shifts the numbers of every later member.
		/// </summary>
		public enum ConnectionTypes
		{
			Unsecure = 0,
			ExplicitSSL,
			ImplicitSSL,
			ExplicitTLS,
			ImplicitTLS
		}

		/// <summary>
		/// Kept only as the type of the obsolete ServerPasswordEncryption property, which always
		/// reports None.
		/// </summary>
		public enum PasswordEncryptionTypes
		{
			None = 0,
			MD4,
			MD5
		}

		public enum CipherTypes
		{
			All = 0,
			FIPS,
			RSAOnly
		}

		public enum ProxyTypes
		{
			None = 0,
			SOCKS4,
			SOCKS5,
			HTTP,
			FTPSite,
			FTPOpen,
			FTPUser
		}

		#endregion Variables

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="WelreRio.SqlServer.SSIS.FtpsConnectionManager"></see> class.
		/// </summary>
		public FtpsConnectionManager()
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
			// Rejects any element other than the one SaveToXML writes, so settings are never read
			// from the wrong node.
			if (rootElement.Name != Constants.xmlConnectionString_a)
				throw new Exception(Res.Connections.FtpsInvalidDataNode);

			// The connection string goes in first and the three passwords after it. Each password
			// then comes from its own attribute and is the last value written, whatever the
			// connection string carried.
			ConnectionString = rootElement.GetAttribute(Constants.xmlConnectionString_b, string.Empty);
			// Passwords are kept in separate attributes, read through Utils.LoadPassword, rather
			// than inside the connection string.
			m_ftpsConnection.ServerPassword = Utils.LoadPassword(rootElement, Constants.xmlConnectionString_c);
			m_ftpsConnection.ProxyPassword = Utils.LoadPassword(rootElement, Constants.xmlConnectionString_d);
			m_ftpsConnection.CertificatePassword = Utils.LoadPassword(rootElement, Constants.xmlConnectionString_e);
		}

		/// <summary>
		/// Allows the client component to save information about its connection managers to XML. (SaveToXML)
		/// </summary>
		/// <param name="doc">An System.Xml.XmlDocument value that is used as the target document for saving.</param>
		/// <param name="events">An Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents interface that is used by the Integration Services
		/// run-time engine to report events that occur during the saving event.</param>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			// Builds the element name that LoadFromXML checks for. Renaming it here alone would
			// make saved packages fail to load.
			XmlElement rootElem = doc.CreateElement(string.Empty, Constants.xmlConnectionString_a, string.Empty);
			// The element becomes the document root, so the document passed in is expected to have
			// no root element yet.
			doc.AppendChild(rootElem);

			// Writes a fixed constant value next to the connection string on every save.
			rootElem.SetAttribute(Constants.xmlConnectionString_j, null, Constants.xmlConnectionString_f);
			rootElem.SetAttribute(Constants.xmlConnectionString_b, null, this.ConnectionString);
			// Each password goes into its own attribute through Utils.SavePassword, mirroring the
			// three LoadPassword calls. The attribute names on both sides must stay in step.
			Utils.SavePassword(rootElem, Constants.xmlConnectionString_c, m_ftpsConnection.ServerPassword);
			Utils.SavePassword(rootElem, Constants.xmlConnectionString_d, m_ftpsConnection.ProxyPassword);
			Utils.SavePassword(rootElem, Constants.xmlConnectionString_e, m_ftpsConnection.CertificatePassword);
		}

		/// <summary>
		/// Gets the IDtsConnection100::AcquireConnection method, which returns the run-time FTPS connection.
		/// </summary>
		/// <param name="txn">Specifies the transaction enlistment.</param>
		/// <returns>
		/// An System.Object value that represents the run-time connection.
		/// </returns>
		public override object AcquireConnection(object txn)
		{
			// The license is checked on every acquire, before any connection object is returned.
			License.Check(Res.Connections.FtpsDisplayName, null);
			
			// When RetainSameConnection is true, every caller gets this one shared instance,
			// including its later changes.
			FtpsClientConnection2 connection = m_ftpsConnection;

			// Otherwise a new object is built from the current settings, so each caller owns an
			// independent connection.
			if (!RetainSameConnection)
			{
				// Creates the external connection from the connection manager for the run-time connection.
				connection = new FtpsClientConnection2();
				string property = m_ftpsConnection.ConnectionString;
				// The password setters below are still called after this assignment. Keep these
				// steps together if other fields are added to the copy.
				connection.ConnectionString = m_ftpsConnection.m_connectionString;
				
				// Instantiate encrypted variables
				connection.ServerPassword = m_ftpsConnection.ServerPassword;
				connection.ProxyPassword = m_ftpsConnection.ProxyPassword;
				connection.CertificatePassword = m_ftpsConnection.CertificatePassword;
			}

			// Returned without opening it. Any connecting is left to the caller or the object
			// itself.
			return connection;
		}
	
		public override void ReleaseConnection(object connection)
		{
			// Disposes whatever object is passed in but the shared instance returned when
			// RetainSameConnection is true.
			if (connection is IDisposable && !ReferenceEquals(connection, m_ftpsConnection))
				((IDisposable) connection).Dispose();
		}
		#endregion Method

		#region Properties

		/// <summary>
		/// Returns connection description.
		/// </summary>
		[Browsable(false)]
		public static string ConnectionDescription { get { return Res.Connections.FtpsConnectionDescription; } }
		
		/// <summary>
		/// Returns connection display name.
		/// </summary>
		[Browsable(false)]
		public static string ConnectionDisplayName { get { return Res.Connections.FtpsDisplayName; } }
		
		/// <summary>
		/// Gets the connection string.
		/// </summary>
		public override string ConnectionString
		{
			get
			{
				// The connection string lives only on the inner connection object. This property
				// stores nothing of its own.
				return m_ftpsConnection.ConnectionString;
			}
			set
			{
				m_ftpsConnection.ConnectionString = value;
			}
		}

		public ConnectionTypes ConnectionType
		{
			get { return m_ftpsConnection.ConnectionType; }
			set { m_ftpsConnection.ConnectionType = value; }
		}

		/// <summary>
		/// The host name of the FTPS server.
		/// </summary>
		public string ServerHost
		{
			get { return m_ftpsConnection.ServerHost; }
			set { m_ftpsConnection.ServerHost = value; }
		}

		/// <summary>
		/// The port of the FTPS server.
		/// </summary>
		public int ServerPort
		{
			get { return m_ftpsConnection.ServerPort; }
			set { m_ftpsConnection.ServerPort = value; }
		}

		/// <summary>
		/// The user name to authenticate with the FTPS server.
		/// </summary>
		public string ServerUser
		{
			get { return m_ftpsConnection.ServerUser; }
			set { m_ftpsConnection.ServerUser = value; }
		}

		/// <summary>
		/// The password for the user.
		/// </summary>
		[PasswordPropertyText(true)]
		public string ServerPassword
		{
			// Write-only. The value can be set here, and is persisted only through the separate
			// password attributes.
			set { m_ftpsConnection.ServerPassword = value; }
		}

		/// <summary>
		/// Server timeout.
		/// </summary>
		public int ServerTimeout
		{
			get { return m_ftpsConnection.ServerTimeout; }
			set { m_ftpsConnection.ServerTimeout = value; }
		}

		/// <summary>
		/// Sets if runtime should retain same connection.
		/// </summary>
		public bool RetainSameConnection
		{
			// Stored on the inner connection, so this flag is also part of what the connection
			// string reports.
			get { return m_ftpsConnection.RetainSameConnection; }
			set { m_ftpsConnection.RetainSameConnection = value; }
		}

		/// <summary>
		/// Logging can be done at the transport level only.
		/// Value must be a valid file path.
		/// </summary>
		public string LogFile
		{
			get { return m_ftpsConnection.LogFile; }
			set { m_ftpsConnection.LogFile = value; }
		}

		/// <summary>
		/// Encryption style of the password.
		/// Deprecated and no longer used. Handled automatically.
		/// </summary>
		[Obsolete("No longer used. Handled automatically.", false)]
		public PasswordEncryptionTypes ServerPasswordEncryption
		{
			// Always reports None. The setter discards its value, so old packages that set this
			// property still load.
			get { return PasswordEncryptionTypes.None; }
			set { }
		}

		/// <summary>
		/// The path to the certificate file to use in SSL/TLS negotiation.
		/// </summary>
		public string CertificateFile
		{
			get { return m_ftpsConnection.CertificateFile; }
			set { m_ftpsConnection.CertificateFile = value; }
		}

		/// <summary>
		/// The certificate password.
		/// </summary>
		[PasswordPropertyText(true)]
		public string CertificatePassword
		{
			// Write-only. It is saved and restored through its own attribute, as ServerPassword
			// is.
			set { m_ftpsConnection.CertificatePassword = value; }
		}
		
		/// <summary>
		/// FTP passive mode (PASV). When true server will provide IPEndPoint for data connection.
		/// </summary>
		public bool PassiveMode
		{
			get { return m_ftpsConnection.PassiveMode; }
			set { m_ftpsConnection.PassiveMode = value; }
		}

		/// <summary>
		/// Passive server IP address if different from connected address.
		/// </summary>
		public bool PassiveIgnoreAddress
		{
			// Despite its summary, this is a flag, not an address.
			get { return m_ftpsConnection.PassiveIgnoreAddress; }
			set { m_ftpsConnection.PassiveIgnoreAddress = value; }
		}

		/// <summary>
		/// FTP transfer type. When true uses TYPE I (Image/BINARY) otherwise will use TYPE A (ASCII/NONE).
		/// </summary>
		public bool TransferBinary
		{
			get { return m_ftpsConnection.TransferBinary; }
			set { m_ftpsConnection.TransferBinary = value; }
		}

		/// <summary>
		/// FTPS ClearCommandChannel
		/// </summary>
		public bool ClearCommandChannel
		{
			get { return m_ftpsConnection.ClearCommandChannel; }
			set { m_ftpsConnection.ClearCommandChannel = value; }
		}

		/// <summary>
		/// FTPS Cipher
		/// </summary>
		public CipherTypes CipherType
		{
			get { return m_ftpsConnection.CipherType; }
			set { m_ftpsConnection.CipherType = value; }
		}

		/// <summary>
		/// FTPS ClearDataChannel
		/// </summary>
		public bool ClearDataChannel
		{
			get { return m_ftpsConnection.ClearDataChannel; }
			set { m_ftpsConnection.ClearDataChannel = value; }
		}

		public string PathSeparator
		{
			get { return m_ftpsConnection.PathSeparator; }
			set { m_ftpsConnection.PathSeparator = value; }
		}

		/// <summary>
		/// Authentication proxy type.
		/// </summary>
		public ProxyTypes ProxyType
		{
			get { return m_ftpsConnection.ProxyType; }
			set { m_ftpsConnection.ProxyType = value; }
		}

		/// <summary>
		/// Authentication proxy address.
		/// </summary>
		public string ProxyHost
		{
			get { return m_ftpsConnection.ProxyHost; }
			set { m_ftpsConnection.ProxyHost = value; }
		}

		/// <summary>
		/// Authentication proxy port.
		/// </summary>
		public int ProxyPort
		{
			get { return m_ftpsConnection.ProxyPort; }
			set { m_ftpsConnection.ProxyPort = value; }
		}

		/// <summary>
		/// Authentication proxy username.
		/// </summary>
		public string ProxyUser
		{
			get { return m_ftpsConnection.ProxyUser; }
			set { m_ftpsConnection.ProxyUser = value; }
		}

		/// <summary>
		/// Authentication proxy password.
		/// </summary>
		[PasswordPropertyText(true)]
		public string ProxyPassword
		{
			// Write-only. It is copied into each new connection in AcquireConnection.
			set { m_ftpsConnection.ProxyPassword = value; }
		}

		#endregion Properties
	}
}
