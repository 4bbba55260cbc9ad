/*
 * Holds one keyed, described message with its PropertyEntity; Allowed starts true and is the only
 * settable member, and EndpointEntity.SetFields filters on it.
 */
namespace WelreRio.Rest.Importer.OpenApi.Entity
{
    internal class BaseMessageExchangeEntity
    {
        public BaseMessageExchangeEntity(string key, string description, PropertyEntity property)
        {
            Key = key;
            Description = description;
            Property = property;
        }

        public bool Allowed { get; set; } = true;

        public string Key { get; }

        public string Description { get; }

        public PropertyEntity Property { get; }
    }
}
