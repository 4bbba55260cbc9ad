/*
 * Adds to a connection manager property a read-only configuration key set at construction; the key
 * and sensitivity flag pass to the base class.
 */
namespace WelreRio.SqlServer.SSIS
{
    public class ClientConfigurationProperty : ConnectionManagerProperty
    {
        private readonly string configurationKey;

        public ClientConfigurationProperty(string key, string configurationProperty, bool isSensitive = false) : base(key, isSensitive)
        {
            configurationKey = configurationProperty;
        }

        public string ConfigurationKey { get { return configurationKey; } }
    }
}
