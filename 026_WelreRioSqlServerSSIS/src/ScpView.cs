/*
 * Lets the user edit an SCP task's settings in a property grid and writes them back to the task.
 * OnInitialize checks that the host wraps an ScpTask, builds a ScpNode, copies the task's values
 * into it with LoadProps, and hands the node to the grid. ScpNode implements ICustomTypeDescriptor
 * so the grid shows only the properties that fit the current Action and the variable flags.
 * OnValidate checks the edited values, and OnCommit copies them back with StoreProps. OnInitialize
 * must run first, because every later call uses the node it creates.
 */
using System;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using RDD = Microsoft.SqlServer.Dts.Runtime.Design;
using DDW = Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://help.example/ssis/scp-task")]
	internal class ScpView : System.Windows.Forms.UserControl, IDisposable, DDW.IDTSTaskUIView
	{
		/// <summary>
		/// Fills the whole control, and its selected object is the ScpNode, so each grid edit goes
		/// straight into the node's fields.
		/// </summary>
		private DDW.LocalizablePropertyGrid	propertyGridGeneral;
		/// <summary>
		/// Null until OnInitialize assigns it, and OnValidate, OnCommit and IDisposable.Dispose all
		/// dereference it.
		/// </summary>
		private ScpView.ScpNode				m_scpNode;
		private System.ComponentModel.IContainer components;

		internal ScpView()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		~ScpView()
		{
			base.Dispose();
		}

		void IDisposable.Dispose()
		{
			base.Dispose();
			m_scpNode.Dispose();
		}

		/// <summary>
		/// Writes through the TaskHost that the node stored during OnInitialize, so the argument
		/// passed here is not read.
		/// </summary>
		public virtual void OnCommit(object taskHost)
		{
			m_scpNode.StoreProps();
		}

		public void OnInitialize(DDW.IDTSTaskUIHost treeHost,
				TreeNode viewNode,
				object taskHost,
				object connections)
		{
			// A null host throws ArgumentNullException, the cast below throws InvalidCastException
			// for a non-TaskHost, and a host whose inner object is not an ScpTask throws
			// ArgumentException.
			if (taskHost == null)	throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

			// Get task host
			TaskHost host = (TaskHost)taskHost;
			if (!(host.InnerObject is ScpTask))	throw new ArgumentException(Res.Scp.MustInitializeToTask, "taskHost");

			// The ScpNode constructor throws if connections is not a connection service or if the
			// host's site offers no variable service.
			m_scpNode = new ScpNode(host, connections);
			// Runs before the grid is bound, so the grid's first display shows the task's stored
			// values rather than empty fields.
			m_scpNode.LoadProps();

			// pass pseudo task to property grid
			propertyGridGeneral.LocalizableSelectedObject = m_scpNode;
		}

		public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
		{
		}

		public void OnSelection()
		{
		}

		/// <summary>
		/// Checks run in this order and only the first failure is reported; for example, an empty
		/// connection plus an empty Local yields only ConnectionInvalid. Local and Remote read the
		/// same fields as LocalVariable and RemoteVariable, so each check covers both modes.
		/// </summary>
		public void OnValidate(ref bool bViewIsValid, ref string reason)
		{
			if (string.IsNullOrEmpty(m_scpNode.ScpConnection))
			{
				bViewIsValid = false;
				reason = Res.Scp.ConnectionInvalid;
				return;
			}

			if (string.IsNullOrEmpty(m_scpNode.Local))
			{
				bViewIsValid = false;
				reason = Res.Scp.LocalInvalid;
				return;
			}

			if (string.IsNullOrEmpty(m_scpNode.Remote))
			{
				bViewIsValid = false;
				reason = Res.Scp.RemoteInvalid;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.propertyGridGeneral = new DDW.LocalizablePropertyGrid();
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
			// ScpView
			// 
			this.Controls.Add(this.propertyGridGeneral);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "ScpView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Index i must match the numeric value i of ScpTask.ActionTypes, because LoadProps indexes
		/// by (int)Action and GetAction casts the found index back to the enum.
		/// </summary>
		private static string[] ActionTypesString = new string[] {
			Res.Scp.ActionSendFiles, Res.Scp.ActionReceiveFiles};

		[DDW.SortProperties(new string[] { 
			"Name", 
			"Description",
			"StopOnFailure",
			"Action", 
			"IsLocalVariable",
			"Local", 
			"LocalVariable",
			"ScpConnection", 
			"IsRemoteVariable",
			"Remote", 
			"RemoteVariable"})]
		internal class ScpNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			// Source and target of every value the node edits: Name and Description live on the
			// host, and the rest live on its inner ScpTask.
			private TaskHost				m_taskHost;

			private RDD.IDtsConnectionService	m_connService;
			private RDD.IDtsVariableService	m_varService;

			private string					m_name;
			private string					m_description;
			private string					m_connection;
			private bool					m_stopOnFail;
			private string  				m_action;
			private bool					m_isLocalVariable;
			private bool					m_isRemoteVariable;
			// Shared by Local and LocalVariable, so switching which descriptor the grid shows does
			// not change the stored text.
			private string					m_local = string.Empty;
			private string					m_remote = string.Empty;

			public ScpNode(TaskHost taskHost, object connections)
			{
				m_taskHost = taskHost;
				// The direct cast lets null through to the check below but throws
				// InvalidCastException for any other type; the variable service uses 'as', so a
				// missing service also ends as null and throws.
				RDD.IDtsConnectionService connService =
					(Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService) connections;
				if (connService == null)
					throw new System.ArgumentNullException(
						string.Format(Res.Common.CantAccess, "IDtsConnectionService"));

				m_connService = connService;
				m_varService = taskHost.Site.GetService(
					typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService)) as
						Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService;

				if (m_varService == null)	throw new System.ArgumentNullException(
												string.Format(Res.Common.CantAccess, "IDtsVariableService"));
			}

			~ScpNode()
			{
				Dispose();
			}

			// Assignment order matters, because the Action, IsLocalVariable and IsRemoteVariable
			// setters clear Local and Remote when their value changes. Local and Remote are
			// therefore set last, or the loaded paths would be wiped.
			public void LoadProps()
			{
				this.Name					= m_taskHost.Name;
				this.Description			= m_taskHost.Description;

				ScpTask				myTask	= (ScpTask)m_taskHost.InnerObject;

				this.ScpConnection			= myTask.ScpConnection;
				this.StopOnFailure			= myTask.StopOnFailure;
				// Maps the enum to its display text, so a task holding the enum value 1 shows
				// ActionTypesString[1].
				this.Action					= ScpView.ActionTypesString[(int)myTask.Action];
				this.IsLocalVariable		= myTask.IsLocalVariable;
				this.Local					= myTask.Local;
				this.IsRemoteVariable		= myTask.IsRemoteVariable;
				this.Remote					= myTask.Remote;
			}

			public void StoreProps()
			{
				m_taskHost.Name				= this.Name;
				m_taskHost.Description		= this.Description;
				ScpTask				myTask	= (ScpTask)m_taskHost.InnerObject;

				myTask.ScpConnection			= this.ScpConnection;
				myTask.StopOnFailure			= this.StopOnFailure;
				// Turns the displayed text back into the enum, the reverse of the lookup in
				// LoadProps.
				myTask.Action					= GetAction();
				myTask.IsLocalVariable			= this.IsLocalVariable;
				myTask.Local					= this.Local;
				myTask.IsRemoteVariable			= this.IsRemoteVariable;
				myTask.Remote					= this.Remote;
			}

			public ScpTask.ActionTypes GetAction()
			{
				// Finds the position of the current Action text in ActionTypesString; if Action
				// equals ActionTypesString[1], the result is (ActionTypes)1.
				int nAction = Array.FindIndex(ScpView.ActionTypesString,
					delegate(string item) {return item == this.Action;});

				return (ScpTask.ActionTypes)nAction;
			}

			public void Dispose()
			{
			}

			#region ICustomTypeDescriptor Members

			public AttributeCollection GetAttributes()
			{
				return TypeDescriptor.GetAttributes(this, true);
			}

			public string GetClassName()
			{
				return TypeDescriptor.GetClassName(this, true);
			}

			public string GetComponentName()
			{
				return TypeDescriptor.GetComponentName(this, true);
			}

			public TypeConverter GetConverter()
			{
				return TypeDescriptor.GetConverter(this, true);
			}

			public EventDescriptor GetDefaultEvent()
			{
				return TypeDescriptor.GetDefaultEvent(this, true);
			}

			public PropertyDescriptor GetDefaultProperty()
			{
				return TypeDescriptor.GetDefaultProperty(this, true);
			}

			public object GetEditor(Type editorBaseType)
			{
				return TypeDescriptor.GetEditor(this, editorBaseType, true);
			}

			public EventDescriptorCollection GetEvents(Attribute[] attributes)
			{
				return TypeDescriptor.GetEvents(this, attributes, true);
			}

			public EventDescriptorCollection GetEvents()
			{
				return TypeDescriptor.GetEvents(this, true);
			}

			// this is where it all happens
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				// we get the full set of properties that would otherwise be returned
				PropertyDescriptorCollection properties =
					TypeDescriptor.GetProperties(this, attributes, true);

				// Only descriptors added to this list reach the grid, so the list sets both what
				// is visible and its order. Name, Description, StopOnFailure, Action and
				// ScpConnection come first, and the local and remote rows depend on the action.
				// Find is called with ignoreCase false, so names must match exactly.
				ArrayList orderedProperties = new ArrayList();

				orderedProperties.Add(properties.Find("Name", false));
				orderedProperties.Add(properties.Find("Description", false));
				orderedProperties.Add(properties.Find("StopOnFailure", false));
				orderedProperties.Add(properties.Find("Action", false));
				orderedProperties.Add(properties.Find("ScpConnection", false));

				// Shows either the variable picker or the connection picker for the local side;
				// since both read m_local, the same text appears under whichever is chosen.
				PropertyDescriptor pdLocal = IsLocalVariable ? 
					properties.Find("LocalVariable", false) : properties.Find("Local", false);

				PropertyDescriptor pdRemote = IsRemoteVariable ?
					properties.Find("RemoteVariable", false) : properties.Find("Remote", false);

				// Any Action value other than these two adds no local or remote rows. After Action
				// or a flag changes, RefreshProperties.All makes the grid call this method again.
				switch(GetAction())
				{
					case ScpTask.ActionTypes.SendFiles:
						orderedProperties.Add(properties.Find("IsLocalVariable", false));
						orderedProperties.Add(pdLocal);
						orderedProperties.Add(properties.Find("IsRemoteVariable", false));
						orderedProperties.Add(pdRemote);
						break;

					case ScpTask.ActionTypes.ReceiveFiles:
						orderedProperties.Add(properties.Find("IsLocalVariable", false));
						orderedProperties.Add(pdLocal);
						orderedProperties.Add(properties.Find("IsRemoteVariable", false));
						orderedProperties.Add(pdRemote);
						break;
				}

				// Copies the list into a typed array, which the PropertyDescriptorCollection
				// constructor needs.
				PropertyDescriptor[] orderedPropertiesArray = (PropertyDescriptor[])
					orderedProperties.ToArray(typeof(PropertyDescriptor));

				return new PropertyDescriptorCollection(orderedPropertiesArray);
			}

			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[] { });
			}

			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				// return target object to enable custom property handling
				// in a type converter and type editor
				return this;
			}
			
			#endregion ICustomTypeDescriptor Members

			#region Properties
			[LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			public string Name
			{
				get	{	return m_name;	}
				set	{	m_name = value;	}
			}

			[LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			public string Description
			{
				get	{	return m_description;	}
				set	{	m_description = value;	}
			}

			[LocalizablePropertyCategory(typeof(Res.Scp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Scp), "StopOnFailDescription")]
			public bool StopOnFailure
			{
				get { return m_stopOnFail; }
				set { m_stopOnFail = value; }
			}

			// ListAttribute names GetActionTypes as the source of the drop-down choices. A real
			// change clears Local and Remote, so paths picked for one direction do not carry over
			// to the other.
			[LocalizablePropertyCategory(typeof(Res.Scp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Scp), "ActionDescription")]
			[RefreshProperties(RefreshProperties.All)]
			[WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetActionTypes")]
			[TypeConverter(typeof(ListConverter))]
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			public string Action
			{
				get { return m_action; }
				set
				{
					if (m_action != value)
					{
						m_action = value;
						Local = string.Empty;
						Remote = string.Empty;
					}
				}
			}

			// Toggling clears Local because the stored text switches between a connection name and
			// a variable name. The refresh then swaps Local and LocalVariable in GetProperties.
			[LocalizablePropertyCategory(typeof(Res.Scp), "LocalCategory")]
			[LocalizablePropertyDescription(typeof(Res.Scp), "IsLocalDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsLocalVariable
			{
				get { return m_isLocalVariable; }
				set 
				{
					if (m_isLocalVariable != value)
					{
						m_isLocalVariable = value;
						Local = string.Empty;
					}
				}
			}

			// ConnectionAttribute names the FileConnectionType property, whose array lists the
			// connection types this picker accepts.
			[LocalizablePropertyCategory(typeof(Res.Scp), "LocalCategory")]
			[LocalizablePropertyDescription(typeof(Res.Scp), "LocalDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.ConnectionAttribute("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))]
			public string Local
			{
				get { return m_local; }
				set { m_local = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Scp), "LocalCategory")]
			[LocalizablePropertyDescription(typeof(Res.Scp), "LocalVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string LocalVariable
			{
				get { return m_local; }
				set { m_local = value; }
			}

			// Names ScpConnectionType as the list of accepted connection types for the remote
			// server.
			[LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
			[LocalizablePropertyDescription(typeof(Res.Scp), "ConnectionDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.ConnectionAttribute("ScpConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))]
			public string ScpConnection
			{
				get	{	return m_connection;	}
				set	{	m_connection = value;	}
			}

			[LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
			[LocalizablePropertyDescription(typeof(Res.Scp), "IsRemoteDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsRemoteVariable
			{
				get { return m_isRemoteVariable; }
				set
				{
					if (m_isRemoteVariable != value)
					{
						m_isRemoteVariable = value;
						Remote = string.Empty;
					}
				}
			}

			// Has no converter or editor, so the remote path is typed as plain text.
			[LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
			[LocalizablePropertyDescription(typeof(Res.Scp), "RemoteDescription")]
			public string Remote
			{
				get { return m_remote; }
				set { m_remote = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
			[LocalizablePropertyDescription(typeof(Res.Scp), "RemoteVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string RemoteVariable
			{
				get { return m_remote; }
				set { m_remote = value; }
			}
			#endregion //Properties

			#region ConnectionTypes
			// Hidden from the grid, and returns a new array on each read, so callers can't alter
			// what later reads see.
			[Browsable(false)]
			public string[] ScpConnectionType
			{
				get
				{
					return new string[] { "SSH" };
				}
			}

			[Browsable(false)]
			public string[] FileConnectionType
			{
				get
				{
					return new string[] { "FILE", "FLATFILE" };
				}
			}
			#endregion

			#region GetList
			// Returns the shared static array itself rather than a copy.
			public object[] GetActionTypes()
			{
				return ScpView.ActionTypesString;
			}
			#endregion

			[Browsable(false)]
			public TaskHost Host
			{
				get { return m_taskHost; }
			}
		}
	}
}
