/*
 * Exposes a Dynamics GP connection to SSIS as a connection manager of type DYNAMICS-GP, and keeps
 * every setting on one wrapped Connection object. The property setters pass values straight to
 * that object. LoadFromXML and SaveToXML persist its connection string as an attribute and its two
 * passwords through Utils. AcquireConnection returns either the wrapped object or a new copy,
 * depending on RetainSameConnection. ReleaseConnection closes what AcquireConnection returned, or
 * force-closes the wrapped connection when it is passed null.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.Dynamics.Gp;

namespace WelreRio.SqlServer.SSIS
{
    [
    DtsConnection
    (
        ConnectionType = "DYNAMICS-GP",
        LocalizationType = typeof (GpConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections.Dynamics.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.GpConnectionManagerUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
    )
    ]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GpConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Every setting below lives only here; the manager keeps no values of its own. When
        /// RetainSameConnection is true, AcquireConnection returns this same instance to every
        /// caller.
        /// </summary>
        Connection m_connection = new Connection();

        public GpConnectionManager() { }

        #region IDTSComponentPersist interfaces

        /// <summary>
        /// Rebuilds the settings from the element that SaveToXML writes. The connection string
        /// comes from its attribute, and the two passwords come from wherever Utils.SavePassword
        /// stored them. The events parameter is not read.
        /// </summary>
        public void LoadFromXML
        (
            XmlElement     rootElement,
            IDTSInfoEvents events
        )
        {
            // Any element other than the one SaveToXML creates is rejected with a resource
            // message, so nothing is partly loaded.
            if (rootElement.Name != "ConnectionManager")
            {
                throw new Exception
                (
                    Res.Connections.GpInvalidDataNode
                );
            }

            // GetAttribute returns an empty string when the attribute is absent, so a missing
            // connection string clears the setting instead of failing. The passwords are assigned
            // afterwards, which makes them the last values written to the wrapped connection.
            ConnectionString   = rootElement.GetAttribute("ConnectionString", string.Empty);
            m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
            m_connection.ProxyPassword  = Utils.LoadPassword(rootElement, "ProxyPassword");

        }

        public void SaveToXML
        (
            XmlDocument    doc,
            IDTSInfoEvents events
        )
        {
            // The new element becomes a child of the document itself, so doc must not already have
            // a root element. XmlDocument allows only one and throws otherwise.
            XmlElement cmNode = doc.CreateElement(string.Empty, "ConnectionManager", string.Empty);
            doc.AppendChild(cmNode);

            XmlAttribute att;
            att                 = doc.CreateAttribute("ConnectionString");
            att.Value           = ConnectionString;
            cmNode.Attributes.Append(att);

            // Passwords are written through Utils, apart from the ConnectionString attribute.
            // LoadFromXML reads them back under these same two names, so the names in both methods
            // must stay in step.
            Utils.SavePassword(cmNode, "ServerPassword", m_connection.ServerPassword);
            Utils.SavePassword(cmNode, "ProxyPassword",  m_connection.ProxyPassword);
        }

        #endregion

        #region ConnectionManagerUI additional data

        /// <summary>
        /// Both texts are static, come from resources and are hidden from the property grid; they
        /// serve the connection UI.
        /// </summary>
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

        #endregion

        #region ConnectionManagerBase overridings

        /// <summary>
        /// License.Check runs before any connection is returned. With RetainSameConnection true,
        /// every caller gets the wrapped instance itself and they all share one session. Otherwise
        /// each call gets a new Connection, seeded with the wrapped object's internal connection
        /// string and both passwords.
        /// </summary>
        public override object AcquireConnection(object txn)
        {
            License.Check(Res.Connections.GpDisplayName);

            Connection conn = m_connection;
            if (!RetainSameConnection)
            {
                string cs = m_connection.ConnectionString;
                conn = new Connection();
                conn.ConnectionString = m_connection.m_connectionString;
                conn.ServerPassword   = m_connection.ServerPassword;
                conn.ProxyPassword    = m_connection.ProxyPassword;
            }
            return conn;
        }

        /// <summary>
        /// A null argument means: close the wrapped connection if IsConnected reports it open. Any
        /// other argument must be a Connection as AcquireConnection returns it, and is closed
        /// directly; the cast throws for anything else.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            if (connection == null)
            {
                if (m_connection.IsConnected())
                {
                    // RetainSameConnection is switched off only for the Close call and restored in
                    // finally, so the user's setting survives even if Close throws.
                    bool b = m_connection.RetainSameConnection;
                    m_connection.RetainSameConnection = false;
                    try
                    {
                        m_connection.Close();
                    }
                    finally
                    {
                        m_connection.RetainSameConnection = b;
                    }
                }
                return;
            }
            Connection conn = (Connection)connection;
            conn.Close();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Reads and writes go straight to the wrapped connection, as every property below does.
        /// The override lets SSIS see the same string that LoadFromXML and SaveToXML persist.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                return m_connection.ConnectionString;
            }
            set
            {
                m_connection.ConnectionString = value;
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

        /// <summary>
        /// PasswordPropertyText makes property grids mask this value when it is shown.
        /// </summary>
        [
        PasswordPropertyText(true)
        ]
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

        public string CompanyName
        {
            get
            {
                return m_connection.CompanyName;
            }
            set
            {
                m_connection.CompanyName = value;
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

        public string WorkOnBehalfOf
        {
            get
            {
                return m_connection.WorkOnBehalfOf;
            }
            set
            {
                m_connection.WorkOnBehalfOf = value;
            }
        }

        public string CultureName
        {
            get
            {
                return m_connection.CultureName;
            }
            set
            {
                m_connection.CultureName = value;
            }
        }

        /// <summary>
        /// The value is exposed as an int and cast to and from the service's CurrencyType enum. The
        /// cast does not check that the number names a defined member.
        /// </summary>
        public int CurrencyType
        {
            get
            {
                return (int)m_connection.CurrencyType;
            }
            set
            {
                m_connection.CurrencyType = (WelreRio.Dynamics.Gp.Service.CurrencyType)value;
            }
        }

        public string RoleId
        {
            get
            {
                return m_connection.RoleId;
            }
            set
            {
                m_connection.RoleId = value;
            }
        }

        /// <summary>
        /// AcquireConnection uses this value to decide whether callers share the wrapped instance
        /// or each get a new copy.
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

        public bool Compression
        {
            get
            {
                return m_connection.Compression;
            }
            set
            {
                m_connection.Compression = value;
            }
        }

        public bool ConnectionSharing
        {
            get
            {
                return m_connection.ConnectionSharing;
            }
            set
            {
                m_connection.ConnectionSharing = value;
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

        [
        PasswordPropertyText(true)
        ]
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
    }
}
