/*
 * Plugs an Exchange connection into SSIS packages as a connection manager. Every setting is
 * forwarded to a single ExchangeConnection held in m_connection, so this class keeps no settings
 * of its own. Package persistence writes the connection string as one attribute and the two
 * passwords as separate entries through Utils.SavePassword, and reads them back the same way
 * through Utils.LoadPassword. AcquireConnection checks the license, then returns either that
 * shared connection or a fresh copy, depending on RetainSameConnection. ReleaseConnection closes
 * whichever connection it is handed, or the shared one when handed null.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;
using System.Xml;

using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Registers the class with SSIS under the connection type EXCHANGE; the designer loads its
	/// editor from the type and assembly named in UITypeName.
	/// </summary>
	[DtsConnection(ConnectionType="EXCHANGE",LocalizationType=typeof(ExchangeConnectionManager),ConnectionContact="WELRERIO LLC",IconResource="Connections.Exchange.ico", UITypeName = "WelreRio.SqlServer.SSIS.ExchangeConnectionManagerUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ExchangeConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		#region Constructors

		public ExchangeConnectionManager()
		{
		}

		#endregion

		#region IDTSComponentPersist Interfaces

		/// <summary>
		/// Accepts only an element named ConnectionManager and throws on anything else. The
		/// connection string is applied before the passwords, so the passwords read afterwards are
		/// the values left on m_connection.
		/// </summary>
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			if (rootElement.Name != "ConnectionManager")
				throw new Exception(Res.Connections.ExchangeInvalidDataNode);

			ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
			m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
			m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
		}

		/// <summary>
		/// Mirrors LoadFromXML: the ConnectionString attribute and the two passwords written here
		/// are the entries it reads back. The root element is appended directly to the document
		/// passed in.
		/// </summary>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			XmlElement root;
			XmlAttribute v;

			root = doc.CreateElement(string.Empty, "ConnectionManager", string.Empty);
			doc.AppendChild(root);

			v = doc.CreateAttribute("ConnectionString"); v.Value = ConnectionString;
			root.Attributes.Append(v);

			Utils.SavePassword(root, "ServerPassword", m_connection.ServerPassword);
			Utils.SavePassword(root, "ProxyPassword", m_connection.ProxyPassword);
		}
		#endregion

		#region ConnectionManagerBase Overrides

		/// <summary>
		/// The license check runs on every acquire and comes before any connection is handed out.
		/// With RetainSameConnection on, every caller gets the same shared object. Otherwise each
		/// call builds a new ExchangeConnection from the shared one's stored connection string and
		/// both passwords.
		/// </summary>
		public override object AcquireConnection(object txn)
		{
			License.Check(Res.Connections.ExchangeDisplayName);

			ExchangeConnection exchangeConnection = m_connection;

			if(!RetainSameConnection)
			{
				exchangeConnection = new ExchangeConnection();
				string connectionString = m_connection.ConnectionString;
				exchangeConnection.ConnectionString = m_connection.m_connectionString;
				exchangeConnection.ServerPassword = m_connection.ServerPassword;
				exchangeConnection.ProxyPassword = m_connection.ProxyPassword;
			}

			return exchangeConnection;
		}

		/// <summary>
		/// A null argument means the shared connection. It is closed only if it is connected, and
		/// its RetainSameConnection flag is cleared around Close. The finally block puts the
		/// caller's setting back even when Close throws. Any other argument must be an
		/// ExchangeConnection and is closed directly.
		/// </summary>
		public override void ReleaseConnection(object connection)
		{
			if (null == connection)
			{
				if(m_connection.IsConnected())
				{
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
			}
			else
			{
				ExchangeConnection exchangeConnection = (ExchangeConnection)connection;
				exchangeConnection.Close();
			}
		}		
		#endregion

		#region	Public Properties
		[Browsable(false)]
		public static string ConnectionDescription
		{
			get
			{
				return Res.Connections.ExchangeConnectionDescription;
			}
		}

		[Browsable(false)]
		public static string ConnectionDisplayName
		{
			get
			{
				return Res.Connections.ExchangeDisplayName;
			}
		}

		/// <summary>
		/// Like every property below, this reads and writes m_connection directly, so a change
		/// takes effect on the shared connection at once.
		/// </summary>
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

		public bool AutoDiscover
		{
			get
			{
				return m_connection.AutoDiscover;
			}
			set
			{
				m_connection.AutoDiscover = value;
			}
		}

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

		public string Mailbox
		{
			get
			{
				return m_connection.Mailbox;
			}
			set
			{
				m_connection.Mailbox = value;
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

		public bool Compression
		{
			get
			{
				return m_connection.Compression;
			}
			set
			{
				m_connection.Compression = value;
			}
		}

		public string ImpersonatedUser
		{
			get
			{
				return m_connection.ImpersonatedUser;
			}
			set
			{
				m_connection.ImpersonatedUser = value;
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
		#endregion

		#region Private Members
		/// <summary>
		/// Created with the manager and never replaced; it is the single store for every setting
		/// and the connection handed out when RetainSameConnection is on.
		/// </summary>
		private ExchangeConnection m_connection = new ExchangeConnection();
		#endregion
	}
}
