/*
 * Runs another package as a child through an SSIS connection manager. All settings live in a
 * single PackageConnection, and AcquireConnection hands out either that shared instance or a fresh
 * copy rebuilt from its stored settings string. LoadFromXML and SaveToXML persist a ChildPackage
 * element in which the passwords and the variable map are kept apart from the connection string.
 * Setting Location to Current turns RetainSameConnection on, and that property's setter ignores
 * changes while Location is Current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [DtsConnection(ConnectionType = "PACKAGE", LocalizationType = typeof(PackageConnectionManager), ConnectionContact = "WELRERIO LLC", IconResource = "Connections.Pkg.ico", UITypeName = "WelreRio.SqlServer.SSIS.PackageConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PackageConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Stored by name in the connection string and by number through
        /// IPackageConnection.Location, and compared with 0 for Current elsewhere, so reordering
        /// members changes their meaning.
        /// </summary>
        public enum LocationTypes
        {
            Current,
            Sql,
            File,
            Dts,
            ISServer
        }

        /// <summary>
        /// Backs RetainSameConnection; true makes AcquireConnection return the shared m_connection.
        /// </summary>
        private bool forceExecValue = true;

        internal PackageConnection m_connection = new PackageConnection();

        [Browsable(false)]
        public static string ConnectionDescription
        {
            get
            {
                return Res.Connections.PackageConnectionDescription;
            }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get
            {
                return Res.Connections.PackageDisplayName;
            }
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

        public bool RetainSameConnection
        {
            get
            {
                return forceExecValue;
            }
            set
            {
                // Changes are ignored while Location is Current (0).
                if (forceExecValue != value && Location != 0)
                {
                    forceExecValue = value;
                }
            }
        }

        public LocationTypes Location
        {
            get
            {
                return m_connection.Location;
            }
            set
            {
                m_connection.Location = value;
                if (value == LocationTypes.Current)
                {
                    forceExecValue = true;
                }
            }
        }

        [PasswordPropertyText(true)]
        public string DecryptPassword
        {
            // Set-only; SaveToXML reads the stored value through m_connection instead.
            set
            {
                m_connection.DecryptPassword = value;
            }
        }

        public string ServerName
        {
            get
            {
                return m_connection.ServerName;
            }
            set
            {
                m_connection.ServerName = value;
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
            set
            {
                m_connection.ServerPassword = value;
            }
        }

        public string PathToPackage
        {
            get
            {
                return m_connection.PackagePath;
            }
            set
            {
                m_connection.PackagePath = value;
            }
        }

        [Browsable(false)]
        public Dictionary<string, string> Variables
        {
            // Returns the connection's own dictionary object, not a copy.
            get
            {
                return m_connection.Variables;
            }
        }

        public PackageConnectionManager()
        {
        }

        public override object AcquireConnection(object txn)
        {
            // The license is checked on every acquisition, before any package work.
            License.Check(Res.Connections.PackageDisplayName, null);
            PackageConnection packageConnection = null;
            // The running package is looked up once, cached on the shared connection and handed on
            // to fresh copies.
            if (m_connection.m_currentPackage == null)
            {
                m_connection.m_currentPackage = Utils.GetPackage(this);
            }
            if (RetainSameConnection)
            {
                packageConnection = m_connection;
            }
            else
            {
                packageConnection = new PackageConnection();
                packageConnection.m_currentPackage = m_connection.m_currentPackage;
                // Parsing the stored string clears the server password when the server changes and
                // the decrypt password when the path changes, so both passwords are copied again
                // afterwards to cover a string that lacks them.
                packageConnection.ConnectionString = m_connection.m_connectionString;
                packageConnection.DecryptPassword = m_connection.DecryptPassword;
                packageConnection.ServerPassword = m_connection.ServerPassword;
            }
            return packageConnection;
        }

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement.Name != "ChildPackage")
            {
                throw new Exception(Res.Connections.PackageInvalidDataNode);
            }
            // ConnectionString sets Location first, so a saved false is kept when the loaded
            // Location is not Current; a missing attribute makes Convert.ToBoolean throw.
            ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
            RetainSameConnection = Convert.ToBoolean(rootElement.GetAttribute("RetainSameConnection", string.Empty));
            // Passwords are loaded after ConnectionString, because applying the string's server
            // and path clears them.
            m_connection.DecryptPassword = Utils.LoadPassword(rootElement, "DecryptPassword");
            m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
            XmlNode encryptedElement = Utils.GetEncryptedElement(rootElement, "Variables");
            if (encryptedElement != null)
            {
                // Goes through PackageConnection.Variables, which clears the previous map before
                // replacing it.
                m_connection.Variables = (Dictionary<string, string>)Utils.DeserializeObject(encryptedElement, typeof(SerializableDictionary<string, string>));
            }
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement xmlElement = doc.CreateElement(string.Empty, "ChildPackage", string.Empty);
            // Appended as the document element; XmlDocument throws if the document already has a
            // root element.
            doc.AppendChild(xmlElement);
            XmlAttribute xmlAttribute = null;
            xmlAttribute = doc.CreateAttribute("RetainSameConnection");
            xmlAttribute.Value = RetainSameConnection.ToString();
            xmlElement.Attributes.Append(xmlAttribute);
            xmlAttribute = doc.CreateAttribute("ConnectionString");
            // The getter returns the text without passwords and also refreshes
            // m_connection.m_connectionString.
            xmlAttribute.Value = ConnectionString;
            xmlElement.Attributes.Append(xmlAttribute);
            Utils.SavePassword(xmlElement, "DecryptPassword", m_connection.DecryptPassword);
            Utils.SavePassword(xmlElement, "ServerPassword", m_connection.ServerPassword);
            // Written only when the map has entries, and LoadFromXML leaves the map alone when the
            // element is absent.
            if (m_connection.Variables.Count > 0)
            {
                XmlElement xmlElement2 = Utils.AppendEncryptedElement(xmlElement, "Variables");
                string value = Utils.SerializeObject(new SerializableDictionary<string, string>(m_connection.Variables), null);
                // The serialized text is stored in the element as UTF-8 bytes encoded in Base64.
                xmlElement2.InnerXml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(value));
            }
        }
    }
}
