/*
 * Runs a mail action inside an SSIS package, picked by the ActionTypes value. GetList stores a
 * message list in a result variable, Get saves messages to .eml files or a stream, and Delete
 * removes messages; all three go through the IMailClient acquired from the mail connection
 * manager. Open reads a saved message, optionally decrypts it and checks its signature, then
 * writes its sender, date, subject, bodies and attachments to variables or file connections.
 * Validate and Execute each wrap their work between helper.Init and helper.Release, and Execute
 * sends control through execute to one per-action helper. Most settings pair an Is…Variable flag
 * with a string that holds either a variable name or a connection ID, and LoadFromXML and
 * SaveToXML persist them.
 */
namespace WelreRio.SqlServer.SSIS
{
    #region Namespaces
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;
    using Microsoft.SqlServer.Dts.Runtime;
    using Rebex.Mail;
    using Rebex.Security.Certificates;
    using Rebex.Security.Cryptography.Pkcs;
    #endregion

    #region Attribute Declarations
    // The DtsTask attribute registers the task with the SSIS designer, and UITypeName names the
    // editor class in a separate UI assembly. LocalizationType points back at this class, so the
    // static TaskDisplayName and TaskDescription properties supply the designer's name and
    // description.
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [DtsTask(
        TaskType = "DTS100",
        DisplayName = "Receive Mail Task",
        IconResource = "ReceiveMail.Icon.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.ReceiveMailTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        TaskContact = "Receive Mail Task; Example Vendor LLC; SSIS+; © 2006-2025 Example Vendor LLC; All Rights Reserved; http://www.vendor.example/;",
        LocalizationType = typeof(ReceiveMailTask))]
    [System.Runtime.InteropServices.Guid("B17789FF-FC62-4DC7-851B-A26A7700EA88")]
    #endregion

    #region Class ReceiveMailTask
    public class ReceiveMailTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        #region ModuleLevel Properties
        /// <summary>
        /// Set in InitializeTask. Every connection-backed property accessor passes it to
        /// GetConnectionName or GetConnectionID to translate between names and IDs.
        /// </summary>
        private Connections connections;
        /// <summary>
        /// Created once in the constructor. Validate and Execute call Init on it at the start and
        /// Release in their finally blocks, and the breakpoint and suspend members delegate to it.
        /// </summary>
        private TaskHelper helper;
        /// <summary>
        /// Reset to true at the start of Validate and Execute. It is cleared just before
        /// FireProgress and passed by ref, so the event handler decides whether further progress
        /// events are wanted.
        /// </summary>
        private bool fire_progress = true;
        #endregion

        #region Loaded Property Variables
        private const string PARAM_MAILCONNECTION = "MailConnection";
        /// <summary>
        /// Holds whatever the MailConnection setter produced through GetConnectionID. SaveToXML
        /// writes this stored value directly rather than the name the getter returns.
        /// </summary>
        private string internalMailConnection = string.Empty;
        private bool stopOnFailure = true;
        /// <summary>
        /// Defaults to GetList until a loaded or designer value replaces it. Validation and
        /// execution both branch on it.
        /// </summary>
        private ActionTypes action = ActionTypes.GetList;
        /// <summary>
        /// Name of the variable that receives the message list in the GetList action.
        /// ValidateVariables requires it to resolve when the action is GetList.
        /// </summary>
        private string result = string.Empty;

        /// <summary>
        /// When true, Local names a variable; when false it names a file connection. For Get it is
        /// the download target, and for Open it is the message source.
        /// </summary>
        private bool isLocalVariable;
        private string internalLocal = string.Empty;
        /// <summary>
        /// Read only by executeGet. When false, a target file that already exists is skipped with a
        /// log entry instead of being written.
        /// </summary>
        private bool overwriteExisting;

        /// <summary>
        /// Variable expected to hold one IMailInfo or an enumerable of them. executeGet and
        /// executeDelete act on these messages.
        /// </summary>
        private string mailVariable = string.Empty;
        /// <summary>
        /// Selects how Filter is read in executeGetList: as a variable value when true, or through
        /// helper.GetFleeParameterValue when false.
        /// </summary>
        private bool isFilterVariable;
        private string filter = string.Empty;

        /// <summary>
        /// When set, executeOpen loads a PFX from PrivateKey using m_password and decrypts the
        /// message. validateDecryptSetup rejects an empty password in that case.
        /// </summary>
        private bool decrypt;
        private bool isPrivateKeyVariable;
        private string internalPrivateKey = string.Empty;
        /// <summary>
        /// Backing store for the write-only Password property. LoadFromXML fills it through
        /// Utils.LoadPassword, and SaveToXML writes it back through Utils.SavePassword.
        /// </summary>
        internal string m_password = string.Empty;

        /// <summary>
        /// When set, executeOpen requires a signed message and validates the signature with a DER
        /// certificate taken from Certificate.
        /// </summary>
        private bool verifySignature;
        private bool isCertificateVariable;
        private string internalCertificate = string.Empty;

        /// <summary>
        /// The pairs from here down are the output targets for Open. An empty target string means
        /// that part of the message is not written.
        /// </summary>
        private bool isSenderVariable;
        private string internalSender = string.Empty;

        private bool isDateVariable;
        private string internalDate = string.Empty;

        private bool isSubjectVariable;
        private string internalSubject = string.Empty;

        private bool isBodyTextVariable;
        private string internalBodyText = string.Empty;

        private bool isBodyHtmlVariable;
        private string internalBodyHtml = string.Empty;

        private bool isAttachmentVariable;
        private string internalAttachment = string.Empty;
        #endregion

        #region Helper Property Variables
        /// <summary>
        /// Set to 0 before the action runs and to 1 after it succeeds. ExecutionValue exposes it to
        /// the package.
        /// </summary>
        private int executionValue;
        #endregion

        #region Constructor
        public ReceiveMailTask()
        {
            helper = new TaskHelper(Res.ReceiveMail.Task);
        }
        #endregion

        #region IDTSTask Implementation

        #region Init functions
        /// <summary>
        /// Stores connections before calling the base implementation, so property accessors can
        /// resolve connection names from then on. It also registers this task's log entry with a
        /// Consistent frequency.
        /// </summary>
        public override void InitializeTask(Connections connections, VariableDispenser variableDispenser,
            IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos,
            ObjectReferenceTracker refTracker)
        {
            this.connections = connections;
            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);
            helper.TrackInitialize();
            logEntryInfos.Add(Res.ReceiveMail.Task, Res.ReceiveMail.LogEntryDesc,
                Microsoft.SqlServer.Dts.Runtime.DTSLogEntryFrequency.Consistent);
        }
        #endregion

        #region Validate & Execute functions
        /// <summary>
        /// The three checks are joined with ||, so they run in order and stop at the first failure.
        /// Only the errors from that check are raised. Any exception is reported as an error event
        /// carrying its message and turns the result into Failure. Init receives false here,
        /// whereas Execute passes true.
        /// </summary>
        public override DTSExecResult Validate(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log)
        {
            DTSExecResult result = base.Validate(connections, varDispenser, events, log);
            fire_progress = true;

            try
            {
                helper.Init(connections, varDispenser, events, log, false);
                if (!validateDecryptSetup() ||
                    ! validateConnections() ||
                    !ValidateVariables())
                {
                    result = DTSExecResult.Failure;
                }
            }
            catch (Exception ex)
            {
                helper.FireErrorWithArgs(-1073548540, ex.Message);
                result = DTSExecResult.Failure;
            }
            finally
            {
                helper.Release();
            }

            return result;
        }

        /// <summary>
        /// Connects only when MailConnection is non-empty; otherwise client stays null and is
        /// passed to execute as it is. There is exactly one step, so a single progress event
        /// reports 100 percent. The finally block closes any connected client and releases the
        /// helper on every path, including the early returns.
        /// </summary>
        public override DTSExecResult Execute(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
        {
            DTSExecResult result = base.Execute(connections, varDispenser, events, log, transaction);
            IMailClient client = null;
            fire_progress = true;

            try
            {
                helper.Init(connections, varDispenser, events, log, true);
                if (!string.IsNullOrEmpty(MailConnection))
                {
                    // Looks up the connection manager by the resolved name. AcquireConnection is
                    // expected to return an IMailClient, and a failed cast lands in the general
                    // catch below.
                    ConnectionManager connectionManager = connections[MailConnection];
                    object acquireConnection = connectionManager.AcquireConnection(null);
                    if (acquireConnection == null)
                    {
                        helper.FireError(Res.ReceiveMail.CantAcquireConnection_1P, MailConnection);
                        return DTSExecResult.Failure;
                    }
                    helper.WriteLog(Res.ReceiveMail.AttemptingToConnectToServer);
                    client = (IMailClient) acquireConnection;
                    client.Connect();
                }
                executionValue = 0;
                helper.WriteLog(string.Format(Res.ReceiveMail.ExecutingAction_1P, Action.ToString()));
                // With step at 1, the percentage passed below is 1 * 100 / 1 = 100.
                int step = 1;
                if (execute(client))
                {
                    ++executionValue;
                }
                else
                {
                    // With StopOnFailure set, the method returns Failure at once and raises no
                    // extra error here. With it cleared, ActionExecuteFailed is raised but control
                    // goes on and the result becomes Success, with ExecutionValue left at 0.
                    if (StopOnFailure)
                        return DTSExecResult.Failure;

                    helper.FireError(Res.ReceiveMail.ActionExecuteFailed);
                }
                if (events != null)
                {
                    if (fire_progress)
                    {
                        fire_progress = false;
                        // The arguments are the description, percent complete, low and high
                        // progress counts, no subcomponent, and the fire-again flag.
                        events.FireProgress(Res.ReceiveMail.ActionComplete, step * 100 / 1, 0, 1, null, ref fire_progress);
                    }
                    // A cancel request seen after the action has run returns Canceled, even though
                    // executionValue may already be 1.
                    if (events.FireQueryCancel())
                    {
                        return DTSExecResult.Canceled;
                    }
                }
                result = DTSExecResult.Success;
            }
            catch (System.ApplicationException)
            {
                result = DTSExecResult.Failure;
            }
            catch (Exception ex)
            {
                helper.FireErrorWithArgs(-1073548540, ex.Message);
                result = DTSExecResult.Failure;
            }
            finally
            {
                if (client != null)
                    client.Close();

                helper.Release();
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Returns the int boxed as an object: 1 after a successful action, otherwise 0.
        /// </summary>
        public override object ExecutionValue
        {
            get { return executionValue; }
        }
        #endregion

        #region Persistence implementation
        /// <summary>
        /// The order of assignments matters. Each Is…Variable flag is set before its paired string,
        /// because the string setter branches on the flag. GetAttribute returns an empty string for
        /// a missing attribute, which makes Convert.ToBoolean throw FormatException and Enum.Parse
        /// throw ArgumentException. Only the Sender, Date and Subject pairs are guarded by
        /// HasAttribute, so elements without them keep the field defaults.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            helper.LoadFromXml(rootElement, "Properties");

            #region Load Loaded Properties
            // Goes through the MailConnection setter, so the stored text passes through
            // GetConnectionID against the current connections collection.
            MailConnection = rootElement.GetAttribute(PARAM_MAILCONNECTION, string.Empty);
            StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));
            // Enum.Parse is case-sensitive here and accepts the names written by Action.ToString()
            // in SaveToXML, such as "GetList".
            Action = (ActionTypes) Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("Action", string.Empty));
            Result = rootElement.GetAttribute("Result", string.Empty);

            IsLocalVariable = Convert.ToBoolean(rootElement.GetAttribute("IsLocalVariable", string.Empty));
            Local = rootElement.GetAttribute("Local", string.Empty);
            OverwriteExisting = Convert.ToBoolean(rootElement.GetAttribute("OverwriteExisting", string.Empty));
            
            MailVariable = rootElement.GetAttribute("MailVariable", string.Empty);
            IsFilterVariable = Convert.ToBoolean(rootElement.GetAttribute("IsFilterVariable", string.Empty));
            Filter = rootElement.GetAttribute("Filter", string.Empty);

            Decrypt = Convert.ToBoolean(rootElement.GetAttribute("Decrypt", string.Empty));
            IsPrivateKeyVariable = Convert.ToBoolean(rootElement.GetAttribute("IsPrivateKeyVariable", string.Empty));
            PrivateKey = rootElement.GetAttribute("PrivateKey", string.Empty);
            // The password is the only value read through Utils.LoadPassword rather than a plain
            // GetAttribute.
            Password = Utils.LoadPassword(rootElement, "Password");
            VerifySignature = Convert.ToBoolean(rootElement.GetAttribute("VerifySignature", string.Empty));
            IsCertificateVariable = Convert.ToBoolean(rootElement.GetAttribute("IsCertificateVariable", string.Empty));
            Certificate = rootElement.GetAttribute("Certificate", string.Empty);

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
            #endregion
        }

        /// <summary>
        /// Writes the internal fields for connection-backed values, which are the stored IDs or
        /// variable names, not the names the getters return. Booleans are written with ToString as
        /// "True" or "False", which Convert.ToBoolean reads back in LoadFromXML. All three optional
        /// Sender, Date and Subject pairs are always written, so a reload takes their HasAttribute
        /// branches.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement rootElement = helper.CreateRootElement(doc, "Properties");
            // Attributes are written with a null namespace, matching the empty namespace
            // LoadFromXML reads them from.
            rootElement.SetAttribute(PARAM_MAILCONNECTION, null, internalMailConnection);
            rootElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
            rootElement.SetAttribute("Action", null, Action.ToString());
            rootElement.SetAttribute("Result", null, Result);

            rootElement.SetAttribute("IsLocalVariable", null, IsLocalVariable.ToString());
            rootElement.SetAttribute("Local", null, internalLocal);
            rootElement.SetAttribute("OverwriteExisting", null, OverwriteExisting.ToString());
            
            rootElement.SetAttribute("MailVariable", null, MailVariable);
            rootElement.SetAttribute("IsFilterVariable", null, IsFilterVariable.ToString());
            rootElement.SetAttribute("Filter", null, Filter);

            rootElement.SetAttribute("Decrypt", null, Decrypt.ToString());
            rootElement.SetAttribute("IsPrivateKeyVariable", null, IsPrivateKeyVariable.ToString());
            rootElement.SetAttribute("PrivateKey", null, internalPrivateKey);

            Utils.SavePassword(rootElement, "Password", m_password);

            rootElement.SetAttribute("VerifySignature", null, VerifySignature.ToString());
            rootElement.SetAttribute("IsCertificateVariable", null, IsCertificateVariable.ToString());
            rootElement.SetAttribute("Certificate", null, internalCertificate);

            rootElement.SetAttribute("IsSenderVariable", null, IsSenderVariable.ToString());
            rootElement.SetAttribute("Sender", null, internalSender);
            rootElement.SetAttribute("IsDateVariable", null, IsDateVariable.ToString());
            rootElement.SetAttribute("Date", null, internalDate);
            rootElement.SetAttribute("IsSubjectVariable", null, IsSubjectVariable.ToString());
            rootElement.SetAttribute("Subject", null, internalSubject);

            rootElement.SetAttribute("IsBodyTextVariable", null, IsBodyTextVariable.ToString());
            rootElement.SetAttribute("BodyText", null, internalBodyText);
            rootElement.SetAttribute("IsBodyHtmlVariable", null, IsBodyHtmlVariable.ToString());
            rootElement.SetAttribute("BodyHtml", null, internalBodyHtml);

            rootElement.SetAttribute("IsAttachmentVariable", null, IsAttachmentVariable.ToString());
            rootElement.SetAttribute("Attachment", null, internalAttachment);
        }
        #endregion

        #region IDTSBreakpointSite implementation
        #region Breakpoint functions

        /// <summary>
        /// The breakpoint manager is handed to the helper. No breakpoints are registered in this
        /// class itself.
        /// </summary>
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            helper.BreakpointManager = manager;
        }
        #endregion

        #region DebugMode property

        /// <summary>
        /// DebugMode, like the suspend members below, only forwards to the helper.
        /// </summary>
        public bool DebugMode
        {
            get { return helper.DebugMode; }
            set { helper.DebugMode = value; }
        }
        #endregion
        #endregion

        #region IDTSSuspend implementation
        #region Suspend functions
        public void ResumeExecution()
        {
            helper.ResumeExecution();
        }

        public void SuspendExecution()
        {
            helper.SuspendExecution();
        }
        #endregion

        #region SuspendRequired Property
        public bool SuspendRequired
        {
            get { return helper.SuspendRequired; }
            set { helper.SuspendRequired = value; }
        }
        #endregion
        #endregion

        #region Public Properties
        /// <summary>
        /// Browsable(false) hides these static properties from the property grid. They exist for
        /// the DtsTask LocalizationType lookup.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public static string TaskDisplayName { get { return Res.ReceiveMail.Task; } }
        [System.ComponentModel.Browsable(false)]
        public static string TaskDescription { get { return Res.ReceiveMail.TaskDescription; } }

        /// <summary>
        /// The getter turns the stored ID back into a name, so callers always see and assign names.
        /// </summary>
        public string MailConnection
        {
            get { return GetConnectionName(connections, internalMailConnection); }
            set { internalMailConnection = GetConnectionID(connections, value); }
        }
        public bool StopOnFailure
        {
            get { return stopOnFailure; }
            set { stopOnFailure = value; }
        }
        public ActionTypes Action
        {
            get { return action; }
            set { action = value; }
        }
        public string Result
        {
            get { return result; }
            set { result = value; }
        }

        public bool IsLocalVariable
        {
            get { return isLocalVariable; }
            set { isLocalVariable = value; }
        }
        /// <summary>
        /// The flag must already hold its final value when this is assigned. If IsLocalVariable is
        /// flipped later, the getter reinterprets the stored text: a variable name would then be
        /// handed to GetConnectionName as if it were an ID. The same rule applies to every flag and
        /// string pair below.
        /// </summary>
        public string Local
        {
            get { return IsLocalVariable ? internalLocal : GetConnectionName(connections, internalLocal); }
            set { internalLocal = IsLocalVariable ? value : GetConnectionID(connections, value); }
        }
        public bool OverwriteExisting
        {
            get { return overwriteExisting; }
            set { overwriteExisting = value; }
        }

        public string MailVariable
        {
            get { return mailVariable; }
            set { mailVariable = value; }
        }
        public bool IsFilterVariable
        {
            get { return isFilterVariable; }
            set { isFilterVariable = value; }
        }
        public string Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        public bool Decrypt
        {
            get { return decrypt; }
            set { decrypt = value; }
        }
        public bool IsPrivateKeyVariable
        {
            get { return isPrivateKeyVariable; }
            set { isPrivateKeyVariable = value; }
        }
        public string PrivateKey
        {
            get { return IsPrivateKeyVariable ? internalPrivateKey : GetConnectionName(connections, internalPrivateKey); }
            set { internalPrivateKey = IsPrivateKeyVariable ? value : GetConnectionID(connections, value); }
        }
        /// <summary>
        /// Write-only on purpose of shape: the value can only be read back through the internal
        /// m_password field. PasswordPropertyText masks it in the property grid.
        /// </summary>
        [System.ComponentModel.PasswordPropertyText(true)]
        public string Password { set { m_password = value; } }
        public bool VerifySignature
        {
            get { return verifySignature; }
            set { verifySignature = value; }
        }
        public bool IsCertificateVariable
        {
            get { return isCertificateVariable; }
            set { isCertificateVariable = value; }
        }
        public string Certificate
        {
            get { return IsCertificateVariable ? internalCertificate : GetConnectionName(connections, internalCertificate); }
            set { internalCertificate = IsCertificateVariable ? value : GetConnectionID(connections, value); }
        }
        public bool IsSenderVariable
        {
            get { return isSenderVariable; }
            set { isSenderVariable = value; }
        }
        public string Sender
        {
            get { return IsSenderVariable ? internalSender : GetConnectionName(connections, internalSender); }
            set { internalSender = IsSenderVariable ? value : GetConnectionID(connections, value); }
        }
        public bool IsDateVariable
        {
            get { return isDateVariable; }
            set { isDateVariable = value; }
        }
        public string Date
        {
            get { return IsDateVariable ? internalDate : GetConnectionName(connections, internalDate); }
            set { internalDate = IsDateVariable ? value : GetConnectionID(connections, value); }
        }
        public bool IsSubjectVariable
        {
            get { return isSubjectVariable; }
            set { isSubjectVariable = value; }
        }
        public string Subject
        {
            get { return IsSubjectVariable ? internalSubject : GetConnectionName(connections, internalSubject); }
            set { internalSubject = IsSubjectVariable ? value : GetConnectionID(connections, value); }
        }
        public bool IsBodyTextVariable
        {
            get { return isBodyTextVariable; }
            set { isBodyTextVariable = value; }
        }
        public string BodyText
        {
            get { return IsBodyTextVariable ? internalBodyText : GetConnectionName(connections, internalBodyText); }
            set { internalBodyText = IsBodyTextVariable ? value : GetConnectionID(connections, value); }
        }
        public bool IsBodyHtmlVariable
        {
            get { return isBodyHtmlVariable; }
            set { isBodyHtmlVariable = value; }
        }
        public string BodyHtml
        {
            get { return IsBodyHtmlVariable ? internalBodyHtml : GetConnectionName(connections, internalBodyHtml); }
            set { internalBodyHtml = IsBodyHtmlVariable ? value : GetConnectionID(connections, value); }
        }

        public bool IsAttachmentVariable
        {
            get { return isAttachmentVariable; }
            set { isAttachmentVariable = value; }
        }
        public string Attachment
        {
            get { return IsAttachmentVariable ? internalAttachment : GetConnectionName(connections, internalAttachment); }
            set { internalAttachment = IsAttachmentVariable ? value : GetConnectionID(connections, value); }
        }
        #endregion

        #region Validate helpers
        /// <summary>
        /// Fails only when Decrypt is set and the password is null or empty. The error text comes
        /// from the SendMail resource group.
        /// </summary>
        private bool validateDecryptSetup()
        {
            bool validateOK = true;
            if (Decrypt && string.IsNullOrEmpty(m_password))
            {
                validateOK = false;
                helper.FireError(Res.SendMail.PasswordInvalid);
            }
            return validateOK;
        }
        /// <summary>
        /// Checks only the file-connection side of the settings. For Get, Local must be a
        /// connection of LocalFile or FlatFile design type; for Open, its file must exist. Delete
        /// and GetList skip that first block. Each later check runs only if every earlier one
        /// passed, so at most one failure is reported.
        /// </summary>
        private bool validateConnections()
        {
            bool validateOK = true;

            #region File connections check
            if (checkFileVariable() && !IsLocalVariable)
            {
                switch (Action)
                {
                    case ActionTypes.Get:
                        validateOK = helper.ValidateConnection(Local,
                            DTSDesignFileType.LocalFile,
                            DTSDesignFileType.FlatFile);
                        break;

                    case ActionTypes.Open:
                        validateOK = helper.ValidateFileUsageType(Local,
                            DTSFileConnectionUsageType.FileExists);
                        break;
                }
            }

            // checkMailVariable covers Get, Delete and GetList, each of which needs a connection
            // of type POP3Mail, IMAPMail or MEWSMail. Open reads a local file and skips this
            // check.
            if (validateOK && checkMailVariable() &&
                !helper.ValidateConnection(MailConnection,
                                                 "POP3Mail", "IMAPMail", "MEWSMail"))
            {
                validateOK = false;
            }

            // The key and certificate sources are checked here only when they are file
            // connections. Their variable forms are checked in ValidateVariables.
            if (validateOK && Decrypt && !IsPrivateKeyVariable)
            {
                validateOK = helper.ValidateFileUsageType(PrivateKey,
                    DTSFileConnectionUsageType.FileExists);
            }

            if (validateOK && VerifySignature && !IsCertificateVariable)
            {
                validateOK = helper.ValidateFileUsageType(Certificate,
                    DTSFileConnectionUsageType.FileExists);
            }
            #endregion

            return validateOK;
        }

        /// <summary>
        /// Mirrors validateConnections for the variable-backed settings, again stopping at the
        /// first failure. The Result, PrivateKey and Certificate checks only clear validateOK,
        /// without firing an error here.
        /// </summary>
        private bool ValidateVariables()
        {
            bool validateOK = true;

            #region Variable checks
            if (validateOK && checkFileVariable() && IsLocalVariable)
            {
                // The Local variable must be String or Object, and its string form must be
                // non-empty.
                validateOK = !string.IsNullOrEmpty(helper.GetVariable(Local, TypeCode.String, TypeCode.Object).ToString());
                if (!validateOK)
                {
                    helper.FireError(Res.ReceiveMail.LocalInvalid);
                }
            }

            if (validateOK && checkIsMailCollection())
            {
                validateOK = helper.GetVariable(MailVariable, TypeCode.Object) != null;
                if (!validateOK)
                {
                    helper.FireError(Res.ReceiveMail.MailInvalid);
                }
            }

            if (validateOK && checkIsResultVariable())
            {
                validateOK = helper.GetVariable(Result, TypeCode.Object) != null;
            }

            if (validateOK && Decrypt && IsPrivateKeyVariable)
            {
                validateOK = !string.IsNullOrEmpty(helper.GetVariable(PrivateKey));
            }

            if (validateOK && VerifySignature && IsCertificateVariable)
            {
                validateOK = !string.IsNullOrEmpty(helper.GetVariable(Certificate));
            }

            // For Open, an attachment target variable must be String (written as files by
            // MailUtils.GetAttachments) or Object (receives a collection of streams). Any other
            // type is rejected here with the same message writeAttachments would throw at run
            // time.
            if (validateOK && Action == ActionTypes.Open &&
                IsAttachmentVariable && !string.IsNullOrEmpty(Attachment))
            {
                TypeCode? typeCode = helper.GetVariableType(Attachment);
                validateOK = typeCode == TypeCode.String || typeCode == TypeCode.Object;
                if (!validateOK)
                {
                    helper.FireError(Res.Common.InvalidVariable_2P, Attachment, TypeCode.String + " or " + TypeCode.Object);
                }
            }
            #endregion

            return validateOK;
        }
        #endregion

        #region Execute helpers
        /// <summary>
        /// Dispatches on Action and reports success as a bool instead of throwing. Execute uses
        /// that bool for StopOnFailure and for the execution value. An Action value outside the
        /// four enum members, such as an integer cast, reaches the default branch and ends up as
        /// false with an error event.
        /// </summary>
        private bool execute(IMailClient client)
        {
            bool executeOK = true;
            try
            {
                switch (Action)
                {
                    case ActionTypes.Get:
                        executeGet(client);
                        break;

                    case ActionTypes.Open:
                        executeOpen();
                        break;

                    case ActionTypes.Delete:
                        executeDelete(client);
                        break;

                    case ActionTypes.GetList:
                        executeGetList(client);
                        break;

                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }
                // Logged only when the action returned without throwing.
                helper.WriteLog(string.Format(Res.ReceiveMail.LogExecutedAction_1P, Action.ToString()));
            }
            catch (System.ApplicationException)
            {
                executeOK = false;
            }
            catch (Exception ex)
            {
                executeOK = false;
                helper.FireErrorWithArgs(-1073548540, ex.Message);
            }
            return executeOK;
        }

        /// <summary>
        /// Resolves Local to a path from the variable's string form or from the file connection. An
        /// enumerable of messages treats that path as a directory and writes one file per message.
        /// A single IMailInfo treats the same path as the target file itself. Any other value,
        /// including null, throws MailInvalid.
        /// </summary>
        private void executeGet(IMailClient client)
        {
            string directoryPath = IsLocalVariable ?
                helper.GetVariable(Local, TypeCode.String, TypeCode.Object).ToString() : helper.GetConnectionFile(Local);

            object messages = helper.GetVariable(MailVariable, TypeCode.Object);
            if (messages is IEnumerable)
            {
                // Each element is cast to IMailInfo, so an element of another type throws
                // InvalidCastException, which is caught in execute.
                foreach (IMailInfo info in (IEnumerable)messages)
                {
                    // The name is built from the message ID with "IMailInfo_" removed plus its
                    // size. For example, ID "IMailInfo_42" with Size 1024 becomes "42.1024.eml".
                    string fileName = string.Format("{0}.{1}.eml", info.ID.Replace("IMailInfo_", string.Empty), info.Size);
                    string filePath = Path.Combine(directoryPath, fileName);
                    if (!OverwriteExisting && File.Exists(filePath))
                    {
                        helper.WriteLog(string.Format(Res.ReceiveMail.LogSkippedFileOverwrite_1P, filePath));
                        continue;
                    }
                    client.GetMail(info, filePath);
                }
            }
            else if (messages is IMailInfo)
            {
                IMailInfo info = (IMailInfo)messages;
                // The overwrite check here is on directoryPath itself, because in the
                // single-message case that path is the target file.
                if (!OverwriteExisting && File.Exists(directoryPath))
                {
                    helper.WriteLog(string.Format(Res.ReceiveMail.LogSkippedFileOverwrite_1P, directoryPath));
                }
                else
                {
                    Stream inStream = (Stream)client.GetMailStream(info);
                    FileInfoStream outStream = helper.SetupOutputStream(Local, IsLocalVariable, () => { return inStream; });
                    // Copying and closing both happen only when the output wraps a FileStream. For
                    // any other output, this method does not copy into it or close either stream.
                    if (outStream.Wrapped is FileStream)
                    {
                        try
                        {
                            Utils.CopyStream(inStream, outStream);
                        }
                        finally
                        {
                            outStream.Close();
                            inStream.Close();
                        }
                    }
                }
            }
            else
            {
                throw new Exception(Res.ReceiveMail.MailInvalid);
            }
        }

        /// <summary>
        /// Loads the message from Local, then optionally decrypts it and checks its signature, all
        /// inside a try whose finally disposes every certificate loaded. The outputs are written
        /// after that block, so they run only when loading, decryption and verification all
        /// succeeded. Decryption happens before verification, and both steps share one chain.
        /// </summary>
        private void executeOpen()
        {
            MailMessage mail = new MailMessage();
            CertificateChain certificateChain = new CertificateChain();
            try
            {
                using (Stream mailStream = helper.LoadStream(Local, IsLocalVariable))
                {
                    if (mailStream == null)
                    {
                        throw new Exception(Res.ReceiveMail.LocalInvalid);
                    }
                    mail.Load(mailStream);
                }

                if (Decrypt)
                {
                    string privateKeyData = IsPrivateKeyVariable ?
                        helper.GetVariable(PrivateKey) :
                        helper.GetConnectionFile(PrivateKey);

                    // LoadPfx receives the text from the variable or connection file along with
                    // m_password. The finder is rebuilt after each Add so that it sees the current
                    // chain.
                    certificateChain.Add(Rebex.Security.Certificates.Certificate.LoadPfx(privateKeyData, m_password));
                    mail.CertificateFinder = CertificateFinder.CreateFinder(certificateChain);

                    if (!mail.CanDecrypt)
                    {
                        throw new Exception(Res.ReceiveMail.CannotDecrypt);
                    }
                    mail.Decrypt();
                }
                else if (mail.IsEncrypted)
                {
                    throw new Exception(Res.ReceiveMail.MailEncrypted);
                }

                if (VerifySignature)
                {
                    if (!mail.IsSigned)
                    {
                        throw new Exception(Res.ReceiveMail.MissingSignature);
                    }

                    string certificateData = IsCertificateVariable ?
                        helper.GetVariable(Certificate) :
                        helper.GetConnectionFile(Certificate);

                    // The chain may already hold the PFX certificate from decryption. The DER
                    // certificate is added alongside it, and the finder is rebuilt again.
                    certificateChain.Add(Rebex.Security.Certificates.Certificate.LoadDer(certificateData));
                    mail.CertificateFinder = CertificateFinder.CreateFinder(certificateChain);

                    if (!mail.ValidateSignature(true, ValidationOptions.None).Valid)
                    {
                        throw new Exception(Res.ReceiveMail.FailedSignatureValidate);
                    }
                }
            }
            finally
            {
                foreach (Certificate certificate in certificateChain)
                    certificate.Dispose();
            }

            // Each output is written only when its target string is non-empty. The sender and date
            // are written in their ToString forms.
            if (!string.IsNullOrEmpty(Sender))
            {
                writeStringInfo(Sender, IsSenderVariable, mail.From.ToString());
            }
            if (!string.IsNullOrEmpty(Date))
            {
                writeStringInfo(Date, IsDateVariable, mail.Date.ToString());
            }
            if (!string.IsNullOrEmpty(Subject))
            {
                writeStringInfo(Subject, IsSubjectVariable, mail.Subject);
            }
            if (!string.IsNullOrEmpty(BodyText))
            {
                writeStringInfo(BodyText, IsBodyTextVariable, mail.BodyText);
            }
            if (!string.IsNullOrEmpty(BodyHtml))
            {
                writeStringInfo(BodyHtml, IsBodyHtmlVariable, mail.BodyHtml);
            }

            if (!string.IsNullOrEmpty(Attachment))
            {
                writeAttachments(mail);
            }
        }

        /// <summary>
        /// Accepts the same shapes as executeGet: an enumerable deletes each message in turn, a
        /// single IMailInfo deletes one, and anything else throws MailInvalid. A failure partway
        /// through an enumerable leaves the earlier deletions in place.
        /// </summary>
        private void executeDelete(IMailClient client)
        {
            object messages = helper.GetVariable(MailVariable, TypeCode.Object);
            if (messages is IEnumerable)
            {
                foreach (IMailInfo info in (IEnumerable)messages)
                {
                    client.DeleteMail(info);
                }
            }
            else if (messages is IMailInfo)
            {
                client.DeleteMail((IMailInfo)messages);
            }
            else
            {
                throw new Exception(Res.ReceiveMail.MailInvalid);
            }
        }

        /// <summary>
        /// With an empty Filter, an empty string is passed to GetMails. Otherwise the filter text
        /// is either the variable's value or the result of helper.GetFleeParameterValue on the
        /// Filter text.
        /// </summary>
        private void executeGetList(IMailClient client)
        {
            string mailFilter = string.Empty;
            if (!string.IsNullOrEmpty(Filter))
            {
                mailFilter = IsFilterVariable ?
                    helper.GetVariable(Filter) : helper.GetFleeParameterValue(Filter);
            }
            IMailInfo[] mail = client.GetMails(mailFilter);

            // The variable is locked for writing. The finally block unlocks it even when the
            // assignment throws.
            Variables vars = helper.GetVariable(Result, true);
            try
            {
                vars[Result].Value = new EnumerableResult(mail);
            }
            finally
            {
                vars.Unlock();
            }
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Together, these predicates map each action to what it needs: Get needs a file, a mail
        /// connection and a mail collection; Open needs only a file; Delete needs a mail connection
        /// and a mail collection; GetList needs a mail connection and a result variable.
        /// </summary>
        private bool checkFileVariable()
        {
            return Action == ActionTypes.Get || Action == ActionTypes.Open;
        }

        private bool checkMailVariable()
        {
            return Action == ActionTypes.Get || Action == ActionTypes.Delete || Action == ActionTypes.GetList;
        }

        private bool checkIsMailCollection()
        {
            return Action == ActionTypes.Get || Action == ActionTypes.Delete;
        }

        private bool checkIsResultVariable()
        {
            return Action == ActionTypes.GetList;
        }

        /// <summary>
        /// A String-typed variable receives the text directly, and the early return still runs the
        /// finally that unlocks it. A variable of any other type, or a file connection, falls
        /// through to the stream path. A null stream from SetupOutputStream throws InvalidParameter
        /// with the target name.
        /// </summary>
        private void writeStringInfo(string variable, bool isVariable, string content)
        {
            if (isVariable)
            {
                Variables vars = helper.GetVariable(variable, true);
                try
                {
                    if (vars[variable].DataType == TypeCode.String)
                    {
                        vars[variable].Value = content;
                        return;
                    }
                }
                finally
                {
                    vars.Unlock();
                }
            }

            FileInfoStream outStream = helper.SetupOutputStream(variable, isVariable);
            if (outStream == null)
            {
                throw new Exception(string.Format(Res.ReceiveMail.InvalidParameter_1P, variable));
            }

            // Convert the string into a byte[]
            byte[] bytes = Encoding.Default.GetBytes(content);
            // The bytes come from the platform's default encoding. The stream is closed only when
            // it wraps a FileStream; other streams stay open for their owner.
            outStream.Write(bytes, 0, bytes.Length);
            if (outStream.Wrapped is FileStream)
            {
                outStream.Close();
            }
        }

        /// <summary>
        /// A file connection, or a String variable holding a path, gets the attachments written as
        /// files. An Object variable instead receives the attachment streams wrapped in an
        /// EnumerableResult. If storing them fails, every stream is disposed before the exception
        /// is rethrown, so none are left open without an owner. Any other variable type throws
        /// InvalidVariable.
        /// </summary>
        private void writeAttachments(MailMessage mail)
        {
            if (!IsAttachmentVariable)
            {
                MailUtils.GetAttachments(mail, helper.GetConnectionFile(Attachment), true);
            }
            else
            {
                TypeCode? typeCode = helper.GetVariableType(Attachment);
                if (typeCode == TypeCode.String)
                {
                    MailUtils.GetAttachments(mail, helper.GetVariable(Attachment), true);
                }
                else if (typeCode == TypeCode.Object)
                {
                    List<FileInfoStream> attachmentStreams = MailUtils.GetAttachmentStreams(mail);
                    try
                    {
                        Variables vars = helper.GetVariable(Attachment, true);
                        try
                        {
                            vars[Attachment].Value = new EnumerableResult(attachmentStreams);
                        }
                        finally
                        {
                            vars.Unlock();
                        }
                    }
                    catch
                    {
                        foreach (FileInfoStream attachment in attachmentStreams)
                            attachment.Dispose();

                        throw;
                    }
                }
                else
                {
                    throw new Exception(string.Format(Res.Common.InvalidVariable_2P, Attachment, TypeCode.String + " or " + TypeCode.Object));
                }
            }
        }
        #endregion

        #region Enumerators
        /// <summary>
        /// The names are persisted by SaveToXML through ToString and read back by Enum.Parse, so
        /// renaming a member breaks packages saved with the old name.
        /// </summary>
        public enum ActionTypes
        {
            Get,
            Open,
            Delete,
            GetList
        }
        #endregion
    }
    #endregion
}
