/*
 * Provides the property-grid page that edits a file-transfer task inside the SSIS designer. The
 * designer calls OnInitialize with a TaskHost wrapping a FileTransferTask and a connection
 * service. The view then builds a FileTransferNode, copies the task's settings into it with
 * LoadProps and hands it to the grid. The node acts as its own ICustomTypeDescriptor, so it
 * decides which properties the grid shows from the chosen action and from whether each value is a
 * literal or a variable name. OnValidate checks the fields each action needs and test-compiles a
 * literal remote filter, and OnCommit writes the node back to the task with StoreProps.
 * OnInitialize must run first, because OnValidate, OnCommit and the explicit Dispose all use the
 * node it creates.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.Drawing.Design;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using WelreRio.SqlServer.SSIS.Attributes;
using Flee.PublicTypes;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.vendor.example/ssis/file-transfer-task")]
	internal sealed class FileTransferView : System.Windows.Forms.UserControl, IDisposable, IDTSTaskUIView
	{
		/// <summary>
		/// Created in InitializeComponent; its selected object is set to the node in OnInitialize.
		/// </summary>
		BasePropertyGrid propertyGrid;
		/// <summary>
		/// Null until OnInitialize runs.
		/// </summary>
		FileTransferView.FileTransferNode node;
		/// <summary>
		/// Kept so OnValidate can reach the package's variable dispenser.
		/// </summary>
		TaskHost host;

		/// <summary>
		/// Each name's position in this array is the numeric value of its action in both
		/// directions: LoadProps indexes it with (int)t.Action and GetAction casts the found index
		/// back. Reordering entries therefore changes which action is stored; for example, the
		/// entry at index 1 is saved as action value 1.
		/// </summary>
		static string[] actionNames =
			new string[] {
							 Res.FileTransfer.ActionSendFiles,
							 Res.FileTransfer.ActionReceiveFiles,
							 Res.FileTransfer.ActionCreateRemoteDir,
							 Res.FileTransfer.ActionRemoveRemoteDir,
							 Res.FileTransfer.ActionRemoveRemoteFiles,
							 Res.FileTransfer.ActionRenameRemoteFiles,
							 Res.FileTransfer.ActionGetRemoteFilesList
						 };

		/// <summary>
		/// The designer required service.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		internal FileTransferView()
		{
			InitializeComponent();
		}

		~FileTransferView()
		{
			this.Dispose();
		}

		/// <summary>
		/// base.Dispose() reaches the Dispose(bool) override below, which releases components; the
		/// node is disposed afterwards, so this relies on OnInitialize having created it.
		/// </summary>
		void System.IDisposable.Dispose()
		{
			base.Dispose ();
			node.Dispose();
		}

		/// <summary>
		/// The argument is not used; all edited values are already held by the node.
		/// </summary>
		public void OnCommit(object obj)
		{
			node.StoreProps();
		}

		/// <summary>
		/// A taskHost that is not a TaskHost fails the cast with InvalidCastException before the
		/// inner-object check runs.
		/// </summary>
		public void OnInitialize(IDTSTaskUIHost treeHost,
			TreeNode treenode, object taskHost, object connections)
		{
			if (null == taskHost)
			{
				throw new ArgumentNullException( "taskHost", Res.Common.CantInitializeToNull );
			}

			host = (TaskHost)taskHost;

			if(!(host.InnerObject is FileTransferTask))
			{
				throw new ArgumentException( Res.FileTransfer.MustInitializeToTask, "taskHost" );
			}

			// The node constructor casts connections to IDtsConnectionService and also needs the
			// host's site to supply IDtsVariableService, throwing if either is missing.
			node = new FileTransferView.FileTransferNode( host, connections );
			node.LoadProps();
			// The node is handed to the grid only after LoadProps, so the grid's first read
			// already shows the task's stored values.
			propertyGrid.LocalizableSelectedObject = node;
		}

		/// <summary>
		/// Nothing is checked when the page loses selection; valid and reason keep the values the
		/// caller passed in.
		/// </summary>
		public void OnLoseSelection(ref bool valid, ref string reason)
		{
		}

		public void OnSelection()
		{
		}

		/// <summary>
		/// Checks run in a fixed order and the first failure sets valid and reason and stops. On
		/// success valid is left untouched, so it keeps whatever the caller passed in.
		/// </summary>
		public void OnValidate(ref bool valid, ref string reason)
		{
			if( String.IsNullOrEmpty( node.Connection ) )
			{
				valid = false;
				reason = Res.Common.InvalidConnection;
				return;
			}

			// The action is recomputed from its display name, so an Action matching no name yields
			// the value -1 and passes the two field checks below.
			FileTransferTask.ActionTypes actionType = node.GetAction();

			// For a rename, the OldName properties write into the same Local field, so an empty
			// Local means a missing old name and gets that message instead.
			if (String.IsNullOrEmpty( node.Local ) && (
				actionType == FileTransferTask.ActionTypes.SendFiles ||
				actionType == FileTransferTask.ActionTypes.ReceiveFiles ||
				actionType == FileTransferTask.ActionTypes.RenameRemoteFile)) 
			{
				valid = false;
				reason = (actionType == FileTransferTask.ActionTypes.RenameRemoteFile) ?
					Res.FileTransfer.OldNameInvalid : Res.FileTransfer.LocalInvalid;
				return;
			}

			// Likewise NewName shares the Remote field for a rename. GetRemoteFilesList appears in
			// neither list, so it passes with both Local and Remote empty.
			if (String.IsNullOrEmpty( node.Remote ) && (
				actionType == FileTransferTask.ActionTypes.CreateRemoteDir ||
				actionType == FileTransferTask.ActionTypes.RemoveRemoteDir ||
				actionType == FileTransferTask.ActionTypes.RemoveRemoteFiles ||
				actionType == FileTransferTask.ActionTypes.RenameRemoteFile))
			{
				valid = false;
				reason = (actionType == FileTransferTask.ActionTypes.RenameRemoteFile) ?
					Res.FileTransfer.NewNameInvalid : Res.FileTransfer.RemoteInvalid;
				return;
			}

			// Only a literal filter is compiled; when the filter holds a variable name there is
			// nothing to parse here.
			if (!node.IsRemoteFilterVariable &&
				!String.IsNullOrEmpty( node.RemoteFilter ))
			{
				try
				{
					ExpressionContext context = null;
					// Send builds the expression context over a real System.IO.FileInfo for a
					// sample path. Every other action uses the nested FileInfo below, which the
					// unqualified name resolves to inside this class.
					if (actionType == FileTransferTask.ActionTypes.SendFiles)
					{
						context = Utils.GetFLEEContext( new System.IO.FileInfo( "C:\\SomeFile" ) );
					}
					else
					{
						context = Utils.GetFLEEContext( new FileInfo() );
					}

					// The wrapper-level dispenser is what VariablesPlaceholdersHelper takes for
					// looking up variable values.
					Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 vars = DtsConvert.GetExtendedInterface( host.VariableDispenser );
					// Variable placeholders in the filter are replaced by their current values,
					// formatted as FLEE date and string literals, so the text compiles as a plain
					// expression.
					string convertedExpresion = VariablesPlaceholdersHelper.ReplaceValues( node.RemoteFilter, vars,
						new VariableValueFormatter
						{
							FormatDate = VariableValueFormatter.ToFleeDate,
							FormatString = VariableValueFormatter.ToFleeString
						} );

					// Compiling as bool rejects filters that do not parse or do not yield a
					// boolean; the compiled expression is discarded, because only the check
					// matters.
					context.CompileGeneric<bool>(convertedExpresion);
				}
				catch (Exception e)
				{
					// Any exception, including one from placeholder substitution, is reported as
					// the validation reason.
					valid = false;
					reason = e.Message;
				}
			}
		}

		/// <summary>
		/// An IFileInfo whose members all return empty values: null strings, zero size, DateTime at
		/// tick 0 and not a directory. It gives the FLEE context its member types for compiling and
		/// carries no real file data.
		/// </summary>
		private sealed class FileInfo : IFileInfo
		{
			public FileInfo()
			{
			}

			public string Name
			{
				get
				{
					return null;
				}
			}

			public string FullName
			{
				get
				{
					return null;
				}
			}

			public long Size
			{
				get
				{
					return 0L;
				}
			}

			public DateTime ModifiedTime
			{
				get
				{
					return new DateTime( 0L );
				}
			}

			public bool IsDirectory
			{
				get
				{
					return false;
				}
			}

			public DateTime CreatedTime
			{
				get
				{
					return new DateTime( 0L );
				}
			}

			public string Hash
			{
				get
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
			this.propertyGrid.Name = "ctv";
			this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGrid.Size = new System.Drawing.Size(357, 376);
			this.propertyGrid.TabIndex = 0;
			this.propertyGrid.ToolbarVisible = true;
			// 
			// FileTransferView
			// 
			this.Controls.Add(propertyGrid);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "FileTransferView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Gives the grid's display order by property name; GetProperties separately decides which
		/// of these names are shown at all.
		/// </summary>
		[Microsoft.DataTransformationServices.Controls.SortProperties(
			 "Name"
			,"Description"

			,"StopOnFailure"
			,"Action"
			,"IncludeSubfolders"
			,"AdditionalOptions"

			,"IsLocalVariable"
			,"Local"
			,"LocalVariable"
			,"OverwriteLocal"

			,"IsLocalFilterVariable"
			,"LocalFilter"
			,"LocalFilterVariable"

			,"Connection"

			,"IsRemoteVariable"
			,"Remote"
			,"RemoteVariable"
			,"IsOldNameVariable"
			,"OldName"
			,"OldNameVariable"
			,"IsNewNameVariable"
			,"NewName"
			,"NewNameVariable"
			,"OverwriteRemote"
			
			,"ResultVariable"
			
			,"IsRemoteFilterVariable"
			,"RemoteFilter"
			,"RemoteFilterVariable"

			,"RetryOnError"
			,"RetryPause"
			,"Retry"
		)]
		internal sealed class FileTransferNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			/// <summary>
			/// The task host whose inner FileTransferTask is read by LoadProps and written by
			/// StoreProps.
			/// </summary>
			TaskHost host;
			/// <summary>
			/// Checked for presence in the constructor.
			/// </summary>
			IDtsConnectionService m_cs;
			/// <summary>
			/// Fetched from the task host's site in the constructor; a missing service throws
			/// there.
			/// </summary>
			IDtsVariableService varService;

			#region General
			string _name;
			string _description;
			#endregion

			#region Settings
			bool stopOnFailure;
			/// <summary>
			/// Holds the action's display name from actionNames, not the enum value; GetAction
			/// converts it.
			/// </summary>
			string actionType;
			/// <summary>
			/// Shared backing field for Local, LocalVariable, OldName and OldNameVariable.
			/// </summary>
			string local = string.Empty;
			bool isLocalVariable;
			string connection;
			/// <summary>
			/// Shared backing field for Remote, RemoteVariable, NewName and NewNameVariable.
			/// </summary>
			string remote = string.Empty;
			bool isRemoteVariable;
			/// <summary>
			/// One field behind both OverwriteLocal and OverwriteRemote, matching the task's single
			/// OverwriteExisting setting.
			/// </summary>
			bool m_overwrite;
			string result = string.Empty;
			bool includeSubfolders;
			/// <summary>
			/// Shared by IsLocalFilterVariable and IsRemoteFilterVariable, matching the task's
			/// single IsFilterVariable.
			/// </summary>
			bool m_filterVariableMode;
			/// <summary>
			/// Shared by LocalFilter, RemoteFilter and both filter-variable properties, matching
			/// the task's single Filter.
			/// </summary>
			string m_filter = string.Empty;
			string m_additionalOptions = string.Empty;
			#endregion

			#region Remote
			string retryOnError = string.Empty;
			int retryPause;
			int retry;
			#endregion

			/// <summary>
			/// A null connections argument casts to null and is rejected below; an object of
			/// another type fails the cast with InvalidCastException.
			/// </summary>
			public FileTransferNode(TaskHost taskHost, object connections)
			{
				host = taskHost;

				IDtsConnectionService cs = (IDtsConnectionService)connections;
				if( null == cs )
				{
					throw new ArgumentNullException( string.Format( Res.Common.CantAccess, "IDtsConnectionService" ) );
				}
				m_cs = cs;

				varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if( null == varService )
				{
					throw new ArgumentNullException( string.Format( Res.Common.CantAccess, "IDtsVariableService" ) );
				}
			}

			~FileTransferNode()
			{
				Dispose();
			}

			/// <summary>
			/// Order matters here. Action is set before Local, Remote, IncludeSubfolders, the
			/// filter and the options because its setter clears them when the name changes.
			/// IsLocalVariable and IsRemoteVariable are set before Local and Remote for the same
			/// reason. Loading in another order would wipe the stored paths. A task action outside
			/// the array's range throws IndexOutOfRangeException.
			/// </summary>
			public void LoadProps()
			{
				Name = host.Name;
				Description = host.Description;

				FileTransferTask t = (FileTransferTask)host.InnerObject;

				Connection = t.Connection;
				StopOnFailure = t.StopOnFailure;
				Action = FileTransferView.actionNames[(int)t.Action];
				IsLocalVariable = t.IsLocalVariable;
				Local = t.Local;
				IsRemoteVariable = t.IsRemoteVariable;
				Remote = t.Remote;
				m_overwrite = t.OverwriteExisting;
				ResultVariable = t.Result;
				IncludeSubfolders = t.IncludeSubfolders;

				m_filterVariableMode = t.IsFilterVariable;
				m_filter = t.Filter;
				m_additionalOptions = t.AdditionalOptions;

				retryOnError = t.RetryOnError;
				retryPause = t.RetryPause;
				retry = t.Retry;
			}

			/// <summary>
			/// Writes every edited value back. The action name becomes an enum through GetAction,
			/// and the fields shared by local and remote properties are stored once.
			/// </summary>
			public void StoreProps()
			{
				host.Name = Name;
				host.Description = Description;

				FileTransferTask t = (FileTransferTask)host.InnerObject;
				t.Connection = Connection;
				t.StopOnFailure = StopOnFailure;
				t.Action = GetAction();
				t.IsLocalVariable = IsLocalVariable;
				t.Local = Local;
				t.IsRemoteVariable = IsRemoteVariable;
				t.Remote = Remote;
				t.OverwriteExisting = m_overwrite;
				t.Result = ResultVariable;
				t.IncludeSubfolders = IncludeSubfolders;

				t.IsFilterVariable = m_filterVariableMode;
				t.Filter = m_filter;
				t.AdditionalOptions = m_additionalOptions;

				t.RetryOnError = retryOnError;
				t.RetryPause = retryPause;
				t.Retry = retry;
			}

			/// <summary>
			/// Array.FindIndex returns -1 when no name matches, for example while Action is still
			/// null. That -1 is cast to ActionTypes and falls to the default branch in
			/// GetProperties.
			/// </summary>
			public FileTransferTask.ActionTypes GetAction()
			{
				return (FileTransferTask.ActionTypes)Array.FindIndex( FileTransferView.actionNames, delegate( string a )
				{
					return a == Action;
				});
			}

			public void Dispose()
			{
			}
			#region ICustomTypeDescriptor implementation

			/// <summary>
			/// These pass-throughs call TypeDescriptor with noCustomTypeDesc true, so it reads this
			/// type's metadata directly instead of calling back into this descriptor.
			/// </summary>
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
			/// Starts from all reflected properties and returns only those that fit the current
			/// action and literal/variable choices. Find is case-sensitive here and returns null
			/// for a name not found. For example, ReceiveFiles with IsRemoteVariable true shows
			/// RemoteVariable and OverwriteLocal. SendFiles shows OverwriteRemote instead, though
			/// both edit the same overwrite flag.
			/// </summary>
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList pdcl = new ArrayList();
				#region General
				pdcl.Add(pdc.Find("Name", false));
				pdcl.Add(pdc.Find("Description", false));
				#endregion

				#region Settings
				pdcl.Add(pdc.Find("StopOnFailure", false));
				pdcl.Add(pdc.Find("Action", false));
				pdcl.Add(pdc.Find("IncludeSubfolders", false));
				pdcl.Add(pdc.Find("AdditionalOptions", false));

				// For each pair, the flag picks whether the grid shows the literal editor or the
				// variable picker, and both write the same field.
				PropertyDescriptor local = IsLocalVariable ? pdc.Find("LocalVariable", false) : pdc.Find("Local", false);
				PropertyDescriptor remote = IsRemoteVariable ? pdc.Find("RemoteVariable", false) : pdc.Find("Remote", false);
				PropertyDescriptor remoteFilter = IsRemoteFilterVariable ? pdc.Find("RemoteFilterVariable", false) : pdc.Find("RemoteFilter", false);

				pdcl.Add(pdc.Find("IsLocalVariable", false));
				pdcl.Add(pdc.Find("IsRemoteVariable", false));
				pdcl.Add(pdc.Find("IsRemoteFilterVariable", false));
				// The action decides which section is added; properties not added here stay hidden
				// even though they exist on the node.
				FileTransferTask.ActionTypes action = GetAction();
				switch (action)
				{
					case FileTransferTask.ActionTypes.SendFiles:
						pdcl.Add(pdc.Find("Connection", false));
						pdcl.Add(local);
						pdcl.Add(pdc.Find("Remote", false));
						pdcl.Add(remote);
						pdcl.Add(pdc.Find("OverwriteRemote", false));
						PropertyDescriptor localFilter =
							IsLocalFilterVariable ? pdc.Find("LocalFilterVariable", false) : pdc.Find("LocalFilter", false);
						pdcl.Add(pdc.Find("IsLocalFilterVariable", false));
						pdcl.Add(localFilter);
						pdcl.Add(pdc.Find("ResultVariable", false)); 
						break;
					case FileTransferTask.ActionTypes.ReceiveFiles:
						pdcl.Add(pdc.Find("Connection", false));
						pdcl.Add(local);
						pdcl.Add(pdc.Find("Remote", false));
						pdcl.Add(remote);
						pdcl.Add(pdc.Find("OverwriteLocal", false));
						pdcl.Add(pdc.Find("ResultVariable", false));
						pdcl.Add(pdc.Find("IsRemoteFilterVariable", false));
						pdcl.Add(remoteFilter);
						break;
					case FileTransferTask.ActionTypes.CreateRemoteDir:
					case FileTransferTask.ActionTypes.RemoveRemoteDir:
						pdcl.Add(pdc.Find("Remote", false));
						pdcl.Add(remote);
						break;
					case FileTransferTask.ActionTypes.RemoveRemoteFiles:
						pdcl.Add(pdc.Find("Remote", false));
						pdcl.Add(remote);
						pdcl.Add(pdc.Find("ResultVariable", false));
						pdcl.Add(pdc.Find("IsRemoteFilterVariable", false));
						pdcl.Add(remoteFilter);
						break;
					// A rename edits old and new names, which are the Local and Remote fields
					// under other labels and editors.
					case FileTransferTask.ActionTypes.RenameRemoteFile:
						PropertyDescriptor oldName = IsOldNameVariable ? pdc.Find("OldNameVariable", false) : pdc.Find("OldName", false);
						PropertyDescriptor newName = IsNewNameVariable ? pdc.Find("NewNameVariable", false) : pdc.Find("NewName", false);
						pdcl.Add(pdc.Find("IsOldNameVariable", false));
						pdcl.Add(oldName);
						pdcl.Add(pdc.Find("IsNewNameVariable", false));
						pdcl.Add(newName);
						pdcl.Add(pdc.Find("OverwriteRemote", false));
						break;
					case FileTransferTask.ActionTypes.GetRemoteFilesList:
						pdcl.Add(pdc.Find("OverwriteLocal", false));
						pdcl.Add(pdc.Find("Remote", false));
						pdcl.Add(remote);
						pdcl.Add(pdc.Find("ResultVariable", false));
						pdcl.Add(pdc.Find("IsRemoteFilterVariable", false));
						pdcl.Add(remoteFilter);
						break;
					// An unmatched action, such as -1, shows only the general and settings
					// properties added above.
					default:
						break;
				}
				#endregion

				// The property grid needs a typed PropertyDescriptor array, so the ArrayList is
				// converted.
				return new PropertyDescriptorCollection((PropertyDescriptor[])pdcl.ToArray(typeof(PropertyDescriptor)));
			}

			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[] { });
			}

			/// <summary>
			/// Every descriptor belongs to this node, so grid edits always land on it.
			/// </summary>
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}

			#endregion

			#region General
			[ LocalizablePropertyCategory( typeof( Res.Common ), "GeneralCategory" ),
			LocalizablePropertyDescription( typeof( Res.Common ), "NameDescription" ) ]
			public string Name { get {return _name;} set {_name = value;} }
			[ LocalizablePropertyCategory( typeof( Res.Common ), "GeneralCategory" ),
			  LocalizablePropertyDescription( typeof( Res.Common ), "DescDescription" ) ]
			public string Description { get {return _description;} set {_description = value;} }
			#endregion

			#region Settings
			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "SettingsCategory" ),
			LocalizablePropertyDescription( typeof( Res.FileTransfer ), "StopOnFailDescription" ) ]
			public bool StopOnFailure {get {return stopOnFailure;} set {stopOnFailure = value;} }
			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "SettingsCategory" ),
			  LocalizablePropertyDescription( typeof( Res.FileTransfer ), "ActionDescription" ),
			  RefreshProperties(RefreshProperties.All),
			  List("GetActionTypes"),
			  System.ComponentModel.Editor(typeof(ListEditor), typeof(UITypeEditor)),
			  TypeConverter(typeof(ListConverter))]
			public string Action { get { return actionType; } set
				{
					if( actionType != value )
					{
						actionType = value;
						Local = String.Empty;
						Remote = String.Empty;
						IncludeSubfolders = false;
						AdditionalOptions = String.Empty;
						m_filter = String.Empty;
					}
				}
			}
			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "SettingsCategory" ),
			  LocalizablePropertyDescription( typeof( Res.FileTransfer ), "AdditionalOptionsDescription" ),
			  NonEssential,
			  TextDialog("Enter additional action options",null,"plain"),
			  System.ComponentModel.Editor(typeof(TextDialogEditor), typeof(UITypeEditor))
			]
			public string AdditionalOptions { get { return m_additionalOptions; } set { m_additionalOptions = value; } }

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "LocalCategory" ),
			LocalizablePropertyDescription(typeof(Res.FileTransfer),"IsLocalDescription"),
			RefreshProperties(RefreshProperties.All),
			NonEssential
			]
			public bool IsLocalVariable
			{
				get
				{
					return isLocalVariable;
				}

				set
				{
					if (isLocalVariable != value)
					{
						isLocalVariable = value;
						Local = string.Empty;
					}
				}
			}

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "LocalCategory" ), 
			LocalizablePropertyDescription(typeof(Res.FileTransfer),"LocalDescription"),
			Connection("FileConnectionType"),
			TypeConverter(typeof(ConnectionEditor)) ]
			public string Local { get {return local;} set {local = value;} }

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "LocalCategory" ), 
			  LocalizablePropertyDescription(typeof(Res.FileTransfer),"LocalVarDescription"),
			Variable(),
			TypeConverter(typeof(VariableEditor)) ]
			public string LocalVariable { get {return local;} set {local = value;} }

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "LocalCategory" ), 
			  LocalizablePropertyDescription(typeof(Res.FileTransfer),"OverwriteLocalDescription"),
			]
			public bool OverwriteLocal { get {return m_overwrite;} set {m_overwrite = value;} }

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "LocalCategory" ), 
			  LocalizablePropertyDescription(typeof(Res.FileTransfer),"IsFilterDescription"),
			NonEssential,
			RefreshProperties(RefreshProperties.All)
			]
			public bool IsLocalFilterVariable
			{
				get { return m_filterVariableMode; }

				set
				{
					if (m_filterVariableMode != value)
					{
						m_filterVariableMode = value;
						LocalFilter = string.Empty;
					}
				}
			}

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "LocalCategory" ), 
			  LocalizablePropertyDescription(typeof(Res.FileTransfer),"FilterDescription"),
			System.ComponentModel.Editor(typeof(FleeDialogEditor), typeof(UITypeEditor)),
			FleeDialog(FleeFilterContext.FileSystem, true),
			]
			public string LocalFilter { get { return m_filter; } set { m_filter = value; } }

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "LocalCategory" ), 
			LocalizablePropertyDescription(typeof(Res.FileTransfer),"FilterVarDescription"),
			Variable(),
			TypeConverter(typeof(VariableEditor)) ]
			public string LocalFilterVariable { get {return LocalFilter;} set { LocalFilter = value; } }

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "RemoteCategory" ), 
			LocalizablePropertyDescription(typeof(Res.FileTransfer),"ConnectionDescription"),
			Connection("ConnectionType"),
			TypeConverter(typeof(ConnectionEditor)) ]
			public string Connection { get {return connection;} set {connection = value;} }

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "RemoteCategory" ),
			LocalizablePropertyDescription(typeof(Res.FileTransfer),"IsRemoteDescription"),
			NonEssential,
			RefreshProperties(RefreshProperties.All)
			]
			public bool IsRemoteVariable
			{
				get
				{
					return isRemoteVariable;
				}

				set
				{
					if (isRemoteVariable != value)
					{
						isRemoteVariable = value;
						Remote = string.Empty;
					}
				}
			}

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "RemoteCategory" ),
			  LocalizablePropertyDescription(typeof(Res.FileTransfer),"RemoteDescription"),
			  System.ComponentModel.Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor)),
			  FtpRemoteBrowserDialog("Connection", "FtpBrowseMode", "WarnForNonWindowsPaths"),  ]
			public string Remote { get { return remote; } set { remote = value; } }

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "RemoteCategory" ), 
			  LocalizablePropertyDescription(typeof(Res.FileTransfer),"RemoteVarDescription"),
			Variable(),
			TypeConverter(typeof(VariableEditor)) ]
			public string RemoteVariable { get { return remote; } set { remote = value; } }

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "RemoteCategory" ), 
		      LocalizablePropertyDescription(typeof(Res.FileTransfer),"OverwriteRemoteDescription"),
			]
			public bool OverwriteRemote { get {return m_overwrite;} set {m_overwrite = value;} }

			#region FS Task compatibility
			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "RemoteCategory" ),
			 LocalizablePropertyDescription(typeof(Res.FileTransfer),"IsOldNameDescription"),
			 NonEssential,
			RefreshProperties(RefreshProperties.All)]
			public bool IsOldNameVariable
			{
				get { return IsLocalVariable; }
				set { IsLocalVariable = value; }
			}

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "RemoteCategory" ),
			LocalizablePropertyDescription(typeof(Res.FileTransfer),"RemoteDescription"),
			FtpRemoteBrowserDialog("Connection", FtpBrowseMode.Files),
			System.ComponentModel.Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor))]
			public string OldName
			{
				get {return Local;}
				set {Local = value;}
			}

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "RemoteCategory" ),
			LocalizablePropertyDescription(typeof(Res.FileTransfer),"RemoteVarDescription"),
			Variable(),
			TypeConverter(typeof(VariableEditor))]
			public string OldNameVariable
			{
				get {return Local;}
				set {Local = value;}
			}

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "RemoteCategory" ),
			LocalizablePropertyDescription(typeof(Res.FileTransfer),"IsNewNameDescription"),
			NonEssential,
			RefreshProperties(RefreshProperties.All)]
			public bool IsNewNameVariable
			{
				get { return IsRemoteVariable; }
				set { IsRemoteVariable = value; }
			}

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "RemoteCategory" ),
			LocalizablePropertyDescription(typeof(Res.FileTransfer),"RemoteDescription"),
			FtpRemoteBrowserDialog("Connection", FtpBrowseMode.Files),
			System.ComponentModel.Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor))]
			public string NewName
			{
				get {return Remote;}
				set {Remote = value;}
			}

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "RemoteCategory" ),
			LocalizablePropertyDescription(typeof(Res.FileTransfer),"RemoteVarDescription"),
			Variable(),
			TypeConverter(typeof(VariableEditor))]
			public string NewNameVariable
			{
				get {return Remote;}
				set {Remote = value;}
			}
			#endregion

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "SettingsCategory" ), 
			LocalizablePropertyDescription(typeof(Res.FileTransfer),"ResultVariableDescription"),
			Variable(),
			TypeConverter(typeof(VariableEditor))
			]
			public string ResultVariable { get {return result;} set {result = value;} }

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "SettingsCategory" ),
			  LocalizablePropertyDescription(typeof(Res.FileTransfer),"IncludeSubfoldersDescription") ]
			public bool IncludeSubfolders { get {return includeSubfolders;} set {includeSubfolders = value;} }

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "RemoteCategory" ), 
			LocalizablePropertyDescription(typeof(Res.FileTransfer),"IsFilterDescription"),
			NonEssential,
			RefreshProperties(RefreshProperties.All)]
			public bool IsRemoteFilterVariable
			{
				get { return m_filterVariableMode; }

				set
				{
					// Same shared flag and filter as IsLocalFilterVariable; toggling here clears
					// the filter seen by both.
					if (m_filterVariableMode != value)
					{
						m_filterVariableMode = value;
						RemoteFilter = string.Empty;
					}
				}
			}

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "RemoteCategory" ), 
			  LocalizablePropertyDescription(typeof(Res.FileTransfer),"FilterDescription"),
			  System.ComponentModel.Editor(typeof(FleeDialogEditor), typeof(UITypeEditor)),
			  FleeDialog(FleeFilterContext.FileManager, true),
			 ]
			public string RemoteFilter { get { return m_filter; } set { m_filter = value; } }

			[ LocalizablePropertyCategory( typeof( Res.FileTransfer ), "RemoteCategory" ),
			LocalizablePropertyDescription(typeof(Res.FileTransfer),"FilterVarDescription"),
			Variable(),
			TypeConverter(typeof(VariableEditor))
			]
			public string RemoteFilterVariable { get { return RemoteFilter; } set { RemoteFilter = value; } }
			#endregion

			#region Remote
			[LocalizablePropertyCategory(typeof(Res.FileTransfer), "RemoteErrorCategory"),
			LocalizablePropertyDescription(typeof(Res.FileTransfer), "RetryOnErrorDescription"),
			System.ComponentModel.Editor(typeof(RegularExpressionDialogEditor), typeof(UITypeEditor)),
			RegularExpressionDialog()]
			public string RetryOnError { get { return retryOnError; } set { retryOnError = value; } }

			/// <summary>
			/// DefaultValue only affects how the grid marks and resets the value; the field itself
			/// is set by LoadProps.
			/// </summary>
			[LocalizablePropertyCategory(typeof(Res.FileTransfer), "RemoteErrorCategory"),
			LocalizablePropertyDescription(typeof(Res.FileTransfer), "RetryDescription"),
			System.ComponentModel.DefaultValue(0)]
			public int Retry { get { return retry; } set { retry = value; } }

			/// <summary>
			/// The grid treats 30 as the reset value, while the field starts at 0 until LoadProps
			/// fills it.
			/// </summary>
			[LocalizablePropertyCategory(typeof(Res.FileTransfer), "RemoteErrorCategory"),
			LocalizablePropertyDescription(typeof(Res.FileTransfer), "RetryPauseDescription"),
			System.ComponentModel.DefaultValue(30)]
			public int RetryPause { get { return retryPause; } set { retryPause = value; } }

			#endregion

			// method called from GUI
			[System.ComponentModel.Browsable(false)]
            public string[] ConnectionType
            {
                get
                {
					// Named by the Connection attribute on the Connection property; it lists the
					// supported connection types followed by the REST configurations that have a
					// file manager.
					List<string> l = new List<string>();
					l.AddRange(FileTransferTask.Consts.SupportedConnections);
					l.AddRange(FileTransferTask.Consts.RestConfigurationsWithFileManager);
					return l.ToArray();
                }
            }

			// method called from GUI
			[System.ComponentModel.Browsable(false)]
            public string[] FileConnectionType
            {
                get
                {
					// Named by the Connection attribute on Local, limiting the local path to file
					// and multi-file connections.
					return new string[] { "FILE", "MULTIFILE" };
                }
            }

			// method called from GUI
			[System.ComponentModel.Browsable(false)]
			public FtpBrowseMode FtpBrowseMode
			{
				get
				{
					// Named by the Remote property's browser dialog attribute. Receive and
					// remove-files browse for files, and every other action browses for folders.
					// The comparison is by display name.
					return Action == Res.FileTransfer.ActionReceiveFiles || Action == Res.FileTransfer.ActionRemoveRemoteFiles ?
						FtpBrowseMode.Files : FtpBrowseMode.Folders;
				}
			}

			// method called from GUI
			[System.ComponentModel.Browsable(false)]
			public bool WarnForNonWindowsPaths
			{
				get
				{
					// Also read by the Remote browser dialog; true only when receiving files.
					return Action == Res.FileTransfer.ActionReceiveFiles;
				}
			}

			/// <summary>
			/// Named by the List attribute on Action. It returns the shared static array itself,
			/// not a copy.
			/// </summary>
			public object[] GetActionTypes()
			{
				return FileTransferView.actionNames;
			}

			[System.ComponentModel.Browsable(false)]
			public TaskHost Host
			{
				// Hidden from the grid; exposes the task host the node was built with.
				get
                {
					return host;
                }
			}
		}
	}
}
