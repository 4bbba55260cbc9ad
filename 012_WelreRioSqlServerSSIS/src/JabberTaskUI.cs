/*
 * Provides the SQL Server Integration Services designer editor for JabberTask. JabberTaskUI
 * receives a TaskHost and the connection service, and GetView builds a JabberForm whose single tab
 * is a JabberView holding a property grid. The view wraps the task in a JabberNode. The node
 * copies the task's settings into display-friendly properties in OnInitialize, and OnCommit writes
 * them back. OnValidate checks the fields that the chosen action needs. Through
 * ICustomTypeDescriptor the node shows only the properties for the current action, each in literal
 * or variable form. It can also fetch and cache the contact list of the chosen Jabber connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;

using ST = Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Entry point the designer calls for this task. Initialize must succeed before GetView,
    /// because GetView throws while m_task is still null.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JabberTaskUI : Microsoft.SqlServer.Dts.Runtime.Design.IDtsTaskUI
    {
        #region Private members

        /// <summary>
        /// ST Host of the job control.
        /// </summary>
        private TaskHost m_task;

        /// <summary>
        /// Taken from the designer's service provider in Initialize and passed through JabberForm
        /// to JabberView. Each JabberNode later uses it to look up connection managers by name.
        /// </summary>
        private IDtsConnectionService m_connectionService;

        #endregion

        #region IDtsTaskUI Members

        public void Delete(IWin32Window parentWindow)
        {
        }

        public ContainerControl GetView()
        {
            if (m_task == null)
                throw new Exception(Res.Jabber.TaskNotInitialized);
            // Builds a new form on every call, each wrapping the same task host. Grid edits reach
            // the task only when the view commits them.
            return new JabberForm(m_task, m_connectionService);
        }

        /// <summary>
        /// Every check runs before any field is stored, and m_task is assigned last. A call that
        /// throws therefore leaves the object uninitialized, and GetView keeps rejecting it.
        /// </summary>
        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            if (!(taskHost.InnerObject is JabberTask))
                throw new ArgumentException(Res.Jabber.MustInitializeToTask, "taskHost");
            if (serviceProvider == null)
                throw new ApplicationException(Res.Common.ServiceProviderRequired);

            // connection manager service
            m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (m_connectionService == null)
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));

            m_task = taskHost;
        }

        public void New(IWin32Window parentWindow)
        {
        }

        #endregion
    }

    /// <summary>
    /// Dialog shell from BaseTaskUI with one General tab. The title, icon and description come from
    /// Res.Jabber.
    /// </summary>
    class JabberForm : BaseTaskUI
    {
        public JabberForm(TaskHost task, object connections)
            : base(Res.Jabber.Title, Res.Jabber.TaskIcon, Res.Jabber.Description, task, connections)
        {
            // A null host and a host that wraps any other task type both end here.
            if (task == null || !(task.InnerObject is JabberTask))
                throw new ArgumentNullException("task", Res.Jabber.CantInitializeNonTask);

            if (connections == null)
                throw new ArgumentNullException("connections");

            // Registers JabberView as the only view. The host later drives it through
            // OnInitialize, OnValidate and OnCommit.
            this.DTSTaskUIHost.AddView(
                Res.Jabber.GeneralTab,
                new JabberView(),
                null);
        }

        #region Event Handlers

        protected override void OnOK(object sender, System.EventArgs e)
        {
            base.OnOK(sender, e);
        }

        protected override void OnCancel(object sender, System.EventArgs e)
        {
            // Closes the form through base.Close rather than through base.OnCancel.
            base.Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
        }

        #endregion
    }

    /// <summary>
    /// User control that shows a JabberNode in a property grid and answers the designer's view
    /// callbacks for it.
    /// </summary>
    [HelpContext("http://www.vendor.example/ssis/jabber-task")]
    class JabberView : System.Windows.Forms.UserControl, IDisposable, IDTSTaskUIView
    {
        #region Private members

        /// <summary>
        /// Created in OnInitialize. OnCommit, OnValidate and Dispose all dereference it, so they
        /// rely on OnInitialize having run first.
        /// </summary>
        private JabberNode m_jabberNode;

        #endregion

        #region Public constructor and destructor

        internal JabberView()
        {
            // Initialize form components.
            InitializeComponent();
        }

        ~JabberView()
        {
            base.Dispose();
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Docked to fill the control. OnInitialize sets its selected object to the JabberNode, and
        /// the grid then reads the node's properties through its ICustomTypeDescriptor members.
        /// </summary>
        private BasePropertyGrid propertyGridGeneral;

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
            // JabberView
            // 
            this.Controls.Add(this.propertyGridGeneral);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "JabberView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }

        #endregion

        #region IDTSTaskUIView Members

        /// <summary>
        /// Explicit re-implementation of IDisposable: it disposes the control first and then the
        /// node.
        /// </summary>
        void IDisposable.Dispose()
        {
            base.Dispose();

            m_jabberNode.Dispose();
        }

        /// <summary>
        /// StoreProps copies every node value into the task host and the JabberTask. Until this
        /// runs, the task keeps its previous settings.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            m_jabberNode.StoreProps();
        }

        /// <summary>
        /// Checks the host, loads the node, then binds the grid. Binding comes after LoadProps so
        /// the grid opens on the task's stored values.
        /// </summary>
        public void OnInitialize(
            IDTSTaskUIHost treeHost,
            System.Windows.Forms.TreeNode viewNode,
            object taskHost,
            object connections)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            // A taskHost that is not a TaskHost fails this cast with InvalidCastException before
            // the type check below.
            TaskHost host = (TaskHost)taskHost;
            if (!(host.InnerObject is JabberTask))
                throw new ArgumentException(Res.Jabber.MustInitializeToTask, "taskHost");

            // Populate node data object
            m_jabberNode = new JabberNode(host, connections);
            m_jabberNode.LoadProps();

            // Assign the base shell of the node data
            this.propertyGridGeneral.LocalizableSelectedObject = m_jabberNode;
        }

        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
            // Called before we leave a view
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// The checks are nested, so only the first failing one sets bViewIsValid to false and
        /// supplies its reason. When every check passes, both ref values keep what the caller
        /// passed in. For example, Send with an empty Body but a non-empty Html passes the body
        /// check.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            // Converts the displayed action string back to the enum once, so that all the
            // action-dependent checks below compare against the same value.
            JabberTask.ActionTypes action = m_jabberNode.GetAction();

            // Check for valid Name
            if (string.IsNullOrEmpty(m_jabberNode.Name.Trim()))
            {
                bViewIsValid = false;
                reason = Res.Common.HostNameCannotBeEmpty;
            }
            else
            {
                // Check for valid connection
                if (string.IsNullOrEmpty(m_jabberNode.JabberConnection))
                {
                    bViewIsValid = false;
                    reason = Res.Jabber.ConnectionInvalid;
                }
                else
                {
                    // Check for recipient
                    if (string.IsNullOrEmpty(m_jabberNode.Recipient) && action == JabberTask.ActionTypes.Send)
                    {
                        bViewIsValid = false;
                        reason = Res.Jabber.RecipientInvalid;
                    }
                    else
                    {
                        // Check for body/html
                        if (string.IsNullOrEmpty(m_jabberNode.Body) && string.IsNullOrEmpty(m_jabberNode.Html) && action == JabberTask.ActionTypes.Send)
                        {
                            bViewIsValid = false;
                            reason = Res.Jabber.BodyOrHtmlInvalid;
                        }
                        else
                        {
                            // Check for result
                            if (string.IsNullOrEmpty(m_jabberNode.ResultVariable) && action == JabberTask.ActionTypes.Receive)
                            {
                                bViewIsValid = false;
                                reason = Res.Jabber.ResultInvalid;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region JabberNode

        /// <summary>
        /// The position of each string is converted to and from JabberTask.ActionTypes in LoadProps
        /// and GetAction. Reordering this array changes which action a stored task shows and saves.
        /// </summary>
        static string[] ActionTypesString = new string[] {
            Res.Jabber.ActionSendMessage,
            Res.Jabber.ActionReceiveMessage
        };

        /// <summary>
        /// Indexed the same way by LoadProps and GetMessageType. For example, the third entry
        /// corresponds to MessageTypes value 2.
        /// </summary>
        static string[] MessageTypesString = new string[] {
            Res.Jabber.MTNormal,
            Res.Jabber.MTChat,
            Res.Jabber.MTGroupChat,
            Res.Jabber.MTHeadline,
            Res.Jabber.MTError
        };

        /// <summary>
        /// Property bag shown in the grid. It names every property, including both the literal and
        /// variable forms, so add or rename entries here together with the properties. LoadProps
        /// and StoreProps move the values between this bag and the task.
        /// </summary>
        [SortPropertiesAttribute(new string[] {
            "Name",
            "Description",
            "Action",
            "JabberConnection",
            "Type", 
            "IsRecipientVariable", "Recipient", "RecipientVariable", 
            "IsSenderVariable", "Sender", "SenderVariable",
            "Thread",
            "IsSubjectVariable", "Subject", "SubjectVariable",
            "IsBodyVariable", "Body", "BodyVariable",
            "IsHtmlVariable", "Html", "HtmlVariable",
            "Timeout", 
            "ResultVariable"
        })]
        internal class JabberNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            // Host
            private Microsoft.SqlServer.Dts.Runtime.TaskHost m_taskHost = null;

            // Connection Service
            private IDtsConnectionService m_connService = null;

            // Variable Service
            private IDtsVariableService m_varService = null;

            // Roaster cache
            private DualHashtable m_rosterCache = null;

            // Common
            private string m_name;
            private string m_description;
            // Holds a display string from ActionTypesString, not the enum. GetAction converts it
            // when the enum is needed.
            private string m_action;
            private string m_connection;

            // Send
            private string m_type;
            // A single flag backs both IsRecipientVariable and IsSenderVariable. Toggling one
            // therefore also changes the other.
            private bool m_isMessengerVariable;
            // Backs Recipient, RecipientVariable, Sender and SenderVariable alike. A value entered
            // while sending is still there after switching the action to receive.
            private string m_messenger;
            private string m_thread;

            private bool m_isSubjectVariable;
            private string m_subject;

            private bool m_isBodyVariable;
            private string m_body;

            private bool m_isHtmlVariable;
            private string m_html;

            // Receive
            private string m_result;
            // Copied to and from JabberTask.Timeout unchanged, with no range check.
            private int m_timeout;

            public JabberNode(TaskHost taskHost, object connections)
            {
                // Named attributes
                m_taskHost = taskHost;

                // A non-null object of another type throws InvalidCastException on this cast. Only
                // null reaches the check below.
                IDtsConnectionService cnService = (IDtsConnectionService)connections;
                if (cnService == null)
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
                m_connService = cnService; // store connection service

                // Obtained from the task host's site. Construction fails if the site offers no
                // IDtsVariableService.
                m_varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (m_varService == null)
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
            }

            ~JabberNode()
            {
                Dispose();
            }

            // Copies the task's current settings into the node. The Action and Type enums become
            // display strings by indexing the string arrays.
            public void LoadProps()
            {
                // Common
                Name = m_taskHost.Name;
                Description = m_taskHost.Description;
                JabberTask jt = (JabberTask)m_taskHost.InnerObject;
                // An Action value outside the array's range, which holds two entries, throws
                // IndexOutOfRangeException here.
                Action = ActionTypesString[(int)jt.Action];
                JabberConnection = jt.JabberConnection;
                Type = MessageTypesString[(int)jt.Type];
                // Writes the shared recipient/sender flag and value straight to their fields,
                // since both property pairs read the same storage.
                m_isMessengerVariable = jt.IsMessengerVariable;
                m_messenger = jt.Messenger;
                Thread = jt.Thread;
                // Each flag is set before its value. Flipping a flag clears the value, so the
                // reverse order would wipe the value that was just loaded.
                IsSubjectVariable = jt.IsSubjectVariable;
                Subject = jt.Subject;
                IsBodyVariable = jt.IsBodyVariable;
                Body = jt.Body;
                IsHtmlVariable = jt.IsHtmlVariable;
                Html = jt.Html;

                ResultVariable = jt.Result;
                Timeout = jt.Timeout;
            }

            // Writes every field back regardless of the action, so settings of the inactive
            // action, such as Timeout while sending, remain on the task.
            public void StoreProps()
            {
                // Common
                m_taskHost.Name = Name;
                m_taskHost.Description = Description;
                JabberTask jt = (JabberTask)m_taskHost.InnerObject;
                // A display string that matches no array entry gives index -1, which is then cast
                // to the enum.
                jt.Action = GetAction();
                jt.JabberConnection = JabberConnection;
                jt.Type = GetMessageType();
                jt.IsMessengerVariable = m_isMessengerVariable;
                jt.Messenger = m_messenger;
                jt.Thread = Thread;
                jt.IsSubjectVariable = IsSubjectVariable;
                jt.Subject = Subject;
                jt.IsBodyVariable = IsBodyVariable;
                jt.Body = Body;
                jt.IsHtmlVariable = IsHtmlVariable;
                jt.Html = Html;

                jt.Result = ResultVariable;
                jt.Timeout = Timeout;
            }

            // Array.FindIndex returns the position of the first equal string, or -1 when none
            // matches. For example, an Action equal to the second entry gives 1, which is then
            // cast to ActionTypes.
            public JabberTask.ActionTypes GetAction()
            {
                // Find index of selected element in ActionTypesString array.
                // In our array element's index will mach the enum value.
                int i = Array.FindIndex<string>(ActionTypesString, delegate(string item)
                {
                    return item == Action;
                });
                return (JabberTask.ActionTypes)i;
            }

            // Same lookup as GetAction, over MessageTypesString and Type.
            public JabberTask.MessageTypes GetMessageType()
            {
                int i = Array.FindIndex<string>(MessageTypesString, delegate(string item)
                {
                    return item == Type;
                });
                return (JabberTask.MessageTypes)i;
            }

            #region IDisposable Members

            public void Dispose()
            {
            }

            #endregion

            #region ICustomTypeDescriptor Members

            /// <summary>
            /// Returns an array of custom attributes of type Attribute.
            /// </summary>
            public AttributeCollection GetAttributes()
            {
                // Passing true makes TypeDescriptor skip this object's own ICustomTypeDescriptor
                // members. Without it, these calls would recurse back into themselves.
                return TypeDescriptor.GetAttributes(this, true);
            }

            /// <summary>
            /// Returns the class name of this object.
            /// </summary>
            public string GetClassName()
            {
                return TypeDescriptor.GetClassName(this, true);
            }

            /// <summary>
            /// Returns the name of this object.
            /// </summary>
            public string GetComponentName()
            {
                return TypeDescriptor.GetComponentName(this, true);
            }

            /// <summary>
            /// Returns a TypeConverter for this object.
            /// </summary>
            public TypeConverter GetConverter()
            {
                return TypeDescriptor.GetConverter(this, true);
            }

            /// <summary>
            /// Returns the default event of this class.
            /// </summary>
            public EventDescriptor GetDefaultEvent()
            {
                return TypeDescriptor.GetDefaultEvent(this, true);
            }

            /// <summary>
            /// Returns the default property of this class.
            /// </summary>
            public PropertyDescriptor GetDefaultProperty()
            {
                return TypeDescriptor.GetDefaultProperty(this, true);
            }

            /// <summary>
            /// Returns an editor of the specified type
            /// </summary>
            /// <param name="editorBaseType"></param>
            /// <returns></returns>
            public object GetEditor(System.Type editorBaseType)
            {
                return TypeDescriptor.GetEditor(this, editorBaseType, true);
            }

            /// <summary>
            /// Returns the event collection for this class.
            /// </summary>
            public EventDescriptorCollection GetEvents(Attribute[] attributes)
            {
                return TypeDescriptor.GetEvents(this, attributes, true);
            }

            /// <summary>
            /// Returns the event collection.
            /// </summary>
            public EventDescriptorCollection GetEvents()
            {
                return TypeDescriptor.GetEvents(this, true);
            }

            /// <summary>
            /// Returns the property collection for this class.
            /// </summary>
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // Intiialize all possible properties
                PropertyDescriptorCollection coll = TypeDescriptor.GetProperties(this, attributes, true);

                // List of properties that will active in our case
                ArrayList arrProp = new ArrayList();
                // Name, Description, Action and JabberConnection are listed for every action. The
                // list below adds the action-specific ones, so the grid shows only what applies.
                arrProp.Add(coll.Find("Name", false));
                arrProp.Add(coll.Find("Description", false));
                arrProp.Add(coll.Find("Action", false));
                arrProp.Add(coll.Find("JabberConnection", false));

                // Dinamic properties are avaialble only if choosen sub type has appropriate attributes
                switch (GetAction())
                {
                    // For example, with IsBodyVariable true the grid shows BodyVariable and hides
                    // Body. Both edit m_body, so only the editor changes.
                    case JabberTask.ActionTypes.Send:
                        // Dynamic properties
                        PropertyDescriptor recipient = IsRecipientVariable ? coll.Find("RecipientVariable", false) : coll.Find("Recipient", false);
                        PropertyDescriptor subject = IsSubjectVariable ? coll.Find("SubjectVariable", false) : coll.Find("Subject", false);
                        PropertyDescriptor body = IsBodyVariable ? coll.Find("BodyVariable", false) : coll.Find("Body", false);
                        PropertyDescriptor html = IsHtmlVariable ? coll.Find("HtmlVariable", false) : coll.Find("Html", false);

                        // List of properties that will be active when sending
                        arrProp.Add(coll.Find("Type", false));
                        arrProp.Add(coll.Find("IsRecipientVariable", false));
                        arrProp.Add(recipient);
                        arrProp.Add(coll.Find("Thread", false));
                        arrProp.Add(coll.Find("IsSubjectVariable", false));
                        arrProp.Add(subject);
                        arrProp.Add(coll.Find("IsBodyVariable", false));
                        arrProp.Add(body);
                        arrProp.Add(coll.Find("IsHtmlVariable", false));
                        arrProp.Add(html);
                        break;
                    // Receive shows the result variable, the sender in literal or variable form,
                    // and the timeout. All message-composition properties stay hidden.
                    case JabberTask.ActionTypes.Receive:
                        // Dynamic properties
                        PropertyDescriptor sender = IsSenderVariable ? coll.Find("SenderVariable", false) : coll.Find("Sender", false);

                        // List of properties that will be active when receiving
                        arrProp.Add(coll.Find("ResultVariable", false));
                        arrProp.Add(coll.Find("IsSenderVariable", false));
                        arrProp.Add(sender);
                        arrProp.Add(coll.Find("Timeout", false));
                        break;
                    default:
                        // Reached when GetAction found no match, for instance while Action is
                        // still null before LoadProps has run.
                        throw new ApplicationException("Unhandled action type.");
                }

                // Convert ArrayList to PropertyDescriptor[]
                PropertyDescriptor[] aProps = (PropertyDescriptor[])arrProp.ToArray(typeof(PropertyDescriptor));

                // Setup a new collection
                return new PropertyDescriptorCollection(aProps);
            }

            /// <summary>
            /// Returns the property collection for this class.
            /// </summary>
            public PropertyDescriptorCollection GetProperties()
            {
                // An empty filter array lets every property through to the selection above.
                return GetProperties(new Attribute[] { });
            }

            /// <summary>
            /// Returns the owner of the property.
            /// </summary>
            /// <param name="pd">A PropertyDescriptor describing the property whose owner will be returned.</param>
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                // Every listed descriptor belongs to this node, so the grid edits this object
                // directly.
                return this;
            }

            #endregion

            #region Common properties

            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "NameDescription")]
            public string Name
            {
                get { return m_name; }
                set { m_name = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DescDescription")]
            public string Description
            {
                get { return m_description; }
                set { m_description = value; }
            }

            // The ListAttribute names GetActionTypes as the source of the drop-down.
            // RefreshProperties.All makes the grid call GetProperties again after each change,
            // which swaps between the Send and Receive property sets.
            [WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetActionTypes")]
            [System.ComponentModel.Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "ActionDescription")]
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
                    }
                }
            }

            // The ConnectionAttribute names the JabberConnectionType property by string. Changing
            // the value drops the cached roster, so the next GetRoster call queries the newly
            // chosen connection.
            [TypeConverter(typeof(ConnectionEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.ConnectionAttribute("JabberConnectionType")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "ConnectionDescription")]
            public string JabberConnection
            {
                get { return m_connection; }
                set
                {
                    if (m_connection != value)
                    {
                        m_connection = value;

                        // Cache must be reset for this new connection
                        m_rosterCache = null;
                    }
                }
            }

            #endregion Common properties

            #region Send properties

            // Chosen from GetMessageTypes and stored as a display string. StoreProps converts it
            // with GetMessageType.
            [TypeConverter(typeof(ListConverter))]
            [WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetMessageTypes")]
            [System.ComponentModel.Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "TypeDescription")]
            public string Type
            {
                get { return m_type; }
                set { m_type = value; }
            }

            // Toggling clears m_messenger, so a typed address is not left behind as a variable
            // name, or a variable name as an address. RefreshProperties.All then swaps Recipient
            // and RecipientVariable in the grid.
            [NonEssentialAttribute]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "IsRecipientDescription")]
            public bool IsRecipientVariable
            {
                get { return m_isMessengerVariable; }
                set 
                {
                    if (m_isMessengerVariable != value)
                    {
                        m_isMessengerVariable = value;
                        m_messenger = string.Empty;
                    }
                }
            }

            // Literal form, edited through MessengerEditor. It shares m_messenger with
            // RecipientVariable.
            [System.ComponentModel.Editor(typeof(MessengerEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "RecipientDescription")]
            public string Recipient
            {
                get { return m_messenger; }
                set { m_messenger = value; }
            }

            // Variable form of the same value. It stores the variable's name in m_messenger.
            [WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "RecipientVarDescription")]
            public string RecipientVariable
            {
                get { return m_messenger; }
                set { m_messenger = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "ThreadDescription")]
            public string Thread
            {
                get { return m_thread; }
                set { m_thread = value; }
            }

            // Clears the subject through the Subject property when switching forms.
            // SubjectVariable reads the same field.
            [NonEssentialAttribute]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "IsSubjectDescription")]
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

            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "SubjectDescription")]
            public string Subject
            {
                get { return m_subject; }
                set { m_subject = value; }
            }

            [WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "SubjectVarDescription")]
            public string SubjectVariable
            {
                get { return m_subject; }
                set { m_subject = value; }
            }

            // Same pattern as IsSubjectVariable, for the shared m_body.
            [NonEssentialAttribute]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "IsBodyDescription")]
            public bool IsBodyVariable
            {
                get { return m_isBodyVariable; }
                set
                {
                    if (m_isBodyVariable != value)
                    {
                        m_isBodyVariable = value;
                        Body = string.Empty;
                    }
                }
            }

            // Edited in a text dialog. It shares m_body with BodyVariable.
            [TextDialogAttribute("Enter the message body")]
            [System.ComponentModel.Editor(typeof(TextDialogEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "BodyDescription")]
            public string Body
            {
                get { return m_body; }
                set { m_body = value; }
            }

            [WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "BodyVarDescription")]
            public string BodyVariable
            {
                get { return m_body; }
                set { m_body = value; }
            }

            // Same pattern as IsSubjectVariable, for the shared m_html.
            [NonEssentialAttribute]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "IsHtmlDescription")]
            public bool IsHtmlVariable
            {
                get { return m_isHtmlVariable; }
                set
                {
                    if (m_isHtmlVariable != value)
                    {
                        m_isHtmlVariable = value;
                        Html = string.Empty;
                    }
                }
            }

            // Edited in a text dialog. It shares m_html with HtmlVariable.
            [TextDialogAttribute("Enter the message HTML")]
            [System.ComponentModel.Editor(typeof(TextDialogEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "HtmlDescription")]
            public string Html
            {
                get { return m_html; }
                set { m_html = value; }
            }

            [WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "HtmlVarDescription")]
            public string HtmlVariable
            {
                get { return m_html; }
                set { m_html = value; }
            }

            #endregion Send properties

            #region Receive properties

            // Shown only for Receive. OnValidate rejects Receive when it is empty.
            [WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "ResultVariableDescription")]
            public string ResultVariable
            {
                get { return m_result; }
                set { m_result = value; }
            }

            // Alias of IsRecipientVariable over the same flag. It clears m_messenger when toggled,
            // and RefreshProperties.All swaps Sender and SenderVariable in the grid.
            [NonEssentialAttribute]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "IsSenderDescription")]
            public bool IsSenderVariable
            {
                get { return m_isMessengerVariable; }
                set
                {
                    if (m_isMessengerVariable != value)
                    {
                        m_isMessengerVariable = value;
                        m_messenger = string.Empty;
                    }
                }
            }

            // Literal sender form, edited through MessengerEditor. It shares m_messenger with all
            // the recipient forms.
            [System.ComponentModel.Editor(typeof(MessengerEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "SenderDescription")]
            public string Sender
            {
                get { return m_messenger; }
                set { m_messenger = value; }
            }

            [WelreRio.SqlServer.SSIS.Attributes.VariableAttribute]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "SenderVarDescription")]
            public string SenderVariable
            {
                get { return m_messenger; }
                set { m_messenger = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "TimeoutDescription")]
            public int Timeout
            {
                get { return m_timeout; }
                set { m_timeout = value; }
            }

            #endregion Receive properties

            #region Public methods (used in dynamic property attributes)

            // Hidden from the grid. The ConnectionAttribute on JabberConnection refers to it by
            // name, so renaming it must update that attribute too.
            [Browsable(false)]
            public string[] JabberConnectionType
            {
                get
                {
                    return new string[] {"JABBER"};
                }
            }

            // Returns the static array itself, not a copy, for the ListAttribute on Action.
            public object[] GetActionTypes()
            {
                return ActionTypesString;
            }

            // Returns the static array itself, for the ListAttribute on Type.
            public object[] GetMessageTypes()
            {
                return MessageTypesString;
            }
            // Returns the cached roster when one exists. Otherwise it opens the configured
            // connection, requests the contact list and waits for its end event. On success the
            // list is cached until JabberConnection changes.
            public DualHashtable GetRoster(bool bShowMessage)
            {
                // Cached?
                if (m_rosterCache != null)
                    return m_rosterCache;

                string err = null;

                // Shows a wait cursor while connecting and restores it when the block ends, even
                // after an exception.
                using (new Microsoft.DataWarehouse.Controls.WaitCursor())
                {
                    try
                    {
                        // connection name specified?
                        if (string.IsNullOrEmpty(this.JabberConnection))
                            throw new ApplicationException(Res.Jabber.ConnectionInvalid);

                        // get a reference to the connection manager
                        ST.Connections connections = m_connService.GetConnections();
                        // Looks up the connection manager by its name. A name that no longer
                        // exists throws, and the catch below turns that into an error message.
                        ST.ConnectionManager connectionManager = connections[this.JabberConnection];

                        // acquire the connection
                        IJabberConnection jabberConnection = (IJabberConnection)connectionManager.AcquireConnection(null);

                        // connect to jabber
                        jabber.client.JabberClient jc = (jabber.client.JabberClient)jabberConnection.Connect();

                        // The finally closes the client on both success and failure. The wait
                        // below allows ServerTimeout seconds. For example, with 30 it waits up to
                        // 30000 ms before throwing TimeoutException.
                        try
                        {
                            // Query the roster
                            jabber.client.RosterManager rm = new jabber.client.RosterManager();
                            // The roster manager listens on this client's stream, which is why it
                            // is attached before the request is sent.
                            rm.Stream = jc;

                            // Setup event handler before the request, so an early answer is not missed
                            rm.OnRosterEnd += new bedrock.ObjectHandler(rm_OnRosterEnd);

                            // Ask for all users.
                            jc.GetRoster();

                            // wait for event, no longer than the connection's timeout (in seconds)
                            if (!m_eventRoster.WaitOne(jabberConnection.ServerTimeout * 1000, false))
                                throw new TimeoutException("The server sent no contact list before the timeout expired.");

                            // populate UI lists. roaster manager itself is not sorted
                            DualHashtable ht = new DualHashtable();
                            // Stores each contact's bare address as both key and value.
                            foreach (jabber.JID item in rm)
                            {
                                ht[item.Bare] = item.Bare;
                            }

                            // The cache is assigned only after the full list is built, so a
                            // failure leaves it null.
                            m_rosterCache = ht;
                        }
                        finally
                        {
                            jc.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure is turned into a message. This includes a missing connection
                        // name, a failed connect and the timeout.
                        err = ex.Message;
                    }
                }

                // On failure this returns null: reaching this point means no cache existed, and
                // none was stored. The message is shown only when bShowMessage is true.
                if (err != null)
                    if (bShowMessage)
                        UtilsUI.ShowException(err);

                return m_rosterCache;
            }
            #endregion

            #region Private properties

            // Hidden from the grid. It exposes the wrapped task host.
            [Browsable(false)]
            public Microsoft.SqlServer.Dts.Runtime.TaskHost Host
            {
                get { return m_taskHost; }
            }

            #endregion

            #region Event handlers

            // Starts unsignalled, so the wait in GetRoster blocks until rm_OnRosterEnd sets it or the
            // connection's timeout runs out.
            private AutoResetEvent m_eventRoster = new AutoResetEvent(false);

            // Releases the wait in GetRoster. AutoResetEvent returns to unsignalled once that
            // single wait is released.
            void rm_OnRosterEnd(object sender)
            {
                m_eventRoster.Set();
            }

            #endregion
        }
        #endregion
    }
}
