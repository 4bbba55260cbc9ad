/*
 * Hosts the SCP task's settings in a property grid inside the task editor. OnInitialize wraps the
 * task host in an ScpNode, copies the task's values into it with LoadProps and hands it to the
 * grid. OnValidate checks the connection, local and remote values, and OnCommit writes the node
 * back with StoreProps. ScpNode implements ICustomTypeDescriptor, so the grid sees only the
 * properties that fit the chosen action and whether local and remote are variables. The static
 * actions array links the shown action text to ScpTask.ActionTypes by position.
 */
using WelreRio.SqlServer.Dts.Design;
using WelreRio.SqlServer.SSIS.Attributes;

using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing.Design;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Summary description for UserControl.
    /// </summary>
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.welrerio.example/ssis/scp-task")]
    internal sealed class ScpView : System.Windows.Forms.UserControl, IDTSTaskUIView, IDisposable
    {
        private BasePropertyGrid propertyGrid;
        /// <summary>
        /// Created in OnInitialize, which must run before OnCommit or OnValidate because both
        /// dereference it.
        /// </summary>
        private ScpNode node;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// View Constructor.
        /// </summary>
        internal ScpView()
        {
            InitializeComponent();
        }

        ~ScpView()
        {
            Dispose();
        }

        /// <summary>
        /// Disposing through IDisposable runs the control's own disposal first and then disposes
        /// the node.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            Dispose();

            node.Dispose();
        }

        /// <summary>
        /// Copies the node's edited values into the task host and the wrapped task.
        /// </summary>
        public void OnCommit(Object taskHost)
        {
            node.StoreProps();
        }

        /// <summary>
        /// Function used to initialize this control inside UI tree.
        /// </summary>
        /// <param name="treeHost">
        /// Tree obeject to hold the view and display it inside UI.
        /// </param>
        /// <param name="node"></param>
        /// <param name="taskHost">
        /// Task object.
        /// </param>
        /// <param name="connections">
        /// Connections available for this task.
        /// </param>
        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode node, Object taskHost, Object connections)
        {
            // Null is rejected before the cast. A non-null object that is not a TaskHost makes the
            // cast throw InvalidCastException instead.
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            TaskHost host = (TaskHost)taskHost;

            if (!(host.InnerObject is ScpTask))
                throw new ArgumentException(Res.Scp.MustInitializeToTask, "taskHost");

            // LoadProps runs before the node reaches the grid, so the grid opens showing the
            // task's current values.
            this.node = new ScpNode(host, connections);
            this.node.LoadProps();

            propertyGrid.LocalizableSelectedObject = this.node;
        }

        public void OnLoseSelection(ref Boolean validSelection, ref String error)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// The checks stop at the first failure, in the order connection, local, remote.
        /// validSelection is only ever set to false, so the caller's starting value stands when all
        /// three are filled.
        /// </summary>
        public void OnValidate(ref Boolean validSelection, ref String error)
        {
            if (String.IsNullOrEmpty(this.node.ScpConnection))
            {
                validSelection = false;
                error = Res.Scp.ConnectionInvalid;

                return;
            }

            this.node.GetAction();

            if (String.IsNullOrEmpty(this.node.Local))
            {
                validSelection = false;
                error = Res.Scp.LocalInvalid;

                return;
            }

            if (String.IsNullOrEmpty(this.node.Remote))
            {
                validSelection = false;
                error = Res.Scp.RemoteInvalid;

                return;
            }
        }

        /// <summary>
        /// Disposes my contents when told to do so.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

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
            // ScpView
            // 
            this.Controls.Add(this.propertyGrid);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ScpView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Holds the display text for each action, indexed by ScpTask.ActionTypes. LoadProps reads
        /// entry (int)task.Action, and GetAction maps the text back to its position, so the order
        /// here must match the enum's numbering.
        /// </summary>
        private static readonly string[] actions = new string[]
         {
            Res.Scp.ActionSendFiles,
            Res.Scp.ActionReceiveFiles
         };

        /// <summary>
        /// Lists the property order for the grid. ScpNode wraps the task host and keeps edits in
        /// its own fields until StoreProps copies them out.
        /// </summary>
        [SortProperties(new string[] { "Name", "Description", "StopOnFailure", "Action", "IsLocalVariable", "Local",
        "LocalVariable", "ScpConnection", "IsRemoteVariable", "Remote", "RemoteVariable" })]
        internal sealed class ScpNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            private TaskHost taskHost;
            private IDtsConnectionService connections;
            private IDtsVariableService variables;

            private String name;
            private String description;

            private String action;

            private bool stopOnFailure;

            private String local = String.Empty;
            private bool isLocalVariable;

            private String scpConnection;

            private String remote = String.Empty;
            private bool isRemoteVariable;

            // A null connections object fails the check, and a non-null object of another type
            // fails at the cast. The variable service comes from the host's Site, so the host must
            // be sited.
            public ScpNode(TaskHost taskHost, Object connections)
            {
                this.taskHost = taskHost;

                IDtsConnectionService service = (IDtsConnectionService)connections;
                if (service == null)
                    throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));

                this.connections = service;

                this.variables = (taskHost as DtsContainer).Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (this.variables == null)
                    throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsVariableService"));
            }

            ~ScpNode()
            {
                Dispose();
            }

            // Action is assigned before Local and Remote, and each variable flag before its value,
            // because those setters clear Local or Remote when they change. In the reverse order
            // the loaded paths would be erased.
            public void LoadProps()
            {
                this.Name = taskHost.Name;
                this.Description = taskHost.Description;

                ScpTask task = (ScpTask)taskHost.InnerObject;

                this.ScpConnection = task.ScpConnection;
                this.StopOnFailure = task.StopOnFailure;
                // For example, a task.Action with numeric value 1 shows actions[1], the receive
                // text. Any value outside 0 to 1 throws IndexOutOfRangeException.
                this.Action = actions[(int)task.Action];
                this.IsLocalVariable = task.IsLocalVariable;
                this.Local = task.Local;
                this.IsRemoteVariable = task.IsRemoteVariable;
                this.Remote = task.Remote;
            }

            public void StoreProps()
            {
                taskHost.Name = this.Name;
                taskHost.Description = this.Description;

                ScpTask task = (ScpTask)taskHost.InnerObject;
                task.ScpConnection = this.ScpConnection;
                task.StopOnFailure = this.StopOnFailure;
                // GetAction turns the displayed text back into the enum value.
                task.Action = this.GetAction();
                task.IsLocalVariable = this.IsLocalVariable;
                task.Local = this.Local;
                task.IsRemoteVariable = this.IsRemoteVariable;
                task.Remote = this.Remote;
            }

            public ScpTask.ActionTypes GetAction()
            {
                // FindIndex compares by text. A text not in the array gives -1, which the cast
                // passes through unchanged.
                return (ScpTask.ActionTypes)Array.FindIndex<String>(ScpView.actions, delegate (String s) { return s == Action; });
            }

            #region IDisposable

            // Releases nothing.
            public void Dispose()
            { }

            #endregion

            #region ICustomTypeDescriptor

            // The ICustomTypeDescriptor members other than GetProperties and GetPropertyOwner pass
            // through to TypeDescriptor with noCustomTypeDesc true. This reads the class's own
            // metadata without calling back into this descriptor, which avoids endless recursion.
            public AttributeCollection GetAttributes()
            {
                return TypeDescriptor.GetAttributes(this, true);
            }

            public String GetClassName()
            {
                return TypeDescriptor.GetClassName(this, true);
            }

            public String GetComponentName()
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

            public Object GetEditor(Type editorBaseType)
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

            // Builds the list the grid shows instead of all public properties. Name, description,
            // stop flag, action and connection always appear, and the local and remote pairs are
            // added only for Send or Receive. Find returns null for an absent name.
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this, attributes, true);

                ArrayList propsIn = new ArrayList();

                propsIn.Add(properties.Find("Name", false));
                propsIn.Add(properties.Find("Description", false));
                propsIn.Add(properties.Find("StopOnFailure", false));
                propsIn.Add(properties.Find("Action", false));
                propsIn.Add(properties.Find("ScpConnection", false));

                // Local and LocalVariable share one field, and only one of them is shown, chosen
                // by the flag. For example, IsLocalVariable true shows the variable picker over
                // the same value that Local would show as a path.
                var localProp = IsLocalVariable ? properties.Find("LocalVariable", false) : properties.Find("Local", false);

                var remoteProp = IsRemoteVariable ? properties.Find("RemoteVariable", false) : properties.Find("Remote", false);

                // An action other than Send or Receive, such as the -1 from unknown text, adds no
                // local or remote entries.
                switch (GetAction())
                {
                    case ScpTask.ActionTypes.Send:
                        propsIn.Add(properties.Find("IsLocalVariable", false));
                        propsIn.Add(localProp);
                        propsIn.Add(properties.Find("IsRemoteVariable", false));
                        propsIn.Add(remoteProp);
                        break;

                    case ScpTask.ActionTypes.Receive:
                        propsIn.Add(properties.Find("IsLocalVariable", false));
                        propsIn.Add(localProp);
                        propsIn.Add(properties.Find("IsRemoteVariable", false));
                        propsIn.Add(remoteProp);
                        break;
                }

                // ToArray with a type argument yields the typed PropertyDescriptor array the
                // collection constructor needs.
                return new PropertyDescriptorCollection((PropertyDescriptor[])propsIn.ToArray(typeof(PropertyDescriptor)));
            }

            public PropertyDescriptorCollection GetProperties()
            {
                // Passing an empty filter sends the parameterless overload through the same
                // selection.
                var prop = GetProperties(new Attribute[0]);
                return prop;
            }

            // Every descriptor resolves to this node as its owner.
            public Object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            #endregion

            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
            public String Name
            {
                get { return name; }
                set { name = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
            public String Description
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

            // ListAttribute names GetActionTypes as the source of choices. RefreshProperties.All
            // makes the grid query GetProperties again after a change, so the visible local and
            // remote entries follow the new action.
            [LocalizablePropertyCategory(typeof(Res.Scp), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "ActionDescription")]
            [EditorAttribute(typeof(ListEditor), typeof(UITypeEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetActionTypes")]
            [TypeConverter(typeof(ListConverter))]
            [RefreshProperties(RefreshProperties.All)]
            public String Action
            {
                get { return action; }
                set
                {
                    // Changing the action clears both paths, while assigning the same text keeps
                    // them.
                    if (this.action != value)
                    {
                        this.action = value;
                        this.Local = String.Empty;
                        this.Remote = String.Empty;
                    }
                }
            }

            [LocalizablePropertyDescription(typeof(Res.Scp), "IsLocalDescription")]
            [LocalizablePropertyCategory(typeof(Res.Scp), "LocalCategory")]
            [WelreRio.SqlServer.SSIS.Attributes.NonEssentialAttribute]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsLocalVariable
            {
                get { return isLocalVariable; }
                set
                {
                    // Switching between a path and a variable clears Local, because one field
                    // holds either meaning.
                    if (isLocalVariable != value)
                    {
                        isLocalVariable = value;
                        this.Local = String.Empty;
                    }
                }
            }

            // The attribute argument matches the FileConnectionType property below, which lists
            // File and Folder.
            [LocalizablePropertyDescription(typeof(Res.Scp), "LocalDescription")]
            [LocalizablePropertyCategory(typeof(Res.Scp), "LocalCategory")]
            [WelreRio.SqlServer.SSIS.Attributes.ConnectionAttribute("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            public String Local
            {
                get { return local; }
                set { local = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Scp), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "LocalVarDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
            public String LocalVariable
            {
                get { return local; }
                set { local = value; }
            }

            // The attribute argument matches the ScpConnectionType property below, which lists
            // SCP.
            [LocalizablePropertyDescription(typeof(Res.Scp), "ConnectionDescription")]
            [WelreRio.SqlServer.SSIS.Attributes.ConnectionAttribute("ScpConnectionType")]
            [LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
            [TypeConverter(typeof(ConnectionEditor))]
            public String ScpConnection
            {
                get { return scpConnection; }
                set { scpConnection = value; }
            }

            [LocalizablePropertyDescription(typeof(Res.Scp), "IsRemoteDescription")]
            [WelreRio.SqlServer.SSIS.Attributes.NonEssentialAttribute]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
            public bool IsRemoteVariable
            {
                get { return isRemoteVariable; }
                set
                {
                    if (isRemoteVariable != value)
                    {
                        isRemoteVariable = value;
                        this.Remote = String.Empty;
                    }
                }
            }

            // Has no editor attributes, while RemoteVariable over the same field uses
            // VariableEditor. GetProperties shows only one of the two.
            [LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "RemoteDescription")]
            public String Remote
            {
                get { return remote; }
                set { remote = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "RemoteVarDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
            public String RemoteVariable
            {
                get { return remote; }
                set { remote = value; }
            }

            // Hidden from the grid and named by the ConnectionAttribute on ScpConnection.
            [System.ComponentModel.Browsable(false)]
            public String[] ScpConnectionType
            {
                get { return new String[] { "SCP" }; }
            }

            [System.ComponentModel.Browsable(false)]
            public String[] FileConnectionType
            {
                get { return new String[] { "File", "Folder" }; }
            }

            // Returns the shared static array itself, not a copy.
            public Object[] GetActionTypes()
            {
                Object[] types = ScpView.actions;

                return types;
            }

            // Hidden from the grid, and exposes the wrapped task host.
            [System.ComponentModel.Browsable(false)]
            public TaskHost Host
            {
                get { return taskHost; }
            }
        }
    }
}
