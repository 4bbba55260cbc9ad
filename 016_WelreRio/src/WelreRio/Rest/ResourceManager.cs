using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using RestSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using WelreRio.SqlServer.SSIS;
using WelreRio.Rest.Configuration;

namespace WelreRio.Rest
{
    /// <summary>
    /// Each instance is bound to one connection and one resource name. The text before the first
    /// separator in the name picks the configured resource, and any text after it picks the
    /// composite part.
    /// </summary>
    internal sealed class ResourceManager : IResourceManager
    {
        /// <summary>
        /// Selects which per-field Set configuration applies in a write: Create, Update or Upsert.
        /// None, and any kind whose per-action set is missing, falls back to the field's generic
        /// Set in the Set-returning GetActionKind.
        /// </summary>
        private enum ActionTypes
        {
            None,
            Create,
            Update,
            Upsert,
        }

        private Connection connection;
        private string name;
        private string extendMetadata;
        private string endpoint = string.Empty;
        /// <summary>
        /// Defaults to the culture of the thread that creates the instance, until LocaleID replaces
        /// it; every string, date and number conversion in this class uses it.
        /// </summary>
        private CultureInfo locale = Thread.CurrentThread.CurrentCulture;
        /// <summary>
        /// Evaluated user parameters stored by SetParameters. The field stays null until then, and
        /// GetCachedProcessedParameters refuses to run while it is null.
        /// </summary>
        private ObjectInstance parameters;
        /// <summary>
        /// Cache of the ProcessParameters result. It is cleared whenever parameters or Endpoint
        /// change, and Fields prefers it over the raw parameters when loading field metadata.
        /// </summary>
        private ObjectInstance processedReadParameters;
        /// <summary>
        /// Lazily loaded field metadata keyed by field id; cleared only by SetParameters.
        /// </summary>
        private ObjectInstance fields;
        /// <summary>
        /// Exists only in interactive mode, after CreateComponentLogger has run; SetupLogger adds
        /// it to a template environment only when it is non-null.
        /// </summary>
        private DtsConsole logger;
        /// <summary>
        /// Static, so one value is shared by every instance. It must be set through
        /// LoadInteractiveMode before CreateComponentLogger, otherwise no logger is created.
        /// </summary>
        private static bool isInteractive;

        public ResourceManager(Connection connection, string name)
        {
            // Only stores its arguments. Fields, parameters and the logger are set up later by
            // SetParameters, CreateComponentLogger and the lazy Fields getter.
            this.connection = connection;
            this.name = name;
        }

        public static void LoadInteractiveMode(IDTSVariableDispenser100 varDispenser)
        {
            // Reads the mode from the package's variable dispenser once. Later
            // CreateComponentLogger calls on any instance depend on this value.
            isInteractive = Utils.IsInteractiveMode(varDispenser);
        }

        internal void CreateComponentLogger(IDTSComponentMetaData100 component)
        {
            // Outside interactive mode logger stays null, so templates get no logger entry in
            // their environment.
            if (isInteractive)
            {
                logger = new DtsConsole(connection.Engine);

                // for interactive debugging use side window
                if (System.Windows.Forms.Application.OpenForms.Count > 0)
                {
                    logger.Output = new VSConsoleOutput(connection.Engine, component.Name);
                    return;
                }

                // for package execute use component warning (ods)
                logger.Output = new ComponentConsoleOutput(connection.Engine, component, component.Name);
            }
        }

        internal static DtsConsole GetNewConsoleLogger(ScriptEngine engine, string name)
        {
            // Unlike CreateComponentLogger, this ignores the interactive flag and always writes to
            // the side-window output.
            return new DtsConsole(engine) { Output = new VSConsoleOutput(engine, name) };
        }

        // (c) INamedResource members

        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Returns everything after the first separator in Name, followed by one more separator, so
        /// the result can be used directly as a prefix of field ids. A name with no separator gives
        /// an empty string, which the rest of the class treats as a non-composite resource.
        /// Example: a name of the form order&lt;sep&gt;lines gives lines&lt;sep&gt;.
        /// </summary>
        public string Composite
        {
            get
            {
                string composite = string.Empty;
                // Only the first separator matters here. Any later separators stay inside the
                // composite part, and GetCompositeData and Resource rely on that split.
                if (Name.Contains(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922)))
                {
                    composite = Name.Substring(Name.IndexOf(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922)) + 1);
                    composite += WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922);
                }
                return composite;
            }
        }

        /// <summary>Get/Set configuration extension metadata file path.</summary>
        public string ExtendMetadata
        {
            get
            {
                return extendMetadata;
            }
            set
            {
                extendMetadata = value;
            }
        }

        public string Endpoint
        {
            get
            {
                return endpoint;
            }
            set
            {
                // Assigning the current value again keeps the processed-parameter cache. A null
                // value is stored as an empty string, which GetReadEndpoint matches against reads
                // that have no id.
                if (endpoint != value)
                {
                    endpoint = value ?? string.Empty;

                    // invalidate cached parameters when endpoint changes
                    processedReadParameters = null;
                }
            }
        }

        public int LocaleID
        {
            set
            {
                // CultureInfo.GetCultureInfo throws for an id it does not recognise, so an invalid
                // LCID fails at assignment rather than at conversion time.
                locale = CultureInfo.GetCultureInfo(value);
            }
        }

        public void SetParameters(string[] parameters)
        {
            // Each raw string is evaluated as a template at this point, so template errors surface
            // here and not later during reads.
            this.parameters = _GetParameters(parameters);

            // invalidate cached parameters (called before GetFields() to reset cached parameters)
            this.fields = null;
            this.processedReadParameters = null;
        }

        /// <summary>Return object collections names in format entity[.entity..][.[]].</summary>
        public string[] GetCollections()
        {
            // Goes through every loaded field and keeps only the array-typed ones. Each path joins
            // the resource's configured name, the separator, and the field id, or the array marker
            // when the id is empty. An ArrayList is used so Sort can order the paths with the
            // default comparer before they are copied into a string array.
            ArrayList collections = new ArrayList();

            foreach (PropertyNameAndValue field in Fields.Properties)
            {
                Connection.JsField item = (Connection.JsField)field.Value;
                if (item.IsArray)
                {
                    string path = string.Format(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805955), Resource.Configuration.Name, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922), string.IsNullOrEmpty(item.Id) ? WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117820397) : item.Id);
                    collections.Add(path);
                }
            }
            // Sorting makes the collection list independent of the order in which fields are
            // enumerated.
            collections.Sort();

            return (string[])collections.ToArray(typeof(string));
        }

        /// <summary>Return object fields taking into account supplied parameters..</summary>
        public IField[] GetFields()
        {
            // Field ids are filtered to the composite prefix and have that prefix removed, so a
            // composite resource exposes its nested fields under short ids. A configurable sort
            // template decides the order, and the order also decides which nested fields are
            // hidden below arrays.
            ArrayList list = new ArrayList();
            string composite = Composite;

            Hashtable ignore = new Hashtable();
            // The field values are copied into a script array so the sort template can work on a
            // plain JavaScript array instead of the field dictionary.
            ArrayInstance fields = connection.Engine.Array.Construct(new ArrayList(Fields.Properties.Select(a => a.Value).ToArray()).ToArray());
            // Trailing undefined entries are popped so the sort template never receives holes at
            // the end of the array; an all-undefined array ends up empty.
            while (fields.Length > 0 && JavaScriptUtils.IsUndefinedValue((fields)[fields.Length - 1]))
            {
                fields.Pop();
            }

            string sortExpression = Resource.Configuration.Fields?.Sort;
            // When the configuration has no sort template, a default expression built around the
            // same environment key as the array is used.
            if (string.IsNullOrEmpty(sortExpression))
            {
                sortExpression = string.Format(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117794938), WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922));
            }

            Hashtable env = new Hashtable() {
                { WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922), fields },
            };

            // add logger if available
            SetupLogger(env);

            // The template's result replaces the local array. It must evaluate to an array,
            // because the loop below enumerates its elements as fields.
            fields = connection.EvaluateTemplate<ArrayInstance>(sortExpression, env);

            foreach (Connection.JsField item in fields.ElementValues)
            {
                Connection.JsField field = item;

                // An empty composite prefix matches every id, so a non-composite resource keeps
                // all fields except those hidden below arrays.
                if (item.Id.StartsWith(composite))
                {
                    bool ignored = false;
                    // Only fields whose id continues an array id with the separator are hidden.
                    foreach (DictionaryEntry c in ignore)
                    {
                        if (item.Id.StartsWith((string)c.Key + WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922)))
                        {
                            ignored = true;
                            break;
                        }
                    }
                    if (ignored)
                    {
                        continue;
                    }

                    // An array field is recorded after its own check, so the array itself is
                    // listed but fields sorted after it that continue its id are hidden. A
                    // descendant that sorts before its array is not hidden.
                    if (item.IsArray)
                    {
                        ignore[item.Id] = null;
                    }

                    if (!string.IsNullOrEmpty(composite))
                    {
                        // The entry is cloned before its id is shortened, so the cached Fields
                        // entry keeps its full id for GetType lookups. Example: with composite
                        // lines<sep>, id lines<sep>qty is returned as qty.
                        Connection.JsField clone = (Connection.JsField)item.Clone();
                        clone.Id = clone.Id.Substring(composite.Length);
                        field = clone;
                    }

                    list.Add(field);
                }
            }

            // The list is copied once more and converted to a typed IField array; the order is the
            // one produced by the sort template.
            return (IField[])(new ArrayList(list).ToArray(typeof(IField)));
        }

        /// <summary> Create new resource.</summary>
        public object NewResource()
        {
            // Resources are plain script objects, so field values set later can be read directly
            // by templates.
            return connection.Engine.Object.Construct();
        }

        /// <summary> Set resource field value.</summary>
        public void SetFieldValue(object resource, string name, object value)
        {
            // An empty field name is rejected before any lookup. A null value is stored as script
            // Null, which keeps the property present but empty, unlike leaving it unset.
            Utils.Requires(!string.IsNullOrEmpty(name), WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805593));

            if (value == null)
            {
                SetValue(resource, name, Null.Value);
                return;
            }

            // Names without field metadata skip type handling and rely only on the generic
            // CLR-to-script conversion in SetValue.
            Connection.JsField field = GetType(name);
            if (field == null)
            {
                SetValue(resource, name, value);
                return;
            }

            // A value whose string form is empty is only written for a plain wide-string field, as
            // an empty string. For every other type the property is left unset, so it stays
            // undefined on the resource.
            if (string.IsNullOrEmpty(Convert.ToString(value, locale)))
            {
                if (field.DataType == DataType.DT_WSTR && !field.Composite)
                {
                    SetValue(resource, name, string.Empty);
                }
                return;
            }

            // Composite and array fields receive their value as JSON text. If parsing fails the
            // exception is swallowed and the original value is stored as it was.
            if (field.Composite || field.IsArray)
            {
                try
                {
                    value = JSONObject.Parse(connection.Engine, Convert.ToString(value, locale));
                }
                catch
                {
                }
            }
            else
            {
                switch (field.DataType)
                {
                    case DataType.DT_GUID:
                    case DataType.DT_WSTR:
                        value = Convert.ToString(value, locale);
                        break;
                    case DataType.DT_BYTES:
                    case DataType.DT_IMAGE:
                        // Only string input is converted here, using UTF-16 encoding. Byte arrays
                        // and streams pass through and are wrapped by SetValue.
                        if (value is string)
                        {
                            value = Encoding.Unicode.GetBytes((string)value);
                        }
                        break;
                    case DataType.DT_DBDATE:
                    case DataType.DT_DBTIMESTAMP:
                        // Dates are converted with the locale first, then turned into a script
                        // date by the connection so templates see a Date object.
                        value = connection.GetJsDate(Convert.ToDateTime(value, locale));
                        break;
                    case DataType.DT_I1:
                    case DataType.DT_I2:
                    case DataType.DT_I4:
                        // Convert.ToInt32 throws OverflowException for values outside the Int32
                        // range. Unsigned types below use UInt32 in the same way, so negative
                        // input throws there.
                        value = Convert.ToInt32(value, locale);
                        break;
                    case DataType.DT_UI1:
                    case DataType.DT_UI2:
                    case DataType.DT_UI4:
                        value = Convert.ToUInt32(value, locale);
                        break;

                    case DataType.DT_R4:
                    case DataType.DT_R8:
                    case DataType.DT_CY:
                    case DataType.DT_DECIMAL:
                    case DataType.DT_I8:
                    case DataType.DT_UI8:
                    case DataType.DT_NUMERIC:
                        // Wide and decimal numeric types go through their string form, so a value
                        // that cannot be parsed stays a string instead of failing. Example:
                        // "1.234,5" with a de-DE locale parses to 1234.5.
                        value = Convert.ToString(value, locale);

                        // convert value to double if possible
                        double numValue;
                        // NumberStyles.Any accepts currency symbols, thousands separators and
                        // exponents, all interpreted in the configured locale.
                        if (double.TryParse((string)value, NumberStyles.Any, locale, out numValue))
                        {
                            value = numValue;
                        }
                        break;

                }
            }

            SetValue(resource, name, value);
        }

        /// <summary> Get resource field value.</summary>
        public object GetFieldValue(object resource, string name)
        {
            // An undefined resource yields null instead of a cast failure. Resources built by
            // NewResource or returned by GetData are script objects, so the cast below holds for
            // them.
            if (JavaScriptUtils.IsUndefinedValue(resource))
            {
                return null;
            }

            // GetValue falls back to a nested lookup for names that contain the separator, and
            // maps undefined to null.
            var value = GetValue((ObjectInstance)resource, name);
            if (value == null)
            {
                return value;
            }

            // Without field metadata the raw script value is returned unchanged, so the caller
            // receives whatever type the engine stored.
            Connection.JsField field = GetType(name);
            if (field == null)
            {
                return value;
            }

            switch (field.DataType)
            {
                // Time values are read as text and parsed as a full DateTime, and only the time of
                // day is kept. Example: "2000-01-01T13:45:00" gives 13:45:00. Empty text gives
                // null.
                case DataType.DT_DBTIME:
                    string time = connection.GetValueAsString(value, null, locale);
                    if (string.IsNullOrEmpty(time))
                    {
                        value = null;
                    }
                    else
                    {
                        value = Convert.ToDateTime(time, locale).TimeOfDay;
                    }
                    break;
                case DataType.DT_BYTES:
                case DataType.DT_IMAGE:
                    // Script strings are decoded as UTF-8 bytes. Other values, such as a wrapped
                    // stream, are unwrapped back to their CLR objects.
                    if (value is StringInstance)
                    {
                        value = Encoding.UTF8.GetBytes(connection.GetValueAsString(value, null, locale));
                    }
                    else
                    {
                        value = TypeUtilities.UnwrapClrValues(value);
                    }
                    break;
                case DataType.DT_I8:
                    // 64-bit integers are converted explicitly because the default branch would
                    // return them as text.
                    value = Convert.ToInt64(value, locale);
                    break;
                case DataType.DT_UI8:
                    value = Convert.ToUInt64(value, locale);
                    break;
                default:
                    // Every other type, including 32-bit integers, dates and booleans, is returned
                    // as its string form in the locale, with an empty string turned into null.
                    string str = connection.GetValueAsString(value, null, locale);
                    value = string.IsNullOrEmpty(str) ? null : str;
                    break;
            }

            return value;
        }

        // (c) IResourceManager members

        internal bool EndpointSupportsBatchSize()
        {
            // Looks for the same marker text first in the current read endpoint's parameter
            // values, then in the source of every configured script module, and returns true on
            // the first match.
            Read r = GetReadEndpoint();
            if (r != null)
            {
                if (r.Parameters.Any(a => a.Value.Contains(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805944)))) { return true; }
            }
            foreach (Module m in connection.GetConfiguration().Script)
            {
                if (m.Value.Contains(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805944))) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Paging contract: the caller passes the iterator value from the previous call, with an
        /// empty value for the first page. The terminal value returned at the end makes the next
        /// call return an empty array without any request. A limit of -1 only builds the request
        /// and executes nothing.
        /// </summary>
        public object[] GetData(string[] fields, int limit, ref string iterator)
        {
            Read read = GetReadEndpoint();
            // Both the read endpoint and the field list are required; the endpoint comes from
            // matching Endpoint against the configured reads.
            Utils.Requires(read != null, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805815));
            Utils.Requires(fields != null, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922));

            if (iterator == WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805771))
            {
                return new object[0];
            }

            // The cached parameter object is changed in place below, so the field list, limit and
            // iteration data stay on it between calls until the cache is cleared.
            ObjectInstance req = GetCachedProcessedParameters(read.User);

            // setup read parameters
            Connection.SetNonEnumProperty(req, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922), connection.Engine.Array.Construct(fields));
            // These are set as non-enumerable properties so templates can read them while they are
            // left out of any enumeration of the user parameters.
            Connection.SetNonEnumProperty(req, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805948), limit);

            Hashtable env = new Hashtable()
            {
                { WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805869), Resource },
                { WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805900), req },
            };

            // add logger if available
            SetupLogger(env);

            // Must run after the environment is built, because the iterator initialization request
            // and template can read the resource and parameters from it.
            Connection.SetNonEnumProperty(req, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805809), GetIterationData(read.Iterator, iterator, env));

            // With limit -1 the request is set up so its templates are evaluated, but it is never
            // sent and no rows are returned.
            if (limit == -1)
            {
                if (!string.IsNullOrEmpty(read.Url)) { connection.SetupRequest(read, env); }
                return new object[0];
            }

            // track usage
            Telemetry.TrackEvent("rest/read", new Dictionary<string, string>()
            {
                { "source_type", connection.SourceType.ToString() },
                { "preset_server", connection.PreBuiltConfigurationName },
                { "server_host", connection.ServerHost },
                { "resource", name },
                { "endpoint", read.Id },
                { "bookmark", iterator },
                { "size", limit.ToString() }
            });

            object result = null;
            // A read without a URL skips the HTTP call, so the result template alone has to
            // produce the rows.
            if (!string.IsNullOrEmpty(read.Url))
            {
                result = ExecuteRequest<object>(read, env);
                // The raw response is placed in the environment so the result template can
                // reference it.
                env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805845)] = result;
            }

            object value = result;
            if (!string.IsNullOrEmpty(read.Result))
            {
                // The result template must evaluate to an array. A null result leaves the raw
                // response as the row source, and when there was no request the template output
                // also becomes the response.
                ArrayInstance r = connection.EvaluateTemplate<ArrayInstance>(read.Result, env);
                if ((object)r != null)
                {
                    value = r;
                    if (result == null)
                    {
                        result = value;
                    }
                }
            }

            // Rows are copied out of the array and reshaped. Anything that is not an array, such
            // as an object response with no result template, gives zero rows.
            object[] list = GetData((value as ArrayInstance), fields, env);
            // The response goes back into the environment because the row passes may have used the
            // same key; the next-iterator template below must see the response.
            env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805845)] = result;

            // An empty page always ends paging, whatever the iterator template would return.
            if (list.Length == 0)
            {
                iterator = WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805771);
                return list;
            }

            // The next iterator is computed from the response; a missing iterator configuration or
            // an empty template result also gives the terminal value.
            iterator = GetIterationNextValue(read.Iterator, env);

            return list;
        }

        public IStatus[] Create(object[] resources)
        {
            // Each write method requires its action to be configured and then sends through Send;
            // only the action object differs between them.
            Utils.Requires(Resource.Configuration.Create != null, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805743));
            return Send(Resource.Configuration.Create, resources);
        }

        public IStatus[] Update(object[] resources)
        {
            Utils.Requires(Resource.Configuration.Update != null, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805715));
            return Send(Resource.Configuration.Update, resources);
        }

        public IStatus[] Delete(object[] resources)
        {
            // Delete uses the same write path as the others. Its per-field sets come from
            // GetActionKind, which falls back to the generic Set for any action type it does not
            // map.
            Utils.Requires(Resource.Configuration.Delete != null, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805684));
            return Send(Resource.Configuration.Delete, resources);
        }

        public IStatus[] Upsert(object[] resources)
        {
            Utils.Requires(Resource.Configuration.Upsert != null, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805662));
            return Send(Resource.Configuration.Upsert, resources);
        }

        public object[] GetCompositeData(object resource)
        {
            // Only composite managers can extract nested rows; the entities come from the
            // composite suffix, which ends with a separator and so splits with a trailing empty
            // entry.
            Utils.Requires(!string.IsNullOrEmpty(Composite), Res.Connections.NotCompositeObject);

            object[] array = null;

            string[] entities = Composite.Split(new string[] { WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922) }, StringSplitOptions.None);
            ObjectInstance item = (ObjectInstance)resource;

            // Walks from the parent resource through every entity except the trailing one. A
            // missing step leaves item where it was and moves on. Example: suffix
            // lines<sep><marker><sep> splits to lines, marker, empty; at i=0 item["lines"] is
            // read, the marker is skipped, and item becomes that array.
            for (int i = 0; i < entities.Length - 1; i++)
            {
                ObjectInstance entity = item[entities[i]] as ObjectInstance;

                // When the next entry is the array marker it is consumed along with the current
                // one; a step that is not an array is then skipped instead of being descended
                // into.
                if (entities[i + 1] == WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117820397))
                {
                    // skip the [] declaration
                    i++;

                    if (!(entity is ArrayInstance))
                    {
                        continue;
                    }
                }

                if (entity == null)
                {
                    continue;
                }

                item = entity;
            }

            // Anything other than an array at the end of the walk returns null, so callers must
            // handle a parent without the nested collection.
            ArrayInstance collection = item as ArrayInstance;
            if (collection != null)
            {
                // The short field ids returned by GetFields are used, because GetType adds the
                // composite prefix itself.
                string[] fields = Array.ConvertAll(GetFields(), j => j.Id);

                // The parent resource is placed under the same environment key that PostData uses
                // for the current row. GetSetData sees that the key is already set and does not
                // replace it for each row.
                Hashtable env = new Hashtable()
                {
                    { WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862), resource },
                };

                // add logger if available
                SetupLogger(env);

                // The elements are copied so the passes below can replace entries in the array
                // without touching the parent's collection.
                array = new List<object>(collection.ElementValues).ToArray();

                GetGetData(array, fields, env);
                GetSetData(array, fields, env);
            }

            return array;
        }

        public void UpdateComposite(object resource, object[] items)
        {
            // Unlike GetCompositeData, this splits the full Name, so the first entry is the parent
            // resource's own name and is skipped by starting at index 1.
            Utils.Requires(!string.IsNullOrEmpty(Composite), Res.Connections.NotCompositeObject);

            string[] entities = Name.Split(new string[] { WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922) }, StringSplitOptions.None);
            // At least a resource name, a container name and an item name are needed; fewer
            // entries throw before the resource is touched.
            if (entities.Length < 3)
            {
                throw new Exception(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805560));
            }

            ObjectInstance parent = (ObjectInstance)resource;
            // Walks the middle entries and creates empty objects where a step is missing, so the
            // target container always exists. Array-marker steps are skipped along with the entry
            // before them.
            for (int i = 1; i < entities.Length - 2; i++)
            {
                string entity = entities[i];

                if (entities[i + 1] == WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117820397))
                {
                    // skip the [] declaration
                    i++;
                    continue;
                }

                ObjectInstance child = parent[entity] as ObjectInstance;
                if (child == null)
                {
                    parent[entity] = child = connection.Engine.Object.Construct();
                }

                parent = child;
            }

            Hashtable env = new Hashtable() {
                { WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805869), Resource },
                { WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805900), GetCachedProcessedParameters(null) },
            };

            // ActionTypes.None makes every field use its generic Set configuration when items are
            // transformed.
            SetWriteData(ActionTypes.None, items, env);

            ArrayInstance array = connection.Engine.Array.Construct(items);

            // When the last entry is a plain name, each item is wrapped in an object under that
            // name. Example: Name order<sep>tags<sep>value turns items x and y into
            // [{value:x},{value:y}]. When it is the array marker the items are stored as they are.
            string itemName = entities[entities.Length - 1];
            if (itemName != WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117820397))
            {
                array = connection.Engine.Array.Construct(new object[0]);
                Array.ForEach(items, (object c) =>
                {
                    ObjectInstance copy = connection.Engine.Object.Construct();
                    copy[itemName] = c;
                    array.Push(copy);
                });
            }

            // The new array replaces any existing value under the container name.
            parent[entities[entities.Length - 2]] = array;
        }

        // (c) internals

        public Connection.JsResource Resource
        {
            get
            {
                // An extension metadata path takes priority over the name. Otherwise only the part
                // of Name before the first separator picks the resource, so composite managers
                // share their parent's configuration.
                if (!string.IsNullOrEmpty(ExtendMetadata))
                {
                    return connection.GetExtendedResource(ExtendMetadata);
                }

                string resourceName = this.Name;
                if (resourceName.Contains(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922)))
                {
                    resourceName = resourceName.Substring(0, resourceName.IndexOf(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922)));
                }
                return connection.GetResource(resourceName);
            }
        }

        public ObjectInstance Fields
        {
            get
            {
                // Loaded once and cached. Processed parameters win over raw ones, so the
                // endpoint-specific processing is used when it has already run. Loading before
                // SetParameters passes null parameters.
                if (fields == null)
                {
                    fields = Resource.GetFields(processedReadParameters ?? parameters, logger);
                }
                return fields;
            }
        }

        internal ObjectInstance _GetParameters(string[] parameters)
        {

            // The result object is a connection-specific script object type, even when no
            // parameters are given.
            ObjectInstance obj = new Connection.JsObjectMissingPropertyFail(connection.Engine);

            if (parameters == null)
            {
                return obj;
            }

            Hashtable env = new Hashtable() {
                { WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805869), Resource },
            };

            // add logger if available
            SetupLogger(env);

            foreach (string str in parameters)
            {
                // Null and empty entries are skipped, so they never create a key.
                if (string.IsNullOrEmpty(str))
                {
                    continue;
                }

                string key = string.Empty;
                string value = string.Empty;

                // The string is split at the first delimiter only, so the value part may itself
                // contain the delimiter. A string without the delimiter is stored under the
                // array-marker key with the whole string as value, and a later such string
                // overwrites an earlier one.
                int i = str.IndexOf(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805936));
                if (i == -1)
                {
                    key = WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117820397);
                    value = str;
                }
                else
                {
                    key = str.Substring(0, i);
                    value = str.Substring(i + 1);
                }

                // An entry with an empty value is dropped, so that key stays unset on the result
                // object.
                if (!string.IsNullOrEmpty(value))
                {
                    // Each value is evaluated as a template with the resource in scope, so
                    // parameters can be derived from configuration rather than taken literally.
                    obj[key] = connection.EvaluateTemplate(value, env);
                }
            }

            return obj;
        }

        public UserParameter[] GetExternalUserParameters(UserParameter[] itParam)
        {
            // Returns null, not an empty array, when there are no user parameters or none with an
            // external definition.
            if (itParam == null || itParam.Length == 0)
            {
                return null;
            }

            IEnumerable<UserParameter> externalParams = itParam.Where(h => !String.IsNullOrEmpty(h.External));

            if (externalParams.Count() == 0)
            {
                return null;
            }

            // External definition templates can read the resource and the processed parameters.
            // Calling GetCachedProcessedParameters here fills or reuses the shared
            // processed-parameter cache.
            Hashtable env = new Hashtable()
            {
                { WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805869), Resource},
                {
                    WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805900),
                    GetCachedProcessedParameters(itParam)
                }
            };

            IEnumerable<UserParameter> userParams = Enumerable.Empty<UserParameter>();

            foreach (var p in externalParams)
            {
                // Each External template must evaluate to an array of definition objects; a null
                // or empty array adds nothing.
                ArrayInstance externalDef = connection.EvaluateTemplate<ArrayInstance>(p.External, env);
                if (externalDef != null && externalDef.Length > 0)
                {
                    userParams = userParams.Concat(ConvertToExtended(externalDef, itParam, p.External));
                }
            }

            return userParams.ToArray();
        }

        private Stack<UserParameter> ConvertToExtended(ArrayInstance externalParameters, UserParameter[] itParameters, string externalDef)
        {
            Stack<UserParameter> extendedParameters = new Stack<UserParameter>();
            // Definitions are read in order but pushed onto a stack, so enumerating the result
            // returns them in reverse. Example: definitions a then b come back as b then a.
            for (uint ii = 0; ii < externalParameters.Length; ii++)
            {
                object paramObject = externalParameters[ii];

                // Object.Construct converts each entry to an object before its properties are
                // read.
                ObjectInstance paramObjInst = connection.Engine.Object.Construct(paramObject);

                UserParameter newExternalParam = new UserParameter();
                newExternalParam.Name = Convert.ToString(paramObjInst[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117806235)]);

                // A definition without a name throws immediately, with the resource name and the
                // whole external definition text in the message.
                if (String.IsNullOrEmpty(newExternalParam.Name))
                {
                    throw new NullReferenceException(
                        string.Format(
                            Res.Connections.FailedAttributeSet_3P,
                            WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805914),
                            this.Resource.Configuration.Name,
                            WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805925) + Environment.NewLine + externalDef));
                }

                // A definition whose name matches an existing user parameter, by exact comparison,
                // is skipped, so external definitions cannot override declared ones.
                if (!itParameters.Any(f => f.Name == newExternalParam.Name))
                {
                    newExternalParam.Documentation = Convert.ToString(paramObjInst[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117806011)]);

                    // Converting Type
                    string paramType = Convert.ToString(paramObjInst[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805930)]);
                    // Enum.TryParse is case-sensitive here; an unrecognised or missing type
                    // becomes the regular type.
                    if (!Enum.TryParse(paramType, out UserParameterType type))
                    {
                        // Default Type value
                        type = UserParameterType.regular;
                    }
                    newExternalParam.Type = type;

                    newExternalParam.Editor = Convert.ToString(paramObjInst[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117806047)]);
                    // Only an actual boolean value sets Enumerable; a string such as "true" gives
                    // false.
                    newExternalParam.Enumerable = paramObjInst[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117806106)] as bool? ?? false;

                    newExternalParam.Default = Convert.ToString(paramObjInst[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805861)]);

                    extendedParameters.Push(newExternalParam);
                }
            }

            return extendedParameters;
        }

        private Connection.JsField GetType(string name)
        {
            // A null or empty name returns null, which callers treat as a field without metadata.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // Both the composite prefix and the name are lower-cased, so the lookup only finds
            // fields that Fields holds under lower-case keys.
            return (Connection.JsField)Fields[Composite.ToLower() + name.ToLower()];
        }

        private static Case GetResultMap(Case[] list, string value)
        {
            // Matches the value against each case's For text ignoring case and returns the first
            // match, or null.
            return Array.Find(list, (Case c) => { return string.Equals(value, c.For, StringComparison.OrdinalIgnoreCase); });
        }

        private object GetIterationData(Iterator a, string iterator, Hashtable env)
        {
            // A value returned by an earlier call is passed back as it was produced: JSON text is
            // parsed, and anything that fails to parse stays a plain string.
            if (!string.IsNullOrEmpty(iterator))
            {
                object data;
                try
                {
                    data = JSONObject.Parse(connection.Engine, iterator);
                }
                catch
                {
                    data = iterator;
                }
                return data;
            }

            object state = null;

            // With no iterator or no initialization step the first page gets null iteration data.
            if (a == null || a.Next.Initialization == null)
            {
                return state;
            }

            if (!string.IsNullOrEmpty(a.Next.Initialization.Url))
            {
                // The initialization request's response is stored in the environment so the
                // initialization result template can read it.
                state = ExecuteRequest<object>(a.Next.Initialization, env);
                env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805845)] = state;
            }

            if (!string.IsNullOrEmpty(a.Next.Initialization.Result))
            {
                // When a result template exists its value replaces the response as the initial
                // state.
                state = connection.EvaluateTemplate(a.Next.Initialization.Result, env);
            }

            return state;
        }

        private object[] GetData(ArrayInstance items, string[] fields, Hashtable env)
        {
            // Null or empty input returns an empty array, which GetData treats as the end of
            // paging.
            if (items == null || items.Length == 0)
            {
                return new object[0];
            }

            // Elements are copied into a CLR array because both passes below replace entries in
            // place.
            object[] rows = new List<object>(items.ElementValues).ToArray();

            GetGetData(rows, fields, env);
            GetSetData(rows, fields, env);

            return rows;
        }

        private void GetGetData(object[] rows, string[] fields, Hashtable env)
        {
            // Parameters are read from the environment, so Get templates can use user parameter
            // values.
            ObjectInstance properties = (ObjectInstance)env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805900)];

            Hashtable split = Utils.CreateCaseInsensitiveHashtable();
            string composite = Composite;

            // Groups fields with Get configuration by their Item template into a case-insensitive
            // table; an empty key collects fields that only have a Value template.
            foreach (string f in fields)
            {
                Connection.JsField field = GetType(f);
                if (field == null)
                {
                    continue;
                }

                Rest.Configuration.Field cfg = field.Configuration;
                if (cfg.Get == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(cfg.Get.Item) && string.IsNullOrEmpty(cfg.Get.Value))
                {
                    // Neither template means nothing to compute, and a Get URL means GetSetData
                    // fetches the field per row instead.
                    continue;
                }
                if (!string.IsNullOrEmpty(cfg.Get.Url))
                {
                    continue;
                }

                string key = string.IsNullOrEmpty(cfg.Get.Item) ? string.Empty : cfg.Get.Item;

                ObjectInstance ob = (ObjectInstance)split[key];
                if (ob == null)
                {
                    split[key] = ob = connection.Engine.Object.Construct();
                }

                if (!string.IsNullOrEmpty(cfg.Get.Value))
                {
                    // The map entry is keyed by the id without the composite prefix, matching the
                    // property names on composite rows.
                    ob[field.Id.Substring(composite.Length)] = cfg.Get.Value;
                }
            }

            int size = rows.Length;

            // Each group runs in turn over all rows, so a later group's templates see the
            // properties written by earlier groups.
            foreach (DictionaryEntry e in split)
            {
                // The template updates the row objects of the batch in place. The batch is built
                // for each pass and again after the fetch pass's GetGetDataInternal call, because
                // that call replaces the objects in rows[].
                ArrayInstance batch = connection.Engine.Array.Construct(rows);

                // fetch pass

                if (!string.IsNullOrEmpty((string)e.Key))
                {
                    // The fetch pass starts from one empty object per row; the template writes its
                    // output into these objects.
                    ArrayInstance rws = connection.Engine.Array.Construct(new object[0]);

                    for (int ii = 0; ii < size; ii++)
                    {
                        rws.Push(connection.Engine.Object.Construct());
                    }

                    ObjectInstance tmp2 = connection.Engine.Object.Construct();
                    // The group's Item template is placed under the same key that is read back
                    // from each output object below.
                    tmp2[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)] = (string)e.Key;

                    connection.GetDataWithTemplate(rws, batch, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805839), tmp2, this, properties);

                    // Each output object is reduced to its property under that key. Non-object
                    // results are skipped, and object results have their properties copied onto
                    // the matching row, overwriting existing ones.
                    for (int ii = 0; ii < size; ii++)
                    {
                        // copy results back into row items
                        ((ObjectInstance)rws)[ii] = ((ObjectInstance)((ObjectInstance)rws)[ii])[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)];
                        ObjectInstance src = ((ObjectInstance)rws)[ii] as ObjectInstance;
                        if (src == null)
                        {
                            continue;
                        }
                        ObjectInstance dst = (ObjectInstance)rows[ii];
                        foreach (PropertyNameAndValue p in src.Properties)
                        {
                            dst[p.Key] = p.Value;
                        }
                    }

                    GetGetDataInternal(rows);
                    batch = connection.Engine.Array.Construct(rows);
                }

                // pass data throught the template

                connection.GetDataWithTemplate(batch, batch, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805839), (ObjectInstance)e.Value, this, properties);
                // Dotted keys produced by the value template are nested before the next group,
                // which then rebuilds its batch from the new row objects.
                GetGetDataInternal(rows);
            }
        }

        private void GetSetData(object[] rows, string[] fields, Hashtable env)
        {
            // Collects the fields whose Get configuration has a URL; only these are fetched here,
            // one request per row and field.
            Hashtable ops = new Hashtable();

            foreach (string f in fields)
            {
                Connection.JsField field = GetType(f);
                if (field == null)
                {
                    continue;
                }
                if (field.Configuration.Get == null)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(field.Configuration.Get.Url))
                {
                    continue;
                }
                ops[f] = field.Configuration;
            }

            if (ops.Count == 0)
            {
                return;
            }

            RestSharp.RestClient c = (RestSharp.RestClient)connection.GetService();
            // When the caller's environment already has the row key, as in GetCompositeData, it is
            // kept; otherwise the current row is placed there on each iteration.
            bool isDefaultProperty = !env.Contains(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862));

            int size = rows.Length;

            for (int s = 0; s < size; s++)
            {
                ObjectInstance row = (ObjectInstance)rows[s];

                env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805740)] = row;
                if (isDefaultProperty)
                {
                    env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)] = row;
                }

                // The response cache is created for each row, so duplicate URLs are shared only
                // between fields of the same row, never across rows.
                Hashtable urls = Utils.CreateCaseInsensitiveHashtable();

                foreach (DictionaryEntry p in ops)
                {
                    Connection.JsField h = GetType((string)p.Key);

                    // The field's metadata is exposed to the URL and request templates while that
                    // field is processed.
                    env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805948)] = h;

                    // A URL template that evaluates to empty skips the field for this row, leaving
                    // its value untouched.
                    if (string.IsNullOrEmpty(connection.EvaluateTemplate<string>(h.Configuration.Get.Url, env)))
                    {
                        continue;
                    }

                    IRestRequest r = connection.SetupRequest(h.Configuration.Get, env);
                    // The fully built URI, including query parameters, is the cache key, so two
                    // fields producing the same URI share one response.
                    string u = c.BuildUri(r).ToString();

                    object val = urls[u];
                    if (val == null)
                    {
                        try
                        {
                            val = ExecuteRequest<object>(h.Configuration.Get, env);
                        }
                        catch (OperationCanceledException)
                        {
                            // Cancellation is rethrown so stopping the package is not turned into
                            // a row value.
                            throw;
                        }
                        catch (Exception e)
                        {
                            try
                            {
                                // Other failures become row data: the message is parsed as JSON
                                // when possible, otherwise wrapped in an object under a fixed key.
                                val = JSONObject.Parse(connection.Engine, e.Message);
                            }
                            catch
                            {
                                ObjectInstance obj = connection.Engine.Object.Construct();
                                obj[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805907)] = e.Message;
                                val = obj;
                            }
                        }

                        // The Item template extracts the relevant part of the response, and the
                        // extracted value is what gets cached for the other fields sharing the
                        // URI.
                        if (!string.IsNullOrEmpty(h.Configuration.Get.Item))
                        {
                            env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805845)] = val;
                            val = connection.EvaluateTemplate(h.Configuration.Get.Item, env);
                        }

                        urls[u] = val;
                    }

                    if (val is ObjectInstance)
                    {
                        // Without a Value template an object response is narrowed to its property
                        // named after the field, when that property is defined; otherwise the
                        // whole object is kept.
                        if (string.IsNullOrEmpty(h.Configuration.Get.Value))
                        {
                            object v = ((ObjectInstance)val)[h.Name];
                            if (!JavaScriptUtils.IsUndefinedValue(v))
                            {
                                val = v;
                            }
                        }
                        else
                        {
                            env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805845)] = val;
                            val = connection.EvaluateTemplate(h.Configuration.Get.Value, env);
                        }
                    }

                    // Undefined results leave the row property untouched; the value is written
                    // under the field's full id.
                    if (!JavaScriptUtils.IsUndefinedValue(val))
                    {
                        row[h.Id] = val;
                    }
                }
            }

            // Nests the dotted ids written above into sub-objects, replacing the row objects in
            // the array.
            GetGetDataInternal(rows);
        }

        private object GetValue(ObjectInstance resource, string name)
        {
            object value = null;

            // A direct property is tried first, so a flat key containing the separator wins over
            // the nested path.
            if (resource.HasProperty(name))
            {
                value = resource[name];
            }
            else if (name.Contains(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922)))
            {
                string pname = string.Empty;
                // Walks every path entry except the last without creating anything. Example:
                // a<sep>b reads resource["a"]["b"], and a missing a gives null.
                resource = GetTargetProperty(resource, name, 1, false, out pname);
                if (resource != null)
                {
                    value = resource[pname];
                }
            }

            // Undefined is turned into null so callers only have to check for null.
            if (JavaScriptUtils.IsUndefinedValue(value))
            {
                value = null;
            }

            return value;
        }

        private void GetGetDataInternal(object[] rows)
        {
            Hashtable split = new Hashtable();
            string composite = Composite;

            // Collects the relative ids that need nesting: those with a separator after the
            // composite prefix and no array marker after it. Example with no composite:
            // address<sep>city is nested, name is not.
            foreach (PropertyNameAndValue f in Fields.Properties)
            {
                Connection.JsField field = (Connection.JsField)f.Value;

                if (field.Id.LastIndexOf(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922)) <= composite.Length)
                {
                    continue;
                }
                if (field.Id.IndexOf(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117820397), composite.Length) != -1)
                {
                    continue;
                }
                string key = field.Id.Substring(composite.Length);
                split[key] = string.Empty;
            }

            // With no nested ids the rows are left as the same objects.
            if (split.Count == 0)
            {
                return;
            }

            int index = rows.Length;
            for (int c = 0; c < index; c++)
            {
                ObjectInstance it1 = (ObjectInstance)rows[c];
                ObjectInstance it2 = connection.Engine.Object.Construct();
                // Properties are copied in key order into a new object. Keys listed in the set go
                // into sub-objects created on demand, and other keys are copied flat.
                foreach (PropertyNameAndValue f in it1.Properties.OrderBy(m => m.Key))
                {
                    // Explicit Null values are kept as well as every defined value, so a cleared
                    // field still reaches the output.
                    if (f.Value == Null.Value || !JavaScriptUtils.IsUndefinedValue(f.Value))
                    {
                        if (!split.Contains(f.Key))
                        {
                            it2[f.Key] = f.Value;
                        }
                        else
                        {
                            string pname = string.Empty;
                            ObjectInstance obj = GetTargetProperty(it2, (string)f.Key, 1, true, out pname);
                            obj[pname] = f.Value;
                        }
                    }
                }
                // The row entry is replaced, so any script array built earlier from these rows no
                // longer refers to the current row objects.
                rows[c] = it2;
            }
        }

        private IStatus[] Send(Rest.Configuration.Action action, object[] rows)
        {
            // Composite managers cannot send directly; their writes go through the parent via
            // UpdateComposite. The connection must also be open.
            Utils.Requires(string.IsNullOrEmpty(Composite), Res.Connections.CompositeObject);
            Utils.Requires(action != null, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805817));
            Utils.Requires(connection.IsConnected(), Res.Connections.ErrNotConnected);

            Hashtable env = new Hashtable() {
                { WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805869), this.Resource },
                {
                    WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805900),
                    GetCachedProcessedParameters(action.User)
                },
            };

            // add logger if available
            SetupLogger(env);

            // A null row array only builds the request against an empty row and an empty batch, so
            // its templates are evaluated, and returns no statuses.
            if (rows == null)
            {
                if (!string.IsNullOrEmpty(action.Url))
                {
                    env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)] = connection.Engine.Object.Construct();
                    env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805837)] = connection.Engine.Array.Construct(new object[0]);
                    connection.SetupRequest(action, env);
                }
                return new IStatus[0];
            }

            // Worked out from the action's runtime type name; it decides which per-field sets
            // apply for the rest of the send.
            ActionTypes kind = GetActionKind(action);

            // track usage
            Telemetry.TrackEvent("rest/action", new Dictionary<string, string>()
            {
                { "source_type", connection.SourceType.ToString() },
                { "preset_server", connection.PreBuiltConfigurationName },
                { "server_host", connection.ServerHost },
                { "resource", name },
                { "kind", kind.ToString() },
                { "batch_limit", action.BatchLimit.ToString() }
            });

            // Rows are transformed in place before either path, so single-row and batch sends see
            // the same prepared data.
            SetWriteData(kind, rows, env);

            // A batch limit of 0 or 1 sends each row on its own and reports errors per row.
            if (action.BatchLimit <= 1)
            {
                return PostData(action, rows, env);
            }

            // Batches larger than the limit are refused before any request; the caller has to
            // split them.
            if (rows.Length > action.BatchLimit)
            {
                throw new ArgumentOutOfRangeException(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805904), string.Format(Res.Common.OverLimit_1P, action.BatchLimit));
            }

            // Batch mode requires every field set for this kind to be regular; any other set fails
            // the whole send.
            VerifyWriteData(kind);

            // The whole batch is exposed to the templates as one array.
            env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805837)] = connection.Engine.Array.Construct(rows);

            ObjectInstance output = connection.Engine.Object.Construct();
            string errorMessage = string.Empty;

            // No request is made without a URL or without rows. Otherwise the whole batch goes in
            // one call, and a failure is stored as a message instead of being thrown.
            if (!string.IsNullOrEmpty(action.Url) && rows.Length > 0)
            {
                try
                {
                    output = ExecuteRequest<ObjectInstance>(action, env);
                }
                catch (Exception e)
                {
                    errorMessage = e.Message;
                    output = null;
                }
            }

            env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805845)] = output;
            SetupLogger(env);

            // The result template can reshape the response, or produce output on its own when no
            // request ran.
            if (!string.IsNullOrEmpty(action.Result))
            {
                output = connection.EvaluateTemplate<ObjectInstance>(action.Result, env);
            }

            IStatus[] statuses = null;
            if (output == null)
            {
                statuses = new IStatus[rows.Length];
                // A null output gives one status per row, each a new object: code 0 with an empty
                // message, or code 1 with the captured error. Example: three rows and a failed
                // request give three code-1 statuses with the same message.
                Utils.Fill(statuses, () => { return new Status() { Code = string.IsNullOrEmpty(errorMessage) ? 0 : 1, Message = errorMessage }; });
            }
            else
            {
                statuses = SetupStatus(action, output, env);
            }

            Hashtable ignore = GetWriteIgnore(kind);
            // Follow-up requests run only when there is one status per row. Each row's key field
            // receives its status ID before its separately sent fields are posted.
            if (statuses.Length == rows.Length && ignore.Count > 0)
            {
                int size = rows.Length;
                for (int ii = 0; ii < size; ii++)
                {
                    ObjectInstance ob = (ObjectInstance)rows[ii];
                    ob[Resource.KeyField] = statuses[ii].ID;
                    env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)] = ob;
                    GetWriteDataInternal(kind, ignore, env);
                }
            }

            return statuses;
        }

        private void SetWriteData(ActionTypes type, object[] rows, Hashtable env)
        {
            // Empty input returns at once, so no templates are evaluated.
            if (rows.Length == 0)
            {
                return;
            }

            // Dotted keys are nested first, so Set templates work on structured rows.
            GetGetDataInternal(rows);

            ObjectInstance properties = (ObjectInstance)env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805900)];

            Hashtable bodies = Utils.CreateCaseInsensitiveHashtable();

            string composite = Composite;

            int size = rows.Length;

            // fetch pass

            foreach (PropertyNameAndValue p in Fields.Properties)
            {
                Connection.JsField k = (Connection.JsField)p.Value;

                // The per-action set is used when present, otherwise the generic one; fields with
                // neither, or with no Item or Value template, are skipped.
                Rest.Configuration.Set s = GetActionKind(type, k.Configuration);
                if (s == null)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(s.Item) && string.IsNullOrEmpty(s.Value))
                {
                    continue;
                }

                if (!k.Id.StartsWith(composite))
                {
                    continue;
                }

                // A non-composite resource skips fields whose ids contain the array marker; those
                // belong to nested collections.
                if (string.IsNullOrEmpty(composite) && k.Id.Contains(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117820397)))
                {
                    continue;
                }

                // Fields are grouped by Item template, and the empty key holds fields that only
                // need the value transform.
                string key = string.IsNullOrEmpty(s.Item) ? string.Empty : s.Item;

                ObjectInstance row = (ObjectInstance)bodies[key];
                if (row == null)
                {
                    bodies[key] = row = connection.Engine.Object.Construct();
                }

                // Without a Value template the field's entry is a default expression built from
                // the same environment key name that GetWriteDataInternal fills.
                row[k.Id.Substring(composite.Length)] = string.IsNullOrEmpty(s.Value) ? string.Format(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805898), WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117841004)) : s.Value;
            }

            foreach (DictionaryEntry b in bodies)
            {
                // The batch is rebuilt for each group, because the previous group's final nesting
                // step replaced the row objects.
                ArrayInstance batch = connection.Engine.Array.Construct(rows);

                // transform pass

                connection.GetDataWithTemplate(batch, batch, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805839), (ObjectInstance)b.Value, this, properties);

                // Groups with an Item template take their mapped properties out of each row, run
                // the Item template on them, and merge the result back.
                if (!string.IsNullOrEmpty((string)b.Key))
                {
                    object[] its = new object[size];

                    for (int ii = 0; ii < size; ii++)
                    {
                        ObjectInstance row = (ObjectInstance)((ObjectInstance)batch)[ii];
                        ObjectInstance its2 = connection.Engine.Object.Construct();
                        foreach (PropertyNameAndValue p1 in ((ObjectInstance)bodies[b.Key]).Properties)
                        {
                            object val = row[p1.Key];
                            // Undefined values are left out of the extracted object, but explicit
                            // Null is carried over.
                            if (val != Null.Value && JavaScriptUtils.IsUndefinedValue(val))
                            {
                                continue;
                            }

                            its2[p1.Key] = val;
                            // The original property is cleared; the merge below restores whatever
                            // the Item template returns under the same keys.
                            row[p1.Key] = null;
                        }
                        its[ii] = its2;
                    }

                    GetGetDataInternal(its);

                    ObjectInstance b1 = connection.Engine.Object.Construct();
                    b1[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)] = (string)b.Key;
                    ArrayInstance tmp = connection.Engine.Array.Construct(its);

                    connection.GetDataWithTemplate(tmp, tmp, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805839), b1, this, properties);

                    for (int ii = 0; ii < size; ii++)
                    {
                        // The Item template's output is read from the row key of each temporary
                        // object; rows without output keep their current values.
                        object r = (((ObjectInstance)(ObjectInstance)((ObjectInstance)tmp))[ii])[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)];

                        if (JavaScriptUtils.IsUndefinedValue(r))
                        {
                            continue;
                        }

                        {
                            ObjectInstance src = (ObjectInstance)r;
                            ObjectInstance dst = (ObjectInstance)rows[ii];
                            foreach (PropertyNameAndValue p1 in src.Properties)
                            {
                                object val = src[p1.Key];
                                // When merging, undefined values are skipped and Null is copied,
                                // so the template can clear a field but cannot remove it.
                                if (val != Null.Value && JavaScriptUtils.IsUndefinedValue(val))
                                {
                                    continue;
                                }

                                dst[p1.Key] = val;
                            }
                        }
                    }
                }

                // Nesting runs after each group so the next group sees structured rows.
                GetGetDataInternal(rows);
            }
        }

        private Hashtable GetWriteIgnore(ActionTypes type)
        {
            // Collects the ids of fields that are sent by their own request: those whose set has a
            // URL, or whose Input cases include one with a URL. Only the keys are used later.
            Hashtable list = new Hashtable();

            foreach (PropertyNameAndValue f in Fields.Properties)
            {
                Connection.JsField field = (Connection.JsField)f.Value;
                Rest.Configuration.Set set = GetActionKind(type, field.Configuration);

                if (set == null)
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(set.Url))
                {
                    list[field.Id] = new ArrayList();
                    continue;
                }

                if (set.Input != null)
                {
                    if (Array.Find(set.Input, (Case c) => { return !string.IsNullOrEmpty(c.Url); }) != null)
                    {
                        list[field.Id] = new ArrayList();
                    }
                }
            }

            return list;
        }

        private IStatus[] PostData(Rest.Configuration.Action action, object[] rows, Hashtable env)
        {
            // Each row gets its own status; an exception affects only that row's status and
            // processing goes on with the next row.
            int rowsCount = rows.Length;
            IStatus[] statuses = new IStatus[rowsCount];

            ActionTypes kind = GetActionKind(action);

            Hashtable ignore = GetWriteIgnore(kind);

            // A default result-id template is built from the row key and the resource key field;
            // an explicit ResultId on the action replaces it.
            string resultId = string.Format(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117806322), WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862), Resource.KeyField);
            if (!string.IsNullOrEmpty(action.ResultId))
            {
                resultId = action.ResultId;
            }

            for (int ii = 0; ii < rowsCount; ii++)
            {
                ObjectInstance row = (ObjectInstance)rows[ii];

                Status stat = new Status();
                try
                {
                    // The request body is a copy of the row in which keys and separately sent
                    // fields are hidden from enumeration, so the row itself is not changed by
                    // templates.
                    ObjectInstance request = CopyData(kind, string.Empty, row);

                    env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)] = request;

                    object result = null;

                    if (!string.IsNullOrEmpty(action.Url))
                    {
                        // When the action requires a body and the copy has no enumerable
                        // properties, the request is skipped and the result stays null.
                        if (!action.BodyRequired || !JavaScriptUtils.IsObjectEmpty(request))
                        {
                            result = ExecuteRequest<object>(action, env);
                            env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805845)] = result;
                        }
                    }

                    if (!string.IsNullOrEmpty(action.Result))
                    {
                        result = connection.EvaluateTemplate(action.Result, env);
                    }

                    stat.Result = result;

                    // The id is first evaluated against the result. When that gives null, or there
                    // was no result, it is evaluated against the original row, so an existing key
                    // can be kept.
                    if (!string.IsNullOrEmpty(resultId))
                    {
                        env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)] = result;

                        object val = result == null ? null : connection.EvaluateTemplate(resultId, env);
                        if (val == null)
                        {
                            env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)] = row;
                            result = connection.EvaluateTemplate(resultId, env);
                        }
                        else
                        {
                            result = val;
                        }
                    }

                    // A non-null id is written into the row's key field and reported as the status
                    // ID in the configured locale.
                    if (result != null)
                    {
                        row[Resource.KeyField] = result;
                        stat.ID = Convert.ToString(result, locale);
                    }

                    // The row itself, not the copy, is exposed for the follow-up requests, so they
                    // see the key just assigned.
                    env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)] = row;
                    GetWriteDataInternal(kind, ignore, env);

                    // The error-handling settings are looked up on the action first, then on the
                    // resource's service, then on the connection's service; only the success
                    // message is used here.
                    Rest.Configuration.ErrorHandling h = action?.ErrorHandling ?? Resource.Configuration?.Service?.ErrorHandling ?? connection.GetConfiguration()?.Service?.ErrorHandling;
                    if (!string.IsNullOrEmpty(h?.SuccessMessage))
                    {
                        stat.Message = connection.EvaluateTemplate<string>(h?.SuccessMessage, env);
                    }
                }
                catch (Exception e)
                {
                    // Any failure in this row, including in follow-up requests, gives code 1 with
                    // the exception message; the row's key may already have been set.
                    stat.Code = 1;
                    stat.Message = e.Message;
                }

                statuses[ii] = stat;
            }

            return statuses;
        }

        private ObjectInstance CopyData(ActionTypes type, string path, ObjectInstance row)
        {
            // Copies each property into a new object, hiding some from enumeration while keeping
            // them readable to templates.
            ObjectInstance tmp0 = connection.Engine.Object.Construct();

            foreach (PropertyNameAndValue pn in row.Properties)
            {
                bool nenum = false;

                Connection.JsField field = GetType(path + pn.Key);
                if (field != null)
                {
                    Rest.Configuration.Set set = GetActionKind(type, field.Configuration);

                    // Key fields and fields whose set has its own URL or is explicitly non-regular
                    // are hidden, because they are not part of the main body.
                    if (field.IsKey)
                    {
                        nenum = true;
                    }
                    else if ((set != null && (!string.IsNullOrEmpty(set.Url) || (set.RegularSpecified && !set.Regular))))
                    {
                        nenum = true;
                    }
                    else if (!JavaScriptUtils.IsUndefinedValue(pn.Value))
                    {
                        ArrayInstance array;

                        // An empty array is hidden. For a non-empty array only the first element
                        // is checked: when its recursive copy has no enumerable properties the
                        // array is hidden.
                        if ((array = pn.Value as ArrayInstance) != null)
                        {
                            if (array.Length > 0)
                            {
                                ObjectInstance o;
                                if ((o = ((ObjectInstance)array)[0] as ObjectInstance) != null)
                                {
                                    // The nested path is built from the current path, the key, the
                                    // separator and the array marker, so GetType can find the
                                    // element fields' metadata.
                                    string p1 = string.Format(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117806024), path, pn.Key, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922), WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117820397), WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922));
                                    if (JavaScriptUtils.IsObjectEmpty(CopyData(type, p1, o)))
                                    {
                                        nenum = true;
                                    }
                                }
                            }
                            else
                            {
                                nenum = true;
                            }
                        }
                        else if (field.Composite)
                        {
                            // A composite object is copied recursively with the key and separator
                            // added to the path; an empty copy hides the whole property.
                            if (JavaScriptUtils.IsObjectEmpty(CopyData(type, path + pn.Key + WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922), (ObjectInstance)pn.Value)))
                            {
                                nenum = true;
                            }
                        }
                    }
                }

                // Hidden properties are still copied, so templates and key lookups can read them.
                if (nenum)
                {
                    // we need to generate own property for detection, because Jurassic wraps managed objects into JS wrappers and we need to detect null value when casting
                    Connection.SetNonEnumProperty(tmp0, pn.Key, pn.Value);
                }
                else
                {
                    tmp0[pn.Key] = pn.Value;
                }
            }

            return tmp0;
        }

        private void GetWriteDataInternal(ActionTypes kind, Hashtable urls, Hashtable env)
        {
            // Nothing to send when no fields are sent separately.
            if (urls.Count == 0)
            {
                return;
            }

            ObjectInstance row = (ObjectInstance)env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)];

            Hashtable batches = Utils.CreateCaseInsensitiveHashtable();
            Hashtable props = Utils.CreateCaseInsensitiveHashtable();
            Hashtable future = Utils.CreateCaseInsensitiveHashtable();

            // Walks each separately sent field. Fields whose value in the row is missing are
            // skipped, and object values are copied with their own hidden properties.
            foreach (DictionaryEntry p in urls)
            {
                string key = (string)p.Key;

                object val = GetValue(row, key);
                // GetValue returns null, not undefined, for missing values; IsUndefinedValue counts
                // null too, so both are skipped.
                if (JavaScriptUtils.IsUndefinedValue(val))
                {
                    continue;
                }

                if (val is ObjectInstance)
                {
                    val = CopyData(kind, key + WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922), (ObjectInstance)val);
                }

                Rest.Configuration.RestRequest request = null;

                Connection.JsField field = GetType(key);
                // urls normally comes from GetWriteIgnore for the same kind, which only lists
                // fields that have a set.
                Rest.Configuration.Set set = GetActionKind(kind, field.Configuration);

                if (!string.IsNullOrEmpty(set.Url))
                {
                    request = set;
                }
                else
                {
                    // Without a URL on the set, the value's string form picks a case from Input,
                    // ignoring case; a case without a URL sends nothing.
                    Case sw = GetResultMap(set.Input, Convert.ToString(val, locale));
                    if (sw != null && !string.IsNullOrEmpty(sw.Url))
                    {
                        request = sw;
                    }
                }

                if (request == null)
                {
                    continue;
                }

                // Requests are merged by URL in a case-insensitive table: the first request
                // supplies method and URL, and every request's parameters are appended.
                Rest.Configuration.RestRequest batch = (Rest.Configuration.RestRequest)batches[request.Url];
                if (batch == null)
                {
                    batches[request.Url] = batch = new Rest.Configuration.RestRequest();
                    batch.Url = request.Url;
                    batch.MethodSpecified = request.MethodSpecified;
                    batch.Method = request.Method;
                    batch.Parameters = new RestParameter[0];
                }

                if (request.Parameters != null)
                {
                    ArrayList r = new ArrayList(batch.Parameters);
                    r.AddRange(request.Parameters);
                    batch.Parameters = (RestParameter[])r.ToArray(typeof(RestParameter));
                }
                // When several fields share a URL, the value of the last one processed is the one
                // exposed to the request.
                future[request.Url] = val;

                // Regular sets also collect a body object for each URL. Plain fields are nested by
                // their dotted id, and component fields have their properties copied flat.
                if (set.Regular)
                {
                    ObjectInstance wparam = (ObjectInstance)props[request.Url];
                    if (wparam == null)
                    {
                        props[request.Url] = wparam = connection.Engine.Object.Construct();
                    }

                    if (field.Configuration.Component == null)
                    {
                        string pname = string.Empty;
                        ObjectInstance obj = GetTargetProperty(wparam, key, 1, true, out pname);
                        obj[pname] = val;
                    }
                    else
                    {
                        foreach (PropertyNameAndValue p1 in ((ObjectInstance)val).Properties)
                        {
                            wparam[p1.Key] = p1.Value;
                        }
                    }
                }
            }

            // One request is sent per merged URL, in table order, with the field value exposed
            // under the same environment key that SetWriteData's default expression uses.
            foreach (DictionaryEntry p in batches)
            {
                Rest.Configuration.RestRequest request = (Rest.Configuration.RestRequest)p.Value;

                env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117841004)] = future[request.Url];

                {
                    ObjectInstance tmp = (ObjectInstance)props[request.Url];
                    // The collected body is only added when the merged request has no parameters
                    // of its own, as one body parameter holding the object's string form.
                    if (tmp != null && request.Parameters.Length == 0)
                    {
                        ArrayList r = new ArrayList(request.Parameters);
                        r.Add(new RestParameter() { Name = WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805985), Value = connection.GetValueAsString(tmp, null, locale), Type = RestParameterType.Body });
                        request.Parameters = (RestParameter[])r.ToArray(typeof(RestParameter));
                    }
                    ExecuteRequest<object>(request, env);
                }
            }
        }

        private void VerifyWriteData(ActionTypes kind)
        {
            // Any field set for this kind that is not regular fails the check, so batches only
            // contain values that travel in the batch body.
            foreach (PropertyNameAndValue f in this.Fields.Properties)
            {
                Connection.JsField field = (Connection.JsField)f.Value;
                Rest.Configuration.Set set = GetActionKind(kind, field.Configuration);

                if (set != null)
                {
                    Utils.Requires(set.Regular, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805900));
                }
            }
        }

        private IStatus[] SetupStatus(Rest.Configuration.Action action, ObjectInstance results, Hashtable env)
        {
            string resultId = string.Format(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117806307), WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862), Resource.KeyField);
            if (!string.IsNullOrEmpty(action.ResultId))
            {
                resultId = action.ResultId;
            }

            // The output must be a script array of per-row results; the status count is its
            // length, which Send compares with the row count.
            int size = (int)((ArrayInstance)results).Length;
            IStatus[] list = new IStatus[size];

            for (int ii = 0; ii < size; ii++)
            {
                ObjectInstance result = results[ii] as ObjectInstance;

                // Errors are judged per element, so one batch can report a mix of successes and
                // failures.
                Status stat = SetupErrors(action.ErrorHandling, result, env);
                env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)] = result;

                if (!string.IsNullOrEmpty(resultId))
                {
                    // The id template is evaluated after SetupErrors, with the row key holding the
                    // element, so ids come from the response, not from the input row.
                    stat.ID = connection.EvaluateTemplate<string>(resultId, env);
                }

                list[ii] = stat;
            }

            return list;
        }

        private Status SetupErrors(ErrorHandling e, ObjectInstance result, Hashtable env)
        {
            Status stat = new Status();
            stat.Result = result;

            // Without error handling every element counts as a success, with its result attached.
            if (e == null)
            {
                return stat;
            }

            env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)] = result;

            bool success = false;
            // A Status template that evaluates to true marks success. Otherwise the List template
            // is tried, and a null error list also counts as success.
            if (!string.IsNullOrEmpty(e.Status))
            {
                success = connection.EvaluateTemplate<bool>(e.Status, env);
            }

            ObjectInstance errorList = null;
            if (!success)
            {
                errorList = connection.EvaluateTemplate<ObjectInstance>(e.List, env);
                success = errorList == null;
            }

            if (success)
            {
                if (!string.IsNullOrEmpty(e.SuccessMessage))
                {
                    stat.Message = connection.EvaluateTemplate<string>(e.SuccessMessage, env);
                }
            }
            else
            {
                // An array of errors is narrowed to its first element. The code is 1 when no Code
                // template exists, otherwise the template's value evaluated against the error.
                // Example: List gives [{code:5}] and Code reads code, so the status code is 5.
                errorList = errorList is ArrayInstance ? (ObjectInstance)errorList[0] : errorList;
                if (string.IsNullOrEmpty(e.Code))
                {
                    stat.Code = 1;
                }
                else if (errorList is ArrayInstance)
                {
                    env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)] = errorList[0];
                    stat.Code = connection.EvaluateTemplate<int>(e.Code, env);
                }
                else
                {
                    env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805862)] = errorList;
                    stat.Code = connection.EvaluateTemplate<int>(e.Code, env);
                }

                // The message is built by the connection from the handler and the error; the error
                // object is still in the environment under the row key.
                stat.Message = Connection.GetErrorMessage(connection, e, errorList, env);
            }

            return stat;
        }

        private ObjectInstance GetTargetProperty(object it, string path, int index, bool create, out string name)
        {
            ObjectInstance obj = (ObjectInstance)it;

            // Splits the path and walks every entry except the last index ones, returning the
            // container and the remaining entry name. Example: a<sep>b<sep>c with index 1 walks a,
            // then b, and returns name c.
            string[] pr = path.Split(new string[] { WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805922) }, StringSplitOptions.None);

            int size = pr.Length;

            for (int ii = 0; ii < size - index; ii++)
            {
                path = pr[ii];

                object nobj = obj[path];
                // Undefined values and values whose string form is empty count as missing; with
                // create they are replaced by a new object.
                if (JavaScriptUtils.IsUndefinedValue(nobj) || string.IsNullOrEmpty(Convert.ToString(nobj, locale)))
                {
                    nobj = null;
                }

                if (nobj == null)
                {
                    if (create)
                    {
                        nobj = connection.Engine.Object.Construct();
                        obj[path] = nobj;
                    }
                    else
                    {
                        // Without create a missing step returns null, which GetValue turns into a
                        // null value.
                        obj = null;
                        break;
                    }
                }

                obj = nobj as ObjectInstance;
                // A step holding a non-object, such as a number, throws with the entry name and
                // the value found.
                if (obj == null)
                {
                    throw new Exception(string.Format(Res.Common.Mismatch_2P, string.Format(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117806268), path), connection.GetValueAsString(nobj, null, null)));
                }
            }

            name = pr[size - index];
            return obj;
        }

        private string GetIterationNextValue(Iterator iterator, Hashtable env)
        {
            if (iterator == null)
            {
                // No iterator configuration means a single page: the terminal value ends paging
                // after the first call.
                return WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805771);
            }

            // The next-page template reads the response from the environment; an empty result also
            // ends paging.
            string item = connection.EvaluateTemplate<string>(iterator.Next.Value, env);
            if (!string.IsNullOrEmpty(item))
            {
                return item;
            }

            return WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117805771);
        }

        private static ActionTypes GetActionKind(Rest.Configuration.Action action)
        {
            ActionTypes type = ActionTypes.None;

            // Compares the runtime type name with three fixed names; any other action type, Delete
            // included, gives None.
            string typeName = action.GetType().Name;
            if (typeName == WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117812639))
            {
                type = ActionTypes.Create;
            }
            else if (typeName == WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117812870))
            {
                type = ActionTypes.Update;
            }
            else if (typeName == WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117813164))
            {
                type = ActionTypes.Upsert;
            }

            return type;
        }

        private Rest.Configuration.Set GetActionKind(ActionTypes type, Rest.Configuration.Field field)
        {
            Rest.Configuration.Set set = null;

            // Only the three write kinds have their own sets; the per-action set wins, and the
            // generic Set is used when it is null.
            switch (type)
            {
                case ActionTypes.Create:
                    set = field.Create;
                    break;

                case ActionTypes.Update:
                    set = field.Update;
                    break;

                case ActionTypes.Upsert:
                    set = field.Upsert;
                    break;
            }

            if (set == null)
            {
                set = field.Set;
            }

            return set;
        }

        public T ExecuteRequest<T>(Rest.Configuration.RestRequest request, Hashtable env)
        {
            T returnValue = default;

            Rest.Configuration.Service service = Resource.Configuration.Service;

            // The request is built from the configuration and environment first. The service
            // endpoint template is prefixed unless the resource path already starts with a fixed
            // prefix.
            IRestRequest r = connection.SetupRequest(request, env);
            if (service != null && !r.Resource.StartsWith(WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117813155)))
            {
                string endpoint = connection.EvaluateTemplate<string>(service.EndPoint, env);
                r.Resource = endpoint + r.Resource;
            }

            // The HTTP call is made only when there is a resource path, built parameters, or no
            // configured parameters; otherwise default(T) is returned.
            if (!string.IsNullOrEmpty(r.Resource) || r.Parameters.Count > 0 || request.Parameters == null)
            {
                returnValue = connection.ExecuteRequest<T>(r, false);
            }

            // Service error handling is applied to the result even when no call was made, so a
            // default value goes through the same checks.
            if (service != null && service.ErrorHandling != null)
            {
                connection.ErrorHandle(service.ErrorHandling, returnValue);
            }

            return returnValue;
        }

        private Read GetReadEndpoint()
        {
            // The read whose id matches Endpoint, ignoring case, is returned, with a null id
            // compared as empty, so the default Endpoint selects a read without an id. No match
            // gives null.
            foreach (Read i in Resource.Configuration.Read)
            {
                if ((i.Id ?? string.Empty).Equals(Endpoint, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return null;
        }

        public ObjectInstance GetCachedProcessedParameters(UserParameter[] up)
        {
            // SetParameters must have run before any read or write.
            Utils.Requires(parameters != null, WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117806295));

            // A null list returns the raw parameters and leaves the cache untouched.
            if (up == null)
            {
                return parameters;
            }

            // The cache ignores which list is passed, so the first list processed after an
            // invalidation is the one used until SetParameters or an Endpoint change clears it.
            if (processedReadParameters != null)
            {
                return processedReadParameters;
            }

            ObjectInstance obj = ProcessParameters(up);
            processedReadParameters = obj;

            return obj;
        }

        internal ObjectInstance ProcessParameters(UserParameter[] up)
        {
            if (up == null)
            {
                return parameters;
            }

            ObjectInstance obj = new Connection.JsObjectMissingPropertyFail(connection.Engine);

            // Copies every parameter. Ones already hidden stay hidden, and enumerable ones are
            // hidden when a user parameter with the same name, compared exactly, is marked
            // non-enumerable. Parameters with no definition stay enumerable.
            using (IEnumerator<PropertyNameAndValue> props = parameters.Properties.GetEnumerator())
            {
                while (props.MoveNext())
                {
                    PropertyNameAndValue prop = props.Current;
                    if (!prop.IsEnumerable)
                    {
                        Connection.SetNonEnumProperty(obj, prop.Key, prop.Value);
                    }
                    else
                    {
                        UserParameter enmup = Array.Find(up, d => d.Name.Equals(prop.Key));
                        if (enmup != null && !enmup.Enumerable)
                        {
                            Connection.SetNonEnumProperty(obj, prop.Key, prop.Value);
                        }
                        else
                        {
                            obj[prop.Key] = prop.Value;
                        }
                    }
                }
            }

            return obj;
        }

        private void SetValue(object resource, string name, object value)
        {
            // Converts CLR values that the engine does not map on its own: dates become script
            // dates, Guids strings, decimals doubles, and byte arrays are wrapped as memory
            // streams.
            if (value is System.DateTime)
            {
                value = connection.GetJsDate((DateTime)value);
            }
            else if (value is Guid)
            {
                value = Convert.ToString(value, locale);
            }
            else if (value is decimal)
            {
                value = Convert.ToDouble(value, locale);
            }
            else if (value is Stream)
            {
                value = TypeUtilities.WrapClrValues(connection.Engine, value, false);
            }
            else if (value is byte[])
            {
                value = TypeUtilities.WrapClrValues(connection.Engine, new MemoryStream((byte[])value), false);
            }

            ((ObjectInstance)resource)[name] = value;
        }

        private void SetupLogger(Hashtable env)
        {
            // The logger goes into the environment only when it exists, so templates must handle
            // its absence outside interactive mode.
            if (logger != null)
            {
                env[WELRERIO.STATIC_8D52439937BE4056AA53A8F8153B571F.bmf(-1117822624)] = logger;
            }
        }
    }
}
