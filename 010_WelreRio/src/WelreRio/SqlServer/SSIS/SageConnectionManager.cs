/*
 * SSIS connection manager for the SAGE connection type that wraps a single Sage.Connection held in
 * m_connection, and every instance property reads or writes that object. Package persistence
 * stores ConnectionString as an attribute and the two passwords separately through
 * Utils.SavePassword; loading reverses this. AcquireConnection hands out the shared connection
 * while RetainSameConnection is true, and otherwise builds a new Sage.Connection from the full
 * internal connection string plus both passwords. ReleaseConnection closes either the connection
 * passed in or, for null, the shared one.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [DtsConnection(
        ConnectionType="SAGE",
        LocalizationType=typeof(SageConnectionManager),
        ConnectionContact="WELRERIO LLC",
        IconResource= "Connections.Sage.ico",
        UITypeName="WelreRio.SqlServer.SSIS.SageConnectionManagerUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SageConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        #region Constructor

        public SageConnectionManager()
            : base()
        {
        }
        #endregion

        #region IDTSComponentPersist Members

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // The element name has to match the "ConnectionManager" element that SaveToXML
            // creates; any other root is rejected before anything is read.
            if (rootElement.Name != "ConnectionManager")
                throw new Exception(Res.Connections.SageInvalidDataNode);

            // The connection string is applied first and the passwords after it, so the passwords
            // read from their own entries override whatever the string assignment left behind.
            ConnectionString     = rootElement.GetAttribute("ConnectionString", string.Empty);
            //
            // Handle password
            //
            m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
            m_connection.ProxyPassword  = Utils.LoadPassword(rootElement, "ProxyPassword");
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // The new element becomes the document element, so doc must not already have a root;
            // XmlDocument accepts only one.
            XmlElement rootElement                    = doc.CreateElement(string.Empty, "ConnectionManager", string.Empty);
            doc.AppendChild(rootElement);

            XmlAttribute attrConnectionString           = doc.CreateAttribute("ConnectionString");
            attrConnectionString.Value                  = ConnectionString;
            rootElement.Attributes.Append(attrConnectionString);

            //
            // Handle password
            //
            Utils.SavePassword(rootElement, "ServerPassword", m_connection.ServerPassword);
            Utils.SavePassword(rootElement, "ProxyPassword" , m_connection.ProxyPassword);
        }
        #endregion

        #region ConnectionManagerBase Members

        public override object AcquireConnection(object txn)
        {
            // The license check runs before any connection, shared or new, is handed out.
            License.Check(Res.Connections.SageDisplayName);

            // With RetainSameConnection set, every caller gets this same shared instance.
            Sage.Connection connection = m_connection;

            if (!RetainSameConnection)
            {
                // A separate connection is built for this caller and filled from the shared one's
                // settings, so closing it does not touch m_connection.
                connection                 = new Sage.Connection();
                // Reading the connection string refreshes the full internal one.
                string publicConnectionString = m_connection.ConnectionString;
                // m_connection_connectionString is read only after the getter call above, so the
                // new connection receives the refreshed full string; the passwords are then copied
                // explicitly.
                connection.ConnectionString = m_connection.m_connectionString;
                connection.ServerPassword   = m_connection.ServerPassword;
                connection.ProxyPassword    = m_connection.ProxyPassword;
            }

            return connection;
        }

        public override void ReleaseConnection(object connection)
        {
            // A null argument means the shared m_connection is closed, and only when it reports
            // being connected.
            if (connection == null)
            {
                if (m_connection.IsConnected())
                {
                    // Close runs with RetainSameConnection switched off, and the finally block
                    // puts the saved setting back even if Close throws, so the user's choice
                    // outlives the release.
                    bool saveValue = m_connection.RetainSameConnection;
                    m_connection.RetainSameConnection = false;
                    try
                    {
                        m_connection.Close();
                    }
                    finally
                    {
                        m_connection.RetainSameConnection = saveValue;
                    }
                }
            }
            else
            {
                // Any non-null object must be a Sage.Connection; anything else fails this cast
                // with InvalidCastException.
                Sage.Connection sageConnection = (Sage.Connection)connection;
                sageConnection.Close();
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Static text from resources that SSIS reads for the connection type; Browsable(false)
        /// hides it from the property grid.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.SageConnectionDescription; }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.SageDisplayName; }
        }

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
        /// PasswordPropertyText masks the value when it is shown in a property grid.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            get { return m_connection.ServerPassword; }
            set { m_connection.ServerPassword = value; }
        }

        public int ServerTimeout
        {
            get { return m_connection.ServerTimeout; }
            set { m_connection.ServerTimeout = value; }
        }

        public string ApplicationName
        {
            get { return m_connection.ApplicationName; }
            set { m_connection.ApplicationName = value; }
        }

        public string ContractName
        {
            get { return m_connection.ContractName; }
            set { m_connection.ContractName = value; }
        }

        public string DataSet
        {
            get { return m_connection.DataSet; }
            set { m_connection.DataSet = value; }
        }

        public bool RetainSameConnection
        {
            get { return m_connection.RetainSameConnection; }
            set { m_connection.RetainSameConnection = value; }
        }
        
        public string VirtualDirectory
        {
            get { return m_connection.VirtualDirectory; }
            set { m_connection.VirtualDirectory = value; }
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

        #region Fields

        /// <summary>
        /// Created together with the manager and never replaced, so all property values and the
        /// shared connection live in this one object.
        /// </summary>
        Sage.Connection m_connection = new WelreRio.Sage.Connection();

        #endregion
    }
}
