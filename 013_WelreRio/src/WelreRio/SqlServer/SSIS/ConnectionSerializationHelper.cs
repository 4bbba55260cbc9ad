using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using System.Reflection;
using System.ComponentModel;

using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Helper class used to serialize connection managers that do not inherit from ConnectionManagerBase.
    /// The arguments for the methods should decorate the connection property which can be serialized with ConnectionManager attribute.
    /// Constructor has information about the connection target type. Each Connection property is cached to improve performance. 
    /// </summary>
    /// <typeparam name="TConnection"> Type of actual connection. Uses type declaration to get the properties associated with connection.</typeparam>
    public class ConnectionSerializationHelper<TConnection>
    {
        /// <summary>
        /// Instance of the connection manager
        /// </summary>
        private readonly TConnection m_connection;

        /// <summary>
        /// Caching the connection manager properties by connection type, keyed by their connection string keys.
        /// </summary>
        static private ConcurrentDictionary<Type,Dictionary<string, PropertyInfo>> m_connectionCache;

        /// <summary>
        /// The property map is built once per runtime type and shared by every helper instance, so
        /// later instances only look it up.
        /// </summary>
        public ConnectionSerializationHelper(TConnection connection)
        {
            m_connection = connection;
            buildConnectionCache();
        }

        /// <summary>
        /// Formats the connection manager properties with attribute ClientConfiguration. Returns the result as dictionary of key-value pairs.
        /// </summary>
        public Dictionary<string, string> GetClientConfigs()
        {
            // Sensitive values are always included here, keyed by the ClientConfigurationProperty
            // key rather than the connection string key.
            return getSupportedProperties<ClientConfigurationProperty>(withSensitivityProperties:true)
                    .ToDictionary(a => a.Key.ConfigurationKey, a => a.Value);
        }
        
        /// <summary>
        ///  This method caches all the connectionmanager properties for fast.
        /// </summary>
        private void buildConnectionCache()
        {
            // The cache is created lazily without a lock; the dictionary itself is concurrent, but
            // two threads may each create one here.
            if (m_connectionCache == null)
                m_connectionCache = new ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>>();

            // Keyed by the runtime type, although the properties are read from TConnection; a
            // subclass passed as TConnection's base gets only the base properties.
            if (m_connectionCache.Keys.Contains(m_connection.GetType()))
                return;

            // Only properties carrying exactly one ConnectionManagerProperty attribute are kept.
            // Two properties sharing the same attribute key make ToDictionary throw.
            var dict = typeof(TConnection).GetProperties()
                                          .Select(a => new { propInfo = a, attrs = a.GetCustomAttributes(typeof(ConnectionManagerProperty), true) })
                                          .Where(a => a.attrs.Length == 1)
                                          .Select(a => new KeyValuePair<string, PropertyInfo>(((ConnectionManagerProperty)a.attrs[0]).Key, a.propInfo))
                                          .ToDictionary(a => a.Key, a => a.Value);

            // TryAdd leaves an entry from a concurrent builder in place, so the first map stored
            // wins.
            m_connectionCache.TryAdd(m_connection.GetType(), dict);
        }

        /// <summary>
        /// Generating connection string with properties excluding password.
        /// </summary>
        /// <param name="withSensitivityProperties">If set as true, password is also included.</param>
        /// <returns>Connection string of key-value pair.</returns>
        public string GetConnectionStringFromConfigs(bool withSensitivityProperties = false)
        {
           return Utils.ConnectionStringHelper.BuildFromDictionary(getConnectionStringConfigs(withSensitivityProperties), ";");
        }


        /// <summary>
        /// Gets all connection manager properties with ConnectionManagerProperty attribute attached to them.
        /// Replace the key with the attribute key and return the new list.
        /// </summary>
        /// <param name="withSensitivityProperties">If set as true, password is also included.</param>
        private IDictionary<string,string> getConnectionStringConfigs(bool withSensitivityProperties)
        {
            return getSupportedProperties<ConnectionManagerProperty>(withSensitivityProperties)
                    .ToDictionary(a => a.Key.Key, a => a.Value);
        }

        /// <summary>
        /// Parse the input connection string and apply the values to the connection manager.
        /// </summary>
        /// <param name="connectionString">Connection string to apply.</param>
        public void SetConfigsForConnectionString(string connectionString)
        {
            setConnectionStringConfigs(Utils.ConnectionStringHelper.ParseToDictionary(connectionString, ";"));
        }
        
        /// <summary>
        /// For each connection manager attribute, find the corresponding property object in the connection manager instance.
        /// </summary>
        /// <typeparam name="attributeType"> custom connection manager attribute type.</typeparam>
        /// <param name="withSensitivityProperties">Indicates whether to include sensitive data in the key-value pair returned</param>
        /// <returns>Concatenated key and value pairs to be used client side.</returns>
        private Dictionary<attributeType, string> getSupportedProperties<attributeType>(bool withSensitivityProperties)
        {
            // Assumes the constructor already cached this type; the lookup result is used without
            // a check.
            m_connectionCache.TryGetValue(m_connection.GetType(), out var connectionCache);
            return connectionCache
                    .Select(a => new { p = a, connectionManagerAttr = a.Value.GetCustomAttributes(typeof(attributeType), true)})
                    .Select(a => new { a, value = a.p.Value.GetValue(m_connection, null)?.ToString()})
                    .Where(a => a.a.connectionManagerAttr.Any() && !string.IsNullOrEmpty(a.value) && (withSensitivityProperties || !isSensitive(a.a.p.Value)))
                    .Select(a => new KeyValuePair<attributeType, string>((attributeType)a.a.connectionManagerAttr[0], a.value))
                    .ToDictionary(a => a.Key, a => a.Value);
        }

        /// <summary>
        /// Calls Connection Manager Property Setter for each property in the dictionary.
        /// </summary>
        /// <param name="properties">Connection string keyvalue pair.</param>
        private void setConnectionStringConfigs(Dictionary<string, string> properties)
        {
            // A null dictionary passes this check (null == 0 is false) and reaches the loop below.
            // An empty one returns early, so no property is reset.
            if(properties?.Count == 0)
                return;

            m_connectionCache.TryGetValue(m_connection.GetType(), out var connectionCache);

            // Removing missing keys
            setNullConnectionStringConfigs(connectionCache, properties);
            // Keys with no matching cached property are ignored.
            foreach (var prop in properties)
                setConnectionStringProperty(connectionCache, prop);

        }

        /// <summary>
        /// Resets to default the properties whose keys are missing from the connection string. 
        /// </summary>
        /// <param name="cache">Properties with ConnectionManager Attribute</param>
        /// <param name="connectionStringConfigs">Text representation of connection string</param>
        private void setNullConnectionStringConfigs(Dictionary<string, PropertyInfo> cache, Dictionary<string, string> connectionStringConfigs)
        {
            // Removing missing keys
            foreach (var key in cache)
                if (!connectionStringConfigs.Keys.Contains(key.Key))
                    SetConnectionPropertyValue(key.Value, string.Empty);
        }

        /// <summary>
        /// Initialize the prpoperty value with the values in text.
        /// </summary>
        /// <param name="propInfo">Property to be set</param>
        /// <param name="propValue">Value in Text</param>
        private void SetConnectionPropertyValue(PropertyInfo propInfo, string propValue)
        {
            // An empty string means "default": 0, false or the enum's zero member for value types,
            // null otherwise. Any other text goes through the type's TypeConverter, which throws
            // on text it cannot parse.
            var propType = propInfo.PropertyType;            
            // Get the default value if value not supplied.
            var objValue = propValue == string.Empty ? (propType.IsValueType ? Activator.CreateInstance(propType) : null) : TypeDescriptor.GetConverter(propType).ConvertFromString(propValue);
            // Setting the new value to the property if it is writable.
            if (propInfo.CanWrite)
                propInfo.SetValue(m_connection, objValue, null);
        }

        /// <summary>
        /// If the key in tuple is present in the connection String configs read from config string
        /// assign property the corresponding value.
        /// </summary>
        /// <param name="cache">Properties with ConnectionManager Attribute</param>
        /// <param name="kvp">Connection string key-value pair</param>
        private bool setConnectionStringProperty(Dictionary<string, PropertyInfo>cache, KeyValuePair<string, string>kvp)
        {
            return setConnectionStringProperty(cache, kvp.Key,kvp.Value);
        }

        /// <summary>
        /// Sets the connection string properties one by one.
        /// </summary>
        /// <param name="cache">Properties with ConnectionManager Attribute</param>
        /// <param name="key">Connection string key</param>
        /// <param name="value">Value in Text</param>
        private bool setConnectionStringProperty(Dictionary<string, PropertyInfo> cache, string key, string value)
        {
            // Returns false for keys the type does not expose through ConnectionManagerProperty.
            if (!cache.TryGetValue(key, out var propInfo))
                return false;
            SetConnectionPropertyValue(propInfo, value);
            return true;
        }
      
        /// <summary>
        /// Returns whether the connection property is sensitive. This helps against writing passwords in files.
        /// </summary>
        /// <param name="info">ConnectionManager property</param>
        /// <returns>True for a password, otherwise false.</returns>
        private static bool isSensitive(PropertyInfo info)
        {
            var attrs = info.GetCustomAttributes(typeof(ConnectionManagerProperty), true);
            // No attribute means not sensitive; only the first attribute is consulted.
            return attrs.Length == 0 ? false : ((ConnectionManagerProperty)attrs[0]).IsSensitive;
        }
    }
}
