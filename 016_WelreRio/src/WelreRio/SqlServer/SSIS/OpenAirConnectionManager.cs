/*
 * Exposes an OpenAir connection to SSIS as a custom connection manager. All settings live on one
 * NativeConnectionValue object that the properties read and write, and the secrets have setters
 * only. LoadFromXML and SaveToXML persist the connection string as an attribute and the server
 * password, API key and proxy password as separate password entries through Utils.
 * AcquireConnection hands out either that shared object or a fresh copy, depending on
 * RetainSameConnection.
 */
namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.SqlServer.Dts.Runtime;
	using System;
	using System.ComponentModel;
	using System.Xml;

	[DtsConnection(
		LocalizationType = typeof(OpenAirConnectionManager),
		ConnectionType = "OPENAIR",
		ConnectionContact = "WELRERIO LLC",
		IconResource = "Connections.OpenAir.ico",
		UITypeName = "WelreRio.SqlServer.SSIS.OpenAirConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OpenAirConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		/// <summary>
		/// Single store for every setting. When RetainSameConnection is true, this instance itself
		/// is returned to callers, so every acquire shares it.
		/// </summary>
		private WelreRio.NetSuite.OpenAir.Connection NativeConnectionValue = new WelreRio.NetSuite.OpenAir.Connection();

		public OpenAirConnectionManager() : base()
		{
		}

		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			// Any root element other than the connection node aborts loading before any value is
			// read.
			if (rootElement.Name != Strings.Attribute_ConnectionNode)
			{
				throw new Exception(Res.Connections.OpenAirInvalidDataNode);
			}

			// GetAttribute yields an empty string when the attribute is absent, and setting
			// ConnectionString writes straight through to NativeConnectionValue.
			string connectionString = rootElement.GetAttribute(Strings.Attribute_ConnectionString, string.Empty);
			this.ConnectionString = connectionString;
			this.NativeConnectionValue.ServerPassword = Utils.LoadPassword(rootElement, Strings.Property_OpenAirPassword);
			this.NativeConnectionValue.APIKey = Utils.LoadPassword(rootElement, Strings.Property_OpenAirAPIKey);
			// An empty or missing stored API key falls back to the key parameter inside the
			// connection string, which defaults to empty; the two passwords have no such fallback.
			if (String.IsNullOrEmpty(NativeConnectionValue.APIKey))
			{
				NativeConnectionValue.APIKey = Utils.GetParameter(connectionString, Strings.Property_OpenAirAPIKey, string.Empty);
			}

			this.NativeConnectionValue.ProxyPassword = Utils.LoadPassword(rootElement, Strings.Property_ProxyPassword);
		}

		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			// The node is appended directly to the document, so doc must not already have a root
			// element.
			XmlElement connectionNode = doc.CreateElement(string.Empty, Strings.Attribute_ConnectionNode, string.Empty);
			doc.AppendChild(connectionNode);
			XmlAttribute attribute = doc.CreateAttribute(Strings.Attribute_ConnectionString);
			attribute.Value = this.ConnectionString;
			connectionNode.Attributes.Append(attribute);
			// Secrets are written through Utils.SavePassword rather than as plain attributes,
			// mirroring the LoadPassword calls on load.
			Utils.SavePassword(connectionNode, Strings.Property_OpenAirPassword, this.NativeConnectionValue.ServerPassword);
			Utils.SavePassword(connectionNode, Strings.Property_OpenAirAPIKey, this.NativeConnectionValue.APIKey);
			Utils.SavePassword(connectionNode, Strings.Property_ProxyPassword, this.NativeConnectionValue.ProxyPassword);
		}

		public override object AcquireConnection(object transaction)
		{
			// The license check runs on every acquire, before any connection object is returned.
			License.Check(Res.Connections.OpenAirDisplayName);
			WelreRio.NetSuite.OpenAir.Connection retValue = NativeConnectionValue;
			// Without retained connections, each call builds a new Connection and copies the
			// connection string and the three secrets onto it, so callers do not share one object.
			if (!RetainSameConnection)
			{
				retValue = new WelreRio.NetSuite.OpenAir.Connection();
				var tempMember = NativeConnectionValue.ConnectionString;
				retValue.ConnectionString = this.NativeConnectionValue.m_connectionString;
				retValue.ServerPassword = NativeConnectionValue.ServerPassword;
				retValue.APIKey = NativeConnectionValue.APIKey;
				retValue.ProxyPassword = NativeConnectionValue.ProxyPassword;
			}

			return retValue;
		}

		/// <summary>
		/// Disposes whatever it is handed, except the shared instance, which later acquires return
		/// again when RetainSameConnection is true.
		/// </summary>
		public override void ReleaseConnection(object connection)
		{
			if (!ReferenceEquals(connection, NativeConnectionValue))
				(connection as IDisposable)?.Dispose();
		}

		/// <summary>
		/// Both static properties are hidden from the property grid and read their text from the
		/// resources.
		/// </summary>
		[Browsable(false)]
		public static string ConnectionDescription
		{
			get { return Res.Connections.OpenAirConnectionDescription; }
		}

		[Browsable(false)]
		public static string ConnectionDisplayName
		{
			get { return Res.Connections.OpenAirDisplayName; }
		}

		public override string ConnectionString
		{
			get { return this.NativeConnectionValue.ConnectionString; }

			set { this.NativeConnectionValue.ConnectionString = value; }
		}

		public string ServerHost
		{
			get { return NativeConnectionValue.ServerHost; }
			set { NativeConnectionValue.ServerHost = value; }
		}

		public string ServerUser
		{
			get { return NativeConnectionValue.ServerUser; }
			set { NativeConnectionValue.ServerUser = value; }
		}

		/// <summary>
		/// Secret properties have setters only, so their values can be written but never read back
		/// through this class; persistence goes through SaveToXML.
		/// </summary>
		[PasswordPropertyText(true)]
		public string ServerPassword
		{
			set { NativeConnectionValue.ServerPassword = value; }
		}

		public string APINamespace
		{
			get { return NativeConnectionValue.APINamespace; }
			set { NativeConnectionValue.APINamespace = value; }
		}

		[PasswordPropertyText(true)]
		public string APIKey
		{
			set { NativeConnectionValue.APIKey = value; }
		}

		public string Company
		{
			get { return NativeConnectionValue.Company; }
			set { NativeConnectionValue.Company = value; }
		}

		public int ServerTimeout
		{
			get { return NativeConnectionValue.ServerTimeout; }
			set { NativeConnectionValue.ServerTimeout = value; }
		}

		/// <summary>
		/// Stored on the connection object rather than here, and read by AcquireConnection on each
		/// call.
		/// </summary>
		public bool RetainSameConnection
		{
			get { return NativeConnectionValue.RetainSameConnection; }
			set { NativeConnectionValue.RetainSameConnection = value; }
		}

		public bool Compression
		{
			get { return NativeConnectionValue.Compression; }
			set { NativeConnectionValue.Compression = value; }
		}

		public string ProxyHost
		{
			get { return NativeConnectionValue.ProxyHost; }
			set { NativeConnectionValue.ProxyHost = value; }
		}

		public int ProxyPort
		{
			get { return NativeConnectionValue.ProxyPort; }
			set { NativeConnectionValue.ProxyPort = value; }
		}

		public string ProxyUser
		{
			get { return NativeConnectionValue.ProxyUser; }
			set { NativeConnectionValue.ProxyUser = value; }
		}

		[PasswordPropertyText(true)]
		public string ProxyPassword
		{
			set { NativeConnectionValue.ProxyPassword = value; }
		}
	}
}
