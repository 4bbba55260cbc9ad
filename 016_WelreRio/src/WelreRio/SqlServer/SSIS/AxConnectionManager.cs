/*
 * Provides an SSIS connection manager for a Dynamics AX connection by wrapping one
 * ConnectionLegacy object that holds every setting, with each public property forwarding to it.
 * Package XML stores only the connection string and the proxy password, through LoadFromXML and
 * SaveToXML. AcquireConnection checks the license, then returns either that shared object or a
 * fresh copy, depending on RetainSameConnection.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the manager under the DYNAMICS-AX connection type, with its editor UI in a
    /// separate strong-named UI assembly.
    /// </summary>
    [DtsConnection(
        ConnectionType = "DYNAMICS-AX",
        IconResource = "Connections.Dynamics.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.AxConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        ConnectionContact = "WELRERIO LLC",
        LocalizationType = typeof(AxConnectionManager))]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AxConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Created together with the manager and holding all of its settings; the properties below
        /// read and write this one instance.
        /// </summary>
        private WelreRio.Dynamics.AX.ConnectionLegacy connectionImpl = new WelreRio.Dynamics.AX.ConnectionLegacy();

        public AxConnectionManager()
        {
        }

        /// <summary>
        /// Any root element other than AxConnectionManager is rejected with an exception. Only the
        /// connection string attribute and the proxy password are read; GetAttribute gives an empty
        /// string when the attribute is missing.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement.Name != "AxConnectionManager")
                throw new Exception(Res.Connections.AxInvalidDataNode);

            ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
            connectionImpl.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
        }

        /// <summary>
        /// The root element is appended to the document directly, and its element and attribute
        /// names must match the ones LoadFromXML expects.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement rootElement = doc.CreateElement(string.Empty, "AxConnectionManager", string.Empty);
            doc.AppendChild(rootElement);

            XmlAttribute attribute = doc.CreateAttribute("ConnectionString");
            attribute.Value = ConnectionString;
            rootElement.Attributes.Append(attribute);

            Utils.SavePassword(rootElement, "ProxyPassword", connectionImpl.ProxyPassword);
        }

        /// <summary>
        /// With RetainSameConnection set, every caller gets the same wrapped object. Otherwise each
        /// call builds a new object carrying the connection string and proxy password, so changes
        /// made to it stay separate from the manager's own instance.
        /// </summary>
        public override object AcquireConnection(object txn)
        {
            License.Check(Res.Connections.AxDisplayName); 

            var conn = connectionImpl;

            if (!RetainSameConnection)
            {
                conn = new WelreRio.Dynamics.AX.ConnectionLegacy();

                var pass2 = connectionImpl.ConnectionString;
                
                conn.ConnectionString = connectionImpl.m_connectionString;
                conn.ProxyPassword = connectionImpl.ProxyPassword;
            }

            return conn;
        }


        /// <summary>
        /// Static description and display name, read through the LocalizationType named in the
        /// attribute above.
        /// </summary>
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
            get { return connectionImpl.ConnectionString; }
            set { connectionImpl.ConnectionString = value; }
        }

        public string ServerUser
        {
            get { return connectionImpl.ServerUser; }
            set { connectionImpl.ServerUser = value; }
        }

        public string ServerDomain
        {
            get { return connectionImpl.ServerDomain; }
            set { connectionImpl.ServerDomain = value; }
        }

        public bool RetainSameConnection
        {
            get { return connectionImpl.RetainSameConnection; }
            set { connectionImpl.RetainSameConnection = value; }
        }

        public string ConnectorAssembly
        {
            get { return connectionImpl.ConnectorAssembly; }
            set { connectionImpl.ConnectorAssembly = value; }
        }

        public string ProxyUser
        {
            get { return connectionImpl.ProxyUser; }
            set { connectionImpl.ProxyUser = value; }
        }

        /// <summary>
        /// Marked as password text so the property grid masks it; it is set-only here, and
        /// SaveToXML reads the value back from connectionImpl.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ProxyPassword
        {
            set { connectionImpl.ProxyPassword = value; }
        }

        public string ProxyDomain
        {
            get { return connectionImpl.ProxyDomain; }
            set { connectionImpl.ProxyDomain = value; }
        }

        public string Company
        {
            get { return connectionImpl.Company; }
            set { connectionImpl.Company = value; }
        }

        public string Language
        {
            get { return connectionImpl.Language; }
            set { connectionImpl.Language = value; }
        }
        public string ObjectServer
        {
            get { return connectionImpl.ObjectServer; }
            set { connectionImpl.ObjectServer = value; }
        }

        public string Configuration
        { 
            get { return connectionImpl.Configuration; }
            set { connectionImpl.Configuration = value; }
        }
    }
}
