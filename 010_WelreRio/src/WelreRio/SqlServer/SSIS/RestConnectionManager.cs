/*
 * Exposes a REST connection to SSIS packages as a connection manager that keeps every setting on
 * one private Connection object. Designer properties forward to that object, and SaveToXML and
 * LoadFromXML persist its connection string plus three password values. At run time
 * AcquireConnection hands out either that same object or a fresh copy, depending on
 * RetainSameConnection. ReleaseConnection closes whichever object it receives, or the shared one
 * when given null.
 */
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.Rest;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DtsConnection(ConnectionType = "REST", LocalizationType=typeof(RestConnectionManager), ConnectionContact = "WELRERIO LLC", IconResource="Connections.Rest.ico", UITypeName="WelreRio.SqlServer.SSIS.RestConnectionManagerUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	public class RestConnectionManager: ConnectionManagerBase, IDTSComponentPersist
	{
		public RestConnectionManager()
		{
		}

		/// <summary>
		/// Expects the element written by SaveToXML; any other root name throws before any state
		/// changes. The connection string is applied first, then the three passwords are read back
		/// under the same names SaveToXML uses, so the two methods must change together.
		/// </summary>
		public void LoadFromXML(System.Xml.XmlElement rootElement, IDTSInfoEvents events)
		{
            if (rootElement.Name != "ConnectionManager")
                throw new Exception(Res.Connections.RestInvalidDataNode);
			
			ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);

            m_connection.UserConfiguration = Utils.LoadPassword(rootElement, "UserConfiguration");
		    m_connection.TokenPassword = Utils.LoadPassword(rootElement, "TokenPassword");
		    m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
		}

		/// <summary>
		/// Appends one ConnectionManager element directly to the document, with the connection
		/// string as an attribute, then writes each password through Utils.SavePassword under a
		/// fixed name.
		/// </summary>
		public void SaveToXML(System.Xml.XmlDocument doc, IDTSInfoEvents events)
		{
			System.Xml.XmlElement root = doc.CreateElement(string.Empty, "ConnectionManager", string.Empty);
			doc.AppendChild(root);

			System.Xml.XmlAttribute att = doc.CreateAttribute("ConnectionString");
			att.Value = ConnectionString;
			root.Attributes.Append(att);

            Utils.SavePassword(root, "UserConfiguration", m_connection.UserConfiguration);
            Utils.SavePassword(root, "TokenPassword", m_connection.TokenPassword);
            Utils.SavePassword(root, "ProxyPassword", m_connection.ProxyPassword);
		}

		/// <summary>
		/// License.Check runs on every call before anything is returned. With RetainSameConnection
		/// true, every caller gets the shared m_connection; otherwise each call builds a new
		/// Connection carrying the shared connection string and the three passwords.
		/// </summary>
		public override object AcquireConnection(object txn)
		{
            License.Check(Res.Connections.RestDisplayName);
            var conn = m_connection;

            if (!this.RetainSameConnection)
            {
                conn = new Connection();
                var s = m_connection.ConnectionString;
                conn.ConnectionString = m_connection.m_connectionString;
                conn.UserConfiguration = m_connection.UserConfiguration;
                conn.TokenPassword = m_connection.TokenPassword;
                conn.ProxyPassword = m_connection.ProxyPassword;
            }

		    return conn;
		}

        public override void ReleaseConnection(object connection)
        {
            // A null argument stands for the shared m_connection, which is closed only if
            // IsConnected reports true.
            if (connection == null)
            {
                if (m_connection.IsConnected())
                {
                    // RetainSameConnection is turned off only for the Close call, and the finally
                    // block restores the saved value, so the setting survives even when Close
                    // throws.
                    var b = m_connection.RetainSameConnection;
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
            }
            else
            {
                // Any object that is not a Connection makes this cast throw InvalidCastException.
                var c = (Connection)connection;
                
                c.Close();
            }
        }

        /// <summary>
        /// Static designer text read from resources and hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.RestConnectionDescription; }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.RestDisplayName; }
        }

		/// <summary>
		/// This and every property below only forward to m_connection, so designer values are what
		/// AcquireConnection returns or copies.
		/// </summary>
		public override string ConnectionString
		{
			get { return m_connection.ConnectionString; }
			set { m_connection.ConnectionString = value; }
		}

        public string Configuration
        {
            get { return m_connection.Configuration; }
            set { m_connection.Configuration = value; }
        }

        public string ServerHost
        {
            get { return m_connection.ServerHost; }
            set { m_connection.ServerHost = value; }
        }

        public string Authentication
        {
            get { return m_connection.Authentication; }
            set { m_connection.Authentication = value; }
        }

        /// <summary>
        /// Masked in the property grid; SaveToXML also writes it separately through
        /// Utils.SavePassword.
        /// </summary>
        [PasswordPropertyText(true)]
        public string UserConfiguration
        {
            get { return m_connection.UserConfiguration; }
            set { m_connection.UserConfiguration = value; }
        }

        public string TokenFile
        {
            get { return m_connection.TokenFile; }
            set { m_connection.TokenFile = value; }
        }

        [PasswordPropertyText(true)]
        public string TokenPassword
        {
            get { return m_connection.TokenPassword; }
            set { m_connection.TokenPassword = value; }
        }

        public int ServerTimeout
		{
            get { return m_connection.ServerTimeout; }
            set { m_connection.ServerTimeout = value; }
		}

        /// <summary>
        /// Chooses between the shared object and a fresh copy in AcquireConnection.
        /// </summary>
        public bool RetainSameConnection
        {
            get { return m_connection.RetainSameConnection; }
            set { m_connection.RetainSameConnection = value; }
        }

        public string LogFile
        {
            get { return m_connection.LogFile; }
            set { m_connection.LogFile = value; }
        }

        public int RequestsPerSecond
        {
            get { return m_connection.RequestsPerSecond; }
            set { m_connection.RequestsPerSecond = value; }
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

        [PasswordPropertyText(true)]
        public string ProxyPassword
		{
            get { return m_connection.ProxyPassword; }
            set { m_connection.ProxyPassword = value; }
		}
		
        public string ProxyBypassList
		{
            get { return m_connection.ProxyBypassList; }
            set { m_connection.ProxyBypassList = value; }
		}
		
        public bool ProxyBypassLocal
		{
            get { return m_connection.ProxyBypassLocal; }
            set { m_connection.ProxyBypassLocal = value; }
		}

		/// <summary>
		/// Created with the manager and holding all settings; this is the object callers share when
		/// RetainSameConnection is true.
		/// </summary>
		private Connection m_connection = new Connection();
	}
}
