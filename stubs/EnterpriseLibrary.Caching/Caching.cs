// Stand-in for Enterprise Library Caching (not served): an in-memory cache manager with the members the runtime calls.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Caching.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
	public interface IConfigurationSource
	{
		ConfigurationSection GetSection(string sectionName);
	}

	public class DictionaryConfigurationSource : IConfigurationSource
	{
		private readonly Dictionary<string, ConfigurationSection> m_sections = new Dictionary<string, ConfigurationSection>();

		public void Add(string sectionName, ConfigurationSection section)
		{
			m_sections[sectionName] = section;
		}

		public ConfigurationSection GetSection(string sectionName)
		{
			ConfigurationSection section;
			return m_sections.TryGetValue(sectionName, out section) ? section : null;
		}
	}
}

namespace Microsoft.Practices.EnterpriseLibrary.Caching.BackingStoreImplementations
{
	/// <summary>Keeps nothing: the cache lives in memory only.</summary>
	public class NullBackingStore
	{
	}
}

namespace Microsoft.Practices.EnterpriseLibrary.Caching.Configuration
{
	public class CacheStorageData
	{
		public CacheStorageData(string name, Type type)
		{
			Name = name;
			Type = type;
		}

		public string Name { get; }
		public Type Type { get; }
	}

	public class CacheManagerData
	{
		public CacheManagerData(string name, int expirationPollFrequencyInSeconds, int maximumElementsInCacheBeforeScavenging, int numberToRemoveWhenScavenging, string cacheStorage)
		{
			Name = name;
			ExpirationPollFrequencyInSeconds = expirationPollFrequencyInSeconds;
			MaximumElementsInCacheBeforeScavenging = maximumElementsInCacheBeforeScavenging;
			NumberToRemoveWhenScavenging = numberToRemoveWhenScavenging;
			CacheStorage = cacheStorage;
		}

		public string Name { get; }
		public int ExpirationPollFrequencyInSeconds { get; }
		public int MaximumElementsInCacheBeforeScavenging { get; }
		public int NumberToRemoveWhenScavenging { get; }
		public string CacheStorage { get; }
	}

	public class CacheManagerSettings : ConfigurationSection
	{
		public List<CacheStorageData> BackingStores { get; } = new List<CacheStorageData>();
		public List<CacheManagerData> CacheManagers { get; } = new List<CacheManagerData>();
		public string DefaultCacheManager { get; set; }
	}
}

namespace Microsoft.Practices.EnterpriseLibrary.Caching
{
	public class CacheManagerFactory
	{
		private readonly IConfigurationSource m_configurationSource;

		public CacheManagerFactory(IConfigurationSource configurationSource)
		{
			m_configurationSource = configurationSource;
		}

		public CacheManager CreateDefault()
		{
			var settings = (CacheManagerSettings)m_configurationSource.GetSection("cachingConfiguration");
			var data = settings.CacheManagers.First(m => m.Name == settings.DefaultCacheManager);
			return new CacheManager(data.MaximumElementsInCacheBeforeScavenging, data.NumberToRemoveWhenScavenging);
		}
	}

	/// <summary>
	/// In-memory cache. Past the scavenging limit the oldest entries are dropped.
	/// </summary>
	public class CacheManager
	{
		private readonly object m_lock = new object();
		private readonly Dictionary<string, object> m_items = new Dictionary<string, object>();
		private readonly LinkedList<string> m_order = new LinkedList<string>();
		private readonly int m_maximumElements;
		private readonly int m_numberToRemove;

		public CacheManager(int maximumElementsInCacheBeforeScavenging, int numberToRemoveWhenScavenging)
		{
			m_maximumElements = maximumElementsInCacheBeforeScavenging;
			m_numberToRemove = Math.Max(1, numberToRemoveWhenScavenging);
		}

		public void Add(string key, object value)
		{
			lock (m_lock)
			{
				if (m_items.ContainsKey(key))
					m_order.Remove(key);
				m_items[key] = value;
				m_order.AddLast(key);
				if (m_items.Count > m_maximumElements)
				{
					for (int i = 0; i < m_numberToRemove && m_order.Count > 0; i++)
					{
						m_items.Remove(m_order.First.Value);
						m_order.RemoveFirst();
					}
				}
			}
		}

		public object GetData(string key)
		{
			lock (m_lock)
			{
				object value;
				return m_items.TryGetValue(key, out value) ? value : null;
			}
		}
	}
}
