/*
 * Supplies the single settings page of the ZipTask editor: a property grid bound to the nested
 * ZipNode. OnInitialize copies the task's settings into the node and OnCommit copies them back
 * out. ZipNode implements ICustomTypeDescriptor, so its GetProperties picks the rows the grid
 * shows from the current Action, CompressionType and the two variable switches. Properties marked
 * RefreshProperties.All make the grid ask again after each change. Their setters clear dependent
 * values, and each Source/SourceVariable and Target/TargetVariable pair shares one field.
 * OnValidate checks the node before its values are accepted.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Drawing.Design;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;
using WelreRio.SqlServer.SSIS.Attributes;
using WelreRio.SqlServer.SSIS.Properties;

namespace WelreRio.SqlServer.SSIS
{
	#region View
	[global::Microsoft.SqlServer.Dts.Design.HelpContext("http://www.welrerio.example/ssis/zip-task")]
	internal sealed class ZipView : UserControl, IDisposable, IDTSTaskUIView
	{
		#region Fields
		private BasePropertyGrid	propertyGrid;
		/// <summary>
		/// Created in OnInitialize. OnCommit and OnValidate use it without a null check, so they
		/// depend on OnInitialize having run first.
		/// </summary>
		private ZipNode				zipNode;
		private IContainer			components;
		#endregion
		#region Ctor
		internal ZipView()
		{
			InitializeComponent();
		}
		~ZipView()
		{
			Dispose();
		}
		/// <summary>
		/// The explicit interface method cannot call itself by name, so Dispose() here reaches the
		/// inherited public Dispose, which runs the Dispose(bool) override below; the node is
		/// disposed afterwards.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose();
			zipNode.Dispose();
		}
		#endregion
		#region IDTSTaskUIView Members
		/// <summary>
		/// Writes the grid's edited values into the host and its inner ZipTask; nothing is
		/// validated here.
		/// </summary>
		public void OnCommit(object taskUI)
		{
			zipNode.StoreProps();
		}

		public void OnInitialize(IDTSTaskUIHost taskUIHost, TreeNode selectedViewNode, object taskHost, object connections)
		{
			// test task
			if(taskHost == null)
				throw new ArgumentNullException("taskHost", Properties.Res.Common.CantInitializeToNull);
			// This is a direct cast, so an object that is not a TaskHost throws
			// InvalidCastException before the inner-task check.
			TaskHost host = (TaskHost) taskHost;
			if(!(host.InnerObject is ZipTask))
				throw new ArgumentException(Properties.Res.Zip.MustInitializeToTask);

			// create node
			zipNode = new ZipNode(host, connections);
			// Loading happens before the node reaches the grid, so the grid first shows the task's
			// stored values.
			zipNode.LoadProps();

			// The grid reads its rows through the type descriptor, which calls ZipNode's
			// GetProperties instead of reflecting over every public property.
			propertyGrid.LocalizableSelectedObject = zipNode;
		}

		public void OnLoseSelection(ref bool cancel, ref string reason)
		{
		}

		public void OnSelection()
		{
		}

		/// <summary>
		/// Checks run in order and stop at the first failure, so only one message is shown.
		/// CompressionLevel is required only when compressing to a format that offers a level.
		/// </summary>
		public void OnValidate(ref bool isValid, ref string message)
		{
			// Example: Compress with TarGz and an empty level passes this check and moves on to
			// Source, while Compress with Zip and an empty level stops here.
			if(zipNode.Action == System.IO.Compression.CompressionMode.Compress &&
				(zipNode.CompressionType == ZipTask.CompressionTypes.Zip || zipNode.CompressionType == ZipTask.CompressionTypes.Both) &&
				string.IsNullOrEmpty(zipNode.CompressionLevel))
			{
				isValid = false;
				message	= Res.Zip.CompressionLevelInvalid;
				return;
			}
			// In variable mode this still applies, because SourceVariable writes the same field as
			// Source, so an unset variable is rejected too.
			if(string.IsNullOrEmpty(zipNode.Source))
			{
				isValid = false;
				message	= Res.Zip.SourceInvalid;
				return;
			}
			// Likewise TargetVariable shares the field behind Target.
			if(string.IsNullOrEmpty(zipNode.Target))
			{
				isValid = false;
				message	= Res.Zip.TargetInvalid;
				return;
			}
		}
		#endregion
		#region Dispose
		/// <summary>
		/// Only the designer container is released here; the node is released on the IDisposable
		/// path above.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Component Designer generated code
		/// <summary>
		/// Docks the grid to fill the view and groups its rows by category.
		/// </summary>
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
			// ZipView
			//
			this.Controls.Add(this.propertyGrid);
			this.Font = new System.Drawing.Font(this.Font.FontFamily, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "ZipView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}
		#endregion
		#region ZipNode
		[SortProperties(new string[]{	"Name",
								 	"Description",
									"Action",
									"CompressionType",
									"CompressionLevel",
									"Password",
									"EncryptionType",
									"IsSourceVariable",
									"Source",
									"SourceVariable",
									"IncludeSubFolders",
									"RemoveSource",
									"IsTargetVariable",
									"Target",
									"TargetVariable",
									"OverwriteExisting",
									"ExtractFullPath"
							})]
		private sealed class ZipNode	:	IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			#region Fields
			// The host whose name, description and inner ZipTask the node loads from and stores
			// to.
			private TaskHost					taskHost;
			private IDtsConnectionService		connections;
			// Fetched from the host's site, so a missing variable service fails when the node is
			// built rather than later.
			private IDtsVariableService			variables;
			//
			private string						m_name;
			private string						m_description;
			private CompressionMode				m_action;
			private ZipTask.CompressionTypes	m_compressionType;
			private string						m_compressionLevel;
			private	string						m_password;
			private ZipTask.EncryptionTypes		m_encryptionType;
			private bool						m_isSourceVariable;
			private string						m_source;
			private bool						m_includeSubFolders;
			private bool						m_removeSource;
			private bool						m_isTargetVariable;
			// Starts empty while m_source starts null. LoadProps in OnInitialize overwrites both.
			private string						m_target = string.Empty;
			private bool						m_overwriteExisting;
			#endregion
			#region Ctor
			// A null connections argument throws ArgumentNullException, while an object that is
			// not an IDtsConnectionService throws InvalidCastException at the cast instead.
			public ZipNode(TaskHost taskHost, object connections)
			{
				// store task
				this.taskHost = taskHost;
				//
				IDtsConnectionService connectionService = (IDtsConnectionService) connections;
				if(connectionService == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
				//
				this.connections = connectionService;
				//
				variables	= taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if(variables == null)
					throw new ArgumentNullException(string.Format(Properties.Res.Common.CantAccess, "IDtsVariableService"));
			}
			~ZipNode()
			{
				Dispose();
			}
			#endregion

			#region METHODS - LIST
			// Supplies the choices for CompressionLevel, whose ListAttribute names this method by
			// string. Zip returns Zip.Compressions as is. Every other type, Both included, lists
			// the names of the Tar.CompressionTypes values, so a level stored for Both is a Tar
			// enum name.
			public object[] GetCompressionLevels()
			{
				object[] levels = null;

				// get compression level list
				if (CompressionType == ZipTask.CompressionTypes.Zip)
				{
					levels = Zip.Compressions;
				}
				else
				{
					Array compressionNames = Enum.GetValues(typeof(Tar.CompressionTypes));
					int numberElements = compressionNames.Length;
					levels = new object[numberElements];
					for (int i = 0; i < numberElements; i++)
					{
						// ToString on an enum value gives its member name, so each entry is the
						// plain name of a Tar.CompressionTypes member.
						levels[i] = compressionNames.GetValue(i).ToString();
					}
				}

				return levels;
			}
			#endregion

			#region METHODS - LOAD & STORE PROPS
			// Order matters, because the Action, CompressionType and the two variable switches
			// clear dependent values when they change. Example: loading Compress onto a fresh
			// node, whose default action is Decompress, clears Source and Target and turns
			// IncludeSubfolders off. The later lines then put back the task's Source, Target and
			// IncludeSubfolders.
			public void LoadProps()
			{
				// load props
				Name					= taskHost.Name;
				Description				= taskHost.Description;
				//
				ZipTask task			= taskHost.InnerObject as ZipTask;
				Action					= task.Action;
				CompressionType			= task.CompressionType;
				CompressionLevel		= task.CompressionLevel;
				Password				= task.m_password;
				EncryptionType			= task.EncryptionType;
				IsSourceVariable		= task.IsSourceVariable;
				Source					= task.Source;
				IncludeSubfolders		= task.IncludeSubfolders;
				RemoveSource			= task.RemoveSource;
				IsTargetVariable		= task.IsTargetVariable;
				Target					= task.Target;
				OverwriteExisting		= task.OverwriteExisting;
			}

			// Writes the same values back: Name and Description go on the TaskHost, and the rest
			// go on the inner ZipTask. Values hidden in the grid are stored as they stand.
			public void StoreProps()
			{
				// store props
				taskHost.Name			= Name;
				taskHost.Description	= Description;
				//
				ZipTask task			= taskHost.InnerObject as ZipTask;
				task.Action				= Action;
				task.CompressionType	= CompressionType;
				task.CompressionLevel	= CompressionLevel;
				task.Password			= Password;
				task.EncryptionType		= EncryptionType;
				task.IsSourceVariable	= IsSourceVariable;
				task.Source				= Source;
				task.IncludeSubfolders	= IncludeSubfolders;
				task.RemoveSource		= RemoveSource;
				task.IsTargetVariable	= IsTargetVariable;
				task.Target				= Target;
				task.OverwriteExisting	= OverwriteExisting;
			}
			#endregion
			#region IDisposable Members
			// Has nothing to release; the finalizer and the view's IDisposable path both call it.
			public void Dispose()
			{
			}
			#endregion
			#region ICustomTypeDescriptor Members
			public System.ComponentModel.AttributeCollection GetAttributes()
			{
				// Passing true makes TypeDescriptor use the default reflection-based description
				// instead of calling back into this ICustomTypeDescriptor, which would recurse;
				// the other pass-through members below do the same.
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

			public System.ComponentModel.TypeConverter GetConverter()
			{
				return TypeDescriptor.GetConverter(this, true);
			}

			public System.ComponentModel.EventDescriptor GetDefaultEvent()
			{
				return TypeDescriptor.GetDefaultEvent(this, true);
			}

			public System.ComponentModel.PropertyDescriptor GetDefaultProperty()
			{
				return TypeDescriptor.GetDefaultProperty(this, true);
			}

			public object GetEditor(Type editorBaseType)
			{
				return TypeDescriptor.GetEditor(this, editorBaseType, true);
			}

			public System.ComponentModel.EventDescriptorCollection GetEvents(Attribute[] attributes)
			{
				return TypeDescriptor.GetEvents(this, attributes, true);
			}

			public System.ComponentModel.EventDescriptorCollection GetEvents()
			{
				return TypeDescriptor.GetEvents(this, true);
			}

			// Builds the visible row set from the full reflected set, in a fixed order. Example:
			// Compress, Zip, a file source and a variable target yields Name, Description, Action,
			// CompressionType, Password, IsSourceVariable, Source, IsTargetVariable,
			// TargetVariable, IncludeSubfolders, EncryptionType, CompressionLevel and
			// RemoveSource.
			public System.ComponentModel.PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection origColl = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList filteredColl				= new ArrayList();

				// Name and Description
				filteredColl.Add(origColl.Find("Name", false));
				filteredColl.Add(origColl.Find("Description", false));
				filteredColl.Add(origColl.Find("Action", false));
				filteredColl.Add(origColl.Find("CompressionType", false));

				// build PropertyGrid table
				if (CompressionType == ZipTask.CompressionTypes.Zip)
					filteredColl.Add(origColl.Find("Password", false));
				filteredColl.Add(origColl.Find("IsSourceVariable", false));
				// Only one member of each pair is listed, since both members of a pair edit the
				// same field.
				if (IsSourceVariable)
				{
					filteredColl.Add(origColl.Find("SourceVariable", false));
				}
				else
				{
					filteredColl.Add(origColl.Find("Source", false));
				}
				//
				filteredColl.Add(origColl.Find("IsTargetVariable", false));
				if (IsTargetVariable)
				{
					filteredColl.Add(origColl.Find("TargetVariable", false));
				}
				else
				{
					filteredColl.Add(origColl.Find("Target", false));
				}
				// Example: Decompress with TarGz adds Password then IncludeSubfolders, with no
				// OverwriteExisting. Compress with TarGz adds only IncludeSubfolders and
				// RemoveSource, with no level or password.
				switch(Action)
				{
					case CompressionMode.Decompress:
						switch (CompressionType)
						{
							case ZipTask.CompressionTypes.Zip:
								filteredColl.Add(origColl.Find("OverwriteExisting", false));
								break;
							case ZipTask.CompressionTypes.Both:
								filteredColl.Add(origColl.Find("OverwriteExisting", false));
								filteredColl.Add(origColl.Find("Password", false));
								break;
							case ZipTask.CompressionTypes.TarGz:
								filteredColl.Add(origColl.Find("Password", false));
								break;
						}
						// ExtractFullPath is never listed, though it reads and writes this same
						// value.
						filteredColl.Add(origColl.Find("IncludeSubfolders", false));
						break;
					case CompressionMode.Compress:
						filteredColl.Add(origColl.Find("IncludeSubfolders", false));
						switch (CompressionType)
						{
							case ZipTask.CompressionTypes.Zip:
								filteredColl.Add(origColl.Find("EncryptionType", false));
								filteredColl.Add(origColl.Find("CompressionLevel", false));
								break;
							case ZipTask.CompressionTypes.Both:
								filteredColl.Add(origColl.Find("CompressionLevel", false));
								break;
						}
						filteredColl.Add(origColl.Find("RemoveSource", false));
						break;
				}

				// The descriptors are the reflected ones from origColl, so each row keeps the
				// converters, editors and attributes declared on its property.
				return new PropertyDescriptorCollection((PropertyDescriptor[])filteredColl.ToArray(typeof(PropertyDescriptor)));
			}

			public System.ComponentModel.PropertyDescriptorCollection GetProperties()
			{
				// An empty filter keeps every property in the reflected set before the filtering
				// above.
				return GetProperties(new Attribute[0]);
			}

			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				// Every descriptor belongs to this node, so grid edits go straight to its
				// properties.
				return this;
			}
			#endregion
			#region PROPERTIES
			[LocalizablePropertyDescription(typeof(Properties.Res.Common), "NameDescription")]
			[LocalizablePropertyCategory(typeof(Properties.Res.Common), "GeneralCategory")]
			public string Name
			{
				get	{ return m_name; }
				set { m_name = value; }
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Common), "DescDescription")]
			public string Description
			{
				get	{ return m_description; }
				set { m_description = value; }
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "ActionDescription")]
			[RefreshPropertiesAttribute(RefreshProperties.All)]
			public System.IO.Compression.CompressionMode Action
			{
				get
				{
					return m_action;
				}
				set
				{
					// Reassigning the current action does nothing, so Source and Target survive
					// it.
					if (m_action != value)
					{
						m_action = value;
						Source = string.Empty;
						Target = string.Empty;
						// The getter already returns the new value here. ExtractFullPath writes
						// IncludeSubfolders, so switching to Decompress turns it on and switching
						// to Compress turns it off.
						ExtractFullPath = (Action == CompressionMode.Decompress ? true : false);
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "CompressionTypeDescription")]
			[RefreshPropertiesAttribute(RefreshProperties.All)]
			public ZipTask.CompressionTypes CompressionType
			{
				get
				{
					return m_compressionType;
				}
				set
				{
					// Reassigning the current type keeps the level and the password.
					if (m_compressionType != value)
					{
						m_compressionType = value;
						// Compression levels and passwords differ per archive format, so both are
						// cleared when the format changes. OnValidate then rejects compressing to
						// Zip or Both until a new level is picked.
						CompressionLevel = string.Empty;
						Password = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "CompressionLevelDescription")]
			[ListAttribute("GetCompressionLevels")]
			[TypeConverter(typeof(ListConverter))]
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			public string CompressionLevel
			{
				get
				{
					return m_compressionLevel;
				}
				set
				{
					m_compressionLevel = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "PasswordDescription")]
			[PasswordPropertyText(true)]
			public string Password
			{
				get
				{
					return m_password;
				}
				set
				{
					m_password = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "EncryptionTypeDescription")]
			public ZipTask.EncryptionTypes EncryptionType
			{
				get
				{
					return m_encryptionType;
				}
				set
				{
					m_encryptionType = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "SourceCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "IsSourceDescription")]
			[NonEssential]
			[RefreshPropertiesAttribute(RefreshProperties.All)]
			public bool IsSourceVariable
			{
				get { return m_isSourceVariable; }
				set
				{
					// Switching mode clears Source, since the field would otherwise hold a
					// connection name read as a variable name, or the reverse.
					if (m_isSourceVariable != value)
					{
						m_isSourceVariable = value;
						Source = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "SourceCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "SourceDescription")]
			[TypeConverter(typeof(ConnectionEditor))]
			[Connection("FileConnectionType")]
			public string Source
			{
				get
				{
					return m_source;
				}
				set
				{
					m_source = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "SourceCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "SourceVarDescription")]
			[TypeConverter(typeof(VariableEditor))]
			[Variable]
			public string SourceVariable
			{
				// Shares m_source with Source; GetProperties shows whichever one IsSourceVariable
				// selects.
				get
				{
					return m_source;
				}
				set
				{
					m_source = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "SourceCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "IncludeSubDescription")]
			public bool IncludeSubfolders
			{
				get
				{
					return m_includeSubFolders;
				}
				set
				{
					m_includeSubFolders = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "SourceCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "RemoveFileDescription")]
			public bool RemoveSource
			{
				get
				{
					return m_removeSource;
				}
				set
				{
					m_removeSource = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "TargetCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "IsTargetDescription")]
			[NonEssential]
			[RefreshPropertiesAttribute(RefreshProperties.All)]
			public bool IsTargetVariable
			{
				get
				{
					return m_isTargetVariable;
				}
				set
				{
					if (m_isTargetVariable != value)
					{
						// Switching mode clears Target for the same reason Source is cleared.
						m_isTargetVariable = value;
						Target = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "TargetCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "TargetDescription")]
			[TypeConverter(typeof(ConnectionEditor))]
			[Connection("FileConnectionType")]
			public string Target
			{
				get
				{
					return m_target;
				}
				set
				{
					m_target = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "TargetCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "TargetVarDescription")]
			[TypeConverter(typeof(VariableEditor))]
			[Variable]
			public string TargetVariable
			{
				get
				{
					// Shares m_target with Target; GetProperties shows whichever one
					// IsTargetVariable selects.
					return m_target;
				}
				set
				{
					m_target = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "TargetCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "OverwriteDescription")]
			public bool OverwriteExisting
			{
				get
				{
					return m_overwriteExisting;
				}
				set
				{
					m_overwriteExisting = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Properties.Res.Zip), "TargetCategory")]
			[LocalizablePropertyDescription(typeof(Properties.Res.Zip), "ExtractFullPathDescription")]
			public bool ExtractFullPath
			{
				// Has no field of its own: it reads and writes IncludeSubfolders. In this code it
				// is set only by the Action setter.
				get
				{
					return IncludeSubfolders;
				}
				set
				{
					IncludeSubfolders = value;
				}
			}
			#endregion
			#region OTHERS
			[Browsable(false)]
			public string[] FileConnectionType
			{
				// A new array is built on each read. Source and Target name this property in their
				// Connection attribute.
				get { return new string[]{ "File", "FILE" }; }
			}
			
			[Browsable(false)]
			public TaskHost Host
			{
				// Hidden from the grid; it exposes the host this node edits.
				get { return taskHost; }
			}
			#endregion
		}
		#endregion
	}
	#endregion
}
