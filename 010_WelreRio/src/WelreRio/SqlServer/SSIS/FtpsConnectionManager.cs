/*
 * Implements an SSIS connection manager for FTPS that keeps one FtpsClientConnection in
 * m_connection and forwards most of its properties to it. BackendVersion picks which client class
 * _NewConnection builds (1 or 2), and changing it swaps in a new client that carries over only the
 * connection string. LoadFromXML and SaveToXML persist the backend number, the connection string
 * and the three passwords, in that order. AcquireConnection hands out either the held client or a
 * fresh copy, depending on RetainSameConnection. ReleaseConnection closes either the held client
 * or the object passed in.
 */
using System;
using System.Xml;

using Microsoft.SqlServer.Dts;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WinPath = System.IO.Path;
using System.IO;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class with SSIS under connection type "FTPS" and names an editor class in a
    /// separate UI assembly. LocalizationType points back to this same type, which defines the
    /// static ConnectionDescription and ConnectionDisplayName properties.
    /// </summary>
    [DtsConnection(ConnectionType = "FTPS",
        IconResource = @"Connections.Ftps.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.FtpsConnectionManagerUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        ConnectionContact = @"WELRERIO LLC",
        LocalizationType = typeof(FtpsConnectionManager))]   
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FtpsConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        #region Public types

        /// <summary>
        /// Values are passed straight through the ConnectionType property to the client.
        /// </summary>
        public enum ConnectionTypes
        {
            Unsecure,
            ExplicitSSL,
            ImplicitSSL,
            ExplicitTLS,
            ImplicitTLS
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
            FTPUser
        }

        public enum CipherTypes
        {
            All,
            FIPS,
            RSAOnly,
        }

        #endregion

        #region Initialization

        /// <summary>
        /// BackendVersion reads m_backendVersion, whose field initializer has already set it to 2,
        /// so a new instance starts with FtpsClientConnection2.
        /// </summary>
        public FtpsConnectionManager()
        {
            m_connection = _NewConnection(BackendVersion);
        }

        /// <summary>
        ///  Restore data
        /// </summary>
        public void LoadFromXML(System.Xml.XmlElement rootElement,
                                IDTSInfoEvents events)
        {
            // The element name must match the root that SaveToXML writes.
            if (rootElement.Name != "ConnectionManager")
                throw new System.Exception(Res.Connections.FtpsInvalidDataNode);

            // Saved data with no BackendVersion attribute is loaded as backend 1, while a new
            // instance defaults to 2. A non-numeric value makes Convert.ToInt32 throw, and an
            // unsupported number throws from _NewConnection if it differs from the current one.
            if (rootElement.HasAttribute("BackendVersion"))
                BackendVersion = Convert.ToInt32(rootElement.GetAttribute("BackendVersion", string.Empty));
            else
                BackendVersion = 1;

            // Set after BackendVersion, because a backend switch replaces m_connection; the string
            // then lands on the final client.
            ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);

            // Passwords are loaded last, since the BackendVersion setter copies only
            // m_connectionString to the new client and would drop passwords set earlier.
            m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
            m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
            m_connection.CertificatePassword = Utils.LoadPassword(rootElement, "CertificatePassword");
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // The element is appended as the document root, so doc must not already have a
            // document element or AppendChild throws.
            XmlElement elemConnection = doc.CreateElement(string.Empty, "ConnectionManager", string.Empty);
            doc.AppendChild(elemConnection);

            // Written first so LoadFromXML can rebuild the right backend before applying the
            // connection string.
            elemConnection.SetAttribute("BackendVersion", BackendVersion.ToString());
            elemConnection.SetAttribute("ConnectionString", ConnectionString);

            // Passwords are stored as separate entries through Utils.SavePassword and read back by
            // Utils.LoadPassword in LoadFromXML.
            Utils.SavePassword(elemConnection, "ServerPassword", m_connection.ServerPassword);
            Utils.SavePassword(elemConnection, "ProxyPassword", m_connection.ProxyPassword);
            Utils.SavePassword(elemConnection, "CertificatePassword", m_connection.CertificatePassword);
        }
        #endregion

        #region ConnectionManagerBase

        /// <summary>
        /// Gets displayed description for available connection managers.
        /// </summary>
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

        /// <summary>
        /// Acquires native connection
        /// </summary>
        public override object AcquireConnection(object txn)
        {
            // Runs on every acquire, before any connection object is returned.
            License.Check(Res.Connections.FtpsDisplayName);

            // With RetainSameConnection true, every caller gets this same shared client and its
            // open state.
            FtpsClientConnection ftpsConn = m_connection;

            // If we are not persisting the same connection, return a new one.
            if (!RetainSameConnection)
            {
                // Get copy of the connection
                ftpsConn = _NewConnection(BackendVersion);
                string temp = m_connection.ConnectionString; // ignore, dummy get to ensure properties parsed
                // The copy reads the m_connectionString field directly, and the passwords are set
                // one by one, so the new client matches the held one without sharing it.
                ftpsConn.ConnectionString = m_connection.m_connectionString;
                ftpsConn.ServerPassword = m_connection.ServerPassword;
                ftpsConn.ProxyPassword = m_connection.ProxyPassword;
                ftpsConn.CertificatePassword = m_connection.CertificatePassword;
            }

            return ftpsConn;
        }

        /// <summary>
        /// Releases native connection
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            // A null argument releases the held client, and only when it is connected. Any other
            // argument is cast to FtpsClientConnection, which throws InvalidCastException for
            // other types, and is closed without the flag override.
            if (connection == null)
            {
                // close if connected
                if (m_connection.IsConnected())
                {
                    // temp set RetainSameConnection to false so that we can force connection close
                    bool RetainSameConnection = m_connection.RetainSameConnection;
                    m_connection.RetainSameConnection = false;
                    try
                    {
                        m_connection.Close();
                    }
                    finally
                    {
                        // Restored in finally so the flag keeps its value even if Close throws.
                        // The local variable shadows the class property of the same name.
                        m_connection.RetainSameConnection = RetainSameConnection;
                    }
                }
            }
            else
            {
                // reinterpret object as FtpsClientConnection
                FtpsClientConnection ftpsConn = (FtpsClientConnection)connection;

                // if open then close
                ftpsConn.Close();
            }
        }

        #endregion

        #region Properties
        #region ConnectionManagerBase

        /// <summary>
        /// Representation of connection string (savable)
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                // Reads through to whichever client m_connection holds now, so it follows a
                // backend swap.
                return m_connection.ConnectionString;
            }

            set
            {
                m_connection.ConnectionString = value;
            }
        }
        #endregion

        public int BackendVersion
        {
            get
            {
                return m_backendVersion;
            }
            set
            {
                // Setting the current value does nothing, even while connected.
                if (m_backendVersion != value)
                {
                    // If connected, deny changes
                    if (m_connection.IsConnected())
                        throw new System.Exception("Unable to change FTPS backend when connected. Please close connection.");

                    // Clone connection
                    FtpsClientConnection newConnection = _NewConnection(value);
                    // Only m_connectionString is copied. The password properties are not set on
                    // the new instance.
                    newConnection.ConnectionString = m_connection.m_connectionString;

                    // Set new params
                    m_connection = newConnection;
                    // If _NewConnection throws for an unsupported value such as 3, control never
                    // reaches these assignments, so both fields keep their old values.
                    m_backendVersion = value;
                }
            }
        }

        /// <summary>
        /// This and the properties below each read and write the client currently held in
        /// m_connection.
        /// </summary>
        public ConnectionTypes ConnectionType
        {
            get
            {
                return m_connection.ConnectionType;
            }
            set
            {
                m_connection.ConnectionType = value;
            }
        }

        public string ServerHost
        {
            get
            {
                return m_connection.ServerHost;
            }
            set
            {
                m_connection.ServerHost = value;
            }
        }

        public int ServerPort
        {
            get
            {
                return m_connection.ServerPort;
            }
            set
            {
                m_connection.ServerPort = value;
            }
        }

        public string ServerUser
        {
            get
            {
                return m_connection.ServerUser;
            }
            set
            {
                m_connection.ServerUser = value;
            }
        }

        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            get
            {
                return m_connection.ServerPassword;
            }
            set
            {
                m_connection.ServerPassword = value;
            }
        }
        
        public int ServerTimeout
        {
            get
            {
                return m_connection.ServerTimeout;
            }
            set
            {
                m_connection.ServerTimeout = value;
            }
        }

        /// <summary>
        /// Decides whether AcquireConnection returns the shared client or a new copy.
        /// </summary>
        public bool RetainSameConnection
        {
            get
            {
                return m_connection.RetainSameConnection;
            }
            set
            {
                m_connection.RetainSameConnection = value;
            }
        }

        public string LogFile
        {
            get
            {
                return m_connection.LogFile;
            }
            set
            {
                m_connection.LogFile = value;
            }
        }

        /// <summary>
        /// The getter always returns None and the setter discards its value; nothing reaches the
        /// client.
        /// </summary>
        [Obsolete("No longer used. Handled automatically.")]
        public PasswordEncryptionTypes ServerPasswordEncryption
        {
            get
            {
                return PasswordEncryptionTypes.None;
            }
            set
            {
            }
        }

        public string CertificateFile
        {
            get
            {
                return m_connection.CertificateFile;
            }
            set
            {
                m_connection.CertificateFile = value;
            }
        }

        [PasswordPropertyText(true)]
        public string CertificatePassword
        {
            get
            {
                return m_connection.CertificatePassword;
            }
            set
            {
                m_connection.CertificatePassword = value;
            }
        }

        public bool PassiveMode
        {
            get
            {
                return m_connection.PassiveMode;
            }
            set
            {
                m_connection.PassiveMode = value;
            }
        }

        public bool PassiveIgnoreAddress
        {
            get
            {
                return m_connection.PassiveIgnoreAddress;
            }
            set
            {
                m_connection.PassiveIgnoreAddress = value;
            }
        }

        public bool TransferBinary
        {
            get
            {
                return m_connection.TransferBinary;
            }
            set
            {
                m_connection.TransferBinary = value;
            }
        }

        public bool ClearCommandChannel
        {
            get
            {
                return m_connection.ClearCommandChannel;
            }
            set
            {
                m_connection.ClearCommandChannel = value;
            }
        }

        public CipherTypes CipherType
        {
            get
            {
                return m_connection.CipherType;
            }
            set
            {
                m_connection.CipherType = value;
            }
        }

        public bool ClearDataChannel
        {
            get
            {
                return m_connection.ClearDataChannel;
            }
            set
            {
                m_connection.ClearDataChannel = value;
            }
        }

        public ProxyTypes ProxyType
        {
            get
            {
                return m_connection.ProxyType;
            }
            set
            {
                m_connection.ProxyType = value;
            }
        }

        public string ProxyHost
        {
            get
            {
                return m_connection.ProxyHost;
            }
            set
            {
                m_connection.ProxyHost = value;
            }
        }

        public int ProxyPort
        {
            get
            {
                return m_connection.ProxyPort;
            }
            set
            {
                m_connection.ProxyPort = value;
            }
        }

        public string ProxyUser
        {
            get
            {
                return m_connection.ProxyUser;
            }
            set
            {
                m_connection.ProxyUser = value;
            }
        }

        [PasswordPropertyText(true)]
        public string ProxyPassword
        {
            get
            {
                return m_connection.ProxyPassword;
            }
            set
            {
                m_connection.ProxyPassword = value;
            }
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Holds the client that the properties, the persistence methods and AcquireConnection work
        /// on. It is replaced by the BackendVersion setter.
        /// </summary>
        private FtpsClientConnection m_connection;
        /// <summary>
        /// Only 1 and 2 are accepted by _NewConnection, and the constructor relies on this initial
        /// 2.
        /// </summary>
        private int m_backendVersion = 2;

        /// <summary>
        /// Maps 1 to FtpsClientConnection and 2 to FtpsClientConnection2, which is returned through
        /// the FtpsClientConnection type. Any other number, such as 0 or 3, throws.
        /// </summary>
        private static FtpsClientConnection _NewConnection(int backend)
        {
            FtpsClientConnection connection = null;
            switch (backend)
            {
                case 1:
                    connection = new FtpsClientConnection();
                    break;
                case 2:
                    connection = new FtpsClientConnection2();
                    break;
                default:
                    throw new Exception("Unsupported backend version.");
            }
            return connection;
        }
        #endregion
    }
}
