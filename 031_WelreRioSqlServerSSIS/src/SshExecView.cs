/*
 * A property-grid page that edits an SSH execute task. OnInitialize wraps the task host in an
 * ExecuteNode, copies the task's values into it through LoadProps, and binds it to the grid. Grid
 * edits change only the node's fields until OnCommit calls StoreProps to write them back. The node
 * acts as its own type descriptor, so the grid shows just one of the three command properties,
 * chosen by the command type. All three command properties read and write the same field, which
 * OnValidate requires to be non-empty along with the connection.
 */
using System;
using System.Windows.Forms;
using dts = Microsoft.SqlServer.Dts.Runtime;
using dtspipe = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DTSCustomControls;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.IO;
using System.Collections;

using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContextAttribute("http://www.vendor.example/ssis/ssh-execute-task")]
	internal sealed class SshExecView	: System.Windows.Forms.UserControl, IDTSTaskUIView, IDisposable
	{
		#region Static Variables
		/// <summary>
		/// Position i must match CommandTypes value i. LoadProps indexes this array by the enum
		/// value, and GetCommand maps a display string back to its position. For example, value 1
		/// gives CommandStrings[1], and that string maps back to 1.
		/// </summary>
		private static string[] CommandStrings = new string[]
		{
			Res.SshExec.CommandDirect,
			Res.SshExec.CommandFile,
            Res.SshExec.CommandVar
		};
		#endregion

		#region Controls
		private BasePropertyGrid propertyGrid;
		#endregion

		#region Private Variables
		/// <summary>
		/// This is set only in OnInitialize, so OnCommit, OnValidate and the explicit Dispose need
		/// OnInitialize to have run first.
		/// </summary>
		private ExecuteNode node;
		#endregion

		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.propertyGrid = new BasePropertyGrid();
			this.SuspendLayout();
			// 
			// propertyGrid
			// 
			this.propertyGrid.CommandsVisibleIfAvailable = false;
			this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid.LocalizableSelectedObject = null;
			this.propertyGrid.Location = new System.Drawing.Point(0, 0);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGrid.Size = new System.Drawing.Size(357, 376);
			this.propertyGrid.TabIndex = 0;
			this.propertyGrid.ToolbarVisible = true;
			// 
			// SshExecView
			// 
			this.Controls.Add(this.propertyGrid);
			this.Font = new System.Drawing.Font(System.Windows.Forms.Control.DefaultFont.FontFamily, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "SshExecView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}
		#endregion

		internal SshExecView()
		{
			InitializeComponent();
		}

		#region Dispose
		~SshExecView()
		{
			base.Dispose();
		}

		void IDisposable.Dispose()
		{
			base.Dispose();
			node.Dispose();
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		public void OnCommit(object seed)
		{
			node.StoreProps();
		}

		public void OnInitialize(IDTSTaskUIHost taskHost, System.Windows.Forms.TreeNode viewNode,
			object task, object connections)
		{
			if (task == null)
				throw new ArgumentNullException("task", Res.Common.CantInitializeToNull);

			// The task object must be a TaskHost, or this cast throws InvalidCastException before
			// the inner-object check runs.
			dts.TaskHost host = (dts.TaskHost) task;
			if (!(host.InnerObject is SshExecTask))
				throw new ArgumentException(Res.SshExec.MustInitializeToTask, "task");

			node = new ExecuteNode(host, connections);
			node.LoadProps();

			// The grid is bound to the node, so edits stay in the node until OnCommit.
			propertyGrid.LocalizableSelectedObject = node;
		}

		public void OnLoseSelection(ref bool validSelection, ref string message)
		{
		}

		public void OnValidate(ref bool validSelection, ref string message)
		{
			// The connection is checked first and only one message is reported: if both values are
			// empty, the message is ConnectionInvalid. CommandDirect shares its field with
			// CommandFile and CommandVariable, so this check covers whichever command source is
			// selected.
			if (string.IsNullOrEmpty(node.ExecConnection))
			{
				validSelection = false;
				message = Res.SshExec.ConnectionInvalid;
			}
			else
				if (string.IsNullOrEmpty(node.CommandDirect))
				{
					validSelection = false;
					message = Res.SshExec.CommandInvalid;
				}
		}

		public void OnSelection()
		{
		}

#region Node class
		[Microsoft.DataTransformationServices.Controls.SortProperties(new string[] { "Name", "Description", "ExecConnection", "StopOnFailure", "CommandType", "CommandDirect", "CommandFile", "CommandVariable", "OutputVariable", "ErrorVariable" })]
		private sealed class ExecuteNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			dts.TaskHost host;
			IDtsConnectionService connectionService;
			IDtsVariableService variableService;

			private string name;
			private string description;
			private string connection = string.Empty;
			private bool stopOnFailure = true;
			private string commandType = string.Empty;
			private string commandDirect = string.Empty;
			private string outputVariable = string.Empty;
			private string errorVariable = string.Empty;

			// The connectionService argument must implement IDtsConnectionService, or the cast
			// throws InvalidCastException. A null argument is rejected by the check below.
			public ExecuteNode(dts.TaskHost host, object connectionService)
			{
				this.host = host;

				IDtsConnectionService cs = (IDtsConnectionService)connectionService;

				if (cs == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));

				this.connectionService = cs;


				// The variable service comes from the Site of the host seen as a DtsContainer, not
				// from the argument passed in.
				this.variableService = ((dts.DtsContainer)host).Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;

				if (this.variableService == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
			}

			~ExecuteNode()
			{
				Dispose();
			}

			// Copies the host and task values into the node's fields. The command type is stored
			// as its display string, so an enum value outside 0 to 2 makes the array index throw.
			public void LoadProps()
			{
				name = host.Name;
				description = host.Description;

				SshExecTask task = (SshExecTask)host.InnerObject;
				connection = task.ExecConnection;
				stopOnFailure = task.StopOnFailure;
				commandType = SshExecView.CommandStrings[(int)task.CommandType];
				commandDirect = task.Command;
				outputVariable = task.Output;
				errorVariable = task.Error;
			}

			// Writes the fields back to the host and task. GetCommand turns the display string
			// back into the enum, and every command source is stored in task.Command.
			public void StoreProps()
			{
				host.Name = name;
				host.Description = description;

				SshExecTask task = (SshExecTask)host.InnerObject;
				task.ExecConnection = connection;
				task.StopOnFailure = stopOnFailure;
				task.CommandType = GetCommand();
				task.Command = commandDirect;
				task.Output = outputVariable;
				task.Error = errorVariable;
			}

			public SshExecTask.CommandTypes GetCommand()
			{
				// The match is exact string equality. A string not found in CommandStrings gives
				// -1, which is cast to a CommandTypes value that none of the cases in
				// GetProperties handles.
				return (SshExecTask.CommandTypes)Array.FindIndex(SshExecView.CommandStrings, delegate(string s) { return s == commandType; });
			}

			#region ExecuteNode Members
			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
			public string Name
			{
				get { return name; }
				set { name = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
			public string Description
			{
				get { return description; }
				set { description = value; }
			}
			#endregion

			#region Settings Category
			[Connection("ExecConnectionType")]
			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "ConnectionDescription")]
			[TypeConverter(typeof(ConnectionEditor))]
			public string ExecConnection
			{
				get { return connection; }
				set { connection = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "StopOnFailDescription")]
			public bool StopOnFailure
			{
				get { return stopOnFailure; }
				set { stopOnFailure = value; }
			}

			[List("GetCommandTypes")]
			[TypeConverter(typeof(ListConverter))]
			[System.ComponentModel.Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[RefreshProperties(RefreshProperties.All)]
			[Attributes.NonEssential]
			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "CommandTypeDescription")]
			public string CommandType
			{
				get { return commandType; }
				// Setting the same value keeps the command, but a real change clears the shared
				// command field, so a file connection name is not later read as command text.
				// RefreshProperties.All makes the grid query the properties again, which lets
				// GetProperties swap the visible command row.
				set
				{
					if (commandType != value)
					{

						commandType = value;
						CommandDirect = string.Empty;
					}
				}
			}

			[TextDialog("Enter the command", "ValidateDirect")]
			[System.ComponentModel.Editor(typeof(TextDialogEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "CommandDirectDescription")]
			public string CommandDirect
			{
				get { return commandDirect; }
				set { commandDirect = value; }
			}

			// The List attribute on CommandType names this method. It returns the shared array
			// itself, so callers must not change it.
			public object[] GetCommandTypes()
			{
				return SshExecView.CommandStrings;
			}

			// The TextDialog attribute on CommandDirect names this method, and it accepts any
			// text.
			public bool ValidateDirect(string text, ref string error)
			{
				return true;
			}

			[System.ComponentModel.Browsable(false)]
			public dts.TaskHost Host
			{
				get { return host; }
			}

			[TypeConverter(typeof(ConnectionEditor))]
			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "CommandFileDescription")]
			[Connection("FileConnectionType")]
			public string CommandFile
			{
				// CommandFile and CommandVariable are other views of commandDirect, so a value set
				// through one of them shows in the others.
				get { return commandDirect; }
				set { commandDirect = value; }
			}

			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "CommandVarDescription")]
			[Attributes.Variable()]
			public string CommandVariable
			{
				get { return commandDirect; }
				set { commandDirect = value; }
			}

			[TypeConverter(typeof(VariableEditor))]
			[Attributes.Variable()]
			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "OutputVarDescription")]
			public string OutputVariable
			{
				get { return outputVariable; }
				set { outputVariable = value; }
			}

			[Attributes.Variable()]
			[LocalizablePropertyCategory(typeof(Res.SshExec), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.SshExec), "ErrorVarDescription")]
			[TypeConverter(typeof(VariableEditor))]
			public string ErrorVariable
			{
				get { return errorVariable; }
				set { errorVariable = value; }
			}

			// The Connection attribute on ExecConnection names this property, which returns the
			// single type string SSH. FileConnectionType does the same for CommandFile with FILE.
			[System.ComponentModel.Browsable(false)]
			public string[] ExecConnectionType
			{
				get { return new string[] { "SSH" }; }
			}

			[System.ComponentModel.Browsable(false)]
			public string[] FileConnectionType
			{
				get { return new string[] { "FILE" }; }
			}
#endregion
#region INode Interface

			public void Dispose()
			{
			}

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

			// Builds a fixed-order list: five shared properties, one command property picked by
			// GetCommand, then the two variable properties. For example, with commandType equal to
			// CommandStrings[2], GetCommand returns Variable and only CommandVariable appears.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection original = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList properties = new ArrayList();

				properties.Add(original.Find("Name", false));
				properties.Add(original.Find("Description", false));
				properties.Add(original.Find("ExecConnection", false));
				properties.Add(original.Find("StopOnFailure", false));
				properties.Add(original.Find("CommandType", false));
				string name = null;
				switch (GetCommand())
				{
					case SshExecTask.CommandTypes.DirectInput:
						name = "CommandDirect";
						break;
					case SshExecTask.CommandTypes.FileConnection:
						name = "CommandFile";
						break;
					case SshExecTask.CommandTypes.Variable:
						name = "CommandVariable";
						break;
				}

				properties.Add(original.Find(name, false));
				properties.Add(original.Find("OutputVariable", false));
				properties.Add(original.Find("ErrorVariable", false));

				return new PropertyDescriptorCollection((PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor)));
			}

			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[] {});
			}

			// Returning the node makes every descriptor read and write the node's own fields.
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}
#endregion
		}
#endregion
	}
}
