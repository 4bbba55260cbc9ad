using WelreRio.Dynamics.Crm;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    [DtsConnection(ConnectionType = "DYNAMICS-CRM", ConnectionContact = "WELRERIO LLC", IconResource = "Connections.Dynamics.ico", LocalizationType = typeof(CrmConnectionManager), UITypeName = "WelreRio.SqlServer.SSIS.CrmConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class CrmConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        private ConnectionLegacy m_legacyConnection = new ConnectionLegacy();

        public CrmConnectionManager()
        {
        }

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Rejects XML not written by SaveToXML below.
            if (rootElement.Name != "CrmConnectionManager")
                throw new Exception(Res.Connections.CrmInvalidDataNode);

            // Passwords are not part of ConnectionString and are read separately; they must follow
            // it, since assigning the string may reset them.
            ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
            m_legacyConnection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
            m_legacyConnection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");

            // Fix LiveUrl for upgrade from R3
            if (DeploymentType == DeploymentTypes.Live && 
                string.IsNullOrEmpty(ServerHost))
                ServerHost = LiveUrl;
        }
        
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            var connRootNode = doc.CreateElement(string.Empty, "CrmConnectionManager", string.Empty);
            // The root element is appended straight to the document, so the document given must
            // not already have a root.
            doc.AppendChild(connRootNode);
            
            var connAttr = doc.CreateAttribute("ConnectionString");
            connAttr.Value = ConnectionString;
            connRootNode.Attributes.Append(connAttr);

            // Passwords are written through Utils.SavePassword instead of into the connection
            // string attribute.
            Utils.SavePassword(connRootNode, "ServerPassword", m_legacyConnection.ServerPassword);
            Utils.SavePassword(connRootNode, "ProxyPassword", m_legacyConnection.ProxyPassword);
        }

        public override object AcquireConnection(object txn)
        {
            // Every acquisition goes through the license check first.
            License.Check(Res.Connections.CrmDisplayName, null);

            var connection = m_legacyConnection;

            // Without RetainSameConnection each call gets a fresh connection copied from the
            // settings and both passwords; otherwise the one shared instance is returned.
            if(!RetainSameConnection)
            {
                connection = new ConnectionLegacy();
                var conn = m_legacyConnection.ConnectionString;
                connection.ConnectionString = m_legacyConnection.m_connectionString;
                connection.ServerPassword = m_legacyConnection.ServerPassword;
                connection.ProxyPassword = m_legacyConnection.ProxyPassword;
            }
            return connection;
        }

        public override void ReleaseConnection(object connection)
        {
            // A null argument means the shared connection; it is closed only if connected.
            if(connection == null)
            {
                if(m_legacyConnection.IsConnected())
                {
                    bool oldRetainSameConn = m_legacyConnection.RetainSameConnection;
                    // RetainSameConnection is switched off for the Close call, then restored even
                    // if Close throws, so the setting survives the release.
                    m_legacyConnection.RetainSameConnection = false;
                    try
                    {
                        m_legacyConnection.Close();
                    }
                    finally
                    {
                        m_legacyConnection.RetainSameConnection = oldRetainSameConn;
                    }
                }
            }
            else
                ((ConnectionLegacy)connection).Close();
        }

        [Browsable(false)]
        public static string ConnectionDescription
        {
            get
            {
                return Res.Connections.CrmConnectionDescription;
            }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get
            {
                return Res.Connections.CrmDisplayName;
            }
        }

        #region Properties
        /// <summary>
        /// ConnectionString property
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                return m_legacyConnection.ConnectionString;
            }
            set
            {
                m_legacyConnection.ConnectionString = value;
            }
        }

        /// <summary>
        /// Type of CRM server.
        /// </summary>
        public DeploymentTypes DeploymentType
        {
            get { return m_legacyConnection.DeploymentType; }
            set { m_legacyConnection.DeploymentType = value; }
        }

        /// <summary>
        /// Host name/address of the server on which MS CRM is installed.
        /// </summary>
        public string ServerHost
        {
            get { return m_legacyConnection.ServerHost; }
            set { m_legacyConnection.ServerHost = value; }
        }

        /// <summary>
        /// Login of account under which connects to MS CRM server.
        /// </summary>
        public string ServerUser
        {
            get { return m_legacyConnection.ServerUser; }
            set { m_legacyConnection.ServerUser = value; }
        }

        /// <summary>
        /// Password of account under which connects to MS CRM server.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            #pragma warning disable
            // Write-only, so the password cannot be read back through the property grid or this
            // manager.
            set { m_legacyConnection.ServerPassword = value; }
            #pragma warning restore
        }

        /// <summary>
        /// Name of MS CRM organization.
        /// </summary>
        public string OrganizationName
        {
            get { return m_legacyConnection.OrganizationName; }
            set { m_legacyConnection.OrganizationName = value; }
        }

        /// <summary>
        /// Server timeout in milliseconds. 
        /// </summary>
        public int ServerTimeout
        {
            get { return m_legacyConnection.ServerTimeout; }
            set { m_legacyConnection.ServerTimeout = value; }
        }

        /// <summary>
        /// Retain the same CRM connection in the connection manager. Useful for transactions.
        /// </summary>
        public bool RetainSameConnection
        {
            get { return m_legacyConnection.RetainSameConnection; }
            set { m_legacyConnection.RetainSameConnection = value; }
        }

        /// <summary>
        /// Enable/Disable compression.
        /// </summary>
        public bool Compression
        {
            get { return m_legacyConnection.Compression; }
            set { m_legacyConnection.Compression = value; }
        }

        /// <summary>
        /// Enable/Disable connection sharing. 
        /// </summary>
        public bool ConnectionSharing
        {
            get { return m_legacyConnection.ConnectionSharing; }
            set { m_legacyConnection.ConnectionSharing = value; }
        }

        /// <summary>
        /// Live URL. Assigned to ServerHost during package file load. 
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string LiveUrl
        {
            get { return m_legacyConnection.LiveUrl; }
            set { m_legacyConnection.LiveUrl = value; }
        }

        /// <summary>
        /// Unique Caller ID value is required when a system makes a high volume of
        /// organization web service calls. This customizable Unique Identifier is
        /// provided by Microsoft Partner and should remain same for all your connections.
        /// This is not required for occasional connections.  
        /// </summary>
        public string CallerId
        {
            get { return m_legacyConnection.CallerId; }
            set { m_legacyConnection.CallerId = value; }
        }

        /// <summary>
        /// Organization URL as you see in the browser after the above Server Host.
        /// This is optional patameter and might be required if organization with necessary
        /// name fails to connect because two organizations have come vice versa.
        /// </summary>
        public string OrganizationUrl
        {
            get { return m_legacyConnection.OrganizationUrl; }
            set { m_legacyConnection.OrganizationUrl = value; }
        }

        /// <summary>
        /// Host name or address of proxy server.
        /// </summary>
        public string ProxyHost
        {
            get { return m_legacyConnection.ProxyHost; }
            set { m_legacyConnection.ProxyHost = value; }
        }

        /// <summary>
        /// Port number of proxy server.
        /// </summary>
        public int ProxyPort
        {
            get { return m_legacyConnection.ProxyPort; }
            set { m_legacyConnection.ProxyPort = value; }
        }

        /// <summary>
        /// Login of account under which connects to proxy server.
        /// </summary>
        public string ProxyUser
        {
            get { return m_legacyConnection.ProxyUser; }
            set { m_legacyConnection.ProxyUser = value; }
        }

        /// <summary>
        /// Password of account under which connects to proxy server.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ProxyPassword
        {
            #pragma warning disable
            // Write-only for the same reason as ServerPassword.
            set { m_legacyConnection.ProxyPassword = value; }
            #pragma warning restore
        }

        /// <summary>
        /// A list of server addresses or names that don't require proxy.
        /// List is split by Semicolon(;) token.
        /// </summary>
        public string ProxyBypassList
        {
            get { return m_legacyConnection.ProxyBypassList; }
            set { m_legacyConnection.ProxyBypassList = value; }
        }

        /// <summary>
        /// Don’t use proxy for local addresses.
        /// </summary>
        public bool ProxyBypassLocal
        {
            get { return m_legacyConnection.ProxyBypassLocal; }
            set { m_legacyConnection.ProxyBypassLocal = value; }
        }
        #endregion

        /// <summary>
        /// Types of CRM server deployment.
        /// </summary>
        public enum DeploymentTypes
        {
            /// <summary>
            /// The numeric values may be stored in saved settings, so existing members should keep
            /// them.
            /// </summary>
            Premise = 0,
            Live = 1,
            Hosted = 2,
            Crm3 = 3,
            Crm2011 = 4,
        }
    }
}
