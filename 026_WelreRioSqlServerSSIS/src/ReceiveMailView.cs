/*
 * Provides the designer page for a receive-mail task. It is a user control holding a property grid
 * whose selected object is a ReceiveMailNode that mirrors the task's settings. OnInitialize checks
 * that the host wraps a ReceiveMailTask, builds the node and copies the task's values into it with
 * LoadProps. The grid then edits only the node, and OnCommit writes everything back with
 * StoreProps. The node implements ICustomTypeDescriptor, so the rows in the grid change with the
 * chosen action and with each "is variable" toggle, and OnValidate checks the same
 * action-dependent fields before the host accepts the page. OnInitialize has to run before
 * OnValidate or OnCommit, since both read the node it creates.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Reflection;

using Microsoft.Win32;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;

using WelreRio.SqlServer.SSIS;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.vendor.example/ssis/receive-mail-task")]
    internal partial class ReceiveMailView : UserControl, IDTSTaskUIView, IDisposable
    {
        /// <summary>
        /// Builds the grid control from the designer half of the class; the grid stays empty until
        /// OnInitialize hands it a node.
        /// </summary>
        internal ReceiveMailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The finalizer calls the parameterless Dispose inherited from the control, which in turn
        /// runs the designer Dispose override that releases the component container.
        /// </summary>
        ~ReceiveMailView()
        {
            Dispose();
        }

        #region IDisposable Members

        /// <summary>
        /// Explicit interface implementation, so it runs when the view is disposed through an
        /// IDisposable reference; it releases the control first and then the node created in
        /// OnInitialize.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
            m_mailNode.Dispose();
        }

        #endregion

        /// <summary>
        /// Editing state for the page, created in OnInitialize and shared by the grid, OnValidate
        /// and OnCommit.
        /// </summary>
        private ReceiveMailNode m_mailNode;

        /// <summary>
        /// Called when the host commits the page; copies every node value, including the display
        /// name and description, back onto the task host and its inner task. The taskHost argument
        /// is not read because the node already holds the host it was built with.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            m_mailNode.StoreProps();
        }

        /// <summary>
        /// Validates the host object and binds the grid to a freshly loaded node; connections is
        /// passed through to the node, which requires it to be a connection service.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost treeHost, System.Windows.Forms.TreeNode viewNode, object taskHost, object connections)
        {
            // A null host is rejected before the cast, so the failure names the argument rather
            // than surfacing later as a null reference.
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            // Direct cast, so any object that is not a TaskHost throws InvalidCastException here.
            TaskHost dtsTaskHost = (TaskHost)taskHost;

            // validate that this is our task
            if (!(dtsTaskHost.InnerObject is ReceiveMailTask))
                throw new ArgumentException(Res.ReceiveMail.MustInitializeToTask, "taskHost");

            // The node must be built and loaded before the grid binding so the grid reads the
            // task's stored values rather than the node's field defaults.
            m_mailNode = new ReceiveMailNode(dtsTaskHost, connections);
            m_mailNode.LoadProps();

            // Setting the selected object makes the grid query the node's GetProperties, so the
            // rows shown already reflect the loaded action and toggles.
            propertyGridGeneral.LocalizableSelectedObject = m_mailNode;
        }

        /// <summary>
        /// Leaves both arguments untouched, so whatever values the host passed in stand.
        /// </summary>
        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        /// <summary>
        /// No work is needed when the page gains focus, because the grid already holds the node.
        /// </summary>
        public void OnSelection()
        {
        }

        /// <summary>
        /// Checks only the fields the current action needs and reports the first one missing. The
        /// checks run in this order: connection, local target, mail variable, result variable, then
        /// the Open-only key and certificate tests. It never sets bViewIsValid to true, so when
        /// every check passes, the host's incoming value is kept. Example: Delete with a connection
        /// chosen but MailVariable empty passes the connection test, skips the Get-only local test,
        /// and stops at MailInvalid.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            // GetAction maps the grid's display string back to the enum, so the checks below
            // follow what the user currently picked, not what the task last stored.
            ReceiveMailTask.ActionTypes actionType = m_mailNode.GetAction();

            // Open is absent from this list; GetProperties shows no MailConnection row for it
            // either.
            if (string.IsNullOrEmpty(m_mailNode.MailConnection) &&
                (actionType == ReceiveMailTask.ActionTypes.Get
                || actionType == ReceiveMailTask.ActionTypes.Delete
                || actionType == ReceiveMailTask.ActionTypes.GetList)
                )
            {
                bViewIsValid = false;
                reason = Res.Common.InvalidConnection;
            }
            else if (string.IsNullOrEmpty(m_mailNode.Local) && actionType == ReceiveMailTask.ActionTypes.Get)
            {
                // Only Get requires a local target here; Open also shows the local rows but is not
                // checked for them.
                bViewIsValid = false;
                reason = Res.ReceiveMail.LocalInvalid;
            }
            else if (string.IsNullOrEmpty(m_mailNode.MailVariable) && 
                (actionType == ReceiveMailTask.ActionTypes.Get
                || actionType == ReceiveMailTask.ActionTypes.Delete)
                )
            {
                bViewIsValid = false;
                reason = Res.ReceiveMail.MailInvalid;
            }
            else if (string.IsNullOrEmpty(m_mailNode.ResultVariable) && actionType == ReceiveMailTask.ActionTypes.GetList)
            {
                // GetList is the only action whose rows include ResultVariable, so it is the only
                // one that demands it.
                bViewIsValid = false;
                reason = Res.ReceiveMail.ResultInvalid;
            }
            else if (actionType == ReceiveMailTask.ActionTypes.Open)
            {
                // Decrypt needs both a key and a password, and signature checking needs a
                // certificate. Each test reads the shared value, so an empty string fails whether
                // the matching IsXVariable toggle selects a file connection or a variable.
                if (m_mailNode.Decrypt && string.IsNullOrEmpty(m_mailNode.PrivateKey))
                {
                    bViewIsValid = false;
                    reason = Res.ReceiveMail.PrivateKeyInvalid;
                }
                else if (m_mailNode.Decrypt && string.IsNullOrEmpty(m_mailNode.Password))
                {
                    bViewIsValid = false;
                    reason = Res.ReceiveMail.PasswordInvalid;
                }
                else if (m_mailNode.VerifySignature && string.IsNullOrEmpty(m_mailNode.Certificate))
                {
                    bViewIsValid = false;
                    reason = Res.ReceiveMail.CertificateInvalid;
                }
            }
        }

        /// <summary>
        /// Display strings for the action list, indexed by the numeric enum value. LoadProps
        /// indexes this array with (int)mailTask.Action and GetAction casts the found index back,
        /// so the order here must match the enum's numeric order for the round trip to hold.
        /// Example: an action stored as 1 shows the second entry, ActionOpen, and selecting that
        /// entry maps back to 1.
        /// </summary>
        private static string[] ActionTypesString = new string[]
        {
            Res.ReceiveMail.ActionGet,
            Res.ReceiveMail.ActionOpen,
            Res.ReceiveMail.ActionDelete,
            Res.ReceiveMail.ActionGetList,
        };

        /// <summary>
        /// Property bag edited by the grid: one public property per setting, plain backing fields,
        /// and a custom type descriptor that picks which properties appear. Values live only here
        /// until StoreProps. Toggles marked RefreshProperties(All) make the grid query
        /// GetProperties again, so rows appear and disappear as the toggles change.
        /// </summary>
        [SortProperties(
            "Name",
            "Description",
            "StopOnFailure",
            "Action",
            "ResultVariable",
            "IsLocalVariable",
            "Local",
            "LocalVariable",
            "OverwriteExisting",
            "MailConnection",
            "MailVariable",
            "IsFilterVariable",
            "Filter",
            "FilterVariable",
            "Decrypt",
            "IsPrivateKeyVariable",
            "PrivateKey",
            "PrivateKeyVariable",
            "Password",
            "VerifySignature",
            "IsCertificateVariable",
            "Certificate",
            "CertificateVariable",
            "IsSenderVariable",
            "Sender",
            "SenderVariable",
            "IsDateVariable",
            "Date",
            "DateVariable",
            "IsSubjectVariable",
            "Subject",
            "SubjectVariable",
            "IsBodyTextVariable",
            "BodyText",
            "BodyTextVariable",
            "IsBodyHtmlVariable",
            "BodyHtml",
            "BodyHtmlVariable",
            "IsAttachmentVariable",
            "Attachment",
            "AttachmentVariable"
        )]
        internal class ReceiveMailNode : ICustomTypeDescriptor, ISelectionNode, IDisposable
        {
            /// <summary>
            /// Keeps the task host for LoadProps and StoreProps and requires both designer
            /// services; construction throws rather than producing a node without them.
            /// </summary>
            public ReceiveMailNode(TaskHost taskHost, object connections)
            {
                // store the task host for later use
                m_taskHost = taskHost;

                // get the connection service
                IDtsConnectionService connService = (IDtsConnectionService)connections;
                // connections is cast directly, so a non-null object of another type throws
                // InvalidCastException before this check; only null reaches it.
                if (connService == null)
                    throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));
                m_connService = connService;

                // get the variable service
                IDtsVariableService varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                // The variable service is looked up on the host's site with an as-cast, so a
                // missing service and a service of the wrong type both arrive here as null.
                if (varService == null)
                    throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsVariableService"));
                m_varService = varService;
            }

            /// <summary>
            /// The finalizer calls the node's Dispose, which does no work.
            /// </summary>
            ~ReceiveMailNode()
            {
                Dispose();
            }

            /// <summary>
            /// Copies the host's name and description and every task setting into the node. Order
            /// matters because several setters clear a partner value. Action is set before Local,
            /// and each IsXVariable flag is set before its value, so the clearing happens first and
            /// the loaded value survives. Reversing a pair would wipe the stored value whenever the
            /// flag or action differed from the node's current one.
            /// </summary>
            public void LoadProps()
            {
                Name = m_taskHost.Name;
                Description = m_taskHost.Description;

                // Cast without a check; OnInitialize has already verified that the inner object is
                // a ReceiveMailTask.
                ReceiveMailTask mailTask = (ReceiveMailTask)m_taskHost.InnerObject;

                MailConnection = mailTask.MailConnection;

                StopOnFailure = mailTask.StopOnFailure;
                // Converts the enum to its display string by array index; a value outside 0 to 3
                // throws IndexOutOfRangeException.
                Action = ReceiveMailView.ActionTypesString[(int)mailTask.Action];
                ResultVariable = mailTask.Result;
                IsLocalVariable = mailTask.IsLocalVariable;
                Local = mailTask.Local;
                OverwriteExisting = mailTask.OverwriteExisting;
                MailVariable = mailTask.MailVariable;

                IsFilterVariable = mailTask.IsFilterVariable;
                Filter = mailTask.Filter;

                Decrypt = mailTask.Decrypt;
                IsPrivateKeyVariable = mailTask.IsPrivateKeyVariable;
                PrivateKey = mailTask.PrivateKey;
                // The password is read from the task's field directly, while StoreProps writes it
                // through the task's Password property.
                Password = mailTask.m_password;

                VerifySignature = mailTask.VerifySignature;
                IsCertificateVariable = mailTask.IsCertificateVariable;
                Certificate = mailTask.Certificate;

                IsSenderVariable = mailTask.IsSenderVariable;
                Sender = mailTask.Sender;

                IsDateVariable = mailTask.IsDateVariable;
                Date = mailTask.Date;

                IsSubjectVariable = mailTask.IsSubjectVariable;
                Subject = mailTask.Subject;

                IsBodyTextVariable = mailTask.IsBodyTextVariable;
                BodyText = mailTask.BodyText;

                IsBodyHtmlVariable = mailTask.IsBodyHtmlVariable;
                BodyHtml = mailTask.BodyHtml;

                IsAttachmentVariable = mailTask.IsAttachmentVariable;
                Attachment = mailTask.Attachment;
            }

            /// <summary>
            /// Mirror of LoadProps. The XVariable properties share fields with their plain
            /// counterparts, so each pair reaches the task as one value plus its IsXVariable flag,
            /// whichever row the user edited.
            /// </summary>
            public void StoreProps()
            {
                m_taskHost.Name = Name;
                m_taskHost.Description = Description;

                ReceiveMailTask mailTask = (ReceiveMailTask)m_taskHost.InnerObject;

                mailTask.MailConnection = MailConnection;

                mailTask.StopOnFailure = StopOnFailure;
                // GetAction turns the chosen display string back into the enum before storing.
                mailTask.Action = GetAction();
                mailTask.Result = ResultVariable;
                mailTask.IsLocalVariable = IsLocalVariable;
                mailTask.Local = Local;
                mailTask.OverwriteExisting = OverwriteExisting;
                mailTask.MailVariable = MailVariable;

                mailTask.IsFilterVariable = IsFilterVariable;
                mailTask.Filter = Filter;

                mailTask.Decrypt = Decrypt;
                mailTask.IsPrivateKeyVariable = IsPrivateKeyVariable;
                mailTask.PrivateKey = PrivateKey;
                mailTask.Password = Password;

                mailTask.VerifySignature = VerifySignature;
                mailTask.IsCertificateVariable = IsCertificateVariable;
                mailTask.Certificate = Certificate;

                mailTask.IsSenderVariable = IsSenderVariable;
                mailTask.Sender = Sender;

                mailTask.IsDateVariable = IsDateVariable;
                mailTask.Date = Date;

                mailTask.IsSubjectVariable = IsSubjectVariable;
                mailTask.Subject = Subject;

                mailTask.IsBodyTextVariable = IsBodyTextVariable;
                mailTask.BodyText = BodyText;

                mailTask.IsBodyHtmlVariable = IsBodyHtmlVariable;
                mailTask.BodyHtml = BodyHtml;

                mailTask.IsAttachmentVariable = IsAttachmentVariable;
                mailTask.Attachment = Attachment;
            }

            /// <summary>
            /// Linear search for the exact display string. If Action matches no entry, FindIndex
            /// returns -1, and the cast yields an enum value that matches no case in GetProperties
            /// and no action test in OnValidate. If two entries were equal, the first index would
            /// win.
            /// </summary>
            public ReceiveMailTask.ActionTypes GetAction()
            {
                int index = Array.FindIndex(ReceiveMailView.ActionTypesString,
                    item => item == Action);
                return (ReceiveMailTask.ActionTypes)index;
            }

            #region ICustomTypeDescriptor

            /// <summary>
            /// Nothing to release; the node holds only references to the host and the designer
            /// services.
            /// </summary>
            public void Dispose()
            {
            }

            /// <summary>
            /// This and the other pass-through descriptor members delegate to TypeDescriptor with
            /// noCustomTypeDesc set to true. That reads the class's own metadata and avoids
            /// recursing back into this descriptor.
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

            /// <summary>
            /// Builds the visible rows. The four general rows are always present, followed by the
            /// rows the current action needs, with each IsXVariable flag deciding whether the plain
            /// row or its Variable twin is shown. Example: Get with IsLocalVariable true yields
            /// nine rows: Name, Description, StopOnFailure, Action, MailConnection,
            /// IsLocalVariable, LocalVariable, OverwriteExisting and MailVariable.
            /// </summary>
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // The filtered full set for this type, from which single descriptors are picked by
                // name; Find is case-sensitive because its second argument is false.
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
                ArrayList properties = new ArrayList();
                properties.Add(pdc.Find("Name", false));
                properties.Add(pdc.Find("Description", false));
                properties.Add(pdc.Find("StopOnFailure", false));
                properties.Add(pdc.Find("Action", false));

                // Chosen once because both Get and Open show the local target.
                PropertyDescriptor actionLocal = IsLocalVariable ? pdc.Find("LocalVariable", false) : pdc.Find("Local", false);

                switch (GetAction())
                {
                    case ReceiveMailTask.ActionTypes.Get:
                        properties.Add(pdc.Find("MailConnection", false));
                        properties.Add(pdc.Find("IsLocalVariable", false));
                        properties.Add(actionLocal);
                        properties.Add(pdc.Find("OverwriteExisting", false));
                        properties.Add(pdc.Find("MailVariable", false));
                        break;
                    // Open has no connection row. It lists the local source, then the optional
                    // decrypt and signature groups, then six mail field pairs.
                    case ReceiveMailTask.ActionTypes.Open:
                        properties.Add(pdc.Find("IsLocalVariable", false));
                        properties.Add(actionLocal);

                        properties.Add(pdc.Find("Decrypt", false));
                        // The key and password rows appear only while Decrypt is on; turning
                        // Decrypt off hides them but leaves their values in the node, and
                        // StoreProps still writes them.
                        if (Decrypt)
                        {
                            properties.Add(pdc.Find("IsPrivateKeyVariable", false));
                            properties.Add(IsPrivateKeyVariable ? pdc.Find("PrivateKeyVariable", false) : pdc.Find("PrivateKey", false));
                            properties.Add(pdc.Find("Password", false));
                        }

                        properties.Add(pdc.Find("VerifySignature", false));
                        // The certificate rows follow the same show-only-when-on rule as the
                        // decrypt group.
                        if (VerifySignature)
                        {
                            properties.Add(pdc.Find("IsCertificateVariable", false));
                            properties.Add(IsCertificateVariable ? pdc.Find("CertificateVariable", false) : pdc.Find("Certificate", false));
                        }

                        properties.Add(pdc.Find("IsSenderVariable", false));
                        properties.Add(IsSenderVariable ? pdc.Find("SenderVariable", false) : pdc.Find("Sender", false));

                        properties.Add(pdc.Find("IsDateVariable", false));
                        properties.Add(IsDateVariable ? pdc.Find("DateVariable", false) : pdc.Find("Date", false));

                        properties.Add(pdc.Find("IsSubjectVariable", false));
                        properties.Add(IsSubjectVariable ? pdc.Find("SubjectVariable", false) : pdc.Find("Subject", false));

                        properties.Add(pdc.Find("IsBodyTextVariable", false));
                        properties.Add(IsBodyTextVariable ? pdc.Find("BodyTextVariable", false) : pdc.Find("BodyText", false));

                        properties.Add(pdc.Find("IsBodyHtmlVariable", false));
                        properties.Add(IsBodyHtmlVariable ? pdc.Find("BodyHtmlVariable", false) : pdc.Find("BodyHtml", false));

                        properties.Add(pdc.Find("IsAttachmentVariable", false));
                        properties.Add(IsAttachmentVariable ? pdc.Find("AttachmentVariable", false) : pdc.Find("Attachment", false));
                        break;
                    // Delete shows only the connection and MailVariable, the two fields OnValidate
                    // requires for it.
                    case ReceiveMailTask.ActionTypes.Delete:
                        properties.Add(pdc.Find("MailConnection", false));
                        properties.Add(pdc.Find("MailVariable", false));
                        break;
                    // GetList adds the filter, as a literal or a variable depending on
                    // IsFilterVariable, followed by the variable that receives the result.
                    case ReceiveMailTask.ActionTypes.GetList:
                        properties.Add(pdc.Find("MailConnection", false));
                        properties.Add(pdc.Find("IsFilterVariable", false));
                        properties.Add(IsFilterVariable ? pdc.Find("FilterVariable", false) : pdc.Find("Filter", false));
                        properties.Add(pdc.Find("ResultVariable", false));
                        break;
                }
                // An action outside the four cases falls through the switch, leaving only the four
                // general rows.
                PropertyDescriptor[] apdc = (PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor));
                return new PropertyDescriptorCollection(apdc);
            }

            /// <summary>
            /// An empty attribute array is passed rather than null, so the overload above runs its
            /// normal filtering.
            /// </summary>
            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[] {});
            }

            /// <summary>
            /// Every property belongs to the node itself, so the grid edits the node directly.
            /// </summary>
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            #endregion

            #region General

            /// <summary>
            /// Name and Description are copied to and from the task host itself, not the inner
            /// task.
            /// </summary>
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

            #endregion

            #region Settings

            /// <summary>
            /// Starts true through its field until LoadProps replaces it with the task's value.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "StopOnFailDescription")]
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

            /// <summary>
            /// The attributes name GetActionTypes as the source of the choices.
            /// RefreshProperties(All) makes the grid rebuild its rows whenever the action changes,
            /// which is how GetProperties swaps the action-specific rows in.
            /// </summary>
            [List("GetActionTypes")]
            [TypeConverter(typeof(ListConverter))]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "ActionDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public string Action
            {
                get
                {
                    return m_action;
                }
                set
                {
                    // Only a real change clears Local, so choosing the same action again keeps the
                    // local target.
                    if (m_action != value)
                    {
                        m_action = value;

                        // Local is shared by Get and Open; clearing it stops a value chosen under
                        // one action from carrying into another.
                        Local = string.Empty;
                    }
                }
            }

            /// <summary>
            /// Shown only for GetList, and OnValidate rejects GetList when it is empty.
            /// </summary>
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "ResultVariableDescription")]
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

            #region Local
            /// <summary>
            /// Like the other IsXVariable flags, switching it clears the shared value, because the
            /// same field holds a connection name in one mode and a variable name in the other.
            /// </summary>
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsLocalDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsLocalVariable
            {
                get
                {
                    return m_isLocalVariable;
                }
                set
                {
                    if (m_isLocalVariable != value)
                    {
                        m_isLocalVariable = value;

                        Local = string.Empty;
                    }
                }
            }

            /// <summary>
            /// Holds either a connection name or, through LocalVariable, a variable name, as
            /// IsLocalVariable selects; the Connection attribute names FileConnectionType.
            /// </summary>
            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "LocalDescription")]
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

            /// <summary>
            /// Alias of Local with a variable picker; reading or writing either property touches
            /// the same field.
            /// </summary>
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "LocalVarDescription")]
            public string LocalVariable
            {
                get
                {
                    return Local;
                }
                set
                {
                    Local = value;
                }
            }

            /// <summary>
            /// Shown only for Get.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "LocalCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "OverwriteDescription")]
            public bool OverwriteExisting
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

            #region Remote

            /// <summary>
            /// The Connection attribute names MailConnectionType, whose array lists the POP3, IMAP
            /// and EXCHANGE kinds.
            /// </summary>
            [Connection("MailConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "ConnectionDescription")]
            public string MailConnection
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

            /// <summary>
            /// Required by OnValidate for Get and Delete.
            /// </summary>
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "MailVarDescription")]
            public string MailVariable
            {
                get
                {
                    return m_mailVariable;
                }
                set
                {
                    m_mailVariable = value;
                }
            }

            /// <summary>
            /// Toggling clears Filter, so a literal filter is not carried over as a variable name
            /// or the reverse.
            /// </summary>
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsFilterDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsFilterVariable
            {
                get
                {
                    return m_isFilterVariable;
                }
                set
                {
                    if (m_isFilterVariable != value)
                    {
                        m_isFilterVariable = value;

                        Filter = string.Empty;
                    }
                }
            }

            /// <summary>
            /// The dialog attribute names ValidateFilter as the check for entered text.
            /// </summary>
            [TextDialog("Enter mail filter", "ValidateFilter", "plain")]
            [Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "FilterDescription")]
            public string Filter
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

            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "RemoteCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "FilterVarDescription")]
            public string FilterVariable
            {
                get
                {
                    return Filter;
                }
                set
                {
                    Filter = value;
                }
            }
            #endregion

            #region Decrypt

            /// <summary>
            /// Changing Decrypt refreshes the grid so the key and password rows show or hide; the
            /// values themselves are not cleared.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "DecryptCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsEncryptedDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool Decrypt
            {
                get
                {
                    return m_decrypt;
                }
                set
                {
                    m_decrypt = value;
                }
            }

            /// <summary>
            /// Switching between a key file connection and a variable clears PrivateKey for the
            /// same reason as the other toggles.
            /// </summary>
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "DecryptCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsPrivateKeyDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsPrivateKeyVariable
            {
                get
                {
                    return m_isPrivateKeyVariable;
                }
                set
                {
                    if (m_isPrivateKeyVariable != value)
                    {
                        m_isPrivateKeyVariable = value;

                        PrivateKey = string.Empty;
                    }
                }
            }

            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "DecryptCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "PrivateKeyDescription")]
            public string PrivateKey
            {
                get
                {
                    return m_privateKey;
                }
                set
                {
                    m_privateKey = value;
                }
            }

            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "DecryptCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "PrivateKeyVarDescription")]
            public string PrivateKeyVariable
            {
                get
                {
                    return PrivateKey;
                }
                set
                {
                    PrivateKey = value;
                }
            }

            /// <summary>
            /// PasswordPropertyText masks the value in the grid; the string itself is kept
            /// unchanged in m_password.
            /// </summary>
            [PasswordPropertyText(true)]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "DecryptCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "PasswordDescription")]
            public string Password
            {
                get
                {
                    return m_password;
                }
                set
                {
                    m_password = value;
                }
            }

            #endregion

            #region Signature

            /// <summary>
            /// Follows the same refresh pattern as Decrypt: the certificate rows appear only while
            /// this is on.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "SignatureCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "VerifySignatureDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool VerifySignature
            {
                get
                {
                    return m_verifySignature;
                }
                set
                {
                    m_verifySignature = value;
                }
            }

            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "SignatureCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsCertificateDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsCertificateVariable
            {
                get
                {
                    return m_isCertificateVariable;
                }
                set
                {
                    if (m_isCertificateVariable != value)
                    {
                        m_isCertificateVariable = value;

                        Certificate = string.Empty;
                    }
                }
            }

            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "SignatureCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "CertificateDescription")]
            public string Certificate
            {
                get
                {
                    return m_certificate;
                }
                set
                {
                    m_certificate = value;
                }
            }

            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "SignatureCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "CertificateVarDescription")]
            public string CertificateVariable
            {
                get
                {
                    return Certificate;
                }
                set
                {
                    Certificate = value;
                }
            }
            #endregion

            #region Mail
            /// <summary>
            /// Each of the six Open-only mail fields follows the same pattern: an IsXVariable
            /// toggle that clears the shared value, a plain property whose Connection attribute
            /// names FileConnectionType, and a Variable twin over the same field.
            /// </summary>
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsSenderDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsSenderVariable
            {
                get
                {
                    return m_isSenderVariable;
                }
                set
                {
                    if (m_isSenderVariable != value)
                    {
                        m_isSenderVariable = value;

                        Sender = string.Empty;
                    }
                }
            }

            /// <summary>
            /// Shares m_sender with SenderVariable; IsSenderVariable decides which of the two rows
            /// the grid offers.
            /// </summary>
            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "SenderDescription")]
            public string Sender
            {
                get
                {
                    return m_sender;
                }
                set
                {
                    m_sender = value;
                }
            }

            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "SenderVarDescription")]
            public string SenderVariable
            {
                get
                {
                    return Sender;
                }
                set
                {
                    Sender = value;
                }
            }

            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsDateDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsDateVariable
            {
                get
                {
                    return m_isDateVariable;
                }
                set
                {
                    if (m_isDateVariable != value)
                    {
                        m_isDateVariable = value;

                        Date = string.Empty;
                    }
                }
            }

            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "DateDescription")]
            public string Date
            {
                get
                {
                    return m_date;
                }
                set
                {
                    m_date = value;
                }
            }

            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "DateVarDescription")]
            public string DateVariable
            {
                get
                {
                    return Date;
                }
                set
                {
                    Date = value;
                }
            }

            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsSubjectDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsSubjectVariable
            {
                get
                {
                    return m_isSubjectVariable;
                }
                set
                {
                    if (m_isSubjectVariable != value)
                    {
                        m_isSubjectVariable = value;

                        Subject = string.Empty;
                    }
                }
            }

            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "SubjectDescription")]
            public string Subject
            {
                get
                {
                    return m_subject;
                }
                set
                {
                    m_subject = value;
                }
            }

            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "SubjectVarDescription")]
            public string SubjectVariable
            {
                get
                {
                    return Subject;
                }
                set
                {
                    Subject = value;
                }
            }

            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsBodyTextDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsBodyTextVariable
            {
                get
                {
                    return m_isBodyTextVariable;
                }
                set
                {
                    if (m_isBodyTextVariable != value)
                    {
                        m_isBodyTextVariable = value;

                        BodyText = string.Empty;
                    }
                }
            }

            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "BodyTextDescription")]
            public string BodyText
            {
                get
                {
                    return m_bodyText;
                }
                set
                {
                    m_bodyText = value;
                }
            }

            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "BodyTextVarDescription")]
            public string BodyTextVariable
            {
                get
                {
                    return BodyText;
                }
                set
                {
                    BodyText = value;
                }
            }

            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsBodyHtmlDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsBodyHtmlVariable
            {
                get
                {
                    return m_isBodyHtmlVariable;
                }
                set
                {
                    if (m_isBodyHtmlVariable != value)
                    {
                        m_isBodyHtmlVariable = value;

                        BodyHtml = string.Empty;
                    }
                }
            }

            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "BodyHtmlDescription")]
            public string BodyHtml
            {
                get
                {
                    return m_bodyHtml;
                }
                set
                {
                    m_bodyHtml = value;
                }
            }

            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "BodyHtmlVarDescription")]
            public string BodyHtmlVariable
            {
                get
                {
                    return BodyHtml;
                }
                set
                {
                    BodyHtml = value;
                }
            }

            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "IsAttachmentDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsAttachmentVariable
            {
                get
                {
                    return m_isAttachmentVariable;
                }
                set
                {
                    if (m_isAttachmentVariable != value)
                    {
                        m_isAttachmentVariable = value;

                        Attachment = string.Empty;
                    }
                }
            }

            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "AttachmentDescription")]
            public string Attachment
            {
                get
                {
                    return m_attachment;
                }
                set
                {
                    m_attachment = value;
                }
            }

            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.ReceiveMail), "MailCategory")]
            [LocalizablePropertyDescription(typeof(Res.ReceiveMail), "AttachmentVarDescription")]
            public string AttachmentVariable
            {
                get
                {
                    return Attachment;
                }
                set
                {
                    Attachment = value;
                }
            }
            #endregion

            #region Private
            /// <summary>
            /// Hidden from the grid by Browsable(false) but still readable by code that holds the
            /// node.
            /// </summary>
            [Browsable(false)]
            public TaskHost Host
            {
                get
                {
                    return m_taskHost;
                }
            }

            /// <summary>
            /// Connection kinds offered for MailConnection; a new array is built on each read, so
            /// no caller shares or alters one list.
            /// </summary>
            [Browsable(false)]
            public string[] MailConnectionType
            {
                get
                {
                    return new string[] { "POP3", "IMAP", "EXCHANGE" };
                }
            }
            /// <summary>
            /// Connection kinds offered for the local target and for the Open-only key, certificate
            /// and mail field rows.
            /// </summary>
            [Browsable(false)]
            public string[] FileConnectionType
            {
                get
                {
                    return new string[] { "FILE", "FLATFILE" };
                }
            }

            /// <summary>
            /// Returns the shared display array as object[] through array covariance, so the
            /// choices come in the same order GetAction and LoadProps index by.
            /// </summary>
            public object[] GetActionTypes()
            {
                return ActionTypesString;
            }

            public bool ValidateFilter(string value, ref string errMessage)
            {
                bool validFilter = true;
                return validFilter;
            }
            #endregion

            #region private data
            
            // taskhost
            private TaskHost m_taskHost;

            // connection service
            private IDtsConnectionService m_connService;

            // variable service
            private IDtsVariableService m_varService;

            // settings
            private string m_name;
            /// <summary>
            /// Name and description start null until LoadProps fills them from the task host.
            /// </summary>
            private string m_description;

            // settings
            private bool m_stopOnFail = true;
            /// <summary>
            /// Most string fields start empty, so before LoadProps most settings read as blank
            /// rather than null.
            /// </summary>
            private string m_result = string.Empty;

            // connection
            private string m_connection;

            // local
            private string m_local = string.Empty;

            // remote
            private string m_mailVariable = string.Empty;
            private string m_filter = string.Empty;

            // decrypt
            private string m_privateKey = string.Empty;
            /// <summary>
            /// Held as entered and copied to the task by StoreProps.
            /// </summary>
            private string m_password = string.Empty;

            // signature
            private string m_certificate = string.Empty;

            // mail
            private string m_sender = string.Empty;
            private string m_date = string.Empty;
            private string m_subject = string.Empty;
            private string m_bodyText = string.Empty;
            private string m_bodyHtml = string.Empty;
            private string m_attachment = string.Empty;

            // configuration
            private string m_action = string.Empty;
            /// <summary>
            /// Every flag starts false, so before LoadProps each pair shows its plain row and the
            /// decrypt and signature groups are hidden.
            /// </summary>
            private bool m_isLocalVariable = false;
            private bool m_overwriteExisting = false;
            private bool m_isFilterVariable = false;

            /// <summary>
            /// Decrypt and VerifySignature off means a fresh node passes the Open-only key and
            /// certificate checks in OnValidate.
            /// </summary>
            private bool m_decrypt = false;
            private bool m_isPrivateKeyVariable = false;

            private bool m_verifySignature = false;
            private bool m_isCertificateVariable = false;

            private bool m_isSenderVariable = false;
            private bool m_isDateVariable = false;
            private bool m_isSubjectVariable = false;
            private bool m_isBodyTextVariable = false;
            private bool m_isBodyHtmlVariable = false;
            private bool m_isAttachmentVariable = false;
            #endregion
        }
    }
}
