/*
 * Exposes MQTT connection settings to SSIS as a connection manager, with every public property
 * reading and writing one shared Connection object. Package persistence stores the connection
 * string as an XML attribute and the two passwords through Utils.SavePassword and
 * Utils.LoadPassword. Because the password properties have no getter, the XML is their only way
 * back out. At run time AcquireConnection checks the license, takes connection.PartialClone(),
 * records that object in cloneConnections and returns it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using WelreRio.MQTT;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DtsConnection(
		ConnectionType = "MQTT",
		LocalizationType = typeof(MQTTConnectionManager),
		ConnectionContact = "WELRERIO LLC",
		IconResource = "Connections.MQTT.ico",
		UITypeName = "WelreRio.SqlServer.SSIS.MQTTConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	public class MQTTConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		/// <summary>
		/// The explicit values make an int cast give 3, 4 or 5 rather than the default 0, 1 or 2.
		/// </summary>
		public enum MqttProtocolVersion
		{
			[Description("V310")]
			V310 = 3,
			[Description("V311")]
			V311 = 4,
			[Description("V500")]
			V500 = 5,
		}

		public const string ConnectionTypeName = "MQTT";

		/// <summary>
		/// This is the single settings object behind all properties and both XML methods; it is
		/// mutated, never replaced.
		/// </summary>
		private Connection connection = new Connection();
		/// <summary>
		/// Each successful AcquireConnection call appends one object, and nothing here removes
		/// them.
		/// </summary>
		private List<Connection> cloneConnections = new List<Connection>();

		#region Constructor

		public MQTTConnectionManager()
		{
		}

		#endregion

		#region Load/Save XML

		/// <summary>
		/// A wrong root element name throws before anything is changed. GetAttribute with an empty
		/// namespace returns an empty string when the attribute is missing, so a saved element
		/// without it clears the connection string.
		/// </summary>
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			if (rootElement.Name != B.E("MQTTConnection"))
				throw new Exception(Res.Connections.MQTTInvalidDataNode);

			ConnectionString = rootElement.GetAttribute(B.E("ConnectionString"), string.Empty);
			connection.Password = Utils.LoadPassword(rootElement, B.E("Password"));
			connection.ClientCertificatePassword = Utils.LoadPassword(rootElement, B.E("ClientCertificatePassword"));
		}

		/// <summary>
		/// The root is appended straight to doc, so doc must not already have a document element,
		/// or XmlDocument throws.
		/// </summary>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
		{
			XmlElement rootElement = doc.CreateElement(string.Empty, B.E("MQTTConnection"), string.Empty);
			doc.AppendChild(rootElement);

			XmlAttribute attr;
			attr = doc.CreateAttribute(B.E("ConnectionString"));
			attr.Value = ConnectionString;
			rootElement.Attributes.Append(attr);

			Utils.SavePassword(rootElement, B.E("Password"), connection.Password);
			Utils.SavePassword(rootElement, B.E("ClientCertificatePassword"), connection.ClientCertificatePassword);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// txn is ignored. If License.Check throws, no clone is made or recorded.
		/// </summary>
		public override object AcquireConnection(object txn)
		{
			License.Check(Res.Connections.MQTTDisplayName, null);

			var conn = connection.PartialClone();
			cloneConnections.Add(conn);

			return conn;
		}

		#endregion

		#region Browse/Display

		[Browsable(false)]
		public static string ConnectionDescription
		{
			get { return Res.Connections.MQTTConnectionDescription; }
		}

		[Browsable(false)]
		public static string ConnectionDisplayName
		{
			get { return Res.Connections.MQTTDisplayName; }
		}

		#endregion

		#region Public interface

		[Category("General")]
		public string Host
		{
			get { return connection.Host; }
			set { connection.Host = value; }
		}

		[Category("General")]
		public int Port
		{
			get { return connection.Port; }
			set { connection.Port = value; }
		}

		[Category("General")]
		public string Username
		{
			get { return connection.Username; }
			set { connection.Username = value; }
		}

		/// <summary>
		/// This property is write-only, so designers and expressions can set the password but never
		/// read it back.
		/// </summary>
		[Category("General")]
		[PasswordPropertyText(true)]
		public string Password
		{
			set { connection.Password = value; }
		}

		[Category("General")]
		public int ServerTimeoutInSeconds
		{
			get { return connection.ServerTimeoutInSeconds; }
			set { connection.ServerTimeoutInSeconds = value; }
		}

		[Category("General")]
		public bool TlsEnabled
		{
			get { return connection.TlsEnabled; }
			set { connection.TlsEnabled = value; }
		}

		[Category("General")]
		public bool CheckClientCertificateRevocation
		{
			get { return connection.CheckClientCertificateRevocation; }
			set { connection.CheckClientCertificateRevocation = value; }
		}

		[Category("General")]
		public string ClientCertificatePath
		{
			get { return connection.ClientCertificatePath; }
			set { connection.ClientCertificatePath = value; }
		}

		[Category("General")]
		[PasswordPropertyText(true)]
		public string ClientCertificatePassword
		{
			set { connection.ClientCertificatePassword = value; }
		}

		/// <summary>
		/// Unlike the properties above, this one has no Category attribute.
		/// </summary>
		public bool RetainSameConnection
		{
			get { return connection.RetainSameConnection; }
			set { connection.RetainSameConnection = value; }
		}

		/// <summary>
		/// Which settings this string carries is decided by Connection, so it and the individual
		/// properties may overlap.
		/// </summary>
		public override string ConnectionString
		{
			get { return connection.ConnectionString; }
			set { connection.ConnectionString = value; }
		}

		#endregion
	}
}
