/*
 * Wraps a QuickBooks Online REST connection. Connect loads a stored token, points a RestSharp
 * client at the company's v3 endpoint, checks it with a companyinfo request and then caches the
 * sales-form custom field titles. Connect must run before GetService, GetCustomFields or any
 * request, since these read the intuitConnection and customFields fields that Connect sets.
 * GetObjectList and AddCompositeObject use reflection over the Rest entity types to list object
 * names and dotted nested column paths. Two static tables, shared by all instances, record which
 * type names are enabled and which count as list types.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using System.Collections;
using System.Net;

using RestSharp;
using RestSharp.Deserializers;

using WelreRio.Rest;

namespace WelreRio.Intuit.QuickBooks
{
	internal sealed class OnlineConnection : IDisposable
	{
		public static class Consts
		{
			public const string CustomField = "CustomField";
			/// <summary>
			/// Pages a query: {0} is the query text, {1} the start position and {2} the maximum
			/// number of results.
			/// </summary>
			public const string GetData_3P = "{0} STARTPOSITION {1} MAXRESULTS {2}";
			public const string CustomField_1P = "CustomField.[{0}]";
			public const string IdProp = "Id";
			public const string ActiveProp = "Active";
			public const string SyncTokenProp = "SyncToken";

			/// <summary>
			/// GetObjectList skips any type whose simple name equals one of these entries exactly.
			/// </summary>
			public static string[] IgnoreList = new string[] {
                "IntuitEntity.CustomField.CustomField_.Datatype",
                "IntuitEntity.CustomField.CustomField.Datatype", 
                "IntuitEntity.Estimate.LinkedTxn", 
                "IntuitEntity.Estimate.DocNumber",
				"IntuitEntity.Invoice.DocNumber", 
                "IntuitEntity.Invoice.LinkedTxn", 
                "ConnectedAccounting", 
                "IntuitEntity.Invoice.ConnectedAccounting", 
                "IntuitEntity.Estimate.ConnectedAccounting", 
                "IntuitEntity.Estimate.ExchangeRate", 
				"IntuitEntity.Invoice.ExchangeRate", 
                "QBOCustomDataQuery", 
                "QBOCustomDataQuery.DataTable", 
                "QBODataTablePersistence", 
                "QBODataTablePersistence.GetDataTable", 
                "QBOLinkedSymbol", 
                "QBOLinkedSymbol.QBOCustomDataQuery"};
		}

		#region Private Properties

		private Connection connection;
		private WelreRio.Rest.Connection intuitConnection;
		private ArrayList customFields;
		/// <summary>
		/// Keyed by type name plus operation type. A false value hides the type from GetObjectList,
		/// and an unseen key is stored as true on first lookup. The table is static, so an entry
		/// added by one instance is seen by all.
		/// </summary>
		private static Hashtable QBTypes;
		/// <summary>
		/// Holds the names MarkInactive reports on; every entry maps to true.
		/// </summary>
		private static Hashtable QBListTypes;

		static OnlineConnection()
		{
			QBTypes = new Hashtable();
			QBTypes["Customer"] = false;
			QBTypes["Account"] = false;
			QBTypes["Invoice"] = false;
			QBTypes["Bill"] = false;
			QBTypes["Class"] = false;
			QBTypes["Department"] = false;
			QBTypes["Employee"] = false;
			QBTypes["Estimate"] = false;
			QBTypes["Item"] = false;
			QBTypes["JobType"] = false;
			QBTypes["Vendor"] = false;
			QBTypes["CreditCardPayment"] = false;

			QBListTypes = new Hashtable();
			QBListTypes["Customer"] = true;
			QBListTypes["Account"] = true;
			QBListTypes["Class"] = true;
			QBListTypes["Department"] = true;
			QBListTypes["Employee"] = true;
			QBListTypes["Item"] = true;
			QBListTypes["JobType"] = true;
			QBListTypes["Vendor"] = true;
			QBListTypes["PaymentMethod"] = true;
			QBListTypes["PaymentType"] = true;
			QBListTypes["Department"] = true;
		}

		#endregion

		#region Constructors

		public OnlineConnection(Connection connection)
		{
			this.connection = connection;
		}

		#endregion

		#region IDisposable
		public void Dispose()
		{
			// Clearing the field after disposal makes a second call do nothing.
			if (intuitConnection != null)
			{
				intuitConnection.Dispose();
			intuitConnection = null;
			}
		}
		#endregion

		#region API
		public void Connect()
		{
			// With no proxy user name, the default credentials of the process are sent to the
			// proxy. The proxy is attached to the REST client only after the token load and
			// Connect have succeeded.
			WebProxy proxy = null;
			if (!string.IsNullOrEmpty(connection.ProxyHost))
			{
				proxy = new WebProxy(connection.ProxyHost, connection.ProxyPort);
				if (string.IsNullOrEmpty(connection.ProxyUser))
				{
					proxy.UseDefaultCredentials = true;
				}
				else
				{
					proxy.Credentials = new NetworkCredential(connection.ProxyUser, connection.ProxyPassword);
				}
			}

			// Kept in a local until the companyinfo check passes, so a failed attempt leaves the
			// field unchanged and the catch can dispose the half-built connection.
			WelreRio.Rest.Connection intuitConnection = GetRestConnection();
			try
			{
				Jurassic.Library.ObjectInstance token = intuitConnection.LoadToken(connection.ServerLogin, connection.ServerKey, false);

				string clrud = Convert.ToString(token["clr.up_def"]);
				// When the token's clr.up_def entry is set to anything other than "d", the
				// configured host has appcenter replaced by appcenter.intuit.
				if(!string.IsNullOrEmpty(clrud) && clrud != "d")
				{
					intuitConnection.ServerHost = intuitConnection.ServerHost.Replace("appcenter", "appcenter.intuit");
				}

				intuitConnection.Token = token;
				intuitConnection.TokenStore = connection.ServerLogin;
				intuitConnection.TokenPassword = connection.ServerKey;
				intuitConnection.ServerTimeout = connection.ServerTimeout;
				intuitConnection.Connect();

				RestClient client = (RestClient)intuitConnection.GetService();
				client.Proxy = proxy;

				string realmId = Convert.ToString(token["companyid"]);
				// For example, a base B and a companyid of 123 give B/v3/company/123, and later
				// request resources are relative to this.
				client.BaseUrl = new Uri(client.BaseUrl + "/v3/company/" + realmId);

				// Responses of type application/xml are read by RestSharp's XmlSerializer-based
				// deserializer, which matches the Xml attributes on the Rest entity types.
				client.ClearHandlers();
				client.AddHandler("application/xml", new DotNetXmlDeserializer());

				// A round trip to the company info resource checks the token and realm together;
				// any status other than 200 raises an exception that carries the response body.
				IRestResponse testResult = client.Execute(new RestRequest("/companyinfo/" + realmId));

				if (testResult.StatusCode != HttpStatusCode.OK)
				{
					throw new Exception(testResult.Content);
				}

				this.intuitConnection = intuitConnection;
			}
			catch
			{
				intuitConnection.Dispose();

				throw;
			}
			// Runs outside the try and after the field is set, because FetchCustomTitles sends its
			// query through GetService, which reads that field.
			customFields = FetchCustomTitles();
		}

		public object GetService()
		{
			return intuitConnection.GetService();
		}


		/// <summary>
		/// Walks the types declared by XmlInclude on IntuitEntity, skipping names that end in It or
		/// Mod and names in Consts.IgnoreList. Each remaining name is looked up in QBTypes as name
		/// plus operation type. For example, Invoice followed by the operation name is stored as
		/// true when unseen, and then Invoice is returned.
		/// </summary>
		public ArrayList GetObjectList(Connection.OperationTypes operationType)
		{
			ArrayList rv = new ArrayList();

			XmlIncludeAttribute[] attrs = (XmlIncludeAttribute[])
				typeof(Rest.IntuitEntity).GetCustomAttributes(typeof(XmlIncludeAttribute), true);
			foreach (XmlIncludeAttribute attr in attrs)
			{
				if (attr.Type.Name.EndsWith("It") ||
					attr.Type.Name.EndsWith("Mod"))
					continue;

				if (Array.Exists(Consts.IgnoreList, delegate(string item) { return item.Equals(attr.Type.Name); }))
				{
					continue;
				}

				string key = attr.Type.Name + operationType.ToString();
				if (!QBTypes.Contains(key))
				{
					QBTypes[key] = true;
				}

				if ((bool)QBTypes[key])
				{
					rv.Add(attr.Type.Name);
				}
			}

			return rv;
		}

		/// <summary>
		/// Appends a dotted path for each array-typed property of the named type except LinkedTxn,
		/// then recurses into the type named by that property. For example, with qbTable empty,
		/// columnName Invoice and an array property Line, it adds Invoice.Line and continues with
		/// prefix Invoice. and name Line. The walk stops where GetQbType finds no type or a type
		/// has no array properties.
		/// </summary>
		public void AddCompositeObject(string qbTable, string columnName, ArrayList compObjList)
		{
			Type type = GetQbType(columnName);
			if (type == null) return;

			PropertyInfo[] props = type.GetProperties();
			foreach (PropertyInfo prop in props)
			{
				if (!prop.PropertyType.IsArray)
				{
					continue;
				}

				if (prop.Name.Equals("LinkedTxn"))
				{
					continue;
				}

				string col = qbTable + columnName + '.' + prop.Name;

				// CustomField is expanded by its XmlElement attributes instead: each element type
				// other than IntuitEntity adds col.TypeName and recurses into that type with col.
				// as the prefix.
				if (prop.Name.Equals("CustomField"))
				{
					XmlElementAttribute[] attrs = (XmlElementAttribute[])prop.GetCustomAttributes(
					typeof(XmlElementAttribute), true);
					foreach (XmlElementAttribute attr in attrs)
					{
						if (attr.Type.Name.Equals("IntuitEntity")) continue;
						string attrType = attr.Type.Name;
						compObjList.Add(col + '.' + attrType);
						AddCompositeObject(col + '.', attrType, compObjList);
					}
					continue;
				}

				compObjList.Add(col);
				AddCompositeObject(qbTable + columnName + '.', prop.Name, compObjList);
			}
		}

		static internal Type GetQbType(string qbType)
		{
			// Resolves the name in the Rest namespace of the qbXML assembly; returns null when no
			// such type exists there, which ends recursion in AddCompositeObject.
			return Type.GetType(string.Format("{0}.{1}, {2}", typeof(Rest.IntuitEntity).Namespace, qbType, typeof(qbXML.QBXML).Assembly.FullName));
		}

		#endregion
		/// <summary>
		/// Reads the sales-form custom field definitions from the preferences that the query
		/// returns and returns their title values, sorted. A request that throws, or a response
		/// without at least two definitions, yields an empty list.
		/// </summary>
		private ArrayList FetchCustomTitles()
		{
			ArrayList list_result = new ArrayList();

			const string req_string = "select title from customfield where field=1 and entityRef=1";
			RestRequest request = new RestRequest("/query");
			// Asks for at most one result, starting at position 1.
			request.AddParameter("query", string.Format(Consts.GetData_3P, req_string, 1, 1));
			IRestResponse<Rest.IntuitResponse> response = null;
			try
			{
				response = ((RestClient)GetService()).Execute<Rest.IntuitResponse>(request);
			}
			catch
			{
				return list_result;
			}

			Rest.CustomField[] cf_active = null;
			Rest.CustomField[] cf_title = null;
			if (response != null && response.Data != null && response.Data.Items != null &&
				response.Data.Items.Length > 0)
			{
				Rest.QueryResponse query = response.Data.Items[0] as Rest.QueryResponse;
				if (query != null && query.Items != null && query.Items.Length > 0)
				{
					// use predefined order of custom field definitions
					Rest.CustomFieldDefinition[] cfds = ((Rest.Preferences)query.Items[0]).
						SalesFormsPrefs.CustomField;

					// Only the first two definitions are used. Whichever is the boolean definition
					// supplies the active flags, and the other supplies the titles.
					if ( cfds.Length > 1 )
					{
						if(( cfds[0] as Rest.BooleanTypeCustomFieldDefinition ) != null )
						{
							cf_active = cfds[0].CustomField;
							cf_title = cfds[1].CustomField;
						}
						else
						{
							cf_active = cfds[1].CustomField;
							cf_title = cfds[0].CustomField;
						}
					};
				};
			}

			if (cf_title == null)
			{
				return list_result;
			}

			// create a temp hashtable to mark all results active or not
			Hashtable temp = new Hashtable();
			// The boolean definition may come with no custom field entries at all.
			if (cf_active != null)
			{
				foreach (Rest.CustomField active in cf_active)
				{
					temp[active.Name] = Convert.ToBoolean(active.Item);
				}
			}

			// Include all custom fields to dropdown
			foreach (Rest.CustomField title in cf_title)
			{
				list_result.Add(title.Item);
			}
			// ArrayList.Sort uses the default comparer, so the title Item values must be
			// comparable with each other, for example all strings.
			list_result.Sort();

			return list_result;
		}

		/// <summary>
		/// Returns the list cached by Connect, or null if Connect has not run.
		/// </summary>
		internal ArrayList GetCustomFields()
		{
			return customFields;
		}

		/// <summary>
		/// Returns true only for a name stored in QBListTypes with a true value, and false for any
		/// other name.
		/// </summary>
		internal static bool MarkInactive(string value)
		{

			bool rs = false;
			if (QBListTypes.Contains(value))
				rs = (bool)QBListTypes[value];
			return rs;
		}

		/// <summary>
		/// Builds a new, unconnected REST connection from the embedded QuickBooks configuration,
		/// taking the host from its service endpoint. The caller owns the result and must dispose
		/// it.
		/// </summary>
		internal static WelreRio.Rest.Connection GetRestConnection()
		{
			WelreRio.Rest.Connection c = new WelreRio.Rest.Connection(true);
			c.InitConfigurationFromXml(Res.Connections.QuickBooksRcm);
			c.ServerHost = c.GetConfiguration().Service.EndPoint;
			return c;
		}
	}
}
