// Stand-in for the AppFabric caching client (Microsoft.ApplicationServer.Caching, not served): the members the cache
// connection calls, over an in-memory cache cluster per configuration, shared by every factory of this process.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.ApplicationServer.Caching
{
    public class DataCacheException : Exception
    {
        public DataCacheException(string message) : base(message) { }
    }

    /// <summary>The client settings; the configuration string names the cache cluster the factory talks to.</summary>
    public class DataCacheFactoryConfiguration
    {
        internal readonly string Cluster;

        public DataCacheFactoryConfiguration() : this(string.Empty) { }

        DataCacheFactoryConfiguration(string configuration)
        {
            Cluster = configuration ?? string.Empty;
        }
    }

    public sealed class DataCacheFactory : IDisposable
    {
        const string DefaultCacheName = "default";
        static readonly Dictionary<string, DataCache> Caches = new Dictionary<string, DataCache>();
        readonly DataCacheFactoryConfiguration m_configuration;
        bool m_disposed;

        public DataCacheFactory(DataCacheFactoryConfiguration configuration)
        {
            m_configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public DataCache GetCache(string cacheName)
        {
            if (string.IsNullOrEmpty(cacheName))
                throw new ArgumentNullException(nameof(cacheName));
            if (m_disposed)
                throw new ObjectDisposedException(nameof(DataCacheFactory));
            lock (Caches)
            {
                string key = m_configuration.Cluster + "|" + cacheName;
                if (!Caches.TryGetValue(key, out DataCache cache))
                    Caches[key] = cache = new DataCache();
                return cache;
            }
        }

        public DataCache GetDefaultCache()
        {
            return GetCache(DefaultCacheName);
        }

        public void Dispose()
        {
            m_disposed = true;
        }
    }

    /// <summary>A named cache: items by key outside regions, and regions holding their own items.</summary>
    public sealed class DataCache
    {
        readonly Dictionary<string, object> m_items = new Dictionary<string, object>();
        readonly Dictionary<string, Dictionary<string, object>> m_regions = new Dictionary<string, Dictionary<string, object>>();

        // Items put without a region live in the cache's system region.
        const string SystemRegion = "Default_Region_0000";

        internal DataCache() { }

        Dictionary<string, object> Region(string region)
        {
            if (region == null)
                throw new ArgumentNullException(nameof(region));
            if (region == SystemRegion)
                return m_items;
            if (!m_regions.TryGetValue(region, out Dictionary<string, object> items))
                throw new DataCacheException("Region " + region + " does not exist.");
            return items;
        }

        static string Key(string key)
        {
            return key ?? throw new ArgumentNullException(nameof(key));
        }

        public bool CreateRegion(string region)
        {
            lock (m_regions)
            {
                if (m_regions.ContainsKey(region ?? throw new ArgumentNullException(nameof(region))))
                    return false;
                m_regions[region] = new Dictionary<string, object>();
                return true;
            }
        }

        public void ClearRegion(string region)
        {
            lock (m_regions) Region(region).Clear();
        }

        public void Put(string key, object value)
        {
            lock (m_regions) m_items[Key(key)] = value;
        }

        public void Put(string key, object value, string region)
        {
            lock (m_regions) Region(region)[Key(key)] = value;
        }

        public object Get(string key)
        {
            lock (m_regions) return m_items.TryGetValue(Key(key), out object value) ? value : null;
        }

        public object Get(string key, string region)
        {
            lock (m_regions) return Region(region).TryGetValue(Key(key), out object value) ? value : null;
        }

        public bool Remove(string key)
        {
            lock (m_regions) return m_items.Remove(Key(key));
        }

        public bool Remove(string key, string region)
        {
            lock (m_regions) return Region(region).Remove(Key(key));
        }

        public IEnumerable<KeyValuePair<string, object>> GetObjectsInRegion(string region)
        {
            lock (m_regions) return Region(region).ToList();
        }

        public IEnumerable<string> GetSystemRegions()
        {
            return new[] { SystemRegion };
        }
    }
}
