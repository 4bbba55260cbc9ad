#if !NO_INTERFACE
using WelreRio.SqlServer.SSIS;
using System;
using System.ComponentModel;
using System.Xml;
using WelreRio.RabbitMq;
using Microsoft.SqlServer.Dts.Runtime;
using System.Collections.Generic;
// ReSharper disable PossibleInvalidCastExceptionInForeachLoop

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DtsConnection(
		  ConnectionType = ConnectionTypeName
		, LocalizationType = typeof(RabbitMqConnectionManager)
		, ConnectionContact = "WELRERIO LLC"
		, IconResource = "Connections.RabbitMq.ico"
		, UITypeName = "WelreRio.SqlServer.SSIS.RabbitMqConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
	)]
	public class RabbitMqConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		public const string ConnectionTypeName = "RABBITMQ";

		private readonly Connection connection = new Connection();
		private readonly List<Connection> cloneConnections = new List<Connection>();

		public RabbitMqConnectionManager() { }

		// Design time load/save serialization.
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			if(rootElement.Name != "RabbitMQ")
				throw new Exception(Res.Connections.RabbitMqInvalidDataNode);

			ConnectionString = rootElement.GetAttribute("connectionString", string.Empty);
			// ReSharper disable once ArrangeThisQualifier
			connection.Password = Utils.LoadPassword(rootElement, "password");
			// ReSharper disable once ArrangeThisQualifier
			connection.ClientCertificatePassword = Utils.LoadPassword(rootElement, "clientPassword");
		}

		// Design time load/save serialization.
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
		{
			// A root node <RabbitMQ/> is added in the call
			XmlElement root = doc.CreateElement(string.Empty, "RabbitMQ", string.Empty);
			doc.AppendChild(root);

			// Add an attribute to this node <RabbitMQ/>
			XmlAttribute nodeAttrConnectionString = doc.CreateAttribute("connectionString");
			nodeAttrConnectionString.Value = ConnectionString;
			root.Attributes.Append(nodeAttrConnectionString);

			Utils.SavePassword(root, "password", connection.Password);
			Utils.SavePassword(root, "clientPassword", connection.ClientCertificatePassword);
		}

		// Clone connection before sharing.
		public override object AcquireConnection(object txn)
		{
			License.Check(Res.Connections.RabbitMqDisplayName);

			Connection connection2 = connection.PartialClone();
			cloneConnections.Add(connection2);
			return connection2;
		}

		// Close all cached connections.
		public override void ReleaseConnection(object connection)
		{
			string lastConnectionManagerID = GetLastConnectionManagerID();

			if (lastConnectionManagerID != null)
			{
				Connection.ProducerWrapper.CloseConnectionByManagerId(lastConnectionManagerID);
				Connection.ConsumerWrapper.CloseConnectionByManagerId(lastConnectionManagerID);
			}
		}

		private string GetLastConnectionManagerID()
		{
			foreach(var c in cloneConnections)
			{
				string connectionManagerId = c.GetConnectionManagerID();

				if (!string.IsNullOrEmpty(connectionManagerId))
					return connectionManagerId;
			}

			return null;
		}

		[Browsable(false)]
		public static string ConnectionDescription { get { return Res.Connections.RabbitMqConnectionDescription; } }

		[Browsable(false)]
		public static string ConnectionDisplayName { get { return Res.Connections.RabbitMqDisplayName; } }

		[Category("General")]
		public string HostAndPort
		{
			get { return connection.HostAndPort; }
			set { connection.HostAndPort = value; }
		}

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
		public string VirtualHost
		{
			get { return connection.VirtualHost; }
			set { connection.VirtualHost = value; }
		}

		[Category("General")]
		public string Username
		{
			get { return connection.Username; }
			set { connection.Username = value; }
		}

		[PasswordPropertyText(true)]
		[Category("General")]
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

		[Category("SSL")]
		public bool UseSsl
		{
			get { return connection.SslEnabled; }
			set { connection.SslEnabled = value; }
		}

		[Category("SSL")]
		public string ClientCertificatePath
		{
			get { return connection.ClientCertificatePath; }
			set { connection.ClientCertificatePath = value; }
		}

		[PasswordPropertyText(true)]
		[Category("SSL")]
		public string ClientCertificatePassword
		{
			set { connection.ClientCertificatePassword = value; }
		}

		[Category("SSL")]
		public bool CheckClientCertificateRevocation
		{
			get { return connection.CheckClientCertificateRevocation; }
			set { connection.CheckClientCertificateRevocation = value; }
		}

		public bool RetainSameConnection
		{
			get { return connection.RetainSameConnection; }
			set { connection.RetainSameConnection = value; }
		}

		public override string ConnectionString
		{
			get { return connection.ConnectionString; }
			set { connection.ConnectionString = value; }
		}
	}
}
#endif
