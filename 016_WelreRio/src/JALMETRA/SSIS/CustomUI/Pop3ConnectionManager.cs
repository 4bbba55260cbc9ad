#if STANDALONE
namespace JALMETRA.SSIS.CustomUI
#else
namespace WelreRio.SqlServer.SSIS
#endif
{
	using System;
	using System.Xml;

	using Microsoft.SqlServer.Dts.Runtime;

	#region Connection Manager

	/// <summary>
	/// Implementation of POP3 connection manager
	/// </summary>
	[Microsoft.SqlServer.Dts.Runtime.DtsConnection(ConnectionType = "POP3",
		LocalizationType = typeof(Pop3ConnectionManager),
		ConnectionContact = "WELRERIO LLC",
		IconResource = "Connections.Pop3.ico",
		UITypeName = "WelreRio.SqlServer.SSIS.Pop3ConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
		)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class Pop3ConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		#region Enums

		public enum ConnectionTypes
		{
			Unsecure,
			ExplicitSSL,
			ImplicitSSL,
			ExplicitTLS,
			ImplicitTLS
		}

		public enum AuthenticationTypes
		{
			Auto = 0,
			Plain,
			DigestMD5,
			CramMD5,
			Login,
			ClearText,
			APop,
			Ntlm,
			GssApi
		}
		#endregion

		#region Fields

		Pop3Connection m_pop3Connection = new Pop3Connection();

		#endregion

		public Pop3ConnectionManager()
		{
		}

		#region Methods

		#region IDTSComponentPersist Members

		public void LoadFromXML(System.Xml.XmlElement rootElement, IDTSInfoEvents events)
		{
			if (rootElement.Name != "Pop3Connection")
				throw new Exception(Res.Connections.Pop3InvalidDataNode);
			this.ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
			m_pop3Connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
			m_pop3Connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
		}

		public void SaveToXML(System.Xml.XmlDocument doc, IDTSInfoEvents events)
		{
			XmlElement elemRoot = doc.CreateElement(string.Empty, "Pop3Connection", string.Empty);
			doc.AppendChild(elemRoot);

			XmlAttribute attrConnectionString = doc.CreateAttribute("ConnectionString");
			attrConnectionString.Value = this.ConnectionString;
			elemRoot.Attributes.Append(attrConnectionString);

			Utils.SavePassword(elemRoot, "ServerPassword", m_pop3Connection.ServerPassword);
			Utils.SavePassword(elemRoot, "ProxyPassword", m_pop3Connection.ProxyPassword);
		}

		#endregion

		#region ConnectionManagerBase Members

		/// <summary>
		/// Logical for acquiring and releasing connections
		/// </summary>
		/// <param name="txn"></param>
		/// <returns></returns>
		public override object AcquireConnection(object txn)
		{
			License.Check(Res.Connections.Pop3DisplayName);

			if (RetainSameConnection)
				return m_pop3Connection;
			// create new connection
			Pop3Connection connection = new Pop3Connection();

			string s = m_pop3Connection.ConnectionString;
			connection.ConnectionString = m_pop3Connection.m_connectionString;
			connection.ServerPassword = m_pop3Connection.ServerPassword;
			connection.ProxyPassword = m_pop3Connection.ProxyPassword;
			return connection;
		}

		/// <summary>
		/// Releases connection
		/// </summary>
		/// <param name="connection">Connection to release</param>
		public override void ReleaseConnection(object connection)
		{
			if (connection as IDisposable == null)
				return;
			((IDisposable)connection).Dispose();
		}

		#endregion

		#endregion

		#region Properties

		[System.ComponentModel.Browsable(false)]
		public static string ConnectionDescription
		{
			get
			{
				return Res.Connections.Pop3ConnectionDescription;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public static string ConnectionDisplayName
		{
			get
			{
				return Res.Connections.Pop3DisplayName;
			}
		}

		public override string ConnectionString
		{
			get
			{
				return m_pop3Connection.ConnectionString;
			}
			set
			{
				m_pop3Connection.ConnectionString = value;
			}
		}

		public ConnectionTypes ConnectionType
		{
			get
			{
				return m_pop3Connection.ConnectionType;
			}
			set
			{
				m_pop3Connection.ConnectionType = value;
			}
		}

		public string ServerHost
		{
			get
			{
				return m_pop3Connection.ServerHost;
			}
			set
			{
				m_pop3Connection.ServerHost = value;
			}
		}

		public int ServerPort
		{
			get
			{
				return m_pop3Connection.ServerPort;
			}
			set
			{
				m_pop3Connection.ServerPort = value;
			}
		}

		public string ServerUser
		{
			get
			{
				return m_pop3Connection.ServerUser;
			}
			set
			{
				m_pop3Connection.ServerUser = value;
			}
		}

		[System.ComponentModel.PasswordPropertyText(true)]
		public string ServerPassword
		{
			set
			{
				m_pop3Connection.ServerPassword = value;
			}
		}

		public AuthenticationTypes AuthenticationType
		{
			get
			{
				return m_pop3Connection.AuthenticationType;
			}
			set
			{
				m_pop3Connection.AuthenticationType = value;
			}
		}

		public string LogFile
		{
			get
			{
				return m_pop3Connection.LogFile;
			}
			set
			{
				m_pop3Connection.LogFile = value;
			}
		}

		public int ServerTimeout
		{
			get
			{
				return m_pop3Connection.ServerTimeout;
			}
			set
			{
				m_pop3Connection.ServerTimeout = value;
			}
		}

		public bool RetainSameConnection
		{
			get
			{
				return m_pop3Connection.RetainSameConnection;
			}
			set
			{
				m_pop3Connection.RetainSameConnection = value;
			}
		}

		public string ProxyHost
		{
			get
			{
				return m_pop3Connection.ProxyHost;
			}
			set
			{
				m_pop3Connection.ProxyHost = value;
			}
		}

		public int ProxyPort
		{
			get
			{
				return m_pop3Connection.ProxyPort;
			}
			set
			{
				m_pop3Connection.ProxyPort = value;
			}
		}

		public string ProxyUser
		{
			get
			{
				return m_pop3Connection.ProxyUser;
			}
			set
			{
				m_pop3Connection.ProxyUser = value;
			}
		}

		[System.ComponentModel.PasswordPropertyText(true)]
		public string ProxyPassword
		{
			set
			{
				m_pop3Connection.ProxyPassword = value;
			}
		}

		#endregion
	}

	#endregion
}
