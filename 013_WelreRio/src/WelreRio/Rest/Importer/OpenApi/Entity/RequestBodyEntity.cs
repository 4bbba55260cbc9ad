/*
 * A message exchange entity for a request body; it adds nothing to its base.
 */
namespace WelreRio.Rest.Importer.OpenApi.Entity
{
    internal sealed class RequestBodyEntity : BaseMessageExchangeEntity
    {
        public RequestBodyEntity(string key, string description, PropertyEntity property) : base(key, description, property)
        {
            
        }
    }
}
