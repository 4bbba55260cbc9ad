/*
 * Implements an SSIS task that works with a mailbox through a mail connection: it lists messages
 * into a variable, downloads listed messages to files or a stream, deletes them, or opens a stored
 * message file to decrypt it, check its signature and copy its parts into variables or files.
 * Validate and Execute each bracket their work between m_helper.Init and m_helper.Release, and
 * Execute acquires and connects the mail client before dispatching on Action through
 * _ExecuteAction. Most settings pair a name with an Is...Variable flag: when the flag is set the
 * name is a package variable, otherwise it is kept as a connection ID and shown as a connection
 * name. LoadFromXML and SaveToXML persist all settings as attributes of one ReceiveMailData
 * element.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;
using Rebex.Mail;
using Rebex.Security.Cryptography.Pkcs;
using Rebex.Security.Certificates;

namespace WelreRio.SqlServer.SSIS {
    /// <summary>
    /// Interface implementation for managing Mail Tasks.
    /// </summary>
    [DtsTask(DisplayName = "Receive Mail Task",
        IconResource = "ReceiveMail.Icon.ico",
        TaskType = "DTS90",
        TaskContact = "Receive Mail Task; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
        UITypeName = "WelreRio.SqlServer.SSIS.ReceiveMailTaskUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [System.Runtime.InteropServices.Guid("C986DCFA-F8CD-459b-A96B-34751E512437")]
    public class ReceiveMailTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend {
        /// <summary>
        /// Actions
        /// </summary>
        public enum ActionTypes {
            /// <summary>
            /// Actions are saved by name through ToString and read back with Enum.Parse in
            /// LoadFromXML, so renaming a member stops saved tasks from loading.
            /// </summary>
            Get,
            Open,
            Delete,
            GetList
        }

        // helper stuffs
        private Connections m_connections;
        /// <summary>
        /// Shared helper for errors, logging, variables and connections; Validate and Execute call
        /// Init on it first and Release in a finally block, and the breakpoint and suspend members
        /// forward to it.
        /// </summary>
        private TaskHelper m_helper;

        /// <summary>
        /// Value behind ExecutionValue; Execute resets it to 0 before running the single action and
        /// adds 1 only when that action succeeds, so after an action runs it is 0 or 1.
        /// </summary>
        private int m_numSuccessOperations = 0;

        // the ui stuff
        private bool m_bFireAgain = true;

        //
        // private fields and tied properties
        //
        private string m_mailConnection = string.Empty;
        /// <summary>
        /// Kept as a connection ID in m_mailConnection and shown as a name; SaveToXML writes the
        /// raw ID field, while LoadFromXML passes the attribute back through this setter.
        /// </summary>
        public string MailConnection {
            get { return GetConnectionName(m_connections, m_mailConnection); }
            set { m_mailConnection = GetConnectionID(m_connections, value); }
        }

        /// <summary>
        /// When true, a failed action makes Execute return Failure at once; when false, Execute
        /// fires an error but still goes on to return Success.
        /// </summary>
        private bool m_stopOnFail = true;
        public bool StopOnFailure {
            get { return m_stopOnFail; }
            set { m_stopOnFail = value; }
        }

        private ActionTypes m_action = ActionTypes.GetList;
        public ActionTypes Action {
            get { return m_action; }
            set { m_action = value; }
        }

        /// <summary>
        /// Name of the variable that receives the IMailInfo array from GetList; _ValidateVariables
        /// requires it to hold a non-null object when Action is GetList.
        /// </summary>
        private string m_result = string.Empty;
        public string Result {
            get { return m_result; }
            set { m_result = value; }
        }

        /// <summary>
        /// Decides how the text in m_local is read, so it must be assigned before Local;
        /// LoadFromXML keeps that order.
        /// </summary>
        private bool m_isLocalVariable = false;
        public bool IsLocalVariable {
            get { return m_isLocalVariable; }
            set { m_isLocalVariable = value; }
        }

        /// <summary>
        /// Get uses Local as the target folder for a collection of messages or the target file for
        /// one message, and Open reads the message from it.
        /// </summary>
        private string m_local = string.Empty;
        public string Local {
            // The flag is read on every access, so toggling IsLocalVariable after Local is set
            // reinterprets the same stored string instead of converting it.
            get { return IsLocalVariable ? m_local : GetConnectionName(m_connections, m_local); }
            set { m_local = IsLocalVariable ? value : GetConnectionID(m_connections, value); }
        }

        /// <summary>
        /// Checked only by Get: when false, a target file that already exists is skipped with a log
        /// entry instead of being overwritten.
        /// </summary>
        private bool m_overwriteExisting = false;
        public bool OverwriteExisting {
            get { return m_overwriteExisting; }
            set { m_overwriteExisting = value; }
        }

        /// <summary>
        /// Variable holding either one IMailInfo or an enumerable of them, such as the array
        /// GetList stores; Get and Delete reject any other value with MailInvalid.
        /// </summary>
        private string m_mailVariable = string.Empty;
        public string MailVariable {
            get { return m_mailVariable; }
            set { m_mailVariable = value; }
        }

        private bool m_isFilterVariable = false;
        public bool IsFilterVariable {
            get { return m_isFilterVariable; }
            set { m_isFilterVariable = value; }
        }

        /// <summary>
        /// When IsFilterVariable is false this is the literal filter text passed to GetMails; when
        /// true it names a variable whose value is used. An empty Filter means an empty filter
        /// string either way.
        /// </summary>
        private string m_filter = string.Empty;
        public string Filter {
            get { return m_filter; }
            set { m_filter = value; }
        }

        /// <summary>
        /// Used by Open only: decrypts the loaded message with the PFX named by PrivateKey and
        /// Password; when false, an encrypted message makes Open fail.
        /// </summary>
        private bool m_decrypt = false;
        public bool Decrypt {
            get { return m_decrypt; }
            set { m_decrypt = value; }
        }

        private bool m_isPrivateKeyVariable = false;
        public bool IsPrivateKeyVariable {
            get { return m_isPrivateKeyVariable; }
            set { m_isPrivateKeyVariable = value; }
        }

        /// <summary>
        /// Source of the PFX path: a variable whose string value is the path, or a file connection
        /// that _ValidateConnections requires to point to an existing file.
        /// </summary>
        private string m_privateKey = string.Empty;
        public string PrivateKey {
            get { return IsPrivateKeyVariable ? m_privateKey : GetConnectionName(m_connections, m_privateKey); }
            set { m_privateKey = IsPrivateKeyVariable ? value : GetConnectionID(m_connections, value); }
        }

        /// <summary>
        /// Declared internal, so other code in the assembly can reach it; _ValidateMisc requires it
        /// to be non-empty whenever Decrypt is set, and it is persisted through Utils.SavePassword
        /// instead of a plain attribute.
        /// </summary>
        internal string m_password = string.Empty;
        [PasswordPropertyText(true)]
        public string Password {
            get { return m_password; }
            set { m_password = value; }
        }

        /// <summary>
        /// Used by Open only: requires the message to be signed and its signature to validate
        /// against the DER certificate named by Certificate.
        /// </summary>
        private bool m_verifySignature = false;
        public bool VerifySignature {
            get { return m_verifySignature; }
            set { m_verifySignature = value; }
        }

        private bool m_isCertificateVariable = false;
        public bool IsCertificateVariable {
            get { return m_isCertificateVariable; }
            set { m_isCertificateVariable = value; }
        }

        private string m_certificate = string.Empty;
        public string Certificate {
            get { return IsCertificateVariable ? m_certificate : GetConnectionName(m_connections, m_certificate); }
            set { m_certificate = IsCertificateVariable ? value : GetConnectionID(m_connections, value); }
        }

        private bool m_isSenderVariable = false;
        public bool IsSenderVariable {
            get { return m_isSenderVariable; }
            set { m_isSenderVariable = value; }
        }

        /// <summary>
        /// Sender, Date, Subject, BodyText and BodyHtml name where Open writes the matching message
        /// part; an empty name skips that part, and each flag picks variable or connection as for
        /// Local.
        /// </summary>
        private string m_sender = string.Empty;
        public string Sender {
            get { return IsSenderVariable ? m_sender : GetConnectionName(m_connections, m_sender); }
            set { m_sender = IsSenderVariable ? value : GetConnectionID(m_connections, value); }
        }

        private bool m_isDateVariable = false;
        public bool IsDateVariable {
            get { return m_isDateVariable; }
            set { m_isDateVariable = value; }
        }

        /// <summary>
        /// The date is written as the text of mail.Date.ToString(), so even a variable target
        /// receives a string rather than a typed date.
        /// </summary>
        private string m_date = string.Empty;
        public string Date {
            get { return IsDateVariable ? m_date : GetConnectionName(m_connections, m_date); }
            set { m_date = IsDateVariable ? value : GetConnectionID(m_connections, value); }
        }

        private bool m_isSubjectVariable = false;
        public bool IsSubjectVariable {
            get { return m_isSubjectVariable; }
            set { m_isSubjectVariable = value; }
        }

        private string m_subject = string.Empty;
        public string Subject {
            get { return IsSubjectVariable ? m_subject : GetConnectionName(m_connections, m_subject); }
            set { m_subject = IsSubjectVariable ? value : GetConnectionID(m_connections, value); }
        }

        private bool m_isBodyTextVariable = false;
        public bool IsBodyTextVariable {
            get { return m_isBodyTextVariable; }
            set { m_isBodyTextVariable = value; }
        }

        private string m_bodyText = string.Empty;
        public string BodyText {
            get { return IsBodyTextVariable ? m_bodyText : GetConnectionName(m_connections, m_bodyText); }
            set { m_bodyText = IsBodyTextVariable ? value : GetConnectionID(m_connections, value); }
        }

        private bool m_isBodyHtmlVariable = false;
        public bool IsBodyHtmlVariable {
            get { return m_isBodyHtmlVariable; }
            set { m_isBodyHtmlVariable = value; }
        }

        private string m_bodyHtml = string.Empty;
        public string BodyHtml {
            get { return IsBodyHtmlVariable ? m_bodyHtml : GetConnectionName(m_connections, m_bodyHtml); }
            set { m_bodyHtml = IsBodyHtmlVariable ? value : GetConnectionID(m_connections, value); }
        }

        private bool m_isAttachmentVariable = false;
        public bool IsAttachmentVariable {
            get { return m_isAttachmentVariable; }
            set { m_isAttachmentVariable = value; }
        }

        /// <summary>
        /// Names a path, by variable value or file connection, that Open hands to
        /// MailUtils.GetAttachments for the message's attachments.
        /// </summary>
        private string m_attachment = string.Empty;
        public string Attachment {
            get { return IsAttachmentVariable ? m_attachment : GetConnectionName(m_connections, m_attachment); }
            set { m_attachment = IsAttachmentVariable ? value : GetConnectionID(m_connections, value); }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ReceiveMailTask() {
            // The helper exists from construction, so the breakpoint and suspend members can
            // forward to it before any Validate or Execute call.
            m_helper = new TaskHelper(Res.ReceiveMail.Task);
        }

        public override void InitializeTask(Connections connections, VariableDispenser varDispenser,
            IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos,
            ObjectReferenceTracker refTracker) {
            // save to member
            m_connections = connections;

            // The connections are stored before the base call so the name/ID accessors can resolve
            // connections from then on; the task's log entry type is registered afterwards with
            // Occasional frequency.
            base.InitializeTask(connections, varDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            // run tine specific
            logEntryInfos.Add(Res.ReceiveMail.Task, Res.ReceiveMail.LogEntryDesc, DTSLogEntryFrequency.Occasional);
        }

        //
        // IDTSTask methods
        //
        /// <summary>
        /// Validate the task.
        /// </summary>
        /// <param name="connections">Connections collection.</param>
        /// <param name="varDispenser">Variables.</param>
        /// <param name="events">Events.</param>
        /// <param name="log">Log.</param>
        /// <returns>Standard validation result.</returns>
        public override DTSExecResult Validate(Connections connections, VariableDispenser varDispenser,
            IDTSComponentEvents events, IDTSLogging log) {
            // The base result is kept unless a check fails or throws; it is only ever downgraded
            // to Failure here, never upgraded.
            DTSExecResult dtsResult = base.Validate(connections, varDispenser, events, log);

            m_bFireAgain = true;

            try {
                // initialize validation
                m_helper.Init(connections, varDispenser, events, log);

                // misc, connections and variables validate
                if (!_ValidateMisc() || !_ValidateConnections() || !_ValidateVariables()) {
                    // The || chain short-circuits, so check groups after the first failing one do
                    // not run and report nothing.
                    dtsResult = DTSExecResult.Failure;
                }
            }
            catch (Exception e) {
                // An unexpected exception is reported with its message under a fixed error code
                // instead of propagating to the runtime.
                m_helper.FireErrorWithArgs(-1073548540, e.Message);
                dtsResult = DTSExecResult.Failure;
            }
            finally {
                // Release runs on every path, including the exception path, pairing the Init
                // above.
                m_helper.Release();
            }

            return dtsResult;
        }

        /// <summary>
        /// Execute the task.
        /// </summary>
        /// <param name="connections">Connections collection.</param>
        /// <param name="varDispenser">Variables.</param>
        /// <param name="events">Events.</param>
        /// <param name="log">Log.</param>
        /// <param name="transaction">Transaction object.</param>
        /// <returns>Standard execute result.</returns>
        public override DTSExecResult Execute(Connections connections, VariableDispenser varDispenser,
            IDTSComponentEvents events, IDTSLogging log, object transaction) {
            // As in Validate the base result is a starting value; here it becomes Success only at
            // the end of the try block.
            DTSExecResult dtsResult = base.Execute(connections, varDispenser, events, log, transaction);

            m_bFireAgain = true;

            // Stays null when MailConnection is empty; _ExecuteOpen does not use it, while the
            // other actions call it, so a null client surfaces as an exception caught in
            // _ExecuteAction.
            IMailClient mailClient = null;
            try {
                // initialize
                m_helper.Init(connections, varDispenser, events, log);

                if (!string.IsNullOrEmpty(MailConnection)) {
                    // aquire connection
                    ConnectionManager cm = connections[MailConnection];
                    // A null connection ends Execute with Failure; the finally block still
                    // releases the helper.
                    object connection = cm.AcquireConnection(null);
                    if (connection == null) {
                        m_helper.FireError(string.Format(Res.ReceiveMail.CantAcquireConnection_1P, MailConnection));
                        return DTSExecResult.Failure;
                    }
                    m_helper.WriteLog(Res.ReceiveMail.AttemptingToConnectToServer);

                    // The acquired object itself is the mail client; if the cast throws,
                    // mailClient stays null and the general catch reports the message.
                    mailClient = (IMailClient) connection;

                    // connect
                    mailClient.Connect();
                }

                // zero out success
                m_numSuccessOperations = 0;

                m_helper.WriteLog(string.Format(Res.ReceiveMail.ExecutingAction_1P, Action.ToString()));

                // for progress reporting
                const int totalOperations = 1;

                // execute action
                if (_ExecuteAction(mailClient)) {
                    ++m_numSuccessOperations;
                }
                else {
                    if (StopOnFailure) {
                        return DTSExecResult.Failure;
                    }
                    else {
                        m_helper.FireError(Res.ReceiveMail.ActionExecuteFailed);
                    }
                }

                if (events != null) {
                    // complete the progress of current files
                    if (m_bFireAgain) {
                        m_bFireAgain = false;
                        // With one operation the percentage is 1 * 100 / 1 = 100, so a single
                        // completion event is raised; FireProgress takes m_bFireAgain by reference
                        // and may set it again.
                        events.FireProgress(Res.ReceiveMail.ActionComplete, totalOperations * 100 / totalOperations,
                            0, totalOperations, null, ref m_bFireAgain);
                    }

                    // stop if told so
                    if (events.FireQueryCancel()) {
                        // Cancellation is checked only after the action has run, so a cancel
                        // request cannot stop it midway and its effects remain.
                        return DTSExecResult.Canceled;
                    }
                }

                dtsResult = DTSExecResult.Success;
            }
            catch (ApplicationException) {
                // An ApplicationException maps to Failure without another error event, unlike the
                // general catch below, which reports the message.
                dtsResult = DTSExecResult.Failure;
            }
            catch (Exception e) {
                m_helper.FireErrorWithArgs(-1073548540, e.Message);
                dtsResult = DTSExecResult.Failure;
            }
            finally {
                // Runs on every exit once the client is assigned, including the early Failure and
                // Canceled returns.
                if (mailClient != null)
                    mailClient.Dispose();

                m_helper.Release();
            }

            return dtsResult;
        }

        /// <summary>
        /// Execution value. Number of successfully executed operations.
        /// </summary>
        public override object ExecutionValue {
            get { return m_numSuccessOperations; }
        }

        /// <summary>
        /// Load a task from XML.
        /// </summary>
        /// <param name="rootElement">Xml root element.</param>
        /// <param name="events">Events reporting.</param>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events) {
            if (rootElement == null)
                throw new ArgumentException(Res.Common.DTS_E_TASK_INITIALIZATION_WITH_NULL_XML_ELEMENT);

            // Only an element with the name SaveToXML writes is accepted.
            if (rootElement.Name != "ReceiveMailData")
                throw new Exception(Res.ReceiveMail.InvalidDataNode);

            MailConnection = rootElement.GetAttribute("MailConnection");
            // Convert.ToBoolean parses the True/False text written by bool.ToString; a missing
            // attribute yields an empty string, which it rejects with a FormatException.
            StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure"));
            Action = (ActionTypes) Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("Action"));
            Result = rootElement.GetAttribute("Result");
            // Each Is...Variable flag is assigned before its value because the value's setter
            // reads the flag to decide whether to convert the text to a connection ID.
            IsLocalVariable = Convert.ToBoolean(rootElement.GetAttribute("IsLocalVariable"));
            Local = rootElement.GetAttribute("Local");
            OverwriteExisting = Convert.ToBoolean(rootElement.GetAttribute("OverwriteExisting"));
            MailVariable = rootElement.GetAttribute("MailVariable");
            IsFilterVariable = Convert.ToBoolean(rootElement.GetAttribute("IsFilterVariable"));
            Filter = rootElement.GetAttribute("Filter");
            Decrypt = Convert.ToBoolean(rootElement.GetAttribute("Decrypt"));
            IsPrivateKeyVariable = Convert.ToBoolean(rootElement.GetAttribute("IsPrivateKeyVariable"));
            PrivateKey = rootElement.GetAttribute("PrivateKey");

            // Read through Utils.LoadPassword under the attribute name PassWord, the same name
            // SaveToXML uses.
            Password = Utils.LoadPassword(rootElement, "PassWord");

            VerifySignature = Convert.ToBoolean(rootElement.GetAttribute("VerifySignature"));
            IsCertificateVariable = Convert.ToBoolean(rootElement.GetAttribute("IsCertificateVariable"));
            Certificate = rootElement.GetAttribute("Certificate");

            // Sender, Date and Subject load only when their flag attribute exists, so data without
            // them keeps the empty defaults; the body and attachment settings have no such guard
            // and must be present.
            if (rootElement.HasAttribute("IsSenderVariable")) {
                IsSenderVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSenderVariable"));
                Sender = rootElement.GetAttribute("Sender");
            }

            if (rootElement.HasAttribute("IsDateVariable")) {
                IsDateVariable = Convert.ToBoolean(rootElement.GetAttribute("IsDateVariable"));
                Date = rootElement.GetAttribute("Date");
            }

            if (rootElement.HasAttribute("IsSubjectVariable")) {
                IsSubjectVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSubjectVariable"));
                Subject = rootElement.GetAttribute("Subject");
            }

            IsBodyTextVariable = Convert.ToBoolean(rootElement.GetAttribute("IsBodyTextVariable"));
            BodyText = rootElement.GetAttribute("BodyText");
            IsBodyHtmlVariable = Convert.ToBoolean(rootElement.GetAttribute("IsBodyHtmlVariable"));
            BodyHtml = rootElement.GetAttribute("BodyHtml");
            IsAttachmentVariable = Convert.ToBoolean(rootElement.GetAttribute("IsAttachmentVariable"));
            Attachment = rootElement.GetAttribute("Attachment");
        }

        /// <summary>
        /// Save the task to XML.
        /// </summary>
        /// <param name="doc">XML Document.</param>
        /// <param name="events">Events reporting.</param>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events) {
            if (doc == null)
                throw new ArgumentException(Res.Common.DTS_E_TASK_SAVE_TO_NULL_XML_ELEMENT);

            // An XmlDocument can hold only one root element, so the document passed in must not
            // already have one.
            XmlElement rootElement = doc.CreateElement(null, "ReceiveMailData", null);

            doc.AppendChild(rootElement);

            // Raw fields are written for connection-backed settings, so the stored ID or variable
            // name is saved rather than the display name the getter returns.
            rootElement.SetAttribute("MailConnection", null, m_mailConnection);
            rootElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
            rootElement.SetAttribute("Action", null, Action.ToString());
            rootElement.SetAttribute("Result", null, Result);
            rootElement.SetAttribute("IsLocalVariable", null, IsLocalVariable.ToString());
            rootElement.SetAttribute("Local", null, m_local);
            rootElement.SetAttribute("OverwriteExisting", null, OverwriteExisting.ToString());
            rootElement.SetAttribute("MailVariable", null, MailVariable);
            rootElement.SetAttribute("IsFilterVariable", null, IsFilterVariable.ToString());
            rootElement.SetAttribute("Filter", null, Filter);
            rootElement.SetAttribute("Decrypt", null, Decrypt.ToString());
            rootElement.SetAttribute("IsPrivateKeyVariable", null, IsPrivateKeyVariable.ToString());
            rootElement.SetAttribute("PrivateKey", null, m_privateKey);

            Utils.SavePassword(rootElement, "PassWord", m_password);

            rootElement.SetAttribute("VerifySignature", null, VerifySignature.ToString());
            rootElement.SetAttribute("IsCertificateVariable", null, IsCertificateVariable.ToString());
            rootElement.SetAttribute("Certificate", null, m_certificate);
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

        //
        // IDTSBreakpointSite methods
        //

        /// <summary>
        /// Manage breakpoints.
        /// </summary>
        /// <param name="manager"></param>
        public void AcceptBreakpointManager(BreakpointManager manager) {
            // Breakpoint and suspend state live in the helper; these members only forward to it.
            m_helper.BreakpointManager = manager;
        }

        /// <summary>
        /// Debug mode.
        /// </summary>
        public bool DebugMode {
            get { return m_helper.DebugMode; }
            set { m_helper.DebugMode = value; }
        }

        //
        // IDTSSuspend methods
        //

        /// <summary>
        /// Resume exexuting scripts.
        /// </summary>
        public void ResumeExecution() {
            m_helper.ResumeExecution();
        }

        /// <summary>
        /// Stop executing scripts.
        /// </summary>
        public void SuspendExecution() {
            m_helper.SuspendExecution();
        }

        /// <summary>
        /// Suspend required.
        /// </summary>
        public bool SuspendRequired {
            get { return m_helper.SuspendRequired; }
            set { m_helper.SuspendRequired = value; }
        }

        //
        //
        //      private methods.
        //

        private bool _ValidateMisc() {
            bool result = true;

            // Decryption opens the PFX with m_password, so validation demands a non-empty password
            // whenever Decrypt is on.
            if (Decrypt && string.IsNullOrEmpty(m_password)) {
                result = false;
                m_helper.FireError(Res.SendMail.PasswordInvalid);
            }

            return result;
        }

        /// <summary>
        /// Validate connections.
        /// </summary>
        /// <returns>True or false.</returns>
        private bool _ValidateConnections() {
            bool result = true;

            // Only connection-backed Local values are checked here; variable-backed ones are
            // checked in _ValidateVariables. Get accepts a FILE or FLATFILE connection, while Open
            // needs a file connection whose file exists.
            if (_NeedsLocal() && !IsLocalVariable) {
                switch (Action) {
                    case ActionTypes.Get:
                        result = m_helper.ValidateConnection(Local,
                            new string[] { "FILE", "FLATFILE" });
                        break;
                    case ActionTypes.Open:
                        result = m_helper.ValidateFileUsageType(Local, DTSFileConnectionUsageType.FileExists);
                        break;
                }
            }

            // Each later check runs only while result is still true, so validation stops at the
            // first failing connection.
            if (result && _NeedsMailConnection()) {
                if (!m_helper.ValidateConnection(MailConnection,
                        new string[] { "POP3", "IMAP", "EXCHANGE" })) {
                    result = false;
                }
            }

            // PFX and certificate connections must point to existing files when Decrypt or
            // VerifySignature is on, whatever the action.
            if (result && Decrypt && !IsPrivateKeyVariable)
                result = m_helper.ValidateFileUsageType(PrivateKey, DTSFileConnectionUsageType.FileExists);

            if (result && VerifySignature && !IsCertificateVariable)
                result = m_helper.ValidateFileUsageType(Certificate, DTSFileConnectionUsageType.FileExists);

            return result;
        }

        /// <summary>
        /// Validate variables.
        /// </summary>
        /// <returns>True or false.</returns>
        private bool _ValidateVariables() {
            bool result = true;

            if (_NeedsLocal() && IsLocalVariable) {
                // A variable-backed Local must hold non-empty text; String and Object variables
                // are accepted and converted with ToString.
                string local = m_helper.GetVariable(Local, new[] { TypeCode.String, TypeCode.Object }).ToString();
                result = !string.IsNullOrEmpty(local);
                if (!result)
                    m_helper.FireError(Res.ReceiveMail.LocalInvalid);
            }

            if (result && _NeedsMail()) {
                // The mail variable only has to be non-null here; whether it holds an IMailInfo or
                // a collection is checked later in _ExecuteGet and _ExecuteDelete.
                object mail = m_helper.GetVariable(MailVariable, TypeCode.Object);
                result = (mail != null);
                if (!result)
                    m_helper.FireError(Res.ReceiveMail.MailInvalid);
            }

            if (result && _NeedsResult()) {
                object res = m_helper.GetVariable(Result, TypeCode.Object);
                // A null Result value fails without an error being fired in this method.
                result = (res != null);
            }

            // Variable-backed key and certificate paths must be non-empty strings.
            if (result && Decrypt && IsPrivateKeyVariable)
                result = !string.IsNullOrEmpty(m_helper.GetVariable(PrivateKey));

            if (result && VerifySignature && IsCertificateVariable)
                result = !string.IsNullOrEmpty(m_helper.GetVariable(Certificate));

            return result;
        }

        /// <summary>
        /// Execute action.
        /// </summary>
        /// <param name="mailClient">Mail client.</param>
        /// <returns>True or false.</returns>
        private bool _ExecuteAction(IMailClient mailClient) {
            bool result = true;

            try {
                switch (Action) {
                    case ActionTypes.Get:
                        _ExecuteGet(mailClient);
                        break;
                    case ActionTypes.Open:
                        _ExecuteOpen();
                        break;
                    case ActionTypes.Delete:
                        _ExecuteDelete(mailClient);
                        break;
                    case ActionTypes.GetList:
                        _ExecuteGetList(mailClient);
                        break;
                    default:
                        // Reached only for a numeric value outside the four members, such as one
                        // cast into Action.
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }
                // The success entry is logged only when the action returns without throwing.
                m_helper.WriteLog(string.Format(Res.ReceiveMail.LogExecutedAction_1P, Action.ToString()));
            }
            catch (ApplicationException) {
                // Both catches turn the exception into false, and Execute then lets StopOnFailure
                // decide the task result; only the general catch fires an error with the message.
                result = false;
            }
            catch (Exception e) {
                result = false;
                m_helper.FireErrorWithArgs(-1073548540, e.Message);
            }

            return result;
        }

        /// <summary>
        /// Execute get action.
        /// </summary>
        /// <param name="mailClient">Mail client.</param>
        private void _ExecuteGet(IMailClient mailClient) {
            // get local folder
            string local = IsLocalVariable
                ? m_helper.GetVariable(Local, new[] { TypeCode.String, TypeCode.Object }).ToString()
                : m_helper.GetConnectionFile(Local);

            // get mail
            object mail = m_helper.GetVariable(MailVariable, TypeCode.Object);

            // For a collection, Local is a folder and each message becomes its own file; for one
            // IMailInfo, Local is the target itself.
            if (mail is IEnumerable) {
                IEnumerable m = (IEnumerable) mail;
                foreach (IMailInfo info in m) {
                    // The name joins the sanitised message ID and the size, e.g. ID 12:34 with
                    // size 2048 gives "12~34 - 2048.eml" on Windows, where ':' is not allowed in
                    // file names.
                    string fileName = string.Format("{0} - {1}.eml", _ToFileName(info.ID), info.Size);
                    string localFile = Path.Combine(local, fileName);
                    // Existing files are skipped per message, so a rerun with OverwriteExisting
                    // off downloads only messages whose files are missing.
                    if (!OverwriteExisting && File.Exists(localFile)) {
                        m_helper.WriteLog(string.Format(Res.ReceiveMail.LogSkippedFileOverwrite_1P, localFile));
                    }
                    else {
                        mailClient.GetMail(info, localFile);
                    }
                }
            }
            else if (mail is IMailInfo) {
                IMailInfo info = (IMailInfo) mail;
                // Here local is tested as a single file path; when Local is a variable its string
                // value is the path tested.
                if (!OverwriteExisting && File.Exists(local)) {
                    m_helper.WriteLog(string.Format(Res.ReceiveMail.LogSkippedFileOverwrite_1P, local));
                    return;
                }

                // StoreStream also receives the source stream; only when it reports deleteStream
                // true does this method copy the data and close both streams itself.
                Stream sourceStream = (Stream) mailClient.GetMailStream(info);
                bool deleteStream = false;
                Stream oStream = m_helper.StoreStream(Local, IsLocalVariable, out deleteStream, sourceStream);
                if (deleteStream) {
                    try {
                        Utils.CopyStream(sourceStream, oStream);
                    }
                    finally {
                        oStream.Close();
                        sourceStream.Close();
                    }
                }
            }
            else
                throw new Exception(Res.ReceiveMail.MailInvalid);
        }

        /// <summary>
        /// Turn a message ID into a file name by replacing characters not allowed in file names.
        /// </summary>
        /// <param name="id">Message ID.</param>
        /// <returns>File name part.</returns>
        private static string _ToFileName(string id) {
            // Every character Path.GetInvalidFileNameChars lists for the running platform becomes
            // '~'; other characters, spaces included, are kept and the result is not shortened.
            StringBuilder sb = new StringBuilder(id);
            foreach (char c in Path.GetInvalidFileNameChars()) {
                sb.Replace(c, '~');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Execute open action.
        /// </summary>
        private void _ExecuteOpen() {
            // The chain collects the decryption and signer certificates, and the finally block
            // disposes each one even when loading, decrypting or validating throws.
            MailMessage mail = new MailMessage();
            CertificateChain chain = new CertificateChain();
            try {
                // load local stream
                using (Stream iStream = m_helper.LoadStream(Local, IsLocalVariable)) {
                    // A null stream is treated as an invalid Local and fails the action.
                    if (iStream == null) {
                        throw new Exception(Res.ReceiveMail.LocalInvalid);
                    }
                    mail.Load(iStream);
                }

                // decrypt
                if (Decrypt) {
                    string localPfx = IsPrivateKeyVariable ? m_helper.GetVariable(PrivateKey) : m_helper.GetConnectionFile(PrivateKey);
                    // The PFX path comes from a variable value or a file connection and is opened
                    // with m_password; a finder built over the chain is then handed to the
                    // message.
                    chain.Add(Rebex.Security.Certificates.Certificate.LoadPfx(localPfx, m_password));
                    mail.CertificateFinder = CertificateFinder.CreateFinder(new[] { chain });
                    // CanDecrypt is checked first so that a message the loaded key cannot open
                    // fails with CannotDecrypt.
                    if (!mail.CanDecrypt) {
                        throw new Exception(Res.ReceiveMail.CannotDecrypt);
                    }
                    mail.Decrypt();
                }
                else if (mail.IsEncrypted) {
                    // Without Decrypt an encrypted message is refused, so no output is written
                    // from it.
                    throw new Exception(Res.ReceiveMail.MailEncrypted);
                }

                // verify signature
                if (VerifySignature) {
                    if (!mail.IsSigned) {
                        throw new Exception(Res.ReceiveMail.MissingSignature);
                    }
                    string localCrt = IsCertificateVariable ? m_helper.GetVariable(Certificate) : m_helper.GetConnectionFile(Certificate);
                    // The certificate joins the same chain, so when Decrypt is also on the finder
                    // is rebuilt over both certificates before validation.
                    chain.Add(Rebex.Security.Certificates.Certificate.LoadDer(localCrt));
                    mail.CertificateFinder = CertificateFinder.CreateFinder(new[] { chain });
                    if (!mail.ValidateSignature(true, ValidationOptions.None).Valid) {
                        throw new Exception(Res.ReceiveMail.FailedSignatureValidate);
                    }
                }
            }
            finally {
                foreach (Rebex.Security.Certificates.Certificate cert in chain) {
                    cert.Dispose();
                }
            }

            // set sender
            if (!string.IsNullOrEmpty(Sender))
                _StoreText(Sender, IsSenderVariable, mail.From.ToString());

            // set date
            if (!string.IsNullOrEmpty(Date))
                _StoreText(Date, IsDateVariable, mail.Date.ToString());

            // set subject
            if (!string.IsNullOrEmpty(Subject))
                _StoreText(Subject, IsSubjectVariable, mail.Subject);

            // set text
            if (!string.IsNullOrEmpty(BodyText))
                _StoreText(BodyText, IsBodyTextVariable, mail.BodyText);

            // set html
            if (!string.IsNullOrEmpty(BodyHtml))
                _StoreText(BodyHtml, IsBodyHtmlVariable, mail.BodyHtml);

            // set attachments
            if (!string.IsNullOrEmpty(Attachment)) {
                // Outputs are written only after the certificates are disposed, and only for
                // targets with a non-empty name.
                string local = IsAttachmentVariable ? m_helper.GetVariable(Attachment) : m_helper.GetConnectionFile(Attachment);
                MailUtils.GetAttachments(mail, local, true);
            }
        }

        /// <summary>
        /// Execute delete action.
        /// </summary>
        /// <param name="mailClient"></param>
        private void _ExecuteDelete(IMailClient mailClient) {
            // get mail
            object mail = m_helper.GetVariable(MailVariable, TypeCode.Object);

            // A collection deletes each message in turn, so an exception midway leaves the earlier
            // messages already deleted.
            if (mail is IEnumerable) {
                IEnumerable m = (IEnumerable) mail;
                foreach (IMailInfo info in m) {
                    mailClient.DeleteMail(info);
                }
            }
            else if (mail is IMailInfo) {
                mailClient.DeleteMail((IMailInfo) mail);
            }
            else
                throw new Exception(Res.ReceiveMail.MailInvalid);
        }

        /// <summary>
        /// Execute get list action.
        /// </summary>
        /// <param name="mailClient">Mail client.</param>
        private void _ExecuteGetList(IMailClient mailClient) {
            // get filter
            string filter = string.Empty;
            if (!string.IsNullOrEmpty(Filter)) {
                filter = IsFilterVariable ? m_helper.GetVariable(Filter) : Filter;
            }

            // get mails
            IMailInfo[] mails = mailClient.GetMails(filter);

            // store user variable
            Variables vars = m_helper.GetVariable(Result, true);
            // The variable comes back locked for writing and is unlocked in finally, so a failed
            // assignment still releases the lock; the stored value is the IMailInfo array itself.
            try {
                vars[Result].Value = mails;
            }
            finally {
                vars.Unlock();
            }
        }

        /// <summary>
        /// Does the action need local variable or connection.
        /// </summary>
        /// <returns>True or false.</returns>
        private bool _NeedsLocal() {
            // Get and Open read or write Local; Delete and GetList do not.
            return (Action == ActionTypes.Get || Action == ActionTypes.Open);
        }

        /// <summary>
        /// Does the action need mail connection.
        /// </summary>
        /// <returns>True or false.</returns>
        private bool _NeedsMailConnection() {
            // Open works on a local file only, so it is the one action without a mail connection.
            return (Action == ActionTypes.Get || Action == ActionTypes.Delete || Action == ActionTypes.GetList);
        }

        /// <summary>
        /// Does the action need mail variable.
        /// </summary>
        /// <returns>True or false.</returns>
        private bool _NeedsMail() {
            // Get and Delete take the messages to act on from MailVariable.
            return (Action == ActionTypes.Get || Action == ActionTypes.Delete);
        }

        /// <summary>
        /// Does the action need result variable.
        /// </summary>
        /// <returns>True or false.</returns>
        private bool _NeedsResult() {
            return (Action == ActionTypes.GetList);
        }

        /// <summary>
        /// Write text output.
        /// </summary>
        /// <param name="output">Output name.</param>
        /// <param name="isVariable">Is output variable.</param>
        /// <param name="text">Output text.</param>
        private void _StoreText(string output, bool isVariable, string text) {
            // A variable target is written directly only when its type is String; for any other
            // type the lock is released and the text goes through StoreStream instead.
            if (isVariable) {
                Variables vars = m_helper.GetVariable(output, true);
                try {
                    if (vars[output].DataType == TypeCode.String) {
                        vars[output].Value = text;
                        // The finally block still unlocks the variable after this return.
                        return;
                    }
                }
                finally {
                    vars.Unlock();
                }
            }

            bool deleteStream = false;
            // A null stream means the output name resolves to nothing writable and fails the
            // action with InvalidParameter.
            Stream oStream = m_helper.StoreStream(output, isVariable, out deleteStream);
            if (oStream == null) {
                throw new Exception(string.Format(Res.ReceiveMail.InvalidParameter_1P, output));
            }

            // Text is encoded with Encoding.Default rather than a fixed encoding, so the bytes
            // written depend on the platform's default.
            byte[] buffer = Encoding.Default.GetBytes(text);
            oStream.Write(buffer, 0, buffer.Length);
            // The stream is closed here only when StoreStream sets deleteStream.
            if (deleteStream) {
                oStream.Close();
            }
        }
    }
}
