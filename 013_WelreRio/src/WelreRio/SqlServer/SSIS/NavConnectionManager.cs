/*
 * Exposes a WelreRio.Dynamics.Nav.Connection as an SSIS connection manager. Its properties read
 * and write a single shared Connection object. SaveToXML and LoadFromXML persist the connection
 * string and the two passwords. AcquireConnection hands out either that shared object or a fresh
 * copy, depending on RetainSameConnection. ReleaseConnection closes whatever was handed out, and a
 * null argument means the shared object.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// EditorBrowsable Never hides the type from IntelliSense. DtsConnection registers it under the
    /// given connection type, together with its editor UI and icon.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsConnection(ConnectionType = "DYNAMICS-NAV",
         LocalizationType = typeof(global::WelreRio.SqlServer.SSIS.NavConnectionManager),
         ConnectionContact = "WELRERIO LLC",
         IconResource = "Connections.Dynamics.ico",
         UITypeName = "WelreRio.SqlServer.SSIS.NavConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    public class NavConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        public NavConnectionManager()
            : base()
        {
        }
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // The element name checked here is the one SaveToXML creates, so the two must change
            // together.
            if (rootElement.Name != af.S.A.bme(-516198587))
                throw new Exception(Res.Connections.NavInvalidDataNode);
            // A missing attribute yields the empty default.
            ConnectionString = rootElement.GetAttribute(af.S.A.bme(-516198547), string.Empty);
            // The passwords are stored outside the connection string attribute, through the Utils
            // helpers under their own names, matching SaveToXML.
            m_connection.ServerPassword = Utils.LoadPassword(rootElement, af.S.A.bme(-516177631));
            m_connection.ProxyPassword = Utils.LoadPassword(rootElement, af.S.A.bme(-516174607));
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            var element = doc.CreateElement(string.Empty, af.S.A.bme(-516198587), string.Empty);
            doc.AppendChild(element);
            var a = doc.CreateAttribute(af.S.A.bme(-516198547));
            a.Value = ConnectionString;
            element.Attributes.Append(a);

            Utils.SavePassword(element, af.S.A.bme(-516177631), m_connection.ServerPassword);
            Utils.SavePassword(element, af.S.A.bme(-516174607), m_connection.ProxyPassword);
        }

        public override object AcquireConnection(object txn)
        {
            // The license check runs on every acquire, before any connection is returned.
            License.Check(Res.Connections.NavDisplayName);
            var conn = m_connection;
            // With RetainSameConnection, every caller shares m_connection. Otherwise each call
            // gets a new Connection that copies the raw connection string field and both
            // passwords, which are set separately.
            if (!RetainSameConnection)
            {
                conn = new WelreRio.Dynamics.Nav.Connection();
                conn.ConnectionString = m_connection.m_connectionString;
                conn.ServerPassword = m_connection.ServerPassword;
                conn.ProxyPassword = m_connection.ProxyPassword;
            }
            return (conn);
        }
        public override void ReleaseConnection(object connection)
        {
            if (connection == null)
            {
                if (m_connection.IsConnected())
                {
                    // RetainSameConnection is turned off only while Close runs, and the finally
                    // block restores it even if Close throws.
                    var save = m_connection.RetainSameConnection;
                    m_connection.RetainSameConnection = false;
                    try
                    {
                        m_connection.Close();
                    }
                    finally
                    {
                        m_connection.RetainSameConnection = save;
                    }
                }
            }
            else
                ((WelreRio.Dynamics.Nav.Connection)connection).Close();
        }

        [Browsable(false)]
        public static string ConnectionDescription { get { return Res.Connections.NavConnectionDescription; } }

        [Browsable(false)]
        public static string ConnectionDisplayName { get { return Res.Connections.NavDisplayName; } }

        /// <summary>
        /// Created with the manager and never replaced, so every property setter changes the object
        /// that AcquireConnection returns when retaining.
        /// </summary>
        WelreRio.Dynamics.Nav.Connection m_connection = new WelreRio.Dynamics.Nav.Connection();

        #region NavConnection

        public override string ConnectionString { get { return m_connection.ConnectionString; } set { m_connection.ConnectionString = value; } }

        public string ServerHost { get { return m_connection.ServerHost; } set { m_connection.ServerHost = value; } }

        public string ServerUser { get { return m_connection.ServerUser; } set { m_connection.ServerUser = value; } }

        /// <summary>
        /// Write-only: the password can be set but not read back through this property, and
        /// PasswordPropertyText masks it in the property grid.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerPassword { set { m_connection.ServerPassword = value; } }

        public string CompanyName { get { return m_connection.CompanyName; } set { m_connection.CompanyName = value; } }

        public int ServerTimeout { get { return m_connection.ServerTimeout; } set { m_connection.ServerTimeout = value; } }

        public string InstanceName { get { return m_connection.InstanceName; } set { m_connection.InstanceName = value; } }

        /// <summary>
        /// Also decides, in AcquireConnection, whether callers share m_connection or get copies.
        /// </summary>
        public bool RetainSameConnection { get { return m_connection.RetainSameConnection; } set { m_connection.RetainSameConnection = value; } }

        public bool Compression { get { return m_connection.Compression; } set { m_connection.Compression = value; } }

        public bool ConnectionSharing { get { return m_connection.ConnectionSharing; } set { m_connection.ConnectionSharing = value; } }
        #endregion

        #region NavProxy
        public string ProxyHost { get { return m_connection.ProxyHost; } set { m_connection.ProxyHost = value; } }

        public int ProxyPort { get { return m_connection.ProxyPort; } set { m_connection.ProxyPort = value; } }

        public string ProxyUser { get { return m_connection.ProxyUser; } set { m_connection.ProxyUser = value; } }

        /// <summary>
        /// Like ServerPassword, this is write-only and masked in the property grid.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ProxyPassword { set { m_connection.ProxyPassword = value; } }
        #endregion
    }
}
