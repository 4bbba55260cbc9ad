/*
 * Presents a send-mail task's settings in a categorized property grid and copies them between the
 * grid and the task. OnInitialize wraps the TaskHost in the nested SendMailNode, whose LoadProps
 * copies every task setting into its own fields before the node is handed to the grid. OnCommit
 * later calls StoreProps to write the values back to the host and task. The node acts as its own
 * type descriptor: GetProperties returns only the properties that fit the current flags and source
 * choices, so changing IsNewMail, a Source choice or a variable flag reshapes the grid. OnValidate
 * checks the node before commit and reports the first missing required value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://docs.example/ssis/send-mail-task")]
	internal class SendMailView : UserControl, IDisposable, IDTSTaskUIView
	{
        /// <summary>
        /// The only child control. It is docked to fill the view and bound to m_mailNode at the end
        /// of OnInitialize.
        /// </summary>
        private BasePropertyGrid propertyGridGeneral;
		/// <summary>
		/// Null until OnInitialize succeeds. OnCommit, OnValidate and IDisposable.Dispose all
		/// dereference it, so they need OnInitialize to have run first.
		/// </summary>
		private SendMailNode m_mailNode = null;

		/// <summary>
		/// Display strings for the three ways an address list, header block or body can be
		/// supplied. Their position matters: LoadProps indexes this array with the integer value of
		/// a SendMailTask.SourceTypes, and _GetSourceType turns a string back into that value by
		/// its index. Entry n must therefore be the text for enum value n.
		/// </summary>
		private static string[] SourceTypesString = new string[]
		{
			Res.SendMail.SourceTypeDirect, 
			Res.SendMail.SourceTypeFile,
			Res.SendMail.SourceTypeVariable
		};

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only builds the empty grid. Nothing is bound until OnInitialize runs.
        /// </summary>
        internal SendMailView()
        {
            InitializeComponent();
        }

        ~SendMailView()
        {
            Dispose();
        }
        #region IDisposable Members

        /// <summary>
        /// Explicit IDisposable implementation. It disposes the control through Dispose() and then
        /// the node, whose own Dispose has an empty body.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
            m_mailNode.Dispose();
        }

        #endregion
        #region IDTSTaskUIView Members

        /// <summary>
        /// Copies the grid-edited values back into the host name, description and task settings
        /// through StoreProps. The node already holds the host it got in OnInitialize.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            m_mailNode.StoreProps();
        }

        /// <summary>
        /// Checks the arguments, builds the node and loads it before binding it to the grid. The
        /// order matters: the grid asks the node for its properties once it is selected, and
        /// GetProperties maps each Source string through _GetSourceType. LoadProps must first
        /// replace the empty strings the node starts with by real entries of SourceTypesString.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            // input validation.
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            // The cast throws InvalidCastException for an object that is not a TaskHost. The null
            // check above runs first, so a null argument gets the ArgumentNullException instead.
            TaskHost th = (TaskHost)taskHost;

            // Rejects hosts wrapping any other task, since LoadProps and StoreProps cast
            // InnerObject to SendMailTask.
            if (!(th.InnerObject is SendMailTask))
            {
                throw new ArgumentException(Res.SendMail.MustInitializeToTask, "taskHost");
            }

            // The constructor takes the connection service from connections and the variable
            // service from the host's site, and throws if either is missing.
            m_mailNode = new SendMailNode(th, connections);
            m_mailNode.LoadProps();

            // From here on the grid reads and writes the node's properties directly. The task
            // itself is untouched until OnCommit.
            propertyGridGeneral.LocalizableSelectedObject = m_mailNode;
        }

        /// <summary>
        /// Leaving the view is never refused here. Both ref arguments are left as the caller passed
        /// them.
        /// </summary>
        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }
        public void OnSelection()
        {
        }
        /// <summary>
        /// The checks run in a fixed order, and the first failure sets the flag and reason and
        /// returns, so only one problem is reported at a time. For example, a signed mail with both
        /// private key and password empty reports only PrivateKeyInvalid. When every check passes,
        /// bViewIsValid keeps the value the caller passed in.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            if(m_mailNode.IsNewMail && string.IsNullOrEmpty(m_mailNode.From))
            {
                bViewIsValid = false;
                reason = Res.SendMail.FromInvalid;
                return;
            }
            
            // When IsNewMail is false, a Source is required in place of a sender.
            if(!m_mailNode.IsNewMail && string.IsNullOrEmpty(m_mailNode.Source))
            {
                bViewIsValid = false;
                reason = Res.SendMail.SourceInvalid;
                return;
            }

            // The private key and password checks apply only while IsSigned is true. Their values
            // are kept even when signing is off.
            if(m_mailNode.IsSigned && string.IsNullOrEmpty(m_mailNode.PrivateKey))
            {
                bViewIsValid = false;
                reason = Res.SendMail.PrivateKeyInvalid;
                return;
            }

            if(m_mailNode.IsSigned && string.IsNullOrEmpty(m_mailNode.Password))
            {
                bViewIsValid = false;
                reason = Res.SendMail.PasswordInvalid;
                return;
            }

            if(m_mailNode.IsEncrypted && string.IsNullOrEmpty(m_mailNode.Certificate))
            {
                bViewIsValid = false;
                reason = Res.SendMail.CertificateInvalid;
                return;
            }

            // Connection and Target both read m_target, so these two checks test the same field
            // under the name that matches the selected Location.
            if(m_mailNode.Location == SendMailTask.DeliveryTypes.connection
                && string.IsNullOrEmpty(m_mailNode.Connection))
            {
                bViewIsValid = false;
                reason = Res.Common.InvalidConnection;
                return;
            }

            if(m_mailNode.Location == SendMailTask.DeliveryTypes.directory
                && string.IsNullOrEmpty(m_mailNode.Target))
            {
                bViewIsValid = false;
                reason = Res.SendMail.TargetInvalid;
                return;
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent. It is released only on the managed
            // path, when disposing is true.
            if (disposing && components != null)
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
            // SendMailView
            // 
            this.Controls.Add(this.propertyGridGeneral);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "SendMailView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);

        }
        #endregion

		#region ISelectionNode
        /// <summary>
        /// Working copy of the task's settings that is handed to the grid. Values live in plain
        /// fields, and several properties are alternate views of one field, each with its own
        /// editor: XDirect, XFile and XVariable for an element, and the Subject, Attachment,
        /// Source, PrivateKey, Certificate and Target pairs. GetProperties shows only one of each
        /// group at a time.
        /// </summary>
        [
        SortProperties(new string[]
		{
			"Name",
            "Description",
			"StopOnFailure",
			
			"IsNewMail",
			"From",
			"IsSubjectVariable",
			"SubjectVariable",
			"Subject",
			
			"ToSource",
			"ToDirect",
			"ToFile",
			"ToVariable",

			"CcSource",
			"CcDirect",
			"CcFile",
			"CcVariable",

			"BccSource",
			"BccDirect",
			"BccFile",
			"BccVariable",

			"HeadersSource",
			"HeadersDirect",
			"HeadersFile",
			"HeadersVariable",

			"BodyTextSource",
			"BodyTextDirect",
			"BodyTextFile",
			"BodyTextVariable",

			"BodyHtmlSource",
			"BodyHtmlDirect",
			"BodyHtmlFile",
			"BodyHtmlVariable",

			"Priority",
			"IsAttachmentVariable",
			"AttachmentVariable",
			"Attachment",

			"IsSourceVariable",
			"Source",
			"SourceVariable",
			"RemoveSource",

			"IsSigned",
			"IsPrivateKeyVariable",
			"PrivateKey",
			"PrivateKeyVariable",
			"Password",

			"IsEncrypted",
			"IsCertificateVariable",
			"Certificate",
			"CertificateVariable",
			
			"Location",
			"IsTargetVariable",
			"Target",
			"TargetVariable",
			"OverwriteExisting"
		})]
		internal class SendMailNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			#region DeclareGeneralProperties
			private string m_name = null;
			private string m_description = null;

			// Starts true. For a node that has not been loaded, this makes GetProperties take the
			// composition branch, which reads the Source strings.
			private bool m_isNewMail = true;
			private string m_from = string.Empty;
			private bool m_isSubjectVariable = false;
			private string m_subject = string.Empty;

			// Each xxSource field holds one entry of SourceTypesString. The matching value field
			// holds text, a file connection name or a variable name, depending on that choice.
			private string m_toSource = string.Empty;
			private string m_to = string.Empty;

			private string m_ccSource = string.Empty;
			private string m_cc = string.Empty;

			private string m_bccSource = string.Empty;
			private string m_bcc = string.Empty;

			private string m_headersSource = string.Empty;
			private string m_headers = string.Empty;

			private string m_bodyTextSource = string.Empty;
			private string m_bodyText = string.Empty;

			private string m_bodyHtmlSource = string.Empty;
			private string m_bodyHtml = string.Empty;

			private SendMailTask.PriorityTypes m_priority = SendMailTask.PriorityTypes.normal;
			private bool m_isAttachmentVariable = false;
			private string m_attachment = string.Empty;

			private bool m_isSourceVariable = false;
			// Starts null, unlike most strings here. Source and SourceVariable both read and write
			// it.
			private string m_source = null;
			private bool m_removeSource = false;

			private bool m_isSigned = false;
			private bool m_isPrivateKeyVariable = false;
			private string m_privateKey = string.Empty;
			// Starts null and is filled by LoadProps from the task.
			private string m_password = null;

			private bool m_isEncrypted = false;
			private bool m_isCertificateVariable = false;
			private string m_certificate = string.Empty;

			// Starts as connection. m_target, just below, serves Connection, Target and
			// TargetVariable alike.
			private SendMailTask.DeliveryTypes m_delivery = SendMailTask.DeliveryTypes.connection;
			private bool m_isTargetVariable = false;
			// Holds the connection name when Location is connection, and the target file or
			// variable when it is directory. The Location setter clears it whenever the delivery
			// type changes.
			private string m_target = string.Empty;
			private bool m_overwriteExisting = false;

			private TaskHost m_taskHost = null;
			// Both services are required: the constructor throws if either cannot be obtained.
			private IDtsConnectionService m_connService = null;
			private IDtsVariableService m_varService = null;
			#endregion

			#region CreateDestroy
			// Precondition: taskHost.Site must be non-null, because the variable service is
			// requested from it.
			public SendMailNode(TaskHost taskHost, object connections)
			{
				m_taskHost = taskHost;

				// get services
				IDtsConnectionService cs = (IDtsConnectionService)connections;
				// A null connections passes the cast and is caught here. An object of another type
				// throws InvalidCastException at the cast instead.
				if (cs == null)
				{
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
				}
				m_connService = cs;

				// The as-cast yields null if the site returns no object of that type, and the
				// check below turns that into an ArgumentNullException.
				m_varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if (m_varService == null)
				{
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
				}
			}

			~SendMailNode()
			{
				Dispose();
			}
			#endregion
			#region Methods
			// Copies the host name, the description and every task setting into the node through
			// its property setters. The order inside each group matters, because several setters
			// clear a dependent value when they change. ToSource clears ToDirect, so setting
			// ToDirect first would lose the loaded addresses. In the same way, each IsXVariable
			// flag is set before its value, and Location and IsTargetVariable are set before
			// Target.
			public void LoadProps()
			{
				// general props
				Name = m_taskHost.Name;
				Description = m_taskHost.Description;

				SendMailTask st = (SendMailTask)m_taskHost.InnerObject;

				IsNewMail = st.IsNewMail;
				From = st.From;
				IsSubjectVariable = st.IsSubjectVariable;
				Subject = st.Subject;
				
				// The enum value is used as an index into SourceTypesString. A value outside the
				// array's bounds throws IndexOutOfRangeException.
				ToSource = SendMailView.SourceTypesString[(int)st.ToSource];
				ToDirect = st.To;

				CcSource = SendMailView.SourceTypesString[(int)st.CcSource];
				CcDirect = st.Cc;

				BccSource = SendMailView.SourceTypesString[(int)st.BccSource];
				BccDirect = st.Bcc;

				HeadersSource = SendMailView.SourceTypesString[(int)st.HeadersSource];
				HeadersDirect = st.Headers;

				BodyTextSource = SendMailView.SourceTypesString[(int)st.BodyTextSource];
				BodyTextDirect = st.BodyText;

				BodyHtmlSource = SendMailView.SourceTypesString[(int)st.BodyHtmlSource];
				BodyHtmlDirect = st.BodyHtml;

				Priority = st.Priority;
				IsAttachmentVariable = st.IsAttachmentVariable;
				Attachment = st.Attachment;

				IsSourceVariable = st.IsSourceVariable;
				Source = st.Source;
				RemoveSource = st.RemoveSource;

				IsSigned = st.IsSigned;
				IsPrivateKeyVariable = st.IsPrivateKeyVariable;
				PrivateKey = st.PrivateKey;
				// Reads the task's m_password member directly, while StoreProps writes back
				// through the Password property.
				Password = st.m_password;

				IsEncrypted = st.IsEncrypted;
				IsCertificateVariable = st.IsCertificateVariable;
				Certificate = st.Certificate;

				// Both Location and IsTargetVariable may clear m_target when they change, so
				// Target is assigned after them.
				Location = st.Delivery;
				IsTargetVariable = st.IsTargetVariable;
				Target = st.Target;
				OverwriteExisting = st.OverwriteExisting;
			}

			// Mirror of LoadProps. The host name and description go back to the TaskHost, each
			// Source string is turned back into a SourceTypes value, and everything else is
			// assigned as is, including values of branches the grid currently hides.
			public void StoreProps()
			{
				// general props
				m_taskHost.Name = Name;
				m_taskHost.Description = Description;

				SendMailTask st = (SendMailTask)m_taskHost.InnerObject;

				st.IsNewMail = IsNewMail;
				st.From = From;
				st.IsSubjectVariable = IsSubjectVariable;
				st.Subject = Subject;

				// A string that is not in SourceTypesString becomes the enum value cast from -1.
				st.ToSource = _GetSourceType(ToSource);
				st.To = ToDirect;

				st.CcSource = _GetSourceType(CcSource);
				st.Cc = CcDirect;

				st.BccSource = _GetSourceType(BccSource);
				st.Bcc = BccDirect;

				st.HeadersSource = _GetSourceType(HeadersSource);
				st.Headers = HeadersDirect;

				st.BodyTextSource = _GetSourceType(BodyTextSource);
				st.BodyText = BodyTextDirect;

				st.BodyHtmlSource = _GetSourceType(BodyHtmlSource);
				st.BodyHtml = BodyHtmlDirect;

				st.Priority = Priority;
				st.IsAttachmentVariable = IsAttachmentVariable;
				st.Attachment = Attachment;

				st.IsSourceVariable = IsSourceVariable;
				st.Source = Source;
				st.RemoveSource = RemoveSource;

				st.IsSigned = IsSigned;
				st.IsPrivateKeyVariable = IsPrivateKeyVariable;
				st.PrivateKey = PrivateKey;
				st.Password = Password;

				st.IsEncrypted = IsEncrypted;
				st.IsCertificateVariable = IsCertificateVariable;
				st.Certificate = Certificate;

				st.Delivery = Location;
				st.IsTargetVariable = IsTargetVariable;
				st.Target = Target;
				st.OverwriteExisting = OverwriteExisting;
			}

			// Empty. The node holds no disposable resources of its own; the host and services
			// belong to the caller.
			public void Dispose()
			{
			}

			// This and the following ICustomTypeDescriptor members pass straight through to
			// TypeDescriptor with noCustomTypeDesc set to true. That describes the class by
			// reflection without calling back into this descriptor, which would recurse. Only
			// GetProperties adds its own filtering.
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

			// Starts from all reflected properties that match the attributes and copies into a new
			// collection only those that apply now. Name, Description, IsNewMail, IsSigned,
			// IsEncrypted and Location are always shown. IsNewMail chooses between the composition
			// fields and the Source fields, and each IsXVariable flag picks the variable editor or
			// the other editor of a value. IsSigned and IsEncrypted add their groups, and Location
			// adds Connection or the target group. Example: IsNewMail true with ToSource set to
			// the file entry shows ToSource and ToFile, but not ToDirect or ToVariable.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection baseProps = TypeDescriptor.GetProperties(this, attributes, true);
				// hide/show ternary handling
				ArrayList al = new ArrayList();

				// Find is case-sensitive here, so each name must match a property name exactly; a
				// name it cannot find adds a null entry.
				al.Add(baseProps.Find("Name", false));
				al.Add(baseProps.Find("Description", false));
				al.Add(baseProps.Find("IsNewMail", false));

				al.Add(baseProps.Find("IsSigned", false));
				al.Add(baseProps.Find("IsEncrypted", false));

				al.Add(baseProps.Find("Location", false));

				// if it's a new mail
				if (IsNewMail)
				{
					// keep common email properties
					al.Add(baseProps.Find("From", false));
					al.Add(baseProps.Find("IsSubjectVariable", false));
					
					if (IsSubjectVariable)
						al.Add(baseProps.Find("SubjectVariable", false));
					else
						al.Add(baseProps.Find("Subject", false));

					// keep individual email properties
					_SetupElement(baseProps, al, "To");
					_SetupElement(baseProps, al, "Cc");
					_SetupElement(baseProps, al, "Bcc");
					_SetupElement(baseProps, al, "Headers");
					_SetupElement(baseProps, al, "BodyText");
					_SetupElement(baseProps, al, "BodyHtml");

					// keep misc properties
					al.Add(baseProps.Find("Priority", false));

					al.Add(baseProps.Find("IsAttachmentVariable", false));

					if (IsAttachmentVariable)
						al.Add(baseProps.Find("AttachmentVariable", false));
					else
						al.Add(baseProps.Find("Attachment", false));
				}
				else
				{
					al.Add(baseProps.Find("IsSourceVariable", false));

					if (IsSourceVariable)
						al.Add(baseProps.Find("SourceVariable", false));
					else
						al.Add(baseProps.Find("Source", false));

					al.Add(baseProps.Find("RemoveSource", false));
				}

				if (IsSigned)
				{
					al.Add(baseProps.Find("IsPrivateKeyVariable", false));

					if(IsPrivateKeyVariable)
						al.Add(baseProps.Find("PrivateKeyVariable", false));
					else
						al.Add(baseProps.Find("PrivateKey", false));

					al.Add(baseProps.Find("Password", false));
				}

				if(IsEncrypted)
				{
					al.Add(baseProps.Find("IsCertificateVariable", false));

					if(IsCertificateVariable)
						al.Add(baseProps.Find("CertificateVariable", false));
					else
						al.Add(baseProps.Find("Certificate", false));
				}

				// Any Location other than connection or directory throws, so a new DeliveryTypes
				// member needs its own case here.
				switch (Location)
				{
					case SendMailTask.DeliveryTypes.connection:
						al.Add(baseProps.Find("Connection", false));
						break;
					case SendMailTask.DeliveryTypes.directory:
						al.Add(baseProps.Find("IsTargetVariable", false));
						if (IsTargetVariable)
							al.Add(baseProps.Find("TargetVariable", false));
						else
							al.Add(baseProps.Find("Target", false));

						al.Add(baseProps.Find("OverwriteExisting", false));
						break;
					default:
						throw new ApplicationException("Unhandled location type.");
				}

				// The ArrayList is converted to a typed array because the
				// PropertyDescriptorCollection constructor takes PropertyDescriptor[].
				PropertyDescriptor[] pds = (PropertyDescriptor[])al.ToArray(typeof(PropertyDescriptor));

				return new PropertyDescriptorCollection(pds);
			}

			// Delegates to the filtered overload with an empty attribute array, so the same hide
			// and show rules apply.
			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[] { });
			}

			// Every property is declared on the node itself, so the node owns every descriptor.
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}
			#endregion
			#region Properties
			#region GeneralCategory
			[
			LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory"),
			LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")
			]
			public string Name
			{
				get { return m_name; }
				set { m_name = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory"),
			LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")
			]
			public string Description
			{
				get { return m_description; }
				set { m_description = value; }
			}
			#endregion

			#region MailCategory
			// RefreshProperties.All makes the grid ask GetProperties again after a change, which
			// swaps the composition fields for the Source fields. The setter clears nothing, so
			// values in the hidden branch survive and StoreProps still writes them.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "IsNewMailDescription"),
			RefreshProperties(RefreshProperties.All)
			]
			public bool IsNewMail
			{
				get { return m_isNewMail; }
				set { m_isNewMail = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "FromDescription"),
			TextDialog("Enter sender email address", null, "plain"),
			Editor(typeof(TextDialogEditor), typeof(UITypeEditor))
			]
			public string From
			{
				get { return m_from; }
				set { m_from = value; }
			}

			[
			NonEssential,
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "IsSubjectDescription"),
			RefreshProperties(RefreshProperties.All)
			]
			public bool IsSubjectVariable
			{
				get { return m_isSubjectVariable; }
				// Clears Subject only when the flag really changes, because Subject and
				// SubjectVariable share m_subject and the old text would be the wrong kind of
				// value. Setting the same value keeps it.
				set
				{
					if (m_isSubjectVariable != value)
					{
						m_isSubjectVariable = value;
						Subject = string.Empty; 
					}
				}
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "SubjectDescription"),
			TextDialog("Enter mail Subject", null, "plain"),
			Editor(typeof(TextDialogEditor), typeof(UITypeEditor))
			]
			public string Subject
			{
				get { return m_subject; }
				set { m_subject = value; }
			}

			// Same storage as Subject, shown with a variable picker instead of a text dialog when
			// IsSubjectVariable is true.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "SubjectVarDescription"),
			TypeConverter(typeof(VariableEditor)),
			Variable,
			]
			public string SubjectVariable
			{
				get { return Subject; }
				set { Subject = value; }
			}
			#endregion
			#region EmailCategory
			// Choices come from GetSourceTypes, which is named in the List attribute. A real
			// change clears ToDirect, and with it ToFile and ToVariable, since all three share
			// m_to. Example: switching from the direct entry to the file entry drops the typed
			// addresses, so ToFile starts empty.
			[
			NonEssential,
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "EmailSourceDescription"),
			Editor(typeof(ListEditor), typeof(UITypeEditor)),
			TypeConverter(typeof(ListConverter)),
			List("GetSourceTypes"),
			RefreshProperties(RefreshProperties.All)
			]
			public string ToSource
			{
				get { return m_toSource; }
				set
				{
					if (m_toSource != value)
					{
						m_toSource = value;
						ToDirect = string.Empty;    
					}
				}
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "EmailDirectDescription"),
			TextDialog("Enter mail To", null, "plain"),
			Editor(typeof(TextDialogEditor), typeof(UITypeEditor)),
			]
			public string ToDirect
			{
				get { return m_to; }
				set { m_to = value; }
			}

			// Alias of ToDirect with a connection picker. Its Connection attribute names the
			// FileConnectionType property.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "EmailFileDescription"),
			TypeConverter(typeof(ConnectionEditor)),
			Connection("FileConnectionType")
			]
			public string ToFile
			{
				get { return ToDirect; }
				set { ToDirect = value; }
			}

			// Alias of ToDirect with a variable picker.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "EmailVarDescription"),
			TypeConverter(typeof(VariableEditor)),
			Variable,
			]
			public string ToVariable
			{
				get { return ToDirect; }
				set { ToDirect = value; }
			}

			// Same pattern as ToSource, applied to m_cc through CcDirect, CcFile and CcVariable.
			[
			NonEssential,
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "EmailSourceDescription"),
			TypeConverter(typeof(ListConverter)),
			Editor(typeof(ListEditor), typeof(UITypeEditor)),
			List("GetSourceTypes"),
			RefreshProperties(RefreshProperties.All)
			]
			public string CcSource
			{
				get { return m_ccSource; }
				set
				{
					if (m_ccSource != value)
					{
						m_ccSource = value;
						CcDirect = string.Empty;    
					}
				}
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "EmailDirectDescription"),
			TextDialog("Enter mail Cc", null, "plain"),
			Editor(typeof(TextDialogEditor), typeof(UITypeEditor))
			]
			public string CcDirect
			{
				get { return m_cc; }
				set { m_cc = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "EmailFileDescription"),
			TypeConverter(typeof(ConnectionEditor)),
			Connection("FileConnectionType"),
			]
			public string CcFile
			{
				get { return CcDirect; }
				set { CcDirect = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "EmailVarDescription"),
			TypeConverter(typeof(VariableEditor)),
			Variable,
			]
			public string CcVariable
			{
				get { return CcDirect; }
				set { CcDirect = value; }
			}

			// Same pattern as ToSource, applied to m_bcc.
			[
			NonEssential,
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "EmailSourceDescription"),
			TypeConverter(typeof(ListConverter)),
			Editor(typeof(ListEditor), typeof(UITypeEditor)),
			List("GetSourceTypes"),
			RefreshProperties(RefreshProperties.All)
			]
			public string BccSource
			{
				get { return m_bccSource; }
				set
				{
					if (m_bccSource != value)
					{
						m_bccSource = value;
						BccDirect = string.Empty;    
					}
				}
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "EmailDirectDescription"),
			TextDialog("Enter mail Bcc", null, "plain"),
			Editor(typeof(TextDialogEditor), typeof(UITypeEditor))
			]
			public string BccDirect
			{
				get { return m_bcc; }
				set { m_bcc = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "EmailFileDescription"),
			TypeConverter(typeof(ConnectionEditor)),
			Connection("FileConnectionType"),
			]
			public string BccFile
			{
				get { return BccDirect; }
				set { BccDirect = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "EmailVarDescription"),
			TypeConverter(typeof(VariableEditor)),
			Variable,
			]
			public string BccVariable
			{
				get { return BccDirect; }
				set { BccDirect = value; }
			}

			// Same pattern as ToSource, applied to m_headers.
			[
			NonEssential,
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "HeadersSourceDescription"),
			TypeConverter(typeof(ListConverter)),
			Editor(typeof(ListEditor), typeof(UITypeEditor)),
			List("GetSourceTypes"),
			RefreshProperties(RefreshProperties.All)
			]
			public string HeadersSource
			{
				get { return m_headersSource; }
				set
				{
					if (m_headersSource != value)
					{
						m_headersSource = value;
						HeadersDirect = string.Empty;
					}
				}
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "HeadersDirectDescription"),
			TextDialog("Enter mail headers", null, "plain"),
			Editor(typeof(TextDialogEditor), typeof(UITypeEditor))
			]
			public string HeadersDirect
			{
				get { return m_headers; }
				set { m_headers = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "HeadersFileDescription"),
			TypeConverter(typeof(ConnectionEditor)),
			Connection("FileConnectionType")
			]
			public string HeadersFile
			{
				get { return HeadersDirect; }
				set { HeadersDirect = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "HeadersVarDescription"),
			TypeConverter(typeof(VariableEditor)),
			Variable,
			]
			public string HeadersVariable
			{
				get { return HeadersDirect; }
				set { HeadersDirect = value; }
			}

			// Same pattern as ToSource, applied to m_bodyText.
			[
			NonEssential,
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "BodyTextSourceDescription"),
			TypeConverter(typeof(ListConverter)),
			Editor(typeof(ListEditor), typeof(UITypeEditor)),
			List("GetSourceTypes"),
			RefreshProperties(RefreshProperties.All)
			]
			public string BodyTextSource
			{
				get { return m_bodyTextSource; }
				set
				{
					if (m_bodyTextSource != value)
					{
						m_bodyTextSource = value;
						BodyTextDirect = string.Empty;
					}
				}
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "BodyTextDirectDescription"),
			TextDialog("Enter mail body text", null, "plain"),
			Editor(typeof(TextDialogEditor), typeof(UITypeEditor))
			]
			public string BodyTextDirect
			{
				get { return m_bodyText; }
				set { m_bodyText = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "BodyTextFileDescription"),
			TypeConverter(typeof(ConnectionEditor)),
			Connection("FileConnectionType")
			]
			public string BodyTextFile
			{
				get { return BodyTextDirect; }
				set { BodyTextDirect = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "BodyTextVarDescription"),
			TypeConverter(typeof(VariableEditor)),
			Variable,
			]
			public string BodyTextVariable
			{
				get { return BodyTextDirect; }
				set { BodyTextDirect = value; }
			}

			// Same pattern as ToSource, applied to m_bodyHtml. Its direct editor opens the text
			// dialog in "xml" mode rather than "plain".
			[
			NonEssential,
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "BodyHtmlSourceDescription"),
			TypeConverter(typeof(ListConverter)),
			Editor(typeof(ListEditor), typeof(UITypeEditor)),
			List("GetSourceTypes"),
			RefreshProperties(RefreshProperties.All)
			]
			public string BodyHtmlSource
			{
				get { return m_bodyHtmlSource; }
				set
				{
					if (m_bodyHtmlSource != value)
					{
						m_bodyHtmlSource = value;
						BodyHtmlDirect = string.Empty;
					}
				}
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "BodyHtmlDirectDescription"),
			TextDialog("Enter mail HTML body", null, "xml"),
			Editor(typeof(TextDialogEditor), typeof(UITypeEditor))
			]
			public string BodyHtmlDirect
			{
				get { return m_bodyHtml; }
				set { m_bodyHtml = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "BodyHtmlFileDescription"),
			TypeConverter(typeof(ConnectionEditor)),
			Connection("FileConnectionType")
			]
			public string BodyHtmlFile
			{
				get { return BodyHtmlDirect; }
				set { BodyHtmlDirect = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "BodyHtmlVarDescription"),
			TypeConverter(typeof(VariableEditor)),
			Variable,
			]
			public string BodyHtmlVariable
			{
				get { return BodyHtmlDirect; }
				set { BodyHtmlDirect = value; }
			}
			#endregion
			#region MiscCategory
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "PriorityDescription")
			]
			public SendMailTask.PriorityTypes Priority
			{
				get { return m_priority; }
				set { m_priority = value; }
			}

			// On a real change, clears Attachment, which AttachmentVariable also reads.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "IsAttachmentDescription"),
			NonEssential,
			RefreshProperties(RefreshProperties.All)
			]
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

			// Edited with MultipleFilesEditor while IsAttachmentVariable is false.
			// AttachmentVariable shares this storage.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "AttachmentDescription"),
			Editor(typeof(MultipleFilesEditor), typeof(UITypeEditor))
			]
			public string Attachment
			{
				get { return m_attachment; }
				set { m_attachment = value;}
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "AttachmentVarDescription"),
			TypeConverter(typeof(VariableEditor)),
			Variable,
			]
			public string AttachmentVariable
			{
				get { return Attachment; }
				set { Attachment = value; }
			}
			#endregion

			#region FileCategory
			// On a real change, sets Source to empty, which also replaces its initial null.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "IsSourceDescription"),
			NonEssential,
			RefreshProperties(RefreshProperties.All)
			]
			public bool IsSourceVariable
			{
				get { return m_isSourceVariable; }
				set
				{
					if (m_isSourceVariable != value)
					{
						m_isSourceVariable = value;
						Source = string.Empty;
					}
				}
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "SourceDescription"),
			Connection("FileConnectionType"),
			TypeConverter(typeof(ConnectionEditor))
			]
			public string Source
			{
				get { return m_source; }
				set { m_source = value; }
			}

			// Reads and writes m_source directly, the same field as Source, but with a variable
			// picker.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "SourceVarDescription"),
			TypeConverter(typeof(VariableEditor)),
			Variable,
			]
			public string SourceVariable
			{
				get { return m_source; }
				set { m_source = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "MailCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "RemoveFileDescription")
			]
			public bool RemoveSource
			{
				get { return m_removeSource; }
				set { m_removeSource = value; }
			}
			#endregion
			#region SignatureCategory
			// Turning signing off hides the key and password in the grid without clearing them.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "SignatureCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "IsSignedDescription"),
			RefreshProperties(RefreshProperties.All)
			]
			public bool IsSigned
			{
				get { return m_isSigned; }
				set { m_isSigned = value; }
			}

			// On a real change, clears PrivateKey, which PrivateKeyVariable shares.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "SignatureCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "IsPrivateKeyDescription"),
			NonEssential,
			RefreshProperties(RefreshProperties.All)
			]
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

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "SignatureCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "PrivateKeyDescription"),
			TypeConverter(typeof(ConnectionEditor)),
			Connection("FileConnectionType")
			]
			public string PrivateKey
			{
				get { return m_privateKey; }
				set { m_privateKey = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "SignatureCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "PrivateKeyVarDescription"),
			TypeConverter(typeof(VariableEditor)),
			Variable,
			]
			public string PrivateKeyVariable
			{
				get { return PrivateKey; }
				set { PrivateKey = value; }
			}

			// PasswordPropertyText makes the grid mask the value.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "SignatureCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "PasswordDescription"),
			PasswordPropertyText(true)
			]
			public string Password
			{
				get { return m_password; }
				set { m_password = value; }
			}
			#endregion
			#region EncryptionCategory
			// Turning encryption off hides the certificate fields in the grid without clearing
			// them.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "EncryptCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "IsEncryptedDescription"),
			RefreshProperties(RefreshProperties.All),
			]
			public bool IsEncrypted
			{
				get { return m_isEncrypted; }
				set { m_isEncrypted = value; }
			}

			// On a real change, clears Certificate, which CertificateVariable shares.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "EncryptCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "IsCertificateDescription"),
			NonEssential,
			RefreshProperties(RefreshProperties.All)
			]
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

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "EncryptCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "CertificateDescription"),
			TypeConverter(typeof(ConnectionEditor)),
			Connection("FileConnectionType")
			]
			public string Certificate
			{
				get { return m_certificate; }
				set { m_certificate = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "EncryptCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "CertificateVarDescription"),
			TypeConverter(typeof(VariableEditor)),
			Variable,
			]
			public string CertificateVariable
			{
				get { return Certificate; }
				set { Certificate = value; }
			}
			#endregion
			#region DeliveryCategory
			// A real change writes m_target directly, which empties Connection, Target and
			// TargetVariable together. IsTargetVariable is left as it was.
			[
			RefreshProperties(RefreshProperties.All),
			LocalizablePropertyCategory(typeof(Res.SendMail), "DeliveryCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "IsDeliveryDescription")
			]
			public SendMailTask.DeliveryTypes Location
			{
				get
				{
					return m_delivery;
				}
				set
				{
					if (m_delivery != value)
					{
						m_delivery = value;
						m_target = string.Empty;
					}
				}
			}

			// Shares m_target with Target. The picker is restricted through the ConnectionType
			// property named in the attribute.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "DeliveryCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "ConnectionDescription"),
			Connection("ConnectionType"),
			TypeConverter(typeof(ConnectionEditor))
			]
			public string Connection
			{
				get { return m_target; }
				set { m_target = value; }
			}

			// On a real change, clears Target, and with it Connection, since both use m_target.
			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "DeliveryCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "IsTargetDescription"),
			NonEssential,
			RefreshProperties(RefreshProperties.All)
			]
			public bool IsTargetVariable
			{
				get { return m_isTargetVariable; }
				set
				{
					if (m_isTargetVariable != value)
					{
						m_isTargetVariable = value;
						Target = string.Empty;
					}
				}
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "DeliveryCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "TargetDescription"),
			Connection("FileConnectionType"),
			TypeConverter(typeof(ConnectionEditor))
			]
			public string Target
			{
				get { return m_target; }
				set { m_target = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "DeliveryCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "TargetVarDescription"),
			TypeConverter(typeof(VariableEditor)),
			Variable,
			]
			public string TargetVariable
			{
				get { return Target; }
				set { Target = value; }
			}

			[
			LocalizablePropertyCategory(typeof(Res.SendMail), "DeliveryCategory"),
			LocalizablePropertyDescription(typeof(Res.SendMail), "OverwriteDescription")
			]
			public bool OverwriteExisting
			{
				get { return m_overwriteExisting; }
				set { m_overwriteExisting = value;}
			}
			#endregion
			#region InternalProperties
			// Connection type names referenced by name in the Connection attributes of the
			// file-backed properties. Browsable(false) keeps it off the grid, and each read
			// returns a new array.
			[Browsable(false)]
			public string[] FileConnectionType
			{
				get
				{
					return new string[2] { "FILE", "FLATFILE" };
				}
			}

			[Browsable(false)]
			public string[] ConnectionType
			{
				get
				{
					// it's pointless to filter connections by SMTP server
					// because the filter does not take into account exchange virtual smtp servers
					return new string[2] { "SMTP+", "EXCHANGE" };
				}
			}

			// Named by the List attributes on the xxSource properties. It returns the shared
			// static array itself, so writing into it would change the strings that LoadProps and
			// _GetSourceType rely on.
			public object[] GetSourceTypes()
			{
				return SendMailView.SourceTypesString;
			}

			// Kept off the grid by Browsable(false). It exposes the host passed to the
			// constructor.
			[Browsable(false)]
			public TaskHost Host
			{
				get
				{
					return m_taskHost;
				}
			}
			#endregion
			#endregion
			// Finds the string's position in SourceTypesString with ordinal, case-sensitive
			// equality, and casts that position to SourceTypes. Example: the entry at position 1
			// becomes (SourceTypes)1. A string with no match gives -1, which is still cast.
			private SendMailTask.SourceTypes _GetSourceType(string st)
			{
				int i = Array.FindIndex<string>(SendMailView.SourceTypesString, delegate(string item)
				{
					return item == st;
				} );
				return (SendMailTask.SourceTypes) i;
			}

			// Adds the element's "Source" descriptor, then exactly one value descriptor chosen
			// from the current Source value, which is read by name through Utils.GetProperty.
			// Example: with element "Cc" and CcSource holding the variable entry, it adds CcSource
			// and CcVariable. A value that matches none of the three cases throws.
			private void _SetupElement(PropertyDescriptorCollection allProps, ArrayList arrProps, string element)
			{
				arrProps.Add(allProps.Find(element + "Source", false));

				switch (_GetSourceType((string)Utils.GetProperty(this, element + "Source")))
				{
					case SendMailTask.SourceTypes.direct:
						arrProps.Add(allProps.Find(element + "Direct", false));
						break;
					case SendMailTask.SourceTypes.file:
						arrProps.Add(allProps.Find(element + "File", false));
						break;
					case SendMailTask.SourceTypes.variable:
						arrProps.Add(allProps.Find(element + "Variable", false));
						break;
					default:
						throw new Exception("Unhandled source type.");
				}
			}
		}
		#endregion
	}
}
