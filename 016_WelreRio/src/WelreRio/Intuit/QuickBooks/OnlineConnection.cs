/*
 * Opens and uses a REST connection to QuickBooks Online and reports which entity types can be
 * offered. Connect builds an optional proxy, loads a token from the stored login and key,
 * configures and connects a REST connection, appends the realm id to its base URL and runs a test
 * request. Only when that test succeeds is the connection kept, and then custom field names are
 * read from the company Preferences. GetService and GetCustomFields depend on a successful
 * Connect. Static allow and deny tables, filled once per process and shared by every instance,
 * decide what GetObjectList lists and what MarkInactive flags.
 */
using System;
using System.Collections;
using System.Net;
using System.Reflection;
using System.Xml.Serialization;
using Jurassic.Library;
using RestSharp;
using RestSharp.Deserializers;

namespace WelreRio.Intuit.QuickBooks
{
	internal sealed partial class OnlineConnection : IDisposable
	{
		/// <summary>
		/// Source of proxy, login, key and timeout settings read by Connect.
		/// </summary>
		private Connection connection;
		/// <summary>
		/// Null until Connect's test request succeeds, and null again after Dispose.
		/// </summary>
		private WelreRio.Rest.Connection restConnection;
		private ArrayList customFields;
		/// <summary>
		/// A false value hides that key from GetObjectList. Keys it has never seen are added as
		/// true there, so this static table grows as lists are requested.
		/// </summary>
		private static Hashtable objectType_allow;
		/// <summary>
		/// Types listed here with true make MarkInactive return true.
		/// </summary>
		private static Hashtable objectType_deny;

		static OnlineConnection()
		{
			objectType_allow = new Hashtable();
			objectType_allow[Const.ObjectType_BillPaymentCheck] = false;
			objectType_allow[Const.ObjectType_BillPaymentCreditCard] = false;
			objectType_allow[Const.ObjectType_Budget] = false;

			objectType_allow[Const.ObjectType_JournalEntry] = false;
			objectType_allow[Const.ObjectType_Purchase] = false;
			objectType_allow[Const.ObjectType_PurchaseOrder] = false;
			objectType_allow[Const.ObjectType_SalesReceipt] = false;
			objectType_allow[Const.ObjectType_StatementCharge] = false;
			objectType_allow[Const.ObjectType_Pattern] = false;

			objectType_allow[Const.ObjectQueryType_MST_BillingRateQueryRs] = false;
			objectType_allow[Const.ObjectQueryType_MST_ClassQueryRs] = false;
			objectType_allow[Const.ObjectQueryType_MST_CompanyQueryRs] = false;

			objectType_deny = new Hashtable();
			objectType_deny[Const.ObjectType_BillingRate] = true;
			objectType_deny[Const.ObjectType_Class] = true;
			objectType_deny[Const.ObjectType_Company] = true;
			objectType_deny[Const.ObjectType_Currency] = true;

			objectType_deny[Const.ObjectType_CustomerAccountingMethod] = true;
			objectType_deny[Const.ObjectType_CustomerMessage] = true;
			objectType_deny[Const.ObjectType_EmployeeName] = true;
			objectType_deny[Const.ObjectType_ItemDiscount] = true;
			objectType_deny[Const.ObjectType_ItemGroup] = true;
			objectType_deny[Const.ObjectType_ItemReceipt] = true;
			objectType_deny[Const.ObjectType_Currency] = true;
		}

		/// <summary>
		/// Only stores the settings; no network call happens until Connect.
		/// </summary>
		public OnlineConnection(Connection connection)
		{
			this.connection = connection;
		}

		public void Dispose()
		{
			// The field is set to null after disposal, so a second Dispose does nothing.
			if (restConnection != null)
			{
				restConnection.Dispose();
				restConnection = null;
			}
		}

		public void Connect()
		{
			// Stays null when no proxy host is configured.
			WebProxy proxyHost = null;
			if (!string.IsNullOrEmpty(connection.ProxyHost))
			{
				proxyHost = new WebProxy(connection.ProxyHost, connection.ProxyPort);
				// With no proxy user, the proxy uses default credentials instead of a
				// NetworkCredential.
				if (string.IsNullOrEmpty(connection.ProxyUser))
					proxyHost.UseDefaultCredentials = true;
				else
					proxyHost.Credentials = new NetworkCredential(connection.ProxyUser, connection.ProxyPassword);
			}

			// A new connection is built on every Connect; the catch below disposes it on any
			// failure, so restConnection never holds an unverified connection.
			WelreRio.Rest.Connection _rest = GetRestConnection();
			try
			{
				// request token
				ObjectInstance _token = _rest.LoadToken(
					connection.ServerLogin,
					connection.ServerKey,
					false);

				string _service = Convert.ToString(_token[OAuthConsumer.Util.RealmIdKey]);
				// When a realm id is present and differs from this fixed value, "developer." is
				// removed from the host, so a host starting with "developer." loses that part.
				if (!string.IsNullOrEmpty(_service) && _service != "193514701506940")
					_rest.ServerHost = _rest.ServerHost.Replace("developer.", "");

				// set connection properties
				_rest.Token = _token;
				// The token store and password reuse the same login and key that loaded the token.
				_rest.TokenStore = connection.ServerLogin;
				_rest.TokenPassword = connection.ServerKey;
				_rest.ServerTimeout = connection.ServerTimeout;
				_rest.Connect();


				// get connection service
				RestClient _serverConnection = (RestClient)_rest.GetService();
				// The proxy is applied after Connect but before the first request on this client.
				_serverConnection.Proxy = proxyHost;

				// get base url
				string _realmId = Convert.ToString(_token[OAuthConsumer.Util.RealmIdKey]);
				// Later relative requests resolve under the realm id; a base URL B and realm 123
				// give B/123.
				_serverConnection.BaseUrl = _serverConnection.BaseUrl + "/" + _realmId;

				// make simple test
				_serverConnection.ClearHandlers();
				// Existing handlers are cleared first, so XML responses go only to
				// DotNetXmlDeserializer.
				_serverConnection.AddHandler("application/xml", new DotNetXmlDeserializer());
				IRestResponse _restResponse = _serverConnection.Execute(
					new RestRequest(Consts.BaseUrl_1P + _realmId));
				// Any status other than 200 throws with the response body as its message; the
				// catch then disposes the connection and rethrows.
				if (_restResponse.StatusCode != HttpStatusCode.OK)
					throw new Exception(_restResponse.Content);

				restConnection = _rest;
			}
			catch
			{
				_rest.Dispose();
				throw;
			}

			// Must run after restConnection is assigned, because GetCustomFieldsQB reaches the
			// client through GetService.
			customFields = GetCustomFieldsQB();
		}

		public object GetService()
		{
			// Needs a successful Connect, since restConnection is only assigned there.
			return restConnection.GetService();
		}

		public ArrayList GetObjectList(Connection.OperationTypes connectionType)
		{
			ArrayList _objList = new ArrayList();
			// Candidate entity types are the XmlInclude attributes on IntuitEntity; types ending
			// in the Add or Mod suffix and names on the ignore list are skipped.
			XmlIncludeAttribute[] _xmlIncs =
				(XmlIncludeAttribute[])typeof(WelreRio.Intuit.QuickBooks.Rest.IntuitEntity).GetCustomAttributes(
									typeof(XmlIncludeAttribute), true);
			foreach (XmlIncludeAttribute _attr in _xmlIncs)
			{
				if (_attr.Type.Name.EndsWith(Const.ObjectAdd))
					continue;
				if (_attr.Type.Name.EndsWith(Const.ObjectMod))
					continue;
				if (Array.Exists(Consts.IgnoreList, delegate(string _item) { return _item.Equals(_attr.Type.Name); }))
					continue;
				// The key joins the type name with the operation name, so one type can be allowed
				// for one operation and hidden for another.
				string _key = _attr.Type.Name + connectionType.ToString();

				// Types without an entry default to allowed, and that default is recorded in the
				// shared table.
				if (!objectType_allow.Contains(_key))
					objectType_allow[_key] = true;

				if ((bool)objectType_allow[_key])
					_objList.Add(_attr.Type.Name);
			}

			return _objList;
		}

		/// <summary>
		/// Adds a path for each array property of the named type, except Id, and recurses into it,
		/// joining names with Const.DblSep.
		/// </summary>
		public void AddCompositeObject(string prefix, string elementName, ArrayList compositeObjects)
		{
			Type _elementType = GetQbType(elementName);
			// Unknown names end the recursion at that level.
			if (_elementType == null)
				return;
			PropertyInfo[] _propInfos = _elementType.GetProperties();
			foreach (PropertyInfo _propInfo in _propInfos)
				if (_propInfo.PropertyType.IsArray && !_propInfo.Name.Equals("Id"))
				{
					string _objPath = prefix + elementName + Const.DblSep + _propInfo.Name;
					// Item arrays declare several element types through XmlElement attributes;
					// each type except CustomFieldDefinition gets its own path and subtree.
					if (_propInfo.Name.Equals("Item"))
					{
						XmlElementAttribute[] _xmlElements =
							(XmlElementAttribute[])_propInfo.GetCustomAttributes(
							typeof(XmlElementAttribute), true);
						foreach (XmlElementAttribute _xmlElement in _xmlElements)
							if (!_xmlElement.Type.Name.Equals("CustomFieldDefinition"))
							{
								string _itemName = _xmlElement.Type.Name;
								compositeObjects.Add(_objPath + Const.DblSep + _itemName);
								AddCompositeObject(_objPath + Const.DblSep, _itemName, compositeObjects);
							}
					}
					else
					{
						compositeObjects.Add(_objPath);
						// The property name is resolved as a type name; when no type has that
						// name, GetQbType returns null and this branch adds nothing further.
						AddCompositeObject(prefix + elementName + Const.DblSep, _propInfo.Name, compositeObjects);
					}
				}
		}

		internal static Type GetQbType(string name)
		{
			// Builds an assembly-qualified name from the format and the qbXML assembly;
			// Type.GetType returns null when no such type exists.
			return Type.GetType(
				string.Format(Consts.ClassType_2P, name, typeof(qbXML.QBXML).Assembly.FullName));
		}

		/// <summary>
		/// Reads one Preferences record and pairs its boolean custom field definitions, which are
		/// enable flags, with the name definitions. It returns the sorted names of the enabled
		/// fields, or an empty list on any gap.
		/// </summary>
		private ArrayList GetCustomFieldsQB()
		{
			ArrayList _cfList = new ArrayList();

			RestRequest _qbRequest = new RestRequest(Consts.QueryType_1P);
			_qbRequest.AddParameter(Consts.QueryType_1P, string.Format(
				Consts.GetData_3P, "Select * From Preferences", 1, 1));

			IRestResponse<WelreRio.Intuit.QuickBooks.Rest.IntuitResponse> _queryResponse = null;
			// A failed request leaves _queryResponse null, which gives an empty list below.
			try
			{
				_queryResponse =
					((RestClient)this.GetService()).Execute<WelreRio.Intuit.QuickBooks.Rest.IntuitResponse>(_qbRequest);
			}
			catch
			{
			}

			WelreRio.Intuit.QuickBooks.Rest.CustomField[] _cfBoolArray = null;
			WelreRio.Intuit.QuickBooks.Rest.CustomField[] _cfNameArray = null;

			if (_queryResponse == null || _queryResponse.Data == null ||
						_queryResponse.Data.Items == null || _queryResponse.Data.Items.Length == 0)
				return _cfList;

			// extract custom definitions
			WelreRio.Intuit.QuickBooks.Rest.QueryResponse _query_response =
						((object[])_queryResponse.Data.Items)[0] as WelreRio.Intuit.QuickBooks.Rest.QueryResponse;
			if (_query_response == null)
				return _cfList;
			if (_query_response.Items == null || _query_response.Items.Length == 0)
				return _cfList;

			WelreRio.Intuit.QuickBooks.Rest.Preferences prefs =
						(WelreRio.Intuit.QuickBooks.Rest.Preferences)_query_response.Items[0];
			WelreRio.Intuit.QuickBooks.Rest.CustomFieldDefinition[] cfds =
						prefs.SalesFormsPrefs.CustomField;
			// Both a flag definition and a name definition are needed, so fewer than two yields no
			// fields.
			if (cfds.Length <= 1)
				return _cfList;

			// Which definition holds the flags is chosen by its type rather than by its position.
			if (cfds[0] is WelreRio.Intuit.QuickBooks.Rest.BooleanTypeCustomFieldDefinition)
			{
				_cfBoolArray = ((WelreRio.Intuit.QuickBooks.Rest.IntuitEntity)cfds[0]).CustomField;
				_cfNameArray = ((WelreRio.Intuit.QuickBooks.Rest.IntuitEntity)cfds[1]).CustomField;
			}
			else
			{
				_cfBoolArray = ((WelreRio.Intuit.QuickBooks.Rest.IntuitEntity)cfds[1]).CustomField;
				_cfNameArray = ((WelreRio.Intuit.QuickBooks.Rest.IntuitEntity)cfds[0]).CustomField;
			}

			if (_cfNameArray == null || _cfBoolArray == null)
				return _cfList;

			Hashtable _nameFlags = new Hashtable();
			foreach (WelreRio.Intuit.QuickBooks.Rest.CustomField _cfBool in _cfBoolArray)
				_nameFlags[_cfBool.Name] = Convert.ToBoolean(_cfBool.Item);

			foreach (WelreRio.Intuit.QuickBooks.Rest.CustomField _cfName in _cfNameArray)
			{
				// Rewrites the name with the two Consts patterns so it matches the flag keys;
				// names without a true flag are dropped.
				string _name = _cfName.Name.Replace(
					Consts.CustomField_CustomField_2P, Consts.CustomField_CustomField_1P);
				if (_nameFlags.Contains(_name) && (bool)_nameFlags[_name])
					_cfList.Add(_cfName.Item);
			}
			// Sorting gives callers a stable order whatever order the response used.
			_cfList.Sort();
			return _cfList;
		}

		internal ArrayList GetCustomFields()
		{
			return customFields;
		}

		internal static bool MarkInactive(string objectType)
		{
			bool _inactive = false;
			// Types missing from the deny table are reported as active.
			if (objectType_deny.Contains(objectType))
				_inactive = (bool)objectType_deny[objectType];
			return _inactive;
		}

		internal static WelreRio.Rest.Connection GetRestConnection()
		{
			// Configured from the embedded QuickBooks configuration, with the host taken from its
			// service endpoint; Connect may later change that host.
			WelreRio.Rest.Connection _rest = new WelreRio.Rest.Connection(true);
			_rest.InitConfigurationFromXml(Res.Connections.QuickBooksRcm);
			_rest.ServerHost = _rest.GetConfiguration().Service.EndPoint;
			return _rest;
		}

		public static partial class Consts
		{
			public const string CustomField = "CustomField";
			/// <summary>
			/// Query template; "Select * From Preferences" with 1 and 1 gives "Select * From
			/// Preferences STARTPOSITION 1 MAXRESULTS 1".
			/// </summary>
			public const string GetData_3P = "{0} STARTPOSITION {1} MAXRESULTS {2}";
			public const string CustomField_1P = "CustomField.[{0}]";
			public const string IdProp = "Id";
			public const string ActiveProp = "Active";
			public const string SyncTokenProp = "SyncToken";
		}
	}
}
