/*
 * Builds the REST resource configuration for an imported SOAP service on top of BaseBuilder, which
 * is expected to call the protected overrides. Every operation kind is configured as POST. The
 * read operation carries one body parameter whose name selects the SOAP 1.1 or 1.2 content type
 * from SoapVersion, so SoapVersion must be set before the template resource is built. Field
 * building collapses a lone root element into a template reference, so the resource does not list
 * every nested field.
 */
using WelreRio.Rest.Configuration;
using WelreRio.Rest.Importer.Base;
using WelreRio.Rest.Importer.Base.Adapter.Entity;
using WelreRio.Rest.Importer.Base.Builder;
using WelreRio.Rest.Importer.Wsdl.Entity;
using System.Collections.Generic;
using System.Linq;

namespace WelreRio.Rest.Importer.Wsdl
{
    internal sealed class WsdlRcmBuilder : BaseBuilder
    {
        #region WSDL Provider specific code

        #region Private

        /// <summary>
        /// Holds whatever version was assigned; if nothing is assigned it stays at the enum's
        /// default value.
        /// </summary>
        private SoapVersion __soapVersion;

        #endregion

        #region Constructors

        internal WsdlRcmBuilder()
        {
            // Turns on the base builder's field documentation flag for every resource built from
            // WSDL.
            m_generateFieldDocumentation = true;
        }

        #endregion

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the soap version.
        /// </summary>
        /// <value>The soap version.</value>
        public SoapVersion SoapVersion
        {
            get
            {
                return __soapVersion;
            }
            set
            {
                __soapVersion = value;
            }
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Builds the base template resource.
        /// </summary>
        /// <returns>A Resource.</returns>
        protected override Configuration.Resource BuildBaseTemplateResource()
        {
            Configuration.Resource result = new Configuration.Resource();

            result.Name = Consts.EnterpriseAdapterForRestResourceCreateResource_EntityName;

            // Read, Create, Update and Delete are all set to POST, because SOAP calls travel as
            // posted envelopes. Only Read gets the envelope body parameter.
            result.Read = new Configuration.Read[1]
                          {
                              new Configuration.Read
                              {
                                  Method = methodType.POST,
                                  MethodSpecified = true,
                                  Parameters = BuildBaseTemplateResourceRestParameters()
                              }
                          };

            result.Create = new Configuration.Create()
                            {
                                Method = methodType.POST,
                                MethodSpecified = true,
                            };

            result.Update = new Configuration.Update()
                            {
                                Method = methodType.POST,
                                MethodSpecified = true,
                            };

            result.Delete = new Configuration.Delete()
                            {
                                Method = methodType.POST,
                                MethodSpecified = true,
                            };

            return result;
        }

        /// <summary>
        /// Builds the resource fields.
        /// </summary>
        /// <param name="resource">The resource.</param>
        /// <param name="fields">The fields.</param>
        protected override void BuildResourceFields(Configuration.Resource resource, ICollection<IFieldEntity> fields)
        {
            // Fields is created lazily, so merging below always has a container to write into.
            if (resource.Fields == null)
            {
                resource.Fields = new Configuration.Fields();
            }

            //hack to prevent unnecessary fields in the resource continers.
            //First of all it looks confusing and second, when you insert new record 
            //its difficult to configure the container, since it contains all the
            //possible fileds as clildren.
            if (fields.Count == 1)
            {
                var element = fields.First() as SchemaElementEntity;
                // IsTemplate is a bool, so this test is false only when the single field is not a
                // SchemaElementEntity; such a field falls through unchanged.
                if (element?.IsTemplate != null)
                {
                    if (!element.IsTemplate)
                    {
                        // A non-template element that refers to a template becomes a resource
                        // template reference, and its own children replace the field list. An
                        // element with no reference name keeps the original single field.
                        var templateName = element.ReferenceName;
                        if (!string.IsNullOrEmpty(templateName))
                        {
                            resource.Fields.Template = templateName;
                            fields = element.GetChildren();
                        }
                    }
                    else
                    {
                        resource.Fields.Template = element.Name;
                        // A template entity is referred to by name only and contributes no fields.
                        // This empties the collection the caller passed in.
                        fields.Clear();
                    }
                }
            }

            foreach (IFieldEntity entity in fields)
            {
                // Fields are merged one at a time into the existing array, so fields already on
                // the resource are kept alongside the new ones.
                resource.Fields.Field = MergeFields(resource.Fields.Field, new Configuration.Field[] { BuildField(entity) });
            }
        }

        /// <summary>
        /// Builds the base template resource rest parameters.
        /// </summary>
        /// <returns>RestParameter[].</returns>
        private RestParameter[] BuildBaseTemplateResourceRestParameters()
        {
            RestParameter[] restParameters = new RestParameter[1]
                                             {
                                                 new Configuration.RestParameter
                                                 {
                                                     // Anything other than Soap11 picks the SOAP 1.2
                                                     // content type; the value is the envelope
                                                     // placeholder sent as the request body.
                                                     Name = SoapVersion == SoapVersion.Soap11 ?
                                                         WsdlProviderParamType.CONTENT_TYPE_SOAP_1_1 :
                                                         WsdlProviderParamType.CONTENT_TYPE_SOAP_1_2,
                                                     Value = WsdlProviderParamValue.SOAP_ENVELOPE_PLACEHOLDER,
                                                     Type = Configuration.RestParameterType.Body

                                                 }
                                             };
            return restParameters;
        }
        #endregion
    }
}
