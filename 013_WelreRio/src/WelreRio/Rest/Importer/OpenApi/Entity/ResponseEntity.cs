/*
 * A message exchange entity for a response; it adds nothing to its base.
 */
namespace WelreRio.Rest.Importer.OpenApi.Entity
{
    internal sealed class ResponseEntity : BaseMessageExchangeEntity
    {
        public ResponseEntity(string key, string description, PropertyEntity property) : base(key, description, property)
        {
           
        }
    }
}
