/*
 * Implements the NETSUITE SSIS connection manager around a single WelreRio.NetSuite.Connection
 * held in m_connection, and every setting property reads or writes straight through to it. Package
 * persistence writes one ConnectionManager element carrying the connection string as an attribute,
 * and stores the server and proxy passwords separately through Utils.SavePassword. LoadFromXML
 * reads them back through Utils.LoadPassword. AcquireConnection checks the license, then hands out
 * either the shared connection or a new branch copied from it, depending on RetainSameConnection.
 * ReleaseConnection closes the shared connection when given null, or closes only the branch passed
 * in.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;
using System.Xml;
using System.ComponentModel;
using System.Windows.Forms;
using WelreRio.NetSuite;

namespace WelreRio.SqlServer.SSIS
{
	#region NetSuiteConnectionManager Class

	[DtsConnection(
		ConnectionType="NETSUITE",
		ConnectionContact="WELRERIO LLC",
		IconResource="Connections.NetSuite.ico",
		LocalizationType=typeof(NetSuiteConnectionManager),
		UITypeName="WelreRio.SqlServer.SSIS.NetSuiteConnectionManagerUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
	)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class NetSuiteConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
        #region Constructor/Destructor

        public NetSuiteConnectionManager()
        {
        }

        #endregion

		#region IDTSComponentPersist Members

		/// <summary>
		/// Rejects any element not named ConnectionManager, the name SaveToXML writes. The
		/// connection string is loaded first, then each password from its own entry.
		/// </summary>
		public new void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			if (rootElement.Name!="ConnectionManager")
				throw new Exception(Res.Connections.NetSuiteInvalidDataNode);

			ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
			m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
			m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
		}

		/// <summary>
		/// The element is appended directly to the document, so doc must not already have a root
		/// element, since XmlDocument throws when a second one is added.
		/// </summary>
		public new void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			XmlElement connection = doc.CreateElement(string.Empty, "ConnectionManager", string.Empty);
			doc.AppendChild(connection);

			XmlAttribute connectionStringAttr = doc.CreateAttribute("ConnectionString");

			connectionStringAttr.Value = ConnectionString;

			connection.Attributes.Append(connectionStringAttr);

			Utils.SavePassword(connection, "ServerPassword", m_connection.ServerPassword);
			Utils.SavePassword(connection, "ProxyPassword", m_connection.ProxyPassword);
		}

		#endregion

		/// <summary>
		/// The license check runs on every acquire, before any connection is returned.
		/// </summary>
		public override object AcquireConnection(object txn)
		{
			License.Check(Res.Connections.NetSuiteDisplayName);

			// retain the same connection manager and only build new connection branches
			WelreRio.NetSuite.Connection connection = m_connection;

			// A branch copies the connection string and both passwords from the shared connection.
			// It is a separate object, which the caller later passes back to ReleaseConnection to
			// be closed.
			if(!RetainSameConnection) // if we are suppose to build a new connection branch then do it here
			{
				connection = new WelreRio.NetSuite.Connection();
				string cs = m_connection.ConnectionString;
				connection.ConnectionString = m_connection.m_connectionString;
				connection.ServerPassword = m_connection.ServerPassword;
				connection.ProxyPassword = m_connection.ProxyPassword;
			}

			// return the connection
			return(connection);
		}

		/// <summary>
		/// A null argument means the manager itself is being released rather than a single branch.
		/// </summary>
		public override void ReleaseConnection(object connection)
		{
            // if we are releasing the connection manager, then close the connection otherwise
			// close only the connection branch
            if (connection == null)
            {
                if (m_connection.IsConnected())
                {
                    // Close runs with RetainSameConnection switched off. The finally block
                    // restores the saved flag even if Close throws, so the configured setting
                    // survives the release.
                    bool m_RetainSameConnection = m_connection.RetainSameConnection;
                    m_connection.RetainSameConnection = false;
                    try
                    {
                        m_connection.Close();
                    }
                    finally
                    {
                        m_connection.RetainSameConnection = m_RetainSameConnection;
                    }
                }
            }
            else
            {
                // This local shadows the field, so only the branch passed in is closed and the
                // shared connection is left as it is.
                WelreRio.NetSuite.Connection m_connection = (WelreRio.NetSuite.Connection)connection;
                m_connection.Close();
            }
		}

        /// <summary>
        /// Static and hidden from the property grid; returns localized text from the resources.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.NetSuiteConnectionDescription; }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.NetSuiteDisplayName; }
        }

		/// <summary>
		/// Reads and writes the wrapped connection's string, and LoadFromXML restores it through
		/// this property.
		/// </summary>
		public override string ConnectionString
		{
			get
			{
				return(m_connection.ConnectionString);
			}
			set
			{
				m_connection.ConnectionString = value;
			}
		}

		public string ServerUrl
		{
			get 
			{
				return m_connection.ServerUrl;
			}
			set 
			{
				m_connection.ServerUrl = value;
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
		/// PasswordPropertyText masks the value in property grids.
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

		public string AccountId
		{
			get 
			{
				return m_connection.AccountId;
			}
			set 
			{
				m_connection.AccountId = value;
			}
		}

		public string RoleId
		{
			get
			{
				return m_connection.RoleId;
			}
			set
			{
				m_connection.RoleId = value;
			}
		}

		public string ApplicationId
		{
			get 
			{
				return m_connection.ApplicationId;
			}
			set 
			{
				m_connection.ApplicationId = value;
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
		/// Decides in AcquireConnection whether callers share m_connection or each get a new
		/// branch.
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
		/// Created together with the manager and shared by every property, by persistence and by
		/// retained connections for the manager's lifetime.
		/// </summary>
		private WelreRio.NetSuite.Connection m_connection = new WelreRio.NetSuite.Connection();
	}
	#endregion
}
