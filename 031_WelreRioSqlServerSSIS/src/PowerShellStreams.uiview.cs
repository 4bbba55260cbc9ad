/*
 * Provides the streams page of a PowerShell task editor in the SSIS designer: a property grid that
 * sets which PowerShell streams are captured and where each one goes. The host calls
 * PowerShellStreamsView.OnInitialize with a TaskHost whose inner object must be a PowerShellTask.
 * The view builds a PowerShellStreamsNode, which copies the task's edited properties into local
 * fields, and wraps it in a PowerShellStreamsDescriptor so the grid shows only the properties
 * named by the node's GetProperties. Edits stay in the node until CommitData writes them back into
 * the task's EditedProperties. Choosing a linked task or importing a file makes the node raise
 * events, and the view answers them with a commit, a grid refresh or its own PowerShellFileChanged
 * event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using ListAttribute = WelreRio.SqlServer.SSIS.Attributes.ListAttribute;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Designer view for the task's stream settings; OnInitialize must run before CommitData or
    /// Node are used, because both depend on the node it creates.
    /// </summary>
    public class PowerShellStreamsView : UserControl, IDTSTaskUIView
    {
        /// <summary>
        /// Raised, with the node as sender, each time the node reports that linked or imported code
        /// was loaded into the task, so the surrounding editor can react to the new script.
        /// </summary>
        public event EventHandler PowerShellFileChanged;

        /// <summary>
        /// Editable copy of the task's stream, link and result settings; created in OnInitialize
        /// and read back in CommitData.
        /// </summary>
        private PowerShellStreamsNode powerShellTaskPropertiesNode;
        /// <summary>
        /// Host passed to OnInitialize; its InnerObject is the PowerShellTask that CommitData
        /// writes to.
        /// </summary>
        private TaskHost taskHost;
        private IDTSTaskUIHost treeHost;

        /// <summary>
        /// Created in InitializeComponent, so it already exists when OnInitialize assigns the
        /// descriptor as its selected object.
        /// </summary>
        private BasePropertyGrid propertyGrid;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Choices for the Process list when the Information stream is not supported; each entry is
        /// a stream name that GetSelectedProcessTypes later finds in the joined Process string.
        /// </summary>
        private static string[] processTypes = new string[]
        {
            Res.PowerShell.ProcessingTypeError,
            Res.PowerShell.ProcessingTypeWarning,
            Res.PowerShell.ProcessingTypeProgress,
            Res.PowerShell.ProcessingTypeVerbose,
            Res.PowerShell.ProcessingTypeDebug
        };

        /// <summary>
        /// The same list plus the Information stream, offered only when
        /// PowerShellTask.IsInformationStreamSupported is true.
        /// </summary>
        private static string[] processTypesWithInformation = new string[]
        {
            Res.PowerShell.ProcessingTypeError,
            Res.PowerShell.ProcessingTypeWarning,
            Res.PowerShell.ProcessingTypeProgress,
            Res.PowerShell.ProcessingTypeVerbose,
            Res.PowerShell.ProcessingTypeDebug,
            Res.PowerShell.ProcessingTypeInformation
        };

        /// <summary>
        /// The two destinations a selected stream can take: the log, stored in the task as a
        /// boolean string, or a variable, stored as the variable's name.
        /// </summary>
        private static string[] logDestinationTypes = new string[]
        {
            Res.PowerShell.LogDestinationTypeLog,
            Res.PowerShell.LogDestinationTypeVariable,
        };

        /// <summary>
        /// Options for ExecutionValueType, handed to the grid's list editor by
        /// GetExecutionValueTypes.
        /// </summary>
        private static string[] executionValueTypes = new string[]
        {
            Res.PowerShell.ExecutionValueFull,
            Res.PowerShell.ExecutionValueLastSequence,
            Res.PowerShell.ExecutionValueLastItem,
        };

        /// <summary>
        /// Only builds the controls; the view has no task until the host calls OnInitialize.
        /// </summary>
        internal PowerShellStreamsView()
        {
            InitializeComponent();
        }

        #region IDTSTaskUIView implementation
        public void OnInitialize(IDTSTaskUIHost treeHost,
            TreeNode viewNode,
            object taskHost,
            object connections)
        {
            this.treeHost = treeHost;

            // A null host is rejected before the cast, and a host wrapping any other task type is
            // rejected next, so the node below can read PowerShellTask members.
            if (taskHost == null)
                throw new System.ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            this.taskHost = (TaskHost)taskHost;

            if (!(this.taskHost.InnerObject is PowerShellTask))
                throw new System.ArgumentException("taskHost", Res.PowerShell.CantInitializeNonTask);

            PowerShellStreamsView.PowerShellStreamsDescriptor descriptor;
            // The node reads the task's current EditedProperties in its constructor, so the grid
            // starts from the last committed values.
            this.powerShellTaskPropertiesNode = new PowerShellStreamsView.PowerShellStreamsNode(this.taskHost);

            // These handlers must be attached before the grid can edit the node, because setting
            // PowerShellTask or importing a file raises them at once.
            this.powerShellTaskPropertiesNode.CommitHandler += new EventHandler(powerShellTaskPropertiesNode_CommitHandler);
            this.powerShellTaskPropertiesNode.RefreshHandler += new EventHandler(powerShellTaskPropertiesNode_RefreshHandler);
            this.powerShellTaskPropertiesNode.FileChangedHandler += new EventHandler(powerShellTaskPropertiesNode_FileChangedHandler);

            // The grid receives the descriptor rather than the node, so only the properties named
            // by the node's GetProperties are shown; the RefreshProperties.All attributes on the
            // selector properties make the grid ask again after each change.
            descriptor = new PowerShellStreamsView.PowerShellStreamsDescriptor(this.powerShellTaskPropertiesNode);
            this.propertyGrid.LocalizableSelectedObject = descriptor;
        }

        /// <summary>
        /// Passes the node's file-changed notice on to the view's listeners, keeping the node as
        /// sender.
        /// </summary>
        void powerShellTaskPropertiesNode_FileChangedHandler(object sender, EventArgs e)
        {
            PowerShellFileChanged?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Redraws the grid after the node has changed its fields outside the grid, as an import
        /// does when it clears the link fields.
        /// </summary>
        void powerShellTaskPropertiesNode_RefreshHandler(object sender, EventArgs e)
        {
            propertyGrid.Refresh();
        }

        /// <summary>
        /// Lets the node push its values into the task before it loads linked or imported code.
        /// </summary>
        void powerShellTaskPropertiesNode_CommitHandler(object sender, EventArgs e)
        {
            CommitData();
        }

        /// <summary>
        /// Makes no checks; bViewIsValid and reason are left as the caller passed them.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
        }

        /// <summary>
        /// Nothing to prepare when the view is shown; the grid already holds the descriptor from
        /// OnInitialize.
        /// </summary>
        public void OnSelection()
        {
        }

        /// <summary>
        /// Never blocks leaving the view; bCanLeaveView and reason are left unchanged.
        /// </summary>
        public void OnLoseSelection(ref bool bCanLeaveView,
                       ref string reason)
        {
        }

        /// <summary>
        /// Leaves the task unchanged; the node's values reach the task only through CommitData,
        /// which is public and also runs on the node's commit event.
        /// </summary>
        public void OnCommit(object taskHost)
        {
        }

        /// <summary>
        /// Writes the node's values into the task's EditedProperties. Each stream's stored value is
        /// empty when the stream is not selected, bool.TrueString when it goes to the log, and
        /// otherwise the variable name. Example: with Error and Verbose selected, Error routed to a
        /// variable named User::Err and Verbose to the log, ErrorStreamLog becomes "User::Err",
        /// VerboseStreamLog becomes "True", and the other four stream values become empty.
        /// </summary>
        public void CommitData()
        {
            var task = taskHost.InnerObject as PowerShellTask;

            // Parsed once from the comma-joined Process string; an empty Process yields an empty
            // array, which empties all six stream values.
            var selectedProcessTypes = this.powerShellTaskPropertiesNode.GetSelectedProcessTypes();

            task.EditedProperties.ErrorStreamLog = Array.IndexOf(selectedProcessTypes, Res.PowerShell.ProcessingTypeError) > -1
                ? (this.powerShellTaskPropertiesNode.Error == Res.PowerShell.LogDestinationTypeLog
                    ? bool.TrueString
                    : this.powerShellTaskPropertiesNode.ErrorVariable)
                : string.Empty;

            task.EditedProperties.WarningStreamLog = Array.IndexOf(selectedProcessTypes, Res.PowerShell.ProcessingTypeWarning) > -1
                ? (this.powerShellTaskPropertiesNode.Warning == Res.PowerShell.LogDestinationTypeLog
                    ? bool.TrueString
                    : this.powerShellTaskPropertiesNode.WarningVariable)
                : string.Empty;

            task.EditedProperties.ProgressStreamLog = Array.IndexOf(selectedProcessTypes, Res.PowerShell.ProcessingTypeProgress) > -1
                ? (this.powerShellTaskPropertiesNode.Progress == Res.PowerShell.LogDestinationTypeLog
                    ? bool.TrueString
                    : this.powerShellTaskPropertiesNode.ProgressVariable)
                : string.Empty;

            task.EditedProperties.VerboseStreamLog = Array.IndexOf(selectedProcessTypes, Res.PowerShell.ProcessingTypeVerbose) > -1
                ? (this.powerShellTaskPropertiesNode.Verbose == Res.PowerShell.LogDestinationTypeLog
                    ? bool.TrueString
                    : this.powerShellTaskPropertiesNode.VerboseVariable)
                : string.Empty;

            task.EditedProperties.DebugStreamLog = Array.IndexOf(selectedProcessTypes, Res.PowerShell.ProcessingTypeDebug) > -1
                ? (this.powerShellTaskPropertiesNode.Debug == Res.PowerShell.LogDestinationTypeLog
                    ? bool.TrueString
                    : this.powerShellTaskPropertiesNode.DebugVariable)
                : string.Empty;

            task.EditedProperties.InformationStreamLog = Array.IndexOf(selectedProcessTypes, Res.PowerShell.ProcessingTypeInformation) > -1
                ? (this.powerShellTaskPropertiesNode.Information == Res.PowerShell.LogDestinationTypeLog
                    ? bool.TrueString
                    : this.powerShellTaskPropertiesNode.InformationVariable)
                : string.Empty;

            // Link, result and parameter settings are copied as they stand; after an import the
            // two link fields are empty, so the task no longer holds a link.
            task.EditedProperties.PackageConnection = this.powerShellTaskPropertiesNode.PackageConnection;
            task.EditedProperties.PowerShellLinkedTask = this.powerShellTaskPropertiesNode.PowerShellTask;
            task.EditedProperties.ExecutionValueType = this.powerShellTaskPropertiesNode.ExecutionValueType;
            task.EditedProperties.ParametersString = this.powerShellTaskPropertiesNode.ParametersString;
        }

        #endregion

        /// <summary>
        /// The node created by OnInitialize; null before that call.
        /// </summary>
        public PowerShellStreamsNode Node
        {
            get { return this.powerShellTaskPropertiesNode; }
        }

        #region Implementation

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here; the grid is a child control and is
            // disposed by the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer Generated Code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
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
            this.propertyGrid.ToolbarVisible = false;
            // 
            // PowerShellStreamsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.propertyGrid);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "PowerShellStreamsView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);

        }
        #endregion

        #region Descriptor

        #region PowerShellTaskDescriptor

        /// <summary>
        /// Presents the node to the property grid. Each ICustomTypeDescriptor member forwards to
        /// TypeDescriptor for the node, except GetProperties, which filters the list, and
        /// GetPropertyOwner, which returns the node so that grid edits land on the node's
        /// properties.
        /// </summary>
        public class PowerShellStreamsDescriptor : ICustomTypeDescriptor, ISelectionNode
        {
            private PowerShellStreamsNode node = null;

            public PowerShellStreamsDescriptor(PowerShellStreamsNode node)
            {
                this.node = node;
            }

            #region ICustomTypeDescriptor implementation

            public AttributeCollection GetAttributes()
            {
                return TypeDescriptor.GetAttributes(this.node);
            }

            public string GetClassName()
            {
                // Passing true makes TypeDescriptor read the node's type directly instead of
                // asking for a custom descriptor.
                return TypeDescriptor.GetClassName(this.node, true);
            }

            public string GetComponentName()
            {
                return TypeDescriptor.GetComponentName(this.node, true);
            }

            public TypeConverter GetConverter()
            {
                return TypeDescriptor.GetConverter(this.node, true);
            }

            public EventDescriptor GetDefaultEvent()
            {
                return TypeDescriptor.GetDefaultEvent(this.node, true);
            }

            public PropertyDescriptor GetDefaultProperty()
            {
                return TypeDescriptor.GetDefaultProperty(this.node, true);
            }

            public object GetEditor(Type editorBaseType)
            {
                return TypeDescriptor.GetEditor(this.node, editorBaseType, true);
            }

            public EventDescriptorCollection GetEvents()
            {
                return TypeDescriptor.GetEvents(this.node, true);
            }

            public EventDescriptorCollection GetEvents(Attribute[] attributes)
            {
                return TypeDescriptor.GetEvents(this.node, attributes, true);
            }

            public PropertyDescriptorCollection GetProperties()
            {
                // An empty attribute array means no attribute filtering, so the node's name list
                // alone decides what is shown.
                return this.GetProperties(new Attribute[0]);
            }

            /// <summary>
            /// Keeps only the reflected node properties whose names appear in node.GetProperties,
            /// so the visible rows follow the current selections. Example: with nothing in Process
            /// only the five fixed properties remain; selecting Error and choosing the variable
            /// destination adds Error and ErrorVariable.
            /// </summary>
            public PropertyDescriptorCollection GetProperties( Attribute[] attributes )
            {
                var props = new List<PropertyDescriptor>();
                // The properties come from the node's own type, carrying the editors, converters
                // and categories declared on it.
                var originalProperties = TypeDescriptor.GetProperties(this.node, attributes, true);
                var customProperties = this.node.GetProperties();

                foreach (PropertyDescriptor prop in originalProperties)
                {
                    var propertyName = prop.Name;
                    // Names are matched exactly and case-sensitively, so each entry in
                    // GetProperties must equal a property name character for character.
                    if (Array.FindIndex(customProperties, a => a == propertyName) != -1)
                    {
                        props.Add(prop);
                    }
                }

                return new PropertyDescriptorCollection(props.ToArray());
            }

            /// <summary>
            /// Returning the node makes the grid read and write values on the node rather than on
            /// this wrapper.
            /// </summary>
            public object GetPropertyOwner( PropertyDescriptor pd )
            {
                return this.node;
            }

            #endregion

            /// <summary>
            /// Hidden from the grid; passes the node's task host through.
            /// </summary>
            [Browsable(false)]
            public TaskHost Host { get { return this.node.Host; } }
        }

        #endregion

        #endregion

        /// <summary>
        /// Holds editable copies of the task's stream routing, link and result settings, converting
        /// between the task's string encoding and the grid's list choices. Values change only in
        /// the local fields until the view's CommitData runs. The events let the view commit,
        /// refresh or announce new code at the points where linking or importing needs it.
        /// SortProperties gives the order of the stream properties.
        /// </summary>
        [HelpContext("http://www.vendor.example/ssis/powershell-task")]
        [Microsoft.DataTransformationServices.Controls.SortProperties("Process","Error","ErrorVariable","Warning","WarningVariable","Progress","ProgressVariable","Verbose","VerboseVariable","Debug","DebugVariable","Information","InformationVariable")]
        public class PowerShellStreamsNode
        {
            /// <summary>
            /// Raised when the task must hold the node's current values before code is loaded; the
            /// view answers with CommitData.
            /// </summary>
            public event EventHandler CommitHandler;
            /// <summary>
            /// Raised so the view redraws the grid after fields change outside the grid.
            /// </summary>
            public event EventHandler RefreshHandler;
            /// <summary>
            /// Raised after linked or imported code has been loaded into the task.
            /// </summary>
            public event EventHandler FileChangedHandler;

            private TaskHost taskHost;
            /// <summary>
            /// Inner task of taskHost; it must be a PowerShellTask, because the constructor reads
            /// its properties straight away.
            /// </summary>
            private PowerShellTask powerShellTask;

            // local copy of property values
            private string propProcess = string.Empty; // Default: no information processed, no streams included (backward compatibility)
            private string propError = Res.PowerShell.LogDestinationTypeLog; // Log
            private string propProgress = Res.PowerShell.LogDestinationTypeLog; // Log
            private string propVerbose = Res.PowerShell.LogDestinationTypeLog; // Log
            private string propDebug = Res.PowerShell.LogDestinationTypeLog; // Log
            private string propWarning = Res.PowerShell.LogDestinationTypeLog; // Log
            private string propInformation = Res.PowerShell.LogDestinationTypeLog; // Default: backward compatibility
            /// <summary>
            /// Each variable name stays null unless the stored stream value was a variable name.
            /// </summary>
            private string propErrorVariable;
            private string propProgressVariable;
            private string propVerboseVariable;
            private string propDebugVariable;
            private string propWarningVariable;
            private string propInformationVariable;
            /// <summary>
            /// The link fields start empty; the constructor does not read them from the task.
            /// </summary>
            private string propPackageConnection = string.Empty;
            private string propPowerShellTask = string.Empty;
            private string propExecutionValueType;
            private string propParametersString;

            public PowerShellStreamsNode(TaskHost taskHost)
            {
                this.taskHost = taskHost;
                this.powerShellTask = taskHost.InnerObject as PowerShellTask;

                // load properties
                List<string> types = new List<string>();

                // Selected streams are gathered in a fixed order: Error, Warning, Progress,
                // Verbose, Debug, then Information.
                if (initializeStreamLog(this.powerShellTask.EditedProperties.ErrorStreamLog, ref propError, ref propErrorVariable))
                    types.Add(Res.PowerShell.ProcessingTypeError);

                if (initializeStreamLog(this.powerShellTask.EditedProperties.WarningStreamLog, ref propWarning, ref propWarningVariable))
                    types.Add(Res.PowerShell.ProcessingTypeWarning);

                if (initializeStreamLog(this.powerShellTask.EditedProperties.ProgressStreamLog, ref propProgress, ref propProgressVariable))
                    types.Add(Res.PowerShell.ProcessingTypeProgress);

                if (initializeStreamLog(this.powerShellTask.EditedProperties.VerboseStreamLog, ref propVerbose, ref propVerboseVariable))
                    types.Add(Res.PowerShell.ProcessingTypeVerbose);

                if (initializeStreamLog(this.powerShellTask.EditedProperties.DebugStreamLog, ref propDebug, ref propDebugVariable))
                    types.Add(Res.PowerShell.ProcessingTypeDebug);

                if (initializeStreamLog(this.powerShellTask.EditedProperties.InformationStreamLog, ref propInformation, ref propInformationVariable))
                    types.Add(Res.PowerShell.ProcessingTypeInformation);

                // Joined with ", ", the separator GetSelectedProcessTypes splits on; when no
                // stream value is stored the result is empty, matching the default.
                propProcess = string.Join(", ", types.ToArray());


                // Only these two non-stream settings are read back from the task.
                propExecutionValueType = this.powerShellTask.EditedProperties.ExecutionValueType;
                propParametersString = this.powerShellTask.EditedProperties.ParametersString;
            }

            /// <summary>
            /// Decodes one stored stream value. Null or empty means the stream is not selected, and
            /// the destination and variable keep their current values. A value that parses as a
            /// boolean, such as "True" or "false", means the log. Anything else is taken as a
            /// variable name: "User::Msgs" sets the destination to the variable choice and the
            /// variable to "User::Msgs". Returns whether the stream is selected.
            /// </summary>
            bool initializeStreamLog(string logValue, ref string destinationType, ref string logVariable)
            {
                if (string.IsNullOrEmpty(logValue))
                    return false;

                bool boolValue;
                if (bool.TryParse(logValue, out boolValue))
                {
                    destinationType = Res.PowerShell.LogDestinationTypeLog;
                }
                else
                {
                    destinationType = Res.PowerShell.LogDestinationTypeVariable;
                    logVariable = logValue;
                }

                return true;
            }

            /// <summary>
            /// Runs after a linked task is chosen. The commit comes first so the task holds the new
            /// PackageConnection and PowerShellTask before it loads the linked code; the change is
            /// announced last.
            /// </summary>
            void Refresh()
            {
                CommitHandler?.Invoke(this, EventArgs.Empty);

                LinkPowerShellTaskProperties();

                FileChangedHandler?.Invoke(this, EventArgs.Empty);
            }

            /// <summary>
            /// Gets the designer's connection service from the task host's site and has the task
            /// load the linked code from the package's connections; the host must therefore be
            /// sited.
            /// </summary>
            void LinkPowerShellTaskProperties()
            {
                var connectionService = (IDtsConnectionService)taskHost.Site.GetService(typeof(IDtsConnectionService));
                powerShellTask.EditedProperties.LoadLinkedCode(connectionService.GetConnections(), null, true);
            }

            /// <summary>
            /// Switches the task to code read from a file. The link fields are cleared and
            /// committed first so the task is no longer linked; the grid is redrawn to show the
            /// empty link; only then is the file loaded and the change announced.
            /// </summary>
            internal void ImportFileSelected(string path)
            {
                propPackageConnection = string.Empty;
                propPowerShellTask = string.Empty;

                CommitHandler?.Invoke(this, EventArgs.Empty);

                RefreshHandler?.Invoke(this, EventArgs.Empty);

                powerShellTask.EditedProperties.LoadCode(path);

                FileChangedHandler?.Invoke(this, EventArgs.Empty);
            }

            /// <summary>
            /// Type name that the Variable attribute on each variable property refers to by name.
            /// </summary>
            [Browsable(false)]
            public string VariableType { get { return "System.String"; } }

            /// <summary>
            /// Several stream names joined by ", ", chosen from GetProcessTypes. A change refreshes
            /// all properties, so the grid runs GetProperties again and shows or hides the
            /// per-stream rows. A null value is stored as empty, so GetSelectedProcessTypes can
            /// always split it.
            /// </summary>
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            [ListAttribute("GetProcessTypes", true, false)]
            [RefreshPropertiesAttribute(RefreshProperties.All)]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "StreamsOutputCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "ProcessDescription")]
            public string Process
            {
                get { return propProcess; }
                set { propProcess = value ?? string.Empty; }
            }

            /// <summary>
            /// Destination of the Error stream, one of logDestinationTypes; shown only while Error
            /// is in Process, and choosing the variable destination adds ErrorVariable on the next
            /// refresh.
            /// </summary>
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            [DefaultValue("Log")]
            [ListAttribute("GetLogDestinationTypes")]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "StreamsOutputCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "ErrorStreamDescription")]
            [RefreshPropertiesAttribute(RefreshProperties.All)]
            public string Error
            {
                get { return propError; }
                set { propError = value; }
            }

            /// <summary>
            /// Variable that receives the Error stream when its destination is the variable choice;
            /// CommitData writes it as ErrorStreamLog and ignores it when the destination is the
            /// log.
            /// </summary>
            [Variable("VariableType")]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "StreamsOutputCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "ErrorVariableDescription")]
            public string ErrorVariable
            {
                get { return propErrorVariable; }
                set { propErrorVariable = value; }
            }

            /// <summary>
            /// Same pattern as Error, for the Progress stream.
            /// </summary>
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            [DefaultValue("Log")]
            [ListAttribute("GetLogDestinationTypes")]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "StreamsOutputCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "ProgressStreamDescription")]
            [RefreshPropertiesAttribute(RefreshProperties.All)]
            public string Progress
            {
                get { return propProgress; }
                set { propProgress = value; }
            }

            /// <summary>
            /// Variable for the Progress stream, used only when Progress is routed to a variable.
            /// </summary>
            [Variable("VariableType")]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "StreamsOutputCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "ProgressVariableDescription")]
            public string ProgressVariable
            {
                get { return propProgressVariable; }
                set { propProgressVariable = value; }
            }

            /// <summary>
            /// Same pattern as Error, for the Verbose stream.
            /// </summary>
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            [DefaultValue("Log")]
            [ListAttribute("GetLogDestinationTypes")]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "StreamsOutputCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "VerboseStreamDescription")]
            [RefreshPropertiesAttribute(RefreshProperties.All)]
            public string Verbose
            {
                get { return propVerbose; }
                set { propVerbose = value; }
            }

            /// <summary>
            /// Variable for the Verbose stream, used only when Verbose is routed to a variable.
            /// </summary>
            [Variable("VariableType")]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "StreamsOutputCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "VerboseVariableDescription")]
            public string VerboseVariable
            {
                get { return propVerboseVariable; }
                set { propVerboseVariable = value; }
            }

            /// <summary>
            /// Same pattern as Error, for the Debug stream.
            /// </summary>
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            [DefaultValue("Log")]
            [ListAttribute("GetLogDestinationTypes")]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "StreamsOutputCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "DebugStreamDescription")]
            [RefreshPropertiesAttribute(RefreshProperties.All)]
            public string Debug
            {
                get { return propDebug; }
                set { propDebug = value; }
            }

            /// <summary>
            /// Variable for the Debug stream, used only when Debug is routed to a variable.
            /// </summary>
            [Variable("VariableType")]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "StreamsOutputCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "DebugVariableDescription")]
            public string DebugVariable
            {
                get { return propDebugVariable; }
                set { propDebugVariable = value; }
            }

            /// <summary>
            /// Same pattern as Error, for the Warning stream.
            /// </summary>
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            [DefaultValue("Log")]
            [ListAttribute("GetLogDestinationTypes")]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "StreamsOutputCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "WarningStreamDescription")]
            [RefreshPropertiesAttribute(RefreshProperties.All)]
            public string Warning
            {
                get { return propWarning; }
                set { propWarning = value; }
            }

            /// <summary>
            /// Variable for the Warning stream, used only when Warning is routed to a variable.
            /// </summary>
            [Variable("VariableType")]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "StreamsOutputCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "WarningVariableDescription")]
            public string WarningVariable
            {
                get { return propWarningVariable; }
                set { propWarningVariable = value; }
            }

            /// <summary>
            /// Same pattern as Error, for the Information stream, which GetProcessTypes offers only
            /// when it is supported.
            /// </summary>
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            [DefaultValue("Log")]
            [ListAttribute("GetLogDestinationTypes")]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "StreamsOutputCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "InformationStreamDescription")]
            [RefreshPropertiesAttribute(RefreshProperties.All)]
            public string Information
            {
                get { return propInformation; }
                set { propInformation = value; }
            }

            /// <summary>
            /// Variable for the Information stream, used only when Information is routed to a
            /// variable.
            /// </summary>
            [Variable("VariableType")]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "StreamsOutputCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "InformationVariableDescription")]
            public string InformationVariable
            {
                get { return propInformationVariable; }
                set { propInformationVariable = value; }
            }

            /// <summary>
            /// File connection that holds the package to link from; PkgConnectionType limits the
            /// choices to FILE connections. A real change clears PowerShellTask, because a task
            /// chosen from the old package no longer applies; setting the same value keeps it.
            /// </summary>
            [Connection("PkgConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            [RefreshPropertiesAttribute(RefreshProperties.All)]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "ScriptCategoryLinked")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "PkgConnectionDescription")]
            public string PackageConnection
            {
                get { return propPackageConnection; }
                set
                {
                    if (propPackageConnection != value)
                    {
                        propPackageConnection = value;
                        propPowerShellTask = string.Empty;
                    }
                }
            }

            /// <summary>
            /// Linked task, picked in a dialog configured with PackageConnection, SkipContent and
            /// Validate by name. Every set, even to the same value, runs Refresh, which commits and
            /// reloads the linked code.
            /// </summary>
            [Editor(typeof(LinkedTaskEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [LinkedTaskDialog("PackageConnection", "PowerShellTask", typeof(Res.PowerShell), "SkipContent", "Validate")]
            [RefreshPropertiesAttribute(RefreshProperties.All)]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "ScriptCategoryLinked")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "PowerShellLinkDescription")]
            public string PowerShellTask
            {
                get { return propPowerShellTask; }
                set
                {
                    propPowerShellTask = value;
                    Refresh();
                }
            }

            /// <summary>
            /// How the task's result is returned, chosen from GetExecutionValueTypes; read from and
            /// written back to the task unchanged.
            /// </summary>
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            [DefaultValue("Full Result")]
            [ListAttribute("GetExecutionValueTypes")]
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "ResultCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "ExecutionValueTypeDescription")]
            public string ExecutionValueType
            {
                get { return propExecutionValueType; }
                set { propExecutionValueType = value; }
            }

            /// <summary>
            /// Free-text parameters, copied to and from the task as they are.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.PowerShell), "InputCategory")]
            [LocalizablePropertyDescription(typeof(Res.PowerShell), "ParametersStringDescription")]
            public string ParametersString
            {
                get { return propParametersString; }
                set { propParametersString = value; }
            }

            /// <summary>
            /// Hidden from the grid; gives the descriptor access to the task host.
            /// </summary>
            [Browsable(false)]
            public TaskHost Host { get { return taskHost; } }

            #region UI Methods

            /// <summary>
            /// Connection types allowed for PackageConnection; its Connection attribute refers to
            /// this property by name.
            /// </summary>
            [Browsable(false)]
            public string[] PkgConnectionType { get { return new [] { "FILE" }; } }

            /// <summary>
            /// The task being edited, handed to the link dialog as the content to skip, so the task
            /// cannot be linked to itself.
            /// </summary>
            [Browsable(false)]
            public object SkipContent { get { return powerShellTask; } }

            /// <summary>
            /// Accepts a candidate only when its saved properties are not themselves linked to
            /// another task, so a link never points at another link.
            /// </summary>
            public bool Validate(object foundContent)
            {
                return !(foundContent as PowerShellTask).SavedProperties.IsLinkedToTask;
            }

            /// <summary>
            /// Picks the stream list the Process editor offers, adding Information only when the
            /// task type reports support for it; the string arrays are returned as object[] through
            /// array covariance.
            /// </summary>
            public object[] GetProcessTypes()
            {
                if (WelreRio.SqlServer.SSIS.PowerShellTask.IsInformationStreamSupported)
                {
                    return processTypesWithInformation;
                }
                else
                {
                    return processTypes;
                }
            }

            public object[] GetLogDestinationTypes()
            {
                return logDestinationTypes;
            }

            public object[] GetExecutionValueTypes()
            {
                return executionValueTypes;
            }

            /// <summary>
            /// Builds the names of the properties the descriptor lets the grid show. The five fixed
            /// names are always present. Each selected stream adds its destination property, and
            /// adds its variable property only when that destination is the variable choice.
            /// Example: Warning routed to a variable and Debug to the log give the five plus
            /// Warning, WarningVariable and Debug.
            /// </summary>
            public string[] GetProperties()
            {
                ArrayList types = new ArrayList(new string[] {
                        "Process",
                        "PackageConnection",
                        "PowerShellTask",
                        "ExecutionValueType",
                        "ParametersString"
                    }
                );

                var selectedProcessTypes = GetSelectedProcessTypes();

                if (Array.IndexOf(selectedProcessTypes, Res.PowerShell.ProcessingTypeError) > -1)
                {
                    types.Add("Error");
                    if (Error == Res.PowerShell.LogDestinationTypeVariable)
                    {
                        types.Add("ErrorVariable");
                    }
                }

                if (Array.IndexOf(selectedProcessTypes, Res.PowerShell.ProcessingTypeWarning) > -1)
                {
                    types.Add("Warning");
                    if (Warning == Res.PowerShell.LogDestinationTypeVariable)
                    {
                        types.Add("WarningVariable");
                    }
                }

                if (Array.IndexOf(selectedProcessTypes, Res.PowerShell.ProcessingTypeProgress) > -1)
                {
                    types.Add("Progress");
                    if (Progress == Res.PowerShell.LogDestinationTypeVariable)
                    {
                        types.Add("ProgressVariable");
                    }
                }

                if (Array.IndexOf(selectedProcessTypes, Res.PowerShell.ProcessingTypeVerbose) > -1)
                {
                    types.Add("Verbose");
                    if (Verbose == Res.PowerShell.LogDestinationTypeVariable)
                    {
                        types.Add("VerboseVariable");
                    }
                }

                if (Array.IndexOf(selectedProcessTypes, Res.PowerShell.ProcessingTypeDebug) > -1)
                {
                    types.Add("Debug");
                    if (Debug == Res.PowerShell.LogDestinationTypeVariable)
                    {
                        types.Add("DebugVariable");
                    }
                }

                if (Array.IndexOf(selectedProcessTypes, Res.PowerShell.ProcessingTypeInformation) > -1)
                {
                    types.Add("Information");
                    if (Information == Res.PowerShell.LogDestinationTypeVariable)
                    {
                        types.Add("InformationVariable");
                    }
                }

                return (string[])types.ToArray(typeof(string));
            }

            /// <summary>
            /// Splits Process on the exact ", " used when joining, dropping empty entries, so an
            /// empty Process gives an empty array.
            /// </summary>
            public string[] GetSelectedProcessTypes()
            {
                return propProcess.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
            }

            #endregion
        }
    }
}
