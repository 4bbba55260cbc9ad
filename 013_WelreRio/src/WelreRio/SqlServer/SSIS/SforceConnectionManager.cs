/*
 * Wraps one SforceConnection so that SSIS can configure, persist and hand it out as a connection
 * manager. Every settings property reads or writes the held instance, so that instance is the
 * single place where configuration lives. SaveToXML writes the connection string as an attribute
 * and the two passwords through Utils, and LoadFromXML reads them back in the same form.
 * AcquireConnection runs a license check and then returns either the held instance or a fresh
 * copy. ReleaseConnection disposes only the copies.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    [DtsConnection(ConnectionType = "SFORCE",
        LocalizationType = typeof(SforceConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections.Sforce.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.SforceConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SforceConnectionManager :
        ConnectionManagerBase,
        IDTSComponentPersist
    {
        /// <summary>
        /// The instance that holds every setting. AcquireConnection returns it when
        /// RetainSameConnection is true, and ReleaseConnection compares against it by reference.
        /// </summary>
        private SforceConnection connection = new SforceConnection();

        public SforceConnectionManager()
        {
        }

        #region IDTSComponentPersist Members

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // The root name is checked against the same expression that SaveToXML uses as the
            // element name. A mismatch throws before any setting is changed.
            if (rootElement.Name != af.S.A.bme(-516198587))
                throw new Exception(Res.Connections.SforceInvalidDataNode);
            // GetAttribute returns an empty string when the attribute is absent, so a missing
            // attribute clears the connection string instead of keeping the old one.
            ConnectionString = rootElement.GetAttribute(af.S.A.bme(-516198547), string.Empty);
            // The passwords are restored separately because the property setters are the only way
            // to put them back. Their getters do not exist.
            connection.ServerPassword = Utils.LoadPassword(rootElement, af.S.A.bme(-516177631));
            connection.ProxyPassword = Utils.LoadPassword(rootElement, af.S.A.bme(-516174607));
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // The element is created with an empty prefix and namespace, so LoadFromXML sees the
            // plain name it checks.
            var node = doc.CreateElement(string.Empty, af.S.A.bme(-516198587), string.Empty);
            // The element is appended to the document itself and becomes its root. XmlDocument
            // allows only one root element, so the passed document must not already have one.
            doc.AppendChild(node);

            var attr = doc.CreateAttribute(af.S.A.bme(-516198547));
            attr.Value = ConnectionString;
            node.Attributes.Append(attr);

            Utils.SavePassword(node, af.S.A.bme(-516177631), connection.ServerPassword);
            Utils.SavePassword(node, af.S.A.bme(-516174607), connection.ProxyPassword);
        }

        #endregion

        #region IDtsConnection methods

        public override object AcquireConnection(object txn)
        {
            // The check runs on every acquire, before any connection object is returned.
            License.Check(Res.Connections.SforceDisplayName, null);

            // With RetainSameConnection set, every caller gets this same instance, which
            // ReleaseConnection leaves open for later callers.
            var conn = connection;
            // RetainSameConnection is read from the held instance, because its setter stores the
            // value there.
            if (!RetainSameConnection)
            {
                // The copy receives exactly the connection string and the two passwords from the
                // held instance. No other value is copied onto it.
                conn = new SforceConnection();
                conn.ConnectionString = connection.ConnectionString;
                conn.ServerPassword = connection.ServerPassword;
                conn.ProxyPassword = connection.ProxyPassword;
            }
            return conn;
        }

        /// <summary>
        /// Whatever object is passed in is disposed if it supports IDisposable, except the shared
        /// instance. Objects that do not are left alone.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            // The parameter shadows the field, hence this.connection. A reference comparison keeps
            // the held instance from being disposed even when RetainSameConnection is false.
            if (!ReferenceEquals(connection, this.connection))
                (connection as IDisposable)?.Dispose();
        }

        #endregion

        #region Public members

        [Browsable(false)]
        public static string ConnectionDescription => Res.Connections.SforceConnectionDescription;

        [Browsable(false)]
        public static string ConnectionDisplayName => Res.Connections.SforceDisplayName;

        /// <summary>
        /// LoadFromXML also assigns through this setter, so the loaded string goes straight into
        /// the held connection.
        /// </summary>
        public override string ConnectionString
        {
            set { connection.ConnectionString = value; }
            get { return connection.ConnectionString; }
        }

        public AuthTypes AuthType
        {
            get { return connection.AuthType; }
            set { connection.AuthType = value; }
        }

        public string ServerUser
        {
            set { connection.ServerUser = value; }
            get { return connection.ServerUser; }
        }

        [PasswordPropertyText(true)]
        public string ServerPassword { set { connection.ServerPassword = value; } }

        public int ServerTimeout
        {
            set { connection.ServerTimeout = value; }
            get { return connection.ServerTimeout; }
        }

        public string ServerUrl
        {
            set { connection.ServerUrl = value; }
            get { return connection.ServerUrl; }
        }

        /// <summary>
        /// Changing this only affects connections acquired afterwards. Instances that were already
        /// handed out keep their identity.
        /// </summary>
        public bool RetainSameConnection
        {
            set { connection.RetainSameConnection = value; }
            get { return connection.RetainSameConnection; }
        }

        public string OrganizationId
        {
            set { connection.OrganizationId = value; }
            get { return connection.OrganizationId; }
        }

        public string PortalId
        {
            set { connection.PortalId = value; }
            get { return connection.PortalId; }
        }

        public bool AllowDuplicatesSave
        {
            set { connection.AllowDuplicatesSave = value; }
            get { return connection.AllowDuplicatesSave; }
        }

        public bool AllowFieldTruncation
        {
            set { connection.AllowFieldTruncation = value; }
            get { return connection.AllowFieldTruncation; }
        }

        public bool CommitAllOrNone
        {
            set { connection.CommitAllOrNone = value; }
            get { return connection.CommitAllOrNone; }
        }

        public string AssignmentRule
        {
            set { connection.AssignmentRule = value; }
            get { return connection.AssignmentRule; }
        }

        public string ProxyHost
        {
            set { connection.ProxyHost = value; }
            get { return connection.ProxyHost; }
        }

        public int ProxyPort
        {
            set { connection.ProxyPort = value; }
            get { return connection.ProxyPort; }
        }

        public string ProxyUser
        {
            set { connection.ProxyUser = value; }
            get { return connection.ProxyUser; }
        }

        [PasswordPropertyText(true)]
        public string ProxyPassword { set { connection.ProxyPassword = value; } }

        public int Retry
        {
            set { connection.Retry = value; }
            get { return connection.Retry; }
        }

        public int RetryPause
        {
            set { connection.RetryPause = value; }
            get { return connection.RetryPause; }
        }

        public string RetryError
        {
            set { connection.RetryError = value; }
            get { return connection.RetryError; }
        }

        public string KeyFile
        {
            set { connection.KeyFile = value; }
            get { return connection.KeyFile; }
        }

        public string OAuthClientId
        {
            set { connection.OAuthClientId = value; }
            get { return connection.OAuthClientId; }
        }

        public string TokenId
        {
            set { connection.TokenId = value; }
            get { return connection.TokenId; }
        }

        public string TokenStoreType
        {
            set { connection.TokenStoreType = value; }
            get { return connection.TokenStoreType; }
        }

        /// <summary>
        /// Browsable(false) hides this from the property grid. DefaultValue only tells designers
        /// what counts as the default and does not set 30 on the connection.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(30)]
        public int MultipartUploadSize
        {
            set { connection.MultipartUploadSize = value; }
            get { return connection.MultipartUploadSize; }
        }

        #endregion

        #region Public types

        /// <summary>
        /// The members take the values 0 to 3 in declaration order, so Basic is the default of an
        /// unset AuthTypes field.
        /// </summary>
        public enum AuthTypes
        {
            Basic,
            OAuth2JWT
            ,
            OAuth2WS
            ,
            OAuth2CC
        }

        #endregion
    }
}
