/*
 * Turns an OpenAPI specification stream into a connection manager configuration.
 * ParseSpecification resets the collections and wires parser callbacks that fill the document,
 * authentications, template properties, endpoints and content types, then derives result
 * expressions for read endpoints. GetFilteredEndpointsByContentType marks each exchange message as
 * allowed or not, and GetAllEndpointProperties later reads only allowed messages, so filtering
 * must run before the type-mapping calls. GetDefaultDataTypeMapping proposes a mapping and
 * RemapPropertiesDataType applies a chosen one. BuildRcm then emits the configuration, using the
 * set of sample-generated field names that the mapping passes clear and pass into FlattenFields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelreRio.Rest.Importer.Base;
using WelreRio.Rest.Importer.Base.Adapter;
using WelreRio.Rest.Importer.Base.Adapter.Entity;
using WelreRio.Rest.Importer.OpenApi.Entity;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using ConnectionManager = WelreRio.Rest.Configuration.ConnectionManager;

namespace WelreRio.Rest.Importer.OpenApi
{
    internal sealed class OpenApiAdapter : BaseAdapter<OpenApiParser, OpenApiRcmBuilder>
    {
        /// <summary>
        /// Names of template properties; cleared at the start of each flattening pass, and BuildRcm
        /// adds only the template properties whose names it holds.
        /// </summary>
        private readonly HashSet<string> _generatedFieldsWithSample;
        /// <summary>
        /// Fixed extra fields added to the template ahead of the sample-generated ones; only the
        /// two wide-string entries carry a length.
        /// </summary>
        private readonly List<PropertyEntity> covers = new List<PropertyEntity>
        {
            new PropertyEntity("result_size") { SSISType = DataType.DT_WSTR.ToString(), Length = 250 },
            new PropertyEntity("request_UVI") { SSISType = DataType.DT_WSTR.ToString(), Length = 1000 },
            new PropertyEntity("request_UID") { SSISType = DataType.DT_DBTIMESTAMP.ToString() },
            new PropertyEntity("request_save_uvi") { SSISType = DataType.DT_DBDATE.ToString() },
        };

        public OpenApiAdapter(OpenApiParser parser, OpenApiRcmBuilder builder) : base(parser, builder)
        {
            _generatedFieldsWithSample = new HashSet<string>();
        }

        public DocumentEntity Document { get; set; }

        public SortedDictionary<string, PropertyEntity> TemplateProperties { get; set; }

        public List<EndpointEntity> Endpoints { get; set; }

        public Dictionary<string, bool> ContentTypes { get; set; }

        public List<AuthenticationEntity> Authentications { get; set; }

        /// <summary>
        /// Both properties expose the parser's own sets rather than copies, so they reflect the
        /// latest parse.
        /// </summary>
        public HashSet<string> ParsingErrors => Parser.ParameterErrors;

        public HashSet<string> ParsingWarnings => Parser.ParameterWarnings;

        public override void ParseSpecification(Stream specificationStream)
        {
            // Must run before the callbacks fire, so that each parse starts from empty collections
            // instead of appending to the previous one.
            Initialize();

            Parser.OnDocumentFound = HandleDocumentFound;
            Parser.OnAuthenticationFound = e => Authentications.Add(e);
            Parser.OnTemplatePropertyFound = e =>
            {
                if (null != e)
                {
                    // The indexer overwrites, so a later template with the same name replaces the
                    // earlier one; null results are dropped.
                    TemplateProperties[e.Name] = e;
                }
            };
            Parser.OnEndpointFound = HandleEndpointFound;
            Parser.OnContentTypeFound = t =>
            {
                // The raw string is kept as the key, while the check uses a lowered, trimmed copy.
                var c = t.ToLower().Trim(); //some might end with "; charset=utf-8". Checking the beginning only
                // For example "Application/JSON; charset=utf-8" maps to true, while
                // "application/xml" maps to false.
                ContentTypes[t] = c.StartsWith("application/json") || c.StartsWith("application/text") || c.StartsWith("text/xml"); 
            };
          
            Parser.Parse(specificationStream);

            // Runs after Parse because it needs both Endpoints and TemplateProperties to be
            // complete.
            FillResultExpression();

        }

        private void FillResultExpression()
        {
            // Only read endpoints are considered, and only their first response.
            foreach (var endpoint in Endpoints.Where(x => x.ActionType == ActionType.Read))
            {
                if (endpoint.Responses?.Count > 0)
                {
                    var prp = endpoint.Responses[0].Property;
                   
                    // Applies when the first response references a known template and neither the
                    // response nor the template is an array.
                    if (prp?.ReferenceName != null &&
                        TemplateProperties.TryGetValue(prp.ReferenceName, out var template) &&
                        !prp.IsArray &&
                        !template.IsArray)
                    {
                        //if there is 1 element in response that is reference to template and that element is an array of references to template
                        // then build expression with template child that is an array (e.g data, results)
                        if (template.Children?.Count == 1 &&
                            template.Children[0].Template!=null && 
                            template.Children[0].IsArray)
                        {
                            // For example, a template whose single child "data" is an array with a
                            // template gives "@[User::Generated_Query_Response_Template].data;".
                            endpoint.ResultExpression = "@[User::Generated_Query_Response_Template]." + template.Children[0].Name +  ";";
                        }
                        else
                        {
                            // Otherwise the whole template object is the result.
                            endpoint.ResultExpression = "@[User::Generated_Query_Response_Template];";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Relies on ParseSpecification having run, and on the sample-generated names left by the
        /// latest mapping pass.
        /// </summary>
        public override ConnectionManager BuildRcm()
        {
            //set baseUrl
            Builder.AddBase(Document, PaginationStyle.None, null);
            
            //add "template" resource
            Builder.AddBaseTemplateResource();

            //add code authentication to configuration
            Builder.AddAuthentications(Authentications);

            //add covers fields
            Builder.AddTemplateFields(covers);
                
            //add template fields that were generated with a sample
            Builder.AddTemplateFields(TemplateProperties.Values.Where(x=>_generatedFieldsWithSample.Contains(x.Name)));

            //add resources and actions. The order is create, update, upsert, read, delete

            foreach (var actionType in new List<ActionType>
            {
                ActionType.Create,            
                ActionType.Update,
                ActionType.Upsert,
                ActionType.Read,
                ActionType.Delete
            })
            {
                // Re-filtering per action type emits endpoints grouped by type in the listed
                // order, keeping parse order within each group.
                foreach (var e in Endpoints.Where(a => a.ActionType == actionType))
                {
                    e.SetFields();
                    // Called once per endpoint, so a resource name shared by several endpoints is
                    // passed more than once.
                    Builder.AddResource(e.ResourceName, null);
                    Builder.AddAction(e);
                }
            }

            return Builder.BuildConfiguration();
        }

        public List<EndpointEntity> GetFilteredEndpointsByContentType()
        {
            var endpoints = new List<EndpointEntity>();
            foreach (var e in Endpoints)
            {
                var list = e.ExchangeMessages.ToList();
                foreach (var exchangeMessageEntity in list)
                {
                    // Property.Name is read from ContentTypes with the indexer, so a name missing
                    // from it throws KeyNotFoundException.
                    exchangeMessageEntity.Allowed = ContentTypes[exchangeMessageEntity.Property.Name];
                }

                // An endpoint with xml and json messages is kept, one with only xml is dropped,
                // and one with no messages is kept.
                if (list.Any(a => a.Allowed) || !list.Any())
                {
                    endpoints.Add(e);
                }
            }
            return endpoints;
        }

        public List<DataTypeMapEntity> GetDefaultDataTypeMapping(List<string> m)
        {
            // One entry per distinct type and format pair, with formats sorted per type;
            // {"integer": ["int64", null]} yields (integer, null) then (integer, int64), since
            // null sorts first.
            var dataTypeMap = GetUniqueTypeMap().SelectMany(x => x.Value.OrderBy(b => b).Select(c => new DataTypeMapEntity(x.Key, c))).ToList();

            foreach (var mapEntity in dataTypeMap)
            {
                // Comparison is case-insensitive here, while the entries keep the original casing
                // of Type and Format.
                var type = mapEntity.Type.ToLower();
                var format = mapEntity.Format?.ToLower();

                if (type == "string")
                {
                    // Every string entry is given the same list object m, not a copy.
                    mapEntity.Source = m;

                    // The format picks the value: "date" gives DT_DATE, "date-time" gives
                    // DT_DBTIMESTAMP, and any other format, including none, gives DT_WSTR.
                    if (format == "date")
                    {
                        mapEntity.Value = DataType.DT_DATE.ToString();
                        continue;
                    }

                    if (format == "date-time")
                    {
                        mapEntity.Value = DataType.DT_DBTIMESTAMP.ToString();
                        continue;
                    }

                    mapEntity.Value = DataType.DT_WSTR.ToString();
                    continue;
                }

                if (type == "boolean")
                {
                    // Appends to whatever Source the entry already holds instead of replacing it.
                    mapEntity.Source.Add(DataType.DT_BOOL.ToString());
                    mapEntity.Value = DataType.DT_BOOL.ToString();
                    continue;
                }

                if (type == "integer")
                {
                    mapEntity.Source = DataTypeConsts.CommonIntegerDataTypes;

                    // For example, "int64" gives DT_I8, while "int32" or no format gives DT_I4.
                    mapEntity.Value = format == "int64" ? DataType.DT_I8.ToString() : DataType.DT_I4.ToString();
                    continue;
                }

                if (type == "number")
                {
                    mapEntity.Source = DataTypeConsts.CommonNumberDataTypes;

                    mapEntity.Value = DataType.DT_DECIMAL.ToString();
                    continue;
                }
            }
            // Types other than these four keep the values they were constructed with.
            return dataTypeMap;
        }

        /// <summary>
        /// The mapping needs an entry with exactly matching, case-sensitive type and format for
        /// every non-composite, non-enum property, otherwise First throws
        /// InvalidOperationException.
        /// </summary>
        public void RemapPropertiesDataType(List<DataTypeMapEntity> mapping)
        {
            // Cleared so the flattening below rebuilds the set of sample-generated names that
            // BuildRcm reads.
            _generatedFieldsWithSample.Clear();
            // remaps the output SSIS data type
            foreach (var actionEntity in Endpoints)
            {
                foreach (var property in GetAllEndpointProperties(actionEntity))
                {
                    if (property.IsComposite || property.IsEnum)
                    {
                        continue;
                    }

                    var ssisType = mapping.Where(e => e.Type == property.Type && e.Format == property.Format).Select(h => h.SsisDataType).First();
                    var templateType = mapping.Where(e => e.Type == property.Type && e.Format == property.Format).Select(j => j.Template).First();

                    property.SSISType = ssisType;
                    property.Template = templateType;

                }
            }
        }

        private void Initialize()
        {
            Endpoints = new List<EndpointEntity>();
            ContentTypes = new Dictionary<string, bool>();
            TemplateProperties = new SortedDictionary<string, PropertyEntity>();
            Authentications = new List<AuthenticationEntity>();
        }

        /// <summary>
        /// Skips the same composite and enum properties as RemapPropertiesDataType, so every
        /// property that is remapped has a pair in the resulting map.
        /// </summary>
        private Dictionary<string, List<string>> GetUniqueTypeMap()
        {
            _generatedFieldsWithSample.Clear();
            var types = new Dictionary<string, List<string>>();
            foreach (var e in Endpoints)
            {
                foreach (var property in GetAllEndpointProperties(e))
                {
                    if (property.IsComposite || property.IsEnum)
                    {
                        continue;
                    }
                    // For example, properties (string, date), (string, null) and (string, date)
                    // give {"string": ["date", null]}.
                    if (types.ContainsKey(property.Type))
                    {
                        if (!types[property.Type].Contains(property.Format))
                        {
                            types[property.Type].Add(property.Format);
                        }
                    }
                    else
                    {
                        types[property.Type] = new List<string> { property.Format };
                    }
                }
            }

            return types;
        }

        private IEnumerable<PropertyEntity> GetAllEndpointProperties(EndpointEntity ep)
        {
            // Only allowed messages contribute, and each root property is flattened with a fresh
            // list along with the shared name set and the template dictionary.
            return ep.ExchangeMessages.Where(a => a.Allowed)
                                      .Select(a=> a.Property)
                                      .SelectMany(property => FlattenFields(property, new List<PropertyEntity>(), _generatedFieldsWithSample, TemplateProperties));
        }

        private void HandleDocumentFound(DocumentEntity document)
        {
            Document = document;
        }

        private void HandleEndpointFound(EndpointEntity endpoint)
        {
            // Unknown endpoints are dropped here, so they are never mapped or built.
            if (endpoint.ActionType != ActionType.Unknown)
            {
                Endpoints.Add(endpoint);
            }
        }

       
    }
}
