/*
 * Wraps one NetSuite Connection object and exposes its settings as properties, most of which read
 * and write that object directly. The four secrets are write-only, so they are never read back
 * through the property grid. SaveToXML persists the connection string plus the four secrets
 * through Utils.SavePassword, and LoadFromXML reads them back into the same object.
 * AcquireConnection checks the license and returns either the stored Connection or a copy of it,
 * and ReleaseConnection disposes only objects other than the stored one.
 */
using System;
using System.ComponentModel;
using System.Xml;
using WelreRio.NetSuite;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [DtsConnection(
        ConnectionType = "NETSUITE"
        , LocalizationType = typeof(NetSuiteConnectionManager)
        , ConnectionContact = "WELRERIO LLC"
        , IconResource = "Connections.NetSuite.ico"
        , UITypeName = @"WelreRio.SqlServer.SSIS.NetSuiteConnectionManagerUI, WelreRio.SSISPlus.UI.2016, "+
            @"Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        )]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class NetSuiteConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        #region Fields
        /// <summary>
        /// The single settings holder. Every property and the persisted XML go through it, and when
        /// the same connection is retained it is also the instance handed to callers.
        /// </summary>
        Connection connection = new Connection();

        #endregion  

        #region IDTSComponentPersist Overrides

        public NetSuiteConnectionManager()
        {
        }

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Rejects XML whose root element is not the one SaveToXML writes.
            if (rootElement.Name != Consts.RootNode)
                throw new Exception(Res.Connections.NetSuiteInvalidDataNode);

            // Assigned through the ConnectionString property, which writes into the wrapped
            // Connection. A missing attribute yields an empty string.
            ConnectionString = rootElement.GetAttribute(
                Connection.Consts.ConnectionString, string.Empty);
            // The secrets are read separately because they are saved apart from the connection
            // string.
            connection.ServerPassword = Utils.LoadPassword(rootElement, Connection.Consts.ServerPassword);
            connection.ConsumerSecret = Utils.LoadPassword(rootElement, Connection.Consts.ConsumerSecret);
            connection.TokenSecret = Utils.LoadPassword(rootElement, Connection.Consts.TokenSecret);
            connection.ProxyPassword = Utils.LoadPassword(rootElement, Connection.Consts.ProxyPassword);
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // Create the root element that contains child elements and attributes.
            XmlElement element = doc.CreateElement(string.Empty, Consts.RootNode, string.Empty);
            // The new element becomes the document's root, so the document passed in must not
            // already have one.
            doc.AppendChild(element);

            // Only the connection string attribute and the four secrets are written. Settings kept
            // elsewhere on the Connection are not saved.
            XmlAttribute attribute = doc.CreateAttribute(Connection.Consts.ConnectionString);
            attribute.Value = ConnectionString;
            element.Attributes.Append(attribute);

            Utils.SavePassword(element, Connection.Consts.ServerPassword, connection.ServerPassword);
            Utils.SavePassword(element, Connection.Consts.ConsumerSecret, connection.ConsumerSecret);
            Utils.SavePassword(element, Connection.Consts.TokenSecret, connection.TokenSecret);
            Utils.SavePassword(element, Connection.Consts.ProxyPassword, connection.ProxyPassword);
        }

        public override object AcquireConnection(object txn)
        {
            // Runs on every acquire, so a missing license surfaces when a connection is requested.
            License.Check(Res.Connections.NetSuiteDisplayName);

            Connection c = connection;

            // When the same connection is not retained, each caller gets a fresh object with
            // copied settings, so callers never share state. When it is retained, every caller
            // shares the stored instance, which ReleaseConnection does not dispose because later
            // acquires return it again.
            if (!RetainSameConnection)
            {
                // The copy receives only the connection string and the four secrets.
                c = new Connection();
                c.ConnectionString = connection.ConnectionString;
                c.ServerPassword = connection.ServerPassword;
                c.ConsumerSecret = connection.ConsumerSecret;
                c.TokenSecret = connection.TokenSecret;
                c.ProxyPassword = connection.ProxyPassword;
            }

            return c;
        }

        public override void ReleaseConnection(object connection)
        {
            // The as-cast gives null for an object that is not disposable, and the
            // null-conditional call then does nothing.
            IDisposable c = connection as IDisposable;
            // Disposes any object other than the stored instance, including copies made by
            // AcquireConnection.
            if (!ReferenceEquals(connection, this.connection))
                c?.Dispose();
        }
        
        #endregion

        #region Properties

        [Browsable(false)]
        public static string ConnectionDescription { get { return Res.Connections.NetSuiteConnectionDescription; } }

        [Browsable(false)]
        public static string ConnectionDisplayName { get { return Res.Connections.NetSuiteDisplayName; } }

        #region IDTSConnectionManager100 properties

        /// <summary>
        /// Stored on the wrapped Connection. LoadFromXML and SaveToXML both go through this
        /// property.
        /// </summary>
        public override string ConnectionString
        {
            get { return connection.ConnectionString; }
            set { connection.ConnectionString = value; }
        }

        #endregion

        public string ServerUrl
        {
            get { return connection.ServerUrl; }
            set { connection.ServerUrl = value; }
        }

        public AuthenticationTypes AuthenticationType
        {
            get { return connection.AuthenticationType; }
            set { connection.AuthenticationType = value; }
        }

        public string ServerUser
        {
            get { return connection.ServerUser; }
            set { connection.ServerUser = value; }
        }

        /// <summary>
        /// There is no getter, so the stored secret can be set but not read back. The same holds
        /// for ConsumerSecret, TokenSecret and ProxyPassword.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerPassword { set { connection.ServerPassword = value; } }

        public string AccountId
        {
            get { return connection.AccountId; }
            set { connection.AccountId = value; }
        }

        public string ConsumerKey
        {
            get { return connection.ConsumerKey; }
            set { connection.ConsumerKey = value; }
        }

        [PasswordPropertyText(true)]
        public string ConsumerSecret { set { connection.ConsumerSecret = value; } }

        public string TokenId
        {
            get { return connection.TokenId; }
            set { connection.TokenId = value; }
        }

        [PasswordPropertyText(true)]
        public string TokenSecret { set { connection.TokenSecret = value; } }

        public string RoleId
        {
            get { return connection.RoleId; }
            set { connection.RoleId = value; }
        }

        public string ApplicationId
        {
            get { return connection.ApplicationId; }
            set { connection.ApplicationId = value; }
        }

        public int ServerTimeout
        {
            get { return connection.ServerTimeout; }
            set { connection.ServerTimeout = value; }
        }

        /// <summary>
        /// Decides in AcquireConnection whether callers share the stored Connection or get copies.
        /// The flag itself is not set on those copies.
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
        public string ProxyPassword { set { connection.ProxyPassword = value; } }

        #endregion

        /// <summary>
        /// Authentication choices; the AuthenticationType property passes the value straight to the
        /// wrapped Connection.
        /// </summary>
        public enum AuthenticationTypes
        {
            Session = 0,
            Token = 1,
        }
    }
}
