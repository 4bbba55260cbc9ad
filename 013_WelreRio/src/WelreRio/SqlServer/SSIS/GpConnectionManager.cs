/*
 * Exposes a Dynamics GP connection to SSIS as a connection manager backed by one
 * Dynamics.Gp.Connection in m_client, to which every property forwards. SaveToXML stores the
 * connection string as an attribute plus the server and proxy passwords, and LoadFromXML checks
 * the element name and restores them in that order. AcquireConnection checks the license, then
 * returns m_client or a new connection carrying its connection string and both passwords.
 * ReleaseConnection disposes whatever it gets except m_client. The password properties are
 * write-only, so those values leave m_client only through saving and copying.
 */
using WelreRio.Dynamics;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsConnection(ConnectionType = "DYNAMICS-GP", 
                IconResource="Connections.Dynamics.ico", 
                ConnectionContact = "WELRERIO LLC",
                LocalizationType = typeof(GpConnectionManager),
                UITypeName = "WelreRio.SqlServer.SSIS.GpConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    public class GpConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Holds every setting of this manager and is the connection handed out when
        /// RetainSameConnection is true, so later changes reach callers sharing it.
        /// </summary>
        Dynamics.Gp.Connection m_client = new Dynamics.Gp.Connection();

        public GpConnectionManager()
            : base()
        {
        }

        #region IDTSComponentPersist Members

        /// <summary>
        /// Throws unless the element is the one SaveToXML writes, and a missing connection-string
        /// attribute gives an empty string. Only the server and proxy passwords are restored,
        /// matching what SaveToXML stores.
        /// </summary>
        public void LoadFromXML(System.Xml.XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement.Name != Constants.GpConnectionManager)
                throw new Exception(Res.Connections.GpInvalidDataNode);

            ConnectionString = rootElement.GetAttribute(Constants.CONNECTION_STRING_ATTRIBUTE, string.Empty);

            m_client.ServerPassword = Utils.LoadPassword(rootElement, Constants.ServerPassword);
            m_client.ProxyPassword = Utils.LoadPassword(rootElement, Constants.ProxyPassword);
        }

        /// <summary>
        /// Unlike the FTPS manager, this writes no DTSID attribute. doc must not already have a
        /// root element, because XmlDocument accepts only one.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement rootElement =
                    doc.CreateElement(string.Empty, Constants.GpConnectionManager, string.Empty);
            doc.AppendChild(rootElement);

            // The attribute is created without a namespace, so LoadFromXML's GetAttribute call
            // with an empty namespace finds it.
            XmlAttribute attribute = doc.CreateAttribute(Constants.CONNECTION_STRING_ATTRIBUTE);
            attribute.Value = ConnectionString;
            rootElement.Attributes.Append(attribute);

            Utils.SavePassword(rootElement, Constants.ServerPassword, m_client.ServerPassword);
            Utils.SavePassword(rootElement, Constants.ProxyPassword, m_client.ProxyPassword);
        }

        #endregion

        #region ConnectionManagerBase members

        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.GpConnectionDescription; }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.GpDisplayName; }
        }

        public override string ConnectionString
        {
            get
            {
                return m_client.ConnectionString;
            }
            set
            {
                m_client.ConnectionString = value;
            }
        }

        public override object AcquireConnection(object txn)
        {
            // Validate license.
            License.Check(Res.Connections.GpDisplayName);

            // With RetainSameConnection set, every caller shares m_client. Otherwise each call
            // gets a new Dynamics.Gp.Connection built from the current settings.
            Dynamics.Gp.Connection cnn = m_client;
            if (!RetainSameConnection)
            {
                cnn = new Dynamics.Gp.Connection();
                // The getter's result is discarded. It is read only so that whatever the getter
                // does on m_client happens before m_connectionString is copied on the next line.
                _ = m_client.ConnectionString;
                cnn.ConnectionString = m_client.m_connectionString;
                // Passwords are copied directly because the manager's password properties cannot
                // be read.
                cnn.ServerPassword = m_client.ServerPassword;
                cnn.ProxyPassword = m_client.ProxyPassword;
            }
            return cnn;
        }

        /// <summary>
        /// Disposes any IDisposable it receives but the shared m_client, and ignores anything else.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            if (connection is IDisposable && !ReferenceEquals(connection, m_client))
                ((IDisposable)connection).Dispose();
        }

        #endregion

        #region properties

        public string ServerHost
        {
            get { return m_client.ServerHost; }
            set { m_client.ServerHost = value; }
        }

        public string ServerUser
        {
            get { return m_client.ServerUser; }
            set { m_client.ServerUser = value; }
        }

        /// <summary>
        /// Write-only: the value is stored on m_client and read back only by SaveToXML and
        /// AcquireConnection.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            set { m_client.ServerPassword = value; }
        }

        public string CompanyName
        {
            get { return m_client.CompanyName; }
            set { m_client.CompanyName = value; }
        }

        public int ServerTimeout
        {
            get { return m_client.ServerTimeout; }
            set { m_client.ServerTimeout = value; }
        }

        public string WorkOnBehalfOf
        {
            get { return m_client.WorkOnBehalfOf; }
            set { m_client.WorkOnBehalfOf = value; }
        }

        public string CultureName
        {
            get { return m_client.CultureName; }
            set { m_client.CultureName = value; }
        }

        /// <summary>
        /// Exposed as int and cast to Dynamics.Gp.Service.CurrencyType in both directions. The cast
        /// does not check range, so any int, even one that no member names, is stored as is.
        /// </summary>
        public int CurrencyType
        {
            get { return (int)m_client.CurrencyType; }
            set { m_client.CurrencyType = (Dynamics.Gp.Service.CurrencyType)value; }
        }

        public string RoleId
        {
            get { return m_client.RoleId; }
            set { m_client.RoleId = value; }
        }

        /// <summary>
        /// AcquireConnection reads this to decide whether callers share m_client or each get their
        /// own copy.
        /// </summary>
        public bool RetainSameConnection
        {
            get { return m_client.RetainSameConnection; }
            set { m_client.RetainSameConnection = value; }
        }

        public bool Compression
        {
            get { return m_client.Compression; }
            set { m_client.Compression = value; }
        }

        public bool ConnectionSharing
        {
            get { return m_client.ConnectionSharing; }
            set { m_client.ConnectionSharing = value; }
        }

        public string ProxyHost
        {
            get { return m_client.ProxyHost; }
            set { m_client.ProxyHost = value; }
        }

        public int ProxyPort
        {
            get { return m_client.ProxyPort; }
            set { m_client.ProxyPort = value; }
        }

        public string ProxyUser
        {
            get { return m_client.ProxyUser; }
            set { m_client.ProxyUser = value; }
        }

        [PasswordPropertyText(true)]
        public string ProxyPassword
        {
            set { m_client.ProxyPassword = value; }
        }

        #endregion
    }
}
