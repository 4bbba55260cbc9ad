/*
 * Hosts a user-written SSIS script transform. ScriptComponentHostPlus extends the stock script
 * host, reaches the base's private members by reflection, and forwards design-time events
 * (property creation, path attach and detach, metadata reinitialization, validation) to a user
 * component derived from ScriptComponentPlus. A component may name an XML file in its ScriptLink
 * property: AcquireConnections loads that file once into the component's custom properties, and
 * while the link is set, output and column edits and upgrades are refused. Values stored in the
 * ScriptInit property, or else DefaultValue attributes, are pushed onto the user component's
 * properties each time it is bound to the host. ScriptConsoleOutput formats script console
 * messages with indentation and per-message counters for subclasses to emit.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Collections;
using System.Runtime.InteropServices;
using System.Reflection;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
#endregion

namespace WelreRio.SqlServer.SSIS
{
	[
		DtsPipelineComponent(
			ComponentType = Microsoft.SqlServer.Dts.Pipeline.ComponentType.Transform,
			IconResource = "ScriptComponentPlus.Icon.ico",
			UITypeName = "WelreRio.SqlServer.SSIS.ScriptComponentUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
			CurrentVersion = 9,
			LocalizationType = typeof(ScriptComponentHostPlus))
	]
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ScriptComponentHostPlus : ScriptComponentHost, IVSTAScriptComponentUI
	{
		#region Constructor
		/// <summary>
		/// Runs once per AppDomain before the first use of the type. It reads the public static
		/// NonSupportedVersion dictionary from the base ScriptComponentHost by reflection and
		/// writes over the entries for the listed keys. The change is made to the shared dictionary
		/// itself, so every host instance in the process sees it.
		/// </summary>
		static ScriptComponentHostPlus()
		{
			// Not sure what else we can do here to overcome the error.
			Dictionary<string, string> nonSupportedVersion 
				= (Dictionary<string, string>)Type.GetType("Microsoft.SqlServer.Dts.Pipeline.ScriptComponentHost, " + typeof(Microsoft.SqlServer.Dts.Pipeline.ScriptComponentHost).Assembly.FullName)
				.InvokeMember("NonSupportedVersion", BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField, null, null, new object[] {});
			nonSupportedVersion["11.0"] = "SQL Server 2012 (or below)";
			nonSupportedVersion["12.0"] = "SQL Server 2012 (or below)";
			nonSupportedVersion["13.0"] = "SQL Server 2012 (or below)";
			nonSupportedVersion["14.0"] = "SQL Server 2012 (or below)";
			nonSupportedVersion["100.0"] = "SQL Server 2012 (or below)";
			nonSupportedVersion["110.0"] = "SQL Server 2012 (or below)";
			nonSupportedVersion["120.0"] = "SQL Server 2012 (or below)";
			nonSupportedVersion["130.0"] = "SQL Server 2012 (or below)";
			nonSupportedVersion["140.0"] = "SQL Server 2012 (or below)";
		}
		#endregion

		#region Fields
		/// <summary>
		/// Helper bound to this host; it reads, hides and formats custom properties and supplies
		/// output column names.
		/// </summary>
		private ComponentHelper _componentHelper;
		/// <summary>
		/// Guards against re-entry while the user component runs its ProvideComponentProperties;
		/// while it is set, a nested call into the host creates the standard properties.
		/// </summary>
		private bool _providingProperties;
		/// <summary>
		/// Set after the linked XML has been loaded, so a later AcquireConnections on the same
		/// instance does not reload it.
		/// </summary>
		private bool _scriptLoaded;
		#endregion

		#region Constructor
		public ScriptComponentHostPlus()
		{
			_componentHelper = new ComponentHelper(this);
		}
		#endregion

		#region Runtime
		public override void Initialize()
		{
			base.Initialize(); // Make minimal initilization for maximum design time performance.
		}

		public override void AcquireConnections(object transaction)
		{
			string link = ScriptLink;

			// Loading happens before the base call, so the base acquires connections with the
			// script properties that came from the linked file.
			if (!_scriptLoaded && !string.IsNullOrEmpty(link))
			{
				XmlDocument document = new XmlDocument();
				document.Load(link);
				LoadScript(document.DocumentElement);
				_scriptLoaded = true;
			}

			base.AcquireConnections(transaction);

			// The user component's properties are applied only after the base call. If there is no
			// user component, nothing is bound.
			if (UserComponent != null)
			{
				UserComponent.HostComponent = this;

				// VSTA does not work with SSIS that well and some of the
				// properties are not initialized at ScriptExecutionContext
				// constructor. Instead we initialize them here.
				InitializeProps();
			}
		}
		#endregion

		#region Design Time
		/// <summary>
		/// Delegates to the user component unless a nested call is already under way. The else
		/// branch creates the standard script properties plus ScriptLink and ScriptInit, and hides
		/// HostLocale and ScriptLink from the property grid.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			// A nested call made while the user method runs takes the else branch instead of
			// calling the user component again.
			if (UserComponent != null && !_providingProperties)
			{
				// Meaning that user did not override the method.
				_providingProperties = true;
				UserComponent.ProvideComponentProperties();
				// ScriptLink is created only in the else branch, so if it is absent after the user
				// method has run, that branch never ran and the standard properties are missing.
				_providingProperties = false;

				// Indicating that user called base implementation.
				if (_componentHelper.GetProperty("ScriptLink") == null)
					throw new Exception(Res.ScriptComponentPlus.FailedScriptComponentBaseProps);
			}
			else
			{
				base.ProvideComponentProperties();

				// ScriptLink starts as an empty string, which every linked-component check treats
				// as not linked.
				base.ComponentMetaData.CustomPropertyCollection.New(Consts.ScriptLink, Res.ScriptComponentPlus.LinkDescription, string.Empty,
					DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).UITypeEditor = Consts.FilenameEditor;

				// Creates ScriptInit here only if it does not exist yet.
				InitScriptProperty();

				_componentHelper.GetProperty("HostLocale").Hide();
				_componentHelper.GetProperty("ScriptLink").Hide();
			}
		}

		/// <summary>
		/// Each output and column edit below calls DenyPropertyChanges first, so for a linked
		/// component the base method is never reached.
		/// </summary>
		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			DenyPropertyChanges();
			return base.InsertOutput(insertPlacement, outputID);
		}

		public override void DeleteOutput(int outputID)
		{
			DenyPropertyChanges();
			base.DeleteOutput(outputID);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			DenyPropertyChanges();
			// The requested name goes through the helper before the base inserts the column.
			return base.InsertOutputColumnAt(outputID, outputColumnIndex, _componentHelper.GetOutputColumnName(outputID, name), description);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			DenyPropertyChanges();
			base.DeleteOutputColumn(outputID, outputColumnID);
		}

		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
		{
			DenyPropertyChanges();
			base.SetOutputColumnDataTypeProperties(outputID, outputColumnID, dataType, length, precision, scale, codePage);
		}

		/// <summary>
		/// Order matters in the handlers below: the base updates its metadata first, then
		/// InitMetaProperties makes sure a user component exists and is bound, and only then is the
		/// event forwarded to it.
		/// </summary>
		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);
			InitMetaProperties();

			if (UserComponent != null)
				UserComponent.OnInputPathAttached(inputID);
		}
		public override void OnInputPathDetached(int inputID)
		{
			base.OnInputPathDetached(inputID);
			InitMetaProperties();

			if (UserComponent != null)
				UserComponent.OnInputPathDetached(inputID);
		}
		public override void OnOutputPathAttached(int outputID)
		{
			base.OnOutputPathAttached(outputID);
			InitMetaProperties();

			if (UserComponent != null)
				UserComponent.OnOutputPathAttached(outputID);
		}

		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();
			InitMetaProperties();

			if (UserComponent != null)
				UserComponent.ReinitializeMetaData();
		}

		public override DTSValidationStatus Validate()
		{
			// Runs before any validation, so if it throws, neither the base nor the user
			// validation runs.
			_componentHelper.VerifyLicensed();

			DTSValidationStatus result = base.Validate();

			// The user's Validate is consulted only when the base result is valid, and its result
			// then replaces the base result. It can therefore mark a valid component invalid, but
			// it cannot make an invalid one valid.
			if (result == DTSValidationStatus.VS_ISVALID)
			{
				InitMetaProperties();
				if (UserComponent != null)
					result = UserComponent.Validate();
			}

			return result;
		}
		#endregion

		#region Upgrade
		/// <summary>
		/// A linked component throws here before the base upgrade touches its metadata.
		/// </summary>
		public override void PerformUpgrade(int pipelineVersion)
		{
			// Cannot edit linked components.
			if (!string.IsNullOrEmpty(ScriptLink))
				throw new Exception("Cannot edit linked component.");

			base.PerformUpgrade(pipelineVersion);
		}
		#endregion

		#region Internal Properties
		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.ScriptComponentPlus.Description; }
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.ScriptComponentPlus.DisplayName; }
		}

		internal ScriptComponentPlus UserComponent
		{
			get
			{
				ScriptComponentPlus component = null;
				// Reads the base class's non-public m_instance member. Any reflection failure, or
				// an instance that is not a ScriptComponentPlus, yields null instead of an
				// exception.
				try { component = GetType().BaseType
						.InvokeMember("m_instance", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty, null, this, new object[0])
						as ScriptComponentPlus; }
				catch (Exception) { }
				return component;
			}
		}

		/// <summary>
		/// Returns an empty string when the property is absent.
		/// </summary>
		internal string ScriptLink
		{
			get { return _componentHelper.GetPropertyAsString(Consts.ScriptLink, string.Empty); }
			set { SetComponentProperty(Consts.ScriptLink, value); }
		}

		internal Hashtable ScriptInit
		{
			// InitScriptProperty creates the property if it is missing, so the getter never fails
			// for lack of it. The stored string is deserialized into a Hashtable keyed by property
			// name.
			get { return ScriptUtils.DeserializeScriptParameters(InitScriptProperty().Value.ToString()); }
			set { SetComponentProperty(Consts.ScriptInit, ScriptUtils.SerializeScriptParameters(value)); }
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Builds a throwaway ScriptTask, lets its non-public LoadFromXML read the element into an
		/// in-memory collection, and then copies matching attributes onto the component's own
		/// properties. Properties found only in the XML are ignored.
		/// </summary>
		internal void LoadScript(XmlElement scriptElement)
		{
			IDTSCustomPropertyCollection100 properties = base.ComponentMetaData.CustomPropertyCollection;

			// Remove checksum.
			RemoveMetadataChecksum(properties);

			// Create the Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask type instance.
			Type type = Utils.GetSsisType("Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask");
			// Uses the public constructor taking an object model and a bool, passing null and
			// false.
			object scriptTask = type.GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, new Type[] { typeof(IDTSObjectModel100), typeof(bool) }, null)
				.Invoke(new object[] { null, false });

			// Create a temporary container where we can load the project from XML.
			// This will notify us when component properties are added from XML.
			CustomProperties tempPropertyCollection = new CustomProperties();

			// Load, Decompress and Decrypt.
			object[] param = null;
			// For script task assemblies with a major version above 11, LoadFromXML takes a third
			// argument, which is passed as null.
			if (type.Assembly.GetName().Version.Major > 11)
			{
				string iv = null; // Forbidden.
				param = new object[] { scriptElement, tempPropertyCollection, iv };
			}
			else
				param = new object[] { scriptElement, tempPropertyCollection };
			type.InvokeMember("LoadFromXML", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, scriptTask, param);

			// Apply settings from XML if any.
			foreach (IDTSCustomProperty100 property in properties)
			{
				// The match is by exact name. Each attribute is overwritten, including Value, so
				// the XML wins over whatever the component held.
				IDTSCustomProperty100 templateProperty = tempPropertyCollection[property.Name];
				if (templateProperty != null)
				{
					// No duplicate named/type properties possible in Pipeline component.
					property.Description = templateProperty.Description;
					property.EncryptionRequired = templateProperty.EncryptionRequired;
					property.ExpressionType = templateProperty.ExpressionType;
					property.State = templateProperty.State;
					property.TypeConverter = templateProperty.TypeConverter;
					property.UITypeEditor = templateProperty.UITypeEditor;
					property.Value = templateProperty.Value;
				}
			}

			// Which script task have we just loaded, but more importantly which project is it.
			IDTSCustomProperty100 loadedName = properties.FindByName("ScriptTaskLoadedName");
			// RemoveMetadataChecksum dropped this property at the start, so it is normally
			// re-created here. It is then stamped with this host's assembly-qualified type name.
			if (loadedName == null)
			{
				loadedName = properties.New();
				loadedName.Name = "ScriptTaskLoadedName";
			}
			loadedName.Value = typeof(ScriptComponentHostPlus).AssemblyQualifiedName;
		}

		/// <summary>
		/// Calls a non-public static method of the base host. Unlike UserComponent, reflection
		/// failures here are not caught.
		/// </summary>
		internal static string GetSqlPath()
		{
			return (string)typeof(Microsoft.SqlServer.Dts.Pipeline.ScriptComponentHost)
				.InvokeMember("GetSqlPath", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.InvokeMethod, null, null, new object[0]);
		}

		/// <summary>
		/// Invokes the base's non-public IsProjectEmpty on this instance. Exceptions propagate.
		/// </summary>
		internal bool IsProjectEmpty()
		{
			return (bool)GetType().BaseType
				.InvokeMember("IsProjectEmpty", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, this, new object[0]);
		}
		#endregion

		#region Utility
		/// <summary>
		/// For each property of the user component, the value starts from its DefaultValue
		/// attribute, if any, and is overridden by a ScriptInit entry with the same name. The value
		/// is then converted to the property's type. For example, a property Timeout with
		/// [DefaultValue(30)] and ScriptInit entry Timeout="60" receives the converted "60". A
		/// property with no default and no entry converts null, and a null result leaves the
		/// property untouched.
		/// </summary>
		private void InitializeProps()
		{
			Hashtable vars = ScriptInit;
			ScriptComponent component = UserComponent;

			// Passing true skips any custom type descriptor, so the component's declared
			// properties are listed.
			foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(component, true))
			{
				// First check if script component uses the DefaultValueAttribute
				object value = null;
				DefaultValueAttribute attr = (DefaultValueAttribute)pd.Attributes[typeof(DefaultValueAttribute)];
				if (attr != null)
					value = attr.Value;
				// Then, check if the user overrides the default value.
				if (vars.Contains(pd.Name))
					value = vars[pd.Name];
				// Convert.
				value = Utils.GetTypedPropertyValue(pd, value);
				if (value != null)
					pd.SetValue(component, value);
			}
		}

		/// <summary>
		/// Reports the error through ErrorSupport and then throws a pipeline HRESULT exception, so
		/// the calling designer operation fails.
		/// </summary>
		private void DenyPropertyChanges()
		{
			if (!string.IsNullOrEmpty(ScriptLink))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.ScriptComponentPlus.FailedModifyLinkedComponent });
				throw new PipelineComponentHResultException(-1071611887);
			}
		}

		/// <summary>
		/// Makes sure the base has created the user component and that the component has metadata.
		/// It is called from every design-time event before that event is forwarded.
		/// </summary>
		private void InitMetaProperties()
		{
			Type type = GetType().BaseType;

			if (UserComponent == null)
			{
				// Create user component if it is not created yet.
				try 
				{
					// If metadata initialization throws, the instance is fetched with GetInstance
					// and stored into m_instance directly, so UserComponent can still return it
					// afterwards.
					type.InvokeMember("InitializeMetadata", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, this, new object[0]);
				}
				catch 
				{
					// Since we don't run init if we have an exception.
					// If we have an exception, we can check this for a null.
					// Causes the user component to try re-loading.
					ScriptComponent userComponent = (ScriptComponent)type.InvokeMember("GetInstance", 
						BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, this, new object[0]);
					
					// We need to assign the instance to the base class's m_instance field.
					GetType().BaseType.InvokeMember("m_instance", 
						BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, this, new object[] { userComponent });
				}
			}

			// ComponentMetaData null after package upgraded to current version.
			// base.Initialize() is assigning null to ComponentMetaData.
			if (UserComponent != null && UserComponent.ComponentMetaData == null)
			{
				type.InvokeMember("InitializeMetadata", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, this, new object[0]);
				UserComponent.HostComponent = this;
				InitializeProps();
			}
		}

		/// <summary>
		/// Returns the ScriptInit property. Any exception from the lookup, such as a missing name,
		/// leads to creating the property with an empty value, persisted as CDATA.
		/// </summary>
		private IDTSCustomProperty100 InitScriptProperty()
		{
			IDTSCustomProperty100 prop;
			try
			{
				prop = ComponentMetaData.CustomPropertyCollection[Consts.ScriptInit];
			}
			catch
			{
				prop = base.ComponentMetaData.CustomPropertyCollection.New(Consts.ScriptInit, Res.ScriptComponentPlus.InitDescription, string.Empty,
					DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
				prop.State = DTSPersistState.PS_PERSISTASCDATA;
			}
			return prop;
		}

		/// <summary>
		/// Each removal is tried independently and its failure ignored, so a missing name does not
		/// stop the other two removals.
		/// </summary>
		internal static void RemoveMetadataChecksum(IDTSCustomPropertyCollection100 properties)
		{
			try { properties.RemoveObjectByIndex("ScriptProjectHash"); } catch { }
			try { properties.RemoveObjectByIndex("ScriptTaskLoadedName"); } catch { }
			try { properties.RemoveObjectByIndex("SerializedMetadataXML"); } catch { }
		}
		#endregion

		#region Inner Classes
		internal sealed class CustomProperties : IDTSCustomPropertyCollection100
		{
			private ArrayList _array;

			public CustomProperties()
			{
				ArrayList array = new ArrayList();
				_array = array;
			}

			public int Count
			{
				get { return _array.Count; }
			}

			public IDTSCustomProperty100 FindObjectByID(int ID)
			{
				IDTSCustomProperty100 prop = null;
				foreach (IDTSCustomProperty100 item in _array)
				{
					if (item.ID == ID)
					{
						prop = item;
						break;
					}
				}
				return prop;
			}

			public int FindObjectIndexByID(int ID)
			{
				int result = -1;
				int count = _array.Count;
				for (int i = 0; i < count; i++)
				{
					if (((IDTSCustomProperty100)_array[i]).ID == ID)
					{
						result = i;
						break;
					}
				}
				return result;
			}

			public IEnumerator GetEnumerator()
			{
				return _array.GetEnumerator();
			}

			public IDTSCustomProperty100 GetObjectByID(int ID)
			{
				return FindObjectByID(ID);
			}
			
			public int GetObjectIndexByID(int ID)
			{
				return FindObjectIndexByID(ID);
			}

			/// <summary>
			/// New items keep the default ID 0 unless a caller sets one, so ID lookups return the
			/// earliest item with that ID.
			/// </summary>
			public IDTSCustomProperty100 New()
			{
				IDTSCustomProperty100 result = new CustomProperty();
				_array.Add(result);
				return result;
			}

			public IDTSCustomProperty100 NewAt(int index)
			{
				IDTSCustomProperty100 result = new CustomProperty();
				_array.Insert(index, result);
				return result;
			}

			public void RemoveAll()
			{
				_array.Clear();
			}

			/// <summary>
			/// The int argument is routed through GetIndex, which treats an int as an ID.
			/// </summary>
			public void RemoveObjectByID(int ID)
			{
				RemoveObjectByIndex(ID);
			}

			public void RemoveObjectByIndex(object o)
			{
				_array.RemoveAt(GetIndex(o));
			}

			/// <summary>
			/// Removes the item first, then inserts it. For example, with [A,B,C], SetIndex(0,2)
			/// gives [B,C] and then [B,C,A].
			/// </summary>
			public void SetIndex(int index, int newIndex)
			{
				object o = _array[index];
				_array.RemoveAt(index);
				_array.Insert(newIndex, o);
			}

			/// <summary>
			/// Accepts an int ID or a string name and returns null when nothing matches.
			/// </summary>
			public IDTSCustomProperty100 this[object o]
			{
				get
				{
					IDTSCustomProperty100 prop = null;
					int index = GetIndex(o);
					if (index != -1)
						prop = (IDTSCustomProperty100)_array[index];
					return prop;
				}
			}

			/// <summary>
			/// Any key that is not an int is cast to string, so other key types throw
			/// InvalidCastException. For a name or ID that is not found, the result is -1, which
			/// makes RemoveObjectByIndex throw from RemoveAt.
			/// </summary>
			private int GetIndex(object o)
			{
				int index = -1;

				if (o is int)
					index = FindObjectIndexByID((int)o);
				else
					index = GetObjectIndexByName((string)o);

				return index;
			}

			/// <summary>
			/// Compares names with ==, which is an ordinal, case-sensitive match.
			/// </summary>
			private int GetObjectIndexByName(string name)
			{
				int result = -1;
				int count = _array.Count;
				for (int i = 0; i < count; i++)
				{
					if (((IDTSCustomProperty100)_array[i]).Name == name)
					{
						result = i;
						break;
					}
				}
				return result;
			}

			#region CustomProperty Class
			/// <summary>
			/// A plain property bag. IdentificationString is always empty, and ObjectType is always
			/// OT_NOOBJECT.
			/// </summary>
			private sealed class CustomProperty : IDTSCustomProperty100
			{
				public CustomProperty() { }
				
				public bool ContainsID { get; set; }
				
				public string Description { get; set; }
				
				public bool EncryptionRequired { get; set; }
				
				public DTSCustomPropertyExpressionType ExpressionType { get; set; }
				
				public int ID { get; set; }
				
				public string IdentificationString 
				{
					get { return string.Empty; }
				}

				public string Name { get; set; }

				public DTSObjectType ObjectType 
				{
					get { return DTSObjectType.OT_NOOBJECT; }
				}

				public DTSPersistState State { get; set; }
				
				public string TypeConverter { get; set; }
				
				public string UITypeEditor { get; set; }
				
				public object Value { get; set; }
			} 
			#endregion
		}

		/// <summary>
		/// ScriptLink must equal the literal "ScriptLink" used in the GetProperty calls above.
		/// </summary>
		private static class Consts
		{
			public const string ScriptLink = "ScriptLink";
			public const string ScriptInit = "ScriptInit";
			public const string FilenameEditor = "System.Windows.Forms.Design.FileNameEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
		} 
		#endregion
	}

	/// <summary>
	/// Base class for user script components. The host calls these virtual hooks from its own
	/// design-time methods, and overriding them is optional.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ScriptComponentPlus : ScriptComponent
	{
		#region Fields
		private PipelineComponent _hostComponent;
		private Connections _designConnections;
		#endregion

		#region Constructor
		public ScriptComponentPlus() { }
		#endregion

		#region Virtual Methods
		public virtual void ProvideComponentProperties() { }
		public virtual void OnInputPathAttached(int inputID) { }
		public virtual void OnInputPathDetached(int inputID) { }
		public virtual void OnOutputPathAttached(int outputID) { }
		public virtual void ReinitializeMetaData() { }
		/// <summary>
		/// Default is valid, so without an override the host keeps the base validation result.
		/// </summary>
		public virtual DTSValidationStatus Validate() { return DTSValidationStatus.VS_ISVALID; }
		#endregion

		#region Internal Properties
		/// <summary>
		/// Assigned by the host in AcquireConnections and InitMetaProperties. It is null until one
		/// of those has run.
		/// </summary>
		public PipelineComponent HostComponent
		{
			get { return _hostComponent; }
			internal set { _hostComponent = value; }
		}

		public Connections DesignConnections
		{
			get { return _designConnections; }
			internal set { _designConnections = value; }
		}
		#endregion
	}

	/// <summary>
	/// Formats script console output into indented lines and routes each line to one of the
	/// abstract sinks by message style. Groups change the indentation, and LogCount keeps running
	/// counts per message text.
	/// </summary>
	public abstract class ScriptConsoleOutput : Jurassic.Library.IFirebugConsoleOutput
	{
		private int _currentIndentation = 0;
		private int _indentationDelta = 4;
		/// <summary>
		/// Keyed by the trimmed message text, so the same text logged at different indentations
		/// shares one counter.
		/// </summary>
		private Dictionary<string, long> _messageCount = new Dictionary<string, long>();
		private Jurassic.ScriptEngine _scriptEngine;

		public ScriptConsoleOutput(Jurassic.ScriptEngine scriptEngine)
		{
			_scriptEngine = scriptEngine;
		}

		/// <summary>
		/// Both properties reject values outside 0 to 40 with ArgumentOutOfRangeException.
		/// </summary>
		public int CurrentIndentation
		{ get { return _currentIndentation; } set { if (value < 0 || value > 40) throw new ArgumentOutOfRangeException("CurrentIndentation value must be from 0 to 40"); _currentIndentation = value; } }

		public int IndentationDelta
		{ get { return _indentationDelta; } set { if (value < 0 || value > 40) throw new ArgumentOutOfRangeException("IndentationDelta value must be from 0 to 40"); _indentationDelta = value; } }


		public void Log(Jurassic.Library.FirebugConsoleMessageStyle style, params object[] objects)
		{
			var s = GetMessage(objects);

			switch (style)
			{
				// Styles other than the four listed produce no output.
				default: break;
				case Jurassic.Library.FirebugConsoleMessageStyle.Information:
					LogInfo(s.ToString());
					break;
				case Jurassic.Library.FirebugConsoleMessageStyle.Warning:
					LogWarning(s.ToString());
					break;
				case Jurassic.Library.FirebugConsoleMessageStyle.Error:
					LogError(s.ToString());
					break;
				case Jurassic.Library.FirebugConsoleMessageStyle.Regular:
					LogRegular(s.ToString());
					break;
			}
		}

		protected abstract void LogInfo(string message);
		protected abstract void LogWarning(string message);
		protected abstract void LogError(string message);
		protected abstract void LogRegular(string message);

		/// <summary>
		/// Only the first value is preceded by the current indentation; later values are separated
		/// by one space. With indentation 4 and objects ["x", 5], the result is four spaces, then
		/// x, a space, and the converted 5. An empty array yields an empty string with no
		/// indentation.
		/// </summary>
		private StringBuilder GetMessage(object[] a)
		{
			StringBuilder s = new StringBuilder();

			for (int i = 0; i < a.Length; i++)
			{
				if (i == 0)
					s.Append(new string(' ', this.CurrentIndentation));
				else
					s.Append(' ');

				s.Append(WelreRio.SqlServer.SSIS.JavaScriptUtils.GetValueAsString(_scriptEngine, a[i]));
			}

			return s;
		}

		public void LogProgress(int percentComplete, params object[] objects)
		{
			var s = GetMessage(objects);
			LogProgress(percentComplete, s.ToString());
		}

		protected abstract void LogProgress(int percentComplete, string message);

		public void LogCount(params object[] objects)
		{
			var message = GetMessage(objects).ToString();

			// With "a" logged at indentation 4, the key is "a". The first call prints "    a: 1",
			// and the next prints "    a: 2".
			var key = message.Trim();

			long i;
			if (_messageCount.TryGetValue(key, out i))
				i++;
			else
				i = 1;

			_messageCount[key] = i;

			LogInfo($"{message}: {i}");
		}

		/// <summary>
		/// Resets only the counters; the indentation is left unchanged.
		/// </summary>
		public void Clear()
		{
			_messageCount = new Dictionary<string, long>();
		}

		public void StartGroup(string title, bool initiallyCollapsed)
		{
			this.Log(Jurassic.Library.FirebugConsoleMessageStyle.Information, title);
			// Clamped at 40 so the setter's range check cannot throw. For example, 36 plus 4 gives
			// 40, and a further group stays at 40.
			this.CurrentIndentation = Math.Min(this.CurrentIndentation + this.IndentationDelta, 40);
		}

		public void EndGroup()
		{
			// Clamped at 0, so extra EndGroup calls leave the indentation at 0 instead of
			// throwing.
			this.CurrentIndentation = Math.Max(this.CurrentIndentation - this.IndentationDelta, 0);
		}
	}
}
