using System;
using System.Xml;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DtsConnection(
		ConnectionType			= "AMAZON.S3", 
		LocalizationType		= typeof(AmazonS3ConnectionManager),
		ConnectionContact		= "WELRERIO LLC", 
		IconResource			= "Connections.S3.ico",
		UITypeName				= "WelreRio.SqlServer.SSIS.AmazonS3ConnectionManagerUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	public class AmazonS3ConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		#region Members

		private AmazonS3Connection m_connection = new AmazonS3Connection();

		#endregion

		#region DtsConnection

		public AmazonS3ConnectionManager()
		{
		}

		/// <summary>
		/// Passwords are stored apart from the connection string, so they are read after it;
		/// setting the string first would otherwise overwrite them.
		/// </summary>
		public void LoadFromXML(System.Xml.XmlElement rootElement, Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events)
		{
			// validate data node
			if (rootElement.Name != "ConnectionManager")
				throw new Exception(Res.Connections.AmazonS3InvalidDataNode);

			// read the connection string
			this.ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);

			// read encrypted connection passwords
			m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
			m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
		}

		public void SaveToXML(System.Xml.XmlDocument doc, IDTSInfoEvents events)
		{
			// The connection string written here never contains the passwords; they are added only
			// in encrypted form.
			System.Xml.XmlElement rootElement = doc.CreateElement(string.Empty
				, "ConnectionManager", string.Empty);
			doc.AppendChild(rootElement);

			XmlAttribute attribute = doc.CreateAttribute("ConnectionString");
			attribute.Value = this.ConnectionString;
			rootElement.Attributes.Append(attribute);

			// encrypt and store connection passwords
			Utils.SavePassword(rootElement, "ServerPassword", m_connection.ServerPassword);
			Utils.SavePassword(rootElement, "ProxyPassword", m_connection.ProxyPassword);
		}

		public override object AcquireConnection(object txn)
		{
			License.Check(Res.Connections.AmazonS3DisplayName);

			// Each acquire returns a fresh, unconnected instance, and the caller must call Connect
			// before listing.
			AmazonS3Connection connection = new AmazonS3Connection();

			// This getter runs for its side effect of rebuilding m_connectionString, passwords
			// included, from the current settings; it must come before the next line.
			string connectionString = m_connection.ConnectionString;

			connection.ConnectionString = m_connection.m_connectionString;
			// Set again here so the stored passwords win over the values parsed from the string.
			connection.ServerPassword	= m_connection.ServerPassword;
			connection.ProxyPassword	= m_connection.ProxyPassword;

			return connection;
		}

		[Browsable(false)]
		public static string ConnectionDescription
		{
			get { return Res.Connections.AmazonS3ConnectionDescription; }
		}

		[Browsable(false)]
		public static string ConnectionDisplayName
		{
			get { return Res.Connections.AmazonS3DisplayName; }
		}

		public override string ConnectionString
		{
			get	{ return m_connection.ConnectionString; }
			set	{ m_connection.ConnectionString = value; }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the value of the S3 server host name
		/// </summary>
		public string ServerHost
		{
			get { return m_connection.ServerHost; }
			set { m_connection.ServerHost = value; }
		}

		/// <summary>
		/// Gets or sets the security protocol being used. True = SSL
		/// </summary>
		public bool ServerSecure
		{
			get { return m_connection.ServerSecure; }
			set { m_connection.ServerSecure = value; }
		}

		public bool ServerRegularCalling
		{
			get { return m_connection.ServerRegularCalling; }
			set { m_connection.ServerRegularCalling = value; }
		}

		/// <summary>
		/// Gets or sets the value of the S3 username to use for authentication
		/// </summary>
		public string ServerUser
		{
			get { return m_connection.ServerUser; }
			set { m_connection.ServerUser = value; }
		}

		/// <summary>
		/// Gets or sets the value of the S3 password to use for authentication
		/// </summary>
		[PasswordPropertyText(true)]
		public string ServerPassword
		{
			get { return m_connection.ServerPassword; }
			set { m_connection.ServerPassword = value; }
		}

		/// <summary>
		/// Gets or sets the value of the server connection timeout in seconds
		/// </summary>
		public int ServerTimeout
		{
			get { return m_connection.ServerTimeout; }
			set { m_connection.ServerTimeout = value; }
		}

		/// <summary>
		/// Kept so older packages that still set UseProxy will load; a non-empty ProxyHost now
		/// turns the proxy on.
		/// </summary>
		[Obsolete("Deprecated. No longer used.")]
		public bool UseProxy
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// Gets or sets the value of the proxy server host name
		/// </summary>
		public string ProxyHost
		{
			get { return m_connection.ProxyHost; }
			set { m_connection.ProxyHost = value; }
		}

		/// <summary>
		/// Gets or sets the value of the proxy port
		/// </summary>
		public int ProxyPort
		{
			get { return m_connection.ProxyPort; }
			set { m_connection.ProxyPort = value; }
		}

		/// <summary>
		/// Gets or sets the value of the proxy user name
		/// </summary>
		public string ProxyUser
		{
			get { return m_connection.ProxyUser; }
			set { m_connection.ProxyUser = value; }
		}

		/// <summary>
		/// Gets or sets the value of the proxy password
		/// </summary>
		[PasswordPropertyText(true)]
		public string ProxyPassword
		{
			get { return m_connection.ProxyPassword; }
			set { m_connection.ProxyPassword = value; }
		}

		#endregion
		/// <summary>
		/// Returns the text between the first &lt;Message&gt; and &lt;/Message&gt;, formatted
		/// through a resource string, or the input unchanged when the tags are missing or out of
		/// order. The 9 is the length of "&lt;Message&gt;".
		/// </summary>
		internal static string ExtractErrorMessage(string amazonMessage)
		{
			string message = amazonMessage;
			int beginToken = amazonMessage.IndexOf("<Message>");
			int endToken = amazonMessage.IndexOf("</Message>");

			if (beginToken != -1 && endToken != -1 && endToken >= beginToken)
			{
				message = string.Format(Res.Connections.AmazonErrorMessage_1P,
					amazonMessage.Substring(beginToken + 9, endToken - beginToken - 9));
			}

			return message;
		}
	}
}
