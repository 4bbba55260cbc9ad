/*
 * Provides the property-grid page for editing a stream task inside its task host dialog.
 * OnInitialize wraps the TaskHost in a StreamNode, copies the task's settings into it with
 * LoadProps and hands it to a BasePropertyGrid. OnValidate checks the edited values and OnCommit
 * writes them back with StoreProps. StreamNode shows each enum setting as a localized string taken
 * from a static array, where a string's position equals the enum value. It keeps one string slot
 * and one flag that many action-specific properties share. Its GetProperties decides which
 * properties the grid shows for the chosen action and sub-type, and OnInitialize must run before
 * commit or validation, since both read the node it creates.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;

using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.vendor.example/ssis/stream-task")]
	sealed internal class StreamView : System.Windows.Forms.UserControl, IDisposable, Microsoft.DataTransformationServices.Controls.IDTSTaskUIView
	{
		/// <summary>
		/// Builds the property grid only; the node the grid shows is supplied later by
		/// OnInitialize.
		/// </summary>
		internal StreamView()
		{
			InitializeComponent();
		}
		/// <summary>
		/// The finalizer runs the parameterless Dispose inherited from the control.
		/// </summary>
		~StreamView()
		{
			Dispose();
		}
		/// <summary>
		/// Reached through an IDisposable reference; it disposes the control first and then the
		/// node created in OnInitialize.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose();
			_sn.Dispose();
		}

		#region IDTSTaskUIView Members
		/// <summary>
		/// Pushes the grid's edited values into the TaskHost and its StreamTask; the host object
		/// passed in is not used.
		/// </summary>
		public void OnCommit(object taskUIHost)
		{
			// Store the current state of the view back into the package
			_sn.StoreProps();
		}
		public void OnInitialize(Microsoft.DataTransformationServices.Controls.IDTSTaskUIHost taskUIHost, System.Windows.Forms.TreeNode selectedNode, object taskHost, object stdServices)
		{
			if (taskHost == null)
				throw new System.ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

			// A direct cast, so a non-null object of another type throws InvalidCastException
			// rather than the ArgumentException below.
			TaskHost th = (TaskHost)taskHost;

			if (!(th.InnerObject is StreamTask))
				throw new System.ArgumentException(Res.Stream.MustInitializeToTask, "taskHost");

			// stdServices must be an IDtsConnectionService; the StreamNode constructor enforces
			// that.
			_sn = new StreamNode(th, stdServices);

			// Load the current state of the package into the view
			_sn.LoadProps();

			// Assigned after LoadProps, so the grid's first query of the node already sees the
			// task's stored values.
			_view.LocalizableSelectedObject = _sn;
		}
		public void OnLoseSelection(ref bool isValid, ref string message)
		{
		}
		public void OnSelection()
		{
		}
		/// <summary>
		/// Checks run in a fixed order, and the first failure sets isValid and message and returns;
		/// when all pass, isValid is left as the caller set it. Because of Trim, a name made only
		/// of spaces fails too.
		/// </summary>
		public void OnValidate(ref bool isValid, ref string message)
		{
			if (string.IsNullOrEmpty(_sn.Name.Trim()))
			{
				isValid = false;
				message = Res.Common.HostNameCannotBeEmpty;
				return;
			}

			if (string.IsNullOrEmpty(_sn.StreamVariable))
			{
				isValid = false;
				message = Res.Stream.StreamVariableInvalid;
				return;
			}

			// An Action string that matches no entry in _saActions yields -1, which reaches the
			// default case and throws.
			StreamTask.ActionTypes action = _sn.GetAction();

			switch (action)
			{
				case StreamTask.ActionTypes.Create:
					// Only the file stream type needs a name, so other stream types pass with the
					// slot empty. Filename and FilenameVariable read the same slot, so this checks
					// whichever of the two is shown.
					if (_sn.GetStreamType() == StreamTask.CreateStreamTypes.File && string.IsNullOrEmpty(_sn.Filename))
					{
						isValid = false;
						message = Res.Stream.FilenameInvalid;
						return;
					}
					break;
				case StreamTask.ActionTypes.OpenFile:
					if (string.IsNullOrEmpty(_sn.Filename))
					{
						isValid = false;
						message = Res.Stream.FilenameInvalid;
						return;
					}
					break;
				case StreamTask.ActionTypes.Read:
					// These two failures don't return. The result-variable check below runs only
					// while isValid is still true, so a terminator or length message is not
					// overwritten. A read type matching neither case adds no check here.
					switch (_sn.GetReadType())
					{
						case StreamTask.ReadTypes.Terminator:
							if (string.IsNullOrEmpty(_sn.Terminator))
							{
								isValid = false;
								message = Res.Stream.TermInvalid;
							}
							break;
						case StreamTask.ReadTypes.Length:
							// Length reads 0 both for an empty slot and for the literal "0", so
							// either one is rejected.
							if (_sn.Length == 0)
							{
								isValid = false;
								message = Res.Stream.LengthInvalid;
							}
							break;
					}

					if (isValid && string.IsNullOrEmpty(_sn.ResultVariable))
					{
						isValid = false;
						message = Res.Stream.ResultInvalid;
						return;
					}
					break;
				case StreamTask.ActionTypes.Write:
					switch (_sn.GetWriteType())
					{
						case StreamTask.WriteTypes.Text:
							// Literal text may be empty; only a variable reference must be named.
							if (_sn.IsTextVariable && string.IsNullOrEmpty(_sn.TextVariable))
							{
								isValid = false;
								message = Res.Stream.TextVarInvalid;
								return;
							}
							break;
						case StreamTask.WriteTypes.Stream:
							if (string.IsNullOrEmpty(_sn.InputStreamVariable))
							{
								isValid = false;
								message = Res.Stream.InputStreamVarInvalid;
								return;
							}
							break;
					}
					break;
				case StreamTask.ActionTypes.SetupVirtual:
					if (string.IsNullOrEmpty(_sn.ResultVariable))
					{
						isValid = false;
						message = Res.Stream.ResultInvalid;
						return;
					}
					break;
				// StreamName and StreamNameVariable read the same slot, so the slot must be
				// non-empty in either mode.
				case StreamTask.ActionTypes.SetStreamName:
					if (string.IsNullOrEmpty(_sn.StreamNameVariable))
					{
						isValid = false;
						message = Res.Stream.StreamNameInvalid;
						return;
					}
					break;
				// Also reached when GetAction returned -1 because Action matched no listed string.
				default:
					throw new System.ApplicationException("Unknown action selected");
			}
		}
		#endregion

		/// <summary>
		/// Disposes the designer container only when disposing is true, then lets the base control
		/// release its own resources.
		/// </summary>
		protected override void
		Dispose(bool disposing)
		{
			if (disposing)
				if (_components != null)
					_components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the categorized property grid that fills the control; its selected object stays
		/// null until OnInitialize.
		/// </summary>
		private void InitializeComponent()
		{
			_components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

			_view = new BasePropertyGrid();
			this.SuspendLayout();
			// 
			// propertyGrid
			// 
			_view.CommandsVisibleIfAvailable = false;
			_view.Dock = System.Windows.Forms.DockStyle.Fill;
			_view.LocalizableSelectedObject = null;
			_view.Location = new System.Drawing.Point(0, 0);
			_view.Name = "propertyGrid";
			_view.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			_view.Size = new System.Drawing.Size(357, 376);
			_view.TabIndex = 0;
			_view.ToolbarVisible = true;

			this.Controls.Add(_view);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "StreamView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}

		private BasePropertyGrid _view;
		/// <summary>
		/// Created by OnInitialize and null until then.
		/// </summary>
		private StreamNode _sn;
		private System.ComponentModel.IContainer _components;
		/// <summary>
		/// Each label's position is the numeric value of the matching StreamTask.ActionTypes
		/// member. LoadProps indexes by that value and GetAction returns the index found, so
		/// reordering or inserting an entry changes which action is saved.
		/// </summary>
		static string[] _saActions = new string[]
		{
			Res.Stream.ActionCreate,
			Res.Stream.ActionOpenFile,
			Res.Stream.ActionRead,
			Res.Stream.ActionWrite,
			Res.Stream.ActionSetupVirtual,
			Res.Stream.ActionSetStreamName,
		};
		/// <summary>
		/// Same positional mapping for CreateStreamTypes, used by LoadProps and GetStreamType.
		/// </summary>
		static string[] _saCreateStreamTypes = new string[]
		{
			Res.Stream.CSTFile,
			Res.Stream.CSTMemory,
			Res.Stream.CSTTransfer,
		};
		/// <summary>
		/// Same positional mapping for ReadTypes, used by LoadProps and GetReadType.
		/// </summary>
		static string[] _saReadTypes = new string[]
		{
			Res.Stream.RTTerminator,
			Res.Stream.RTLength,
		};
		/// <summary>
		/// Same positional mapping for WriteTypes, used by LoadProps and GetWriteType.
		/// </summary>
		static string[] _saWriteTypes = new string[]
		{
			Res.Stream.WTText			,
			Res.Stream.WTStream,
		};
		/// <summary>
		/// Same positional mapping for VirtualTypes, used by LoadProps and GetVirtualType.
		/// </summary>
		static string[] _saVirtualTypes = new string[]
		{
			Res.Stream.VTRead,
			Res.Stream.VTWrite,
		};

		/// <summary>
		/// The object the grid edits. It holds a detached copy of the task settings between
		/// LoadProps and StoreProps, and GetProperties decides which properties are visible for
		/// each action.
		/// </summary>
		[SortProperties(new string[] {	"Name", "Description", "StreamVariable", 
										"Action", "StreamType", "IsFilenameVariable", "Filename", "FilenameVariable", "OverwriteExisting",
										"Read", "Terminator", "Length", "ResultVariable", "Type", "UseMemoryCache", 
										"Write", "IsTextVariable", "Text", "TextVariable", "InputStreamVariable", "CloseAtEnd", 
										"IsStreamNameVariable", "StreamName", "StreamNameVariable"}
		)]
		sealed internal class StreamNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			// The host whose Name, Description and inner StreamTask are read and written.
			TaskHost				_th;
			IDtsConnectionService	_svcConn;
			IDtsVariableService		_svcVar;
			string					_sAction;
			// One flag behind IsFilenameVariable, IsTextVariable and IsStreamNameVariable, so
			// setting any of them sets all three.
			bool					_bIsParameter1Variable;
			// One slot for the single per-action parameter: the filename or its variable, the
			// terminator, the length as decimal text, the text or its variable, the input stream
			// variable, the memory-cache flag as "True" or "False", or the stream name or its
			// variable. Which property reads it depends on Action and the sub-type.
			string					_sParameter1;
			// The current read-type label; LoadProps fills this field directly, so the clearing in
			// the Read setter is skipped.
			string					_sRead;
			string					_sWrite;

			public StreamNode(TaskHost th, object stdServices)
			{
				_th = th;

				// A direct cast, so a non-null object that isn't an IDtsConnectionService throws
				// InvalidCastException; only null reaches the check below.
				IDtsConnectionService svcConn = (IDtsConnectionService)stdServices;
				if (svcConn == null)
					throw new System.ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
				_svcConn = svcConn;

				// The variable service comes from the task host's site, not from stdServices.
				_svcVar= _th.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if (_svcVar == null)
					throw new System.ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
			}

			~StreamNode()
			{
				Dispose();
			}
			public void LoadProps()
			{	// LOAD settings
				Name = _th.Name;
				Description = _th.Description;

				StreamTask task = (StreamTask) _th.InnerObject;
				// Action goes through its setter, which clears _sParameter1 on a change, so the
				// parameter fields must be filled after it. An enum value outside an array's range
				// throws IndexOutOfRangeException on any of these lookups.
				Action = _saActions[(int)task.Action];
				StreamVariable = task.StreamVariable;
				StreamType = _saCreateStreamTypes[(int)task.CreateStreamType];
				OverwriteExisting = task.OverwriteExisting;
				// Written to fields rather than through properties, because the flag setters would
				// clear the parameter loaded on the next line.
				_bIsParameter1Variable = task.IsParameter1Variable;
				_sParameter1 = task.Parameter1;
				// _sRead and _sWrite also bypass their setters, which would wipe _sParameter1. For
				// example, a read task with length "12" keeps "12".
				_sRead = _saReadTypes[(int)task.ReadType];
				ResultVariable = task.ResultVariable;
				CloseAtEnd = task.CloseAtEnd;
				_sWrite = _saWriteTypes[(int)task.WriteType];
				Type = _saVirtualTypes[(int)task.VirtualType];
			}
			public void StoreProps()
			{
				_th.Name = Name;
				_th.Description = Description;

				StreamTask task = (StreamTask) _th.InnerObject;
				// Each Get call turns the current label back into its enum value by position.
				task.Action = GetAction();
				task.StreamVariable = StreamVariable;
				task.CreateStreamType = GetStreamType();
				task.OverwriteExisting = OverwriteExisting;
				// The flag and parameter are written raw; their meaning depends on the Action
				// saved with them.
				task.IsParameter1Variable = _bIsParameter1Variable;
				task.Parameter1 = _sParameter1;
				task.ReadType = GetReadType();
				task.ResultVariable = ResultVariable;
				task.CloseAtEnd = CloseAtEnd;
				task.WriteType = GetWriteType();
				task.VirtualType = GetVirtualType();
			}

			public StreamTask.ActionTypes GetAction()
			{
				// FindIndex uses ordinal string equality and returns -1 when no label matches; the
				// cast to the enum is not checked. For example, the label at index 3 gives
				// (ActionTypes)3.
				return (StreamTask.ActionTypes)Array.FindIndex(_saActions, a => a == Action);
			}
			public StreamTask.CreateStreamTypes GetStreamType()
			{
				return (StreamTask.CreateStreamTypes) Array.FindIndex(_saCreateStreamTypes, a => a == StreamType);
			}
			public StreamTask.ReadTypes GetReadType()
			{
				return (StreamTask.ReadTypes) Array.FindIndex(_saReadTypes, a => a == Read);
			}
			public StreamTask.WriteTypes GetWriteType()
			{
				return (StreamTask.WriteTypes)Array.FindIndex(_saWriteTypes, a => a == Write);
			}
			public StreamTask.VirtualTypes GetVirtualType()
			{
				return (StreamTask.VirtualTypes)Array.FindIndex(_saVirtualTypes, a => a == Type);
			}

			public void
			Dispose()
			{
			}

			#region ICustomTypeDescriptor Members
			// These members pass through to TypeDescriptor with noCustomTypeDesc true, which
			// describes the object by reflection instead of calling back into this descriptor.
			public AttributeCollection
			GetAttributes()
			{
				return TypeDescriptor.GetAttributes(this, true);
			}
			public string
			GetClassName()
			{
				return TypeDescriptor.GetClassName(this, true);
			}
			public string
			GetComponentName()
			{
				return TypeDescriptor.GetComponentName(this, true);
			}
			public TypeConverter
			GetConverter()
			{
				return TypeDescriptor.GetConverter(this, true);
			}
			public EventDescriptor
			GetDefaultEvent()
			{
				return TypeDescriptor.GetDefaultEvent(this, true);
			}
			public PropertyDescriptor
			GetDefaultProperty()
			{
				return TypeDescriptor.GetDefaultProperty(this, true);
			}
			public object
			GetEditor(System.Type editorBaseType)
			{
				return TypeDescriptor.GetEditor(this, editorBaseType, true);
			}
			public EventDescriptorCollection
			GetEvents(Attribute[] attributes)
			{
				return TypeDescriptor.GetEvents(this, attributes, true);
			}
			public EventDescriptorCollection
			GetEvents()
			{
				return TypeDescriptor.GetEvents(this, true);
			}
			public PropertyDescriptorCollection
			GetProperties(Attribute[] attributes)
			{
				// Starts from the reflected, attribute-filtered properties. The list below picks a
				// subset in a fixed order, so any property not added here is not shown, whatever
				// its attributes.
				PropertyDescriptorCollection proplist = TypeDescriptor.GetProperties(this, attributes, true);

				ArrayList s = new ArrayList();
				s.Add(proplist.Find("Name", false)); 
				s.Add(proplist.Find("Description", false));
				s.Add(proplist.Find("StreamVariable", false));
				s.Add(proplist.Find("Action", false));
				// Both descriptors edit the same slot; the shared variable flag picks which one
				// the grid shows.
				PropertyDescriptor pdFile = IsFilenameVariable ? proplist.Find("FilenameVariable", false) : proplist.Find("Filename", false);

				// The grid queries properties again after any change to a property marked
				// RefreshProperties.All, so the visible set follows edits to Action, StreamType,
				// Read, Write, Type and the variable flags.
				switch (GetAction())
				{
					case StreamTask.ActionTypes.Create:
						s.Add(proplist.Find("StreamType", false));
						if (GetStreamType() == StreamTask.CreateStreamTypes.File)
						{
							s.Add(proplist.Find("IsFilenameVariable", false));
							s.Add(pdFile);
							s.Add(proplist.Find("OverwriteExisting", false));
						}
						break;
					case StreamTask.ActionTypes.OpenFile:
						s.Add(proplist.Find("IsFilenameVariable", false));
						s.Add(pdFile);
						break;
					case StreamTask.ActionTypes.Read:
						s.Add(proplist.Find("Read", false));
						switch (GetReadType())
						{
							case StreamTask.ReadTypes.Terminator:
								s.Add(proplist.Find("Terminator", false));
								break;
							case StreamTask.ReadTypes.Length:
								s.Add(proplist.Find("Length", false));
								break;
							default:
								throw new System.ApplicationException("Unknown read type");
						}
						s.Add(proplist.Find("ResultVariable", false));
						s.Add(proplist.Find("CloseAtEnd", false));
						break;
					case StreamTask.ActionTypes.Write:
						s.Add(proplist.Find("Write", false));
						StreamTask.WriteTypes wt = GetWriteType();
						switch (wt)
						{
							case StreamTask.WriteTypes.Text:
								PropertyDescriptor pdIsText = IsTextVariable ? proplist.Find("TextVariable", false) : proplist.Find("Text", false);
								s.Add(proplist.Find("IsTextVariable", false));
								s.Add(pdIsText);
								break;
							case StreamTask.WriteTypes.Stream:
								s.Add(proplist.Find("InputStreamVariable", false));
								break;
							default:
								throw new System.ApplicationException("Unknown write type");
						}
						s.Add(proplist.Find("CloseAtEnd", false));
						break;
					case StreamTask.ActionTypes.SetupVirtual:
						s.Add(proplist.Find("ResultVariable", false));
						s.Add(proplist.Find("Type", false));
						s.Add(proplist.Find("UseMemoryCache", false));
						// A side effect: when the slot is empty, for example right after Action
						// changed to SetupVirtual and cleared it, this writes "False".
						// UseMemoryCache and a later StoreProps then see an explicit value.
						if (string.IsNullOrEmpty(_sParameter1))
							UseMemoryCache = false;
						break;
					case StreamTask.ActionTypes.SetStreamName:
						// IsTextVariable reads the same flag as IsStreamNameVariable, so the
						// choice follows the flag the grid shows.
						PropertyDescriptor pdIsStreamName = IsTextVariable ? proplist.Find("StreamNameVariable", false) : proplist.Find("StreamName", false);
						s.Add(proplist.Find("IsStreamNameVariable", false));
						s.Add(pdIsStreamName);
						break;
					default:
						throw new System.ApplicationException("Unknown action selected");
				}

				// ArrayList.ToArray(Type) builds a typed PropertyDescriptor array for the
				// collection.
				return new PropertyDescriptorCollection((PropertyDescriptor[])s.ToArray(typeof(PropertyDescriptor)));
			}
			public PropertyDescriptorCollection
			GetProperties()
			{
				// An empty filter, so the visible set depends only on the action logic above.
				return GetProperties(new System.Attribute[] {});
			}

			public object
			GetPropertyOwner(PropertyDescriptor pd)
			{
				// Every property is declared on the node itself.
				return this;
			}

			#endregion

			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
			public string Name { get; set; }

			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
			public string Description { get; set; }

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "ActionDescription")]
			[ListAttribute("GetActionTypes")]
			[RefreshProperties(RefreshProperties.All)]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			public string Action
			{
				get { return _sAction; }
				set
				{
					// Only a real change clears the parameter, so reassigning the same label keeps
					// it. Otherwise a new action would inherit a value meant for the old one, such
					// as a terminator read as a file name.
					if (_sAction != value)
					{
						_sAction = value;
						_sParameter1 = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "StreamVarDescription")]
			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string StreamVariable { get; set; }

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "StreamTypeDescription")]
			[ListAttribute("GetStreamTypes")]
			[RefreshProperties(RefreshProperties.All)]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			public string StreamType { get; set; }

			// Switching between literal and variable clears the slot, so text entered in one mode
			// is not read as the other.
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "IsFilenameDescription")]
			[NonEssential]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsFilenameVariable
			{
				get { return _bIsParameter1Variable; }
				set
				{
					if (_bIsParameter1Variable != value)
					{
						_bIsParameter1Variable = value;
						_sParameter1 = string.Empty;
					}
				}
			}

			// Filename and FilenameVariable edit the same slot, and GetProperties shows only one
			// of them. The Connection attribute names the FileConnectionType property below.
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "FilenameDescription")]
			[Connection("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))]
			public string Filename
			{
				get { return _sParameter1;  }
				set { _sParameter1 = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "FilenameVarDescription")]
			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string FilenameVariable
			{
				get { return _sParameter1; }
				set { _sParameter1 = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "OverwriteDescription")]
			public bool OverwriteExisting { get; set; }

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "ReadTypeDescription")]
			[ListAttribute("GetReadTypes")]
			[RefreshProperties(RefreshProperties.All)]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			public string Read
			{
				get { return _sRead; }
				set
				{
					// A change of read type clears the parameter, as a terminator is no length.
					if (_sRead != value)
					{
						_sRead = value;
						_sParameter1 = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "TermDescription")]
			public string Terminator
			{
				get { return _sParameter1; }
				set { _sParameter1 = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "LengthDescription")]
			public int Length
			{
				// An empty slot reads as 0. Convert.ToInt32 turns "12" into 12, and non-numeric
				// text throws FormatException.
				get
				{
					int v = 0;
					if (!string.IsNullOrEmpty(_sParameter1))
						v = Convert.ToInt32(_sParameter1);
					return v;
				}
				// Stored as decimal text, so 12 becomes "12".
				set { _sParameter1 = value.ToString(); }
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "ResultVariableDescription")]
			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string ResultVariable { get; set; }

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "CloseAtEndDescription")]
			public bool CloseAtEnd { get; set; }

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "WriteTypeDescription")]
			[ListAttribute("GetWriteTypes")]
			[RefreshProperties(RefreshProperties.All)]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			public string Write
			{
				get { return _sWrite; }
				set
				{
					// A change of write type clears the parameter, as a text is no stream name.
					if (_sWrite != value)
					{
						_sWrite = value;
						_sParameter1 = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "IsTextDescription")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public bool IsTextVariable
			{
				get { return _bIsParameter1Variable; }
				set
				{
					if (_bIsParameter1Variable != value)
					{
						_bIsParameter1Variable = value;
						_sParameter1 = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "TextDescription")]
			[TextDialogAttribute("Enter the text")]
			[Editor(typeof(TextDialogEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public string Text
			{
				get { return _sParameter1;  }
				set { _sParameter1 = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "TextVarDescription")]
			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string TextVariable
			{
				get { return _sParameter1; }
				set { _sParameter1 = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "InputStreamVarDescription")]
			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string InputStreamVariable
			{
				get { return _sParameter1; }
				set { _sParameter1 = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "MemoryCacheDescription")]
			[DefaultValue(false)]
			public bool UseMemoryCache
			{
				// The value is stored with bool.ToString as "True" or "False" and parsed back with
				// Convert.ToBoolean. An empty slot reads false, and other text throws
				// FormatException.
				get { return string.IsNullOrEmpty(_sParameter1) ? false : Convert.ToBoolean(_sParameter1); }
				set { _sParameter1 = value.ToString(); }
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "VirtualTypeDescription")]
			[ListAttribute("GetVirtualTypes")]
			[RefreshProperties(RefreshProperties.All)]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			public string Type { get; set; }

			// The same flag as IsFilenameVariable and IsTextVariable, with the same clearing on
			// change.
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "IsStreamNameVariableDescription")]
			[NonEssential]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsStreamNameVariable
			{
				get { return _bIsParameter1Variable; }
				set
				{
					if (_bIsParameter1Variable != value)
					{
						_bIsParameter1Variable = value;
						_sParameter1 = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "StreamNameDescription")]
			public string StreamName
			{
				get { return _sParameter1;  }
				set { _sParameter1 = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "StreamNameVarDescription")]
			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			public string StreamNameVariable
			{
				get { return _sParameter1; }
				set { _sParameter1 = value; }
			}

			// The Connection attribute on Filename refers to this property by name; it offers the
			// file and multi-file connection types.
			[Browsable(false)]
			public string[] FileConnectionType
			{
				get
				{
					return new string[] { Constants.CONNECTIONTYPE_FILE, Constants.CONNECTIONTYPE_MULTIFILE };
				}
			}

			// The List attributes refer to these methods by name. They return the static arrays
			// themselves, so the editor offers exactly the strings GetAction and the other Get
			// methods match against.
			public object[] GetActionTypes()
			{
				return _saActions;
			}
			public object[] GetStreamTypes()
			{
				return _saCreateStreamTypes;
			}
			public object[] GetReadTypes()
			{
				return _saReadTypes;
			}
			public object[] GetWriteTypes()
			{
				return _saWriteTypes;
			}
			public object[] GetVirtualTypes()
			{
				return _saVirtualTypes;
			}
			// Exposes the TaskHost to code but hides it from the grid.
			[Browsable(false)]
			public TaskHost Host { get { return _th; } }
		}
	}
}
