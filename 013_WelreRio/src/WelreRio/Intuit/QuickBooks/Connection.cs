using System;
using System.Collections;
using System.Reflection;
using System.Xml.Serialization;
using System.Net;
using System.Net.Security;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Intuit.QuickBooks
{
	/// <summary>
	/// QuickBooks connection instance.
	/// </summary>
	internal sealed class Connection : BaseConnection, IConnection, IService
	{
		// a trick to enable strong TLS version
		static Connection()
		{
			// Runs once per AppDomain, before the first use of this class, so every service
			// created below gets the TLS setting.
			WelreRio.SqlServer.SSIS.Utils.EnableStrongTls();
		}

		// connection settings
		private QbConnectionManager.DeploymentTypes m_deplType = QbConnectionManager.DeploymentTypes.Premise;
		private string m_serverHost = Consts.DefaultServerUrl;
		private string m_serverLogin = Consts.DefaultServerLogin;
		private string m_serverKey = string.Empty;
		private string m_appId = Consts.DefaultAppID;
		private int m_timeout = Consts.DefaultServerTimeout;
		internal string m_connectionString = string.Empty;
		private bool m_compression;
		private bool m_connectionSharing;
		private string m_qbxmlVersion = Consts.DefaultQBXMLVersion;
		private string m_proxyHost = string.Empty;
		private int m_proxyPort = 0;
		private string m_proxyUser = string.Empty;
		private string m_proxyPassword = string.Empty;

		// connection objects
		private OnlineConnection m_onlineConnection;
		private QbService m_conn;
		private string m_serverCountry;
		private string m_qbxmlSupported;
		private qbXML.SignonTicketRqType m_signonTicket;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Connection()
		{
		}

		/// <summary>
		/// Connect to server.
		/// </summary>
		/// <returns>Service instance.</returns>
		public override object Connect()
		{
			// Every branch either returns early, assigns this, or throws, so the value stays null
			// only on an exception path.
			object service = null;

			// lock connection thus allowing only single thread to access connection
			lock (this)
			{
				switch (DeploymentType)
				{
					case QbConnectionManager.DeploymentTypes.Online:

						// connect to online mode
						if (IsConnected())
						{
							// A second Connect reuses the open online service instead of signing
							// on again.
							return m_onlineConnection.GetService ();
						}
						else
						{
							// create service
							m_onlineConnection = new OnlineConnection (this);

							// initialize connection
							// NOTE: call these methods separated from the new, thus in case connect fails, the service will be still created causing unhandled avditing failues on dispose.
							try
							{
								// If this throws, the field is reset so IsConnected stays false
								// and the next Connect starts over.
								m_onlineConnection.Connect ();
							}
							catch
							{
								// rollback
								m_onlineConnection = null;
								throw;
							}

							service = m_onlineConnection.GetService ();
						}

						break;

					case QbConnectionManager.DeploymentTypes.Premise:

						// connect to QB
						if (IsConnected())
						{
							// In premise mode this object is the service, and Execute sends
							// through m_conn.
							return this;
						}
						else
						{
							// create service
							m_conn = CreateProxy();

							// NOTE: call these methods separated from the new, thus in case connect fails, the service will be still created causing unhandled avditing failues on dispose.
							try
							{
								// m_conn must be assigned before this call, because
								// InitializeProxy sends its host query through Execute, which
								// reads m_conn.
								InitializeProxy();
							}
							catch
							{
								// rollback
								m_conn.Dispose();
								// Clearing the field keeps IsConnected false after a failed
								// initialization.
								m_conn = null;
								throw;
							}

							service = this;
						}
						break;

					default:
						throw new ArgumentException(string.Format(Res.Common.UnhandledType_1P, DeploymentType));
				}
			}

			return service;
		}

		/// <summary>
		/// Disconnect.
		/// </summary>
		public override void Dispose()
		{
			// lock connection thus allowing only single thread to access connection
			lock (this)
			{
				// Both fields are nulled, so a second Dispose does nothing.
				if (m_onlineConnection != null)
				{
					m_onlineConnection.Dispose ();
					m_onlineConnection = null;
				}

				if (m_conn != null)
				{
					m_conn.Dispose ();
					m_conn = null;
				}
			}
		}

		/// <summary>
		/// Test if service is created and available.
		/// </summary>
		/// <returns>True if connected, false otherwise.</returns>
		public bool IsConnected()
		{
			// Either connection counts, whatever the current DeploymentType is.
			return m_onlineConnection != null || m_conn != null;
		}

		/// <summary>
		/// Connnection should return service instance.
		/// </summary>
		/// <returns>Service instance.</returns>
		public object GetService()
		{
			switch (DeploymentType)
			{
				case QbConnectionManager.DeploymentTypes.Online:
					// Connect must have run first in online mode; otherwise m_onlineConnection is
					// null here.
					return m_onlineConnection.GetService ();
				default:
					return this;
			}
		}

		/// <summary>
		/// Gets a list of available QB objects.
		/// </summary>
		/// <param name="operation">Operation to filter on.</param>
		/// <returns>Return string array of object names.</returns>
		public string[] GetObjectList(uint operation)
		{
			ArrayList list = new ArrayList();

			switch (DeploymentType)
			{
				case QbConnectionManager.DeploymentTypes.Online:
					// The online connection builds its own list, which replaces the empty one.
					list = m_onlineConnection.GetObjectList ((OperationTypes) operation);
					break;

				default:
					switch ((OperationTypes) operation)
					{
						// Delete and Void names come from enum member names, kept only when the
						// type and version support them.
						case OperationTypes.Delete:
							list.AddRange (GetSupportedNames (typeof (qbXML.ListDelType)));
							list.AddRange (GetSupportedNames (typeof (qbXML.TxnDelType)));
							break;

						case OperationTypes.Void:
							list.AddRange (GetSupportedNames (typeof (qbXML.TxnVoidType)));
							break;

						default:
							// Only Read, Create and Update (0 to 2) have request suffixes; the
							// ulong cast also rejects values too large for int.
							if ((ulong) operation >= (ulong) Consts.OperationSuffix.Length)
								throw new Exception ("Unsupported");

							string suffix = Consts.OperationSuffix[(int) operation];

							// Candidate objects are the request element names declared on
							// QBXMLMsgsRq.Items.
							foreach (XmlElementAttribute xmlAttr in (XmlElementAttribute []) typeof (qbXML.QBXMLMsgsRq).GetProperty ("Items").GetCustomAttributes (typeof (XmlElementAttribute), true))
							{
								// skip
								if (xmlAttr.ElementName.Equals ("AggregateQueryRq") || xmlAttr.ElementName.Equals ("XMLOpRq") || xmlAttr.ElementName.Equals ("ItemGroupRetRq") || xmlAttr.ElementName.Equals ("SubscribeRq"))
									continue;

								if (xmlAttr.ElementName.EndsWith (suffix) && IsTypeSupported(xmlAttr.Type.Name))
								{
									// Example: "CustomerQueryRq" minus "QueryRq" gives "Customer".
									string obj = xmlAttr.ElementName.Substring (0, xmlAttr.ElementName.Length - suffix.Length);
									list.Add (obj);
								}
							}
							break;
					}
					break;
			}

			return (string[]) list.ToArray (typeof(string));
		}

		/// <summary>
		/// Get a list of composite QB objects. First element is the root.
		/// </summary>
		/// <param name="rootObj">Root object.</param>
		/// <param name="operation">Operation to filter on.</param>
		/// <returns>Return string array of object names.</returns>
		public string[] GetCompositeObjectList(string rootObj, uint operation)
		{
			ArrayList list = new ArrayList();

			// add root element
			list.Add(rootObj);

			switch (DeploymentType)
			{
				case QbConnectionManager.DeploymentTypes.Online:
					m_onlineConnection.AddCompositeObject (string.Empty, rootObj, list);
					break;

				default:
					AddCompositeObject (string.Empty, rootObj, (OperationTypes) operation, list);
					break;
			}

			// Names are sorted ordinally by ArrayList.Sort.
			list.Sort ();

			return (string[]) list.ToArray (typeof(string));
		}

		/// <summary>
		/// Get a wrapper programming object to operate with.
		/// </summary>
		/// <param name="obj">Object name.</param>
		/// <returns>Wrapper object.</returns>
		public IObject GetObject (string obj)
		{
			switch (DeploymentType)
			{
				case QbConnectionManager.DeploymentTypes.Online:
					return new QboObject (m_onlineConnection, obj);

				default:
					return new QbxObject (this, obj);
			}
		}

		#region IConnection Members

		int IConnection.DeploymentType
		{
			get {return (int) m_deplType;}
			set {m_deplType = (QbConnectionManager.DeploymentTypes) value;}
		}

		public string ServerHost
		{
			get {return m_serverHost;}
			set {m_serverHost = value;}
		}

		public string ServerLogin
		{
			get {return m_serverLogin;}
			set {m_serverLogin = value;}
		}

		public string ServerKey
		{
			get {return m_serverKey;}
			set {m_serverKey = value;}
		}

		public string ApplicationID
		{
			get {return m_appId;}
			set {m_appId = value;}
		}

		public int ServerTimeout
		{
			get {return m_timeout;}
			set {m_timeout = value;}
		}

		public bool Compression
		{
			get {return m_compression;}
			set {m_compression = value;}
		}

		public bool ConnectionSharing
		{
			get {return m_connectionSharing;}
			set {m_connectionSharing = value;}
		}

		public string QBXMLVersion
		{
			get {return m_qbxmlVersion;}
			set {m_qbxmlVersion = value;}
		}

		public string ProxyHost
		{
			get {return m_proxyHost;}
			set {m_proxyHost = value;}
		}

		public int ProxyPort
		{
			get {return m_proxyPort;}
			set {m_proxyPort = value;}
		}

		public string ProxyUser
		{
			get {return m_proxyUser;}
			set {m_proxyUser = value;}
		}

		public string ProxyPassword
		{
			get {return m_proxyPassword;}
			set {m_proxyPassword = value;}
		}

		public ApplicationTypes ApplicationType
		{
			get 
			{
				// m_serverCountry is set only by InitializeProxy; before that it is null and falls
				// to the exception.
				switch (m_serverCountry)
				{
					case "Premise":
						return ApplicationTypes.Online;
					case "US":
						return ApplicationTypes.US;
					case "CA":
						return ApplicationTypes.CA;
					case "UK":
						return ApplicationTypes.UK;
					case "AU":
						return ApplicationTypes.AU;
					default:
						throw new Exception (string.Format(Res.Common.UnhandledType_1P, m_serverCountry));
				}
			}
		}

		public string ApplicationVersion
		{
			get {return m_qbxmlSupported;}
		}

		/// <summary>
		/// Execute XML request. Should be implemented by all supported connections because it is needed for adapter operaton.
		/// </summary>
		/// <param name="request">Request.</param>
		/// <returns>Response.</returns>
		public object Execute(object request)
		{
			// connected always for the premise app
			if (!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// we need to cast request, because both implementations expect a specific request type
			qbXML.QBXML qbxml = (qbXML.QBXML) request;

			// original or login enhanced request
			int executedResponseIndex = 0;

			// in premise mode it is needed to append sign on parameters
			if (m_signonTicket != null)
			{
				// The sign-on message is inserted first, so its response takes index 0 and the
				// caller's response is at index 1.
				executedResponseIndex = 1;

				// set client time to now
				m_signonTicket.ClientDateTime = DateTime.Now.ToString("yyyy-MM-dd");

				// add first request type
				ArrayList itemsName = new ArrayList (qbxml.ItemsElementName);
				// The element names and the Items array must stay aligned, so both get their new
				// entry at index 0.
				itemsName.Insert (0, "SignonMsgsRq");
				SetItemsChoice (qbxml, itemsName.ToArray ());

				// create a qb header request
				qbXML.SignonMsgsRq signonMsg = new qbXML.SignonMsgsRq ();

				// add sign on ticket
				signonMsg.Items = new object[] {m_signonTicket};

				// add first request
				ArrayList items = new ArrayList ((object[]) qbxml.Items);
				items.Insert (0, signonMsg);
				qbxml.Items = items.ToArray ();
			}

			// execute request and return response
			return m_conn.Execute (qbxml)[executedResponseIndex];
		}

		#endregion

		#region Public properties
		public string ConnectionString
		{
			set
			{
				// The setter only stores the string; SetConnection parses it into the individual
				// settings.
				m_connectionString = value;

				if (m_connectionString == null)
					m_connectionString = string.Empty;

				// These arguments count only when the string is empty; in that case values equal
				// to the defaults leave current settings unchanged.
				SetConnection (
					QbConnectionManager.DeploymentTypes.Premise,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty,
					Consts.DefaultServerTimeout,
					true,
					false,
					false,
					Consts.DefaultQBXMLVersion,
					string.Empty,
					0,
					string.Empty,
					string.Empty);
			}

			// The returned string leaves out ServerKey and ProxyPassword.
			get
			{
				// public part of the connection string
				string connectionString = string.Concat(new object[] {"DeploymentType=", DeploymentType, ";ServerHost=", ServerHost, ";ServerLogin=", ServerLogin, ";ApplicationID=", ApplicationID, ";ServerTimeout=", ServerTimeout, ";"});
				// Boolean values are written with bool.ToString, "True" or "False", which
				// Convert.ToBoolean reads back.
				connectionString = connectionString + "RetainSameConnection=" + RetainSameConnection.ToString() + ";Compression=" + Compression.ToString() + ";ConnectionSharing=" + ConnectionSharing.ToString() + ";QBXMLVersion=" + QBXMLVersion + ";";
				connectionString = string.Concat(new object[] {connectionString, "ProxyHost=", ProxyHost, ";ProxyPort=", ProxyPort, ";ProxyUser=", ProxyUser, ";"});

				// full connection string including the secret settings
				m_connectionString = connectionString + "ServerKey=" + ServerKey + ";ProxyPassword=" + ProxyPassword + ";";

				return connectionString;
			}
		}

		public QbConnectionManager.DeploymentTypes DeploymentType
		{
			get {return m_deplType;}
			set {m_deplType = value;}
		}
		#endregion
		private void SetConnection(
			QbConnectionManager.DeploymentTypes deploymentType,
			string serverHost,
			string serverLogin,
			string serverKey,
			string appId,
			int timeout,
			bool retainSameConnection,
			bool compression,
			bool connectionSharing,
			string qbxmlVersion,
			string proxyHost,
			int proxyPort,
			string proxyUser,
			string proxyPassword)
		{
			if (m_connectionString != null && m_connectionString.Length > 0)
			{
				// Each setting falls back to its current value when the key is absent.
				DeploymentType = (QbConnectionManager.DeploymentTypes) Enum.Parse (typeof (QbConnectionManager.DeploymentTypes), WelreRio.SqlServer.SSIS.Utils.GetParameter (m_connectionString, "DeploymentType", DeploymentType));
				ServerHost = WelreRio.SqlServer.SSIS.Utils.GetParameter (m_connectionString, "ServerHost", ServerHost);
				ServerLogin = WelreRio.SqlServer.SSIS.Utils.GetParameter (m_connectionString, "ServerLogin", ServerLogin);
				ServerKey = WelreRio.SqlServer.SSIS.Utils.GetParameter (m_connectionString, "ServerKey", ServerKey);
				ApplicationID = WelreRio.SqlServer.SSIS.Utils.GetParameter (m_connectionString, "ApplicationID", ApplicationID);
				// Convert.ToInt32 throws FormatException on a non-numeric value.
				ServerTimeout = Convert.ToInt32 (WelreRio.SqlServer.SSIS.Utils.GetParameter (m_connectionString, "ServerTimeout", ServerTimeout));
				RetainSameConnection = Convert.ToBoolean (WelreRio.SqlServer.SSIS.Utils.GetParameter (m_connectionString, "RetainSameConnection", RetainSameConnection));
				Compression = Convert.ToBoolean (WelreRio.SqlServer.SSIS.Utils.GetParameter (m_connectionString, "Compression", Compression));
				ConnectionSharing = Convert.ToBoolean (WelreRio.SqlServer.SSIS.Utils.GetParameter (m_connectionString, "ConnectionSharing", ConnectionSharing));
				QBXMLVersion = WelreRio.SqlServer.SSIS.Utils.GetParameter (m_connectionString, "QBXMLVersion", QBXMLVersion);
				ProxyHost = WelreRio.SqlServer.SSIS.Utils.GetParameter (m_connectionString, "ProxyHost", ProxyHost);
				ProxyPort = Convert.ToInt32 (WelreRio.SqlServer.SSIS.Utils.GetParameter (m_connectionString, "ProxyPort", ProxyPort));
				ProxyUser = WelreRio.SqlServer.SSIS.Utils.GetParameter (m_connectionString, "ProxyUser", ProxyUser);
				ProxyPassword = WelreRio.SqlServer.SSIS.Utils.GetParameter (m_connectionString, "ProxyPassword", ProxyPassword);
			}
			else
			{
				// Rule for this branch: an argument equal to its default keeps the current
				// property value.
				DeploymentType = (deploymentType == QbConnectionManager.DeploymentTypes.Premise) ? DeploymentType : deploymentType;
				ServerHost = (string.IsNullOrEmpty(serverHost) || serverHost == Consts.DefaultServerUrl) ? ServerHost : serverHost;
				ServerLogin = (string.IsNullOrEmpty(serverLogin) || serverLogin == Consts.DefaultServerLogin) ? ServerLogin : serverLogin;
				ServerKey = (string.IsNullOrEmpty(serverKey)) ? ServerKey : serverKey;
				ApplicationID = (string.IsNullOrEmpty(appId) || appId == Consts.DefaultAppID) ? ApplicationID : appId;
				ServerTimeout = (timeout == Consts.DefaultServerTimeout) ? ServerTimeout : timeout;
				// When the argument is true, the current value is kept; only false overwrites it.
				RetainSameConnection = (retainSameConnection) ? RetainSameConnection : retainSameConnection;
				Compression = (!compression) ? Compression : compression;
				ConnectionSharing = (!connectionSharing) ? ConnectionSharing : connectionSharing;
				QBXMLVersion = (qbxmlVersion == Consts.DefaultQBXMLVersion) ? QBXMLVersion : qbxmlVersion;
				ProxyHost = (string.IsNullOrEmpty(proxyHost)) ? ProxyHost : proxyHost;
				ProxyPort = (proxyPort == Consts.DefaultProxyPort) ? ProxyPort : proxyPort;
				ProxyUser = (string.IsNullOrEmpty(proxyUser)) ? ProxyUser : proxyUser;
				ProxyPassword = (string.IsNullOrEmpty(proxyPassword)) ? ProxyPassword : proxyPassword;
			}
		}

		private bool ValidateConnection (ref string error)
		{
			return true;
		}

		private string AdjustUrl (string url)
		{
			string newUrl = url;

			if (!newUrl.StartsWith("https://"))
				newUrl = "https://" + newUrl;

			if (!newUrl.EndsWith("/"))
				newUrl += "/";

			return newUrl;
		}

		internal static qbXML.QBXML GetQbXmlRequest ()
		{
			// create QBXML request adding all the just created requests
			qbXML.QBXML qbxml = new qbXML.QBXML();

			// create request
			qbXML.QBXMLMsgsRq msgsRq = new qbXML.QBXMLMsgsRq();

			// errors abort session
			msgsRq.onError = qbXML.QBXMLMsgsRqOnError.stopOnError;

			// add items name
			SetItemsChoice (qbxml, "QBXMLMsgsRq");

			// add query items
			qbxml.Items = new object[] {msgsRq};

			// The caller fills the Items of the single QBXMLMsgsRq.
			return qbxml;
		}

		private void InitializeProxy()
		{
			// prepare request
			qbXML.QBXML qbxml = GetQbXmlRequest ();

			// create request
			((qbXML.QBXMLMsgsRq) ((object[]) qbxml.Items)[0]).Items = new object[] {new qbXML.HostQueryRqType()};

			// get service
			qbXML.HostQueryRsType hostQueryRs = (qbXML.HostQueryRsType) ((object[]) ((qbXML.QBXMLMsgsRs) ((IService) GetService ()).Execute (qbxml)).Items)[0];

			// The host query response's country decides which types IsTypeSupported accepts; "GB"
			// is stored as "UK".
			switch (hostQueryRs.HostRet.Country)
			{
				case null:
					m_serverCountry = "Premise";
					break;
				case "US":
					m_serverCountry = "US";
					break;
				case "CA":
					m_serverCountry = "CA";
					break;
				case "GB":
					m_serverCountry = "UK";
					break;
				case "AU":
					m_serverCountry = "AU";
					break;
				default:
					throw new Exception (string.Format(Res.Common.UnhandledType_1P, hostQueryRs.HostRet.Country));
			}

			// Example: versions {"5.0", "6.0"} are stored as "5.0;6.0".
			m_qbxmlSupported = string.Join (";", hostQueryRs.HostRet.SupportedQBXMLVersion);
		}

		/// <summary>
		/// Set choice element. Usefull for multiple elements choice.
		/// </summary>
		/// <param name="obj">Object containing choice as a member.</param>
		/// <param name="items">Choice element values with the exact same order as the exported property in the object.</param>
		internal static void SetItemsChoice(object obj, params object [] items)
		{
			SetChoice (obj, "ItemsElementName", items);
		}

		/// <summary>
		/// Generic set choice. You do not need to pass the correct choice, only the corresponding enum values.
		/// </summary>
		/// <param name="obj">Object having choice part.</param>
		/// <param name="choicePropName">Choice property name.</param>
		/// <param name="items">Choice items.</param>
		internal static void SetChoice(object obj, string choicePropName, params object [] items)
		{
			// The choice property is looked up by name through reflection on the runtime type.
			PropertyInfo property = obj.GetType ().GetProperty (choicePropName);

			if (!property.PropertyType.IsArray)
			{
				if (items.Length != 1)
					throw new ArgumentException ("items", "Choice is not an array thus only one item is expected");

				// A scalar choice takes exactly one value, parsed by name into the property's enum
				// type.
				WelreRio.SqlServer.SSIS.Utils.SetProperty (obj, choicePropName, Enum.Parse (property.PropertyType, items[0].ToString ()));
				return;
			}

			// get items count
			int length = items.Length;

			// get array element type
			Type elementType = property.PropertyType.GetElementType ();

			// create array
			Array array = Array.CreateInstance (elementType, length);

			// set elements
			for (int i = 0; i < length; i++)
			{
				// Values are parsed by name through ToString, so strings and enum values both
				// work, but names must match enum members exactly.
				array.SetValue (Enum.Parse (elementType, items[i].ToString ()), i);
			}

			// set choice
			WelreRio.SqlServer.SSIS.Utils.SetProperty (obj, choicePropName, array);
		}

		/// <summary>
		/// Resolve qb xml type.
		/// </summary>
		/// <param name="name">Type name to load.</param>
		/// <returns>Qb Type loaded.</returns>
		internal static Type GetQbType(string name)
		{
			// Types are resolved by name in the assembly that holds qbXML.QBXML, in its namespace and
			// then in the one that holds the rest of its schema classes (filters, item queries); an
			// unknown name returns null.
			return Type.GetType(string.Format(@"{0}.{1}, {2}", typeof (qbXML.QBXML).Namespace, name, typeof (qbXML.QBXML).Assembly.FullName))
				?? Type.GetType(string.Format(@"{0}.{1}, {2}", typeof (NameRangeFilter).Namespace, name, typeof (qbXML.QBXML).Assembly.FullName));
		}

		/// <summary>
		/// Test if type is supported based on application type and version.
		/// </summary>
		/// <param name="name">Type name.</param>
		/// <returns>True if supported.</returns>
		internal bool IsTypeSupported(string name)
		{
			return Utils.IsQbTypeSupported(name, m_serverCountry, m_qbxmlSupported);
		}

		private void AddCompositeObject(string colPrefix, string typeName, OperationTypes operation, ArrayList list)
		{
			// Reports are never expanded into composite children.
			if (typeName.Equals ("Report") || typeName.Equals ("ReportOptions"))
				return;

			// get operation suffix, first try to get query operation supported suffixes
			string operSuffix = GetOperationObjectName (string.Empty, (uint) operation);

			// get qbxml full name
			Type type = GetQbType (typeName + operSuffix);

			// default request type, the type used is not in the supported types like CreditCart
			if (type == null)
				type = GetQbType (typeName);
			
			// test if type is not supported
			if (type == null || !IsTypeSupported (type.Name))
				return;

			// Only array properties become child objects; scalar properties are fields, not
			// composites.
			foreach (PropertyInfo property in type.GetProperties())
			{
				if (property.PropertyType.IsArray)
				{
					string propertyName = property.Name;

					if (propertyName.EndsWith (operSuffix))
						propertyName = propertyName.Substring (0, propertyName.Length - operSuffix.Length);

					// Example: prefix "" with type "Invoice" and property "InvoiceLineRet" trimmed
					// gives "Invoice.InvoiceLine".
					string propertyPrefix = colPrefix + typeName + "." + propertyName;

					if (propertyName.Equals ("Items"))
					{
						// this is a special property holding the Transaction base clases
						foreach (XmlElementAttribute xmlAttr in (XmlElementAttribute []) property.GetCustomAttributes (typeof (XmlElementAttribute), true))
						{
							// skip
							if (xmlAttr.Type.Name.Equals ("ItemsElementName"))
								continue;

							// test alone
							if (IsTypeSupported (xmlAttr.Type.Name) && QbxObject.IsComplexType (xmlAttr.Type))
							{
								string itemObjectName = xmlAttr.Type.Name;

								if (itemObjectName.EndsWith (operSuffix))
									itemObjectName = itemObjectName.Substring (0, itemObjectName.Length - operSuffix.Length);

								list.Add (propertyPrefix + "." + itemObjectName);
								// Recursion continues with the longer dotted prefix so nested
								// children keep their full path.
								AddCompositeObject (propertyPrefix + ".", itemObjectName, operation, list);
							}
						}
					}
					else
					{
						if (IsTypeSupported(typeName + "." + property.Name))
						{
							list.Add (propertyPrefix);
							// The child is expanded under this type's prefix.
							AddCompositeObject (colPrefix + typeName + ".", propertyName, operation, list);
						}
					}
				}
			}
		}

		private ArrayList GetSupportedNames(Type enumType)
		{
			ArrayList list = new ArrayList();

			foreach (string name in Enum.GetNames (enumType))
			{
				// Names are checked as "EnumType.Member" against the country and version support
				// rules.
				if (IsTypeSupported (enumType.Name + "." + name))
					list.Add (name);
			}

			return list;
		}

		internal enum OperationTypes : int
		{
			/// <summary>
			/// Get a list of read operations.
			/// </summary>
			Read,
			/// <summary>
			/// Get a list of creatable objects.
			/// </summary>
			Create,
			/// <summary>
			/// Get a list of updatable objects.
			/// </summary>
			Update,
			/// <summary>
			/// Get a list of deletable objects.
			/// </summary>
			Delete,
			/// <summary>
			/// Get a list of voidable objects.
			/// </summary>
			Void
		}

		internal static string GetOperationObjectName(string typeName, uint operation)
		{
			// Delete (3) and Void (4) throw here, since the table has only three entries.
			if ((ulong) operation >= (ulong) Consts.OperationObjectSuffix.Length)
				throw new Exception ("Unsupported");

			return typeName + Consts.OperationObjectSuffix[(int) operation];
		}

		/// <summary>
		/// Sign on the hosted application and get a session ticket.
		/// </summary>
		/// <param name="service">Service to sign on with.</param>
		/// <returns>Sign on ticket.</returns>
		private qbXML.SignonTicketRqType GetSignonTicket(QbService service)
		{
			// ticket used for all following requests
			qbXML.SignonTicketRqType ticket = new qbXML.SignonTicketRqType();
			// The ticket is reused by Execute for every later request, with only ClientDateTime
			// refreshed.
			ticket.Language = "English";
			ticket.AppID = ApplicationID;
			ticket.AppVer = "1";

			// create desktop sign on request
			qbXML.SignonDesktopRqType signonDesktop = new qbXML.SignonDesktopRqType();
			// Only the date is sent, in yyyy-MM-dd form.
			signonDesktop.ClientDateTime = DateTime.Now.ToString("yyyy-MM-dd");
			signonDesktop.ApplicationLogin = ServerLogin;
			signonDesktop.ConnectionTicket = ServerKey;
			signonDesktop.Language = "English";
			signonDesktop.AppID = ApplicationID;
			signonDesktop.AppVer = "1";

			// create a qb header request
			qbXML.SignonMsgsRq signonMsg = new qbXML.SignonMsgsRq();
			signonMsg.Items = new object[] {signonDesktop};

			// create request
			qbXML.QBXML qbxml = new qbXML.QBXML();
			SetItemsChoice (qbxml, "SignonMsgsRq");
			qbxml.Items = new object[] {signonMsg};

			// execute sign on and save session
			qbXML.SignonDesktopRsType signonRs = (qbXML.SignonDesktopRsType) ((object[]) ((qbXML.SignonMsgsRs) service.Execute (qbxml)[0]).Items)[0];
			ticket.SessionTicket = signonRs.SessionTicket;

			return ticket;
		}

		/// <summary>
		/// Create and setup service proxy.
		/// </summary>
		/// <returns>Service proxy.</returns>
		private QbService CreateProxy()
		{
			QbService service = null;
			string error = string.Empty;

			// validate settings
			if (!ValidateConnection (ref error))
				throw new Exception (error);

			// create service
			if (Compression)
				service = new GzipService();
			else
				service = new QbService();

			service.UserAgent = "SSIS QuickBooks Connection";
			// ServerTimeout is in seconds; the service wants milliseconds, so 100 becomes 100000.
			service.Timeout = ServerTimeout * 1000;
			service.PreAuthenticate = true;
			service.Url = AdjustUrl (ServerHost);
			service.QBXMLVersion = QBXMLVersion;

			// setup proxy
			if (!string.IsNullOrEmpty (ProxyHost))
			{
				WebProxy proxy = new WebProxy (ProxyHost, ProxyPort);

				// With no proxy user, the process's default credentials are sent to the proxy.
				if (string.IsNullOrEmpty (ProxyUser))
					proxy.UseDefaultCredentials = true;
				else
					proxy.Credentials = new NetworkCredential (ProxyUser, ProxyPassword);

				service.Proxy = proxy;
			}

			// Hosted service URLs sign on with a ticket; any other host uses HTTP credentials
			// instead.
			if (service.Url.StartsWith (Consts.DefaultServerUrl))
			{
				// hosted application requires a sign on ticket
				try
				{
					m_signonTicket = GetSignonTicket (service);
				}
				catch
				{
					// The service is disposed here because the caller never receives it on
					// failure.
					service.Dispose();
					throw;
				}
			}
			else
			{
				service.Credentials = new NetworkCredential (ServerLogin, ServerKey);
				// Sharing lets authenticated connections be reused; the group name keeps them
				// apart from other pools.
				service.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;

				if (ConnectionSharing)
					service.ConnectionGroupName = "QbConnectionGroup";
			}

			return service;
		}

		public static class Consts
		{
			public const int DefaultServerTimeout = 100;
			public const int DefaultProxyPort = 0;
			public const int DefaultStringColumnLen = 250;
			public const string DefaultServerUrl = "https://apps.quickbooks.com";
			public const string DefaultServerLogin = "login.connector.example";
			public const string DefaultAppID = "YOUR_APP_ID";
			public const string DefaultQBXMLVersion = "6.0";
			public const string FieldSep = ".";
			public const string ListIdProp = "ListID";
			public const string TxnIdProp = "TxnID";
			public const string SpecifiedSuffix = "Specified";
			public const string IteratorNotSupported = "_NOT_SUPPORTED_";
			public const string ItemsProp = "Items";
			public const string ItemsNameProp = "ItemsElementName";
			public const string MaxReturnedFilter = "MaxReturned";
			public const string IteratorProp = "iterator";
			public const string IteratorIdProp = "iteratorID";
			public const string ParamSep = ";";
			public const string ReportType = "Report";
			public const string IdFilter = "TxnID";
			public const string IncludeRetProp = "IncludeRetElement";
			public const string DateTimeFormat = "yyyy-MM-ddTHH:mm:sszzz";
			public const string DateFormat = "yyyy-MM-dd";
			public const string QueryType = "QueryRqType";
			public const string QueryRsType = "QueryRsType";
			public const string TxnLineIdProp = "TxnLineID";
			public const string EditSeqProp = "EditSequence";
			public const string RefNumberProp = "RefNumber";
			public const string StatusCode = "statusCode";
			public const string StatusSeverity = "statusSeverity";
			public const string StatusMessage = "statusMessage";
			public const string ToTxnDateProp = "ToTxnDate";
			public const string FromNameProp = "FromName";
			public const string TxnDateProp = "TxnDate";
			public const string ItemProp = "Item";
			public const string ItemElementNameProp = "ItemElementName";
			public const string SalesRepObject = "SalesRep";
			public const string Value = "Value";
			/// <summary>
			/// Indexes follow OperationTypes: 0 Read, 1 Create, 2 Update.
			/// </summary>
			public static string[] OperationSuffix = new string[] {"QueryRq", "AddRq", "ModRq"};
			public static string[] OperationObjectSuffix = new string[] {"Ret", "Add", "Mod"};
		}

		/// <summary>
		/// Define a gzip service.
		/// </summary>
		private sealed class GzipService : QbService
		{
			public GzipService()
			{
				// Gzip and deflate responses are decompressed automatically.
				this.EnableDecompression = true;
			}

			protected override WebRequest GetWebRequest(Uri uri)
			{
				return new GzipWebRequest(base.GetWebRequest(uri));
			}
		}
	}
}
