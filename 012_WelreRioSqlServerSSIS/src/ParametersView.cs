/*
 * Hosts a property grid that edits a script's setup object inside the task editor. The view
 * lifecycle runs OnInitialize, which builds the node and loads Init from task variables.
 * OnSelection then has LoadProps fill the setup object from defaults and Init and binds the node
 * to the grid. OnLoseSelection and OnCommit have StoreProps copy the values back into Init, which
 * OnCommit then writes to variables. ParametersNode stands in front of the setup object as a
 * custom type descriptor: it lists its own properties first, then the setup object's, sorted,
 * filtered and given extra editor attributes as the setup type's attributes ask. Derived views
 * supply the script object through GetScriptObject.
 */
namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.DataTransformationServices.Controls;
	using Microsoft.DataWarehouse.Controls;
	using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.SqlServer.Dts.Runtime.Design;
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Xml.Serialization;

	internal abstract class ParametersView : UserControl, Microsoft.DataTransformationServices.Controls.IDTSTaskUIView
	{
		public delegate void PropertyGridDataSourceChangedHandler(object sender,object dataSource);

		/// <summary>
		/// Wraps the setup object of the script and exposes its properties
		/// to the property grid. Properties are sorted and filtered as
		/// requested by the setup object's attributes, and editor attributes
		/// are attached to properties marked with IEditor.
		/// </summary>
		public class ParametersNode : MarshalByRefObject, IDisposable, ICustomTypeDescriptor, IComponentSelectionNode
		{
			/// <summary>
			/// Property values keyed by name, compared case-insensitively; filled from task
			/// variables by OnInitialize and from the setup object by StoreProps, and read by
			/// LoadProps.
			/// </summary>
			public Hashtable Init = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
			/// <summary>
			/// XML for the setup object; when not empty, _CreateSetupObject deserializes it in
			/// place of the fresh script object, and a failed deserialization resets it to empty.
			/// </summary>
			internal string m_scriptInit;
			// The owning view
			private ParametersView m_parent;
			private IDtsConnectionService m_connService;
			private IDtsVariableService m_varService;
			// The real setup object.
			private object m_setupObject;
			/// <summary>
			/// Recomputed on every GetProperties call; true when any setup property carries
			/// NonEssentialAttribute, even one the filter later removes.
			/// </summary>
			private bool m_hasNonEssential = false;

			/// <summary>
			/// A null connections argument raises ArgumentNullException; the parent's TaskHost must
			/// already be set because the variable service is fetched from its Site.
			/// </summary>
			public ParametersNode(ParametersView parent,object connections)
			{
				m_parent = parent;

				// Get connections
				IDtsConnectionService srv = (IDtsConnectionService) connections;
				if (srv == null)
					throw new System.ArgumentNullException(string.Format(Res.Common.CantAccess,"IDtsConnectionService"));
				m_connService = srv;
				
				// Get variables
				IDtsVariableService varService = m_parent.TaskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if (varService == null)
					throw new System.ArgumentNullException(string.Format(Res.Common.CantAccess,"IDtsVariableService"));
				m_varService = varService;
			}

			~ParametersNode()
			{
				Dispose();
			}

			/// <summary>
			/// Disposes the setup object if it is disposable and clears the field, so the next
			/// SetupObject read builds a new one; repeated calls do nothing more.
			/// </summary>
			public void Dispose()
			{
				if (m_setupObject != null)
				{
					if (m_setupObject is IDisposable)
						((IDisposable) m_setupObject).Dispose();
					m_setupObject = null;
				}
			}

			#region ICustomTypeDescriptor

			/// <summary>
			/// Descriptor queries are answered for SetupObject, which is the node itself when no
			/// setup object can be created.
			/// </summary>
			public AttributeCollection GetAttributes()
			{
				return TypeDescriptor.GetAttributes(SetupObject,true); 
			}

			public string GetClassName()
			{
				return TypeDescriptor.GetClassName(SetupObject,true); 
			}
			
			public string GetComponentName()
			{
				return TypeDescriptor.GetComponentName(SetupObject,false); 
			}
			
			public TypeConverter GetConverter()
			{
				return TypeDescriptor.GetConverter(SetupObject,false);
			}

			public EventDescriptor GetDefaultEvent()
			{
				return TypeDescriptor.GetDefaultEvent(SetupObject,false); 
			}
			
			public PropertyDescriptor GetDefaultProperty()
			{
				return TypeDescriptor.GetDefaultProperty(SetupObject,false);
			}
			
			/// <summary>
			/// The editor lookup is answered for the node itself rather than for the setup object.
			/// </summary>
			public object GetEditor(Type editorBaseType)
			{
				return TypeDescriptor.GetEditor(this,editorBaseType,true); 
			}

			public EventDescriptorCollection GetEvents(Attribute[] attributes)
			{
				return TypeDescriptor.GetEvents(SetupObject,attributes,false);
			}

			public EventDescriptorCollection GetEvents()
			{
				return TypeDescriptor.GetEvents(SetupObject,false);
			}

			// This should be the only overload of GetProperties we need to take action
			// on since the other ones all defer the result of their operation to
			// this overload.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				// Add our own properties to the top of the list.
				// Mainly so our alphabetized properties don't get
				// thrown off when they're sorted.
				ArrayList props = new ArrayList();
				// The setup object is read from the field here, not through SetupObject, so it
				// must already exist, as LoadProps ensures before the grid is bound.
				PropertyDescriptorCollection candidates = TypeDescriptor.GetProperties(this,attributes,true); // User properties
				PropertyDescriptorCollection setupProps = TypeDescriptor.GetProperties(m_setupObject,attributes,false); // Object properties
				
				foreach (PropertyDescriptor prop in candidates)
					props.Add(prop);
				
				// Sorting happens before the loop, so the appended setup properties keep the
				// sorted order while the node's own properties stay on top.
				setupProps = _GetSortedProps(setupProps);
				// Null means no filtering; otherwise only properties whose exact, case-sensitive
				// name appears in the array are kept.
				string[] filterArray = _GetFilteredProps(); // Get allowed props
				
				Type setupType = null;
				if (m_setupObject != null)
					setupType = m_setupObject.GetType();
				m_hasNonEssential = false;

				Type noneClassType = typeof(WelreRio.SqlServer.SSIS.Attributes.NonEssentialAttribute);
					
				// Go through props
				foreach (PropertyDescriptor prop in setupProps)
				{
					// Exclude properies not from the current class 
					if (prop.ComponentType != setupType)
						continue;
						
					// Check if there are non-essential props
					if (prop.Attributes[noneClassType] != null)
						m_hasNonEssential = true;
						
					// Do filtering
					if (filterArray != null)
						if (Array.FindIndex(filterArray, delegate(string item) { return item == prop.Name; }) == -1)
							continue;
						
					// Check if property has IEditor attribute
					WelreRio.SqlServer.SSIS.Attributes.IEditor attribute = (WelreRio.SqlServer.SSIS.Attributes.IEditor) (prop.Attributes[typeof(WelreRio.SqlServer.SSIS.Attributes.IEditor)]);
					if (attribute != null)
					{
						Attribute[] attrArray = _GetEditorAttributes(attribute);
						
						// Example: a property with 5 attributes and an IEditor listing 2 types
						// gets a 7-element array, the originals at 0 to 4 and the new converter or
						// editor attributes at 5 and 6.
						Attribute[] propAttrArray = new Attribute[prop.Attributes.Count + attrArray.Length];
						prop.Attributes.CopyTo(propAttrArray, 0);
						attrArray.CopyTo(propAttrArray, prop.Attributes.Count);
						
						// The combined array is written into the descriptor's AttributeArray
						// through UtilsUI.SetProperty so the grid finds the added converter or
						// editor.
						UtilsUI.SetProperty(prop, "AttributeArray", propAttrArray);
					}
						
					// Add it
					props.Add(prop);
				}
				
				PropertyDescriptor[] finalArray = (PropertyDescriptor[]) props.ToArray(typeof(PropertyDescriptor));
				return new PropertyDescriptorCollection(finalArray);
			}
			
			// Whenever the PropertyGrid isn't in GridItemSort.Alphabetical mode, this overload
			// is used to get the property signatures
			public PropertyDescriptorCollection GetProperties()
			{
				// An empty attribute array applies no attribute filter to either the node's or the
				// setup object's properties.
				return GetProperties(new Attribute[0]);
			}

			/// <summary>
			/// The grid asks for the owning instance to read and write each value. Node properties
			/// resolve to this node; other properties go to whatever the setup object's own
			/// descriptor reports, or to the setup object itself.
			/// </summary>
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				object owner = null;
				
				// If the property is our's or it's the same type as me
				// return this pointer.
				if (pd != null && pd.ComponentType == typeof(ParametersNode))
				{
					owner = this;
				}
				// Else, if the held object knows who owns the provided
				// property, return that.
				else if (m_setupObject is ICustomTypeDescriptor)
				{
					owner = ((ICustomTypeDescriptor)m_setupObject).GetPropertyOwner(pd);
				}
				// Finally, assume it belongs to the setup object.
				else
				{
					owner = m_setupObject;
				}
				return owner;
			}
			
			#endregion
			
			/// <summary>
			/// For each writable, browsable property, a DefaultValueAttribute value is taken first
			/// and then overridden by an Init entry of the same name. Example: default 10 and Init
			/// entry "25" passes "25" to Utils.GetTypedPropertyValue. A null result leaves the
			/// property untouched.
			/// </summary>
			public bool LoadProps()
			{
				// Reading SetupObject creates the setup object on first use; if creation yields
				// nothing, the node itself is returned and its own properties are enumerated.
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(SetupObject, false);

				foreach (PropertyDescriptor prop in props)
				{
					if (prop.IsReadOnly)
						continue;
					if (!prop.IsBrowsable)
						continue;

					object value = null;
					DefaultValueAttribute attr = (DefaultValueAttribute) prop.Attributes[typeof(DefaultValueAttribute)];
					if (attr != null)
						value = attr.Value;
						
					if (Init.Contains(prop.Name))
						value = Init[prop.Name];

					value = Utils.GetTypedPropertyValue(prop, value);
					if (value != null)
						prop.SetValue(SetupObject, value);
				}
				
				// Listeners receive the raw setup object, which is null when creation failed.
				if (m_parent.PropertyGridDataSourceChanged != null)
					m_parent.PropertyGridDataSourceChanged(m_parent, m_setupObject);
					
				// False only when no setup object exists, which stops OnSelection from binding the
				// grid.
				return m_setupObject != null;
			}
			
			public void StoreProps()
			{
				if (m_setupObject != null)
				{
					// Init is rebuilt from scratch, so names whose value is now null disappear
					// from it; with no setup object Init is left as it was.
					Init.Clear();

					PropertyDescriptorCollection props = TypeDescriptor.GetProperties(SetupObject, false);
					foreach (PropertyDescriptor prop in props)
					{
						if (prop.IsReadOnly)
							continue;
						if (!prop.IsBrowsable)
							continue;
	
						object value = null;
						try
						{
							// A throwing getter is treated like a null value, so that property is
							// left out of Init.
							value = prop.GetValue(SetupObject);
						}
						catch
						{}
	
						if (value != null)
						{
							value = Convert.ChangeType(value, prop.PropertyType.UnderlyingSystemType);
							Init[prop.Name] = value;
						}
					}
				}
			}

			[Browsable(false)]
			public object SetupObject
			{
				get
				{
					// Created lazily under a wait cursor and cached; after Dispose clears the
					// field, the next read creates it again.
					if (m_setupObject == null)
					{
						using (WaitCursor waitCursor = new WaitCursor())
							m_setupObject = _CreateSetupObject(m_parent);
					}
					// Return this node when no setup object could be created,
					// so the property browser still gets an object.
					if (m_setupObject == null)
						return this;

					return m_setupObject;
				}
			}
			
			[Browsable(false)]
			public bool HasNonEssential
			{
				get
				{
					return m_hasNonEssential;
				}
			}
			
			[Browsable(false)]
			public TaskHost Host
			{
				get
				{
					return m_parent.TaskHost;
				}
			}
			
			[Browsable(false)]
			public IDTSComponentMetaData90 ComponentMetaData
			{
				get
				{
					return m_parent.ComponentMetaData;
				}
			}
			
			/// <summary>
			/// Sets the first ReadOnlyAttribute found on the property, looked up ignoring case, by
			/// writing its isReadOnly field; if the property has no such attribute, nothing
			/// changes.
			/// </summary>
			private void _SetReadOnly(PropertyDescriptorCollection props,string property,bool readOnly)
			{
				PropertyDescriptor prop = props.Find(property,true);
				
				for (int i = 0,len = prop.Attributes.Count; i < len; i++)
				{
					if (!(prop.Attributes[i] is ReadOnlyAttribute))
						continue;

					ReadOnlyAttribute roa = (ReadOnlyAttribute) prop.Attributes[i];
					UtilsUI.SetField(roa,"isReadOnly",readOnly);
					return;
				}
			}

			/// <summary>
			/// With SortPropertiesAttribute on the setup type (inherited attributes count), the
			/// names in SortOrder come first in that order and the rest follow alphabetically;
			/// otherwise all are sorted by name. With no setup object, the collection is returned
			/// unsorted.
			/// </summary>
			private PropertyDescriptorCollection _GetSortedProps(PropertyDescriptorCollection setupProps)
			{
				PropertyDescriptorCollection ret = setupProps;
				
				// Is the setup object null?
				if (m_setupObject != null)
				{
					// Get sort criterion, if any.
					object[] tmpAttrs = m_setupObject.GetType().GetCustomAttributes(typeof(WelreRio.SqlServer.SSIS.Attributes.SortPropertiesAttribute),true);
					
					// If any criterion is retrieved, use it. Else, apply default sorting.
					if (tmpAttrs != null && tmpAttrs.Length > 0)
					{
						WelreRio.SqlServer.SSIS.Attributes.SortPropertiesAttribute tmpSortAtt = (WelreRio.SqlServer.SSIS.Attributes.SortPropertiesAttribute)tmpAttrs[0];
						ret = ret.Sort(tmpSortAtt.SortOrder);
					}
					else
						ret = ret.Sort();
				}
				
				return ret;
			}

			private string[] _GetFilteredProps()
			{
				string[] filterArray = null;
				
				// Is the setup object null?
				if (m_setupObject != null)
				{
					// Get filter criterion, if any.
					object[] tmpAttrs = m_setupObject.GetType().GetCustomAttributes(typeof(WelreRio.SqlServer.SSIS.Attributes.FilterPropertiesAttribute),true);
					
					if (tmpAttrs != null && tmpAttrs.Length > 0)
					{
						WelreRio.SqlServer.SSIS.Attributes.FilterPropertiesAttribute tmpFilterAtt = (WelreRio.SqlServer.SSIS.Attributes.FilterPropertiesAttribute)tmpAttrs[0];
						
						try
						{
							// The attribute names a public parameterless instance method that
							// returns the allowed names; if the call or the cast fails, the
							// exception is shown and null is returned, which disables filtering.
							filterArray = (string[])m_setupObject.GetType().InvokeMember(tmpFilterAtt.Method, BindingFlags.InvokeMethod|BindingFlags.Instance|BindingFlags.Public, null,  m_setupObject, new object[] {}); 
						}
						catch(Exception ex)
						{
							UtilsUI.ShowException(ex);
						}
					}
				}
				
				return filterArray;
			}

			private object _CreateSetupObject(ParametersView view)
			{
				// Setup
				object script = view.GetScriptObject(m_connService.GetConnections());
				
				// Init
				if (script != null)
				{
					try
					{
						// Check if deserialization is required
						if (!string.IsNullOrEmpty(m_scriptInit))
						{
							XmlSerializer serializer = new XmlSerializer(script.GetType());
							StringReader reader = new StringReader(m_scriptInit);
							script = serializer.Deserialize(reader);
						}
					}
					catch(Exception ex)
					{
						m_scriptInit = string.Empty;
						UtilsUI.ShowException(ex);
					}
				}
				
				return script;
			}
			
			/// <summary>
			/// TypeConverter subclasses become TypeConverterAttribute and UITypeEditor subclasses
			/// become EditorAttribute; any other type raises ApplicationException, which aborts the
			/// whole GetProperties call.
			/// </summary>
			private Attribute[] _GetEditorAttributes(WelreRio.SqlServer.SSIS.Attributes.IEditor editor)
			{
				int count = editor.Editor.Length;
				Attribute[] attrArray = new Attribute[count];
				
				for(int i = 0; i < count; i++)
				{
					Type type = editor.Editor[i];
					Attribute attr = null;
					
					if (typeof(TypeConverter).IsAssignableFrom(type))
						attr = new TypeConverterAttribute(type);
					else if (typeof(UITypeEditor).IsAssignableFrom(type))
						attr = new EditorAttribute(type, typeof(UITypeEditor) );
					else
						throw new ApplicationException("Unhandled type editor");
					
					attrArray[i] = attr;
				}
				
				return attrArray;
			}
	
		}

		#region Overloads of UserControl behavior

		/// <summary>
		/// Raised by LoadProps with the setup object as the data source.
		/// </summary>
		public event PropertyGridDataSourceChangedHandler PropertyGridDataSourceChanged;

		public ParametersView()
		{
			InitializeComponent();
		}

		~ParametersView()
		{	
			if (m_paramsNode != null)
				m_paramsNode.Dispose();
		}

		/// <summary>
		/// Returning null leaves the grid unbound, because LoadProps then reports false.
		/// </summary>
		public abstract object GetScriptObject(Connections connections);
		
		/// <summary>
		/// The grid is unbound first, then the setup object is disposed and cleared; the next
		/// SetupObject read creates a new one.
		/// </summary>
		public virtual void DisposeScript()
		{
			propertyGridGeneral.LocalizableSelectedObject = null;
			ParamsNode.Dispose();
		}
		
		/// <summary>
		/// Values are copied from the setup object into Init and then written to the task host's
		/// variables, in that order; overrides such as the data flow view call this after their own
		/// work.
		/// </summary>
		public virtual void OnCommit(object taskHost)
		{
			ParamsNode.StoreProps();
			UtilsUI.StorePropsToVars(TaskHost, ParamsNode.Init);
		}
		
		/// <summary>
		/// Must run before the other view calls, since the rest read TaskHost and ParamsNode.
		/// </summary>
		public virtual void OnInitialize(IDTSTaskUIHost treeHost,TreeNode viewNode,object taskHost,object connections)
		{
			if (taskHost == null)
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

			if (connections == null)
				throw new ApplicationException(string.Format(Res.Common.CantAccess,"IDtsConnectionService"));

			// TaskHost is assigned before the node is built because the node's constructor reads
			// TaskHost.Site.
			m_taskHost = (TaskHost) taskHost;
			m_paramsNode = new ParametersNode(this, connections);

			// Replaces the node's Init table, so its key comparison is whatever LoadPropsFromVars
			// builds, not necessarily the case-insensitive comparer from the field initializer.
			ParamsNode.Init = UtilsUI.LoadPropsFromVars(TaskHost);
		}
		
		/// <summary>
		/// Leaving the view saves the edited values into Init so that a later LoadProps restores
		/// them instead of defaults.
		/// </summary>
		public virtual void OnLoseSelection(ref bool bCanLeaveView,ref string reason)
		{
			ParamsNode.StoreProps();
		}

		public virtual void OnSelection()
		{
			if (!_SaveScriptProject()) 
				return;

			if (ParamsNode.LoadProps())
			{
				propertyGridGeneral.LocalizableSelectedObject = ParamsNode;
				// HasNonEssential holds the result of the most recent GetProperties call on the
				// node.
				propertyGridGeneral.ToolbarVisible = ParamsNode.HasNonEssential;
				propertyGridGeneral.Refresh();
			}
		}

		/// <summary>
		/// If the setup type carries ValidatePropertiesAttribute, its named public instance method
		/// is called with the current reason as its single argument. The bool result becomes
		/// bViewIsValid, and the argument slot, which a ref or out parameter may rewrite, becomes
		/// reason. Without the attribute, both outputs are left unchanged.
		/// </summary>
		public virtual void OnValidate(ref bool bViewIsValid,ref string reason)
		{
			_SaveScriptProject();

			// Check if validation type is specified 
			object[] attr = ParamsNode.SetupObject.GetType().GetCustomAttributes(typeof(WelreRio.SqlServer.SSIS.Attributes.ValidatePropertiesAttribute),true);
			
			if (attr != null && attr.Length > 0)
			{
				WelreRio.SqlServer.SSIS.Attributes.ValidatePropertiesAttribute tmpVpa = (WelreRio.SqlServer.SSIS.Attributes.ValidatePropertiesAttribute)attr[0];
				
				object[] parameters = new object[] { reason };
					
				try
				{
					bViewIsValid = (bool)ParamsNode.SetupObject.GetType().InvokeMember(tmpVpa.Method, BindingFlags.InvokeMethod|BindingFlags.Instance|BindingFlags.Public, null,  ParamsNode.SetupObject, parameters);
					reason = (string)parameters[0];
				}
				catch(Exception ex)
				{
					// Any failure, including a missing method or a non-bool result, marks the view
					// invalid and uses the exception message as the reason.
					bViewIsValid = false;
					reason = ex.Message;
				}
			}
		}
		public TaskHost TaskHost{get{return m_taskHost;}}
		public ParametersNode ParamsNode{get{return m_paramsNode;}}
		/// <summary>
		/// Null unless a derived class assigns the protected field.
		/// </summary>
		public IDTSComponentMetaData90 ComponentMetaData {get{return m_componentMetaData;}}

		private bool _SaveScriptProject()
		{
			// Returns true on every call, so OnSelection always goes on to LoadProps.
			return true;
		}

		#endregion

		#region VS generated code

		/// <summary>
		/// Only the designer container is disposed here; the parameters node is disposed by
		/// DisposeScript and by the finalizer.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The grid fills the control, starts categorized, and hides its toolbar until OnSelection
		/// finds non-essential properties.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.propertyGridGeneral = new BasePropertyGrid();
			this.SuspendLayout();
			// 
			// propertyGridGeneral
			// 
			this.propertyGridGeneral.CommandsVisibleIfAvailable = false;
			this.propertyGridGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGridGeneral.LocalizableSelectedObject = null;
			this.propertyGridGeneral.Location = new System.Drawing.Point(0, 0);
			this.propertyGridGeneral.Name = "propertyGridGeneral";
			this.propertyGridGeneral.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGridGeneral.Size = new System.Drawing.Size(357, 376);
			this.propertyGridGeneral.TabIndex = 0;
			this.propertyGridGeneral.ToolbarVisible = false;
			// 
			// ParametersView
			// 
			this.Controls.Add(this.propertyGridGeneral);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "ParametersView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}
		#endregion

		#region Private declarations

		private System.ComponentModel.IContainer components;

		private TaskHost m_taskHost;
		private BasePropertyGrid propertyGridGeneral;
		/// <summary>
		/// Created by OnInitialize; ParamsNode returns null before that.
		/// </summary>
		private ParametersNode m_paramsNode;
		protected IDTSComponentMetaData90 m_componentMetaData;

		#endregion
	}
}
