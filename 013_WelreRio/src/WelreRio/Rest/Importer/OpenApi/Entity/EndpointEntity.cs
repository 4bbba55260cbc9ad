/*
 * Describes one endpoint, adding a summary, tags, responses, request bodies and authentications to
 * the base action. The lists start empty and callers fill them. SetFields then copies the Property
 * of each allowed message into Fields, so it must run after the lists and Allowed flags are set.
 */
using WelreRio.Rest.Importer.Base;
using WelreRio.Rest.Importer.Base.Adapter.Entity;
using System.Collections.Generic;
using System.Linq;

namespace WelreRio.Rest.Importer.OpenApi.Entity
{
    internal sealed class EndpointEntity : ActionEntity<PropertyEntity, ParameterEntity>
    {
        public EndpointEntity(HttpMethod requestType, ActionType resourceType, string resourceName, string description, string summary, string endpoint, string functionNaming)
            : base(requestType, resourceType, resourceName, description, endpoint, functionNaming)
        {
            Summary = summary;
            Tags = new List<string>();
            Responses = new List<ResponseEntity>();
            RequestBodies = new List<RequestBodyEntity>();
            Authentications = new List<AuthenticationEntity>();
            // Name is built from requestType and resourceName through the format string from
            // af.S.A.bme(-516170006).
            Name = string.Format(af.S.A.bme(-516170006), requestType, resourceName);
        }

        public string Summary { get; }
        public List<string> Tags { get; }
        public List<ResponseEntity> Responses { get; }
        public List<RequestBodyEntity> RequestBodies { get; }
        public List<AuthenticationEntity> Authentications { get; }

        /// <summary>
        /// Responses come first; the cast lets Concat join both lists as their shared base type.
        /// </summary>
        public IEnumerable<BaseMessageExchangeEntity> ExchangeMessages => Responses.Concat((IEnumerable<BaseMessageExchangeEntity>)RequestBodies);

        public void SetFields()
        {
            // Fields is a snapshot, so later changes need another call.
            Fields = ExchangeMessages.Where(a => a.Allowed).Select(a => a.Property).ToList();
        }
    }
}
