/*
 * Implements an SSIS connection manager whose settings are all held by a single
 * WelreRio.Dynamics.AX.ConnectionLegacy object. Every public property reads or writes straight
 * through to that object. SaveToXML and LoadFromXML persist only the connection string and the
 * proxy password, under a WelreRioAx root element. AcquireConnection runs License.Check and then
 * returns either the shared object or a fresh copy, depending on RetainSameConnection.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsConnection(ConnectionType = "DYNAMICS-AX", 
        LocalizationType = typeof(AxConnectionManager), 
        ConnectionContact = "WELRERIO LLC", 
        IconResource = "Connections.Dynamics.ico", 
        UITypeName = "WelreRio.SqlServer.SSIS.AxConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]

    public class AxConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// The single store for every setting; no property of this class keeps its own field.
        /// </summary>
        private WelreRio.Dynamics.AX.ConnectionLegacy m_connection = new WelreRio.Dynamics.AX.ConnectionLegacy();

        public AxConnectionManager()
        {
        }

        /// <summary>
        /// The root element must be named WelreRioAx, the same name SaveToXML writes. Any other name
        /// throws.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement.Name != "WelreRioAx")
                throw new Exception(Res.Connections.AxInvalidDataNode);

            // A missing attribute makes GetAttribute return an empty string, so ConnectionString
            // is set to empty rather than left unchanged.
            ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
            m_connection.ProxyPassword = WelreRio.SqlServer.SSIS.Utils.LoadPassword(rootElement, "ProxyPassword");
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // The element is appended to the document itself, so the document must not already
            // have a root element. XmlDocument throws if a second one is added.
            XmlElement root = doc.CreateElement(string.Empty, "WelreRioAx", string.Empty);
            doc.AppendChild(root);

            XmlAttribute attr = doc.CreateAttribute("ConnectionString");
            attr.Value = ConnectionString;
            root.Attributes.Append(attr);

            // Only ConnectionString and the proxy password are written. The other properties are
            // persisted only insofar as they are part of ConnectionString.
            WelreRio.SqlServer.SSIS.Utils.SavePassword(root, "ProxyPassword", m_connection.ProxyPassword);
        }

        public override object AcquireConnection(object txn)
        {
            // The check runs on every acquisition, before any connection object is returned.
            License.Check(Res.Connections.AxDisplayName, null);

            WelreRio.Dynamics.AX.ConnectionLegacy checkedConnection = m_connection;
            // With RetainSameConnection on, every caller gets the same shared instance. Otherwise
            // each call builds a new object that is given the stored connection string and proxy
            // password.
            if (!RetainSameConnection)
            {
                checkedConnection = new WelreRio.Dynamics.AX.ConnectionLegacy();
                string connectionString = m_connection.ConnectionString;
                checkedConnection.ConnectionString = m_connection.m_connectionString;
                checkedConnection.ProxyPassword = m_connection.ProxyPassword;
            }

            return checkedConnection;
        }

        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.AxConnectionDescription; }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.AxDisplayName; }
        }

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

        public string ServerDomain
        {
            get
            {
                return m_connection.ServerDomain;
            }
            set
            {
                m_connection.ServerDomain = value;
            }
        }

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

        public string ConnectorAssembly
        {
            get
            {
                return m_connection.ConnectorAssembly;
            }
            set
            {
                m_connection.ConnectorAssembly = value;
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

        /// <summary>
        /// The property has a setter but no getter, so the password can be assigned yet never read
        /// back through this class. It leaves only through SaveToXML and AcquireConnection.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ProxyPassword
        {
            set
            {
                m_connection.ProxyPassword = value;
            }
        }

        public string ProxyDomain
        {
            get
            {
                return m_connection.ProxyDomain;
            }
            set
            {
                m_connection.ProxyDomain = value;
            }
        }

        public string Company
        {
            get
            {
                return m_connection.Company;
            }
            set
            {
                m_connection.Company = value;
            }
        }

        public string Language
        {
            get
            {
                return m_connection.Language;
            }
            set
            {
                m_connection.Language = value;
            }
        }

        public string ObjectServer
        {
            get
            {
                return m_connection.ObjectServer;
            }
            set
            {
                m_connection.ObjectServer = value;
            }
        }

        public string Configuration
        {
            get
            {
                return m_connection.Configuration;
            }
            set
            {
                m_connection.Configuration = value;
            }
        }
    }
}
