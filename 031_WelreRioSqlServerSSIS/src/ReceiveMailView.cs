/*
 * Provides the property-grid page that edits a mail-receiving task in the SSIS designer.
 * OnInitialize checks that the host wraps a ReceiveMailTask. It then builds a ReceiveMailNode over
 * the host, copies the task's settings into the node with LoadProps and gives the node to the
 * grid. The node acts as its own type descriptor, so the grid lists only the properties that fit
 * the chosen action and the current literal-or-variable switches. OnValidate checks the node's
 * values and OnCommit writes them back with StoreProps; both use the node, so OnInitialize must
 * run first.
 */
namespace WelreRio.SqlServer.SSIS
{
  using Attributes;
  using Microsoft.SqlServer.Dts.Design;
  using Microsoft.DataTransformationServices.Controls;
  using Microsoft.SqlServer.Dts.Runtime;
  using i.S;
  using Microsoft.SqlServer.Dts.Runtime.Design;
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using TaskHost = Microsoft.SqlServer.Dts.Runtime.TaskHost;
  using System.Drawing.Design;
  using System.Linq;

  [HelpContext("http://www.vendor.example/ssis/receive-mail-task")]
  internal sealed class ReceiveMailView : UserControl, IDisposable, IDTSTaskUIView
  {
    /// <summary>
    /// Shows and edits m_node. It is created in InitializeComponent but gets its selected object
    /// only in OnInitialize.
    /// </summary>
    private BasePropertyGrid m_grid;
    /// <summary>
    /// Holds the editing copy of the task's settings. It is null until OnInitialize runs, so
    /// OnCommit, OnValidate and the explicit Dispose all depend on that call having happened.
    /// </summary>
    private ReceiveMailNode m_node;
    /// <summary>
    /// Created in InitializeComponent and disposed with this control in Dispose(bool).
    /// </summary>
    private IContainer m_components;
    /// <summary>
    /// Display labels for the four actions, filled once by the static constructor and shared by
    /// every view and node. A label's position in the array stands for the action's enum value.
    /// </summary>
    private static string[] s_actionTypes;

    internal ReceiveMailView()
    {
      // Builds and sizes the grid. The grid stays empty until OnInitialize assigns it an object.
      this.InitializeComponent();
    }

    ~ReceiveMailView() => this.Dispose();

    void IDisposable.Dispose()
    {
      // Runs the control's own disposal path, which reaches Dispose(bool) and frees m_components,
      // before the node is released.
      this.Dispose();
      // ReceiveMailNode.Dispose has an empty body, so this call does no work.
      this.m_node.Dispose();
    }

    /// <summary>
    /// This is the only point where edits reach the task; until commit, every change lives only in
    /// the node's fields. The argument is ignored.
    /// </summary>
    public void OnCommit(object obj) => this.m_node.StoreProps();

    public void OnInitialize(IDTSTaskUIHost host, TreeNode taskNode, object taskHost, object connections)
    {
      // A null host is rejected here. Otherwise the cast below would yield null and reading
      // InnerObject would throw a NullReferenceException.
      if (taskHost == null)
        throw new ArgumentNullException(A.ha(-1439828372), Res.Common.CantInitializeToNull);
      // The direct cast throws InvalidCastException if taskHost is not a TaskHost. Only a host
      // whose inner object is a ReceiveMailTask passes, because LoadProps and StoreProps cast
      // InnerObject to that type.
      if (!(((TaskHost) taskHost).InnerObject is ReceiveMailTask))
        throw new ArgumentException(Res.ReceiveMail.MustInitializeToTask, A.ha(-1439828361));
      // The node's constructor throws if connections is null or if the host's site offers no
      // variable service.
      this.m_node = new ReceiveMailNode((TaskHost) taskHost, connections);
      // Loading comes before the grid receives the node, so the grid's first call to GetProperties
      // already sees the task's action and switches.
      this.m_node.LoadProps();
      this.m_grid.LocalizableSelectedObject = (object) this.m_node;
    }

    /// <summary>
    /// Leaving the page is never blocked: valid and message are left exactly as the caller passed
    /// them.
    /// </summary>
    public void OnLoseSelection(ref bool valid, ref string message)
    {
    }

    public void OnSelection()
    {
    }

    /// <summary>
    /// The checks run in order; the first failure sets valid to false and sets its message, and the
    /// later checks are skipped. The method never sets valid to true, so when every check passes
    /// the caller's incoming value stands. Example: a Get with an empty MailConnection and an empty
    /// Local reports only the connection message.
    /// </summary>
    public void OnValidate(ref bool valid, ref string message)
    {
      // GetAction turns the Action label back into the enum through its position in s_actionTypes.
      ReceiveMailTask.ActionTypes action = this.m_node.GetAction();
      // Get, Delete and GetList all need a mail connection. Open is not listed, so an Open task
      // passes this check with no connection set.
      if (string.IsNullOrEmpty(this.m_node.MailConnection) && (action == ReceiveMailTask.ActionTypes.Get || action == ReceiveMailTask.ActionTypes.Delete || action == ReceiveMailTask.ActionTypes.GetList))
      {
        valid = false;
        message = Res.Common.InvalidConnection;
      }
      else if (string.IsNullOrEmpty(this.m_node.Local) && action == ReceiveMailTask.ActionTypes.Get)
      {
        // Only Get needs a local destination; Delete and GetList may leave Local empty.
        valid = false;
        message = Res.ReceiveMail.LocalInvalid;
      }
      else if (string.IsNullOrEmpty(this.m_node.MailVariable) && (action == ReceiveMailTask.ActionTypes.Get || action == ReceiveMailTask.ActionTypes.Delete))
      {
        // Get and Delete need MailVariable; GetList does not.
        valid = false;
        message = Res.ReceiveMail.MailInvalid;
      }
      else if (string.IsNullOrEmpty(this.m_node.ResultVariable) && action == ReceiveMailTask.ActionTypes.GetList)
      {
        // GetList needs a result variable, the only property it requires besides the connection.
        valid = false;
        message = Res.ReceiveMail.ResultInvalid;
      }
      else
      {
        // Only Open has further checks, so a Get, Delete or GetList that reaches this point is
        // valid. For Open, none of the four checks above can fire, because each one requires a
        // different action.
        if (action != ReceiveMailTask.ActionTypes.Open)
          return;
        // With Decrypt on, both a private key and a password are required. The key is checked
        // first, so a task missing both reports the key message.
        if (this.m_node.Decrypt && string.IsNullOrEmpty(this.m_node.PrivateKey))
        {
          valid = false;
          message = Res.ReceiveMail.PrivateKeyInvalid;
        }
        else if (this.m_node.Decrypt && string.IsNullOrEmpty(this.m_node.Password))
        {
          valid = false;
          message = Res.ReceiveMail.PasswordInvalid;
        }
        else
        {
          // Returns without error when signature checking is off or a certificate is set; only
          // VerifySignature with an empty Certificate fails. Certificate and CertificateVariable
          // share one field, so this check covers both forms.
          if (!this.m_node.VerifySignature || !string.IsNullOrEmpty(this.m_node.Certificate))
            return;
          valid = false;
          message = Res.ReceiveMail.CertificateInvalid;
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      // m_components is null only if InitializeComponent never ran.
      if (disposing && this.m_components != null)
        this.m_components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Layout is suspended while the grid is configured. ResumeLayout(false) then resumes without
    /// forcing an immediate layout pass, and the docked grid fills the whole control.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_components = (IContainer) new Container();
      this.AutoScaleMode = AutoScaleMode.Font;
      this.m_grid = new BasePropertyGrid();
      this.SuspendLayout();
      this.m_grid.CommandsVisibleIfAvailable = false;
      this.m_grid.Dock = DockStyle.Fill;
      this.m_grid.LocalizableSelectedObject = (object) null;
      this.m_grid.Location = new Point(0, 0);
      this.m_grid.Name = A.ha(-1439907556);
      this.m_grid.PropertySort = PropertySort.Categorized;
      this.m_grid.Size = new Size(357, 376);
      this.m_grid.TabIndex = 0;
      this.m_grid.ToolbarVisible = true;
      this.Controls.Add((Control) this.m_grid);
      this.Font = new Font(A.ha(-1439904081), 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
      this.Name = A.ha(-1439828414);
      this.Size = new Size(357, 376);
      this.ResumeLayout(false);
    }

    static ReceiveMailView()
    {
      // The order of these labels must match the numeric values of ReceiveMailTask.ActionTypes,
      // because LoadProps indexes this array with the task's enum value and GetAction casts the
      // found index back. Example: a task whose Action casts to 2 shows the third label, and
      // GetAction later finds that label at index 2 and returns the same value.
      ReceiveMailView.s_actionTypes = new string[4]
      {
        Res.ReceiveMail.ActionGet,
        Res.ReceiveMail.ActionOpen,
        Res.ReceiveMail.ActionDelete,
        Res.ReceiveMail.ActionGetList
      };
    }

    /// <summary>
    /// Editable copy of the task settings shown in the grid. Each literal and variable pair, such
    /// as Local and LocalVariable, reads and writes one shared field, and an Is...Variable switch
    /// decides which member of the pair GetProperties exposes. Flipping a switch clears the shared
    /// field, so a value typed in one form does not carry over into the other.
    /// </summary>
    [Microsoft.DataTransformationServices.Controls.SortProperties(new string[] {"Name", "Description", "StopOnFailure", "Action", "ResultVariable", "IsLocalVariable", "Local", "LocalVariable", "OverwriteExisting", "MailConnection", "MailVariable", "IsFilterVariable", "Filter", "FilterVariable", "Decrypt", "IsPrivateKeyVariable", "PrivateKey", "PrivateKeyVariable", "Password", "VerifySignature", "IsCertificateVariable", "Certificate", "CertificateVariable", "IsSenderVariable", "Sender", "SenderVariable", "IsDateVariable", "Date", "DateVariable", "IsSubjectVariable", "Subject", "SubjectVariable", "IsBodyTextVariable", "BodyText", "BodyTextVariable", "IsBodyHtmlVariable", "BodyHtml", "BodyHtmlVariable", "IsAttachmentVariable", "Attachment", "AttachmentVariable"})]
    internal sealed class ReceiveMailNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
    {
      // LoadProps reads, and StoreProps writes, this host's Name and Description and its inner
      // ReceiveMailTask.
      private TaskHost m_host;
      // IsPop3Connection uses this service to list the connections of one type.
      private IDtsConnectionService m_connectionService;
      // Fetched from the host's site in the constructor, which throws if the service is missing.
      private IDtsVariableService m_variableService;
      private string m_name;
      private string m_description;
      // Starts true, but LoadProps overwrites it with the task's own value.
      private bool m_stopOnFailure = true;
      // Stores one of the s_actionTypes labels rather than the enum; GetAction converts it.
      private string m_action;
      private string m_resultVariable = string.Empty;
      private bool m_isLocalVariable;
      // Shared by Local and LocalVariable.
      private string m_local = string.Empty;
      private bool m_overwriteExisting;
      // Starts as null, while most string fields here start empty; assigning it through the
      // property also updates a static flag on FleeDialogEditor.
      private string m_mailConnection;
      private string m_mailVariable = string.Empty;
      // Shared by Filter and FilterVariable.
      private string m_filter = string.Empty;
      private bool m_isFilterVariable;
      private bool m_decrypt;
      private bool m_isPrivateKeyVariable;
      // Shared by PrivateKey and PrivateKeyVariable.
      private string m_privateKey = string.Empty;
      private string m_password = string.Empty;
      private bool m_verifySignature;
      private bool m_isCertificateVariable;
      // Shared by Certificate and CertificateVariable.
      private string m_certificate = string.Empty;
      // Each Is...Variable flag from here down pairs with the string after it, and that string
      // backs both the literal property and its Variable twin.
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
      private string m_attachment = string.Empty;
      private bool m_isAttachmentVariable;

      // Casting connections directly throws InvalidCastException for a non-null object of another
      // type. A null passes the cast and is reported by the check below.
      public ReceiveMailNode(TaskHost taskHost, object connections)
      {
        this.m_host = taskHost;
        IDtsConnectionService dtsConnectionService = (IDtsConnectionService) connections;
        if (dtsConnectionService == null)
          throw new ArgumentNullException(string.Format(Res.Common.CantAccess, (object) A.ha(-1439906822)));
        this.m_connectionService = dtsConnectionService;
        // The as operator turns a missing or wrongly typed service into null, which the next check
        // reports.
        this.m_variableService = ((DtsContainer) taskHost).Site.GetService(typeof (IDtsVariableService)) as IDtsVariableService;
        if (this.m_variableService == null)
          throw new ArgumentNullException(string.Format(Res.Common.CantAccess, (object) A.ha(-1439906858)));
      }

      ~ReceiveMailNode() => this.Dispose();

      // Copies settings from the host and the task through the public setters, so each setter's
      // side effects run. Order matters: Action and each Is...Variable switch are set before the
      // value they clear, for example IsLocalVariable before Local. Otherwise a switch that
      // changed would wipe the value just loaded.
      public void LoadProps()
      {
        this.Name = ((DtsContainer) this.m_host).Name;
        this.Description = ((DtsContainer) this.m_host).Description;
        ReceiveMailTask innerObject = (ReceiveMailTask) this.m_host.InnerObject;
        // Setting MailConnection also refreshes FleeDialogEditor.IsCurrentMailConnectionPop3 for
        // the loaded connection.
        this.MailConnection = innerObject.MailConnection;
        this.StopOnFailure = innerObject.StopOnFailure;
        // Indexes the labels with the enum's numeric value; a value outside 0 to 3 throws
        // IndexOutOfRangeException.
        this.Action = ReceiveMailView.s_actionTypes[(int) innerObject.Action];
        this.ResultVariable = innerObject.Result;
        this.IsLocalVariable = innerObject.IsLocalVariable;
        this.Local = innerObject.Local;
        this.OverwriteExisting = innerObject.OverwriteExisting;
        this.MailVariable = innerObject.MailVariable;
        this.IsFilterVariable = innerObject.IsFilterVariable;
        this.Filter = innerObject.Filter;
        this.Decrypt = innerObject.Decrypt;
        this.IsPrivateKeyVariable = innerObject.IsPrivateKeyVariable;
        this.PrivateKey = innerObject.PrivateKey;
        this.Password = innerObject.m_password;
        this.VerifySignature = innerObject.VerifySignature;
        this.IsCertificateVariable = innerObject.IsCertificateVariable;
        this.Certificate = innerObject.Certificate;
        this.IsSenderVariable = innerObject.IsSenderVariable;
        this.Sender = innerObject.Sender;
        this.IsDateVariable = innerObject.IsDateVariable;
        this.Date = innerObject.Date;
        this.IsSubjectVariable = innerObject.IsSubjectVariable;
        this.Subject = innerObject.Subject;
        this.IsBodyTextVariable = innerObject.IsBodyTextVariable;
        this.BodyText = innerObject.BodyText;
        this.IsBodyHtmlVariable = innerObject.IsBodyHtmlVariable;
        this.BodyHtml = innerObject.BodyHtml;
        this.IsAttachmentVariable = innerObject.IsAttachmentVariable;
        this.Attachment = innerObject.Attachment;
      }

      // Writes every node value back: Name and Description go to the host container, and
      // everything else goes to the inner task. Paired properties need no switch logic here
      // because each pair shares one field, so the stored value is whichever form was edited last.
      // Values hidden by GetProperties are still written.
      public void StoreProps()
      {
        ((DtsContainer) this.m_host).Name = this.Name;
        ((DtsContainer) this.m_host).Description = this.Description;
        ReceiveMailTask innerObject = (ReceiveMailTask) this.m_host.InnerObject;
        innerObject.MailConnection = this.MailConnection;
        innerObject.StopOnFailure = this.StopOnFailure;
        // Action is stored as the enum found by GetAction, not as the display label.
        innerObject.Action = this.GetAction();
        innerObject.Result = this.ResultVariable;
        innerObject.IsLocalVariable = this.IsLocalVariable;
        innerObject.Local = this.Local;
        innerObject.OverwriteExisting = this.OverwriteExisting;
        innerObject.MailVariable = this.MailVariable;
        innerObject.IsFilterVariable = this.IsFilterVariable;
        innerObject.Filter = this.Filter;
        innerObject.Decrypt = this.Decrypt;
        innerObject.IsPrivateKeyVariable = this.IsPrivateKeyVariable;
        innerObject.PrivateKey = this.PrivateKey;
        innerObject.Password = this.Password;
        innerObject.VerifySignature = this.VerifySignature;
        innerObject.IsCertificateVariable = this.IsCertificateVariable;
        innerObject.Certificate = this.Certificate;
        innerObject.IsSenderVariable = this.IsSenderVariable;
        innerObject.Sender = this.Sender;
        innerObject.IsDateVariable = this.IsDateVariable;
        innerObject.Date = this.Date;
        innerObject.IsSubjectVariable = this.IsSubjectVariable;
        innerObject.Subject = this.Subject;
        innerObject.IsBodyTextVariable = this.IsBodyTextVariable;
        innerObject.BodyText = this.BodyText;
        innerObject.IsBodyHtmlVariable = this.IsBodyHtmlVariable;
        innerObject.BodyHtml = this.BodyHtml;
        innerObject.IsAttachmentVariable = this.IsAttachmentVariable;
        innerObject.Attachment = this.Attachment;
      }

      // Finds the position of the label equal to Action and casts it to the enum. If Action
      // matches no label, for example while it is still null before LoadProps, FindIndex returns
      // -1 and the cast produces a value none of the four action cases handle.
      public ReceiveMailTask.ActionTypes GetAction() => (ReceiveMailTask.ActionTypes) Array.FindIndex<string>(ReceiveMailView.s_actionTypes, new Predicate<string>(this.IsCurrentAction));

      public void Dispose()
      {
      }

      // These ICustomTypeDescriptor members pass noCustomTypeDesc as true. TypeDescriptor then
      // reads this class's own metadata instead of calling back into these methods, which would
      // recurse.
      public AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes((object) this, true);

      public string GetClassName() => TypeDescriptor.GetClassName((object) this, true);

      public string GetComponentName() => TypeDescriptor.GetComponentName((object) this, true);

      public TypeConverter GetConverter() => TypeDescriptor.GetConverter((object) this, true);

      public EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent((object) this, true);

      public PropertyDescriptor GetDefaultProperty() => TypeDescriptor.GetDefaultProperty((object) this, true);

      public object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor((object) this, editorBaseType, true);

      public EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents((object) this, attributes, true);

      public EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents((object) this, true);

      // Builds the list the grid shows: four entries shared by every action, then the entries for
      // the current action. Those are chosen partly by the Is...Variable switches and the Decrypt
      // and VerifySignature flags. Properties marked RefreshProperties.All make the grid query
      // this method again after a change, so the list follows edits as they happen. Any public
      // property not added here stays hidden.
      public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
      {
        // Find with ignoreCase false matches names exactly and returns null when no property has
        // that name.
        PropertyDescriptorCollection properties = TypeDescriptor.GetProperties((object) this, attributes, true);
        ArrayList arrayList = new ArrayList();
        arrayList.Add((object) properties.Find(A.ha(-1439907024), false));
        arrayList.Add((object) properties.Find(A.ha(-1439907013), false));
        arrayList.Add((object) properties.Find(A.ha(-1439929151), false));
        arrayList.Add((object) properties.Find(A.ha(-1439907059), false));
        // Picks one of the two descriptors chosen by IsLocalVariable; both Get and Open add it to
        // their lists.
        PropertyDescriptor propertyDescriptor1 = this.IsLocalVariable ? properties.Find(A.ha(-1439906945), false) : properties.Find(A.ha(-1439906957), false);
        // An action value outside these four cases adds nothing more, leaving only the four shared
        // entries.
        switch (this.GetAction())
        {
          case ReceiveMailTask.ActionTypes.Get:
            arrayList.Add((object) properties.Find(A.ha(-1439827849), false));
            arrayList.Add((object) properties.Find(A.ha(-1439907613), false));
            arrayList.Add((object) propertyDescriptor1);
            arrayList.Add((object) properties.Find(A.ha(-1439831663), false));
            arrayList.Add((object) properties.Find(A.ha(-1439827892), false));
            break;
          // Open shows the most entries: the local settings, then the optional decryption and
          // signature groups, then a switch-plus-value pair for each mail part.
          case ReceiveMailTask.ActionTypes.Open:
            arrayList.Add((object) properties.Find(A.ha(-1439907613), false));
            arrayList.Add((object) propertyDescriptor1);
            arrayList.Add((object) properties.Find(A.ha(-1439827873), false));
            // The decryption entries appear only while Decrypt is on. Decrypt carries
            // RefreshProperties.All, so toggling it rebuilds this list.
            if (this.Decrypt)
            {
              arrayList.Add((object) properties.Find(A.ha(-1439827539), false));
              // IsPrivateKeyVariable chooses which of the two key descriptors is shown.
              arrayList.Add((object) (this.IsPrivateKeyVariable ? properties.Find(A.ha(-1439827559), false) : properties.Find(A.ha(-1439827576), false)));
              arrayList.Add((object) properties.Find(A.ha(-1439900554), false));
            }
            arrayList.Add((object) properties.Find(A.ha(-1439831696), false));
            // The signature entries follow the same pattern as the decryption ones, controlled by
            // VerifySignature and IsCertificateVariable.
            if (this.VerifySignature)
            {
              arrayList.Add((object) properties.Find(A.ha(-1439827470), false));
              arrayList.Add((object) (this.IsCertificateVariable ? properties.Find(A.ha(-1439827680), false) : properties.Find(A.ha(-1439827506), false)));
            }
            // Each remaining group adds a switch entry, followed by one of the two descriptors
            // that the switch chooses.
            arrayList.Add((object) properties.Find(A.ha(-1439953989), false));
            arrayList.Add((object) (this.IsSenderVariable ? properties.Find(A.ha(-1439954010), false) : properties.Find(A.ha(-1439954343), false)));
            arrayList.Add((object) properties.Find(A.ha(-1439827654), false));
            arrayList.Add((object) (this.IsDateVariable ? properties.Find(A.ha(-1439827686), false) : properties.Find(A.ha(-1439827697), false)));
            arrayList.Add((object) properties.Find(A.ha(-1439954409), false));
            arrayList.Add((object) (this.IsSubjectVariable ? properties.Find(A.ha(-1439954274), false) : properties.Find(A.ha(-1439954288), false)));
            arrayList.Add((object) properties.Find(A.ha(-1439827603), false));
            arrayList.Add((object) (this.IsBodyTextVariable ? properties.Find(A.ha(-1439827627), false) : properties.Find(A.ha(-1439827642), false)));
            arrayList.Add((object) properties.Find(A.ha(-1439828308), false));
            arrayList.Add((object) (this.IsBodyHtmlVariable ? properties.Find(A.ha(-1439828332), false) : properties.Find(A.ha(-1439828347), false)));
            arrayList.Add((object) properties.Find(A.ha(-1439828245), false));
            arrayList.Add((object) (this.IsAttachmentVariable ? properties.Find(A.ha(-1439828265), false) : properties.Find(A.ha(-1439828282), false)));
            break;
          // Delete adds only two entries beyond the shared ones.
          case ReceiveMailTask.ActionTypes.Delete:
            arrayList.Add((object) properties.Find(A.ha(-1439827849), false));
            arrayList.Add((object) properties.Find(A.ha(-1439827892), false));
            break;
          // GetList adds four entries, one of them chosen by IsFilterVariable.
          case ReceiveMailTask.ActionTypes.GetList:
            arrayList.Add((object) properties.Find(A.ha(-1439827849), false));
            arrayList.Add((object) properties.Find(A.ha(-1439828432), false));
            arrayList.Add((object) (this.IsFilterVariable ? properties.Find(A.ha(-1439910169), false) : properties.Find(A.ha(-1439912920), false)));
            arrayList.Add((object) properties.Find(A.ha(-1439907750), false));
            break;
        }
        // ToArray with an element type produces the PropertyDescriptor[] that the collection
        // constructor takes.
        return new PropertyDescriptorCollection((PropertyDescriptor[]) arrayList.ToArray(typeof (PropertyDescriptor)));
      }

      // Passes an empty attribute filter, so both overloads build the same action-dependent list.
      public PropertyDescriptorCollection GetProperties() => this.GetProperties(new Attribute[0]);

      // Every property lives on this node, so the node owns any descriptor the grid asks about.
      public object GetPropertyOwner(PropertyDescriptor pd) => (object) this;

      [LocalizablePropertyCategory(typeof (Res.Common), "GeneralCategory")]
      [LocalizablePropertyDescription(typeof (Res.Common), "NameDescription")]
      public string Name
      {
        get => this.m_name;
        set => this.m_name = value;
      }

      [LocalizablePropertyCategory(typeof (Res.Common), "GeneralCategory")]
      [LocalizablePropertyDescription(typeof (Res.Common), "DescDescription")]
      public string Description
      {
        get => this.m_description;
        set => this.m_description = value;
      }

      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "SettingsCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "StopOnFailDescription")]
      public bool StopOnFailure
      {
        get => this.m_stopOnFailure;
        set => this.m_stopOnFailure = value;
      }

      // List names GetActionTypes as the source of the choices. RefreshProperties.All makes the
      // grid rebuild the property list when the action changes.
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "SettingsCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "ActionDescription")]
      [WelreRio.SqlServer.SSIS.Attributes.List("GetActionTypes")]
      [Editor(typeof (ListEditor), typeof (UITypeEditor))]
      [TypeConverter(typeof (ListConverter))]
      [RefreshProperties(RefreshProperties.All)]
      public string Action
      {
        get => this.m_action;
        set
        {
          // Assigning the same label does nothing, so re-selecting the current action keeps Local.
          if (!(this.m_action != value))
            return;
          this.m_action = value;
          // A different action clears the shared local value; for example, switching from Get to
          // Delete drops the stored destination.
          this.Local = string.Empty;
        }
      }

      // Shown only for GetList, where OnValidate requires it.
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "SettingsCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "ResultVariableDescription")]
      [Variable]
      [TypeConverter(typeof (VariableEditor))]
      public string ResultVariable
      {
        get => this.m_resultVariable;
        set => this.m_resultVariable = value;
      }

      [NonEssential]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "LocalCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "IsLocalDescription")]
      [RefreshProperties(RefreshProperties.All)]
      public bool IsLocalVariable
      {
        get => this.m_isLocalVariable;
        set
        {
          // An equal assignment is ignored. A real change clears m_local through Local, because
          // the old value belongs to the other form.
          if (this.m_isLocalVariable == value)
            return;
          this.m_isLocalVariable = value;
          this.Local = string.Empty;
        }
      }

      // Local and LocalVariable both read and write m_local, and GetProperties shows only one of
      // them.
      [Connection("FileConnectionType")]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "LocalCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "LocalDescription")]
      [TypeConverter(typeof (ConnectionEditor))]
      public string Local
      {
        get => this.m_local;
        set => this.m_local = value;
      }

      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "LocalCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "LocalVarDescription")]
      [Variable]
      [TypeConverter(typeof (VariableEditor))]
      public string LocalVariable
      {
        get => this.m_local;
        set => this.m_local = value;
      }

      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "LocalCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "OverwriteDescription")]
      public bool OverwriteExisting
      {
        get => this.m_overwriteExisting;
        set => this.m_overwriteExisting = value;
      }

      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "RemoteCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "ConnectionDescription")]
      [Connection("MailConnectionType")]
      [TypeConverter(typeof (ConnectionEditor))]
      public string MailConnection
      {
        get => this.m_mailConnection;
        set
        {
          this.m_mailConnection = value;
          // The flag is updated on every assignment, even when the value is unchanged. Because the
          // flag is static, it reflects whichever node set a connection last.
          FleeDialogEditor.IsCurrentMailConnectionPop3 = this.IsPop3Connection(this.m_mailConnection);
        }
      }

      [TypeConverter(typeof (VariableEditor))]
      [Variable]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "MailVarDescription")]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "RemoteCategory")]
      public string MailVariable
      {
        get => this.m_mailVariable;
        set => this.m_mailVariable = value;
      }

      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "RemoteCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "IsFilterDescription")]
      [NonEssential]
      [RefreshProperties(RefreshProperties.All)]
      public bool IsFilterVariable
      {
        get => this.m_isFilterVariable;
        set
        {
          // Uses the same clearing rule as IsLocalVariable, applied to the shared filter field.
          if (this.m_isFilterVariable == value)
            return;
          this.m_isFilterVariable = value;
          this.Filter = string.Empty;
        }
      }

      // Edited through FleeDialogEditor and shares m_filter with FilterVariable.
      [FleeDialog(FleeFilterContext.MailStore, true)]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "RemoteCategory")]
      [Editor(typeof (FleeDialogEditor), typeof (UITypeEditor))]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "FilterDescription")]
      public string Filter
      {
        get => this.m_filter;
        set => this.m_filter = value;
      }

      [Variable]
      [TypeConverter(typeof (VariableEditor))]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "RemoteCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "FilterVarDescription")]
      public string FilterVariable
      {
        get => this.m_filter;
        set => this.m_filter = value;
      }

      // Changing Decrypt clears nothing; the key and password stay set and are still written by
      // StoreProps, and GetProperties merely hides them.
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "IsEncryptedDescription")]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "DecryptCategory")]
      [RefreshProperties(RefreshProperties.All)]
      public bool Decrypt
      {
        get => this.m_decrypt;
        set => this.m_decrypt = value;
      }

      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "IsPrivateKeyDescription")]
      [NonEssential]
      [RefreshProperties(RefreshProperties.All)]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "DecryptCategory")]
      public bool IsPrivateKeyVariable
      {
        get => this.m_isPrivateKeyVariable;
        set
        {
          if (this.m_isPrivateKeyVariable == value)
            return;
          this.m_isPrivateKeyVariable = value;
          this.PrivateKey = string.Empty;
        }
      }

      [Connection("FileConnectionType")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "PrivateKeyDescription")]
      [TypeConverter(typeof (ConnectionEditor))]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "DecryptCategory")]
      public string PrivateKey
      {
        get => this.m_privateKey;
        set => this.m_privateKey = value;
      }

      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "PrivateKeyVarDescription")]
      [Variable]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "DecryptCategory")]
      [TypeConverter(typeof (VariableEditor))]
      public string PrivateKeyVariable
      {
        get => this.m_privateKey;
        set => this.m_privateKey = value;
      }

      // PasswordPropertyText masks the value in the grid. Unlike most settings, Password has no
      // variable twin.
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "PasswordDescription")]
      [PasswordPropertyText(true)]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "DecryptCategory")]
      public string Password
      {
        get => this.m_password;
        set => this.m_password = value;
      }

      // Like Decrypt, this flag only shows or hides the certificate entries and leaves their
      // values in place.
      [RefreshProperties(RefreshProperties.All)]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "VerifySignatureDescription")]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "SignatureCategory")]
      public bool VerifySignature
      {
        get => this.m_verifySignature;
        set => this.m_verifySignature = value;
      }

      [NonEssential]
      [RefreshProperties(RefreshProperties.All)]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "IsCertificateDescription")]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "SignatureCategory")]
      public bool IsCertificateVariable
      {
        get => this.m_isCertificateVariable;
        set
        {
          // Uses the same clearing rule as IsLocalVariable, applied to the shared certificate
          // field.
          if (this.m_isCertificateVariable == value)
            return;
          this.m_isCertificateVariable = value;
          this.Certificate = string.Empty;
        }
      }

      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "CertificateDescription")]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "SignatureCategory")]
      [TypeConverter(typeof (ConnectionEditor))]
      [Connection("FileConnectionType")]
      public string Certificate
      {
        get => this.m_certificate;
        set => this.m_certificate = value;
      }

      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "CertificateVarDescription")]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "SignatureCategory")]
      [Variable]
      [TypeConverter(typeof (VariableEditor))]
      public string CertificateVariable
      {
        get => this.m_certificate;
        set => this.m_certificate = value;
      }

      [NonEssential]
      [RefreshProperties(RefreshProperties.All)]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "IsSenderDescription")]
      public bool IsSenderVariable
      {
        get => this.m_isSenderVariable;
        set
        {
          // The sender, date, subject, body and attachment switches below all clear their shared
          // value when they actually change, and do nothing otherwise.
          if (this.m_isSenderVariable == value)
            return;
          this.m_isSenderVariable = value;
          this.Sender = string.Empty;
        }
      }

      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "SenderDescription")]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [Connection("FileConnectionType")]
      [TypeConverter(typeof (ConnectionEditor))]
      public string Sender
      {
        get => this.m_sender;
        set => this.m_sender = value;
      }

      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "SenderVarDescription")]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [TypeConverter(typeof (VariableEditor))]
      [Variable]
      public string SenderVariable
      {
        get => this.m_sender;
        set => this.m_sender = value;
      }

      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "IsDateDescription")]
      [NonEssential]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [RefreshProperties(RefreshProperties.All)]
      public bool IsDateVariable
      {
        get => this.m_isDateVariable;
        set
        {
          if (this.m_isDateVariable == value)
            return;
          this.m_isDateVariable = value;
          this.Date = string.Empty;
        }
      }

      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "DateDescription")]
      [Connection("FileConnectionType")]
      [TypeConverter(typeof (ConnectionEditor))]
      public string Date
      {
        get => this.m_date;
        set => this.m_date = value;
      }

      [TypeConverter(typeof (VariableEditor))]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "DateVarDescription")]
      [Variable]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      public string DateVariable
      {
        get => this.m_date;
        set => this.m_date = value;
      }

      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "IsSubjectDescription")]
      [RefreshProperties(RefreshProperties.All)]
      [NonEssential]
      public bool IsSubjectVariable
      {
        get => this.m_isSubjectVariable;
        set
        {
          if (this.m_isSubjectVariable == value)
            return;
          this.m_isSubjectVariable = value;
          this.Subject = string.Empty;
        }
      }

      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "SubjectDescription")]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [Connection("FileConnectionType")]
      [TypeConverter(typeof (ConnectionEditor))]
      public string Subject
      {
        get => this.m_subject;
        set => this.m_subject = value;
      }

      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "SubjectVarDescription")]
      [TypeConverter(typeof (VariableEditor))]
      [Variable]
      public string SubjectVariable
      {
        get => this.m_subject;
        set => this.m_subject = value;
      }

      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [RefreshProperties(RefreshProperties.All)]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "IsBodyTextDescription")]
      [NonEssential]
      public bool IsBodyTextVariable
      {
        get => this.m_isBodyTextVariable;
        set
        {
          if (this.m_isBodyTextVariable == value)
            return;
          this.m_isBodyTextVariable = value;
          this.BodyText = string.Empty;
        }
      }

      [Connection("FileConnectionType")]
      [TypeConverter(typeof (ConnectionEditor))]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "BodyTextDescription")]
      public string BodyText
      {
        get => this.m_bodyText;
        set => this.m_bodyText = value;
      }

      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "BodyTextVarDescription")]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [TypeConverter(typeof (VariableEditor))]
      [Variable]
      public string BodyTextVariable
      {
        get => this.m_bodyText;
        set => this.m_bodyText = value;
      }

      [NonEssential]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "IsBodyHtmlDescription")]
      [RefreshProperties(RefreshProperties.All)]
      public bool IsBodyHtmlVariable
      {
        get => this.m_isBodyHtmlVariable;
        set
        {
          if (this.m_isBodyHtmlVariable == value)
            return;
          this.m_isBodyHtmlVariable = value;
          this.BodyHtml = string.Empty;
        }
      }

      [TypeConverter(typeof (ConnectionEditor))]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "BodyHtmlDescription")]
      [Connection("FileConnectionType")]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      public string BodyHtml
      {
        get => this.m_bodyHtml;
        set => this.m_bodyHtml = value;
      }

      [TypeConverter(typeof (VariableEditor))]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [Variable]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "BodyHtmlVarDescription")]
      public string BodyHtmlVariable
      {
        get => this.m_bodyHtml;
        set => this.m_bodyHtml = value;
      }

      [RefreshProperties(RefreshProperties.All)]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "IsAttachmentDescription")]
      [NonEssential]
      public bool IsAttachmentVariable
      {
        get => this.m_isAttachmentVariable;
        set
        {
          if (this.m_isAttachmentVariable == value)
            return;
          this.m_isAttachmentVariable = value;
          this.Attachment = string.Empty;
        }
      }

      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "AttachmentDescription")]
      [Connection("FileConnectionType")]
      [TypeConverter(typeof (ConnectionEditor))]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      public string Attachment
      {
        get => this.m_attachment;
        set => this.m_attachment = value;
      }

      [TypeConverter(typeof (VariableEditor))]
      [LocalizablePropertyCategory(typeof (Res.ReceiveMail), "MailCategory")]
      [Variable]
      [LocalizablePropertyDescription(typeof (Res.ReceiveMail), "AttachmentVarDescription")]
      public string AttachmentVariable
      {
        get => this.m_attachment;
        set => this.m_attachment = value;
      }

      // Named by the Connection attribute on MailConnection, and rebuilt as a new array on every
      // read. Its first entry is also the type that IsPop3Connection searches.
      [Browsable(false)]
      public string[] MailConnectionType => new string[3]
      {
        A.ha(-1439828473),
        A.ha(-1439828462),
        A.ha(-1439828451)
      };

      // Named by the Connection attribute on every file-based property, including Local,
      // PrivateKey, Certificate and the mail-part properties.
      [Browsable(false)]
      public string[] FileConnectionType => new string[2]
      {
        A.ha(-1439904092),
        A.ha(-1439907529)
      };

      // Named by the List attribute on Action. The cast to object[] is an array reference
      // conversion, so callers get the shared label array itself, not a copy.
      public object[] GetActionTypes() => (object[]) ReceiveMailView.s_actionTypes;

      // Hidden from the grid so it does not appear among the editable settings.
      [Browsable(false)]
      public TaskHost Host => this.m_host;

      // Returns false for a null or empty id without querying the service. Otherwise it reports
      // whether any connection of that type has exactly this ID.
      private bool IsPop3Connection(string connectionId)
      {
        if (string.IsNullOrEmpty(connectionId))
          return false;
        // The type name passed here is the same value as the first entry of MailConnectionType.
        return ((IEnumerable) ((IDtsConnectionBaseService) this.m_connectionService).GetConnectionsOfType(A.ha(-1439828473))).Cast<ConnectionManager>().Any<ConnectionManager>((Func<ConnectionManager, bool>) (connection => connection.ID == connectionId));
      }

      // The predicate used by GetAction; string == compares by ordinal value, so a label must
      // match Action exactly.
      private bool IsCurrentAction(string tp) => tp == this.Action;
    }
  }
}
