/*
 * Exposes the REST connection to the Jurassic script engine and defines the host objects that
 * scripts work through. CreateEngine registers the global helpers, runs the core scripts and then
 * publishes a JsConnection as `$invoker`. JsConnection turns script request objects into RestSharp
 * requests and passes them back to the outer Connection for execution. Its resourceManager
 * property resolves a resource name to a JsResourceManager, which locks the wrapped
 * ResourceManager, sets its endpoint and parameters, and pages or batches the calls. JsResource
 * builds and caches a map of JsField descriptors from fixed, component and external field
 * definitions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using WelreRio.Rest.Configuration;
using WelreRio.SqlServer.SSIS;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using RestSharp;
using RestRequest = WelreRio.Rest.Configuration.RestRequest;

namespace WelreRio.Rest
{
	internal sealed partial class Connection
	{
		/// <summary>
		/// Records whether the Configuration text is nothing, a file path or inline XML. Only the
		/// Configuration setter changes it. Getters such as ConfigurationFile and
		/// EmbeddedConfiguration return an empty string unless their own source type is the active
		/// one.
		/// </summary>
		private ConfigurationSourceType m_sourceType = ConfigurationSourceType.None;

		#region Constructor

		/// <summary>
		/// Runs once per process before the type is first used. Both calls change process-wide
		/// state: the TLS setting and the http and https URI parser flags. Their effect therefore
		/// applies to every connection and every Uri created afterwards, not only to this class.
		/// </summary>
		static Connection()
		{
			Utils.EnableStrongTls();
			FixHackyCrazyStuff();
		}

		#endregion

		#region Properties

		/// <summary>
		/// RestSharp calls Authenticate for every request executed by a client that carries this
		/// authenticator. The no-authenticate marker lets token and refresh requests go out without
		/// recursing into authentication. The marker is removed before sending, so it never reaches
		/// the wire.
		/// </summary>
		public sealed class Authenticator : IAuthenticator
		{
			public event AuthenticateHandler AuthenticateRequest;

			public void Authenticate(IRestClient client, IRestRequest request)
			{
				// The lock serializes authentication on this instance. Concurrent requests through
				// the same client therefore never run the handler at the same time, and the
				// handler may fetch, refresh or persist the shared token.
				lock (this)
				{
					// FindIndex returns -1 when the marker is absent, and the request then falls
					// through to the handler. Only the first marker occurrence is removed.
					int index = request.Parameters.FindIndex(delegate(Parameter p) { return p.Name == Consts.ParamNoAuthenticate; });
					if (request.Parameters.Count > 0 && index >= 0)
					{
						request.Parameters.RemoveAt(index);
						return;
					}

					// Connect subscribes OnAuthenticateRequest before it assigns this
					// authenticator to the client, so on that path the event always has a handler.
					AuthenticateRequest(request);
				}
			}

			public delegate void AuthenticateHandler(IRestRequest request);
		}

		/// <summary>
		/// Field descriptor shared between C# and scripts. Every value is stored as a
		/// non-enumerable property on the JS object itself through SetNonEnumProperty, so the C#
		/// properties are views over script state. A script change to `id` or `length` is seen by
		/// C#, and the reverse also holds.
		/// </summary>
		[DebuggerDisplay("{Id}")]
		public sealed class JsField : ObjectInstance, IField, ICloneable
		{
			/// <summary>
			/// PopulateFunctions registers the JSProperty members with Jurassic. DataType is then
			/// seeded with DT_WSTR, so FieldType and PropagateProperties always have a value to
			/// read even when the configuration gives no DataType.
			/// </summary>
			public JsField(ScriptEngine engine) : base(engine)
			{
				PopulateFunctions();

				// Default value must always exist
				DataType = DataType.DT_WSTR;
			}

			[JSProperty(Name = "id")]
			public string Id
			{
				get { return Convert.ToString(base[IdField]); }
				set { SetNonEnumProperty(this, IdField, value); }
			}

			[JSProperty(Name = "name")]
			public string Name
			{
				get { return Convert.ToString(base[NameField]); }
				set { SetNonEnumProperty(this, NameField, value); }
			}

			[JSProperty(Name = "isKey")]
			public bool IsKey
			{
				get { return Convert.ToBoolean(base[IsKeyField]); }
				set { SetNonEnumProperty(this, IsKeyField, value); }
			}

			[JSProperty(Name = "fieldType")]
			public int FieldType
			{
				// FieldType is the script-facing integer form of the SSIS DataType enum. Reading
				// and writing it goes through the same hidden DataTypeField slot as DataType.
				get { return (int) DataType; }
				set { DataType = (DataType) value; }
			}

			[JSProperty(Name = "length")]
			public int Length
			{
				get { return Convert.ToInt32(base[LengthField]); }
				set { SetNonEnumProperty(this, LengthField, value); }
			}

			[JSProperty(Name = "precision")]
			public int Precision
			{
				get { return Convert.ToInt32(base[PrecisionField]); }
				set { SetNonEnumProperty(this, PrecisionField, value); }
			}

			[JSProperty(Name = "scale")]
			public int Scale
			{
				get { return Convert.ToInt32(base[ScaleField]); }
				set { SetNonEnumProperty(this, ScaleField, value); }
			}

			[JSProperty(Name = "readOnly")]
			public bool ReadOnly
			{
				get { return Convert.ToBoolean(base[ReadOnlyField]); }
				set { SetNonEnumProperty(this, ReadOnlyField, value); }
			}

			[JSProperty(Name = "composite")]
			public bool Composite
			{
				get { return Convert.ToBoolean(base[CompositeField]); }
				set { SetNonEnumProperty(this, CompositeField, value); }
			}

			[JSProperty(Name = "isArray")]
			public bool IsArray
			{
				get { return Convert.ToBoolean(base[IsArrayField]); }
				set { SetNonEnumProperty(this, IsArrayField, value); }
			}

			[JSProperty(Name = "autoSelectForRead")]
			public bool AutoSelectForRead
			{
				get { return Convert.ToBoolean(base[AutoSelectForReadField]); }
				set { SetNonEnumProperty(this, AutoSelectForReadField, value); }
			}

			/// <summary>
			/// Creates a new JsField on the same engine. It assigns the listed property values, and
			/// Configuration, External and Parent are set to the same references held by this
			/// instance.
			/// </summary>
			public object Clone()
			{
				return new JsField(Engine)
				{
					Id = Id, Name = Name,
					IsKey = IsKey, FieldType = FieldType, Length = Length, Precision = Precision, Scale = Scale,
					ReadOnly = ReadOnly,
					Configuration = Configuration,
					External = External,
					Parent = Parent
				};
			}

			// Hidden properties

			internal DataType DataType
			{
				// The C# enum is kept in a hidden slot and converted through Int32 on read. It
				// carries no JSProperty attribute, so scripts reach it only through fieldType.
				get { return (DataType) Convert.ToInt32(base[DataTypeField]); }
				set { SetNonEnumProperty(this, DataTypeField, value); }
			}

			/// <summary>
			/// Holds the Field configuration that produced this descriptor. ProcessSubFields and
			/// PropagateProperties read it, and ProcessSubFields also rewrites the component
			/// entries inside it.
			/// </summary>
			internal Field Configuration
			{
				get { return (Field) base[ConfigurationItem]; }
				set { SetNonEnumProperty(this, ConfigurationItem, value); }
			}

			[JSProperty(Name = "external")]
			public object External
			{
				get { return base[FieldExternalRef]; }
				set { SetNonEnumProperty(this, FieldExternalRef, value); }
			}

			[JSProperty(Name = "parent")]
			public object Parent
			{
				get { return base[ParentRef]; }
				set { SetNonEnumProperty(this, ParentRef, value); }
			}
		}

		/// <summary>
		/// Script object on which reading an undefined property throws a JavaScript error naming
		/// that property, so templates that use an unsupplied parameter fail immediately. get(name,
		/// default) is the non-throwing way to read such a property.
		/// </summary>
		public sealed class JsObjectMissingPropertyFail : ObjectInstance
		{
			public JsObjectMissingPropertyFail(ScriptEngine engine) : base(engine)
			{
				PopulateFunctions();
			}

			[JSFunction(Name = "get")]
			public object Get(string name, object defaultValue)
			{
				// HasOwnProperty ignores the prototype chain. Inherited members therefore count as
				// missing here, and defaultValue is returned for them.
				if (!HasOwnProperty(Engine, this, name))
				{
					return defaultValue;
				}

				return base[name];
			}

			protected override object GetMissingPropertyValue(object propertyName)
			{
				string name = propertyName.ToString();
				// An empty name and the two names held by ToJsonProperty and ValueOfProperty yield
				// undefined instead of throwing. This lets the engine probe for them during
				// serialization and value conversion without failing.
				if (string.IsNullOrEmpty(name) || name == ToJsonProperty || name == ValueOfProperty)
				{
					return Undefined.Value;
				}

				throw new JavaScriptException(Engine, ErrorType.Error, string.Format(Res.Connections.ParameterNotSpecified_1P, propertyName));
			}
		}

		/// <summary>
		/// Script wrapper around one ResourceManager. Endpoint and parameters are mutable state on
		/// the manager and are set immediately before each call. Every public entry therefore locks
		/// the manager, so two script calls on the same wrapper cannot mix their settings.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public sealed class JsResourceManager : ObjectInstance
		{
			private ResourceManager m_resourceManager;

			public JsResourceManager(ScriptEngine engine, ResourceManager resourceManager) : base(engine)
			{
				PopulateFunctions();
				m_resourceManager = resourceManager;
			}

			/// <summary>
			/// The argument object p supplies the endpoint, params, select list, limit and page
			/// token. The page token is written back to p[PageRef], so the caller can pass the same
			/// object again to continue reading.
			/// </summary>
			[JSFunction(Name = "getData")]
			public ArrayInstance GetData(ObjectInstance p)
			{
				try
				{
					object[] data = null;
					lock (m_resourceManager)
					{
						m_resourceManager.Endpoint = JavaScriptUtils.GetValueAsString(Engine, p[EndpointItemName]);
						m_resourceManager.SetParameters(GetParametersArray(p[ParamsRef]));
						string[] fields = GetParametersArray(p[SelectRef]);
						// When no select array is given, the read uses the Ids of every field
						// whose AutoSelectForRead is true. PropagateProperties sets that flag to
						// true by default for fields without a Get URL.
						if (fields == null)
						{
							fields =
								Array.ConvertAll(
									Array.FindAll(m_resourceManager.GetFields(), delegate(IField param) { return param.AutoSelectForRead; }),
									delegate(IField param) { return param.Id; });
						}

						// With no limit the page size is 2000.
						int limit = JavaScriptUtils.IsUndefinedValue(p[LimitRef]) ? 2000 : Convert.ToInt32(p[LimitRef]);
						// With no page token, reads repeat until a batch returns null or fewer
						// than limit rows, and all rows are accumulated. For example, with limit
						// 2000 and batches of 2000, 2000 and 150, three calls return 4150 rows. A
						// batch of exactly limit rows always causes one more call. With a page
						// token, exactly one call is made, starting from that token.
						if (JavaScriptUtils.IsUndefinedValue(p[PageRef]))
						{
							ArrayList batch = new ArrayList();
							string next = string.Empty;
							object[] data2;

							do
							{
								data2 = m_resourceManager.GetData(fields, limit, ref next);
								if (data2 != null)
								{
									batch.AddRange(data2);
								}
							} while (data2 != null && data2.Length >= limit);

							// After the loop, p[PageRef] holds the token returned by the final
							// call. A caller can store it and resume reading from there later.
							p[PageRef] = next;
							data = batch.ToArray();
						}
						else
						{
							string next = Convert.ToString(p[PageRef]);
							data = m_resourceManager.GetData(fields, limit, ref next);
							p[PageRef] = next;
						}
					}

					// A null result becomes an empty script array rather than null, so scripts can
					// always read length.
					ArrayInstance target = Engine.Array.Construct();
					if (data != null)
					{
						target = Engine.Array.Construct(data);
					}

					return target;
				}
				catch (JavaScriptException)
				{
					// Script errors pass through unchanged. Any other exception is wrapped by
					// WrapException, so a script catch block receives an Error that carries the
					// .NET message.
					throw;
				}
				catch (Exception x)
				{
					throw WrapException(Engine, x);
				}
			}

			/// <summary>
			/// create, update, delete and upsert differ only in the action configuration used for
			/// BatchLimit and in the manager method they call. All four set parameters inside the
			/// lock before processing.
			/// </summary>
			[JSFunction(Name = "create")]
			public ArrayInstance Create(ArrayInstance batch, object p)
			{
				lock (m_resourceManager)
				{
					WelreRio.Rest.Configuration.Action action = m_resourceManager.Resource.Configuration.Create;
					m_resourceManager.SetParameters(GetParametersArray(p));

					return ProcessRest(m_resourceManager.Create, action, batch);
				}
			}

			[JSFunction(Name = "update")]
			public ArrayInstance Update(ArrayInstance batch, object p)
			{
				lock (m_resourceManager)
				{
					WelreRio.Rest.Configuration.Action action = m_resourceManager.Resource.Configuration.Update;
					m_resourceManager.SetParameters(GetParametersArray(p));

					return ProcessRest(m_resourceManager.Update, action, batch);
				}
			}

			[JSFunction(Name = "delete")]
			public ArrayInstance Delete(ArrayInstance batch, object p)
			{
				lock (m_resourceManager)
				{
					WelreRio.Rest.Configuration.Action action = m_resourceManager.Resource.Configuration.Delete;
					m_resourceManager.SetParameters(GetParametersArray(p));

					return ProcessRest(m_resourceManager.Delete, action, batch);
				}
			}

			[JSFunction(Name = "upsert")]
			public ArrayInstance Upsert(ArrayInstance batch, ArrayInstance p)
			{
				lock (m_resourceManager)
				{
					WelreRio.Rest.Configuration.Action action = m_resourceManager.Resource.Configuration.Upsert;
					m_resourceManager.SetParameters(GetParametersArray(p));

					return ProcessRest(m_resourceManager.Upsert, action, batch);
				}
			}

			[JSProperty(Name = "resource")]
			public ObjectInstance Resource
			{
				get { return m_resourceManager.Resource; }
			}

			/// <summary>
			/// Returns null unless the value is a script array. A string, a plain object or
			/// undefined therefore all mean no parameters, or no select list for getData. Each
			/// element is converted with Convert.ToString.
			/// </summary>
			private string[] GetParametersArray(object parameters)
			{
				if (JavaScriptUtils.IsUndefinedValue(parameters) || !(parameters is ArrayInstance))
				{
					return null;
				}

				ArrayList parametersValues = new ArrayList();
				foreach (object parameterValue in ((ArrayInstance) parameters).ElementValues)
				{
					parametersValues.Add(Convert.ToString(parameterValue));
				}

				return (string[]) parametersValues.ToArray(typeof(string));
			}

			/// <summary>
			/// A BatchLimit of 1, 0 or below sends the whole batch in one call. Otherwise the
			/// entities are sent in chunks. For example, 25 entities with BatchLimit 10 give calls
			/// of 10, 10 and 5, and the results are concatenated in that order. A failure in a
			/// later chunk throws after the earlier chunks have already been sent.
			/// </summary>
			private ArrayInstance ProcessRest(Action action, WelreRio.Rest.Configuration.Action actionConfigration, ArrayInstance batch)
			{
				try
				{
					ArrayInstance results = Engine.Array.Construct();

					ArrayList entityList = new ArrayList(new List<object>(batch.ElementValues));

					if (actionConfigration.BatchLimit <= 1)
					{
						var records = action(entityList.ToArray());
						AddResultItems(results, records);
						return results;
					}

					int totalItemsToProcess = entityList.Count;
					int i = 0;
					while (i < totalItemsToProcess)
					{
						int chunkSize = Math.Min(actionConfigration.BatchLimit, totalItemsToProcess - i);
						var chunk = entityList.GetRange(i, chunkSize).ToArray();
						var records = action(chunk);
						AddResultItems(results, records);
						i += chunkSize;
					}

					return results;
				}
				catch (JavaScriptException)
				{
					throw;
				}
				catch (Exception x)
				{
					throw WrapException(Engine, x);
				}
			}

			/// <summary>
			/// Converts each IStatus into a plain script object with result, ID, code and message
			/// entries, appended in the same order as the statuses.
			/// </summary>
			private void AddResultItems(ArrayInstance resultItems, IStatus[] results)
			{
				foreach (var r in results)
				{
					ObjectInstance item = Engine.Object.Construct();
					item[ResultItemResult] = r.Result;
					item[ResultItemID] = r.ID;
					item[ResultItemCode] = r.Code;
					item[ResultItemMessage] = r.Message;
					resultItems.Push(item);
				}
			}

			/// <summary>
			/// This private delegate shadows System.Action inside JsResourceManager. The first
			/// parameter of ProcessRest is this type, while the second refers to the configuration
			/// Action by its full name.
			/// </summary>
			private delegate IStatus[] Action(object[] chunk);
		}

		/// <summary>
		/// Script view of one resource configuration. Setting Configuration evaluates its
		/// Properties template and copies the result onto this object. GetFields builds a map from
		/// lower-case field id to JsField and caches it.
		/// </summary>
		public sealed class JsResource : ObjectInstance
		{
			private Connection m_connection;
			/// <summary>
			/// Field maps are cached per evaluated cache key, compared case-insensitively.
			/// Resources without a CacheKey always use the empty-string key, so their fields are
			/// built once for each JsResource.
			/// </summary>
			private Hashtable m_propertyCache = Utils.CreateCaseInsensitiveHashtable();

			public JsResource(Connection connection) : base(connection.Engine)
			{
				PopulateFunctions();
				m_connection = connection;
			}

			[JSFunction(Name = "getFields")]
			public ObjectInstance GetFields(object instancers, DtsConsole console = null)
			{
				Hashtable hData = new Hashtable
				{
					{Variables.Resource, this},
					{ParamsRef, instancers}
				};
				if (console != null)
				{
					hData[Variables.Console] = console;
				}

				// The key is evaluated outside the lock. Two callers whose templates give the same
				// text share one entry.
				string key = string.IsNullOrEmpty(Configuration.Fields?.CacheKey) ? string.Empty : m_connection.EvaluateTemplate<string>(Configuration.Fields.CacheKey, hData);
				lock (this)
				{
					// Check cache
					ObjectInstance target = (ObjectInstance) m_propertyCache[key];
					if (target != null)
					{
						return target;
					}

					// Fixed fields are loaded before extended ones. ProcessField skips any id that
					// is already present, so a fixed definition wins over an external field with
					// the same lower-cased id.
					target = m_connection.Engine.Object.Construct();

					// Load fields
					GetFixedFields(target);
					GetExtendedFields(target, hData);

					// Save cache
					m_propertyCache[key] = target;

					return target;
				}
			}

			public Resource Configuration
			{
				get { return (Resource) base[ConfigurationRef]; }

				// Stores the configuration as a hidden property, then evaluates the Properties
				// template with this resource as the resource variable. The name is always
				// overwritten with Configuration.Name. Every resulting property is copied onto
				// this object, so the template can also set keys such as the key field.
				set
				{
					SetNonEnumProperty(this, ConfigurationRef, value);
					ObjectInstance properties = m_connection.Engine.Object.Construct();
					if (!string.IsNullOrEmpty(Configuration.Properties))
					{
						Hashtable hData = new Hashtable
						{
							{Variables.Resource, this}
						};
						properties = m_connection.EvaluateTemplate<ObjectInstance>(Configuration.Properties, hData);
					}

					properties[NameRef] = Configuration.Name;
					foreach (var p in properties.Properties)
					{
						base[p.Key] = p.Value;
					}
				}
			}

			/// <summary>
			/// Only the first field marked as a key is recorded. GetFixedFields, ProcessSubFields
			/// and ProcessField assign this value only while it is still empty.
			/// </summary>
			public string KeyField
			{
				get { return Convert.ToString(base[KeyFieldRef]); }

				set { base[KeyFieldRef] = value; }
			}

			public ObjectInstance External
			{
				get { return (ObjectInstance) base[ExternalRef]; }
				set { base[ExternalRef] = value; }
			}

			/// <summary>
			/// A field name is required, and the id defaults to the name. ProcessSubFields runs
			/// before PropagateProperties on purpose. It writes the derived Composite, DataType and
			/// Length of a parent into its configuration, and PropagateProperties then copies those
			/// values onto the JsField.
			/// </summary>
			private void GetFixedFields(ObjectInstance target)
			{
				if (Configuration.Fields?.Field == null)
				{
					return;
				}

				foreach (Field settings in Configuration.Fields.Field)
				{
					JsField field = new JsField(Engine);

					Utils.Requires(!string.IsNullOrEmpty(settings.Name), "Field name is required");

					field.Name = settings.Name;
					field.Id = string.IsNullOrEmpty(settings.Id) ? field.Name : settings.Id;
					field.Configuration = settings;
					target[field.Id.ToLower()] = field;
					ProcessSubFields(field, target);
					PropagateProperties(settings, field);

					if (field.IsKey && string.IsNullOrEmpty(KeyField))
					{
						KeyField = field.Name;
					}
				}
			}

			/// <summary>
			/// Expands components recursively into the same container. Ids are dotted paths: a
			/// parent with id address and a component named City without an id becomes
			/// address.City, stored under address.city.
			/// </summary>
			private void ProcessSubFields(JsField parentField, ObjectInstance container)
			{
				if (parentField.Configuration.Component == null)
				{
					return;
				}

				int cnt = parentField.Configuration.Component.Length;
				for (int i = 0; i < cnt; i++)
				{
					var subField = parentField.Configuration.Component[i];

					JsField field = new JsField(Engine);
					field.Name = string.IsNullOrEmpty(subField.Name) ? "Unassigned" : subField.Name;
					field.Id = $"{parentField.Id}{Consts.FieldSep}{(string.IsNullOrEmpty(subField.Id) ? field.Name : subField.Id)}";
					field.Parent = parentField;
					field.External = parentField.External;
					// The parent's external object is indexed by component. If its component entry
					// is an array, component i takes element i; otherwise every component shares
					// the same entry.
					if (!JavaScriptUtils.IsUndefinedValue(parentField.External))
					{
						field.External = ((ObjectInstance) parentField.External)[ComponentRef];

						// Use index mapping
						if (field.External is ArrayInstance)
						{
							field.External = ((ArrayInstance) field.External)[i];
						}
					}

					// Starts from an empty Field. Applying subField first and the named template
					// second means that values from subField win, because ApplyTemplateField only
					// fills strings that are still null.
					field.Configuration = new Field();
					ApplyTemplateField(subField, field.Configuration);

					// apply component to field
					if (!string.IsNullOrEmpty(subField.Template))
					{
						DoTemplate(subField.Template, field);
					}

					// inherit parent field properties
					if (string.IsNullOrEmpty(field.Configuration.ReadOnly))
					{
						// A component that does not state ReadOnly inherits the value from its
						// parent.
						field.Configuration.ReadOnly = parentField.Configuration.ReadOnly;
					}

					container[field.Id.ToLower()] = field;
					ProcessSubFields(field, container);
					PropagateProperties(field.Configuration, field);
					if (field.IsKey && string.IsNullOrEmpty(KeyField))
					{
						KeyField = field.Name;
					}

					// Writes the resolved configuration back into the parent's component array.
					// PropagateElementaryTypeProperties and later readers then see the resolved
					// types and lengths instead of the raw definitions.
					parentField.Configuration.Component[i] = field.Configuration;
				}

				PropagateElementaryTypeProperties(parentField.Configuration);
			}

			/// <summary>
			/// Copies the string settings onto the typed properties. Enum.Parse throws on an
			/// unknown type name, and Convert.ToBoolean accepts only true or false in any letter
			/// case. DataType must be applied first, because the Length rule depends on the type.
			/// </summary>
			private void PropagateProperties(Field setting, JsField instance)
			{
				if (!string.IsNullOrEmpty(setting.DataType))
				{
					instance.DataType = (DataType) Enum.Parse(typeof(DataType), setting.DataType);
				}

				if (!string.IsNullOrEmpty(setting.Length))
				{
					// Length applies only to string types. Above 4000 the field becomes a
					// long-text type with length 0. For example, DT_WSTR with length 5000 becomes
					// DT_NTEXT, while length 4000 stays DT_WSTR.
					if (instance.DataType == DataType.DT_WSTR || instance.DataType == DataType.DT_STR)
					{
						int length = Convert.ToInt32(setting.Length);
						instance.Length = length;

						// Not supported SSIS type
						if (instance.Length > 4000)
						{
							instance.Length = 0;

							switch (instance.DataType)
							{
								case DataType.DT_STR:
									instance.DataType = DataType.DT_TEXT;
									break;
								case DataType.DT_WSTR:
									instance.DataType = DataType.DT_NTEXT;
									break;
							}
						}
					}
				}

				if (!string.IsNullOrEmpty(setting.Precision))
				{
					instance.Precision = Convert.ToInt32(setting.Precision);
				}

				if (!string.IsNullOrEmpty(setting.Scale))
				{
					instance.Scale = Convert.ToInt32(setting.Scale);
				}

				if (!string.IsNullOrEmpty(setting.IsKey))
				{
					instance.IsKey = Convert.ToBoolean(setting.IsKey);
				}

				if (!string.IsNullOrEmpty(setting.ReadOnly))
				{
					instance.ReadOnly = Convert.ToBoolean(setting.ReadOnly);
				}

				if (!string.IsNullOrEmpty(setting.Composite))
				{
					instance.Composite = Convert.ToBoolean(setting.Composite);
				}

				if (!string.IsNullOrEmpty(setting.IsArray))
				{
					instance.IsArray = Convert.ToBoolean(setting.IsArray);
				}

				// When AutoSelectForRead is not configured, it is true exactly when the field has
				// no Get URL.
				if (!string.IsNullOrEmpty(setting.AutoSelectForRead))
				{
					instance.AutoSelectForRead = Convert.ToBoolean(setting.AutoSelectForRead);
				}
				else
				{
					instance.AutoSelectForRead = string.IsNullOrEmpty(setting.Get?.Url);
				}
			}

			/// <summary>
			/// Derives an SSIS type for a composite parent once. The Composite flag marks the
			/// parent as done, and Convert.ToBoolean on a null string is false. Each component adds
			/// its name length plus its length, or MinFieldLength (35) when no length is given. An
			/// NTEXT component forces the total to 4001.
			/// </summary>
			private static void PropagateElementaryTypeProperties(Field component)
			{
				if (Convert.ToBoolean(component.Composite))
				{
					return;
				}

				component.Composite = Convert.ToString(true);

				// For example, a component City with length 50 and a component Zip without a
				// length give 4+50+3+35 = 92, so the parent becomes DT_WSTR with length 92. As an
				// array it becomes 920. A total of 4000 or more becomes DT_NTEXT with no length.
				int maxLength = 0;
				foreach (Field subField in component.Component)
				{
					if (subField.DataType == Convert.ToString(DataType.DT_NTEXT))
					{
						// type is DT_NTEXT
						maxLength = 4001;
						break;
					}

					if (maxLength > 4000)
					{
						break;
					}

					if (!string.IsNullOrEmpty(subField.Name))
					{
						maxLength += subField.Name.Length;
					}

					maxLength += string.IsNullOrEmpty(subField.Length) ? Consts.MinFieldLength : Convert.ToInt32(subField.Length);
				}

				if (Convert.ToBoolean(component.IsArray))
				{
					maxLength *= 10;
				}

				if (maxLength < 4000)
				{
					component.DataType = Convert.ToString(DataType.DT_WSTR);
					component.Length = maxLength.ToString();
				}
				else
				{
					component.DataType = Convert.ToString(DataType.DT_NTEXT);
					component.Length = null;
				}
			}

			/// <summary>
			/// Each External definition may fetch a list by URL, may replace it with the result of
			/// its List template, and then turns the elements into fields. The fetched response is
			/// stored as the item variable for templates that run later. Responses are cached by
			/// full URI for the length of this call.
			/// </summary>
			private void GetExtendedFields(ObjectInstance target, Hashtable data)
			{
				if (Configuration.Fields?.External == null)
				{
					return;
				}

				// GetService returns the connected RestClient, which is used here only to build
				// the cache keys. Extended fields therefore expect the connection to be open.
				var conn = (RestClient) m_connection.GetService();

				Hashtable resultsCache = Utils.CreateCaseInsensitiveHashtable();
				foreach (ExternalField externalField in Configuration.Fields.External)
				{
					ObjectInstance list = null;

					// Execute
					if (!string.IsNullOrEmpty(externalField.Url))
					{
						var request = m_connection.SetupRequest(externalField, data);
						if (!string.IsNullOrEmpty(request.Resource))
						{
							// The key is the complete built URI, including query parameters. Two
							// external definitions with the same URL and parameters share a single
							// response.
							var key = conn.BuildUri(request).ToString();
							list = (ObjectInstance) resultsCache[key];
							if (list == null)
							{
								// The request itself runs through a new ResourceManager for this
								// resource's name, not through the request built above, which
								// serves only as the key.
								list = ((ResourceManager) m_connection.GetResourceManager(this.Configuration.Name)).ExecuteRequest<ObjectInstance>(externalField, data);
								resultsCache[key] = list;
							}

							data[Variables.Item] = list;
						}
					}

					// Process
					if (!string.IsNullOrEmpty(externalField.List))
					{
						list = m_connection.EvaluateTemplate<ObjectInstance>(externalField.List, data);
					}

					// Convert
					if (list != null)
					{
						// The list must be a script array at this point.
						ArrayInstance fieldListLinq = (ArrayInstance) list;

						// Special case, no definition, iterate body properties
						if (externalField.Field == null)
						{
							// Without a Field definition, each element is read as a complete field
							// definition, including nested get, set and components, through
							// GetJsonField.
							int fieldCountLinq = (int) fieldListLinq.Length;
							for (int i = 0; i < fieldCountLinq; i++)
							{
								ObjectInstance field = (ObjectInstance) fieldListLinq[i];
								var externalItem = GetJsonField(field);
								ProcessField(externalItem, field, target);
							}
						}
						else
						{
							// With a definition, each element is mapped through the definition's
							// template expressions. The filtered array stays index-aligned with
							// the source, so element i of the filtered list comes from
							// fieldListLinq[i], and that source element becomes the new field's
							// External.
							ArrayInstance extenalListLinq = FilterExternalFields(externalField.Field, fieldListLinq);

							int extenalCountLinq = (int) extenalListLinq.Length;
							for (int i = 0; i < extenalCountLinq; i++)
							{
								ObjectInstance external = (ObjectInstance) extenalListLinq[i];
								var p = ProcessField(externalField.Field, external, target);
								if (p != null)
								{
									p.External = (ObjectInstance) fieldListLinq[i];
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Converts JSON object to field definition.
			/// </summary>
			private Field GetJsonField(ObjectInstance external)
			{
				// JS property names are case-sensitive, so keys must match the C# Field property
				// names exactly. Nested components are read recursively in array order.
				Field subField = new Field();
				ReadObjectProperties(external, subField);

				subField.Get = ReadObject<Get>((ObjectInstance) external[GetRef]);
				subField.Set = ReadObject<Set>((ObjectInstance) external[SetRef]);

				ArrayInstance components = (ArrayInstance) external[ComponentRef];
				if (components != null)
				{
					uint compCount = components.Length;
					Field[] comps = new Field[compCount];
					for (int j = 0; j < compCount; j++)
					{
						ObjectInstance comp = (ObjectInstance) components[j];
						comps[j] = GetJsonField(comp);
					}

					subField.Component = comps;
				}

				return subField;
			}

			/// <summary>
			/// Only string, enum and primitive properties are copied. Arrays and objects are
			/// handled by the callers. Whenever a value is present, a matching XxxSpecified flag is
			/// set to true, so CopyProperties later treats that value as explicitly given.
			/// </summary>
			private void ReadObjectProperties(ObjectInstance src, object dst)
			{
				var dstType = dst.GetType();

				foreach (PropertyInfo prop in dstType.GetProperties())
				{
					var val = src[prop.Name];
					if (!JavaScriptUtils.IsUndefinedValue(val))
					{
						if (prop.PropertyType == typeof(string))
						{
							prop.SetValue(dst, Convert.ToString(val), null);
						}
						else if (prop.PropertyType.IsEnum)
						{
							prop.SetValue(dst, Enum.Parse(prop.PropertyType, Convert.ToString(val)), null);
						}
						else if (prop.PropertyType.IsPrimitive)
						{
							prop.SetValue(dst, Convert.ChangeType(val, prop.PropertyType), null);
						}

						var specProp = dstType.GetProperty(prop.Name + "Specified");
						if (specProp != null)
						{
							specProp.SetValue(dst, true, null);
						}
					}
				}
			}

			/// <summary>
			/// A null source gives null, so an element without get or set leaves those members
			/// unset. Parameters are read element by element into RestParameter objects.
			/// </summary>
			private T ReadObject<T>(ObjectInstance src) where T : RestRequest, new()
			{
				if (src == null)
				{
					return null;
				}

				var dst = new T();
				ReadObjectProperties(src, dst);

				var paramsLinq = (ArrayInstance) src[ParametersRef];
				if (paramsLinq != null)
				{
					uint extCount = paramsLinq.Length;
					RestParameter[] prms = new RestParameter[extCount];
					for (int j = 0; j < extCount; j++)
					{
						RestParameter prm = new RestParameter();
						ReadObjectProperties((ObjectInstance) paramsLinq[j], prm);
						prms[j] = prm;
					}

					dst.Parameters = prms;
				}

				return dst;
			}

			/// <summary>
			/// The template is built from the definition's non-empty string properties, which are
			/// script expressions. One empty target object is created per list element.
			/// $API.executeTemplate fills the targets with each source visible under ExternalRef.
			/// An empty template leaves every target empty, and ProcessField then skips each one
			/// because it has no name.
			/// </summary>
			private ArrayInstance FilterExternalFields(Field config, ArrayInstance list)
			{
				ArrayInstance filtered = m_connection.Engine.Array.Construct();
				ObjectInstance template = m_connection.Engine.Object.Construct();

				// Prepare template
				foreach (PropertyInfo prop in config.GetType().GetProperties())
				{
					if (prop.PropertyType != typeof(string))
					{
						continue;
					}

					var value = (string) prop.GetValue(config, null);
					if (!string.IsNullOrEmpty(value))
					{
						template[prop.Name] = value;
					}
				}

				// Initialize target
				int count = (int) list.Length;
				for (int i = 0; i < count; i++)
				{
					filtered.Push(m_connection.Engine.Object.Construct());
				}

				m_connection.GetDataWithTemplate(filtered, list, ExternalRef, template, null, null);

				return filtered;
			}

			/// <summary>
			/// Returns null when the item has no name or its lower-cased id is already registered.
			/// Values come from three layers: the item's own matching string properties first, then
			/// the item's Template, then the external definition. Each later layer only fills
			/// strings that are still null.
			/// </summary>
			private JsField ProcessField(Field field, ObjectInstance item, ObjectInstance fields)
			{
				string name = Convert.ToString(item[NameField]);
				if (string.IsNullOrEmpty(name))
				{
					return null;
				}

				string id = Convert.ToString(item[IdField]);
				if (string.IsNullOrEmpty(id))
				{
					id = name;
				}

				// field already exists
				if (fields.HasProperty(id.ToLower()))
				{
					return null;
				}

				JsField instance = new JsField(Engine);
				instance.Id = id;
				instance.Name = name;
				instance.External = item;
				instance.Configuration = new Field();

				Type configType = instance.Configuration.GetType();
				foreach (PropertyNameAndValue prop in item.Properties)
				{
					PropertyInfo configProp = configType.GetProperty(prop.Key.ToString());
					if (configProp != null && configProp.PropertyType == typeof(string) && !JavaScriptUtils.IsUndefinedValue(prop.Value))
					{
						configProp.SetValue(instance.Configuration, Convert.ToString(prop.Value), null);
					}
				}

				if (!string.IsNullOrEmpty(instance.Configuration.Template))
				{
					DoTemplate(instance.Configuration.Template, instance);
				}

				// Apply definition
				Connection.ApplyTemplateField(field, instance.Configuration);

				// The field is registered before its components are processed, because the
				// component ids are built from the parent id. An exception from
				// PropagateProperties is rewrapped with the field name, so a bad type or number in
				// one field can be found.
				fields[instance.Id.ToLower()] = instance;
				ProcessSubFields(instance, fields);

				try
				{
					PropagateProperties(instance.Configuration, instance);
				}
				catch (Exception x)
				{
					throw new Exception(string.Format(ErrFieldMetaFormat_1P, instance.Name), x);
				}

				// When the definition does not state IsKey, a field is a key only if its name
				// matches the current KeyField, ignoring case.
				if (string.IsNullOrEmpty(field.IsKey))
				{
					instance.IsKey = instance.Name.Equals(KeyField, StringComparison.OrdinalIgnoreCase);
				}

				if (instance.IsKey && string.IsNullOrEmpty(KeyField))
				{
					KeyField = instance.Name;
				}

				return instance;
			}

			/// <summary>
			/// Looks up the named field template case-insensitively and throws ObjectNotFound when
			/// it is missing. Only gaps in the field's configuration are filled.
			/// </summary>
			private void DoTemplate(string templateID, JsField field)
			{
				Field template = m_connection.GetTemplateField(templateID);
				if (template == null)
				{
					throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, templateID));
				}

				ApplyTemplateField(template, field.Configuration);
			}
		}

		/// <summary>
		/// Host object for scripts. The engine constructor is used for the global `$invoker`. The
		/// prototype constructor is used when a script calls new Connection().
		/// </summary>
		public sealed class JsConnection : ObjectInstance
		{
			private Connection m_connection;
			private ObjectInstance m_jsUserConfig;
			private JsResourceManagerList m_jsResourceManList;
			/// <summary>
			/// The raw user configuration text seen last. The user getter rebuilds its cached
			/// object whenever the connection's text differs from this value.
			/// </summary>
			private string m_userConfiguration = string.Empty;

			public JsConnection(ScriptEngine engine, Connection connection) : base(engine)
			{
				m_connection = connection;
				PopulateFunctions();
			}

			public JsConnection(ObjectInstance prototype, Connection connection) : base(prototype)
			{
				m_connection = connection;
				PopulateFunctions();
			}

			/// <summary>
			/// Builds a request from p and executes it through the connection. A truthy raw flag
			/// makes the result a JsStream over the response stream instead of parsed content.
			/// </summary>
			[JSFunction(Name = "execute")]
			public object Execute(ObjectInstance p)
			{
				try
				{
					var restRequest = CreateRequest(p);
					object rawResult = p[RawRef];
					var raw = !JavaScriptUtils.IsUndefinedValue(rawResult) && Convert.ToBoolean(rawResult);
					return m_connection.ExecuteRequest<object>(restRequest, raw);
				}
				catch (JavaScriptException)
				{
					throw;
				}
				catch (Exception x)
				{
					throw WrapException(Engine, x);
				}
			}

			[JSFunction(Name = "connect")]
			public void Connect()
			{
				m_connection.Connect();
			}

			[JSFunction(Name = "close")]
			public void Close()
			{
				m_connection.Close();
			}

			/// <summary>
			/// codeType selects which operation the resources must support: 0 read, 1 create, 2
			/// update, 3 delete, 4 upsert. Any other value throws in GetResourceList, including
			/// negative numbers, which become large values after the uint cast.
			/// </summary>
			[JSFunction(Name = "getResources")]
			public ArrayInstance GetResources(int codeType)
			{
				ArrayConstructor con = Engine.Array;
				object[] list = m_connection.GetResourceList((uint) codeType);
				return con.Construct(list);
			}

			/// <summary>
			/// Evaluates in the engine of the wrapped connection. For a connection created by new
			/// Connection(), that is a separate engine created on first use, not the engine of the
			/// calling script.
			/// </summary>
			[JSFunction(Name = "runCode")]
			public object RunCode(string script)
			{
				return m_connection.Engine.Evaluate(script);
			}

			[JSProperty(Name = "wrapped")]
			public object Wrapped
			{
				get { return TypeUtilities.WrapClrValues(Engine, m_connection, false); }
			}

			[JSProperty(Name = "serverHost")]
			public string ServerHost
			{
				get { return m_connection.ServerHost; }
			}

			/// <summary>
			/// Parses the key/value list and drops empty values. The result is cached until the
			/// connection's UserConfiguration text changes.
			/// </summary>
			[JSProperty(Name = "user")]
			public ObjectInstance User
			{
				get
				{
					if (m_connection.UserConfiguration != m_userConfiguration)
					{
						m_jsUserConfig = null;
						m_userConfiguration = m_connection.UserConfiguration;
					}

					if (m_jsUserConfig != null)
					{
						return m_jsUserConfig;
					}

					ObjectInstance target = Engine.Object.Construct();
					foreach (DictionaryEntry entry in Utils.LoadSimpleKeyValueList(m_connection.UserConfiguration))
					{
						if (!string.IsNullOrEmpty(Convert.ToString(entry.Value)))
						{
							target[(string) entry.Key] = entry.Value;
						}
					}

					m_jsUserConfig = target;
					return m_jsUserConfig;
				}
			}

			/// <summary>
			/// Created once on first read and reused afterwards.
			/// </summary>
			[JSProperty(Name = "resourceManager")]
			public ObjectInstance ResourceManager
			{
				get
				{
					if (m_jsResourceManList != null)
					{
						return m_jsResourceManList;
					}

					m_jsResourceManList = new JsResourceManagerList(m_connection);
					return m_jsResourceManList;
				}
			}

			[JSProperty(Name = "token")]
			public ObjectInstance Token
			{
				get
				{
					// The token is filled only as a side effect of authentication during the test
					// request. Without a configured Test, or when the client has no authenticator
					// because Connect was never called, null is returned.
					if (m_connection.m_authenticatorToken == null)
					{
						// Execute pre-auth calls
						m_connection.SendTestRequest();
					}

					return m_connection.m_authenticatorToken;
				}
			}

			/// <summary>
			/// A resource is required. The method name must match a RestSharp Method name exactly,
			/// and GET is used when it is missing. Only enumerable, defined entries of the cookies,
			/// headers, query and params objects are added.
			/// </summary>
			private IRestRequest CreateRequest(ObjectInstance p)
			{
				// resource
				RestSharp.RestRequest restRequest = new RestSharp.RestRequest();
				Utils.Requires(!string.IsNullOrEmpty(restRequest.Resource = Convert.ToString(GetValue(p[ResourceRefName]))),
					"Resource expected in request object");

				string methodName = Convert.ToString(GetValue(p[MethodRef]));
				restRequest.Method = string.IsNullOrEmpty(methodName) ? Method.GET : (Method) Enum.Parse(typeof(Method), methodName);

				string body = Convert.ToString(GetValue(p[BodyRef]));

				ObjectInstance restCookies = p[CookiesRef] as ObjectInstance;
				ObjectInstance restHeaders = p[HeadersRef] as ObjectInstance;
				ObjectInstance restQueryParameters = p[QueryParamsRef] as ObjectInstance;
				ObjectInstance restParameters = p[ParamsRef] as ObjectInstance;
				ObjectInstance restFile = p[FileRef] as ObjectInstance;
				ArrayInstance restFiles = p[FilesRef] as ArrayInstance;

				// add cookies
				if (restCookies != null)
				{
					// Cookie, header and query values are converted to text with GetValueAsString.
					// Body params go through GetRestParameterValue instead, which keeps byte
					// arrays as binary.
					foreach (PropertyNameAndValue param in restCookies.Properties)
					{
						if (param.IsEnumerable && !JavaScriptUtils.IsUndefinedValue(param.Value))
						{
							restRequest.AddCookie(param.Key.ToString(), m_connection.GetValueAsString(param.Value));
						}
					}
				}

				// add http headers
				if (restHeaders != null)
				{
					foreach (PropertyNameAndValue param in restHeaders.Properties)
					{
						if (param.IsEnumerable && !JavaScriptUtils.IsUndefinedValue(param.Value))
						{
							restRequest.AddHeader(param.Key.ToString(), m_connection.GetValueAsString(param.Value));
						}
					}
				}

				// add query parameters
				if (restQueryParameters != null)
				{
					foreach (PropertyNameAndValue param in restQueryParameters.Properties)
					{
						if (param.IsEnumerable && !JavaScriptUtils.IsUndefinedValue(param.Value))
						{
							restRequest.AddParameter(param.Key.ToString(),
								m_connection.GetValueAsString(param.Value), ParameterType.QueryString);
						}
					}
				}

				// add body parameters
				if (restParameters != null)
				{
					foreach (PropertyNameAndValue param in restParameters.Properties)
					{
						if (param.IsEnumerable && !JavaScriptUtils.IsUndefinedValue(param.Value))
						{
							restRequest.AddParameter(param.Key.ToString(), Connection.GetRestParameterValue(Engine, param.Value));
						}
					}
				}

				// single file
				if (restFile != null)
				{
					// The value taken from ContentTypeRef is passed as the parameter name. For a
					// RequestBody parameter, RestSharp uses that name as the body's content type.
					// With a files array present, the content instead becomes an unnamed multipart
					// part, and string content is first encoded as UTF-8.
					object bodyContent = Connection.GetRestParameterValue(Engine, restFile[ContentRef]);
					Utils.Requires(bodyContent != null, "File content is expected");
					string filename = Convert.ToString(GetValue(restFile[ContentTypeRef]));
					Utils.Requires(!string.IsNullOrEmpty(filename), "Filename is expected");

					if (restFiles == null)
					{
						restRequest.AddParameter(filename, bodyContent, ParameterType.RequestBody);
					}
					else
					{
						if (bodyContent is string)
						{
							bodyContent = Encoding.UTF8.GetBytes((string) bodyContent);
						}

						restRequest.AddFile(string.Empty, (byte[]) bodyContent, string.Empty, filename);
					}
				}

				// multipart/form-data
				if (restFiles != null)
				{
					// Each file needs a name and byte[] content; a string content is rejected by
					// the cast. The original name defaults to the name, and the MIME type defaults
					// to application/octet-stream.
					foreach (ObjectInstance param in restFiles.ElementValues)
					{
						string name = Convert.ToString(GetValue(param[NameRef]));
						Utils.Requires(!string.IsNullOrEmpty(name), "Filename is expected");
						byte[] content = Connection.GetRestParameterValue(Engine, param[ContentRef]) as byte[];
						Utils.Requires(content != null, "(Binary) File content is expected");
						string originalName = Convert.ToString(GetValue(param[OriginalNameRef]));
						if (string.IsNullOrEmpty(originalName))
						{
							originalName = name;
						}

						string mimeType = Convert.ToString(GetValue(param[ContentTypeRef]));
						if (string.IsNullOrEmpty(mimeType))
						{
							mimeType = "application/octet-stream";
						}

						restRequest.AddFile(name, content, originalName, mimeType);
					}
				}

				// body
				if (!string.IsNullOrEmpty(body))
				{
					restRequest.AddParameter(BodyParameterName, body, ParameterType.HttpHeader);
				}

				return restRequest;
			}

			/// <summary>
			/// Maps undefined to null, so Convert.ToString gives an empty string and the emptiness
			/// checks above work for missing members.
			/// </summary>
			private object GetValue(object foo = null)
			{
				if (!JavaScriptUtils.IsUndefinedValue(foo))
				{
					return foo;
				}

				return null;
			}

			/// <summary>
			/// Converts a RestSharp request into the same shape CreateRequest accepts, so
			/// authentication templates can inspect it. Null-valued parameters are skipped, and
			/// that includes the no-authenticate marker. When two parameters share a name and type,
			/// the last one wins.
			/// </summary>
			internal static ObjectInstance GetJsRequest(ScriptEngine engine, IRestRequest rest)
			{
				ObjectInstance cRequest = engine.Object.Construct();
				cRequest[ResourceRefName] = rest.Resource;
				cRequest[MethodRef] = Convert.ToString(rest.Method);
				foreach (var parameter in rest.Parameters)
				{
					// Value can be null.
					if (parameter.Value == null)
					{
						continue;
					}

					// A RequestBody parameter becomes the file object, with its name, which is the
					// content type, under ContentTypeRef. Any type other than the four mapped
					// ones, such as a URL segment, throws.
					if (parameter.Type == ParameterType.RequestBody)
					{
						ObjectInstance rfile = engine.Object.Construct();
						rfile[ContentTypeRef] = parameter.Name;
						rfile[ContentRef] = TypeUtilities.WrapClrValues(engine, parameter.Value, false);
						cRequest[FileRef] = rfile;
					}
					else
					{
						string sType = string.Empty;
						switch (parameter.Type)
						{
							case ParameterType.Cookie:
								sType = CookiesRef;
								break;
							case ParameterType.GetOrPost:
								sType = ParamsRef;
								break;
							case ParameterType.HttpHeader:
								sType = HeadersRef;
								break;
							case ParameterType.QueryString:
								sType = QueryParamsRef;
								break;
							default:
								throw new Exception(string.Format(Res.Common.UnhandledType_1P, parameter.Type));
						}

						ObjectInstance a = cRequest[sType] as ObjectInstance;

						if (a == null)
						{
							cRequest[sType] = a = engine.Object.Construct();
						}

						a[parameter.Name] = Convert.ToString(parameter.Value);
					}
				}

				return cRequest;
			}
		}

		/// <summary>
		/// Backs new Connection() in scripts. Each call creates an independent Connection with file
		/// watching enabled and its own settings, token and, when first needed, its own engine.
		/// </summary>
		public sealed class JsConnectionConstructor : ClrFunction
		{
			public JsConnectionConstructor(ScriptEngine engine) :
				base(engine.Function.InstancePrototype, "Connection", engine.Function.InstancePrototype)
			{
			}

			[JSConstructorFunction]
			public JsConnection Construct()
			{
				return new JsConnection(InstancePrototype, new Connection(true));
			}
		}

		/// <summary>
		/// Resolves any property that is not defined on it to a JsResourceManager for that resource
		/// name. Nothing is cached, so every access creates a new ResourceManager. The lock in
		/// JsResourceManager therefore serializes only calls made through one returned object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public sealed class JsResourceManagerList : ObjectInstance
		{
			private Connection _connection;

			public JsResourceManagerList(Connection connection) : base(connection.Engine)
			{
				PopulateFunctions();
				_connection = connection;
			}

			protected override object GetMissingPropertyValue(object propertyName)
			{
				try
				{
					return new JsResourceManager(_connection.Engine, (ResourceManager) _connection.GetResourceManager(propertyName.ToString()));
				}
				catch (JavaScriptException)
				{
					throw;
				}
				catch (Exception x)
				{
					throw WrapException(Engine, x);
				}
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The original exception is kept as the inner exception, so .NET diagnostics survive the
		/// trip through script code.
		/// </summary>
		public static JavaScriptException WrapException(ScriptEngine engine, Exception x)
		{
			return new JavaScriptException(engine, ErrorType.Error, x.Message, x);
		}

		/// <summary>
		/// Order matters. The global functions are registered before the core scripts run, so those
		/// scripts can call them while loading. The scripts then run in a fixed order. Host objects
		/// are registered last, so they are visible to configuration modules, which the Engine
		/// property runs afterwards.
		/// </summary>
		private ScriptEngine CreateEngine()
		{
			ScriptEngine engine = new ScriptEngine();
			engine.EnableExposedClrTypes = true;
			engine.SetGlobalFunction("$log", new Action<object>((a) => { InfoBox.InformationBox.Show(GetValueAsString(a), ProductTitle, InfoBox.InformationBoxIcon.Information); }));
			engine.SetGlobalFunction("$console",
				new Action<object>((a) => { LogEvent("Logging for development", GetValueAsString(a)); }));

			string jsPath = Path.Combine(Utils.GetInstallFolder(), Consts.JsFolder);

			// The extension is appended when missing, and the file is resolved inside the install
			// JS folder. The lambda uses the Engine property, which refers to this engine once
			// creation has finished.
			engine.SetGlobalFunction("loadModule", new Action<string>((a) =>
			{
				if (!a.EndsWith(ModuleExtension))
				{
					a += ModuleExtension;
				}

				Engine.ExecuteFile(Path.Combine(jsPath, a));
			}));

			// The wrapper type is looked up by its assembly-qualified name, built from the loaded
			// Jurassic assembly. Its public static FromCache method must exist, otherwise engine
			// creation fails.
			Type engineType = Type.GetType(ClrTypeWrapperPrefix + typeof(ScriptEngine).Assembly.FullName);
			Utils.Requires(engineType != null, "Fail to load Jurassic assembly");
			MethodInfo engineTypeFromCache = engineType.GetMethod("FromCache", BindingFlags.Static | BindingFlags.Public);
			Utils.Requires(engineTypeFromCache != null, "FromCache");
			// A type name is resolved with Type.GetType first and then by searching the types
			// known to Utils. An unknown name throws a script error.
			engine.SetGlobalFunction("$GetJavaScriptType", new Func<string, ObjectInstance>((type) =>
			{
				var result = Type.GetType(type) ?? Utils.GetTypes(type).FirstOrDefault();
				if (result == null)
				{
					throw WrapException(engine, new Exception(string.Format(Res.Common.ObjectNotFound_1P, type)));
				}

				return (ObjectInstance) engineTypeFromCache.Invoke(null, new object[] {engine, result});
			}));

			// Give script access to assembly without knowing version.
			engine.SetGlobalFunction("$GetDataTypeInterface", new Func<object, object>((instance) => { return InterfaceFactory.GetInterface(instance as ObjectInstance); }));

			// Core scripts
			engine.ExecuteFile(Path.Combine(jsPath, "Core.js"));
			engine.ExecuteFile(Path.Combine(jsPath, "PipelineManager.js"));
			engine.ExecuteFile(Path.Combine(jsPath, "API.js"));
			engine.ExecuteFile(Path.Combine(jsPath, "GraphQL.Core.js"));

			// Host objects
			engine.SetGlobalValue("$invoker", new JsConnection(engine, this));
			engine.SetGlobalValue(DataTypeField, typeof(DataType));
			engine.SetGlobalValue("Connection", new JsConnectionConstructor(engine));
			engine.SetGlobalValue("HttpUtility", typeof(HttpUtility));
			return engine;
		}

		/// <summary>
		/// Renames are handled like changes. OnChanged ignores every path except the configured
		/// file.
		/// </summary>
		private void OnRenamed(object sender, RenamedEventArgs e)
		{
			OnChanged(sender, e);
		}

		/// <summary>
		/// Plain holder for listing entries. FLEE filter expressions in GetListing are compiled
		/// against this type and evaluated with each entry as owner.
		/// </summary>
		private sealed class FileInfo : IFileInfo
		{
			private string m_name;
			private long m_size;
			private DateTime m_modifiedTime;
			private bool m_isDirectory;
			private DateTime m_createdTime;
			private string m_hash;

			public FileInfo()
			{
			}

			public string Name => GetName();

			public string FullName
			{
				get { return m_name; }
				set { m_name = value; }
			}

			/// <summary>
			/// Returns the last path segment and keeps the trailing slash of a directory. For
			/// example, root/dir/ gives dir/, root/a.txt gives a.txt, and a name without a slash is
			/// returned whole.
			/// </summary>
			private string GetName()
			{
				int k = m_name.LastIndexOf(Path.AltDirectorySeparatorChar);
				if (m_name.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				{
					k = m_name.TrimEnd(Path.AltDirectorySeparatorChar).LastIndexOf(Path.AltDirectorySeparatorChar);
				}

				return m_name.Substring(k + 1);
			}

			public long Size
			{
				get { return m_size; }
				set { m_size = value; }
			}

			public DateTime ModifiedTime
			{
				get { return m_modifiedTime; }
				set { m_modifiedTime = value; }
			}

			public bool IsDirectory
			{
				get { return m_isDirectory; }
				set { m_isDirectory = value; }
			}

			public DateTime CreatedTime
			{
				get { return m_createdTime; }
				set { m_createdTime = value; }
			}

			public string Hash
			{
				get { return m_hash; }
				set { m_hash = value; }
			}
		}

		#endregion

		#region Constants

		/// <summary>
		/// Shared literals. DefaultServerTimeout is in seconds and is multiplied by 1000 when the
		/// client is built. FieldSep joins parent and component ids. ErrorTemplate_2P formats each
		/// code and message pair in GetErrorMessage.
		/// </summary>
		public static class Consts
		{
			public const int DefaultServerTimeout = 100; // 100 seconds
			public const int DefaultRequestsPerMinute = 0; // No limit
			public const int DefaultProxyPort = 0;
			public const int DefaultStringColumnLen = 250;
			public const int DefaultCodePage = 1252;

			// Retry
			public const int DefaultRetryPause = 30; // 30 seconds

			public const string IteratorNotUsed = "_NOT_USED_";

			public const string ComboSeparator = "=";
			public const string FieldSep = ".";
			public const string ParamValueSep = ", ";
			public const string EmptyKey = "{}";
			public const string ConfigurationFolder = "REST";
			public const string JsFolder = "JS";
			public const string JsonContent = "application/json";

			public const string FileExtension = "rcm";
			public const string ErrorTemplate_2P = "Code: {0}, Message: {1}";
			/// <summary>
			/// The length assumed for a component without a Length when
			/// PropagateElementaryTypeProperties sizes a composite parent.
			/// </summary>
			public const int MinFieldLength = 35;

			// Hidden
			public const string HeadersResult = "@@@headers@@@";

			public const string DefaultNamespace = @"http://www.rest-schema.example/schema/rcm-config-1.0.xsd";

			/// <summary>
			/// Wraps a single Resource snippet into a minimal ConnectionManager document, so
			/// GetExtendedResource can validate it against the schema and deserialize it.
			/// </summary>
			public const string ResourceWrapConfigration_1P =
				@"<ConnectionManager Name="""" RuntimeVersion="""" xmlns=""http://www.rest-schema.example/schema/rcm-config-1.0.xsd""><Service EndPoint="""" /><Resources>{0}</Resources></ConnectionManager>";

			public const string InitialExtendMetadata_1P = "<Resource Name=\"Extended\" Template=\"{0}\">\n</Resource>";

			/// <summary>
			/// HeadersResult and RawResult are hidden, non-enumerable keys. ExecuteRequest attaches
			/// the response headers and the raw bytes to result objects under them.
			/// </summary>
			public const string RawResult = "@@@raw@@@";

			// Tokens
			public const string ParamNoAuthenticate = "DO_NOT_AUTHENTICATE";

			/// <summary>
			/// The marker Authenticator looks for is ParamNoAuthenticate; this is a separate
			/// constant.
			/// </summary>
			public const string ParamExpectStatusCode = "EXPECTED_HTTP_STATUS";

			public const string ConfigItem = "Configuration";

			public const string AccessTokenItem = "Access";

			public const string RefreshTokenItem = "Refresh";
			public const string ExpirationItem = "Expiration";

			public const string ConnectionRef = "connection";
			public const string ResponseRef = "response";
			public const string TokenRef = "token";
			public const string ExternalRef = "external";
			public const string ResourceRef = "resource";
			public const string ParametersRef = "parameters";
			public const string ItemRef = "item";
			public const string DataRef = "item, valueParent, value, resource, field, parameters";
			public const string IteratorRef = "iterator";
			public const string BatchRef = "batch";

			public const string ValueRef = "value";

			// Rest API
			public const string FromStreamRef = "fromStream";
			public const string ToPathRef = "toPath";
			public const string PathRef = "path";
			public const string TimeRef = "time";
			public const string OldPathRef = "oldPath";
			public const string NewPathRef = "newPath";

			// GraphQL API
			public const string RequestRef = "request";
			public const string FieldRef = "field";
			public const string FieldsRef = "fields";
			public const string ValueParentRef = "valueParent";

			public const string OptionsRef = "options";

			public const string ConsoleRef = "console";

			public const string TokenStoreFile = "File";
			public const string TokenStoreDatabase = "Database";

			public const string CertThumbprintSep = ",";

			public const string CarriageReturnReplacement = "&#13;";
		}

		#endregion
	}
}
