/*
 * Provides an SSIS connection manager of type SFORCE that wraps one SforceConnection held in
 * m_connection. Nearly every public property reads or writes straight through to that object, so
 * the designer, package persistence and run time all work on the same settings. SaveToXML writes
 * one root element holding the connection string as an attribute and two passwords through Utils,
 * and LoadFromXML reads them back in the same shape. AcquireConnection hands out either the shared
 * object or a fresh copy, and ReleaseConnection disposes only the copies.
 */
using WelreRio.SharePoint;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Linq;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The UI type is named by its full assembly-qualified name, so that assembly's name, version
    /// and public key token must match what is deployed for the designer to load it.
    /// </summary>
    [DtsConnection(ConnectionType = "SFORCE",
        LocalizationType = typeof(SforceConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = @"Connections.Sforce.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.SforceConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class SforceConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        public enum AuthTypes
        {
            Basic,
            OAuth2JWT,
            OAuth2WS,
            OAuth2CC
        }

        /// <summary>
        /// Readonly, so the properties, persistence and a retained connection always refer to this
        /// same instance.
        /// </summary>
        private readonly SforceConnection m_connection = new SforceConnection();

        public SforceConnectionManager() { }

        #region IDTSComponentPersist Members

        /// <summary>
        /// The root element must carry the name SaveToXML writes (Res.S.A), or this throws before
        /// anything is assigned. GetAttribute returns an empty string when the attribute is
        /// missing, so the connection string is then set to empty rather than left unchanged.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement.Name != Res.S.A)
            {
                throw new Exception(Res.Connections.SforceInvalidDataNode);
            }

            ConnectionString = rootElement.GetAttribute(Res.S.A2, string.Empty);

            // Passwords are stored under their own keys, apart from the connection string
            // attribute, and must use the same keys SaveToXML passes to Utils.SavePassword.
            m_connection.ServerPassword = Utils.LoadPassword(rootElement, Res.S.A3);
            m_connection.ProxyPassword = Utils.LoadPassword(rootElement, Res.S.A4);
        }

        /// <summary>
        /// The root is appended straight to doc, so doc must not already have a document element,
        /// because XmlDocument refuses a second one.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement root = doc.CreateElement(string.Empty, Res.S.A, string.Empty);
            doc.AppendChild(root);

            XmlAttribute attribute = doc.CreateAttribute(Res.S.A2);
            attribute.Value = ConnectionString;
            root.Attributes.Append(attribute);

            // Passwords go through Utils.SavePassword rather than plain attributes, and each key
            // pairs with a LoadPassword call in LoadFromXML.
            Utils.SavePassword(root, Res.S.A3, m_connection.ServerPassword);
            Utils.SavePassword(root, Res.S.A4, m_connection.ProxyPassword);
        }

        #endregion IDTSComponentPersist Members

        public override object AcquireConnection(object txn)
        {
            // The license check runs on every acquire, before any connection object is chosen or
            // built.
            License.Check(Res.Connections.SforceDisplayName, null);

            SforceConnection service;
            // When retained, every caller gets m_connection itself, which is also the object
            // behind this manager's properties. Otherwise each call builds its own instance.
            if (RetainSameConnection)
            {
                service = m_connection;
            }
            else
            {
                // The copy receives only the connection string and the two passwords, and no other
                // property is copied one by one.
                service = new SforceConnection();

                string conn = m_connection.ConnectionString;

                service.ConnectionString = m_connection.m_connectionString;

                service.ServerPassword = m_connection.ServerPassword;
                service.ProxyPassword = m_connection.ProxyPassword;
            }

            return service;
        }

        /// <summary>
        /// Only copies made by AcquireConnection are disposed. The shared m_connection is
        /// recognised by reference and kept, because the manager still depends on it, and objects
        /// that are not IDisposable are skipped by the as-cast.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            if (!ReferenceEquals(connection, m_connection))
                (connection as IDisposable)?.Dispose();
        }

        #region Public Properties

        /// <summary>
        /// Hidden from the property grid, and read from the resource class instead of from the
        /// wrapped connection.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.SforceConnectionDescription; }
        }

        [System.ComponentModel.Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.SforceDisplayName; }
        }

        /// <summary>
        /// Setting this and setting the individual properties both change the same wrapped object.
        /// </summary>
        public override string ConnectionString
        {
            get { return m_connection.ConnectionString; }

            set { m_connection.ConnectionString = value; }
        }

        public AuthTypes AuthType
        {
            get { return m_connection.AuthType; }

            set { m_connection.AuthType = value; }
        }

        public string ServerUser
        {
            get { return m_connection.ServerUser; }

            set { m_connection.ServerUser = value; }
        }

        /// <summary>
        /// Write-only: the value can be set but not read back through the manager, and is read
        /// internally only by SaveToXML and AcquireConnection.
        /// </summary>
        [System.ComponentModel.PasswordPropertyText(true)]
        public string ServerPassword
        {
            set { m_connection.ServerPassword = value; }
        }

        public int ServerTimeout
        {
            get { return m_connection.ServerTimeout; }

            set { m_connection.ServerTimeout = value; }
        }

        public string ServerUrl
        {
            get { return m_connection.ServerUrl; }

            set { m_connection.ServerUrl = value; }
        }

        /// <summary>
        /// Besides being a setting, this value picks the branch AcquireConnection takes.
        /// </summary>
        public bool RetainSameConnection
        {
            get { return m_connection.RetainSameConnection; }

            set { m_connection.RetainSameConnection = value; }
        }

        public string OrganizationId
        {
            get { return m_connection.OrganizationId; }

            set { m_connection.OrganizationId = value; }
        }

        public string PortalId
        {
            get { return m_connection.PortalId; }

            set { m_connection.PortalId = value; }
        }

        public bool AllowDuplicatesSave
        {
            get { return m_connection.AllowDuplicatesSave; }

            set { m_connection.AllowDuplicatesSave = value; }
        }

        public bool AllowFieldTruncation
        {
            get { return m_connection.AllowFieldTruncation; }

            set { m_connection.AllowFieldTruncation = value; }
        }

        public bool CommitAllOrNone
        {
            get { return m_connection.CommitAllOrNone; }

            set { m_connection.CommitAllOrNone = value; }
        }

        public string AssignmentRule
        {
            get { return m_connection.AssignmentRule; }

            set { m_connection.AssignmentRule = value; }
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

        /// <summary>
        /// Write-only like ServerPassword; it is persisted through Res.S.A4 and copied into each
        /// new connection.
        /// </summary>
        [System.ComponentModel.PasswordPropertyText(true)]
        public string ProxyPassword
        {
            set { m_connection.ProxyPassword = value; }
        }

        public int Retry
        {
            get { return m_connection.Retry; }

            set { m_connection.Retry = value; }
        }

        public int RetryPause
        {
            get { return m_connection.RetryPause; }

            set { m_connection.RetryPause = value; }
        }

        public string RetryError
        {
            get { return m_connection.RetryError; }

            set { m_connection.RetryError = value; }
        }

        public string KeyFile
        {
            get { return m_connection.KeyFile; }

            set { m_connection.KeyFile = value; }
        }

        public string OAuthClientId
        {
            get { return m_connection.OAuthClientId; }

            set { m_connection.OAuthClientId = value; }
        }

        public string TokenId
        {
            get { return m_connection.TokenId; }

            set { m_connection.TokenId = value; }
        }

        public string TokenStoreType
        {
            get { return m_connection.TokenStoreType; }

            set { m_connection.TokenStoreType = value; }
        }

        /// <summary>
        /// DefaultValue only tells the designer which value counts as default. It does not assign
        /// 30, because the stored value lives on the wrapped connection.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(30)]
        public int MultipartUploadSize
        {
            get { return m_connection.MultipartUploadSize; }

            set { m_connection.MultipartUploadSize = value; }
        }

        #endregion Public Properties
    }
}
