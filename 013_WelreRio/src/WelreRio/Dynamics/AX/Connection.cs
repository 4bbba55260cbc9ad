/*
 * Loads a connector assembly at run time and drives it entirely through reflection, calling its
 * members by name. Axapta creates the session object from that assembly and forwards logon,
 * transaction, statement and static-call requests to it. AxaptaObject and AxaptaRecord wrap the
 * objects those calls return, and each caches the MethodInfo and PropertyInfo it needs when it is
 * constructed. Connection holds the settings and opens one Axapta session on demand under a lock.
 * It then builds a case-insensitive table cache and field lists by querying dictionary objects
 * through that session. Connect must be called before GetTables, GetTableFields or GetTableId,
 * which throw otherwise.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Net;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Dynamics.AX
{
	#region Axapta
	/// <summary>
	/// Summary description for AX2009.
	/// </summary>
	public class Axapta : IDisposable
	{
		/// <summary>
		/// Chains to the Assembly constructor so that the object type is resolved from the wrapped
		/// object's own assembly, then replaces the instance that constructor created with the
		/// given wrapped object.
		/// </summary>
		public Axapta(IDisposable wrapped) : this (wrapped.GetType().Assembly)
		{
			m_wrapped = wrapped;
		}

		/// <summary>
		/// Resolves the session type from asm by name and invokes its public parameterless
		/// constructor. It also keeps the type that ExecuteStmt uses to build its typed argument
		/// array; if either lookup finds nothing, GetType returns null and the call that follows
		/// throws.
		/// </summary>
		public Axapta(Assembly asm)
		{
            ConstructorInfo ctor = asm.GetType(af.S.A.bme(-516175616)).GetConstructor(new Type[]{});
            m_wrapped = (IDisposable)ctor.Invoke(new object[] { });
            m_AxaptaObjectType = asm.GetType(af.S.A.bme(-516175401));
		}

		#region IDisposable Members
		/// <summary>
		/// Nulls the reference after disposing it, so a second call does nothing. Any CallMethod
		/// made after that throws, because m_wrapped is null.
		/// </summary>
		public void Dispose()
		{
			if(m_wrapped != null)
			{
				m_wrapped.Dispose();
				m_wrapped = null;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// The arguments are passed positionally, so their order must match the target's logon
		/// signature; bcProxyCredentials may be null.
		/// </summary>
		public void LogonAs(string user, string domain, NetworkCredential bcProxyCredentials, string company, string language, string objectServer, string configuration)
		{
            CallMethod(af.S.A.bme(-516175472), new object[] { user/*userName*/, domain, bcProxyCredentials/*bcProxyCredentials*/, company/*company*/, language/*language*/, objectServer/*objectServer*/, configuration/*configurationName*/});
		}

        /// <summary>
        /// paramList is passed as a single object[] argument after the class name and is not spread
        /// out. The result is wrapped, so the caller owns its disposal, as the using blocks in
        /// Connection show.
        /// </summary>
        public AxaptaObject CreateAxaptaObject(string className, params object[] paramList)
		{
            return new AxaptaObject((IDisposable)CallMethod(af.S.A.bme(-516175474), new object[] { className, paramList }));
		}

		public AxaptaRecord CreateAxaptaRecord(string recordName)
		{            
            // Works like CreateAxaptaObject, but the result is wrapped in an AxaptaRecord, whose
            // constructor caches the field, Next, Found, statement and Call members.
            return new AxaptaRecord((IDisposable)CallMethod(af.S.A.bme(-516175447), new object[] { recordName }));
		}

		/// <summary>
		/// The target takes a typed array of the session's object type rather than object[], so
		/// each record's Wrapped value is copied into an Array created with m_AxaptaObjectType. For
		/// example, two records give a length-2 array holding their wrapped objects at 0 and 1; no
		/// records give an empty typed array.
		/// </summary>
		public void ExecuteStmt(string statement, params AxaptaRecord[] paramList)
		{
            int length = paramList.Length;
            Array values = Array.CreateInstance(m_AxaptaObjectType, paramList.Length); 
			for(int i = 0; i < length; i++)
			{
				values.SetValue(paramList[i].Wrapped, i);
			}
            CallMethod(af.S.A.bme(-516175280), new object[] { statement/*_stmt*/, values/*_args*/});
		}

		/// <summary>
		/// TTSBegin, TTSCommit and TTSAbort take no arguments. Pairing a begin with a commit or an
		/// abort is left to the caller.
		/// </summary>
		public void TTSBegin()
		{
            CallMethod(af.S.A.bme(-516175294), new object[0]{});
		}

		public void TTSCommit()
		{
            CallMethod(af.S.A.bme(-516175245), new object[0] {});
		}

		public void TTSAbort()
		{
            CallMethod(af.S.A.bme(-516175261), new object[0] {});
		}

		/// <summary>
		/// Flattens the call into one array: [className, methodName, p0, p1, ...]. For example,
		/// ("A", "m", 1, 2) gives a 4-element array, while a null or empty paramList gives just the
		/// two names.
		/// </summary>
		public object CallStaticClassMethod(string className, string methodName, params object[] paramList)
		{
            object[] parms = new object[] { className, methodName };
            if (paramList != null && paramList.Length> 0)
            {
                parms = new object[2 + paramList.Length];
                parms[0] = className;
                parms[1] = methodName;
                paramList.CopyTo(parms, 2);
            }

            return CallMethod(af.S.A.bme(-516175344), parms);
        }

		/// <summary>
		/// Uses the same flattening as CallStaticClassMethod, with the record name first.
		/// </summary>
		public object CallStaticRecordMethod(string recordName, string methodName, params object[] paramList)
		{
            object[] parms = new object[] { recordName, methodName };
            
            if(paramList != null &&  paramList.Length> 0)
            {
                parms = new object[2 + paramList.Length];
                parms[0] = recordName;
                parms[1] = methodName;
                paramList.CopyTo(parms, 2);
            }
            
            return CallMethod(af.S.A.bme(-516175300), parms);
        }
		#endregion

		#region Properties
		/// <summary>
		/// Returns the raw session object, or null after Dispose; Connection.Connect hands this
		/// value to its callers.
		/// </summary>
		public object Wrapped
		{
			get
			{
				return m_wrapped;
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Invokes a public instance method by name. Reflection wraps the target's exception in a
		/// TargetInvocationException, so the catch rethrows the inner exception to surface the
		/// target's own error.
		/// </summary>
		object CallMethod(string name, object[] args)
		{
			try
			{
                return m_wrapped.GetType().InvokeMember(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, m_wrapped, args);
			}
			catch(Exception e)
			{
				throw e.InnerException;
			}
		}
		#endregion

		#region Class Variables
		/// <summary>
		/// Owned session object; it is disposed and cleared by Dispose.
		/// </summary>
		private IDisposable m_wrapped;
		/// <summary>
		/// Element type for the ExecuteStmt argument array; only the Assembly constructor sets it.
		/// </summary>
		private Type m_AxaptaObjectType;
		#endregion
	};
	#endregion

	#region AxaptaObject
	public class AxaptaObject : IDisposable
	{
		/// <summary>
		/// Looks up once the Call overload that takes (string, object[]). If the wrapped type has
		/// no such overload, the field stays null and every Call fails.
		/// </summary>
		public AxaptaObject(IDisposable wrapped)
		{
			m_wrapped = wrapped;

			Type wrappedType = m_wrapped.GetType();
            m_Call_method_info = wrappedType.GetMethod(af.S.A.bme(-516175141), new Type[] { typeof(string), typeof(object[]) });
		}

		#region IDisposable Members
		public void Dispose()
		{
			if(m_wrapped != null)
			{
				m_wrapped.Dispose();
				m_wrapped = null;
			}
		}
		#endregion		        
		
        #region Methods
		/// <summary>
		/// Passes the method name and the whole paramList as the two arguments of the cached Call,
		/// then unwraps reflection's exception as CallMethod does.
		/// </summary>
		public object Call(string methodName, params object[] paramList)
		{
			try
			{
                return m_Call_method_info.Invoke(m_wrapped, new object[] { methodName, paramList });
			}
			catch(Exception e)
			{
				throw e.InnerException;
			}
		}
		#endregion

		#region Properties
		public object Wrapped
		{
			get
			{
				return m_wrapped;
			}
		}
		#endregion

		#region Member variables
		private IDisposable m_wrapped;
		private MethodInfo m_Call_method_info;
		#endregion
	};
	#endregion

	#region AxaptaRecord
    public class AxaptaRecord : IDisposable
    {
        /// <summary>
        /// Resolves all six members once, by name. The Next and statement lookups give no parameter
        /// types, so each depends on there being exactly one public method with that name.
        /// </summary>
        public AxaptaRecord(IDisposable wrapped)
        {
            m_wrapped = wrapped;

            Type wrappedType = m_wrapped.GetType();
            m_get_Field_method_info = wrappedType.GetMethod(af.S.A.bme(-516175148), new Type[] { typeof(string) });
            m_Set_Field_method_info = wrappedType.GetMethod(af.S.A.bme(-516175164), new Type[] { typeof(string), typeof(object) });
            m_Next_method_info = wrappedType.GetMethod(af.S.A.bme(-516175116));
            m_ExecuteStmt_method_info = wrappedType.GetMethod(af.S.A.bme(-516175280));
            m_Found_property_info = wrappedType.GetProperty(af.S.A.bme(-516175135));
            m_Call_method_info = wrappedType.GetMethod(af.S.A.bme(-516175141), new Type[] { typeof(string), typeof(object[]) });
        }

        #region IDisposable Members
        public void Dispose()
        {
            if (m_wrapped != null)
            {
                m_wrapped.Dispose();
                m_wrapped = null;
            }
        }
        #endregion		

        #region Methods
        // a field's value by name (get_Field / set_Field)
        public object this[string fieldName]
        {
            get { return get_Field(fieldName); }
            set { set_Field(fieldName, value); }
        }

        /// <summary>
        /// Reads a field through the cached getter; the indexer uses this method too.
        /// </summary>
        public object get_Field(string fieldName)
        {
            try
            {
                return m_get_Field_method_info.Invoke(m_wrapped, new object[] { fieldName });
            }
            catch (Exception e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Writes a field through the cached setter and unwraps reflection's exception in the same
        /// way.
        /// </summary>
        public void set_Field(string fieldName, object value)
        {
            try
            {
                m_Set_Field_method_info.Invoke(m_wrapped, new object[] { fieldName, value });
            }
            catch (Exception e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Advances the wrapped record and unboxes the target's result as a bool.
        /// </summary>
        public bool Next()
        {
            try
            {
                return (bool)m_Next_method_info.Invoke(m_wrapped, new object[] { });
            }
            catch (Exception e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Passes only the statement, with no record arguments, unlike Axapta.ExecuteStmt.
        /// </summary>
        public void ExecuteStmt(string statement)
        {
            try
            {
                m_ExecuteStmt_method_info.Invoke(m_wrapped, new object[] { statement });
            }
            catch (Exception e)
            {
                throw e.InnerException;
            }
        }

        public object Call(string methodName, params object[] paramList)
        {
            try
            {
                return m_Call_method_info.Invoke(m_wrapped, new object[] { methodName, paramList });
            }
            catch (Exception e)
            {
                throw e.InnerException;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Reads the non-indexed property through the cached PropertyInfo.
        /// </summary>
        public bool Found
        {
            get
            {
                return (bool)m_Found_property_info.GetValue(m_wrapped, null);
            }
        }

        public object Wrapped
        {
            get
            {
                return m_wrapped;
            }
        }
        #endregion

        #region Member variables
        private IDisposable m_wrapped;
        private MethodInfo m_get_Field_method_info;
        private MethodInfo m_Set_Field_method_info;
        private MethodInfo m_Next_method_info;
        private MethodInfo m_ExecuteStmt_method_info;
        private PropertyInfo m_Found_property_info;
        private MethodInfo m_Call_method_info;
        #endregion
    };
	#endregion
	
	#region Connection
	/// <summary>
	/// Settings are plain properties, and the session is created lazily by Connect. m_Tables caches
	/// table metadata for as long as that session lives.
	/// </summary>
	internal class Connection : IDisposable, IConnection
	{
		public static class Consts
		{
            public const string Dictionary = "Dictionary";
            public const string SysDictTable = "SysDictTable";
            public const string DictField = "DictField";
            public const string ConnectorAssembly = "Microsoft.Dynamics.BusinessConnectorNet, PublicKeyToken=31bf3856ad364e35";
            // the record id field every table has (the AX destination updates and deletes by it)
            public const string RecId = "RecId";
		}

		#region Construction
		public Connection()
		{			
		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Clears m_Tables as well as the session, so the table list is rebuilt from the next
		/// session. The lock keeps this from interleaving with Connect.
		/// </summary>
		public void Dispose()
		{
			// Disposing always ends the session, whatever the value of RetainSameConnection.
			lock(this)
			{
				if(IsConnected()) 
				{
					m_Connection.Dispose();
					m_Connection = null;
					m_Tables = null;
				}
			}
		}
		#endregion

		#region IConnection Members
		/// <summary>
		/// Reuses an open session, and the lock keeps concurrent callers from each creating one. It
		/// returns the raw wrapped object, not the Axapta wrapper.
		/// </summary>
		public object Connect()
		{
			lock(this)
			{
				// Open connection if not connected yet
				if (!IsConnected())
				{
					m_Connection = CreateAxConnection();
				}
				return m_Connection.Wrapped;
			}
		}

		/// <summary>
		/// With RetainSameConnection true, the default, this leaves the session open.
		/// </summary>
		public void Close()
		{
			if (!RetainSameConnection)
			{
				Dispose();
			}
		}

		public bool IsConnected()
		{
			return (m_Connection != null);
		}

		/// <summary>
		/// The first call builds the table cache. The names come out in Hashtable order, not table
		/// order; for example, minRights 2 keeps tables with rights 2 or 3 and drops those with 1.
		/// </summary>
		public string[] GetTables(int minRights)
		{
			ArrayList list = new ArrayList();

			// Connection must be open
			if (!IsConnected())
				throw new Exception( Res.Connections.ErrNotConnected);

			// Iterate through tables...
			foreach (DictionaryEntry entry in GetTables())
			{
				TableCache cache = (TableCache)entry.Value;

				// Only present tables we have valid rights on
				if (cache.Rights >= minRights)
					list.Add(cache.Name);
			}

			return (string[])list.ToArray(typeof(string));
		}

		/// <summary>
		/// Fields are keyed by name, so the result follows Hashtable value order. An unknown table
		/// makes GetTable return null, and reading .Id on it then throws.
		/// </summary>
		public ITableField[] GetTableFields(string tableName)
		{
			Hashtable columnHT = new Hashtable();

			// Connection must be open
			if (!IsConnected())
				throw new Exception( Res.Connections.ErrNotConnected);

			// Get fields for the requested table
			AddTableFields(GetTable(tableName).Id, columnHT);

			return (ITableField[])(new ArrayList(columnHT.Values).ToArray(typeof(ITableField)));
		}

		/// <summary>
		/// An unknown name throws here in the same way, because GetTable returns null.
		/// </summary>
		public int GetTableId(string tableName)
		{
			// Connection must be open
			if (!IsConnected())
				throw new Exception( Res.Connections.ErrNotConnected);

			// Return Table Id
			return GetTable(tableName).Id;
		}

		#endregion
        #region Properties
        public string ServerUser
		{
			get
			{
				return m_ServerUser;
			}
			set
			{
				m_ServerUser = value;
			}
		}

		public string ServerDomain
		{
			get
			{
				return m_ServerDomain;
			}
			set
			{
				m_ServerDomain = value;
			}
		}

		/// <summary>
		/// Setting false closes any open session at once, through Close; setting true leaves it
		/// open.
		/// </summary>
		public bool RetainSameConnection
		{
			get
			{
				return m_RetainSameConnection;
			}
			set
			{
				m_RetainSameConnection = value;
				Close();					// start over with fresh connection
			}
		}

		/// <summary>
		/// A null or empty value falls back to the default name, the same value as the field
		/// initializer.
		/// </summary>
		public string ConnectorAssembly
		{
			get
			{
				return m_ConnectorAssemblyName;
			}
			set
			{
				m_ConnectorAssemblyName = value;
				if (string.IsNullOrEmpty(m_ConnectorAssemblyName))
					m_ConnectorAssemblyName = af.S.A.bme(-516175203);
			}
		}

		public string ProxyUser
		{
			get
			{
				return m_ProxyUser;
			}
			set
			{
				m_ProxyUser = value;
			}
		}

		public string ProxyPassword
		{
			get
			{
				return m_ProxyPassword;
			}
			set
			{
				m_ProxyPassword = value;
			}
		}

		public string ProxyDomain
		{
			get
			{
				return m_ProxyDomain;
			}
			set
			{
				m_ProxyDomain = value;
			}
		}

		public string Company
		{
			get
			{
				return m_Company;
			}
			set
			{
				m_Company = value;
			}
		}

		public string Language
		{
			get
			{
				return m_Language;
			}
			set
			{
				m_Language = value;
			}
		}

		public string ObjectServer
		{
			get
			{
				return m_ObjectServer;
			}
			set
			{
				m_ObjectServer = value;
			}
		}

		public string Configuration
		{
			get
			{
				return m_Configuration;
			}
			set
			{
				m_Configuration = value;
			}
		}

		/// <summary>
		/// The getter rebuilds the string from the current properties each time. It also stores
		/// into m_connectionString that string plus a proxy password segment, while the returned
		/// string leaves that segment out.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				string s =  af.S.A.bme(-516175030) + ServerUser 
                    + af.S.A.bme(-516174980) + ServerDomain + af.S.A.bme(-516175005);
				s += af.S.A.bme(-516175077)+ Company 
                    + af.S.A.bme(-516175096) + Language 
                    + af.S.A.bme(-516175045) + ObjectServer 
                    + af.S.A.bme(-516175058) + Configuration + af.S.A.bme(-516175005);
				s += af.S.A.bme(-516174892)+ RetainSameConnection.ToString() 
                    + af.S.A.bme(-516174864) + ConnectorAssembly + af.S.A.bme(-516175005);
				s += af.S.A.bme(-516174950) + ProxyUser 
                    + af.S.A.bme(-516174963)+ ProxyDomain + af.S.A.bme(-516175005);
				m_connectionString = s + af.S.A.bme(-516174927) + ProxyPassword + af.S.A.bme(-516175005);
				return s;
			}
			set
			{
				// Stores the new text (null becomes empty), then DecodeSelf reloads every property
				// from it.
				m_connectionString = value;
				if (m_connectionString == null)
					m_connectionString = string.Empty;
				// These arguments make DecodeSelf's fallback branch keep every current value when
				// the string is empty: empty strings, true for retainSame, and the default
				// connector name.
				DecodeSelf(string.Empty, string.Empty, true, af.S.A.bme(-516175203) , string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			}
		}
        internal string m_connectionString = string.Empty;
		#endregion
		#region Private Methods
		/// <summary>
		/// A non-empty m_connectionString wins: each property is read by key through GetParameter,
		/// with its current value as the fallback. Otherwise each argument replaces a property only
		/// when it is non-empty.
		/// </summary>
		void DecodeSelf(string user, string domain, bool retainSame, string connectorAssembly, string proxyUser, string proxyDomain, string proxyPassword, string company, string language, string objectServer, string configuration)
		{
			// IF serialized(connection string) exists, REINIT self
			if (!string.IsNullOrEmpty(m_connectionString))
			{
				ServerUser = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString,af.S.A.bme(-516174940), ServerUser);
				ServerDomain = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, af.S.A.bme(-516174761), ServerDomain);
				Company = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, af.S.A.bme(-516174728), Company);
				Language = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, af.S.A.bme(-516174730), Language);
				ObjectServer = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, af.S.A.bme(-516174745), ObjectServer);
				Configuration = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, af.S.A.bme(-516174840), Configuration);
				// This assignment runs the RetainSameConnection setter, so decoding false closes
				// an open session.
				RetainSameConnection = Convert.ToBoolean(WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, af.S.A.bme(-516174788), RetainSameConnection));
				ConnectorAssembly = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, af.S.A.bme(-516174631), ConnectorAssembly);
				ProxyUser = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, af.S.A.bme(-516174655), ProxyUser);
				ProxyPassword = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, af.S.A.bme(-516174607), ProxyPassword);
				ProxyDomain = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, af.S.A.bme(-516174619), ProxyDomain);
			}
			else
			{
				ServerUser = (string.IsNullOrEmpty(user)) ? ServerUser : user;
				ServerDomain = (string.IsNullOrEmpty(domain)) ? ServerDomain : domain;
				Company = (string.IsNullOrEmpty(company)) ? Company : company;
				Language = (string.IsNullOrEmpty(language)) ? Language : language;
				ObjectServer = (string.IsNullOrEmpty(objectServer)) ? ObjectServer : objectServer;
				Configuration = (string.IsNullOrEmpty(configuration)) ? Configuration : configuration;
				// true keeps the current value, and false sets false.
				RetainSameConnection = (retainSame) ? RetainSameConnection : retainSame;
				// Passing the default connector name means the current value is kept.
				ConnectorAssembly = (connectorAssembly == af.S.A.bme(-516175203)) ? ConnectorAssembly : connectorAssembly;
				ProxyUser = (string.IsNullOrEmpty(proxyUser)) ? ProxyUser : proxyUser;
				ProxyPassword = (string.IsNullOrEmpty(proxyPassword)) ? ProxyPassword : proxyPassword;
				ProxyDomain = (string.IsNullOrEmpty(proxyDomain)) ? ProxyDomain : proxyDomain;
			}
		}

		/// <summary>
		/// Returns true in every case, so the check in CreateAxConnection passes and err stays
		/// unchanged.
		/// </summary>
		private bool EnsureCorrectImpersonation(ref string err)
		{
			return true;
		}

		/// <summary>
		/// Gets a hashtable of tables
		/// </summary>
		/// <returns>Hashtable</returns>
		private Hashtable GetTables()
		{
			// Return cached list if available
			if (m_Tables != null)
				return m_Tables;

			// No cached list, so create a new one
			Hashtable new_tables = WelreRio.SqlServer.SSIS.Utils.CreateCaseInsensitiveHashtable(true);

			// Obtain dictionary from AX
			using (AxaptaObject dictionary = m_Connection.CreateAxaptaObject(af.S.A.bme(-516174697)))
			{
				// Tables are addressed by a 1-based index that is mapped to a table id and then to
				// a name. A SysDictTable-style object is created and disposed for each table to
				// read its rights. Names that match case-insensitively overwrite earlier entries.
				int tableCount = (int)dictionary.Call(af.S.A.bme(-516174714));

				// Iterate through tables...
				for (int table = 1; table <= tableCount; table++)
				{
					TableCache entry = new Connection.TableCache();

					// Obtain table details
					entry.Id = (int)dictionary.Call(af.S.A.bme(-516174665), table);

					// Obtain table name
					entry.Name = (string)dictionary.Call(af.S.A.bme(-516174503), entry.Id);

					// Obtain SysDictTable instance
					using (AxaptaObject sysDictTable = m_Connection.CreateAxaptaObject(af.S.A.bme(-516174519), entry.Id))
					{
						// Extract host rights
						entry.Rights = (int)sysDictTable.Call(af.S.A.bme( -516174470));
					}

					// Cache entry
					new_tables[entry.Name] = entry;
				}
			}

			// Save copy of hashtable
			m_Tables = new_tables;

			return m_Tables;
		}

		/// <summary>
		/// Extracts the metadata for a field and maps it to SSIS data types.
		/// </summary>
		/// <param name="field">Field</param>
		/// <param name="dtsType">SSIS data type</param>
		/// <param name="length">String length, or zero if not a string</param>
		/// <param name="precision">Decimal precision, or zero if not an decimal</param>
		/// <param name="scale">Decimal scale, or zero if not an decimal</param>
		/// <param name="codePage">Code page, or zero if not a string</param>
		internal static void GetDtsTypeFromField(ITableField field, out Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dtsType, out int length, out int precision, out int scale, out int codePage)
		{
			// Initialise return values
			dtsType		= DataType.DT_WSTR;
			// Precision, scale and codePage always stay 0 here; only the default case sets length.
			length		= 0;
			precision	= 0;
			scale		= 0;
			codePage	= 0;

			// Axapta types: see http://msdn.microsoft.com/en-us/library/aa644884.aspx
			// Dts types: see http://msdn.microsoft.com/en-us/library/ms136010.aspx
			switch (field.FieldType)
			{
				// Codes 1 and 4 both map to a four-byte integer.
				case 1:
				case 4:
					dtsType = DataType.DT_I4;	// 4 byte signed integer
					break;
				case 2:
					dtsType = DataType.DT_R8;	// double-precision float
					break;
				case 3:
					dtsType = DataType.DT_DBDATE;	// yyyy-MM-dd
					break;
				case 6:
					dtsType = DataType.DT_DBTIMESTAMP;	// yyyy-MM-dd HH:mm:ss
					break;
				case 13:
					dtsType = DataType.DT_IMAGE;	// binary large object
					break;
				case 15:
					dtsType = DataType.DT_GUID;	// unique identifier
					break;
				case 16:
					dtsType = DataType.DT_I8;	// 8 byte signed integer
					break;
				case 17:
					dtsType = DataType.DT_DBTIME;	// HH:mm:ss
					break;
				// Any unlisted code keeps DT_WSTR and takes the field's length. For example, an
				// unlisted code with Length 20 gives DT_WSTR of length 20.
				default:
					length = field.Length;
					break;
			}			
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Looks the name up without regard to case and returns null when it is missing.
		/// </summary>
		private TableCache GetTable(string tableName)
		{
			return (TableCache)GetTables()[tableName];
		}

		/// <summary>
		/// If logon throws, the new instance is disposed before the exception is rethrown. Proxy
		/// credentials are built only when ProxyUser is non-empty.
		/// </summary>
		private Axapta CreateAxConnection()
		{
			Axapta axaptaInstance = null;
			string error = string.Empty;
            if (!EnsureCorrectImpersonation(ref error))
                throw new Exception(error);
			axaptaInstance = new Axapta(LoadAxConnectionInterop());
			try
			{
				NetworkCredential proxyCredentials = null;
				if(!string.IsNullOrEmpty(this.ProxyUser))
					proxyCredentials = new NetworkCredential(ProxyUser, this.ProxyPassword, ProxyDomain);
				axaptaInstance.LogonAs(ServerUser, ServerDomain, proxyCredentials, Company, Language, ObjectServer, Configuration);
			}
			catch
			{
				axaptaInstance.Dispose();
				throw;
			}
			return axaptaInstance;
		}

		/// <summary>
		/// The default name is loaded with LoadWithPartialName, which returns null when nothing
		/// matches; any other value goes through Assembly.Load, which throws on its own failure.
		/// </summary>
		private Assembly LoadAxConnectionInterop()
		{
			Assembly interop = null;
            if (af.S.A.bme(-516175203) == ConnectorAssembly)
                interop = Assembly.LoadWithPartialName(ConnectorAssembly);
            else
                interop = Assembly.Load(ConnectorAssembly);

			if(interop == null)
				throw new Exception(af.S.A.bme(-516174487));
			
			return interop;
		}

		/// <summary>
		/// Recurses into the parents first, so an inherited column name is registered before the
		/// child's field of the same name, and the child's field is skipped. For example, a parent
		/// with A and B and a child with B and C give A and B from the parent and C from the child.
		/// Fields are indexed from 1.
		/// </summary>
		private void AddTableFields(int tableId, Hashtable columnHT)
		{
			using (AxaptaObject dictTable = m_Connection.CreateAxaptaObject(af.S.A.bme(-516174519), tableId))
			{
				// Get and add parent table columns
				int parentId = GetTableParentId(tableId);
				if (parentId != 0)
					AddTableFields(parentId, columnHT);

				// Extract column count
				int fieldCount = (int)dictTable.Call(af.S.A.bme(-516174537));

				// Add available columns in metadata order
				for (int i = 1; i <= fieldCount; i++)
				{
					// Extract next field Id
					int fieldId = (int)dictTable.Call(af.S.A.bme(-516174556), i);

					// Create SysDictField instance
					using (AxaptaObject dictField = m_Connection.CreateAxaptaObject(af.S.A.bme(-516174378), tableId, fieldId))
					{
						// Get the field name and see if its in our HT
						string columnName = (string)dictField.Call(af.S.A.bme(-516174394));

						// If not, add it
						if (!columnHT.Contains(columnName))
						{
							TableField field = new TableFieldLegacy(dictField);
							columnHT[columnName] = field;
						}
					}
				}
			}
		}

		/// <summary>
		/// Any exception is swallowed and 0 is returned, and 0 is what stops the recursion in
		/// AddTableFields.
		/// </summary>
		int GetTableParentId(int tableId)
		{
			int parentId = 0;
			using (AxaptaObject dictTable = m_Connection.CreateAxaptaObject(af.S.A.bme(-516174519), tableId))
			{
				try
				{
                        parentId = (int)dictTable.Call(af.S.A.bme(-516174349));
				}
				catch  {}
			}
			return parentId;
		}

		#endregion

		#region Class Variables
		/// <summary>
		/// Cache entry definition
		/// </summary>
		private sealed class TableCache
		{
			/// <summary>
			/// Table id, name and rights, read once per table when the cache is built.
			/// </summary>
			public int Id;
			public string Name;
			public int Rights;
		}

        #endregion
        #region Local variables
        /// <summary>
        /// Null means not connected; IsConnected tests only this field.
        /// </summary>
        private Axapta m_Connection;
        /// <summary>
        /// Table cache, keyed by name without regard to case; it is null until first use and reset
        /// by Dispose.
        /// </summary>
        private Hashtable m_Tables;
        private string m_ServerUser = string.Empty;
		private string m_ServerDomain = string.Empty;
		/// <summary>
		/// With true, Close never releases the session, and only Dispose can end it.
		/// </summary>
		private bool m_RetainSameConnection = true;	// there is no reason to hide connection from SSIS, because it is not external
		/// <summary>
		/// LoadAxConnectionInterop compares the connector name against this same default to choose
		/// how to load it.
		/// </summary>
		private string m_ConnectorAssemblyName = af.S.A.bme(-516175203);
		private string m_ProxyUser = string.Empty;
		private string m_ProxyPassword = string.Empty;
		private string m_ProxyDomain = string.Empty;
		private string m_Company = string.Empty;
		private string m_Language = string.Empty;
		private string m_ObjectServer = string.Empty;
		private string m_Configuration = string.Empty;		
        #endregion
    };

    #endregion
}
