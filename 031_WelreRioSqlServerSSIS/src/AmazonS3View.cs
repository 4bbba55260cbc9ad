/*
 * Provides the designer page that edits an Amazon S3 task through a property grid whose selected
 * object is the nested AmazonS3Node. OnInitialize wraps the TaskHost in that node and copies the
 * task's settings into it with LoadProps. Edits then change only the node, and OnCommit writes
 * them back with StoreProps. OnInitialize must run before OnValidate, OnCommit or the grid event
 * handler, because each of them uses the node it creates. The node describes its own properties,
 * so the rows the grid shows depend on the chosen Action and the Is...Variable switches, and
 * several rows share one backing field.
 */
#region Using Directives
using System;
using System.Collections;
using System.IO;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.SqlServer.SSIS.Attributes;
using TaskDesigner = WelreRio.SqlServer.SSIS.AmazonS3Task;
#endregion

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Property grid view of the Amazon S3 task.
	/// </summary>
	[HelpContextAttribute("http://www.welrerio.example/ssis/legacy-amazon-s3-task")]
	internal sealed class AmazonS3View : UserControl, IDisposable, IDTSTaskUIView
	{
		#region Constants and Variables
		/// <summary>
		/// The grid that displays the node; InitializeComponent creates it and attaches the
		/// PropertyValueChanged handler.
		/// </summary>
		private BasePropertyGrid propertyGrid;
		/// <summary>
		/// Stays null until OnInitialize runs; every other view method dereferences it.
		/// </summary>
		private AmazonS3Node tasknode;

		/// <summary>
		/// Define the component container.
		/// </summary>
		private System.ComponentModel.IContainer components;
		#endregion

		#region Construction and Destruction
		/// <summary>
		/// Public constructor.
		/// </summary>
		internal AmazonS3View()
		{
			// Builds the grid and wires its event, so propertyGrid exists before OnInitialize
			// assigns the node to it.
			InitializeComponent();
		}

		/// <summary>
		/// Display strings for the actions, in the order of AmazonS3Task.ActionTypes. The array
		/// index and the enum value are cast into each other in LoadProps and GetAction, so
		/// inserting or reordering an entry shifts the mapping for every action after it.
		/// </summary>
		static readonly string[] AryActions = new string[]
		{
			Res.AmazonS3.ActionSendFile,
			Res.AmazonS3.ActionReceiveFile,
			Res.AmazonS3.ActionRemoveRemoteFile,
			Res.AmazonS3.ActionGetRemoteFilesList,
			Res.AmazonS3.ActionRenameRemoteFiles,
			Res.AmazonS3.ActionCreateRemoteDir,
			Res.AmazonS3.ActionRemoveRemoteDir,
		};

		/// <summary>
		/// Destructor - make sure resources are cleaned up.
		/// </summary>
		~AmazonS3View() 
		{
			// Passes false so the finalizer does not touch the managed components container; only
			// the base cleanup runs.
			Dispose(false);
		}

		#endregion

		#region IDispose
		/// <summary>
		/// Clean up resources used by this object.
		/// </summary>
		void IDisposable.Dispose()
		{
			// Runs the standard Component dispose, which reaches Dispose(bool) with disposing
			// true, then releases the node.
			Dispose();
			tasknode.Dispose();
		}


		/// <summary>
		/// Commit dataChanges to an object.
		/// </summary>
		public void OnCommit(object taskHost)
		{
			// Copies every edited value from the node back into the TaskHost and its inner task.
			tasknode.StoreProps();
		}

		#endregion

		#region IDTSTaskView_ Members
		/// <summary>
		/// Initializes the view.
		/// </summary>
		/// <param name="host">Windows Forms control site for IDTSTaskUi objects.</param>
		/// <param name="node">Tree node that represents the view.</param>
		/// <param name="taskHost">TaskHost object in which package designers and user interface programmers are wrapped.</param>
		/// <param name="variableDispenser">VariableDispenser object cannot be used by a package UI designer.</param>
		public void OnInitialize(IDTSTaskUIHost host, TreeNode node, object taskHost, object variableDispenser)
		{
			// A null host is rejected before the cast below would otherwise let it through.
			if (taskHost == null)
				throw new ArgumentNullException(nameof(taskHost), Res.Common.CantInitializeToNull);

			// A non-null object that is not a TaskHost makes this cast throw InvalidCastException
			// rather than the ArgumentException below.
			TaskHost th = (TaskHost)taskHost;
			if (!(th.InnerObject is AmazonS3Task))
				throw new ArgumentException(Res.AmazonS3.MustInitializeToTask, nameof(taskHost));

			// The variable dispenser is handed to the node, which casts it to the connection
			// service it needs for connection lookups.
			tasknode = new AmazonS3Node(th, variableDispenser);
			// The node is loaded before it becomes the grid's selected object, so the grid's first
			// display already shows the task's stored values.
			tasknode.LoadProps();
			propertyGrid.LocalizableSelectedObject = tasknode;
		}

		/// <summary>
		/// Invoked after a task view is selected but loses the selection priority.
		/// </summary>
		/// <param name="successfullyClosing">true if a task view closed successfully.</param>
		/// <param name="message">An optional message that describes why the view failed to close.</param>
		public void OnLoseSelection(ref bool successfullyClosing, ref string message)
		{
		}

		/// <summary>
		/// Invoked after a task view is selected.
		/// </summary>
		public void OnSelection()
		{
		}

		/// <summary>
		/// Validates dataChanges to the task.
		/// </summary>
		/// <param name="valid">true if dataChanges to the task are valid.</param>
		/// <param name="message">An optional message that describes why a task is not valid.</param>
		public void OnValidate(ref bool valid, ref string message)
		{
			// The action is read once and reused by every check below.
			TaskDesigner.ActionTypes action = tasknode.GetAction();

			// The checks run in order and only the first failure sets the message. When none
			// fails, valid and message keep the values the caller passed in.
			if (string.IsNullOrEmpty(tasknode.Name.Trim()))
			{
				valid = false;
				message = Res.Common.HostNameCannotBeEmpty;
			}
			else
			if (string.IsNullOrEmpty(tasknode.ResultVariable) && action == TaskDesigner.ActionTypes.GetRemoteFilesList)
			{
				valid = false;
				message = Res.AmazonS3.ResultInvalid;
			}
			else
			if (string.IsNullOrEmpty(tasknode.Local) &&
				(action == TaskDesigner.ActionTypes.SendFile || action == TaskDesigner.ActionTypes.ReceiveFile))
			{
				valid = false;
				message = Res.AmazonS3.LocalInvalid;
			}
			else
			if (string.IsNullOrEmpty(tasknode.ContentType) && action == TaskDesigner.ActionTypes.SendFile)
			{
				valid = false;
				message = Res.AmazonS3.ContentTypeInvalid;
			}
			else
			if (string.IsNullOrEmpty(tasknode.AmazonS3Connection))
			{
				valid = false;
				message = Res.AmazonS3.ConnectionInvalid;
			}
			else
			if (string.IsNullOrEmpty(tasknode.Remote))
				if (action == TaskDesigner.ActionTypes.SendFile || action == TaskDesigner.ActionTypes.ReceiveFile || action == TaskDesigner.ActionTypes.RemoveRemoteFile)
			{
				valid = false;
				message = Res.AmazonS3.RemoteInvalid;
			}
		}

		#endregion

		#region Event Handlers
		/// <summary>
		/// Lets the user type a free value when Remote, NewName or ContentType is set to the
		/// Res.Common.ValueEnter entry. For ContentType, that entry is the first item
		/// GetContentTypes offers.
		/// </summary>
		private void propertyGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			GridItem changedItem = e.ChangedItem;
			if
			(
				changedItem.PropertyDescriptor.Name.Equals("Remote") ||
				changedItem.PropertyDescriptor.Name.Equals("NewName") ||
				changedItem.PropertyDescriptor.Name.Equals("ContentType")
			)
				if (changedItem.Value.Equals(Res.Common.ValueEnter))
			{
				// Shows a modal prompt. The typed text replaces the placeholder entry.
				var newValue = Microsoft.VisualBasic.Interaction.InputBox(Res.Common.EnterPrompt, Res.Common.EnterTitle);
				if (string.IsNullOrEmpty(newValue))
					newValue = (string)e.OldValue;
				// Writes through the property descriptor so the node's setter logic runs, as it
				// would for a grid edit.
				e.ChangedItem.PropertyDescriptor.SetValue(tasknode, newValue);
			}
		}
		#endregion

		#region Component Designer Generated Code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">Cleanup flag.</param>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on an explicit dispose, never from the
			// finalizer path.
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Initializes form fields.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.propertyGrid = new WelreRio.SqlServer.SSIS.BasePropertyGrid();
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
			this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
			// 
			// AmazonS3View
			// 
			this.Controls.Add(this.propertyGrid);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "AmazonS3View";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Fixes the order in which the grid lists the node's rows. GetProperties decides which of
		/// these names appear at all.
		/// </summary>
		[Microsoft.DataTransformationServices.Controls.SortProperties
		(
			new [] {
				"Name",
				"Description",
				"Action",
				"IsLocalVariable",
				"Local",
				"LocalVariable",
				"ContentType",
				"AccessPolicy",
				"IsLocalFilterVariable",
				"LocalFilter",
				"LocalFilterVariable",
				"AmazonS3Connection",
				"IsRemoteVariable",
				"Remote",
				"RemoteVariable",
				"ResultVariable",
				"IsOldNameVariable",
				"OldName",
				"OldNameVariable",
				"IsNewNameVariable",
				"NewName",
				"NewNameVariable",
				"IsRemoteFilterVariable",
				"RemoteFilter",
				"RemoteFilterVariable"
			}
		)]
		internal sealed class AmazonS3Node : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			#region Props
			// The wrapped TaskHost: LoadProps reads from it and StoreProps writes to it.
			private TaskHost host;

			// Used by the Local setter to resolve a connection name to its connection string.
			private IDtsConnectionService connectionService;

			// Required at construction, otherwise the constructor throws.
			private IDtsVariableService variableService;

			private string name;

			private string description;

			// Backing store shared by Local, LocalVariable, OldName and OldNameVariable, so
			// whichever of these rows is visible edits the same value.
			private string local = string.Empty;

			private string contentType = string.Empty;

			private string accessPolicy = string.Empty;

			private string amazonS3Connection;

			// Backing store shared by Remote, RemoteVariable, NewName and NewNameVariable.
			private string remote = string.Empty;

			private string resultVariable = string.Empty;

			// One filter string backs LocalFilter, RemoteFilter and both filter variable rows.
			private string filter = string.Empty;

			private string action;

			// Also exposed as IsOldNameVariable.
			private bool isLocalVariable;

			// Also exposed as IsNewNameVariable.
			private bool isRemoteVariable;
			
			// Shared by IsLocalFilterVariable and IsRemoteFilterVariable.
			private bool isFilterVariable;
			#endregion

			#region Interface implementation

			[LocalizablePropertyDescription(typeof(Res.Common), nameof(Res.Common.NameDescription))]
			[LocalizablePropertyCategory(typeof(Res.Common), nameof(Res.Common.GeneralCategory))]
			public string Name
			{
				get { return name; }
				set { name = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.Common), nameof(Res.Common.DescDescription))]
			[LocalizablePropertyCategory(typeof(Res.Common), nameof(Res.Common.GeneralCategory))]
			public string Description
			{
				get { return description; }
				set { description = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.ActionDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.SettingsCategory))]
			[List(nameof(GetActionTypes))]
			[RefreshProperties(RefreshProperties.All)]
  			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			public string Action
			{
				get
				{
					return action;
				}
				set
				{
					// Changing to a different action clears the paths and filter. Setting the same
					// action keeps them.
					if (action != value)
					{
						action = value;
						// Going through the Local property with an empty value skips the
						// content-type lookup in its setter.
						Remote = string.Empty;
						Local = string.Empty;
						filter = string.Empty;
					}
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.IsLocalDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.LocalCategory))]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public bool IsLocalVariable
			{
				get
				{
					return isLocalVariable;
				}
				set
				{
					// Switching between a literal path and a variable clears the shared local
					// value, so a path string is never read as a variable name or the reverse.
					if (isLocalVariable != value)
					{
						isLocalVariable = value;
						Local = string.Empty;
					}
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.LocalDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.LocalCategory))]
			[RefreshProperties(RefreshProperties.All)]
			[Connection("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))]
			public string Local
			{
				get
				{
					return local;
				}
				set
				{
					// Reassigning the current value leaves ContentType untouched.
					if (local != value)
					{
						local = value;
						// Only a literal connection name triggers the lookup. When the value is a
						// variable name, ContentType is left as it was.
						if (!IsLocalVariable && !string.IsNullOrEmpty(Local))
						{
							Connections cons = connectionService.GetConnections();
							string connName = string.Empty;
							// An unknown connection name leaves connName empty, so the extension
							// passed on is empty. For a connection string such as
							// C:\out\report.csv, connName becomes report.csv and the extension
							// .csv.
							if (cons.Contains(Local))
								connName = Path.GetFileName(cons[Local].ConnectionString);
							// Overwrites any content type chosen earlier whenever a new local
							// connection is picked.
							ContentType  = Utils.GetMediaType(Path.GetExtension(connName));
						}
					}
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.LocalVarDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.LocalCategory))]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string LocalVariable
			{
				get
				{
					// Reads the same field as Local, but without the setter's content-type lookup.
					return local;
				}
				set
				{
					local = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.ContentTypeDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.LocalCategory))]
			[List(nameof(GetContentTypes))]
  			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			public string ContentType
			{
				get
				{
					return contentType;
				}
				set
				{
					contentType = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.AccessPolicyDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.LocalCategory))]
			[List(nameof(GetACLTypes))]
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			public string AccessPolicy
			{
				get
				{
					return accessPolicy;
				}
				set
				{
					accessPolicy = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.IsFilterDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.LocalCategory))]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public bool IsLocalFilterVariable
			{
				get
				{
					return isFilterVariable;
				}
				set
				{
					// Changing the switch empties the shared filter.
					if (isFilterVariable != value)
					{
						isFilterVariable = value;
						LocalFilter = string.Empty;
					}
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.FilterDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.LocalCategory))]
			[FleeDialog(FleeFilterContext.Local, true)]
			[Editor(typeof(FleeDialogEditor), typeof(UITypeEditor))]
			public string LocalFilter
			{
				get
				{
					return filter;
				}
				set
				{
					filter = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.FilterVarDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.LocalCategory))]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string LocalFilterVariable
			{
				// Forwards to LocalFilter, and therefore to the shared filter field.
				get
				{
					return LocalFilter;
				}
				set
				{
					LocalFilter = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.ConnectionDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteCategory))]
			[Connection("AmazonS3ConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))]
			public string AmazonS3Connection
			{
				get
				{
					return amazonS3Connection;
				}
				set
				{
					amazonS3Connection = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.IsRemoteDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteCategory))]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public bool IsRemoteVariable
			{
				get
				{
					return isRemoteVariable;
				}
				set
				{
					// Clears the shared remote value, through RemoteVariable, when the switch
					// changes.
					if (isRemoteVariable != value)
					{
						isRemoteVariable = value;
						RemoteVariable = string.Empty;
					}
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteCategory))]
			[FtpRemoteBrowserDialog("AmazonS3Connection", nameof(FtpBrowseMode), null)]
			[Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor))]
			public string Remote
			{
				get
				{
					return remote;
				}
				set
				{
					remote = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteVarDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteCategory))]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string RemoteVariable
			{
				get
				{
					return remote;
				}
				set
				{
					remote = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.ResultVariableDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.SettingsCategory))]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string ResultVariable
			{
				get
				{
					return resultVariable;
				}
				set
				{
					resultVariable = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.IsOldNameDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteCategory))]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public bool IsOldNameVariable
			{
				get
				{
					// Rename reuses the local switch and the local field for the old name.
					return IsLocalVariable;
				}
				set
				{
					IsLocalVariable = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteCategory))]
			[FtpRemoteBrowserDialog("AmazonS3Connection",
				Attributes.FtpBrowseMode.Mixed)]
			[Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor))]
			public string OldName
			{
				get
				{
					// Goes through Local, so setting an old name also runs the content-type lookup
					// when the local switch is off.
					return Local;
				}
				set
				{
					Local = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteVarDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteCategory))]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string OldNameVariable
			{
				get
				{
					return LocalVariable;
				}
				set
				{
					LocalVariable = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.IsNewNameDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteCategory))]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public bool IsNewNameVariable
			{
				get
				{
					// Rename reuses the remote switch and the remote field for the new name.
					return IsRemoteVariable;
				}
				set
				{
					IsRemoteVariable = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteCategory))]
			[FtpRemoteBrowserDialog("AmazonS3Connection", Attributes.FtpBrowseMode.Mixed)]
			[Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor))]
			public string NewName
			{
				get
				{
					return Remote;
				}
				set
				{
					Remote = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteVarDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteCategory))]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string NewNameVariable
			{
				get
				{
					return RemoteVariable;
				}
				set
				{
					RemoteVariable = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.IsFilterDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteCategory))]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public bool IsRemoteFilterVariable
			{
				get
				{
					return isFilterVariable;
				}
				// Sets the shared flag directly; unlike IsLocalFilterVariable, it does not clear
				// the filter.
				set
				{
					isFilterVariable = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.FilterDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteCategory))]
			[FleeDialog(FleeFilterContext.Remote, true)]
			[Editor(typeof(FleeDialogEditor), typeof(UITypeEditor))]
			public string RemoteFilter
			{
				get
				{
					return filter;
				}
				set
				{
					filter = value;
				}
			}

			[LocalizablePropertyDescription(typeof(Res.AmazonS3), nameof(Res.AmazonS3.FilterVarDescription))]
			[LocalizablePropertyCategory(typeof(Res.AmazonS3), nameof(Res.AmazonS3.RemoteCategory))]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string RemoteFilterVariable
			{
				get
				{
					return RemoteFilter;
				}
				set
				{
					RemoteFilter = value;
				}
			}


			// Named by the Connection attribute on AmazonS3Connection to limit which connection
			// types the editor offers.
			[Browsable(false)]
			public string[] AmazonS3ConnectionType
			{
				get { return new[] {Microsoft.SqlServer.Dts.Runtime.DtsConnection.CreationName}; }
			}

			// Named by the Connection attribute on Local. It adds file connections to the types
			// allowed there.
			[Browsable(false)]
			public string[] FileConnectionType
			{
				get { return new[] {Microsoft.SqlServer.Dts.Runtime.DtsConnection.CreationName,"FILE"}; }
			}

			// Named in Remote's browser attribute. Receive and remove-file pick a file; every
			// other action picks a folder.
			[Browsable(false)]
			public FtpBrowseMode FtpBrowseMode
			{
				get
				{
					if (Action == Res.AmazonS3.ActionReceiveFile ||
						Action == Res.AmazonS3.ActionRemoveRemoteFile)
						return FtpBrowseMode.Files;
					return FtpBrowseMode.Folders;
				}
			}
			#endregion

			#region Constructors
			public AmazonS3Node(TaskHost host, object variableService)
			{
				this.host = host;

				// A null argument passes this cast and is rejected below. A non-null object of
				// another type makes the cast throw.
				IDtsConnectionService connectionService = (IDtsConnectionService)variableService;
				if (connectionService == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, typeof(IDtsConnectionService).Name));
				this.connectionService = connectionService;

				// Uses as, so a missing or mismatched service yields null and is reported by the
				// check below.
				this.variableService = host.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if (this.variableService == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, typeof(IDtsVariableService).Name));
			}

			~AmazonS3Node()
			{
				// Runs the empty Dispose below.
				Dispose();
			}
			#endregion

			#region Methods

			// The order of the assignments matters. Action is set first because changing it clears
			// Local, Remote and the filter. Each Is...Variable switch is set before its value
			// because changing a switch clears that value.
			public void LoadProps()
			{
				Name = host.Name;
				Description = host.Description;
				AmazonS3Task task = (AmazonS3Task)host.InnerObject;

				// The task's enum value indexes the display array, so it must lie within the
				// array's length.
				Action = AryActions[(int) task.Action];
				IsLocalVariable = task.IsLocalVariable;
				// With the local switch off, this setter may replace ContentType from the
				// connection's file extension. The next line then restores the stored content
				// type.
				Local = task.Local;
				ContentType = task.ContentType;
				AccessPolicy = AmazonS3Task.ACL[(int) task.AccessPolicy];
				AmazonS3Connection = task.AmazonS3Connection;
				IsRemoteVariable = task.IsRemoteVariable;
				Remote = task.Remote;
				ResultVariable = task.Result;
				// The fields are assigned directly to bypass IsLocalFilterVariable's setter, which
				// would clear the filter.
				isFilterVariable = task.IsFilterVariable;
				filter = task.Filter;
			}

			// Copies the node back into the host and task in the same field mapping LoadProps
			// uses. Display strings are turned back into enum values by GetAction and
			// GetAccessPolicy.
			public void StoreProps()
			{
				host.Name = Name;
				host.Description = Description;
				AmazonS3Task task = (AmazonS3Task) host.InnerObject;

				task.Action = GetAction();
				task.IsLocalVariable = IsLocalVariable;
				task.Local = Local;
				task.ContentType = ContentType;
				task.AccessPolicy = GetAccessPolicy();
				task.AmazonS3Connection = AmazonS3Connection;
				task.IsRemoteVariable = IsRemoteVariable;
				task.Remote = Remote;
				task.Result = ResultVariable;
				task.IsFilterVariable = isFilterVariable;
				task.Filter = filter;

				// With a literal remote path, the task's bucket is reset to empty.
				if (!task.IsRemoteVariable)
					task.Bucket = string.Empty;
			}

			public AmazonS3Task.ActionTypes GetAction()
			{
				// Returns the position of the current Action string in AryActions. For example,
				// the receive-file string yields 1, the enum value at index 1. A string not in the
				// array yields -1, cast to the enum unchanged.
				return (AmazonS3Task.ActionTypes) Array.FindIndex(AryActions, a => a == Action);
			}

			public AmazonS3Task.ACLTypes GetAccessPolicy()
			{
				// Same lookup as GetAction, against the task's ACL string array.
				return (AmazonS3Task.ACLTypes) Array.FindIndex(AmazonS3Task.ACL, a => a == AccessPolicy);
			}
			#endregion

			#region IDispose implementation

			public void Dispose()
			{
			}

			#endregion

			#region ICustomTypeDescriptor implementation

			// Each descriptor call passes true to skip custom type descriptors, so TypeDescriptor
			// reads this class's metadata directly instead of calling back into this
			// implementation.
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

			// Builds the visible row set on each call, which the RefreshProperties attributes
			// trigger after a switch or Action changes.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				// Holds every property that matches the filter attributes. The rows shown are
				// picked from it by name.
				PropertyDescriptorCollection all = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList ret = new ArrayList();

				// Name, Description, Action and IsLocalVariable appear for every action.
				ret.Add(all.Find("Name", false));
				ret.Add(all.Find("Description", false));
				ret.Add(all.Find("Action", false));
				ret.Add(all.Find("IsLocalVariable", false));

				// Each pair shows either its variable row or its literal row, chosen by its
				// switch, never both.
				PropertyDescriptor Local = IsLocalVariable ? all.Find("LocalVariable", false) : all.Find("Local", false);
				PropertyDescriptor Remote = IsRemoteVariable ? all.Find("RemoteVariable", false) : all.Find("Remote", false);
				PropertyDescriptor RemoteFilter = IsRemoteFilterVariable ? all.Find("RemoteFilterVariable", false) : all.Find("RemoteFilter", false);

				// The case list picks the rows each action needs. An action value matching no case
				// shows only the four common rows.
				switch (GetAction())
				{
					// Upload shows content type, local source, access policy, remote target and
					// the local filter rows.
					case AmazonS3Task.ActionTypes.SendFile:
						ret.Add(all.Find("ContentType", false));
						ret.Add(Local);
						ret.Add(all.Find("AccessPolicy", false));
						ret.Add(all.Find("AmazonS3Connection", false));
						ret.Add(all.Find("IsRemoteVariable", false));
						ret.Add(Remote);
							PropertyDescriptor LocalFilter = IsLocalFilterVariable ? all.Find("LocalFilterVariable", false) : all.Find("LocalFilter", false);
						ret.Add(all.Find("IsLocalFilterVariable", false));
						ret.Add(LocalFilter);
						break;
					case AmazonS3Task.ActionTypes.ReceiveFile:
						ret.Add(all.Find("IsRemoteVariable", false));
						ret.Add(Local);
						ret.Add(all.Find("AmazonS3Connection", false));
						ret.Add(Remote);
						ret.Add(all.Find("IsRemoteFilterVariable", false));
						ret.Add(RemoteFilter);
						break;
					case AmazonS3Task.ActionTypes.RemoveRemoteFile:
						ret.Add(all.Find("AmazonS3Connection", false));
						ret.Add(Remote);
						ret.Add(all.Find("IsRemoteFilterVariable", false));
						ret.Add(RemoteFilter);
						break;
					case AmazonS3Task.ActionTypes.GetRemoteFilesList:
						ret.Add(all.Find("ResultVariable", false));
						ret.Add(all.Find("AmazonS3Connection", false));
						ret.Add(Remote);
						ret.Add(all.Find("IsRemoteFilterVariable", false));
						ret.Add(RemoteFilter);
						break;
					// Rename shows old and new names, with their own switches, in place of the
					// local and remote rows.
					case AmazonS3Task.ActionTypes.RenameRemoteFile:
						PropertyDescriptor OldName = IsOldNameVariable ? all.Find("OldNameVariable", false) : all.Find("OldName", false);
						PropertyDescriptor NewName = IsNewNameVariable ? all.Find("NewNameVariable", false) : all.Find("NewName", false);
						ret.Add(all.Find("AmazonS3Connection", false));
						ret.Add(all.Find("IsOldNameVariable", false));
						ret.Add(OldName);
						ret.Add(all.Find("IsNewNameVariable", false));
						ret.Add(NewName);
						break;
					case AmazonS3Task.ActionTypes.CreateRemoteDir:
					case AmazonS3Task.ActionTypes.RemoveRemoteDir:
						ret.Add(all.Find("AmazonS3Connection", false));
						ret.Add(Remote);
						break;
				}

				// The rows are returned in the order added, and the SortProperties attribute sets
				// the order the grid uses.
				return new PropertyDescriptorCollection((PropertyDescriptor[]) ret.ToArray(typeof(PropertyDescriptor)));
			}

			public PropertyDescriptorCollection GetProperties()
			{
				// The parameterless overload runs the same action-based filtering with no
				// attribute filter.
				return ((ICustomTypeDescriptor) this).GetProperties(new Attribute[] {});
			}

			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				// Every descriptor reads and writes on this node.
				return this;
			}


			// Source for the Action drop-down, named in its List attribute.
			public object[] GetActionTypes()
			{
				return AryActions;
			}

			// Removes duplicate media types by using them as hashtable keys, puts the ValueEnter
			// entry first, and sorts only the rest. For example, the values text/plain, image/png
			// and text/plain give the list ValueEnter, image/png, text/plain.
			public object[] GetContentTypes()
			{
				var vType = Utils.GetMediaTypes().Values;
				Hashtable hs = new Hashtable();
				foreach (string cType in vType)
					hs[cType] = null;
				var vTypeKeys = hs.Keys;
				var cTypes = new string[vTypeKeys.Count + 1];
				cTypes[0] = Res.Common.ValueEnter;
				vTypeKeys.CopyTo(cTypes, 1);

				// Sorting starts at index 1 so the ValueEnter entry stays at the top.
				Array.Sort(cTypes, 1, cTypes.Length - 1);
				return cTypes;
			}

			// Source for the AccessPolicy drop-down. Its order matches the indices used by
			// LoadProps and GetAccessPolicy.
			public object[] GetACLTypes()
			{
				return AmazonS3Task.ACL;
			}
			#endregion

			// Exposes the wrapped TaskHost to code and keeps it out of the grid.
			[Browsable(false)]
			public TaskHost Host
			{
				get { return host; }
			}
		}
	}
}
