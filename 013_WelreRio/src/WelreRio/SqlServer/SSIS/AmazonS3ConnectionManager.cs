using System;
using System.ComponentModel;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Manages S3 connections for the Integration Services package, adding a Amazon S3 Connection Manager connection manager type to the
    /// Integration Services package.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [
        DtsConnection(ConnectionType = "AMAZON.S3", LocalizationType = typeof(AmazonS3ConnectionManager),
            ConnectionContact = "WELRERIO LLC",
            UITypeName = "WelreRio.SqlServer.SSIS.AmazonS3ConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
            IconResource = "Connections.S3.ico")
    ]
    public class AmazonS3ConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        #region Fields

        private AmazonS3Connection m_connection = new AmazonS3Connection();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the AmazonS3ConnectionManager class
        /// </summary>
        public AmazonS3ConnectionManager()
            : base()
        {
        }

        #endregion

        #region IDTSComponentPersist Members

        /// <summary>
        /// LoadFromXML is called to load a component’s state from XML
        /// </summary>
        /// <param name="rootElement">In XML a component’s state is stored a single XML element, its core state.</param>
        /// <param name="events">An implementation of the IDTSInfoEvents interface.</param>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // The root element must carry the expected node name; any other element is rejected
            // before any state is read.
            if (rootElement.Name != Res.Connections.AmazonS3NodeName)
                throw (new Exception(Res.Connections.AmazonS3InvalidDataNode));

            // A missing attribute yields an empty string, which leaves the current property values
            // in place.
            this.ConnectionString = rootElement.GetAttribute(Res.Connections.ConnectionStringTag, string.Empty);
            // Passwords are loaded after the connection string is applied, because applying it
            // re-reads every field from the string and would otherwise overwrite them.
            m_connection.ServerPassword = Utils.LoadPassword(rootElement, Res.Connections.ServerPasswordKeyword);
            m_connection.ProxyPassword = Utils.LoadPassword(rootElement, Res.Connections.ProxyPasswordKeyword);
        }

        /// <summary>
        /// SaveToXML is called to save a component’s state to XML
        /// </summary>
        /// <param name="doc">The XmlDocument class is a C# class and represents an XML Document Object Model (DOM) and is used to create a component state.</param>
        /// <param name="events">An implementation of the IDTSInfoEvents interface.</param>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement root = doc.CreateElement(string.Empty, Res.Connections.AmazonS3NodeName, string.Empty);
            doc.AppendChild(root);

            XmlAttribute ca = doc.CreateAttribute(Res.Connections.ConnectionStringTag);
            ca.Value = this.ConnectionString;
            root.Attributes.Append(ca);

            // Passwords are saved apart from the connection string, whose public getter leaves
            // both of them out.
            Utils.SavePassword(root, Res.Connections.ServerPasswordKeyword, m_connection.ServerPassword);
            Utils.SavePassword(root, Res.Connections.ProxyPasswordKeyword, m_connection.ProxyPassword);
        }

        #endregion

        #region ConnectionManagerBase methods/properties

        /// <summary>
        /// Each call returns a new, unconnected connection, so callers never share the listing
        /// state of m_connection.
        /// </summary>
        public override object AcquireConnection(object txn)
        {
            License.Check(Res.Connections.AmazonS3DisplayName);
            AmazonS3Connection connection = new AmazonS3Connection();
            string re = m_connection.ConnectionString;
            // The internal string is copied rather than the public one, because only the internal
            // string carries both passwords; the getter call above is what rebuilds it from the
            // current values.
            connection.ConnectionString = m_connection.m_connectionString;
            connection.ServerPassword = m_connection.ServerPassword;
            // Passwords are set after the connection string, so the values held by this manager
            // win over any taken from the string.
            connection.ProxyPassword = m_connection.ProxyPassword;
            return connection;
        }

        /// <summary>
        /// Description for this SSIS connection type.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.AmazonS3ConnectionDescription; }
        }

        /// <summary>
        /// Display name for this SSIS connection type.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.AmazonS3DisplayName; }
        }

        public override string ConnectionString
        {
            get { return m_connection.ConnectionString; }
            set { m_connection.ConnectionString = value; }
        }

        /// <summary>
        /// Gets or sets the Amazon S3 host used by this connection.
        /// </summary>
        public string ServerHost
        {
            get { return m_connection.ServerHost; }
            set { m_connection.ServerHost = value; }
        }

        /// <summary>
        /// Gets or sets whether the connection is secure.
        /// </summary>
        public bool ServerSecure
        {
            get { return m_connection.ServerSecure; }
            set { m_connection.ServerSecure = value; }
        }

        /// <summary>
        /// Gets or sets whether the Amazon S3 account regular calling is used.
        /// </summary>
        public bool ServerRegularCalling
        {
            get { return m_connection.ServerRegularCalling; }
            set { m_connection.ServerRegularCalling = value; }
        }

        /// <summary>
        /// Gets or sets the username of the Amazon S3 account used by this connection.
        /// </summary>
        public string ServerUser
        {
            get { return m_connection.ServerUser; }
            set { m_connection.ServerUser = value; }
        }

        /// <summary>
        /// Sets the password of the Amazon S3 account used by this connection.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            set { m_connection.ServerPassword = value; }
        }

        public int ServerTimeout
        {
            get { return m_connection.ServerTimeout; }
            set { m_connection.ServerTimeout = value; }
        }

        /// <summary>
        /// Gets or sets whether to use proxy.
        /// </summary>
        [Obsolete("Deprecated. No longer used.")]
        public bool UseProxy
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Gets or sets the proxy host used by this connection.
        /// </summary>
        public string ProxyHost
        {
            get { return m_connection.ProxyHost; }
            set { m_connection.ProxyHost = value; }
        }

        /// <summary>
        /// Gets or sets the proxy port used by this connection.
        /// </summary>
        public int ProxyPort
        {
            get { return m_connection.ProxyPort; }
            set { m_connection.ProxyPort = value; }
        }

        /// <summary>
        /// Gets or sets the username of the proxy account used by this connection.
        /// </summary>
        public string ProxyUser
        {
            get { return m_connection.ProxyUser; }
            set { m_connection.ProxyUser = value; }
        }

        /// <summary>
        /// Sets the password of the proxy account used by this connection.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ProxyPassword
        {
            set { m_connection.ProxyPassword = value; }
        }
        #endregion
        #region Utility methods
        /// <summary>
        /// Pulls the text between "Message:" and the blank line before "Body:" out of an exception
        /// text; if either marker is missing the input comes back unchanged.
        /// </summary>
        internal static string ExtractErrorMessage(string strException)
        {
            string strErrorMessage = strException;
            int posBegin = strException.IndexOf("Message:\r\n");
            int posEnd = strException.IndexOf("\r\n\r\nBody:\r\n");
            if (posBegin != -1 && posEnd != -1 && posEnd >= posBegin)
                strErrorMessage = string.Format(Res.Connections.AmazonErrorMessage_1P, strException.Substring(posBegin + 9, posEnd - posBegin - 9));
            return strErrorMessage;
        }
        #endregion
    }
}
