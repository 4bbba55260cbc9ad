/*
 * An SSIS connection manager that exposes one PackageConnection's settings as designer properties,
 * saves them in the package XML and hands out connection objects. AcquireConnection returns that
 * shared connection, or a new copy when RetainSameConnection is off, which is only possible for a
 * location other than Current. SaveToXML writes the retain flag and the password-free connection
 * string as attributes, and the passwords and variables through the Utils helpers; LoadFromXML
 * reads them back in an order chosen so that setter side effects do not erase values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Text;
using Microsoft.SqlServer.Dts.Runtime;


namespace WelreRio.SqlServer.SSIS
{
	//-------------------------------------------------------------------------
	// Package
	//-------------------------------------------------------------------------
    [EditorBrowsable(EditorBrowsableState.Never)] // Hide this
    [DtsConnection(ConnectionType="PACKAGE", 
        LocalizationType=typeof(PackageConnectionManager), 
        ConnectionContact = "WELRERIO LLC", 
        IconResource="Connections.Pkg.ico", 
        UITypeName="WelreRio.SqlServer.SSIS.PackageConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	public class PackageConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
        // Properties
        private bool retainSameConnection = true;

        // Private members
        internal PackageConnection m_connection = new PackageConnection();

        // Enums
        public enum LocationTypes
        {
            /// <summary>
            /// The order fixes the integers used by IPackageConnection.Location, and the names are
            /// what Enum.Parse reads from the connection string.
            /// </summary>
            Current,
            Sql,
            File,
            Dts,
            ISServer
        }


		//---------------------------------------------------------------------
		// AcquireConnection
		//---------------------------------------------------------------------
		public override object AcquireConnection(object txn)
		{
            // The license is checked before any connection is built.
            License.Check(Res.Connections.PackageDisplayName, null);

            PackageConnection connObj = null;

            // The running package is looked up once and kept on the shared connection; copies take
            // it from there.
            if (m_connection.m_currentPackage == null)
            {
                m_connection.m_currentPackage = Utils.GetPackage(this);
            }

			if (RetainSameConnection)
			{
                // Every caller gets the same instance, so the loaded package and the run state are
                // shared.
                connObj = m_connection;
			}
			else
			{
				// A copy takes its settings from the stored string and then the passwords.
				// Passwords come last because setting the path clears the decryption password.
				connObj = new PackageConnection();
				connObj.m_currentPackage	= m_connection.m_currentPackage;
				connObj.ConnectionString	= m_connection.m_connectionString;
                connObj.DecryptPassword		= m_connection.DecryptPassword;
                connObj.ServerPassword		= m_connection.ServerPassword;
			}

            return connObj;
		}

		//-------------------------------------------------------------------------
		// LoadFromXML
		//-------------------------------------------------------------------------
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
            // Only an element named PackageConnectionManager is accepted.
            if (rootElement.Name != "PackageConnectionManager")
                throw new Exception(Res.Connections.PackageInvalidDataNode);

            XmlNode node = null;

			// The connection string goes first because it sets Location, and the retain setter
			// ignores changes while Location is Current.
			ConnectionString		= rootElement.GetAttribute("ConnectionString", string.Empty);
            // A missing attribute reads as an empty string, which Convert.ToBoolean rejects with a
            // FormatException.
            RetainSameConnection	= Convert.ToBoolean(rootElement.GetAttribute("RetainSameConnection", string.Empty));

			// Passwords are loaded after the connection string, whose path setter would clear the
			// decryption password.
			m_connection.DecryptPassword = Utils.LoadPassword(rootElement, "pwd");
			m_connection.ServerPassword	 = Utils.LoadPassword(rootElement, "ServerPwd");

            node = Utils.GetEncryptedElement(rootElement, "pkgVars");
            // Without a pkgVars element the Variables dictionary keeps its contents.
            if (node != null)
            {
                m_connection.Variables = (Dictionary<string, string>)Utils.DeserializeObject(node, typeof(SerializableDictionary<string, string>));
            }
		}

		//-------------------------------------------------------------------------
		// SaveToXML
		//-------------------------------------------------------------------------
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
            XmlElement rootElement = doc.CreateElement(string.Empty, "PackageConnectionManager", string.Empty);
			// Becomes the document root, so the document passed in must not have one yet.
			doc.AppendChild(rootElement);

            XmlAttribute attr = null;

			attr = doc.CreateAttribute("RetainSameConnection");
			attr.Value = RetainSameConnection.ToString();
			rootElement.Attributes.Append(attr);

			attr = doc.CreateAttribute("ConnectionString");
			// The getter's form leaves the passwords out; they are saved separately below.
			attr.Value = ConnectionString;
			rootElement.Attributes.Append(attr);

			Utils.SavePassword(rootElement, "pwd", m_connection.DecryptPassword);
			Utils.SavePassword(rootElement, "ServerPwd", m_connection.ServerPassword);

            // Variables are written only when there are any.
            if (m_connection.Variables.Count > 0)
            {
                XmlElement varElem = Utils.AppendEncryptedElement(rootElement, "pkgVars");
                string strVars = Utils.SerializeObject(new SerializableDictionary<string, string>(m_connection.Variables), null);
                // The serialized dictionary is stored as base64 of its UTF-8 bytes.
                varElem.InnerXml = Convert.ToBase64String(Encoding.UTF8.GetBytes(strVars));
            }
		}

		//-------------------------------------------------------------------------
		// Description
		//-------------------------------------------------------------------------
		[Browsable(false)]
		public static string ConnectionDescription 
		{ 
			get { return Res.Connections.PackageConnectionDescription; }
		}

		//-------------------------------------------------------------------------
		// Name
		//-------------------------------------------------------------------------
		[Browsable(false)]
		public static string ConnectionDisplayName 
		{ 
			get { return Res.Connections.PackageDisplayName; } 
		}

		//-------------------------------------------------------------------------
		// ConnectionString
		//-------------------------------------------------------------------------
		public override string ConnectionString
		{
			get { return m_connection.ConnectionString; }
			set { m_connection.ConnectionString = value; }
		}

		//-------------------------------------------------------------------------
		// RetainSameConnection
		//-------------------------------------------------------------------------
		public bool RetainSameConnection
		{
			// Changes are ignored while Location is Current; the Location setter forces the flag
			// back to true.
			set { if (retainSameConnection != value && Location != LocationTypes.Current) retainSameConnection = value; }
			get { return retainSameConnection; }
		}

		//---------------------------------------------------------------------
		// Location
		//---------------------------------------------------------------------
		public LocationTypes Location
		{
			get { return m_connection.Location; }
            // Setting the location to Current forces the retain flag back to true directly, because
            // the setter ignores changes while Current.
            set { m_connection.Location = value; if (value == LocationTypes.Current) retainSameConnection = true; }
		}

		//-------------------------------------------------------------------------
		// DecryptPassword
		//-------------------------------------------------------------------------
		[PasswordPropertyText(true)]
		public string DecryptPassword
		{
			// Write-only, so the designer can set the password but not read it back.
			set { m_connection.DecryptPassword = value; }
		}

		//-------------------------------------------------------------------------
		// ServerName
		//-------------------------------------------------------------------------
		public string ServerName
		{
			get { return m_connection.ServerName; }
			set { m_connection.ServerName = value; }
		}

		//-------------------------------------------------------------------------
		// Username
		//-------------------------------------------------------------------------
		public string ServerUser
		{
			get { return m_connection.ServerUser; }
			set { m_connection.ServerUser = value; }
		}

		//-------------------------------------------------------------------------
		// ServerPassword
		//-------------------------------------------------------------------------
		[PasswordPropertyText(true)]
		public string ServerPassword
		{
			// Write-only, like DecryptPassword.
			set { m_connection.ServerPassword = value; }
		}

		//---------------------------------------------------------------------
		// PathToPackage
		//---------------------------------------------------------------------
		public string PathToPackage
		{
			get { return m_connection.PackagePath; }
			// A new path clears the decryption password and releases the loaded package.
			set { m_connection.PackagePath = value; }
		}

		//---------------------------------------------------------------------
		// Variables
		//---------------------------------------------------------------------
		[Browsable(false)]
		public Dictionary<string, string> Variables
		{
			get { return m_connection.Variables; }
		}
    }
}
