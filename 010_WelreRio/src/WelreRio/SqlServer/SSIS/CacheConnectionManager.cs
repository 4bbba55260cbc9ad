/*
 * Exposes the cache connection as an SSIS connection manager. All settings live in one
 * CacheConnection and are saved as a single ConnectionString attribute on a ConnectionManager XML
 * element. Each public property forwards to that inner connection. With RetainSameConnection on,
 * AcquireConnection returns the shared inner connection. With it off, AcquireConnection returns a
 * new CacheConnection built from the current settings, so each acquisition gets its own factory.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Xml;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    #region class CacheConnectionManager
    [EditorBrowsable(EditorBrowsableState.Never)]
    [
        DtsConnection(
            ConnectionType = "CACHE+",
            LocalizationType = typeof(CacheConnectionManager),
            ConnectionContact = "WELRERIO LLC",
            IconResource = "Connections.Cache.ico",
            UITypeName = "WelreRio.SqlServer.SSIS.CacheConnectionManagerUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        )
    ]
    public class CacheConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Holds all settings. With retention on, it is also the connection that every
        /// AcquireConnection returns.
        /// </summary>
        CacheConnection m_connection = new CacheConnection();

        public CacheConnectionManager()
        {
        }
        #region IDTSComponentPersist Members

        public void LoadFromXML(System.Xml.XmlElement rootElement, IDTSInfoEvents events)
        {
            // Only an element named ConnectionManager is accepted. A missing ConnectionString
            // attribute reads as empty, which leaves the current settings in place.
            if (rootElement.Name != "ConnectionManager")
                throw new Exception(Res.Connections.CacheInvalidDataNode);

            ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
        }

        public void SaveToXML(System.Xml.XmlDocument doc, IDTSInfoEvents events)
        {
            // The element is appended as the document's root, so doc must have no root element
            // when it is passed in.
            XmlElement rootElement = doc.CreateElement(string.Empty, "ConnectionManager", string.Empty);
            doc.AppendChild(rootElement);
            XmlAttribute connectionStringAttribute = doc.CreateAttribute("ConnectionString");
            // Reading ConnectionString rebuilds it from the current properties.
            connectionStringAttribute.Value = ConnectionString;
            rootElement.Attributes.Append(connectionStringAttribute);
        }
        #endregion

        #region IDTSConnectionManager100 Members
        public override object AcquireConnection(Object txn)
        {
            // The licence check runs on every acquisition, before any connection is chosen.
            License.Check(Res.Connections.CacheDisplayName);

            CacheConnection connection = m_connection;
            if (!RetainSameConnection)
            {
                connection = new CacheConnection();
                string s = m_connection.ConnectionString;
                // Reading ConnectionString one line above refreshes m_connectionString with the
                // rebuilt form. Copying it gives the new connection the same Configuration, Cache,
                // Region and retention flag.
                connection.ConnectionString = m_connection.m_connectionString;
            }
            return connection;
        }
        #endregion

        #region Properties
        [BrowsableAttribute(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.CacheConnectionDescription; }
        }

        [BrowsableAttribute(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.CacheDisplayName; }
        }

        public override string ConnectionString
        {
            set { m_connection.ConnectionString = value; }
            get { return m_connection.ConnectionString; }
        }

        public string Configuration
        {
            set { m_connection.Configuration = value; }
            get { return m_connection.Configuration; }
        }

        public string Cache
        {
            set { m_connection.Cache = value; }
            get { return m_connection.Cache; }
        }

        public string Region
        {
            set { m_connection.Region = value; }
            get { return m_connection.Region; }
        }

        public bool RetainSameConnection
        {
            set { m_connection.RetainSameConnection = value; }
            get { return m_connection.RetainSameConnection; }
        }
        #endregion
    }
    #endregion
}
