/*
 * Reads an OpenAPI definition with Microsoft.OpenApi and reports what it finds through
 * caller-supplied callbacks instead of returning a model. Parse reads the stream and copies the
 * title, version, first server URL, components and paths into private fields. It then raises
 * callbacks in a fixed order: the document, each security scheme, templates for component
 * responses, request bodies and schemas, and finally one endpoint per operation on each usable
 * path. Endpoint and template building both go through GetPropertyEntity, which turns schemas into
 * PropertyEntity trees and reports each content type it inspects. Parameters lacking a schema are
 * collected in ParameterWarnings or ParameterErrors instead of being emitted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelreRio.Rest.Importer.Base;
using WelreRio.Rest.Importer.Base.Adapter.Entity;
using WelreRio.Rest.Importer.Base.Parser;
using WelreRio.Rest.Importer.OpenApi.Entity;
using WelreRio.SqlServer.SSIS;
using Microsoft.OpenApi.Models;
using Microsoft.OpenApi.Readers;
using Microsoft.OpenApi.Validations;

namespace WelreRio.Rest.Importer.OpenApi
{
    internal sealed class OpenApiParser : IParser
    {
        /// <summary>
        /// Set by ParseOpenApiDocument and read by Parse afterwards; like the component and path
        /// fields below, they are overwritten on every Parse call.
        /// </summary>
        private string documentName;
        private string documentVersion;
        private string serviceUrl;
        #region API options

        /// <summary>
        /// Each of these is null when the document or its Components section is absent, which is
        /// why Parse checks them before looping.
        /// </summary>
        private IDictionary<string, OpenApiSecurityScheme> securitySchemes;
        private IDictionary<string, OpenApiResponse> responseSchemas;
        private IDictionary<string, OpenApiRequestBody> requestBodySchemas;
        private IDictionary<string, OpenApiSchema> schemas;
        private OpenApiPaths paths;

        #endregion

        #region Callbacks
        /// <summary>
        /// Invoked directly without null checks, so every callback must be assigned before Parse
        /// runs; OnContentTypeFound is also raised from inside GetPropertyEntity while templates
        /// and endpoints are built.
        /// </summary>
        private Action<DocumentEntity> documentAction;
        private Action<PropertyEntity> templatePropertyAction;
        private Action<EndpointEntity> endpointAction;
        private Action<AuthenticationEntity> authenticationAction;
        private Action<string> contentTypeAction;
        #endregion

        #region Callback registration properties

        public Action<DocumentEntity> OnDocumentFound
        {
            get { return documentAction; }
            set { documentAction = value; }
        }

        public Action<PropertyEntity> OnTemplatePropertyFound
        {
            get { return templatePropertyAction; }
            set { templatePropertyAction = value; }
        }

        public Action<EndpointEntity> OnEndpointFound
        {
            get { return endpointAction; }
            set { endpointAction = value; }
        }

        public Action<AuthenticationEntity> OnAuthenticationFound
        {
            get { return authenticationAction; }
            set { authenticationAction = value; }
        }

        public Action<string> OnContentTypeFound
        {
            get { return contentTypeAction; }
            set { contentTypeAction = value; }
        }

        #endregion

        #region Parameter messages

        /// <summary>
        /// Entries take the form operationId:parameterName; repeated entries collapse in the set,
        /// and nothing here clears them between Parse calls.
        /// </summary>
        private HashSet<string> parameterWarnings = new HashSet<string>();
        private HashSet<string> parameterErrors = new HashSet<string>();

        public HashSet<string> ParameterWarnings
        {
            get { return parameterWarnings; }
            set { parameterWarnings = value; }
        }

        public HashSet<string> ParameterErrors
        {
            get { return parameterErrors; }
            set { parameterErrors = value; }
        }
        #endregion

        /// <summary>
        /// Parses the OpenApi document
        /// </summary>
        /// <param name="stream">OpenApi definition</param>
        public void Parse(Stream stream)
        {
            // Parse disposes the stream it is given once reading finishes, before any callback
            // runs.
            using (stream)
            {
                // An empty ValidationRuleSet is passed and the diagnostic output is discarded, so
                // read problems are not reported from here.
                var document = new OpenApiStreamReader(
                    new OpenApiReaderSettings
                    {
                        RuleSet = new ValidationRuleSet()
                    }).Read(stream, out _);

                // A null document leaves every field null through the null-conditional chains in
                // ParseOpenApiDocument.
                ParseOpenApiDocument(document);
            }

            // callback with resulting document
            OnDocumentFound(new DocumentEntity(documentName, documentVersion, serviceUrl, string.Empty));

            // Component-level schemes are built with detailed set, so their OAuth flow URLs are
            // copied; schemes attached to operations are built without them.
            if (securitySchemes != null)
            {
                foreach (var securitySchemePair in securitySchemes)
                    OnAuthenticationFound(GetAuthEntity(securitySchemePair.Key, securitySchemePair.Value, true));
            }

            // A component response or request body with no content schema yields null, and that
            // null is still passed to OnTemplatePropertyFound.
            if (responseSchemas != null)
            {
                foreach (var responseSchemaPair in responseSchemas)
                    OnTemplatePropertyFound(GetPropertyEntity(responseSchemaPair.Value));
            }

            if (requestBodySchemas != null)
            {
                foreach (var requestBodySchemaPair in requestBodySchemas)
                    OnTemplatePropertyFound(GetPropertyEntity(requestBodySchemaPair.Value));
            }

            // Component schemas are passed with force false, so a schema whose reference id equals
            // its key is expanded into children instead of becoming a reference to itself.
            if (schemas != null)
            {
                foreach (var schemaPair in schemas)
                    OnTemplatePropertyFound(GetPropertyEntity(schemaPair.Key, schemaPair.Value, false));
            }

            if (paths != null)
            {
                foreach (var path in paths)
                {
                    // skip path if not correct
                    if (IsInvalidEndpointPath(path.Key))
                        continue;

                    // Each operation under a path becomes its own endpoint, sharing the same path
                    // string.
                    foreach (var operation in path.Value.Operations)
                        OnEndpointFound(GetEndpointEntity(path.Key, operation.Key, operation.Value));
                }
            }
        }

        /// <summary>
        /// Of the servers list only the first URL is kept.
        /// </summary>
        private void ParseOpenApiDocument(OpenApiDocument document)
        {
            documentName = document?.Info?.Title;
            documentVersion = document?.Info?.Version;
            serviceUrl = document?.Servers?.FirstOrDefault()?.Url;
            securitySchemes = document?.Components?.SecuritySchemes;
            responseSchemas = document?.Components?.Responses;
            requestBodySchemas = document?.Components?.RequestBodies;
            schemas = document?.Components?.Schemas;
            paths = document?.Paths;
        }

        /// <summary>
        /// Builds one endpoint from an operation: base values first, then parameters, security
        /// scopes, responses with a schema, the request body and tags. The name comes from GetName,
        /// which depends on Parse having already rejected paths with no literal segment.
        /// </summary>
        private EndpointEntity GetEndpointEntity(string path, OperationType type, OpenApiOperation operation)
        {
            // set base template values
            var e = new EndpointEntity(
                GetHttpMethod(type),
                GetActionType(type),
                path,
                operation.Description,
                operation.Summary,
                GetName(path),
                operation.OperationId);

            // process path query and header parameters
            foreach (var parameter in operation.Parameters)
            {
                // A parameter without a schema cannot be typed, so it is skipped and logged as an
                // error when required and as a warning otherwise, e.g. an optional limit on
                // operation listPets gives the warning listPets:limit.
                if (parameter.Schema == null)
                {
                    if (!parameter.Required)
                        ParameterWarnings.Add(operation.OperationId + ":" + parameter.Name);
                    else
                        ParameterErrors.Add(operation.OperationId + ":" + parameter.Name);
                    continue;
                }

                e.Parameters.Add(new ParameterEntity(parameter.Name, GetParameterLocation(parameter.In))
                {
                    Type = parameter.Schema.Type,
                    Description = parameter.Description,
                    IsRequired = parameter.Required,
                });
            }

            // get authentication
            foreach (var security in operation.Security)
            {
                // Each security requirement maps a scheme to its scope list; one non-detailed
                // authentication is added per scope, so a scheme listed with no scopes adds
                // nothing.
                foreach (var sec in security)
                {
                    foreach (var token in sec.Value)
                        e.Authentications.Add(GetAuthEntity(token, sec.Key, false));
                }
            }

            // process responses
            foreach (var response in operation.Responses)
            {
                // Response keys are status codes such as 200; responses whose content has no
                // schema are left out.
                var re = GetPropertyEntity(response.Value);
                if (re != null)
                    e.Responses.Add(new ResponseEntity(response.Key, response.Value.Description, re));
            }

            // process request
            var rpe = GetPropertyEntity(operation.RequestBody);
            // The request body is named with rpe.Name, which is the content type key its schema
            // was found under, e.g. application/json.
            if (rpe != null)
                e.RequestBodies.Add(new RequestBodyEntity(rpe.Name, operation.RequestBody.Description, rpe));

            // add tags if needed
            e.Tags.AddRange(operation.Tags.Select(p => p.Name));

            return e;
        }

        /// <summary>
        /// Walks the content entries in order and stops at the first one with a schema, naming the
        /// property after that content type. OnContentTypeFound fires for each entry visited, so
        /// content types after the first schema are not reported. Returns null when the response is
        /// null or no entry has a schema.
        /// </summary>
        private PropertyEntity GetPropertyEntity(OpenApiResponse response)
        {
            if (response == null)
                return null;

            foreach (var content in response.Content)
            {
                OnContentTypeFound(content.Key);

                if (content.Value.Schema != null)
                    return GetPropertyEntity(content.Key, content.Value.Schema, false);
            }

            return null;
        }

        /// <summary>
        /// Same walk as the response overload, applied to a request body.
        /// </summary>
        private PropertyEntity GetPropertyEntity(OpenApiRequestBody requestBody)
        {
            if (requestBody == null)
                return null;

            foreach (var content in requestBody.Content)
            {
                OnContentTypeFound(content.Key);

                if (content.Value.Schema != null)
                    return GetPropertyEntity(content.Key, content.Value.Schema, false);
            }

            return null;
        }

        /// <summary>
        /// Wraps GetPropertyEntity__ with two fallbacks. A plain result (no children, no reference,
        /// not an enum) whose schema carries an additionalProperties schema is re-read from that
        /// schema under the same name, so a map takes its value type. If the result is still plain
        /// and untyped or typed object, it becomes an unspecified composite with template object:
        /// {type: object} without properties ends here, while {type: string} stays a simple
        /// property.
        /// </summary>
        private PropertyEntity GetPropertyEntity(string name, OpenApiSchema schema, bool force)
        {
            var e = GetPropertyEntity__(name, schema, force);

            // check if we have additional properties
            if (e.Children.Count == 0 && string.IsNullOrEmpty(e.ReferenceName) && !e.IsEnum && schema.AdditionalPropertiesAllowed && schema.AdditionalProperties != null)
                e = GetPropertyEntity__(name, schema.AdditionalProperties, false);

            // if nothing identified, then it is a ref_cursor
            if (e.Children.Count == 0 && string.IsNullOrEmpty(e.ReferenceName) && !e.IsEnum)
            {
                if (string.IsNullOrEmpty(e.Type) || e.Type.Equals("object"))
                {
                    e.IsArray = false;
                    e.IsComposite = true;
                    e.IsUnspecified = true;
                    e.Template = "object";
                }
            }

            return e;
        }

        /// <summary>
        /// Builds the entity from one schema with early returns: enums first, then arrays, which
        /// swap schema for their items schema for every later check, then references, then allOf
        /// parts and own properties, which both add children.
        /// </summary>
        private PropertyEntity GetPropertyEntity__(string name, OpenApiSchema schema, bool force)
        {
            var e = new PropertyEntity(name)
            {
                Description = schema.Description,
                Type = schema.Type,
                Format = schema.Format,
            };

            // An enum keeps its scalar type and ignores any properties, reference or allOf.
            if (schema.Enum != null && schema.Enum.Count > 0)
            {
                e.Template = "Enumeration";
                e.IsEnum = true;
                return e;
            }

            // Type is cleared and replaced by the items type; an array without items returns as a
            // composite array with no type.
            if ("array".Equals(e.Type))
            {
                e.IsArray = true;
                e.IsComposite = true;
                e.Type = null;

                if ((schema = schema.Items) == null) return e;
                e.Type = schema.Type;
            }

            // A reference is used unless it points at the name being built; force overrides that
            // check. Nested properties pass force true by default, so they always stop at a
            // reference and do not recurse into it, while a component named Pet whose reference id
            // is Pet gets expanded.
            if (schema.Reference != null && (!name.Equals(schema.Reference.Id) || force))
            {
                e.ReferenceName = schema.Reference.Id;
                e.Template = schema.Reference.Id;
                e.Type = null;
                e.IsComposite = true;
                return e;
            }

            // check all of
            var allOf = schema.AllOf;
            // Inline allOf parts contribute their properties as children, read with force false.
            // Referenced parts name the template: the first becomes ReferenceName and the rest go
            // to AdditionalReferenceNames, e.g. allOf [Base, Audit] gives ReferenceName Base and
            // additional Audit.
            if (allOf != null)
            {
                foreach (var v in allOf)
                {
                    var reference = v.Reference?.Id;
                    if (string.IsNullOrEmpty(reference))
                    {
                        if (v.Properties.Count > 0)
                        {
                            e.IsComposite = true;
                            e.Type = null;
                            e.Children.AddRange(GetPropertyEntities(v.Properties, false));
                        }
                        continue;
                    }

                    if (e.ReferenceName == null)
                    {
                        e.ReferenceName = reference;
                        e.Template = reference;
                        e.Type = null;
                        e.IsComposite = true;
                    }
                    else
                    {
                        if (e.AdditionalReferenceNames == null)
                            e.AdditionalReferenceNames = new List<string>();
                        e.AdditionalReferenceNames.Add(reference);
                    }
                }
            }

            // if request body is of type array, then check for schemas
            if (schema.Properties != null && schema.Properties.Count > 0)
            {
                // Own properties are appended after any allOf children, so both sets end up in
                // Children.
                e.IsComposite = true;
                e.Type = null;
                e.Children.AddRange(GetPropertyEntities(schema.Properties));
            }

            return e;
        }

        /// <summary>
        /// Keeps the dictionary's order; force defaults to true, which makes each property that has
        /// a reference become a reference entity.
        /// </summary>
        private List<PropertyEntity> GetPropertyEntities(IDictionary<string, OpenApiSchema> schemas, bool force = true)
        {
            var pes = new List<PropertyEntity>(schemas.Count);
            foreach (var schema in schemas)
                pes.Add(GetPropertyEntity(schema.Key, schema.Value, force));
            return pes;
        }

        /// <summary>
        /// token is the scheme key when called from Parse and a scope name when called per
        /// operation. Only detailed calls copy flow URLs. Flows are read in the order implicit,
        /// password, authorization code, client credentials, and a later non-null URL overwrites an
        /// earlier one: if implicit and authorizationCode both have authorization URLs, the
        /// authorizationCode one is kept.
        /// </summary>
        private AuthenticationEntity GetAuthEntity(string token, OpenApiSecurityScheme scheme, bool detailed)
        {
            var e = new AuthenticationEntity(token, scheme.Description);

            if (!detailed || scheme.Flows == null)
                return e;

            var flows = scheme.Flows;
            foreach (var flow in new[]
            {
                flows.Implicit,
                flows.Password,
                flows.AuthorizationCode,
                flows.ClientCredentials,
            })
            {
                if (flow == null)
                    continue;

                if (flow.RefreshUrl != null)
                    e.RefreshUrl = flow.RefreshUrl.ToString();
                if (flow.TokenUrl != null)
                    e.TokenUrl = flow.TokenUrl.ToString();
                if (flow.AuthorizationUrl != null)
                    e.AuthenticationUrl = flow.AuthorizationUrl.ToString();
            }
            return e;
        }

        /// <summary>
        /// Operation types without a case here, such as HEAD or OPTIONS, map to OTHER.
        /// </summary>
        private HttpMethod GetHttpMethod(OperationType type)
        {
            switch (type)
            {
                case OperationType.Get:
                    return HttpMethod.GET;
                case OperationType.Patch:
                    return HttpMethod.PATCH;
                case OperationType.Post:
                    return HttpMethod.POST;
                case OperationType.Put:
                    return HttpMethod.PUT;
                case OperationType.Delete:
                    return HttpMethod.DELETE;
                default:
                    return HttpMethod.OTHER;
            }
        }

        /// <summary>
        /// PATCH is treated as Upsert and PUT as Update; any other unlisted operation type gives
        /// None.
        /// </summary>
        private ActionType GetActionType(OperationType type)
        {
            switch (type)
            {
                case OperationType.Get:
                    return ActionType.Read;
                case OperationType.Put:
                    return ActionType.Update;
                case OperationType.Post:
                    return ActionType.Create;
                case OperationType.Delete:
                    return ActionType.Delete;
                case OperationType.Patch:
                    return ActionType.Upsert;
                default:
                    return ActionType.None;
            }
        }

        /// <summary>
        /// A null or unlisted location falls back to Body.
        /// </summary>
        private DataLocation GetParameterLocation(ParameterLocation? location)
        {
            switch (location)
            {
                case ParameterLocation.Path:
                    return DataLocation.Path;
                case ParameterLocation.Query:
                    return DataLocation.Query;
                case ParameterLocation.Header:
                    return DataLocation.Header;
                case ParameterLocation.Cookie:
                    return DataLocation.Cookie;
                default:
                    return DataLocation.Body;
            }
        }

        #region Utility methods

        /// <summary>
        /// Returns the last path segment that is non-blank and free of braces, passed through
        /// FirstCharToUpper. Example: /pets/{id}/ yields the empty segment, then {id}, then pets,
        /// which is returned. If no segment qualifies, i reaches -1 and Substring throws, so paths
        /// must first pass IsInvalidEndpointPath.
        /// </summary>
        private static string GetName(string path)
        {
            while (true)
            {
                // get last path element
                var i = path.LastIndexOf("/", StringComparison.Ordinal);
                var t = path.Substring(i + 1);

                if (t.Trim().Length > 0 && !t.Contains("{") && !t.Contains("}"))
                    return t.FirstCharToUpper();

                path = path.Substring(0, i);
            }
        }

        /// <summary>
        /// A path is invalid when none of its non-empty segments is free of braces, e.g. / and
        /// /{id} are rejected while /pets/{id} passes.
        /// </summary>
        private static bool IsInvalidEndpointPath(string path)
        {
            return !path.Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries).Any(p => !p.Contains("{") && !p.Contains("}"));
        }
        #endregion
    }
}
