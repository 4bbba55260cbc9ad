/*
 * Supplies the property-grid page that edits a StreamTask inside the SSIS task editor.
 * OnInitialize wraps the task host in a StreamNode, copies the task's settings into it with
 * LoadProps, and hands the node to the grid. OnValidate checks the node's values against the rules
 * of the chosen action, and OnCommit writes them back with StoreProps. Through
 * ICustomTypeDescriptor, StreamNode shows only the properties that fit the current action, stream
 * type, read type and write type. Enum choices travel as display strings from four static arrays,
 * where each position stands for an enum value.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Stream Task View class.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[Microsoft.SqlServer.Dts.Design.HelpContext("http://www.welrerio.com/ssis/stream-task")]
	class StreamView: System.Windows.Forms.UserControl, IDTSTaskUIView
	{
		/// <summary>
		/// Fills the whole control and edits m_streamNode once OnInitialize has set it as the
		/// selected object.
		/// </summary>
		private LocalizablePropertyGrid propertyGridGeneral;
		/// <summary>
		/// Editing copy of the task's settings; it is null until OnInitialize runs, and OnCommit,
		/// OnValidate and Dispose all read it.
		/// </summary>
		private	StreamNode m_streamNode;
		private System.ComponentModel.IContainer components;

		#region Constructors
		internal StreamView()
		{
			InitializeComponent();
		}

		~StreamView()
		{
			base.Dispose();
		}
		#endregion

		#region IDTSTaskUIView Members
		void IDisposable.Dispose()
		{
			base.Dispose();

			m_streamNode.Dispose();
		}

		/// <summary>
		/// Copies the grid's edited values onto the task host and the task held by the node.
		/// </summary>
		public virtual void OnCommit(object taskHost)
		{
			m_streamNode.StoreProps();
		}

		public void OnInitialize(IDTSTaskUIHost treeHost, System.Windows.Forms.TreeNode viewNode,
			object taskHost, object connections)
		{
			// The checks run before anything is built: a null host throws ArgumentNullException, a
			// non-TaskHost object fails at the cast with InvalidCastException, and a host whose
			// inner object is not a StreamTask throws ArgumentException.
			if (taskHost == null)
			{
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}

			TaskHost	host = (TaskHost)taskHost;

			if(host.InnerObject is StreamTask == false)
			{
				throw new ArgumentException(Res.Stream.MustInitializeToTask, "taskHost");
			}

			// connections goes on to StreamNode, which requires it to be an IDtsConnectionService.
			m_streamNode = new StreamNode(host, connections);

			// Values are loaded before the node reaches the grid, so the grid's first property
			// query already sees the task's action and types.
			m_streamNode.LoadProps();

			propertyGridGeneral.LocalizableSelectedObject = m_streamNode;
		}

		public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
		{
		}

		public void OnSelection()
		{
		}

		/// <summary>
		/// Stops at the first failed rule and reports its resource message. bViewIsValid is only
		/// ever set to false here, so it keeps the caller's value when every rule passes.
		/// </summary>
		public void OnValidate(ref bool bViewIsValid, ref string reason)
		{
			// A name made only of spaces counts as empty after Trim.
			if (string.IsNullOrEmpty(m_streamNode.Name.Trim()))
			{
				bViewIsValid = false;
				reason = WelreRio.SqlServer.SSIS.Res.Common.HostNameCannotBeEmpty;
				return;
			}

			if (string.IsNullOrEmpty(m_streamNode.StreamVariable))
			{
				bViewIsValid = false;
				reason = Res.Stream.StreamVariableInvalid;
				return;
			}

			// The action is mapped back from its display string; a string that is not in
			// ActionTypesString gives -1, reaches default and throws.
			switch (m_streamNode.GetAction())
			{
				case StreamTask.ActionTypes.Create:
					if(m_streamNode.GetStreamType() == StreamTask.CreateStreamTypes.File)
					{
						// Filename and FilenameVariable share one backing string, so this single
						// check covers both the literal path and the variable mode.
						if(string.IsNullOrEmpty(m_streamNode.Filename))
						{
							bViewIsValid = false;
							reason = Res.Stream.FilenameInvalid;
							return;
						}
					}
					break;

				case StreamTask.ActionTypes.OpenFile:
					if (string.IsNullOrEmpty(m_streamNode.Filename))
					{
						bViewIsValid = false;
						reason = Res.Stream.FilenameInvalid;
						return;
					}
					break;

				case StreamTask.ActionTypes.Read:
					switch (m_streamNode.GetReadType())
					{
						case StreamTask.ReadTypes.Terminator:
							if(string.IsNullOrEmpty(m_streamNode.Terminator))
							{
								bViewIsValid = false;
								reason = Res.Stream.TermInvalid;
							}
							break;

						case StreamTask.ReadTypes.Length:
							// Length parses the shared string: an empty string reads as 0 and
							// fails here, and non-numeric text makes Convert.ToInt32 throw
							// FormatException.
							if (m_streamNode.Length == 0)
							{
								bViewIsValid = false;
								reason = Res.Stream.LengthInvalid;
							}
							break;
					}

					// The read-type checks above only set the flag and don't return, so the
					// result-variable check runs only when they passed, and their reason is kept.
					if (bViewIsValid)
					{
						if (string.IsNullOrEmpty(m_streamNode.ResultVariable))
						{
							bViewIsValid = false;
							reason = Res.Stream.ResultInvalid;
							return;
						}
					}
					break;

				case StreamTask.ActionTypes.Write:
					// A write type other than these two passes without a check.
					switch(m_streamNode.GetWriteType())
					{
						case StreamTask.WriteTypes.Text:
							// Literal text may be empty; only the variable mode requires a name.
							if(m_streamNode.IsTextVariable)
							{
								if(string.IsNullOrEmpty(m_streamNode.TextVariable))
								{
									bViewIsValid = false;
									reason = Res.Stream.TextVarInvalid;
									return;
								}
							}
							break;

						case StreamTask.WriteTypes.Stream:
							if(string.IsNullOrEmpty(m_streamNode.InputStreamVariable))
							{
								bViewIsValid = false;
								reason = Res.Stream.InputStreamVarInvalid;
								return;
							}
							break;
					}
					break;

				default:
					throw new ApplicationException("Unhandled action type.");
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Managed components are released only when disposing is true; the UserControl base then
		/// finishes in both cases.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		/// <summary>
		/// Builds one grid, docked and categorized, with no toolbar; it has no selected object
		/// until OnInitialize sets one.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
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
			// StreamView
			// 
			this.Controls.Add(this.propertyGridGeneral);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "StreamView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);

		}

		#region StreamNode
		/// <summary>
		/// Settings holder shown in the grid. It keeps copies of the task's values, so edits reach
		/// the task only through StoreProps. Several properties share one backing string and one
		/// flag, and switching a choice clears that string.
		/// </summary>
		[SortProperties(new string[] {
										 "Name",
										 "Description",
										 "StreamVariable",
										 "Action",
										 "StreamType",
										 "IsFilenameVariable",
										 "Filename",
										 "FilenameVariable",
										 "OverwriteExisting",
										 "Read",
										 "Terminator",
										 "Length",
										 "ResultVariable",
										 "Write",
										 "IsTextVariable",
										 "Text",
										 "TextVariable",
										 "InputStreamVariable",
										 "CloseAtEnd"})]
		internal class StreamNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			private TaskHost m_taskHost;
			private IDtsConnectionService m_connService;
			private IDtsVariableService m_varService;
			private string m_name;
			private string m_description;
			// Display strings rather than enum values; GetAction and the other Get methods turn
			// them back into enums.
			private string m_action;
			private string m_streamVariable;
			private string m_streamType;
			private bool m_overwriteExisting;
			// One flag behind both IsFilenameVariable and IsTextVariable.
			private bool m_isParameter1Variable;
			// One string behind Filename, FilenameVariable, Terminator, Length, Text, TextVariable
			// and InputStreamVariable; which of these it means depends on Action, Read, Write and
			// the shared flag.
			private string m_parameter1;
			private string m_readType;
			private string m_result;
			private bool m_closeAtEnd;
			private string m_writeType;

			// Fails early if a design-time service is missing. connections is cast directly, so
			// null is caught here, and an object of another type throws InvalidCastException at
			// the cast.
			public StreamNode(Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost, object connections)
			{
				m_taskHost = taskHost;

				IDtsConnectionService connService = (IDtsConnectionService)connections;
				if (connService == null)
				{
					throw new ArgumentNullException(string.Format(
						WelreRio.SqlServer.SSIS.Res.Common.CantAccess, "IDtsConnectionService"));
				}
				m_connService = connService;

				// The variable service comes from the task host's Site, not from the caller; the
				// as cast turns a missing service into null.
				m_varService = ((DtsContainer)taskHost).Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;

				if (m_varService == null)
				{
					throw new ArgumentNullException(string.Format(
						WelreRio.SqlServer.SSIS.Res.Common.CantAccess, "IDtsVariableService"));
				}
			}

			~StreamNode()
			{
				Dispose();
			}

			// Order matters: Action's setter clears m_parameter1 whenever its value changes, so
			// the shared string and flag are assigned after it. The read and write types go
			// straight to their fields so their setters cannot clear it again.
			public void LoadProps()
			{
				Name = m_taskHost.Name;
				Description = m_taskHost.Description;

				StreamTask task = (StreamTask)m_taskHost.InnerObject;

				// Each enum value indexes straight into its string array, so a value must equal
				// its string's position; a value outside the array throws
				// IndexOutOfRangeException.
				Action = StreamView.ActionTypesString[(int)task.Action];
				StreamVariable = task.StreamVariable;
				StreamType = StreamView.CreateStreamTypesString[(int)task.CreateStreamType];
				OverwriteExisting = task.OverwriteExisting;

				m_isParameter1Variable = task.IsParameter1Variable;
				m_parameter1 = task.Parameter1;

				m_readType = StreamView.ReadTypesString[(int)task.ReadType];
				ResultVariable = task.ResultVariable;

				CloseAtEnd = task.CloseAtEnd;
				m_writeType = StreamView.WriteTypesString[(int)task.WriteType];
			}

			// Writes back every value, including those the current action hides, so settings for
			// other actions are stored as they stand.
			public void StoreProps()
			{
				m_taskHost.Name = Name;
				m_taskHost.Description = Description;

				StreamTask task = (StreamTask)m_taskHost.InnerObject;
				task.Action = GetAction();
				task.StreamVariable = StreamVariable;
				task.CreateStreamType = GetStreamType();
				task.OverwriteExisting = OverwriteExisting;

				task.IsParameter1Variable = m_isParameter1Variable;
				task.Parameter1 = m_parameter1;

				task.ReadType = GetReadType();
				task.ResultVariable = ResultVariable;

				task.CloseAtEnd = CloseAtEnd;
				task.WriteType = GetWriteType();
			}

			public StreamTask.ActionTypes GetAction()
			{
				// Finds the position of the current display string by exact comparison and casts
				// it to the enum; for example, the ActionRead string sits at index 2 and becomes
				// enum value 2. No match gives -1.
				int i = Array.FindIndex<string>(StreamView.ActionTypesString, delegate(string item)
				{
					return item == Action;
				});

				return (StreamTask.ActionTypes)i;
			}

			public StreamTask.CreateStreamTypes GetStreamType()
			{
				int i = Array.FindIndex<string>(StreamView.CreateStreamTypesString, delegate(string item)
				{
					return item == StreamType;
				});

				return (StreamTask.CreateStreamTypes)i;
			}

			public StreamTask.ReadTypes GetReadType()
			{
				// Same lookup, keyed on Read, the property bound to m_readType.
				int i = Array.FindIndex<string>(StreamView.ReadTypesString, delegate(string item)
				{
					return item == Read;
				});

				return (StreamTask.ReadTypes)i;
			}

			public StreamTask.WriteTypes GetWriteType()
			{
				int i = Array.FindIndex<string>(StreamView.WriteTypesString, delegate(string item)
				{
					return item == Write;
				});

				return (StreamTask.WriteTypes)i;
			}

			#region IDisposable
			// Holds no resources; it only satisfies IDisposable and the finalizer.
			public void Dispose()
			{
			}
			#endregion IDisposable

			#region ICustomTypeDescriptor Members
			// Every member except GetProperties defers to TypeDescriptor with noCustomTypeDesc
			// true, which reads the class's own metadata without calling back into this
			// descriptor.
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

			// Builds the visible set: Name, Description, Action and StreamVariable always, then
			// only what the chosen action needs. Properties marked RefreshProperties.All make the
			// grid call this again after they change. Example: the create action with stream type
			// File and IsFilenameVariable true adds StreamType, IsFilenameVariable,
			// FilenameVariable and OverwriteExisting.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection baseProperties = TypeDescriptor.GetProperties(this, attributes, true);

				ArrayList propertyList = new ArrayList();

				propertyList.Add(baseProperties.Find("Name", false));
				propertyList.Add(baseProperties.Find("Description", false));
				propertyList.Add(baseProperties.Find("Action", false));
				propertyList.Add(baseProperties.Find("StreamVariable", false));

				// Chosen once before the switch; both candidates read the same string, and only
				// their editor differs.
				PropertyDescriptor fileProp = IsFilenameVariable
					? baseProperties.Find("FilenameVariable", false)
					: baseProperties.Find("Filename", false);

				switch (GetAction())
				{
					case StreamTask.ActionTypes.Create:
						propertyList.Add(baseProperties.Find("StreamType", false));

						if (GetStreamType() == StreamTask.CreateStreamTypes.File)
						{
							propertyList.Add(baseProperties.Find("IsFilenameVariable", false));
							propertyList.Add(fileProp);
							propertyList.Add(baseProperties.Find("OverwriteExisting", false));
						}
						break;

					case StreamTask.ActionTypes.OpenFile:
						propertyList.Add(baseProperties.Find("IsFilenameVariable", false));
						propertyList.Add(fileProp);
						break;

					case StreamTask.ActionTypes.Read:
						propertyList.Add(baseProperties.Find("Read", false));

						switch (GetReadType())
						{
							case StreamTask.ReadTypes.Terminator:
								propertyList.Add(baseProperties.Find("Terminator", false));
								break;

							case StreamTask.ReadTypes.Length:
								propertyList.Add(baseProperties.Find("Length", false));
								break;

							// Unlike OnValidate, an unknown read or write type throws here.
							default:
								throw new ApplicationException("Unhandled read type.");
						}
						propertyList.Add(baseProperties.Find("ResultVariable", false));
						propertyList.Add(baseProperties.Find("CloseAtEnd", false));
						break;

					case StreamTask.ActionTypes.Write:
						propertyList.Add(baseProperties.Find("Write", false));

						switch (GetWriteType())
						{
							case StreamTask.WriteTypes.Text:
								PropertyDescriptor textProp = IsTextVariable
									? baseProperties.Find("TextVariable", false)
									: baseProperties.Find("Text", false);

								propertyList.Add(baseProperties.Find("IsTextVariable", false));
								propertyList.Add(textProp);
								break;

							case StreamTask.WriteTypes.Stream:
								propertyList.Add(baseProperties.Find("InputStreamVariable", false));
								break;

							default:
								throw new ApplicationException("Unhandled write type.");
						}

						propertyList.Add(baseProperties.Find("CloseAtEnd", false));

						break;

					default:
						throw new ApplicationException("Unhandled action type.");
				}

				// ArrayList.ToArray with a type argument builds a typed PropertyDescriptor array
				// for the collection constructor.
				PropertyDescriptor[] propertyArray = (PropertyDescriptor[])
							propertyList.ToArray(typeof(PropertyDescriptor));

				return new PropertyDescriptorCollection(propertyArray);
			}

			public PropertyDescriptorCollection GetProperties()
			{
				// An empty attribute array sends the call through the same action-based filtering.
				return GetProperties(new Attribute[] { });
			}

			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				// Every descriptor describes this object, so it owns each one.
				return this;
			}
			#endregion

			#region Common Properties
			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
			public string Name
			{
				get
				{
					return m_name;
				}
				set
				{
					m_name = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
			public string Description
			{
				get
				{
					return m_description;
				}
				set
				{
					m_description = value;
				}
			}
			#endregion

			#region Stream Properties
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "ActionDescription")]
			[RefreshProperties(RefreshProperties.All)]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			[Attributes.List("GetActionTypes")]
			public string Action
			{
				get
				{
					return m_action;
				}
				set
				{
					// Only a real change clears the shared string; assigning the same action keeps
					// it.
					if (m_action != value)
					{
						m_action = value;

						// reset property values on categories switch
						m_parameter1 = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "StreamVarDescription")]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string StreamVariable
			{
				get
				{
					return m_streamVariable;
				}
				set
				{
					m_streamVariable = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "StreamTypeDescription")]
			[RefreshProperties(RefreshProperties.All)]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			[Attributes.List("GetStreamTypes")]
			public string StreamType
			{
				get
				{
					return m_streamType;
				}
				set
				{
					m_streamType = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "IsFilenameDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsFilenameVariable
			{
				get
				{
					return m_isParameter1Variable;
				}
				set
				{
					// Switching between a path and a variable clears the shared string, since one
					// kind of value is not valid as the other.
					if (m_isParameter1Variable != value)
					{
						m_isParameter1Variable = value;

						// reset property values on categories switch
						m_parameter1 = string.Empty;
					}
				}
			}

			// Offers connection managers of the types listed by FileConnectionType, which the
			// Connection attribute names.
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "FilenameDescription")]
			[Attributes.Connection("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))]
			public string Filename
			{
				get
				{
					return m_parameter1;
				}
				set
				{
					m_parameter1 = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "FilenameVarDescription")]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string FilenameVariable
			{
				get
				{
					return m_parameter1;
				}
				set
				{
					m_parameter1 = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "OverwriteDescription")]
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

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "ReadTypeDescription")]
			[RefreshProperties(RefreshProperties.All)]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			[Attributes.List("GetReadTypes")]
			public string Read
			{
				get
				{
					return m_readType;
				}
				set
				{
					if (m_readType != value)
					{
						m_readType = value;

						// clear out param 1 string to prevent errors when trying to access them
						m_parameter1 = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "TermDescription")]
			public string Terminator
			{
				get
				{
					return m_parameter1;
				}
				set
				{
					m_parameter1 = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "LengthDescription")]
			public int Length
			{
				get
				{
					// Stored as text in the shared string: setting 500 stores "500", which reads
					// back as 500, and an empty string reads as 0.
					int length = 0;
					if (!string.IsNullOrEmpty(m_parameter1))
					{
						length = Convert.ToInt32(m_parameter1);
					}
					return length;
				}
				set
				{
					m_parameter1 = value.ToString();
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "ResultVariableDescription")]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string ResultVariable
			{
				get
				{
					return m_result;
				}
				set
				{
					m_result = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "CloseAtEndDescription")]
			public bool CloseAtEnd
			{
				get
				{
					return m_closeAtEnd;
				}
				set
				{
					m_closeAtEnd = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "WriteTypeDescription")]
			[RefreshProperties(RefreshProperties.All)]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			[Attributes.List("GetWriteTypes")]
			public string Write
			{
				get
				{
					return m_writeType;
				}
				set
				{
					if (m_writeType != value)
					{
						m_writeType = value;

						// a text is no stream variable name, so a change of write type clears param 1
						m_parameter1 = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "IsTextDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsTextVariable
			{
				get
				{
					return m_isParameter1Variable;
				}
				set
				{
					// This is the same flag as IsFilenameVariable, so toggling either one changes
					// both and clears the shared string.
					if (m_isParameter1Variable != value)
					{
						m_isParameter1Variable = value;

						// reset property values on categories switch
						m_parameter1 = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "TextDescription")]
			[Editor(typeof(TextDialogEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[TextDialog("Enter the text")]
			public string Text
			{
				get
				{
					return m_parameter1;
				}
				set
				{
					m_parameter1 = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "TextVarDescription")]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string TextVariable
			{
				get
				{
					return m_parameter1;
				}
				set
				{
					m_parameter1 = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "InputStreamVarDescription")]
			[Variable]
			[TypeConverter(typeof(VariableEditor))]
			public string InputStreamVariable
			{
				get
				{
					return m_parameter1;
				}
				set
				{
					m_parameter1 = value;
				}
			}

			// Hidden from the grid; the Connection attribute on Filename names it.
			[Browsable(false)]
			public string[] FileConnectionType
			{
				get
				{
					return new string[] { "FILE", "FLATFILE" };
				}
			}

			public object[] GetActionTypes()
			{
				// Returns the same arrays that the Get methods search, so any string picked in a
				// list maps back to its index.
				return ActionTypesString;
			}

			public object[] GetStreamTypes()
			{
				return CreateStreamTypesString;
			}

			public object[] GetReadTypes()
			{
				return ReadTypesString;
			}

			public object[] GetWriteTypes()
			{
				return WriteTypesString;
			}
			#endregion

			// Hidden from the grid; it returns the task host that the node was built with.
			[Browsable(false)]
			public TaskHost Host
			{
				get
				{
					return m_taskHost;
				}
			}
		}
		#endregion

		#region Misc Objects/Functions
		/// <summary>
		/// Resource display strings in enum order: position i stands for enum value i in both
		/// LoadProps and the Get methods.
		/// </summary>
		private static string[] ActionTypesString = new string[]
		{
			Res.Stream.ActionCreate,
			Res.Stream.ActionOpenFile,
			Res.Stream.ActionRead,
			Res.Stream.ActionWrite,
		};

		private static string[] CreateStreamTypesString = new string[]
		{
			Res.Stream.CSTFile,
			Res.Stream.CSTMemory,
			Res.Stream.CSTTransfer,
		};

		private static string[] ReadTypesString = new string[]
		{
			Res.Stream.RTTerminator,
			Res.Stream.RTLength,
		};

		private static string[] WriteTypesString = new string[]
		{
			Res.Stream.WTText,
			Res.Stream.WTStream,
		};
		#endregion
	}
}
