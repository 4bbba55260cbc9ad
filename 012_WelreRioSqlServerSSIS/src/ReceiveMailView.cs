/*
 * Provides a property-grid page in the SQL Server Integration Services task editor for editing a
 * task that fetches, opens, deletes or lists mail. OnInitialize checks that the TaskHost wraps a
 * ReceiveMailTask. It then builds a ReceiveMailNode, fills it from the task with LoadProps, and
 * hands it to the grid. The node implements ICustomTypeDescriptor, so the grid sees only the
 * properties that fit the chosen action and the value-or-variable toggles. Setters marked
 * RefreshProperties.All cause that set to be rebuilt after each change. OnValidate checks the
 * node's fields per action, and OnCommit writes them back with StoreProps, so edits reach the task
 * only on commit.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Summary description for ReceiveMailView.
	/// </summary>
	[HelpContext("http://www.vendor.example/ssis/receive-mail-task")]
    internal class ReceiveMailView : System.Windows.Forms.UserControl, IDisposable, IDTSTaskUIView
    {
        #region Control Members

        /// <summary>
        /// The page's only child control, created in InitializeComponent; it is given m_mailNode as
        /// its selected object in OnInitialize.
        /// </summary>
        private BasePropertyGrid propertyGridGeneral;

        #endregion

        /// <summary>
        /// Editable copy of the task's settings. It is null until OnInitialize runs, and OnValidate
        /// and OnCommit both dereference it, so they need OnInitialize to have run first.
        /// </summary>
        private ReceiveMailNode m_mailNode;

        #region ReceiveMailNode class

        /// <summary>
        /// Holds a detached copy of the task's settings for the grid. The SortProperties list gives
        /// display order by property name, while GetProperties decides which of those names are
        /// offered at all. Paired properties such as Local and LocalVariable, or Sender and
        /// SenderVariable, read and write one backing field. The pair therefore holds either a
        /// connection name or a variable name, as chosen by the matching Is...Variable flag.
        /// </summary>
        [SortProperties(new string[] { "Name", "Description", 
                                       "StopOnFailure", "Action", "ResultVariable",
                                       "IsLocalVariable", "Local", "LocalVariable", "OverwriteExisting",
                                       "MailConnection", "MailVariable", "IsFilterVariable", "Filter", "FilterVariable",
                                       "Decrypt", "IsPrivateKeyVariable", "PrivateKey", "PrivateKeyVariable",
                                       "Password", "VerifySignature", "IsCertificateVariable", "Certificate", "CertificateVariable",
                                       "IsSenderVariable", "Sender", "SenderVariable", "IsDateVariable", "Date", "DateVariable",
                                       "IsSubjectVariable", "Subject", "SubjectVariable", "IsBodyTextVariable", "BodyText", "BodyTextVariable",
                                       "IsBodyHtmlVariable", "BodyHtml", "BodyHtmlVariable", "IsAttachmentVariable", "Attachment", "AttachmentVariable"})]
        internal class ReceiveMailNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            // Needs connections to be an IDtsConnectionService and taskHost.Site to be set and
            // offer an IDtsVariableService. If either service is missing, an ArgumentNullException
            // is raised whose message names that service.
            public ReceiveMailNode(TaskHost taskHost, object connections)
            {
                m_taskHost = taskHost;

                // A direct cast rather than as: a null argument reaches the check below, but an
                // object of another type throws InvalidCastException on this line.
                IDtsConnectionService connService = (IDtsConnectionService)connections;
                if (connService == null)
                {
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
                }
                m_connService = connService;

                // The as operator also turns a service of the wrong type into null, so a missing
                // service and a mismatched one reach the same exception.
                m_varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (m_varService == null)
                {
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
                }
            }

            ~ReceiveMailNode()
            {
                Dispose();
            }

            // Copies the TaskHost's name and description and every setting of the wrapped task
            // into the node. Order matters here. Action and each Is...Variable flag are assigned
            // before the value they control, because those setters blank that value whenever they
            // change. Loading the value afterwards keeps it.
            public void LoadProps()
            {
                this.Name = m_taskHost.Name;
                this.Description = m_taskHost.Description;

                // Cast without a check because OnInitialize has already confirmed that InnerObject
                // is a ReceiveMailTask.
                ReceiveMailTask receiveMailTask = (ReceiveMailTask)m_taskHost.InnerObject;

                this.MailConnection = receiveMailTask.MailConnection;
                this.StopOnFailure = receiveMailTask.StopOnFailure;
                // Turns the enum into its display label by index. This assumes the enum values 0
                // to 3 follow ActionTypesString's order: Get, Open, Delete, GetList. For example,
                // Delete as 2 selects ActionTypesString[2], the delete label.
                this.Action = ActionTypesString[(int)receiveMailTask.Action];
                this.ResultVariable = receiveMailTask.Result;
                // Assigned before Local because changing this flag clears Local, which is then
                // filled on the next line.
                this.IsLocalVariable = receiveMailTask.IsLocalVariable;
                this.Local = receiveMailTask.Local;
                this.OverwriteExisting = receiveMailTask.OverwriteExisting;
                this.MailVariable = receiveMailTask.MailVariable;
                this.IsFilterVariable = receiveMailTask.IsFilterVariable;
                this.Filter = receiveMailTask.Filter;
                this.Decrypt = receiveMailTask.Decrypt;
                this.IsPrivateKeyVariable = receiveMailTask.IsPrivateKeyVariable;
                this.PrivateKey = receiveMailTask.PrivateKey;
                this.Password = receiveMailTask.m_password;
                this.VerifySignature = receiveMailTask.VerifySignature;
                this.IsCertificateVariable = receiveMailTask.IsCertificateVariable;
                this.Certificate = receiveMailTask.Certificate;
                this.IsSenderVariable = receiveMailTask.IsSenderVariable;
                this.Sender = receiveMailTask.Sender;
                this.IsDateVariable = receiveMailTask.IsDateVariable;
                this.Date = receiveMailTask.Date;
                this.IsSubjectVariable = receiveMailTask.IsSubjectVariable;
                this.Subject = receiveMailTask.Subject;
                this.IsBodyTextVariable = receiveMailTask.IsBodyTextVariable;
                this.BodyText = receiveMailTask.BodyText;
                this.IsBodyHtmlVariable = receiveMailTask.IsBodyHtmlVariable;
                this.BodyHtml = receiveMailTask.BodyHtml;
                this.IsAttachmentVariable = receiveMailTask.IsAttachmentVariable;
                this.Attachment = receiveMailTask.Attachment;
            }

            // Writes the node back to the TaskHost and the wrapped task. It is called only from
            // OnCommit, so grid edits stay in the node until the editor commits. The ...Variable
            // properties need no line of their own because they share storage with the value they
            // pair with.
            public void StoreProps()
            {
                m_taskHost.Name = this.Name;
                m_taskHost.Description = this.Description;

                ReceiveMailTask receiveMailTask = (ReceiveMailTask)m_taskHost.InnerObject;

                receiveMailTask.MailConnection = this.MailConnection;
                receiveMailTask.StopOnFailure = this.StopOnFailure;
                // Turns the label back into the enum through GetAction, the reverse of the
                // indexing done in LoadProps.
                receiveMailTask.Action = this.GetAction();
                receiveMailTask.Result = this.ResultVariable;
                receiveMailTask.IsLocalVariable = this.IsLocalVariable;
                receiveMailTask.Local = this.Local;
                receiveMailTask.OverwriteExisting = this.OverwriteExisting;
                receiveMailTask.MailVariable = this.MailVariable;
                receiveMailTask.IsFilterVariable = this.IsFilterVariable;
                receiveMailTask.Filter = this.Filter;
                receiveMailTask.Decrypt = this.Decrypt;
                receiveMailTask.IsPrivateKeyVariable = this.IsPrivateKeyVariable;
                receiveMailTask.PrivateKey = this.PrivateKey;
                receiveMailTask.Password = this.Password;
                receiveMailTask.VerifySignature = this.VerifySignature;
                receiveMailTask.IsCertificateVariable = this.IsCertificateVariable;
                receiveMailTask.Certificate = this.Certificate;
                receiveMailTask.IsSenderVariable = this.IsSenderVariable;
                receiveMailTask.Sender = this.Sender;
                receiveMailTask.IsDateVariable = this.IsDateVariable;
                receiveMailTask.Date = this.Date;
                receiveMailTask.IsSubjectVariable = this.IsSubjectVariable;
                receiveMailTask.Subject = this.Subject;
                receiveMailTask.IsBodyTextVariable = this.IsBodyTextVariable;
                receiveMailTask.BodyText = this.BodyText;
                receiveMailTask.IsBodyHtmlVariable = this.IsBodyHtmlVariable;
                receiveMailTask.BodyHtml = this.BodyHtml;
                receiveMailTask.IsAttachmentVariable = this.IsAttachmentVariable;
                receiveMailTask.Attachment = this.Attachment;
            }

            // Finds Action's position in ActionTypesString by exact string equality and casts that
            // index to the enum, so the Open label at index 1 gives Open. If Action matches no
            // entry, including while it is still null, FindIndex returns -1. The cast then yields
            // a value that none of the four action cases matches.
            public ReceiveMailTask.ActionTypes GetAction()
            {
                int actionIndex = Array.FindIndex(ActionTypesString, item => item == this.Action);
                return (ReceiveMailTask.ActionTypes)actionIndex;
            }

            #region IDisposable Members

            // Holds no resources. It is reached from the node's finalizer and from the view's
            // IDisposable.Dispose.
            public void Dispose()
            {
            }

            #endregion

            #region ICustomTypeDescriptor Members

            // These ICustomTypeDescriptor members pass true as noCustomTypeDesc. TypeDescriptor
            // then reads the class's own reflected metadata instead of calling back into these
            // methods, which would recurse.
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

            // Rebuilds the grid's property set on every call. It starts from all reflected
            // properties and keeps the four general ones. It then adds a group that depends on
            // GetAction and on the current flags, and for each value/variable pair only one side
            // is added. Example: Get with IsLocalVariable true shows, after the general four,
            // MailConnection, IsLocalVariable, LocalVariable, OverwriteExisting and MailVariable.
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // true again stops TypeDescriptor from calling back into this descriptor. The
                // attributes passed by the grid narrow the reflected set before the names below
                // are picked.
                PropertyDescriptorCollection origPropColl = TypeDescriptor.GetProperties(this, attributes, true);

                ArrayList propList = new ArrayList();
                propList.Add(origPropColl.Find("Name", false));
                propList.Add(origPropColl.Find("Description", false));
                propList.Add(origPropColl.Find("StopOnFailure", false));
                propList.Add(origPropColl.Find("Action", false));

                // Chosen once here because both Get and Open show the local file or variable. True
                // picks the variable picker, false the connection picker, both over the same
                // m_local.
                PropertyDescriptor propLocalVariable = IsLocalVariable ? origPropColl.Find("LocalVariable", false) : origPropColl.Find("Local", false);

                // An action value outside these four cases adds nothing, so the grid then shows
                // only Name, Description, StopOnFailure and Action.
                switch (GetAction())
                {
                    // Get needs the mail connection, the local target with its overwrite switch,
                    // and the variable identifying the mail.
                    case ReceiveMailTask.ActionTypes.Get:
                        propList.Add(origPropColl.Find("MailConnection", false));
                        propList.Add(origPropColl.Find("IsLocalVariable", false));
                        propList.Add(propLocalVariable);
                        propList.Add(origPropColl.Find("OverwriteExisting", false));
                        propList.Add(origPropColl.Find("MailVariable", false));
                        break;
                    // Open lists no mail connection. It shows the local source, the decryption and
                    // signature groups, and the header, body and attachment fields, each as a
                    // value or a variable.
                    case ReceiveMailTask.ActionTypes.Open:
                        {
                            propList.Add(origPropColl.Find("IsLocalVariable", false));
                            propList.Add(propLocalVariable);
                            propList.Add(origPropColl.Find("Decrypt", false));
                            // The key and password appear only while Decrypt is on. Decrypt
                            // carries RefreshProperties.All, so toggling it causes this method to
                            // be run again.
                            if (Decrypt)
                            {
                                propList.Add(origPropColl.Find("IsPrivateKeyVariable", false));
                                propList.Add(IsPrivateKeyVariable ? origPropColl.Find("PrivateKeyVariable", false) : origPropColl.Find("PrivateKey", false));
                                propList.Add(origPropColl.Find("Password", false));
                            }
                            propList.Add(origPropColl.Find("VerifySignature", false));
                            // The certificate fields appear only while VerifySignature is on,
                            // which also refreshes the grid when toggled.
                            if (VerifySignature)
                            {
                                propList.Add(origPropColl.Find("IsCertificateVariable", false));
                                propList.Add(IsCertificateVariable ? origPropColl.Find("CertificateVariable", false) : origPropColl.Find("Certificate", false));
                            }

                            propList.Add(origPropColl.Find("IsSenderVariable", false));
                            propList.Add(IsSenderVariable ? origPropColl.Find("SenderVariable", false) : origPropColl.Find("Sender", false));
                            
                            propList.Add(origPropColl.Find("IsDateVariable", false));
                            propList.Add(IsDateVariable ? origPropColl.Find("DateVariable", false) : origPropColl.Find("Date", false));
                            
                            propList.Add(origPropColl.Find("IsSubjectVariable", false));
                            propList.Add(IsSubjectVariable ? origPropColl.Find("SubjectVariable", false) : origPropColl.Find("Subject", false));

                            propList.Add(origPropColl.Find("IsBodyTextVariable", false));
                            propList.Add(IsBodyTextVariable ? origPropColl.Find("BodyTextVariable", false) : origPropColl.Find("BodyText", false));

                            propList.Add(origPropColl.Find("IsBodyHtmlVariable", false));
                            propList.Add(IsBodyHtmlVariable ? origPropColl.Find("BodyHtmlVariable", false) : origPropColl.Find("BodyHtml", false));

                            propList.Add(origPropColl.Find("IsAttachmentVariable", false));
                            propList.Add(IsAttachmentVariable ? origPropColl.Find("AttachmentVariable", false) : origPropColl.Find("Attachment", false));
                        }
                        break;
                    // Delete needs only the connection and the variable that identifies the mail.
                    case ReceiveMailTask.ActionTypes.Delete:
                        propList.Add(origPropColl.Find("MailConnection", false));
                        propList.Add(origPropColl.Find("MailVariable", false));
                        break;
                    // GetList shows the connection, the filter as text or as a variable, and the
                    // variable that receives the result.
                    case ReceiveMailTask.ActionTypes.GetList:
                        propList.Add(origPropColl.Find("MailConnection", false));
                        propList.Add(origPropColl.Find("IsFilterVariable", false));
                        propList.Add(IsFilterVariable ? origPropColl.Find("FilterVariable", false) : origPropColl.Find("Filter", false));
                        propList.Add(origPropColl.Find("ResultVariable", false));
                        break;
                }

                // ToArray with an element type gives the typed array that the
                // PropertyDescriptorCollection constructor takes. The grid receives descriptors in
                // the order they were added above.
                PropertyDescriptor[] modPropArray = (PropertyDescriptor[])propList.ToArray(typeof(PropertyDescriptor));
                PropertyDescriptorCollection modPropColl = new PropertyDescriptorCollection(modPropArray);

                return modPropColl;
            }

            // Forwards an empty attribute filter so that this overload goes through the same
            // selection logic.
            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[] { });
            }

            // Every descriptor's owner is this node, so values the grid sets land in the node's
            // fields.
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            #endregion

            #region Properties Members

            // Mirrors TaskHost.Name. It is read in LoadProps and written back in StoreProps, not
            // on every edit.
            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
            public string Name
            {
                get { return m_name; }
                set { m_name = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
            public string Description
            {
                get { return m_description; }
                set { m_description = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "StopOnFailDescription")]
            public bool StopOnFailure
            {
                get { return m_stopOnFail; }
                set { m_stopOnFail = value; }
            }

            // Holds the localized label, not the enum. The List attribute names GetActionTypes as
            // the source of choices. Changing the action blanks Local, and RefreshProperties.All
            // makes the grid rebuild through GetProperties so the new action's fields appear.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "ActionDescription")]
            [WelreRio.SqlServer.SSIS.Attributes.List("GetActionTypes")]
            [System.ComponentModel.TypeConverter(typeof(ListConverter))]
            [System.ComponentModel.Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [RefreshProperties(RefreshProperties.All)]
            public string Action
            {
                get { return m_action; }
                set 
                {
                    // Only a real change clears Local, so picking the same action again keeps the
                    // current path.
                    if (m_action != value)
                    {
                        m_action = value;
                        Local = string.Empty;
                    }
                }
            }

            // Offered only for GetList, where OnValidate requires it to be non-empty.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "ResultVariableDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
            [System.ComponentModel.TypeConverter(typeof(VariableEditor))]
            public string ResultVariable
            {
                get { return m_result; }
                set { m_result = value; }
            }

            // Chooses whether m_local holds a variable name, shown as LocalVariable, or a file
            // connection, shown as Local. A change blanks the shared value so a name meant for one
            // kind is not carried over to the other, and the grid refreshes to show the other
            // picker.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsLocalDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.NonEssential]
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

            // Shares m_local with LocalVariable. Its Connection attribute names FileConnectionType
            // as the member listing the allowed connection kinds.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "LocalDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            [System.ComponentModel.TypeConverter(typeof(ConnectionEditor))]
            public string Local
            {
                get { return m_local; }
                set { m_local = value; }
            }

            // The same storage as Local, shown under a variable picker. Only one of the two
            // appears at a time.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "LocalVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[System.ComponentModel.TypeConverter(typeof(VariableEditor))]
            public string LocalVariable
            {
                get { return m_local; }
                set { m_local = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "OverwriteDescription")]
            public bool OverwriteExisting
            {
                get { return m_overwriteExisting; }
                set { m_overwriteExisting = value; }
            }

            // OnValidate requires this for Get, Delete and GetList. Its Connection attribute names
            // MailConnectionType as the list of allowed kinds.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "ConnectionDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("MailConnectionType")]
            [System.ComponentModel.TypeConverter(typeof(ConnectionEditor))]
            public string MailConnection
            {
                get { return m_connection; }
                set { m_connection = value; }
            }

            // OnValidate requires this for Get and Delete.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "MailVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
            [System.ComponentModel.TypeConverter(typeof(VariableEditor))]
            public string MailVariable
            {
                get { return m_mailVariable; }
                set { m_mailVariable = value; }
            }

            // Works like IsLocalVariable for the filter pair. A change blanks the filter, and the
            // grid refreshes to show Filter or FilterVariable.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsFilterDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsFilterVariable
            {
                get { return m_isFilterVariable; }
                set 
                {
                    if (m_isFilterVariable != value)
                    {
                        m_isFilterVariable = value;
                        Filter = string.Empty;
                    }
                }
            }

            // Edited in a text dialog. The attribute names ValidateFilter by string as the check
            // run on the entered text.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "FilterDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.TextDialog("Enter mail filter", "ValidateFilter", "plain")]
            [System.ComponentModel.Editor(typeof(TextDialogEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public string Filter
            {
                get { return m_filter; }
                set { m_filter = value; }
            }

            // Forwards to Filter, so both properties read and write m_filter.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "FilterVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
            [System.ComponentModel.TypeConverter(typeof(VariableEditor))]
            public string FilterVariable
            {
                get { return Filter; }
                set { Filter = value; }
            }

            // Only refreshes the grid. Unlike the Is...Variable flags it clears nothing, so
            // PrivateKey and Password survive being hidden and shown again.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "DecryptCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsEncryptedDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool Decrypt
            {
                get { return m_decrypt; }
                set { m_decrypt = value; }
            }

            // Switches the private key between a file connection and a variable, blanking
            // PrivateKey whenever the choice changes.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "DecryptCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsPrivateKeyDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsPrivateKeyVariable
            {
                get { return m_isPrivateKeyVariable; }
                set 
                {
                    if (m_isPrivateKeyVariable != value)
                    {
                        m_isPrivateKeyVariable = value;
                        PrivateKey = string.Empty;
                    }
                }
            }


            // File connection holding the private key. It shares m_privateKey with
            // PrivateKeyVariable.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "DecryptCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "PrivateKeyDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            [System.ComponentModel.TypeConverter(typeof(ConnectionEditor))]
            public string PrivateKey
            {
                get { return m_privateKey; }
                set { m_privateKey = value; }
            }

            // Forwards to PrivateKey, so both properties read and write m_privateKey.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "DecryptCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "PrivateKeyVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[System.ComponentModel.TypeConverter(typeof(VariableEditor))]
            public string PrivateKeyVariable
            {
                get { return PrivateKey; }
                set { PrivateKey = value; }
            }

            // PasswordPropertyText makes the grid mask the text. OnValidate requires it only for
            // Open with Decrypt on.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "DecryptCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "PasswordDescription")]
            [System.ComponentModel.PasswordPropertyText(true)]
            public string Password
            {
                get { return m_password; }
                set { m_password = value; }
            }

            // Like Decrypt, this only refreshes the grid and leaves the certificate value
            // untouched when switched off.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "SignatureCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "VerifySignatureDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool VerifySignature
            {
                get { return m_verifySignature; }
                set { m_verifySignature = value; }
            }

            // Switches the certificate between a file connection and a variable, blanking
            // Certificate on change.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "SignatureCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsCertificateDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsCertificateVariable
            {
                get { return m_isCertificateVariable; }
                set 
                {
                    if (m_isCertificateVariable != value)
                    {
                        m_isCertificateVariable = value;
                        Certificate = string.Empty;
                    }
                }
            }

            // File connection for the certificate. It shares m_certificate with
            // CertificateVariable.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "SignatureCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "CertificateDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            [System.ComponentModel.TypeConverter(typeof(ConnectionEditor))]
            public string Certificate
            {
                get { return m_certificate; }
                set { m_certificate = value; }
            }

            // Forwards to Certificate, so both properties read and write m_certificate.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "SignatureCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "CertificateVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[System.ComponentModel.TypeConverter(typeof(VariableEditor))]
            public string CertificateVariable
            {
                get { return Certificate; }
                set { Certificate = value; }
            }

            // The Sender, Date, Subject, BodyText, BodyHtml and Attachment groups below follow one
            // pattern. Each has a flag that blanks the value when it changes and a value property
            // attributed to file connections. A ...Variable property forwards to that value.
            // GetProperties shows these groups only for Open.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsSenderDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsSenderVariable
            {
                get { return m_isSenderVariable; }
                set 
                {
                    if (m_isSenderVariable != value)
                    {
                        m_isSenderVariable = value;
                        Sender = string.Empty;
                    }
                }
            }

            // Shares m_sender with SenderVariable. Like the other Open outputs it is attributed to
            // FileConnectionType.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "SenderDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            [System.ComponentModel.TypeConverter(typeof(ConnectionEditor))]
            public string Sender
            {
                get { return m_sender; }
                set { m_sender = value; }
            }

            // Forwards to Sender, so both properties read and write m_sender.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "SenderVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[System.ComponentModel.TypeConverter(typeof(VariableEditor))]
            public string SenderVariable
            {
                get { return Sender; }
                set { Sender = value; }
            }


            // Switches Date between its two forms, clearing the stored text when the choice
            // changes.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsDateDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsDateVariable
            {
                get { return m_isDateVariable; }
                set 
                {
                    if (m_isDateVariable != value)
                    {
                        m_isDateVariable = value;
                        Date = string.Empty;
                    }
                }
            }

            // Shares m_date with DateVariable. The value is kept as a string like the other
            // settings.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "DateDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            [System.ComponentModel.TypeConverter(typeof(ConnectionEditor))]
            public string Date
            {
                get { return m_date; }
                set { m_date = value; }
            }

            // Forwards to Date, so both properties read and write m_date.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "DateVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[System.ComponentModel.TypeConverter(typeof(VariableEditor))]
            public string DateVariable
            {
                get { return Date; }
                set { Date = value; }
            }

            // Switches Subject between its two forms, clearing the stored text when the choice
            // changes.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsSubjectDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsSubjectVariable
            {
                get { return m_isSubjectVariable; }
                set 
                {
                    if (m_isSubjectVariable != value)
                    {
                        m_isSubjectVariable = value;
                        Subject = string.Empty;
                    }
                }
            }


            // Shares m_subject with SubjectVariable.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "SubjectDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            [System.ComponentModel.TypeConverter(typeof(ConnectionEditor))]
            public string Subject
            {
                get { return m_subject; }
                set { m_subject = value; }
            }

            // Forwards to Subject, so both properties read and write m_subject.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "SubjectVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[System.ComponentModel.TypeConverter(typeof(VariableEditor))]
            public string SubjectVariable
            {
                get { return Subject; }
                set { Subject = value; }
            }

            // Switches BodyText between its two forms, clearing the stored text when the choice
            // changes.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsBodyTextDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsBodyTextVariable
            {
                get { return m_isBodyTextVariable; }
                set 
                {
                    if (m_isBodyTextVariable != value)
                    {
                        m_isBodyTextVariable = value;
                        BodyText = string.Empty;
                    }
                }
            }


            // Shares m_bodyText with BodyTextVariable.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "BodyTextDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            [System.ComponentModel.TypeConverter(typeof(ConnectionEditor))]
            public string BodyText
            {
                get { return m_bodyText; }
                set { m_bodyText = value; }
            }

            // Forwards to BodyText, so both properties read and write m_bodyText.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "BodyTextVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[System.ComponentModel.TypeConverter(typeof(VariableEditor))]
            public string BodyTextVariable
            {
                get { return BodyText; }
                set { BodyText = value; }
            }

            // Switches BodyHtml between its two forms, clearing the stored text when the choice
            // changes.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsBodyHtmlDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsBodyHtmlVariable
            {
                get { return m_isBodyHtmlVariable; }
                set 
                {
                    if (m_isBodyHtmlVariable != value)
                    {
                        m_isBodyHtmlVariable = value;
                        BodyHtml = string.Empty;
                    }
                }
            }


            // Shares m_bodyHtml with BodyHtmlVariable.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "BodyHtmlDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            [System.ComponentModel.TypeConverter(typeof(ConnectionEditor))]
            public string BodyHtml
            {
                get { return m_bodyHtml; }
                set { m_bodyHtml = value; }
            }

            // Forwards to BodyHtml, so both properties read and write m_bodyHtml.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "BodyHtmlVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[System.ComponentModel.TypeConverter(typeof(VariableEditor))]
            public string BodyHtmlVariable
            {
                get { return BodyHtml; }
                set { BodyHtml = value; }
            }

            // Switches Attachment between its two forms, clearing the stored text when the choice
            // changes.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsAttachmentDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsAttachmentVariable
            {
                get { return m_isAttachmentVariable; }
                set 
                {
                    if (m_isAttachmentVariable != value)
                    {
                        m_isAttachmentVariable = value;
                        Attachment = string.Empty;
                    }
                }
            }
            
            // Shares m_attachment with AttachmentVariable.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "AttachmentDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            [System.ComponentModel.TypeConverter(typeof(ConnectionEditor))]
            public string Attachment
            {
                get { return m_attachment; }
                set { m_attachment = value; }
            }

            // Forwards to Attachment, so both properties read and write m_attachment.
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "AttachmentVarDescription")]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[System.ComponentModel.TypeConverter(typeof(VariableEditor))]
            public string AttachmentVariable
            {
                get { return Attachment; }
                set { Attachment = value; }
            }

			// Hidden from the grid by Browsable(false). It is named by string in MailConnection's
			// Connection attribute as the list of connection kinds on offer. A new array is
			// returned on each read.
			[System.ComponentModel.Browsable(false)]
			public string[] MailConnectionType
			{
				get
				{
					return new string[] { "POP3", "IMAP", "EXCHANGE" };
				}
			}

			// Hidden from the grid. It is named by the Connection attributes on Local, PrivateKey,
			// Certificate and the Open output fields, and gives a new array each read.
			[System.ComponentModel.Browsable(false)]
			public string[] FileConnectionType
			{
				get
				{
					return new string[] { "FILE", "FLATFILE" };
				}
			}

            // Hidden from the grid; gives access to the TaskHost passed to the constructor.
            [System.ComponentModel.Browsable(false)]
            public TaskHost Host 
            {
                get { return m_taskHost; }
            }
            #endregion

            #region Action getter

            // Named by the List attribute on Action. It returns the same static array that
            // LoadProps indexes and GetAction searches, so every offered label can be mapped back
            // to an action.
            public object[] GetActionTypes()
            {
                return ActionTypesString;
            }
            #endregion

            // Named by string in the TextDialog attribute on Filter, so renaming it means changing
            // that string as well.
            public bool ValidateFilter(string value, ref string errMessage)
            {
                bool valid = true;

                return valid;
            }

            #region Member Variables

            // The editor's TaskHost. LoadProps reads from it and StoreProps writes to it.
            private TaskHost m_taskHost;
            // Kept from the constructor, which throws if the service is absent.
            private IDtsConnectionService m_connService;
            // Kept from the constructor, which throws if the service is absent.
            private IDtsVariableService m_varService;
            #endregion

            #region Props Members

            private string m_name;
            private string m_description;
            // Defaults to true until LoadProps overwrites it with the task's value.
            private bool m_stopOnFail = true;
            private string m_result = string.Empty;
            private bool m_isLocalVariable;
            private string m_local = string.Empty;
            private bool m_overwriteExisting;
            // Starts as null, unlike most strings here. OnValidate uses IsNullOrEmpty, so null and
            // empty both count as missing.
            private string m_connection;
            private string m_mailVariable = string.Empty;
            private bool m_isFilterVariable;
            private string m_filter = string.Empty;
            private bool m_decrypt;
            private bool m_isPrivateKeyVariable;
            private string m_privateKey = string.Empty;
            private string m_password = string.Empty;
            private bool m_verifySignature;
            private bool m_isCertificateVariable;
            private string m_certificate = string.Empty;
            // Null until LoadProps sets it, and GetAction returns -1 for null.
            private string m_action;
            private bool m_isSenderVariable;
            private string m_sender = string.Empty;
            private bool m_isDateVariable;
            private string m_date = string.Empty;
            private bool m_isSubjectVariable;
            private string m_subject = string.Empty;
            private bool m_isBodyTextVariable;
            private string m_bodyText = string.Empty;
            private bool m_isBodyHtmlVariable;
            private string m_bodyHtml = string.Empty;
            private bool m_isAttachmentVariable;
            private string m_attachment = string.Empty;

            #endregion
        }
        #endregion

        /// <summary>
        /// Created by InitializeComponent and disposed in Dispose(bool).
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds only the grid. No task is attached until OnInitialize runs.
        /// </summary>
        internal ReceiveMailView()
        {
            InitializeComponent();
        }

        ~ReceiveMailView()
        {
            Dispose();
        }

        /// <summary>
        /// The unqualified Dispose() here is the control's public Dispose, which runs Dispose(bool)
        /// with true. The node is released afterwards.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
            m_mailNode.Dispose();
        }

        /// <summary>
        /// Ignores its argument and writes into the TaskHost captured when OnInitialize built the
        /// node.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            m_mailNode.StoreProps();
        }

        /// <summary>
        /// Rejects a null host and any host not wrapping a ReceiveMailTask. It then builds and
        /// loads the node before giving it to the grid, so the grid starts from the task's stored
        /// values.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            if (taskHost == null)
            {
                throw (new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull));
            }

            // An argument that is not a TaskHost throws InvalidCastException here, before the
            // inner-object check.
            TaskHost innerTaskHost = (TaskHost)taskHost;
            if (!(innerTaskHost.InnerObject is ReceiveMailTask))
            {
                throw (new ArgumentException(Res.ReceiveMail.MustInitializeToTask, "taskHost"));
            }

            m_mailNode = new ReceiveMailNode(innerTaskHost, connections);

            // Must come after construction and before the grid assignment below.
            m_mailNode.LoadProps();

            this.propertyGridGeneral.LocalizableSelectedObject = m_mailNode;
        }

        /// <summary>
        /// Leaves both ref values exactly as the caller passed them.
        /// </summary>
        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// Runs its checks in a fixed order and reports only the first failure through the ref
        /// parameters; on success it leaves them untouched. Example: Get with a connection and a
        /// local path but an empty MailVariable sets bViewIsValid false with the MailInvalid
        /// message.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            ReceiveMailTask.ActionTypes action = m_mailNode.GetAction();

            // Open is not among these cases, so it passes without a mail connection.
            if (string.IsNullOrEmpty(m_mailNode.MailConnection))
            {
                switch (action)
                {
                    case ReceiveMailTask.ActionTypes.Get:
                    case ReceiveMailTask.ActionTypes.Delete:
                    case ReceiveMailTask.ActionTypes.GetList:
                        bViewIsValid = false;
                        reason = Res.Common.InvalidConnection;
                        return;
                }
            }

            // Local reads m_local whichever of Local or LocalVariable is shown, so one check
            // covers both forms.
            if (string.IsNullOrEmpty(m_mailNode.Local) && action == ReceiveMailTask.ActionTypes.Get)
            {
                bViewIsValid = false;
                reason = Res.ReceiveMail.LocalInvalid;
                return;
            }

            if (string.IsNullOrEmpty(m_mailNode.MailVariable) && (action == ReceiveMailTask.ActionTypes.Get || action == ReceiveMailTask.ActionTypes.Delete))
            {
                bViewIsValid = false;
                reason = Res.ReceiveMail.MailInvalid;
                return;
            }

            if (string.IsNullOrEmpty(m_mailNode.ResultVariable) && action == ReceiveMailTask.ActionTypes.GetList)
            {
                bViewIsValid = false;
                reason = Res.ReceiveMail.ResultInvalid;
                return;
            }

            // PrivateKey and Certificate likewise cover their ...Variable forms. For Decrypt, the
            // key is checked before the password.
            if (action == ReceiveMailTask.ActionTypes.Open)
            {
                if (m_mailNode.Decrypt && string.IsNullOrEmpty(m_mailNode.PrivateKey))
                {
                    bViewIsValid = false;
                    reason = Res.ReceiveMail.PrivateKeyInvalid;
                    return;
                }

                if (m_mailNode.Decrypt && string.IsNullOrEmpty(m_mailNode.Password))
                {
                    bViewIsValid = false;
                    reason = Res.ReceiveMail.PasswordInvalid;
                    return;
                }

                if (m_mailNode.VerifySignature && string.IsNullOrEmpty(m_mailNode.Certificate))
                {
                    bViewIsValid = false;
                    reason = Res.ReceiveMail.CertificateInvalid;
                    return;
                }
            }
        }

        /// <summary>
        /// Releases the designer container when disposing. The node is released only through
        /// IDisposable.Dispose, not here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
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
            this.propertyGridGeneral = new BasePropertyGrid();
            this.SuspendLayout();

            this.propertyGridGeneral.CommandsVisibleIfAvailable = false;
            this.propertyGridGeneral.Dock = DockStyle.Fill;
            this.propertyGridGeneral.LocalizableSelectedObject = null;
            this.propertyGridGeneral.Location = new System.Drawing.Point(0, 0);
            this.propertyGridGeneral.Name = "propertyGridGeneral";
            this.propertyGridGeneral.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridGeneral.Size = new System.Drawing.Size(357, 376);
            this.propertyGridGeneral.TabIndex = 0;
            this.propertyGridGeneral.ToolbarVisible = true;
            this.Controls.Add(this.propertyGridGeneral);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "ReceiveMailView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Localized action labels indexed by enum value and shared by LoadProps, GetAction and
        /// GetActionTypes. Their order must stay Get, Open, Delete, GetList to match
        /// ReceiveMailTask.ActionTypes.
        /// </summary>
        static private string[] ActionTypesString = new string[]{Res.ReceiveMail.ActionGet, 
                                                                Res.ReceiveMail.ActionOpen,
                                                                Res.ReceiveMail.ActionDelete,
                                                                Res.ReceiveMail.ActionGetList};
    }
}
