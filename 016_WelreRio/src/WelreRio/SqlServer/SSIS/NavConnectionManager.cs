/*
 * Exposes connection settings to SSIS as a connection manager of type DYNAMICS-NAV, keeping every
 * setting in one Connection object. The public properties read and write that object. LoadFromXML
 * and SaveToXML persist its connection string as an attribute and its two passwords through Utils.
 * AcquireConnection checks the license and then returns either the shared object or a fresh copy
 * built from its settings, depending on RetainSameConnection. ReleaseConnection closes a given
 * connection, or the shared one when passed null.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using WelreRio.Dynamics.Nav;
using Microsoft.SqlServer.Dts.Runtime;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsConnection(
        ConnectionType = "DYNAMICS-NAV",
        LocalizationType = typeof (NavConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections.Dynamics.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.NavConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    public class NavConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Holds every setting; the properties below forward to it, and AcquireConnection either
        /// hands it out or copies from it.
        /// </summary>
        private Connection connection = new Connection();

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Only an element named "Connection" is accepted; this is the name SaveToXML writes.
            if (rootElement.Name != "Connection")
                throw new Exception(Res.Connections.NavInvalidDataNode);

            ConnectionString = rootElement.GetAttribute("ConnectionString", "");
            // The passwords are read from their own entries through Utils.LoadPassword, separately
            // from the ConnectionString attribute.
            connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
            connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement nodeData = doc.CreateElement(string.Empty, "Connection", string.Empty);
            // The root element is appended straight to the given document.
            doc.AppendChild(nodeData);

            XmlAttribute attr = doc.CreateAttribute("ConnectionString");
            attr.Value = ConnectionString;
            nodeData.Attributes.Append(attr);

            Utils.SavePassword(nodeData, "ServerPassword", connection.ServerPassword);
            Utils.SavePassword(nodeData, "ProxyPassword", connection.ProxyPassword);
        }

        public override object AcquireConnection(object txn)
        {
            // The license check runs before any connection is handed out.
            License.Check(Res.Connections.NavDisplayName, null);

            Connection conn = connection;
            // When RetainSameConnection is off, each call returns a new Connection carrying the
            // stored connection string and both passwords. When it is on, every caller gets the
            // same shared instance.
            if (!RetainSameConnection)
            {
                conn = new Connection();
                // The ConnectionString getter runs before the raw m_connectionString field is
                // copied; its return value is not used.
                _ = connection.ConnectionString;
                conn.ConnectionString = connection.m_connectionString;
                conn.ServerPassword = connection.ServerPassword;
                conn.ProxyPassword = connection.ProxyPassword;
            }
            return conn;
        }

        public override void ReleaseConnection(object connection)
        {
            // A null argument means the shared connection: it is closed only if connected, with
            // RetainSameConnection switched off during Close. The previous setting is restored in
            // the finally block even when Close throws.
            if (connection == null)
            {
                if (this.connection.IsConnected())
                {
                    bool retainSameConnection = this.connection.RetainSameConnection;
                    this.connection.RetainSameConnection = false;
                    try
                    {
                        this.connection.Close();
                    }
                    finally
                    {
                        this.connection.RetainSameConnection = retainSameConnection;
                    }
                }
            }
            else
            {
                ((Connection)connection).Close();
            }
        }

        /// <summary>
        /// Static, hidden from the property grid, and read from resources, as is the display name
        /// below.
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

        public override string ConnectionString
        {
            get { return connection.ConnectionString; }
            set { connection.ConnectionString = value; }
        }

        public string ServerHost
        {
            get { return connection.ServerHost; }
            set { connection.ServerHost = value; }
        }

        public string ServerUser
        {
            get { return connection.ServerUser; }
            set { connection.ServerUser = value; }
        }

        /// <summary>
        /// The property is write-only, so the password can be set here but not read back through
        /// it; the value lives in the shared Connection.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            set { connection.ServerPassword = value; }
        }

        public string CompanyName
        {
            get { return connection.CompanyName; }
            set { connection.CompanyName = value; }
        }

        public int ServerTimeout
        {
            get { return connection.ServerTimeout; }
            set { connection.ServerTimeout = value; }
        }

        public string InstanceName
        {
            get { return connection.InstanceName; }
            set { connection.InstanceName = value; }
        }

        /// <summary>
        /// This flag decides whether AcquireConnection returns the shared Connection or a new copy.
        /// </summary>
        public bool RetainSameConnection
        {
            get { return connection.RetainSameConnection; }
            set { connection.RetainSameConnection = value; }
        }

        public bool Compression
        {
            get { return connection.Compression; }
            set { connection.Compression = value; }
        }

        public bool ConnectionSharing
        {
            get { return connection.ConnectionSharing; }
            set { connection.ConnectionSharing = value; }
        }

        public string ProxyHost
        {
            get { return connection.ProxyHost; }
            set { connection.ProxyHost = value; }
        }

        public int ProxyPort
        {
            get { return connection.ProxyPort; }
            set { connection.ProxyPort = value; }
        }

        public string ProxyUser
        {
            get { return connection.ProxyUser; }
            set { connection.ProxyUser = value; }
        }

        [PasswordPropertyText(true)]
        public string ProxyPassword
        {
            set { connection.ProxyPassword = value; }
        }
    }
}
