/*
 * Provides the single property-grid page of the SCP task editor. OnInitialize wraps the task host
 * in a ScpNode, copies the task's settings into it with LoadProps and hands it to the grid.
 * OnValidate checks the edited connection, local and remote values, and OnCommit writes them back
 * with StoreProps. ScpNode acts as its own type descriptor, so the grid shows Local/Remote either
 * as connection pickers or as variable pickers depending on two flags. Its setters clear dependent
 * values when the action or a flag changes, and the action is kept as a display string that maps
 * to the enum by its array position.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Controls;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.welrerio.example/ssis/scp-task")]
    internal class ScpView : UserControl, IDisposable, IDTSTaskUIView
    {
        /// <summary>
        /// Fills the whole control; its selected object is the ScpNode set in OnInitialize.
        /// </summary>
        private BasePropertyGrid propertyGridGeneral;
        /// <summary>
        /// Created in OnInitialize; OnCommit, OnValidate and IDisposable.Dispose all dereference
        /// it, so they need OnInitialize to have run first.
        /// </summary>
        ScpView.ScpNode m_scpNode;
        private System.ComponentModel.IContainer components;

        internal ScpView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Calls the parameterless Dispose inherited from Component, which runs the Dispose(bool)
        /// override below.
        /// </summary>
        ~ScpView()
        {
            Dispose();
        }

        /// <summary>
        /// This explicit interface implementation disposes the control first and then the node,
        /// whose Dispose has an empty body.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
            m_scpNode.Dispose();
        }

        /// <summary>
        /// The host calls this when the editor commits; StoreProps copies the node's values onto
        /// the task host and its ScpTask.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            m_scpNode.StoreProps();
        }

        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            // A taskHost of any other type makes this cast throw InvalidCastException before the
            // ScpTask check is reached.
            TaskHost task = (TaskHost) taskHost;
            if (!(task.InnerObject is ScpTask))
            {
                throw new ArgumentException(Res.Scp.MustInitializeToTask, "taskHost");
            }

            // connections is passed through unchanged; ScpNode casts it to IDtsConnectionService.
            m_scpNode = new ScpView.ScpNode(task, connections);
            // LoadProps must run before the node goes to the grid so the grid shows the task's
            // current values and not empty fields.
            m_scpNode.LoadProps();
            this.propertyGridGeneral.LocalizableSelectedObject = m_scpNode;
        }

        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {}

        public void OnSelection()
        {}

        /// <summary>
        /// The checks run in order and stop at the first failure, so only one reason is reported:
        /// the connection first, then Local, then Remote.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            if (string.IsNullOrEmpty(m_scpNode.ScpConnection))
            {
                bViewIsValid = false;
                reason = Res.Scp.ConnectionInvalid;
                return;
            }

            m_scpNode.GetAction();

            // Local and LocalVariable share one field, as do Remote and RemoteVariable, so these
            // checks cover both path mode and variable mode.
            if (string.IsNullOrEmpty(m_scpNode.Local))
            {
                bViewIsValid = false;
                reason = Res.Scp.LocalInvalid;
                return;
            }
            if (string.IsNullOrEmpty(m_scpNode.Remote))
            {
                bViewIsValid = false;
                reason = Res.Scp.RemoteInvalid;
                return;
            }
        }

        /// <summary>
        /// Releases the components container only on explicit disposal (disposing true), then lets
        /// the base UserControl release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out one categorized property grid with its toolbar shown, docked to fill the
        /// control.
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
            // ScpView
            // 
            this.Controls.Add(this.propertyGridGeneral);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ScpView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// These are the display strings for the action list. Their order must match the numeric
        /// values of ScpTask.ActionTypes, because LoadProps indexes this array with the enum value
        /// and GetAction casts a found index back. Example: a stored action with value 1 is shown
        /// as the second string, and choosing that string gives index 1 again.
        /// </summary>
        private static string[] ActionTypesString =
            new string[] {
                Res.Scp.ActionSendFiles,
                Res.Scp.ActionReceiveFiles
            };

        /// <summary>
        /// Gives the grid a display order for these property names; GetProperties decides which of
        /// them actually appear.
        /// </summary>
        [SortProperties(new string[] { "Name", "Description", "StopOnFailure", "Action", "IsLocalVariable", "Local", "LocalVariable", "ScpConnection", "IsRemoteVariable", "Remote", "RemoteVariable" })]
        internal class ScpNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            #region Constructor

            // Stores the host and both design-time services, and throws when either service cannot
            // be obtained. A connections object of another type makes the cast throw
            // InvalidCastException.
            public ScpNode(TaskHost taskHost, Object connections)
            {
                m_taskHost = taskHost;

                IDtsConnectionService connService = (IDtsConnectionService)connections;
                if (connService == null)
                {
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
                }

                m_connService = connService;

                // The variable service is read from the host's Site, so taskHost.Site must be set;
                // the 'as' cast gives null if the site lacks the service.
                m_varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (m_varService == null)
                {
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
                }
            }

            ~ScpNode()
            {
                Dispose();
            }

            #endregion

            #region Initialize

            // Copies values from the host and its ScpTask into the node. Action is assigned before
            // Local and Remote because its setter clears both. Each flag is likewise assigned
            // before the value it clears, so the loaded paths survive.
            public void LoadProps()
            {
                Name = m_taskHost.Name;
                Description = m_taskHost.Description;

                ScpTask scpTask = (ScpTask)m_taskHost.InnerObject;

                ScpConnection = scpTask.ScpConnection;
                StopOnFailure = scpTask.StopOnFailure;
                // The enum is cast to int to index the display array; a value outside 0..1 throws
                // IndexOutOfRangeException.
                Action = ActionTypesString[(int)scpTask.Action];
                IsLocalVariable = scpTask.IsLocalVariable;
                Local = scpTask.Local;
                IsRemoteVariable = scpTask.IsRemoteVariable;
                Remote = scpTask.Remote;
            }

            // Reverse of LoadProps: writes the node's values back, converting the Action string to
            // the enum through GetAction.
            public void StoreProps()
            {
                m_taskHost.Name = Name;
                m_taskHost.Description = Description;

                ScpTask scpTask = (ScpTask)m_taskHost.InnerObject;

                scpTask.ScpConnection = ScpConnection;
                scpTask.StopOnFailure = StopOnFailure;
                scpTask.Action = GetAction();
                scpTask.IsLocalVariable = IsLocalVariable;
                scpTask.Local = Local;
                scpTask.IsRemoteVariable = IsRemoteVariable;
                scpTask.Remote = Remote;
            }

            // Finds the position of the current Action string in ActionTypesString by exact,
            // case-sensitive equality and casts it to the enum. If Action matches no entry (for
            // example while it is still null), FindIndex returns -1 and the cast yields an
            // ActionTypes value of -1.
            public ScpTask.ActionTypes GetAction()
            {
                int index = Array.FindIndex(ActionTypesString, delegate (string item)
                {
                    return item == Action;
                });

                return (ScpTask.ActionTypes)index;
            }

            #endregion

            #region IDisposable Members

            public void Dispose() {}

            #endregion

            #region ICustomTypeDescriptor Members

            // These ICustomTypeDescriptor members forward to TypeDescriptor with noCustomTypeDesc
            // true, so they read the class's own metadata without re-entering this descriptor;
            // only GetProperties changes the result.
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

            // Same as the filtered overload with an empty attribute filter.
            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[0]);
            }

            // Builds the list the grid shows: the five general entries first, then for Send or
            // Receive each flag followed by one value entry. Example: with Send, IsLocalVariable
            // true and IsRemoteVariable false, the list ends with IsLocalVariable, LocalVariable,
            // IsRemoteVariable, Remote.
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection propertyDescriptors = TypeDescriptor.GetProperties(this, attributes, true);
                ArrayList newProperties = new ArrayList();
                newProperties.Add(propertyDescriptors.Find("Name", false));
                newProperties.Add(propertyDescriptors.Find("Description", false));
                newProperties.Add(propertyDescriptors.Find("StopOnFailure", false));
                newProperties.Add(propertyDescriptors.Find("Action", false));
                newProperties.Add(propertyDescriptors.Find("ScpConnection", false));

                // LocalVariable and Local read the same field, so this choice changes only which
                // editor the grid uses (variable list or connection list), not the stored value.
                PropertyDescriptor localProperty = this.IsLocalVariable ? propertyDescriptors.Find("LocalVariable", false) : propertyDescriptors.Find("Local", false);
                PropertyDescriptor remoteProperty = this.IsRemoteVariable ? propertyDescriptors.Find("RemoteVariable", false) : propertyDescriptors.Find("Remote", false);

                // Both cases add the same entries; when GetAction returns a value matching neither
                // case, for example -1, only the five general entries are returned.
                switch (GetAction())
                {
                    case ScpTask.ActionTypes.Send:
                        newProperties.Add(propertyDescriptors.Find("IsLocalVariable", false));
                        newProperties.Add(localProperty);
                        newProperties.Add(propertyDescriptors.Find("IsRemoteVariable", false));
                        newProperties.Add(remoteProperty);
                        break;

                    case ScpTask.ActionTypes.Receive:
                        newProperties.Add(propertyDescriptors.Find("IsLocalVariable", false));
                        newProperties.Add(localProperty);
                        newProperties.Add(propertyDescriptors.Find("IsRemoteVariable", false));
                        newProperties.Add(remoteProperty);
                        break;
                }

                // ToArray with an element type produces the typed array that the collection
                // constructor takes.
                PropertyDescriptor[] props = (PropertyDescriptor[])newProperties.ToArray(typeof(PropertyDescriptor));
                return new PropertyDescriptorCollection(props);
            }

            // Every descriptor's owner is this node, so grid edits go straight to its properties.
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            #endregion

            #region Properties

            private TaskHost m_taskHost;
            private Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService m_connService;
            private Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService m_varService;

            private string m_name;
            private string m_description;
            private string m_connection;
            private bool m_stopOnFail;
            private string m_action;
            private bool m_isLocalVariable;
            private bool m_isRemoteVariable;
            // Starts empty; Local and LocalVariable share this field and Remote and RemoteVariable
            // share the next, and OnValidate rejects both null and empty.
            private string m_local = string.Empty;
            private string m_remote = string.Empty;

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

            [LocalizablePropertyCategory(typeof(Res.Scp), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "StopOnFailDescription")]
            public bool StopOnFailure
            {
                get
                {
                    return m_stopOnFail;
                }
                set
                {
                    m_stopOnFail = value;
                }
            }

            // RefreshProperties.All makes the grid call GetProperties again after a change, so the
            // shown entries follow the new action; the list of choices comes from GetActionTypes.
            [SqlServer.SSIS.Attributes.List("GetActionTypes")]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategory(typeof(Res.Scp), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "ActionDescription")]
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            public string Action
            {
                get
                {
                    return m_action;
                }
                set
                {
                    // Only a real change clears Local and Remote; assigning the same string leaves
                    // them untouched.
                    if (m_action != value) {
                        m_action = value;
                        Local = string.Empty;
                        Remote = string.Empty;
                    }
                }
            }

            // RefreshProperties.All makes the grid switch between the Local and LocalVariable
            // entries when this flag flips.
            [SqlServer.SSIS.Attributes.NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategory(typeof(Res.Scp), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "IsLocalDescription")]
            public bool IsLocalVariable
            {
                get
                {
                    return m_isLocalVariable;
                }
                set
                {
                    // Clearing on a real change means the shared field never carries a connection
                    // name into variable mode, or a variable name back into connection mode.
                    if (m_isLocalVariable != value)
                    {
                        m_isLocalVariable = value;
                        Local = string.Empty;
                    }
                }
            }

            // The attribute argument matches the FileConnectionType property below, whose array
            // lists FILE and FLATFILE.
            [SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            [LocalizablePropertyCategory(typeof(Res.Scp), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "LocalDescription")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string Local
            {
                get
                {
                    return m_local;
                }
                set
                {
                    m_local = value;
                }
            }

            // This entry reads and writes the same field as Local; GetProperties shows it only
            // while IsLocalVariable is true.
            [SqlServer.SSIS.Attributes.Variable]
            [LocalizablePropertyCategory(typeof(Res.Scp), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "LocalVarDescription")]
            [TypeConverter(typeof(VariableEditor))]
            public string LocalVariable
            {
                get
                {
                    return m_local;
                }
                set
                {
                    m_local = value;
                }
            }

            // The attribute argument matches ScpConnectionType, which lists only SSH.
            [SqlServer.SSIS.Attributes.Connection("ScpConnectionType")]
            [LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "ConnectionDescription")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string ScpConnection
            {
                get
                {
                    return m_connection;
                }
                set
                {
                    m_connection = value;
                }
            }

            [SqlServer.SSIS.Attributes.NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "IsRemoteDescription")]
            public bool IsRemoteVariable
            {
                get
                {
                    return m_isRemoteVariable;
                }
                set
                {
                    // Same rule as IsLocalVariable: a real change clears Remote, and the grid then
                    // swaps the Remote and RemoteVariable entries.
                    if (m_isRemoteVariable != value)
                    {
                        m_isRemoteVariable = value;
                        Remote = string.Empty;
                    }
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "RemoteDescription")]
            public string Remote
            {
                get
                {
                    return m_remote;
                }
                set
                {
                    m_remote = value;
                }
            }

            // This entry reads and writes the same field as Remote; GetProperties shows it only
            // while IsRemoteVariable is true.
            [SqlServer.SSIS.Attributes.Variable]
            [LocalizablePropertyCategory(typeof(Res.Scp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Scp), "RemoteVarDescription")]
            [TypeConverter(typeof(VariableEditor))]
            public string RemoteVariable
            {
                get
                {
                    return m_remote;
                }
                set
                {
                    m_remote = value;
                }
            }

            // Hidden from the grid; each read returns a new array.
            [Browsable(false)]
            public string[] ScpConnectionType
            {
                get { return new string[] { "SSH" }; }
            }

            [Browsable(false)]
            public string[] FileConnectionType
            {
                get { return new string[] { "FILE", "FLATFILE" }; }
            }

            // Returns the shared static array itself rather than a copy, so callers see the same
            // instance that LoadProps and GetAction use.
            public object[] GetActionTypes()
            {
                return ActionTypesString;
            }

            // Hidden from the grid; exposes the task host this node edits.
            [Browsable(false)]
            public Microsoft.SqlServer.Dts.Runtime.TaskHost Host
            {
                get
                {
                    return m_taskHost;
                }
            }

            #endregion
        }
    }
}
