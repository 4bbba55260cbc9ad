/*
 * Exposes an FTPS client connection to SSIS as a connection manager whose settings all live on one
 * FtpsClientConnection2 held in m_client. Every public property forwards to that object, and the
 * three password properties are write-only, so passwords leave it only through SaveToXML and the
 * copies AcquireConnection makes. SaveToXML writes the connection string and the server, proxy and
 * certificate passwords under a single element, and LoadFromXML reads that element back, setting
 * the connection string before the passwords. AcquireConnection passes a license check and then
 * hands out either m_client itself or a new copy, and ReleaseConnection never disposes m_client.
 */
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsConnection(ConnectionType = "FTPS", 
                IconResource="Connections.Ftps.ico", 
                ConnectionContact = "WELRERIO LLC",
                LocalizationType = typeof(FtpsConnectionManager),
                UITypeName = "WelreRio.SqlServer.SSIS.FtpsConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    public class FtpsConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Values read and written through the ConnectionType property, which stores them on
        /// m_client.
        /// </summary>
        public enum ConnectionTypes
        {
            Unsecure,
            ExplicitSSL,
            ImplicitSSL,
            ExplicitTLS,
            ImplicitTLS,
        }
        public enum PasswordEncryptionTypes
        {
            None,
            MD4,
            MD5,
        }
        public enum ProxyTypes
        {
            None,
            SOCKS4,
            SOCKS5,
            HTTP,
            FTPSite,
            FTPOpen,
            FTPUser,
        }
        public enum CipherTypes
        {
            All,
            FIPS,
            RSAOnly,
        }

        /// <summary>
        /// The only store for this manager's settings: every property below reads and writes it,
        /// and with RetainSameConnection set it is the very object AcquireConnection returns, so
        /// later property changes reach callers still holding it.
        /// </summary>
        FtpsClientConnection2 m_client = new FtpsClientConnection2();

        public FtpsConnectionManager()
            : base()
        {
        }

        #region IDTSComponentPersist Members

        /// <summary>
        /// Expects the element SaveToXML produced, and any other element name throws. A missing
        /// connection-string attribute gives an empty string from GetAttribute, which is still
        /// assigned. The passwords are applied after ConnectionString, so the stored values are the
        /// last ones written to m_client.
        /// </summary>
        public void LoadFromXML(System.Xml.XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement.Name != Constants.FtpsConnectionManager)
                throw new Exception(Res.Connections.FtpsInvalidDataNode);

            ConnectionString = rootElement.GetAttribute(Constants.CONNECTION_STRING_ATTRIBUTE, string.Empty);

            m_client.ServerPassword = Utils.LoadPassword(rootElement, Constants.ServerPassword);
            m_client.ProxyPassword = Utils.LoadPassword(rootElement, Constants.ProxyPassword);
            m_client.CertificatePassword = Utils.LoadPassword(rootElement, Constants.CertificatePassword);
        }

        /// <summary>
        /// Appends the new element straight to doc, so doc must not have a root element yet,
        /// because XmlDocument allows only one.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement rootElement =
                    doc.CreateElement(string.Empty, Constants.FtpsConnectionManager, string.Empty);
            doc.AppendChild(rootElement);
            // The DTSID value is the manager id wrapped in braces, so an id X is written as {X}.
            rootElement.SetAttribute(
                Constants.DTSID, null, "{" + Constants.FtpsConnectionManagerId + "}");
            rootElement.SetAttribute(Constants.CONNECTION_STRING_ATTRIBUTE, null, ConnectionString);
            Utils.SavePassword(rootElement, Constants.ServerPassword, m_client.ServerPassword);
            Utils.SavePassword(rootElement, Constants.ProxyPassword, m_client.ProxyPassword);
            Utils.SavePassword(rootElement, Constants.CertificatePassword, m_client.CertificatePassword);
        }

        #endregion

        #region ConnectionManagerBase members


        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.FtpsConnectionDescription; }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.FtpsDisplayName; }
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
            License.Check(Res.Connections.FtpsDisplayName);

            // With RetainSameConnection set, every caller shares m_client. Otherwise each call
            // builds a fresh FtpsClientConnection2.
            FtpsClientConnection2 cnn = m_client;
            if (!RetainSameConnection)
            {
                cnn = new FtpsClientConnection2();
                // The getter's result is discarded. It is read only so that whatever the getter
                // does on m_client happens before the m_connectionString field is copied below.
                _ = m_client.ConnectionString;
                cnn.ConnectionString = m_client.m_connectionString;
                // Passwords are copied one by one because the manager's password properties have
                // no getters. The copy gets the connection string and the three passwords and
                // nothing else.
                cnn.ServerPassword = m_client.ServerPassword;
                cnn.ProxyPassword = m_client.ProxyPassword;
                cnn.CertificatePassword = m_client.CertificatePassword;
            }
            return cnn;
        }

        /// <summary>
        /// Disposes whatever object it is given if it is IDisposable, except the shared m_client
        /// handed out when RetainSameConnection is set, and does nothing otherwise.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            if (connection is IDisposable && !ReferenceEquals(connection, m_client))
                ((IDisposable)connection).Dispose();
        }


        #endregion

        #region properties

        /// <summary>
        /// Like every property in this region, this forwards straight to m_client, so a change
        /// affects the shared connection at once.
        /// </summary>
        public ConnectionTypes ConnectionType
        {
            get { return m_client.ConnectionType; }
            set { m_client.ConnectionType = value; }
        }

        /// <summary>
        /// Hostname or IP address of the ftp server.
        /// </summary>
        public String ServerHost
        {
            get { return m_client.ServerHost; }
            set { m_client.ServerHost = value; }
        }

        public int ServerPort
        {
            get { return m_client.ServerPort; }
            set { m_client.ServerPort = value; }
        }

        public string ServerUser
        {
            get { return m_client.ServerUser; }
            set { m_client.ServerUser = value; }
        }

        /// <summary>
        /// Write-only: the value goes into m_client and is read back only there, as SaveToXML and
        /// AcquireConnection do.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            set { m_client.ServerPassword = value; }
        }

        public int ServerTimeout
        {
            get { return m_client.ServerTimeout; }
            set { m_client.ServerTimeout = value; }
        }

        /// <summary>
        /// Kept on m_client. AcquireConnection reads it to choose between handing out m_client and
        /// building a copy.
        /// </summary>
        public bool RetainSameConnection
        {
            get { return m_client.RetainSameConnection; }
            set { m_client.RetainSameConnection = value; }
        }

        public string LogFile
        {
            get { return m_client.LogFile; }
            set { m_client.LogFile = value; }
        }

        /// <summary>
        /// Reads always return None and writes are dropped, so nothing reaches m_client.
        /// </summary>
        [Obsolete("No longer used. Handled automatically.")]
        public PasswordEncryptionTypes ServerPasswordEncryption
        {
            get { return PasswordEncryptionTypes.None; }
            set { }
        }

        public string CertificateFile
        {
            get { return m_client.CertificateFile; }
            set { m_client.CertificateFile = value; }
        }

        [PasswordPropertyText(true)]
        public string CertificatePassword
        {
            set { m_client.CertificatePassword = value; }
        }

        public bool PassiveMode
        {
            get { return m_client.PassiveMode; }
            set { m_client.PassiveMode = value; }
        }

        public bool PassiveIgnoreAddress
        {
            get { return m_client.PassiveIgnoreAddress; }
            set { m_client.PassiveIgnoreAddress = value; }
        }

        public bool TransferBinary
        {
            get { return m_client.TransferBinary; }
            set { m_client.TransferBinary = value; }
        }

        public bool ClearCommandChannel
        {
            get { return m_client.ClearCommandChannel; }
            set { m_client.ClearCommandChannel = value; }
        }

        public CipherTypes CipherType
        {
            get { return m_client.CipherType; }
            set { m_client.CipherType = value; }
        }

        public bool ClearDataChannel
        {
            get { return m_client.ClearDataChannel; }
            set { m_client.ClearDataChannel = value; }
        }

        /// <summary>
        /// Gets or sets the server path separator.
        /// </summary>
        public String PathSeparator
        {
            get { return m_client.PathSeparator; }
            set { m_client.PathSeparator = value; }
        }

        public ProxyTypes ProxyType
        {
            get { return m_client.ProxyType; }
            set { m_client.ProxyType = value; }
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
