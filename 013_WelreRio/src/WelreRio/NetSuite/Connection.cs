/*
 * Holds the settings for one connection to a SOAP record web service, builds and signs the service
 * proxy, and answers the metadata and search queries that callers make through IConnection.
 * Settings arrive through the properties or through a connection string that
 * SetConnectionProperties parses. Connect builds the proxy once through CreateService: CheckParams
 * validates the settings, the account's data-center domain replaces the host, and ConnectToken
 * authenticates by token. Query methods call CheckConnection first, so Connect must come before
 * them. Customization lists are fetched lazily and cached per customization type in
 * m_customizations for the life of the instance. The static m_implicitCustomizations maps built-in
 * record names to the customization type that supplies their custom fields.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using WelreRio.NetSuite.Service;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.NetSuite
{
	/// <summary>
	/// Sealed; the proxy in m_service is its only connected state, and the lock in Connect and
	/// Dispose guards it.
	/// </summary>
	internal sealed class Connection : BaseConnection, IConnection
	{
		public static class Consts
		{
			/// <summary>
			/// Given in seconds; CreateService multiplies it by 1000 for the proxy.
			/// SetConnectionProperties treats this exact value as "not given": an argument of 100
			/// keeps the current timeout, and 30 replaces it.
			/// </summary>
			public const int DefaultServerTimeout = 100; // 100 seconds

			/// <summary>
			/// SetConnectionProperties treats port 0 as "not given" and keeps the current port.
			/// </summary>
			public const int DefaultProxyPort = 0;

			public const int DefaultStringColumnLen = 250;

			public const string SearchBasicSuffix = "SearchBasic";

			/// <summary>
			/// GetRecordList drops any type whose full name matches an entry here, ignoring case.
			/// In the search branch the match is tested before the suffix is stripped, so entries
			/// are compared against whole type names.
			/// </summary>
			static public string[] IgnoreSearchRecords = new string[]
			{
				Strings.Get(-516190228),
				Strings.Get(-516190326),
				Strings.Get(-516190286),
				Strings.Get(-516194223),
				Strings.Get(-516194192),
				Strings.Get(-516194295),
				Strings.Get(-516194252)
			};

			public const string NullFieldList = "nullFieldList";

			public const string SpecifiedSuffix = "Specified";

			public const string FieldSep = ".";

			public const string ListSuffix = "List";

			public const string IdField = "internalId";

			public const string ParamSep = ";";

			public const string CustomRecord = "CustomRecord";

			public const string TypeSep = ":";

			public const string CustomFieldList = "customFieldList";

			public const string SearchValue = "searchValue";

			public const string Options = "options";

			public const string ItemOptions = "itemOptionCustomField";

			public const string TransactionColumn = "transactionColumnCustomField";

			public const string Basic = "basic";

			public const string CustomSearchJoin = "customSearchJoin";

			public const string SearchRowSuffix = "SearchRow";
		}

		/// <summary>
		/// Record names whose custom fields come from a customization type rather than from the record itself:
		/// the generic (other) custom fields and the item custom fields.
		/// </summary>
		internal static class CustomTypes
		{
			public const string CustomFieldTypes = "OtherCustomField";

			public const string ItemCustomFieldTypes = "ItemCustomField";
		}

		internal enum OperationTypes
		{
			Read,

			Create,

			Update,

			Delete,

			Upsert
		}

		/// <summary>
		/// Pairs a reference returned by getCustomizationId with the record that getList read for
		/// it. Record can be a placeholder built from the reference when the read returned no
		/// record, so it is never null once cached.
		/// </summary>
		public sealed class Customization
		{
			public WelreRio.NetSuite.Service.CustomizationRef Reference;

			public WelreRio.NetSuite.Service.Record Record;
		}

		/// <summary>
		/// The getter of ConnectionString rewrites this field with the passwords and secrets
		/// appended, while the text it returns leaves them out. The copy constructor reads this
		/// field directly so that those values carry over.
		/// </summary>
		internal string m_connectionString = string.Empty;

		private string m_serverUrl = string.Empty;
		private SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes m_authType = SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes.Token;
		private string m_serverUser = string.Empty;
		private string m_serverPwd = string.Empty;
		private string m_accountId = string.Empty;
		private string m_consumerKey = string.Empty;
		private string m_consumerSecret = string.Empty;
		private string m_tokenId = string.Empty;
		private string m_tokenSecret = string.Empty;
		private string m_roleId = Strings.Get(-516192454);
		private string m_appId = string.Empty;
		/// <summary>
		/// Seconds, not milliseconds; converted only when the proxy is built.
		/// </summary>
		private int m_serverTimeout = Consts.DefaultServerTimeout;
		private bool m_compression;
		private string m_proxyServer = string.Empty;
		private int m_proxyPort = Consts.DefaultProxyPort;

		private string m_proxyUser = string.Empty;
		private string m_proxyPwd = string.Empty;

		/// <summary>
		/// Null means not connected; IsConnected tests only this field, and only Connect and
		/// Dispose change it.
		/// </summary>
		private WelreRio.NetSuite.Service.NetSuiteService m_service = null;
		/// <summary>
		/// Maps a GetCustomizationType value to its Customization[]. It is filled by
		/// GetCustomizations and is not cleared by Dispose, so a later reconnect reuses the lists
		/// and any labels already edited in them.
		/// </summary>
		private Hashtable m_customizations = new Hashtable();

		/// <summary>
		/// Maps a built-in record name to the customization type whose fields belong to that
		/// record. It is shared by all instances, filled once in the static constructor and only
		/// read afterwards. Hashtable keys compare case-sensitively, so GetCustomFields needs the
		/// exact name.
		/// </summary>
		private static Hashtable m_implicitCustomizations = new Hashtable();

		/// <summary>
		/// A static constructor runs once per application domain, before any instance exists, so
		/// the TLS setting is in place before the first proxy is created.
		/// </summary>
		static Connection()
		{
			Utils.EnableStrongTls();
			m_implicitCustomizations[Strings.Get(-516186698)] = WelreRio.NetSuite.Service.GetCustomizationType.entityCustomField;
			m_implicitCustomizations[Strings.Get(-516194108)] = WelreRio.NetSuite.Service.GetCustomizationType.entityCustomField;
			m_implicitCustomizations[Strings.Get(-516186596)] = WelreRio.NetSuite.Service.GetCustomizationType.entityCustomField;
			m_implicitCustomizations[Strings.Get(-516194058)] = WelreRio.NetSuite.Service.GetCustomizationType.entityCustomField;
			m_implicitCustomizations[Strings.Get(-516194076)] = WelreRio.NetSuite.Service.GetCustomizationType.entityCustomField;
			m_implicitCustomizations[Strings.Get(-516194158)] = WelreRio.NetSuite.Service.GetCustomizationType.entityCustomField;
			m_implicitCustomizations[Strings.Get(-516186538)] = WelreRio.NetSuite.Service.GetCustomizationType.entityCustomField;
			m_implicitCustomizations[Strings.Get(-516194172)] = WelreRio.NetSuite.Service.GetCustomizationType.entityCustomField;
			m_implicitCustomizations[Strings.Get(-516194158)] = WelreRio.NetSuite.Service.GetCustomizationType.entityCustomField;
			// From here the entries map to item custom fields.
			m_implicitCustomizations[Strings.Get(-516164230)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516194132)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193954)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193924)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516194021)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516194036)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193990)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516194012)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193851)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193821)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193900)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193858)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193884)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193714)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193674)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193772)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193744)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193569)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193544)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193639)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193654)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193604)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193617)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193456)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193467)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			m_implicitCustomizations[Strings.Get(-516193429)] = WelreRio.NetSuite.Service.GetCustomizationType.itemCustomField;
			// From here the entries map to CRM custom fields.
			m_implicitCustomizations[Strings.Get(-516193505)] = WelreRio.NetSuite.Service.GetCustomizationType.crmCustomField;
			m_implicitCustomizations[Strings.Get(-516193521)] = WelreRio.NetSuite.Service.GetCustomizationType.crmCustomField;
			m_implicitCustomizations[Strings.Get(-516193476)] = WelreRio.NetSuite.Service.GetCustomizationType.crmCustomField;
			m_implicitCustomizations[Strings.Get(-516193490)] = WelreRio.NetSuite.Service.GetCustomizationType.crmCustomField;
			m_implicitCustomizations[Strings.Get(-516193313)] = WelreRio.NetSuite.Service.GetCustomizationType.crmCustomField;
			m_implicitCustomizations[Strings.Get(-516187244)] = WelreRio.NetSuite.Service.GetCustomizationType.crmCustomField;
			m_implicitCustomizations[Strings.Get(-516193332)] = WelreRio.NetSuite.Service.GetCustomizationType.crmCustomField;
			// From here the entries map to transaction body custom fields.
			m_implicitCustomizations[Strings.Get(-516193296)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193300)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193386)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193350)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193376)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193197)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193209)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193173)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193251)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193268)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193230)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193060)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193073)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193038)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193128)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193149)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193104)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193116)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192941)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192955)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192908)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192998)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516193016)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192967)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192970)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192805)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192776)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192788)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192868)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192836)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192675)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192704)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192662)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192751)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192766)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192716)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192716)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			m_implicitCustomizations[Strings.Get(-516192548)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionBodyCustomField;
			// From here the entries map to other custom fields. GetCustomFields prefixes these
			// labels with the owning record type.
			m_implicitCustomizations[Strings.Get(-516186740)] = WelreRio.NetSuite.Service.GetCustomizationType.otherCustomField;
			m_implicitCustomizations[Strings.Get(-516192575)] = WelreRio.NetSuite.Service.GetCustomizationType.otherCustomField;
			m_implicitCustomizations[Strings.Get(-516192517)] = WelreRio.NetSuite.Service.GetCustomizationType.otherCustomField;
			m_implicitCustomizations[Strings.Get(-516186713)] = WelreRio.NetSuite.Service.GetCustomizationType.otherCustomField;
			m_implicitCustomizations[Strings.Get(-516192530)] = WelreRio.NetSuite.Service.GetCustomizationType.otherCustomField;
			m_implicitCustomizations[Strings.Get(-516192609)] = WelreRio.NetSuite.Service.GetCustomizationType.otherCustomField;
			m_implicitCustomizations[Strings.Get(-516192637)] = WelreRio.NetSuite.Service.GetCustomizationType.otherCustomField;
			m_implicitCustomizations[Strings.Get(-516192589)] = WelreRio.NetSuite.Service.GetCustomizationType.otherCustomField;
			// The last entries map to item option, transaction column and item number custom
			// fields.
			m_implicitCustomizations[Strings.Get(-516192603)] = WelreRio.NetSuite.Service.GetCustomizationType.itemOptionCustomField;
			m_implicitCustomizations[Strings.Get(-516192447)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionColumnCustomField;
			m_implicitCustomizations[Strings.Get(-516192414)] = WelreRio.NetSuite.Service.GetCustomizationType.transactionColumnCustomField;
			m_implicitCustomizations[Strings.Get(-516192492)] = WelreRio.NetSuite.Service.GetCustomizationType.itemNumberCustomField;
		}

		/// <summary>
		/// Leaves every setting at its field default, with token authentication and no proxy.
		/// Connect must be called before any query.
		/// </summary>
		public Connection()
		{
		}

		/// <summary>
		/// A separate connection of the manager's values, copied from the one the manager hands out for the transaction.
		/// </summary>
		public Connection(SqlServer.SSIS.NetSuiteConnectionManager manager, object txn)
		{
			// The cast throws InvalidCastException if the manager hands out any other type. The
			// copy gets no proxy of its own until Connect is called on it.
			Connection source = (Connection)manager.AcquireConnection(txn);
			string connectionString = source.ConnectionString;
			// Passes the source's internal string, which includes the secrets, so the setter
			// parses every parameter into this still-empty instance. The source's getter just ran
			// above and refreshed that internal string.
			ConnectionString = source.m_connectionString;
			// Copied after the parse, so these two values come from the source's properties
			// whatever the string held.
			ServerPassword = source.ServerPassword;
			ProxyPassword = source.ProxyPassword;
			// Set last; nothing above reads it.
			ConnectionManager = manager;
		}

		/// <summary>
		/// The connection manager that handed this connection out (null for one made on its own).
		/// </summary>
		public SqlServer.SSIS.NetSuiteConnectionManager ConnectionManager { get; internal set; }

		/// <summary>
		/// Locking on the instance serializes Connect and Dispose. A second call returns the
		/// existing proxy. If CreateService throws, m_service stays null and the next call tries
		/// again.
		/// </summary>
		public override object Connect()
		{
			lock (this)
			{
				if (!IsConnected())
				{
					m_service = CreateService();
				}
				return m_service;
			}
		}

		/// <summary>
		/// Disposing the proxy also disposes its HMAC through NetSuiteServiceEx.Dispose. The
		/// instance can connect again later, and the customization cache survives.
		/// </summary>
		public override void Dispose()
		{
			lock (this)
			{
				if (IsConnected())
				{
					m_service.Dispose();
					m_service = null;
				}
			}
		}

		/// <summary>
		/// Not locked; it only reads the field, so the answer can change right after it returns.
		/// </summary>
		public bool IsConnected()
		{
			return m_service != null;
		}

		/// <summary>
		/// Unlike Connect, this never creates a proxy and returns null while disconnected.
		/// </summary>
		public object GetService()
		{
			return m_service;
		}

		/// <summary>
		/// Index 0 lists searchable record names taken from the XmlInclude attributes on
		/// SearchRecord; any other index lists the Record subclasses. Both lists then get one entry
		/// per custom record type, in the same composite form that GetRecordName produces. For
		/// example, a search type named Foo plus the search suffix yields Foo. Order follows the
		/// attribute order, with custom records last.
		/// </summary>
		public string[] GetRecordList(uint index)
		{
			// Required because GetCustomizations calls the service for the custom record types.
			CheckConnection();
			ArrayList list = new ArrayList();
			if (index == 0)
			{
				XmlIncludeAttribute[] attrs = (XmlIncludeAttribute[])typeof(WelreRio.NetSuite.Service.SearchRecord).GetCustomAttributes(typeof(XmlIncludeAttribute), true);
				foreach (XmlIncludeAttribute attr in attrs)
				{
					string recName = attr.Type.Name;
					// Keeps only names ending in the search suffix that are not on the ignore
					// list. The ignore test runs on the full name, suffix included.
					if (!recName.EndsWith(Strings.Get(-516192462)) || Array.Exists<string>(Consts.IgnoreSearchRecords, delegate (string name)
						{
							return recName.Equals(name, StringComparison.OrdinalIgnoreCase);
						}))
					{
						continue;
					}
					// Strips exactly the suffix length, leaving the bare record name.
					recName = recName.Substring(0, recName.Length - Strings.Get(-516192462).Length);
					list.Add(recName);
				}
			}
			else
			{
				XmlIncludeAttribute[] attrs = (XmlIncludeAttribute[])typeof(WelreRio.NetSuite.Service.Record).GetCustomAttributes(typeof(XmlIncludeAttribute), true);
				foreach (XmlIncludeAttribute attr in attrs)
				{
					string recName = attr.Type.Name;
					if (Array.Exists<string>(Consts.IgnoreSearchRecords, delegate (string name)
						{
							return recName.Equals(name, StringComparison.OrdinalIgnoreCase);
						}))
					{
						continue;
					}
					list.Add(recName);
				}
			}
			// The first call fetches the custom record types from the service and caches them, so
			// later calls here cost no round trip.
			foreach (Customization customization in GetCustomizations(WelreRio.NetSuite.Service.GetCustomizationType.customRecordType))
			{
				list.Add(string.Format(Strings.Get(-516166693), Strings.Get(-516192476), Strings.Get(-516170093), customization.Reference.name));
			}
			return (string[])list.ToArray(typeof(string));
		}

		/// <summary>
		/// Returns the record name plus the separator-joined paths of its nested array properties,
		/// found recursively. Custom records yield only their own name.
		/// </summary>
		public string[] GetCompositeRecordList(string recName)
		{
			ArrayList list = new ArrayList();
			// Added before IsCustomRecord may strip the name, so the list keeps the caller's
			// original text.
			list.Add(recName);
			if (!IsCustomRecord(ref recName))
			{
				// The root already ends with the separator so that the recursion can append
				// property names directly. GetNsType throws if no proxy type has this name.
				GetCompositeRecordList(recName + Strings.Get(-516170093), GetNsType(recName), list);
			}
			// ArrayList.Sort uses the default culture-aware comparer, so the plain record name
			// lands wherever it sorts, not necessarily first.
			list.Sort();
			return (string[])list.ToArray(typeof(string));
		}

		/// <summary>
		/// A string is taken as the record name. A proxy Record is named by GetRecordName, so
		/// custom records get the composite name. Anything else throws ArgumentException. A null
		/// argument reaches the else branch and fails on GetType with NullReferenceException.
		/// </summary>
		public IRecord GetRecord(object recObj)
		{
			NsRecord record = null;
			if (recObj is string)
			{
				record = new NsRecord(this, (string)recObj);
			}
			else if (recObj is WelreRio.NetSuite.Service.Record)
			{
				record = new NsRecord(this, GetRecordName(recObj));
			}
			else
			{
				throw new ArgumentException(string.Format(Res.Common.UnhandledType_1P, recObj.GetType().Name), Strings.Get(-516192311));
			}

			return record;
		}

		/// <summary>
		/// Builds an empty search object for the record and fills one criterion per dictionary
		/// entry, then runs it and returns the service's raw result. Custom records use
		/// CustomRecordSearchBasic, bound to the record type's internal id.
		/// </summary>
		public object SearchBasic(string recName, IDictionary whereParams)
		{
			CheckConnection();
			WelreRio.NetSuite.Service.SearchRecord search = null;
			if (IsCustomRecord(ref recName))
			{
				// GetCustomization matches the custom record by name, ignoring case, and throws if
				// none matches.
				search = new WelreRio.NetSuite.Service.CustomRecordSearchBasic
				{
					recType = new RecordRef 
					{
						internalId = GetCustomization(WelreRio.NetSuite.Service.GetCustomizationType.customRecordType, recName).Reference.internalId
					}
				};
			}
			else
			{
				// Creates the proxy type named record name plus search suffix by reflection.
				// GetNsType throws if that type does not exist.
				search = (WelreRio.NetSuite.Service.SearchRecord)GetNsType(recName + Strings.Get(-516192462)).GetConstructor(new Type[0]).Invoke(new object[0]);
			}
			if (whereParams != null)
			{
				// Keys must be strings, or the cast throws. SetSearchField skips entries whose
				// value is null, so such entries add no criterion.
				foreach (DictionaryEntry param in whereParams)
				{
					SetSearchField(search, (string)param.Key, param.Value);
				}
			}
			return m_service.search (search);
		}

		/// <summary>
		/// The XML is deserialized even in a dry run, so malformed XML or an unknown root element
		/// fails without a connection. A dry run returns null and sends nothing.
		/// </summary>
		public object Search(string xmlSearch, bool dryRun)
		{
			object retVal = null;
			// DeserializeObject picks the type from the root element's local name, and this cast
			// throws if that type is not a SearchRecord.
			WelreRio.NetSuite.Service.SearchRecord search = (WelreRio.NetSuite.Service.SearchRecord)DeserializeObject(xmlSearch);

			if (!dryRun)
			{
				CheckConnection();
				retVal = m_service.search (search);
			}

			return retVal;
		}

		/// <summary>
		/// Only wraps the row; the connection is neither checked nor used here.
		/// </summary>
		public ISearchRow GetSearchRow(object searchRowObj)
		{
			return new NsSearchRow(this, searchRowObj);
		}

		/// <summary>
		/// Returns the internal ids of the saved searches for the search type. When GetRecordType
		/// finds no enum name for the type, it returns an empty array without calling the service.
		/// </summary>
		public string[] GetSavedSearch(Type searchType)
		{
			CheckConnection();
			ArrayList list = new ArrayList();

			// list record type
			int enumIndex = GetRecordType(searchType);
			if (enumIndex == -1)
			{
				return new string[0];
			}

			// call sevice
			var getSavedSearchRecord = new GetSavedSearchRecord
			{
				searchTypeSpecified = true,
				searchType = (WelreRio.NetSuite.Service.SearchRecordType)enumIndex
			};
			// searchTypeSpecified must be true, or the serializer omits searchType from the
			// request.
			GetSavedSearchResult result = m_service.getSavedSearch(getSavedSearchRecord);
			if (!result.status.isSuccess)
			{
				// The message joins the status details one per line, and it can be empty when the
				// service sent none.
				throw new Exception(GetStatusDetail(result.status.statusDetail));
			}

			// extract result
			foreach (RecordRef recordRef in result.recordRefList)
			{
				list.Add(recordRef.internalId);
			}

			return (string[])list.ToArray(typeof(string));
		}

		public string ServerUrl
		{
			get
			{
				return m_serverUrl;
			}
			set
			{
				m_serverUrl = value;
			}
		}

		/// <summary>
		/// An integer view of the same field. A C# enum cast does not validate, so an int outside
		/// the enum is stored as it is and fails later in CreateService.
		/// </summary>
		int IConnection.AuthenticationType
		{
			get
			{
				return (int)m_authType;
			}
			set
			{
				m_authType = (SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes)value;
			}
		}

		public string ServerUser
		{
			get
			{
				return m_serverUser;
			}
			set
			{
				m_serverUser = value;
			}
		}

		public string ServerPassword
		{
			get
			{
				return m_serverPwd;
			}
			set
			{
				m_serverPwd = value;
			}
		}

		public string AccountId
		{
			get
			{
				return m_accountId;
			}
			set
			{
				m_accountId = value;
			}
		}

		public string RoleId
		{
			get
			{
				return m_roleId;
			}
			set
			{
				m_roleId = value;
			}
		}

		public string ApplicationId
		{
			get
			{
				return m_appId;
			}
			set
			{
				m_appId = value;
			}
		}

		/// <summary>
		/// Seconds; CreateService turns it into milliseconds.
		/// </summary>
		public int ServerTimeout
		{
			get
			{
				return m_serverTimeout;
			}
			set
			{
				m_serverTimeout = value;
			}
		}

		public bool Compression
		{
			get
			{
				return m_compression;
			}
			set
			{
				m_compression = value;
			}
		}

		public string ConsumerKey
		{
			get
			{
				return m_consumerKey;
			}
			set
			{
				m_consumerKey = value;
			}
		}

		public string ConsumerSecret
		{
			get
			{
				return m_consumerSecret;
			}
			set
			{
				m_consumerSecret = value;
			}
		}

		public string TokenId
		{
			get
			{
				return m_tokenId;
			}
			set
			{
				m_tokenId = value;
			}
		}

		public string TokenSecret
		{
			get
			{
				return m_tokenSecret;
			}
			set
			{
				m_tokenSecret = value;
			}
		}

		public string ProxyHost
		{
			get
			{
				return m_proxyServer;
			}
			set
			{
				m_proxyServer = value;
			}
		}

		/// <summary>
		/// Zero means "not given" in SetConnectionProperties.
		/// </summary>
		public int ProxyPort
		{
			get
			{
				return m_proxyPort;
			}
			set
			{
				m_proxyPort = value;
			}
		}

		public string ProxyUser
		{
			get
			{
				return m_proxyUser;
			}
			set
			{
				m_proxyUser = value;
			}
		}

		public string ProxyPassword
		{
			get
			{
				return m_proxyPwd;
			}
			set
			{
				m_proxyPwd = value;
			}
		}

		/// <summary>
		/// Rebuilt from the current properties on every read. The returned string leaves out the
		/// four secret values, but reading it also stores a fuller string with those values
		/// appended in m_connectionString.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				string connStr = Strings.Get(-516192318) + ServerUrl;
				connStr += Strings.Get(-516192267) + AuthenticationType;
				connStr += Strings.Get(-516177794) + ServerUser;
				connStr += Strings.Get(-516192354) + AccountId;
				connStr += Strings.Get(-516192384) + ConsumerKey;
				connStr += Strings.Get(-516192332) + TokenId;
				connStr += Strings.Get(-516164535) + RoleId;
				connStr += Strings.Get(-516192348) + ApplicationId;
				connStr += Strings.Get(-516177910) + ServerTimeout + Strings.Get(-516175005);
				// RetainSameConnection is not declared in this class; this reads the inherited
				// value.
				connStr += Strings.Get(-516174892) + RetainSameConnection.ToString();
				connStr += Strings.Get(-516177872) + Compression.ToString() + Strings.Get(-516175005);
				connStr += Strings.Get(-516177767) + ProxyHost;
				connStr += Strings.Get(-516177784) + ProxyPort;
				connStr += Strings.Get(-516177734) + ProxyUser + Strings.Get(-516175005);
				// Only the server password, consumer secret, token secret and proxy password are
				// appended, and only to the internal copy, never to the returned text.
				m_connectionString = connStr + Strings.Get(-516177748) + ServerPassword + Strings.Get(-516179894) + ConsumerSecret + Strings.Get(-516179853) + TokenSecret + Strings.Get(-516177582) + ProxyPassword + Strings.Get(-516175005);
				return connStr;
			}
			set
			{
				// Null is turned into an empty string so that SetConnectionProperties can pick its
				// branch with IsNullOrEmpty.
				m_connectionString = value;
				if (m_connectionString == null)
				{
					m_connectionString = string.Empty;
				}
				// All arguments are the "not given" values. A non-empty string is parsed, and an
				// empty one leaves every current setting unchanged through the else branch.
				SetConnectionProperties(string.Empty, SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes.Token, string.Empty, string.Empty,
					string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
					string.Empty, Consts.DefaultServerTimeout, true, false, string.Empty, Consts.DefaultProxyPort,
					string.Empty, string.Empty);
			}
		}

		public WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes AuthenticationType
		{
			get
			{
				return m_authType;
			}
			set
			{
				m_authType = value;
			}
		}

		/// <summary>
		/// Has two modes. With a non-empty m_connectionString, each property is read from the
		/// string, with its current value as the fallback, so parameters missing from the string
		/// leave that property as it was. With an empty string, each argument overrides the current
		/// value only when it differs from its "not given" value.
		/// </summary>
		private void SetConnectionProperties(string serverUrl, WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes authType, string serverUser, string serverPwd, string appId, string consumerKey, string consumerSecret, string tokenId, string tokenSecret, string accountId, string roleId, int serverTimeout, bool merge, bool compression, string proxyServer, int proxyPort, string proxyUser, string proxyPwd)
		{
			if (!string.IsNullOrEmpty(m_connectionString))
			{
				// Enum.Parse throws ArgumentException for an unknown name, and the Convert calls
				// below throw FormatException for non-numeric or non-boolean text, so one bad
				// parameter aborts the rest of the parse.
				AuthenticationType = (WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes)Enum.Parse(typeof(WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes), Utils.GetParameter(m_connectionString, Strings.Get(-516188190), (object)AuthenticationType));
				ServerUser = Utils.GetParameter(m_connectionString, Strings.Get(-516174940), ServerUser);
				ServerPassword = Utils.GetParameter(m_connectionString, Strings.Get(-516177631), ServerPassword);
				ApplicationId = Utils.GetParameter(m_connectionString, Strings.Get(-516179865), ApplicationId);
				ConsumerKey = Utils.GetParameter(m_connectionString, Strings.Get(-516179957), ConsumerKey);
				ConsumerSecret = Utils.GetParameter(m_connectionString, Strings.Get(-516179907), ConsumerSecret);
				TokenId = Utils.GetParameter(m_connectionString, Strings.Get(-516179936), TokenId);
				TokenSecret = Utils.GetParameter(m_connectionString, Strings.Get(-516179746), TokenSecret);
				AccountId = Utils.GetParameter(m_connectionString, Strings.Get(-516179776), AccountId);
				RoleId = Utils.GetParameter(m_connectionString, Strings.Get(-516164558), RoleId);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, Strings.Get(-516177411), (object)ServerTimeout));
				ServerUrl = Utils.GetParameter(m_connectionString, Strings.Get(-516179728), ServerUrl);
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Strings.Get(-516174788), (object)RetainSameConnection));
				Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Strings.Get(-516177439), (object)Compression));
				ProxyHost = Utils.GetParameter(m_connectionString, Strings.Get(-516177332), ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, Strings.Get(-516177284), (object)ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, Strings.Get(-516174655), ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, Strings.Get(-516174607), ProxyPassword);
			}
			else
			{
				// Token counts as "not given", so this branch can switch to another type but never
				// back to Token.
				AuthenticationType = (authType == WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes.Token ? AuthenticationType : authType);
				ServerUser = (string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser);
				ServerPassword = (string.IsNullOrEmpty(serverPwd) ? ServerPassword : serverPwd);
				ApplicationId = (string.IsNullOrEmpty(appId) ? ApplicationId : appId);
				ConsumerKey = (string.IsNullOrEmpty(consumerKey) ? ConsumerKey : consumerKey);
				ConsumerSecret = (string.IsNullOrEmpty(consumerSecret) ? ConsumerSecret : consumerSecret);
				TokenId = (string.IsNullOrEmpty(tokenId) ? TokenId : tokenId);
				TokenSecret = (string.IsNullOrEmpty(tokenSecret) ? TokenSecret : tokenSecret);
				AccountId = (string.IsNullOrEmpty(accountId) ? AccountId : accountId);
				RoleId = (string.IsNullOrEmpty(roleId) ? RoleId : roleId);
				// For example, 100 keeps the current timeout, while 45 sets 45 seconds.
				ServerTimeout = (serverTimeout == Consts.DefaultServerTimeout ? ServerTimeout : serverTimeout);
				ServerUrl = (string.IsNullOrEmpty(serverUrl) ? ServerUrl : serverUrl);
				// Passing true keeps RetainSameConnection, and passing false sets it to false.
				RetainSameConnection = (merge ? RetainSameConnection : merge);
				// Compression can only be turned on here; false keeps the current value.
				Compression = (!compression ? Compression : compression);
				ProxyHost = (string.IsNullOrEmpty(proxyServer) ? ProxyHost : proxyServer);
				ProxyPort = (proxyPort == Consts.DefaultProxyPort ? ProxyPort : proxyPort);
				ProxyUser = (string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser);
				ProxyPassword = (string.IsNullOrEmpty(proxyPwd) ? ProxyPassword : proxyPwd);
			}
		}

		/// <summary>
		/// Stores in errorMsg the first missing required value for the active authentication type,
		/// then requires AccountId for every type. For example, with Token auth, a key set and an
		/// empty consumer secret give InvalidConsumerSecret and skip the account check. errorMsg
		/// must come in empty, or the result is false.
		/// </summary>
		private bool CheckParams(ref string errorMsg)
		{
			// No case covers other types, so they pass straight to the account check.
			switch (AuthenticationType)
			{
				case WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes.Session:
					if (string.IsNullOrEmpty(ServerUser))
					{
						errorMsg = Res.Connections.InvalidServerUser;
						break;
					}
					else if (string.IsNullOrEmpty(ServerPassword))
					{
						errorMsg = Res.Connections.InvalidServerPwd;
						break;
					}
					else if (string.IsNullOrEmpty(ApplicationId))
					{
						errorMsg = Res.Connections.InvalidApplication;
						break;
					}
					else
					{
						break;
					}
				case WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes.Token:
					if (string.IsNullOrEmpty(ConsumerKey))
					{
						errorMsg = Res.Connections.InvalidConsumerKey;
						break;
					}
					else if (string.IsNullOrEmpty(ConsumerSecret))
					{
						errorMsg = Res.Connections.InvalidConsumerSecret;
						break;
					}
					else if (string.IsNullOrEmpty(TokenId))
					{
						errorMsg = Res.Connections.InvalidTokenId;
						break;
					}
					else if (string.IsNullOrEmpty(TokenSecret))
					{
						errorMsg = Res.Connections.InvalidTokenSecret;
						break;
					}
					else
					{
						break;
					}
			}
			// Checked only when the per-type checks passed, so the caller sees one message at a
			// time.
			if (string.IsNullOrEmpty(errorMsg) && string.IsNullOrEmpty(AccountId))
			{
				errorMsg = Res.Connections.InvalidAccountId;
			}
			return string.IsNullOrEmpty(errorMsg);
		}

		private void CheckConnection()
		{
			if (!IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
		}

		/// <summary>
		/// Formats each detail from its type, code and message and puts one detail per line. Null
		/// or empty input gives an empty string, so exceptions built from it can have an empty
		/// message.
		/// </summary>
		internal static string GetStatusDetail(WelreRio.NetSuite.Service.StatusDetail[] statusDetail)
		{
			if (statusDetail == null || statusDetail.Length == 0)
			{
				return string.Empty;
			}
			StringBuilder detail = new StringBuilder();
			foreach (StatusDetail statusFailedDetail in statusDetail)
			{
				if (detail.Length > 0)
				{
					detail.Append(Environment.NewLine);
				}
				string msgDetail = string.Format(Strings.Get(-516179744), statusFailedDetail.type, statusFailedDetail.code, statusFailedDetail.message);
				detail.Append(msgDetail);
			}
			return detail.ToString();
		}

		/// <summary>
		/// Builds a type name from className and the full name of the assembly that defines Record,
		/// then resolves it. Type.GetType returns null instead of throwing, so the null check turns
		/// a miss into an exception naming the class.
		/// </summary>
		internal static Type GetNsType(string className)
		{
			Type recordType = Type.GetType(string.Format(Strings.Get(-516179835), className, typeof(WelreRio.NetSuite.Service.Record).Assembly.FullName));
			if (recordType == null)
			{
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, className));
			}
			return recordType;
		}

		/// <summary>
		/// The root element's local name picks the proxy type, so the XML must start with an
		/// element named exactly after one.
		/// </summary>
		internal static object DeserializeObject(string s)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, loading fetches no external DTDs or entities.
			doc.XmlResolver = null;
			doc.LoadXml(s);
			XmlSerializer ser = new XmlSerializer(GetNsType(doc.DocumentElement.LocalName));
			// Deserializes from the loaded document's InnerXml, so the text is parsed twice.
			return ser.Deserialize(new StringReader(doc.InnerXml));
		}

		/// <summary>
		/// Abstract types are skipped because XmlSerializer-style reflection cannot create them.
		/// </summary>
		internal static Type[] GetSearchRecordTypeList()
		{
			ArrayList list = new ArrayList();
			XmlIncludeAttribute[] attrs = (XmlIncludeAttribute[])typeof(WelreRio.NetSuite.Service.SearchRecord).GetCustomAttributes(typeof(XmlIncludeAttribute), true);
			foreach (XmlIncludeAttribute attr in attrs)
			{
				if (!attr.Type.IsAbstract)
				{
					list.Add(attr.Type);
				}
			}
			return (Type[])list.ToArray(typeof(Type));
		}

		/// <summary>
		/// Walks the public properties of nsType. Array properties are added as root plus property
		/// name and then walked into their element type. Non-array complex properties are not
		/// added, but are walked for nested arrays. For example, an array property lines on the
		/// root record adds root+lines, then looks inside its element type.
		/// </summary>
		private void GetCompositeRecordList(string root, Type nsType, ArrayList rtnlist)
		{
			PropertyInfo[] props = nsType.GetProperties();
			foreach (PropertyInfo prop in props)
			{
				// Skips simple properties, the two properties whose names are fixed here, arrays
				// of simple elements, and RecordRef, CustomFieldRef[] and ListOrRecordRef, which
				// are references rather than nested records.
				if (!(prop.PropertyType.IsArray || NsRecord.IsComplexType(prop.PropertyType)) || prop.Name.Equals(Strings.Get(-516179619), StringComparison.OrdinalIgnoreCase) || prop.Name.Equals(Strings.Get(-516179647), StringComparison.OrdinalIgnoreCase) || prop.PropertyType.IsArray && !NsRecord.IsComplexType(prop.PropertyType.GetElementType()) || !(prop.PropertyType != typeof(WelreRio.NetSuite.Service.RecordRef)) || !(prop.PropertyType != typeof(WelreRio.NetSuite.Service.CustomFieldRef[])) || !(prop.PropertyType != typeof(WelreRio.NetSuite.Service.ListOrRecordRef)))
				{
					continue;
				}
				string newroot = root + prop.Name;
				if (prop.PropertyType.IsArray)
				{
					rtnlist.Add(newroot);
					GetCompositeRecordList(newroot + Strings.Get(-516170093), prop.PropertyType.GetElementType(), rtnlist);
				}
				else
				{
					GetCompositeRecordList(newroot + Strings.Get(-516170093), prop.PropertyType, rtnlist);
				}
			}
		}

		/// <summary>
		/// The cache returns the same array instance each time, so changes callers make to its
		/// entries, such as the label edits in GetCustomFields, persist. There is no
		/// CheckConnection here, so the caller must already be connected.
		/// </summary>
		internal Customization[] GetCustomizations(WelreRio.NetSuite.Service.GetCustomizationType getCustomizationType)
		{
			if (m_customizations.Contains(getCustomizationType))
			{
				return (Customization[])m_customizations[getCustomizationType];
			}
			CustomizationType custType = new CustomizationType();
			custType.getCustomizationTypeSpecified = true;
			custType.getCustomizationType = getCustomizationType;

			// The false argument is passed through as the service call's second parameter.
			GetCustomizationIdResult idResult = m_service.getCustomizationId(custType, false);
			if (!idResult.status.isSuccess)
			{
				throw new Exception(GetStatusDetail(idResult.status.statusDetail));
			}
			// An empty result is returned without being cached, so the next call asks the service
			// again.
			if (idResult.customizationRefList.Length == 0)
			{
				return new Customization[0];
			}

			int count = idResult.customizationRefList.Length;
			Customization[] customizations = new Customization[count];
			int i = 0;
			while (i < count)
			{
				// Reads at most 100 references per getList call. For example, 250 references are
				// read as 100, 100 and 50, with i moving 0, 100, 200, 250.
				int limit = Math.Min(100, count - i);
				WelreRio.NetSuite.Service.CustomizationRef[] refs = new WelreRio.NetSuite.Service.CustomizationRef[limit];
				System.Array.Copy(idResult.customizationRefList, i, refs, 0, limit);
				WelreRio.NetSuite.Service.ReadResponseList readResult = m_service.getList(refs);
				for (int j = 0; j < limit; j++)
				{
					// Assumes the responses come back in the same order as refs, since index j
					// pairs each response with reference i+j.
					ReadResponse response = readResult.readResponse[j];
					Customization customization = new Customization();
					customization.Reference = idResult.customizationRefList[i + j];
					customization.Record = response.record;
					// A missing record is replaced by a placeholder: a custom record type with its
					// name and id, or for any other type a text area custom field labeled with the
					// reference name, so that Field objects can still be built from it.
					if (customization.Record == null)
					{
						if (getCustomizationType == WelreRio.NetSuite.Service.GetCustomizationType.customRecordType)
						{
							customization.Record = new WelreRio.NetSuite.Service.CustomRecordType
							{
								recordName = customization.Reference.name,
								internalId = customization.Reference.internalId
							};
						}
						else
						{
							customization.Record = new WelreRio.NetSuite.Service.CustomRecordCustomField
							{
								label = customization.Reference.name,
								fieldType = WelreRio.NetSuite.Service.CustomizationFieldType._textArea,
								internalId = customization.Reference.internalId,
								scriptId = customization.Reference.scriptId
							};
						}
					}
					customizations[i + j] = customization;
				}
				i += limit;
			}

			// Cached only after every batch succeeded; an exception part way through caches
			// nothing.
			m_customizations[getCustomizationType] = customizations;
			return customizations;
		}

		/// <summary>
		/// Returns the first customization whose reference name matches, ignoring case, and throws
		/// ObjectNotFound if none does.
		/// </summary>
		internal Customization GetCustomization(WelreRio.NetSuite.Service.GetCustomizationType getCustomizationType, string refName)
		{
			Customization cust = Array.Find<Customization>(GetCustomizations(getCustomizationType),
				delegate (Customization c)
				{
					return c.Reference.name.Equals(refName, StringComparison.OrdinalIgnoreCase);
				});
			if (cust == null)
			{
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, refName));
			}
			return cust;
		}

		/// <summary>
		/// Validates the settings, builds the proxy (gzip or plain), applies the timeout, cookies,
		/// URL and proxy server, points it at the account's data-center domain, then authenticates.
		/// Any failure after validation throws, and the authentication step disposes the proxy if
		/// it fails.
		/// </summary>
		private WelreRio.NetSuite.Service.NetSuiteService CreateService()
		{
			NetSuiteServiceEx service = null;
			string errorMsg = string.Empty;
			if (CheckParams(ref errorMsg))
			{
				if (Compression)
				{
					service = new GzipService();
				}
				else
				{
					service = new NetSuiteServiceEx();
				}
				service.UserAgent = Strings.Get(-516176523);
				// For example, the default 100 seconds becomes 100000 milliseconds.
				service.Timeout = ServerTimeout * 1000;
				// Each proxy gets its own cookie container, so separate connections share no
				// session cookies.
				service.CookieContainer = new System.Net.CookieContainer();
				if (!string.IsNullOrEmpty(ServerUrl))
				{
					service.Url = ServerUrl;
				}
				if (!string.IsNullOrEmpty(ProxyHost))
				{
					System.Net.WebProxy proxy = new System.Net.WebProxy(ProxyHost, ProxyPort);
					if (string.IsNullOrEmpty(ProxyUser))
					{
						// Without a proxy user, the default credentials of the process are sent to
						// the web proxy.
						proxy.UseDefaultCredentials = true;
					}
					else
					{
						proxy.Credentials = new System.Net.NetworkCredential(ProxyUser, ProxyPassword);
					}
					service.Proxy = proxy;
				}
				// This call is made before the token passport is set, so it goes out unsigned.
				GetDataCenterUrlsResult proxyResult = service.getDataCenterUrls(AccountId);
				if (proxyResult != null)
				{
					if (!proxyResult.status.isSuccess)
					{
						throw new Exception(GetStatusDetail(proxyResult.status.statusDetail));
					}
					string domain = proxyResult.dataCenterUrls.webservicesDomain;
					// Keeps only the path of the current URL and puts it under the returned
					// domain, so any path set through ServerUrl survives the switch.
					service.Url = domain + new Uri(service.Url).AbsolutePath;
				}

				try
				{
					// Only Token authentication connects; any other type throws here after passing
					// validation.
					switch (AuthenticationType)
					{
						case WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes.Token:
						{
							ConnectToken(service);
							break;
						}
						default:
						{
							throw new Exception(string.Format(Res.Common.UnhandledType_1P, AuthenticationType));
						}
					}
				}
				catch
				{
					// Disposing here also releases the HMAC key that ConnectToken attached.
					service.Dispose();
					throw;
				}
			}
			else
			{
				throw new Exception(errorMsg);
			}
			return service;
		}

		/// <summary>
		/// Sets the token passport and an HMAC-SHA256 keyed with the consumer secret and token
		/// secret, which GetWebRequest uses to sign each later request. getServerTime serves as the
		/// first signed call, so bad credentials fail inside Connect rather than on the first
		/// query.
		/// </summary>
		private void ConnectToken(NetSuiteServiceEx service)
		{
			service.tokenPassport = new TokenPassport
			{
				consumerKey = ConsumerKey,
				token = TokenId,
				account = AccountId,
				Role = RoleId,
				// authenticate with composed key = consumerSecret & tokenSecret
				signature = new TokenPassportSignature
				{
					algorithm = Strings.Get(-516179593)
				}
			};
			string keyBase = string.Format(Strings.Get(-516179687), ConsumerSecret, TokenSecret);
			// SetSignatureGenerator disposes any earlier HMAC before keeping this one.
			service.SetSignatureGenerator(new HMACSHA256(Encoding.UTF8.GetBytes(keyBase)));
			service.getServerTime();
		}

		/// <summary>
		/// Returns the value of an enum name that is a case-insensitive prefix of the type name, or
		/// -1 if there is none. The loop does not stop at the first match, so when several names
		/// match, the one declared last wins.
		/// </summary>
		private int GetRecordType(Type searchType)
		{
			int enumIndex = -1;

			foreach (string name in Enum.GetNames(typeof(WelreRio.NetSuite.Service.SearchRecordType)))
			{
				if (searchType.Name.StartsWith(name, StringComparison.OrdinalIgnoreCase))
				{
					enumIndex = (int)Enum.Parse(typeof(WelreRio.NetSuite.Service.SearchRecordType), name);
				}
			}

			return enumIndex;
		}

		/// <summary>
		/// Custom records list the fields of their custom record type. Built-in records listed in
		/// m_implicitCustomizations list the fields of the mapped customization type. Any other
		/// record yields an empty array. recName is passed by ref, so after the IsCustomRecord call
		/// it holds the bare custom record name.
		/// </summary>
		internal Field[] GetCustomFields(string recName)
		{
			CheckConnection();
			ArrayList list = new ArrayList();
			if (IsCustomRecord(ref recName))
			{
				WelreRio.NetSuite.Service.CustomRecordType customRecord = (WelreRio.NetSuite.Service.CustomRecordType)GetCustomization(WelreRio.NetSuite.Service.GetCustomizationType.customRecordType, recName).Record;
				if (customRecord.customFieldList != null)
				{
					foreach (WelreRio.NetSuite.Service.CustomRecordCustomField field in customRecord.customFieldList.customField)
					{
						// Finds the custom record type that owns the field by matching its
						// internal id against the cached list. The field's label gets that type's
						// name as a prefix when it belongs to another record type.
						string recordTypeId = Array.Find<Customization>(GetCustomizations(WelreRio.NetSuite.Service.GetCustomizationType.customRecordType),
							delegate (Customization c)
							{
								return ((WelreRio.NetSuite.Service.RecordRef)c.Reference).internalId.Equals(field.recType);
							}).Reference.name;
						if (!recordTypeId.Equals(recName, StringComparison.OrdinalIgnoreCase))
						{
							// The label is changed in place on the cached record, so a label that
							// already carries the prefix is left as it is.
							string labelPrefix = string.Format(Strings.Get(-516166693), recordTypeId, Strings.Get(-516170093), string.Empty);
							if (field.label == null || !field.label.StartsWith(labelPrefix, StringComparison.Ordinal))
							{
								field.label = string.Format(Strings.Get(-516166693), recordTypeId, Strings.Get(-516170093), field.label);
							}
						}
						// Built after the label edit, so the Field sees the prefixed label.
						list.Add(new Field(field));
					}
				}
			}
			else
			{
				// An exact, case-sensitive key match; names that are not mapped fall through to an
				// empty result.
				if (m_implicitCustomizations.Contains(recName))
				{
					WelreRio.NetSuite.Service.GetCustomizationType getCustomizationType = (WelreRio.NetSuite.Service.GetCustomizationType)m_implicitCustomizations[recName];
					foreach (Customization customization in GetCustomizations(getCustomizationType))
					{
						if (customization.Record is WelreRio.NetSuite.Service.OtherCustomField)
						{
							WelreRio.NetSuite.Service.OtherCustomField customField = (WelreRio.NetSuite.Service.OtherCustomField)customization.Record;
							// Other-custom-field labels are changed in place on the cached record.
							// A label that already carries the prefix is left as it is, because the
							// cache keeps the edited objects.
							string labelPrefix = string.Format(Strings.Get(-516166693), customField.recType.name, Strings.Get(-516170093), string.Empty);
							if (customField.label == null || !customField.label.StartsWith(labelPrefix, StringComparison.Ordinal))
							{
								customField.label = string.Format(Strings.Get(-516166693), customField.recType.name, Strings.Get(-516170093), customField.label);
							}
						}
						// Every customization of the mapped type becomes a field, not only those
						// of the OtherCustomField kind.
						list.Add(new Field(customization.Record));
					}
				}
			}
			return (Field[])list.ToArray(typeof(Field));
		}

		/// <summary>
		/// Tests the prefix with culture-sensitive StartsWith. On a match, it strips as many
		/// characters as the custom record name string and the separator hold together. The
		/// caller's variable is changed in place, so callers that still need the original name must
		/// pass a copy.
		/// </summary>
		internal static bool IsCustomRecord(ref string recName)
		{
			bool retVal = recName.StartsWith(Strings.Get(-516179689));
			if (retVal)
			{
				recName = recName.Substring(Strings.Get(-516192476).Length + Strings.Get(-516170093).Length);
			}
			return retVal;
		}

		/// <summary>
		/// Splits the trimmed text on the separator into typeId, internalId and an optional
		/// externalId; any parts after the third are ignored. Convert.ToString(null) gives an empty
		/// string, so a null value yields one part and throws like any text with fewer than two
		/// parts.
		/// </summary>
		internal static ListOrRecordRef GetListReference(object fieldValue)
		{
			ListOrRecordRef listRef = new ListOrRecordRef();
			string[] values = Convert.ToString(fieldValue).Trim().Split(new string[] { Strings.Get(-516175608) }, StringSplitOptions.None);
			if (values.Length < 2)
			{
				throw new Exception(Strings.Get(-516179653));
			}
			listRef.typeId = values[0];
			listRef.internalId = values[1];
			if (values.Length > 2)
			{
				listRef.externalId = values[2];//externalId
			}
			return listRef;
		}

		/// <summary>
		/// Replaces the entry in the array property whose id matches fieldValue's id, ignoring
		/// case. If none matches, it appends fieldValue. A replacement edits the existing array in
		/// place. When the property is null, a one-element array is created.
		/// </summary>
		internal static void SetCustomField(object obj, string valuesFieldName, object fieldValue)
		{
			object[] fields = (object[])Utils.GetProperty(obj, valuesFieldName);
			string fieldId = (string)Utils.GetProperty(fieldValue, Strings.Get(-516190211));
			int index = -1;
			if (fields != null)
			{
				index = Array.FindIndex<object>(fields,
					delegate (object o)
					{
						return ((string)Utils.GetProperty(o, Strings.Get(-516190211))).Equals(fieldId, StringComparison.OrdinalIgnoreCase);
					});
			}
			if (index != -1)
			{
				fields[index] = fieldValue;
			}
			else
			{
				ArrayList list = new ArrayList();
				if (fields != null)
				{
					list.AddRange(fields);
				}
				list.Add(fieldValue);
				// Arrays cannot grow, so a new array of the property's exact element type is
				// built; an object[] would not fit the typed property.
				Type elementType = obj.GetType().GetProperty(valuesFieldName).PropertyType.GetElementType();
				Utils.SetProperty(obj, valuesFieldName, list.ToArray(elementType));
			}
		}

		/// <summary>
		/// Turns one name/value pair into a typed search criterion on the search object. Null
		/// values add nothing. Custom fields are looked up in the record's field list and merged
		/// into the custom field list property, while standard fields are chosen by the property's
		/// declared type name.
		/// </summary>
		private void SetSearchField(WelreRio.NetSuite.Service.SearchRecord search, string fieldName, object fieldValue)
		{
			if (fieldValue == null)
			{
				return;
			}
			Type recType = search.GetType();
			if (IsCustomField(fieldName))
			{
				// Keeps the text after the first separator. With no separator IndexOf returns -1,
				// and Substring(0) keeps the whole name.
				fieldName = fieldName.Substring(fieldName.IndexOf(Strings.Get(-516170093)) + 1);
				// The custom field lookup needs the record name, which is the search type name
				// with the search suffix removed; types without that suffix are not supported.
				// A custom record search is named after the custom record type it targets.
				int endIndex = recType.Name.IndexOf(Strings.Get(-516192462));
				if (endIndex == -1)
				{
					throw new Exception(string.Format(Res.Connections.NotSupported_1P, recType.Name));
				}
				string recName = recType.Name.Substring(0, endIndex);
				// A custom record search is renamed to the composite custom record name, so that
				// GetCustomFields below reads that record type's fields.
				if (search is WelreRio.NetSuite.Service.CustomRecordSearchBasic)
				{
					string recTypeId = ((WelreRio.NetSuite.Service.CustomRecordSearchBasic)search).recType.internalId;
					recName = string.Format(Strings.Get(-516166693), Strings.Get(-516192476), Strings.Get(-516170093), Array.Find<Customization>(GetCustomizations(WelreRio.NetSuite.Service.GetCustomizationType.customRecordType),
						delegate (Customization c)
						{
							return ((WelreRio.NetSuite.Service.RecordRef)c.Reference).internalId.Equals(recTypeId);
						}).Reference.name);
				}
				// Matches the field by Name, ignoring case, and throws PropertyNotFound, naming
				// the prefixed field, when none matches.
				Field customField = Array.Find<Field>(GetCustomFields(recName),
					delegate (Field f)
					{
						return f.Name.Equals(fieldName, StringComparison.OrdinalIgnoreCase);
					});
				if (customField == null)
				{
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, Strings.Get(-516179477) + fieldName));
				}
				switch (customField.CustomType)
				{
					// A checkbox compares with a boolean and needs no operator.
					case WelreRio.NetSuite.Service.CustomizationFieldType._checkBox:
					{
						WelreRio.NetSuite.Service.SearchBooleanCustomField val = new WelreRio.NetSuite.Service.SearchBooleanCustomField();
						val.internalId = customField.InternalId;
						val.searchValueSpecified = true;
						val.searchValue = Convert.ToBoolean(fieldValue);
						fieldValue = val;
						break;
					}
					// Dates and date-times search with the on operator against the converted
					// DateTime.
					case WelreRio.NetSuite.Service.CustomizationFieldType._date:
					case WelreRio.NetSuite.Service.CustomizationFieldType._datetime:
					{
						WelreRio.NetSuite.Service.SearchDateCustomField val = new WelreRio.NetSuite.Service.SearchDateCustomField();
						val.internalId = customField.InternalId;
						val.operatorSpecified = true;
						val.@operator = WelreRio.NetSuite.Service.SearchDateFieldOperator.on;
						val.searchValueSpecified = true;
						val.searchValue = Convert.ToDateTime(fieldValue);
						fieldValue = val;
						break;
					}
					case WelreRio.NetSuite.Service.CustomizationFieldType._currency:
					case WelreRio.NetSuite.Service.CustomizationFieldType._decimalNumber:
					{
						WelreRio.NetSuite.Service.SearchDoubleCustomField val = new WelreRio.NetSuite.Service.SearchDoubleCustomField();
						val.internalId = customField.InternalId;
						val.operatorSpecified = true;
						val.@operator = WelreRio.NetSuite.Service.SearchDoubleFieldOperator.equalTo;
						val.searchValueSpecified = true;
						val.searchValue = Convert.ToDouble(fieldValue);
						fieldValue = val;
						break;
					}
					// Convert.ToInt32 throws OverflowException for values outside the int range,
					// even though the criterion is a long field.
					case WelreRio.NetSuite.Service.CustomizationFieldType._integerNumber:
					{
						WelreRio.NetSuite.Service.SearchLongCustomField val = new WelreRio.NetSuite.Service.SearchLongCustomField();
						val.internalId = customField.InternalId;
						val.operatorSpecified = true;
						val.@operator = WelreRio.NetSuite.Service.SearchLongFieldOperator.equalTo;
						val.searchValueSpecified = true;
						val.searchValue = Convert.ToInt32(fieldValue);
						fieldValue = val;
						break;
					}
					// List and multi-select fields search anyOf with a single reference parsed by
					// GetListReference, so the value must be in type/id form.
					case WelreRio.NetSuite.Service.CustomizationFieldType._listRecord:
					case WelreRio.NetSuite.Service.CustomizationFieldType._multipleSelect:
					{
						WelreRio.NetSuite.Service.SearchMultiSelectCustomField val = new WelreRio.NetSuite.Service.SearchMultiSelectCustomField();
						val.internalId = customField.InternalId;
						val.operatorSpecified = true;
						val.@operator = WelreRio.NetSuite.Service.SearchMultiSelectFieldOperator.anyOf;
						ListOrRecordRef lorRef = GetListReference(fieldValue);
						val.searchValue = new ListOrRecordRef[] { lorRef };
						fieldValue = val;
						break;
					}
					// Any other field type searches as text with the is operator.
					default:
					{
						WelreRio.NetSuite.Service.SearchStringCustomField val = new WelreRio.NetSuite.Service.SearchStringCustomField();
						val.internalId = customField.InternalId;
						val.operatorSpecified = true;
						val.@operator = WelreRio.NetSuite.Service.SearchStringFieldOperator.@is;
						val.searchValue = Convert.ToString(fieldValue);
						fieldValue = val;
						break;
					}
				}
				// Merges into the custom field list, so setting the same custom field twice
				// replaces the earlier criterion.
				SetCustomField(search, Strings.Get(-516179647), fieldValue);
			}
			else
			{
				// The declared property type name picks the criterion; a type name not handled
				// here throws UnhandledType.
				string typeName = recType.GetProperty(fieldName).PropertyType.Name;
				if (typeName == Strings.Get(-516179568))
				{
					fieldValue = new WelreRio.NetSuite.Service.SearchStringField
					{
						operatorSpecified = true,
						@operator = WelreRio.NetSuite.Service.SearchStringFieldOperator.@is,
						searchValue = Convert.ToString(fieldValue)
					};
				}
				else if (typeName == Strings.Get(-516179528))
				{
					// Long criteria use Convert.ToInt64, so the full long range is accepted.
					fieldValue = new WelreRio.NetSuite.Service.SearchLongField
					{
						operatorSpecified = true,
						@operator = WelreRio.NetSuite.Service.SearchLongFieldOperator.equalTo,
						searchValueSpecified = true,
						searchValue = Convert.ToInt64(fieldValue)
					};
				}
				else if (typeName == Strings.Get(-516179538))
				{
					fieldValue = new WelreRio.NetSuite.Service.SearchTextNumberField
					{
						operatorSpecified = true,
						@operator = WelreRio.NetSuite.Service.SearchTextNumberFieldOperator.equalTo,
						searchValue = Convert.ToString(fieldValue)
					};
				}
				else if (typeName == Strings.Get(-516179382))
				{
					fieldValue = new WelreRio.NetSuite.Service.SearchDoubleField
					{
						operatorSpecified = true,
						@operator = WelreRio.NetSuite.Service.SearchDoubleFieldOperator.equalTo,
						searchValueSpecified = true,
						searchValue = Convert.ToDouble(fieldValue)
					};
				}
				else if (typeName == Strings.Get(-516179342))
				{
					fieldValue = new WelreRio.NetSuite.Service.SearchBooleanField
					{
						searchValueSpecified = true,
						searchValue = Convert.ToBoolean(fieldValue)
					};
				}
				else if (typeName == Strings.Get(-516179427))
				{
					DateTime dtSearch = Convert.ToDateTime(fieldValue);
					fieldValue = new WelreRio.NetSuite.Service.SearchDateField
					{
						operatorSpecified = true,
						@operator = WelreRio.NetSuite.Service.SearchDateFieldOperator.on,
						searchValueSpecified = true,
						searchValue = dtSearch
					};
				}
				else if (typeName == Strings.Get(-516179453))
				{
					// A multi-select gets one RecordRef whose internal id is the value's text,
					// searched anyOf.
					WelreRio.NetSuite.Service.SearchMultiSelectField val = new WelreRio.NetSuite.Service.SearchMultiSelectField();
					val.operatorSpecified = true;
					val.@operator = WelreRio.NetSuite.Service.SearchMultiSelectFieldOperator.anyOf;
					RecordRef rRef = new RecordRef();
					rRef.internalId = Convert.ToString(fieldValue);
					val.searchValue = new RecordRef[] { rRef };
					fieldValue = val;
				}
				else if (typeName == Strings.Get(-516179410))
				{
					// An enum multi-select gets the value's text as its single choice.
					WelreRio.NetSuite.Service.SearchEnumMultiSelectField val = new WelreRio.NetSuite.Service.SearchEnumMultiSelectField();
					val.operatorSpecified = true;
					val.@operator = WelreRio.NetSuite.Service.SearchEnumMultiSelectFieldOperator.anyOf;
					val.searchValue = new string[] { Convert.ToString(fieldValue) };
					fieldValue = val;
				}
				else
				{
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, typeName));
				}
				// Replaces any criterion already set on this property.
				Utils.SetProperty(search, fieldName, fieldValue);
			}
		}

		/// <summary>
		/// Returns the proxy type's name. For a custom record it returns the composite form, built
		/// from the type name, the separator and the name of the record type reference read from
		/// the object, which matches the entries GetRecordList adds.
		/// </summary>
		internal static string GetRecordName(object recObj)
		{
			string retVal = recObj.GetType().Name;

			// For custom records
			if (retVal == Strings.Get(-516192476))
			{
				RecordRef recRef = (RecordRef)Utils.GetProperty(recObj, Strings.Get(-516179263));
				retVal = string.Format(Strings.Get(-516166693), retVal, Strings.Get(-516170093), recRef.name);
			}

			return retVal;
		}

		/// <summary>
		/// Follows the XmlSerializer convention where a member has a companion Specified flag. When
		/// there is no such flag, the value is treated as always present, and otherwise the flag's
		/// value is returned.
		/// </summary>
		internal static bool IsValueSpecified(object obj, string valueName)
		{
			PropertyInfo prop = obj.GetType().GetProperty(valueName + Strings.Get(-516190166));
			if (prop == null) // required property
			{
				return true;
			}
			return (bool)prop.GetValue(obj, null);
		}

		/// <summary>
		/// A culture-sensitive prefix test on the name; SetSearchField strips this prefix through
		/// the separator.
		/// </summary>
		internal static bool IsCustomField(string val)
		{
			return val.StartsWith(Strings.Get(-516179477));
		}

		/// <summary>
		/// Owns the HMAC used to sign requests and disposes it together with the proxy.
		/// </summary>
		private class NetSuiteServiceEx : WelreRio.NetSuite.Service.NetSuiteService
		{
			System.Security.Cryptography.HMAC m_signature;

			public NetSuiteServiceEx()
			{
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					SetSignatureGenerator(null);
				}
				base.Dispose(disposing);
			}

			/// <summary>
			/// Disposes the previous HMAC before replacing it; passing null just releases the
			/// current one.
			/// </summary>
			public void SetSignatureGenerator(System.Security.Cryptography.HMAC sig)
			{
				if (m_signature != null)
				{
					m_signature.Dispose();
					m_signature = null;
				}
				m_signature = sig;
			}

			/// <summary>
			/// Re-signs the passport before each request is built, so every call carries a new
			/// nonce and timestamp.
			/// </summary>
			protected override System.Net.WebRequest GetWebRequest(Uri uri)
			{
				if (tokenPassport != null)
				{
					AuthenticateTokenPassportHMACSHA256();
				}
				return base.GetWebRequest(uri);
			}

			/// <summary>
			/// The nonce is 4 random bytes masked to a non-negative int; for example, bytes reading
			/// as -5 become 2147483643. The account, consumer key, token, nonce and timestamp are
			/// formatted into one string, hashed with the keyed HMAC over UTF-8 bytes, and stored
			/// in Base64 as the signature value.
			/// </summary>
			private void AuthenticateTokenPassportHMACSHA256()
			{
				byte[] nonceBytes = new byte[4];
				using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
				{
					rng.GetBytes(nonceBytes);
				}
				tokenPassport.nonce = (BitConverter.ToInt32(nonceBytes, 0) & int.MaxValue).ToString();
				tokenPassport.timestamp = (long)DateTime.Now.ToUnixTimeSeconds();

				string baseStr = string.Format(Strings.Get(-516194086), new object[]
				{
					tokenPassport.account,
					tokenPassport.consumerKey,
					tokenPassport.token,
					tokenPassport.nonce,
					tokenPassport.timestamp
				});
				byte[] hash = m_signature.ComputeHash(Encoding.UTF8.GetBytes(baseStr));
				tokenPassport.signature.Value = Convert.ToBase64String(hash);
			}
		}

		/// <summary>
		/// Wraps each signed request in GzipWebRequest and enables decompression of responses.
		/// </summary>
		private sealed class GzipService: NetSuiteServiceEx
		{
			public GzipService()
			{
				this.EnableDecompression = true;
			}

			protected override System.Net.WebRequest GetWebRequest(Uri uri)
			{
				// The base call runs first, so the request is signed before it is wrapped.
				return new WelreRio.SqlServer.SSIS.GzipWebRequest(base.GetWebRequest(uri));
			}
		}
	}
}
