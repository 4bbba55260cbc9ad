/*
 * Exposes a QuickBooks connection to SSIS, keeping every setting on one Connection object and
 * forwarding each property to it. The connection string and the two passwords are saved to and
 * loaded from an XML element. AcquireConnection returns that same object when connections are
 * retained, or otherwise a copy built from it. ReleaseConnection then disposes only such copies.
 */
using WelreRio.Intuit.QuickBooks;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    [DtsConnection(
        ConnectionType = "QUICKBOOKS",
        LocalizationType = typeof(QbConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections.QuickBooks.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.QbConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class QbConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Holds every setting; property setters, LoadFromXML and AcquireConnection all work on
        /// this one instance.
        /// </summary>
        Connection conn = new Connection();

        public QbConnectionManager()
		{
        }

		#region IDTSComponentPersist

		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
            // The root element must be named QuickbooksConnection, or loading stops with an
            // exception.
            if (rootElement.Name != "QuickbooksConnection")
                throw new System.Exception(Res.Connections.QbInvalidDataNode);
            ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
            // Passwords are read from their own entries after the connection string is set, not
            // from the connection string attribute.
            conn.ServerKey = Utils.LoadPassword(rootElement, "ServerKey");
            conn.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
        }

		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
            // The element is appended to the document itself, as its child.
            XmlElement element = doc.CreateElement(string.Empty, "QuickbooksConnection", string.Empty);
            doc.AppendChild(element);
            XmlAttribute attr1 = doc.CreateAttribute("ConnectionString");
            attr1.Value = ConnectionString;
            element.Attributes.Append(attr1);
            // Only these two passwords are written beyond the connection string.
            Utils.SavePassword(element, "ServerKey", conn.ServerKey);
            Utils.SavePassword(element, "ProxyPassword", conn.ProxyPassword);
        }

		#endregion

		public override object AcquireConnection(object txn)
		{
			// The license check runs before any connection object is handed out.
			License.Check(Res.Connections.QbDisplayName, null);
            Connection connClone = conn;
            if (!RetainSameConnection)
            {
                // The copy receives only the connection string, the server key and the proxy
                // password from the shared instance.
                connClone = new Connection
                {
                    ConnectionString = conn.ConnectionString,
                    ServerKey = conn.ServerKey,
                    ProxyPassword = conn.ProxyPassword
                };
            }
            return connClone;
        } 

		/// <summary>
		/// Disposes whatever it is given, except the shared instance, which later acquires return
		/// again when connections are retained.
		/// </summary>
		public override void ReleaseConnection(object connection)
		{
            if (!ReferenceEquals(connection, conn))
                (connection as IDisposable)?.Dispose();
		}

		[Browsable(false)]
		public static string ConnectionDescription => 
            Res.Connections.QbConnectionDescription;

		[Browsable(false)]
		public static string ConnectionDisplayName => 
            Res.Connections.QbDisplayName;

        public override string ConnectionString
        {
            get { return conn.ConnectionString; }
            set { conn.ConnectionString = value; }
        }

        public DeploymentTypes DeploymentType
        {
            get { return conn.DeploymentType; }
            set { conn.DeploymentType = value; }
        }

        public string ServerHost
        {
            get { return conn.ServerHost; }
            set { conn.ServerHost = value; }
        }

        public string ServerLogin
        {
            get { return conn.ServerLogin; }
            set { conn.ServerLogin = value; }
        }

        /// <summary>
        /// Write-only, so a stored key cannot be read back through this property.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerKey
        {
            set { conn.ServerKey = value; }
        }

        public string ApplicationID
        {
            get { return conn.ApplicationID; }
            set { conn.ApplicationID = value; }
        }

        public int ServerTimeout
        {
            get { return conn.ServerTimeout; }
            set { conn.ServerTimeout = value; }
        }

        /// <summary>
        /// Decides whether AcquireConnection returns the shared instance or a new copy.
        /// </summary>
        public bool RetainSameConnection
        {
            get { return conn.RetainSameConnection; }
            set { conn.RetainSameConnection = value; }
        }

        public bool Compression
        {
            get { return conn.Compression; }
            set { conn.Compression = value; }
        }

        public bool ConnectionSharing
        {
            get { return conn.ConnectionSharing; }
            set { conn.ConnectionSharing = value; }
        }

        public string QBXMLVersion
        {
            get { return conn.QBXMLVersion; }
            set { conn.QBXMLVersion = value; }
        }

        public string ProxyHost
        {
            get { return conn.ProxyHost; }
            set { conn.ProxyHost = value; }
        }

        public int ProxyPort
        {
            get { return conn.ProxyPort; }
            set { conn.ProxyPort = value; }
        }

        public string ProxyUser
        {
            get { return conn.ProxyUser; }
            set { conn.ProxyUser = value; }
        }

        /// <summary>
        /// Write-only like ServerKey, and saved and loaded through the same password helpers.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ProxyPassword
        {
            set { conn.ProxyPassword = value; }
        }

        /// <summary>
        /// Values are numbered explicitly as 0 and 1.
        /// </summary>
        public enum DeploymentTypes
        {
            Online = 0,
            Premise = 1,
        }
    }
}
