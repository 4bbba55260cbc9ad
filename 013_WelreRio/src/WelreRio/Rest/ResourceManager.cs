/*
 * Exposes one named REST resource of a connection to SSIS components as rows of script-engine
 * objects: it reads pages of items, converts field values between .NET and script form, and runs
 * create, update, delete and upsert actions. Field definitions come from the resource's script
 * configuration, evaluated with the parameters given to SetParameters and cached in Fields until
 * parameters change; SetParameters has to run before reads and writes because
 * GetCachedProcessedParameters requires its result. Reads go through GetData, which sets up
 * iterator state, calls the Read endpoint, then enriches items with per-field Get templates and
 * per-row lookups. Writes go through DoAction, which reshapes rows with DoSet, sends them one per
 * request or as one batch, then runs per-field resource requests. Names with a separator after the
 * resource name select nested collections, handled by GetCompositeData and UpdateComposite.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Jurassic;
using Jurassic.Library;
using RestSharp;
using WelreRio.Rest.Configuration;
using WelreRio.SqlServer.SSIS;

using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using IDTSVariableDispenser100 = Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100;
using IDTSComponentMetaData100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100;
using JsField = WelreRio.Rest.Connection.JsField;

namespace WelreRio.Rest
{
    /// <summary>
    /// Holds one resource name of a Connection with its evaluated parameters, cached field
    /// definitions and an optional console logger; every template is evaluated through the
    /// connection's script engine.
    /// </summary>
    internal sealed class ResourceManager : IResourceManager
    {
        // Name of a resource's id field (the script objects' "id"); destinations skip it when they build input columns.
        public const string FIELD_ID = "id";

        #region Fields

        Connection connection;
        /// <summary>
        /// Full name as given; text after the first RestStrings.ComposedSeparator is a composite
        /// path, split off by Composite and Resource.
        /// </summary>
        string sResourceName;
        /// <summary>
        /// When set, Resource is taken from the connection's extended resource instead of the
        /// lookup by name.
        /// </summary>
        string sExtendMetadata;
        /// <summary>
        /// Id of the Read definition chosen by GetCurrentRead; the Endpoint setter never stores
        /// null here.
        /// </summary>
        string sEndpoint = string.Empty;
        /// <summary>
        /// Base parameters built by SetParameters; GetCachedProcessedParameters throws while this
        /// is null.
        /// </summary>
        ObjectInstance processedParameters;
        /// <summary>
        /// Cache behind Fields; SetParameters clears it so fields are rebuilt from the new
        /// parameters.
        /// </summary>
        ObjectInstance processedFields;
        /// <summary>
        /// Copy of processedParameters with enumerability adjusted to the declared user parameters;
        /// built on first need and dropped when Endpoint or the parameters change.
        /// </summary>
        ObjectInstance userProcessedParameters;
        /// <summary>
        /// Only created by CreateComponentLogger in interactive mode; while null, SetConsoleLogger
        /// adds nothing to template parameters.
        /// </summary>
        DtsConsole consoleLogger;
        /// <summary>
        /// Static, so the mode read by LoadInteractiveMode applies to every instance in the
        /// process.
        /// </summary>
        static bool bDTSRuntime;

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the arguments; nothing is evaluated until SetParameters or a member that
        /// reads Resource or Fields runs.
        /// </summary>
        public ResourceManager(Connection connection, string sResourceName)
        {
            this.connection = connection;
            this.sResourceName = sResourceName;
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Must run before CreateComponentLogger for a logger to be made, since that method only
        /// reads this static flag.
        /// </summary>
        public static void LoadInteractiveMode(IDTSVariableDispenser100 variableDispenser)
            => bDTSRuntime = Utils.IsInteractiveMode(variableDispenser);

        #endregion

        #region Closed members

        /// <summary>
        /// Creates a logger only in interactive mode; output goes to the VS console output when any
        /// Windows Forms window is open, otherwise to the component's own output, both labelled
        /// with the component name.
        /// </summary>
        internal void CreateComponentLogger(IDTSComponentMetaData100 dts)
        {
            if (bDTSRuntime)
            {
                consoleLogger = new DtsConsole(connection.Engine);
                // OpenForms.Count decides the output target; with no open window the component
                // metadata receives the messages.
                if (System.Windows.Forms.Application.OpenForms.Count > 0)
                    consoleLogger.Output = new VSConsoleOutput(connection.Engine, dts.Name);
                else consoleLogger.Output = new ComponentConsoleOutput(connection.Engine, dts, dts.Name);
            }
        }

        /// <summary>
        /// Builds a logger on the given engine that always writes to the VS console output,
        /// independent of the interactive flag.
        /// </summary>
        internal static DtsConsole GetNewConsoleLogger(ScriptEngine scriptEngine, string name)
        {
            DtsConsole consoleLogger = new DtsConsole(scriptEngine);
            consoleLogger.Output = new VSConsoleOutput(scriptEngine, name);
            return consoleLogger;
        }

        #endregion

        #region Public members

        public string Name { get => sResourceName; }

        /// <summary>
        /// Returns the path after the resource name with a separator appended, so it works as a
        /// field-id prefix. With S for the separator, name RSitemsSind gives itemsSindS; a name
        /// without S gives an empty string, which every field id starts with.
        /// </summary>
        public string Composite
        {
            get
            {
                string result = string.Empty;
                if (Name.Contains(RestStrings.ComposedSeparator))
                {
                    // Substring skips one character past the first separator, then the trailing
                    // separator is added back.
                    result = Name.Substring(Name.IndexOf(RestStrings.ComposedSeparator) + 1);
                    result += RestStrings.ComposedSeparator;
                }
                return result;
            }
        }

        public string ExtendMetadata
        {
            get => sExtendMetadata;
            set => sExtendMetadata = value;
        }

        public string Endpoint
        {
            get => sEndpoint;
            // Changing the endpoint drops the user-parameter cache because GetData passes the new
            // Read's User list, which may differ; assigning the same value keeps the cache.
            set
            {
                if (sEndpoint != value)
                {
                    // Null is stored as an empty string, which GetCurrentRead matches against a
                    // Read whose id is null or empty.
                    sEndpoint = value ?? string.Empty;
                    userProcessedParameters = null;
                }
            }
        }

        /// <summary>
        /// Culture for every string, number and date conversion in this class; starts as the
        /// creating thread's culture and changes only when LocaleID is set.
        /// </summary>
        System.Globalization.CultureInfo cachedCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        public int LocaleID
        {
            set
            {
                // CultureInfo.GetCultureInfo throws for an unknown LCID, and the previous culture
                // then stays in use.
                cachedCulture = System.Globalization.CultureInfo.GetCultureInfo(value);
            }
        }

        /// <summary>
        /// Order matters: the new parameters are evaluated first, then both dependent caches are
        /// cleared, so the next use of Fields or GetCachedProcessedParameters rebuilds from these
        /// values.
        /// </summary>
        public void SetParameters(string[] parameters)
        {
            processedParameters = _GetParameters(parameters);

            // Clear cache.
            processedFields = null;

            // Reset user parameters.
            userProcessedParameters = null;
        }

        /// <summary>
        /// Lists one composite name per array field of the resource, usable as a resource name to
        /// reach that nested collection; the list is sorted with the default string comparison.
        /// </summary>
        public string[] GetCollections()
        {
            ArrayList alResult = new ArrayList();
            foreach(PropertyNameAndValue nv in Fields.Properties)
            {
                JsField field = (JsField)nv.Value;
                if (field.IsArray)
                {
                    // Name is resource name, separator and field id; an array field with an empty
                    // id uses the array-item indicator instead.
                    string s = string.Format("{0}{1}{2}",
                        Resource.Configuration.Name,
                        RestStrings.ComposedSeparator,
                        string.IsNullOrEmpty(field.Id) ? RestStrings.ArrayItemIndicator : field.Id);
                    alResult.Add(s);
                }
            }
            alResult.Sort();
            return (string[])alResult.ToArray(typeof(string));
        }

        /// <summary>
        /// Returns the fields visible at the current composite level, ordered by the configured
        /// Fields.Sort script or by default by Ordinal ascending. For a composite, fields are
        /// cloned and their ids stripped of the prefix, leaving the cached definitions unchanged.
        /// </summary>
        public IField[] GetFields()
        {
            ArrayList alResult = new ArrayList();

            string sComposite = Composite;

            Hashtable collectionItemFields = new Hashtable();

            // Copies the field objects into a script array so a sort script can run on it;
            // trailing undefined entries are popped before sorting.
            var fieldArray = connection.Engine.Array.Construct(new ArrayList(Fields.Properties.Select((PropertyNameAndValue i) => i.Value).ToArray()).ToArray());
            while (fieldArray.Length > 0 && JavaScriptUtils.IsUndefinedValue(fieldArray[fieldArray.Length - 1]))
                fieldArray.Pop();

            // A configured sort script replaces the default; it runs with the array bound under
            // RestStrings.FieldsProperty and must return an array.
            string sortScript = Resource.Configuration.Fields?.Sort;
            if(string.IsNullOrEmpty(sortScript))
                sortScript = string.Format("{0}.sort(function(a,b)"
                    + "{{"
                        + "return a.Ordinal == b.Ordinal ? 0 : a.Ordinal < b.Ordinal ? -1 : 1;"
                    + "}})",
                    RestStrings.FieldsProperty);

            var parameters = new Hashtable()
            {
                { RestStrings.FieldsProperty, fieldArray },
            };
            SetConsoleLogger(parameters);

            // Console logger is bound too, so a configured sort script can log while it runs.
            fieldArray = connection.EvaluateTemplate<ArrayInstance>(sortScript, parameters);

            foreach (JsField field in fieldArray.ElementValues)
            {
                JsField f = field;
                // Ids outside the composite prefix belong to another level; with an empty prefix
                // every id passes.
                if (!field.Id.StartsWith(sComposite))
                    continue;

                bool bSkip = false;
                // Children of an array already taken are skipped, so each collection shows only
                // its array field here and its members are reached through the composite name.
                // This relies on sort order: a child sorted before its array field is still
                // returned.
                foreach (DictionaryEntry de in collectionItemFields)
                {
                    if(field.Id.StartsWith((string)de.Key + RestStrings.ComposedSeparator))
                    {
                        bSkip = true;
                        break;
                    }
                }

                if (bSkip)
                    continue;

                // Only the keys are read; they act as prefixes for the skip test above.
                if (field.IsArray)
                    collectionItemFields[field.Id] = null;

                if (!string.IsNullOrEmpty(sComposite))
                {
                    // Cloned so stripping the prefix does not rename the cached JsField held in
                    // Fields.
                    JsField jsfield = (JsField)field.Clone();
                    jsfield.Id = jsfield.Id.Substring(sComposite.Length);
                    f = jsfield;
                }

                alResult.Add(f);
            }

            return (IField[])new ArrayList(alResult).ToArray(typeof(IField));
        }

        /// <summary>
        /// Rows are plain script objects; fill them with SetFieldValue and pass them to Create,
        /// Update, Delete or Upsert.
        /// </summary>
        public object NewResource() => connection.Engine.Object.Construct();

        /// <summary>
        /// Converts a .NET value into the script form expected by the field's type and stores it on
        /// the row. Names with no matching field are stored after only the wrapping done by
        /// SetNETValue.
        /// </summary>
        public void SetFieldValue(object resource, string name, object value)
        {
            Utils.Requires(!string.IsNullOrEmpty(name), RestStrings.InvalidFieldName);

            // Null is written explicitly as script null, unlike empty text below, which for most
            // types leaves the property absent.
            if(value == null)
            {
                SetNETValue(resource, name, Null.Value);
                return;
            }

            JsField field = FindField(name);
            if (field == null)
            {
                SetNETValue(resource, name, value);
                return;
            }

            // Example: an empty string for a DT_I4 field writes nothing, so the row has no such
            // property; for a non-composite DT_WSTR field an empty string is written.
            if(string.IsNullOrEmpty(Convert.ToString(value, cachedCulture)))
            {
                if(field.DataType == DataType.DT_WSTR && !field.Composite)
                    SetNETValue(resource, name, string.Empty);
                return;
            }

            // Composite and array fields take JSON text; if parsing throws, the original value is
            // kept and stored as is.
            if (field.Composite || field.IsArray)
            {
                try
                {
                    value = JSONObject.Parse(
                        connection.Engine,
                        Convert.ToString(value, cachedCulture),
                        null);
                }
                catch { }
            }
            else
            {
                switch (field.DataType)
                {
                    case DataType.DT_GUID:
                    case DataType.DT_WSTR:
                        value = Convert.ToString(value, cachedCulture);
                        break;
                    // Strings become UTF-16 bytes via Encoding.Unicode; byte arrays pass through
                    // and SetNETValue wraps them as a stream.
                    case DataType.DT_BYTES:
                    case DataType.DT_IMAGE:
                        if(value is string)
                            value = System.Text.Encoding.Unicode.GetBytes((string)value);
                        break;
                    // Dates become script Date objects through the connection; text is parsed with
                    // cachedCulture and throws when it is not a date.
                    case DataType.DT_DBDATE:
                    case DataType.DT_DBTIMESTAMP:
                        value = connection.GetJsDate(Convert.ToDateTime(value, cachedCulture));
                        break;
                    // Convert.ToInt32 throws for text that is not an integer in cachedCulture or
                    // is out of range, and the exception reaches the caller.
                    case DataType.DT_I2:
                    case DataType.DT_I4:
                    case DataType.DT_I1:
                        value = Convert.ToInt32(value, cachedCulture);
                        break;
                    case DataType.DT_UI1:
                    case DataType.DT_UI2:
                    case DataType.DT_UI4:
                        value = Convert.ToUInt32(value, cachedCulture);
                        break;
                    // Wide and decimal numbers go through text and double.TryParse with
                    // NumberStyles.Any; when parsing fails the value stays a string. Example:
                    // decimal 1234.5 in a culture using a dot becomes the text 1234.5, then the
                    // double 1234.5.
                    case DataType.DT_R4:
                    case DataType.DT_R8:
                    case DataType.DT_CY:
                    case DataType.DT_DECIMAL:
                    case DataType.DT_I8:
                    case DataType.DT_UI8:
                    case DataType.DT_NUMERIC:
                        value = Convert.ToString(value, cachedCulture);
                        double number;
                        if (Double.TryParse((string)value, System.Globalization.NumberStyles.Any, cachedCulture, out number))
                            value = number;
                        break;
                }
            }

            SetNETValue(resource, name, value);
        }
        
        /// <summary>
        /// Reverse of SetFieldValue: reads a property, following composite paths through
        /// GetNETValue, and converts it to what the pipeline column expects.
        /// </summary>
        public object GetFieldValue(object resource, string name)
        {
            // An undefined row or an absent or undefined property gives null; names with no
            // matching field return the raw script value.
            if(JavaScriptUtils.IsUndefinedValue(resource))
                return null;

            object value = GetNETValue((ObjectInstance)resource, name);
            if (value == null)
                return value;

            JsField field = FindField(name);
            if (field == null)
                return value;

            switch (field.DataType)
            {
                // DT_DBTIME keeps only the time of day of the parsed date; empty text yields null
                // and text that is not a date throws.
                case DataType.DT_DBTIME:
                    string sTime = connection.GetValueAsString(value, null, cachedCulture);
                    // Will throw exception if not valid.
                    if (string.IsNullOrEmpty(sTime))
                        value = null;
                    else
                        value = Convert.ToDateTime(sTime, cachedCulture).TimeOfDay;
                    break;
                case DataType.DT_BYTES:
                case DataType.DT_IMAGE:
                    // Script strings are turned into UTF-8 bytes; other values are unwrapped from
                    // their CLR wrapper.
                    if (value is StringInstance)
                        value = System.Text.Encoding.UTF8.GetBytes(connection.GetValueAsString(value, null, cachedCulture));
                    else value = TypeUtilities.UnwrapClrValues(value);
                    break;
                case DataType.DT_I8:
                    // 64-bit types are converted directly, not through text, so they stay integers
                    // rather than the strings the default branch returns.
                    value = Convert.ToInt64(value, cachedCulture);
                    break;
                case DataType.DT_UI8:
                    value = Convert.ToUInt64(value, cachedCulture);
                    break;
                // All other types come back as text, with an empty string mapped to null.
                default:
                    string s = connection.GetValueAsString(value, null, cachedCulture);
                    value = string.IsNullOrEmpty(s) ? null : s;
                    break;
            }
            return value;
        }

        /// <summary>
        /// True when any parameter of the current Read, or any script module of the connection,
        /// contains the batch-size reference text; a plain substring test, so any occurrence
        /// counts.
        /// </summary>
        internal bool EndpointSupportsBatchSize()
        {
            Configuration.Read read = GetCurrentRead();
            if (read != null)
            {
                if (read.Parameters.Any(a => a.Value.Contains(RestStrings.BatchSizeReference)))
                    return true;
            }
            var config = connection.GetConfiguration();
            foreach (Module module in config.Script)
            {
                if (module.Value.Contains(RestStrings.BatchSizeReference))
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Reads one page. skip carries the iterator position between calls: empty starts from the
        /// iterator's initialization, RestStrings.IteratorEnd returns an empty page at once, and on
        /// return it holds the next position or IteratorEnd.
        /// </summary>
        public object[] GetData(string[] fields, int batchSize, ref string skip)
        {
            Configuration.Read read = GetCurrentRead();
            // Throws when Endpoint names no Read of this resource.
            Utils.Requires(read != null, Res.Connections.ErrAssertResourceEndpoint);
            Utils.Requires(fields != null, RestStrings.FieldsProperty);

            if (skip == RestStrings.IteratorEnd)
                return new object[0];

            // Fields, batch size and skip source are set as non-enumerable properties on the
            // cached parameter object itself, so each call overwrites the previous values.
            ObjectInstance users = GetCachedProcessedParameters(read.User);
            Connection.SetNonEnumProperty(users, RestStrings.FieldsProperty, connection.Engine.Array.Construct(fields));
            Connection.SetNonEnumProperty(users, RestStrings.BatchSize, batchSize);
            var parameters = new Hashtable()
            {
                { RestStrings.ResourceProperty, Resource },
                { RestStrings.UsersProperty, users },
            };
            SetConsoleLogger(parameters);

            // set up iterator initial value
            Connection.SetNonEnumProperty(users, RestStrings.SkipSource, GetSkipFromString(
                read.Iterator,
                skip,
                parameters));
            // A batch size of -1 only builds the request so URL templates get checked; it returns
            // an empty page and leaves skip unchanged.
            if (batchSize == -1)
            {
                // Invalid at runtime.
                // Only to perform URL assertion at design time.
                if (!string.IsNullOrEmpty(read.Url))
                    connection.SetupRequest(read, parameters);

                return new object[0];
            }

            // The current skip value is what gets reported as the Url entry.
            Telemetry.TrackEvent(Res.Telemetry.Read, 
                new Dictionary<string, string>()
                {
                    { Res.Telemetry.Source, connection.SourceType.ToString() },
                    { Res.Telemetry.Configuration, connection.PreBuiltConfigurationName },
                    { Res.Telemetry.Host, connection.ServerHost },
                    { Res.Telemetry.Resource, sResourceName },
                    { Res.Telemetry.Endpoint, read.Id },
                    { Res.Telemetry.Url, skip },
                    { Res.Telemetry.BatchSize, batchSize.ToString() }
                },
                null);

            object result = null;
            // With a Url, the raw response is bound as RestStrings.Response so the Result template
            // can pick the item array out of it.
            if (!string.IsNullOrEmpty(read.Url))
            {
                result = ExecuteRequest<object>(read, parameters);
                parameters[RestStrings.Response] = result;
            }

            object o = result;
            if (!string.IsNullOrEmpty(read.Result))
            {
                // When there is no Url, or no response, the array from Result also becomes the
                // response seen by the iterator.
                ArrayInstance collection = connection.EvaluateTemplate<ArrayInstance>(read.Result, parameters);
                if (collection != null)
                {
                    o = collection;
                    if (result == null)
                        result = o;
                }
            }

            // Items are enriched by field templates first, then Response is bound again so the
            // iterator's Next.Value template sees the page result.
            object[] oResult = GetArrayListResult(o as ArrayInstance, fields, parameters);
            parameters[RestStrings.Response] = result;

            // An empty page ends iteration even if the iterator would produce another position.
            if (oResult.Length == 0)
            {
                skip = RestStrings.IteratorEnd;
                return oResult;
            }

            // No iterator, or an empty Next.Value result, also ends iteration, but only after this
            // page is returned.
            skip = GetSkipFromObject(read.Iterator, parameters);
            return oResult;
        }

        /// <summary>
        /// Each write action requires its own definition in the resource configuration and then
        /// shares DoAction.
        /// </summary>
        public IStatus[] Create(object[] rows)
        {
            Utils.Requires(Resource.Configuration.Create != null, RestStrings.ErrCreateNotSupported);
            return DoAction(Resource.Configuration.Create, rows);
        }

        public IStatus[] Update(object[] rows)
        {
            Utils.Requires(Resource.Configuration.Update != null, RestStrings.ErrUpdateNotSupported);
            return DoAction(Resource.Configuration.Update, rows);
        }

        /// <summary>
        /// GetActionType has no Delete member, so fields fall back to their generic Set settings
        /// for deletes.
        /// </summary>
        public IStatus[] Delete(object[] rows)
        {
            Utils.Requires(Resource.Configuration.Delete != null, RestStrings.ErrDeleteNotSupported);
            return DoAction(Resource.Configuration.Delete, rows);
        }

        public IStatus[] Upsert(object[] rows)
        {
            Utils.Requires(Resource.Configuration.Upsert != null, RestStrings.ErrUpsertNotSupported);
            return DoAction(Resource.Configuration.Upsert, rows);
        }

        /// <summary>
        /// Walks the parent row along the composite path to the nested array and returns its items,
        /// enriched by field templates and per-row lookups like a page from GetData. Returns null
        /// when the walk does not end on an array.
        /// </summary>
        public object[] GetCompositeData(object parent)
        {
            Utils.Requires(!string.IsNullOrEmpty(Composite), Res.Connections.NotCompositeObject);

            object[] result = null;

            string[] htns = Composite.Split(new string[] { RestStrings.ComposedSeparator }, StringSplitOptions.None);
            ObjectInstance currentObj = (ObjectInstance)parent;
            // Example, S the separator and ind the array-item indicator: Composite itemsSindS
            // splits into items, ind and an empty last part; i=0 reads parent.items, sees ind next
            // and moves there if it is an array; the loop then stops before the empty part.
            for (int i = 0; i < htns.Length - 1; i++)
            {
                ObjectInstance obj = currentObj[htns[i]] as ObjectInstance;
                if (htns[i + 1] == RestStrings.ArrayItemIndicator)
                {
                    ++i;
                    if (obj is ArrayInstance)
                        currentObj = obj;
                    continue;
                }

                // Absent segments are skipped instead of failing, leaving the walk at the last
                // object found.
                if (obj == null)
                    continue;

                currentObj = obj;
            }

            ArrayInstance data = currentObj as ArrayInstance;
            if (data != null)
            {
                string[] fields = Array.ConvertAll<IField, string>(GetFields(), delegate (IField f) { return f.Id; });
                // The parent row is bound as the item; because that key is present,
                // GetNestedEndpointData keeps it and binds each child only as the current item.
                Hashtable parameters = new Hashtable()
                {
                    { RestStrings.ItemProperty, parent },
                };
                SetConsoleLogger(parameters);
                
                // Copies the element values, so the enrichment below works on this array and not
                // on the parent's array object.
                result = new List<object>(data.ElementValues).ToArray();

                GetEndpointData(result, fields, parameters);
                GetNestedEndpointData(result, fields, parameters);
            }

            return result;
        }

        /// <summary>
        /// Writes child rows back into the parent along the path in Name, creating missing
        /// intermediate objects, and replaces the value at the second-last segment with the new
        /// array.
        /// </summary>
        public void UpdateComposite(object parent, object[] data)
        {
            Utils.Requires(!string.IsNullOrEmpty(Composite), Res.Connections.NotCompositeObject);

            string[] htns = Name.Split(new string[] { RestStrings.ComposedSeparator }, StringSplitOptions.None);
            // At least three segments are needed: resource name, property to write and item name.
            if (htns.Length < 3)
                throw new Exception(RestStrings.ErrMissingEndpointPropertyName);

            ObjectInstance currentObj = (ObjectInstance)parent;
            // Segments from index 1 up to before the last two are walked; an array-item indicator
            // after a segment skips both.
            for (int i = 1; i < htns.Length - 2; i++)
            {
                string htn = htns[i];
                if (htns[i + 1] == RestStrings.ArrayItemIndicator)
                {
                    ++i;
                    continue;
                }

                ObjectInstance obj = (ObjectInstance)currentObj[htn];
                if (obj == null)
                    currentObj[htn] = obj = connection.Engine.Object.Construct();
                currentObj = obj;
            }

            // Temporary create the parameter for the replace scripts to work.
            var h = new Hashtable()
            {
                { RestStrings.ResourceProperty, Resource },
                { RestStrings.UsersProperty, GetCachedProcessedParameters(null) },
            };
            // ActionTypes.None applies only the fields' generic Set templates to the child rows
            // before they are stored.
            DoSet(ResourceManager.ActionTypes.None, data, h);

            ArrayInstance a = connection.Engine.Array.Construct(data);
            string itemName = htns[htns.Length - 1];
            // Example, S the separator: Name RStagsSvalue wraps each datum as an object with a
            // value property and stores the array at parent.tags; with the array-item indicator as
            // last segment the data are stored unwrapped.
            if (itemName != RestStrings.ArrayItemIndicator)
            {
                // Create collection of key-value for each item.
                a = connection.Engine.Array.Construct(new object[] { });
                Array.ForEach(data, delegate (object o)
                {
                    ObjectInstance on = connection.Engine.Object.Construct();
                    on[itemName] = o;
                    a.Push(on);
                });
            }
            // Any existing value at the second-last segment is replaced, not merged.
            currentObj[htns[htns.Length - 2]] = a;
        }
        #endregion

        /// <summary>
        /// Resolved on every access, not cached: extended metadata wins; otherwise the text of Name
        /// before the first separator names the resource.
        /// </summary>
        public Connection.JsResource Resource
        {
            get
            {
                if (!string.IsNullOrEmpty(ExtendMetadata))
                    return connection.GetExtendedResource(ExtendMetadata);

                string name = Name;
                if (name.Contains(RestStrings.ComposedSeparator))
                    name = name.Substring(0, name.IndexOf(RestStrings.ComposedSeparator));

                return connection.GetResource(name);
            }
        }

        public ObjectInstance Fields
        {
            get
            {
                // Evaluated once per parameter set, with the user view of the parameters when one
                // has been built and the base parameters otherwise.
                if (processedFields == null)
                    processedFields = Resource.GetFields(userProcessedParameters ?? processedParameters, consoleLogger);

                return processedFields;
            }
        }
        
        /// <summary>
        /// Evaluates each entry of the form name, AttributeValueSeparator, template, with the
        /// resource bound, and stores the result under the name. The result is the object type that
        /// fails on a missing property.
        /// </summary>
        internal ObjectInstance _GetParameters(string[] parameters)
        {
            ObjectInstance oResult = new Connection.JsObjectMissingPropertyFail(connection.Engine);
            if (parameters == null)
                return oResult;

            var h = new Hashtable()
            {
                { RestStrings.ResourceProperty, Resource }
            };
            SetConsoleLogger(h);

            foreach (string sParameter in parameters)
            {
                if (string.IsNullOrEmpty(sParameter))
                    continue;

                string part1 = string.Empty;
                string part2 = string.Empty;
                // An entry without the separator is stored under the array-item indicator, so a
                // later such entry overwrites an earlier one.
                int index = sParameter.IndexOf(RestStrings.AttributeValueSeparator);
                if (index == -1)
                {
                    part1 = RestStrings.ArrayItemIndicator;
                    part2 = sParameter;
                }
                else
                {
                    part1 = sParameter.Substring(0, index);
                    part2 = sParameter.Substring(index + 1);
                }

                // Empty entries and entries with an empty template part are ignored.
                if (string.IsNullOrEmpty(part2))
                    continue;

                oResult[part1] = connection.EvaluateTemplate(part2, h);
            }
            return oResult;
        }

        /// <summary>
        /// For each declared parameter with an External script, evaluates it to an array of
        /// parameter descriptions and collects the new parameters. Returns null for null or empty
        /// input or when none declares External, and an empty array when the scripts give nothing
        /// new.
        /// </summary>
        public UserParameter[] GetExternalUserParameters(UserParameter[] upUserParameters)
        {
            if (upUserParameters == null || upUserParameters.Length == 0)
                return null;

            var uparray = upUserParameters.Where(u => !string.IsNullOrEmpty(u.External));

            if (uparray.Count() == 0)
                return null;

            // GetCachedProcessedParameters here also fills the user-parameter cache as a side
            // effect.
            var h = new Hashtable()
            {
                { RestStrings.ResourceProperty, Resource },
                { RestStrings.UsersProperty, GetCachedProcessedParameters(upUserParameters) },
            };

            IEnumerable<UserParameter> extParameters = Enumerable.Empty<UserParameter>();
            foreach (var up in uparray)
            {
                // A script returning null or an empty array adds nothing for that parameter.
                var arrayIstance = connection.EvaluateTemplate<ArrayInstance>(up.External, h);
                if (arrayIstance == null || arrayIstance.Length == 0)
                    continue;

                // AddExternalParameters has already built each stack, so Concat only chains
                // finished collections until ToArray.
                extParameters = extParameters.Concat(AddExternalParameters(arrayIstance, upUserParameters, up.External));
            }

            return extParameters.ToArray();
        }

        /// <summary>
        /// Builds a parameter per array element; names already declared are skipped. Returned as a
        /// stack, so one array's parameters are enumerated in reverse order.
        /// </summary>
        private Stack<UserParameter> AddExternalParameters(ArrayInstance arrayIstance, UserParameter[] upUserParameters, string sExternalSource)
        {
            Stack<UserParameter> stack = new Stack<UserParameter>();

            for (uint index = 0; index < arrayIstance.Length; index++)
            {
                var obj = arrayIstance[(int)index];
                var xp = connection.Engine.Object.Construct(obj);
                UserParameter newExternalParam = new UserParameter();

                newExternalParam.Name = Convert.ToString(xp[RestStrings.TemplateName]);
                // A description without a name throws, with the External script text included in
                // the message.
                if (string.IsNullOrEmpty(newExternalParam.Name))
                    throw new NullReferenceException(string.Format(Res.Connections.FailedAttributeSet_3P, 
                        RestStrings.TemplateNameAttribute, 
                        Resource.Configuration.Name, 
                        (RestStrings.MessageExternalUserParameters + Environment.NewLine + sExternalSource)));

                if (upUserParameters.Any(f => f.Name == newExternalParam.Name))
                    continue;

                newExternalParam.Documentation = Convert.ToString(xp[RestStrings.TemplateDocumentation]);
                newExternalParam.Default = Convert.ToString(xp[RestStrings.TemplateDefault]);
                UserParameterType userParameterType;
                // Absent or unknown type text falls back to regular; this Enum.TryParse overload
                // is case-sensitive.
                if (!Enum.TryParse(Convert.ToString(xp[RestStrings.TemplateType]), out userParameterType))
                    userParameterType = UserParameterType.regular;
                newExternalParam.Type = userParameterType;
                newExternalParam.Editor = Convert.ToString(xp[RestStrings.TemplateEditor]);
                // Only a script boolean sets Enumerable; text such as true gives false.
                newExternalParam.Enumerable = xp[RestStrings.TemplateEnumerable] is bool ? (bool)xp[RestStrings.TemplateEnumerable] : false;

                stack.Push(newExternalParam);
            }

            return stack;
        }

        #region Methods

        /// <summary>
        /// Callers pass names relative to the current composite; an empty name returns null without
        /// a lookup.
        /// </summary>
        JsField FindField(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            // Key is prefix plus name, both lowercased.
            return (JsField)Fields[Composite.ToLower() + name.ToLower()];
        }

        /// <summary>
        /// First case whose For equals the value ignoring case (ordinal), or null; a null value
        /// matches only a case with a null For.
        /// </summary>
        static Case FindMatchingCase(Case[] cases, string value)
        {
            string search = value;
            return Array.Find(cases, 
                c => string.Equals(search, c.For, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A saved position is parsed as JSON and falls back to the raw string, so both objects and
        /// plain tokens survive the round trip through the string skip. Example: 42 becomes the
        /// number 42, abc stays the string abc.
        /// </summary>
        object GetSkipFromString(Iterator i, string start, Hashtable h)
        {
            object skip;
            if(!string.IsNullOrEmpty(start))
            {
                try
                {
                    skip = JSONObject.Parse(connection.Engine, start, null);
                }
                catch
                {
                    skip = start;
                }
            }
            else
            {
                skip = null;
                // With no saved position and no initialization the start value is null.
                if (i == null || i.Next.Initialization == null)
                    return skip;

                // The initialization response is bound as RestStrings.Response so its Result
                // template can derive the start value from it.
                if (!string.IsNullOrEmpty(i.Next.Initialization.Url))
                {
                    skip = ExecuteRequest<object>(i.Next.Initialization, h);
                    h[RestStrings.Response] = skip;
                }

                if (!string.IsNullOrEmpty(i.Next.Initialization.Result))
                    skip = connection.EvaluateTemplate(
                        i.Next.Initialization.Result,
                        h);
            }
            return skip;
        }

        object[] GetArrayListResult(ArrayInstance a, string[] fields, Hashtable h)
        {
            // A null or empty array gives an empty page, which GetData turns into end of
            // iteration.
            if (a == null || a.Length == 0)
                return new object[0];

            object[] result = new List<object>(a.ElementValues).ToArray();

            GetEndpointData(result, fields, h);
            GetNestedEndpointData(result, fields, h);

            return result;
        }

        /// <summary>
        /// Applies per-field Get templates that need no request. Fields are grouped by Get.Item;
        /// each group becomes a template object mapping field id without the composite prefix to
        /// its Get.Value, and GetDataWithTemplate fills the rows from it.
        /// </summary>
        void GetEndpointData(object[] collection, string[] fields, Hashtable h)
        {
            ObjectInstance users = (ObjectInstance)h[RestStrings.UsersProperty];
            Hashtable get = Utils.CreateCaseInsensitiveHashtable();

            string sComposite = Composite;
            foreach (string field in fields)
            {
                JsField f = FindField(field);
                // Unknown names and fields without a Get are skipped.
                if (f == null)
                    continue;

                WelreRio.Rest.Configuration.Field c = f.Configuration;
                if (c.Get == null)
                    continue;

                if (string.IsNullOrEmpty(c.Get.Item) && string.IsNullOrEmpty(c.Get.Value))
                    continue;

                // Fields with a Get.Url are handled per row by GetNestedEndpointData.
                if (!string.IsNullOrEmpty(c.Get.Url))
                    // Will be executed down the line.
                    continue;

                string item = string.IsNullOrEmpty(c.Get.Item) ? string.Empty : c.Get.Item;
                // The hashtable ignores case, so Item keys differing only in case share one group.
                ObjectInstance val = (ObjectInstance)get[item];
                if (val == null)
                    get[item] = val = connection.Engine.Object.Construct();

                if (!string.IsNullOrEmpty(c.Get.Value))
                    val[f.Id.Substring(sComposite.Length)] = c.Get.Value;
            }

            ArrayInstance target;

            int length = collection.Length;
            foreach (DictionaryEntry de in get)
            {
                ArrayInstance source = connection.Engine.Array.Construct(collection);
                // For a named group the Item template runs first on fresh empty objects, one per
                // row; each resulting object's properties are merged into the matching row before
                // the group's Value templates run.
                if (!string.IsNullOrEmpty((string)de.Key))
                {
                    target = connection.Engine.Array.Construct(new object[] { });
                    for (int i = 0; i < length; i++)
                        target.Push(connection.Engine.Object.Construct());

                    ObjectInstance t = connection.Engine.Object.Construct();
                    t[RestStrings.ItemProperty] = (string)de.Key;
                    connection.GetDataWithTemplate(target, source, RestStrings.ResultProperty, t, this, users);

                    // Each target slot is replaced by its item property; a slot whose item is not
                    // an object merges nothing.
                    for (int i = 0; i < length; i++)
                    {
                        ((ObjectInstance)target)[i] =
                            ((ObjectInstance)((ObjectInstance)target)[i])[RestStrings.ItemProperty];

                        ObjectInstance o1 = ((ObjectInstance)target)[i] as ObjectInstance;
                        if (o1 == null)
                            continue;
                        ObjectInstance o0 = (ObjectInstance)collection[i];
                        foreach (PropertyNameAndValue nv in o1.Properties)
                            o0[nv.Key] = nv.Value;
                    }

                    ProcessCompositeFields(collection);
                    // ProcessCompositeFields replaced the row objects in collection, so the script
                    // array is rebuilt from them.
                    source = connection.Engine.Array.Construct(collection);
                }

                connection.GetDataWithTemplate(source, source, RestStrings.ResultProperty, (ObjectInstance)de.Value, this, users);
                // Rows are nested again after every group so the next group sees the current
                // objects.
                ProcessCompositeFields(collection);
            }
        }

        /// <summary>
        /// Runs a request per row for each field whose Get has a Url and stores the result on the
        /// row under the field id.
        /// </summary>
        void GetNestedEndpointData(object[] collection, string[] fields, Hashtable h)
        {
            Hashtable foreachEndpoints = new Hashtable();
            foreach (string field in fields)
            {
                JsField f = FindField(field);
                if (f == null || f.Configuration.Get == null || string.IsNullOrEmpty(f.Configuration.Get.Url))
                    continue;
                foreachEndpoints[field] = f.Configuration;
            }
            if (foreachEndpoints.Count == 0)
                return;

            // The service is used only to build the full URI that keys the cache.
            RestClient restClient = (RestClient)connection.GetService();
            // When the caller already bound an item (a composite parent), it is kept and each
            // child is bound only as the current item.
            bool userSourceAware = !h.Contains(RestStrings.ItemProperty);

            int length = collection.Length;
            for (int i = 0; i < length; i++)
            {
                ObjectInstance item = (ObjectInstance)collection[i];
                h[RestStrings.CurrentItemProperty] = item;
                if (userSourceAware)
                    h[RestStrings.ItemProperty] = item;

                // Cache lives for one row, so fields of that row resolving to the same URI make a
                // single call; other rows call again.
                Hashtable urlCache = Utils.CreateCaseInsensitiveHashtable();
                
                foreach (DictionaryEntry de in foreachEndpoints)
                {
                    JsField field = FindField((string)de.Key);
                    h[RestStrings.FieldProperty] = field;
                    // An empty evaluated Url skips the field for this row.
                    if (string.IsNullOrEmpty(connection.EvaluateTemplate<string>(field.Configuration.Get.Url, h)))
                        continue;
                    IRestRequest request = connection.SetupRequest(field.Configuration.Get, h);

                    // Cache repeated lookups.
                    string key = restClient.BuildUri(request).ToString();
                    object val = urlCache[key];
                    if (val == null)
                    {
                        // Cancellation is rethrown; other request errors become the field value,
                        // the message parsed as JSON when possible and otherwise wrapped in an
                        // object under RestStrings.Exception.
                        try
                        {
                            val = ExecuteRequest<object>(field.Configuration.Get, h);
                        }
                        catch (System.OperationCanceledException)
                        {
                            throw;
                        }
                        catch (Exception e)
                        {
                            try
                            {
                                val = JSONObject.Parse(
                                    connection.Engine,
                                    e.Message,
                                    null);
                            }
                            catch
                            {
                                var obj = connection.Engine.Object.Construct();
                                obj[RestStrings.Exception] = e.Message;
                                val = obj;
                            }
                        }

                        // The Item template reduces the response before caching, so cached values
                        // are already reduced.
                        if (!string.IsNullOrEmpty(field.Configuration.Get.Item))
                        {
                            h[RestStrings.Response] = val;
                            val = connection.EvaluateTemplate(
                                field.Configuration.Get.Item,
                                h);
                        }

                        urlCache[key] = val;
                    }

                    // Without a Value template, a defined property named like the field is taken
                    // from the response object, otherwise the whole object stays; with one, the
                    // template picks the value.
                    if (val is ObjectInstance)
                    {
                        if (string.IsNullOrEmpty(field.Configuration.Get.Value))
                        {
                            var attrval = ((ObjectInstance)val)[field.Name];
                            if (!JavaScriptUtils.IsUndefinedValue(attrval))
                                val = attrval;
                        }
                        else
                        {
                            h[RestStrings.Response] = val;
                            val = connection.EvaluateTemplate(
                                field.Configuration.Get.Value,
                                h);
                        }
                    }
                    // Undefined results leave the row's property as it was.
                    if (!JavaScriptUtils.IsUndefinedValue(val))
                        item[field.Id] = val;
                }
            }

            ProcessCompositeFields(collection);
        }
        

        /// <summary>
        /// A direct property wins; otherwise a name with separators is resolved by walking all but
        /// its last segment without creating anything. Example, S the separator: addressScity reads
        /// row.address.city, or null when address is absent.
        /// </summary>
        object GetNETValue(ObjectInstance ji, string name)
        {
            object val = null;
            if (ji.HasProperty(name))
                val = ji[name];
            else if ((name.Contains(RestStrings.ComposedSeparator)))
            {
                string part = string.Empty;
                ji = GetFieldFromName(ji, name, 1, false, out part);
                if (ji != null)
                {
                    val = ji[part];
                }
            }

            // Undefined is mapped to null so callers test one value for absent.
            if(JavaScriptUtils.IsUndefinedValue(val))
                val = null;

            return val;
        }

        /// <summary>
        /// Shared path for every write action. Rows are reshaped by DoSet and sent one per request
        /// when BatchLimit is at most 1, or all together as the items array otherwise; afterwards
        /// each row gets its id and per-field resource requests run.
        /// </summary>
        IStatus[] DoAction(Configuration.Action action, object[] data)
        {
            // Composite names are rejected here; nested rows are written through UpdateComposite
            // on the parent.
            Utils.Requires(string.IsNullOrEmpty(Composite), Res.Connections.CompositeObject);
            Utils.Requires(action != null, RestStrings.InvalidInput);
            Utils.Requires(connection.IsConnected(), Res.Connections.ErrNotConnected);

            var h = new Hashtable()
            {
                { RestStrings.ResourceProperty, Resource },
                { RestStrings.UsersProperty, GetCachedProcessedParameters(action.User) }
            };
            SetConsoleLogger(h);

            // Null data only builds the request with an empty item and items so templates get
            // checked, and returns no statuses.
            if (data == null)
            {
                if (!string.IsNullOrEmpty(action.Url))
                {
                    h[RestStrings.ItemProperty] = connection.Engine.Object.Construct();
                    h[RestStrings.ItemsProperty] = connection.Engine.Array.Construct(new object[] {});
                    connection.SetupRequest(action, h);
                }
                return new IStatus[0];
            }
            
            ResourceManager.ActionTypes at = GetActionType(action);

            Telemetry.TrackEvent(Res.Telemetry.Modify, 
                new Dictionary<string, string>()
                {
                    { Res.Telemetry.Source, connection.SourceType.ToString() },
                    { Res.Telemetry.Configuration, connection.PreBuiltConfigurationName },
                    { Res.Telemetry.Host, connection.ServerHost },
                    { Res.Telemetry.Resource, sResourceName },
                    { Res.Telemetry.Action, at.ToString() },
                    { Res.Telemetry.BatchLimit, action.BatchLimit.ToString() }
                },
                null);

            DoSet(at, data, h);
            if (action.BatchLimit <= 1)
                // No BatchLimit.
                return SingleAction(action, data, h);

            // More rows than BatchLimit throw instead of being split into several batches.
            if (data.Length > action.BatchLimit)
                throw new ArgumentOutOfRangeException(
                    RestStrings.ErrBatchSize, 
                    string.Format(Res.Common.OverLimit_1P, action.BatchLimit));

            // Make required fields are assigned
            RequireRegularDataMembersFromServiceInvocation(at);

            h[RestStrings.ItemsProperty] = connection.Engine.Array.Construct(data);

            // Without a Url or with no rows, this empty object is what the Result template sees as
            // the response.
            ObjectInstance i = connection.Engine.Object.Construct();
            string errorMessage = string.Empty;
            // Fast track if not URL
            if (!string.IsNullOrEmpty(action.Url))
            {
                if (data.Length > 0)
                {
                    try
                    {
                        i = ExecuteRequest<ObjectInstance>(action, h);
                    }
                    catch (Exception e)
                    {
                        // A failing batch request does not throw; every row later gets code 1 with
                        // the exception message.
                        errorMessage = e.Message;
                        i = null;
                    }
                }
            }
            h[RestStrings.Response] = i;
            SetConsoleLogger(h);

            if (!string.IsNullOrEmpty(action.Result))
                i = connection.EvaluateTemplate<ObjectInstance>(action.Result, h);

            IStatus[] result = null;
            // No response object gives one status per row: code 0 with an empty message on
            // success, code 1 with the message after a request error.
            if (i == null)
            {
                result = new IStatus[data.Length];
                Utils.Fill(result, () => new Status() 
                {
                    Code = string.IsNullOrEmpty(errorMessage) ? 0 : 1,
                    Message = errorMessage
                });
            }
            else result = BatchConvert(action, i, h);

            Hashtable resources = GetResourceFieldSet(at);
            // Resource requests are matched to rows by index, so they run only when statuses and
            // rows line up one to one.
            if (result.Length == data.Length && resources.Count > 0)
            {
                int length = data.Length;
                for (int index = 0; index < length; index++)
                {
                    ObjectInstance row = (ObjectInstance)data[index];
                    // The id reported for the row becomes its key, so resource templates can refer
                    // to the written record.
                    row[Resource.KeyField] = result[index].ID;
                    h[RestStrings.ItemProperty] = row;
                    FetchAllResources(at, resources, h);
                }
            }

            return result;
        }

        /// <summary>
        /// Rewrites rows through the fields' Set templates for the action; does nothing for an
        /// empty array.
        /// </summary>
        void DoSet(ResourceManager.ActionTypes at, object[] data, Hashtable h)
        {
            if (data.Length == 0)
                return;

            // Rows are nested first so templates see composite values as objects.
            ProcessCompositeFields(data);

            ObjectInstance user = (ObjectInstance)h[RestStrings.UsersProperty];
            Hashtable perEndpointItem = Utils.CreateCaseInsensitiveHashtable();
            string sComposite = Composite;
            foreach (PropertyNameAndValue nv in Fields.Properties)
            {
                JsField field = (JsField)nv.Value;
                WelreRio.Rest.Configuration.Set settings = GetSettings(at, field.Configuration);
                if (settings == null)
                    continue;

                if (string.IsNullOrEmpty(settings.Item) && string.IsNullOrEmpty(settings.Value))
                    continue;

                // Fields outside the composite prefix are ignored, and at top level array fields
                // are skipped.
                if (!field.Id.StartsWith(sComposite))
                    continue;

                if (string.IsNullOrEmpty(sComposite) && field.Id.Contains(RestStrings.ArrayItemIndicator))
                    continue;

                string item = string.IsNullOrEmpty(settings.Item) ? string.Empty : settings.Item;
                ObjectInstance val = (ObjectInstance)perEndpointItem[item];
                if (val == null)
                    perEndpointItem[item] = val = connection.Engine.Object.Construct();

                // Without Set.Value a field maps to a template that reads RestStrings.DollarItem,
                // taking the row's own value.
                val[field.Id.Substring(sComposite.Length)] =
                    string.IsNullOrEmpty(settings.Value) ? string.Format("#{{{0}}}", RestStrings.DollarItem) : settings.Value;
            }

            int length = data.Length;
            foreach (DictionaryEntry de in perEndpointItem)
            {
                ArrayInstance source = connection.Engine.Array.Construct(data);
                connection.GetDataWithTemplate(source, source, RestStrings.ResultProperty, (ObjectInstance)de.Value, this, user);
                // For a named group, values just produced are moved from each row into a separate
                // object, those objects run through the Item template, and the resulting
                // properties are copied back onto the row.
                if (!string.IsNullOrEmpty((string)de.Key))
                {
                    object[] props = new object[length];
                    for (int i = 0; i < length; i++)
                    {
                        ObjectInstance item = (ObjectInstance)((ObjectInstance)source)[i];
                        ObjectInstance target = connection.Engine.Object.Construct();
                        foreach (PropertyNameAndValue nv in ((ObjectInstance)perEndpointItem[de.Key]).Properties)
                        {
                            object v = item[nv.Key];
                            // Script null counts as a value and is moved; only undefined stays
                            // behind, and the moved property is cleared on the row.
                            if (v == Null.Value || !JavaScriptUtils.IsUndefinedValue(v))
                            {
                                target[nv.Key] = v;
                                item[nv.Key] = null;
                            }
                        }
                        props[i] = target;
                    }

                    ProcessCompositeFields(props);

                    ObjectInstance t = connection.Engine.Object.Construct();
                    t[RestStrings.ItemProperty] = (string)de.Key;

                    ArrayInstance targets = connection.Engine.Array.Construct(props);
                    connection.GetDataWithTemplate(targets, targets, RestStrings.ResultProperty, t, this, user);

                    for (int i = 0; i < length; i++)
                    {
                        object item = ((ObjectInstance)((ObjectInstance)targets)[i])[RestStrings.ItemProperty];
                        if (!JavaScriptUtils.IsUndefinedValue(item))
                        {
                            ObjectInstance o1 = (ObjectInstance)item;
                            ObjectInstance o0 = (ObjectInstance)data[i];
                            foreach (PropertyNameAndValue nv in o1.Properties)
                            {
                                object v = o1[nv.Key];
                                if (v == Null.Value || !JavaScriptUtils.IsUndefinedValue(v))
                                    o0[nv.Key] = v;
                            }
                        }
                    }
                }
                // Rows are nested again after every group, including groups without an Item.
                ProcessCompositeFields(data);
            }
        }

        /// <summary>
        /// Collects ids of fields that send their own request for this action: a Set.Url, or any
        /// Input case with a Url. Only the keys are read by FetchAllResources.
        /// </summary>
        Hashtable GetResourceFieldSet(ResourceManager.ActionTypes at)
        {
            Hashtable result = new Hashtable();
            foreach (PropertyNameAndValue nv in Fields.Properties)
            {
                JsField field = (JsField)nv.Value;
                WelreRio.Rest.Configuration.Set settings = GetSettings(at, field.Configuration);
                if (settings == null)
                    continue;

                if (!string.IsNullOrEmpty(settings.Url))
                    result[field.Id] = new ArrayList();

                else if (settings.Input != null)
                {
                    if (Array.Find(settings.Input, 
                        delegate (Case c) { return !string.IsNullOrEmpty(c.Url); }) != null)
                        result[field.Id] = new ArrayList();
                }
            }
            return result;
        }

        /// <summary>
        /// Turns flat rows into nested objects. Keys that are composite field ids below the current
        /// prefix, with no array segment after it, are split on the separator into created
        /// sub-objects; other keys are copied. Example with empty prefix, S the separator: key
        /// addressScity with value x becomes address holding city x.
        /// </summary>
        void ProcessCompositeFields(object[] data)
        {
            // Make composite flat.
            Hashtable hashtable = new Hashtable();
            string sComposite = Composite;
            foreach (PropertyNameAndValue nv in Fields.Properties)
            {
                JsField field = (JsField)nv.Value;
                // A separator after the prefix means the id is nested below the current level.
                if (field.Id.LastIndexOf(RestStrings.ComposedSeparator) > sComposite.Length
                    && field.Id.IndexOf(
                        RestStrings.ArrayItemIndicator,
                        sComposite.Length) == -1)
                {
                    string f = field.Id.Substring(sComposite.Length);
                    hashtable[f] = string.Empty;
                }
            }
            
            // Without nested fields the rows stay the same objects.
            if (hashtable.Count == 0)
                    return;

            int length = data.Length;
            for (int i = 0; i < length; i++)
            {
                ObjectInstance composite = (ObjectInstance)data[i];
                ObjectInstance target = connection.Engine.Object.Construct();

                // Sorted keys put a plain key before its nested keys, so a nested value lands
                // inside an object already copied under the plain key.
                foreach (PropertyNameAndValue nv in composite.Properties.OrderBy(m => m.Key))
                {
                    // Undefined values are dropped; script null is kept.
                    if (nv.Value != Null.Value && JavaScriptUtils.IsUndefinedValue(nv.Value))
                        continue;

                    if (!hashtable.Contains(nv.Key))
                    {
                        target[nv.Key] = nv.Value;
                    }
                    else
                    {
                        string temp = string.Empty;
                        GetFieldFromName(target, 
                            (string)nv.Key, 
                            1, 
                            true, 
                            out temp)[temp] = nv.Value;
                    }
                }
                // Each row is replaced by a new object, so references to the old row objects do
                // not see the result.
                data[i] = target;
            }
        }

        /// <summary>
        /// Sends one request per row and never throws for a row: any exception becomes that row's
        /// status with code 1 and the message, and the remaining rows still run.
        /// </summary>
        IStatus[] SingleAction(Configuration.Action action, object[] rows, Hashtable h)
        {
            int length = rows.Length;
            IStatus[] result = new IStatus[length];
            ResourceManager.ActionTypes at = GetActionType(action);
            Hashtable resFieldSet = GetResourceFieldSet(at);

            // Default id template reads the key field from the bound item, of the form #{item
            // property . key field}; ResultId replaces it.
            string default_resultid = string.Format("#{{{0}.{1}}}", RestStrings.ItemProperty, Resource.KeyField);
            if (!string.IsNullOrEmpty(action.ResultId))
                default_resultid = action.ResultId;

            for (int i = 0; i < length; i++)
            {
                ObjectInstance row = (ObjectInstance)rows[i];
                Status status = new Status();

                try
                {
                    // The filtered copy keeps key fields and endpoint-only fields as
                    // non-enumerable properties, while the regular data stay enumerable.
                    ObjectInstance body = FilterNonEndpointFields(at, string.Empty, row);
                    h[RestStrings.ItemProperty] = body;

                    object val = null;

                    if (!string.IsNullOrEmpty(action.Url))
                    {
                        // Bypass execute when no $body (required for Upsert).
                        if (!action.BodyRequired || !JavaScriptUtils.IsObjectEmpty(body))
                        {
                            val = ExecuteRequest<object>(action, h);
                            h[RestStrings.Response] = val;
                        }
                    }

                    if (!string.IsNullOrEmpty(action.Result))
                        val = connection.EvaluateTemplate(action.Result, h);
                
                    status.Result = val;

                    if (!string.IsNullOrEmpty(default_resultid))
                    {
                        h[RestStrings.ItemProperty] = val;
                        // The id template is tried on the response first; if that gives null, it
                        // is evaluated on the sent row, which on update already holds the key.
                        var v = val == null ? null : connection.EvaluateTemplate(default_resultid, h);
                        if(v == null)
                        {
                            // Restore to normal.
                            h[RestStrings.ItemProperty] = row;
                            val = connection.EvaluateTemplate(default_resultid, h);
                        }
                        else val = v;
                    }

                    if (val != null)
                    {
                        // The id is written back onto the row so FetchAllResources can refer to
                        // it.
                        row[Resource.KeyField] = val;
                        status.ID = Convert.ToString(val, cachedCulture);
                    }
                    h[RestStrings.ItemProperty] = row;
                    FetchAllResources(at, resFieldSet, h);

                    // Success message comes from the nearest ErrorHandling: the action's, then the
                    // resource service's, then the connection service's.
                    ErrorHandling handling = action?.ErrorHandling
                        ?? Resource.Configuration?.Service?.ErrorHandling
                        ?? connection.GetConfiguration()?.Service?.ErrorHandling;
                    if (!string.IsNullOrEmpty(handling?.SuccessMessage))
                        status.Message = connection.EvaluateTemplate<string>(handling?.SuccessMessage, h);
                }
                catch (Exception e)
                {
                    status.Code = 1;
                    status.Message = e.Message;
                }

                result[i] = status;
            }
            return result;
        }

        /// <summary>
        /// Filter non endpoint fields.
        /// </summary>
        ObjectInstance FilterNonEndpointFields(ResourceManager.ActionTypes at, string parentPath, ObjectInstance row)
        {
            // Copies every property of the row. Key fields, fields with their own Url, fields
            // marked not regular, empty arrays, and nested objects or arrays whose filtered copy
            // is empty are set non-enumerable; everything else stays enumerable.
            ObjectInstance result = connection.Engine.Object.Construct();
            foreach (PropertyNameAndValue nv in row.Properties)
            {
                bool filterNonEndpoint = false;
                // parentPath carries the composite path so nested properties find their own field
                // definitions.
                JsField field = FindField(string.Concat(parentPath, nv.Key));
                if (field != null)
                {
                    WelreRio.Rest.Configuration.Set settings = GetSettings(at, field.Configuration);

                    if (field.IsKey)
                        filterNonEndpoint = true;
                    else
                    {
                        if (settings != null &&
                            (!string.IsNullOrEmpty(settings.Url) ||
                            settings.RegularSpecified && !settings.Regular))
                            filterNonEndpoint = true;

                        // Recursive structures.
                        else
                        {
                            if (!JavaScriptUtils.IsUndefinedValue(nv.Value))
                            {
                                // Array processing.
                                ArrayInstance a;
                                if ((a = nv.Value as ArrayInstance) != null)
                                {
                                    if (a.Length > 0)
                                    {
                                        ObjectInstance item;
                                        if ((item = a[0] as ObjectInstance) != null)
                                        {
                                            string c = string.Format(
                                                "{0}:{1}:{2}",
                                                parentPath,
                                                nv.Key,
                                                RestStrings.ComposedSeparator,
                                                RestStrings.ArrayItemIndicator,
                                                RestStrings.ComposedSeparator);
                                            // Only the first element is checked; its filtered copy
                                            // decides for the whole array.
                                            if (JavaScriptUtils.IsObjectEmpty(FilterNonEndpointFields(at, c, item)))
                                                filterNonEndpoint = true;
                                        }
                                    }
                                    else filterNonEndpoint = true;
                                }
                                else if (field.Composite)
                                {
                                    if (JavaScriptUtils.IsObjectEmpty(FilterNonEndpointFields(
                                        at,
                                        string.Concat(parentPath, nv.Key, RestStrings.ComposedSeparator),
                                        (ObjectInstance)nv.Value)))
                                        filterNonEndpoint = true;
                                }
                            }
                        }
                    }
                }

                // Hidden properties stay readable by templates but are left out of enumeration.
                if (filterNonEndpoint)
                    Connection.SetNonEnumProperty(result, nv.Key, nv.Value);
                else result[nv.Key] = nv.Value;
            }
            return result;
        }

        /// <summary>
        /// Sends, after a row was written, the fields that have their own endpoint. Requests are
        /// grouped by Url: parameters of all fields sharing a Url are merged into one request, and
        /// for regular settings field values are assembled into a shared body.
        /// </summary>
        void FetchAllResources(ResourceManager.ActionTypes at, Hashtable resource_field_set, Hashtable h)
        {
            if (resource_field_set.Count == 0)
                return;

            ObjectInstance row = (ObjectInstance)h[RestStrings.ItemProperty];
            Hashtable bodies = Utils.CreateCaseInsensitiveHashtable();
            Hashtable lookups = Utils.CreateCaseInsensitiveHashtable();
            Hashtable request_data = Utils.CreateCaseInsensitiveHashtable();
            foreach (DictionaryEntry de in resource_field_set)
            {
                string key = (string)de.Key;
                // Absent or undefined values send nothing for that field.
                object o = GetNETValue(row, key);
                if (JavaScriptUtils.IsUndefinedValue(o))
                    continue;
                
                // Nested objects are filtered, so only their regular members go into the request.
                if (o is ObjectInstance)
                    o = FilterNonEndpointFields(at, key + RestStrings.ComposedSeparator, (ObjectInstance)o);
                
                WelreRio.Rest.Configuration.RestRequest endpoint = null;

                JsField field = FindField(key);
                WelreRio.Rest.Configuration.Set settings = GetSettings(at, field.Configuration);
                // A fixed Url wins; otherwise the value's text picks an Input case, and only a
                // case with a Url sends anything.
                if (!string.IsNullOrEmpty(settings.Url))
                    endpoint = settings;
                else
                {
                    Case theCase = FindMatchingCase(settings.Input, Convert.ToString(o, cachedCulture)); 
                    if (theCase != null && !string.IsNullOrEmpty(theCase.Url))
                        endpoint = theCase;
                }

                if (endpoint != null)
                {
                    WelreRio.Rest.Configuration.RestRequest request =
                        (WelreRio.Rest.Configuration.RestRequest)lookups[endpoint.Url];
                    if (request == null)
                    {
                        lookups[endpoint.Url] = request = new WelreRio.Rest.Configuration.RestRequest();
                        request.Url = endpoint.Url;
                        request.MethodSpecified = endpoint.MethodSpecified;
                        request.Method = endpoint.Method;
                        request.Parameters = new RestParameter[] { };
                    }
                    if (endpoint.Parameters != null)
                    {
                        ArrayList al = new ArrayList(request.Parameters);
                        al.AddRange(endpoint.Parameters);
                        request.Parameters = (RestParameter[])al.ToArray(typeof(RestParameter));
                    }
                    // Fields sharing a Url overwrite each other here, so the last one's value is
                    // bound when the request runs.
                    request_data[endpoint.Url] = o;

                    if (settings.Regular)
                    {
                        ObjectInstance body = (ObjectInstance)bodies[endpoint.Url];
                        if (body == null)
                            bodies[endpoint.Url] = body = connection.Engine.Object.Construct();

                        // Without a Component setting the value is placed at the field's nested
                        // path in the body; with one its properties are merged at the top level of
                        // the body.
                        if (field.Configuration.Component == null)
                        {
                            string temp = string.Empty;
                            GetFieldFromName(body,
                                key,
                                1,
                                true,
                                out temp)[temp] = o;
                        }
                        else
                        {
                            foreach (PropertyNameAndValue nv1 in ((ObjectInstance)o).Properties)
                                body[nv1.Key] = nv1.Value;
                        }
                    }
                }
            }

            // Execute.
            foreach (DictionaryEntry de in lookups)
            {
                WelreRio.Rest.Configuration.RestRequest r = (WelreRio.Rest.Configuration.RestRequest)de.Value;
                // Each grouped request runs once, with its stored value bound as
                // RestStrings.DollarItem.
                h[RestStrings.DollarItem] = request_data[r.Url];
                
                ObjectInstance body = (ObjectInstance)bodies[r.Url];
                // The body is added as an HTTP body parameter only when the merged request has no
                // parameters at all.
                if(body != null && r.Parameters.Length == 0)
                {
                    ArrayList al = new ArrayList(r.Parameters);
                    al.Add(new RestParameter()
                    {
                        Name = RestStrings.HttpBody,
                        Value = connection.GetValueAsString(body, null, cachedCulture),
                        Type = RestParameterType.Body
                    });
                    r.Parameters = (RestParameter[])al.ToArray(typeof(RestParameter));
                }
                ExecuteRequest<object>(r, h);
            }
        }

        /// <summary>
        /// Treats the batch response as an array with one entry per row in row order; each entry
        /// gets a status from the action's ErrorHandling and an id from ResultId or its key field.
        /// </summary>
        IStatus[] BatchConvert(Configuration.Action action, ObjectInstance result, Hashtable h)
        {
            string default_resultid = string.Format("#{{{0}.{1}}}", RestStrings.ItemProperty, Resource.KeyField);
            if (!string.IsNullOrEmpty(action.ResultId))
                default_resultid = action.ResultId;

            int length = (int)((ArrayInstance)result).Length;
            IStatus[] statusResult = new IStatus[length];
            for (int i = 0; i < length; i++)
            {
                ObjectInstance item = result[i] as ObjectInstance;
                Status status = ErrorHandle(action.ErrorHandling, item, h);
                h[RestStrings.ItemProperty] = item;
                if (!string.IsNullOrEmpty(default_resultid))
                    status.ID = connection.EvaluateTemplate<string>(default_resultid, h);
                statusResult[i] = status;
            }
            return statusResult;
        }

        /// <summary>
        /// Without handling every item passes with the item as result. Otherwise the Status
        /// template decides success; when it is false or absent, the List template is read and
        /// success means it returned null.
        /// </summary>
        Status ErrorHandle(ErrorHandling handling, ObjectInstance item, Hashtable h)
        {
            Status result = new Status();
            result.Result = item;

            if (handling == null)
                // No error handling, all pass.
                return result;

            h[RestStrings.ItemProperty] = item;

            bool succ = false;
            if (!string.IsNullOrEmpty(handling.Status))
                succ = connection.EvaluateTemplate<bool>(handling.Status, h);

            ObjectInstance errors = null;
            if (!succ)
            {
                errors = connection.EvaluateTemplate<ObjectInstance>(handling.List, h);
                // No error list means success.
                succ = errors == null;
            }

            if (succ)
            {
                if (!string.IsNullOrEmpty(handling.SuccessMessage))
                    result.Message = connection.EvaluateTemplate<string>(handling.SuccessMessage, h);
            }
            else
            {
                // IStatus gets first error
                errors = errors is ArrayInstance ? (ObjectInstance)errors[(uint)0] : errors;
                // Get the status
                if (string.IsNullOrEmpty(handling.Code))
                {
                    // Without a Code template a failure always gets code 1.
                    result.Code = 1;
                }
                else
                {
                    if (errors is ArrayInstance)
                    {
                        h[RestStrings.ItemProperty] = ((ArrayInstance)errors)[0];
                        result.Code = connection.EvaluateTemplate<int>(handling.Code, h);
                    }
                    else
                    {
                        h[RestStrings.ItemProperty] = errors;
                        result.Code = connection.EvaluateTemplate<int>(handling.Code, h);
                    }
                }

                // Message comes from the connection using the handling's settings and the first
                // error.
                result.Message = Connection.GetErrorMessage(connection, handling, errors, h);
            }

            return result;
        }
        
        /// <summary>
        /// Splits name on the separator and walks all segments except the last leading ones,
        /// returning the object reached and the next segment in part0. Example, S the separator:
        /// aSbSc with leading 1 returns src.a.b and c.
        /// </summary>
        ObjectInstance GetFieldFromName(object src, string name, int leading, bool create, out string part0)
        {
            ObjectInstance ji = (ObjectInstance)src;

            string[] cda = name.Split(new string[] { RestStrings.ComposedSeparator }, StringSplitOptions.None);
            int length = cda.Length;
            for (int i = 0; i < length - leading; i++)
            {
                name = cda[i];
                object ori = ji[name];
                // Undefined values and values whose text is empty count as absent.
                if (JavaScriptUtils.IsUndefinedValue(ori) || string.IsNullOrEmpty(Convert.ToString(ori, cachedCulture)))
                    ori = null;

                if (ori == null)
                {
                    // With create, absent segments become new objects; without it, the first
                    // absent segment makes the result null.
                    if (create)
                    {
                        ori = connection.Engine.Object.Construct();
                        ji[name] = ori;
                    }
                    else
                    {
                        ji = null;
                        break;
                    }
                }

                ji = ori as ObjectInstance;
                // A non-object value on the path throws a mismatch error naming the segment and
                // the value found.
                if (ji == null)
                    throw new Exception(string.Format(Res.Common.Mismatch_2P,
                        string.Format(Res.Connections.CompositeValueMissing_1P, name),
                        connection.GetValueAsString(ori, null, null)));
            }
            part0 = cda[length - leading];
            return ji;
        }

        string GetSkipFromObject(Iterator itor, Hashtable h)
        {
            // Without an iterator every read is a single page.
            if (itor == null)
                return RestStrings.IteratorEnd;

            // Empty text from the Next.Value template also ends iteration.
            string temp = connection.EvaluateTemplate<string>(itor.Next.Value, h);
            if (!string.IsNullOrEmpty(temp))
                return temp;

            return RestStrings.IteratorEnd;
        }

        /// <summary>
        /// Maps by the runtime type name of the action; types not listed, such as the delete
        /// definition, give None.
        /// </summary>
        ResourceManager.ActionTypes GetActionType(Configuration.Action action)
        {
            ResourceManager.ActionTypes at = ResourceManager.ActionTypes.None;
            switch (action.GetType().Name)
            {
                case RestStrings.CreateType:
                    at = ResourceManager.ActionTypes.Create;
                    break;
                case RestStrings.UpdateType:
                    at = ResourceManager.ActionTypes.Update;
                    break;
                case RestStrings.UpsertType:
                    at = ResourceManager.ActionTypes.Upsert;
                    break;
            }
            return at;
        }

        /// <summary>
        /// Batch actions throw if any field with settings for the action is not Regular.
        /// </summary>
        void RequireRegularDataMembersFromServiceInvocation(ResourceManager.ActionTypes at)
        {
            foreach (PropertyNameAndValue nv in Fields.Properties)
            {
                WelreRio.Rest.Configuration.Set settings = GetSettings(
                    at,
                    ((JsField)nv.Value).Configuration);
                if (settings != null)
                    // Must consume full data.
                    Utils.Requires(settings.Regular,
                        RestStrings.ErrRegularDataMembersFromServiceInvocation);
            }
        }

        /// <summary>
        /// Action-specific settings take precedence and Set is the fallback; None gets only Set.
        /// </summary>
        WelreRio.Rest.Configuration.Set GetSettings(ResourceManager.ActionTypes at, WelreRio.Rest.Configuration.Field f)
        {
            WelreRio.Rest.Configuration.Set result = null;

            switch(at)
            {
                case ResourceManager.ActionTypes.Create:
                    result = f.Create;
                    break;
                case ResourceManager.ActionTypes.Update:
                    result = f.Update;
                    break;
                case ResourceManager.ActionTypes.Upsert:
                    result = f.Upsert;
                    break;
            }
            if (result == null)
                result = f.Set;
            return result;
        }

        /// <summary>
        /// Delete has no member and is handled as None.
        /// </summary>
        enum ActionTypes
        {
            None,
            Create,
            Update,
            Upsert
        }

        /// <summary>
        /// Builds the request from the endpoint's templates and runs it through the connection; a
        /// resource not starting with http is prefixed with the evaluated service EndPoint.
        /// </summary>
        public T ExecuteRequest<T>(
            Configuration.RestRequest endpoint, 
            Hashtable h)
        {
            T val = default(T);
            Configuration.Service service = Resource.Configuration.Service;

            IRestRequest request = connection.SetupRequest(endpoint, h);
            if (service != null &&
                !request.Resource.StartsWith("http"))
            {
                string url = connection.EvaluateTemplate<string>(service.EndPoint, h);
                request.Resource = url + request.Resource;
            }

            // The call is skipped, returning default(T), when the resource is empty, the request
            // has no parameters and the endpoint declares a parameter list.
            if (!string.IsNullOrEmpty(request.Resource) ||
                request.Parameters.Count > 0 ||
                endpoint.Parameters == null)
                val = connection.ExecuteRequest<T>(request, false);

            // Post process.
            if(service != null && service.ErrorHandling != null)
            {
                // Let the exceptions flow.
                connection.ErrorHandle(
                    service.ErrorHandling, 
                    val);
            }

            return val;
        }

        Configuration.Read GetCurrentRead()
        {
            // A Read with a null id matches the default empty Endpoint; comparison ignores case,
            // the first match wins, and null is returned when none matches.
            foreach (Configuration.Read r in Resource.Configuration.Read)
                if ((r.Id ?? string.Empty).Equals(Endpoint, StringComparison.OrdinalIgnoreCase))
                    return r;

            return null;
        }

        /// <summary>
        /// Return cached or initialize the connection user processed parameters.
        /// </summary>
        /// <returns></returns>
        public ObjectInstance GetCachedProcessedParameters(Configuration.UserParameter[] upParams)
        {
            // Throws until SetParameters has run. Null user parameters return the base parameters;
            // otherwise the first call builds the user view and later calls return it whatever
            // array is passed, until Endpoint or SetParameters clears it.
            Utils.Requires(processedParameters != null, RestStrings.ErrParametersNotSet);

            if(upParams == null)
                return processedParameters;

            // If we have cache.
            if (userProcessedParameters != null)
                return userProcessedParameters;

            var result = GetUserProcessedParameters(upParams);
            userProcessedParameters = result;
            return result;
        }

        /// <summary>
        /// Copies the base parameters into a fail-on-missing object, deciding which ones stay
        /// enumerable.
        /// </summary>
        ObjectInstance GetUserProcessedParameters(Configuration.UserParameter[] upParams)
        {
            // Does not really matter when no user parameters are declared.
            if (upParams == null)
                return processedParameters;

            ObjectInstance result = new Connection.JsObjectMissingPropertyFail(connection.Engine);
            foreach (PropertyNameAndValue prop in processedParameters.Properties)
            {
                // Properties already non-enumerable stay so; declared user parameters not marked
                // Enumerable are hidden too, and undeclared ones stay enumerable.
                if (!prop.IsEnumerable)
                {
                    Connection.SetNonEnumProperty(result, prop.Key, prop.Value);
                }
                else
                {
                    // This is not costly since it is done once per start.
                    UserParameter match = Array.Find(
                        upParams,
                        delegate (UserParameter u) { return u.Name.Equals(prop.Key); });

                    if (match != null && !match.Enumerable)
                        Connection.SetNonEnumProperty(result, prop.Key, prop.Value);
                    else result[prop.Key] = prop.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Adapts .NET values the script engine cannot hold as is: DateTime becomes a script Date,
        /// Guid text, decimal a double, and streams or byte arrays wrapped CLR streams; anything
        /// else is stored unchanged.
        /// </summary>
        void SetNETValue(object o, string s, object v)
        {
            if (v is DateTime)
            {
                v = connection.GetJsDate((DateTime)v);
            }
            else if (v is Guid)
            {
                v = Convert.ToString(v, cachedCulture);
            }
            else if (v is decimal)
            {
                v = Convert.ToDouble(v, cachedCulture);
            }
            else if (v is Stream)
            {
                v = TypeUtilities.WrapClrValues(connection.Engine, v, false);
            }
            else if (v is byte[])
            {
                v = TypeUtilities.WrapClrValues(connection.Engine, new MemoryStream((byte[])v), false);
            }
            ((ObjectInstance)o)[s] = v;
        }

        /// <summary>
        /// Binds the logger under the console property so scripts can log; without a logger the
        /// templates get no console entry.
        /// </summary>
        void SetConsoleLogger(Hashtable h)
        {
            if(consoleLogger != null)
                h[RestStrings.ConsoleProperty] = consoleLogger;
        }

        #endregion
    }
}
