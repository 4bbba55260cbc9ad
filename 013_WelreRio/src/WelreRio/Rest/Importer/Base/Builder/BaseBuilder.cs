/*
 * Collects the pieces of a REST API description (base settings, authentications, template fields,
 * resources, actions and script modules) into one ConnectionManager and hands it back from
 * BuildConfiguration. The calls depend on order. AddBase sets the pagination settings and the
 * template name that AddResource and the base template's read parameters use. Template fields must
 * be added before any field that names them is built, and a resource must exist before actions are
 * added to it. All state lives in name-keyed dictionaries plus the manager created in the
 * constructor. BuildConfiguration turns the root templates into fields, shortens the ids when a
 * resource has several reads, and copies the dictionaries into the manager's arrays.
 */
using WelreRio.Rest.Configuration;
using WelreRio.SqlServer.SSIS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace WelreRio.Rest.Importer.Base.Builder
{
    /// <summary>
    /// Subclasses can override the virtual Add and Build methods. A repeated non-read action is
    /// recorded in m_warnings instead of stopping the build.
    /// </summary>
    internal abstract class BaseBuilder : IBuilder
    {
        #region Constants

        /// <summary>
        /// Format strings for errors and warnings, plus the expression text written into the
        /// generated configuration.
        /// </summary>
        protected sealed class Consts
        {
            public const string ErrMissingResource_1P = "Resource '{0}' is missing!";
            public const string ErrUnknownTemplate_2P = "Unknown template '{0}' referenced in '{1}'!";
            public const string WarnDuplicateAction_2P = "Action '{0}' for resource '{1}' already exists!";

            /// <summary>
            /// Braces are doubled because this is a string.Format pattern: formatting it with id
            /// yields {{=parameters.id}}, which ReformatPath puts in place of {id} in a URL.
            /// </summary>
            public const string PathReplacement_1P = "{{{{=parameters.{0}}}}}";
            public const string RequiredParamDocumentation = "Required. ";

            /// <summary>
            /// Captures the text inside one pair of braces when it has no braces, whitespace, dots
            /// or commas, so {userId} matches while {user id} and {a.b} are left untouched.
            /// </summary>
            public const string RegExPathReformat = "{([^{}\\s.,]+)}";

            public const string PaginationIterator = "{{=parameters.iterator}}";
            public const string PaginationBatchSize = "{{=parameters.batchSize}}";

            /// <summary>
            /// Formatting with the name limit gives {{=parameters.get('limit')}};
            /// BuildRestParameters uses this when a parameter has no explicit value.
            /// </summary>
            public const string RestParameterValueExpression_1P = "{{{{=parameters.get('{0}')}}}}";
            public const string ResponseExpression = "{{=response}}";
            public const string JsonContentType = "application/json";
            public const string ItemExpression = "{{=item}}";
            public const string ParametersExpression = "{{=parameters}}";
            /// <summary>
            /// BuildBaseReadParameters adds this parameter to the base template read every time,
            /// bound to the whole parameters expression.
            /// </summary>
            public const string IncludeUserParametersParamName = "_includeUserParameters";

            public const string RuntimeVersion = "";

            #region Templates

            public const string TemplateBaseName = "Base";
            public const string EnterpriseAdapterForRestResourceCreateResource_EntityName = TemplateBaseName;

            #endregion
        }
        #endregion

        #region Members

        /// <summary>
        /// When true, BuildField copies each field's description into its documentation; otherwise
        /// field documentation stays null.
        /// </summary>
        protected bool m_generateFieldDocumentation;
        /// <summary>
        /// Filled by WarnForDuplicateAction when a second create, update, upsert or delete replaces
        /// the first on a resource.
        /// </summary>
        protected List<string> m_warnings = new List<string>();

        #region Private Members

        /// <summary>
        /// Set by AddBase; AddResource gives this template name only to resources created after
        /// that call.
        /// </summary>
        private string m_BaseTemplateResource;
        private PaginationStyle m_ListPaginationStyle;
        /// <summary>
        /// BuildBaseReadParameters reads entries 0 and 1 as the iterator and batch size parameter
        /// names whenever the style is not None.
        /// </summary>
        private string[] m_ListPaginationParamNames;
        /// <summary>
        /// Root templates keyed by name. BuildField checks field templates against these keys and
        /// takes additional reference components from them, so they must be added before the fields
        /// that refer to them are built.
        /// </summary>
        private readonly Dictionary<string, Adapter.Entity.IFieldEntity> m_RootTemplates;
        /// <summary>
        /// Resources keyed by name; AddAction only accepts names already added through AddResource.
        /// </summary>
        private readonly Dictionary<string, Resource> m_Resources;
        private readonly Dictionary<string, Resource> m_TemplateResources;
        private readonly Dictionary<string, Module> m_ScriptModules;
        private readonly ConnectionManager m_ConnectionManager;

        #endregion

        #endregion

        protected BaseBuilder()
        {
            // The nested Resources and Template objects are created up front so that later steps
            // can assign into them directly.
            m_ConnectionManager = new ConnectionManager
            {
                Resources = new Resources
                {
                    Template = new Template()
                }
            };
            m_RootTemplates = new Dictionary<string, Adapter.Entity.IFieldEntity>();
            m_Resources = new Dictionary<string, Resource>();
            m_TemplateResources = new Dictionary<string, Resource>();
            m_ScriptModules = new Dictionary<string, Module>();
        }

        public virtual ConnectionManager BuildConfiguration()
        {
            // Root templates are turned into fields only here, so every template added before this
            // call is included.
            m_ConnectionManager.Resources.Template.Field = BuildFields(m_RootTemplates.Select(a => a.Value).ToList());
            foreach (Resource resource in m_Resources.Values)
            {
                // A single read needs no id, so its id is cleared. With several reads the ids are
                // kept but may lose a shared path prefix.
                if (resource.Read?.Length == 1)
                {
                    // Single read operation
                    resource.Read[0].Id = null;
                }
                else if (resource.Read?.Length > 1)
                {
                    // Assign read operation
                    AssignReadActionIds(resource.Read);
                }
            }

            // Array order follows the enumeration order of the name-keyed dictionaries.
            m_ConnectionManager.Resources.Resource = m_Resources.Select(a => a.Value).ToArray();
            m_ConnectionManager.Resources.Template.Resource = m_TemplateResources.Select(a => a.Value).ToArray();

            // Script stays unset when no module was added.
            if (m_ScriptModules.Count > 0)
                m_ConnectionManager.Script = m_ScriptModules.Select(a => a.Value).ToArray();

            return m_ConnectionManager;
        }

        /// <summary>
        /// Leaves ids alone when every one is at most 32 characters. A null id fails that test
        /// because the lifted comparison yields false.
        /// </summary>
        private static void AssignReadActionIds(Read[] a)
        {
            if (a.All(e => e.Id?.Length <= 32))
                // No optimization needed
                return;

            // Example: /api/v1/users/list and /api/v1/orders/list share /api/v1/, so the index is
            // 7 and the ids become /users/list and /orders/list, keeping the leading slash.
            int index =
                FindIndexOfLastCommonSlashOfStringsThatStartTheSame(
                    a.Select(f => f.Id ?? string.Empty).ToArray());

            // -1 means no shared prefix held a slash, so the long ids are kept.
            if (index < 0)
                // Can not find id prefix
                return;

            // Remove prefix from ids
            foreach (Read read in a)
                read.Id = read.Id.Substring(index);
        }

        /// <summary>
        /// Walks character positions while all strings agree and remembers the last position
        /// holding a slash. The scan stops at the first mismatch or at the end of the shortest
        /// string. It returns -1 when there is no common slash, for example for abc and abd.
        /// </summary>
        public static int FindIndexOfLastCommonSlashOfStringsThatStartTheSame(string[] a)
        {
            int index = 0;
            int last = -1;
            while (true)
            {
                bool foundOne = true;
                foreach (string s in a)
                {
                    if (s.Length <= index)
                    {
                        foundOne = false;
                        break;
                    }
                    // Every string is compared with the first one at the same position.
                    if (a[0][index] != s[index])
                    {
                        foundOne = false;
                        break;
                    }
                }
                if (!foundOne)
                    break;
                if (a[0][index] == '/')
                    last = index;
                index++;
            }

            return last;
        }

        /// <summary>
        /// Call before AddResource and AddBaseTemplateResource, because it stores the pagination
        /// settings for the base read parameters and the template name given to new resources.
        /// </summary>
        public virtual void AddBase(Adapter.Entity.IDocumentEntity root, PaginationStyle listPaginationStyle, string[] listPaginationParamNames)
        {
            m_ListPaginationStyle = listPaginationStyle;
            m_ListPaginationParamNames = listPaginationParamNames;

            m_BaseTemplateResource = root.TemplateResourceName;
            m_ConnectionManager.Name = root.Title;
            m_ConnectionManager.RuntimeVersion = Consts.RuntimeVersion;
            m_ConnectionManager.Service = new Service
            {
                EndPoint = root.BaseUrl
            };
        }

        /// <summary>
        /// Builds the shared Base template; calling it again replaces the earlier one because its
        /// name is the key.
        /// </summary>
        public virtual void AddBaseTemplateResource()
        {
            Resource resource = BuildBaseTemplateResource();
            // overwrites existing
            m_TemplateResources[resource.Name] = resource;
        }

        /// <summary>
        /// A second module with the same name replaces the first.
        /// </summary>
        public virtual void AddScriptModule(string name, string value)
        {
            m_ScriptModules[name] = new Module
            {
                Name = name,
                Value = value
            };
        }

        public virtual void AddAuthentications(IEnumerable<Adapter.Entity.IAuthenticationEntity> authentications)
        {
            authentications.ToList().ForEach(AddAuthentication);
        }

        /// <summary>
        /// Each call appends one Authentication to the manager's array, so repeated names are kept.
        /// The token section is added only when a token URL is given, and its result and expiration
        /// slots start empty.
        /// </summary>
        public virtual void AddAuthentication(Adapter.Entity.IAuthenticationEntity authentication)
        {
            var item =
                new Authentication
                {
                    Name = authentication.Name,
                    Documentation = authentication.Description.NullifyEmpty(),
                    Test = new TestRequest
                    {
                        Url = string.Empty
                    }
                };

            if (!string.IsNullOrEmpty(authentication.TokenUrl))
            {
                item.Token = new TokenAuthentication
                {
                    Url = authentication.TokenUrl,
                    Result = string.Empty,
                    Authorized = new AuthorizedAuthentication
                    {
                        Id = authentication.AuthenticationUrl,
                        Result = string.Empty
                    },
                    Refresh = new TokenRefresh
                    {
                        Url = authentication.RefreshUrl,
                        Result = string.Empty,
                        Expiration = string.Empty
                    }
                };
            }

            // AppendArrProperty builds a new array one item longer on each call.
            m_ConnectionManager.Authentication =
                AppendArrProperty(m_ConnectionManager.Authentication, item);
        }

        public virtual void AddTemplateFields(IEnumerable<Adapter.Entity.IFieldEntity> rootTemplates)
        {
            rootTemplates.ToList().ForEach(AddTemplateField);
        }

        /// <summary>
        /// A later template with the same name replaces the earlier one.
        /// </summary>
        public virtual void AddTemplateField(Adapter.Entity.IFieldEntity rootTemplate)
        {
            // overwrites existing
            m_RootTemplates[rootTemplate.Name] = rootTemplate;
        }

        /// <summary>
        /// Throws when the resource was never added. Fields are merged into the resource first, and
        /// then the action becomes a request. Reads are appended, so a resource can hold several.
        /// Create, update, upsert and delete keep one each, and a repeat replaces the first after
        /// logging a warning.
        /// </summary>
        public virtual void AddAction(Adapter.Entity.IActionEntity action)
        {
            string resourceName = action.ResourceName;
            ICollection<Adapter.Entity.IParameterEntity> parameters = action.GetParameters();
            ICollection<Adapter.Entity.IFieldEntity> fields = action.GetFields();
            ActionType actionType = action.ActionType;

            if (!m_Resources.ContainsKey(resourceName))
                throw new Exception(string.Format(Consts.ErrMissingResource_1P, resourceName));

            Resource resource = m_Resources[resourceName];

            // Build resource fields
            BuildResourceFields(resource, fields);

            // An action type outside these five only updates the resource fields.
            switch (actionType)
            {
                case ActionType.Read:
                    var a =
                        new Read
                        {
                            Id = action.Id,
                            Result = action.ResultExpression,
                            User = BuildUserParameters(parameters),
                            Parameters = BuildRestParameters(parameters)
                        };

                    BuildRequest(a, action);

                    resource.Read = AppendArrProperty(resource.Read, a);
                    break;

                case ActionType.Create:
                    if (resource.Create != null) WarnForDuplicateAction(actionType.ToString(), resource.Name);
                    resource.Create =
                        new Create
                        {
                            User = BuildUserParameters(parameters),
                            Parameters = BuildRestParameters(parameters)
                        };
                    BuildRequest(resource.Create, action);
                    break;

                case ActionType.Update:
                    if (resource.Update != null) WarnForDuplicateAction(actionType.ToString(), resource.Name);
                    resource.Update =
                        new Update
                        {
                            User = BuildUserParameters(parameters),
                            Parameters = BuildRestParameters(parameters)
                        };
                    BuildRequest(resource.Update, action);
                    break;

                case ActionType.Upsert:
                    if (resource.Upsert != null) WarnForDuplicateAction(actionType.ToString(), resource.Name);
                    resource.Upsert =
                        new Upsert
                        {
                            User = BuildUserParameters(parameters),
                            Parameters = BuildRestParameters(parameters)
                        };
                    BuildRequest(resource.Upsert, action);
                    break;

                case ActionType.Delete:
                    if (resource.Delete != null) WarnForDuplicateAction(actionType.ToString(), resource.Name);
                    resource.Delete =
                        new Delete
                        {
                            User = BuildUserParameters(parameters),
                            Parameters = BuildRestParameters(parameters)
                        };
                    BuildRequest(resource.Delete, action);
                    break;
            }
        }

        /// <summary>
        /// A name that is already present is ignored, so the first properties and template are
        /// kept.
        /// </summary>
        public virtual void AddResource(string name, string properties = null)
        {
            if (!m_Resources.ContainsKey(name))
            {
                m_Resources.Add(name, new Resource
                {
                    Name = name,
                    Properties = properties,
                    Template = !string.IsNullOrEmpty(m_BaseTemplateResource) ? m_BaseTemplateResource : null
                });
            }
        }

        /// <summary>
        /// Gives every resource a read that returns the whole response with an empty iterator, and
        /// fixed HTTP methods for writes: POST for create, PUT for update, PATCH for upsert and
        /// DELETE for delete.
        /// </summary>
        protected virtual Resource BuildBaseTemplateResource()
        {
            var resource =
                new Resource
                {
                    Name = Consts.TemplateBaseName,
                    Read = new[]
                    {
                        new Read
                        {
                            // The read method is marked unspecified, matching how BuildRequest
                            // leaves reads without a method.
                            MethodSpecified = false,
                            Result = Consts.ResponseExpression,
                            Parameters = BuildBaseReadParameters(),
                            Iterator = new Iterator
                            {
                                Next = new IteratorNext
                                {
                                    Value = string.Empty
                                }
                            }
                        }
                    },
                    Create =
                        new Create
                        {
                            Method = methodType.POST,
                            MethodSpecified = true,
                            Parameters = BuildBaseWriteParameters()
                        },
                    Update =
                        new Update
                        {
                            Method = methodType.PUT,
                            MethodSpecified = true,
                            Parameters = BuildBaseWriteParameters()
                        },
                    Upsert =
                        new Upsert
                        {
                            Method = methodType.PATCH,
                            MethodSpecified = true,
                            Parameters = BuildBaseWriteParameters()
                        },
                    Delete =
                        new Delete
                        {
                            Method = methodType.DELETE,
                            MethodSpecified = true
                        }
                };

            return resource;
        }

        protected void WarnForDuplicateAction(string action, string resource)
        {
            m_warnings.Add(
                string.Format(
                    Consts.WarnDuplicateAction_2P,
                    action,
                    resource));
        }

        /// <summary>
        /// Only non-read actions get a method. Path placeholders in the URL become parameter
        /// expressions, so /users/{id} gives /users/{{=parameters.id}}.
        /// </summary>
        protected void BuildRequest(RestRequest item, Adapter.Entity.IActionEntity action)
        {
            item.Documentation = action.Description.NullifyEmpty();

            if (action.ActionType != ActionType.Read)
            {
                item.Method = GetMethod(action.Method);
                item.MethodSpecified = true;
            }

            item.Url = ReformatPath(action.Path);
        }

        /// <summary>
        /// The first field decides how the resource's fields start. If it has a reference name, it
        /// points at that template and builds no fields; otherwise its children become the field
        /// list. Each later field with children is merged in: matching names combine their
        /// components, and new names go in front.
        /// </summary>
        protected virtual void BuildResourceFields(Resource resource, ICollection<Adapter.Entity.IFieldEntity> fields)
        {
            foreach (Adapter.Entity.IFieldEntity field in fields)
            {
                string templateName = field.ReferenceName;
                ICollection<Adapter.Entity.IFieldEntity> children = field.GetChildren();

                if (resource.Fields == null)
                {
                    resource.Fields = new Fields
                    {
                        Template = templateName
                    };

                    if (string.IsNullOrEmpty(resource.Fields.Template))
                        resource.Fields.Field = BuildFields(children);
                }
                else if (children.Count > 0)
                    resource.Fields.Field =
                        MergeFields(
                            resource.Fields.Field,
                            BuildFields(children));
            }
        }

        /// <summary>
        /// With pagination, entries 0 and 1 carry the iterator and batch size expressions. The user
        /// parameters entry is always added, so the result holds one or three items.
        /// </summary>
        protected virtual RestParameter[] BuildBaseReadParameters()
        {
            var items = new List<RestParameter>();
            if (m_ListPaginationStyle != PaginationStyle.None)
            {
                items.Add(new RestParameter
                {
                    Name = m_ListPaginationParamNames[0],
                    Value = Consts.PaginationIterator
                });
                items.Add(new RestParameter
                {
                    Name = m_ListPaginationParamNames[1],
                    Value = Consts.PaginationBatchSize
                });
            }

            items.Add(new RestParameter { Name = Consts.IncludeUserParametersParamName, Value = Consts.ParametersExpression });

            if (items.Count <= 0)
                return null;

            return items.ToArray();
        }

        /// <summary>
        /// One body parameter whose value is the whole parameters expression.
        /// BuildBaseTemplateResource calls this once per write action, so each action gets its own
        /// array.
        /// </summary>
        protected virtual RestParameter[] BuildBaseWriteParameters()
        {
            return new[]
            {
                new RestParameter
                {
                    Name = Consts.ItemExpression,
                    Value = Consts.ParametersExpression,
                    Type = RestParameterType.Body
                }
            };
        }

        protected virtual Field[] BuildFields(ICollection<Adapter.Entity.IFieldEntity> fields)
        {
            var map = new List<Field>(fields.Count);
            foreach (Adapter.Entity.IFieldEntity item in fields)
            {
                map.Add(BuildField(item));
            }

            return map.ToArray();
        }

        /// <summary>
        /// Length is written as text and only when positive. Flags are written as the text of true
        /// and are otherwise left unset.
        /// </summary>
        protected virtual Field BuildField(Adapter.Entity.IFieldEntity fieldEntity)
        {
            var item = new Field
            {
                Name = fieldEntity.Name,
                Documentation = m_generateFieldDocumentation ? fieldEntity.Description.NullifyEmpty() : null,
                DataType = fieldEntity.SSISType,
                Length = fieldEntity.Length > 0 ? fieldEntity.Length.ToString() : null
            };

            // A named template must already be a root template, or building fails with an
            // exception naming the template and the field.
            if (!string.IsNullOrEmpty(fieldEntity.Template))
            {
                if (!m_RootTemplates.ContainsKey(fieldEntity.Template))
                    throw new Exception(string.Format(
                            Consts.ErrUnknownTemplate_2P,
                            fieldEntity.Template,
                            fieldEntity.Name));

                item.Template = fieldEntity.Template;
            }

            // Components come from the children of each additionally referenced root template. A
            // name that is not a root template throws KeyNotFoundException.
            if (fieldEntity.AdditionalReferenceNames != null)
            {
                var components = new List<Field>();
                foreach (string additionalReferenceName in fieldEntity.AdditionalReferenceNames)
                {
                    Adapter.Entity.IFieldEntity rootTemplateField = m_RootTemplates[additionalReferenceName];
                    components.AddRange(BuildFields(rootTemplateField.GetChildren()));
                }

                item.Component = components.ToArray();
            }

            if (fieldEntity.IsArray)
            {
                item.IsArray = true.ToString();
            }

            if (fieldEntity.IsUnspecified)
            {
                item.Composite = true.ToString();
            }

            // The field's own children take precedence and replace any components gathered from
            // additional references.
            ICollection<Adapter.Entity.IFieldEntity> children = fieldEntity.GetChildren();
            if (children.Count > 0)
            {
                item.Component = BuildFields(children);
            }

            if (fieldEntity.IsKey)
            {
                item.IsKey = true.ToString();
            }

            return item;
        }

        /// <summary>
        /// Parameters located in None or Path are left out, since path values reach the request
        /// through the URL. A missing value falls back to an expression that reads the parameter by
        /// name. Returns null instead of an empty array.
        /// </summary>
        protected virtual RestParameter[] BuildRestParameters(IEnumerable<Adapter.Entity.IParameterEntity> parameters)
        {
            var a =
                parameters
                    .Where(c => c.Location != DataLocation.None && c.Location != DataLocation.Path)
                    .Select(d =>
                    {
                        RestParameterType type = GetParameterType(d.Location);
                        return new RestParameter
                        {
                            Documentation = d.Description.NullifyEmpty(),
                            Name = d.Name,
                            MimeType = type == RestParameterType.File ? d.Type : null,
                            Type = type,
                            Value = d.Value ?? string.Format(Consts.RestParameterValueExpression_1P, d.Name),
                            Default = d.DefaultValue
                        };
                    })
                    .ToList();

            if (!a.Any())
                return null;

            return a.ToArray();
        }

        /// <summary>
        /// Every parameter not marked REST-only becomes a user parameter, and query parameters are
        /// marked enumerable. Returns null when none remain.
        /// </summary>
        protected virtual UserParameter[] BuildUserParameters(IEnumerable<Adapter.Entity.IParameterEntity> parameters)
        {
            var list =
                parameters
                    .Where(c => !c.IsRestOnly)
                    .Select(d =>
                    {
                        var item = new UserParameter
                        {
                            Name = d.Name,
                            Documentation = d.Description.NullifyEmpty(),
                            Type = GetParameterType(d.Location) == RestParameterType.File
                                ? UserParameterType.file
                                : UserParameterType.regular,
                            Enumerable = d.Location == DataLocation.Query,
                            EnumerableSpecified = d.Location == DataLocation.Query,
                            Default = d.DefaultValue,
                            Editor = d.Editor
                        };
                        
                        // Example: the description Page size becomes Required. Page size; with no
                        // description the text is just Required. followed by a space.
                        if (d.IsRequired)
                        {
                            item.Documentation = item.Documentation != null 
                                ? Consts.RequiredParamDocumentation + item.Documentation 
                                : Consts.RequiredParamDocumentation;
                        }

                        return item;
                    })
                    .ToList();

            if (!list.Any())
                return null;

            return list.ToArray();
        }

        /// <summary>
        /// Matched fields in original are changed in place. Example: original [a, b] with additions
        /// [b, c] merges b's components into the existing b and returns [c, a, b]. When nothing is
        /// new, the original array itself is returned.
        /// </summary>
        protected static Field[] MergeFields(Field[] original, Field[] additions)
        {
            if (additions == null)
                return original;

            if (original == null)
                original = Array.Empty<Field>();

            var toAdd = new List<Field>();

            // Match each
            foreach (Field addition in additions)
            {
                bool existing = false;
                foreach (Field fieldEntity in original)
                {
                    // string.Equals here compares ordinally, so names that differ only in case
                    // count as different fields.
                    if (addition.Name.Equals(fieldEntity.Name))
                    {
                        existing = true;
                        fieldEntity.Component = MergeFields(fieldEntity.Component, addition.Component);
                    }
                }

                if (!existing)
                    toAdd.Add(addition);
            }

            if (toAdd.Count > 0)
            {
                toAdd.AddRange(original);
                original = toAdd.ToArray();
            }

            return original;
        }

        /// <summary>
        /// Any method other than GET, POST, PUT or DELETE maps to PATCH.
        /// </summary>
        protected static methodType GetMethod(HttpMethod method)
        {
            switch (method)
            {
                case HttpMethod.GET:
                    return methodType.GET;

                case HttpMethod.POST:
                    return methodType.POST;

                case HttpMethod.PUT:
                    return methodType.PUT;

                case HttpMethod.DELETE:
                    return methodType.DELETE;

                default:
                    return methodType.PATCH;
            }
        }

        /// <summary>
        /// Cookies map to headers like Header does, Path maps to GetOrPost, and any location not
        /// listed, such as None, maps to File.
        /// </summary>
        protected static RestParameterType GetParameterType(DataLocation location)
        {
            switch (location)
            {
                case DataLocation.Query:
                    return RestParameterType.QueryString;

                case DataLocation.Path:
                    return RestParameterType.GetOrPost;

                case DataLocation.Header:
                    return RestParameterType.HttpHeader;

                case DataLocation.Cookie:
                    return RestParameterType.HttpHeader;

                case DataLocation.Body:
                    return RestParameterType.Body;

                default:
                    return RestParameterType.File;
            }
        }

        /// <summary>
        /// Group 1 holds the name inside the braces, so /users/{id}/posts becomes
        /// /users/{{=parameters.id}}/posts.
        /// </summary>
        protected static string ReformatPath(string value)
        {
            Regex regex = new Regex(Consts.RegExPathReformat, RegexOptions.ECMAScript | RegexOptions.Compiled);
            return regex.Replace(value, match => string.Format(Consts.PathReplacement_1P, match.Groups[1]));
        }

        /// <summary>
        /// Copies up to newSize old items, then fills the remaining slots with as many new items as
        /// fit. Example: old [x, y], newSize 3 and new items [z, w] give [x, y, z]. A null old
        /// array counts as empty.
        /// </summary>
        protected static T[] ResizeArrProperty<T>(T[] oldProperty, int newSize, params T[] fieldToAdd) where T : new()
        {
            var newUserProperty = new T[newSize];
            int oldSize = 0;
            if (oldProperty != null)
            {
                oldSize = oldProperty.Length;
                Array.Copy(oldProperty, newUserProperty, Math.Min(newSize, oldSize));
            }
            if (newSize > oldSize && fieldToAdd.Length > 0)
            {
                for (var i = 0; i < Math.Min(fieldToAdd.Length, newSize - oldSize); i++)
                {
                    newUserProperty[i + oldSize] = fieldToAdd[i];
                }
            }

            return newUserProperty;
        }

        /// <summary>
        /// Grows the array by exactly the number of added items, so none are dropped; a null array
        /// starts empty.
        /// </summary>
        protected static T[] AppendArrProperty<T>(T[] a, params T[] b) where T : new()
        {
            return ResizeArrProperty(a, (a != null ? a.Length : 0) + b.Length, b);
        }
    }
}
