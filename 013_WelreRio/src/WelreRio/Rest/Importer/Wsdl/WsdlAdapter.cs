/*
 * Turns a parsed WSDL specification into a REST connection manager configuration.
 * ParseSpecification must run first, because it resets Operations and TemplateElements and wires
 * the parser callbacks that fill them and Document. GetDefaultDataTypeMapping proposes an SSIS
 * type for each distinct schema type, and RemapElementsDataType writes a chosen mapping back onto
 * every flattened element; both empty the shared linkedElements set and hand it to FlattenFields.
 * BuildRcm then feeds the builder the document, the template fields and one resource and action
 * per operation. It derives Read query parameters and result expressions from JSON skeletons of
 * the message schemas, and finally adds a location header carrying the service URL.
 */
using WelreRio.Rest.Importer.Base;
using WelreRio.Rest.Importer.Base.Adapter;
using WelreRio.Rest.Importer.Base.Adapter.Entity;
using WelreRio.Rest.Importer.Wsdl.Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using LitJson;
using WelreRio.Rest.Configuration;

namespace WelreRio.Rest.Importer.Wsdl
{
    /// <summary>
    /// Adapter that pairs a WsdlParser with a WsdlRcmBuilder; its collections stay null until
    /// ParseSpecification runs.
    /// </summary>
    internal sealed class WsdlAdapter : BaseAdapter<WsdlParser, WsdlRcmBuilder>
    {
        /// <summary>
        /// Names of template elements reached while flattening; only FlattenFields receives it, and
        /// IsLinked reads it to decide which template elements BuildRcm emits as fields, so its
        /// content reflects the most recent flattening pass.
        /// </summary>
        private readonly HashSet<string> linkedElements;

        #region constructors

        public WsdlAdapter(WsdlParser parser, WsdlRcmBuilder rcmBuilder)
            : base(parser, rcmBuilder)
        {
            linkedElements = new HashSet<string>();
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Set by the parser's document callback and passed to the builder as the base of the
        /// configuration.
        /// </summary>
        public DocumentEntity Document { get; set; }

        /// <summary>
        /// Named schema types, keyed by name; every ReferenceName lookup in this class indexes this
        /// dictionary, and a later element with the same name replaces an earlier one.
        /// </summary>
        public SortedDictionary<string, SchemaElementEntity> TemplateElements { get; set; }

        public List<OperationEntity> Operations { get; set; }

        /// <summary>
        /// Fixed fields added to the template resource ahead of the schema fields; their names are
        /// the default Values chosen in GetDefaultDataTypeMapping.
        /// </summary>
        private readonly List<SchemaElementEntity> _actionTemplateFields = new List<SchemaElementEntity>
        {
            new SchemaElementEntity("Id") { SSISType = DataType.DT_WSTR.ToString(), Length = 250},
            new SchemaElementEntity("Version") { SSISType = DataType.DT_WSTR.ToString(), Length = 1000},
            new SchemaElementEntity("Deleted") { SSISType = DataType.DT_DBTIMESTAMP.ToString()},
            new SchemaElementEntity("ModelDate") { SSISType = DataType.DT_DBDATE.ToString()}
        };

        #endregion properties

        #region IBaseAdapter

        public override void ParseSpecification(Stream stream)
        {
            // Resets the collections so a second parse does not mix in results from an earlier
            // one.
            InitOperations();

            // The handlers must be attached before Parse, which reports the document, template
            // elements and operations through them.
            Parser.OnDocumentFound = doc => Document = doc;
            Parser.OnTemplateElementFound = element => TemplateElements[element.Name] = element;
            Parser.OnOperationFound = operation => Operations.Add(operation);
            Parser.Parse(stream);
        }

        public override ConnectionManager BuildRcm()
        {
            // The SOAP version is only known after parsing, so BuildRcm must follow
            // ParseSpecification.
            Builder.SoapVersion = Parser.SoapVersion;
            Builder.AddBase(Document, PaginationStyle.None, null);
            Builder.AddBaseTemplateResource();
            Builder.AddTemplateFields(_actionTemplateFields);
            // Only template elements recorded in linkedElements become fields, so this depends on
            // a flattening pass having run since the last parse.
            Builder.AddTemplateFields(TemplateElements.Values.Where(IsLinked));

            string serviceUrl = null;

            foreach (var operation in Operations)
            {
                // The service URL is taken once, from the Description of the first input part of
                // the first operation, and is reused for the location header.
                if (serviceUrl == null)
                {
                    serviceUrl = operation.InputMessage.Parts.FirstOrDefault().Description;
                }

                if (operation.ActionType == ActionType.Read)
                {
                    // Read actions get query parameters built from a JSON skeleton of the input
                    // parts.
                    operation.Parameters.AddRange(BuildActionParameters(operation.InputMessage.Parts));
                    List<string> valueChain;
                    // The ?? runs the fallback search only when no single-child array is found,
                    // and its out argument then replaces valueChain, so the chain always belongs
                    // to whichever search produced outElement.
                    var outElement = GetActionResult(operation.OutputMessage.Parts, out valueChain)
                        ?? GetSingleActionResult(operation.OutputMessage.Parts, out valueChain);
                    if (outElement != null)
                    {
                        // The found element becomes the only output part, so SetFields below works
                        // from the repeating element rather than the whole response.
                        operation.OutputMessage.Parts.Clear();
                        operation.OutputMessage.Parts.Add(outElement);
                    }

                    // Runs even when no result element was found; the chain is then empty and the
                    // expression becomes {Result.[json]}.
                    BuildResultExpression(operation, valueChain);
                }

                if ((operation.ActionType == ActionType.Create) || (operation.ActionType == ActionType.Update) ||
                    (operation.ActionType == ActionType.Delete))
                {
                    // Write actions take their body from the Parameters entry at index 1 instead
                    // of deriving query parameters.
                    operation.Parameters.Add(BuildActionParameterBody());
                }

                // SetFields runs after the parameters and output parts are final, so it sees the
                // adjusted message.
                operation.SetFields();
                Builder.AddResource(operation.ResourceName);
                Builder.AddAction(operation);
            }

            // Builder state accumulates across the calls above; this produces the configuration,
            // which is then patched.
            var connectionManager = Builder.BuildConfiguration();

            connectionManager = ApplyCMChanges(connectionManager, serviceUrl);
            return connectionManager;
        }

        /// <summary>
        /// With no service URL the configuration is returned unchanged; otherwise the first
        /// template resource's first Read action and its Create, Update and Delete actions each
        /// gain a location HTTP header.
        /// </summary>
        private ConnectionManager ApplyCMChanges(ConnectionManager connectionManager, string serviceUrl)
        {
            if (serviceUrl == null)
            {
                return connectionManager;
            }
            var templateResource = connectionManager.Resources.Template.Resource.FirstOrDefault();
            templateResource.Read.First().Parameters = AddLocationParameter(templateResource.Read.First().Parameters, serviceUrl);
            templateResource.Create.Parameters = AddLocationParameter(templateResource.Create.Parameters, serviceUrl);
            templateResource.Update.Parameters = AddLocationParameter(templateResource.Update.Parameters, serviceUrl);
            templateResource.Delete.Parameters = AddLocationParameter(templateResource.Delete.Parameters, serviceUrl);
            return connectionManager;
        }

        /// <summary>
        /// Appends a location header parameter carrying the service URL; a null list yields a
        /// one-item array, and a list of two parameters yields three.
        /// </summary>
        private RestParameter[] AddLocationParameter(IEnumerable<RestParameter> parameters, string serviceUrl)
        {
            var parametersArray = new RestParameter[parameters == null ? 1 : parameters.Count() + 1];
            if (parameters == null)
            {
                parametersArray[0] = new RestParameter
                {
                    Name = "location",
                    Value = serviceUrl,
                    Type = RestParameterType.HttpHeader
                };
            }
            else
            {
                parametersArray = parameters.Concat(new[] { new RestParameter
                {
                    Name = "location",
                    Value = serviceUrl,
                    Type = RestParameterType.HttpHeader
                } }).ToArray();
            }
            return parametersArray;
        }

        /// <summary>
        /// Writes the SSIS type and template of the matching mapping entry onto every typed
        /// element; First throws if a type has no entry, so the mapping must cover every type
        /// GetDocumentTypes reports, as GetDefaultDataTypeMapping's output does.
        /// </summary>
        public void RemapElementsDataType(List<DataTypeMapEntity> dataTypeMapping)
        {
            // Emptied so the flattening below rebuilds the linked set from scratch.
            linkedElements.Clear();
            foreach (var op in Operations)
            {
                foreach (var element in FlattenAllElements(op))
                {
                    if (!string.IsNullOrEmpty(element.Type))
                    {
                        var ssisDataType = dataTypeMapping.Where(e => e.Type == element.Type).Select(e => e.SsisDataType).First();
                        var templateType = dataTypeMapping.Where(e => e.Type == element.Type).Select(e => e.Template).First();
                        element.SSISType = ssisDataType;
                        element.Template = templateType;
                    }
                }
            }
        }

        #endregion IBaseAdapter

        #region Private methods

        private void InitOperations()
        {
            Operations = new List<OperationEntity>();
            TemplateElements = new SortedDictionary<string, SchemaElementEntity>();
        }

        /// <summary>
        /// Builds one mapping entry per distinct element type with a list of choices and a default;
        /// matching is case-insensitive, so "dateTime" is tested as "datetime", and the first
        /// matching branch wins.
        /// </summary>
        public List<DataTypeMapEntity> GetDefaultDataTypeMapping(List<string> availableDataTypes)
        {
            var types = GetDocumentTypes();
            var dataTypeMapping = types.Select(g => new DataTypeMapEntity(g)).ToList();
            foreach (var entity in dataTypeMapping)
            {
                var tmpType = entity.Type.ToLower();
                if (WsdlDataTypeConsts.StringTypes.Contains(tmpType))
                {
                    // String types default to the Id field; assigning availableDataTypes shares
                    // one list instance among every entity given it.
                    entity.Source = availableDataTypes;
                    entity.Value = "Id";
                }
                else if (tmpType == "base64binary")
                {
                    // Here the entity's existing Source list is extended rather than replaced.
                    entity.Source.Add(DataType.DT_BYTES.ToString());
                    entity.Value = DataType.DT_BYTES.ToString();
                }
                else if (WsdlDataTypeConsts.IntegerTypes.Contains(tmpType))
                {
                    entity.Source = DataTypeConsts.CommonIntegerDataTypes;
                    entity.Value = DataType.DT_I4.ToString();
                }
                else if (WsdlDataTypeConsts.RealNumberTypes.Contains(tmpType))
                {
                    entity.Source = DataTypeConsts.CommonNumberDataTypes;
                    entity.Value = DataType.DT_DECIMAL.ToString();
                }
                else if (WsdlDataTypeConsts.BinaryTypes.Contains(tmpType))
                {
                    entity.Source.Add(DataType.DT_BYTES.ToString());
                    entity.Value = DataType.DT_BYTES.ToString();
                }
                else if (tmpType == "boolean")
                {
                    entity.Source = availableDataTypes;
                    entity.Value = "Deleted";
                }
                else if (tmpType == "datetime")
                {
                    entity.Source = availableDataTypes;
                    entity.Value = "ModelDate";
                }
                else
                {
                    // Any type not recognised above defaults to the Version field.
                    entity.Source = availableDataTypes;
                    entity.Value = "Version";
                }
            }

            return dataTypeMapping;
        }

        /// <summary>
        /// Collects the distinct non-empty Type values across all operations' flattened elements,
        /// and as a side effect refills linkedElements.
        /// </summary>
        private HashSet<string> GetDocumentTypes()
        {
            linkedElements.Clear();
            var documentTypes = new HashSet<string>();
            foreach (var operation in Operations)
            {
                foreach (var element in FlattenAllElements(operation))
                {
                    if (!string.IsNullOrEmpty(element.Type))
                    {
                        documentTypes.Add(element.Type);
                    }
                }
            }

            return documentTypes;
        }

        /// <summary>
        /// Lazily yields the flattened fields of each operation element; FlattenFields resolves
        /// references through TemplateElements.
        /// </summary>
        private IEnumerable<SchemaElementEntity> FlattenAllElements(OperationEntity op)
        {
            foreach (var element in op.OperationElements)
            {
                foreach (var flattedField in FlattenFields(element, new List<SchemaElementEntity>(), linkedElements, TemplateElements))
                {
                    yield return flattedField;
                }
            }
        }

        private bool IsLinked(SchemaElementEntity e)
        {
            return linkedElements.Contains(e.Name);
        }

        /// <summary>
        /// Body parameter for write actions, whose value is the placeholder {Parameters[1].Value}.
        /// </summary>
        private ParameterEntity BuildActionParameterBody()
        {
            return new ParameterEntity("BodyParameter", DataLocation.Body)
            {
                IsRestOnly = true,
                Value = string.Format("{{{0}}}", "Parameters[1].Value")
            };
        }

        /// <summary>
        /// Builds a JSON skeleton for each input part; the Select is lazy, so BuildQuery runs only
        /// when the sequence is enumerated.
        /// </summary>
        private IEnumerable<ParameterEntity> BuildActionParameters(IEnumerable<SchemaElementEntity> elements)
        {
            var data = elements.Select(BuildQuery);
            var element = elements.FirstOrDefault();

            if (data.Equals(null) || element.Equals(null))
            {
                return null;
            }

            var parameters = BuildActionQueryParameters(data, element);
            if (parameters != null)
            {
                return parameters;
            }

            return new[]
            {
                new ParameterEntity(element.Name, DataLocation.Query)
                {
                    IsRequired = true,
                    Editor = "TextEditor",
                    DefaultValue = data.First().ToJson()
                }
            };
        }

        /// <summary>
        /// Turns each top-level key of the first part's skeleton into a query parameter. For a part
        /// GetItem with leaf children id and name, the skeleton is {"id":"","name":""}, giving two
        /// parameters without defaults, because a value that is empty or the JSON "" counts as no
        /// default.
        /// </summary>
        private IEnumerable<ParameterEntity> BuildActionQueryParameters(IEnumerable<JsonData> data, SchemaElementEntity element)
        {
            var parameters = new List<ParameterEntity>();
            var properties = data.First();
            foreach (string key in properties.Keys)
            {
                string defaultValue = properties[key].ToJson();
                bool hasDefaultValue = !(string.IsNullOrEmpty(defaultValue) || defaultValue == "\"\"" ? true : false);

                parameters.Add(new ParameterEntity(key, DataLocation.Query)
                {
                    DefaultValue = hasDefaultValue ? defaultValue : null,
                    Editor = hasDefaultValue ? "TextEditor" : null
                });
            }

            if (parameters != null)
            {
                // Adds a body parameter whose value is the placeholder {Parameters[<part name>]},
                // naming the first input part.
                parameters.Add(new ParameterEntity("BodyParameter", DataLocation.Body)
                {
                    IsRestOnly = true,
                    Value = string.Format("{{{0}}}", $"Parameters[{element.Name}]")
                });

                return parameters;
            }

            return null;
        }

        /// <summary>
        /// The part's own namespace becomes the main namespace, so only elements from other
        /// namespaces get q-prefixed keys; numbering starts at 10.
        /// </summary>
        private JsonData BuildQuery(SchemaElementEntity element)
        {
            var prefixes = new QueryPrefixes
            {
                mainNamespace = element.Description,
                prefixNumber = 10
            };
            var json = new JsonData();
            var result = BuildElementQuery(element, json, null, ref prefixes);
            if (string.IsNullOrEmpty(result.ToJson()))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Does nothing when the element belongs to the main namespace. Otherwise, for each key of
        /// the form q&lt;digits&gt;:&lt;text&gt;, it adds an xmlns: entry built from the captured
        /// text with the element's Description as value, unless one exists, and strips that same
        /// entry from the nested object so it is declared once.
        /// </summary>
        private static void InjectXmlns(JsonData properties, SchemaElementEntity element, string mainNamespaces)
        {
            // Keys.Count() is re-evaluated on every pass, so keys added inside the loop are also
            // visited.
            for (var i = 0; i < properties.Keys.Count(); i++)
            {
                if (element.Description == mainNamespaces)
                {
                    break;
                }

                var value = properties.Keys.ElementAt(i);
                var elementPrefix = Regex.Match(value, @"q\d+:(\w+\W*\w+)")?.Groups[1].ToString();

                if (!string.IsNullOrEmpty(elementPrefix))
                {
                    if (!properties.Keys.Contains($"xmlns:{elementPrefix}"))
                    {
                        properties[$"xmlns:{elementPrefix}"] = element.Description;

                        if (properties[value].IsObject)
                        {
                            properties[value] = RemoveQuery(properties[value], $"xmlns:{elementPrefix}");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new object holding every property except key; non-object values are returned
        /// as they are.
        /// </summary>
        private static JsonData RemoveQuery(JsonData properties, string key)
        {
            if (properties.IsObject)
            {
                var newProperties = new JsonData();
                foreach (var prop in properties.Keys.Where(a => a != key))
                {
                    newProperties[prop] = properties[prop];
                }

                return newProperties;
            }

            return properties;
        }

        /// <summary>
        /// Searches each output part depth-first for an array element that is its parent's only
        /// child; a failed search leaves the shared chain empty again before the next part is
        /// tried.
        /// </summary>
        private SchemaElementEntity GetActionResult(IEnumerable<SchemaElementEntity> elements, out List<string> valueChain)
        {
            valueChain = new List<string>();

            foreach (var child in elements)
            {
                var r = GetRepeatingElement(child, valueChain, e => e.IsArray && e.Parent.Children.Count == 1);
                if (r != null)
                {
                    return r;
                }
            }

            return null;
        }

        /// <summary>
        /// Used only when the output message has exactly one part. It descends through untyped,
        /// non-array wrappers (unreferenced with at most one child, or referenced with no children)
        /// and stops at the first element that is not such a wrapper.
        /// </summary>
        private SchemaElementEntity GetSingleActionResult(IReadOnlyList<SchemaElementEntity> elements, out List<string> valueChain)
        {
            valueChain = new List<string>();
            if (elements.Count() == 1)
            {
                return GetRepeatingElement(elements[0], valueChain, e =>
                    !(!e.IsArray && string.IsNullOrEmpty(e.Type)
                     && ((string.IsNullOrEmpty(e.ReferenceName) && e.Children.Count <= 1) ||
                        (!string.IsNullOrEmpty(e.ReferenceName) && e.Children.Count == 0))));
            }

            return null;
        }

        /// <summary>
        /// Depth-first search that pushes each non-template name onto valueChain, tests the
        /// element, then its children, then its referenced template, and pops the name on failure.
        /// On success the chain holds the path to the match, for example ["GetItemsResponse",
        /// "Items"], while template names stay out because they are type definitions rather than
        /// document nodes.
        /// </summary>
        private SchemaElementEntity GetRepeatingElement(SchemaElementEntity element, IList<string> valueChain, Func<SchemaElementEntity, bool> complexCheck)
        {
            if (!element.IsTemplate)
                valueChain.Add(element.Name);
            if (complexCheck(element))
            {
                return element;
            }

            foreach (var child in element.Children)
            {
                var r = GetRepeatingElement(child, valueChain, complexCheck);
                if (r != null)
                {
                    return r;
                }
            }

            if (!string.IsNullOrEmpty(element.ReferenceName))
            {
                var r = GetRepeatingElement(TemplateElements[element.ReferenceName], valueChain, complexCheck);
                if (r != null)
                {
                    return r;
                }
            }

            if (!element.IsTemplate)
                valueChain.RemoveAt(valueChain.Count - 1);

            return null;
        }

        /// <summary>
        /// Recursively builds a JSON skeleton of an element: leaves become "" or an array, complex
        /// elements become nested objects, and template elements add no key of their own, merging
        /// their children into the current object.
        /// </summary>
        private JsonData BuildElementQuery(SchemaElementEntity element, JsonData properties, string prefix, ref QueryPrefixes prefixes)
        {
            var hasReference = !string.IsNullOrEmpty(element.ReferenceName);
            var hasChildren = element.Children.Count > 0;
            var isArray = element.IsArray;
            // A prefix is created only at the first element outside the main namespace;
            // descendants receive it through the prefix argument and keep it.
            if (element.Description != prefixes.mainNamespace && prefix == null)
            {
                var docNamespace = new Uri(element.Description);
                // The prefix letter is always "q", matching the pattern in InjectXmlns.
                // Description must parse as an absolute Uri, or the constructor throws.
                var result = "q";
                // prefixNumber is passed by ref, so the counter is shared across the whole
                // recursion and each new foreign namespace gets a distinct number. For example,
                // the first gets "q10:" and the next gets "q11:".
                prefix = $"{result}{prefixes.prefixNumber++}";
                prefix += ":";
            }

            if (!element.IsTemplate)
            {
                var key = prefix + element.Name;
                // An element is a leaf when it has neither children nor a reference, or when it is
                // new here, has no children and its referenced template has no children and no
                // reference of its own.
                if (!hasChildren && !hasReference || (!properties.Keys.Contains(element.Name) && !hasChildren && TemplateElements[element.ReferenceName].Children.Count == 0 && TemplateElements[element.ReferenceName].ReferenceName == null))
                {
                    var jdata = new JsonData(string.Empty);
                    if (isArray) jdata.SetJsonType(JsonType.Array);

                    properties[key] = jdata;
                    return properties;
                }
                else
                {
                    properties[key] = new JsonData();
                    // Descends so the reference and children below fill this element's own object,
                    // and that object is what gets returned.
                    properties = properties[key];
                }
            }

            // A referenced type's children are merged into the current object, since the template
            // itself adds no key.
            if (hasReference) { BuildElementQuery(TemplateElements[element.ReferenceName], properties, prefix, ref prefixes); }

            foreach (var child in element.Children)
            {
                BuildElementQuery(child, properties, prefix, ref prefixes);
            }

            // Runs after the children are built, so it sees every prefixed key at this level.
            InjectXmlns(properties, element, prefixes.mainNamespace);

            return properties;
        }

        /// <summary>
        /// Joins the chain so each intermediate level indexes its first item; ["A", "B", "C"]
        /// becomes "A[0].B[0].C".
        /// </summary>
        private string BuildDocumentNamespace(IReadOnlyCollection<string> valueChain)
        {
            return valueChain.Count == 0 ? string.Empty : string.Join("[0].", valueChain);
        }

        /// <summary>
        /// For the chain ["GetItemsResponse", "Items"] this yields
        /// {Result.GetItemsResponse[0].Items[json]}.
        /// </summary>
        private void BuildResultExpression(OperationEntity operation, IReadOnlyCollection<string> valueChain)
        {
            var source = BuildDocumentNamespace(valueChain);
            operation.ResultExpression = string.Format("{{{0}}}", $"Result.{source}[json]");
        }

        /// <summary>
        /// Passed by ref so that increments of prefixNumber in nested calls are visible to every
        /// caller.
        /// </summary>
        private struct QueryPrefixes
        {
            public string mainNamespace;
            public int prefixNumber;
        }

        #endregion
    }
}
