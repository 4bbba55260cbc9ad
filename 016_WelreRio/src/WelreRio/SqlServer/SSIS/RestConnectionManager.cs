/*
 * SSIS connection manager for REST that keeps all of its settings on one Connection object and
 * exposes them as designer properties. LoadFromXML and SaveToXML persist the connection string,
 * the embedded XML configuration and the secret values, which go through the Utils password
 * helpers. On save, the embedded configuration is written unchanged when its SHA-1 checksum
 * matches the attribute text read at load, and written Deflate-compressed as Base64 otherwise.
 * AcquireConnection checks the license, then returns either the shared Connection or a fresh copy
 * of it, depending on RetainSameConnection; ReleaseConnection disposes whatever object it is
 * given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using System.Security.Cryptography;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.Rest;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Registers the class with SSIS as connection type "REST", with its icon and its designer UI
	/// class named by assembly-qualified name.
	/// </summary>
	[DtsConnection(ConnectionType = "REST", LocalizationType = typeof(RestConnectionManager), ConnectionContact = "WELRERIO LLC",
		IconResource = "Connections.Rest.ico",
		UITypeName = "WelreRio.SqlServer.SSIS.RestConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class RestConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		/// <summary>
		/// Every property below reads and writes this object, and AcquireConnection hands it out
		/// directly when RetainSameConnection is true.
		/// </summary>
		private Connection m_connection = new Connection(true);
		public class ConfigurationWrapper
		{
			public string ConfigurationText;
			public ConfigurationWrapper(string configurationText)
			{
				ConfigurationText = configurationText;
			}
		}
		/// <summary>
		/// Base64 SHA-1 of the EmbeddedXmlConfiguration attribute exactly as read by LoadFromXML,
		/// before any inflating; empty when the attribute was missing or empty.
		/// </summary>
		private string m_loadedChecksum = string.Empty;

		public RestConnectionManager() { }

		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			if (rootElement.Name != "Connection")
				throw new Exception(Res.Connections.RestInvalidDataNode);
			ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
			string xmlConfigText = rootElement.GetAttribute("EmbeddedXmlConfiguration", string.Empty);
			m_loadedChecksum = CalculateChecksumString(xmlConfigText);
			// Text containing "Connection" is used as is; any other non-empty text is treated as
			// Base64 of deflated UTF-8 and inflated.
			if (!xmlConfigText.Contains("Connection") && xmlConfigText.Length > 0)
			{
				try
				{
					xmlConfigText = Inflate(xmlConfigText);
				}
				catch (Exception) { }// text may not be deflated, let it through as it may work anyway
			}
			// Goes through the EmbeddedConfiguration setter, so the text is parsed and a prebuilt
			// configuration makes loading throw; empty text leaves the configuration as it was.
			EmbeddedConfiguration = new ConfigurationWrapper(xmlConfigText);
			m_connection.UserConfiguration = Utils.LoadPassword(rootElement, "UserConfiguration");
			m_connection.TokenPassword = Utils.LoadPassword(rootElement, "TokenPassword");
			string tokenStore = Utils.LoadPassword(rootElement, "TokenStore");
			// Unlike the other secrets, TokenStore is replaced only when a non-empty value was
			// stored, so otherwise the Connection keeps its own value.
			if (!string.IsNullOrEmpty(tokenStore))
				m_connection.TokenStore = tokenStore;
			m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
			m_connection.ClientCertificatePassword = Utils.LoadPassword(rootElement, "ClientCertificatePassword");
		}
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			XmlElement rootElement = doc.CreateElement(string.Empty, "Connection", string.Empty);
			doc.AppendChild(rootElement);
			XmlAttribute connectionStringAttribute = doc.CreateAttribute("ConnectionString"); connectionStringAttribute.Value = ConnectionString;
			rootElement.Attributes.Append(connectionStringAttribute);
			// The attribute is left out when there is no embedded configuration; LoadFromXML then
			// reads an empty string for it.
			if (!string.IsNullOrEmpty(m_connection.EmbeddedConfiguration))
			{
				XmlAttribute configurationAttribute = doc.CreateAttribute("EmbeddedXmlConfiguration");
				// DTS-13032; don't save compressed version of XML if checksum says that XML has not been modified since it was loaded in the first place
				if (m_loadedChecksum == CalculateChecksumString(m_connection.EmbeddedConfiguration))
					configurationAttribute.Value = m_connection.EmbeddedConfiguration;
				else
					configurationAttribute.Value = Deflate(m_connection.EmbeddedConfiguration);
				rootElement.Attributes.Append(configurationAttribute);
			}
			// The attribute names here must match those read in LoadFromXML.
			Utils.SavePassword(rootElement, "UserConfiguration", m_connection.UserConfiguration);
			Utils.SavePassword(rootElement, "TokenPassword", m_connection.TokenPassword);
			Utils.SavePassword(rootElement, "TokenStore", m_connection.TokenStore);
			Utils.SavePassword(rootElement, "ProxyPassword", m_connection.ProxyPassword);
			Utils.SavePassword(rootElement, "ClientCertificatePassword", m_connection.ClientCertificatePassword);
		}
		public override object AcquireConnection(object txn)
		{
			// Checked on every acquisition, before any connection is returned.
			License.Check(Res.Connections.RestDisplayName);
			Connection conn = m_connection;
			// A fresh Connection gets the connection string, the embedded configuration only when
			// the shared connection's source type is Embedded, and the secret values.
			if (!RetainSameConnection)
			{
				conn = new Connection(true);
				conn.ConnectionString = ConnectionString;
				if (m_connection.SourceType == ConfigurationSourceType.Embedded)
					conn.Configuration = m_connection.EmbeddedConfiguration;
				conn.UserConfiguration = m_connection.UserConfiguration;
				conn.TokenStore = m_connection.TokenStore;
				conn.TokenPassword = m_connection.TokenPassword;
				conn.ProxyPassword = m_connection.ProxyPassword;
				conn.ClientCertificatePassword = m_connection.ClientCertificatePassword;
			}
			return conn;
		}

		public override void ReleaseConnection(object connection)
		{
			(connection as IDisposable)?.Dispose();
		}

		/// <summary>
		/// UTF-8 bytes, Deflate at the fastest level, then Base64; the DeflateStream is disposed
		/// before ToArray so that all compressed data has been written to the memory stream.
		/// </summary>
		private static string Deflate(string xmlString)
		{
			var data = Encoding.UTF8.GetBytes(xmlString);
			using (var ms = new MemoryStream())
			{
				using (var stream = new DeflateStream(ms, CompressionLevel.Fastest))
				{
					stream.Write(data, 0, data.Length);
				}
				return Convert.ToBase64String(ms.ToArray());
			}
		}

		/// <summary>
		/// Reverses Deflate; Convert.FromBase64String throws on text that is not Base64, which
		/// LoadFromXML catches.
		/// </summary>
		private static string Inflate(string xmlString)
		{
			using (var ms = new MemoryStream(Convert.FromBase64String(xmlString)))
			{
				using (var stream = new DeflateStream(ms, CompressionMode.Decompress))
				{
					using (MemoryStream memoryStream = new MemoryStream())
					{
						stream.CopyTo(memoryStream);
						var result = memoryStream.ToArray();
						return Encoding.UTF8.GetString(result);
					}
				}
			}
		}

		private static string CalculateChecksumString(string content)
		{
			// Null and empty both give an empty string, so a missing configuration matches an
			// empty one.
			if (string.IsNullOrEmpty(content))
				return string.Empty;
			var contentBytes = Encoding.UTF8.GetBytes(content);
			return Convert.ToBase64String(SHA1.Create().ComputeHash(contentBytes));
		}

		[Browsable(false)]
		public static string ConnectionDescription { get { return Res.Connections.RestConnectionDescription; } }

		[Browsable(false)]
		public static string ConnectionDisplayName { get { return Res.Connections.RestDisplayName; } }

		public override string ConnectionString
		{
			get { return m_connection.ConnectionString; }
			set { m_connection.ConnectionString = value; }
		}

		public string ConfigurationFile
		{
			get { return m_connection.ConfigurationFile; }
			set { m_connection.Configuration = value; }
		}

		[Browsable(false)]
		public ConfigurationWrapper EmbeddedConfiguration
		{
			// Write-only. Empty text is ignored, and other text is parsed and checked before it is
			// stored, so a rejected configuration never replaces the current one.
			set
			{
				string newConfig = value.ConfigurationText;
				if (!string.IsNullOrEmpty(newConfig))
				{
					var connectionManager = Connection.LoadXmlConfiguration(newConfig);
					if (Connection.DoesConfigurationLookLikePrebuilt(newConfig, connectionManager))
						throw new Exception("Using embedded configuration copied from a WelreRio initial source template is not supported.");
					m_connection.Configuration = newConfig;
				}
			}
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
		/// Most secret properties are write-only here; their values are read back only from
		/// m_connection, for example by SaveToXML and AcquireConnection.
		/// </summary>
		[PasswordPropertyText(true)]
		public string UserConfiguration
		{
			set { m_connection.UserConfiguration = value; }
		}

		public string TokenStoreType
		{
			get { return m_connection.TokenStoreType; }
			set { m_connection.TokenStoreType = value; }
		}

		[PasswordPropertyText(true)]
		public string TokenStore
		{
			set { m_connection.TokenStore = value; }
		}

		public string TokenId
		{
			get { return m_connection.TokenId; }
			set { m_connection.TokenId = value; }
		}

		[PasswordPropertyText(true)]
		public string TokenPassword
		{
			set { m_connection.TokenPassword = value; }
		}

		public string UserAgent
		{
			get { return m_connection.UserAgent; }
			set { m_connection.UserAgent = value; }
		}

		public int ServerTimeout
		{
			get { return m_connection.ServerTimeout; }
			set { m_connection.ServerTimeout = value; }
		}

		/// <summary>
		/// Decides whether AcquireConnection hands out the shared Connection or a new copy.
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

		public int RequestsPerMinute
		{
			get { return m_connection.RequestsPerMinute; }
			set { m_connection.RequestsPerMinute = value; }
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

		public bool IgnoreCertificateErrors
		{
			get { return m_connection.IgnoreCertificateErrors; }
			set { m_connection.IgnoreCertificateErrors = value; }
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

		public CertificateStorageType ClientCertificateStorageType
		{
			get { return m_connection.ClientCertificateStorageType; }
			set { m_connection.ClientCertificateStorageType = value; }
		}

		public string ClientCertificateStorage
		{
			get { return m_connection.ClientCertificateStorage; }
			set { m_connection.ClientCertificateStorage = value; }
		}

		/// <summary>
		/// Unlike the other secret properties, this one can also be read.
		/// </summary>
		[PasswordPropertyText(true)]
		public string ClientCertificatePassword
		{
			get { return m_connection.ClientCertificatePassword; }
			set { m_connection.ClientCertificatePassword = value; }
		}
	}
}
