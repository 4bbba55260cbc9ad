/*
 * Hosts a property-grid page that edits the settings of an SftpTask inside the SSIS task editor.
 * OnInitialize wraps the task in an SftpNode, copies the task's values into it with LoadProps and
 * binds it to the grid. OnValidate checks the node's fields for the chosen action, and OnCommit
 * writes them back with StoreProps, so grid edits reach the task only on commit. SftpNode acts as
 * its own type descriptor and rebuilds the visible property list from the selected action and the
 * literal-or-variable toggles. Several node properties are aliases over the same backing fields,
 * so editing one changes the others.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using DTSExecResult = Microsoft.SqlServer.Dts.Runtime.DTSExecResult;
using System.Drawing.Design;
using Microsoft.DataTransformationServices.Controls;
using System.IO;
using Microsoft.SqlServer.SSIS.Pipeline.Component;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;
using Ciloci.Flee;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// A UserControl that holds one docked property grid and one SftpNode. The node is created in
    /// OnInitialize, so OnCommit and OnValidate must not be called before it.
    /// </summary>
    [HelpContext("http://www.ssis-help.example/ssis/sftp-task")]
    internal class SftpView : UserControl, IDisposable, IDTSTaskUIView
    {
        /// <summary>
        /// Container created in InitializeComponent; Dispose(bool) releases it only when called
        /// with disposing true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private BasePropertyGrid propertyGridGeneral;
        /// <summary>
        /// Editable copy of the task settings bound to the grid; it stays null until OnInitialize
        /// runs.
        /// </summary>
        private SftpNode m_sftpNode;

        protected override void Dispose(bool disposing)
        {
            // Managed members are released only on an explicit dispose; a finalizer path passes
            // false and skips them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the single grid docked to fill the control, with categorized sorting and the
        /// toolbar shown. Layout is suspended while the child control is added and resumed
        /// afterwards, without a forced layout pass.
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
            // SftpView
            // 
            this.Controls.Add(this.propertyGridGeneral);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SftpView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }

        internal SftpView()
        {
            InitializeComponent();
        }

        ~SftpView()
        {
            base.Dispose();
        }

        /// <summary>
        /// Explicit IDisposable implementation: releases the control first, then the node if
        /// OnInitialize has created one.
        /// </summary>
        void IDisposable.Dispose()
        {
            base.Dispose();
            if (m_sftpNode != null)
                m_sftpNode.Dispose();
        }

        #region DTSTaskUIView Members

        /// <summary>
        /// Copies every field of the node into the task. It relies on OnInitialize having set
        /// m_sftpNode; otherwise this line throws a NullReferenceException.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            m_sftpNode.StoreProps();
        }

        /// <summary>
        /// Entry point from the task editor. taskHost must be a TaskHost whose InnerObject is an
        /// SftpTask; connections must be the connection service that SftpNode requires.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            // A non-null object that is not a TaskHost fails here with an InvalidCastException,
            // before the type check on the next line.
            TaskHost th = (TaskHost)taskHost;
            if (!(th.InnerObject is SftpTask))
                throw new ArgumentException(Res.Sftp.MustInitializeToTask, "taskHost");

            // The node is filled from the task before it goes to the grid, so the grid's first
            // read of its properties sees the task's stored values and not empty defaults.
            m_sftpNode = new SftpNode(th, connections);
            m_sftpNode.LoadProps();

            // set the property grid's selected object
            this.propertyGridGeneral.LocalizableSelectedObject = m_sftpNode;
        }

        /// <summary>
        /// Does nothing, so both ref arguments keep the values the caller passed in.
        /// </summary>
        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// Display strings for the actions, in index order. GetAction turns a position in this
        /// array straight into an ActionTypes value, and LoadProps indexes it with the enum's
        /// integer, so the order must follow the enum's numeric values. The entries must also be
        /// distinct, because FindIndex returns the first match. GetActionTypes hands out this same
        /// array as the Action drop-down list.
        /// </summary>
        private static String[] ActionTypesString = new String[]{
                Res.Sftp.ActionSendFiles, 
                Res.Sftp.ActionReceiveFiles, 
                Res.Sftp.ActionCreateRemoteDir,
                Res.Sftp.ActionRemoveRemoteDir,
                Res.Sftp.ActionRemoveRemoteFiles,
                Res.Sftp.ActionRenameRemoteFiles,
                Res.Sftp.ActionGetRemoteFilesList
        };

        /// <summary>
        /// Checks stop at the first failure and set bViewIsValid to false and reason to a message.
        /// If every check passes, neither argument is touched, so a valid result depends on the
        /// value the caller passed in.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            // A connection is required for every action.
            if (string.IsNullOrEmpty(m_sftpNode.FtpConnection))
            {
                bViewIsValid = false;
                reason = Res.Common.InvalidConnection;
                return;
            }

            // An Action string that matches no entry gives -1 here, and -1 passes every
            // action-specific check below.
            SftpTask.ActionTypes action = m_sftpNode.GetAction();
            // Local must be set for send, receive and rename. For rename, Local holds the old name
            // (OldName aliases it), which is why that case reports OldNameInvalid.
            if (string.IsNullOrEmpty(m_sftpNode.Local) &&
                (action == SftpTask.ActionTypes.SendFiles ||
                action == SftpTask.ActionTypes.ReceiveFiles ||
                action == SftpTask.ActionTypes.RenameRemoteFiles))
            {
                bViewIsValid = false;
                reason = action == SftpTask.ActionTypes.RenameRemoteFiles ? Res.Sftp.OldNameInvalid  : Res.Sftp.LocalInvalid;
                return;
            }
            // Remote must be set for receive, directory create and remove, file removal and
            // rename, but not for send or list. For rename, Remote holds the new name (NewName
            // aliases it). Example: action RemoveRemoteDirectory with Remote empty gives
            // RemoteInvalid.
            if (string.IsNullOrEmpty(m_sftpNode.Remote) && (action == SftpTask.ActionTypes.ReceiveFiles ||
                action == SftpTask.ActionTypes.CreateRemoteDirectory ||
                action == SftpTask.ActionTypes.RemoveRemoteDirectory ||
                action == SftpTask.ActionTypes.RemoveRemoteFiles ||
                action == SftpTask.ActionTypes.RenameRemoteFiles))
            {
                bViewIsValid = false;
                reason = action == SftpTask.ActionTypes.RenameRemoteFiles ? Res.Sftp.NewNameInvalid : Res.Sftp.RemoteInvalid;
                return;
            }

            // RemoteFilter and LocalFilter share m_filter, and both toggles share
            // m_isFilterVariable, so for SendFiles this checks the local filter too. A filter
            // given as a variable name, or an empty filter, is not compiled.
            if(!m_sftpNode.IsRemoteFilterVariable && !string.IsNullOrEmpty(m_sftpNode.RemoteFilter))
            {
                try
                {
                    ExpressionContext ctx = null;
                    // Sending filters local files, so the context is built from a real
                    // System.IO.FileInfo. Every other action uses the placeholder FileInfo class
                    // below.
                    if (action == SftpTask.ActionTypes.SendFiles)
                    {
                        ctx = Utils.GetFLEEContext(new System.IO.FileInfo("."));
                    }
                    else
                    {
                        ctx = Utils.GetFLEEContext(new FileInfo());
                    }
                    // The filter must compile to a bool expression; a syntax error or a non-bool
                    // result throws.
                    ctx.CompileGeneric<bool>(m_sftpNode.RemoteFilter);
                }
                catch (Exception ex)
                {
                    // The compiler's exception message becomes the reason shown to the user.
                    bViewIsValid = false;
                    reason = ex.Message;
                }
            }
        }

        #endregion

        /// <summary>
        /// Placeholder IFileInfo used only to build the compile context for non-send filters. Its
        /// members return null, zero, a default DateTime and false, so it carries no file data.
        /// </summary>
        private class FileInfo : IFileInfo
        {
            public FileInfo()
            {}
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
                get { return new DateTime(); }
            }

            public bool IsDirectory
            {
                get { return false; }
            }
        }

        /// <summary>
        /// The node that the grid edits. It keeps a working copy of the task's settings that
        /// LoadProps fills and StoreProps writes back. Through ICustomTypeDescriptor it exposes
        /// only the properties that apply to the current action. The names listed in this attribute
        /// cover every editable property, while GetProperties builds its own filtered list in its
        /// own order.
        /// </summary>
        [Microsoft.DataTransformationServices.Controls.SortProperties( new string[]{
            "Name", 
            "Description", 
            "StopOnFailure", 
            
            "Action",
            "IsLocalVariable", 
            "Local", 
            "LocalVariable", 
            "OverwriteLocal",
            "IsLocalFilterVariable",
            "LocalFilter",
            "LocalFilterVariable",
            
            "FtpConnection",
            "IsRemoteVariable", 
            "Remote", 
            "RemoteVariable", 
            "IsOldNameVariable",
            "OldName", 
            "OldNameVariable",
            
            "IsNewNameVariable",
            "NewName",
            "NewNameVariable",
            
            "OverwriteRemote",
            
            "ResultVariable",
            
            "IncludeSubfolders",
            
            "IsRemoteFilterVariable",
            "RemoteFilter",
            "RemoteFilterVariable"
            
        } )]
        internal class SftpNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            // The host that wraps the SftpTask; LoadProps and StoreProps read and write through
            // it, and Host exposes it.
            private TaskHost m_taskHost;
            private IDtsConnectionService m_connService;
            private IDtsVariableService m_varService;
            private string m_name;
            private string m_description;
            private string m_connection;
            // Backing store for Local, LocalVariable, OldName and OldNameVariable at once.
            private string m_local = string.Empty;
            // Backing store for Remote, RemoteVariable, NewName and NewNameVariable at once.
            private string m_remote = string.Empty;
            private string m_result = string.Empty;
            // Single filter text behind LocalFilter, RemoteFilter and both filter-variable
            // properties.
            private string m_filter = string.Empty;
            private bool m_stopOnFail;
            // Holds the display string from ActionTypesString, not the enum value; GetAction
            // converts it.
            private string m_action;
            // Also read and written through IsOldNameVariable.
            private bool m_isLocalVariable;
            // Also read and written through IsNewNameVariable.
            private bool m_isRemoteVariable;
            // Shared by OverwriteLocal and OverwriteRemote, and mapped to the task's
            // OverwriteExisting.
            private bool m_overwriteExisting;
            private bool m_includeSubfolders;
            // Shared by IsLocalFilterVariable and IsRemoteFilterVariable, and mapped to the task's
            // IsFilterVariable.
            private bool m_isFilterVariable;

            public SftpNode(TaskHost taskHost, object connections)
            {
                m_taskHost = taskHost;
                // A null argument casts to null and is caught by the next check. A non-null object
                // of another type throws InvalidCastException here.
                IDtsConnectionService css = (IDtsConnectionService)connections;
                if (css == null)
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
                m_connService = css;
                // The variable service comes from the task host's site. Both services must be
                // present or construction fails.
                m_varService = ((DtsContainer)taskHost).Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (m_varService == null)
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
            }

            ~SftpNode()
            {
                this.Dispose();
            }

            // The order matters because several setters clear other fields when they change.
            // Action is set first because its setter empties Local, Remote, IncludeSubfolders and
            // the filter. Each toggle is set before the value it guards, because IsLocalVariable
            // and IsRemoteVariable clear Local and Remote when they change.
            public void LoadProps()
            {
                this.Name = ((DtsContainer)m_taskHost).Name;
                this.Description = ((DtsContainer)m_taskHost).Description;
                SftpTask sftpTask = (SftpTask)m_taskHost.InnerObject;
                this.FtpConnection = sftpTask.FtpConnection;
                this.StopOnFailure = sftpTask.StopOnFailure;
                // The task's enum value indexes the display array. Example: an action stored as 1
                // shows the string at position 1, ActionReceiveFiles. A value outside 0–6 throws
                // IndexOutOfRangeException.
                this.Action = ActionTypesString[(int)sftpTask.Action];
                this.IsLocalVariable = sftpTask.IsLocalVariable;
                this.Local = sftpTask.Local;
                this.IsRemoteVariable = sftpTask.IsRemoteVariable;
                this.Remote = sftpTask.Remote;
                // Assigned to the field directly, not through a property.
                this.m_overwriteExisting = sftpTask.OverwriteExisting;
                this.ResultVariable = sftpTask.Result;
                this.IncludeSubfolders = sftpTask.IncludeSubfolders;
                // The filter toggle and text go straight to the fields, skipping the setters that
                // would clear the filter when the toggle changes.
                this.m_isFilterVariable = sftpTask.IsFilterVariable;
                this.m_filter = sftpTask.Filter;
            }

            // Reverse of LoadProps. Field order does not matter here because the task's setters
            // are written in turn, not the node's clearing setters.
            public void StoreProps()
            {
                ((DtsContainer)m_taskHost).Name = this.Name;
                ((DtsContainer)m_taskHost).Description = this.Description;
                SftpTask sftpTask = (SftpTask)m_taskHost.InnerObject;
                sftpTask.FtpConnection = this.FtpConnection;
                sftpTask.StopOnFailure = this.StopOnFailure;
                // Converts the selected display string back to the enum through its position in
                // ActionTypesString.
                sftpTask.Action = GetAction();
                sftpTask.IsLocalVariable = this.IsLocalVariable;
                sftpTask.Local = this.Local;
                sftpTask.IsRemoteVariable = this.IsRemoteVariable;
                sftpTask.Remote = this.Remote;
                sftpTask.OverwriteExisting = m_overwriteExisting;
                sftpTask.Result = ResultVariable;
                sftpTask.IncludeSubfolders = this.IncludeSubfolders;
                sftpTask.IsFilterVariable = this.m_isFilterVariable;
                sftpTask.Filter = this.m_filter;
            }

            // Looks up the current Action string by exact match. Example: Action equal to
            // ActionRemoveRemoteFiles is found at index 4 and returned as (ActionTypes)4; a string
            // that is not found returns (ActionTypes)(-1).
            public SftpTask.ActionTypes GetAction()
            {
                int index = Array.FindIndex<String>(ActionTypesString, item => item == Action);
                return (SftpTask.ActionTypes)index;
            }

            #region IDisposable Members

            public void Dispose()
            {
            }

            #endregion

            #region ICustomTypeDescriptor Members

            // Like the other descriptor methods except the property pair, this defers to
            // TypeDescriptor's default handling for this instance; passing true bypasses a custom
            // descriptor and so avoids calling back into this class.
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

            // Builds the grid's row list from scratch each time it is called. Toggles marked
            // RefreshProperties.All make the grid ask again, so flipping Action or a variable
            // toggle changes which rows appear. The standard descriptors are fetched first, then
            // the five common rows are added, then the action-specific rows.
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection collection = TypeDescriptor.GetProperties(this, attributes, true);

                /* Rebuild the collection of properties */
                PropertyDescriptorCollection stFinal;
                ArrayList array = new ArrayList();

                array.Add(collection.Find("Name", false));
                array.Add(collection.Find("Description", false));
                array.Add(collection.Find("StopOnFailure", false));
                array.Add(collection.Find("Action", false));
                array.Add(collection.Find("FtpConnection", false));
                
                // For each path or filter, exactly one of the literal or variable descriptor is
                // shown, chosen by its toggle; both read the same field.
                PropertyDescriptor pdLocal = this.IsLocalVariable ? collection.Find("LocalVariable", false) : collection.Find("Local", false);
                PropertyDescriptor pdRemote = this.IsRemoteVariable ? collection.Find("RemoteVariable", false) : collection.Find("Remote", false);
                PropertyDescriptor pdRemoteFilter = this.IsRemoteFilterVariable ? collection.Find("RemoteFilterVariable", false) : collection.Find("RemoteFilter", false);
                
                // An action value matching no case adds nothing more, leaving only the five common
                // rows.
                switch (this.GetAction())
                {

                    /* Send */
                    case (SftpTask.ActionTypes.SendFiles):
                        array.Add(collection.Find("IsLocalVariable", false));
                        array.Add(pdLocal);
                        array.Add(collection.Find("IsRemoteVariable", false));
                        array.Add(pdRemote);
                        array.Add(collection.Find("OverwriteRemote", false));

                        // Sending shows the local filter pair, while receive, delete and list show
                        // the remote pair. Both pairs edit the same m_filter.
                        PropertyDescriptor pdLocalFilter = this.IsLocalFilterVariable ? collection.Find("LocalFilterVariable", false) : collection.Find("LocalFilter", false);
                        array.Add(collection.Find("IsLocalFilterVariable", false));
                        array.Add(pdLocalFilter);
                        break;

                    /* Receive */
                    case (SftpTask.ActionTypes.ReceiveFiles):
                        array.Add(collection.Find("IsLocalVariable", false));
                        array.Add(pdLocal);
                        array.Add(collection.Find("IsRemoteVariable", false));
                        array.Add(pdRemote);
                        array.Add(collection.Find("OverwriteLocal", false));
                        array.Add(collection.Find("IncludeSubfolders", false));
                        array.Add(collection.Find("IsRemoteFilterVariable", false));
                        array.Add(pdRemoteFilter);
                        break;

                    /* MKDIR + RMDIR */
                    case (SftpTask.ActionTypes.CreateRemoteDirectory):
                    case (SftpTask.ActionTypes.RemoveRemoteDirectory):
                        array.Add(collection.Find("IsRemoteVariable", false));
                        array.Add(pdRemote);
                        break;

                    /* DEL */
                    case (SftpTask.ActionTypes.RemoveRemoteFiles):
                        array.Add(collection.Find("IsRemoteVariable", false));
                        array.Add(pdRemote);
                        array.Add(collection.Find("IncludeSubfolders", false));
                        array.Add(collection.Find("IsRemoteFilterVariable", false));
                        array.Add(pdRemoteFilter);
                        break;

                    /* REN */
                    case (SftpTask.ActionTypes.RenameRemoteFiles):
                        {
                            PropertyDescriptor pdOldName = this.IsOldNameVariable ? collection.Find("OldNameVariable", false) : collection.Find("OldName", false);
                            PropertyDescriptor pdNewName = this.IsNewNameVariable ? collection.Find("NewNameVariable", false) : collection.Find("NewName", false);

                            array.Add(collection.Find("IsOldNameVariable", false));
                            array.Add(pdOldName);
                            array.Add(collection.Find("IsNewNameVariable", false));
                            array.Add(pdNewName);
                            array.Add(collection.Find("OverwriteRemote", false));
                        }
                        break;

                    /* GET */
                    case (SftpTask.ActionTypes.ListRemoteFiles):
                        array.Add(collection.Find("ResultVariable", false));
                        array.Add(collection.Find("IsRemoteVariable", false));
                        array.Add(pdRemote);
                        array.Add(collection.Find("IncludeSubfolders", false));
                        array.Add(collection.Find("IsRemoteFilterVariable", false));
                        array.Add(pdRemoteFilter);
                        break;
                }
                
                // ToArray with an element type yields a typed PropertyDescriptor array that the
                // collection constructor accepts.
                PropertyDescriptor[] props = (PropertyDescriptor[])array.ToArray(typeof(PropertyDescriptor));
                stFinal = new PropertyDescriptorCollection(props);
                return stFinal;
            }

            // The parameterless overload passes an empty attribute list and goes through the same
            // action-based filtering.
            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[] { });
            }

            // Every descriptor reads and writes this node, including the alias properties.
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            #endregion

            #region Essential
            [LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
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

            #endregion

            #region Essential
            [LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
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

            #region Essential
            [LocalizablePropertyCategory(typeof(Res.Sftp), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "StopOnFailDescription")]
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

            #endregion

            #region Essential
            [LocalizablePropertyDescription(typeof(Res.Sftp), "ActionDescription")]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [List("GetActionTypes")]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategory(typeof(Res.Sftp), "SettingsCategory")]
            [TypeConverter(typeof(ListConverter))]
            public string Action
            {
                get
                {
                    return m_action;
                }
                // Setting the same string again does nothing. Picking a different action clears
                // Local, Remote, IncludeSubfolders and the filter so values entered for one action
                // do not carry over. The filter is cleared through its field, and the variable
                // toggles keep their state.
                set
                {
                    if (m_action != value)
                    {
                        m_action = value;
                        // Reset dependant variables.
                        Local = string.Empty;
                        Remote = string.Empty;
                        IncludeSubfolders = false;
                        m_filter = string.Empty;
                    }
                }
            }

            #endregion

            #region Essential
            [LocalizablePropertyDescription(typeof(Res.Sftp), "IsLocalDescription")]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategory(typeof(Res.Sftp), "LocalCategory")]
            [NonEssential]
            public bool IsLocalVariable
            {
                get
                {
                    return m_isLocalVariable;
                }
                // Changing the toggle clears Local, so a path typed as a literal is not read as a
                // variable name, or the reverse.
                set
                {
                    if (m_isLocalVariable != value)
                    {
                        m_isLocalVariable = value;
                        Local = string.Empty;
                    }
                }
            }

            #endregion

            #region Essential
            // Literal local path chosen from connections; the Connection attribute names
            // FileConnectionType, a property of this node.
            [LocalizablePropertyCategory(typeof(Res.Sftp), "LocalCategory")]
            [TypeConverter(typeof(ConnectionEditor))]
            [Connection("FileConnectionType")]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "LocalDescription")]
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

            #endregion

            #region Essential
            // Same field as Local, shown in place of it when IsLocalVariable is true.
            [LocalizablePropertyCategory(typeof(Res.Sftp), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "LocalVarDescription")]
            [global::WelreRio.SqlServer.SSIS.Attributes.Variable]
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

            #endregion

            #region Essential
            // Writing this also changes OverwriteRemote.
            [LocalizablePropertyDescription(typeof(Res.Sftp), "OverwriteLocalDescription")]
            [LocalizablePropertyCategory(typeof(Res.Sftp), "LocalCategory")]
            public bool OverwriteLocal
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

            #endregion

            #region Essential
            [LocalizablePropertyDescription(typeof(Res.Sftp), "IsFilterDescription")]
            [LocalizablePropertyCategory(typeof(Res.Sftp), "LocalCategory")]
            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsLocalFilterVariable
            {
                get
                {
                    return m_isFilterVariable;
                }
                // Clears the shared filter text when the toggle changes; this also changes
                // IsRemoteFilterVariable.
                set
                {
                    if (m_isFilterVariable != value)
                    {
                        m_isFilterVariable = value;
                        LocalFilter = string.Empty;
                    }
                }
            }

            #endregion

            #region Essential
            [LocalizablePropertyCategory(typeof(Res.Sftp), "LocalCategory")]
            [TextDialog("Enter filter expression")]
            [Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "FilterDescription")]
            public string LocalFilter
            {
                get
                {
                    return m_filter;
                }
                set
                {
                    m_filter = value;
                }
            }

            #endregion

            #region Essential
            // Shown instead of LocalFilter when the shared filter toggle is on, and stores the
            // variable name in the same field.
            [LocalizablePropertyCategory(typeof(Res.Sftp), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "FilterVarDescription")]
            [global::WelreRio.SqlServer.SSIS.Attributes.Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string LocalFilterVariable
            {
                get
                {
                    return this.LocalFilter;
                }
                set
                {
                    this.LocalFilter = value;
                }
            }

            #endregion

            #region Essential
            // Its Connection attribute names FtpConnectionType, which limits the connection kinds
            // offered.
            [LocalizablePropertyDescription(typeof(Res.Sftp), "ConnectionDescription")]
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
            [TypeConverter(typeof(ConnectionEditor))]
            [Connection("FtpConnectionType")]
            public string FtpConnection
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

            #endregion

            #region Essential
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "IsRemoteDescription")]
            [NonEssential]
            public bool IsRemoteVariable
            {
                get
                {
                    return m_isRemoteVariable;
                }
                set
                {
                    // Changing the toggle clears Remote for the same reason IsLocalVariable clears
                    // Local; through IsNewNameVariable this also applies to rename's new name.
                    if (m_isRemoteVariable != value)
                    {
                        m_isRemoteVariable = value;
                        Remote = string.Empty;
                    }
                }
            }

            #endregion

            #region Essential
            // Remote path field, with a browser that uses the connection named in FtpConnection.
            [LocalizablePropertyDescription(typeof(Res.Sftp), "RemoteDescription")]
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
            [FtpRemoteBrowserDialog("FtpConnection", false)]
            [Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor))]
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

            #endregion

            #region Essential
            // Same field as Remote, shown in its place when IsRemoteVariable is true.
            [LocalizablePropertyDescription(typeof(Res.Sftp), "RemoteVarDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [global::WelreRio.SqlServer.SSIS.Attributes.Variable]
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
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

            #endregion

            #region Essential
            // Writing this also changes OverwriteLocal.
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "OverwriteRemoteDescription")]
            public bool OverwriteRemote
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

            #endregion

            #region Essential
            // Rename's toggle for the old name; it reads and writes IsLocalVariable, so changing
            // it also clears Local.
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "IsOldNameDescription")]
            [NonEssential]
            public bool IsOldNameVariable
            {
                get
                {
                    return this.IsLocalVariable;
                }
                set
                {
                    this.IsLocalVariable = value;
                }
            }

            #endregion

            #region Essential
            // Old name for rename, stored in the Local field.
            [FtpRemoteBrowserDialog("FtpConnection", true)]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "RemoteDescription")]
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
            [Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor))]
            public string OldName
            {
                get
                {
                    return this.Local;
                }
                set
                {
                    this.Local = value;
                }
            }

            #endregion

            #region Essential
            // Variable form of the old name, also stored in Local.
            [LocalizablePropertyDescription(typeof(Res.Sftp), "RemoteVarDescription")]
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
            [global::WelreRio.SqlServer.SSIS.Attributes.Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string OldNameVariable
            {
                get
                {
                    return this.Local;
                }
                set
                {
                    this.Local = value;
                }
            }

            #endregion

            #region Essential
            // Rename's toggle for the new name; it reads and writes IsRemoteVariable, so changing
            // it also clears Remote.
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "IsNewNameDescription")]
            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsNewNameVariable
            {
                get
                {
                    return this.IsRemoteVariable;
                }
                set
                {
                    this.IsRemoteVariable = value;
                }
            }

            #endregion

            #region Essential
            // New name for rename, stored in the Remote field.
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
            [FtpRemoteBrowserDialog("FtpConnection", true)]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "RemoteDescription")]
            [Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor))]
            public string NewName
            {
                get
                {
                    return this.Remote;
                }
                set
                {
                    this.Remote = value;
                }
            }

            #endregion

            #region Essential
            // Variable form of the new name, also stored in Remote.
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "RemoteVarDescription")]
            [global::WelreRio.SqlServer.SSIS.Attributes.Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string NewNameVariable
            {
                get
                {
                    return this.Remote;
                }
                set
                {
                    this.Remote = value;
                }
            }

            #endregion

            #region Essential
            // Name of the variable that StoreProps writes to the task's Result; the grid shows it
            // only for the list action.
            [LocalizablePropertyCategory(typeof(Res.Sftp), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "ResultVariableDescription")]
            [global::WelreRio.SqlServer.SSIS.Attributes.Variable]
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

            #endregion

            #region Essential
            // Not cleared by the toggles, only by a change of Action.
            [LocalizablePropertyDescription(typeof(Res.Sftp), "IncludeSubfoldersDescription")]
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
            public bool IncludeSubfolders
            {
                get
                {
                    return m_includeSubfolders;
                }
                set
                {
                    m_includeSubfolders = value;
                }
            }

            #endregion

            #region Essential
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
            [RefreshProperties(RefreshProperties.All)]
            [NonEssential]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "IsFilterDescription")]
            public bool IsRemoteFilterVariable
            {
                get
                {
                    return m_isFilterVariable;
                }
                // Clears the shared filter text when the toggle changes; this also changes
                // IsLocalFilterVariable.
                set
                {
                    if (m_isFilterVariable != value)
                    {
                        m_isFilterVariable = value;
                        RemoteFilter = string.Empty;
                    }
                }
            }

            #endregion

            #region Essential
            [Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "FilterDescription")]
            [TextDialog("Enter filter expression")]
            public string RemoteFilter
            {
                get
                {
                    return m_filter;
                }
                set
                {
                    m_filter = value;
                }
            }

            #endregion

            #region Essential
            // Shown instead of RemoteFilter when the shared toggle is on; OnValidate does not
            // compile it.
            [LocalizablePropertyCategory(typeof(Res.Sftp), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.Sftp), "FilterVarDescription")]
            [global::WelreRio.SqlServer.SSIS.Attributes.Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string RemoteFilterVariable
            {
                get
                {
                    return this.RemoteFilter;
                }
                set
                {
                    this.RemoteFilter = value;
                }
            }

            #endregion
            #region Undocumented

            // Hidden from the grid; its name is the one given to the Connection attribute on
            // FtpConnection. Each read builds a new array.
            [Browsable(false)]
            public string[] FtpConnectionType
            {
                get
                {
                    return new string[]{"SSH", "FTPS"};
                }
            }

            // Hidden from the grid; its name is the one given to the Connection attribute on
            // Local.
            [Browsable(false)]
            public string[] FileConnectionType
            {
                get
                {
                    return new string[]{"FILE", "FLATFILE"};
                }
            }
        #endregion
		
            // Its name is the one given to the List attribute on Action. It returns the shared
            // static array itself, so a caller that changed an entry would also change what
            // GetAction and LoadProps see.
            public object[] GetActionTypes()
            {                
                return ActionTypesString ;
            }

            #region ISelectionNode Members
            /// <summary>
            /// Gets the task host.
            /// </summary>
            /// <value>The host of the selected task.</value>
            [Browsable(false)]
            public TaskHost Host
            {
                // Returns the host passed to the constructor.
                get
                {
                    return m_taskHost;
                }
            }
            #endregion
        }
    }
}
