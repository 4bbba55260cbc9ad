/*
 * Provides the property-grid page that edits an SSH execute task in the designer. On
 * initialization the view wraps the task host in an ExecuteNode, copies the host's name and
 * description and the task's settings into it, and hands the node to the grid. Edits stay in the
 * node until OnCommit writes them back to the task. ExecuteNode acts as its own type descriptor,
 * so the grid shows a fixed list of properties in which only the command field matching the chosen
 * command type appears. The three command fields share one backing value, and changing the command
 * type clears it.
 */
using System;
using System.Collections;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Collections.Generic;
using Microsoft.NetEnterpriseServers.ExceptionMessageBox;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.product-help.example/ssis/ssh-execute-task")]
	internal class SshExecView : UserControl, IDTSTaskUIView
	{
		#region members
		private LocalizablePropertyGrid propertyGridGeneral;
		private ExecuteNode m_execNode;
		private IContainer components = null;

		#region to-be-exposed
		/// <summary>
		/// Display strings for the command types. The position of each entry serves as the numeric
		/// value of the task's command type in both directions, so their order must match that
		/// enum's values.
		/// </summary>
		private static string[] CommandTypesString = new string[] { 
			Res.SshExec.CommandDirect, Res.SshExec.CommandFile, Res.SshExec.CommandVar
		};

		/// <summary>
		/// Holds an editable copy of the task's settings. Its attributes name helper members such
		/// as ExecConnectionType and GetCommandTypes by string, so those members must keep their
		/// names.
		/// </summary>
		[SortProperties(new string[] {
			"Name",
			"Description",
			"ExecConnection",
			"StopOnFailure",
			"CommandType",
			"CommandDirect",
			"CommandFile",
			"CommandVariable",
			"OutputVariable",
			"ErrorVariable"
		})]
		class ExecuteNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			#region members

			//Task host passed by the PropertyGrid
			TaskHost m_taskHost = null;
			//Service used to get connection names
			IDtsConnectionService m_connService = null;
			//Service used to get variables names for command and execution results
			IDtsVariableService m_varService = null;

			private string m_name;
			private string m_description;
			private string m_connection = "";
			private bool m_stopOnFail = true;
			private string m_commandType = "";
			private string m_command = "";
			private string m_output = "";
			private string m_error = ""; 
			
			#endregion

			#region construction / destruction

			// The connection service arrives as a plain object and is cast; a value of another
			// type throws an invalid cast, and null is reported as an ArgumentNullException. The
			// variable service is looked up through the task host's site, so the host must be
			// sited.
			public ExecuteNode(TaskHost taskHost, object connections)
			{
				m_taskHost = taskHost;

				//Get the service used to get the Connections
				IDtsConnectionService connService = (IDtsConnectionService)connections;
				
				if (connService == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));

				m_connService = connService;

				//Get the service used to get the Variables
				m_varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				
				if (m_varService == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
			}

			~ExecuteNode()
			{
				Dispose();
			}
			#endregion

			// CommandType is assigned before CommandDirect because changing the command type
			// clears the shared command text; in the other order the loaded command would be
			// wiped. The command is always loaded through CommandDirect, which works because all
			// three command properties use the same field.
			public void LoadProps()
			{
				Name = m_taskHost.Name;
				Description = m_taskHost.Description;
				SshExecTask task = (SshExecTask)m_taskHost.InnerObject;

				ExecConnection = task.ExecConnection;
				StopOnFailure = task.StopOnFailure;
				// For example, a task command type with value 1 shows the second display string.
				CommandType = CommandTypesString[(int)task.CommandType];
				CommandDirect = task.Command;
				OutputVariable = task.Output;
				ErrorVariable = task.Error;
			}

			// Reverse of LoadProps: the command type's display string is turned back into the enum
			// by GetCommand.
			public void StoreProps()
			{
				m_taskHost.Name = Name;
				m_taskHost.Description = Description; 
				SshExecTask task = (SshExecTask)m_taskHost.InnerObject;
			
				task.ExecConnection = ExecConnection;
				task.StopOnFailure = StopOnFailure;
				task.CommandType = GetCommand();
				task.Command	 = CommandDirect;
				task.Output = OutputVariable;
				task.Error = ErrorVariable;
			}

			// Finds the position of the current display string in CommandTypesString and casts it
			// to the enum; a string not in the list gives -1.
			public SshExecTask.CommandTypes GetCommand()
			{
				int index = Array.FindIndex(CommandTypesString, delegate(string item) {
					return item == CommandType;
				});

				return (SshExecTask.CommandTypes)index;
			}

			#region IDisposable Members

			public void Dispose()
			{
			}
			#endregion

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

			// Returns only the properties the grid should show, in a fixed order, rather than
			// every public property. Of the three command properties, only the one matching
			// GetCommand is added; for instance, CommandFile is added when the type string is the
			// second entry. The grid asks again whenever CommandType changes, because that
			// property carries RefreshProperties.All.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection ret = TypeDescriptor.GetProperties(this, attributes, true);

				ArrayList filtered = new ArrayList();
				filtered.Add(ret.Find("Name", false));
				filtered.Add(ret.Find("Description", false));
				filtered.Add(ret.Find("ExecConnection", false));
				filtered.Add(ret.Find("StopOnFailure", false));
				filtered.Add(ret.Find("CommandType", false));

				string property = null;
				SshExecTask.CommandTypes type = GetCommand();

				switch (type)
				{
					case SshExecTask.CommandTypes.CommandDirect:
						property = "CommandDirect";
						break;
					case SshExecTask.CommandTypes.CommandFile:
						property = "CommandFile";
						break;
					case SshExecTask.CommandTypes.CommandVar:
						property = "CommandVariable";
						break;
				}
				filtered.Add(ret.Find(property, false));
				filtered.Add(ret.Find("OutputVariable", false));
				filtered.Add(ret.Find("ErrorVariable", false));

				PropertyDescriptor[] props = (PropertyDescriptor[])filtered.ToArray(typeof(PropertyDescriptor));

				return new PropertyDescriptorCollection(props);
			}

			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[] { });
			}

			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}
			#endregion

			[LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			public string Name
			{
				get { return m_name; }
				set { m_name = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
			public string Description
			{
				get { return m_description; }
				set { m_description = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "ConnectionDescription")]
			[TypeConverter(typeof(ConnectionEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("ExecConnectionType")]
			public string ExecConnection
			{
				get { return m_connection; }
				set { m_connection = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "StopOnFailDescription")]
			public bool StopOnFailure
			{
				get { return m_stopOnFail; }
				set { m_stopOnFail = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "CommandTypeDescription")]
			[RefreshProperties(RefreshProperties.All)]
			[TypeConverter(typeof(ListConverter))]			
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.List("GetCommandTypes")]
			public string CommandType
			{
				get { return m_commandType; }
				set 
				{
					// Only a real change clears the command, so reselecting the same type keeps
					// the text. The clear stops, say, a file connection name from being offered as
					// a variable name after a switch.
					if (m_commandType != value)
					{
						m_commandType = value;
						CommandDirect = "";
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "CommandDirectDescription")]
			[Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.TextDialog("Enter the command", "ValidateDirect")]
			public string CommandDirect
			{
				get { return m_command; }
				set { m_command = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "CommandFileDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))]
			public string CommandFile
			{
				// Reads the same field as CommandDirect and CommandVariable; only the attributes
				// differ, giving a connection picker here, a variable picker for CommandVariable
				// and a text dialog for direct commands.
				get { return (string)m_command; }
				set { m_command = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "CommandVarDescription")]
			[TypeConverter(typeof(VariableEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			public string CommandVariable
			{
				get { return m_command; }
				set { m_command = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "OutputVarDescription")]
			[TypeConverter(typeof(VariableEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			public string OutputVariable
			{
				get { return m_output; }
				set { m_output = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "ErrorVarDescription")]
			[TypeConverter(typeof(VariableEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			public string ErrorVariable
			{
				get { return m_error; }
				set { m_error = value; }
			}

			#region implement connection query attribute
			// Hidden from the grid and referred to by string from the Connection attribute on
			// ExecConnection.
			[Browsable(false)]
			public string[] ExecConnectionType
			{
				get { return new string[] { "SSH"} ; }
			}
			// Plays the same role for CommandFile, returning two connection types instead of one.
			[Browsable(false)]
			public string[] FileConnectionType
			{
				get { return new string[] { "FILE", "FLATFILE"}; }
			}
			#endregion

			#region implement list query attribute
			// Named by the List attribute on CommandType. It returns the same display strings that
			// GetCommand searches, so any value taken from this list maps to a command type.
			public object[] GetCommandTypes()
			{
				return CommandTypesString;
			}
			#endregion

			#region implement text dialog validation attribute
			public bool ValidateDirect(string value, ref string errMessage)
			{
				bool result = true;
				return result;
			}
			#endregion


			#region ISelectionNode Members

			// Hidden from the grid; gives ISelectionNode callers the task host passed to the
			// constructor.
			[Browsable(false)]
			public TaskHost Host
			{
				get { return m_taskHost; }
			}
			#endregion

		}
		#endregion

		#endregion

		#region construction / destruction
		internal SshExecView()
		{
			InitializeComponent();
		}

		~SshExecView()
		{
			Dispose();
		}
		#endregion

		#region IDisposable Members

		void IDisposable.Dispose()
		{
			base.Dispose();
			m_execNode.Dispose();
		}
		#endregion

		#region IDTSTaskUIView Members
		/// <summary>
		/// The taskHost argument is not read, because the node already holds the host from
		/// OnInitialize, which must have run first.
		/// </summary>
		public virtual void OnCommit(object taskHost)
		{
			m_execNode.StoreProps();
		}

		/// <summary>
		/// Checks the argument before casting, so null gives ArgumentNullException and a host
		/// wrapping another task gives ArgumentException. It then builds the node and fills it from
		/// the task, and only then hands it to the grid, so the grid's first display shows the
		/// loaded values.
		/// </summary>
		public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
		{
			if (taskHost == null)
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

			TaskHost th = (TaskHost)taskHost;

			if (!(th.InnerObject is SshExecTask))
				throw new ArgumentException(Res.SshExec.MustInitializeToTask, "taskHost");

			m_execNode = new ExecuteNode(th, connections);
			m_execNode.LoadProps();
			propertyGridGeneral.LocalizableSelectedObject = m_execNode;
		}

		public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
		{
		}

		public void OnSelection()
		{
		}

		/// <summary>
		/// Stops at the first failing check, so an empty connection is reported even if the command
		/// is empty too. Reading CommandDirect covers every command type, since all three share one
		/// field; when both checks pass, the flags are left untouched.
		/// </summary>
		public void OnValidate(ref bool bViewIsValid, ref string reason)
		{
			if (string.IsNullOrEmpty(m_execNode.ExecConnection))
			{
				bViewIsValid = false;
				reason = Res.SshExec.ConnectionInvalid;
				return;
			}
			if (string.IsNullOrEmpty(m_execNode.CommandDirect))
			{
				bViewIsValid = false;
				reason = Res.SshExec.CommandInvalid;
				return;
			}
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Frees the designer container before letting the base control dispose itself.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a single property grid that fills the control, grouped by category, with its
		/// toolbar hidden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.propertyGridGeneral = new Microsoft.DataTransformationServices.Controls.LocalizablePropertyGrid();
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
			// SshExecView
			// 
			this.Controls.Add(this.propertyGridGeneral);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "ZipView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
