/*
 * Makes a server connection available to SSIS as a connection manager, with every setting held in
 * a single Connection object, m_connection. The properties read and write that object directly.
 * SaveToXML writes the connection string as an attribute and the two passwords through Utils
 * helpers, and LoadFromXML reads them back in that form. AcquireConnection hands out the shared
 * object or a copy, depending on RetainSameConnection, and ReleaseConnection closes connections.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel;
using System.Xml;
using WelreRio.Dynamics.Nav;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// These attributes register the class with SSIS under connection type "DYNAMICS-NAV", and
    /// UITypeName names the designer UI class by its assembly-qualified name.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsConnection(ConnectionType = "DYNAMICS-NAV",
    LocalizationType = typeof(NavConnectionManager),
    ConnectionContact = "WELRERIO LLC",
    IconResource = "Connections.Dynamics.ico",
    UITypeName = "WelreRio.SqlServer.SSIS.NavConnectionManagerUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    public class NavConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Created with the manager, so property setters and LoadFromXML always have an object to
        /// write into.
        /// </summary>
        private Connection m_connection = new Connection();

        #region Public Methods

        public NavConnectionManager()
		    : base()
	    {
	    }

        /// <summary>
        /// Accepts only the element named ConnectionManager, as SaveToXML writes it; passwords are
        /// read after the connection string is set.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement.Name != "ConnectionManager")
                throw new Exception(Res.Connections.NavInvalidDataNode);

            // Set connection string
            ConnectionString = rootElement.GetAttribute("ConnectionString", String.Empty);

            // Retrieve passwords
            m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
            m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
        }

        /// <summary>
        /// The new element becomes the document's root, so doc must not already have one.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // Create the data element
            XmlElement rootElement = doc.CreateElement(string.Empty, "ConnectionManager", string.Empty);
            doc.AppendChild(rootElement);

            // Persist connection string
            XmlAttribute dsAttr = doc.CreateAttribute("ConnectionString");
            dsAttr.Value = ConnectionString;
            rootElement.Attributes.Append(dsAttr);

            // Persist passwords
            Utils.SavePassword(rootElement, "ServerPassword", m_connection.ServerPassword);
            Utils.SavePassword(rootElement, "ProxyPassword", m_connection.ProxyPassword);
        }

        public override Object AcquireConnection(Object txn)
        {
            // License.Check runs before any connection is handed out.
            License.Check(ConnectionDisplayName);

            var conn = m_connection;

            // With RetainSameConnection on, every caller gets the same m_connection. Otherwise
            // each caller gets a new Connection, into which only the connection string and both
            // passwords are copied.
            if (!RetainSameConnection)
            {
                conn = new Connection();
                var x = m_connection.ConnectionString;
                conn.ConnectionString = m_connection.m_connectionString;
                conn.ServerPassword = m_connection.ServerPassword;
                conn.ProxyPassword = m_connection.ProxyPassword;
            }

			return conn;
        }

        /// <summary>
        /// A null argument closes the shared connection; otherwise the connection that was passed
        /// in is closed.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            if (connection == null)
            {
                // Close this connection
                if (m_connection.IsConnected())
                {
                    var x = m_connection.RetainSameConnection;
                    // The flag is cleared only for the Close call, and the finally block restores
                    // the user's setting even if Close throws.
                    m_connection.RetainSameConnection = false;
                    try
                    {
                        m_connection.Close();
                    }
                    finally
                    {
                        m_connection.RetainSameConnection = x;
                    }
                }
            }
            else
            {
                // This local hides the field, so Close acts on the connection that was passed in,
                // not on the shared one.
                var m_connection = (Connection)connection;
                m_connection.Close();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Static, resource-backed text for SSIS, hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.NavConnectionDescription; }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.NavDisplayName; }
        }

        /// <summary>
        /// Setting this writes straight into m_connection; LoadFromXML relies on that.
        /// </summary>
        public override string ConnectionString
        {
            get { return m_connection.ConnectionString; }
            set { m_connection.ConnectionString = value; }
        }

        public string ServerHost
        {
            get { return m_connection.ServerHost; }
            set { m_connection.ServerHost = value; }
        }

        public string ServerUser
        {
            get { return m_connection.ServerUser; }
            set { m_connection.ServerUser = value; }
        }

        /// <summary>
        /// PasswordPropertyText makes property grids mask the value.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            get { return m_connection.ServerPassword; }
            set { m_connection.ServerPassword = value; }
        }

        public string CompanyName
        {
            get { return m_connection.CompanyName; }
            set { m_connection.CompanyName = value; }
        }

        public int ServerTimeout
        {
            get { return m_connection.ServerTimeout; }
            set { m_connection.ServerTimeout = value; }
        }

        public string InstanceName
        {
            get { return m_connection.InstanceName; }
            set { m_connection.InstanceName = value; }
        }

        /// <summary>
        /// Read by AcquireConnection to decide whether callers share one connection.
        /// </summary>
        public bool RetainSameConnection
        {
            get { return m_connection.RetainSameConnection; }
            set { m_connection.RetainSameConnection = value; }
        }

        public bool Compression
        {
            get { return m_connection.Compression; }
            set { m_connection.Compression = value; }
        }

        public bool ConnectionSharing
        {
            get { return m_connection.ConnectionSharing; }
            set { m_connection.ConnectionSharing = value; }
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
            get { return m_connection.ProxyPassword; }
            set { m_connection.ProxyPassword = value; }
        }
        #endregion
    }
}
