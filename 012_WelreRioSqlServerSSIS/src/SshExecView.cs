/*
 * Provides the property-grid page for editing an SshExecTask in the SSIS task editor. OnInitialize
 * wraps the task host in a private ExecuteNode, copies the task's settings into it with LoadProps
 * and hands it to the grid. The user edits the node, OnValidate checks it, and OnCommit writes it
 * back with StoreProps. ExecuteNode is its own type descriptor, so the grid shows only the one
 * command property chosen by the current CommandType string. The three command properties share a
 * single backing field.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Data;
	using System.Design;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Resources;
	using System.Windows.Forms;
	using Microsoft.SqlServer.Dts.Design;
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.SqlServer.Dts.Runtime.Design;
	using Microsoft.SqlServer.Dts.Tasks.FtpTask;
	using Microsoft.SqlServer.Dts.Tasks.FileSystemTask;
	using DtsException = Microsoft.SqlServer.Dts.Runtime.DtsException;
	using DataTransformationServices.Controls;
	using Microsoft.DataTransformationServices.Controls;
	using WelreRio.SqlServer.SSIS.Attributes;

	/// <summary>
	/// SSH Execute View
	/// </summary>
	[HelpContext("http://www.vendor.example/ssis/ssh-execute-task")]
	class SshExecView : UserControl, IDisposable, IDTSTaskUIView
	{
		BasePropertyGrid propertyGridGeneral;
		ExecuteNode m_execNode;
		System.ComponentModel.IContainer components;
		/// <summary>
		/// Position in this array stands for the numeric value of SshExecTask.CommandTypes.
		/// LoadProps indexes the array by the enum value, and GetCommand turns a found position
		/// back into the enum, so reordering either side changes which command kind is stored.
		/// </summary>
		static string[] CommandTypesString = new string[] { Res.SshExec.CommandDirect, Res.SshExec.CommandFile, Res.SshExec.CommandVar };

		/// <summary>
		/// Constructor
		/// </summary>
		internal SshExecView()
		{
			InitializeComponent();
		}

		~SshExecView()
		{
			Dispose();
		}

		/// <summary>
		/// Component.Dispose releases the grid container through Dispose(bool); the node is
		/// disposed after it, which needs OnInitialize to have created the node.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose();
			m_execNode.Dispose();
		}

		/// <summary>
		/// Commit the values back to the task
		/// </summary>
		/// <param name="taskHost"></param>
		virtual public void OnCommit(Object taskHost)
		{
			// Nothing edited in the grid reaches the task until this runs.
			m_execNode.StoreProps();
		}

		/// <summary>
		/// Called when the view is initialized. "connections" is snapshot of the collection.
		/// </summary>
		/// <param name="treeHost">View hierarchy</param>
		/// <param name="viewNode">This view</param>
		/// <param name="taskHost">The task</param>
		public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, Object taskHost, object connections)
		{
			if (taskHost == null)
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

			// A non-null argument that is not a TaskHost fails at this cast with
			// InvalidCastException, before the inner-object check.
			TaskHost task = (TaskHost)taskHost;
			if (!(task.InnerObject is SshExecTask))
				throw new ArgumentException(Res.SshExec.MustInitializeToTask, "taskHost");

			m_execNode = new ExecuteNode(task, connections);
			// Loading before the grid receives the node makes the grid first show the task's
			// current settings.
			m_execNode.LoadProps();
			//
			// Set the values for the property grid.
			//
			propertyGridGeneral.LocalizableSelectedObject = m_execNode;
		}

		public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
		{
		}

		public void OnSelection()
		{
		}

		public void OnValidate(ref bool bViewIsValid, ref string reason)
		{
			// The checks run in order; the first failure sets the reason and stops.
			if (string.IsNullOrEmpty(m_execNode.ExecConnection))
			{
				bViewIsValid = false;
				reason = Res.SshExec.ConnectionInvalid;
				return;
			}


			// CommandDirect reads the shared command field, so this check also covers a file
			// connection or variable name chosen in the other command modes.
			if (string.IsNullOrEmpty(m_execNode.CommandDirect))
			{
				bViewIsValid = false;
				reason = Res.SshExec.CommandInvalid;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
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
			this.propertyGridGeneral.ToolbarVisible = true;
			// 
			// ZipView
			// 
			this.Controls.Add(this.propertyGridGeneral);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "ZipView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The SortProperties list and GetProperties give the grid the same fixed order.
		/// </summary>
		[SortProperties(new string[] { "Name", "Description", "ExecConnection",
			"StopOnFailure", "CommandType", "CommandDirect", "CommandFile", "CommandVariable", "OutputVariable", "ErrorVariable" })]
		private class ExecuteNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			TaskHost m_taskHost;
			IDtsConnectionService m_connService;
			IDtsVariableService m_varService;
			string m_name;
			string m_description;
			string m_connection = string.Empty;
			bool m_stopOnFail = true;
			string m_commandType = string.Empty;
			// One backing field for CommandDirect, CommandFile and CommandVariable; its meaning
			// depends on m_commandType.
			string m_command = string.Empty;
			string m_output = string.Empty;
			string m_error = string.Empty;

			public ExecuteNode(TaskHost taskHost, object connections)
			{
				m_taskHost = taskHost;

				// A non-null object that is not an IDtsConnectionService throws
				// InvalidCastException here; only null reaches the check below.
				IDtsConnectionService connService = (IDtsConnectionService)connections;
				if (connService == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));

				m_connService = connService;

				// The variable service comes from the task host's site, not from the caller.
				m_varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if (m_varService == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
			}

			~ExecuteNode()
			{
				Dispose();
			}

			public void LoadProps()
			{
				Name = m_taskHost.Name;
				Description = m_taskHost.Description;
				SshExecTask task = (SshExecTask)m_taskHost.InnerObject;
				ExecConnection = task.ExecConnection;
				StopOnFailure = task.StopOnFailure;
				// CommandType must be set before CommandDirect, because the CommandType setter
				// clears the command whenever the type string changes, and the reverse order would
				// wipe the loaded command.
				CommandType = SshExecView.CommandTypesString[(int)task.CommandType];
				CommandDirect = task.Command;
				OutputVariable = task.Output;
				ErrorVariable = task.Error;
			}

			public void StoreProps()
			{
				m_taskHost.Name = Name;
				m_taskHost.Description = Description;
				SshExecTask task = (SshExecTask)m_taskHost.InnerObject;
				task.ExecConnection = ExecConnection;
				task.StopOnFailure = StopOnFailure;
				// task.Command receives the shared command field whatever the type, so a file
				// connection or variable name is stored in that same property.
				task.CommandType = GetCommand();
				task.Command = CommandDirect;
				task.Output = OutputVariable;
				task.Error = ErrorVariable;
			}

			public SshExecTask.CommandTypes GetCommand()
			{
				// Matches by string against CommandTypesString: the second entry gives position 1,
				// which converts to the enum member whose value is 1. A string not in the array
				// gives -1.
				int index = Array.FindIndex(CommandTypesString, item => item == CommandType);
				return (SshExecTask.CommandTypes)index;
			}
			#region IDisposable members

			public void Dispose()
			{
			}
			#endregion

			#region ICustomTypeDescriptor members
			public AttributeCollection GetAttributes()
			{
				// Each pass-through calls TypeDescriptor with noCustomTypeDesc set to true. That
				// reads the class's own metadata instead of calling back into this
				// ICustomTypeDescriptor and recursing.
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

			// Builds the grid's list by hand: the five fixed properties, then only the command
			// property that matches the current CommandType, then the two result variables. The
			// other two command properties stay hidden even though they hold the same value.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				// Get the collection of properties
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);

				// Create a collection object to hold property descriptors
				ArrayList props = new ArrayList();
				props.Add(pdc.Find("Name", false));
				props.Add(pdc.Find("Description", false));
				props.Add(pdc.Find("ExecConnection", false));
				props.Add(pdc.Find("StopOnFailure", false));
				props.Add(pdc.Find("CommandType", false));

				string cmdName = null;
				SshExecTask.CommandTypes cmd = GetCommand();
				// Uses the enum from GetCommand, so a change of CommandType brings up a different
				// command editor once the grid re-reads the properties.
				switch (cmd)
				{
					case SshExecTask.CommandTypes.CommandDirect:
						cmdName = "CommandDirect";
						break;
					case SshExecTask.CommandTypes.CommandFile:
						cmdName = "CommandFile";
						break;
					case SshExecTask.CommandTypes.CommandVariable:
						cmdName = "CommandVariable";
						break;
				}

				props.Add(pdc.Find(cmdName, false));
				props.Add(pdc.Find("OutputVariable", false));
				props.Add(pdc.Find("ErrorVariable", false));

				// Convert the list of PropertyDescriptors to a collection that the
				// ICustomTypeDescriptor can use.
				PropertyDescriptor[] propArray = (PropertyDescriptor[])props.ToArray(
					 typeof(PropertyDescriptor));

				// Return the collection
				return new PropertyDescriptorCollection(propArray);
			}

			public PropertyDescriptorCollection GetProperties()
			{
				// The parameterless overload applies no attribute filter.
				return GetProperties(new Attribute[] { });
			}

			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}
			#endregion

			#region custom properties
			/// <summary>
			/// Here you can declare the properties shown to the user
			/// </summary>
			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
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

			// The Connection attribute refers by name to ExecConnectionType below.
			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "ConnectionDescription")]
			[Connection("ExecConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))]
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

			// RefreshProperties.All makes the grid query GetProperties again after a change, which
			// swaps the visible command property; the choices come from GetCommandTypes, named in
			// the List attribute.
			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "CommandTypeDescription")]
			[RefreshProperties(RefreshProperties.All)]
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[List("GetCommandTypes")]
			[TypeConverter(typeof(ListConverter))]
			[NonEssential]
			public string CommandType
			{
				get { return m_commandType; }
				set
				{
					// Only a real change clears the command, so picking the same type again keeps
					// the text. Switching from direct to file mode, for example, empties the
					// shared field so a connection name can go there.
					if (m_commandType != value)
					{
						m_commandType = value;
						CommandDirect = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "CommandDirectDescription")]
			[Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
			[TextDialog("Enter the command", "ValidateDirect")]
			public string CommandDirect
			{
				get { return m_command; }
				set { m_command = value; }
			}

			// Shares m_command with CommandDirect and CommandVariable.
			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "CommandFileDescription")]
			[Connection("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))]
			public string CommandFile
			{
				get { return m_command; }
				set { m_command = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "CommandVarDescription")]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string CommandVariable
			{
				get { return m_command; }
				set { m_command = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "OutputVarDescription")]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string OutputVariable
			{
				get { return m_output; }
				set { m_output = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "ErrorVarDescription")]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string ErrorVariable
			{
				get { return m_error; }
				set { m_error = value; }
			}

			// Named by the Connection attribute on ExecConnection; Browsable(false) keeps it out
			// of the grid.
			[Browsable(false)]
			public string[] ExecConnectionType
			{
				get { return new string[] { "SSH" }; }
			}

			// Named by the Connection attribute on CommandFile.
			[Browsable(false)]
			public string[] FileConnectionType
			{
				get { return new string[] { "FILE" }; }
			}

			public object[] GetCommandTypes()
			{
				// Returns the static array itself, so the list offers the three strings in the
				// enum's order.
				return CommandTypesString;
			}

			// Named by the TextDialog attribute on CommandDirect; it accepts every value and
			// leaves errMessage untouched.
			public bool ValidateDirect(string value, ref string errMessage)
			{
				bool valid = true;
				return valid;
			}
			#endregion

			#region accessors

			[Browsable(false)]
			public Microsoft.SqlServer.Dts.Runtime.TaskHost Host
			{
				get { return m_taskHost; }
			}

			#endregion
		}
	}
}
