/*
 * Edits a stream task's settings in a property grid shown as one view of the task editor dialog.
 * OnInitialize wraps the task host in a StreamNode, copies the task's values into it with
 * LoadProps and hands the node to the grid. The grid then edits the node through the properties
 * its GetProperties picks for the current action. OnValidate checks the node, and OnCommit writes
 * it back with StoreProps. Choices are held as display labels from the static lists and turned
 * into enum values by their index, so list order must follow enum order. Many editor properties
 * share one field, parameter1, which a change of action or of a selector clears.
 */
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContextAttribute("http://www.welrerio.com/ssis/stream-task")]
	internal sealed class StreamView : UserControl, IDisposable, IDTSTaskUIView
	{
        internal StreamView()
		{
			InitializeComponent();
		}

		#region Constant declarations
        /// <summary>
        /// Choice labels for Action. Each label's index must equal the numeric value of its
        /// StreamTask.ActionTypes member, because LoadProps indexes this array with
        /// (int)task.Action and GetAction casts the found index back. A task with action value 2
        /// thus shows actions[2], and picking that label stores 2 again.
        /// </summary>
        private static readonly string[] actions = { Res.Stream.ActionCreate, Res.Stream.ActionOpenFile, Res.Stream.ActionRead, Res.Stream.ActionWrite, Res.Stream.ActionSetupVirtual, Res.Stream.ActionSetStreamName };
		/// <summary>
		/// Labels for StreamType, under the same index rule against CreateStreamTypes.
		/// </summary>
		private static readonly string[] streamTypes = { Res.Stream.CSTFile, Res.Stream.CSTMemory, Res.Stream.CSTTransfer };
		/// <summary>
		/// Labels for Read, indexed by ReadTypes values.
		/// </summary>
		private static readonly string[] readTypes = { Res.Stream.RTTerminator, Res.Stream.RTLength };
		/// <summary>
		/// Labels for Write, indexed by WriteTypes values.
		/// </summary>
		private static readonly string[] writeTypes = { Res.Stream.WTText, Res.Stream.WTStream };
		/// <summary>
		/// Labels for Type, indexed by VirtualTypes values.
		/// </summary>
		private static readonly string[] virtualTypes = { Res.Stream.VTRead, Res.Stream.VTWrite };
		#endregion

		#region Member fields
        /// <summary>
        /// Fills the view and shows dataNode. Edits land on the node, not on the task, until
        /// OnCommit copies them over.
        /// </summary>
        private BasePropertyGrid propertyGrid;
        /// <summary>
        /// Set in OnInitialize. OnCommit, OnValidate and the explicit Dispose dereference it, so
        /// they rely on that call having run first.
        /// </summary>
        private StreamNode dataNode;
        private System.ComponentModel.IContainer components;
        #endregion
		#region Destructor
		~StreamView()
		{
			this.Dispose();
		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Explicit interface member: this.Dispose() binds to the control's public Dispose, which
		/// runs Dispose(true) below, and the node is disposed after that.
		/// </summary>
		void IDisposable.Dispose()
		{			
			this.Dispose();
			this.dataNode.Dispose();
		}
		#endregion

		#region IDTSTaskUIView Members
        /// <summary>
        /// Copies the node into the task. Until the host calls this, edits made in the grid stay in
        /// the node only.
        /// </summary>
        public void OnCommit(object taskUINode)
        {
            dataNode.StoreProps();
        }

        /// <summary>
        /// Checks that taskHost wraps a StreamTask, then builds the node and loads the task's
        /// values into it. Only after that does it give the node to the grid, so the grid's first
        /// view already shows the loaded values. A non-TaskHost object makes the cast throw
        /// InvalidCastException before the type check is reached.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            // save node reference so we can access it later
            TaskHost task = (TaskHost)taskHost;
            if (!(task.InnerObject is StreamTask))
                throw new ArgumentException(Res.Stream.MustInitializeToTask, "taskHost");

            // create node object
            dataNode = new StreamNode(task, connections);
            // load task properties
            dataNode.LoadProps();
            // set node as selected object
			this.propertyGrid.LocalizableSelectedObject = dataNode;
        }

        /// <summary>
        /// Leaves both ref values as the host passed them, so this view never blocks switching
        /// away.
        /// </summary>
        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        public void OnSelection()
        {
		}

        /// <summary>
        /// Checks the name, then the stream variable, then the fields the chosen action needs.
        /// Failures on the name, the stream variable, SetupVirtual and SetStreamName return at
        /// once. The other cases set the flag and message and leave through the switch, which also
        /// ends the method. bViewIsValid is only ever set to false, so when nothing fails the value
        /// the host passed in stands.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string message)
        {
            // check task name
            if (string.IsNullOrEmpty(this.dataNode.Name.Trim()))
            {
                bViewIsValid = false;
                message = Res.Common.HostNameCannotBeEmpty;
                return;
            }
            // stream variable
            if (string.IsNullOrEmpty(dataNode.StreamVariable))
            {
                bViewIsValid = false;
                message = Res.Stream.StreamVariableInvalid;
                return;
            }
            // action requirements
            switch (dataNode.GetAction())
            {
                // Only a file stream needs a name; other stream types pass without further checks.
                case StreamTask.ActionTypes.Create:
                    if (dataNode.GetStreamType() == StreamTask.CreateStreamTypes.File)
                        if (string.IsNullOrEmpty(dataNode.Filename))
                        {
                            bViewIsValid = false;
                            message = Res.Stream.FilenameInvalid;
                        }
                    break;
                // Filename reads parameter1, which FilenameVariable also uses, so this covers both
                // the literal name and the variable form.
                case StreamTask.ActionTypes.OpenFile:
                    // filename or variable
                    if (string.IsNullOrEmpty(dataNode.Filename))
                    {
                        bViewIsValid = false;
                        message = Res.Stream.FilenameInvalid;
                    }
                    break;
                case StreamTask.ActionTypes.Read:
                    // A read type matching neither case adds no check here and goes straight on to
                    // the result variable.
                    switch (dataNode.GetReadType())
                    {
                        case StreamTask.ReadTypes.Terminator:
                            if (string.IsNullOrEmpty(dataNode.Terminator))
                            {
                                bViewIsValid = false;
                                message = Res.Stream.TermInvalid;
                            }
                            break;
                        case StreamTask.ReadTypes.Length:
                            // An empty or unparsable length reads as zero, which counts as
                            // missing.
                            if ( dataNode.Length == 0 )
                            {
                                bViewIsValid = false;
                                message = Res.Stream.LengthInvalid;
                            }
                            break;
                    }
                    // result variable
                    if (bViewIsValid && string.IsNullOrEmpty(dataNode.ResultVariable))
                    {
                        // Reached only while the flag is still true, so a terminator or length
                        // message set just above is kept rather than replaced by this one.
                        bViewIsValid = false;
                        message = Res.Stream.ResultInvalid;
                    }
                    break;
                case StreamTask.ActionTypes.Write:
                    switch (dataNode.GetWriteType())
                    {
                        case StreamTask.WriteTypes.Text:
                            // Literal text may be empty; only the variable form must name a
                            // variable.
                            if (dataNode.IsTextVariable && string.IsNullOrEmpty(dataNode.TextVariable))
                            {
                                bViewIsValid = false;
                                message = Res.Stream.TextVarInvalid;
                            }
                            break;
                        // Stream writes need the variable that holds the source stream.
                        case StreamTask.WriteTypes.Stream:
                            if (string.IsNullOrEmpty(dataNode.InputStreamVariable))
                            {
                                bViewIsValid = false;
                                message = Res.Stream.InputStreamVarInvalid;
                            }
                            break;
                    }
                    break;
                // Only the result variable is required; Type and UseMemoryCache accept any value.
                case StreamTask.ActionTypes.SetupVirtual:
                    // result variable
                    if (string.IsNullOrEmpty(dataNode.ResultVariable))
                    {
                        bViewIsValid = false;
                        message = Res.Stream.ResultInvalid;
                        return;
                    }
                    break;
                // StreamNameVariable reads parameter1, the same field as StreamName, so this
                // requires a value in either form.
                case StreamTask.ActionTypes.SetStreamName:
                    // stream name variable
                    if (string.IsNullOrEmpty(dataNode.StreamNameVariable))
                    {
                        bViewIsValid = false;
                        message = Res.Stream.StreamNameInvalid;
                        return;
                    }
                    break;
                // Any action value without a case above throws instead of passing validation.
                default:
                    throw new ApplicationException(UglyConstants.WrongAction);
            }
        }
		#endregion

		#region Clean up any resources being used
		/// <summary>
		/// Releases the designer container only on the disposing path, not from the finalizer, and
		/// then lets the control release its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Windows Form Designer generated code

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
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGrid.Size = new System.Drawing.Size(357, 376);
			this.propertyGrid.TabIndex = 0;
			this.propertyGrid.ToolbarVisible = true;
			this.Controls.Add(this.propertyGrid);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "StreamView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);

		}
		#endregion

		#region Stream node
		/// <summary>
		/// Editable copy of the task's settings that the property grid shows. Because it implements
		/// ICustomTypeDescriptor, the grid asks GetProperties for its rows. That method returns
		/// only the properties that fit the current action and selector values. Selector values are
		/// labels from the outer class's lists, and many value properties are views of parameter1.
		/// </summary>
		[SortProperties(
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
             "Type",
             "UseMemoryCache",
             "Write",
             "IsTextVariable",
             "Text",
             "TextVariable",
             "InputStreamVariable",
             "CloseAtEnd",
             "IsStreamNameVariable",
             "StreamName",
             "StreamNameVariable"
        )]
        internal sealed class StreamNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			#region Member fields
            /// <summary>
            /// Source for LoadProps and target for StoreProps; Host exposes it.
            /// </summary>
            private Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost;
			private IDtsConnectionService dtsConnectionService;
			private IDtsVariableService dtsVariableService;
			private string name;
			private string description;
			/// <summary>
			/// Holds a label from actions, not the enum value; GetAction converts it.
			/// </summary>
			private string action;
			private string streamVariable;
			private string streamType;
			private bool overwrite;
			private string read;
			private string resultVariable;
			private bool closeStreamAtEnd;
			private string write;
			private string type;
			/// <summary>
			/// One flag behind IsFilenameVariable, IsTextVariable and IsStreamNameVariable.
			/// GetProperties shows at most one of these rows for a given action, so one field
			/// serves all three.
			/// </summary>
			private bool isVariable;
			/// <summary>
			/// The one task parameter, shown under different names per action. Filename,
			/// FilenameVariable, Terminator, Length, Text, TextVariable, InputStreamVariable,
			/// UseMemoryCache, StreamName and StreamNameVariable all read and write it. LoadProps
			/// and StoreProps move it to and from task.Parameter1.
			/// </summary>
			private string parameter1;
            #endregion
			#region Constructor
            /// <summary>
            /// Casting a null connections object gives null, which the check below turns into an
            /// exception. A non-null object of another type makes the cast itself throw
            /// InvalidCastException.
            /// </summary>
            public StreamNode(TaskHost taskHost, object connections)
			{
				this.taskHost = taskHost;
				// cast connections
				IDtsConnectionService connectionService = (IDtsConnectionService)connections;
				if (connectionService == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, taskHost.TypeName));
				this.dtsConnectionService = connectionService;
				// cast variable service
				IDtsVariableService variableService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				// The as cast gives null when the site offers no IDtsVariableService, and that is
				// turned into an exception here.
				if (variableService == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, typeof(IDtsVariableService).Name));
				this.dtsVariableService = variableService;
			}
			#endregion
			#region Destructor
			~StreamNode()
			{
				this.Dispose();
			}
			#endregion

			#region Public methods
			/// <summary>
			/// Copies the task into the node, and order matters. Action goes first because its
			/// setter clears parameter1, and Filename then loads the parameter. read, write and
			/// isVariable are written to their fields, so the setters that clear parameter1 do not
			/// wipe it afterwards.
			/// </summary>
			public void LoadProps()
			{
				this.Name = taskHost.Name;
				this.Description = taskHost.Description;
				StreamTask task = (StreamTask)taskHost.InnerObject;
				this.Action = StreamView.actions[(int)task.Action];
				this.StreamVariable = task.StreamVariable;
				this.StreamType = StreamView.streamTypes[(int)task.CreateStreamType];
				this.OverwriteExisting = task.OverwriteExisting;
				this.isVariable = task.IsParameter1Variable;
				// Filename is only a view of parameter1, so this loads the task parameter whatever
				// the action uses it for.
				this.Filename = task.Parameter1;
				this.read = StreamView.readTypes[(int)task.ReadType];
				this.ResultVariable = task.ResultVariable;
				this.CloseAtEnd = task.CloseAtEnd;
				this.write = StreamView.writeTypes[(int)task.WriteType];
				// The Type setter clears nothing, so going through the property here keeps
				// parameter1.
				this.Type = StreamView.virtualTypes[(int)task.VirtualType];
            }

            /// <summary>
            /// Writes the node back to the task, turning each label into its enum value through the
            /// Get methods.
            /// </summary>
            public void StoreProps()
            {
                taskHost.Name = Name;
                taskHost.Description = Description;

                StreamTask task = (StreamTask)taskHost.InnerObject;
                task.Action = GetAction();
                task.StreamVariable = StreamVariable;
                task.CreateStreamType = GetStreamType();
                task.OverwriteExisting = OverwriteExisting;
                task.IsParameter1Variable = isVariable;
                // Stores parameter1 through Filename, which covers every property that shares that
                // field.
                task.Parameter1 = Filename;
                task.ReadType = GetReadType();
                task.ResultVariable = ResultVariable;
                task.CloseAtEnd = CloseAtEnd;
                task.WriteType = GetWriteType();
                task.VirtualType = GetVirtualType();
            }

            /// <summary>
            /// Finds the label's position in actions by exact string equality and casts it to the
            /// enum. If Action equals actions[2], the result is (ActionTypes)2. A label found
            /// nowhere gives -1 cast to the enum.
            /// </summary>
            public StreamTask.ActionTypes GetAction()
            {
                return (StreamTask.ActionTypes)Array.FindIndex<string>(StreamView.actions, delegate(string v) { return v == Action; });
            }

            /// <summary>
            /// Same lookup as GetAction, over streamTypes; the three methods below repeat it for
            /// the read, write and virtual lists.
            /// </summary>
            public StreamTask.CreateStreamTypes GetStreamType()
            {
                return (StreamTask.CreateStreamTypes)Array.FindIndex<string>(StreamView.streamTypes, delegate(string v) { return v == StreamType; });
            }

            public StreamTask.ReadTypes GetReadType()
            {
                return (StreamTask.ReadTypes)Array.FindIndex<string>(StreamView.readTypes, delegate(string v) { return v == Read; });
            }

            public StreamTask.WriteTypes GetWriteType()
            {
                return (StreamTask.WriteTypes)Array.FindIndex<string>(StreamView.writeTypes, delegate(string v) { return v == Write; });
            }

            public StreamTask.VirtualTypes GetVirtualType()
            {
                return (StreamTask.VirtualTypes)Array.FindIndex<string>(StreamView.virtualTypes, delegate(string v) { return v == Type; });
            }
            #endregion

			#region IDisposable implementation
			public void Dispose()
			{
			}
			#endregion

			#region ICustomTypeDescriptor methods
			/// <summary>
			/// Each descriptor method defers to TypeDescriptor with noCustomTypeDesc set to true.
			/// The class's own metadata is then read, instead of the call coming back into this
			/// object and recursing.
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
			/// Builds the grid's rows for the current state: four general rows first, then the rows
			/// the action needs. The Is...Variable flags choose between a literal row and a
			/// variable row. Selector properties carry RefreshProperties.All, so after a change the
			/// grid asks again and the row set follows the new choice. An unknown action, read type
			/// or write type throws ApplicationException.
			/// </summary>
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				// Holds all declared properties that pass the attribute filter; the rows below are
				// picked from it by name.
				PropertyDescriptorCollection allProps = TypeDescriptor.GetProperties(this, attributes, true);
                ArrayList props = new ArrayList();
                // always show these properties
                props.Add(allProps.Find("Name", false));
                props.Add(allProps.Find("Description", false));
                props.Add(allProps.Find("Action", false));
                props.Add(allProps.Find("StreamVariable", false));
                // get filename descriptor
                PropertyDescriptor filenamePropertyDescriptor = this.IsFilenameVariable ?
                    allProps.Find("FilenameVariable", false) : allProps.Find("Filename", false);
                StreamTask.ActionTypes action = this.GetAction();
                switch (action)
                {
                    // Memory and transfer streams show only the stream type; a file stream adds
                    // the file choice and the overwrite flag.
                    case StreamTask.ActionTypes.Create:
                        props.Add(allProps.Find("StreamType", false));
                        if (this.GetStreamType() == StreamTask.CreateStreamTypes.File)
                        {
                            props.Add(allProps.Find("IsFilenameVariable", false));
                            props.Add(filenamePropertyDescriptor);
                            props.Add(allProps.Find("OverwriteExisting", false));
                        }
                        break;
                    case StreamTask.ActionTypes.OpenFile:
                        props.Add(allProps.Find("IsFilenameVariable", false));
                        props.Add(filenamePropertyDescriptor);
                        break;
                    // Read adds the read type, then Terminator or Length, then the result variable
                    // and CloseAtEnd.
                    case StreamTask.ActionTypes.Read:
                        props.Add(allProps.Find("Read", false));
                        switch (GetReadType())
                        {
                            case StreamTask.ReadTypes.Terminator:
                                props.Add(allProps.Find("Terminator", false));
                                break;
                            case StreamTask.ReadTypes.Length:
                                props.Add(allProps.Find("Length", false));
                                break;
                            default:
                                throw new ApplicationException(UglyConstants.WrongReadType);
                        }
                        props.Add(allProps.Find("ResultVariable", false));
                        props.Add(allProps.Find("CloseAtEnd", false));
                        break;
                    case StreamTask.ActionTypes.Write:
                        props.Add(allProps.Find("Write", false));
                        StreamTask.WriteTypes writeType = this.GetWriteType();
                        switch (writeType)
                        {
                            case StreamTask.WriteTypes.Text:
                                // IsTextVariable picks whether the text itself or the variable
                                // that holds it is shown.
                                PropertyDescriptor textPropertyDescriptor = this.IsTextVariable ?
                                    allProps.Find("TextVariable", false) : allProps.Find("Text", false);
                                props.Add(allProps.Find("IsTextVariable", false));
                                props.Add(textPropertyDescriptor);
                                break;
                            case StreamTask.WriteTypes.Stream:
                                props.Add(allProps.Find("InputStreamVariable", false));
                                break;
                            default:
                                throw new ApplicationException(UglyConstants.WrongWriteType);
                        }
                        props.Add(allProps.Find("CloseAtEnd", false));
                        break;
                    case StreamTask.ActionTypes.SetupVirtual:
                        props.Add(allProps.Find("ResultVariable", false));
                        props.Add(allProps.Find("Type", false));
                        // The row is listed before it is normalized below. After a change to this
                        // action parameter1 is empty, so UseMemoryCache is set to false. That
                        // makes parameter1 "False", which keeps later Convert.ToBoolean calls on
                        // valid text.
                        props.Add(allProps.Find("UseMemoryCache", false));
                        // clear setting
                        if (string.IsNullOrEmpty(parameter1))
                            this.UseMemoryCache = false;
                        break;
                    // IsTextVariable reads the same isVariable field as IsStreamNameVariable, so
                    // the row chosen follows the flag shown next to it.
                    case StreamTask.ActionTypes.SetStreamName:
                        PropertyDescriptor valuePropertyDescriptor = this.IsTextVariable ?
                                    allProps.Find("StreamNameVariable", false) : allProps.Find("StreamName", false);
                        props.Add(allProps.Find("IsStreamNameVariable", false));
                        props.Add(valuePropertyDescriptor);
                        break;
                    default:
                        throw new ApplicationException(UglyConstants.WrongAction);
                }
                // return new custom descriptor collection
                return new PropertyDescriptorCollection((PropertyDescriptor[])props.ToArray(typeof(PropertyDescriptor)));
            }
			/// <summary>
			/// Passes an empty filter, so every declared property is eligible before the by-name
			/// selection.
			/// </summary>
			public PropertyDescriptorCollection GetProperties()
			{
				return this.GetProperties(new Attribute[]{});
			}			
			/// <summary>
			/// Every row comes from this class, so the node owns them all.
			/// </summary>
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}
			#endregion

			#region Properties

			#region Standard properties
			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory"),
			LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
            public string Name
			{
				get
				{
					return this.name;
				}
				set
				{
					this.name = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory"),
			LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
            public string Description
			{
				get
				{
					return this.description;
				}
				set
				{
					this.description = value;
				}
			}
			#endregion
			#region task custom properties
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "ActionDescription"),
			Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor)),
			TypeConverter(typeof(ListConverter)),
            WelreRio.SqlServer.SSIS.Attributes.List("GetActionTypes"),
			RefreshProperties(RefreshProperties.All)]
            public string Action
			{
				get
				{
					return this.action;
				}
				set
				{
					// Only a real change clears parameter1, so reselecting the current action
					// keeps the value. IsFilenameVariable, Read, Write, IsTextVariable and
					// IsStreamNameVariable follow the same rule.
					if (this.action != value)
					{
						this.action = value;
						// reset to wipe off some cached values
						this.parameter1 = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "StreamVarDescription"),
            WelreRio.SqlServer.SSIS.Attributes.Variable,
			TypeConverter(typeof(VariableEditor))]
            public string StreamVariable
			{
				get
				{
					return this.streamVariable;
				}
				set
				{
					this.streamVariable = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "StreamTypeDescription"),
			Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor)),
			TypeConverter(typeof(ListConverter)),
            WelreRio.SqlServer.SSIS.Attributes.List("GetStreamTypes"),
			RefreshProperties(RefreshProperties.All)]
            public string StreamType
			{
				get
				{
					return this.streamType;
				}
				set
				{
					this.streamType = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "IsFilenameDescription"),
            WelreRio.SqlServer.SSIS.Attributes.NonEssential,
			RefreshProperties(RefreshProperties.All)]
            public bool IsFilenameVariable
			{
				get
				{
					return this.isVariable;
				}
				set
				{
                    if (isVariable != value)
                    {
                        isVariable = value;
						// reset to wipe off some cached values
						this.parameter1 = string.Empty;
					}
				}
			}

			/// <summary>
			/// The Connection attribute names FileConnectionType, the string list defined below.
			/// </summary>
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "FilenameDescription"),
			TypeConverter(typeof(ConnectionEditor)),
            WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            public string Filename
			{
				get
				{
					return this.parameter1;
				}
				set
				{
					this.parameter1 = value;
				}
			}

			/// <summary>
			/// Same field as Filename; IsFilenameVariable decides which of the two rows is shown.
			/// </summary>
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "FilenameVarDescription"),
            WelreRio.SqlServer.SSIS.Attributes.Variable,
			TypeConverter(typeof(VariableEditor))]
            public string FilenameVariable
			{
				get
				{
					return this.parameter1;
				}
				set
				{
					this.parameter1 = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "OverwriteDescription")]
            public bool OverwriteExisting
			{
				get
				{
					return this.overwrite;
				}
				set
				{
					this.overwrite = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "ReadTypeDescription"),
			Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor)),
			TypeConverter(typeof(ListConverter)),
            WelreRio.SqlServer.SSIS.Attributes.List("GetReadTypes"),
			RefreshProperties(RefreshProperties.All)]
            public string Read
			{
				get
				{
					return this.read;
				}
				// A change of read type clears parameter1, as a terminator is no length.
				set
				{
					if (this.read != value)
					{
						this.read = value;
						// reset to wipe off some cached values
						this.parameter1 = string.Empty;
					}
				}
			}

			/// <summary>
			/// Another view of parameter1, shown when the read type is Terminator.
			/// </summary>
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "TermDescription")]
            public string Terminator
			{
				get
				{
					return this.parameter1;
				}
				set
				{
					this.parameter1 = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "LengthDescription")]
            public int Length
			{
				// Empty or text that is not a whole number, for example "abc", gives 0.
				get
				{
					int.TryParse(this.parameter1, out int length);
					return length;
				}
				// Stores the decimal text, so 512 becomes "512" and the getter parses it back to
				// 512.
				set
				{
					this.parameter1 = value.ToString();
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "ResultVariableDescription"),
            WelreRio.SqlServer.SSIS.Attributes.Variable,
			TypeConverter(typeof(VariableEditor))]
            public string ResultVariable
			{
				get
				{
					return this.resultVariable;
				}
				set
				{
					this.resultVariable = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "CloseAtEndDescription")]
            public bool CloseAtEnd
			{
				get
				{
					return this.closeStreamAtEnd;
				}
				set
				{
					this.closeStreamAtEnd = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "WriteTypeDescription"),
			Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor)),
			TypeConverter(typeof(ListConverter)),
            WelreRio.SqlServer.SSIS.Attributes.List("GetWriteTypes"),
			RefreshProperties(RefreshProperties.All)]
            public string Write
			{
				get
				{
					return this.write;
				}
				// A change of write type clears parameter1, as a text is no stream name.
				set
				{
					if (this.write != value)
					{
						this.write = value;
						// reset to wipe off some cached values
						this.parameter1 = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "IsTextDescription"),
            WelreRio.SqlServer.SSIS.Attributes.NonEssential,
			RefreshProperties(RefreshProperties.All)]
            public bool IsTextVariable
			{
				get
				{
					return this.isVariable;
				}
				set
				{
                    if (isVariable != value)
                    {
                        isVariable = value;
						// reset to wipe off some cached values
						this.parameter1 = string.Empty;
					}
				}
			}

			/// <summary>
			/// Another view of parameter1, edited in a text dialog.
			/// </summary>
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "TextDescription"),
			Editor(typeof(TextDialogEditor), typeof(System.Drawing.Design.UITypeEditor)),
            WelreRio.SqlServer.SSIS.Attributes.TextDialog("Enter the text")]
            public string Text
			{
				get
				{
					return this.parameter1;
				}
				set
				{
					this.parameter1 = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "TextVarDescription"),
            WelreRio.SqlServer.SSIS.Attributes.Variable,
			TypeConverter(typeof(VariableEditor))]
            public string TextVariable
			{
				get
				{
					return this.parameter1;
				}
				set
				{
					this.parameter1 = value;
				}
			}

			/// <summary>
			/// Another view of parameter1, shown for stream writes.
			/// </summary>
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "InputStreamVarDescription"),
            WelreRio.SqlServer.SSIS.Attributes.Variable,
			TypeConverter(typeof(VariableEditor))]
            public string InputStreamVariable
			{
				get
				{
					return this.parameter1;
				}
				set
				{
					this.parameter1 = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "MemoryCacheDescription"),
			DefaultValue(false)]
            public bool UseMemoryCache
			{
				get
				{
					// An empty parameter1 means false. Otherwise Convert.ToBoolean parses the
					// text: it accepts "True" or "False" in any case and throws FormatException
					// for anything else.
					bool useMemoryCache = false;
					if (!string.IsNullOrEmpty(this.parameter1))
						useMemoryCache = Convert.ToBoolean(this.parameter1);
					return useMemoryCache;
				}
				set
				{
					// bool.ToString writes "True" or "False", which the getter parses back.
					this.parameter1 = value.ToString();
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "VirtualTypeDescription"),
			Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor)),
			TypeConverter(typeof(ListConverter)),
            WelreRio.SqlServer.SSIS.Attributes.List("GetVirtualTypes"),
			RefreshProperties(RefreshProperties.All)]
            public string Type
			{
				get
				{
					return this.type;
				}
				// Unlike the other selectors, a change here clears nothing, so UseMemoryCache
				// keeps its value across virtual types.
				set
				{
					this.type = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "IsStreamNameVariableDescription"),
            WelreRio.SqlServer.SSIS.Attributes.NonEssential,
			RefreshProperties(RefreshProperties.All)]
            public bool IsStreamNameVariable
			{
				get
				{
					return this.isVariable;
				}
				set
				{
                    if (isVariable != value)
                    {
                        isVariable = value;
						// reset to wipe off some cached values
						this.parameter1 = string.Empty;
					}
				}
			}

			/// <summary>
			/// Same field as StreamNameVariable; the shared isVariable flag decides which row is
			/// shown.
			/// </summary>
			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "StreamNameDescription")]
            public string StreamName
			{
				get
				{
					return this.parameter1;
				}
				set
				{
					this.parameter1 = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Stream), "SettingsCategory"),
			LocalizablePropertyDescription(typeof(Res.Stream), "StreamNameVarDescription"),
            WelreRio.SqlServer.SSIS.Attributes.Variable,
			TypeConverter(typeof(VariableEditor))]
            public string StreamNameVariable
			{
				get
				{
					return this.parameter1;
				}
				set
				{
					this.parameter1 = value;
				}
			}

            // editing helper
            [Browsable(false)]
            public string[] FileConnectionType
            {
                // Returns a new array on each call.
                get
                {
                    return new string[] { "FILE", "FLATFILE" };
                }
            }

            #endregion

            #endregion

            #region editing helpers

            /// <summary>
            /// Named by the List attribute on Action. It returns the shared static array itself
            /// through array covariance, not a copy, and the four methods below do the same.
            /// </summary>
            public object[] GetActionTypes()
            {
                return actions;
            }

            public object[] GetStreamTypes()
            {
                return streamTypes;
            }

            public object[] GetReadTypes()
            {
                return readTypes;
            }

            public object[] GetWriteTypes()
            {
                return writeTypes;
            }

            public object[] GetVirtualTypes()
            {
                return virtualTypes;
            }

            /// <summary>
            /// Hidden from the grid by Browsable(false), so it adds no row.
            /// </summary>
            [Browsable(false)]
            public Microsoft.SqlServer.Dts.Runtime.TaskHost Host
            {
                get
                {
                    return taskHost;
                }
            }

            #endregion
        }

        #endregion
    }
}
