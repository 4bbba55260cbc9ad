/*
 * Provides the design-time editor for a file transfer task: a user control with one property grid
 * that edits a FileTransferNode, which stands in for the task's settings. OnInitialize wraps the
 * TaskHost in a node and copies the task's values into it with LoadProps. The grid then edits the
 * node, whose custom type descriptor decides which properties appear for the selected action.
 * OnValidate checks the node's values for that action, and OnCommit writes them back to the task
 * with StoreProps. Several grid properties share one backing field, so the grid can show one value
 * under different names per action while the task keeps a single value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;

using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// User control that the task UI host shows as one view; it holds the FileTransferNode built in
    /// OnInitialize and forwards commit and validate calls to it.
    /// </summary>
    [HelpContext("http://docs.example/ssis/file-transfer-task")]
    class FileTransferView : UserControl, IDisposable, IDTSTaskUIView
    {
        #region class FileInfo

        /// <summary>
        /// Implements IFileInfo with empty values (null names, zero size, tick-zero time, not a
        /// directory); OnValidate uses it as the expression context when checking a filter for
        /// every action except SendFiles.
        /// </summary>
        class FileInfo : IFileInfo
        {
            public FileInfo()
            {
            }

            #region IFileInfo Members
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
                get { return new DateTime(0); }
            }

            public bool IsDirectory
            {
                get { return false; }
            }
            #endregion
        }

        #endregion

        #region class FileTransferNode

        /// <summary>
        /// Editable model of the task shown in the property grid; the attribute lists every
        /// property name in display order, while GetProperties picks which of them are shown for
        /// the current action and flag settings.
        /// </summary>
        [SortProperties(new string[] 
        { 
            "Name",
            "Description", 
            "StopOnFailure",
            "Action",
            // local fields
            "IsLocalVariable",
            "Local",                    // editor depends on IsLocalVariable
            "LocalVariable",
            "OverwriteLocal",
            "IsLocalFilterVariable",
            "LocalFilter",              // editor depends on IsLocalFilterVariable
            "LocalFilterVariable",
            // remote fields
            "Connection",
            "IsRemoteVariable",
            "Remote",                   // editor depends on IsRemoteVariable
            "RemoteVariable",
            // rename fields
            "IsOldNameVariable",
            "OldName",                  // editor depends on IsOldNameVariable
            "OldNameVariable",          // property name have to be different in order this to work correct
            "IsNewNameVariable",
            "NewName",                  // editor depends on IsNewNameVariable
            "NewNameVariable",          // property name have to be different in order this to work correct
            // common remote fields
            "OverwriteRemote",
            // get remote list fields
            "ResultVariable",
            "IncludeSubfolders",
            "IsRemoteFilterVariable",
            "RemoteFilter",             // editor depends on IsRemoteFilterVariable
            "RemoteFilterVariable"
        })]
        internal class FileTransferNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            // The cast throws InvalidCastException if connections is some other type; a null
            // connections object passes the cast and is reported as ArgumentNullException, as is a
            // site with no variable service.
            public FileTransferNode(TaskHost taskHost, object connections)
            {
                m_taskHost = taskHost;

                IDtsConnectionService connSrv =
                        (IDtsConnectionService)connections;
                if (connSrv == null)
                {
                    throw new ArgumentNullException(string.Format(
                        Res.Common.CantAccess, "IDtsConnectionService"));
                }
                this.m_connService = connSrv;

                IServiceProvider serviceProvider = taskHost.Site;
                IDtsVariableService varService = serviceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (varService == null)
                {
                    throw new ArgumentNullException(string.Format(
                        Res.Common.CantAccess, "IDtsVariableService"));
                }
                this.m_varService = varService;
            }

            ~FileTransferNode()
            {
                Dispose();
            }

            // Copies the task's settings into the node; the action string is looked up by using
            // the enum value as an index into ActionTypesString, so the array order must match the
            // enum.
            public void LoadProps()
            {
                this.Name = m_taskHost.Name;
                this.Description = m_taskHost.Description;
                FileTransferTask ft = (FileTransferTask)(m_taskHost.InnerObject);
                // connection
                this.Connection = ft.Connection;
                // stop on fail
                this.StopOnFailure = ft.StopOnFailure;
                // action
                this.Action = ActionTypesString[(int)ft.Action];
                // local
                this.IsLocalVariable = ft.IsLocalVariable;
                // Local is set after Action and IsLocalVariable because both setters clear Local
                // whenever their value changes; setting it first would wipe the loaded path.
                this.Local = ft.Local;
                // remote
                this.IsRemoteVariable = ft.IsRemoteVariable;
                // Remote likewise comes after Action and IsRemoteVariable, whose setters clear it
                // on change.
                this.Remote = ft.Remote;
                // overwrite
                this.m_overwriteExisting = ft.OverwriteExisting;
                // get list
                this.ResultVariable = ft.Result;
                // Must follow the Action assignment, because changing Action resets
                // IncludeSubfolders to false.
                this.IncludeSubfolders = ft.IncludeSubfolders;
                // filter
                this.m_isFilterVariable = ft.IsFilterVariable;
                // Filter and its flag are written to the fields directly, bypassing the
                // IsLocalFilterVariable and IsRemoteFilterVariable setters, which would clear the
                // filter when the flag changes.
                this.m_filter = ft.Filter;
            }

            // Writes the node back to the task; the shared fields (overwrite flag, filter and
            // filter flag) each go to one task setting, whichever of their grid aliases was
            // edited.
            public void StoreProps()
            {
                m_taskHost.Name = this.Name;
                m_taskHost.Description = this.Description;
                FileTransferTask ft = (FileTransferTask)(m_taskHost.InnerObject);
                // connection
                ft.Connection = this.Connection;
                // stop on fail
                ft.StopOnFailure = this.StopOnFailure;
                // action
                ft.Action = this.GetAction();
                // local
                ft.IsLocalVariable = this.IsLocalVariable;
                // For RenameRemoteFiles this is the old name and Remote below is the new name,
                // since OldName and NewName alias Local and Remote.
                ft.Local = this.Local;
                // remote
                ft.IsRemoteVariable = this.IsRemoteVariable;
                ft.Remote = this.Remote;
                // overwrite
                ft.OverwriteExisting = this.m_overwriteExisting;
                // get list
                ft.Result = this.ResultVariable;
                ft.IncludeSubfolders = this.IncludeSubfolders;
                // filter
                ft.IsFilterVariable = this.m_isFilterVariable;
                ft.Filter = this.m_filter;
            }

            // Maps the displayed action string back to the enum by its position in
            // ActionTypesString; for example the string at index 1 gives (ActionTypes)1. If no
            // entry matches, FindIndex returns -1 and the result is the enum value -1.
            public FileTransferTask.ActionTypes GetAction()
            {
                int Index = Array.FindIndex<string>(ActionTypesString, delegate(string item)
                {
                    return item == this.Action;
                });
                return (FileTransferTask.ActionTypes)Index;
            }

            #region IDispose

            public void Dispose()
            {
            }
            #endregion

            #region ICustomTypeDescriptor Members

            // These descriptor members pass true for noCustomTypeDesc so TypeDescriptor reads the
            // class's own metadata instead of calling back into this ICustomTypeDescriptor, which
            // would recurse.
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

            // Builds the visible property list: five common properties first, then those the
            // current action uses, each value shown either as a literal or as a variable name
            // depending on its flag.
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
                ArrayList properties = new ArrayList();
                // common
                properties.Add(pdc.Find("Name", false));
                properties.Add(pdc.Find("Description", false));
                properties.Add(pdc.Find("StopOnFailure", false));
                properties.Add(pdc.Find("Action", false));
                properties.Add(pdc.Find("Connection", false));
                // local and remote props can be scalars or variables
                PropertyDescriptor pd_local = IsLocalVariable ? pdc.Find("LocalVariable", false) : pdc.Find("Local", false);
                PropertyDescriptor pd_remote = IsRemoteVariable ? pdc.Find("RemoteVariable", false) : pdc.Find("Remote", false);
                PropertyDescriptor pd_remote_filter = IsRemoteFilterVariable ? pdc.Find("RemoteFilterVariable", false) : pdc.Find("RemoteFilter", false);
                // sort props in task editor
                PropertyDescriptor pd_local_filter, pd_old_name, pd_new_name;
                // An action string that matches no entry gives an enum value no case handles, so
                // only the five common properties are shown.
                switch (GetAction())
                {
                    case FileTransferTask.ActionTypes.SendFiles:
                        // local
                        properties.Add(pdc.Find("IsLocalVariable", false));
                        properties.Add(pd_local);
                        // remote
                        properties.Add(pdc.Find("IsRemoteVariable", false));
                        properties.Add(pd_remote);
                        properties.Add(pdc.Find("OverwriteRemote", false));
                        // local filter
                        pd_local_filter = IsLocalFilterVariable ? pdc.Find("LocalFilterVariable", false) : pdc.Find("LocalFilter", false);
                        properties.Add(pdc.Find("IsLocalFilterVariable", false));
                        properties.Add(pd_local_filter);
                        break;
                    case FileTransferTask.ActionTypes.ReceiveFiles:
                        // local
                        properties.Add(pdc.Find("IsLocalVariable", false));
                        properties.Add(pd_local);
                        // remote
                        properties.Add(pdc.Find("IsRemoteVariable", false));
                        properties.Add(pd_remote);
                        properties.Add(pdc.Find("OverwriteLocal", false));
                        // remote filter
                        properties.Add(pdc.Find("IncludeSubfolders", false));
                        properties.Add(pdc.Find("IsRemoteFilterVariable", false));
                        properties.Add(pd_remote_filter);
                        break;
                    case FileTransferTask.ActionTypes.CreateRemoteDir:
                    case FileTransferTask.ActionTypes.RemoveRemoteDir:
                        // remote
                        properties.Add(pdc.Find("IsRemoteVariable", false));
                        properties.Add(pd_remote);
                        break;
                    case FileTransferTask.ActionTypes.RemoveRemoteFiles:
                        // remote
                        properties.Add(pdc.Find("IsRemoteVariable", false));
                        properties.Add(pd_remote);
                        // remote filter
                        properties.Add(pdc.Find("IncludeSubfolders", false));
                        properties.Add(pdc.Find("IsRemoteFilterVariable", false));
                        properties.Add(pd_remote_filter);
                        break;
                    // Renaming reuses the local and remote fields: the IsOldNameVariable and
                    // IsNewNameVariable flags are IsLocalVariable and IsRemoteVariable under other
                    // names.
                    case FileTransferTask.ActionTypes.RenameRemoteFiles:
                        // rename
                        pd_old_name = IsOldNameVariable ? pdc.Find("OldNameVariable", false) : pdc.Find("OldName", false);
                        pd_new_name = IsNewNameVariable ? pdc.Find("NewNameVariable", false) : pdc.Find("NewName", false);
                        properties.Add(pdc.Find("IsOldNameVariable", false));
                        properties.Add(pd_old_name);
                        properties.Add(pdc.Find("IsNewNameVariable", false));
                        properties.Add(pd_new_name);
                        // overwrite last step
                        properties.Add(pdc.Find("OverwriteRemote", false));
                        break;
                    // Listing shows ResultVariable first, before the remote path and filter.
                    case FileTransferTask.ActionTypes.GetRemoteFilesList:
                        properties.Add(pdc.Find("ResultVariable", false));
                        // remote
                        properties.Add(pdc.Find("IsRemoteVariable", false));
                        properties.Add(pd_remote);
                        // remote filter
                        properties.Add(pdc.Find("IncludeSubfolders", false));
                        properties.Add(pdc.Find("IsRemoteFilterVariable", false));
                        properties.Add(pd_remote_filter);
                        break;
                }

                // A typed array is needed because the PropertyDescriptorCollection constructor
                // takes PropertyDescriptor[], not an ArrayList.
                PropertyDescriptor[] results = (PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor));
                return new System.ComponentModel.PropertyDescriptorCollection(results);
            }

            public PropertyDescriptorCollection GetProperties()
            {
                // An empty attribute array applies no filter, so the grid gets the same
                // action-based list.
                return GetProperties(new Attribute[] { });
            }

            // Every descriptor in the list belongs to this node, so the node itself owns each
            // value.
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }
            #endregion

            #region ISelectionNode members

            // Copied from and to TaskHost.Name, not the inner task.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "NameDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
            public string Name
            {
                get { return m_name; }
                set { m_name = value; }
            }

            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DescDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
            public string Description
            {
                get { return m_description; }
                set { m_description = value; }
            }

            // Stored into the task's StopOnFailure by StoreProps.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "StopOnFailDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "SettingsCategory")]
            public bool StopOnFailure
            {
                get { return m_stopOnFail; }
                set { m_stopOnFail = value; }
            }
            #endregion

            // Holds the localized display string of the action; RefreshProperties.All makes the
            // grid re-read the property list after an edit, so GetProperties shows the set for the
            // new action.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "ActionDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "SettingsCategory")]
            [ListAttribute("GetActionTypes")]
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [RefreshProperties(RefreshProperties.All)]
            [TypeConverter(typeof(ListConverter))]
            public string Action
            {
                get { return m_action; }
                set 
                { 
                    // The reset runs only on a real change; re-selecting the same action keeps the
                    // entered values. Flags, overwrite and result variable are not reset.
                    if (m_action != value)
                    {
                        m_action = value;
                        // reset fields
                        Local = string.Empty;
                        Remote = string.Empty;
                        IncludeSubfolders = false;
                        m_filter = string.Empty;
                    }
                }
            }

            // Toggling between a literal path and a variable clears Local; RefreshProperties.All
            // makes the grid swap Local for LocalVariable.
            [NonEssential]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "IsLocalDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "LocalCategory")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsLocalVariable
            {
                get { return m_isLocalVariable; }
                set
                {
                    if (m_isLocalVariable != value)
                    {
                        m_isLocalVariable = value;
                        // reset fields
                        Local = string.Empty;
                    }
                }
            }

            // The Connection attribute names FileConnectionType, the property that lists the
            // connection types accepted here.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "LocalDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "LocalCategory")]
            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string Local
            {
                get { return m_local; }
                set { m_local = value; }
            }

            // Same field as Local, shown instead of it when IsLocalVariable is true.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "LocalVarDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "LocalCategory")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string LocalVariable
            {
                get { return m_local; }
                set { m_local = value; }
            }

            // Shares m_overwriteExisting with OverwriteRemote; ReceiveFiles shows this one,
            // SendFiles and RenameRemoteFiles the other, and the task stores one flag.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "OverwriteLocalDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "LocalCategory")]
            public bool OverwriteLocal
            {
                get { return m_overwriteExisting; }
                set { m_overwriteExisting = value; }
            }

            // Shares m_isFilterVariable with IsRemoteFilterVariable, so clearing LocalFilter here
            // also clears RemoteFilter.
            [NonEssential]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "IsFilterDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "LocalCategory")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsLocalFilterVariable
            {
                get { return m_isFilterVariable; }
                set
                {
                    if (m_isFilterVariable != value)
                    {
                        m_isFilterVariable = value;
                        // reset fields
                        LocalFilter = string.Empty;
                    }
                }
            }

            // Same field as RemoteFilter; the task keeps a single filter whatever the action.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "FilterDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "LocalCategory")]
            [Editor(typeof(TextDialogEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TextDialog("Enter filter expression")]
            public string LocalFilter
            {
                get { return m_filter; }
                set { m_filter = value; }
            }

            // Variable form of the filter, routed through LocalFilter to the same field.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "FilterVarDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "LocalCategory")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string LocalFilterVariable
            {
                get { return LocalFilter; }
                set { LocalFilter = value; }
            }

            // The Connection attribute names ConnectionType, which supplies the supported
            // connection types for this field.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "ConnectionDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            [Connection("ConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string Connection
            {
                get { return m_connection; }
                set { m_connection = value; }
            }

            // Toggling clears Remote, and the grid re-reads properties to swap Remote and
            // RemoteVariable.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "IsRemoteDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsRemoteVariable
            {
                get { return m_isRemoteVariable; }
                set
                {
                    if (m_isRemoteVariable != value)
                    {
                        m_isRemoteVariable = value;
                        // reset fields
                        Remote = string.Empty;
                    }
                }
            }

            // The browser dialog attribute names the Connection property; the editor uses it to
            // browse the remote side.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "RemoteDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            [FtpRemoteBrowserDialog("Connection", false)]
            [Editor(typeof(FtpBrowserEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public string Remote
            {
                get { return m_remote; }
                set { m_remote = value; }
            }

            // Same field as Remote, shown when IsRemoteVariable is true.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "RemoteVarDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string RemoteVariable
            {
                get { return m_remote; }
                set { m_remote = value; }
            }

            // Same field as OverwriteLocal.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "OverwriteRemoteDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            public bool OverwriteRemote
            {
                get { return m_overwriteExisting; }
                set { m_overwriteExisting = value; }
            }

            // Alias of IsLocalVariable, so toggling it clears Local, which is the old name.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "IsOldNameDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsOldNameVariable
            {
                get { return IsLocalVariable; }
                set { IsLocalVariable = value; }
            }

            // Alias of Local; StoreProps saves the old name into the task's Local setting.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "RemoteDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            [FtpRemoteBrowserDialog("Connection", true)]
            [Editor(typeof(FtpBrowserEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public string OldName
            {
                get { return Local; }
                set { Local = value; }
            }

            // Variable form of the old name, also stored in Local.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "RemoteVarDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string OldNameVariable
            {
                get { return Local; }
                set { Local = value; }
            }

            // Alias of IsRemoteVariable, so toggling it clears Remote, which is the new name.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "IsNewNameDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsNewNameVariable
            {
                get { return IsRemoteVariable; }
                set { IsRemoteVariable = value; }
            }

            // Alias of Remote; the task keeps the new name in its Remote setting.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "RemoteDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            [FtpRemoteBrowserDialog("Connection", true)]
            [Editor(typeof(FtpBrowserEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public string NewName
            {
                get { return Remote; }
                set { Remote = value; }
            }

            // Variable form of the new name, also stored in Remote.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "RemoteVarDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string NewNameVariable
            {
                get { return Remote; }
                set { Remote = value; }
            }

            // Stored in the task's Result setting; only GetRemoteFilesList shows it.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "ResultVariableDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "SettingsCategory")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string ResultVariable
            {
                get { return m_result; }
                set { m_result = value; }
            }

            // Shown for ReceiveFiles, RemoveRemoteFiles and GetRemoteFilesList, and reset to false
            // whenever Action changes.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "IncludeSubfoldersDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            public bool IncludeSubfolders
            {
                get { return m_includeSubfolders; }
                set { m_includeSubfolders = value; }
            }

            // Same flag as IsLocalFilterVariable; OnValidate reads this name to decide whether to
            // compile the filter.
            [NonEssential]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "IsFilterDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsRemoteFilterVariable
            {
                get { return m_isFilterVariable; }
                set
                {
                    if (m_isFilterVariable != value)
                    {
                        m_isFilterVariable = value;
                        // reset fields
                        RemoteFilter = string.Empty;
                    }
                }
            }

            // Same field as LocalFilter; OnValidate compiles it as a boolean expression when it is
            // a literal.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "FilterDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            [Editor(typeof(TextDialogEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TextDialog("Enter filter expression")]
            public string RemoteFilter
            {
                get { return m_filter; }
                set { m_filter = value; }
            }

            // Variable form of the filter; a variable name is not compiled by OnValidate.
            [LocalizablePropertyDescriptionAttribute(typeof(Res.FileTransfer), "FilterVarDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.FileTransfer), "RemoteCategory")]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string RemoteFilterVariable
            {
                get { return RemoteFilter; }
                set { RemoteFilter = value; }
            }

            // Hidden from the grid; named by the Connection attribute on Connection.
            [Browsable(false)]
            public string[] ConnectionType
            {
                get { return FileTransferTask.Consts.SupportedConnections; }
            }

            // Hidden list naming the file connection types allowed for Local; a new array is built
            // on each read.
            [Browsable(false)]
            public string[] FileConnectionType
            {
                get { return new string[] { "FILE", "FLATFILE" }; }
            }

            // Named by the ListAttribute on Action; the list order is the order GetAction relies
            // on.
            public object[] GetActionTypes()
            {
                return ActionTypesString;
            }
            
            // Hidden from the grid; gives editors access to the task host.
            [Browsable(false)]
            public TaskHost Host
            {
                get { return m_taskHost; }
            }

            // Set once in the constructor; LoadProps and StoreProps cast its InnerObject to
            // FileTransferTask.
            private TaskHost m_taskHost;
            private IDtsConnectionService m_connService;
            private IDtsVariableService m_varService;

            // Entry properies
            private string m_name;
            // Names and descriptions start null until LoadProps runs.
            private string m_description;
            // Backs Local, LocalVariable, OldName and OldNameVariable.
            private string m_local = string.Empty;
            // Backs Remote, RemoteVariable, NewName and NewNameVariable.
            private string m_remote = string.Empty;
            private string m_connection;
            private string m_result = string.Empty;
            // Backs all four filter properties, local and remote, literal and variable.
            private string m_filter = string.Empty;
            private bool m_stopOnFail;
            // Display string, not the enum; GetAction converts it when needed.
            private string m_action;
            private bool m_isLocalVariable;
            private bool m_isRemoteVariable;
            // Backs both OverwriteLocal and OverwriteRemote.
            private bool m_overwriteExisting;
            private bool m_includeSubfolders;
            // Backs both IsLocalFilterVariable and IsRemoteFilterVariable.
            private bool m_isFilterVariable;
        }

        #endregion

        /// <summary>
        /// Localized action names indexed by the ActionTypes enum value; LoadProps indexes into it
        /// and GetAction searches it, so entries must stay in enum order.
        /// </summary>
        private static string[] ActionTypesString = new string[] {
            Res.FileTransfer.ActionSendFiles,
            Res.FileTransfer.ActionReceiveFiles,
            Res.FileTransfer.ActionCreateRemoteDir,
            Res.FileTransfer.ActionRemoveRemoteDir,
            Res.FileTransfer.ActionRemoveRemoteFiles,
            Res.FileTransfer.ActionRenameRemoteFiles,
            Res.FileTransfer.ActionGetRemoteFilesList
        };

        /// <summary>
        /// Builds the grid only; the node is created later in OnInitialize.
        /// </summary>
        internal FileTransferView()
        {
            InitializeComponent();
        }

        ~FileTransferView()
        {
            Dispose();
        }

        #region Interface IDisposable
        /// <summary>
        /// Runs the control's own Dispose, then the node's.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
            m_ftNode.Dispose();
        }
        #endregion

        #region Interface IDTSTaskUIView
        /// <summary>
        /// called by the host asking to save all the changes in the ui.
        /// </summary>
        /// <param name="taskHost"></param>
        public virtual void OnCommit(object taskHost)
        {
            // The taskHost argument is not used; the node writes to the host it was given in
            // OnInitialize.
            m_ftNode.StoreProps();
        }

        /// <summary>
        /// called by the host to give us the opportunity to 
        /// initialize ourselves.  It gives us a reference to the
        /// treenode, the taskhost and the connection collection.
        /// </summary>
        /// <param name="treeHost"></param>
        /// <param name="viewNode"></param>
        /// <param name="taskHost"></param>
        /// <param name="connections"></param>
        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            // Rejects a null host before the cast below, which would otherwise fail less clearly.
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }
            TaskHost th = (TaskHost)taskHost;
            // The host must wrap a FileTransferTask, because LoadProps and StoreProps cast
            // InnerObject to it.
            if (th.InnerObject is FileTransferTask == false)
            {
                throw new ArgumentException(Res.FileTransfer.MustInitializeToTask, "taskHost");
            }
            // The node constructor throws if the connection or variable service is unavailable.
            m_ftNode = new FileTransferNode(th, connections);
            // Props are loaded before the node is handed to the grid, so the grid first shows the
            // task's values.
            m_ftNode.LoadProps();
            this.propertyGridGeneral.LocalizableSelectedObject = m_ftNode;
        }

        /// <summary>
        /// called by the host when our task loses the selection.
        /// </summary>
        /// <param name="bCanLeaveView"></param>
        /// <param name="reason"></param>
        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        /// <summary>
        /// called by the host when they want us to be the active task.
        /// </summary>
        public void OnSelection()
        {
        }

        /// <summary>
        /// called by the host when they want us to validate our current property
        /// values.  We get the validity flag back by reference, and the reason
        /// for the failure.
        /// </summary>
        /// <param name="bViewIsValid"></param>
        /// <param name="reason"></param>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            // A connection is required for every action and is checked first.
            if (String.IsNullOrEmpty(m_ftNode.Connection))
            {
                bViewIsValid = false;
                reason = Res.Common.InvalidConnection;
                return;
            }
            // Later checks depend on the action; for example RenameRemoteFiles with an empty Local
            // fails with OldNameInvalid, while GetRemoteFilesList never needs Local.
            FileTransferTask.ActionTypes paction = m_ftNode.GetAction();
            // Local is required for SendFiles, ReceiveFiles and RenameRemoteFiles, where it holds
            // the old name.
            if (String.IsNullOrEmpty(m_ftNode.Local))
            {
                if (paction == FileTransferTask.ActionTypes.SendFiles ||
                    paction == FileTransferTask.ActionTypes.ReceiveFiles ||
                    paction == FileTransferTask.ActionTypes.RenameRemoteFiles)
                {
                    bViewIsValid = false;
                    reason = (paction == FileTransferTask.ActionTypes.RenameRemoteFiles) ? Res.FileTransfer.OldNameInvalid : Res.FileTransfer.LocalInvalid;
                    return;
                }
            }
            // Remote is required for every action except SendFiles and GetRemoteFilesList; for
            // renames it is the new name.
            if (String.IsNullOrEmpty(m_ftNode.Remote))
            {
                if (paction == FileTransferTask.ActionTypes.ReceiveFiles ||
                    paction == FileTransferTask.ActionTypes.CreateRemoteDir ||
                    paction == FileTransferTask.ActionTypes.RemoveRemoteFiles ||
                    paction == FileTransferTask.ActionTypes.RemoveRemoteDir ||
                    paction == FileTransferTask.ActionTypes.RenameRemoteFiles)
                {
                    bViewIsValid = false;
                    reason = (paction == FileTransferTask.ActionTypes.RenameRemoteFiles) ? Res.FileTransfer.NewNameInvalid : Res.FileTransfer.RemoteInvalid;
                    return;
                }
            }
            // Because the filter field is shared, this checks the local filter for SendFiles too;
            // variable names are skipped.
            if (!m_ftNode.IsRemoteFilterVariable && !String.IsNullOrEmpty(m_ftNode.RemoteFilter))
            {
                try
                {
                    // early filter check
                    Ciloci.Flee.ExpressionContext context = null;
                    // SendFiles filters local files, so a System.IO.FileInfo builds the context;
                    // other actions use the nested FileInfo.
                    if (paction == FileTransferTask.ActionTypes.SendFiles)
                    {
                        context = Utils.GetFLEEContext(new System.IO.FileInfo("."));    // fake file info
                    }
                    else
                    {
                        context = Utils.GetFLEEContext(new FileInfo());
                    }
                    // Compiling as a boolean checks syntax and types against the context's members
                    // without evaluating it on any file.
                    context.CompileGeneric<bool>(m_ftNode.RemoteFilter);                // compile filter expression
                }
                catch (System.Exception ex)
                {
                    // The compiler's error message becomes the reason the host shows.
                    bViewIsValid = false;
                    reason = ex.Message;
                    return;
                }
            }
        }
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Standard pattern: managed components are released only when called from Dispose, not
            // from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.propertyGridGeneral = new WelreRio.SqlServer.SSIS.BasePropertyGrid();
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
            // FileTransferView
            // 
            this.Controls.Add(this.propertyGridGeneral);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "FileTransferView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The grid that shows and edits m_ftNode.
        /// </summary>
        private BasePropertyGrid propertyGridGeneral;

        #endregion

        /// <summary>
        /// Null until OnInitialize runs; OnCommit, OnValidate and the explicit Dispose all use it.
        /// </summary>
        private FileTransferNode m_ftNode;

        /// <summary>
        /// Container released in Dispose(bool).
        /// </summary>
        private System.ComponentModel.IContainer components;
    }
}
