/*
 * Shows and edits the settings of an ScpTask in the SSIS task editor through a single property
 * grid. OnInitialize wraps the TaskHost in an ScpNode, copies the task's values into it with
 * LoadProps and hands it to the grid. OnCommit copies the values back with StoreProps. ScpNode
 * acts as its own type descriptor, so the grid lists only the properties that fit the chosen
 * action and whether each path is a plain value or a variable. OnValidate requires a connection, a
 * local path and a remote path, and the static actionTypes array links each action's display text
 * to its enum value in both directions.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.welrerio.com/ssis/scp-task")]
    sealed class ScpView : UserControl, IDisposable, IDTSTaskUIView
    {
        private BasePropertyGrid propertyGrid;
        /// <summary>
        /// Created in OnInitialize. OnCommit, OnValidate and the explicit Dispose all use it, so
        /// they expect OnInitialize to have run first.
        /// </summary>
        private ScpNode node;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Display strings in ActionTypes order. An action's integer value indexes this array in
        /// LoadProps, and GetAction maps text back by position, so reordering the entries changes
        /// which action is stored.
        /// </summary>
        private static string[] actionTypes = new string[] {
            Res.Scp.ActionSendFiles, Res.Scp.ActionReceiveFiles };

        #region Constructors
        internal ScpView()
        {
            InitializeComponent();
        }
        #endregion
        #region IDisposable
        ~ScpView()
        {
            Dispose();
        }

        /// <summary>
        /// Explicit interface form: disposes the control through Component.Dispose, then disposes
        /// the node, whose own Dispose does nothing.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
            node.Dispose();
        }

        /// <summary>
        /// Releases the designer container only when disposing is true, then lets the base control
        /// clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.propertyGrid = new BasePropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGrid
            // 
            this.propertyGrid.CommandsVisibleIfAvailable = false;
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.LocalizableSelectedObject = null;
            this.propertyGrid.Location = new Point(0, 0);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertySort = PropertySort.Categorized;
            this.propertyGrid.Size = new Size(357, 376);
            this.propertyGrid.TabIndex = 0;
            this.propertyGrid.ToolbarVisible = true;
            // 
            // ScpView
            // 
            this.Controls.Add(this.propertyGrid);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ScpView";
            this.Size = new Size(357, 376);
            this.ResumeLayout(false);
        }
        #endregion

        #region IDTSTaskUIView Members
        public void OnCommit(object taskHost)
        {
            // Writes every node value into the TaskHost and the ScpTask. Grid edits reach the task
            // only through this call.
            node.StoreProps();
        }

        /// <summary>
        /// Rejects a null or non-ScpTask host and loads the node. Only then does it give the node
        /// to the grid, so the first display already shows the task's values.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost treeViewUI, TreeNode viewNode, object taskHost, object connections)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            // The cast throws InvalidCastException for an object that is not a TaskHost, before
            // the ScpTask check below runs.
            TaskHost taskHost2 = (TaskHost)taskHost;

            if (!(taskHost2.InnerObject is ScpTask))
            {
                throw new ArgumentException(Res.Scp.MustInitializeToTask, "taskHost");
            }

            node = new ScpNode(taskHost2, connections);
            node.LoadProps();

            propertyGrid.LocalizableSelectedObject = node;
        }

        public void OnLoseSelection(ref bool isValid, ref string errorMessage)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// Checks stop at the first failure. On success, isValid and errorMessage keep whatever
        /// values the caller passed in.
        /// </summary>
        public void OnValidate(ref bool isValid, ref string errorMessage)
        {
            if (string.IsNullOrEmpty(node.ScpConnection))
            {
                isValid = false;
                errorMessage = Res.Scp.ConnectionInvalid;
                return;
            }

            ScpTask.ActionTypes action = node.GetAction();
            // An empty value here covers both a missing file connection and a missing variable,
            // because Local and LocalVariable share one field.
            if (string.IsNullOrEmpty(node.Local))
            {
                isValid = false;
                errorMessage = Res.Scp.LocalInvalid;
                return;
            }
            if (string.IsNullOrEmpty(node.Remote))
            {
                isValid = false;
                errorMessage = Res.Scp.RemoteInvalid;
                return;
            }
        }
        #endregion
        #region Helper classes
        /// <summary>
        /// Sets the order of properties in the grid. GetProperties below also decides which of
        /// these properties appear.
        /// </summary>
        [SortProperties(new string[] { "Name", "Description",
                                       "StopOnFailure",
                                       "Action",
                                       "IsLocalVariable", "Local", "LocalVariable",
                                       "ScpConnection",
                                       "IsRemoteVariable", "Remote", "RemoteVariable" })]

        sealed internal class ScpNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            private string name;
            private string description;

            private bool stopOnFailure;
            private string action;

            private TaskHost host;
            private IDtsConnectionService connections;
            private IDtsVariableService variables;

            private bool isLocalVariable;
            // Backing store shared by Local and LocalVariable. Which of the two the grid shows
            // depends on isLocalVariable.
            private string local = string.Empty;
            private string scpConnection;
            private bool isRemoteVariable;
            // Read and written through both Remote and RemoteVariable.
            private string remote = string.Empty;

            #region Constructors
            public ScpNode(TaskHost host, object connections)
            {
                this.host = host;

                // A non-null object of another type fails this cast with InvalidCastException, so
                // only null reaches the check below.
                IDtsConnectionService IConnections = (IDtsConnectionService)connections;
                if (IConnections == null)
                {
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
                }
                this.connections = IConnections;

                // The variable service comes from the host's site, not from the connections
                // argument.
                this.variables = host.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (variables == null)
                {
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
                }
            }
            #endregion
            #region IDisposable
            ~ScpNode()
            {
                Dispose();
            }

            public void Dispose()
            {
            }
            #endregion
            #region Public members
            // Order matters here. The Action and IsLocalVariable/IsRemoteVariable setters clear
            // the paths when they change, so Local and Remote are assigned after them. Assigning
            // Local first would let the change of Action from null wipe it.
            public void LoadProps()
            {
                Name = this.host.Name;
                Description = this.host.Description;

                ScpTask scp = (ScpTask)host.InnerObject;

                ScpConnection = scp.ScpConnection;

                StopOnFailure = scp.StopOnFailure;

                // The enum value indexes actionTypes, so value 1 yields the second display string.
                // A value outside the array throws IndexOutOfRangeException.
                Action = actionTypes[(int)scp.Action];

                IsLocalVariable = scp.IsLocalVariable;
                Local = scp.Local;

                IsRemoteVariable = scp.IsRemoteVariable;
                Remote = scp.Remote;
            }

            public void StoreProps()
            {
                this.host.Name = Name;
                this.host.Description = Description;

                ScpTask scp = (ScpTask)host.InnerObject;

                scp.ScpConnection = ScpConnection;

                scp.StopOnFailure = StopOnFailure;
                // The display text is turned back into the enum by its position in actionTypes.
                scp.Action = GetAction();

                scp.IsLocalVariable = IsLocalVariable;
                scp.Local = Local;

                scp.IsRemoteVariable = IsRemoteVariable;
                scp.Remote = Remote;
            }

            public ScpTask.ActionTypes GetAction()
            {
                // FindIndex gives the position of the matching text, so the text of actionTypes[1]
                // gives 1. Text that matches no entry gives -1, which is cast unchanged.
                return (ScpTask.ActionTypes)Array.FindIndex(actionTypes, l => l == Action);
            }
            #endregion

            #region Properties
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

            [LocalizablePropertyCategory(typeof(Res.Scp), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "StopOnFailDescription")]
            public bool StopOnFailure
            {
                get { return stopOnFailure; }
                set { stopOnFailure = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Scp), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "ActionDescription")]
            [WelreRio.SqlServer.SSIS.Attributes.List("GetActionTypes")]
            [TypeConverter(typeof(ListConverter))]
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [RefreshProperties(RefreshProperties.All)]
            public string Action
            {
                get { return action; }
                set
                {
                    // Only a real change resets the paths. For example, switching from the send
                    // text to the receive text empties Local and Remote, and RefreshProperties.All
                    // makes the grid re-read them.
                    if (action != value)
                    {
                        action = value;

                        Local = string.Empty;
                        Remote = string.Empty;
                    }
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Scp), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "IsLocalDescription")]
            [RefreshProperties(RefreshProperties.All)]
            [WelreRio.SqlServer.SSIS.Attributes.NonEssential]
            public bool IsLocalVariable
            {
                get { return isLocalVariable; }
                set
                {
                    // Toggling changes what the shared local field holds, a file connection name
                    // or a variable name, so the old value is discarded.
                    if (isLocalVariable != value)
                    {
                        isLocalVariable = value;

                        Local = string.Empty;
                    }
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Scp), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "LocalDescription")]
            [WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string Local
            {
                get { return local; }
                set { local = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Scp), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "LocalVarDescription")]
            [WelreRio.SqlServer.SSIS.Attributes.Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string LocalVariable
            {
                // Uses the same field as Local, but shows it with a variable editor when
                // IsLocalVariable is true.
                get { return local; }
                set { local = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "ConnectionDescription")]
            [WelreRio.SqlServer.SSIS.Attributes.Connection("ScpConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string ScpConnection
            {
                get { return scpConnection; }
                set { scpConnection = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "IsRemoteDescription")]
            [RefreshProperties(RefreshProperties.All)]
            [WelreRio.SqlServer.SSIS.Attributes.NonEssential]
            public bool IsRemoteVariable
            {
                get { return isRemoteVariable; }
                set
                {
                    if (isRemoteVariable != value)
                    {
                        isRemoteVariable = value;

                        Remote = string.Empty;
                    }
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "RemoteDescription")]
            public string Remote
            {
                get { return remote; }
                set { remote = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "RemoteVarDescription")]
            [WelreRio.SqlServer.SSIS.Attributes.Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string RemoteVariable
            {
                // Goes through Remote, so it shares Remote's field and value.
                get { return Remote; }
                set { Remote = value; }
            }

            [Browsable(false)]
            public string[] ScpConnectionType
            {
                // Named by the Connection attribute on ScpConnection. It is hidden from the grid
                // and limits the choices to ScpTask.ScpConnectionName.
                get
                {
                    return new string[] { ScpTask.ScpConnectionName };
                }
            }

            [Browsable(false)]
            public string[] FileConnectionType
            {
                // Named by the Connection attribute on Local. It lists the connection types
                // offered for the local side.
                get { return new string[] { "FILE", "Excel" }; }
            }
            #endregion
            #region Custom methods
            public object[] GetActionTypes()
            {
                // Called by name through the List attribute on Action to fill its drop-down. It
                // returns the shared static array itself.
                return actionTypes;
            }
            #endregion
            #region Public properties
            [Browsable(false)]
            public TaskHost Host
            {
                get { return host; }
            }
            #endregion

            #region ICustomTypeDescriptor Members
            public AttributeCollection GetAttributes()
            {
                // These descriptor members pass true for noCustomTypeDesc, so TypeDescriptor reads
                // the class's own metadata instead of calling back into this descriptor.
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

            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // Starts from all properties that match the filter. Find returns null for names
                // not in pdc, and those entries are dropped at the end.
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);

                ArrayList filteredProperties = new ArrayList();

                filteredProperties.Add(pdc.Find("Name", false));
                filteredProperties.Add(pdc.Find("Description", false));
                filteredProperties.Add(pdc.Find("StopOnFailure", false));
                filteredProperties.Add(pdc.Find("Action", false));
		// No property named WrapMaxLength is declared on this node, so Find returns null here (left out below).
		filteredProperties.Add(pdc.Find("WrapMaxLength", false));
               

                // Exactly one property of each local and remote pair is offered, chosen by the
                // IsLocalVariable and IsRemoteVariable flags. For example, IsLocalVariable true
                // shows LocalVariable and hides Local.
                var locProperty = this.IsLocalVariable ? pdc.Find("LocalVariable", false) : pdc.Find("Local", false);

                var remProperty = this.IsRemoteVariable ? pdc.Find("RemoteVariable", false) : pdc.Find("Remote", false);

                // When Action matches no entry, FindIndex gives -1, no case matches, and only the
                // general properties are listed.
                switch ((ScpTask.ActionTypes)Array.FindIndex(actionTypes, l => l == Action))
                {
                    case ScpTask.ActionTypes.SendFiles:
                        filteredProperties.Add(pdc.Find("ScpConnection", false));
                        filteredProperties.Add(locProperty);
                        filteredProperties.Add(pdc.Find("IsRemoteVariable", false));
                        filteredProperties.Add(remProperty);
                        break;
                    case ScpTask.ActionTypes.ReceiveFiles:
                        filteredProperties.Add(pdc.Find("ScpConnection", false));
                        filteredProperties.Add(locProperty);
                        filteredProperties.Add(pdc.Find("IsRemoteVariable", false));
                        filteredProperties.Add(remProperty);
                        break;
                }
                // Null entries from missing or filtered-out names are removed before the
                // collection is built.
                return new PropertyDescriptorCollection(Array.FindAll((PropertyDescriptor[])filteredProperties.ToArray(typeof(PropertyDescriptor)), p => p != null));
            }

            public PropertyDescriptorCollection GetProperties()
            {
                // Forwards with an empty filter, so the same action-based list is returned.
                return GetProperties(new Attribute[] { });
            }

            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                // The node itself owns every property it returns.
                return this;
            }
            #endregion
        }
        #endregion
    }
}
