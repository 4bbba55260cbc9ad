/*
 * Exposes an AppFabric data cache to SSIS as a connection manager. CacheConnectionManager holds
 * one CacheConnection whose properties round-trip through a "Key=Value;" connection string, and
 * that string is what the manager saves to and loads from package XML. Connect builds a
 * DataCacheFactory from the Configuration text, opens the named or default cache and wraps it in
 * CacheWrapper, an IDictionary that routes every operation into an optional region. While
 * RetainSameConnection is true the one connection and its factory are reused. Otherwise
 * AcquireConnection hands out a fresh copy per call, and Close releases the factory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using Microsoft.ApplicationServer.Caching;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    internal class CacheConnection : IDisposable, ICacheConnection
    {
        /// <summary>
        /// Owned by this connection: created in _Connect and disposed only by Dispose, either
        /// directly or through Close when the connection is not retained.
        /// </summary>
        private DataCacheFactory m_cacheFactory;
        /// <summary>
        /// The object Connect returns; non-null exactly while connected, so IsConnected tests this
        /// field alone.
        /// </summary>
        private CacheWrapper m_cacheObject;
        /// <summary>
        /// Internal so the manager can copy the last built or assigned string into a new
        /// connection; the ConnectionString getter rewrites it on each read.
        /// </summary>
        internal String m_connectionString = String.Empty;
        private String m_configuration = String.Empty;
        private String m_cache = String.Empty;
        private String m_region = String.Empty;
        private Boolean m_retainSameConnection = true;

        public CacheConnection() { }

        public void Dispose()
        {
            // Same lock as Connect, so a factory cannot be disposed while another thread is
            // halfway through building one.
            lock (this)
            {
                if (m_cacheFactory != null)
                {
                    m_cacheFactory.Dispose();
                    m_cacheFactory = null;
                }
                // Clearing the wrapper makes IsConnected false, so the next Connect builds a new
                // factory instead of returning a wrapper over a disposed one.
                m_cacheObject = null;
            }
        }

        public Object Connect()
        {
            lock (this)
            {
                // Connects lazily and only once; repeated calls return the same wrapper until
                // Dispose clears it.
                if (!IsConnected())
                {
                    m_cacheObject = this._Connect();
                }
                return m_cacheObject;
            }
        }

        /// <summary>
        /// Does nothing while RetainSameConnection is true; only a non-retained connection (or
        /// Dispose) releases the factory.
        /// </summary>
        public void Close()
        {
            if (!RetainSameConnection)
            {
                Dispose();
            }
        }

        public Boolean IsConnected()
        {
            return m_cacheObject != null;
        }

        public String Configuration
        {
            get
            {
                return m_configuration;
            }
            set
            {
                m_configuration = value;
            }
        }

        public String Cache
        {
            get
            {
                return m_cache;
            }
            set
            {
                m_cache = value;
                // Empty is stored as null, which _Connect reads as "use the default cache".
                if (String.IsNullOrEmpty(m_cache))
                {
                    m_cache = null;
                }
            }
        }

        public String Region
        {
            get
            {
                return m_region;
            }
            set
            {
                m_region = value;
                // Empty is stored as null, which CacheWrapper reads as "no region": keys then go
                // straight to the cache.
                if (String.IsNullOrEmpty(m_region))
                {
                    m_region = null;
                }
            }
        }

        public Boolean RetainSameConnection
        {
            get
            {
                return m_retainSameConnection;
            }
            set
            {
                m_retainSameConnection = value;
                // Setting false immediately disposes any open factory, because Close acts only
                // when the connection is not retained; setting true leaves an open connection
                // alone.
                Close();
            }
        }

        public String ConnectionString
        {
            get
            {
                // Rebuilt from the properties on every read, e.g. Configuration "cfg", no Cache,
                // Region "R", retained gives
                // "Configuration=cfg;Cache=;Region=R;RetainSameConnection=True;" (a null Cache
                // concatenates as empty).
                String connectionString =
                        "Configuration=" + Configuration + ";" +
                        "Cache=" + Cache + ";" +
                        "Region=" + Region + ";";
                connectionString += "RetainSameConnection=" + RetainSameConnection + ";";
                // Caches the rebuilt string so AcquireConnection can hand the same text to a new
                // connection.
                m_connectionString = connectionString;
                return connectionString;
            }
            set
            {
                m_connectionString = value;
                if (m_connectionString == null)
                {
                    m_connectionString = String.Empty;
                }
                // Assigning a string reparses it into the properties at once; the empty arguments
                // only matter when the string itself is empty.
                this._Construct(String.Empty, String.Empty, String.Empty, true);
            }
        }

        private void _Construct(
            String config,
            String cache,
            String region,
            Boolean retainSameConnection
            )
        {
            if (!String.IsNullOrEmpty(m_connectionString))
            {
                // Each call is given the parameter name and the property's current value; the
                // results pass through the setters, so empty Cache and Region become null.
                Configuration = Utils.GetParameter(m_connectionString, "Configuration", Configuration);
                Cache = Utils.GetParameter(m_connectionString, "Cache", Cache);
                Region = Utils.GetParameter(m_connectionString, "Region", Region);
                // Going through the setter means a parsed false also closes any open factory.
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
            }
            else
            {
                Configuration = String.IsNullOrEmpty(config) ? Configuration : config;
                Cache = String.IsNullOrEmpty(cache) ? Cache : cache;
                Region = String.IsNullOrEmpty(region) ? Region : region;
                // A true argument keeps the current value and a false one forces false; the
                // ConnectionString setter always passes true, so an empty string leaves
                // RetainSameConnection unchanged.
                RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
            }
        }

        private Boolean _Validate(ref String message)
        {
            Boolean bConfigured = false;
            // Configuration is the only required setting; Cache and Region may be absent.
            if (String.IsNullOrEmpty(Configuration))
            {
                message = Res.Connections.InvalidConfiguration;
            }
            else
            {
                bConfigured = true;
            }
            return bConfigured;
        }

        private CacheWrapper _Connect()
        {
            CacheWrapper cacheObject = null;
            String message = String.Empty;
            if (!this._Validate(ref message))
            {
                throw new Exception(message);
            }

            Type type = typeof(DataCacheFactoryConfiguration);
            // Builds the factory configuration through its non-public constructor that takes a
            // single string, passing the Configuration text.
            ConstructorInfo ci = type.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(string) }, null);
            DataCacheFactoryConfiguration configuration = (DataCacheFactoryConfiguration)ci.Invoke(new Object[] { Configuration });

            m_cacheFactory = new DataCacheFactory(configuration);
            try
            {
                // A null Cache selects the factory's default cache; any other value is used as the
                // cache name.
                DataCache cache = Cache != null ? m_cacheFactory.GetCache(Cache) : m_cacheFactory.GetDefaultCache();
                cacheObject = new CacheWrapper(cache, Region);
            }
            catch
            {
                // On failure the factory is released and the field cleared before rethrowing, so
                // no half-built connection is kept and the original stack trace survives.
                m_cacheFactory.Dispose();
                m_cacheFactory = null;
                throw;
            }
            return cacheObject;
        }

        /// <summary>
        /// Maps the IDictionary calls onto DataCache, keying every entry by key.ToString(), so 5
        /// and "5" address the same item; when m_region is set, each call is confined to that
        /// region.
        /// </summary>
        private class CacheWrapper : IDictionary
        {
            private DataCache m_cache;
            private String m_region;
            private Object m_syncRoot;

            public CacheWrapper(DataCache cache, String region)
            {
                m_cache = cache;
                m_region = region;

                if (m_region != null)
                {
                    // Called each time a wrapper is built for a region, so the region is created
                    // before any Put or Get addresses it.
                    m_cache.CreateRegion(m_region);
                }
            }

            #region IDictionary Members

            public void Add(object key, object value)
            {
                if (m_region != null)
                {
                    // Put stores or replaces, so adding an existing key overwrites it instead of
                    // throwing as other IDictionary implementations do.
                    m_cache.Put(key.ToString(), value, m_region);
                }
                else
                {
                    m_cache.Put(key.ToString(), value);
                }
            }

            public void Clear()
            {
                // Only a region can be cleared; with no region this call leaves the cache
                // untouched.
                if (m_region != null)
                {
                    m_cache.ClearRegion(m_region);
                }
            }

            public Boolean Contains(object key)
            {
                // Presence means Get returned non-null, so Contains costs a full fetch of the
                // value.
                Object obj = m_region != null ? m_cache.Get(key.ToString(), m_region) : m_cache.Get(key.ToString());
                return obj != null;
            }

            public IDictionaryEnumerator GetEnumerator()
            {
                // Lists objects by region; with no region set, lists the objects of every system region.
                IEnumerator<KeyValuePair<String, Object>> enumerator = m_region != null
                    ? m_cache.GetObjectsInRegion(m_region).GetEnumerator()
                    : m_cache.GetSystemRegions().SelectMany(r => m_cache.GetObjectsInRegion(r)).GetEnumerator();
                // The generic key/value enumerator is adapted so foreach over the IDictionary
                // yields DictionaryEntry items.
                return new DictionaryEnumerator(enumerator);
            }

            public bool IsFixedSize
            {
                get { return false; }
            }

            public bool IsReadOnly
            {
                get { return false; }
            }

            public ICollection Keys
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public void Remove(object key)
            {
                if (m_region != null)
                {
                    m_cache.Remove(key.ToString(), m_region);
                }
                else
                {
                    m_cache.Remove(key.ToString());
                }
            }

            public ICollection Values
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public object this[object key]
            {
                get
                {
                    if (m_region != null)
                    {
                        return m_cache.Get(key.ToString(), m_region);
                    }
                    else
                    {
                        return m_cache.Get(key.ToString());
                    }
                }
                set
                {
                    if (m_region != null)
                    {
                        m_cache.Put(key.ToString(), value, m_region);
                    }
                    else
                    {
                        m_cache.Put(key.ToString(), value);
                    }
                }
            }

            #endregion

            #region ICollection Members

            public void CopyTo(Array array, int index)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public int Count
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public bool IsSynchronized
            {
                get { return false; }
            }

            public Object SyncRoot
            {
                get
                {
                    if (m_syncRoot == null)
                    {
                        // CompareExchange installs the object only if none exists, so concurrent
                        // first callers all get the same lock object.
                        Interlocked.CompareExchange(ref m_syncRoot, new Object(), null);
                    }
                    return m_syncRoot;
                }
            }

            #endregion

            #region IEnumerable Members

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion

            #region Classes

            private class DictionaryEnumerator : IDictionaryEnumerator
            {
                private IEnumerator<KeyValuePair<String, Object>> m_enumerator;

                public DictionaryEnumerator(IEnumerator<KeyValuePair<String, Object>> enumerator)
                {
                    m_enumerator = enumerator;
                }

                #region IDictionaryEnumerator Members

                public DictionaryEntry Entry
                {
                    get
                    {
                        KeyValuePair<String, Object> pair = m_enumerator.Current;
                        // Both parts are read from the same Current pair, so Key and Value always
                        // belong to one cache item.
                        return new DictionaryEntry(pair.Key, m_enumerator.Current.Value);
                    }
                }

                public object Key
                {
                    get { return m_enumerator.Current.Key; }
                }

                public object Value
                {
                    get { return m_enumerator.Current.Value; }
                }

                #endregion

                #region IEnumerator Members

                public object Current
                {
                    // Boxing the DictionaryEntry is what non-generic IDictionary enumeration
                    // expects from Current.
                    get { return Entry; }
                }

                public bool MoveNext()
                {
                    return m_enumerator.MoveNext();
                }

                public void Reset()
                {
                    m_enumerator.Reset();
                }

                #endregion
            }

            #endregion
        }
    }

    /// <summary>
    /// Registers the manager with SSIS under the connection type "CACHE+", with the design-time UI
    /// type named in UITypeName.
    /// </summary>
    [DtsConnection(
        ConnectionType = "CACHE+",
        LocalizationType = typeof(CacheConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections.Cache.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.CacheConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
    )]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class CacheConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// The single retained connection; every property below reads and writes it directly.
        /// </summary>
        CacheConnection m_connection = new CacheConnection();

        public CacheConnectionManager() { }

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Rejects any element other than ConnectionManager; a missing ConnectionString
            // attribute reads as an empty string and leaves the properties unchanged.
            if (rootElement.Name != "ConnectionManager")
            {
                throw new Exception(Res.Connections.CacheInvalidDataNode);
            }

            // Going through the setter reparses the saved string into Configuration, Cache, Region
            // and RetainSameConnection.
            this.ConnectionString = rootElement.GetAttribute("ConnectionString", String.Empty);
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement rootElement = doc.CreateElement(String.Empty, "ConnectionManager", String.Empty);
            // Appended as the document root, with the current properties serialized into one
            // attribute.
            doc.AppendChild(rootElement);

            XmlAttribute attr = doc.CreateAttribute("ConnectionString");
            attr.Value = this.ConnectionString;
            rootElement.Attributes.Append(attr);
        }

        public override Object AcquireConnection(Object txn)
        {
            License.Check(Res.Connections.CacheDisplayName);
            CacheConnection connection = m_connection;
            // When the connection is retained, every caller shares m_connection and its factory;
            // otherwise each call gets an independent connection that the caller can close.
            if (!this.RetainSameConnection)
            {
                connection = new CacheConnection();
                // Reading the getter rebuilds m_connectionString from the current properties, so
                // the next line copies up-to-date settings and not a stale assigned string.
                String s = m_connection.ConnectionString;
                connection.ConnectionString = m_connection.m_connectionString;
            }
            return connection;
        }

        //
        // Methods to access connection properties from script
        //


        /// <summary>
        /// Connection description when shown in UI.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public static String ConnectionDescription { get { return Res.Connections.CacheConnectionDescription; } }


        /// <summary>
        /// Connection display name.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public static String ConnectionDisplayName { get { return Res.Connections.CacheDisplayName; } }


        /// <summary>
        /// These properties are thin pass-throughs to m_connection, so the same normalization rules
        /// apply here: empty Cache or Region becomes null, and assigning a connection string
        /// reparses it.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                return m_connection.ConnectionString;
            }
            set
            {
                m_connection.ConnectionString = value;
            }
        }

        public String Configuration
        {
            get
            {
                return m_connection.Configuration;
            }
            set
            {
                m_connection.Configuration = value;
            }
        }

        public String Cache
        {
            get
            {
                return m_connection.Cache;
            }
            set
            {
                m_connection.Cache = value;
            }
        }

        public String Region
        {
            get
            {
                return m_connection.Region;
            }
            set
            {
                m_connection.Region = value;
            }
        }

        public Boolean RetainSameConnection
        {
            get
            {
                return m_connection.RetainSameConnection;
            }
            set
            {
                // Setting false here disposes the shared connection's open factory at once.
                m_connection.RetainSameConnection = value;
            }
        }
    }
}
