/*
 * Shows a property grid for editing an object that a subclass supplies through GetScriptObject,
 * and carries that object's values between editing sessions in a name-to-value hashtable.
 * OnInitialize must run first: it stores the task host, builds the ParametersNode and loads the
 * saved hashtable through UtilsUI.LoadPropsFromVars. OnSelection copies the hashtable's values
 * onto the object and binds the grid. OnLoseSelection and OnCommit copy the edited values back,
 * and OnCommit also hands them to UtilsUI.StorePropsToVars. ParametersNode acts as the grid's type
 * descriptor: it lists its own properties first, then the object's, sorted, filtered and given
 * extra editors according to attributes on the object's class.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.IO;
using System.Xml.Serialization;

namespace WelreRio.SqlServer.SSIS
{
	internal abstract class ParametersView : UserControl, IDTSTaskUIView
	{
		/// <summary>
		/// OnSelection reads this before anything else, so it must be assigned before the view is
		/// first selected.
		/// </summary>
		public Microsoft.SqlServer.VSTAHosting.VSTAScriptingEngine LocalDT;

		private TaskHost m_taskHost;
		private PropertyGrid propertyGridGeneral;
		private ParametersNode m_paramsNode;
		/// <summary>
		/// This class only reads it, through ComponentMetaData, which ParametersNode in turn
		/// exposes to the grid.
		/// </summary>
		protected IDTSComponentMetaData100 m_componentMetaData;

		private System.ComponentModel.IContainer components = null;

		public ParametersView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

        /// <summary>
        /// The finalizer disposes only the node's setup object, if the view was initialized.
        /// </summary>
        ~ParametersView()
        {
            // ParametersNode.Dispose nulls its reference after disposing, so a second call from
            // the node's own finalizer does nothing more.
            if (m_paramsNode != null)
                m_paramsNode.Dispose();
        }

        /// <summary>
        /// Derived views return the object to edit for the given connections; a null result makes
        /// SetupObject fall back to the node itself and LoadProps return false.
        /// </summary>
        public abstract object GetScriptObject(Connections connections);

		public virtual void DisposeScript()
		{
			// The grid is unbound before disposal so it never shows a disposed object; the next
			// SetupObject access builds a fresh one.
			propertyGridGeneral.SelectedObject = null;
			ParamsNode.Dispose();
		}

		#region IDTSTaskUIView Members

		public virtual void OnCommit(object taskHost)
		{
			// Edits are copied into Init before it is written out; if no setup object was ever
			// created, StoreProps leaves Init as loaded, so the original values are written back.
			ParamsNode.StoreProps();
			UtilsUI.StorePropsToVars(TaskHost, ParamsNode.Init);
		}

		public virtual void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
		{
			if (taskHost == null)
			{
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}

			if (connections == null)
			{
				throw new ApplicationException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));
			}

			// The task host must be stored before the node is built, because the node's
			// constructor reads the variable service from this host's Site.
			m_taskHost = (TaskHost)taskHost;
			m_paramsNode = new ParametersNode(this, connections);
			// This replaces the hashtable created by Init's field initializer, so key case rules
			// now follow whatever LoadPropsFromVars returns.
			ParamsNode.Init = UtilsUI.LoadPropsFromVars(TaskHost);

			// Reading SetupObject inside LoadProps is what first creates the edited object.
			ParamsNode.LoadProps();
        }

		public virtual void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
		{
			// Saving here means a later OnSelection reapplies the user's edits rather than the
			// values loaded at initialization.
			ParamsNode.StoreProps();
		}

		public virtual void OnSelection()
		{
			// When the scripting IDE's main window is open, the user must confirm closing it; a
			// cancel or a failed CloseIDE returns early and leaves the grid bound to its previous
			// object (null at first).
			if (LocalDT.Dte != null)
			{
				EnvDTE.DTEClass dte = (EnvDTE.DTEClass)LocalDT.Dte;
				if (dte.MainWindow.Visible)
				{
					if (MessageBox.Show(Res.ScriptTaskPlus.CloseIDE, Res.ScriptTaskPlus.Task,
						MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
					{
						return;
					}
				}

				if (!LocalDT.CloseIDE(true))
				{
					return;
				}
			}

			if (ParamsNode.LoadProps())
			{
				propertyGridGeneral.SelectedObject = ParamsNode;
				propertyGridGeneral.Refresh();
			}
		}

		public virtual void OnValidate(ref bool bViewIsValid, ref string reason)
		{
			// The setup object's class may name a public instance validation method through
			// ValidatePropertiesAttribute; without that attribute, bViewIsValid is left as the
			// caller passed it.
			object[] attribs = ParamsNode.SetupObject.GetType().GetCustomAttributes(typeof(Attributes.ValidatePropertiesAttribute), true);
			if (attribs != null && attribs.Length > 0)
			{
				Attributes.ValidatePropertiesAttribute cattrib = (Attributes.ValidatePropertiesAttribute)attribs[0];
				// InvokeMember writes ref and out arguments back into this array, so reading slot
				// 0 afterwards picks up any message the method returned.
				object[] target = new object[] { reason };
				try
				{
					bViewIsValid = (bool)ParamsNode.SetupObject.GetType().InvokeMember(cattrib.Method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, ParamsNode.SetupObject, target);
					reason = (string)target[0];
				}
				catch (Exception ex)
				{
					// Any failure, including a missing method or a non-bool result, is reported as
					// an invalid view with the exception's message.
					bViewIsValid = false;
					reason = ex.Message;
				}
			}
		}

		#endregion

		public TaskHost TaskHost
		{
			get { return m_taskHost; }
		}

		public ParametersNode ParamsNode
		{
			get { return m_paramsNode; }
		}

		public IDTSComponentMetaData100 ComponentMetaData
		{
			get { return m_componentMetaData; }
		}

		#region Node definition

		public class ParametersNode : MarshalByRefObject, IDisposable, ICustomTypeDescriptor, IComponentSelectionNode, ISelectionNode
		{
			/// <summary>
			/// Property name to value; the initializer's comparer ignores case under the current
			/// culture.
			/// </summary>
			public Hashtable Init = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
			/// <summary>
			/// When non-empty, _CreateSetupObject deserializes this XML into the setup object; a
			/// failed deserialization resets it to an empty string.
			/// </summary>
			internal string m_scriptInit;

			ParametersView m_parent;
			IDtsConnectionService m_connService;
			IDtsVariableService m_varService;
			object m_setupObject;

			public ParametersNode(ParametersView parent, object connections)
			{
				m_parent = parent;

				IDtsConnectionService connService = (IDtsConnectionService)connections;
				if (connService == null)
				{
					throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));
				}
				m_connService = connService;

				// The variable service comes from the parent's task host site, so the parent's
				// TaskHost must already be set.
				IDtsVariableService varService = ((DtsContainer)m_parent.TaskHost).Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if (varService == null)
				{
					throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsVariableService"));
				}
				m_varService = varService;
			}

			~ParametersNode()
			{
				Dispose();
			}

			/// <summary>
			/// Clearing the field lets the next SetupObject access create a new object and turns
			/// repeated calls into no-ops.
			/// </summary>
			public void Dispose()
			{
				if (m_setupObject != null)
				{
					if (m_setupObject is IDisposable)
					{
						((IDisposable)m_setupObject).Dispose();
					}

					m_setupObject = null;
				}
			}

			#region ICustomTypeDescriptor Members

			/// <summary>
			/// GetAttributes and GetClassName pass true and read the setup object's metadata
			/// directly; the other forwarding members pass false and honour the setup object's own
			/// custom descriptor.
			/// </summary>
			public AttributeCollection GetAttributes()
			{
				return TypeDescriptor.GetAttributes(SetupObject, true);
			}

			public string GetClassName()
			{
				return TypeDescriptor.GetClassName(SetupObject, true);
			}

			public string GetComponentName()
			{
				return TypeDescriptor.GetComponentName(SetupObject, false);
			}

			public TypeConverter GetConverter()
			{
				return TypeDescriptor.GetConverter(SetupObject, false);
			}

			public EventDescriptor GetDefaultEvent()
			{
				return TypeDescriptor.GetDefaultEvent(SetupObject, false);
			}

			public PropertyDescriptor GetDefaultProperty()
			{
				return TypeDescriptor.GetDefaultProperty(SetupObject, false);
			}

			public object GetEditor(Type editorBaseType)
			{
				// Unlike the other members, this looks up editors for the node itself rather than
				// for the setup object.
				return TypeDescriptor.GetEditor(this, editorBaseType, true);
			}

			public EventDescriptorCollection GetEvents(Attribute[] attributes)
			{
				return TypeDescriptor.GetEvents(SetupObject, attributes, false);
			}

			public EventDescriptorCollection GetEvents()
			{
				return TypeDescriptor.GetEvents(SetupObject, false);
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				ArrayList list = new ArrayList();

				// Passing true stops TypeDescriptor from calling back into this GetProperties for
				// the node's own properties.
				PropertyDescriptorCollection extendedProps = TypeDescriptor.GetProperties(this, attributes, true);
				// This uses the field rather than SetupObject, so listing properties never
				// triggers creation of the setup object.
				PropertyDescriptorCollection setupProps = TypeDescriptor.GetProperties(m_setupObject, attributes, false);

				// add read-only properties first
				foreach (PropertyDescriptor prop in extendedProps)
				{
					list.Add(prop);
				}

				// Add user properties last
				setupProps = _GetSortedProps(setupProps);
				string[] filter = _GetFilteredProps();
				Type setupType = null;
				if (null != m_setupObject)
				{
					setupType = m_setupObject.GetType();
				}
				foreach (PropertyDescriptor prop in setupProps)
				{
					// Keeps only descriptors whose ComponentType is exactly the setup object's
					// runtime type and, when a filter exists, whose name matches a filter entry
					// case-sensitively.
					if (prop.ComponentType == setupType &&
							(null == filter || -1 != Array.FindIndex<string>(filter, item => item == prop.Name)))
					{
						// The types named by an IEditor attribute are turned into TypeConverter or
						// Editor attributes and appended to the descriptor's existing ones; for
						// example, a property with 2 attributes and one listed UITypeEditor ends
						// up with 3, the last an EditorAttribute.
						WelreRio.SqlServer.SSIS.Attributes.IEditor editorAttrib = (WelreRio.SqlServer.SSIS.Attributes.IEditor)prop.Attributes[typeof(WelreRio.SqlServer.SSIS.Attributes.IEditor)];
						if (null != editorAttrib)
						{
							Attribute[] editors = _GetEditorAttributes(editorAttrib);
							Attribute[] arrAttrib = new Attribute[prop.Attributes.Count + editors.Length];

							// Pass old attributes to new array
							prop.Attributes.CopyTo(arrAttrib, 0);

							// Copy new attribs and save them in the property
							editors.CopyTo(arrAttrib, prop.Attributes.Count);

							// Set the array attributes to the propertydescriptor
							UtilsUI.SetProperty(prop, "AttributeArray", arrAttrib);
						}
						list.Add(prop);
					}
				}

				// Convert the list of PropertyDescriptors to a collection that the
				// ICustomTypeDescriptor can use:
				PropertyDescriptor[] props = (PropertyDescriptor[])(list.ToArray(typeof(PropertyDescriptor)));
				return new PropertyDescriptorCollection(props);
			}

			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[0]);
			}

			/// <summary>
			/// The grid reads and writes each property on the instance returned here: the node for
			/// its own properties, otherwise the setup object or whatever its custom descriptor
			/// names.
			/// </summary>
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				object objPropOwner = null;
				if (null != pd && typeof(ParametersNode) == pd.ComponentType)
				{
					objPropOwner = this;
				}
				else if (m_setupObject is ICustomTypeDescriptor)
				{
					objPropOwner = ((ICustomTypeDescriptor)m_setupObject).GetPropertyOwner(pd);
				}
				else
				{
					objPropOwner = m_setupObject;
				}
				return objPropOwner;
			}

			#endregion

			#region Public methods

			/// <summary>
			/// For each writable, browsable property, the value starts from its
			/// DefaultValueAttribute and is overridden by any Init entry of that name. It is then
			/// converted with Utils.GetTypedPropertyValue, and a null result leaves the property
			/// untouched. When creation failed, SetupObject is the node itself, whose properties
			/// are all non-browsable or read-only, so nothing is set and the method returns false.
			/// </summary>
			public bool LoadProps()
			{
				// Restore setup state
				PropertyDescriptorCollection setupProps = TypeDescriptor.GetProperties(SetupObject, false);
				foreach (PropertyDescriptor prop in setupProps)
				{
					// Check only visible props
					if (!prop.IsReadOnly && prop.IsBrowsable)
					{
						// Check DefaultValueAttribute
						object value = null;
						DefaultValueAttribute attrib = (DefaultValueAttribute)prop.Attributes[typeof(DefaultValueAttribute)];
						if (attrib != null)
						{
							value = attrib.Value;
						}

						if (Init.Contains(prop.Name))
						{
							value = Init[prop.Name];
						}
						value = Utils.GetTypedPropertyValue(prop, value);
						if (null != value)
						{
							prop.SetValue(SetupObject, value);
						}
					}
				}

				return (null != m_setupObject);
			}

			/// <summary>
			/// Does nothing when no setup object exists, so Init keeps its loaded values. Otherwise
			/// Init is rebuilt from scratch, so only the current writable, browsable properties
			/// remain, each passed through Convert.ChangeType to the property's type.
			/// </summary>
			public void StoreProps()
			{
				if (m_setupObject != null)
				{
					Init.Clear();
					PropertyDescriptorCollection setupProps = TypeDescriptor.GetProperties(SetupObject, false);
					foreach (PropertyDescriptor prop in setupProps)
					{
						if (!prop.IsReadOnly && prop.IsBrowsable)
						{
							object val = Convert.ChangeType(prop.GetValue(SetupObject), prop.PropertyType.UnderlyingSystemType);
							Init[prop.Name] = val;
						}
					}
				}
			}

			#endregion

			#region Public Properties

			/// <summary>
			/// The setup object is created lazily under a wait cursor; if creation returns null,
			/// the field stays null, the node itself is returned, and the next access tries again.
			/// </summary>
			[Browsable(false)]
			public object SetupObject
			{
				get
				{
					if (m_setupObject == null)
					{
						using (new WaitCursor())
						{
							m_setupObject = _CreateSetupObject(m_parent);
						}
					}

					return m_setupObject ?? this;
				}
			}

			[Browsable(false)]
			public TaskHost Host
			{
				get { return m_parent.TaskHost; }
			}

			[Browsable(false)]
			public IDTSComponentMetaData100 ComponentMetaData
			{
				get { return m_parent.ComponentMetaData; }
			}

			#endregion

			#region Private methods

			private void _SetReadOnly(PropertyDescriptorCollection props, string property, bool readOnly)
			{
				PropertyDescriptor prop = props.Find(property, true);
				int count = prop.Attributes.Count;
				for (int i = 0; i < count; i++)
				{
					ReadOnlyAttribute ro = prop.Attributes[i] as ReadOnlyAttribute;
					if (ro != null)
					{
						UtilsUI.SetField(ro, "isReadOnly", readOnly);
						break;
					}
				}
			}
			/// <summary>
			/// A SortPropertiesAttribute puts its named properties first in its given order and the
			/// rest alphabetically; otherwise all are alphabetical, and they stay unsorted when
			/// there is no setup object.
			/// </summary>
			private PropertyDescriptorCollection _GetSortedProps(PropertyDescriptorCollection setupProps)
			{
				PropertyDescriptorCollection props = setupProps;
				if (null != m_setupObject)
				{
					object[] attribs = m_setupObject.GetType().GetCustomAttributes(typeof(Attributes.SortPropertiesAttribute), true);
					if (attribs != null && attribs.Length > 0)
					{
						Attributes.SortPropertiesAttribute cattrib = (Attributes.SortPropertiesAttribute)attribs[0];
						props = props.Sort(cattrib.SortOrder);
					}
					else
					{
						props = props.Sort();
					}
				}
				return props;
			}

			/// <summary>
			/// The setup object's class can name a public parameterless method that returns the
			/// visible property names; a null result, including after a reported exception, means
			/// no filtering.
			/// </summary>
			private string[] _GetFilteredProps()
			{
				string[] filter = null;
				if (null != m_setupObject)
				{
					object[] attribs = m_setupObject.GetType().GetCustomAttributes(typeof(Attributes.FilterPropertiesAttribute), true);
					if (attribs != null && attribs.Length > 0)
					{
						Attributes.FilterPropertiesAttribute cattrib = (Attributes.FilterPropertiesAttribute)attribs[0];
						try
						{
							filter = (string[])m_setupObject.GetType().InvokeMember(cattrib.Method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, m_setupObject, new object[0]);
						}
						catch (Exception ex)
						{
							UtilsUI.ShowException(ex);
						}
					}
				}
				return filter;
			}

			private object _CreateSetupObject(ParametersView view)
			{
				// A fresh object is always requested with the current connections; saved XML, when
				// present, then replaces it with a deserialized object of the same runtime type.
				object scriptObject = view.GetScriptObject(m_connService.GetConnections());
				if (scriptObject != null)
				{
					try
					{
						if (!String.IsNullOrEmpty(m_scriptInit))
						{
							XmlSerializer xSerializer = new XmlSerializer(scriptObject.GetType());
							StringReader sr = new StringReader(m_scriptInit);
							scriptObject = xSerializer.Deserialize(sr);
						}
					}
					catch (Exception ex)
					{
						// After a failed deserialization the fresh object from GetScriptObject is
						// kept, and the cleared XML stops later creations from retrying it.
						m_scriptInit = "";
						UtilsUI.ShowException(ex);
					}
				}

				return scriptObject;
			}

			/// <summary>
			/// Maps each listed type in order: a TypeConverter subclass becomes a
			/// TypeConverterAttribute and a UITypeEditor subclass becomes an EditorAttribute. Any
			/// other type throws, and the exception propagates out of GetProperties.
			/// </summary>
			private Attribute[] _GetEditorAttributes(WelreRio.SqlServer.SSIS.Attributes.IEditor editor)
			{
				int len = editor.Editor.Length;
				Attribute[] attribs = new Attribute[len];
				for(int i = 0; i < len; i++)
				{
					Type editorType = editor.Editor[i];
					Attribute attrib = null;
					if (typeof(TypeConverter).IsAssignableFrom(editorType))
					{
						attrib = new TypeConverterAttribute(editorType);
					}
					else if (typeof(System.Drawing.Design.UITypeEditor).IsAssignableFrom(editorType))
					{
						attrib = new EditorAttribute(editorType, typeof(System.Drawing.Design.UITypeEditor));
					}
					else
					{
						throw new ApplicationException("Unhandled type editor");
					}
					attribs[i] = attrib;
				}
				return attribs;
			}

			#endregion
		}
		#endregion

		#region Designer generated code

		protected override void Dispose(bool bDisposing)
		{
			if (bDisposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(bDisposing);
		}

		/// <summary>
		/// The grid fills the control, groups properties by category and hides its toolbar and
		/// command links.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			//
			// Form
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.propertyGridGeneral = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// 
			// propertyGridGeneral
			// 
			this.propertyGridGeneral.CommandsVisibleIfAvailable = false;
			this.propertyGridGeneral.Dock = DockStyle.Fill;
			this.propertyGridGeneral.SelectedObject = null;
			this.propertyGridGeneral.Location = new System.Drawing.Point(0, 0);
			this.propertyGridGeneral.Name = "propertyGridGeneral";
			this.propertyGridGeneral.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGridGeneral.Size = new System.Drawing.Size(357, 376);
			this.propertyGridGeneral.TabIndex = 0;
			this.propertyGridGeneral.ToolbarVisible = false;
			this.Controls.Add(this.propertyGridGeneral);
			// 
			// ParametersView
			// 
			this.Name = "ParametersView";
			this.Size = new System.Drawing.Size(357, 376);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
			this.ResumeLayout(false);
		}

        #endregion
    }
}
