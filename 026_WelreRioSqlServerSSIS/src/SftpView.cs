/*
 * Provides the property-grid page for editing an SFTP task inside the package designer.
 * OnInitialize wraps the task host in a nested SftpNode, which copies the task's settings into its
 * own fields (LoadProps). The grid edits those fields through the node's type descriptor, which
 * offers only the properties the chosen action needs. OnValidate checks the required ones, and
 * OnCommit writes them back to the task (StoreProps). The Action string maps to and from the
 * task's action enum by its position in a shared array of display names, and several grid
 * properties are aliases over one field.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS.Design;
using WelreRio.SqlServer.SSIS.Attributes;

using WelreRio.SqlServer.SSIS.Part;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContextAttribute("http://help.example/ssis/sftp-task")]
    internal class SftpView :  UserControl, IDisposable, IDTSTaskUIView
    {      
        /// <summary>
        /// Container for designer components; Dispose(bool) releases it only on an explicit
        /// dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private LocalizablePropertyGrid propertyGridGeneral;
        /// <summary>
        /// Created in OnInitialize and null until then, so OnCommit and OnValidate must not run
        /// before initialization.
        /// </summary>
        private SftpNode m_sftpNode;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.propertyGridGeneral = new LocalizablePropertyGrid();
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
            this.Controls.Add(this.propertyGridGeneral);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SftpView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Only builds the controls. The grid has no selected object until OnInitialize.
        /// </summary>
        internal SftpView()
        {
            InitializeComponent();
        }

        ~SftpView() { Dispose(); }

        /// <summary>
        /// Disposes the control, then the node if OnInitialize created one.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
            if (m_sftpNode != null)
                m_sftpNode.Dispose();
        }

        #region IDTSTaskUIView Members

        public virtual void OnCommit(object taskHost)
        {
            // Copies every edited value from the node into the task host and its SftpTask. Until
            // this runs, edits exist only in the node.
            m_sftpNode.StoreProps();
        }

        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            // An object that is not a TaskHost fails this cast with InvalidCastException before
            // the inner-object check is reached.
            TaskHost host = (TaskHost)taskHost;
            if (!(host.InnerObject is SftpTask))
                throw new ArgumentException(Res.Sftp.MustInitializeToTask, "taskHost");

            // The node takes the connection service from connections and the variable service from
            // the host's site, and throws if either is missing.
            m_sftpNode = new SftpNode(host, connections);
            // Loading happens before the node is handed to the grid, so the first display shows
            // the task's stored values rather than empty fields.
            m_sftpNode.LoadProps();

            propertyGridGeneral.LocalizableSelectedObject = m_sftpNode;
        }

        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// The connection is checked first, then the local and remote values against the action.
        /// The first rule that fails sets the reason, and the later rules are skipped.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            if (string.IsNullOrEmpty(m_sftpNode.FtpConnection))
            {
                bViewIsValid = false;
                reason = Res.Sftp.ConnectionInvalid;
                return;
            }

            SftpTask.ActionTypes action = m_sftpNode.GetAction();

            // Local is required for sending and receiving, and also for renaming, where it holds
            // the old name through the OldName alias.
            if (string.IsNullOrEmpty(m_sftpNode.Local))
            {
                if (action == SftpTask.ActionTypes.SendFiles ||
                    action == SftpTask.ActionTypes.ReceiveFiles ||
                    action == SftpTask.ActionTypes.RenameRemoteFiles)
                {
                    bViewIsValid = false;
                    // For a rename, the message speaks of the old name, because the user sees
                    // Local as OldName.
                    reason = action == SftpTask.ActionTypes.RenameRemoteFiles ? Res.Sftp.OldNameInvalid : Res.Sftp.LocalInvalid;
                    return;
                }
            }

            // GetRemoteFilesList is not in this list, so an empty Remote passes validation for it.
            // For a rename, Remote carries the new name.
            if (string.IsNullOrEmpty(m_sftpNode.Remote))
            {
                if (action == SftpTask.ActionTypes.SendFiles ||
                    action == SftpTask.ActionTypes.ReceiveFiles ||
                    action == SftpTask.ActionTypes.CreateRemoteDir ||
                    action == SftpTask.ActionTypes.RemoveRemoteDir ||
                    action == SftpTask.ActionTypes.RemoveRemoteFiles ||
                    action == SftpTask.ActionTypes.RenameRemoteFiles)
                {
                    bViewIsValid = false;
                    reason = action == SftpTask.ActionTypes.RenameRemoteFiles ? Res.Sftp.NewNameInvalid : Res.Sftp.RemoteInvalid;
                }
            }
        }

        #endregion

        /// <summary>
        /// Display names for the actions, indexed by the numeric value of SftpTask.ActionTypes.
        /// LoadProps reads entry (int)t.Action and GetAction casts an index back, so entry n must
        /// name enum value n; ActionReceiveFiles at index 1 maps to whichever member has value 1.
        /// Reordering this array or the enum swaps actions without any error. GetActionTypes also
        /// returns this array.
        /// </summary>
        static string[] ActionTypesString = new string[] {
                                        Res.Sftp.ActionSendFiles, 
                                        Res.Sftp.ActionReceiveFiles, 
                                        Res.Sftp.ActionCreateRemoteDir, 
                                        Res.Sftp.ActionRemoveRemoteDir, 
                                        Res.Sftp.ActionRemoveRemoteFiles, 
                                        Res.Sftp.ActionRenameRemoteFiles,
                                        Res.Sftp.ActionGetRemoteFilesList,
                                        };

        /// <summary>
        /// These names are plain strings matched to the properties below, as are the Find calls in
        /// GetProperties, so renaming a property means updating both.
        /// </summary>
        [SortPropertiesAttribute(new String[] {
            "Name",
            "Description",
            "StopOnFailure",
            "Action",

            "IsLocalVariable",
            "Local",
            "LocalVariable",
            "OverwriteLocal",

            "FtpConnection",
            "IsRemoteVariable",
            "Remote",
            "RemoteVariable",
            "OverwriteRemote",

            "IsOldNameVariable",
            "OldName",
            "OldNameVariable",
            "IsNewNameVariable",
            "NewName",
            "NewNameVariable",

            "ResultVariable"
        })]
        internal class SftpNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            #region Fields

            // The host whose Name and Description, and whose inner SftpTask, LoadProps reads and
            // StoreProps writes.
            private TaskHost m_taskHost;
            private IDtsConnectionService m_connService;
            private IDtsVariableService m_varService;

            //Editable properties
            private string m_name;
            private string m_description;
            private string m_connection;
            private bool m_stopOnFail;

            // Holds a display name from ActionTypesString, not the enum value; GetAction converts
            // it.
            private string m_action;

            private bool m_isLocalVariable;
            // Backs Local and LocalVariable directly, and OldName and OldNameVariable through
            // Local, so all four show one value. It starts as an empty string.
            private string m_local = "";

            private bool m_isRemoteVariable;
            // Backs Remote and RemoteVariable directly, and NewName and NewNameVariable through
            // Remote.
            private string m_remote = "";

            // Shared by OverwriteLocal and OverwriteRemote. GetProperties shows just one of them,
            // chosen by the action.
            private bool m_overwriteExisting;

            // Result variable name for GetRemoteFilesList, copied to and from the task's Result.
            private string m_result = "";

            #endregion

            // Requires an IDtsConnectionService passed as connections and a sited host that
            // supplies an IDtsVariableService. A missing service throws, and a connections object
            // of another type fails the cast with InvalidCastException.
            public SftpNode(TaskHost taskHost, object connections)
            {
                this.m_taskHost = taskHost;

                IDtsConnectionService cs = (IDtsConnectionService)connections;
                if (cs == null)
                    throw new System.ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));

                this.m_connService = cs;

                // taskHost.Site must be set, or this call fails before the null check.
                m_varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (m_varService == null)
                    throw new System.ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
            }

            ~SftpNode() { Dispose(); }

            // Copies the host and task values through the property setters, so the order of the
            // assignments matters. Action and the two Is*Variable flags are assigned before Local
            // and Remote, because their setters clear those values when they change. If Local were
            // set first, the change of Action from its initial null would wipe it.
            public void LoadProps()
            {
                Name = m_taskHost.Name;
                Description = m_taskHost.Description;

                SftpTask t = (SftpTask)m_taskHost.InnerObject;
                FtpConnection = t.FtpConnection;
                StopOnFailure = t.StopOnFailure;

                // (int)t.Action indexes the name array, so an action value outside 0..6 throws
                // IndexOutOfRangeException.
                Action = ActionTypesString[(int)t.Action];
                IsLocalVariable = t.IsLocalVariable;
                Local = t.Local;

                IsRemoteVariable = t.IsRemoteVariable;
                Remote = t.Remote;

                // Assigned to the field directly, because the grid shows this value as either
                // OverwriteLocal or OverwriteRemote.
                m_overwriteExisting = t.OverwriteExisting;

                ResultVariable = t.Result;
            }

            // Writes the node back in the same shape LoadProps read it, turning the Action name
            // back into the enum through GetAction.
            public void StoreProps()
            {
                m_taskHost.Name = Name;
                m_taskHost.Description = Description;

                SftpTask t = (SftpTask)m_taskHost.InnerObject;
                t.FtpConnection = FtpConnection;
                t.StopOnFailure = StopOnFailure;

                t.Action = GetAction();
                t.IsLocalVariable = IsLocalVariable;
                t.Local = Local;

                t.IsRemoteVariable = IsRemoteVariable;
                t.Remote = Remote;

                t.OverwriteExisting = m_overwriteExisting;

                t.Result = ResultVariable;
            }

            // Finds the position of the current Action name and casts it to the enum. For example,
            // ActionRemoveRemoteDir at index 3 yields the member whose value is 3. A null or
            // unknown name gives -1, which is cast as is.
            public SftpTask.ActionTypes GetAction()
            {
                int index = Array.FindIndex(ActionTypesString, (item)=> {return item==Action;});

                return (SftpTask.ActionTypes)index;
            }

            #region IDisposable Members

            public void Dispose()
            {
            }

            #endregion

            #region ICustomTypeDescriptor Members

            // These descriptor members pass noCustomTypeDesc as true, so TypeDescriptor reads this
            // type's metadata directly instead of calling back into them. Only GetProperties
            // changes the result.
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

            // Builds the list the property grid shows. It fetches the reflected descriptors with
            // the same attribute filter, then copies only those the current action uses, in a
            // fixed order. The Is*Variable flags choose which member of each aliased pair appears.
            // For example, SendFiles with IsRemoteVariable true yields Name, Description,
            // StopOnFailure, Action, FtpConnection, IsLocalVariable, Local, IsRemoteVariable,
            // RemoteVariable and OverwriteRemote.
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // Find is case-sensitive here (ignoreCase false) and returns null for a name that
                // is not present.
                PropertyDescriptorCollection baseProps = TypeDescriptor.GetProperties(this, attributes, true);
                ArrayList props = new ArrayList();
                //General
                props.Add(baseProps.Find("Name", false));
                props.Add(baseProps.Find("Description", false));
                props.Add(baseProps.Find("StopOnFailure", false));

                //Action
                props.Add(baseProps.Find("Action", false));

                //Source
                props.Add(baseProps.Find("FtpConnection", false));
                // Local and LocalVariable share m_local, so only the editor that matches
                // IsLocalVariable is offered.
                PropertyDescriptor localProp = IsLocalVariable ? baseProps.Find("LocalVariable", false) :  baseProps.Find("Local", false) ;
                PropertyDescriptor remoteProp = IsRemoteVariable ? baseProps.Find("RemoteVariable", false) : baseProps.Find("Remote", false);

                // An action that matches no case, such as -1 from an unknown name, leaves only the
                // general, Action and FtpConnection entries.
                switch (GetAction())
                {
                    case SftpTask.ActionTypes.SendFiles:
                        props.Add(baseProps.Find("IsLocalVariable", false));
                        props.Add(localProp);

                        props.Add(baseProps.Find("IsRemoteVariable", false));
                        props.Add(remoteProp);

                        // The shared overwrite flag appears as OverwriteRemote for SendFiles and
                        // as OverwriteLocal for ReceiveFiles.
                        props.Add(baseProps.Find("OverwriteRemote", false));
                        break;

                    case SftpTask.ActionTypes.ReceiveFiles:
                        props.Add(baseProps.Find("IsLocalVariable", false));
                        props.Add(localProp);

                        props.Add(baseProps.Find("IsRemoteVariable", false));
                        props.Add(remoteProp);

                        props.Add(baseProps.Find("OverwriteLocal", false));
                        break;

                    // These three actions need only a remote path or variable.
                    case SftpTask.ActionTypes.CreateRemoteDir:
                    case SftpTask.ActionTypes.RemoveRemoteDir:
                    case SftpTask.ActionTypes.RemoveRemoteFiles:
                        props.Add(baseProps.Find("IsRemoteVariable", false));
                        props.Add(remoteProp);
                        break;

                    // A rename shows the local and remote fields under their old- and new-name
                    // aliases. The alias flags read and write IsLocalVariable and
                    // IsRemoteVariable.
                    case SftpTask.ActionTypes.RenameRemoteFiles:
                        PropertyDescriptor oldNameProp = IsOldNameVariable ? baseProps.Find("OldNameVariable", false) : baseProps.Find("OldName", false);
                        PropertyDescriptor newNameProp = IsNewNameVariable ? baseProps.Find("NewNameVariable", false) : baseProps.Find("NewName", false);

                        props.Add(baseProps.Find("IsOldNameVariable", false));
                        props.Add(oldNameProp);

                        props.Add(baseProps.Find("IsNewNameVariable", false));
                        props.Add(newNameProp);
                        break;

                    // Adds the variable that receives the result; no local entry is shown.
                    case SftpTask.ActionTypes.GetRemoteFilesList:
                        props.Add(baseProps.Find("IsRemoteVariable", false));
                        props.Add(remoteProp);
                        props.Add(baseProps.Find("ResultVariable", false));
                        break;

                }

                // ToArray with the element type gives the typed array that the collection
                // constructor needs.
                PropertyDescriptor[] newProps = (PropertyDescriptor[])props.ToArray(typeof(PropertyDescriptor));
                return new PropertyDescriptorCollection(newProps);
            }

            // An empty filter runs the same action-based selection as the filtered overload.
            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[0]);
            }

            // Every descriptor reflects a property of this node, so the grid's edits land on the
            // node and reach the task only through StoreProps.
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            #endregion
            #region Component properties

            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common),"NameDescription")] 
            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
            public string Name
            {
                get { return m_name; }
                set { m_name = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common),"DescDescription")] 
            public string Description
            {
                get { return m_description; }
                set { m_description = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"StopOnFailDescription")]
            public bool StopOnFailure
            {
                get { return m_stopOnFail; }
                set { m_stopOnFail = value; }
            }

            // RefreshProperties.All makes the grid query GetProperties again after a change, so
            // the action-specific fields appear. The List attribute names GetActionTypes. A
            // different value empties Local and Remote, whose meaning depends on the action: a
            // local path for SendFiles, but the old name for a rename. Setting the same value
            // keeps them.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"ActionDescription")] 
            [WelreRio.SqlServer.SSIS.Attributes.List("GetActionTypes")]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            [RefreshProperties(RefreshProperties.All)]
            public string Action
            {
                get { return m_action; }
                set
                {
                    if (m_action != value)
                    {
                        m_action = value;
                        Local = "";
                        Remote = "";
                    }
                }
            }

            // Switching between a literal value and a variable clears Local, since both forms
            // share m_local; setting the same value keeps it. The refresh swaps the Local and
            // LocalVariable entries.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "LocalCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "IsLocalDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsLocalVariable
            {
                get { return m_isLocalVariable; }
                set
                {
                    if (m_isLocalVariable != value)
                    {
                        m_isLocalVariable = value;
                        Local = "";
                    }
                }
            }

            // The Connection attribute names FileConnectionType, the hidden property below.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"LocalCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"LocalDescription")] 
            [TypeConverter(typeof(ConnectionEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            public string Local
            {
                get { return m_local; }
                set { m_local = value; }
            }
            // Shares storage with Local; GetProperties shows this entry when IsLocalVariable is
            // true.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "LocalCategory")]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"LocalVarDescription")] 
            [WelreRio.SqlServer.SSIS.Attributes.Variable]
            public string LocalVariable
            {
                get { return m_local; }
                set { m_local = value; }
            }

            // Alias of OverwriteRemote; both read and write m_overwriteExisting.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"LocalCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"OverwriteLocalDescription")] 
            public bool OverwriteLocal
            {
                get { return m_overwriteExisting; }
                set { m_overwriteExisting = value; }
            }

            // Stored as given, and OnValidate rejects it when empty. The Connection attribute
            // names the hidden FtpConnectionType property.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"RemoteCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"ConnectionDescription")] 
            [TypeConverter(typeof(ConnectionEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.Connection("FtpConnectionType")]
            public string FtpConnection
            {
                get { return m_connection; }
                set { m_connection = value; }
            }
            // As with IsLocalVariable, a change clears Remote and makes the grid rebuild its
            // entries.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"RemoteCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"IsRemoteDescription")] 
            [RefreshProperties(RefreshProperties.All)]
            public bool IsRemoteVariable
            {
                get { return m_isRemoteVariable; }
                set
                {
                    if (m_isRemoteVariable != value)
                    {
                        m_isRemoteVariable = value;
                        Remote = "";
                    }
                }
            }

            // The browser attribute names FtpConnection and passes false, while OldName and
            // NewName pass true.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"RemoteCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"RemoteDescription")] 
            [Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.FtpRemoteBrowserDialog("FtpConnection", false)]
            public string Remote
            {
                get { return m_remote; }
                set { m_remote = value; }
            }

            // Shares storage with Remote; it is shown when IsRemoteVariable is true.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"RemoteCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"RemoteVarDescription")] 
            [TypeConverter(typeof(VariableEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.Variable]
            public string RemoteVariable
            {
                get { return m_remote; }
                set { m_remote = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"RemoteCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"OverwriteRemoteDescription")] 
            public bool OverwriteRemote
            {
                get { return m_overwriteExisting; }
                set { m_overwriteExisting = value; }
            }


            // Alias of IsLocalVariable used for renames, so a change here also clears OldName.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"RemoteCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"IsOldNameDescription")] 
            [RefreshProperties(RefreshProperties.All)]
            public bool IsOldNameVariable
            {
                get { return IsLocalVariable; }
                set { IsLocalVariable = value; }
            }
            // OldName is Local under another label, so LoadProps and StoreProps carry it as Local
            // and OnValidate checks it there.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"RemoteCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"RemoteDescription")] 
            [Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.FtpRemoteBrowserDialog("FtpConnection", true)]
            public string OldName
            {
                get { return Local; }
                set { Local = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"RemoteCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"RemoteVarDescription")] 
            [TypeConverter(typeof(VariableEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.Variable]
            public string OldNameVariable
            {
                get { return Local; }
                set { Local = value; }
            }

            // Alias of IsRemoteVariable, so a change clears NewName.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp), "RemoteCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp), "IsNewNameDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsNewNameVariable
            {
                get { return IsRemoteVariable; }
                set { IsRemoteVariable = value; }
            }

            // NewName is Remote under another label and is stored in m_remote.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"RemoteCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"RemoteDescription")] 
            [Editor(typeof(FtpBrowserEditor), typeof(UITypeEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.FtpRemoteBrowserDialog("FtpConnection", true)]
            public string NewName
            {
                get { return Remote; }
                set { Remote = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"RemoteCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"RemoteVarDescription")] 
            [TypeConverter(typeof(VariableEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.Variable]
            public string NewNameVariable
            {
                get { return Remote; }
                set { Remote = value; }
            }

            // Shown only for GetRemoteFilesList, but LoadProps and StoreProps copy it for every
            // action.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Sftp),"SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Sftp),"ResultVariableDescription")] 
            [TypeConverter(typeof(VariableEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.Variable]
            public string ResultVariable
            {
                get { return m_result; }
                set { m_result = value; }
            }
            #endregion

            #region Hidden properties

            // Hidden from the grid; this is the list named by the Connection attribute on
            // FtpConnection. A new array is built on each read.
            [Browsable(false)]
            public string[] FtpConnectionType { get { return new string[] { "SSH", "FTPS" }; } }
           // Hidden list named by the Connection attribute on Local.
           [Browsable(false)]
            public string[] FileConnectionType { get { return new string[] { "FILE", "FLATFILE" }; } }

            // Named by the List attribute on Action. It returns the shared static array itself,
            // not a copy.
            public object[] GetActionTypes() { return ActionTypesString; }

            // Exposes the task host without showing it in the grid.
            [Browsable(false)]
            public TaskHost Host { get { return m_taskHost; } }

            #endregion
        }
    }
}
