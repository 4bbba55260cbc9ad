/*
 * Fills a resource's Fields from parsed field entities, overriding one build step of BaseBuilder
 * for the OpenAPI importer.
 */
using System.Collections.Generic;
using System.Linq;
using WelreRio.Rest.Configuration;
using WelreRio.Rest.Importer.Base.Adapter.Entity;
using WelreRio.Rest.Importer.Base.Builder;

namespace WelreRio.Rest.Importer.OpenApi
{
    internal sealed class OpenApiRcmBuilder : BaseBuilder
    {
        /// <summary>
        /// The first entity creates Fields with its ReferenceName as template, and builds child
        /// fields only when that template is empty. Each later entity with children has its built
        /// fields merged into the existing array.
        /// </summary>
        protected override void BuildResourceFields(Resource resource, ICollection<IFieldEntity> entities)
        {
            foreach (var pe in entities)
            {
                var pet = pe.ReferenceName;
                var pec = pe.GetChildren();
                if (resource.Fields == null)
                {
                    resource.Fields = new Fields
                    {
                        Template = pet,
                    };

                    if (string.IsNullOrEmpty(resource.Fields.Template))
                        resource.Fields.Field = BuildFields(pec);
                }
                else if (pec.Count > 0)
                {
                    resource.Fields.Field = MergeFields(resource.Fields.Field, BuildFields(pec).ToArray());
                }
            }
        }
    }
}
