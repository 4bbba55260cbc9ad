/*
 * Provides the property-grid page that edits a stream task in the SSIS task editor. OnInitialize
 * checks that the host wraps a StreamTask, builds a StreamNode, copies the task's settings into it
 * with LoadProps and binds it to the grid. OnValidate then checks the edited values and OnCommit
 * writes them back with StoreProps, so OnInitialize must run before either. StreamNode holds enum
 * settings as localized display strings mapped by array position, and its custom type descriptor
 * shows only the properties that fit the chosen action. Many of those properties share one backing
 * string, m_parameter1, which is cleared whenever the action, read type or variable mode changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.CustomControls.PropertyGridEx;
using Microsoft.DataTransformationServices.Controls;


namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.welrerio.example/ssis/stream-task")]
	internal class StreamView : UserControl, IDTSTaskUIView, IDisposable
	{
		/// <summary>
		/// Created in InitializeComponent; the object assigned to LocalizableSelectedObject in
		/// OnInitialize decides which properties it shows.
		/// </summary>
		BasePropertyGrid propertyGridGeneral;
		/// <summary>
		/// Null until OnInitialize runs, so OnValidate, OnCommit and IDisposable.Dispose rely on
		/// that call having come first.
		/// </summary>
		private StreamNode m_streamNode;
		private System.ComponentModel.IContainer components;

		internal StreamView()
		{
			InitializeComponent();
		}

		~StreamView()
		{
			Dispose();
		}

		/// <summary>
		/// Disposes the control and its components first, then the node bound to the grid.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose();
			m_streamNode.Dispose();
		}

		/// <summary>
		/// Edits in the grid touch only the StreamNode; the StreamTask itself changes only when
		/// this copies the values back.
		/// </summary>
		public virtual void OnCommit(object taskHost)
		{
			m_streamNode.StoreProps();
		}

		/// <summary>
		/// Rejects a null host or one whose inner object is not a StreamTask before any state is
		/// built.
		/// </summary>
		public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
		{
			if (taskHost == null)
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

			TaskHost th = (TaskHost)taskHost;
			if (!(th.InnerObject is StreamTask))
				throw new ArgumentException(Res.Stream.MustInitializeToTask, "taskHost");

			// The connections object is passed through unchanged; StreamNode's constructor throws
			// if it is not an IDtsConnectionService.
			m_streamNode = new StreamNode(th, connections);
			m_streamNode.LoadProps();

			// Bound after LoadProps so the grid's first read of the node already sees the task's
			// stored values.
			propertyGridGeneral.LocalizableSelectedObject = m_streamNode;
		}

		/// <summary>
		/// Leaves bCanLeaveView as the host supplied it, so this view never blocks leaving it.
		/// </summary>
		public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
		{
		}

		public void OnSelection()
		{
		}

		/// <summary>
		/// Position in each of these arrays equals the numeric value of the matching StreamTask
		/// enum; LoadProps indexes them by casting the enum to int and the Get...Type methods cast
		/// the found index back.
		/// </summary>
		static string[] ActionTypesString =
			new string[]{
				Res.Stream.ActionCreate,
				Res.Stream.ActionOpenFile,
				Res.Stream.ActionRead,
				Res.Stream.ActionWrite,
				Res.Stream.ActionSetupVirtual
			};

		static string[] CreateStreamTypesString =
			new string[]{
				Res.Stream.CSTFile,
				Res.Stream.CSTMemory,
				Res.Stream.CSTTransfer
			};

		static string[] ReadTypesString =
			new string[]{
				Res.Stream.RTTerminator,
				Res.Stream.RTLength
			};

		static string[] WriteTypesString =
			new string[]{
				Res.Stream.WTText,
				Res.Stream.WTStream
			};

		static string[] VirtualTypesString =
			new string[]{
				Res.Stream.VTRead,
				Res.Stream.VTWrite
			};

		/// <summary>
		/// Checks the settings common to every action first, then only those the current action
		/// uses; each failure sets bViewIsValid to false and gives a localized reason.
		/// </summary>
		public void OnValidate(ref bool bViewIsValid, ref string reason)
		{
			// Whitespace-only names are rejected too, because the name is trimmed before the
			// emptiness test.
			if (string.IsNullOrEmpty(m_streamNode.Name.Trim()))
			{
				bViewIsValid = false;
				reason = Res.Common.HostNameCannotBeEmpty;
				return;
			}

			if (string.IsNullOrEmpty(m_streamNode.StreamVariable))
			{
				bViewIsValid = false;
				reason = Res.Stream.StreamVariableInvalid;
				return;
			}
		
			switch (m_streamNode.GetAction())
			{
				case StreamTask.ActionTypes.Create:
					// Only the File stream type needs a file name; Memory and Transfer streams
					// pass with no further check.
					if (m_streamNode.GetStreamType() == StreamTask.CreateStreamTypes.File &&
						string.IsNullOrEmpty(m_streamNode.Filename))
					{
						bViewIsValid = false;
						reason = Res.Stream.FilenameInvalid;
						return;
					}
					break;

				case StreamTask.ActionTypes.Open:
					if (string.IsNullOrEmpty(m_streamNode.Filename))
					{
						bViewIsValid = false;
						reason = Res.Stream.FilenameInvalid;
						return;
					}
					break;

				// The inner checks here do not return, so the result-variable test below is
				// guarded by bViewIsValid and keeps the earlier reason when one was already set.
				case StreamTask.ActionTypes.Read:
					switch (m_streamNode.GetReadType())
					{
						case StreamTask.ReadTypes.Terminator:
							if (string.IsNullOrEmpty(m_streamNode.Terminator))
							{
								bViewIsValid = false;
								reason = Res.Stream.TermInvalid;
							}
							break;
						case StreamTask.ReadTypes.Length:
							// Length reads 0 when the shared parameter is empty, so this also
							// catches a read type just switched to Length, since that switch
							// clears the parameter.
							if (m_streamNode.Length == 0)
							{
								bViewIsValid = false;
								reason = Res.Stream.LengthInvalid;
							}
							break;
					}
					
					if (bViewIsValid && string.IsNullOrEmpty(m_streamNode.ResultVariable))
					{
						bViewIsValid = false;
						reason = Res.Stream.ResultInvalid;
						return;
					}
					break;

				case StreamTask.ActionTypes.Write:
					switch (m_streamNode.GetWriteType())
					{
						case StreamTask.WriteTypes.Text:
							// Literal text may be empty; only variable mode needs a variable name.
							if (m_streamNode.IsTextVariable && string.IsNullOrEmpty(m_streamNode.TextVariable))
							{
								bViewIsValid = false;
								reason = Res.Stream.TextVarInvalid;
								return;
							}
							break;
						case StreamTask.WriteTypes.Stream:
							if (string.IsNullOrEmpty(m_streamNode.InputStreamVariable))
							{
								bViewIsValid = false;
								reason = Res.Stream.InputStreamVarInvalid;
								return;
							}
							break;
					}
					break;

				case StreamTask.ActionTypes.SetupVirtual:
					if (string.IsNullOrEmpty(m_streamNode.ResultVariable))
					{
						bViewIsValid = false;
						reason = Res.Stream.ResultInvalid;
						return;
					}
					break;

				// GetAction yields -1 when Action matches none of the display strings, which lands
				// here.
				default:
					throw new ApplicationException("Unhandled action type.");
			}
		}

		/// <summary>
		/// Standard dispose pattern: managed components are released only on an explicit dispose,
		/// then the base UserControl cleans up.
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
		/// Builds the single categorized property grid docked to fill the whole view, with its
		/// toolbar shown.
		/// </summary>
		private void InitializeComponent()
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
			// StreamView
			// 
			this.Controls.Add(this.propertyGridGeneral);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "StreamView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Sets the display order of the node's properties in the grid; GetProperties decides which
		/// of them are present.
		/// </summary>
		[SortProperties(new string[] { "Name", "Description", "StreamVariable", "Action", "StreamType", "IsFilenameVariable", "Filename", "FilenameVariable", "OverwriteExisting", "Read", "Terminator", "Length", "ResultVariable", "Type", "UseMemoryCache", "Write", "IsTextVariable", "Text", "TextVariable", "InputStreamVariable", "CloseAtEnd"})]
		internal class StreamNode : IDisposable, System.ComponentModel.ICustomTypeDescriptor, ISelectionNode
		{
			Microsoft.SqlServer.Dts.Runtime.TaskHost m_taskHost;
			Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService m_connService;
			Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService m_varService;

			string m_name, m_description;
			string m_action;
			string m_streamVariable;
			string m_streamType;
			bool m_overwriteExisting;
			// Shared by IsFilenameVariable and IsTextVariable, since only one of the two is ever
			// shown for a given action.
			bool m_isParameter1Variable;
			// Single backing value behind Filename, FilenameVariable, Terminator, Length, Text,
			// TextVariable, InputStreamVariable and UseMemoryCache; its meaning depends on the
			// current action, read type and write type.
			string m_parameter1;
			string m_readType;
			string m_result;
			bool m_closeAtEnd;
			string m_writeType;
			string m_virtualType;

			// Requires the connection service from the caller and the variable service from the
			// task host's site, throwing ArgumentNullException when either is missing.
			public StreamNode(TaskHost taskHost, object connections)
			{
				m_taskHost = taskHost;

				IDtsConnectionService connSvc = (IDtsConnectionService)connections;
				if (connSvc == null)
					throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));

				m_connService = connSvc;

				m_varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if (m_varService == null)
					throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsVariableService"));
			}

			~StreamNode()
			{
				Dispose();
			}

			// Order matters: the Action setter clears m_parameter1, so the stored parameter is
			// assigned after it, and the variable flag and read type go straight to their fields
			// so their clearing setters do not run.
			public void LoadProps()
			{
				Name = m_taskHost.Name;
				Description = m_taskHost.Description;

				StreamTask t = (StreamTask)m_taskHost.InnerObject;
				// Maps the enum to its display string by position; for example an Action enum
				// value of 2 picks ActionTypesString[2], the ActionRead string.
				Action = ActionTypesString[(int)t.Action];
				StreamVariable = t.StreamVariable;
				StreamType = CreateStreamTypesString[(int)t.CreateStreamType];
				OverwriteExisting = t.OverwriteExisting;
				m_isParameter1Variable = t.IsParameter1Variable;
				m_parameter1 = t.Parameter1;

				m_readType = ReadTypesString[(int)t.ReadType];

				ResultVariable = t.ResultVariable;
				CloseAtEnd = t.CloseAtEnd;

				// Write and Type go through their setters, which do not touch the shared
				// parameter.
				Write = WriteTypesString[(int)t.WriteType];

				Type = VirtualTypesString[(int)t.VirtualType];
			}

			// Mirror of LoadProps: display strings turn back into enums through the Get...Type
			// lookups, and the shared parameter and flag are copied as they are.
			public void StoreProps()
			{
				m_taskHost.Name = Name;
				m_taskHost.Description = Description;

				StreamTask t = (StreamTask)m_taskHost.InnerObject;
				t.Action = GetAction();
				t.StreamVariable = StreamVariable;
				t.CreateStreamType = GetStreamType();
				t.OverwriteExisting = OverwriteExisting;
				t.IsParameter1Variable = m_isParameter1Variable;
				t.Parameter1 = m_parameter1;

				t.ReadType = GetReadType();

				t.ResultVariable = ResultVariable;
				t.CloseAtEnd = CloseAtEnd;

				t.WriteType = GetWriteType();

				t.VirtualType = GetVirtualType();
			}

			// Finds the position of the current display string; for example the ActionRead string
			// sits at index 2 and becomes action value 2, while a string not in the list gives -1.
			public StreamTask.ActionTypes GetAction()
			{
				int index = Array.FindIndex(ActionTypesString, item => item == Action);
				return (StreamTask.ActionTypes)index;
			}

			public StreamTask.CreateStreamTypes GetStreamType()
			{
				int index = Array.FindIndex(CreateStreamTypesString, item => item == StreamType);
				return (StreamTask.CreateStreamTypes)index;
			}

			public StreamTask.ReadTypes GetReadType()
			{
				int index = Array.FindIndex(ReadTypesString, item => item == Read);
				return (StreamTask.ReadTypes)index;
			}

			public StreamTask.WriteTypes GetWriteType()
			{
				int index = Array.FindIndex(WriteTypesString, item => item == Write);
				return (StreamTask.WriteTypes)index;
			}

			public StreamTask.VirtualTypes GetVirtualType()
			{
				int index = Array.FindIndex(VirtualTypesString, item => item == Type);
				return (StreamTask.VirtualTypes)index;
			}

			// The node holds no resources of its own to release.
			public void Dispose()
			{
			}

			#region ICustomTypeDescriptor Members

			// Each of these delegates to TypeDescriptor with noCustomTypeDesc set to true, so the
			// default reflection-based description is used instead of calling back into this
			// class.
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


			// Starts from the full reflected property set and builds a new list holding only the
			// properties the current action needs, in a fixed order; properties marked
			// RefreshProperties.All make the grid ask again after a change, so the list follows
			// the selections.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection basic = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();

				list.Add(basic.Find("Name", false));
				list.Add(basic.Find("Description", false));
				list.Add(basic.Find("Action", false));
				list.Add(basic.Find("StreamVariable", false));

				// Filename and FilenameVariable read the same field and differ only in their
				// editors, so the variable flag decides which of the two is offered.
				PropertyDescriptor targetFilename = IsFilenameVariable ? basic.Find("FilenameVariable", false) : basic.Find("Filename", false);

				switch (GetAction())
				{
					case StreamTask.ActionTypes.Create:
						list.Add(basic.Find("StreamType", false));
						if (GetStreamType() == StreamTask.CreateStreamTypes.File)
						{
							list.Add(basic.Find("IsFilenameVariable", false));
							list.Add(targetFilename);
							list.Add(basic.Find("OverwriteExisting", false));
						}
						break;

					case StreamTask.ActionTypes.Open:
						list.Add(basic.Find("IsFilenameVariable", false));
						list.Add(targetFilename);
						break;

					case StreamTask.ActionTypes.Read:
						list.Add(basic.Find("Read", false));
						switch (GetReadType())
						{
							case StreamTask.ReadTypes.Terminator:
								list.Add(basic.Find("Terminator", false));
								break;
							case StreamTask.ReadTypes.Length:
								list.Add(basic.Find("Length", false));
								break;
							default:
								throw new ApplicationException("Unhandled read type.");
						}
						list.Add(basic.Find("ResultVariable", false));
						list.Add(basic.Find("CloseAtEnd", false));
						break;

					case StreamTask.ActionTypes.Write:
						list.Add(basic.Find("Write", false));

						switch(GetWriteType())
						{
							case StreamTask.WriteTypes.Text:
								PropertyDescriptor textTarget = IsTextVariable ? basic.Find("TextVariable", false) : basic.Find("Text", false);
								list.Add(basic.Find("IsTextVariable", false));
								list.Add(textTarget);
								break;
							case StreamTask.WriteTypes.Stream:
								list.Add(basic.Find("InputStreamVariable", false));
								break;
							default:
								throw new ApplicationException("Unhandled write type.");
						}
						list.Add(basic.Find("CloseAtEnd", false));

						break;

					case StreamTask.ActionTypes.SetupVirtual:
						list.Add(basic.Find("ResultVariable", false));
						list.Add(basic.Find("Type", false));
						list.Add(basic.Find("UseMemoryCache", false));

						// After a switch to SetupVirtual the shared parameter is empty; setting
						// the cache flag here stores "False" so the property reads as a real
						// boolean from then on.
						if (string.IsNullOrEmpty(m_parameter1))
							UseMemoryCache = false;

						break;

					default:
						throw new ApplicationException("Unhandled action type.");
				}

				// The ArrayList is converted to a typed array because PropertyDescriptorCollection
				// takes PropertyDescriptor[].
				return new PropertyDescriptorCollection((PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
			}

			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[] { });
			}

			// Every property lives on the node itself, so the grid always edits this instance.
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

			[WelreRio.SqlServer.SSIS.Attributes.List("GetActionTypes")]
			[TypeConverter(typeof(ListConverter))]
			[RefreshProperties(RefreshProperties.All)]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "ActionDescription")]
			public string Action
			{
				get
				{
					return m_action;
				}
				set
				{
					// Clearing only on a real change means a re-selection of the same action keeps
					// the entered value, while any other action starts from an empty parameter its
					// properties may read.
					if (m_action != value)
					{
						m_action = value;

						// clear out param 1 string to prevent errors when trying to access them
						m_parameter1 = string.Empty;
					}
				}
			}

			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "StreamVarDescription")]
			public string StreamVariable
			{
				get { return m_streamVariable; }
				set { m_streamVariable = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[WelreRio.SqlServer.SSIS.Attributes.List("GetStreamTypes")]
			[TypeConverter(typeof(ListConverter))]
			[RefreshProperties(RefreshProperties.All)]
			[LocalizablePropertyDescription(typeof(Res.Stream), "StreamTypeDescription")]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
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

			[WelreRio.SqlServer.SSIS.Attributes.NonEssential]
			[RefreshProperties(RefreshProperties.All)]
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "IsFilenameDescription")]
			public bool IsFilenameVariable
			{
				get { return m_isParameter1Variable; }
				// Switching between a literal file name and a variable name empties the shared
				// value, so a path is never taken for a variable name or the reverse.
				set
				{
					if (m_isParameter1Variable != value)
					{
						m_isParameter1Variable = value;

						// clear out param 1 string to prevent errors when trying to access them
						m_parameter1 = string.Empty;
					}
				}
			}

			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))]
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "FilenameDescription")]
			public string Filename
			{
				// Offered when IsFilenameVariable is false; it edits the same value as
				// FilenameVariable through a connection picker.
				get { return m_parameter1; }
				set { m_parameter1 = value; }
			}

			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "FilenameVarDescription")]
			public string FilenameVariable
			{
				get { return m_parameter1; }
				set { m_parameter1 = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "OverwriteDescription")]
			public bool OverwriteExisting
			{
				get { return m_overwriteExisting; }
				set { m_overwriteExisting = value; }
			}

			[WelreRio.SqlServer.SSIS.Attributes.List("GetReadTypes")]
			[TypeConverter(typeof(ListConverter))]
			[RefreshProperties(RefreshProperties.All)]
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "ReadTypeDescription")]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public string Read
			{
				get
				{
					return m_readType;
				}
				set
				{
					// A change of read type clears the value, so a terminator string is never
					// parsed as a length.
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
				get { return m_parameter1; }
				set { m_parameter1 = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "LengthDescription")]
			public Int32 Length
			{
				// Empty gives 0; otherwise the text is parsed with Convert.ToInt32, for example
				// "512" reads as 512 and a value that is not a number throws FormatException.
				get
				{
					Int32 l = 0;
					if (!string.IsNullOrEmpty(m_parameter1))
						l = Convert.ToInt32(m_parameter1);
					return l;
				}
				// Stored as text in the shared parameter, such as 512 becoming "512".
				set { m_parameter1 = value.ToString(); }
			}

			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "ResultVariableDescription")]
			public string ResultVariable
			{
				get { return m_result; }
				set { m_result = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "CloseAtEndDescription")]
			public bool CloseAtEnd
			{
				get { return m_closeAtEnd; }
				set { m_closeAtEnd = value; }
			}

			[WelreRio.SqlServer.SSIS.Attributes.List("GetWriteTypes")]
			[TypeConverter(typeof(ListConverter))]
			[RefreshProperties(RefreshProperties.All)]
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "WriteTypeDescription")]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public string Write
			{
				get
				{
					return m_writeType;
				}
				set
				{
					m_writeType = value;
				}
			}

			[WelreRio.SqlServer.SSIS.Attributes.NonEssential]
			[RefreshProperties(RefreshProperties.All)]
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "IsTextDescription")]
			public bool IsTextVariable
			{
				get { return m_isParameter1Variable; }
				set
				{
					if (m_isParameter1Variable != value)
					{
						m_isParameter1Variable = value;

						// clear out param 1 string to prevent errors when trying to access them
						m_parameter1 = string.Empty;
					}
				}
			}

			[WelreRio.SqlServer.SSIS.Attributes.TextDialog("Enter the text")]
			[Editor(typeof(TextDialogEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "TextDescription")]
			public string Text
			{
				get { return m_parameter1; }
				set { m_parameter1 = value; }
			}

			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "TextVarDescription")]
			public string TextVariable
			{
				get { return m_parameter1; }
				set { m_parameter1 = value; }
			}

			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "InputStreamVarDescription")]
			public string InputStreamVariable
			{
				get { return m_parameter1; }
				set { m_parameter1 = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "MemoryCacheDescription")]
			[DefaultValue(false)]
			public bool UseMemoryCache
			{
				// Stored as the text of bool.ToString, "True" or "False", which Convert.ToBoolean
				// reads back; an empty value reads as false.
				get
				{
					bool b = false;
					if (!string.IsNullOrEmpty(m_parameter1))
						b = Convert.ToBoolean(m_parameter1);
					return b;
				}
				set { m_parameter1 = value.ToString(); }
			}

			[WelreRio.SqlServer.SSIS.Attributes.List("GetVirtualTypes")]
			[TypeConverter(typeof(ListConverter))]
			[RefreshProperties(RefreshProperties.All)]
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Stream), "VirtualTypeDescription")]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public string Type
			{
				get
				{
					return m_virtualType;
				}
				set
				{
					m_virtualType = value;
				}
			}

			// Hidden from the grid; it lists the connection manager types, FILE and FLATFILE, and
			// is named in the Connection attribute on Filename.
			[Browsable(false)]
			public string[] FileConnectionType
			{
				get { return new string[] { "FILE", "FLATFILE" }; }
			}


			// Named in the List attribute on Action; the string array is returned as object[]
			// through array covariance, with the same order the Get...Type lookups depend on.
			public object[] GetActionTypes()
			{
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

			public object[] GetVirtualTypes()
			{
				return VirtualTypesString;
			}

			// Hidden from the grid; exposes the task host the node loads from and stores into.
			[Browsable(false)]
			public TaskHost Host
			{
				get { return m_taskHost; }
			}
		}
	}
}
