/*
 * Exposes an LDAP connection to SSIS packages through one inner connection object that every
 * property reads and writes. The connection string is saved as an XML attribute and the server
 * password as a separate entry, and LoadFromXML restores both under the same names.
 * AcquireConnection checks the license, then returns either the shared inner object or a new one
 * built from its connection string and password, depending on RetainSameConnection.
 * ReleaseConnection disposes whatever it is given when that object is disposable.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Linq;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	[DtsConnectionAttribute(
		ConnectionType = "LDAP",
		LocalizationType = typeof(LdapConnectionManager),
		ConnectionContact = "WELRERIO LLC",
		IconResource = "Connections.Ldap.ico",
		UITypeName = "WelreRio.SqlServer.SSIS.LdapConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LdapConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
		private WelreRio.Ldap.Connection connection = new WelreRio.Ldap.Connection();

		public LdapConnectionManager()
		{

		}

		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			// Only an element with the name SaveToXML writes is accepted; any other name throws.
			if (rootElement.Name != ConstantsExt.LdapConnectionNode)
				throw new Exception(Res.Connections.LdapInvalidDataNode);
			ConnectionString = rootElement.GetAttribute(ConstantsExt.LdapConnectionCS, string.Empty);
			connection.ServerPassword = Utils.LoadPassword(rootElement, ConstantsExt.LdapConnectionServerPassword);
		}

		public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
		{
			XmlElement rootElement = doc.CreateElement(string.Empty, ConstantsExt.LdapConnectionNode, string.Empty);
			doc.AppendChild(rootElement);
			XmlAttribute dataAttrib = doc.CreateAttribute(ConstantsExt.LdapConnectionCS);
			dataAttrib.Value = ConnectionString;
			rootElement.Attributes.Append(dataAttrib);
			Utils.SavePassword(rootElement, ConstantsExt.LdapConnectionServerPassword, connection.ServerPassword);
		}

		public override object AcquireConnection(object txn)
		{
			License.Check(Res.Connections.LdapDisplayName);
			// When RetainSameConnection is set, every caller gets this same shared instance.
			var result = connection;
			if (!RetainSameConnection)
			{
				// Otherwise a fresh connection is built, and the password is copied on its own, as
				// this class handles it apart from the connection string.
				result = new WelreRio.Ldap.Connection();
				string s = connection.ConnectionString;
				result.ConnectionString = connection.m_connectionString;
				result.ServerPassword = connection.ServerPassword;
			}
			return result;
		}

		public override void ReleaseConnection(object connection)
		{
			// Here connection is the parameter, which hides the field of the same name.
			var disposable = connection as IDisposable;
			if (disposable != null)
				disposable.Dispose();
		}

		[Browsable(false)]
		public static string ConnectionDescription
		{
			get
			{
				return Res.Connections.LdapConnectionDescription;
			}
		}

		[Browsable(false)]
		public static string ConnectionDisplayName
		{
			get
			{
				return Res.Connections.LdapDisplayName;
			}
		}

		public override string ConnectionString
		{
			get
			{
				return connection.ConnectionString;
			}
			set
			{
				connection.ConnectionString = value;
			}
		}

		public string ServerHost
		{
			get { return connection.ServerHost; }
			set { connection.ServerHost = value; }
		}
		public int ServerPort
		{
			get { return connection.ServerPort; }
			set { connection.ServerPort = value; }
		}
		public string ServerUser
		{
			get { return connection.ServerUser; }
			set { connection.ServerUser = value; }
		}
		/// <summary>
		/// Setter only; SaveToXML and AcquireConnection read the password from the inner connection
		/// instead.
		/// </summary>
		[PasswordPropertyText(true)]
		public string ServerPassword
		{
			set { connection.ServerPassword = value; }
		}
		public int ServerTimeout
		{
			get { return connection.ServerTimeout; }
			set { connection.ServerTimeout = value; }
		}

		/// <summary>
		/// Explicit values fix each member's number, so reordering the members would not change
		/// them.
		/// </summary>
		public enum AuthenticationTypes
		{
			Anonymous = 0,
			Basic = 1,
			Negotiate = 2,
			Ntlm = 3,
			Digest = 4,
			Sicily = 5,
			Dpa = 6,
			Msn = 7,
			External = 8,
			Kerberos = 9
		}

		public AuthenticationTypes AuthenticationType
		{
			get { return connection.AuthenticationType; }
			set { connection.AuthenticationType = value; }
		}
		public bool RetainSameConnection
		{
			get { return connection.RetainSameConnection; }
			set { connection.RetainSameConnection = value; }
		}
		public int ProtocolVersion
		{
			get { return connection.ProtocolVersion; }
			set { connection.ProtocolVersion = value; }
		}
		public bool UseSSL
		{
			get { return connection.UseSSL; }
			set { connection.UseSSL = value; }
		}
		public bool KerberosSealing
		{
			get { return connection.KerberosSealing; }
			set { connection.KerberosSealing = value; }
		}
		public bool KerberosSigning
		{
			get { return connection.KerberosSigning; }
			set { connection.KerberosSigning = value; }
		}
	}
}
