/*
 * Opens a bound LDAP connection from host, port, credential and session settings, then reads the
 * directory schema once and caches it as a table of objects, each with its attribute list. Connect
 * creates and binds the connection, then calls ListObjects over it. ListObjects queries the root
 * entry and may collect auxiliary-class pairs. It then parses attribute and class definitions out
 * of tagged text values and merges inherited and auxiliary attributes into each object.
 * GetObjectList and GetObject read that cache and throw until Connect succeeds, and Search falls
 * back to the schema path that ListObjects records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.DirectoryServices.Protocols;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.Ldap
{
	internal sealed class Connection : BaseConnection, IConnection
	{
		/// <summary>
		/// These values are field defaults, and SetConnectionOptions also reads them as "not given"
		/// markers.
		/// </summary>
		public static class Consts
		{
			public const int DefaultServerTimeout = 100;
			public const int DefaultServerPort = 389;
			public const int DefaultProtocolVersion = 3;
			public const string KeyColumn = "distinguishedName";
		}

		#region variables

		/// <summary>
		/// Text that SetConnectionOptions parses; the ConnectionString getter overwrites it with
		/// the full settings text plus the password.
		/// </summary>
		internal string				m_connectionString	= string.Empty;
		private bool				mUseSSL				= false;
		private LdapConnection		mLdapConnection;
		/// <summary>
		/// Schema cache keyed by object name. ListObjects builds it, and it is null while
		/// disconnected.
		/// </summary>
		private Hashtable			mObjects;

		private string				mServerHost			= string.Empty;
		private int					mServerPort			= Consts.DefaultServerPort;
		private string				mServerUser			= string.Empty;
		private string				mServerPassword		= string.Empty;
		/// <summary>
		/// In seconds: CreateLdapConnection passes it through TimeSpan.FromSeconds, so the default
		/// 100 gives a 100-second timeout.
		/// </summary>
		private int					mServerTimeout		= Consts.DefaultServerTimeout;
		private LdapConnectionManager.AuthenticationTypes
									mAuthenticationType	= LdapConnectionManager.AuthenticationTypes.Negotiate;
		private int					mProtocolVersion	= Consts.DefaultProtocolVersion;

		private bool				mKerberosSealing		= true;
		private bool				mKerberosSigning		= true;

		/// <summary>
		/// Set to schemaNamingContext only when the root entry lacks the listed capability. Search
		/// uses it as the base when a request has no DistinguishedName.
		/// </summary>
		private string				mConfigurationPath		= string.Empty;

		#endregion

		#region constructor

		public Connection()
		{
		}

		#endregion

		#region implement IConnection

		/// <summary>
		/// Under the lock, a second call returns the existing connection without rebinding or
		/// rereading the schema. The connection is assigned before ListObjects because the schema
		/// queries go through mLdapConnection.
		/// </summary>
		public override object Connect()
		{
			lock(this)
			{
				if(!IsConnected())
				{
					mLdapConnection	= CreateLdapConnection();
					try
					{
						mObjects		= ListObjects();
					}
					catch
					{
						// Releases the bound connection and clears the cache so IsConnected is
						// false again and a later Connect starts over; the original exception is
						// then rethrown.
						Dispose();
						throw;
					}
				}
				return mLdapConnection;
			}
		}

		/// <summary>
		/// Does nothing when not connected. Clearing mConfigurationPath and mObjects makes the next
		/// Connect reread the schema.
		/// </summary>
		public override void Dispose()
		{
			lock(this)
			{
				if(IsConnected())
				{
					mLdapConnection.Dispose();
					mLdapConnection = null;
					mConfigurationPath = string.Empty;
					mObjects = null;
				}
			}
		}

		public bool IsConnected()
		{
			return null != mLdapConnection;
		}

		public string[] GetObjectList()
		{
			CheckConnection();
			// The names come from Hashtable keys, so their order is unspecified.
			return (string[])new ArrayList(mObjects.Keys).ToArray(typeof(string));
		}

		public IObject GetObject(string objectName)
		{
			CheckConnection();
			// The Hashtable indexer yields null for a name not in the cache.
			return (IObject)mObjects[objectName];
		}

		public IEnumerable SearchPaged(object searchRequest, int pageSize)
		{
			// Search is an iterator, so no request is sent until the caller enumerates the result.
			// The cast throws InvalidCastException for anything but a SearchRequest.
			return Search((SearchRequest)searchRequest, pageSize);
		}

		public string ServerHost
		{
			get
			{
				return mServerHost;
			}
			set
			{
				mServerHost	= value;
			}
		}

		public int ServerPort
		{
			get
			{
				return mServerPort;
			}
			set
			{
				mServerPort	= value;
			}
		}

		public string ServerUser
		{
			get
			{
				return mServerUser;
			}
			set
			{
				mServerUser	= value;
			}
		}

		public string ServerPassword
		{
			get
			{
				return mServerPassword;
			}
			set
			{
				mServerPassword	= value;
			}
		}

		public int ServerTimeout
		{
			get
			{
				return mServerTimeout;
			}
			set
			{
				mServerTimeout = value;
			}
		}

		int IConnection.AuthenticationType
		{
			get
			{
				return (int)AuthenticationType;
			}
			set
			{
				// The cast takes any int without checking it against the enum's defined values.
				AuthenticationType = (LdapConnectionManager.AuthenticationTypes)value;
			}
		}

		public int ProtocolVersion
		{
			get
			{
				return mProtocolVersion;
			}
			set
			{
				mProtocolVersion = value;
			}
		}

		public bool UseSSL
		{
			get
			{
				return mUseSSL;
			}
			set
			{
				mUseSSL = value;
			}
		}

		public bool KerberosSealing
		{
			get
			{
				return mKerberosSealing;
			}
			set
			{
				mKerberosSealing = value;
			}
		}

		public bool KerberosSigning
		{
			get
			{
				return mKerberosSigning;
			}
			set
			{
				mKerberosSigning = value;
			}
		}

		public string ConnectionString
		{
			get
			{
				// ServerTimeout and the password are left out of the returned text. For host dc1
				// on the default port, the text starts
				// "ServerHost=dc1;ServerPort=389;ServerUser=;AuthenticationType=Negotiate;".
				string connectionString =
											 "ServerHost=" + ServerHost
											+ ";ServerPort=" + ServerPort
											+ ";ServerUser=" + ServerUser + ";";
				connectionString		+= "AuthenticationType=" + AuthenticationType + ";";
				connectionString		+=	  "RetainSameConnection=" + RetainSameConnection.ToString()
											+ ";ProtocolVersion=" + ProtocolVersion
											+ ";UseSSL=" + UseSSL.ToString()
											+ ";KerberosSealing=" + KerberosSealing.ToString()
											+ ";KerberosSigning=" + KerberosSigning.ToString() + ";";
				// The stored copy gets the password appended, so it holds more than the getter
				// returns.
				m_connectionString		= connectionString + "ServerPassword=" + ServerPassword + ";";
				return connectionString;
			}
			set
			{
				m_connectionString	= value;
				// Null is stored as empty, so SetConnectionOptions takes its explicit-argument
				// branch.
				if(null == m_connectionString)
					m_connectionString	= string.Empty;
				// With non-empty text, every setting is reread from it. With empty text, each
				// default argument counts as "not given", so no property changes.
				SetConnectionOptions(
									  string.Empty
									, Consts.DefaultServerPort
									, string.Empty
									, string.Empty
									, Consts.DefaultServerTimeout
									, true
									, LdapConnectionManager.AuthenticationTypes.Negotiate
									, Consts.DefaultProtocolVersion
									, false
									, true
									, true
									);
			}
		}

		public LdapConnectionManager.AuthenticationTypes AuthenticationType
		{
			get
			{
				return mAuthenticationType;
			}
			set
			{
				mAuthenticationType = value;
			}
		}

		#endregion

		#region private methods

		/// <summary>
		/// Has two modes. If m_connectionString is non-empty, each key is read from it, with the
		/// current property as the fallback. Otherwise each argument replaces its property only
		/// when it differs from its "not given" value. Those values are empty strings, the Consts
		/// defaults, Negotiate, true for RetainSameConnection and both Kerberos flags, and false
		/// for UseSSL. Because of this, an argument cannot reset a property to its default: passing
		/// serverPort 389 while ServerPort is 636 keeps 636.
		/// </summary>
		private void SetConnectionOptions(
										  string								serverHost
										, int									serverPort
										, string								serverUser
										, string								serverPassword
										, int									serverTimeout
										, bool									retainSameConnection
										, LdapConnectionManager.AuthenticationTypes authenticationType
										, int									protocolVersion
										, bool									useSSL
										, bool									kerberosSealing
										, bool									kerberosSigning
										)
		{
			if(!string.IsNullOrEmpty(m_connectionString))
			{
				ServerHost = Utils.GetParameter(m_connectionString, "ServerHost", ServerHost);
				// Convert.ToInt32 throws FormatException when the text for a numeric key is not a
				// number.
				ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerPort", ServerPort));
				ServerUser = Utils.GetParameter(m_connectionString, "ServerUser", ServerUser);
				ServerPassword = Utils.GetParameter(m_connectionString, "ServerPassword", ServerPassword);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));
				// Enum.Parse needs an enum member name, such as Negotiate; any other text throws
				// ArgumentException.
				AuthenticationType = (LdapConnectionManager.AuthenticationTypes)Enum.Parse(typeof(LdapConnectionManager.AuthenticationTypes), Utils.GetParameter(m_connectionString, "AuthenticationType", AuthenticationType));
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
				ProtocolVersion = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProtocolVersion", ProtocolVersion));
				UseSSL = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "UseSSL", UseSSL));
				KerberosSealing = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "KerberosSealing", KerberosSealing));
				KerberosSigning = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "KerberosSigning", KerberosSigning));
			}
			else
			{
				ServerHost			= string.IsNullOrEmpty(serverHost) ? ServerHost : serverHost;
				ServerPort			= serverPort == Consts.DefaultServerPort ? ServerPort : serverPort;
				ServerUser			= string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
				ServerPassword		= string.IsNullOrEmpty(serverPassword) ? ServerPassword : serverPassword;
				ServerTimeout		= serverTimeout == Consts.DefaultServerTimeout ? ServerTimeout : serverTimeout;
				AuthenticationType	= authenticationType == LdapConnectionManager.AuthenticationTypes.Negotiate ? AuthenticationType : authenticationType;
				// Only a false argument can change RetainSameConnection and the Kerberos flags,
				// and only true can change UseSSL.
				RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
				ProtocolVersion		= protocolVersion == Consts.DefaultProtocolVersion ? ProtocolVersion : protocolVersion;
				UseSSL				= !useSSL ? UseSSL : useSSL;
				KerberosSealing		= kerberosSealing ? KerberosSealing : kerberosSealing;
				KerberosSigning		= kerberosSigning ? KerberosSigning : kerberosSigning;
			}
		}

		private bool LdapConnectionOnQueryClientCertificate(ref string destinationHost)
		{
			return true;
		}

		/// <summary>
		/// Builds the connection from the current properties and binds it. An empty host is passed
		/// to LdapDirectoryIdentifier as null, and without a user the credential stays null.
		/// </summary>
		private LdapConnection CreateLdapConnection()
		{
			string hostname = ServerHost;
			if(string.IsNullOrEmpty(hostname))
				hostname = null;
			NetworkCredential credential	= null;
			if(!string.IsNullOrEmpty(ServerUser))
			{
				string userName		= ServerUser;
				// userName is passed by ref so the helper can rewrite it; the domain it returns
				// goes to NetworkCredential.
				string domain		= Utils.GetDomainFromUser(ref userName);
				credential = new NetworkCredential(userName, ServerPassword, domain);
			}
			// AuthenticationType is cast straight to AuthType, so the two enums need matching
			// numeric values. The server certificate check is CheckServerCertificate.
			LdapConnection ldapConnection = new LdapConnection(new LdapDirectoryIdentifier(hostname, ServerPort), credential, (AuthType)AuthenticationType)
																		  {
																			  Timeout = TimeSpan.FromSeconds(ServerTimeout),
																			  SessionOptions =
																								   {
																									   VerifyServerCertificate = CheckServerCertificate,
																									   ProtocolVersion = ProtocolVersion,
																									   SecureSocketLayer = UseSSL,
																									   Sealing = KerberosSealing,
																									   Signing = KerberosSigning
																								   }
																		  };
			// If Bind throws, Connect's assignment never happens and IsConnected stays false.
			ldapConnection.Bind();
			return ldapConnection;
		}

		private void CheckConnection()
		{
			if(!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);
		}

		/// <summary>
		/// Returns true when the certificate verifies. Otherwise it opens the certificate dialog,
		/// verifies again, and throws SecurityException if that also fails, so it never returns
		/// false.
		/// </summary>
		private bool CheckServerCertificate(LdapConnection connection, X509Certificate certificate)
		{
			X509Certificate2 x509Certificate2 = new X509Certificate2(certificate);
			if(!x509Certificate2.Verify())
			{
				X509Certificate2UI.DisplayCertificate(x509Certificate2);
				if(!x509Certificate2.Verify())
					throw new System.Security.SecurityException("Certificate verification failed.");
			}
			return true;
		}

		/// <summary>
		/// Modifies the request it is given. A request without a base gets either the PhantomRoot
		/// search option or mConfigurationPath as its DistinguishedName, and a paging control is
		/// added. Each loop sends one page, yields its entries, and copies the server's cookie into
		/// the request control; an empty cookie ends the loop. With 1200 matches and page size 500,
		/// it sends three requests, yielding 500, 500 and 200 entries.
		/// </summary>
		private IEnumerable<SearchResultEntry> Search(SearchRequest searchRequest, int pageSize)
		{
			if(string.IsNullOrEmpty(searchRequest.DistinguishedName))
				if(string.IsNullOrEmpty(mConfigurationPath))
				{
					SearchOptionsControl optionsControl = new SearchOptionsControl(System.DirectoryServices.Protocols.SearchOption.PhantomRoot);
					searchRequest.Controls.Add(optionsControl);
				}
				else
					searchRequest.DistinguishedName = mConfigurationPath;
			PageResultRequestControl pageControl = new PageResultRequestControl(pageSize);
			searchRequest.Controls.Add(pageControl);
			while(true)
			{
				SearchResponse response = (SearchResponse)mLdapConnection.SendRequest(searchRequest);
				foreach(SearchResultEntry entry in response.Entries)
					yield return entry;

				foreach(DirectoryControl control in response.Controls)
				{
					if(!(control is PageResultResponseControl))
						continue;
					pageControl.Cookie = ((PageResultResponseControl)control).Cookie;
					break;
				}
				if(0 == pageControl.Cookie.Length)
					break;
			}
		}

		/// <summary>
		/// Uses a page size of 500.
		/// </summary>
		private IEnumerable<SearchResultEntry> Search(SearchRequest searchRequest)
		{
			return Search(searchRequest, 500);
		}

		private Hashtable ListObjects()
		{
			SearchRequest		searchRequest	= null;

			// query schema naming context
			searchRequest		= new SearchRequest(null
																, "(objectClass=*)"
																, SearchScope.Base
																, "namingContexts"
																, "schemaNamingContext"
																, "supportedCapabilities"
																);

			// A base search with a null DN reads the root entry, and Entries[0] is that single
			// result.
			SearchResultEntry entry			= ((SearchResponse)mLdapConnection.SendRequest(searchRequest)).Entries[0];

			// Only the first namingContexts value is used; it becomes the base for the later
			// queries and the auxiliary-class lookup.
			string rootDSE					= Convert.ToString(entry.Attributes["namingContexts"][0]);
			// True when supportedCapabilities contains this exact OID string.
			bool useExtendetSchema = Array.Exists(entry.Attributes["supportedCapabilities"].GetValues(typeof(string)), delegate(object o) { return o.Equals("1.2.840.113556.1.4.1670"); });
			if (!useExtendetSchema)
			{
				mConfigurationPath = Convert.ToString(entry.Attributes["schemaNamingContext"][0]);
			}
			NameValueCollection adAuxiliaryClasses = new NameValueCollection();
			if (useExtendetSchema)
			{
				try
				{
					// A path without "CN=Configuration", an absent attribute or a failed search
					// all land in the catch, which adds the user→top and computer→top pairs
					// instead.
					adAuxiliaryClasses = ReadAuxiliaryClasses(rootDSE);
				}
				catch (Exception)
				{
					adAuxiliaryClasses.Add("user", "top");
					adAuxiliaryClasses.Add("computer", "top");
				}
			}

			searchRequest		= new SearchRequest(rootDSE
																, "(objectClass=*)"
		                                                        , SearchScope.Base
																, "subschemaSubentry"
																, "hasMasterNCs"
																);
			// Base scope on the naming context returns at most one entry, so FirstOrDefault is
			// null only when the search finds nothing.
			SearchResultEntry subschemaSubentryEntry	= Search(searchRequest).FirstOrDefault();
			if(subschemaSubentryEntry == null)
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, "subschemaSubentry"));
			DirectoryAttribute hasMasterNCs = subschemaSubentryEntry.Attributes["hasMasterNCs"];
			if(hasMasterNCs == null)
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, "hasMasterNCs"));

			// The hasMasterNCs values are parsed as attribute definitions here, and the
			// subschemaSubentry values as class definitions below.
			Hashtable	adAttributes	= ReadAttributeSchema(hasMasterNCs);

			DirectoryAttribute	subschemaSubentry	= subschemaSubentryEntry.Attributes["subschemaSubentry"];
			if(null == subschemaSubentry)
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, "subschemaSubentry"));

			Hashtable adObjects = ReadObjectSchema(subschemaSubentry, adAttributes);
			// Each key names a class, and each of its values names a class whose attributes are
			// added to it. Attributes already present by name are kept, so for user→top, a top
			// attribute named like one of user's adds nothing. Pairs whose class is missing from
			// the cache are skipped. Rebuilding from the dictionary can reorder the attribute
			// array.
			foreach(string auxiliaryClasses in adAuxiliaryClasses.Keys)
			{
				foreach(string auxClass in adAuxiliaryClasses.GetValues(auxiliaryClasses))
				{
					if (adObjects.ContainsKey(auxiliaryClasses) && adObjects.ContainsKey(auxClass))
					{
						LdapObject		ldapObject	= adObjects[auxiliaryClasses] as LdapObject;
						LdapObject		ldapAux		= adObjects[auxClass] as LdapObject;

						Dictionary<string, IAttribute> attributeList = ldapObject.Attributes.ToDictionary(p => p.Name);
						foreach (IAttribute attr in ldapAux.Attributes)
						{
							if (!attributeList.ContainsKey(attr.Name))
							{
								attributeList[attr.Name] = attr;
							}
						}
						ldapObject.Attributes = attributeList.Values.ToArray();
					}
				}
			}
			return adObjects;
		}

		/// <summary>
		/// Each value has its tags removed and is split on "; ". Tokens are compared in upper case.
		/// The token after the first PRESENTATIONADDRESS gives the name, RANGE lowers Length to
		/// 250, and "R-ISDEFUNCT: TRUE" sets ReadOnly. For "&lt;i&gt;PRESENTATIONADDRESS; 'cn';
		/// RANGE" this gives name cn with Length 250.
		/// </summary>
		private Hashtable ReadAttributeSchema(DirectoryAttribute attributeSchema)
		{
			Hashtable attributes = new Hashtable();
			for(int i = 0, count = attributeSchema.Count; i < count; i++)
			{
				string[]			array		= RemoveTags(Convert.ToString(attributeSchema[i])).Split(new string[] { "; " }, StringSplitOptions.RemoveEmptyEntries);
				LdapAttribute	ldapAttribute	= new LdapAttribute();
				for(int j = 0, j_count = array.Length; j < j_count; j++)
				{
					string name = array[j].ToUpper();
					if("PRESENTATIONADDRESS" == name)
					{
						if(string.IsNullOrEmpty(ldapAttribute.Name))
						{
							j++;
							ldapAttribute.Name = ReadString(array, ref j);
						}
					}
					else if("RANGE" == name)
					{
						ldapAttribute.Length = 250;
					}
					else if("R-ISDEFUNCT: TRUE" == name)
					{
						ldapAttribute.ReadOnly = true;
					}
				}
				// A later definition with the same name replaces an earlier one. A definition that
				// never yields a name has a null key, which makes the Hashtable setter throw
				// ArgumentNullException.
				attributes[ldapAttribute.Name] = ldapAttribute;
			}
			return attributes;
		}

		private NameValueCollection ReadAuxiliaryClasses(string configurationPath)
		{
			var adAuxiliaryClasses = new NameValueCollection();
			// IndexOf returns -1 when "CN=Configuration" is absent, which makes Substring throw
			// ArgumentOutOfRangeException.
			string cn = configurationPath.Substring(configurationPath.IndexOf("CN=Configuration"));
			var searchRequest = new SearchRequest($"CN=Aggregate,CN=Schema,{cn}", "(objectClass=classSchema)", SearchScope.OneLevel, new string[] { "possSuperiors", "lDAPDisplayName", "classDisplayName" });

			foreach (SearchResultEntry entry in Search(searchRequest))
			{
				DirectoryAttribute possSuperiors = entry.Attributes["possSuperiors"];
				DirectoryAttribute lDAPDisplayName = entry.Attributes["lDAPDisplayName"];
				DirectoryAttribute classDisplayName = entry.Attributes["classDisplayName"];
				// Both display names are added under the same possSuperiors key.
				ReadAuxiliaryClasses(possSuperiors, lDAPDisplayName, ref adAuxiliaryClasses);
				ReadAuxiliaryClasses(possSuperiors, classDisplayName, ref adAuxiliaryClasses);
			}
			return adAuxiliaryClasses;
		}

		/// <summary>
		/// Parses class definitions in the same token format as ReadAttributeSchema. The token
		/// after "S: CLSID" becomes Parent, and the one after PRESENTATIONADDRESS becomes Name.
		/// POSSSUPERIORS and MAYCONTAIN each add attribute references to coll. Only the trigger
		/// tokens are uppercased; the following tokens are used as they are.
		/// </summary>
		private Hashtable ReadObjectSchema(DirectoryAttribute objectClassCategory, Hashtable adAttributes)
		{
			Hashtable adObjects = Utils.CreateCaseInsensitiveHashtable(true);
			Hashtable attributes = new Hashtable();
			for (int i = objectClassCategory.Count, iIndex = 0; iIndex < i; iIndex++)
			{
				string[] array = RemoveTags(Convert.ToString(objectClassCategory[iIndex])).Split(new string[] { "; " }, StringSplitOptions.RemoveEmptyEntries);
				LdapObject ldapObj = new LdapObject(mLdapConnection);
				Hashtable coll = new Hashtable();
				for (int j = array.Length, jIndex = 0; jIndex < j; jIndex++)
				{
					string key = array[jIndex].ToUpper();
					if ("S: CLSID" == key)
					{
						jIndex++;
						ldapObj.Parent = (array[jIndex]);
					}
					else if ("PRESENTATIONADDRESS" == key)
					{
						jIndex++;
						ldapObj.Name = ReadString(array, ref jIndex);
					}
					else if ("POSSSUPERIORS" == key)
					{
						jIndex++;
						// ReadAttributes returns the index of the last token it consumed, and the
						// loop's increment then moves past it.
						jIndex = ReadAttributes(coll, array, jIndex, adAttributes);
					}
					else if ("MAYCONTAIN" == key)
					{
						jIndex++;
						jIndex = ReadAttributes(coll, array, jIndex, adAttributes);
					}
				}
				// A class that gathered no attributes is left out of the cache entirely.
				if (0 == coll.Count)
					continue;

				adObjects[ldapObj.Name] = ldapObj;
				attributes[ldapObj.Name] = coll;
			}
			// Parents are resolved before their children. An object already resolved through a
			// child has lost its table and returns at once.
			foreach (DictionaryEntry entry in adObjects)
				ResolveObject((LdapObject)entry.Value, adObjects, attributes);
			return adObjects;
		}

		/// <summary>
		/// Adds every value of auxProperties, read as bytes and decoded as ASCII, under the first
		/// possSuperiors value. A null auxType makes auxType[0] throw, and ListObjects's catch
		/// handles that.
		/// </summary>
		private static void ReadAuxiliaryClasses(DirectoryAttribute auxType, DirectoryAttribute auxProperties, ref NameValueCollection adAuxiliaryClasses)
		{
			if (auxProperties == null) return;

			foreach (byte[] superiors in auxProperties)
			{
				adAuxiliaryClasses.Add((string) auxType[0], Encoding.ASCII.GetString(superiors));
			}
		}

		/// <summary>
		/// A token starting with "PropList(" opens a list read up to "PropListEnd". Each token in
		/// it is trimmed of '(' and '$', and empty results are dropped; otherwise only the single
		/// token is taken. A name with no parsed definition gets a fresh LdapAttribute with default
		/// Length 1000. For a single token "cn" at index 4, it adds cn and returns 4.
		/// </summary>
		private int ReadAttributes(Hashtable attributeCollection, string[] array, int index, Hashtable attributes)
		{
			int i = index;
			ArrayList refList = new ArrayList();
			if (array[i].StartsWith("PropList("))
			{
				//object attributes are sets of attributes
				//collect all the set's attributes
				for (; array[i] != "PropListEnd"; i++)
				{
					string attr = array[i].Trim(new Char[] { '(', '$' });
					if(!string.IsNullOrEmpty(attr))
						refList.Add(attr);
				}
			}
			else
			{
				refList.Add(array[i]);
			}
			foreach (string refName in refList)
			{
				LdapAttribute ldapAttribute = (LdapAttribute)attributes[refName];
				if (ldapAttribute == null)
				{
					ldapAttribute = new LdapAttribute();
					ldapAttribute.Name = refName;
				}
				attributeCollection[ldapAttribute.Name] = ldapAttribute;
			}
			return i;
		}

		/// <summary>
		/// Resolves inheritance recursively. For A with parent B and B with parent C, C's
		/// attributes go into B first, then B's (now including C's) into A. Parent attributes
		/// overwrite same-named ones in the child's table. The table is removed at the end, so each
		/// object is built once.
		/// </summary>
		private void ResolveObject(LdapObject ldapObject, Hashtable objects, Hashtable objectsAttributes)
		{
			Hashtable objectAttributes = (Hashtable)objectsAttributes[ldapObject.Name];
			if(null == objectAttributes)
				return;
			if(!string.IsNullOrEmpty(ldapObject.Parent) && objects.Contains(ldapObject.Parent)
				&& !string.Equals(ldapObject.Parent, ldapObject.Name, StringComparison.OrdinalIgnoreCase))
			{
				LdapObject parentObject = (LdapObject)objects[ldapObject.Parent];
				ResolveObject(parentObject, objects, objectsAttributes);
				foreach(LdapAttribute parentAttribute in parentObject.Attributes)
					objectAttributes[parentAttribute.Name] = parentAttribute;
			}
			ldapObject.Attributes = (LdapAttribute[]) new ArrayList(objectAttributes.Values).ToArray(typeof(LdapAttribute));
			objectsAttributes.Remove(ldapObject.Name);
		}

		/// <summary>
		/// Strips the first and last character, so "'user'" gives user. When the token is
		/// "PropList(", it takes the following token instead and advances index to "PropListEnd". A
		/// token shorter than two characters makes Substring throw ArgumentOutOfRangeException.
		/// </summary>
		private string ReadString(string[] array, ref int index)
		{
			string str = array[index];
			if("PropList(" == str)
			{
				index++;
				str = array[index];
				while(array[index] != "PropListEnd")
					index++;
			}
			return str.Substring(1, str.Length - 2);
		}

		private string RemoveTags(string value)
		{
			// Deletes every <...> span, so "<b>cn</b>" becomes cn.
			return Regex.Replace(value, @"(?is)<[^>]*>", string.Empty);
		}

		#endregion
	}
}
