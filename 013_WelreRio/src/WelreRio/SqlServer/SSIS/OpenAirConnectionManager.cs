/*
 * Lets SSIS manage an OpenAir connection by keeping every setting on a single in_con Connection,
 * which the public properties read and write directly. LoadFromXML and SaveToXML persist the
 * connection string as an attribute and the three secrets through the Utils password helpers.
 * AcquireConnection checks the license and then hands out either in_con itself or a fresh copy,
 * depending on RetainSameConnection. ReleaseConnection disposes only those copies.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Native connection manager class
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)] // Hide for now
	[DtsConnection(ConnectionType = "OPENAIR", LocalizationType = typeof(OpenAirConnectionManager),
		ConnectionContact = "WELRERIO LLC", IconResource = "Connections.OpenAir.ico",
		UITypeName = "WelreRio.SqlServer.SSIS.OpenAirConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=" +
			"1.0.0.0" + ", Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	public class OpenAirConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		#region Fields

		/// <summary>
		/// Holds all configuration and also serves as the shared connection when
		/// RetainSameConnection is set.
		/// </summary>
		WelreRio.NetSuite.OpenAir.Connection in_con = new NetSuite.OpenAir.Connection();
		#endregion

		#region Constructor

		public OpenAirConnectionManager()
		{
		}
		#endregion

		#region IDTSComponentPersist Members

		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			// Rejects XML whose root element is not the OpenAir node, so a package element of
			// another kind is never loaded here.
			if (rootElement.Name != OpenAirPropertyNames.NodeName)
				throw new Exception(Res.Connections.OpenAirInvalidDataNode);

			string attrValue = rootElement.GetAttribute(OpenAirPropertyNames.ConnectionString, string.Empty);
			ConnectionString = attrValue;

			// Secrets are read separately from the connection string attribute and assigned
			// directly on in_con.
			in_con.ServerPassword = Utils.LoadPassword(rootElement, OpenAirPropertyNames.ServerPassword);
			in_con.APIKey = Utils.LoadPassword(rootElement, OpenAirPropertyNames.APIKey);

			// If no saved APIKey is present, it falls back to an APIKey parameter inside the
			// connection string, or to empty.
			if (string.IsNullOrEmpty(in_con.APIKey))
				in_con.APIKey = Utils.GetParameter(attrValue, OpenAirPropertyNames.APIKey, string.Empty);

			in_con.ProxyPassword = Utils.LoadPassword(rootElement, OpenAirPropertyNames.ProxyPassword);
		}

		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			// The root element is appended to doc itself, so doc is expected to have no root yet.
			XmlElement rootElement = doc.CreateElement(string.Empty, OpenAirPropertyNames.NodeName, string.Empty);
			doc.AppendChild(rootElement);

			XmlAttribute connectionStringAttribute = doc.CreateAttribute(OpenAirPropertyNames.ConnectionString);
			connectionStringAttribute.Value = ConnectionString;
			rootElement.Attributes.Append(connectionStringAttribute);

			Utils.SavePassword(rootElement, OpenAirPropertyNames.ServerPassword, in_con.ServerPassword);
			Utils.SavePassword(rootElement, OpenAirPropertyNames.APIKey, in_con.APIKey);
			Utils.SavePassword(rootElement, OpenAirPropertyNames.ProxyPassword, in_con.ProxyPassword);
		}
		#endregion

		#region ConnectionManagerBase Members

		public override object AcquireConnection(object txn)
		{
			// The license is checked on every acquire, before any connection object is returned.
			License.Check(Res.Connections.OpenAirDisplayName, null);

			WelreRio.NetSuite.OpenAir.Connection con = in_con;

			// The copy receives the stored connection string and the three secrets, which are
			// assigned separately from the connection string.
			if (!this.RetainSameConnection)
			{
				// Create a new connection.
				con = new NetSuite.OpenAir.Connection();
				string s = in_con.ConnectionString;
				con.ConnectionString = in_con.m_connectionString;
				con.ServerPassword = in_con.ServerPassword;
				con.APIKey = in_con.APIKey;
				con.ProxyPassword = in_con.ProxyPassword;
			}

			return con;
		}

		/// <summary>
		/// Disposes whatever is returned, except the shared in_con, which later acquires return
		/// again when RetainSameConnection is set.
		/// </summary>
		public override void ReleaseConnection(object connection)
		{
			if (!ReferenceEquals(connection, in_con))
				(connection as IDisposable)?.Dispose();
		}
		#endregion

		#region Connection manager properties

		[Browsable(false)]
		public static string ConnectionDescription { get { return global::Res.Connections.OpenAirConnectionDescription; } }

		[Browsable(false)]
		public static string ConnectionDisplayName { get { return global::Res.Connections.OpenAirDisplayName; } }

		/// <summary>
		/// Setting this, as LoadFromXML does, changes the shared in_con directly.
		/// </summary>
		public override string ConnectionString
		{
			get { return in_con.ConnectionString; }
			set { in_con.ConnectionString = value; }
		}

		public string ServerHost
		{ set { in_con.ServerHost = value; } get { return in_con.ServerHost; } }

		public string ServerUser
		{ set { in_con.ServerUser = value; } get { return in_con.ServerUser; } }

		/// <summary>
		/// The password properties are write-only, so designers and expressions can set the secrets
		/// but not read them back.
		/// </summary>
		[PasswordPropertyText(true)]
		public string ServerPassword
		{ set { in_con.ServerPassword = value; } }

		public string APINamespace
		{ set { in_con.APINamespace = value; } get { return in_con.APINamespace; } }

		[PasswordPropertyText(true)]
		public string APIKey
		{ set { in_con.APIKey = value; } }

		public string Company
		{ set { in_con.Company = value; } get { return in_con.Company; } }

		public int ServerTimeout
		{ set { in_con.ServerTimeout = value; } get { return in_con.ServerTimeout; } }

		/// <summary>
		/// Read by AcquireConnection to choose between the shared instance and a new copy.
		/// </summary>
		public bool RetainSameConnection
		{ set { in_con.RetainSameConnection = value; } get { return in_con.RetainSameConnection; } }

		public bool Compression
		{ set { in_con.Compression = value; } get { return in_con.Compression; } }

		public string ProxyHost
		{ set { in_con.ProxyHost = value; } get { return in_con.ProxyHost; } }

		public int ProxyPort
		{ set { in_con.ProxyPort = value; } get { return in_con.ProxyPort; } }

		public string ProxyUser
		{ set { in_con.ProxyUser = value; } get { return in_con.ProxyUser; } }

		[PasswordPropertyText(true)]
		public string ProxyPassword
		{ set { in_con.ProxyPassword = value; } }
		#endregion
	}
}
