/*
 * Connection manager property that also carries a configuration key: the key and sensitivity flag
 * go to the base, and the extra key is exposed read-only.
 */
namespace WelreRio.SqlServer.SSIS
{
    public class ClientConfigurationProperty : ConnectionManagerProperty
    {
        private readonly string _configurationProperty;

        public ClientConfigurationProperty(string key, string configurationProperty, bool isSensitive = false)
            : base(key, isSensitive)
        {
            _configurationProperty = configurationProperty;
        }

        public string ConfigurationKey => _configurationProperty;
    }
}
