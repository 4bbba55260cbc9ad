/*
 * Wraps a distributed cache from Microsoft.ApplicationServer.Caching so that callers can use a
 * named cache, optionally scoped to one region, as a non-generic IDictionary. The settings are
 * Configuration, Cache, Region and RetainSameConnection. They can be set one by one or parsed from
 * a semicolon-separated connection string. Connect lazily builds a DataCacheFactory from the
 * Configuration text, opens the named or default cache and wraps it in CacheWrapper. The same
 * wrapper is handed back until Dispose, or Close with retention off, drops the factory and the
 * wrapper. Connect and Dispose lock on the instance, so they cannot run at the same time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using DataCacheFactory = Microsoft.ApplicationServer.Caching.DataCacheFactory;

namespace WelreRio.SqlServer.SSIS
{
    #region class CacheConnection
    internal class CacheConnection : IDisposable, ICacheConnection
    {
        /// <summary>
        /// Created in _Connect and owned by this instance. Dispose disposes it and sets it to null,
        /// and so does a failed cache lookup.
        /// </summary>
        DataCacheFactory m_cacheFactory;

        /// <summary>
        /// Internal so that CacheConnectionManager can copy the raw string into a fresh connection.
        /// Reading ConnectionString overwrites it with the rebuilt form.
        /// </summary>
        internal string m_connectionString = string.Empty;
        string m_configuration = string.Empty;
        string m_cache = string.Empty;
        string m_region = string.Empty;
        /// <summary>
        /// Starts as true, so Close has no effect until this is turned off.
        /// </summary>
        bool m_retainSameConnection = true;
        /// <summary>
        /// Non-null exactly when IsConnected reports true. Connect sets it and Dispose clears it.
        /// </summary>
        CacheWrapper m_cacheObject;

        #region Construction

        public CacheConnection()
        {
        }

        public void Dispose()
        {
            // Uses the same instance lock as Connect, so a dispose cannot run between creating the
            // factory and storing the wrapper.
            lock (this)
            {
                if (m_cacheFactory != null)
                {
                    m_cacheFactory.Dispose();
                    m_cacheFactory = null;
                }
                // Clearing the wrapper makes IsConnected false, so the next Connect builds a new
                // factory.
                m_cacheObject = null;
            }
        }

        /// <summary>
        /// Returns the same CacheWrapper on repeated calls while connected. On the first call, or
        /// after Dispose, it runs _Connect; if that throws, the exception propagates and nothing is
        /// stored.
        /// </summary>
        public object Connect()
        {
            object o;
            lock (this)
            {
                if (!IsConnected())
                    m_cacheObject = _Connect();
                o = m_cacheObject;
            }
            return o;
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

        public bool IsConnected()
        {
            return m_cacheObject != null;
        }
        #endregion

        #region Properties

        public string Configuration
        {
            set { m_configuration = value; }
            get { return m_configuration; }
        }

        public string Cache
        {
            set
            {
                m_cache = value;
                // An empty or null name is stored as null, which makes _Connect open the default
                // cache instead of a named one.
                if (string.IsNullOrEmpty(m_cache))
                {
                    m_cache = null;
                }
            }
            get { return m_cache; }
        }

        public string Region
        {
            set
            {
                m_region = value;
                // Empty is turned into null, and a null region makes every CacheWrapper operation
                // work on the cache without a region.
                if (string.IsNullOrEmpty(m_region))
                {
                    m_region = null;
                }
            }
            get { return m_region; }
        }

        public bool RetainSameConnection
        {
            set
            {
                m_retainSameConnection = value;
                // Setting the flag calls Close at once. Turning retention off disposes any open
                // factory and wrapper; setting it to true leaves them open.
                Close();
            }
            get { return m_retainSameConnection; }
        }

        public string ConnectionString
        {
            set
            {
                m_connectionString = value;
                if (m_connectionString == null)
                    m_connectionString = string.Empty;
                // The new string is parsed by _Construct. A null value is stored as empty, and
                // _Construct then keeps the current Configuration, Cache and Region because all
                // its arguments are empty.
                _Construct(string.Empty, string.Empty, string.Empty, true);
            }
            get
            {
                // Rebuilds the string from the current properties instead of returning what was
                // set. A null Cache or Region therefore appears as an empty value, for example
                // Configuration=x;Cache=;Region=;RetainSameConnection=True;.
                string t =
                    "Configuration=" + Configuration + ";" +
                    "Cache=" + Cache + ";" +
                    "Region=" + Region + ";" +
                    "RetainSameConnection=" + RetainSameConnection + ";";
                // Stores the rebuilt form in m_connectionString, which is what
                // CacheConnectionManager copies into new connections.
                m_connectionString = t;
                return t;
            }
        }
        #endregion

        #region Private Methods

        void _Construct(string config, string cache, string region, bool retainSameConnection)
        {
            // constructing from connection string
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                // Going through the property setters applies their normalisation: an empty Cache
                // or Region becomes null, and setting RetainSameConnection runs Close.
                Configuration = Utils.GetParameter(m_connectionString, "Configuration", Configuration);
                Cache = Utils.GetParameter(m_connectionString, "Cache", Cache);
                Region = Utils.GetParameter(m_connectionString, "Region", Region);
                // Convert.ToBoolean turns the stored value, such as the "True" written by the
                // getter, back into a bool.
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
                return;
            }

            // constructing from parameters
            Configuration = string.IsNullOrEmpty(config) ? Configuration : config;
            Cache = string.IsNullOrEmpty(cache) ? Cache : cache;
            Region = string.IsNullOrEmpty(region) ? Region : region;
            RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
        }

        /// <summary>
        /// Only Configuration is required, so Cache and Region may be empty. On failure the message
        /// is set to the resource text and false is returned.
        /// </summary>
        bool _Validate(ref string message)
        {
            bool result = false;
            if (string.IsNullOrEmpty(Configuration))
                message = Res.Connections.InvalidConfiguration;
            else
                result = true;
            return result;
        }

        CacheWrapper _Connect()
        {
            CacheWrapper cacheWrapper = null;

            string sMessage = string.Empty;
            // Validation happens before any factory is made, so a missing Configuration fails
            // without touching m_cacheFactory.
            if (!_Validate(ref sMessage)) throw new Exception(sMessage);

            // The DataCacheFactoryConfiguration constructor that takes a single string is
            // non-public. It is therefore looked up and invoked through reflection, with the
            // Configuration text as its argument.
            Type t = typeof(Microsoft.ApplicationServer.Caching.DataCacheFactoryConfiguration);
            ConstructorInfo ci = t.GetConstructor(
                BindingFlags.NonPublic | BindingFlags.Instance,
                null,
                new Type[] { typeof(string) },
                null
            );
            Microsoft.ApplicationServer.Caching.DataCacheFactoryConfiguration cfg =
                (Microsoft.ApplicationServer.Caching.DataCacheFactoryConfiguration)
                    ci.Invoke(new object[] { Configuration });

            // The factory is stored in the field before the cache lookup, so that Dispose can
            // reach it once the connection succeeds.
            m_cacheFactory = new DataCacheFactory(cfg);
            try
            {
                // A null Cache name selects the default cache.
                Microsoft.ApplicationServer.Caching.DataCache cache =
                    Cache != null ?
                        m_cacheFactory.GetCache(Cache) :
                            m_cacheFactory.GetDefaultCache();

                // This step can also throw, because CacheWrapper creates the region in its
                // constructor.
                cacheWrapper = new CacheWrapper(cache, Region);
            }
            catch (Exception)
            {
                // cache not available
                m_cacheFactory.Dispose();
                // The factory is released and cleared before rethrowing, so a failed connect
                // leaves no factory behind and IsConnected stays false.
                m_cacheFactory = null;
                throw;
            }
            return cacheWrapper;
        }
        #endregion

        #region class CacheWrapper

        /// <summary>
        /// Adapts a DataCache to IDictionary. Every key is turned into its ToString() text, and
        /// each call goes to the region overloads when a region is set.
        /// </summary>
        class CacheWrapper : System.Collections.IDictionary
        {
            Microsoft.ApplicationServer.Caching.DataCache m_cache;
            String m_region;
            /// <summary>
            /// Created lazily by SyncRoot.
            /// </summary>
            Object m_syncRoot;

            /// <summary>
            /// Presents an enumerator of string/object pairs as an IDictionaryEnumerator, whose
            /// Current yields a DictionaryEntry.
            /// </summary>
            class DictionaryEnumerator : System.Collections.IDictionaryEnumerator
            {
                private IEnumerator<KeyValuePair<String, object>> m_enumerator;

                public DictionaryEnumerator(IEnumerator<KeyValuePair<String, Object>> enumerator)
                {
                    m_enumerator = enumerator;
                }

                public DictionaryEntry Entry
                {
                    get
                    {
                        KeyValuePair<String, Object> v = m_enumerator.Current;
                        return new DictionaryEntry(v.Key, m_enumerator.Current.Value);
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

                public object Current
                {
                    get { return Entry; }
                }

                public bool MoveNext()
                {
                    return ((System.Collections.IEnumerator)m_enumerator).MoveNext();
                }

                public void Reset()
                {
                    ((System.Collections.IEnumerator)m_enumerator).Reset();
                }
            }


            public CacheWrapper(Microsoft.ApplicationServer.Caching.DataCache cache, String region)
            {
                m_cache = cache;
                m_region = region;
                // The region is created each time a wrapper is built, so every Connect with a
                // region set calls CreateRegion.
                if (m_region != null)
                    m_cache.CreateRegion(m_region);
            }

            #region IDictionary Members

            /// <summary>
            /// Add stores through Put, so adding an existing key replaces its value instead of
            /// throwing.
            /// </summary>
            public void Add(object key, object value)
            {
                if (m_region != null)
                    m_cache.Put(key.ToString(), value, m_region);
                else
                    m_cache.Put(key.ToString(), value);
            }

            public void Clear()
            {
                if (m_region != null)
                    m_cache.ClearRegion(m_region);
            }

            public bool Contains(object key)
            {
                // Presence is tested by fetching the value and checking for null.
                object o = m_region != null ? m_cache.Get(key.ToString(), m_region) : m_cache.Get(key.ToString());
                return o != null;
            }

            public IDictionaryEnumerator GetEnumerator()
            {
                // Enumeration is by region; with no region set, the objects of every system region are listed.
                IEnumerator<KeyValuePair<String, Object>> e = m_region != null
                    ? m_cache.GetObjectsInRegion(m_region).GetEnumerator()
                    : m_cache.GetSystemRegions().SelectMany(r => m_cache.GetObjectsInRegion(r)).GetEnumerator();
                return new DictionaryEnumerator(e);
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
                    m_cache.Remove(key.ToString(), m_region);
                else
                    m_cache.Remove(key.ToString());
            }

            public ICollection Values
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public object this[object key]
            {
                get
                {
                    // The getter returns null for a key that is not in the cache. The setter
                    // stores through Put, just as Add does.
                    return m_region == null ? m_cache.Get(key.ToString()) : m_cache.Get(key.ToString(), m_region);
                }
                set
                {
                    if (m_region != null)
                        m_cache.Put(key.ToString(), value, m_region);
                    else
                        m_cache.Put(key.ToString(), value);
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

            public object SyncRoot
            {
                get
                {
                    // CompareExchange installs the new object only while the field is still null,
                    // so concurrent first calls all return the same instance.
                    if (m_syncRoot == null)
                        System.Threading.Interlocked.CompareExchange(ref m_syncRoot, new object(), null);
                    return m_syncRoot;
                }
            }
            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                // Non-generic enumeration reuses the dictionary enumerator, so it yields
                // DictionaryEntry values.
                return GetEnumerator();
            }
            #endregion
        }
        #endregion
    }

    #endregion
}
