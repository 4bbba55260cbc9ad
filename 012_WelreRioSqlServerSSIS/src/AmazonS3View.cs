/*
 * Provides the property-grid page that edits an S3 task inside the SSIS task editor dialog.
 * AmazonS3View implements IDTSTaskUIView: OnInitialize wraps the TaskHost in an AmazonS3Node,
 * copies the task's settings into it with LoadProps and binds the node to the grid. OnValidate
 * checks the node's values for the chosen action, and OnCommit writes them back with StoreProps.
 * The node is a custom type descriptor whose GetProperties shows only the rows that matter for the
 * current action, each in either its literal or its variable form. Several properties share
 * backing fields, and changing Action or a variable switch clears dependent values, so the order
 * in which setters run matters.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime.VSAHosting;
using Microsoft.SqlServer.VSA;
using System.More;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.vendor.example/ssis/amazon-s3-task")]
	internal class AmazonS3View : System.Windows.Forms.UserControl, IDisposable, IDTSTaskUIView
	{
        /// <summary>
        /// Fills the whole control; it shows the AmazonS3Node as its selected object and raises
        /// PropertyValueChanged to the handler below.
        /// </summary>
        private BasePropertyGrid propertyGridGeneral;
        /// <summary>
        /// Display strings for the actions, indexed by action value: LoadProps reads entry
        /// (int)task.Action and GetAction turns a matched string's position back into the enum, so
        /// position i must stand for the ActionTypes value i.
        /// </summary>
        private static string[] ActionTypesString = new string[] { 
                        Res.AmazonS3.ActionSendFile, 
                        Res.AmazonS3.ActionReceiveFile, 
                        Res.AmazonS3.ActionRemoveRemoteFile, 
                        Res.AmazonS3.ActionGetRemoteFilesList,
                        Res.AmazonS3.ActionRenameRemoteFiles,
                        Res.AmazonS3.ActionCreateRemoteDir,
                        Res.AmazonS3.ActionRemoveRemoteDir};

        /******************************************************************************************/

        [SortProperties(new string[] 
            {
            "Name", 
            "Description", 
            "Action", 
            "IsLocalVariable", 
            "Local", 
            "LocalVariable", 
            "ContentType",
            "AccessPolicy",
            "IsLocalFilterVariable",
            "LocalFilter",
            "LocalFilterVariable",
            "AmazonS3Connection",
            "IsRemoteVariable", 
            "Remote", 
            "RemoteVariable", 
            "ResultVariable",
            "IsOldNameVariable", 
            "OldName", 
            "OldNameVariable", 
            "IsNewNameVariable", 
            "NewName", 
            "NewNameVariable",
            "IsRemoteFilterVariable",
            "RemoteFilter",
            "RemoteFilterVariable"
            })]		
        internal class AmazonS3Node : IDisposable, ICustomTypeDescriptor,  ISelectionNode
		{
            // Host of the task being edited; InnerObject is cast to AmazonS3Task on every load and
            // store.
            private TaskHost m_taskHost;
            // Used by the Local setter to look up the chosen file connection manager by name.
            private IDtsConnectionService m_connService;
            private IDtsVariableService m_varService;

            private string m_name;
            private string m_description;

            // Backing store shared by Local, LocalVariable, OldName and OldNameVariable, so it
            // holds either a connection name or a variable name depending on IsLocalVariable.
            private string m_local = string.Empty;

            // Name of the connection manager chosen for the S3 side.
            private string m_connection;

            // Holds one of the ActionTypesString entries, not the enum value.
            private string m_action;

            private string m_contentType = string.Empty;

            private string m_accessPolicy = string.Empty;

            // Backing store shared by Remote, RemoteVariable, NewName and NewNameVariable.
            private string m_remote = string.Empty;
            private string m_result = string.Empty;

            // Also exposed as IsOldNameVariable for the rename action.
            private bool m_isLocalVariable;
            // Also exposed as IsNewNameVariable for the rename action.
            private bool m_isRemoteVariable;
            // One switch behind both IsLocalFilterVariable and IsRemoteFilterVariable, so only one
            // filter mode exists at a time.
            private bool m_isFilterVariable;

            // Filter text or filter variable name, shared by all four filter properties.
            private string m_filter = string.Empty;

            // Needs both services before any property can be used: the connection service for the
            // Local setter and the variable service fetched from the host's site.
            public AmazonS3Node(TaskHost taskHost, object connections)
            {
                m_taskHost = taskHost;

                // A null connections argument casts to null and is caught by the check below; an
                // object of another type throws InvalidCastException here instead.
                IDtsConnectionService connSvc = (IDtsConnectionService)connections;
                if (null == connSvc)
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
                m_connService = connSvc;

                m_varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (null == m_varService)
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
            }

            // Calls the node's Dispose, which does nothing.
            ~AmazonS3Node()
            {
                Dispose();
            }

            // Copies the task's settings into the node; must run before the node is given to the
            // grid, since every action-dependent decision reads these values.
            public void LoadProps()
            {
                Name = m_taskHost.Name;
                Description = m_taskHost.Description;

                AmazonS3Task task = (AmazonS3Task)m_taskHost.InnerObject;

                // Action is set first because its setter clears Local, Remote and the filter;
                // setting it later would wipe the values loaded below.
                Action = ActionTypesString[(int)task.Action];

                IsLocalVariable = task.IsLocalVariable;
                // Goes through the Local setter, which may replace ContentType with a type guessed
                // from the file's extension when IsLocalVariable is false.
                Local = task.Local;

                // Set after Local so the stored content type wins over the guessed one.
                ContentType = task.ContentType;
                // Maps the enum value to its display string by position in AmazonS3Task.ACL, the
                // reverse of GetAccessPolicy.
                AccessPolicy = AmazonS3Task.ACL[(int)task.AccessPolicy];

                AmazonS3Connection = task.AmazonS3Connection;

                IsRemoteVariable = task.IsRemoteVariable;
                Remote = task.Remote;

                ResultVariable = task.Result;

                // Assigned to the fields directly, because the IsLocalFilterVariable setter would
                // clear the filter just loaded.
                m_isFilterVariable = task.IsFilterVariable;
                m_filter = task.Filter;
            }

            // Writes the node back into the task and host; called from OnCommit after the dialog
            // accepts the edits.
            public void StoreProps()
            {
                m_taskHost.Name = Name;
                m_taskHost.Description = Description;

                AmazonS3Task task = (AmazonS3Task)m_taskHost.InnerObject;
                // Converts the displayed action string back to its enum value by position.
                task.Action = GetAction();

                task.IsLocalVariable = IsLocalVariable;
                task.Local = Local;

                task.ContentType = ContentType;
                task.AccessPolicy = GetAccessPolicy();

                task.AmazonS3Connection = AmazonS3Connection;

                task.IsRemoteVariable = IsRemoteVariable;
                task.Remote = Remote;

                task.Result = ResultVariable;

                // Fields are written directly, mirroring LoadProps.
                task.IsFilterVariable = m_isFilterVariable;
                task.Filter = m_filter;

                // With a literal remote path the task's Bucket is reset to empty; with a variable
                // it is left as is.
                if (!task.IsRemoteVariable)
                    task.Bucket = string.Empty;
            }

            // Finds the position of Action in ActionTypesString and casts it to the enum; for
            // example the third entry, Res.AmazonS3.ActionRemoveRemoteFile, gives value 2. A
            // string that matches no entry gives -1, which selects the default branch in
            // GetProperties and passes none of the action checks in OnValidate.
            public AmazonS3Task.ActionTypes GetAction()
            {
                int index = Array.FindIndex<string>(ActionTypesString, delegate(string item)
                {
                    return item == this.Action;
                });

                return (AmazonS3Task.ActionTypes)index;
            }

            // Same lookup against AmazonS3Task.ACL; an unmatched AccessPolicy string yields -1
            // cast to ACLTypes.
            public AmazonS3Task.ACLTypes GetAccessPolicy()
            {
                int index = Array.FindIndex<string>(AmazonS3Task.ACL, delegate(string item)
                {
                    return item == this.AccessPolicy;
                });

                return (AmazonS3Task.ACLTypes)index;
            }

            #region Localizable Properties

            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
            public string Name { get { return m_name; } set { m_name = value; } }

            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
            public string Description { get { return m_description; } set { m_description = value; } }

            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "ActionDescription")]
            [List("GetActionTypes")]
            [TypeConverter(typeof(ListConverter))]
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [RefreshProperties(RefreshProperties.All)]
            public string Action
            {
                get { return m_action; }
                set 
                {
                    if (m_action != value)
                    {
                        m_action = value;
                        Remote = string.Empty;
                        Local = string.Empty;
                        m_filter = string.Empty;
                    }
                }
            }

            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "IsLocalDescription")]
            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsLocalVariable 
            { 
                get { return m_isLocalVariable; }
                set
                {
                    if (m_isLocalVariable != value)
                    {
                        m_isLocalVariable = value;
                        Local = string.Empty;
                    }
                }
            }

            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "LocalDescription")]
            [TypeConverter(typeof(ConnectionEditor))]
            [Connection("FileConnectionType")]
            [RefreshProperties(RefreshProperties.All)]
            public string Local
            {
                get { return m_local; }
                set
                {
                    if (m_local != value)
                    {
                        m_local = value;

                        // Only literal connection names are looked up; variable names and empty
                        // values leave ContentType untouched.
                        if (!IsLocalVariable && !string.IsNullOrEmpty(Local))
                        {
                            Connections cons = m_connService.GetConnections();

                            string fileName = string.Empty;
                            // If the named connection is not in the package, fileName stays empty,
                            // its extension is empty, and ContentType is set to whatever
                            // Utils.GetMediaType returns for an empty extension.
                            if (cons.Contains(Local))
                            {
                                ConnectionManager cm = cons[Local];
                                // The connection string of a file connection manager is taken as a
                                // path; for example a path ending in data.csv gives the extension
                                // .csv.
                                fileName = System.IO.Path.GetFileName(cm.ConnectionString);
                            }

                            // set media type
                            ContentType = Utils.GetMediaType(System.IO.Path.GetExtension(fileName));
                        }
                    }
                }
            }

            // Writes the same field as Local but bypasses its setter, so choosing a variable never
            // changes ContentType.
            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "LocalVarDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [Variable]
            public string LocalVariable { get { return m_local; } set { m_local = value; } }

            // Offers the list from GetContentTypes, whose first entry lets the user type a value
            // through the PropertyValueChanged handler.
            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "ContentTypeDescription")]
            [List("GetContentTypes")]
            [TypeConverter(typeof(ListConverter))]
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public string ContentType { get { return m_contentType; } set { m_contentType = value; } }

            // Offers the AmazonS3Task.ACL strings; GetAccessPolicy converts the choice back to the
            // enum.
            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "AccessPolicyDescription")]
            [List("GetACLTypes")]
            [TypeConverter(typeof(ListConverter))]
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public string AccessPolicy { get { return m_accessPolicy; } set { m_accessPolicy = value; } }

            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "IsFilterDescription")]
            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsLocalFilterVariable
            {
                get { return m_isFilterVariable; }
                set 
                {
                    if (m_isFilterVariable != value)
                    {
                        m_isFilterVariable = value;
                        LocalFilter = string.Empty;
                    }
                }
            }

            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "FilterDescription")]
            [Editor(typeof(TextDialogEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TextDialog("Enter filter expression")]
            public string LocalFilter
            {
                get { return m_filter; }
                set { m_filter = value; }
            }

            // Reads and writes the same field as LocalFilter.
            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "FilterVarDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [Variable]
            public string LocalFilterVariable { get { return LocalFilter; } set { LocalFilter = value; } }

            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "ConnectionDescription")]            
            [TypeConverter(typeof(ConnectionEditor))]
            [Connection("AmazonS3ConnectionType")]
            public string AmazonS3Connection { get { return m_connection; } set { m_connection = value; } }

            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "IsRemoteDescription")]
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
                        RemoteVariable = string.Empty;
                    }
                }
            }

            // Its editor browses the connection named by the AmazonS3Connection property.
            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "RemoteDescription")]
            [Editor(typeof(FtpBrowserEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [FtpRemoteBrowserDialog("AmazonS3Connection", true)]
            public string Remote { get { return m_remote; } set { m_remote = value; } }

            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "RemoteVarDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [Variable]
            public string RemoteVariable { get { return m_remote; } set { m_remote = value; } }

            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "ResultVariableDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [Variable]
            public string ResultVariable { get { return m_result; } set { m_result = value; } }

            // Rename view of IsLocalVariable, so toggling it clears OldName through that setter.
            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "IsOldNameDescription")]
            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsOldNameVariable { get { return IsLocalVariable; } set { IsLocalVariable = value; } }

            // Rename view of Local; it goes through the Local setter, so a literal old name may
            // also be matched against the package's connections to guess ContentType.
            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "RemoteDescription")]
            [Editor(typeof(FtpBrowserEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [FtpRemoteBrowserDialog("AmazonS3Connection", true)]
            public string OldName { get { return Local; } set { Local = value; } }

            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "RemoteVarDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [Variable]
            public string OldNameVariable { get { return LocalVariable; } set { LocalVariable = value; } }

            // Rename view of IsRemoteVariable; toggling it clears NewName.
            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "IsNewNameDescription")]
            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsNewNameVariable { get { return IsRemoteVariable; } set { IsRemoteVariable = value; } }

            // Rename view of Remote, stored in m_remote.
            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "RemoteDescription")]
            [Editor(typeof(FtpBrowserEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [FtpRemoteBrowserDialog("AmazonS3Connection", true)]
            public string NewName { get { return Remote; } set { Remote = value; } }

            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "RemoteVarDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [Variable]
            public string NewNameVariable { get { return RemoteVariable; } set { RemoteVariable = value; } }

            // Shares its switch with IsLocalFilterVariable but, unlike that setter, leaves the
            // filter text unchanged when toggled.
            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "IsFilterDescription")]
            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsRemoteFilterVariable
            {
                get { return m_isFilterVariable; }
                set 
                {
                    m_isFilterVariable = value;
                }
            }

            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "FilterDescription")]
            [Editor(typeof(TextDialogEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TextDialog("Enter filter expression")]
            public string RemoteFilter
            {
                get { return m_filter; }
                set { m_filter = value; }
            }

            // Reads and writes the same field as RemoteFilter and LocalFilter.
            [LocalizablePropertyCategory(typeof(Res.AmazonS3), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.AmazonS3), "FilterVarDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [Variable]
            public string RemoteFilterVariable { get { return RemoteFilter; } set { RemoteFilter = value; } }

            // Hidden from the grid; its name is the one given to the Connection attribute on
            // AmazonS3Connection, and it lists the connection type string that property offers.
            [Browsable(false)]
            public string[] AmazonS3ConnectionType
            {
                get { return new string[] { "AMAZON.S3" }; }
            }

            // Hidden from the grid; named by the Connection attribute on Local, it lists the file
            // connection types that property offers.
            [Browsable(false)]
            public string[] FileConnectionType
            {
                get { return new string[] { "FILE", "FLATFILE" }; }
            }

            // Named by the List attribute on Action; returns the shared static array itself.
            public object[] GetActionTypes()
            {
                return ActionTypesString;
            }

            // Builds the content type list: values from Utils.GetMediaTypes are made unique as
            // Hashtable keys, Res.Common.ValueEnter is put at index 0, and the rest are sorted.
            // For example values text/plain, image/png, text/plain give ValueEnter, image/png,
            // text/plain.
            public object[] GetContentTypes()
            {
                System.Collections.ICollection col = Utils.GetMediaTypes().Values;
                System.Collections.Hashtable ht = new System.Collections.Hashtable();

                foreach (string type in col)
                    ht[type] = null;

                col = ht.Keys;

                // One extra slot is kept at the front for the enter-a-value entry, which the
                // partial sort from index 1 leaves in place.
                string[] arr = new string[col.Count + 1];
                arr[0] = Res.Common.ValueEnter;

                col.CopyTo(arr, 1);

                // sort elements
                Array.Sort(arr, 1, arr.Length - 1);

                return arr;
            }

            // Named by the List attribute on AccessPolicy.
            public object[] GetACLTypes()
            {
                return AmazonS3Task.ACL;
            }
            #endregion

            #region IDisposable Members

            // Holds no resources, so there is nothing to release.
            public void Dispose()
            { 
            }

            #endregion

            #region ICustomTypeDescriptor Members

            // Each descriptor call passes true so TypeDescriptor reads the class's own metadata
            // instead of calling back into this ICustomTypeDescriptor.
            public System.ComponentModel.AttributeCollection GetAttributes()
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

            // Builds the grid's rows: four common rows, then the rows for the current action, each
            // value shown as its variable or literal property according to its switch. Find
            // returns null for a name it does not know, so a property that is not browsable or
            // that the attributes filter out would add a null entry.
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection pdcs = TypeDescriptor.GetProperties(this, attributes, true);

                ArrayList list = new ArrayList();
                list.Add(pdcs.Find("Name", false));
                list.Add(pdcs.Find("Description", false));
                list.Add(pdcs.Find("Action", false));
                list.Add(pdcs.Find("AmazonS3Connection", false));

                // Chosen once here because several actions show the same local and remote rows.
                PropertyDescriptor pdcLocal = IsLocalVariable ? pdcs.Find("LocalVariable", false) : pdcs.Find("Local", false);
                PropertyDescriptor pdcRemote = IsRemoteVariable ? pdcs.Find("RemoteVariable", false) : pdcs.Find("Remote", false);
                // Used by every action except SendFile, which shows the local filter rows instead.
                PropertyDescriptor pdcLFilter = IsRemoteFilterVariable ? pdcs.Find("RemoteFilterVariable", false) : pdcs.Find("RemoteFilter", false);

                switch (GetAction())
                {
                    case AmazonS3Task.ActionTypes.SendFile:
                        {
                            list.Add(pdcs.Find("IsLocalVariable", false));
                            list.Add(pdcLocal);
                            list.Add(pdcs.Find("ContentType", false));
                            list.Add(pdcs.Find("AccessPolicy", false));
                            list.Add(pdcs.Find("IsRemoteVariable", false));
                            list.Add(pdcRemote);

                            // The send action reads the same filter switch through its local name.
                            PropertyDescriptor pdcLFilterSend = IsLocalFilterVariable ? pdcs.Find("LocalFilterVariable", false) : pdcs.Find("LocalFilter", false);

                            list.Add(pdcs.Find("IsLocalFilterVariable", false));
                            list.Add(pdcLFilterSend);
                        }

                        break;

                    case AmazonS3Task.ActionTypes.ReceiveFile:
                        {
                            list.Add(pdcs.Find("IsLocalVariable", false));
                            list.Add(pdcLocal);

                            list.Add(pdcs.Find("IsRemoteVariable", false));
                            list.Add(pdcRemote);

                            list.Add(pdcs.Find("IsRemoteFilterVariable", false));
                            list.Add(pdcLFilter);
                        }
                        break;

                    case AmazonS3Task.ActionTypes.RemoveRemoteFile:
                        {
                            list.Add(pdcs.Find("IsRemoteVariable", false));
                            list.Add(pdcRemote);

                            list.Add(pdcs.Find("IsRemoteFilterVariable", false));
                            list.Add(pdcLFilter);
                        }
                        break;

                    case AmazonS3Task.ActionTypes.GetRemoteFilesList:
                        {
                            list.Add(pdcs.Find("ResultVariable", false));

                            list.Add(pdcs.Find("IsRemoteVariable", false));
                            list.Add(pdcRemote);

                            list.Add(pdcs.Find("IsRemoteFilterVariable", false));
                            list.Add(pdcLFilter);
                        }
                        break;

                    // Rename reuses the local and remote fields under its own labels: the old name
                    // is in m_local and the new name in m_remote.
                    case AmazonS3Task.ActionTypes.RenameRemoteFiles:
                        {
                            PropertyDescriptor pdcOldName = IsOldNameVariable ? pdcs.Find("OldNameVariable", false) : pdcs.Find("OldName", false);
                            PropertyDescriptor pdcNewName = IsNewNameVariable ? pdcs.Find("NewNameVariable", false) : pdcs.Find("NewName", false);

                            list.Add(pdcs.Find("IsOldNameVariable", false));
                            list.Add(pdcOldName);
                            list.Add(pdcs.Find("IsNewNameVariable", false));
                            list.Add(pdcNewName);
                        }
                        break;

                    // Both directory actions need only the remote path.
                    case AmazonS3Task.ActionTypes.CreateRemoteDir:
                    case AmazonS3Task.ActionTypes.RemoveRemoteDir:
                        {
                            list.Add(pdcs.Find("IsRemoteVariable", false));
                            list.Add(pdcRemote);
                        }
                        break;
                    // An unmatched action, for example -1 from GetAction, shows only Name,
                    // Description, Action and AmazonS3Connection.
                    default:
                        break;
                }

                // The order added here is the order the collection keeps.
                PropertyDescriptor[] pds = (PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor));
                return new PropertyDescriptorCollection(pds);
            }

            // Same rows with no attribute filter.
            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[] { });
            }

            // Every property belongs to the node itself.
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            #endregion

            #region ISelectionNode Members

            // Exposes the edited host through ISelectionNode.
            [Browsable(false)]
            public TaskHost Host { get { return m_taskHost; } }

            #endregion
        }

        internal AmazonS3View()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

        /// <summary>
        /// Runs the non-disposing path, so the components container is not disposed from the
        /// finalizer.
        /// </summary>
        ~AmazonS3View()
        {
            this.Dispose(false);
        }

        #region IDisposable Members
        /// <summary>
        /// Disposes the control through Component.Dispose and then the node; m_s3Node is only set
        /// by OnInitialize, so it is null if that never ran.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
            m_s3Node.Dispose();
        }

        #endregion

        #region IDTSTaskUIView Members

        /// <summary>
        /// Copies the edited values into the task when the dialog commits; needs OnInitialize to
        /// have created the node first.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            m_s3Node.StoreProps();
        }

        // view is being initialized.
        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            // TaskHost is the object passed to OnInitialize...
            if (null == taskHost)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            // Initialize submits the task host as an object so we must cast 
            // it so we can verify its the right type.
            TaskHost th = (TaskHost)taskHost;
            // Casting an object that is not a TaskHost throws InvalidCastException before this
            // check; a TaskHost around another task type is rejected here.
            if (!(th.InnerObject is AmazonS3Task))
            {
                throw new ArgumentException(Res.AmazonS3.MustInitializeToTask, "taskHost");
            }

            // A new node is created on each initialization, and loading must finish before the
            // grid shows it.
            m_s3Node = new AmazonS3Node(th, connections);
            m_s3Node.LoadProps();

            // Handing the node to the grid makes the grid call GetProperties to build its rows.
            propertyGridGeneral.LocalizableSelectedObject = m_s3Node;
        }

        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so only one reason is
        /// reported at a time. A missing remote path is checked last and does not return early
        /// because nothing follows it.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            AmazonS3Task.ActionTypes action = m_s3Node.GetAction();

            // Trim is called before the emptiness test, so a name made only of spaces is rejected.
            if (string.IsNullOrEmpty(m_s3Node.Name.Trim()))
            {
                bViewIsValid = false;
                reason = Res.Common.HostNameCannotBeEmpty;
                return;
            }

            // Listing remote files needs a variable to receive the result.
            if (string.IsNullOrEmpty(m_s3Node.ResultVariable) &&
                action == AmazonS3Task.ActionTypes.GetRemoteFilesList)
            {
                bViewIsValid = false;
                reason = Res.AmazonS3.ResultInvalid;
                return;
            }

            // m_local holds either a connection name or a variable name, so either form counts as
            // present.
            if (string.IsNullOrEmpty(m_s3Node.Local))
            {
                if (action == AmazonS3Task.ActionTypes.SendFile ||
                    action == AmazonS3Task.ActionTypes.ReceiveFile)
                {
                    bViewIsValid = false;
                    reason = Res.AmazonS3.LocalInvalid;
                    return;
                }
            }

            // Only sending needs a content type.
            if (string.IsNullOrEmpty(m_s3Node.ContentType) &&
                action == AmazonS3Task.ActionTypes.SendFile)
            {
                bViewIsValid = false;
                reason = Res.AmazonS3.ContentTypeInvalid;
                return;
            }

            // Every action needs the S3 connection.
            if (string.IsNullOrEmpty(m_s3Node.AmazonS3Connection))
            {
                bViewIsValid = false;
                reason = Res.AmazonS3.ConnectionInvalid;
                return;
            }

            // Rename and the directory actions are not checked here; the directory actions also
            // use Remote, and rename keeps its new name in m_remote.
            if (string.IsNullOrEmpty(m_s3Node.Remote))
            {
                if (action == AmazonS3Task.ActionTypes.SendFile ||
                    action == AmazonS3Task.ActionTypes.ReceiveFile ||
                    action == AmazonS3Task.ActionTypes.RemoveRemoteFile)
                {
                    bViewIsValid = false;
                    reason = Res.AmazonS3.RemoteInvalid;
                }
            }
        }

        /// <summary>
        /// Created by OnInitialize and used by OnCommit, OnValidate, Dispose and the grid's change
        /// handler.
        /// </summary>
        private AmazonS3Node m_s3Node;

        #endregion

        /// <summary>
        /// When ContentType or Remote is set to the enter-a-value entry, asks for free text and
        /// stores that instead of the entry.
        /// </summary>
        private void propertyGridGeneral_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
        {
            GridItem gi = e.ChangedItem;

            if (gi.PropertyDescriptor.Name.Equals("ContentType") ||
                gi.PropertyDescriptor.Name.Equals("Remote"))
            {
                // For Remote this matches only if the text equals Res.Common.ValueEnter, since
                // Remote has no list of its own.
                if (gi.Value.Equals(Res.Common.ValueEnter))
                {
                    string ct = Microsoft.VisualBasic.Interaction.InputBox(Res.Common.EnterPrompt, Res.Common.EnterTitle, string.Empty);

                    // A cancelled or empty input box restores the value the property had before
                    // the change.
                    if (string.IsNullOrEmpty(ct))
                        ct = (string)e.OldValue;

                    // Writes through the property descriptor so the node's setter runs for the
                    // typed value.
                    e.ChangedItem.PropertyDescriptor.SetValue(m_s3Node, ct);
                }
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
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
            this.propertyGridGeneral.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGridGeneral_PropertyValueChanged);
            // 
            // AmazonS3View
            // 
            this.Controls.Add(this.propertyGridGeneral);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "AmazonS3View";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Disposes the designer's components container only on the disposing path, then the base
        /// control.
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

        #region Private data

        /// <summary>
        /// Container created in InitializeComponent and disposed in Dispose(bool).
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion
    }
}
