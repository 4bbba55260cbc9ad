/*
 * Provides the design-time editor for the Jabber task. JabberTaskUI is the entry point the
 * designer calls. Its Initialize checks that the host wraps a JabberTask and gets the connection
 * service, and GetView then builds the form. JabberView holds a property grid. Its OnInitialize
 * creates a JabberNode and copies the task's settings into it with LoadProps, OnValidate checks
 * them, and OnCommit writes them back with StoreProps. JabberNode acts as its own type descriptor,
 * so the grid shows only the properties that fit the chosen action and each literal-or-variable
 * switch; it can also fetch the contact list from the server through the chosen connection.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using WelreRio.SqlServer.SSIS;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
/// <summary>
/// Task UI for hosts whose inner object is a JabberTask. Initialize must succeed before GetView is
/// called, because the host field stays null until then.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public class JabberTaskUI : IDtsTaskUI
	{
	#region Members

	/// <summary>
	/// Set only at the end of a successful Initialize. GetView uses a null value here to detect
	/// that Initialize never completed.
	/// </summary>
	private TaskHost m_TaskHost;
	/// <summary>
	/// Taken from the service provider in Initialize and handed to the form built by GetView.
	/// </summary>
	private IDtsConnectionService m_ConnectionService;

	#endregion

	#region Construction

	public JabberTaskUI()
		{
		}

	#endregion

	#region IDtsTaskUI Members

	/// <summary>
	/// Deleting the task needs no cleanup here.
	/// </summary>
	public void Delete(IWin32Window parentWindow)
		{
		}

	/// <summary>
	/// Builds a new form on each call from the host and connection service stored by Initialize.
	/// </summary>
	public ContainerControl GetView()
		{
		if (m_TaskHost == null)
			{
			throw new Exception(Res.Jabber.TaskNotInitialized);
			}
		return new JabberForm(m_TaskHost, m_ConnectionService);
		}

	/// <summary>
	/// Checks its arguments in this order: a null host, a host wrapping something other than
	/// JabberTask, a null provider, then a provider lacking IDtsConnectionService. Each failure
	/// throws before the host field is set.
	/// </summary>
	public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
		{
		if (taskHost == null)
			{
			throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}
		if (!(taskHost.InnerObject is JabberTask))
			{
			throw new ArgumentException(Res.Jabber.MustInitializeToTask, "taskHost");
			}

		#region Service Provider

		if (serviceProvider == null)
			{
			throw new ApplicationException(Res.Common.ServiceProviderRequired);
			}
		m_ConnectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
		if (m_ConnectionService == null)
			{
			throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
			}

		#endregion

		// Assigned only after every check has passed.
		m_TaskHost = taskHost;
		}

	/// <summary>
	/// A new task needs no setup here.
	/// </summary>
	public void New(IWin32Window parentWindow)
		{
		}

	#endregion
	}

#region Custom GUI

#region Base Class

/// <summary>
/// User control holding a single property grid, driven by the designer through IDTSTaskUIView
/// callbacks.
/// </summary>
[HelpContextAttribute("http://www.vendor.example/ssis/jabber-task")]
internal sealed class JabberView : UserControl, IDisposable, IDTSTaskUIView
	{
	#region Members

	internal JabberView()
		{
		InitializeComponent();
		}

	private BasePropertyGrid basePropertyGrid1;
	/// <summary>
	/// Created in OnInitialize. OnCommit, OnValidate and Dispose all use it, so they expect
	/// OnInitialize to have run first.
	/// </summary>
	private JabberNode m_Node;
	private System.ComponentModel.IContainer components = null;

	#endregion

	#region Dispose

	~JabberView()
		{
		Dispose();
		}

	/// <summary>
	/// Disposes the control, then the node created in OnInitialize.
	/// </summary>
	void IDisposable.Dispose()
		{
		Dispose();
		m_Node.Dispose();
		}

	/// <summary>
	/// Writes the grid's edited values back into the task host. The selection argument is not used.
	/// </summary>
	public void OnCommit(object selection)
		{
		m_Node.StoreProps();
		}

	/// <summary>
	/// Repeats the host checks of JabberTaskUI.Initialize, then builds the node from the host and
	/// the connections object; the node's constructor casts that object to IDtsConnectionService.
	/// </summary>
	public void OnInitialize(IDTSTaskUIHost host, TreeNode node, object taskHost, object connections)
		{
		if (taskHost == null)
			{
			throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}
		TaskHost th = (TaskHost)taskHost;
		if (!(th.InnerObject is JabberTask))
			{
			throw new ArgumentException(Res.Jabber.MustInitializeToTask, "taskHost");
			}

		m_Node = new JabberNode(th, connections);

		// Init
		m_Node.LoadProps();

		// The node is built and loaded before it is attached here, so the grid's first read of its
		// properties, done through its ICustomTypeDescriptor members, already sees the task's
		// stored values.
		basePropertyGrid1.LocalizableSelectedObject = m_Node;
		}

	public void OnLoseSelection(ref bool isValid, ref string message)
		{
		}

	public void OnSelection()
		{
		}

	/// <summary>
	/// Display texts whose positions match the numeric values of JabberTask.ActionTypes. LoadProps
	/// indexes this array by the enum value, and GetAction maps a text back to a value by its
	/// index, so the order must follow the enum.
	/// </summary>
	private static readonly string[] s_Actions = {Res.Jabber.ActionSendMessage, Res.Jabber.ActionReceiveMessage};
	/// <summary>
	/// Same rule as the action list: positions must match the numeric values of
	/// JabberTask.MessageTypes.
	/// </summary>
	private static readonly string[] s_MessageTypes = {Res.Jabber.MTNormal, Res.Jabber.MTChat, Res.Jabber.MTGroupChat, Res.Jabber.MTHeadline, Res.Jabber.MTError};

	/// <summary>
	/// Runs the checks in order and reports only the first failure. isValid is only ever set to
	/// false here, so when every check passes the caller's value stands. A recipient and a body or
	/// HTML text are required only for sending, and a result variable only for receiving. For
	/// example, a send with an empty Body but a non-empty Html passes the body check.
	/// </summary>
	public void OnValidate(ref bool isValid, ref string message)
		{
		JabberTask.ActionTypes actionType = m_Node.GetAction();

		// A name made only of spaces counts as empty after Trim.
		if (string.IsNullOrEmpty(m_Node.Name.Trim()))
			{
			isValid = false;
			message = Res.Common.HostNameCannotBeEmpty;
			}
		else if (string.IsNullOrEmpty(m_Node.JabberConnection))
			{
			isValid = false;
			message = Res.Jabber.ConnectionInvalid;
			}
		else if (string.IsNullOrEmpty(m_Node.Recipient) && actionType == JabberTask.ActionTypes.SendMessage)
			{
			isValid = false;
			message = Res.Jabber.RecipientInvalid;
			}
		else if (string.IsNullOrEmpty(m_Node.Body) && string.IsNullOrEmpty(m_Node.Html) && actionType == JabberTask.ActionTypes.SendMessage)
			{
			isValid = false;
			message = Res.Jabber.BodyOrHtmlInvalid;
			}
		else if (string.IsNullOrEmpty(m_Node.ResultVariable) && actionType == JabberTask.ActionTypes.ReceiveMessage)
			{
			isValid = false;
			message = Res.Jabber.ResultInvalid;
			}
		}

	/// <summary>
	/// Disposes the designer's component container before the base control.
	/// </summary>
	protected override void Dispose(bool disposing)
		{
		if (disposing && (components != null))
			{
			components.Dispose();
			}
		base.Dispose(disposing);
		}

	/// <summary>
	/// Layout: one categorized property grid, with its toolbar shown, filling the 357×376 control.
	/// </summary>
	private void InitializeComponent()
		{
		this.components = new System.ComponentModel.Container();
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.basePropertyGrid1 = new BasePropertyGrid();
		this.SuspendLayout();
		// 
		// basePropertyGrid1
		// 
		this.basePropertyGrid1.CommandsVisibleIfAvailable = false;
		this.basePropertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.basePropertyGrid1.LocalizableSelectedObject = null;
		this.basePropertyGrid1.Location = new System.Drawing.Point(0, 0);
		this.basePropertyGrid1.Name = "basePropertyGrid1";
		this.basePropertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
		this.basePropertyGrid1.Size = new System.Drawing.Size(357, 376);
		this.basePropertyGrid1.TabIndex = 0;
		this.basePropertyGrid1.ToolbarVisible = true;
		// 
		// JabberView
		// 
		this.Controls.Add(this.basePropertyGrid1);
		this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.Name = "JabberView";
		this.Size = new System.Drawing.Size(357, 376);
		this.ResumeLayout(false);
		}

	#endregion

	#region Sort Order

	/// <summary>
	/// Applies to JabberNode and sets the order in which the grid lists its properties, including
	/// those that GetProperties hides for the current action.
	/// </summary>
	[Microsoft.DataTransformationServices.Controls.SortProperties
		(
		new[]
			{
			"Name",
			"Description", // general
			"Action",
			"JabberConnection",
			"Type",
			"IsRecipientVariable",
			"Recipient",
			"RecipientVariable",
			"IsSenderVariable",
			"Sender",
			"SenderVariable",
			"Thread",
			"IsSubjectVariable",
			"Subject",
			"SubjectVariable", // subject wraps
			"IsBodyVariable",
			"Body",
			"BodyVariable", // body wraps
			"IsHtmlVariable",
			"Html",
			"HtmlVariable", // html wraps
			"Timeout",
			"ResultVariable" // receive settings
			}
		)]
	#endregion
	#region Custom Node

	internal sealed class JabberNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
		#region Members

		// Host whose name, description and inner JabberTask LoadProps reads and StoreProps writes.
		private TaskHost m_TaskHost;
		private IDtsConnectionService m_ConnectionService;
		// Fetched from the host's site in the constructor, which throws if the service is missing.
		private IDtsVariableService m_VariableService;
		// Contact list cached by GetRoster. It is cleared whenever JabberConnection changes, so
		// the next call reloads from the new connection.
		private DualHashtable m_Roster;
		private string m_JabberConnection;
		// One flag and one text shared by both the recipient and the sender property pairs.
		// Sending and receiving therefore edit the same stored value, which is saved as the task's
		// Messenger.
		private bool m_IsMessengerVariable;
		private string m_Messenger;
		private bool m_IsSubjectVariable;
		private string m_Subject;
		private bool m_IsBodyVariable;
		private string m_Body;
		private bool m_IsHtmlVariable;
		private string m_Html;
		// Signalled by the roster manager's end-of-roster event in GetRoster. Because it is
		// auto-reset, each successful wait consumes the signal.
		private AutoResetEvent m_Event = new AutoResetEvent(false);

		#endregion

		#region Construction/Destruction

		// Casts the connection object and throws ArgumentNullException if it is null, then
		// requires the host's site to supply IDtsVariableService.
		public JabberNode(TaskHost taskHost, object connectionService)
			{
			m_TaskHost = taskHost;
			var connSvc = (IDtsConnectionService)connectionService;
			if (connSvc == null)
				{
				throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService-2"));
				}
			m_ConnectionService = connSvc;
			m_VariableService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
			if (m_VariableService == null)
				{
				throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
				}
			}

		~JabberNode()
			{
			Dispose();
			}

		// Copies the host's and the task's settings into the node. Each flag is set before its
		// text, because a flag setter that changes the flag clears the text. In the reverse order,
		// a subject stored as a variable name would be loaded and then wiped when
		// IsSubjectVariable flipped to true.
		public void LoadProps()
			{
			Name = m_TaskHost.Name;
			Description = m_TaskHost.Description;

			JabberTask jobject = (JabberTask)m_TaskHost.InnerObject;

			#region Jabber

			// Turns the enum into display text by index. For example, a task whose Action has the
			// numeric value 1 shows s_Actions[1], the receive-message text.
			Action = s_Actions[(int)jobject.Action];
			// The setter clears the cached roster when the name differs from the current one.
			JabberConnection = jobject.JabberConnection;
			Type = s_MessageTypes[(int)jobject.Type];

			IsRecipientVariable = jobject.IsMessengerVariable;
			Recipient = jobject.Messenger;
			Thread = jobject.Thread;

			IsSubjectVariable = jobject.IsSubjectVariable;
			Subject = jobject.Subject;
			IsBodyVariable = jobject.IsBodyVariable;
			Body = jobject.Body;
			IsHtmlVariable = jobject.IsHtmlVariable;
			Html = jobject.Html;

			ResultVariable = jobject.Result;
			Timeout = jobject.Timeout;

			#endregion
			}

		// Reverse of LoadProps: the texts of Action and Type are turned back into enum values by
		// GetAction and GetMessageType. Each text is saved together with its flag, whether it
		// holds a literal or a variable name.
		public void StoreProps()
			{
			m_TaskHost.Name = Name;
			m_TaskHost.Description = Description;

			JabberTask jobject = (JabberTask)m_TaskHost.InnerObject;

			#region Jabber

			jobject.Action = GetAction();
			jobject.JabberConnection = JabberConnection;
			jobject.Type = GetMessageType();

			jobject.IsMessengerVariable = IsRecipientVariable;
			jobject.Messenger = Recipient;
			jobject.Thread = Thread;

			jobject.IsSubjectVariable = IsSubjectVariable;
			jobject.Subject = Subject;
			jobject.IsBodyVariable = IsBodyVariable;
			jobject.Body = Body;
			jobject.IsHtmlVariable = IsHtmlVariable;
			jobject.Html = Html;

			jobject.Result = ResultVariable;
			jobject.Timeout = Timeout;

			#endregion
			}

		// Returns the Action text's index in s_Actions, cast to the enum. A text that is not in
		// the list gives -1.
		public JabberTask.ActionTypes GetAction()
			{
			return (JabberTask.ActionTypes)Array.FindIndex(s_Actions, a => a == Action);
			}

		// Same mapping for Type, using s_MessageTypes.
		public JabberTask.MessageTypes GetMessageType()
			{
			return (JabberTask.MessageTypes)Array.FindIndex(s_MessageTypes, a => a == Type);
			}

		public void Dispose()
			{
			}

		#endregion

		#region ICustomTypeDescriptor Members

		// The ICustomTypeDescriptor members other than GetProperties defer to TypeDescriptor with
		// noCustomTypeDesc set to true. That makes TypeDescriptor ignore this descriptor, so it
		// does not call back into these methods.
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

		// Builds the list of properties the grid shows. Name, Description, Action and
		// JabberConnection always appear; the rest depends on GetAction. For each message part,
		// its flag picks one of two properties that share a field. For example, with
		// IsSubjectVariable true the grid shows SubjectVariable, a variable picker, instead of
		// Subject. Action and the flags carry RefreshProperties.All, so changing them makes the
		// grid call this method again.
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this, attributes, true);

			var pdc = new ArrayList();
			pdc.Add(props.Find("Name", false));
			pdc.Add(props.Find("Description", false));
			pdc.Add(props.Find("Action", false));
			pdc.Add(props.Find("JabberConnection", false));

			// Any action value other than the two handled cases reaches the default branch and
			// throws.
			switch (GetAction())
				{
				case JabberTask.ActionTypes.SendMessage:
					PropertyDescriptor recPd = IsRecipientVariable ? props.Find("RecipientVariable", false) : props.Find("Recipient", false);
					PropertyDescriptor subjPd = IsSubjectVariable ? props.Find("SubjectVariable", false) : props.Find("Subject", false);
					PropertyDescriptor bodyPd = IsBodyVariable ? props.Find("BodyVariable", false) : props.Find("Body", false);
					PropertyDescriptor htmlPd = IsHtmlVariable ? props.Find("HtmlVariable", false) : props.Find("Html", false);

					pdc.Add(props.Find("Type", false));

					pdc.Add(props.Find("IsRecipientVariable", false));
					pdc.Add(recPd);

					pdc.Add(props.Find("Thread", false));

					pdc.Add(props.Find("IsSubjectVariable", false));
					pdc.Add(subjPd);
					pdc.Add(props.Find("IsBodyVariable", false));
					pdc.Add(bodyPd);
					pdc.Add(props.Find("IsHtmlVariable", false));
					pdc.Add(htmlPd);
					break;

				// Receiving shows the timeout, the result variable and the sender pair.
				// IsSenderVariable shares the recipient flag, so a mode chosen while sending
				// carries over.
				case JabberTask.ActionTypes.ReceiveMessage:
					PropertyDescriptor snPd = IsSenderVariable ? props.Find("SenderVariable", false) : props.Find("Sender", false);

					pdc.Add(props.Find("Timeout", false));
					pdc.Add(props.Find("ResultVariable", false));

					pdc.Add(snPd);
					pdc.Add(props.Find("IsSenderVariable", false));
					break;

				default:
					throw new ApplicationException("Invalid JabberTask.ActionTypes");
				}

			// Properties not added above stay hidden from the grid, even though the type defines
			// them.
			return new PropertyDescriptorCollection((PropertyDescriptor[])pdc.ToArray(typeof(PropertyDescriptor)));
			}

		public PropertyDescriptorCollection GetProperties()
			{
			return GetProperties(new Attribute[0]);
			}

		// Every property descriptor belongs to this node.
		public object GetPropertyOwner(PropertyDescriptor pd)
			{
			return this;
			}

		#endregion

		#region Props

		#region General

		[LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "NameDescription")]
		[LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
		public string Name { get; set; }

		[LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DescDescription")]
		[LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
		public string Description { get; set; }

		#endregion

		#region Jabber

		// Shown as a drop-down filled by GetActionTypes, the method named in ListAttribute.
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "ActionDescription")]
		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "SettingsCategory")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(ListConverter))]
		[ListAttribute("GetActionTypes")]
		[Editor(typeof(ListEditor), typeof(UITypeEditor))]
		public string Action { get; set; }

		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "ConnectionDescription")]
		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "SettingsCategory")]
		[TypeConverter(typeof(ConnectionEditor))]
		[ConnectionAttribute("JabberConnectionType")]
		public string JabberConnection
			{
			get { return m_JabberConnection; }
			set
				{
				if (m_JabberConnection != value)
					{
					m_JabberConnection = value;
					m_Roster = null;
					}
				}
			}

		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "TypeDescription")]
		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[ListAttribute("GetMessageTypes")]
		[TypeConverter(typeof(ListConverter))]
		[Editor(typeof(ListEditor), typeof(UITypeEditor))]
		public string Type { get; set; }

		#region Recipient

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "IsRecipientDescription")]
		[NonEssential]
		[RefreshProperties(RefreshProperties.All)]
		public bool IsRecipientVariable
			{
			get { return m_IsMessengerVariable; }
			set
				{
				if (m_IsMessengerVariable != value)
					{
					m_IsMessengerVariable = value;
					m_Messenger = string.Empty;
					}
				}
			}

		// Recipient and RecipientVariable both read and write m_Messenger, one through the
		// messenger editor and one through a variable picker. GetProperties shows only one of them
		// at a time.
		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "RecipientDescription")]
		[Editor(typeof(MessengerEditor), typeof(UITypeEditor))]
		public string Recipient
			{
			get { return m_Messenger; }
			set { m_Messenger = value; }
			}

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "RecipientVarDescription")]
		[TypeConverter(typeof(VariableEditor))]
		[VariableAttribute]
		public string RecipientVariable
			{
			get { return m_Messenger; }
			set { m_Messenger = value; }
			}

		#endregion

		#region Thread

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "ThreadDescription")]
		public string Thread { get; set; }

		#endregion

		#region Message

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "IsSubjectDescription")]
		[NonEssential]
		[RefreshProperties(RefreshProperties.All)]
		public bool IsSubjectVariable
			{
			get { return m_IsSubjectVariable; }
			set
				{
				if (m_IsSubjectVariable != value)
					{
					m_IsSubjectVariable = value;
					Subject = string.Empty;
					}
				}
			}

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "SubjectDescription")]
		public string Subject
			{
			get { return m_Subject; }
			set { m_Subject = value; }
			}

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "SubjectVarDescription")]
		[TypeConverter(typeof(VariableEditor))]
		[VariableAttribute]
		public string SubjectVariable
			{
			get { return m_Subject; }
			set { m_Subject = value; }
			}

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "IsBodyDescription")]
		[NonEssential]
		[RefreshProperties(RefreshProperties.All)]
		public bool IsBodyVariable
			{
			get { return m_IsBodyVariable; }
			set
				{
				if (m_IsBodyVariable != value)
					{
					m_IsBodyVariable = value;
					Body = string.Empty;
					}
				}
			}

		// Edited in a text dialog. Body and BodyVariable share m_Body.
		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "BodyDescription")]
		[Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
		[TextDialog("Enter the message body")]
		public string Body
			{
			get { return m_Body; }
			set { m_Body = value; }
			}

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "BodyVarDescription")]
		[TypeConverter(typeof(VariableEditor))]
		[VariableAttribute]
		public string BodyVariable
			{
			get { return m_Body; }
			set { m_Body = value; }
			}

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "IsHtmlDescription")]
		[NonEssential]
		[RefreshProperties(RefreshProperties.All)]
		public bool IsHtmlVariable
			{
			get { return m_IsHtmlVariable; }
			set
				{
				if (m_IsHtmlVariable != value)
					{
					m_IsHtmlVariable = value;
					Html = string.Empty;
					}
				}
			}

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "HtmlDescription")]
		[Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
		[TextDialog("Enter the message HTML")]
		public string Html
			{
			get { return m_Html; }
			set { m_Html = value; }
			}

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "HtmlVarDescription")]
		[TypeConverter(typeof(VariableEditor))]
		[VariableAttribute]
		public string HtmlVariable
			{
			get { return m_Html; }
			set { m_Html = value; }
			}

		#endregion

		#region Receiver

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "IsSenderDescription")]
		[NonEssential]
		[RefreshProperties(RefreshProperties.All)]
		public bool IsSenderVariable
			{
			get { return m_IsMessengerVariable; }
			set
				{
				if (m_IsMessengerVariable != value)
					{
					m_IsMessengerVariable = value;
					m_Messenger = string.Empty;
					}
				}
			}

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "SenderDescription")]
		[Editor(typeof(MessengerEditor), typeof(UITypeEditor))]
		public string Sender
			{
			get { return m_Messenger; }
			set { m_Messenger = value; }
			}

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "SenderVarDescription")]
		[TypeConverter(typeof(VariableEditor))]
		[VariableAttribute]
		public string SenderVariable
			{
			get { return m_Messenger; }
			set { m_Messenger = value; }
			}

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "MessageCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "TimeoutDescription")]
		public int Timeout { get; set; }

		[LocalizablePropertyCategoryAttribute(typeof(Res.Jabber), "SettingsCategory")]
		[LocalizablePropertyDescriptionAttribute(typeof(Res.Jabber), "ResultVariableDescription")]
		[TypeConverter(typeof(VariableEditor))]
		[VariableAttribute]
		public string ResultVariable { get; set; }

		#endregion

		// Hidden from the grid; it is read through the ConnectionAttribute on JabberConnection.
		[Browsable(false)]
		public string[] JabberConnectionType
			{
			get
				{
				return new[] {"Jabber"};
				}
			}

		// Named by ListAttribute on Action. It returns the shared static array itself.
		public object[] GetActionTypes()
			{
			return s_Actions;
			}

		public object[] GetMessageTypes()
			{
			return s_MessageTypes;
			}

		// Returns the cached contact list if one exists. Otherwise it connects through the chosen
		// connection manager, requests the roster, waits for it to end and stores each bare
		// address keyed to itself. Any failure, including an empty connection name or a timeout,
		// is caught. The message is shown only when showError is true, and the method then returns
		// null, because m_Roster is assigned only after a full load.
		public DualHashtable GetRoster(bool showError)
			{
			if (m_Roster != null)
				{
				return m_Roster;
				}
			
			string error = null;
			// Shows a wait cursor for the whole load, including the wait for the server.
			using (new Microsoft.DataWarehouse.Controls.WaitCursor())
				{
				try
					{
					if (string.IsNullOrEmpty(JabberConnection))
						{
						throw new ApplicationException(Res.Jabber.ConnectionInvalid);
						}
					// Looks up the connection manager by name and casts its acquired object to
					// IJabberConnection. An unknown name throws, and the catch below handles it.
					var connection = (IJabberConnection)m_ConnectionService.GetConnections()[JabberConnection].AcquireConnection(null);
					jabber.client.JabberClient client = (jabber.client.JabberClient)connection.Connect();
					try
						{
						var rman = new jabber.client.RosterManager();
						rman.Stream = client;
						// The handler is attached before the request, so an early answer is not missed.
						rman.OnRosterEnd += (h) => m_Event.Set();
						client.GetRoster();

						// wait for roster to load, no longer than the connection's timeout (in seconds)
						if (!m_Event.WaitOne(connection.ServerTimeout * 1000, false))
							{
							throw new TimeoutException("The server sent no contact list before the timeout expired.");
							}

						var roster = new DualHashtable();
						// Duplicate bare addresses collapse into one entry, because the bare form
						// is the key.
						foreach (jabber.JID ji in rman)
							{
							roster[ji.Bare] = ji.Bare;
							}
						m_Roster = roster;
						}
					finally
						{
						// The client is closed whether the load succeeds or throws.
						client.Close();
						}
					}
				catch (Exception ex)
					{
					error = ex.Message;
					}
				}

			if ((error != null) && showError)
				{
				UtilsUI.ShowException(error);
				}
			return m_Roster;
			}

		// Exposes the task host to other code while staying hidden from the grid.
		[Browsable(false)]
		public TaskHost Host
			{
			get { return m_TaskHost; }
			}

		#endregion

		#endregion
		}

	#endregion
	}

#endregion

#endregion
}
