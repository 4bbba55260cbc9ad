/*
 * Exposes RabbitMQ connection settings as an SSIS connection manager, keeping them in one
 * Connection instance whose properties the public properties pass through to. The connection
 * string and both passwords are stored in package XML through LoadFromXML and SaveToXML.
 * AcquireConnection checks the license and returns a partial clone of the settings, and it keeps
 * each clone in a list. ReleaseConnection takes a manager id from those clones and closes the
 * producer and consumer connections held under that id. The passwords are write-only here, so they
 * can be read back only through the XML persistence.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.RabbitMq;

namespace WelreRio.SqlServer.SSIS
{
	[DtsConnection(ConnectionType = ConnectionTypeName, LocalizationType = typeof(RabbitMqConnectionManager), ConnectionContact = "WELRERIO LLC", IconResource = "Connections.RabbitMq.ico", UITypeName = "WelreRio.SqlServer.SSIS.RabbitMqConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public partial class RabbitMqConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		public const string ConnectionTypeName = "RABBITMQ";

		/// <summary>
		/// Holds every setting; each property below reads or writes it.
		/// </summary>
		private Connection connectionWrapper = new Connection ();
		/// <summary>
		/// Each clone returned by AcquireConnection is added here and never removed in this class,
		/// so ReleaseConnection can find the one carrying a manager id.
		/// </summary>
		private List<Connection> cloneList = new List<Connection>();

		public RabbitMqConnectionManager()
		{
		}

		#region IDTSComponentPersist

		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			// Only an element with the DTSData name is accepted; anything else throws.
			if (rootElement.Name != DTSData)
				throw new Exception(Res.Connections.RabbitMqInvalidDataNode);

			// The connection string is applied first, then both passwords are loaded from their
			// own attributes.
			this.ConnectionString = rootElement.GetAttribute(DTSConnectionString, string.Empty);
			this.connectionWrapper.Password = Utils.LoadPassword(rootElement, DTSPassword);
			this.connectionWrapper.ClientCertificatePassword = Utils.LoadPassword(rootElement, DTSPasswordClientCert);
		}

		public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
		{
			XmlElement root = doc.CreateElement(String.Empty, DTSData, String.Empty);
			doc.AppendChild(root);

			XmlAttribute attrStr = doc.CreateAttribute(DTSConnectionString);
			attrStr.Value = this.ConnectionString;
			root.Attributes.Append(attrStr);

			Utils.SavePassword(root, DTSPassword, this.connectionWrapper.Password);
			Utils.SavePassword(root, DTSPasswordClientCert,this.connectionWrapper.ClientCertificatePassword);
		}

		#endregion

		#region ConnectionManagerBase

		public override object AcquireConnection(object txn)
		{
			License.Check(Res.Connections.RabbitMqDisplayName, null);

			// Every call returns a new partial clone, so callers do not share one instance.
			var copy = this.connectionWrapper.PartialClone();
			this.cloneList.Add(copy);
			return copy;
		}

		public override void ReleaseConnection(object connection)
		{
			// Ignores the object passed in and uses the first clone whose manager id is not empty;
			// if none has one, nothing is closed.
			string connectionManagerId = this.GetCorrectCloneManagerId();

			if (connectionManagerId != null)
			{
				Connection.ProducerWrapper.CloseConnectionByManagerId(connectionManagerId);
				Connection.ConsumerWrapper.CloseConnectionByManagerId(connectionManagerId);
			}
		}

		/// <summary>
		/// Returns the first non-empty manager id in acquisition order, or null when the list is
		/// empty or no clone has an id.
		/// </summary>
		string GetCorrectCloneManagerId()
		{
			// we don't know which one is the ExecutionInstance wrapper so we enumerate them
			// all and return only if we find a non-empty id
			foreach (var clone in this.cloneList)
			{
				string connectionManagerId = clone.GetConnectionManagerID();
				if (!string.IsNullOrEmpty(connectionManagerId))
					return connectionManagerId;
			}

			return null;
		}

		#endregion

		#region Properties

		[System.ComponentModel.Browsable(false)]
		public static string ConnectionDescription
		{
			get { return Res.Connections.RabbitMqConnectionDescription; }
		}

		[System.ComponentModel.Browsable(false)]
		public static string ConnectionDisplayName
		{
			get { return Res.Connections.RabbitMqDisplayName; }
		}

		[System.ComponentModel.Category("General")]
		public string HostAndPort
		{
			get { return connectionWrapper.HostAndPort; }
			set { connectionWrapper.HostAndPort = value; }
		}

		[System.ComponentModel.Category("General")]
		public string Host
		{
			get { return connectionWrapper.Host; }
			set { connectionWrapper.Host = value; }
		}

		[System.ComponentModel.Category("General")]
		public int Port
		{
			get { return connectionWrapper.Port; }
			set { connectionWrapper.Port = value; }
		}

		[System.ComponentModel.Category("General")]
		public string VirtualHost
		{
			get { return connectionWrapper.VirtualHost; }
			set { connectionWrapper.VirtualHost = value; }
		}

		[System.ComponentModel.Category("General")]
		public string Username
		{
			get { return connectionWrapper.Username; }
			set { connectionWrapper.Username = value; }
		}

		/// <summary>
		/// Setter only, so the password cannot be read through the property grid or this manager.
		/// </summary>
		[System.ComponentModel.Category("General")]
		[System.ComponentModel.PasswordPropertyText(true)]
		public string Password
		{
			set { connectionWrapper.Password = value; }
		}

		[System.ComponentModel.Category("General")]
		public int ServerTimeoutInSeconds
		{
			get { return connectionWrapper.ServerTimeoutInSeconds; }
			set { connectionWrapper.ServerTimeoutInSeconds= value; }
		}

		[System.ComponentModel.Category("SSL")]
		public bool UseSsl
		{
			get { return connectionWrapper.SslEnabled; }
			set { connectionWrapper.SslEnabled = value; }
		}

		[System.ComponentModel.Category("SSL")]
		public string ClientCertificatePath
		{
			get { return connectionWrapper.ClientCertificatePath; }
			set { connectionWrapper.ClientCertificatePath = value; }
		}

		/// <summary>
		/// Setter only, for the same reason as Password; it is persisted through its own XML
		/// attribute.
		/// </summary>
		[System.ComponentModel.Category("SSL")]
		[System.ComponentModel.PasswordPropertyText(true)]
		public string ClientCertificatePassword
		{
			set { connectionWrapper.ClientCertificatePassword= value; }
		}

		[System.ComponentModel.Category("SSL")]
		public bool CheckClientCertificateRevocation
		{
			get { return connectionWrapper.CheckClientCertificateRevocation; }
			set { connectionWrapper.CheckClientCertificateRevocation = value; }
		}

		public bool RetainSameConnection
		{
			get { return connectionWrapper.RetainSameConnection; }
			set { connectionWrapper.RetainSameConnection = value; }
		}

		public override string ConnectionString
		{
			// Holds the full configuration in one string; this string is what SaveToXML writes,
			// apart from the passwords.
			get { return connectionWrapper.ConnectionString; }
			set { connectionWrapper.ConnectionString = value; }
		}

		#endregion
	}
}
