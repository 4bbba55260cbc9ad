/*
 * Runs an SSIS control-flow task that works with mail through Rebex types: it lists messages on a
 * server, downloads or deletes them, or opens a saved message to decrypt it, check its signature
 * and extract its fields and attachments. Settings live in private fields behind properties, and
 * each paired IsXVariable flag decides whether the stored text is a variable name or a connection
 * ID. Validate and Execute each bind the shared TaskHelper with Init, run their checks or the
 * selected action, and call Release in finally. Execute dispatches through ExecuteAction to one
 * private method per ActionTypes value. LoadFromXML and SaveToXML persist every setting as
 * attributes on one root element.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System;
  using System.Collections;
  using System.IO;
  using System.Collections.Generic;
  using System.Resources;
  using System.Runtime.InteropServices;
  using System.Text;
  using System.Xml;
  using System.ComponentModel;
  using Microsoft.SqlServer.Dts.Runtime;
  using Rebex.Mail;
  using Rebex.Security.Certificates;
  using Rebex.Security.Cryptography.Pkcs;

  /// <summary>
  /// Registers the type as an SSIS task; the fixed GUID gives it a stable COM identity, and the
  /// attribute supplies the editor type name, icon resource and display name.
  /// </summary>
  [Guid("D1256CA3-79F6-419F-803A-714E7DB0BEA3")]
  [DtsTask(
    LocalizationType = typeof(ReceiveMailTask),
    UITypeName = "WelreRio.SqlServer.SSIS.ReceiveMailTaskUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
    TaskContact = "Receive Mail Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
    IconResource = "ReceiveMail.Icon.ico",
    TaskType = "DTS100",
    DisplayName = "Receive Mail Task")]
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class ReceiveMailTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
  {
    /// <summary>
    /// Selects what Execute does. Get and Delete act on the messages in MailVariable, GetList
    /// writes the server's message list into Result, and Open reads a local message without using
    /// the server connection.
    /// </summary>
    public enum ActionTypes
    {
      Get,
      Open,
      Delete,
      GetList
    }

    [Browsable(false)]
    static public string TaskDisplayName => Res.ReceiveMail.Task;

    [Browsable(false)]
    static public string TaskDescription => Res.ReceiveMail.TaskDescription;

    /// <summary>
    /// Set in InitializeTask; the connection-backed properties translate between names and IDs
    /// through it, so setting them before InitializeTask passes a null collection to that
    /// translation.
    /// </summary>
    private Connections ComponentConnections;

    /// <summary>
    /// Passed by reference to FireProgress so the event handler can say whether more progress
    /// events are wanted; reset to true at the start of Validate and Execute.
    /// </summary>
    private bool fireAgain = true;

    /// <summary>
    /// Holds the connection ID rather than its name; MailConnection converts in both directions.
    /// </summary>
    private string m_connection = string.Empty;
    private bool m_stopOnFailure = true;
    private ActionTypes m_action = ActionTypes.GetList;

    private string m_result = string.Empty;
    /// <summary>
    /// Each IsXVariable flag pairs with the string after it: when true the string is a variable
    /// name kept verbatim, when false it holds a connection ID that the matching property turns
    /// back into a name.
    /// </summary>
    private bool m_isLocalVariable;
    private string m_local = string.Empty;
    private bool m_overwriteExisting;
    /// <summary>
    /// Always a variable name; the variable holds one IMailInfo or a collection of them for Get and
    /// Delete.
    /// </summary>
    private string m_mail = string.Empty;
    private bool m_isFilterVariable;
    /// <summary>
    /// A variable name when IsFilterVariable is set, otherwise text passed to
    /// GetFleeParameterValue.
    /// </summary>
    private string m_filter = string.Empty;
    private bool m_decrypt;
    private bool m_isPrivateKeyVariable;
    private string m_privateKey = string.Empty;
    /// <summary>
    /// Only written through Password; used as the PFX password in OpenMail and required to be
    /// non-empty by ValidatePassword whenever Decrypt is set.
    /// </summary>
    internal string m_password = string.Empty;
    private bool m_verifySignature;
    private bool m_isCertificateVariable;
    private string m_certificate = string.Empty;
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

    private TaskHelper helper;

    /// <summary>
    /// Counts successful actions in the current Execute, so ExecutionValue ends as 1 after a
    /// successful action and 0 after a failed one.
    /// </summary>
    private int m_executionValue;

    public ReceiveMailTask()
    {
      // The helper is created once and reused across runs; each Validate and Execute binds it with
      // Init and detaches it with Release.
      helper = new TaskHelper(Res.ReceiveMail.Task);
    }

    public override void InitializeTask(
      Connections connections,
      VariableDispenser variableDispenser,
      IDTSInfoEvents events,
      IDTSLogging log,
      EventInfos eventInfos,
      LogEntryInfos logEntryInfos,
      ObjectReferenceTracker refTracker)
    {
      // Kept so the properties can resolve connection names and IDs from now on.
      ComponentConnections = connections;

      base.InitializeTask(connections,
        variableDispenser,
        events,
        log,
        eventInfos,
        logEntryInfos,
        refTracker);

      helper.TrackInitialize();

      // Registers this task's custom log entry with the package logging so it can be selected in
      // log settings.
      logEntryInfos.Add(
        Res.ReceiveMail.Task,
        Res.ReceiveMail.LogEntryDesc,
        DTSLogEntryFrequency.Occasional);
    }

    public override DTSExecResult Validate(
      Connections connections,
      VariableDispenser varDispenser,
      IDTSComponentEvents events,
      IDTSLogging log)
    {
      // Starts from the base result and only ever lowers it to Failure; the checks stop at the
      // first failing group because of the short-circuit in the condition below.
      DTSExecResult validate = base.Validate(connections, varDispenser, events, log);

      fireAgain = true;

      try
      {
        helper.Init(connections, varDispenser, events, log, false);

        if (!ValidatePassword() ||
            !ValidateExternal() ||
            !ValidateVariables())
        {
          validate = DTSExecResult.Failure;
        }
      }
      catch (Exception ex)
      {
        // Any exception thrown during the checks becomes an error event and a Failure result
        // instead of propagating to the runtime.
        helper.FireErrorWithArgs(-1073548540, ex.Message);

        validate = DTSExecResult.Failure;
      }
      finally
      {
        // Release sits in finally so it pairs with every Init, whether the checks passed, failed
        // or threw.
        helper.Release();
      }

      return validate;
    }

    public override DTSExecResult Execute(
      Connections connections,
      VariableDispenser varDispenser,
      IDTSComponentEvents events,
      IDTSLogging log,
      object transaction)
    {
      DTSExecResult execute = base.Execute(connections, varDispenser, events, log, transaction);

      fireAgain = true;

      IMailClient mailClient = null;

      try
      {
        helper.Init(connections, varDispenser, events, log, true);

        // An empty MailConnection skips connecting and leaves mailClient null; Open never uses the
        // client, while the other actions pass it straight to the mail calls.
        if (!string.IsNullOrEmpty(MailConnection))
        {
          // A null object from the connection manager stops the task with Failure before any
          // action runs; the finally block still releases the helper.
          object wrapped = connections[MailConnection].AcquireConnection(null);

          if (wrapped == null)
          {
            helper.FireError(Res.ReceiveMail.CantAcquireConnection_1P, MailConnection);
            return DTSExecResult.Failure;
          }

          helper.WriteLog(Res.ReceiveMail.AttemptingToConnectToServer);

          // The connection manager must return an IMailClient; anything else throws
          // InvalidCastException, which the general catch reports as an error.
          mailClient = (IMailClient)wrapped;
          mailClient.Connect();
        }

        // Reset on every run so a repeated execution does not carry over the previous count.
        m_executionValue = 0;

        helper.WriteLog(string.Format(Res.ReceiveMail.ExecutingAction_1P, Action.ToString()));

        // There is a single action, so progress is one of one: 1 * 100 / 1 reports 100 percent.
        int progress = 1;

        // ExecuteAction reports its own errors. With StopOnFailure on, a false result returns
        // Failure at once; with it off, one more error event is raised and the task still reports
        // Success, leaving ExecutionValue at 0.
        if (ExecuteAction(mailClient))
        {
          m_executionValue++;
        }
        else if (StopOnFailure)
        {
          return DTSExecResult.Failure;
        }
        else
        {
          helper.FireError(Res.ReceiveMail.ActionExecuteFailed);
        }

        if (events != null)
        {
          if (fireAgain)
          {
            // Cleared before the call so that only the handler, through the ref argument, can turn
            // further progress events back on.
            fireAgain = false;
            events.FireProgress(Res.ReceiveMail.ActionComplete, (progress * 100 / 1), 0, 1, null, ref fireAgain);
          }
          // Cancellation is checked only after the action has finished, so it turns a completed
          // run into Canceled rather than interrupting it.
          if (events.FireQueryCancel())
            return DTSExecResult.Canceled;
        }

        execute = DTSExecResult.Success;
      }
      catch (System.ApplicationException)
      {
        // An ApplicationException only sets Failure, without raising an error event; other
        // exceptions are reported with their message below.
        execute = DTSExecResult.Failure;
      }
      catch (Exception ex)
      {
        helper.FireErrorWithArgs(-1073548540, ex.Message);

        execute = DTSExecResult.Failure;
      }
      finally
      {
        // Runs after success, failure, exceptions and the early returns above, since every path
        // leaves through finally.
        if (mailClient != null)
        {
          mailClient.Close();
        }

        helper.Release();
      }

      return execute;
    }

    /// <summary>
    /// Boxed count from the last Execute, readable by the package after the task has run.
    /// </summary>
    public override object ExecutionValue => m_executionValue;

    /// <summary>
    /// Reads the attributes written by SaveToXML. Each IsXVariable flag is assigned before its
    /// value because the value's setter reads the flag to decide between keeping the text and
    /// converting a connection name to an ID; swapping the order would store the wrong form.
    /// </summary>
    public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
    {
      helper.LoadFromXml(rootElement, Version.Task);

      // Connections
      MailConnection = rootElement.GetAttribute("Connection", string.Empty);

      // Data
      StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));
      // Enum.Parse expects a member name such as "GetList", the form that SaveToXML writes; a
      // missing attribute or unknown name throws.
      Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("Action", string.Empty));

      Result = rootElement.GetAttribute("Result", string.Empty);

      // Local
      IsLocalVariable = Convert.ToBoolean(rootElement.GetAttribute("IsLocalVariable", string.Empty));
      Local = rootElement.GetAttribute("Local", string.Empty);
      OverwriteExisting = Convert.ToBoolean(rootElement.GetAttribute("OverwriteExisting", string.Empty));

      // Mail
      MailVariable = rootElement.GetAttribute("Mail", string.Empty);

      // Filter
      IsFilterVariable = Convert.ToBoolean(rootElement.GetAttribute("IsFilterVariable", string.Empty));
      Filter = rootElement.GetAttribute("Filter", string.Empty);

      // Decrypt
      Decrypt = Convert.ToBoolean(rootElement.GetAttribute("Decrypt", string.Empty));
      IsPrivateKeyVariable = Convert.ToBoolean(rootElement.GetAttribute("IsPrivateKeyVariable", string.Empty));
      PrivateKey = rootElement.GetAttribute("PrivateKey", string.Empty);

      // Password
      Password = Utils.LoadPassword(rootElement, "Password");

      // VerifySignature
      VerifySignature = Convert.ToBoolean(rootElement.GetAttribute("VerifySignature", string.Empty));
      IsCertificateVariable = Convert.ToBoolean(rootElement.GetAttribute("IsCertificateVariable", string.Empty));
      Certificate = rootElement.GetAttribute("Certificate", string.Empty);

      // MetaData
      if (rootElement.HasAttribute("IsSenderVariable"))
      {
        IsSenderVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSenderVariable", string.Empty));
        Sender = rootElement.GetAttribute("Sender", string.Empty);
      }

      if (rootElement.HasAttribute("IsDateVariable"))
      {
        IsDateVariable = Convert.ToBoolean(rootElement.GetAttribute("IsDateVariable", string.Empty));
        Date = rootElement.GetAttribute("Date", string.Empty);
      }

      if (rootElement.HasAttribute("IsSubjectVariable"))
      {
        IsSubjectVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSubjectVariable", string.Empty));
        Subject = rootElement.GetAttribute("Subject", string.Empty);
      }

      IsBodyTextVariable = Convert.ToBoolean(rootElement.GetAttribute("IsBodyTextVariable", string.Empty));
      BodyText = rootElement.GetAttribute("BodyText", string.Empty);
      IsBodyHtmlVariable = Convert.ToBoolean(rootElement.GetAttribute("IsBodyHtmlVariable", string.Empty));
      BodyHtml = rootElement.GetAttribute("BodyHtml", string.Empty);
      IsAttachmentVariable = Convert.ToBoolean(rootElement.GetAttribute("IsAttachmentVariable", string.Empty));
      Attachment = rootElement.GetAttribute("Attachment", string.Empty);
    }

    public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
    {
      // Connection-backed settings are written from their fields, so the stored text is the ID
      // form rather than the name the properties return.
      XmlElement rootElement = helper.CreateRootElement(doc, Version.Task);

      // Connections
      rootElement.SetAttribute("Connection", null, m_connection);

      // Data
      rootElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
      // Writes the member name, for example "Open", which Enum.Parse in LoadFromXML reads back.
      rootElement.SetAttribute("Action", null, Action.ToString());

      rootElement.SetAttribute("Result", null, Result);

      // Local
      rootElement.SetAttribute("IsLocalVariable", null, IsLocalVariable.ToString());
      rootElement.SetAttribute("Local", null, m_local);
      rootElement.SetAttribute("OverwriteExisting", null, OverwriteExisting.ToString());

      // Mail
      rootElement.SetAttribute("Mail", null, MailVariable);

      // Filter
      rootElement.SetAttribute("IsFilterVariable", null, IsFilterVariable.ToString());
      rootElement.SetAttribute("Filter", null, Filter);

      // Decrypt
      rootElement.SetAttribute("Decrypt", null, Decrypt.ToString());
      rootElement.SetAttribute("IsPrivateKeyVariable", null, IsPrivateKeyVariable.ToString());
      rootElement.SetAttribute("PrivateKey", null, m_privateKey);

      // Password
      Utils.SavePassword(rootElement, "Password", m_password);

      // VerifySignature
      rootElement.SetAttribute("VerifySignature", null, VerifySignature.ToString());
      rootElement.SetAttribute("IsCertificateVariable", null, IsCertificateVariable.ToString());
      rootElement.SetAttribute("Certificate", null, m_certificate);

      // MetaData
      rootElement.SetAttribute("IsSenderVariable", null, IsSenderVariable.ToString());
      rootElement.SetAttribute("Sender", null, m_sender);
      rootElement.SetAttribute("IsDateVariable", null, IsDateVariable.ToString());
      rootElement.SetAttribute("Date", null, m_date);
      rootElement.SetAttribute("IsSubjectVariable", null, IsSubjectVariable.ToString());
      rootElement.SetAttribute("Subject", null, m_subject);
      rootElement.SetAttribute("IsBodyTextVariable", null, IsBodyTextVariable.ToString());
      rootElement.SetAttribute("BodyText", null, m_bodyText);
      rootElement.SetAttribute("IsBodyHtmlVariable", null, IsBodyHtmlVariable.ToString());
      rootElement.SetAttribute("BodyHtml", null, m_bodyHtml);
      rootElement.SetAttribute("IsAttachmentVariable", null, IsAttachmentVariable.ToString());
      rootElement.SetAttribute("Attachment", null, m_attachment);
    }

    /// <summary>
    /// This and the debug and suspend members below forward to the helper, which keeps that state
    /// for the task.
    /// </summary>
    public void AcceptBreakpointManager(BreakpointManager manager)
    {
      helper.BreakpointManager = manager;
    }

    public bool DebugMode
    {
      get
      {
        return helper.DebugMode;
      }
      set
      {
        helper.DebugMode = value;
      }
    }

    public void ResumeExecution()
    {
      helper.ResumeExecution();
    }

    public void SuspendExecution()
    {
      helper.SuspendExecution();
    }

    public bool SuspendRequired
    {
      get
      {
        return helper.SuspendRequired;
      }
      set
      {
        helper.SuspendRequired = value;
      }
    }

    /// <summary>
    /// Stores the ID of the named connection and returns its name, so callers always deal in
    /// connection names.
    /// </summary>
    public string MailConnection
    {
      get
      {
        return GetConnectionName(ComponentConnections, m_connection);
      }
      set
      {
        m_connection = GetConnectionID(ComponentConnections, value);
      }
    }

    public bool StopOnFailure
    {
      get
      {
        return m_stopOnFailure;
      }
      set
      {
        m_stopOnFailure = value;
      }
    }

    public ActionTypes Action
    {
      get
      {
        return m_action;
      }
      set
      {
        m_action = value;
      }
    }

    public string Result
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

    public bool IsLocalVariable
    {
      get
      {
        return m_isLocalVariable;
      }
      set
      {
        m_isLocalVariable = value;
      }
    }

    public string Local
    {
      get
      {
        // When IsLocalVariable is false the value names a file connection, stored as its ID.
        // Changing the flag after assignment reinterprets the stored text instead of converting
        // it.
        return IsLocalVariable ? m_local : GetConnectionName(ComponentConnections, m_local);
      }
      set
      {
        m_local = IsLocalVariable ? value : GetConnectionID(ComponentConnections, value);
      }
    }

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

    public string MailVariable
    {
      get
      {
        return m_mail;
      }
      set
      {
        m_mail = value;
      }
    }

    public bool IsFilterVariable
    {
      get
      {
        return m_isFilterVariable;
      }
      set
      {
        m_isFilterVariable = value;
      }
    }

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

    public bool IsPrivateKeyVariable
    {
      get
      {
        return m_isPrivateKeyVariable;
      }
      set
      {
        m_isPrivateKeyVariable = value;
      }
    }

    public string PrivateKey
    {
      get
      {
        return IsPrivateKeyVariable ? m_privateKey : GetConnectionName(ComponentConnections, m_privateKey);
      }
      set
      {
        m_privateKey = IsPrivateKeyVariable ? value : GetConnectionID(ComponentConnections, value);
      }
    }

    #pragma warning disable IDE0051, IDE0060
    /// <summary>
    /// Write-only, so the value cannot be read back through the property; SaveToXML and OpenMail
    /// use the field directly.
    /// </summary>
    [PasswordPropertyText(true)]
    public string Password
    {
      set
      {
        m_password = value;
      }
    }
    #pragma warning restore IDE0051, IDE0060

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

    public bool IsCertificateVariable
    {
      get
      {
        return m_isCertificateVariable;
      }
      set
      {
        m_isCertificateVariable = value;
      }
    }

    public string Certificate
    {
      get
      {
        return IsCertificateVariable ? m_certificate : GetConnectionName(ComponentConnections, m_certificate);
      }
      set
      {
        m_certificate = IsCertificateVariable ? value : GetConnectionID(ComponentConnections, value);
      }
    }

    public bool IsSenderVariable
    {
      get
      {
        return m_isSenderVariable;
      }
      set
      {
        m_isSenderVariable = value;
      }
    }

    public string Sender
    {
      get
      {
        return IsSenderVariable ? m_sender : GetConnectionName(ComponentConnections, m_sender);
      }
      set
      {
        m_sender = IsSenderVariable ? value : GetConnectionID(ComponentConnections, value);
      }
    }

    public bool IsDateVariable
    {
      get
      {
        return m_isDateVariable;
      }
      set
      {
        m_isDateVariable = value;
      }
    }

    public string Date 
    { 
      get
      {
        return IsDateVariable ? m_date : GetConnectionName(ComponentConnections, m_date);
      }
      set
      {
        m_date = IsDateVariable ? value : GetConnectionID(ComponentConnections, value);
      }
    }

    public bool IsSubjectVariable
    {
      get
      {
        return m_isSubjectVariable;
      }
      set
      {
        m_isSubjectVariable = value;
      }
    }

    public string Subject
    {
      get
      {
        return IsSubjectVariable ? m_subject : GetConnectionName(ComponentConnections, m_subject);
      }
      set
      {
        m_subject = IsSubjectVariable ? value : GetConnectionID(ComponentConnections, value);
      }
    }

    public bool IsBodyTextVariable
    {
      get
      {
        return m_isBodyTextVariable;
      }
      set
      {
        m_isBodyTextVariable = value;
      }
    }

    public string BodyText
    {
      get
      {
        return IsBodyTextVariable ? m_bodyText : GetConnectionName(ComponentConnections, m_bodyText);
      }
      set
      {
        m_bodyText = IsBodyTextVariable ? value : GetConnectionID(ComponentConnections, value);
      }
    }

    public bool IsBodyHtmlVariable
    {
      get
      {
        return m_isBodyHtmlVariable;
      }
      set
      {
        m_isBodyHtmlVariable = value;
      }
    }

    public string BodyHtml
    {
      get
      {
        return IsBodyHtmlVariable ? m_bodyHtml : GetConnectionName(ComponentConnections, m_bodyHtml);
      }
      set
      {
        m_bodyHtml = IsBodyHtmlVariable ? value : GetConnectionID(ComponentConnections, value);
      }
    }

    public bool IsAttachmentVariable
    {
      get
      {
        return m_isAttachmentVariable;
      }
      set
      {
        m_isAttachmentVariable = value;
      }
    }

    public string Attachment
    {
      get
      {
        return IsAttachmentVariable ? m_attachment : GetConnectionName(ComponentConnections, m_attachment);
      }
      set
      {
        m_attachment = IsAttachmentVariable ? value : GetConnectionID(ComponentConnections, value);
      }
    }

    private bool ValidatePassword()
    {
      bool valid = true;

      // Decryption loads a PFX file that needs this password, so Decrypt with an empty password
      // fails; without Decrypt the password is not checked.
      if (Decrypt && string.IsNullOrEmpty(m_password))
      {
        valid = false;
        helper.FireError(Res.SendMail.PasswordInvalid);
      }

      return valid;
    }

    /// <summary>
    /// Checks connection managers only for settings that are not variables. For Get, Local must be
    /// a connection yielding a Stream or FileInfo; for Open, a file connection whose file exists.
    /// The mail connection must match POP3, IMAP or EXCHANGE, and the key and certificate files
    /// must exist when their features are on. Each check runs only if all earlier ones passed.
    /// </summary>
    private bool ValidateExternal()
    {
      bool valid = true;

      if (HasLocal && !IsLocalVariable)
      {
        switch(Action)
        {
          case ActionTypes.Get:
            valid = helper.ValidateConnection(Local, "System.IO.Stream", "System.IO.FileInfo");
            break;
          case ActionTypes.Open:
            valid = helper.ValidateFileUsageType(Local, DTSFileConnectionUsageType.FileExists);
            break;
        }
      }

      if (valid && HasMailConnection)
      {
        valid = helper.ValidateConnection(MailConnection, "POP3", "IMAP", "EXCHANGE");
      }

      if (valid && Decrypt && !IsPrivateKeyVariable)
      {
        valid = helper.ValidateFileUsageType(PrivateKey, DTSFileConnectionUsageType.FileExists);
      }

      if (valid && VerifySignature && !IsCertificateVariable)
      {
        valid = helper.ValidateFileUsageType(Certificate, DTSFileConnectionUsageType.FileExists);
      }

      return valid;
    }

    /// <summary>
    /// Checks the variable-backed settings that the selected action uses; only the Local, Mail and
    /// attachment checks raise an error from this method themselves.
    /// </summary>
    private bool ValidateVariables()
    {
      bool valid = true;

      if (HasLocal && IsLocalVariable)
      {
        // The value goes through ToString, so a variable holding an empty string fails just like a
        // missing one.
        valid = !string.IsNullOrEmpty(helper.GetVariable(Local, TypeCode.String, TypeCode.Object).ToString());
        if (!valid)
        {
          helper.FireError(Res.ReceiveMail.LocalInvalid);
        }
      }

      if (valid && ShowMail)
      {
        valid = helper.GetVariable(MailVariable, TypeCode.Object) != null;
        if (!valid)
        {
          helper.FireError(Res.ReceiveMail.MailInvalid);
        }
      }

      if (valid && ShowResult)
      {
        valid = helper.GetVariable(Result, TypeCode.Object) != null;
      }

      if (valid && Decrypt && IsPrivateKeyVariable)
      {
        valid = !string.IsNullOrEmpty(helper.GetVariable(PrivateKey));
      }

      if (valid && VerifySignature && IsCertificateVariable)
      {
        valid = !string.IsNullOrEmpty(helper.GetVariable(Certificate));
      }

      // Only String or Object variables are accepted, matching the two variable forms
      // SaveAttachment handles.
      if (valid && Action == ActionTypes.Open && IsAttachmentVariable && !string.IsNullOrEmpty(Attachment))
      {
        TypeCode? varType = helper.GetVariableType(Attachment);

        valid = varType == TypeCode.String || varType == TypeCode.Object;

        if (!valid)
        {
          helper.FireError(Res.Common.InvalidVariable_2P, Attachment, TypeCode.String + "/" + TypeCode.Object);
        }
      }

      return valid;
    }

    /// <summary>
    /// Turns any exception from the action into a false result, reporting all except
    /// ApplicationException as error events, so Execute can apply StopOnFailure to a plain return
    /// value.
    /// </summary>
    private bool ExecuteAction(IMailClient mailClient)
    {
      bool result = true;

      try
      {
        switch (Action)
        {
          case ActionTypes.Get:
            {
              GetMails(mailClient);
              break;
            }
          case ActionTypes.Open:
            {
              OpenMail();
              break;
            }
          case ActionTypes.Delete:
            {
              DeleteMails(mailClient);
              break;
            }
          case ActionTypes.GetList:
            {
              GetList(mailClient);
              break;
            }
          default:
            {
              // Reached only when Action holds a value outside the four named members, for example
              // one cast from an integer.
              throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
            }
        }

        helper.WriteLog(string.Format(Res.ReceiveMail.LogExecutedAction_1P, Action.ToString()));
      }
      catch (System.ApplicationException)
      {
        result = false;
      }
      catch (Exception ex)
      {
        result = false;
        helper.FireErrorWithArgs(-1073548540, ex.Message);
      }

      return result;
    }

    /// <summary>
    /// A collection in MailVariable is saved as one .eml file per message inside the Local
    /// directory; a single IMailInfo is written to the Local target itself. Any other content
    /// throws, and ExecuteAction reports it.
    /// </summary>
    private void GetMails(IMailClient mailClient)
    {
      string localDir = IsLocalVariable ? 
        helper.GetVariable(Local, TypeCode.String, TypeCode.Object).ToString() :
        helper.GetConnectionFile(Local);

      object mails = helper.GetVariable(MailVariable, TypeCode.Object);

      if (mails is IEnumerable)
      {
        foreach (IMailInfo mail in (IEnumerable)mails)
        {
          // Colons in the ID become underscores because Windows file names cannot contain them; ID
          // "12:7" with size 2048 gives "MAIL 12_7 2048.eml".
          string mailId = string.Format("MAIL {0} {1}.eml", mail.ID.Replace(":", "_"), mail.Size);

          string localPath = Path.Combine(localDir, mailId);

          // With OverwriteExisting off, an existing file is skipped and logged rather than failing
          // the action.
          if (!OverwriteExisting && File.Exists(localPath))
          {
            helper.WriteLog(string.Format(Res.ReceiveMail.LogSkippedFileOverwrite_1P, localPath));
            continue;
          }

          mailClient.GetMail(mail, localPath);
        }
      }
      else if (mails is IMailInfo)
      {
        IMailInfo mail = (IMailInfo)mails;

        // In the single-message case Local names the destination file, so the existence check uses
        // it directly.
        if (!OverwriteExisting && File.Exists(localDir))
        {
          helper.WriteLog(string.Format(Res.ReceiveMail.LogSkippedFileOverwrite_1P, localDir));
          return;
        }

        Stream stream = (Stream)mailClient.GetMailStream(mail);

        // The lambda hands the downloaded stream to SetupOutputStream; the copy and both closes
        // below run only when the result wraps a FileStream.
        FileInfoStream localStream = helper.SetupOutputStream(Local, IsLocalVariable, () => stream);

        if (localStream.Wrapped is FileStream)
        {
          try
          {
            Utils.CopyStream(stream, localStream);
          }
          finally
          {
            localStream.Close();
            stream.Close();
          }
        }
      }
      else
      {
        throw new Exception(Res.ReceiveMail.MailInvalid);
      }
    }

    /// <summary>
    /// Certificates from both the decryption and verification steps go into one chain, so the
    /// finder rebuilt for verification also holds the decryption key. All certificates are disposed
    /// in finally before any field is saved.
    /// </summary>
    private void OpenMail()
    {
      MailMessage mailMessage = new MailMessage();

      CertificateChain certificateChain = new CertificateChain();

      try
      {
        using (Stream stream = helper.LoadStream(Local, IsLocalVariable))
        {
          // A null stream means Local resolved to nothing loadable and is treated as an error.
          if (stream == null)
          {
            throw new Exception(Res.ReceiveMail.LocalInvalid);
          }

          mailMessage.Load(stream);
        }

        if (Decrypt)
        {
          string privateKeyPath = IsPrivateKeyVariable ? 
            helper.GetVariable(PrivateKey) :
            helper.GetConnectionFile(PrivateKey);

          // The private key is read with the stored password; a finder built from the chain lets
          // the message locate it.
          certificateChain.Add(Rebex.Security.Certificates.Certificate.LoadPfx(privateKeyPath, m_password));

          mailMessage.CertificateFinder = CertificateFinder.CreateFinder(certificateChain);

          // Checked before decrypting so a message the loaded key cannot open fails with its own
          // message.
          if (!mailMessage.CanDecrypt)
          {
            throw new Exception(Res.ReceiveMail.CannotDecrypt);
          }

          mailMessage.Decrypt();
        }
        else
        {
          // Without Decrypt, an encrypted message is rejected rather than having its fields read
          // from the encrypted form.
          if (mailMessage.IsEncrypted)
          {
            throw new Exception(Res.ReceiveMail.MailEncrypted);
          }
        }

        if (VerifySignature)
        {
          if (!mailMessage.IsSigned)
          {
            throw new Exception(Res.ReceiveMail.MissingSignature);
          }

          string certificatePath = IsCertificateVariable ?
            helper.GetVariable(Certificate) :
            helper.GetConnectionFile(Certificate);

          // The finder is rebuilt after adding the certificate so that it covers the whole chain.
          certificateChain.Add(Rebex.Security.Certificates.Certificate.LoadDer(certificatePath));

          mailMessage.CertificateFinder = CertificateFinder.CreateFinder(certificateChain);

          var signStatus = mailMessage.ValidateSignature(true, ValidationOptions.None);

          // Only the overall Valid flag decides success; the validation runs with
          // ValidationOptions.None.
          if (!signStatus.Valid)
          {
            throw new Exception(Res.ReceiveMail.FailedSignatureValidate);
          }
        }
      }
      finally
      {
        // Disposed on every path, including the exceptions thrown above.
        foreach (Rebex.Security.Certificates.Certificate cert in certificateChain)
        {
          cert.Dispose();
        }
      }

      // Each output is optional and an empty setting skips that field; Sender and Date go through
      // ToString, so their text follows those types' default formatting.
      if (!string.IsNullOrEmpty(Sender))
      {
        SaveMetaData(Sender, IsSenderVariable, mailMessage.From.ToString());
      }

      if (!string.IsNullOrEmpty(Date))
      {
        SaveMetaData(Date, IsDateVariable, mailMessage.Date.ToString());
      }

      if (!string.IsNullOrEmpty(Subject))
      {
        SaveMetaData(Subject, IsSubjectVariable, mailMessage.Subject);
      }

      if (!string.IsNullOrEmpty(BodyText))
      {
        SaveMetaData(BodyText, IsBodyTextVariable, mailMessage.BodyText);
      }

      if (!string.IsNullOrEmpty(BodyHtml))
      {
        SaveMetaData(BodyHtml, IsBodyHtmlVariable, mailMessage.BodyHtml);
      }

      if (!string.IsNullOrEmpty(Attachment))
      {
        SaveAttachment(mailMessage);
      }
    }

    /// <summary>
    /// Accepts a collection or a single IMailInfo, as GetMails does; a collection element that is
    /// not an IMailInfo throws InvalidCastException inside the loop, and other content throws
    /// MailInvalid.
    /// </summary>
    private void DeleteMails(IMailClient mailClient)
    {
      object mails = helper.GetVariable(MailVariable, TypeCode.Object);

      if (mails is IEnumerable)
      {
        foreach (IMailInfo mail in (IEnumerable)mails)
        {
          mailClient.DeleteMail(mail);
        }
      }
      else if (mails is IMailInfo)
      {
        mailClient.DeleteMail((IMailInfo)mails);
      }
      else
      {
        throw new Exception(Res.ReceiveMail.MailInvalid);
      }
    }

    /// <summary>
    /// An empty Filter sends an empty filter string to the server. The variable is fetched locked
    /// for writing and unlocked in finally even if the assignment throws.
    /// </summary>
    private void GetList(IMailClient mailClient)
    {
      string filter = String.Empty;
      if (!String.IsNullOrEmpty(Filter))
      {
        filter = IsFilterVariable ? helper.GetVariable(Filter) : helper.GetFleeParameterValue(Filter);
      }

      IMailInfo[] mails = mailClient.GetMails(filter);

      var resultObject = new EnumerableResult(mails);

      Variables vars = helper.GetVariable(Result, true);

      try
      {
        vars[Result].Value = resultObject;
      }
      finally
      {
        vars.Unlock();
      }
    }

    /// <summary>
    /// Action-to-setting map for validation: Get and Open use Local; Get, Delete and GetList need
    /// the mail connection; Get and Delete read MailVariable; only GetList writes Result.
    /// </summary>
    private bool HasLocal => Action == ActionTypes.Get || Action == ActionTypes.Open;

    private bool HasMailConnection => Action == ActionTypes.Get || Action == ActionTypes.Delete || Action == ActionTypes.GetList;

    private bool ShowMail => Action == ActionTypes.Get || Action == ActionTypes.Delete;

    private bool ShowResult => Action == ActionTypes.GetList;

    /// <summary>
    /// A String variable receives the text directly and the method returns. A variable of any other
    /// type, or a connection when isVariable is false, falls through to SetupOutputStream and gets
    /// the text as bytes in Encoding.Default.
    /// </summary>
    private void SaveMetaData(string name, bool isVariable, string value)
    {
      if (isVariable)
      {
        Variables vars = helper.GetVariable(name, true);

        try
        {
          TypeCode? type = vars[name].DataType;

          if (type == TypeCode.String)
          {
            vars[name].Value = value;
            return;
          }
        }
        finally
        {
          // Unlocks before the fall-through, so the variable is released before SetupOutputStream
          // is called.
          vars.Unlock();
        }
      }

      FileInfoStream localStream = helper.SetupOutputStream(name, isVariable);

      if (localStream == null)
      {
        throw new Exception(string.Format(Res.ReceiveMail.InvalidParameter_1P, name));
      }

      byte[] localData = Encoding.Default.GetBytes(value);

      localStream.Write(localData, 0, localData.Length);

      // Only a FileStream-backed output is closed here; other wrapped streams are left open.
      if (localStream.Wrapped is FileStream)
      {
        localStream.Close();
      }
    }

    /// <summary>
    /// Three targets: a file connection whose path comes from GetConnectionFile, a String variable
    /// holding a path, or an Object variable that receives the attachments as FileInfoStream
    /// objects in an EnumerableResult.
    /// </summary>
    private void SaveAttachment(MailMessage mailMessage)
    {
      if (!IsAttachmentVariable)
      {
        MailUtils.GetAttachments(mailMessage, helper.GetConnectionFile(Attachment), true);
        return;
      }

      TypeCode? varType = helper.GetVariableType(Attachment);

      if (varType == TypeCode.String)
      {
        MailUtils.GetAttachments(mailMessage, helper.GetVariable(Attachment), true);
      }
      else if (varType == TypeCode.Object)
      {
        List<FileInfoStream> attachments = MailUtils.GetAttachmentStreams(mailMessage);

        try
        {
          Variables vars = helper.GetVariable(Attachment, true);

          try
          {
            vars[Attachment].Value = new EnumerableResult(attachments);
          }
          finally
          {
            vars.Unlock();
          }
        }
        catch
        {
          // If storing fails, the streams already created are disposed before rethrowing, so none
          // stays open without an owner.
          foreach (FileInfoStream info in attachments)
          {
            info.Dispose();
          }

          throw;
        }
      }
      else
      {
        // Other variable types, such as Int32, are rejected with the same message that
        // ValidateVariables uses.
        throw new Exception(string.Format(Res.Common.InvalidVariable_2P, Attachment, TypeCode.String + "/" + TypeCode.Object));
      }
    }
  }
}
