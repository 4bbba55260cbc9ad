/*
 * Property-grid page of the SSH execute task editor. OnInitialize wraps the task host in an
 * ExecuteNode, copies the task's values into it with LoadProps and shows it in the grid; OnCommit
 * copies them back with StoreProps. ExecuteNode describes itself to the grid through
 * ICustomTypeDescriptor, so only the command property that matches the chosen command type is
 * listed. The three command properties share one field, and cmdList maps command type labels to
 * SshExecTask.CommandTypes values by position.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.welrerio.example/ssis/ssh-execute-task")]
	sealed class SshExecView : UserControl, IDisposable, IDTSTaskUIView
	{
		#region Ctor and Dtor

		internal SshExecView()
		{
			InitializeComponent();
		}
		~SshExecView()
		{
			Dispose();
		}
		#endregion

		#region IDTSTaskUIView

		void IDisposable.Dispose()
		{
			Dispose();
			m_node.Dispose();
		}

		/// <summary>
		/// The taskHost argument is not used; the node writes to the host it was built with.
		/// </summary>
		public void OnCommit(object taskHost)
		{
			m_node.StoreProps();
		}

		/// <summary>
		/// The node is loaded before it is given to the grid, so the grid first shows the task's
		/// stored values.
		/// </summary>
		public void OnInitialize(IDTSTaskUIHost taskUIHost, TreeNode viewNode, object taskHost, object connectionService)
		{
			if (taskHost == null)
			{
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}
			TaskHost m = (TaskHost)taskHost;
			if (!(m.InnerObject is SshExecTask))
			{
				throw new ArgumentException(Res.SshExec.MustInitializeToTask, "taskHost");
			}
			m_node = new ExecuteNode(m, connectionService);
			m_node.LoadProps();
			m_propGrid.LocalizableSelectedObject = m_node;
		}

		public void OnLoseSelection(ref bool allowSelection, ref string message)
		{
		}

		public void OnSelection()
		{
		}

		/// <summary>
		/// Checks the connection before the command and only ever sets result to false.
		/// CommandDirect reads the field it shares with CommandFile and CommandVariable, so this
		/// check covers whichever command kind is selected.
		/// </summary>
		public void OnValidate(ref bool result, ref string message)
		{
			if (string.IsNullOrEmpty(m_node.ExecConnection))
			{
				result = false;
				message = Res.SshExec.ConnectionInvalid;
				return;
			}
			if (string.IsNullOrEmpty(m_node.CommandDirect))
			{
				result = false;
				message = Res.SshExec.CommandInvalid;
				return;
			}
		}
		#endregion

		#region Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_components != null)
			{
				m_components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Designer layout: a single categorized property grid that fills the whole control.
		/// </summary>
		private void InitializeComponent()
		{
			m_components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.m_propGrid = new BasePropertyGrid();
			this.SuspendLayout();
			// 
			// m_propGrid
			// 
			this.m_propGrid.CommandsVisibleIfAvailable = false;
			this.m_propGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_propGrid.LocalizableSelectedObject = null;
			this.m_propGrid.Location = new System.Drawing.Point(0, 0);
			this.m_propGrid.Name = "m_propGrid";
			this.m_propGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.m_propGrid.Size = new System.Drawing.Size(357, 376);
			this.m_propGrid.TabIndex = 0;
			this.m_propGrid.ToolbarVisible = true;
			// 
			// SshExecView
			// 
			this.Controls.Add(this.m_propGrid);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "SshExecView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);

		}
		#endregion

		#region Nested Classes

		/// <summary>
		/// Grid object for the task's settings. GetProperties follows this same order, but leaves
		/// out the two command properties that don't match the command type.
		/// </summary>
		[SortProperties("Name", "Description", "ExecConnection", "StopOnFailure", "CommandType", "CommandDirect", "CommandFile", "CommandVariable", "OutputVariable", "ErrorVariable")]
		sealed class ExecuteNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			#region Ctor and Dtor

			/// <summary>
			/// The connection service arrives as an object and is cast. The variable service comes
			/// from the task host's site, so a host whose site lacks it fails here.
			/// </summary>
			public ExecuteNode(TaskHost th, object s)
			{
				m_taskHost = th;

				IDtsConnectionService cs = (IDtsConnectionService)s;
				if (cs == null)
				{
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "connection service"));
				}
				m_connSrv = cs;

				m_varSrv = th.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if (m_varSrv == null)
				{
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "variable service"));
				}
			}
			~ExecuteNode()
			{
				Dispose();
			}
			#endregion

			#region Public members

			/// <summary>
			/// CommandType must be set before CommandDirect. Its setter clears the shared command
			/// field whenever the label changes, for example from the initial empty string to the
			/// first cmdList entry, and that would wipe a command loaded earlier.
			/// </summary>
			public void LoadProps()
			{
				Name = m_taskHost.Name;
				Description = m_taskHost.Description;

				SshExecTask execTask = (SshExecTask)m_taskHost.InnerObject;

				ExecConnection = execTask.ExecConnection;
				StopOnFailure = execTask.StopOnFailure;
				// The task's CommandTypes value is used as an index, selecting the cmdList entry
				// at that position.
				CommandType = cmdList[(int)execTask.CommandType];
				CommandDirect = execTask.Command;
				OutputVariable = execTask.Output;
				ErrorVariable = execTask.Error;
			}
			public void StoreProps()
			{
				m_taskHost.Name = Name;
				m_taskHost.Description = Description;

				SshExecTask execTask = (SshExecTask)m_taskHost.InnerObject;

				execTask.ExecConnection = ExecConnection;
				execTask.StopOnFailure = StopOnFailure;
				// CommandDirect is stored whatever the command kind, because it also holds the
				// file connection or variable name when one of those is chosen.
				execTask.CommandType = GetCommand();
				execTask.Command = CommandDirect;
				execTask.Output = OutputVariable;
				execTask.Error = ErrorVariable;
			}
			/// <summary>
			/// Maps the label back to an enum by its position in cmdList. For example, the second
			/// label gives index 1, which is cast to the CommandTypes value 1; a label not in the
			/// list gives -1.
			/// </summary>
			public SshExecTask.CommandTypes GetCommand()
			{
				return (SshExecTask.CommandTypes)Array.FindIndex(cmdList, (item) => { return item == CommandType; });
			}
			#endregion

			#region Implementation of IDisposable

			public void Dispose()
			{
			}
			#endregion

			#region Implementation of ICustomTypeDescriptor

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
			/// <summary>
			/// Builds a fixed-order list in which only one command property appears, chosen by
			/// GetCommand. For example, with the file label selected, CommandFile is listed with
			/// its connection editor while CommandDirect and CommandVariable stay hidden.
			/// </summary>
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this, attributes, true);

				System.Collections.ArrayList m_props = new System.Collections.ArrayList();

				m_props.Add(properties.Find("Name", false));
				m_props.Add(properties.Find("Description", false));
				m_props.Add(properties.Find("ExecConnection", false));
				m_props.Add(properties.Find("StopOnFailure", false));
				m_props.Add(properties.Find("CommandType", false));

				string pNameCommand = null;
				switch (GetCommand())
				{
					case SshExecTask.CommandTypes.Direct:
						pNameCommand = "CommandDirect";
						break;
					case SshExecTask.CommandTypes.File:
						pNameCommand = "CommandFile";
						break;
					case SshExecTask.CommandTypes.Variable:
						pNameCommand = "CommandVariable";
						break;
				}

				m_props.Add(properties.Find(pNameCommand, false));

				m_props.Add(properties.Find("OutputVariable", false));
				m_props.Add(properties.Find("ErrorVariable", false));

				return new PropertyDescriptorCollection((PropertyDescriptor[])m_props.ToArray(typeof(PropertyDescriptor)));
			}
			/// <summary>
			/// An empty attribute array applies no filter.
			/// </summary>
			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[] { });
			}
			/// <summary>
			/// Every descriptor belongs to the node itself.
			/// </summary>
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}
			#endregion

			#region Public properties

			[LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "NameDescription")]
			public string Name
			{
				get { return m_name; }
				set { m_name = value; }
			}
			[LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DescDescription")]
			public string Description
			{
				get { return m_desc; }
				set { m_desc = value; }
			}

			[ConnectionAttribute("ExecConnectionType")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SshExec), "SettingsCategory")]
			[TypeConverter(typeof(ConnectionEditor))]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SshExec), "ConnectionDescription")]
			public string ExecConnection
			{
				get { return execConnection; }
				set { execConnection = value; }
			}

			[LocalizablePropertyCategoryAttribute(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SshExec), "StopOnFailDescription")]
			public bool StopOnFailure
			{
				get { return stopOnFail; }
				set { stopOnFail = value; }
			}

			[ListAttribute("GetCommandTypes")]
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[RefreshProperties(RefreshProperties.All)]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SshExec), "CommandTypeDescription")]
			[NonEssential]
			[TypeConverter(typeof(ListConverter))]
			public string CommandType
			{
				get
				{
					return commandType;
				}
				// Only a real change clears the command, so a file connection name is not carried
				// over as a variable or direct command; setting the same label keeps the command.
				// RefreshProperties.All makes the grid re-read the property list, so the matching
				// command property appears.
				set
				{
					if (commandType != value)
					{
						commandType = value;
						CommandDirect = string.Empty;
					}
				}
			}

			[TextDialogAttribute("Enter the command", "ValidateDirect")]
			[Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SshExec), "CommandDirectDescription")]
			public string CommandDirect
			{
				get { return m_cmd; }
				set { m_cmd = value; }
			}

			[ConnectionAttribute("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SshExec), "CommandFileDescription")]
			public string CommandFile
			{
				// Same backing field as CommandDirect, shown with a connection editor.
				get { return m_cmd; }
				set { m_cmd = value; }
			}

			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SshExec), "CommandVarDescription")]
			public string CommandVariable
			{
				// Same backing field again, shown with a variable editor.
				get { return m_cmd; }
				set { m_cmd = value; }
			}

			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SshExec), "OutputVarDescription")]
			public string OutputVariable
			{
				get { return m_outVar; }
				set { m_outVar = value; }
			}

			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SshExec), "ErrorVarDescription")]
			public string ErrorVariable
			{
				get { return m_errVar; }
				set { m_errVar = value; }
			}

			/// <summary>
			/// Its name matches the ConnectionAttribute argument on ExecConnection. It is hidden
			/// from the grid and lists only the SSH connection type.
			/// </summary>
			[Browsable(false)]
			public string[] ExecConnectionType
			{
				get
				{
					return new string[] { Res.Connections.SshType };
				}
			}

			/// <summary>
			/// Counterpart for CommandFile, listing only the file connection type.
			/// </summary>
			[Browsable(false)]
			public string[] FileConnectionType
			{
				get
				{
					return new string[] { Res.Connections.FileType };
				}
			}

			/// <summary>
			/// Named by the ListAttribute on CommandType; it returns the shared cmdList array
			/// itself, not a copy.
			/// </summary>
			public object[] GetCommandTypes()
			{
				//this must match with SshExecTask.CommandTypes and size of cmdList
				object[] types = cmdList;
				return types;
			}

			/// <summary>
			/// Accepts any text and leaves errorMessage unchanged.
			/// </summary>
			public bool ValidateDirect(string text, ref string errorMessage)
			{
				return true;
			}

			[Browsable(false)]
			public TaskHost Host
			{
				get
				{
					return m_taskHost;
				}
			}
			#endregion

			#region Members
			TaskHost m_taskHost;
			IDtsConnectionService m_connSrv;
			IDtsVariableService m_varSrv;

			string m_name;
			string m_desc;
			string execConnection = string.Empty;
			/// <summary>
			/// A new node stops on failure by default; m_name and m_desc stay null until LoadProps
			/// runs.
			/// </summary>
			bool stopOnFail = true;
			string commandType = string.Empty;
			string m_cmd = string.Empty;
			string m_outVar = string.Empty;
			string m_errVar = string.Empty;

			#endregion
		}
		#endregion

		#region Members

		BasePropertyGrid m_propGrid;
		ExecuteNode m_node;
		System.ComponentModel.IContainer m_components;

		/// <summary>
		/// Position in this array is the CommandTypes value. The array is shared by all views and
		/// filled once from resource strings.
		/// </summary>
		static string[] cmdList = new string[]
		{
			Res.SshExec.CommandDirect,
			Res.SshExec.CommandFile,
			Res.SshExec.CommandVar
		};
		#endregion
	}
}
