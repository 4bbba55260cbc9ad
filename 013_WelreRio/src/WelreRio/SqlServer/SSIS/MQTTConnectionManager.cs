/*
 * Presents an MQTT broker's settings to SSIS as a connection manager by forwarding every property
 * to one template Connection object. SaveToXML writes the connection string and the two passwords
 * into a single data node, and LoadFromXML reads them back from a node with the same name. The
 * passwords are persisted separately because their properties have setters but no getters. Each
 * AcquireConnection call first runs License.Check, then returns a partial clone of the template
 * and records it in a list.
 */
using System;
using System.ComponentModel;
using System.Xml;
using WelreRio.MQTT;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Microsoft SQL Server Integration Services MQTT connection manager.
	/// </summary>
	[DtsConnection(
		 ConnectionType = ConnectionTypeName
		,LocalizationType = typeof(MQTTConnectionManager)
		,ConnectionContact = "WELRERIO LLC"
		,IconResource = "Connections.MQTT.ico"
		,UITypeName = "WelreRio.SqlServer.SSIS.MQTTConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MQTTConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		/// <summary>
		/// Used as the DtsConnection type key, so it is the name packages use to identify this
		/// connection manager type.
		/// </summary>
		public const string ConnectionTypeName = "MQTT";

		/// <summary>
		/// MQTT protocol versions.
		/// </summary>
		public enum MqttProtocolVersion
		{
			/// <summary>
			/// The numeric values 3, 4 and 5 match the protocol level byte that MQTT 3.1, 3.1.1 and
			/// 5.0 clients send in their CONNECT packet.
			/// </summary>
			[Description("V310")]
			V310 = 3,
			[Description("V311")]
			V311 = 4,
			[Description("V500")]
			V500 = 5
		}

		/// <summary>
		/// Template that every property getter and setter reads or writes; AcquireConnection clones
		/// it rather than handing it out.
		/// </summary>
		Connection connection = new Connection();
		/// <summary>
		/// Each connection returned by AcquireConnection is appended here.
		/// </summary>
		System.Collections.Generic.List<Connection> connections = new System.Collections.Generic.List<Connection>();

		public MQTTConnectionManager()
		{
		}

		/// <summary>
		/// Throws unless the root element has the name SaveToXML writes. The connection string is
		/// applied first, and then the two passwords are read through Utils.
		/// </summary>
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			if (rootElement.Name != "MqttConnectionManagerData")
				throw new Exception(Res.Connections.MQTTInvalidDataNode);

			ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
			connection.Password = Utils.LoadPassword(rootElement, "Password");
			connection.ClientCertificatePassword = Utils.LoadPassword(rootElement, "ClientCertificatePassword");
		}

		public void SaveToXML(System.Xml.XmlDocument doc, IDTSInfoEvents infoEvents)
		{
			// create connection node 
			XmlElement connectionNode = doc.CreateElement(String.Empty, "MqttConnectionManagerData", String.Empty);

			// The node is appended directly to the document, so it becomes the root element;
			// XmlDocument refuses a second root if doc already has one.
			doc.AppendChild(connectionNode);

			XmlAttribute att;
			att = doc.CreateAttribute("ConnectionString");
			att.Value = ConnectionString;
			connectionNode.Attributes.Append(att);
			// Passwords go through Utils rather than being stored as plain attributes like the
			// connection string.
			Utils.SavePassword(connectionNode, "Password", connection.Password);
			Utils.SavePassword(connectionNode, "ClientCertificatePassword", connection.ClientCertificatePassword);
		}

		/// <summary>
		/// txn is ignored; every call produces a fresh PartialClone of the template after the
		/// license check.
		/// </summary>
		public override Object AcquireConnection(Object txn)
		{
			License.Check(Res.Connections.MQTTDisplayName, null);

			Connection conn = connection.PartialClone();
			connections.Add(conn);
			return conn;
		}

		#region Properties

		[Browsable(false)]
		public static string ConnectionDescription
		{
			get
			{
				return Res.Connections.MQTTConnectionDescription;
			}
		}

		[Browsable(false)]
		public static string ConnectionDisplayName
		{
			get
			{
				return Res.Connections.MQTTDisplayName;
			}
		}

		[Category("General")]
		public string Host
		{
			set
			{
				connection.Host = value;
			}
			get
			{
				return connection.Host;
			}
		}

		[Category("General")]
		public int Port
		{
			set
			{
				connection.Port = value;
			}
			get
			{
				return connection.Port;
			}
		}

		[Category("General")]
		public string Username
		{
			set
			{
				connection.Username = value;
			}
			get
			{
				return connection.Username;
			}
		}

		/// <summary>
		/// Write-only, so the value cannot be read back through the property; it leaves the object
		/// only via SaveToXML.
		/// </summary>
		[Category("General")]
		[PasswordPropertyText(true)]
		public string Password
		{
			set
			{
				connection.Password = value;
			}
		}

		[Category("General")]
		public int ServerTimeoutInSeconds
		{
			set
			{
				connection.ServerTimeoutInSeconds = value;
			}
			get
			{
				return connection.ServerTimeoutInSeconds;
			}
		}

		[Category("General")]
		public bool TlsEnabled
		{
			set
			{
				connection.TlsEnabled = value;
			}
			get
			{
				return connection.TlsEnabled;
			}
		}

		[Category("General")]
		public bool CheckClientCertificateRevocation
		{
			set
			{
				connection.CheckClientCertificateRevocation = value;
			}
			get
			{
				return connection.CheckClientCertificateRevocation;
			}
		}

		[Category("General")]
		public string ClientCertificatePath
		{
			set
			{
				connection.ClientCertificatePath = value;
			}
			get
			{
				return connection.ClientCertificatePath;
			}
		}

		[Category("General")]
		[PasswordPropertyText(true)]
		public string ClientCertificatePassword
		{
			set
			{
				connection.ClientCertificatePassword = value;
			}
		}

		public bool RetainSameConnection
		{
			set
			{
				connection.RetainSameConnection = value;
			}
			get
			{
				return connection.RetainSameConnection;
			}
		}

		/// <summary>
		/// Overrides the base property so that the string is stored in, and read from, the template
		/// Connection.
		/// </summary>
		public override string ConnectionString
		{
			set
			{
				connection.ConnectionString = value;
			}
			get
			{
				return connection.ConnectionString;
			}
		}
		#endregion
	}
}
