/*
 * Turns an OpenAPI specification stream into a connection-manager configuration whose fields carry
 * SSIS data types. ParseSpecification resets the collections, sets parser callbacks that fill the
 * document, authentications, template properties, supported endpoints and content types, then
 * derives result expressions for read endpoints. Callers can then filter endpoints by content
 * type, build a default type-and-format-to-SSIS mapping and apply a mapping to endpoint fields.
 * BuildRcm then passes everything to the builder. Both flatten passes clear the
 * allowed-template-property name set and hand it to the base FlattenFields, and BuildRcm reads
 * that set to choose which parsed template properties to emit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreRio.Rest.Configuration;
using WelreRio.Rest.Importer.Base;
using WelreRio.Rest.Importer.Base.Adapter;
using WelreRio.Rest.Importer.Base.Adapter.Entity;
using WelreRio.Rest.Importer.OpenApi.Entity;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.Rest.Importer.OpenApi
{
    internal sealed class OpenApiAdapter : BaseAdapter<OpenApiParser, OpenApiRcmBuilder>
    {
        /// <summary>
        /// Fixed template fields that BuildRcm adds before any parsed ones; ResultJsonPath is the
        /// user variable that SetResultExpression falls back to.
        /// </summary>
        private readonly List<PropertyEntity> _templateProperties = new List<PropertyEntity>
        {
            new PropertyEntity("BaseSite")
            {
                SSISType = DataType.DT_WSTR.ToString(),
                Length = 250
            },
            new PropertyEntity("token")
            {
                SSISType = DataType.DT_WSTR.ToString(),
                Length = 1000
            },
            new PropertyEntity("HtmlDecode")
            {
                SSISType = DataType.DT_BOOL.ToString()
            },
            new PropertyEntity("ResultJsonPath")
            {
                SSISType = DataType.DT_WSTR.ToString()
            }
        };

        /// <summary>
        /// Names of parsed template properties that BuildRcm may emit. It is cleared at the start
        /// of each flatten pass and passed to the base FlattenFields, so its content reflects the
        /// latest GetDefaultDataTypeMapping or RemapPropertiesDataType call.
        /// </summary>
        private readonly HashSet<string> _allowedPropertiesAsTemplateProperties;

        public OpenApiAdapter(OpenApiParser parser, OpenApiRcmBuilder builder)
            : base(parser, builder)
        {
            _allowedPropertiesAsTemplateProperties = new HashSet<string>();
        }

        /// <summary>
        /// Replaced only when the parser reports a document; InitData leaves it untouched, so a
        /// parse that reports none keeps the previous value.
        /// </summary>
        public DocumentEntity Document
        {
            get;
            set;
        }

        public SortedDictionary<string, PropertyEntity> TemplateProperties
        {
            get;
            set;
        }

        public List<EndpointEntity> Endpoints
        {
            get;
            set;
        }

        public Dictionary<string, bool> ContentTypes
        {
            get;
            set;
        }

        public List<AuthenticationEntity> Authentications
        {
            get;
            set;
        }

        /// <summary>
        /// Both come straight from the parser, so they reflect whatever it collected during Parse.
        /// </summary>
        public HashSet<string> ParsingErrors => Parser.ParameterErrors;

        public HashSet<string> ParsingWarnings => Parser.ParameterWarnings;

        public override void ParseSpecification(System.IO.Stream specificationStream)
        {
            // Fresh collections come first, so the callbacks below never add to the results of an
            // earlier parse.
            InitData();

            // The handlers are set before Parse, since they fill the adapter's collections while
            // the stream is read.
            Parser.OnDocumentFound = document => Document = document;
            Parser.OnAuthenticationFound = AddAuthenticationOnAuthenticationFound;
            Parser.OnTemplatePropertyFound = AddTemplatePropertyOnTemplatePropertyFound;
            // Unsupported endpoints are dropped here, so every later pass sees only actions that
            // BuildRcm can group.
            Parser.OnEndpointFound = endpoint =>
            {
                if (endpoint.ActionType != ActionType.Unsupported)
                {
                    Endpoints.Add(endpoint);
                }
            };
            Parser.OnContentTypeFound = SetContentTypeOnContentTypeFound;

            Parser.Parse(specificationStream);

            // Runs after parsing because it needs both the endpoints and the complete
            // TemplateProperties map.
            SetResultExpression();
        }

        /// <summary>
        /// Gives each read endpoint a result expression taken from its first response. Only a
        /// non-array response that references a non-array template property qualifies; other read
        /// endpoints keep whatever ResultExpression they already had.
        /// </summary>
        private void SetResultExpression()
        {
            foreach (var endpoint in Endpoints.Where(a => a.ActionType == ActionType.Read))
            {
                // A null Responses gives a null count, and null > 0 is false, so such endpoints
                // are skipped like empty ones.
                var actionResponsesCount = endpoint.Responses?.Count;
                if (actionResponsesCount > 0)
                {
                    var property = endpoint.Responses[0].Property;
                    var propertyReferenceName = property?.ReferenceName;

                    if (propertyReferenceName != null
                        && TemplateProperties.TryGetValue(propertyReferenceName, out var templateProperty)
                        && !property.IsArray
                        && !templateProperty.IsArray)
                    {
                        var templatePropertyChildrenCount = templateProperty.Children?.Count;

                        // A wrapper with exactly one templated array child points at that child:
                        // for a template whose single child is an array named items, the
                        // expression becomes @[User::items]. Any other shape uses the
                        // ResultJsonPath variable from the fixed template fields.
                        if (templatePropertyChildrenCount == 1
                            && templateProperty.Children[0].Template != null
                            && templateProperty.Children[0].IsArray)
                        {
                            endpoint.ResultExpression = $"@[User::{templateProperty.Children[0].Name}]";
                        }
                        else
                        {
                            endpoint.ResultExpression = "@[User::ResultJsonPath]";
                        }
                    }
                }
            }
        }

        public override ConnectionManager BuildRcm()
        {
            // The base is set up first, with no pagination and null as the last argument.
            Builder.AddBase(Document, PaginationStyle.None, null);

            Builder.AddBaseTemplateResource();

            Builder.AddAuthentications(Authentications);

            // Fixed fields go first, then only the parsed template properties whose names are in
            // the allowed set. Before any flatten pass that set is empty, so none are added.
            Builder.AddTemplateFields(_templateProperties);

            Builder.AddTemplateFields(
                TemplateProperties.Values.Where(IsAllowedPropertiesAsTemplateProperties));

            // Endpoints are emitted grouped by action in this fixed order, Create through Delete,
            // keeping parse order within each group.
            foreach (var actionType in new List<ActionType>
            {
                ActionType.Create, ActionType.Update, ActionType.Upsert, ActionType.Read, ActionType.Delete
            })
            {
                foreach (var endpoint in Endpoints.Where(a => a.ActionType == actionType))
                {
                    // SetFields is called on each endpoint right before its resource and action
                    // are added.
                    endpoint.SetFields();
                    Builder.AddResource(endpoint.ResourceName);
                    Builder.AddAction(endpoint);
                }
            }

            return Builder.BuildConfiguration();
        }

        /// <summary>
        /// Marks each exchange message allowed or not from the ContentTypes flag stored under its
        /// property name. It keeps endpoints with at least one allowed message or with no messages
        /// at all. The flags set here also decide which messages the later flatten passes read.
        /// </summary>
        public List<EndpointEntity> GetFilteredEndpointsByContentType()
        {
            var result = new List<EndpointEntity>();

            foreach (var endpoint in Endpoints)
            {
                var messages = endpoint.ExchangeMessages.ToList();

                foreach (var message in messages)
                {
                    message.Allowed = ContentTypes[message.Property.Name];
                }

                if (messages.Any(a => a.Allowed) || !messages.Any())
                {
                    result.Add(endpoint);
                }
            }

            return result;
        }

        public List<DataTypeMapEntity> GetDefaultDataTypeMapping(List<string> ignoreTypes)
        {
            // Produces one mapping row per distinct type and format found in the flattened fields
            // of allowed messages, with the formats sorted within each type.
            var formats = GetTypeAndFormatDictionary();
            var dataTypeMapping =
                formats
                    .SelectMany(j => j.Value.OrderBy(b => b).Select(b => new DataTypeMapEntity(j.Key, b))).ToList();

            // Types other than string, boolean, integer and number keep the Source and Value they
            // were constructed with.
            foreach (var entity in dataTypeMapping)
            {
                // Type and format are lowercased only for these comparisons, and the rows keep the
                // original spelling that RemapPropertiesDataType matches against. For example,
                // string with date-time maps to DT_DBTIMESTAMP, string with no format maps to
                // DT_WSTR, and integer with int32 maps to DT_I4.
                var type = entity.Type.ToLower();
                var format = entity.Format?.ToLower();
                if (type == "string")
                {
                    // Every string row gets the same ignoreTypes list instance, so a change made
                    // through one row's Source shows in all of them.
                    entity.Source = ignoreTypes;
                    if (format == "date-time")
                    {
                        entity.Value = DataType.DT_DBTIMESTAMP.ToString();
                    }
                    else if (format == "uuid")
                    {
                        entity.Value = DataType.DT_GUID.ToString();
                    }
                    else
                    {
                        entity.Value = DataType.DT_WSTR.ToString();
                    }
                }
                else if (type == "boolean")
                {
                    // Boolean rows append to the Source the entity already holds rather than
                    // replacing it.
                    entity.Source.Add(DataType.DT_BOOL.ToString());
                    entity.Value = DataType.DT_BOOL.ToString();
                }
                else if (type == "integer")
                {
                    entity.Source = DataTypeConsts.CommonIntegerDataTypes;

                    entity.Value = format == "int64" ? DataType.DT_I8.ToString() : DataType.DT_I4.ToString();
                }
                else if (type == "number")
                {
                    entity.Source = DataTypeConsts.CommonNumberDataTypes;
                    entity.Value = DataType.DT_DECIMAL.ToString();
                }
            }

            return dataTypeMapping;
        }

        /// <summary>
        /// Sets the SSIS type and template of each simple field from the first mapping row that
        /// matches its type and format exactly. Each such pair needs a row, as the rows from
        /// GetDefaultDataTypeMapping over the same endpoints and Allowed flags provide, because
        /// First throws when nothing matches.
        /// </summary>
        public void RemapPropertiesDataType(List<DataTypeMapEntity> dataTypeMapping)
        {
            _allowedPropertiesAsTemplateProperties.Clear();

            foreach (var endpoint in Endpoints)
            {
                var properties = FlattenFields(endpoint);

                foreach (var property in properties)
                {
                    if (!property.IsComposite && !property.IsEnum)
                    {
                        var ssisDataType = dataTypeMapping
                            .Where(e => e.Type == property.Type && e.Format == property.Format)
                            .Select(h => h.SsisDataType).First();

                        var package = dataTypeMapping
                            .Where(i => i.Type == property.Type && i.Format == property.Format)
                            .Select(j => j.Template).First();

                        property.SSISType = ssisDataType;
                        property.Template = package;
                    }
                }
            }
        }

        private void InitData()
        {
            Endpoints = new List<EndpointEntity>();
            ContentTypes = new Dictionary<string, bool>();
            TemplateProperties = new SortedDictionary<string, PropertyEntity>();
            Authentications = new List<AuthenticationEntity>();
        }

        /// <summary>
        /// Get Dictionary that contains as key Type and as value all formats for this Type
        /// </summary>
        private Dictionary<string, List<string>> GetTypeAndFormatDictionary()
        {
            // Cleared before flattening because FlattenFields receives this set; without the
            // clear, names from an earlier pass would remain and BuildRcm could emit them.
            _allowedPropertiesAsTemplateProperties.Clear();
            var formatTypes = new Dictionary<string, List<string>>();

            foreach (var endpoint in Endpoints)
            {
                var properties = FlattenFields(endpoint);

                foreach (var property in properties)
                {
                    // Composite and enum fields are left out, so they get no mapping row and
                    // RemapPropertiesDataType leaves them alone too.
                    if (!property.IsComposite && !property.IsEnum)
                    {
                        // Formats are deduplicated per type: integer fields with int32, int64 and
                        // int32 give integer mapped to [int32, int64].
                        if (formatTypes.ContainsKey(property.Type))
                        {
                            if (!formatTypes[property.Type].Contains(property.Format))
                            {
                                formatTypes[property.Type].Add(property.Format);
                            }
                        }
                        else
                        {
                            formatTypes[property.Type] = new List<string> { property.Format };
                        }
                    }
                }
            }

            return formatTypes;
        }

        /// <summary>
        /// Lazy iterator, so nothing is flattened until the caller enumerates. Each allowed
        /// message's property is flattened with a fresh list, together with the shared allowed set
        /// and TemplateProperties.
        /// </summary>
        private IEnumerable<PropertyEntity> FlattenFields(EndpointEntity endpoint)
        {
            foreach (var property in
                endpoint.ExchangeMessages.Where(a => a.Allowed).Select(a => a.Property))
                foreach (var flattenedProperty in
                    FlattenFields(property, new List<PropertyEntity>(), _allowedPropertiesAsTemplateProperties,
                        TemplateProperties))
                    yield return flattenedProperty;
        }

        private void AddAuthenticationOnAuthenticationFound(AuthenticationEntity authentication)
        {
            Authentications.Add(authentication);
        }

        private void AddTemplatePropertyOnTemplatePropertyFound(PropertyEntity property)
        {
            if (property != null)
            {
                // A later property with the same name replaces the earlier one; null properties
                // are ignored.
                TemplateProperties[property.Name] = property;
            }
        }

        private void SetContentTypeOnContentTypeFound(string contentType)
        {
            // Matching uses a lowercased, trimmed copy with prefix tests, so anything after a
            // matching prefix is ignored, but the flag is stored under the raw string.
            var cleanedContentType = contentType.ToLower().Trim();

            if (cleanedContentType.StartsWith(ContentTypeConsts.FormUrlEncodedContentType)
                || cleanedContentType.StartsWith(ContentTypeConsts.JsonContentType)
                || cleanedContentType.StartsWith(ContentTypeConsts.XmlContentType))
            {
                ContentTypes[contentType] = true;
            }
            else
            {
                ContentTypes[contentType] = false;
            }
        }

        private bool IsAllowedPropertiesAsTemplateProperties(PropertyEntity a)
        {
            // Matches on the exact name with the set's default case-sensitive comparer.
            return _allowedPropertiesAsTemplateProperties.Contains(a.Name);
        }
    }
}
