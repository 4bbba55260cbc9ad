/*
 * Provides the SSIS editor page for an SFTP task: a user control whose property grid is bound to a
 * nested SftpNode holding an editable copy of the task's settings. OnInitialize checks that the
 * task host wraps an SftpTask, builds the node, copies the task's values into it with LoadProps
 * and hands it to the grid. OnValidate checks the edited values, and OnCommit writes them back
 * with StoreProps. The node implements ICustomTypeDescriptor so the grid shows only the properties
 * that fit the chosen action and the literal-or-variable toggles. Several grid properties share
 * one backing field, so Local, LocalVariable, OldName and OldNameVariable all read and write the
 * same string.
 */
#region Namespaces
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.SqlServer.SSIS.Design;
using WelreRio.SqlServer.SSIS.Attributes;
#endregion

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Task editor view that shows the SFTP task settings in a property grid.
    /// </summary>
    [HelpContext("http://www.vendor.example/ssis/sftp-task")]
    class SftpView : UserControl, IDisposable, IDTSTaskUIView
    {
        /// <summary>
        /// Disposes of the control.
        /// </summary>
        /// <param name="disposing">Specifies if managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer-created components are released only on explicit disposal, not on the
            // finalizer path where disposing is false.
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            // The base Control disposal also disposes child controls, including the property grid.
            base.Dispose(disposing);
        }
        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            propertyGridGeneral = new BasePropertyGrid();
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
            // SftpView
            // 
            this.Controls.Add(this.propertyGridGeneral);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SftpView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Container for required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The only child control; it fills the view and lists the node's properties by category.
        /// </summary>
        private BasePropertyGrid propertyGridGeneral;
        /// <summary>
        /// Assigned only in OnInitialize, while OnValidate, OnCommit and the interface Dispose
        /// dereference it, so those calls need OnInitialize to have run first.
        /// </summary>
        private SftpNode m_sftpNode;

        /// <summary>
        /// Display strings for the Action drop-down. Position matters: LoadProps indexes this array
        /// by the numeric ActionTypes value and GetAction casts the found index back, so the order
        /// must follow the enum's numeric order. The array is static and shared by every view.
        /// </summary>
        private static string[] ActionTypesString = new string[] {
            Res.Sftp.ActionSendFiles,
            Res.Sftp.ActionReceiveFiles,
            Res.Sftp.ActionCreateRemoteDir,
            Res.Sftp.ActionRemoveRemoteDir,
            Res.Sftp.ActionRemoveRemoteFiles,
            Res.Sftp.ActionRenameRemoteFiles,
            Res.Sftp.ActionGetRemoteFilesList
         };

        #region Internal methods

        /// <summary>
        /// Creates the control.
        /// </summary>
        internal SftpView()
        {
            // Builds the grid before any OnInitialize call binds a node to it.
            InitializeComponent();
        }
        /// <summary>
        /// Destroys the control.
        /// </summary>
        /// <remarks>
        /// Disposes the control when the control is destroyed.
        /// </remarks>
        ~SftpView()
        {
            this.Dispose();
        }

        #endregion

        #region IDTSTaskUIView members

        /// <summary>
        /// Explicit re-implementation, so calls made through IDisposable land here. Inside the
        /// class, the name Dispose() resolves to the public Component.Dispose, which disposes the
        /// control; the node is disposed after that.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
            m_sftpNode.Dispose();
        }

        /// <summary>
        /// Stores the edited settings into the task.
        /// </summary>
        /// <param name="taskHost">The task host.</param>
        public virtual void OnCommit(object taskHost)
        {
            // The taskHost argument is not read; the node writes into the TaskHost it captured
            // during initialization.
            m_sftpNode.StoreProps();
        }
        /// <summary>
        /// Called when the view is initialized.
        /// </summary>
        /// <remarks>
        /// Loads the task settings and shows them in the property grid.
        /// </remarks>
        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            // Direct cast: an object that is not a TaskHost throws InvalidCastException before the
            // inner-object check runs.
            TaskHost dtsTaskHost = (TaskHost)taskHost;
            // Only hosts wrapping an SftpTask are accepted, because LoadProps and StoreProps cast
            // the inner object to SftpTask without checking again.
            if (!(dtsTaskHost.InnerObject is SftpTask))
                throw new ArgumentException(Res.Sftp.MustInitializeToTask, "taskHost");

            // The connections object must be the connection service; the node also asks the host's
            // site for the variable service and throws if either is missing.
            m_sftpNode = new SftpNode(dtsTaskHost, connections);
            // Loading happens before binding, so the grid's first read already shows the task's
            // values.
            m_sftpNode.LoadProps();

            // Binding makes the grid query the node through its ICustomTypeDescriptor members, so
            // it sees the action-filtered property set.
            propertyGridGeneral.LocalizableSelectedObject = m_sftpNode;
        }

        /// <summary>
        /// Called when the selection of the dialog changes.
        /// </summary>
        /// <param name="bCanLeaveView">False to prevent the user from leaving the view.</param>
        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }
        /// <summary>
        /// Called when the view is activated and received the focus.
        /// </summary>
        public void OnSelection()
        {
        }
        /// <summary>
        /// Called to determine if the view has valid user input.
        /// </summary>
        /// <param name="bViewIsValid">False if the view has invalid input.</param>
        /// <param name="reason">The localized message that describes why the input is invalid.</param>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            // Checks run in a fixed order and the first failure sets the reason: connection, then
            // the local-side value, then the remote-side value, then the filter expression. When
            // every check passes, bViewIsValid is left as the caller passed it.
            if (String.IsNullOrEmpty(m_sftpNode.FtpConnection))
            {
                bViewIsValid = false;
                reason = Res.Common.InvalidConnection;
            }
            else
            {
                // Converted from the selected display string; see GetAction.
                SftpTask.ActionTypes action = m_sftpNode.GetAction();

                // For RenameRemoteFiles the Local field holds the old name, because OldName shares
                // it. An empty value for a rename therefore reports the old-name message, not the
                // local-path one.
                if (String.IsNullOrEmpty(m_sftpNode.Local) &&
                    (action == SftpTask.ActionTypes.SendFiles ||
                     action == SftpTask.ActionTypes.ReceiveFiles ||
                     action == SftpTask.ActionTypes.RenameRemoteFiles))
                {
                    bViewIsValid = false;
                    reason = action == SftpTask.ActionTypes.RenameRemoteFiles ? Res.Sftp.OldNameInvalid : Res.Sftp.LocalInvalid;
                }
                else
                if (String.IsNullOrEmpty(m_sftpNode.Remote) &&
                    (action == SftpTask.ActionTypes.ReceiveFiles ||
                     action == SftpTask.ActionTypes.CreateRemoteFolder ||
                     action == SftpTask.ActionTypes.RemoveRemoteFolder ||
                     action == SftpTask.ActionTypes.RemoveRemoteFiles ||
                     action == SftpTask.ActionTypes.RenameRemoteFiles))
                {
                    // Remote backs NewName, so for a rename the message refers to the new name.
                    bViewIsValid = false;
                    reason = action == SftpTask.ActionTypes.RenameRemoteFiles ? Res.Sftp.NewNameInvalid : Res.Sftp.RemoteInvalid;
                }
                else if (!m_sftpNode.IsRemoteFilterVariable && !String.IsNullOrEmpty(m_sftpNode.RemoteFilter))
                {
                    // Only a literal filter is compiled here; a filter held in a variable is not
                    // checked. The filter flag and text are shared with the local filter
                    // properties, so this branch also covers the SendFiles local filter.
                    try
                    {
                        Ciloci.Flee.ExpressionContext context = null;
                        // SendFiles filters local files, so the context is built from a
                        // System.IO.FileInfo for the current directory. Every other action uses
                        // the nested FileInfo type.
                        if (action == SftpTask.ActionTypes.SendFiles)
                            context = Utils.GetFLEEContext(new System.IO.FileInfo("."));
                        else
                            context = Utils.GetFLEEContext(new FileInfo());
                        // Compiles the text as an expression that must yield bool. Any exception
                        // raised while building the context or compiling marks the view invalid,
                        // and its message becomes the reason.
                        context.CompileGeneric<bool>(m_sftpNode.RemoteFilter);
                    }
                    catch (Exception exc)
                    {
                        bViewIsValid = false;
                        reason = exc.Message;
                    }
                }
            }
        }

        /// <summary>
        /// Implements IFileInfo with fixed values and is used only to build an expression context
        /// for compiling filters. Inside SftpView this name hides System.IO.FileInfo, which is why
        /// the SendFiles branch spells out the full type name.
        /// </summary>
        private class FileInfo : IFileInfo
        {
            public FileInfo()
            {
            }
            public string Name
            {
                get { return null; }
            }
            public string FullName
            {
                get { return null; }
            }
            public long Size
            {
                get { return 0; }
            }
            public DateTime ModifiedTime
            {
                // Zero ticks is midnight, 1 January 0001, the smallest DateTime value.
                get { return new DateTime(0); }
            }
            public bool IsDirectory
            {
                get { return false; }
            }
        }

        /// <summary>
        /// Editable copy of the task settings shown in the grid. It keeps its own fields and
        /// changes the task only when StoreProps runs.
        /// </summary>
        [SortProperties("Name", "Description", "StopOnFailure", "Action",

                         "IsLocalVariable", "Local", "LocalVariable", "OverwriteLocal",
                         "IsLocalFilterVariable", "LocalFilter", "LocalFilterVariable",

                         "FtpConnection", "IsRemoteVariable", "Remote", "RemoteVariable",

                         "IsOldNameVariable", "OldName", "OldNameVariable",
                         "IsNewNameVariable", "NewName", "NewNameVariable", "OverwriteRemote",

                         "ResultVariable",
                         "IncludeSubfolders",
                         "IsRemoteFilterVariable", "RemoteFilter", "RemoteFilterVariable"
                       ) ]
        internal class SftpNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            /// <summary>
            /// Source for LoadProps and target for StoreProps; also exposed read-only through Host.
            /// </summary>
            private TaskHost m_taskHost;
            /// <summary>
            /// The connection service and the variable service are both required by the
            /// constructor, but neither is read again inside the node.
            /// </summary>
            private IDtsConnectionService m_connService;
            private IDtsVariableService m_varService;

            private string m_name;
            private string m_description;
            private string m_connection;
            private bool m_stopOnFail;
            /// <summary>
            /// The action is stored as its display string, not as the enum; GetAction converts it
            /// back.
            /// </summary>
            private string m_action;
            private bool m_isLocalVariable;
            /// <summary>
            /// Shared by Local, LocalVariable, OldName and OldNameVariable. Which of them the grid
            /// shows depends on the action and IsLocalVariable.
            /// </summary>
            private string m_local = string.Empty;
            private bool m_isRemoteVariable;
            /// <summary>
            /// Shared by Remote, RemoteVariable, NewName and NewNameVariable.
            /// </summary>
            private string m_remote = string.Empty;
            /// <summary>
            /// Backs both OverwriteLocal and OverwriteRemote, matching the task's single
            /// OverwriteExisting flag.
            /// </summary>
            private bool m_overwriteExisting;
            private string m_result = string.Empty;
            private bool m_includeSubfolders;
            /// <summary>
            /// Backs both IsLocalFilterVariable and IsRemoteFilterVariable.
            /// </summary>
            private bool m_isFilterVariable;
            /// <summary>
            /// Backs LocalFilter, RemoteFilter and both filter-variable properties. GetProperties
            /// shows at most one filter pair for any action.
            /// </summary>
            private string m_filter = string.Empty;

            public SftpNode(TaskHost taskHost, object connections)
            {
                m_taskHost = taskHost;

                // Direct cast: a non-null object of another type throws InvalidCastException, so
                // only null reaches the check below.
                m_connService = (IDtsConnectionService)connections;
                if (m_connService == null)
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
                // The variable service comes from the host's site. The "as" cast turns a missing
                // or mismatched service into null, which the next check rejects.
                m_varService = ((DtsContainer)taskHost).Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (m_varService == null)
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
            }
            ~SftpNode()
            {
                Dispose();
            }

            public void LoadProps()
            {
                // Order matters in this method. Action is set before Local, Remote and
                // IncludeSubfolders because its setter clears them whenever the value changes,
                // which happens on the first load since m_action starts as null. For the same
                // reason IsLocalVariable and IsRemoteVariable come before Local and Remote.
                Name = m_taskHost.Name;
                Description = m_taskHost.Description;
                var task = (SftpTask)m_taskHost.InnerObject;
                FtpConnection = task.FtpConnection;
                StopOnFailure = task.StopOnFailure;
                // Indexes the display array by the enum's numeric value; for example, value 1
                // shows the second string. A value outside 0 to 6 throws IndexOutOfRangeException.
                Action = ActionTypesString[(int)task.Action];
                IsLocalVariable = task.IsLocalVariable;
                Local = task.Local;
                IsRemoteVariable = task.IsRemoteVariable;
                Remote = task.Remote;
                this.m_overwriteExisting = task.OverwriteExisting;
                ResultVariable = task.Result;
                IncludeSubfolders = task.IncludeSubfolders;
                // The filter fields are written directly, because going through
                // IsRemoteFilterVariable would clear the filter whenever the flag changes.
                m_isFilterVariable = task.IsFilterVariable;
                m_filter = task.Filter;
            }
            public void StoreProps()
            {
                // Every value is written back, including those hidden for the current action.
                // Local and Remote carry whatever role the action gives them: a path, a variable
                // name, or an old or new name.
                m_taskHost.Name = Name;
                m_taskHost.Description = Description;
                var task = (SftpTask)m_taskHost.InnerObject;
                task.FtpConnection = FtpConnection;
                task.StopOnFailure = StopOnFailure;
                task.Action = GetAction();
                task.IsLocalVariable = IsLocalVariable;
                task.Local = Local;
                task.IsRemoteVariable = IsRemoteVariable;
                task.Remote = Remote;
                task.OverwriteExisting = m_overwriteExisting;
                task.Result = ResultVariable;
                task.IncludeSubfolders = IncludeSubfolders;
                task.IsFilterVariable = m_isFilterVariable;
                task.Filter = m_filter;
            }
            public SftpTask.ActionTypes GetAction()
            {
                // Linear search using exact, case-sensitive equality. If Action matches no entry,
                // FindIndex returns -1 and the cast yields ActionTypes value -1, which no switch
                // case or validation branch names.
                int n = Array.FindIndex<string>(SftpView.ActionTypesString, delegate(string item) { return (item == Action); });
                return (SftpTask.ActionTypes)n;
            }

            #region [IDisposable]

            public void Dispose()
            {
            }

            #endregion [IDisposable]

            #region [ICustomTypeDescriptor Members]

            /// <summary>
            /// These TypeDescriptor calls pass noCustomTypeDesc true, so they read the type's
            /// reflected metadata instead of calling back into this descriptor, which would
            /// recurse.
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
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // Starts from every reflected property that matches the given attributes, then
                // builds a new ordered subset. Any property not added below is hidden from the
                // grid.
                PropertyDescriptorCollection originalProperties = TypeDescriptor.GetProperties(this, attributes, true);
                System.Collections.ArrayList arr = new System.Collections.ArrayList();

                arr.Add(originalProperties.Find("Name", false));
                arr.Add(originalProperties.Find("Description", false));
                arr.Add(originalProperties.Find("StopOnFailure", false));
                // Every action shows these four rows, followed by FtpConnection.
                arr.Add(originalProperties.Find("Action", false));

                PropertyDescriptor FtpConnectionProperty = originalProperties.Find("FtpConnection", false);
                // Each pair shows exactly one member: the variable picker when its toggle is on,
                // the literal editor otherwise. Both members edit the same field.
                PropertyDescriptor localProperty = IsLocalVariable ? originalProperties.Find("LocalVariable", false) : originalProperties.Find("Local", false);
                PropertyDescriptor remoteProperty = IsRemoteVariable ? originalProperties.Find("RemoteVariable", false) : originalProperties.Find("Remote", false);
                PropertyDescriptor remoteFilterProperty = IsRemoteFilterVariable ? originalProperties.Find("RemoteFilterVariable", false) : originalProperties.Find("RemoteFilter", false);

                arr.Add(FtpConnectionProperty);

                // Example: ReceiveFiles with IsRemoteVariable on and a literal filter gives 13
                // rows: the five common ones plus IsLocalVariable, Local, IsRemoteVariable,
                // RemoteVariable, OverwriteLocal, IncludeSubfolders, IsRemoteFilterVariable and
                // RemoteFilter. An action that no case lists shows only the five common rows.
                switch (GetAction())
                {
                    case SftpTask.ActionTypes.SendFiles:
                        arr.Add(originalProperties.Find("IsLocalVariable", false));
                        arr.Add(localProperty);
                        arr.Add(originalProperties.Find("IsRemoteVariable", false));
                        arr.Add(remoteProperty);
                        arr.Add(originalProperties.Find("OverwriteRemote", false));
                        // The local filter pair appears only for SendFiles, and it edits the same
                        // fields as the remote filter pair.
                        PropertyDescriptor localFilterProperty = IsLocalFilterVariable ? originalProperties.Find("LocalFilterVariable", false) : originalProperties.Find("LocalFilter", false);
                        arr.Add(originalProperties.Find("IsLocalFilterVariable", false));
                        arr.Add(localFilterProperty);
                        break;
                    case SftpTask.ActionTypes.ReceiveFiles:
                        arr.Add(originalProperties.Find("IsLocalVariable", false));
                        arr.Add(localProperty);
                        arr.Add(originalProperties.Find("IsRemoteVariable", false));
                        arr.Add(remoteProperty);
                        arr.Add(originalProperties.Find("OverwriteLocal", false));
                        arr.Add(originalProperties.Find("IncludeSubfolders", false));
                        arr.Add(originalProperties.Find("IsRemoteFilterVariable", false));
                        arr.Add(remoteFilterProperty);
                        break;
                    case SftpTask.ActionTypes.CreateRemoteFolder:
                    case SftpTask.ActionTypes.RemoveRemoteFolder:
                        arr.Add(originalProperties.Find("IsRemoteVariable", false));
                        arr.Add(remoteProperty);
                        break;
                    case SftpTask.ActionTypes.RemoveRemoteFiles:
                        arr.Add(originalProperties.Find("IsRemoteVariable", false));
                        arr.Add(remoteProperty);
                        arr.Add(originalProperties.Find("IncludeSubfolders", false));
                        arr.Add(originalProperties.Find("IsRemoteFilterVariable", false));
                        arr.Add(remoteFilterProperty);
                        break;
                    case SftpTask.ActionTypes.RenameRemoteFiles:
                        // Rename reuses the local and remote fields for the old and new names, so
                        // these toggles are IsLocalVariable and IsRemoteVariable under other
                        // labels.
                        PropertyDescriptor oldNameProperty = IsOldNameVariable ? originalProperties.Find("OldNameVariable", false) : originalProperties.Find("OldName", false);
                        PropertyDescriptor newNameProperty = IsNewNameVariable ? originalProperties.Find("NewNameVariable", false) : originalProperties.Find("NewName", false);
                        arr.Add(originalProperties.Find("IsOldNameVariable", false));
                        arr.Add(oldNameProperty);
                        arr.Add(originalProperties.Find("IsNewNameVariable", false));
                        arr.Add(newNameProperty);
                        arr.Add(originalProperties.Find("OverwriteRemote", false));
                        break;
                    case SftpTask.ActionTypes.ListDirectory:
                        // ResultVariable appears only for this action.
                        arr.Add(originalProperties.Find("ResultVariable", false));
                        arr.Add(originalProperties.Find("IsRemoteVariable", false));
                        arr.Add(remoteProperty);
                        arr.Add(originalProperties.Find("IncludeSubfolders", false));
                        arr.Add(originalProperties.Find("IsRemoteFilterVariable", false));
                        arr.Add(remoteFilterProperty);
                        break;
                }

                // ToArray with the element type returns a typed array, which the collection
                // constructor needs.
                PropertyDescriptor[] props = (PropertyDescriptor[])arr.ToArray(typeof(PropertyDescriptor));
                return new PropertyDescriptorCollection(props);
            }
            public PropertyDescriptorCollection GetProperties()
            {
                // Forwards with an empty attribute filter, so every reflected property is a
                // candidate.
                return GetProperties(new Attribute[] { });
            }

            /// <summary>
            /// Every descriptor belongs to this node, so the grid reads and writes the node itself.
            /// </summary>
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "NameDescription")]
            public string Name
            {
                get { return m_name; }
                set { m_name = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DescDescription")]
            public string Description
            {
                get { return m_description; }
                set { m_description = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "SettingsCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "StopOnFailDescription")]
            public bool StopOnFailure
            {
                get { return m_stopOnFail; }
                set { m_stopOnFail = value; }
            }

            /// <summary>
            /// List names the GetActionTypes method below. RefreshProperties.All makes the grid
            /// query the properties again, so choosing a new action immediately changes the visible
            /// rows.
            /// </summary>
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "SettingsCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "ActionDescription"),
            TypeConverter(typeof(ListConverter)),
            RefreshProperties(RefreshProperties.All),
            List("GetActionTypes"),
            Editor(typeof(ListEditor), typeof(UITypeEditor))]
            public string Action
            {
                get { return m_action; }
                set
                {
                    // A change of action clears the local and remote strings, the subfolder flag
                    // and the filter. The variable toggles and the overwrite flag are kept.
                    if (m_action != value)
                    {
                        m_action = value;
                        this.Local = string.Empty;
                        this.Remote = string.Empty;
                        this.IncludeSubfolders = false;
                        this.m_filter = string.Empty;
                    }
                }
            }

            /// <summary>
            /// Toggling swaps Local for LocalVariable in the grid and clears the shared string, so
            /// a value typed in one editor does not carry over to the other.
            /// </summary>
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "LocalCategory"),
            NonEssential,
            RefreshProperties(RefreshProperties.All),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "IsLocalDescription")]
            public bool IsLocalVariable
            {
                get { return m_isLocalVariable; }
                set
                {
                    if (m_isLocalVariable != value)
                    {
                        m_isLocalVariable = value;
                        this.Local = string.Empty;
                    }
                }
            }

            /// <summary>
            /// Connection names the FileConnectionType property that lists the allowed connection
            /// types.
            /// </summary>
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "LocalCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "LocalDescription"),
            TypeConverter(typeof(ConnectionEditor)),
            Connection("FileConnectionType")]
            public string Local
            {
                get { return m_local; }
                set { m_local = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "LocalCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "LocalVarDescription"),
            TypeConverter(typeof(VariableEditor)),
            Variable]
            public string LocalVariable
            {
                get { return m_local; }
                set { m_local = value; }
            }

            /// <summary>
            /// Same field as OverwriteRemote.
            /// </summary>
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "LocalCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "OverwriteLocalDescription")]
            public bool OverwriteLocal
            {
                get { return m_overwriteExisting; }
                set { m_overwriteExisting = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "LocalCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "IsFilterDescription"),
            NonEssential,
            RefreshProperties(RefreshProperties.All)]
            public bool IsLocalFilterVariable
            {
                get { return m_isFilterVariable; }
                set
                {
                    // The flag is shared with IsRemoteFilterVariable; clearing LocalFilter also
                    // clears RemoteFilter.
                    if (m_isFilterVariable != value)
                    {
                        m_isFilterVariable = value;
                        this.LocalFilter = string.Empty;
                    }
                }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "LocalCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "FilterDescription"),
            TextDialog("Enter filter expression"),
            Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
            public string LocalFilter
            {
                get { return m_filter; }
                set { m_filter = value; }
            }

            /// <summary>
            /// Variable view of the same filter string as LocalFilter.
            /// </summary>
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "LocalCategory"), LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "FilterVarDescription"),
            TypeConverter(typeof(VariableEditor)),
            Variable]
            public string LocalFilterVariable
            {
                get { return this.LocalFilter; }
                set { this.LocalFilter = value; }
            }

            /// <summary>
            /// Connection names the FtpConnectionType property that lists the allowed connection
            /// types.
            /// </summary>
            [
            LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "ConnectionDescription"),
            TypeConverter(typeof(ConnectionEditor)),
            Connection("FtpConnectionType")]
            public string FtpConnection
            {
                get { return m_connection; }
                set { m_connection = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "IsRemoteDescription"),
            NonEssential,
            RefreshProperties(RefreshProperties.All)]
            public bool IsRemoteVariable
            {
                get { return m_isRemoteVariable; }
                set
                {
                    if (m_isRemoteVariable != value)
                    {
                        m_isRemoteVariable = value;
                        this.Remote = string.Empty;
                    }
                }
            }

            /// <summary>
            /// The dialog attribute names the FtpConnection property. Its boolean is false here and
            /// true for OldName and NewName.
            /// </summary>
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "RemoteDescription"),
            FtpRemoteBrowserDialog("FtpConnection", false),
            Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor))]
            public string Remote
            {
                get { return m_remote; }
                set { m_remote = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "RemoteVarDescription"),
            TypeConverter(typeof(VariableEditor)),
            Variable]
            public string RemoteVariable
            {
                get { return m_remote; }
                set { m_remote = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "OverwriteRemoteDescription")]
            public bool OverwriteRemote
            {
                get { return m_overwriteExisting; }
                set { m_overwriteExisting = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "IsOldNameDescription"),
            NonEssential,
            RefreshProperties(RefreshProperties.All)]
            public bool IsOldNameVariable
            {
                // Alias of IsLocalVariable, so toggling it also clears OldName through the shared
                // field.
                get { return this.IsLocalVariable; }
                set { this.IsLocalVariable = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "RemoteDescription"),
            FtpRemoteBrowserDialog("FtpConnection", true),
            Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor))]
            public string OldName
            {
                get { return this.Local; }
                set { this.Local = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "RemoteVarDescription"),
            TypeConverter(typeof(VariableEditor)),
            Variable]
            public string OldNameVariable
            {
                get { return this.Local; }
                set { this.Local = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "IsNewNameDescription"),
            NonEssential,
            RefreshProperties(RefreshProperties.All)]
            public bool IsNewNameVariable
            {
                // Alias of IsRemoteVariable, so toggling it also clears NewName through the shared
                // field.
                get { return this.IsRemoteVariable; }
                set { this.IsRemoteVariable = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "RemoteDescription"),
            FtpRemoteBrowserDialog("FtpConnection", true),
            Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor))]
            public string NewName
            {
                get { return this.Remote; }
                set { this.Remote = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "RemoteVarDescription"),
            TypeConverter(typeof(VariableEditor)),
            Variable]
            public string NewNameVariable
            {
                get { return this.Remote; }
                set { this.Remote = value; }
            }

            /// <summary>
            /// Shown only for the list action and stored into the task's Result.
            /// </summary>
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "SettingsCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "ResultVariableDescription"),
            TypeConverter(typeof(VariableEditor)),
            Variable]
            public string ResultVariable
            {
                get { return m_result; }
                set { m_result = value; }
            }

            /// <summary>
            /// Cleared by the Action setter when the action changes.
            /// </summary>
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "IncludeSubfoldersDescription")]
            public bool IncludeSubfolders
            {
                get { return m_includeSubfolders; }
                set { m_includeSubfolders = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "IsFilterDescription"),
            NonEssential,
            RefreshProperties(RefreshProperties.All)]
            public bool IsRemoteFilterVariable
            {
                // Same flag as IsLocalFilterVariable; clearing RemoteFilter also clears
                // LocalFilter, since both use the same field.
                get { return m_isFilterVariable; }
                set
                {
                    if (m_isFilterVariable != value)
                    {
                        m_isFilterVariable = value;
                        this.RemoteFilter = string.Empty;
                    }
                }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "FilterDescription"),
            Editor(typeof(TextDialogEditor), typeof(UITypeEditor)),
            TextDialog("Enter filter expression")]
            public string RemoteFilter
            {
                get { return m_filter; }
                set { m_filter = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory"),
            LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "FilterVarDescription"),
            TypeConverter(typeof(VariableEditor)),
            Variable]
            public string RemoteFilterVariable
            {
                get { return this.RemoteFilter; }
                set { this.RemoteFilter = value; }
            }

            /// <summary>
            /// Hidden from the grid and returns a new array on each read. Its name matches the
            /// Connection attribute on FtpConnection.
            /// </summary>
            [Browsable(false)]
            public string[] FtpConnectionType { get { return new string[] { "SSH", "FTPS" }; } }

            /// <summary>
            /// Hidden from the grid; its name matches the Connection attribute on Local.
            /// </summary>
            [Browsable(false)]
            public string[] FileConnectionType { get { return new string[] { "FILE", "FLATFILE" }; } }

            /// <summary>
            /// Named by the List attribute on Action. It returns the shared static array itself,
            /// not a copy.
            /// </summary>
            public object[] GetActionTypes() { return ActionTypesString; }

            /// <summary>
            /// Hidden from the grid; gives read access to the captured task host.
            /// </summary>
            [Browsable(false)]
            public TaskHost Host
            {
                get { return m_taskHost; }
            }
            #endregion [ICustomTypeDescriptor Members]
        }

        #endregion
    }
}
