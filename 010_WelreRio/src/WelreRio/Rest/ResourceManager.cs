/*
 * Maps one configured REST resource onto SSIS-style reads and writes. Reading runs templated
 * requests page by page and carries paging state between calls as an iterator string. Writing
 * sends records through Create, Update, Upsert or Delete actions, either one request per record or
 * as one batch. Values are converted both ways between SSIS data types and Jurassic JavaScript
 * values. SetParameters must run first, because GetData writes into the parameter object that only
 * SetParameters creates. The helpers share a templateVars hashtable and overwrite its "response",
 * "item", "value", "field" and "valueParent" entries as they go.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using RestSharp;
using WelreRio.Rest.Configuration;
using WelreRio.SqlServer.SSIS;
using PropertyAttributes = Jurassic.Library.PropertyAttributes;
using Action = WelreRio.Rest.Configuration.Action;
using RestRequest = WelreRio.Rest.Configuration.RestRequest;

namespace WelreRio.Rest
{
	/// <summary>
	/// The first dot-separated segment of the name selects the resource. Any further segments
	/// address a nested array (a composite) inside that resource.
	/// </summary>
	class ResourceManager : IResourceManager
	{
		#region Enums

		/// <summary>
		/// Derived from the runtime class name of an action configuration and used only to pick a
		/// field's Set configuration. Delete, and any other class name, maps to None, which falls
		/// back to the generic Set configuration.
		/// </summary>
		private enum ActionTypes
		{
			None = 0,
			Create = 1,
			Update = 2,
			Upsert = 3
		}

		#endregion

		#region Fields

		private Connection m_connection;
		private string m_name;
		/// <summary>
		/// When set, Resource resolves an extended resource from this text instead of from Name.
		/// </summary>
		private string m_extendMetadata;

		/// <summary>
		/// Built by SetParameters. GetData adds non-enumerable fields, batchSize and iterator
		/// properties to this same object, so they persist from page to page.
		/// </summary>
		private ObjectInstance m_parameters;
		/// <summary>
		/// Lazy cache of field metadata. Fields fills it using the current parameters, and
		/// SetParameters clears it.
		/// </summary>
		private ObjectInstance m_fields;

		#endregion

		#region Constructors

		public ResourceManager(Connection connection, string name)
		{
			m_connection = connection;
			m_name = name;
		}

		#endregion

		#region Properties

		public string Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// Returns everything after the first dot, plus a trailing dot, for use as a field-id
		/// prefix. For example, "orders.lines" gives "lines.", while a plain "orders" gives an
		/// empty string, which marks a non-composite manager.
		/// </summary>
		public string Composite
		{
			get
			{
				string result = string.Empty;

				if (Name.Contains("."))
				{
					result = Name.Substring(Name.IndexOf(".") + 1);
					result += ".";
				}

				return result;
			}
		}

		public string ExtendMetadata
		{
			get { return m_extendMetadata; }
			set { m_extendMetadata = value; }
		}

		#endregion

		#region IResourceManager Members

		public void SetParameters(string[] parameters)
		{
			m_parameters = _GetParameters(parameters);
			// Clearing the cache makes Fields reload metadata with the new parameters, since field
			// definitions are fetched with them.
			m_fields = null;
		}

		/// <summary>
		/// Lists array-typed fields as collection names in the form configuration name, dot, field
		/// id, using "{}" for an empty id. For example, configuration "orders" with array field
		/// "lines" yields "orders.lines".
		/// </summary>
		public string[] GetCollections()
		{
			var result = new ArrayList();
			var fields = this.Fields;

			foreach (var prop in fields.Properties)
			{
				var field = (Connection.JsField)prop.Value;
				if (field.IsArray)
				{
					var collectionName = string.Format("{0}{1}{2}", this.Resource.Configuration.Name, ".", string.IsNullOrEmpty(field.Id) ? "{}" : field.Id);
					result.Add(collectionName);
				}
			}

			result.Sort();

			return (string[])result.ToArray(typeof(string));
		}

		public IField[] GetFields()
		{
			var result = new ArrayList();
			var composite = Composite;
			var compositesParent = new Hashtable();

			// Get all fields
			var fields = m_connection.Engine.Array.Construct(new ArrayList(Fields.InlinePropertyValues).ToArray());
			// Trailing undefined entries are popped so the sort template sees only real fields.
			while (fields.Length > 0 && Connection.IsUndefinedValue(fields[fields.Length - 1]))
				fields.Pop();

			var sortExpr = this.Resource.Configuration.Fields.Sort;
			if (string.IsNullOrEmpty(sortExpr))
				sortExpr = string.Format("{{{{={0}.sort(function(f1, f2) {{ return f1.id.localeCompare(f2.id); }})}}}}", "fields");

			fields = m_connection.EvaluateTemplate<ArrayInstance>(sortExpr, new Hashtable { { "fields", fields} });

			foreach (Connection.JsField field in fields.ElementValues)
			{
				// Fields outside the composite prefix belong to other levels. With an empty
				// composite, every field passes.
				if (!field.Id.StartsWith(composite))
					continue;

				bool isChild = false;
				// Any field whose id starts with the id of an array field already taken belongs to
				// that nested collection and is left out here.
				foreach (DictionaryEntry entry in compositesParent)
				{
					var id = (string)entry.Key;
					if (field.Id.StartsWith(id))
					{
						isChild = true;
						break;
					}
				}

				if (isChild)
					continue;

				if (field.IsArray)
					compositesParent[field.Id] = null;

				IField item = field;

				// In a composite manager a clone is returned with the prefix removed, e.g.
				// "lines.qty" becomes "qty", so the cached metadata is not altered.
				if (!string.IsNullOrEmpty(composite))
				{
					var clone = (Connection.JsField)field.Clone();
					clone.Id = clone.Id.Substring(composite.Length);
					item = clone;
				}

				result.Add(item);
			}

			return (IField[])(new ArrayList(result)).ToArray(typeof(IField));
		}

		public object NewResource()
		{
			return m_connection.Engine.Object.Construct();
		}

		/// <summary>
		/// Sets unmarshaled value inside object instance.
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="name"></param>
		/// <param name="value"></param>
		public void SetFieldValue(object instance, string name, object value)
		{
			Utils.Requires(!string.IsNullOrEmpty(name), "name");

			// A null value becomes the JS null value, so the property is explicitly present. An
			// empty string leaves the property unset.
			if (value == null)
			{
				_SetFieldValue(instance, name, Null.Value);
				return;
			}

			var input = Convert.ToString(value);
			if (string.IsNullOrEmpty(input))
				return;

			// Names with no field metadata are still set, using only the generic conversions in
			// _SetFieldValue.
			var field = _GetField(name);
			if (field == null)
			{
				_SetFieldValue(instance, name, value);
				return;
			}

			// Composite fields hold JSON text. A parse failure is swallowed and the raw value is
			// stored instead.
			if (field.Composite)
			{
				try
				{
					value = JSONObject.Parse(m_connection.Engine, Convert.ToString(value));
				}
				catch
				{
				}
			}
			else
			{
				// Converts to JS-friendly CLR values. For example, a DT_I8 of 5 is stored as the
				// double 5.0 and a DT_UI2 as a UInt32. Types without a case pass through
				// unchanged.
				switch (field.DataType)
				{
					case DataType.DT_GUID:
						value = Convert.ToString(value);
						break;
					case DataType.DT_BYTES:
					case DataType.DT_IMAGE:
						if (!(value is string)) break;
						// Text given for a byte field is encoded as UTF-16 bytes, the same
						// encoding GetFieldValue applies to string values.
						value = Encoding.Unicode.GetBytes((string) value);
						break;
					case DataType.DT_DBDATE:
					case DataType.DT_DBTIMESTAMP:
						value = m_connection.GetJsDate(Convert.ToDateTime(value));
						break;
					case DataType.DT_I2:
					case DataType.DT_I4:
					case DataType.DT_I1:
						value = Convert.ToInt32(value);
						break;
					case DataType.DT_UI1:
					case DataType.DT_UI2:
					case DataType.DT_UI4:
						value = Convert.ToUInt32(value);
						break;
					case DataType.DT_I8:
					case DataType.DT_UI8:
					case DataType.DT_R4:
					case DataType.DT_R8:
					case DataType.DT_CY:
					case DataType.DT_DECIMAL:
					case DataType.DT_NUMERIC:
						value = Convert.ToDouble(value);
						break;
				}
			}

			_SetFieldValue(instance, name, value);
		}

		/// <summary>
		/// Gets unmarshaled field value.
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public object GetFieldValue(object instance, string name)
		{
			// A missing row object yields null rather than a cast failure.
			if (Connection.IsUndefinedValue(instance))
				return null;
			
			var value = _GetFieldValue((ObjectInstance) instance, name);
			if (value == null)
				return value;
			
			var field = _GetField(name);
			if (field == null)
				return value;
			
			switch (field.DataType)
			{
				case DataType.DT_DBTIME:
					var input = m_connection.GetValueAsString(value, null);
					// Time fields return the TimeOfDay of the parsed text. For example, "10:30:00"
					// gives 10:30, and empty text gives null.
					value = string.IsNullOrEmpty(input) ? null : (object)Convert.ToDateTime(input).TimeOfDay;
					break;
				case DataType.DT_BYTES:
				case DataType.DT_IMAGE:
					// Byte values that are not strings are returned as they are.
					if (value is StringInstance)
						value = Encoding.Unicode.GetBytes(m_connection.GetValueAsString(value, null));
					break;
				default:
					// Every other type is returned as text, with an empty string turned into null.
					var output = m_connection.GetValueAsString(value, null);
					value = string.IsNullOrEmpty(output) ? null : output;
					break;
			}
			return value;
		}

		public object[] GetData(string[] fields, int batchSize, ref string iterator)
		{
			var readConfig = this.Resource.Configuration.Read;
			Utils.Requires(null != readConfig, "Config.Read");
			Utils.Requires(null != fields, "fields");
			
			// "_NOT_USED_" is the iterator sentinel meaning the previous page was the last one. It
			// ends paging with an empty batch.
			if (iterator == "_NOT_USED_")
				return new object[0];

			// Defined as non-enumerable, so templates can read parameter.fields and the others,
			// while the switch matching in _GetIteratorConfiguration skips them.
			Connection.SetNonEnumProperty(m_parameters, "fields", m_connection.Engine.Array.Construct((object[])fields));
			Connection.SetNonEnumProperty(m_parameters, "batchSize", batchSize);

			var templateVars = new Hashtable {{"resource", Resource}, {"parameter", m_parameters}};

			var iteratorConfig = _GetIteratorConfiguration();
			// On later pages the iterator is the caller's string. On the first page, when that
			// string is empty, it is computed from the configuration.
			Connection.SetNonEnumProperty(m_parameters, "iterator", _InitIterator(iteratorConfig, iterator, templateVars));
			
			var dataResult = _GetData(templateVars);
			// The page response is saved because _GetUrlFields can overwrite "response" while
			// enriching rows. Restoring it lets _GetNextIterator read the page response.
			ObjectInstance actionResult = (ObjectInstance)templateVars["response"];
			var result = _GetDataResult(dataResult as ArrayInstance, fields, templateVars);
			templateVars["response"] = actionResult;

			// An empty page ends paging. Otherwise the next iterator is computed from the same
			// template variables.
			if (0 == result.Length)
				iterator = "_NOT_USED_";
			else
				iterator = _GetNextIterator(iteratorConfig, templateVars);

			return result;
		}

		public IStatus[] Create(object[] list)
		{
			Utils.Requires(null != Resource.Configuration.Create, "Config.Create");
			// The four action methods differ only in which configured action they pass to
			// _ExecuteAction.
			return _ExecuteAction(Resource.Configuration.Create, list);
		}

		public IStatus[] Update(object[] list)
		{
			Utils.Requires(null != Resource.Configuration.Update, "Config.Update");
			return _ExecuteAction(Resource.Configuration.Update, list);
		}

		public IStatus[] Delete(object[] list)
		{
			Utils.Requires(null != Resource.Configuration.Delete, "Config.Delete");
			return _ExecuteAction(Resource.Configuration.Delete, list);
		}

		public IStatus[] Upsert(object[] list)
		{
			Utils.Requires(null != Resource.Configuration.Upsert, "Config.Upsert");
			return _ExecuteAction(Resource.Configuration.Upsert, list);
		}

		public object[] GetCompositeData(object resource)
		{
			Utils.Requires(!string.IsNullOrEmpty(Composite), Res.Connections.NotCompositeObject);
			object[] result = null;

			var names = this.Name.Split(new[] { "." }, StringSplitOptions.None);

			var current = (ObjectInstance) resource;
			// Walks the name segments after the first, descending into each child object. A
			// segment with no object child is skipped, and the walk stays at the current level.
			// For "orders.lines", current becomes resource["lines"].
			for (var n = 1; n < names.Length; n++)
			{
				var child = current[names[n]] as ObjectInstance;
				if (child == null)
					continue;

				current = child;

				if (n == names.Length - 1)
					break;
			}

			// Only an array end value is returned, enriched the same way as a read page. Any other
			// end value yields null.
			var list = current as ArrayInstance;
			if (list != null)
			{
				// Field ids from GetFields are already stripped of the composite prefix, and
				// _GetField adds it back.
				var paths = Array.ConvertAll(GetFields(), field => field.Id);
				// "item" is preset to the parent resource, so _GetUrlFields leaves it in place and
				// exposes each row only as valueParent.
				var templateVars = new Hashtable { { "item", resource } };
				_GetComplexFields(list);
				_GetUrlFields(list, paths, templateVars);
				result = new System.Collections.Generic.List<object>(list.ElementValues).ToArray();
			}

			return result;
		}

		public void UpdateComposite(object resource, object[] list)
		{
			Utils.Requires(!string.IsNullOrEmpty(Composite), Res.Connections.NotCompositeObject);

			var names = this.Name.Split(new[] { "." }, StringSplitOptions.None);
			// The name needs at least a resource, an array property and an element name, e.g.
			// "orders.lines.{}" or "orders.details.lines.line".
			if (names.Length < 3)
				throw new Exception("Invalid composite. Expected parent and composite.");

			ObjectInstance parent = (ObjectInstance) resource;

            // Walks the segments between the resource and the array property, creating empty
            // objects where they are missing. For "orders.details.lines.line", only "details" is
            // walked.
            for (var n = 1; n < names.Length - 2; n++)
            {
				var name = names[n];

				var child = parent[name] as ObjectInstance;
                if(child == null)
                    parent[name] = child = m_connection.Engine.Object.Construct();

				parent = child;
            }

			var compositeName = names[names.Length - 1];
			var newList = m_connection.Engine.Array.Construct(new object[0]);
			foreach (ObjectInstance item in list)
			{
				ObjectInstance newItem = item;
				
				// With an element name, each record is wrapped, e.g. {line: record}. The name "{}"
				// stores records directly, matching the "{}" that GetCollections produces.
				if (compositeName != "{}")
				{
					newItem = m_connection.Engine.Object.Construct();
					newItem[compositeName] = item;
				}
				
				newList.Push(newItem);
			}

			// The rebuilt array replaces the whole property, so elements already there are not
			// kept.
			parent[names[names.Length - 2]] = newList;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Parses url parameters retrieved from SSIS connection.
		/// </summary>
		/// <param name="parameters"></param>
		/// <returns></returns>
		private ObjectInstance _GetParameters(string[] parameters)
		{
			var result = new Connection.JsObjectMissingPropertyFail(m_connection.Engine);

			// A null parameter array gives an empty parameter object.
			if (null == parameters)
				return result;

			var templateVars = new Hashtable { {"resource", Resource} };

			foreach (string parameter in parameters)
			{
				if (string.IsNullOrEmpty(parameter))
					continue;

				string name = string.Empty;
				string expr = string.Empty;
				// Only the first '=' splits, so "a=b=c" gives name "a" and expression "b=c". Text
				// without '=' is stored under "{}".
				int index = parameter.IndexOf("=");
				if (-1 == index)
				{
					name = "{}"; // Indicate this is all parameters
					expr = parameter;
				}
				else
				{
					name = parameter.Substring(0, index);
					expr = parameter.Substring(index + 1);
				}

				// The value is the expression evaluated as a template with "resource" available.
				// An empty expression leaves the name out.
				if (!string.IsNullOrEmpty(expr))
					result[name] = m_connection.EvaluateTemplate(expr, templateVars);
			}

			return result;
		}

		private Connection.JsField _GetField(string id)
		{
			if (string.IsNullOrEmpty(id))
				return null;
			
			// The lookup key is the lowercased composite prefix plus the lowercased id. For
			// example, composite "lines." and id "Qty" look up "lines.qty".
			return (Connection.JsField)this.Fields[this.Composite.ToLower() + id.ToLower()];
		}

		public Connection.JsResource Resource
		{
			get
			{
				// Resolved on every access, not cached. Without extended metadata, the part of
				// Name before the first dot names the resource.
				if (!string.IsNullOrEmpty(ExtendMetadata))
					return m_connection.GetExtendedResource(ExtendMetadata);
				
				string name = Name;

				if (name.Contains("."))
					name = name.Substring(0, name.IndexOf("."));
				
				return m_connection.GetResource(name);
			}
		}

		public ObjectInstance Fields
		{
			get
			{
				// Loaded once per parameter set. SetParameters clears it.
				if (null == m_fields)
				{
					m_fields = Resource.GetFields(m_parameters);
				}

				return m_fields;
			}
		}

		private IteratorNext[] _GetIteratorConfiguration()
		{
			var configs = Resource.Configuration.Read.Iterator;

			var switches = Resource.Configuration.Read.Switch;

			// Read.Iterator is the default. It is replaced by the iterator of the matching case
			// for the first enumerable parameter, in property order, whose case has one.
			if (null != switches)
				foreach (PropertyNameAndValue prop in m_parameters.Properties)
				{
					if (!prop.IsEnumerable)
						continue;
					var @case = (ReadCase) _FindCase(switches, prop.Name);
					if (null == @case || null == @case.Iterator)
						continue;
					configs = @case.Iterator;
					break;
				}

			return configs;
		}

		private ObjectInstance _GetData(Hashtable templateVars)
		{
			var config = Resource.Configuration.Read;

			var request = new RestRequest();
			var parameters = new ArrayList();
			var resultExpr = string.Empty;

			// Each parameter name is matched against the switch cases. The first matching case
			// with a URL supplies the URL, method and extra parameters, and the first with a
			// Result supplies the result expression; these two choices are independent.
			var switches = config.Switch;
			if (null != switches)
			{
				var parameter = (ObjectInstance) templateVars["parameter"];
				foreach (PropertyNameAndValue prop in parameter.Properties)
				{
					var name = prop.Name;
					var @case = (ReadCase) _FindCase(switches, name);
					if (null == @case)
						continue;
					// Update if none of the switches has matched
					if (string.IsNullOrEmpty(request.Url) && !string.IsNullOrEmpty(@case.Url))
					{
						// Url
						request.Url = @case.Url;

						// Method
						if (@case.MethodSpecified)
						{
							request.MethodSpecified = true;
							request.Method = @case.Method;
						}

						// Parameters
						if (null != @case.Parameters)
							parameters.AddRange(@case.Parameters);
					}

					// Result
					if (string.IsNullOrEmpty(resultExpr) && !string.IsNullOrEmpty(@case.Result))
					{
						resultExpr = @case.Result;
					}

					// Transform
					if (string.IsNullOrEmpty(@case.Transform))
					{
						// A parameter without a transform keeps its value but becomes
						// non-enumerable. Because this object is m_parameters, the change lasts
						// into later GetData calls.
						parameter.DefineProperty(name, new PropertyDescriptor(parameter[name], PropertyAttributes.NonEnumerable), false);
					}
					else
					{
						// With a transform, the template receives the old value as "value", and
						// its result replaces the parameter.
						templateVars["value"] = parameter[name];
						parameter[name] = m_connection.EvaluateTemplate(@case.Transform, templateVars);
					}
				}
			}

			// (default) switch response
			if (null != switches  &&  string.IsNullOrEmpty(request.Url))
			{
				// When no case supplied a URL, the first case whose For pattern matches the
				// literal text "(default)" is used.
				var @case = (ReadCase) _FindCase(switches, "(default)");
				if (null != @case)
				{
					request.Url = @case.Url;
					if (@case.MethodSpecified)
					{
						request.MethodSpecified = true;
						request.Method = @case.Method;
					}
					
					if (null != @case.Parameters)
						parameters.AddRange(@case.Parameters);
				}
			}

			// Anything still unset falls back to the Read configuration. Its parameters are
			// appended after those from the cases.
			if (string.IsNullOrEmpty(request.Url))
				request.Url = config.Url;

			if (string.IsNullOrEmpty(resultExpr))
				resultExpr = config.Result;

			if (!request.MethodSpecified  &&  config.MethodSpecified)
			{
				request.MethodSpecified = true;
				request.Method = config.Method;
			}
			
			if (null != config.Parameters)
				parameters.AddRange(config.Parameters);
			request.Parameters = (RestParameter[]) parameters.ToArray(typeof (RestParameter));

			ObjectInstance @default = null;

			// Without any URL no request is made, and the result template works only on the other
			// variables.
			if (!string.IsNullOrEmpty(request.Url))
			{
				@default = _ExecuteRequest<ObjectInstance>(request, templateVars);
				templateVars["response"] = @default;
			}

			if (string.IsNullOrEmpty(resultExpr))
			{
				return @default;
			}

			// A null template result falls back to the raw response. GetData keeps that response
			// only if it is an array.
			var result = m_connection.EvaluateTemplate<ArrayInstance>(resultExpr, templateVars);
			return null != result ? result : @default;
		}

		private Case _FindCase(Case[] list, string search)
		{
			// Returns the first case, in array order, whose For regex matches the search text,
			// ignoring case. The match is unanchored, so a pattern "id" also matches "userid".
			return Array.Find(list,
				item =>
				{
					var match = Regex.IsMatch(search, item.For, RegexOptions.IgnoreCase);
					return match;
				});
		}

		private object _InitIterator(IteratorNext[] config, string initialization, Hashtable templateVars)
		{
			// Without iterator configuration, the caller's text passes through unchanged.
			if (null == config)
				return initialization;

			// On later pages, a single iterator takes the text as it is. Several iterators expect
			// the JSON text that _GetNextIterator produced, e.g. {"page":"2","cursor":"x"}.
			if (!string.IsNullOrEmpty(initialization))
			{
				if (1 == config.Length)
					return initialization;
				return JSONObject.Parse(m_connection.Engine, initialization);
			}

			// On the first page, one iterator yields its initial value directly. Several iterators
			// yield an object keyed by each iterator's Name, which is required.
			if (1 == config.Length)
				return _InitIteratorNext(config[0], templateVars);

			var result = m_connection.Engine.Object.Construct();
			foreach (var iterator in config)
			{
				Utils.Requires(!string.IsNullOrEmpty(iterator.Name), "Config.Read.Iterator.Next.Name");
				result[iterator.Name] = _InitIteratorNext(iterator, templateVars);
			}

			return result;
		}

		private object _InitIteratorNext(IteratorNext config, Hashtable templateVars)
		{
			object result = null;

			// Without initialization the value is null. A URL request runs first and is stored as
			// "response", and a Result template, when set, replaces the value.
			if (null == config.Initialization)
				return result;

			if (!string.IsNullOrEmpty(config.Initialization.Url))
			{
				result = _ExecuteRequest<object>(config.Initialization, templateVars);
				templateVars["response"] = result;
			}

			if (!string.IsNullOrEmpty(config.Initialization.Result))
			{
				result = m_connection.EvaluateTemplate(config.Initialization.Result, templateVars);
			}

			return result;
		}

		private object[] _GetDataResult(ArrayInstance list, string[] selectedFields, Hashtable templateVars)
		{
			// A missing or empty array gives an empty batch without running any field templates.
			if (null == list || 0 == list.Length)
				return new object[0];

			_GetComplexFields(list);
			_GetUrlFields(list, selectedFields, templateVars);

			return new System.Collections.Generic.List<object>(list.ElementValues).ToArray();
		}

		private void _GetComplexFields(ArrayInstance list)
		{
			var templatesAssignPaths = Utils.CreateCaseInsensitiveHashtable();
			
			var fields = GetFields();
			foreach (Connection.JsField field in fields)
			{
				var config = field.Configuration;
				// Collects fields read through templates rather than through extra requests: those
				// with a Get Item or Value and no Get URL. They are grouped case-insensitively by
				// Item text, with an empty string meaning no Item.
				if (null == config.Get || string.IsNullOrEmpty(config.Get.Item) && string.IsNullOrEmpty(config.Get.Value))
					continue;
				if (!string.IsNullOrEmpty(config.Get.Url))
					continue;

				var path = string.IsNullOrEmpty(config.Get.Item) ? string.Empty : config.Get.Item;

				var obj = (ObjectInstance)templatesAssignPaths[path];
				if (null == obj)
					templatesAssignPaths[path] = obj = m_connection.Engine.Object.Construct();

				// Within a group, each field id maps to its Value template. A field with only an
				// Item adds the group but no template.
				if (!string.IsNullOrEmpty(config.Get.Value))
					obj[field.Id] = config.Get.Value;
			}

			var length = list.Length;

			foreach (DictionaryEntry entry in templatesAssignPaths)
			{
				// For an Item group, each row gets a fresh object, the Item template is evaluated
				// per row into its "item" property, and that result's properties are copied onto
				// the row. Later Value templates can then read them.
				if (!string.IsNullOrEmpty((string) entry.Key))
				{
					var array = m_connection.Engine.Array.Construct(new object[0]);
					for (var r = 0; r < length; r++)
						array.Push(m_connection.Engine.Object.Construct());
					
					var vars = m_connection.Engine.Object.Construct();
					vars["item"] = (string)entry.Key;

					m_connection.GetDataWithTemplate(array, list, "item, valueParent, value, resource, field", vars, this);

					for (var r = 0; r < length; r++)
					{
						((ObjectInstance)array)[r] = ((ObjectInstance)((ObjectInstance) array)[r])["item"];
						
						var itemsRead = (ObjectInstance) ((ObjectInstance) array)[r];
						var itemWithRest = (ObjectInstance) ((ObjectInstance) list)[r];

						foreach (PropertyNameAndValue prop in itemsRead.Properties)
							itemWithRest[prop.Name] = prop.Value;
					}
				}

				// Every group's Value templates then run against the rows, writing field values in
				// place.
				m_connection.GetDataWithTemplate(list, list, "item, valueParent, value, resource, field", (ObjectInstance)entry.Value, this);
			}
		}

		private void _GetUrlFields(ArrayInstance list, string[] selectedFields, Hashtable templateVars)
		{
			var urlFields = new Hashtable();

			// Only requested fields with a Get URL take part. When there are none, the method
			// returns at once.
			foreach (var fieldName in selectedFields)
			{
				var field = _GetField(fieldName);
				if (null == field || null == field.Configuration.Get || string.IsNullOrEmpty(field.Configuration.Get.Url))
					continue;
				urlFields[fieldName] = field.Configuration;
			}

			if (0 == urlFields.Count)
				return;

			var restClient = (RestClient) m_connection.GetService();
			// True when the caller passed no "item". In that case each row is exposed as both item
			// and valueParent; otherwise item keeps the caller's value.
			var hasItem = !templateVars.Contains("item");

			var length = list.Length;
			
			for (var i = 0; i < length; i++)
			{
				var item = (ObjectInstance)((ObjectInstance)list)[i];
				templateVars["valueParent"] = item;
				if (hasItem) templateVars["item"] = item;
				// Per-row cache keyed by the fully built URI, so fields of one row that share a
				// request call the service once. It is reset for each row.
				var executed = Utils.CreateCaseInsensitiveHashtable();
				
				foreach (DictionaryEntry entry in urlFields)
				{
					var field = _GetField((string)entry.Key);
					templateVars["field"] = field;
					
					// A field whose URL template evaluates to empty is skipped for this row.
					var url = m_connection.EvaluateTemplate<string>(field.Configuration.Get.Url, templateVars);
					if (string.IsNullOrEmpty(url))
						continue;
					
					var request = m_connection.SetupRequest(field.Configuration.Get, templateVars);
					var uri = restClient.BuildUri(request).ToString();
					var value = executed[uri];
					
					if (null == value)
					{
						value = _ExecuteRequest<object>(field.Configuration.Get, templateVars);
						// Get.Item, when set, selects a part of the response before it is cached.
						if (!string.IsNullOrEmpty(field.Configuration.Get.Item))
						{
							templateVars["response"] = value;
							value = m_connection.EvaluateTemplate(field.Configuration.Get.Item, templateVars);
						}
						executed[uri] = value;
					}

					// From an object result with no Value template, the property named after the
					// field is taken if it is defined. Otherwise Value is evaluated with the
					// result as "response". Non-object results are used as they are.
					if (value is ObjectInstance)
					{
						if (string.IsNullOrEmpty(field.Configuration.Get.Value))
						{
							var composite = ((ObjectInstance)value)[field.Name];
							if (!Connection.IsUndefinedValue(composite))
								value = composite;
						}
						else
						{
							templateVars["response"] = value;
							value = m_connection.EvaluateTemplate(field.Configuration.Get.Value, templateVars);
						}
					}

					// An undefined result leaves the row unchanged.
					if (!Connection.IsUndefinedValue(value)) item[field.Id] = value;
				}
			}
		}

		private object _GetFieldValue(ObjectInstance instance, string name)
		{
			object value = null;

			// A flat property with the exact name wins. Otherwise a dotted name is followed
			// through nested objects without creating any, e.g. "address.city" reads
			// row.address.city; a missing link gives null.
			if (instance.HasProperty(name))
				value = instance[name];
			else if (name.Contains("."))
			{
				string tmp;
				instance = _GetObject(instance, name, 1, false, out tmp);
				if(instance != null)
					value = instance[tmp];
			}

			if (Connection.IsUndefinedValue(value))
				value = null;

			return value;
		}

		private IStatus[] _ExecuteAction(Action action, object[] list)
		{
			#region Validation ~ Precondition

			// Actions run only on top-level managers, with a configured action, a non-null list
			// and a live connection.
			Utils.Requires(string.IsNullOrEmpty(Composite), Res.Connections.CompositeObject);
			Utils.Requires(null != action, "Config.Action");
			Utils.Requires(null != list, "list");
			Utils.Requires(m_connection.IsConnected(), Res.Connections.ErrNotConnected);

			#endregion

			var templateVars = new Hashtable { {"resource", Resource}, {"parameter", m_parameters} };
			var type = _GetActionType(action);
			
			// Records are rewritten in place before sending: Set templates fill in field values,
			// then dotted ids are moved into nested objects.
			_SetComplexFields(type, list);
			_TransformStructuredFields(list);
			
			// A BatchLimit of 0 or 1 sends one request per record.
			if (action.BatchLimit <= 1)
				return _ExecuteSingleRecordAction(action, list, templateVars);

			#region Validation ~ User Error

			// Batches larger than the limit are rejected rather than split. In batch mode, every
			// field with a Set configuration must also be Regular.
			if (list.Length > action.BatchLimit)
				throw new ArgumentOutOfRangeException("list", string.Format(Res.Common.OverLimit_1P, action.BatchLimit));

			_VerifyNonRegularFields(type);

			#endregion

			// The whole list is exposed to the request templates as the JS array "batch".
			templateVars["batch"] = m_connection.Engine.Array.Construct(list);
			
			ObjectInstance actionResult = null;
			var errorMessage = string.Empty;
			// No request is made for an empty list or a missing URL. A request failure is recorded
			// as a message instead of being thrown.
			if (!string.IsNullOrEmpty(action.Url) && list.Length > 0)
			{
				try
				{
					actionResult = _ExecuteRequest<ObjectInstance>(action, templateVars);
				}
				catch (Exception ex)
				{
					errorMessage = ex.Message;
				}
			}

			// An empty object replaces a missing response so the Result template can still read
			// "response".
			templateVars["response"] = actionResult ?? m_connection.Engine.Object.Construct();

			if (!string.IsNullOrEmpty(action.Result))
				actionResult = m_connection.EvaluateTemplate<ObjectInstance>(action.Result, templateVars);
			
			IStatus[] result = null;
			// Without a usable result, every record gets the same status: code 0 with no message,
			// or code 1 with the request error.
			if (null == actionResult)
			{
				result = new IStatus[list.Length];
				Utils.Fill<IStatus>(result, ()=>new Status
					{
						Code = string.IsNullOrEmpty(errorMessage) ? 0 : 1,
						Message = errorMessage
					});
			}
			else
			{
				result = _GetBatchResult(action, actionResult, templateVars);
			}

			// Execute url fields
			var setUrlFields = _GetSetUrlFields(type);
			// URL fields run per record only when statuses match records one to one. Each record
			// first gets its returned ID in the key field, so the URL templates can use it.
			if (result.Length == list.Length && setUrlFields.Count > 0)
			{
				var length = list.Length;
				for (int pos = 0; pos < length; pos++)
				{
					var item = (ObjectInstance) list[pos];
					item[Resource.KeyField] = result[pos].ID;
					templateVars["item"] = item;
					_SetUrlFields(type, setUrlFields, templateVars);
				}
			}

			return result;
		}

		private void _SetComplexFields(ActionTypes action, object[] list)
		{
			if (list.Length == 0)
				return;

			// Fields with a Set configuration are grouped by Item text, with empty meaning none.
			// Each group maps a field id to its value template; a field with only an Item gets
			// "{{=value}}", which copies its current value.
			var pathsValues = Utils.CreateCaseInsensitiveHashtable();

			var fields = Fields;
			foreach (PropertyNameAndValue prop in fields.Properties)
			{
				var field = (Connection.JsField)prop.Value;
				var config = _GetSetConfig(action, field.Configuration);
				if (null == config)
					continue;

				var value = _GetSetValue(field, config);
				if (string.IsNullOrEmpty(config.Item) && string.IsNullOrEmpty(value))
					continue;

				var path = string.IsNullOrEmpty(config.Item) ? string.Empty : config.Item;
				
				var pathValue = (ObjectInstance)pathsValues[path];
				if (null == pathValue)
					pathsValues[path] = pathValue = m_connection.Engine.Object.Construct();
				
				pathValue[field.Id] = string.IsNullOrEmpty(value) ? string.Format("{{{{={0}}}}}", "value") : value;
			}

			var data = m_connection.Engine.Array.Construct(list);
			var length = list.Length;

			foreach (DictionaryEntry entry in pathsValues)
			{
				// Each group's templates run over all records first. Groups without an Item stop
				// at this point.
				m_connection.GetDataWithTemplate(data, data, "item, valueParent, value, resource, field", (ObjectInstance)entry.Value, this);
				
				if (string.IsNullOrEmpty((string) entry.Key))
					continue;

				// For an Item group, the group's fields are moved out of each record into a
				// separate object, the record's copies are set to null, and dotted ids are nested.
				var array = m_connection.Engine.Array.Construct(new object[0]);
				for (var r = 0; r < length; r++)
				{
					var item = (ObjectInstance)((ObjectInstance) data)[r];
					var paths = m_connection.Engine.Object.Construct();

					var pathValue = (ObjectInstance) pathsValues[entry.Key];
					foreach (PropertyNameAndValue prop in pathValue.Properties)
					{
						var value = item[prop.Name];
						if (Connection.IsUndefinedValue(value))
							continue;
						paths[prop.Name] = value;
						item[prop.Name] = null;
					}

					array.Push(paths);
				}

				_TransformStructuredFields(array.ElementValues);

				var vars = m_connection.Engine.Object.Construct();
				vars["item"] = (string)entry.Key;
				// The Item template is evaluated per record into that object's "item" property,
				// and the result is merged back into the record.
				m_connection.GetDataWithTemplate(array, array, "item, valueParent, value, resource, field", vars, this);
				
				for (var r = 0; r < length; r++)
				{
					var value = ((ObjectInstance)((ObjectInstance) array)[r])["item"];
					
					if (Connection.IsUndefinedValue(value))
						continue;

					var newItem = (ObjectInstance) value;
					var currentItem = (ObjectInstance) ((ObjectInstance) data)[r];
					
					foreach (PropertyNameAndValue prop in newItem.Properties)
					{
						var propValue = newItem[prop.Name];
						if (Connection.IsUndefinedValue(propValue))
							continue;
						// An existing property must be an array, and the new value is appended to
						// it, an array element by element. For example, [a] merged with [b, c]
						// gives [a, b, c]. A property that does not exist yet is simply set.
						if (currentItem.HasProperty(prop.Name))
						{
							var array2 = currentItem[prop.Name] as ArrayInstance;
							Utils.Requires(null != array2, string.Format("{0} should be array.", prop.Name));
							var propValueArray = propValue as ArrayInstance;
							if (null != propValueArray)
							{
								foreach (var item in propValueArray.ElementValues)
									array2.Push(item);
							}
							else array2.Push(propValue);
						}
						else
						{
							currentItem[prop.Name] = propValue;
						}
					}
				}
			}
		}

		private string _GetSetValue(Connection.JsField field, Set config)
		{
			var result = string.Empty;

			if (!string.IsNullOrEmpty(config.Value))
				result = config.Value;

			// Input cases, when present, replace the Value template completely. If none of them
			// has a transform, the result is empty.
			if (null == config.Input)
				return result;

			result = string.Empty;
			foreach (var @case in config.Input)
			{
				if (string.IsNullOrEmpty(@case.Transform))
					continue;

				// Cases chain into one conditional template that tests each For regex against the
				// field name. For example, field "status" with cases ("^A$", T1) and ("", T2)
				// gives "{{? /^A$/.exec(status) }}T1{{??}}T2{{?}}".
				if (string.IsNullOrEmpty(result))
					result = string.Format("{{{{? /{0}/.exec({1}) }}}}", @case.For, field.Name);
				else
				{
					if (string.IsNullOrEmpty(@case.For))
						result += "{{??}}";
					else
						result += string.Format("{{{{?? /{0}/.exec({1}) }}}}", @case.For, field.Name);
				}

				result += @case.Transform;
			}

			if (!string.IsNullOrEmpty(result))
				result += "{{?}}";

			return result;
		}

		private Hashtable _GetSetUrlFields(ActionTypes action)
		{
			var result = new Hashtable();

			var fields = Fields;
			foreach (PropertyNameAndValue prop in fields.Properties)
			{
				var field = (Connection.JsField)prop.Value;
				var config = _GetSetConfig(action, field.Configuration);
				if (null == config)
					continue;
				// A field qualifies when its Set configuration, or any of its Input cases, has a
				// URL. _SetUrlFields reads only the keys of this table.
				if (!string.IsNullOrEmpty(config.Url))
					result[field.Id] = new ArrayList();
				else if (null != config.Input)
				{
					var @case = Array.Find(config.Input, item => !string.IsNullOrEmpty(item.Url));
					if (null != @case)
						result[field.Id] = new ArrayList();
				}
			}

			return result;
		}

		private void _TransformStructuredFields(System.Collections.Generic.IEnumerable<object> list)
		{
			var paths = new ArrayList();

			var fields = Fields;
			foreach (PropertyNameAndValue prop in fields.Properties)
			{
				var field = (Connection.JsField)prop.Value;
				if (!field.Id.Contains("."))
					continue;
				paths.Add(field);
			}

			if (0 == paths.Count)
				return;

			// Moves each defined flat value with a dotted field id into nested objects and deletes
			// the flat key. For example, {"address.city":"Oslo"} becomes {address:{city:"Oslo"}}.
			foreach (ObjectInstance item in list)
			{
				foreach (Connection.JsField field in paths)
				{
					if (!item.HasProperty(field.Id) || Connection.IsUndefinedValue(item[field.Id]))
						continue;
					
					string property;
					var structured = _GetObject(item, field.Id, 1, true, out property);
					structured[property] = item[field.Id];
					item.Delete(field.Id, true);
				}
			}
		}

		private IStatus[] _ExecuteSingleRecordAction(Action action, object[] list, Hashtable templateVars)
		{
			var length = list.Length;
			var result = new IStatus[length];
			var type = _GetActionType(action);
			var setUrlFields = _GetSetUrlFields(type);
			// The default ID template reads the key field; for example, KeyField "id" gives
			// "{{=item['id']}}". ResultId replaces it.
			var defaultUrl = string.Format("{{{{={0}['{1}']}}}}", "item", Resource.KeyField);

			if (!string.IsNullOrEmpty(action.ResultId))
				defaultUrl = action.ResultId;

			for (int i = 0; i < length; i++)
			{
				var item = (ObjectInstance)list[i];
				var status = new Status();

				try
				{
					// Request templates see a filtered copy of the record. The record itself is
					// kept for the ID and URL-field steps.
					templateVars["item"] = _FilterProps(type, item);
					object value = null;
					if (!string.IsNullOrEmpty(action.Url))
					{
						value = _ExecuteRequest<object>(action, templateVars);
						templateVars["response"] = value;
					}

					if (!string.IsNullOrEmpty(action.Result))
						value = m_connection.EvaluateTemplate(action.Result, templateVars);

					status.Result = value;

					// The ID is read first from the response or Result value. If there is no
					// value, or the template gives null, it is read from the original record, so
					// an update keeps its existing key.
					if (!string.IsNullOrEmpty(defaultUrl))
					{
						templateVars["item"] = value;
						object id = value != null ? m_connection.EvaluateTemplate(defaultUrl, templateVars) : null;
						if (null == id)
						{
							templateVars["item"] = item;
							value = m_connection.EvaluateTemplate(defaultUrl, templateVars);
						}
						else
						{
							value = id;
						}

					}

					// A non-null ID is written back to the record's key field and to the status.
					if (null != value)
					{
						item[Resource.KeyField] = value;
						status.ID = Convert.ToString(value);
					}

					templateVars["item"] = item;
					_SetUrlFields(type, setUrlFields, templateVars);
				}
				catch (Exception ex)
				{
					// A failure marks only this record, with code 1 and the message, and the loop
					// continues.
					status.Code = 1;
					status.Message = ex.Message;
				}

				result[i] = status;
			}

			return result;
		}

		private ObjectInstance _FilterProps(ActionTypes action, ObjectInstance item)
		{
			var result = m_connection.Engine.Object.Construct();
			
			foreach (PropertyNameAndValue prop in item.Properties)
			{
				var nonEnumerable = false;
				var field = _GetField(prop.Name);
				
				if (null != field)
				{
					// Key fields, and fields whose Set configuration has a URL or is not Regular,
					// are copied as non-enumerable. They stay readable by name but are left out
					// when the object's properties are enumerated.
					if (field.IsKey)
					{
						nonEnumerable = true;
					}
					else
					{
						var config = _GetSetConfig(action, field.Configuration);
						if (null != config)
						{
							if (!string.IsNullOrEmpty(config.Url) || !config.Regular)
								nonEnumerable = true;
						}
					}
				}

				if (nonEnumerable)
				{
					Connection.SetNonEnumProperty(result, prop.Name, prop.Value);
					continue;
				}

				result[prop.Name] = prop.Value;
			}

			return result;
		}

		private void _SetUrlFields(ActionTypes action, Hashtable urlFields, Hashtable templateVars)
		{
			if (0 == urlFields.Count)
				return;
			
			var item = (ObjectInstance)templateVars["item"];
			var set = Utils.CreateCaseInsensitiveHashtable();
			var data = Utils.CreateCaseInsensitiveHashtable();

			foreach (DictionaryEntry entry in urlFields)
			{
				var fieldName = (string) entry.Key;
				var value = item[fieldName];

				// Each field with a defined value picks its request: the Set configuration if it
				// has a URL, otherwise the first Input case whose For matches the value as text
				// and has a URL.
				if (Connection.IsUndefinedValue(value))
					continue;

				RestRequest request = null;
				var field = _GetField(fieldName);
				var fieldConfig = _GetSetConfig(action, field.Configuration);

				if (!string.IsNullOrEmpty(fieldConfig.Url))
					request = fieldConfig;
				else
				{
					var c = _FindCase(fieldConfig.Input, Convert.ToString(value));
					if (null != c  &&  !string.IsNullOrEmpty(c.Url))
						request = c;
				}

				if (null == request)
					continue;

				// Requests are merged per URL, case-insensitively. Each URL gets one request
				// carrying the parameters of every field that chose it.
				var innerRequest = (RestRequest) set[request.Url];
				if (null == innerRequest)
				{
					set[request.Url] = innerRequest = new RestRequest {Url = request.Url, MethodSpecified = request.MethodSpecified, Method = request.Method, Parameters = new RestParameter[0]};
				}

				var parameters = new ArrayList(innerRequest.Parameters);
				parameters.AddRange(request.Parameters);
				innerRequest.Parameters =  (RestParameter[]) parameters.ToArray(typeof (RestParameter));

				// Regular fields also add their values to a per-URL object, which is sent as a
				// JSON body parameter. Non-regular fields add only parameters.
				if (!fieldConfig.Regular)
					continue;

				var obj = (ObjectInstance) data[request.Url];
				if (null == obj)
					data[request.Url] = obj = m_connection.Engine.Object.Construct();
				obj[fieldName] = value;
			}

			foreach (DictionaryEntry entry in set)
			{
				var innerRequest = (RestRequest)entry.Value;
				var obj = (ObjectInstance)data[innerRequest.Url];
				if (null != obj)
				{
					var parameters = new ArrayList(innerRequest.Parameters);
					parameters.Add(new RestParameter {Name = "application/json", Value = m_connection.GetValueAsString(obj), Type = RestParameterType.Body});
					innerRequest.Parameters = (RestParameter[])parameters.ToArray(typeof(RestParameter));
				}

				_ExecuteRequest<object>(innerRequest, templateVars);
			}
		}

		private void _VerifyNonRegularFields(ActionTypes action)
		{
			var fields = Fields;
			foreach (PropertyNameAndValue prop in fields.Properties)
			{
				var field = (Connection.JsField)prop.Value;
				var config = _GetSetConfig(action, field.Configuration);
				if (null == config)
					continue;
				// Batch mode accepts only Regular Set configurations, and the first other one
				// fails this check.
				Utils.Requires(config.Regular, "Config.Field.Set.Regular");
			}
		}

		private IStatus[] _GetBatchResult(Action action, ObjectInstance actionResult, Hashtable templateVars)
		{
			// The default ID template guards against null elements; for example, KeyField "id"
			// gives "{{=item && item['id']}}".
			string defaultUrl = string.Format("{{{{={0} && {0}['{1}']}}}}", "item", Resource.KeyField);

			if (!string.IsNullOrEmpty(action.ResultId))
				defaultUrl = action.ResultId;

			// The response, or the Result template's value, is read as an array, with one status
			// per element in order.
			var length = (int) ((ArrayInstance) actionResult).Length;
			var result = new IStatus[length];

			for (int i = 0; i < length; i++)
			{
				var item = actionResult[i] as ObjectInstance;
				var status = _GetStatus(action.ErrorHandling, item, templateVars);

				templateVars["item"] = item;
				if (!string.IsNullOrEmpty(defaultUrl))
					status.ID = m_connection.EvaluateTemplate<string>(defaultUrl, templateVars);

				result[i] = status;
			}

			return result;
		}

		private Status _GetStatus(ErrorHandling handling, ObjectInstance item, Hashtable templateVars)
		{
			var status = new Status {Result = item};

			if (null == handling)
				return status;

			templateVars["item"] = item;

			var status_ = false;
			// A true Status template means success. Otherwise the List template is evaluated, and
			// success holds only when it returns null.
			if (!string.IsNullOrEmpty(handling.Status))
			{
				status_ = m_connection.EvaluateTemplate<bool>(handling.Status, templateVars);
			}

			ObjectInstance errorItem = null;
			if (!status_)
			{
				errorItem = m_connection.EvaluateTemplate<ObjectInstance> (handling.List, templateVars);
				status_ = null == errorItem;
			}

			if (status_)
			{
				if (!string.IsNullOrEmpty(handling.SuccessMessage))
					status.Message = m_connection.EvaluateTemplate<string>(handling.SuccessMessage, templateVars);
			}
			else
			{
				// On failure the first listed error is used. The Code template reads that error,
				// or its first element when the error is itself an array; without a Code template,
				// the code is 1.
				errorItem = (ObjectInstance)errorItem[0];
				if (string.IsNullOrEmpty(handling.Code))
					status.Code = 1;
				else
				{
					if (errorItem is ArrayInstance)
					{
						templateVars["item"] = errorItem[0];
						status.Code = m_connection.EvaluateTemplate<int>(handling.Code, templateVars);
					}
					else
					{
						templateVars["item"] = errorItem;
						status.Code = m_connection.EvaluateTemplate<int>(handling.Code, templateVars);
					}
				}

				status.Message = Connection.GetErrorMessage(m_connection, handling, errorItem, templateVars);
			}

			return status;
		}

		private ObjectInstance _GetObject(object instance, string name, int lastMinus, bool create, out string field)
		{
			var parentObject = (ObjectInstance) instance;
			// Walks all segments except the last lastMinus ones and returns the object reached,
			// with the next segment in field. For example, "a.b.c" with lastMinus 1 walks a and b
			// and returns field "c".
			var propertiesPath = name.Split(new[] {"."}, StringSplitOptions.None);
			var minus = propertiesPath.Length;

			for (var m = 0; m < minus - lastMinus; m++)
			{
				name = propertiesPath[m];

				var value = parentObject[name];
				if (null != value)
				{
					// JS null, undefined and empty-string values count as missing. With create
					// they are replaced by new objects; without it, the result is null.
					if (value == Null.Value || Connection.IsUndefinedValue(value) || string.IsNullOrEmpty(Convert.ToString(value)))
						value = null;
				}

				if (null == value)
				{
					if (!create)
					{
						parentObject = null;
						break;
					}

					value = m_connection.Engine.Object.Construct();
					parentObject[name] = value;
				}
				
				parentObject = value as ObjectInstance;
				// A non-object value on the path, such as a number, raises a mismatch error.
				if (null == parentObject)
					throw new Exception(string.Format(Res.Common.Mismatch_2P, string.Format("'{0}' object", name), m_connection.GetValueAsString(value)));
			}

			field = propertiesPath[minus - lastMinus];
			return parentObject;
		}

		private string _GetNextIterator(IteratorNext[] config, Hashtable templateVars)
		{
			// No iterator configuration means a single page, so the sentinel ends paging after
			// this call.
			if (null == config)
				return "_NOT_USED_";

			if (1 == config.Length)
			{
				// With one iterator, its Value template gives the next text, and an empty result
				// ends paging.
				var data = m_connection.EvaluateTemplate<string>(config[0].Value, templateVars);
				return string.IsNullOrEmpty(data) ? "_NOT_USED_" : data;
			}

			// Several iterators update the object that _InitIterator placed on the parameters,
			// which is then returned as text for the next call to parse.
			var parameters = (ObjectInstance) templateVars["parameter"];
			var result = (ObjectInstance)parameters["iterator"];

			foreach (var next in config)
				result[next.Name] = m_connection.EvaluateTemplate<string>(next.Value, templateVars);

			return m_connection.GetValueAsString(result);
		}

		private ActionTypes _GetActionType(Action action)
		{
			var result = ActionTypes.None;

			// Matches on the configuration class name, so only classes named Create, Update and
			// Upsert map to their own types.
			switch (action.GetType().Name)
			{
				case "Create":
					result = ActionTypes.Create;
					break;
				case "Update":
					result = ActionTypes.Update;
					break;
				case "Upsert":
					result = ActionTypes.Upsert;
					break;
			}

			return result;
		}

		private Set _GetSetConfig(ActionTypes action, Field config)
		{
			Set result = null;

			switch (action)
			{
				case ActionTypes.Create:
					result = config.Create;
					break;
				case ActionTypes.Update:
					result = config.Update;
					break;
				case ActionTypes.Upsert:
					result = config.Upsert;
					break;
			}

			// An action-specific Set configuration wins. Otherwise the field's generic Set
			// configuration applies.
			if (null == result)
				result = config.Set;

			return result;
		}

		private T _ExecuteRequest<T>(RestRequest request, Hashtable templateVars)
		{
			var service = this.Resource.Configuration.Service;

			if (null != service)
			{
				// Relative URLs get the service endpoint prepended. This often writes into the
				// configuration's own request object, and the StartsWith(endpoint) check prevents
				// a second prefix on later calls.
				if (!request.Url.StartsWith(service.EndPoint) && !request.Url.StartsWith("http"))
					request.Url = service.EndPoint + request.Url;
			}

			T result = default(T);

			// When the built request has no resource and no parameters, and the configuration does
			// declare parameters, no call is made and the result stays default. Error handling
			// still runs on that result.
			var innerRequest = m_connection.SetupRequest(request, templateVars);

			// Don't attempt to execute request that doesn't have right url and none of parameters are defined.
			if (!string.IsNullOrEmpty(innerRequest.Resource) || innerRequest.Parameters.Count > 0 || request.Parameters == null)
				 result = m_connection.ExecuteRequest<T>(innerRequest, false);

			if (null != service  &&  null != service.ErrorHandling)
			{
				m_connection.ErrorHandle(service.ErrorHandling, result);
			}
			
			return result;
		}

		private void _SetFieldValue(object instance, string name, object value)
		{
			// Generic conversions: DateTime to a JS date, Guid to text, and decimal to double.
			if (value is DateTime)
				value = m_connection.GetJsDate((DateTime) value);
			
			else if (value is Guid)
				value = Convert.ToString(value);
			
			else if (value is decimal)
				value = Convert.ToDouble(value);

			((ObjectInstance) instance)[name] = value;
		}

		#endregion
	}
}
