/*
 * Builds or loads a MIME mail message with Rebex.Mail, optionally signs and encrypts it, and
 * delivers it either through an SMTP connection or into a file, as an SSIS task. Settings live in
 * private fields exposed as properties. For values that point at connection managers, the setters
 * store a connection ID and the getters return the connection name; SaveToXML writes the stored
 * form and LoadFromXML reads it back. Validate and Execute each wrap their work between
 * mHelper.Init and mHelper.Release. Execute runs ExecuteMailSend once, and ExecuteMailSend relies
 * on CreateMessage, FormatRecipient and SetCustomHeaders to assemble a new message.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Rebex.Mail;
using Rebex.Mime;
using Rebex.Mime.Headers;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Authentication;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Task class registered with SSIS through DtsTask. It also implements XML persistence
    /// (IDTSComponentPersist), breakpoints (IDTSBreakpointSite) and suspension (IDTSSuspend), and
    /// delegates the last two entirely to mHelper.
    /// </summary>
    [DtsTask(
        DisplayName = "Send Mail Task Plus",
        IconResource = @"SendMail.Icon.ico",
        TaskContact = "Send Mail Task Plus; Example Vendor LLC; SSIS+; © 2006-2025 Example Vendor LLC; All Rights Reserved; http://www.vendor.example/;",
        TaskType = "DTS100",
        LocalizationType = typeof(SendMailTask),
        UITypeName = "WelreRio.SqlServer.SSIS.SendMailTaskUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        )]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Guid("2301D19C-624E-4713-A5DE-3B9F9C4CDE6A")]
    public class SendMailTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        /// <summary>
        /// Says where a recipient list, header list or body comes from. DirectInput is literal
        /// text, expanded by GetFormattedParameterValue. FileConnection names a file connection
        /// whose whole content is read. Variable names a package variable. As the first member,
        /// DirectInput is the default for unset fields.
        /// </summary>
        public enum SourceTypes
        {
            DirectInput,
            FileConnection,
            Variable
        }
        /// <summary>
        /// Chooses whether ExecuteMailSend sends through the SMTP connection named by Target or
        /// writes the raw message into the file named by Target.
        /// </summary>
        public enum DeliveryTypes
        {
            Server,
            File
        }
        /// <summary>
        /// Task-level priority. CreateMessage maps each member onto the matching Rebex
        /// MailPriority.
        /// </summary>
        public enum PriorityTypes
        {
            Low,
            Normal,
            High
        }

        /// <summary>
        /// Error code passed to FireErrorWithArgs together with the message of every unexpected
        /// exception caught in Validate, Execute and ExecuteMailSend.
        /// </summary>
        private const int GeneralError = -1073548540;

        // task members
        private Connections mConnections;
        /// <summary>
        /// Shared helper for logging, errors, variables, connections and debugging. It is created
        /// once in the constructor and re-initialised on each Validate and Execute.
        /// </summary>
        private TaskHelper mHelper;
        /// <summary>
        /// Count of messages handled in the last Execute. It is reset to 0 there, and
        /// ExecutionValue reports it.
        /// </summary>
        private int mMessageCount;
        /// <summary>
        /// Passed by reference to FireProgress as its fire-again flag. It is reset to true at the
        /// start of Validate and Execute so that progress is reported on every run.
        /// </summary>
        private bool mbProgressFirstFire = true;
        // task properties
        private bool mbStopOnFailure = true;
        /// <summary>
        /// True builds a fresh message from the From/Subject/recipient/body settings. False works
        /// on an existing message taken from Source.
        /// </summary>
        private bool mbIsNewMail = true;
        private string mFrom = string.Empty;
        private bool mbIsSubjectVariable;
        private string mSubject = string.Empty;
        // recipient properties
        private SourceTypes mmToSource;
        private SourceTypes mmCcSource;
        private SourceTypes mmBccSource;
        private SourceTypes mmHeadersSource;
        private string mmToValue = string.Empty;
        private string mmCcValue = string.Empty;
        private string mmBccValue = string.Empty;
        private string mmHeadersValue = string.Empty;
        // message properties
        private SourceTypes mBodyTextSource;
        private SourceTypes mBodyHtmlSource;
        private string mBodyTextValue = string.Empty;
        private string mBodyHtmlValue = string.Empty;
        private PriorityTypes mmessagePriority = PriorityTypes.Normal;
        // attachment properties
        private bool mbIsAttachmentVariable;
        private string mAttachmentValue = string.Empty;
        // signing properties
        private bool mbIsSigned;
        private bool mbIsPrivateKeyVariable;
        private string mPrivateKeyValue = string.Empty;
        /// <summary>
        /// Password for the PFX file used to sign. It is internal and set only through the
        /// write-only Password property or LoadFromXML.
        /// </summary>
        internal string m_password = string.Empty;
        // encoding properties
        private bool mbIsEncrypted;
        private bool mbIsCertificateVariable;
        private string mCertificateValue = string.Empty;
        // source properties
        private bool mbIsSourceVariable;
        private string mSourceValue = string.Empty;
        private bool mbRemoveSource;
        // target properties
        private DeliveryTypes mDelivery;
        private bool mbIsTargetVariable;
        private string mTargetValue = string.Empty;
        /// <summary>
        /// Used only for file delivery. When false and the target file already exists, the message
        /// is not written and the run still counts as a success.
        /// </summary>
        private bool mbOverwriteExisting = true;

        /// <summary>
        /// Creates the helper up front so that LoadFromXML and SaveToXML can use it before
        /// InitializeTask runs.
        /// </summary>
        public SendMailTask()
        {
            mHelper = new TaskHelper(Res.SendMail.Task);
        }

        public override void InitializeTask(Connections connections, VariableDispenser variableDispenser,
            IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos,
            ObjectReferenceTracker refTracker)
        {
            // Stored before anything else so that later property getters and setters can resolve
            // connection names and IDs.
            mConnections = connections;
            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);
            mHelper.TrackInitialize();

            // add a custom log entry
            logEntryInfos.Add(Res.SendMail.Task, Res.SendMail.LogEntryDesc, DTSLogEntryFrequency.Consistent);
        }

        /// <summary>
        /// Design-time and pre-run check. It keeps the base result unless one of the three
        /// validators fails; these run in order and stop at the first that returns false. Any
        /// exception becomes GeneralError and Failure.
        /// </summary>
        public override DTSExecResult Validate(Connections connections,
            VariableDispenser varDispenser, IDTSComponentEvents events,
            IDTSLogging log)
        {
            DTSExecResult result = base.Validate(connections, varDispenser, events, log);

            mbProgressFirstFire = true;
            try
            {
                // Execute passes true here instead of false. The helper is released in the finally
                // block whatever happens.
                mHelper.Init(connections, varDispenser, events, log, false);

                // verify whether the Task configuration is valid
                if (!ValidateTaskProperties() || !ValidateConnections() || !ValidateVariables())
                    result = DTSExecResult.Failure;
            }
            catch (Exception ex)
            {
                mHelper.FireErrorWithArgs(GeneralError, ex.Message);
                result = DTSExecResult.Failure;
            }
            finally
            {
                mHelper.Release();
            }

            return result;
        }

        /// <summary>
        /// Sends one message through ExecuteMailSend. A failure returns Failure when StopOnFailure
        /// is set and is otherwise only reported as an error. It then reports progress, honours a
        /// cancel request and returns Success. An ApplicationException is treated as already
        /// reported and only sets Failure; other exceptions are reported with GeneralError.
        /// </summary>
        public override DTSExecResult Execute(Connections connections, VariableDispenser varDispenser,
            IDTSComponentEvents events, IDTSLogging log, object transaction)
        {
            DTSExecResult execResult = base.Execute(connections, varDispenser, events, log, transaction);

            mbProgressFirstFire = true;
            try
            {
                mHelper.Init(connections, varDispenser, events, log, true);
                mMessageCount = 0;
                mHelper.WriteLog(Res.SendMail.ExecutingAction);

                // execute the Task
                int progress = 1;
                // A skipped file write counts as a result of true here, so mMessageCount becomes 1
                // in that case too.
                bool result = ExecuteMailSend();
                if (result)
                    mMessageCount++;
                else if (StopOnFailure)
                    return DTSExecResult.Failure;
                else
                    mHelper.FireError(Res.SendMail.ActionExecuteFailed);

                // fire completion and verify cancel
                if (events != null)
                {
                    if (mbProgressFirstFire)
                    {
                        mbProgressFirstFire = false;
                        // With a single unit of work, progress is 1 * 100 / 1 = 100 percent,
                        // reported as 0 of 1.
                        events.FireProgress(Res.SendMail.ActionComplete, progress * 100 / 1, 0, 1, null, ref mbProgressFirstFire);
                    }

                    // Checked after the send, so a cancel request only changes the returned result
                    // and cannot stop a message that has already gone out.
                    if (events.FireQueryCancel())
                        return DTSExecResult.Canceled;
                }
                execResult = DTSExecResult.Success;
            }
            catch (System.ApplicationException)
            {
                execResult = DTSExecResult.Failure;
            }
            catch (Exception ex)
            {
                mHelper.FireErrorWithArgs(GeneralError, ex.Message);
                execResult = DTSExecResult.Failure;
            }
            finally
            {
                mHelper.Release();
            }

            return execResult;
        }

        /// <summary>
        /// Number of messages handled by the last Execute: 0 or 1.
        /// </summary>
        public override object ExecutionValue
        {
            get
            {
                return mMessageCount;
            }
        }

        /// <summary>
        /// Restores settings written by SaveToXML, assigning through the properties. The order
        /// matters: each source or IsXxxVariable flag is assigned before its value, because the
        /// value setters use that flag to decide whether to turn a connection name into an ID.
        /// StopOnFailure and HeadersSource/Headers are optional attributes. Every other flag or
        /// enum attribute must be present, because GetAttribute returns an empty string for a
        /// missing one and Convert.ToBoolean or Enum.Parse then throws.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Uses the same root element name as SaveToXML, so the two must change together.
            mHelper.LoadFromXml(rootElement, "amuce2016");
            if (rootElement.HasAttribute("StopOnFailure"))
                StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure"));
            IsNewMail = Convert.ToBoolean(rootElement.GetAttribute("IsNewMail"));
            From = rootElement.GetAttribute("From");
            IsSubjectVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSubjectVariable"));
            Subject = rootElement.GetAttribute("Subject");
            ToSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("ToSource"));
            To = rootElement.GetAttribute("To");
            CcSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("CcSource"));
            Cc = rootElement.GetAttribute("Cc");
            BccSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("BccSource"));
            Bcc = rootElement.GetAttribute("Bcc");
            if (rootElement.HasAttribute("HeadersSource"))
            {
                // When the attribute is absent, HeadersSource and Headers keep their current
                // values, which for a new task are DirectInput and an empty string.
                HeadersSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("HeadersSource"));
                Headers = rootElement.GetAttribute("Headers");
            }
            BodyTextSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("BodyTextSource"));
            BodyText = rootElement.GetAttribute("BodyText");
            BodyHtmlSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("BodyHtmlSource"));
            BodyHtml = rootElement.GetAttribute("BodyHtml");
            Priority = (PriorityTypes)Enum.Parse(typeof(PriorityTypes), rootElement.GetAttribute("Priority"));
            IsAttachmentVariable = Convert.ToBoolean(rootElement.GetAttribute("IsAttachmentVariable"));
            Attachment = rootElement.GetAttribute("Attachment");
            IsSourceVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSourceVariable"));
            Source = rootElement.GetAttribute("Source");
            RemoveSource = Convert.ToBoolean(rootElement.GetAttribute("RemoveSource"));
            IsSigned = Convert.ToBoolean(rootElement.GetAttribute("IsSigned"));
            IsPrivateKeyVariable = Convert.ToBoolean(rootElement.GetAttribute("IsPrivateKeyVariable"));
            PrivateKey = rootElement.GetAttribute("PrivateKey");
            // The password goes through Utils.LoadPassword instead of a plain attribute, matching
            // Utils.SavePassword in SaveToXML.
            Password = Utils.LoadPassword(rootElement, "Password");
            IsEncrypted = Convert.ToBoolean(rootElement.GetAttribute("IsEncrypted"));
            IsCertificateVariable = Convert.ToBoolean(rootElement.GetAttribute("IsCertificateVariable"));
            Certificate = rootElement.GetAttribute("Certificate");
            Delivery = (DeliveryTypes)Enum.Parse(typeof(DeliveryTypes), rootElement.GetAttribute("Delivery"));
            IsTargetVariable = Convert.ToBoolean(rootElement.GetAttribute("IsTargetVariable"));
            Target = rootElement.GetAttribute("Target");
            OverwriteExisting = Convert.ToBoolean(rootElement.GetAttribute("OverwriteExisting"));
        }

        /// <summary>
        /// Writes one attribute per setting under the root element. Connection-backed values are
        /// written from the raw fields, so the stored connection IDs are saved rather than the
        /// names the getters would return. LoadFromXML relies on exactly these attribute names.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement rootElement = mHelper.CreateRootElement(doc, "amuce2016");
            rootElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
            rootElement.SetAttribute("IsNewMail", null, IsNewMail.ToString());
            rootElement.SetAttribute("From", null, From);
            rootElement.SetAttribute("IsSubjectVariable", null, IsSubjectVariable.ToString());
            rootElement.SetAttribute("Subject", null, Subject);
            rootElement.SetAttribute("ToSource", null, ToSource.ToString());
            rootElement.SetAttribute("To", null, mmToValue);
            rootElement.SetAttribute("CcSource", null, CcSource.ToString());
            rootElement.SetAttribute("Cc", null, mmCcValue);
            rootElement.SetAttribute("BccSource", null, BccSource.ToString());
            rootElement.SetAttribute("Bcc", null, mmBccValue);
            rootElement.SetAttribute("HeadersSource", null, HeadersSource.ToString());
            rootElement.SetAttribute("Headers", null, mmHeadersValue);
            rootElement.SetAttribute("BodyTextSource", null, BodyTextSource.ToString());
            rootElement.SetAttribute("BodyText", null, mBodyTextValue);
            rootElement.SetAttribute("BodyHtmlSource", null, BodyHtmlSource.ToString());
            rootElement.SetAttribute("BodyHtml", null, mBodyHtmlValue);
            rootElement.SetAttribute("Priority", null, Priority.ToString());
            rootElement.SetAttribute("IsAttachmentVariable", null, IsAttachmentVariable.ToString());
            rootElement.SetAttribute("Attachment", null, Attachment);
            rootElement.SetAttribute("IsSourceVariable", null, IsSourceVariable.ToString());
            rootElement.SetAttribute("Source", null, mSourceValue);
            rootElement.SetAttribute("RemoveSource", null, RemoveSource.ToString());
            rootElement.SetAttribute("IsSigned", null, IsSigned.ToString());
            rootElement.SetAttribute("IsPrivateKeyVariable", null, IsPrivateKeyVariable.ToString());
            rootElement.SetAttribute("PrivateKey", null, mPrivateKeyValue);
            Utils.SavePassword(rootElement, "Password", m_password);
            rootElement.SetAttribute("IsEncrypted", null, IsEncrypted.ToString());
            rootElement.SetAttribute("IsCertificateVariable", null, IsCertificateVariable.ToString());
            rootElement.SetAttribute("Certificate", null, mCertificateValue);
            rootElement.SetAttribute("Delivery", null, Delivery.ToString());
            rootElement.SetAttribute("IsTargetVariable", null, IsTargetVariable.ToString());
            rootElement.SetAttribute("Target", null, mTargetValue);
            rootElement.SetAttribute("OverwriteExisting", null, OverwriteExisting.ToString());
        }

        /// <summary>
        /// Hands the breakpoint manager to the helper. The debug and suspend members that follow
        /// are pure pass-throughs to mHelper.
        /// </summary>
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            mHelper.BreakpointManager = manager;
        }

        public bool DebugMode
        {
            get { return mHelper.DebugMode; }
            set { mHelper.DebugMode = value; }
        }

        public void ResumeExecution()
        {
            mHelper.ResumeExecution();
        }

        public void SuspendExecution()
        {
            mHelper.SuspendExecution();
        }

        public bool SuspendRequired
        {
            get { return mHelper.SuspendRequired; }
            set { mHelper.SuspendRequired = value; }
        }

        /// <summary>
        /// Static display name and description taken from resources, hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public static string TaskDisplayName
        {
            get { return Res.SendMail.Task; }
        }

        [Browsable(false)]
        public static string TaskDescription
        {
            get { return Res.SendMail.TaskDescription; }
        }

        /////// properties
        public bool StopOnFailure
        {
            get { return mbStopOnFailure; }
            set { mbStopOnFailure = value; }
        }

        public bool IsNewMail
        {
            get { return mbIsNewMail; }
            set { mbIsNewMail = value; }
        }

        public string From
        {
            get { return mFrom; }
            set { mFrom = value; }
        }

        public bool IsSubjectVariable
        {
            get { return mbIsSubjectVariable; }
            set { mbIsSubjectVariable = value; }
        }

        public string Subject
        {
            get { return mSubject; }
            set { mSubject = value; }
        }

        public SourceTypes ToSource
        {
            get { return mmToSource; }
            set { mmToSource = value; }
        }

        /// <summary>
        /// When ToSource is FileConnection, the getter returns the connection name for the stored
        /// ID and the setter converts a given name to an ID. Otherwise the text is stored
        /// unchanged. ToSource must therefore be set first, or the value is stored in the wrong
        /// form. Cc, Bcc, Headers, BodyText and BodyHtml follow the same pattern.
        /// </summary>
        public string To
        {
            get { return ToSource == SourceTypes.FileConnection ? GetConnectionName(mConnections, mmToValue) : mmToValue; }
            set { mmToValue = ToSource == SourceTypes.FileConnection ? GetConnectionID(mConnections, value) : value; }
        }

        public SourceTypes CcSource
        {
            get { return mmCcSource; }
            set { mmCcSource = value; }
        }

        public string Cc
        {
            get { return CcSource == SourceTypes.FileConnection ? GetConnectionName(mConnections, mmCcValue) : mmCcValue; }
            set { mmCcValue = CcSource == SourceTypes.FileConnection ? GetConnectionID(mConnections, value) : value; }
        }

        public SourceTypes BccSource
        {
            get { return mmBccSource; }
            set { mmBccSource = value; }
        }

        public string Bcc
        {
            get { return BccSource == SourceTypes.FileConnection ? GetConnectionName(mConnections, mmBccValue) : mmBccValue; }
            set { mmBccValue = BccSource == SourceTypes.FileConnection ? GetConnectionID(mConnections, value) : value; }
        }

        public SourceTypes HeadersSource
        {
            get { return mmHeadersSource; }
            set { mmHeadersSource = value; }
        }

        public string Headers
        {
            get { return HeadersSource == SourceTypes.FileConnection ? GetConnectionName(mConnections, mmHeadersValue) : mmHeadersValue; }
            set { mmHeadersValue = HeadersSource == SourceTypes.FileConnection ? GetConnectionID(mConnections, value) : value; }
        }

        public SourceTypes BodyTextSource
        {
            get { return mBodyTextSource; }
            set { mBodyTextSource = value; }
        }

        public string BodyText
        {
            get { return BodyTextSource == SourceTypes.FileConnection ? GetConnectionName(mConnections, mBodyTextValue) : mBodyTextValue; }
            set { mBodyTextValue = BodyTextSource == SourceTypes.FileConnection ? GetConnectionID(mConnections, value) : value; }
        }

        public SourceTypes BodyHtmlSource
        {
            get { return mBodyHtmlSource; }
            set { mBodyHtmlSource = value; }
        }

        public string BodyHtml
        {
            get { return BodyHtmlSource == SourceTypes.FileConnection ? GetConnectionName(mConnections, mBodyHtmlValue) : mBodyHtmlValue; }
            set { mBodyHtmlValue = BodyHtmlSource == SourceTypes.FileConnection ? GetConnectionID(mConnections, value) : value; }
        }

        public PriorityTypes Priority
        {
            get { return mmessagePriority; }
            set { mmessagePriority = value; }
        }

        public bool IsAttachmentVariable
        {
            get { return mbIsAttachmentVariable; }
            set { mbIsAttachmentVariable = value; }
        }

        public string Attachment
        {
            get { return mAttachmentValue; }
            set { mAttachmentValue = value; }
        }

        public bool IsSigned
        {
            get { return mbIsSigned; }
            set { mbIsSigned = value; }
        }

        public bool IsPrivateKeyVariable
        {
            get { return mbIsPrivateKeyVariable; }
            set { mbIsPrivateKeyVariable = value; }
        }

        /// <summary>
        /// Here the condition is a boolean: a variable name is stored unchanged, and anything else
        /// is treated as a file connection name and stored as its ID. Certificate, Source and
        /// Target use the same scheme with their own flags.
        /// </summary>
        public string PrivateKey
        {
            get { return IsPrivateKeyVariable ? mPrivateKeyValue: GetConnectionName(mConnections, mPrivateKeyValue); }
            set { mPrivateKeyValue = IsPrivateKeyVariable ? value : GetConnectionID(mConnections, value); }
        }

        /// <summary>
        /// Write-only, so the password can be set from the designer or configuration but never read
        /// back through the property.
        /// </summary>
        [PasswordPropertyText(true)]
        public string Password
        {
            set { m_password = value; }
        }

        public bool IsEncrypted
        {
            get { return mbIsEncrypted; }
            set { mbIsEncrypted = value; }
        }

        public bool IsCertificateVariable
        {
            get { return mbIsCertificateVariable; }
            set { mbIsCertificateVariable = value; }
        }

        public string Certificate
        {
            get { return IsCertificateVariable ? mCertificateValue : GetConnectionName(mConnections, mCertificateValue); }
            set { mCertificateValue = IsCertificateVariable ? value : GetConnectionID(mConnections, value); }
        }

        public bool IsSourceVariable
        {
            get { return mbIsSourceVariable; }
            set { mbIsSourceVariable = value; }
        }

        public string Source
        {
            get { return IsSourceVariable ? mSourceValue : GetConnectionName(mConnections, mSourceValue); }
            set { mSourceValue = IsSourceVariable ? value : GetConnectionID(mConnections, value); }
        }

        public bool RemoveSource
        {
            get { return mbRemoveSource; }
            set { mbRemoveSource = value; }
        }

        public DeliveryTypes Delivery
        {
            get { return mDelivery; }
            set { mDelivery = value; }
        }

        public bool IsTargetVariable
        {
            get { return mbIsTargetVariable; }
            set { mbIsTargetVariable = value; }
        }

        public string Target
        {
            get { return IsTargetVariable ? mTargetValue : GetConnectionName(mConnections, mTargetValue); }
            set { mTargetValue = IsTargetVariable ? value : GetConnectionID(mConnections, value); }
        }

        public bool OverwriteExisting
        {
            get { return mbOverwriteExisting; }
            set { mbOverwriteExisting = value; }
        }

        //////// implementation
        private bool ValidateTaskProperties()
        {
            bool bValidated = true;

            // verify From
            if (IsNewMail && string.IsNullOrEmpty(From))
            {
                bValidated = false;
                mHelper.FireError(Res.SendMail.FromInvalid);
            }
            else if (IsSigned && string.IsNullOrEmpty(m_password))
            {
                bValidated = false;
                mHelper.FireError(Res.SendMail.PasswordInvalid);
            }

            return bValidated;
        }

        /// <summary>
        /// Checks connections in sequence, skipping each later check once one fails. An
        /// existing-message source must be a mail connection, and a signing key or encryption
        /// certificate taken from a connection must point to an existing file. A server target must
        /// be an SMTP connection, and a file target that is not a variable must allow file
        /// creation.
        /// </summary>
        private bool ValidateConnections()
        {
            bool bValidated = true;

            // verify source
            if (!IsNewMail && !IsSourceVariable)
                bValidated = mHelper.ValidateConnection(Source, "Mail.1", "EMAIL");

            // verify signing certificate
            if (bValidated && IsSigned && !IsPrivateKeyVariable)
                bValidated = mHelper.ValidateFileUsageType(PrivateKey, DTSFileConnectionUsageType.FileExists);

            // verify encoding certificate
            if (bValidated && IsEncrypted && !IsCertificateVariable)
                bValidated = mHelper.ValidateFileUsageType(Certificate, DTSFileConnectionUsageType.FileExists);

            // verify target
            if (bValidated && HasMailServer())
                bValidated = mHelper.ValidateConnection(Target, Res.ConnType.SMTP, Res.ConnType.SMTP8);
            // A variable-based file target is checked in ValidateVariables instead.
            if (bValidated && HasFile() && !IsTargetVariable)
                bValidated = mHelper.ValidateFileUsageType(Target, DTSFileConnectionUsageType.CreateFile);

            return bValidated;
        }

        /// <summary>
        /// Checks that every variable the run will read holds a non-empty value. Checks are skipped
        /// once one fails. Only the source and target checks fire their own error messages.
        /// </summary>
        private bool ValidateVariables()
        {
            bool bValidated = true;

            // verify source
            if (!IsNewMail && IsSourceVariable)
            {
                // Object-typed variables are accepted too, and their ToString result is what gets
                // tested for emptiness.
                bValidated = !string.IsNullOrEmpty(mHelper.GetVariable(Source, TypeCode.String, TypeCode.Object).ToString());
                if (!bValidated)
                    mHelper.FireError(Res.SendMail.SourceInvalid);
            }

            // verify signing information
            if (bValidated && IsSigned && IsPrivateKeyVariable)
                bValidated = !string.IsNullOrEmpty(mHelper.GetVariable(PrivateKey));

            // verify encoding information
            if (bValidated && IsEncrypted && IsCertificateVariable)
                bValidated = !string.IsNullOrEmpty(mHelper.GetVariable(Certificate));

            // verify target
            if (bValidated && HasFile() && IsTargetVariable)
            {
                bValidated = !string.IsNullOrEmpty(mHelper.GetVariable(Target, TypeCode.String, TypeCode.Object).ToString());
                if (!bValidated)
                    mHelper.FireError(Res.SendMail.TargetInvalid);
            }

            return bValidated;
        }

        /// <summary>
        /// Does the actual work and returns false instead of throwing. For file delivery it first
        /// resolves the output path and may skip the write. It then builds a new message, loads the
        /// existing one when it has to be signed or encrypted, or otherwise streams the existing
        /// source unchanged. It signs, then encrypts, serialises the message to a stream and
        /// delivers it.
        /// </summary>
        private bool ExecuteMailSend()
        {
            Boolean success = true;

            try
            {
                string outputFile = string.Empty;
                if (Delivery == DeliveryTypes.File)
                {
                    if (IsTargetVariable)
                        outputFile = mHelper.GetVariable(Target, TypeCode.String, TypeCode.Object).ToString();
                    else
                        outputFile = mHelper.GetConnectionFile(Target);
                    // Skipping an existing file returns true, so the caller treats it as a
                    // successful send.
                    if (!OverwriteExisting && File.Exists(outputFile))
                    {
                        mHelper.WriteLog(String.Format(Res.SendMail.LogSkippedFileOverwrite_1P, outputFile));
                        return true;
                    }
                }

                MailMessage sourceMessage = null;
                if (IsNewMail)
                    sourceMessage = CreateMessage();
                else if (IsSigned || IsEncrypted)
                {
                    sourceMessage = new MailMessage();
                    // The existing message is parsed only when it must be signed or encrypted.
                    // Otherwise it is passed through byte for byte further down.
                    using (Stream sourceStream = mHelper.LoadStream(Source, IsSourceVariable))
                    {
                        sourceMessage.Load(sourceStream);
                    }
                }

                // Collects every certificate loaded below so that the finally block can dispose
                // each one even if signing, encryption or delivery throws.
                CertificateChain certChain = new CertificateChain();
                Stream messageStream = null;

                try
                {
                    if (IsSigned)
                    {
                        // The PFX path comes either from the variable's value or from the file
                        // connection, and is opened with the stored password. Signing happens
                        // before encryption, so the encrypted message carries the signature inside
                        // it.
                        Certificate signing = Rebex.Security.Certificates.Certificate.LoadPfx(IsPrivateKeyVariable ? mHelper.GetVariable(PrivateKey) : mHelper.GetConnectionFile(PrivateKey), m_password);
                        certChain.Add(signing);
                        sourceMessage.Sign(signing);
                    }

                    if (IsEncrypted)
                    {
                        // A DER-encoded public certificate is enough here, because it only
                        // encrypts to the recipient.
                        Certificate encrypting = Rebex.Security.Certificates.Certificate.LoadDer(IsCertificateVariable ? mHelper.GetVariable(Certificate) : mHelper.GetConnectionFile(Certificate));
                        certChain.Add(encrypting);
                        sourceMessage.Encrypt(encrypting);
                    }

                    if (sourceMessage != null)
                    {
                        messageStream = new MemoryStream();
                        sourceMessage.Save(messageStream);
                        // Rewound so that SendStream or CopyStream reads the message from its
                        // first byte.
                        messageStream.Position = 0;
                    }
                    else
                    {
                        // No parsed message exists here, because the existing message is neither
                        // signed nor encrypted, so the source stream is delivered as it is.
                        messageStream = mHelper.LoadStream(Source, IsSourceVariable);
                    }

                    switch (Delivery)
                    {
                        case DeliveryTypes.Server:
                            // The SMTP connection manager supplies the client. It is connected
                            // here and always closed after the send, even when sending throws.
                            IMailClient mailClient = (IMailClient)mHelper.GetConnectionManager(Target).AcquireConnection(null);
                            mailClient.Connect();
                            try
                            {
                                mailClient.SendStream(messageStream);
                            }
                            finally
                            {
                                mailClient.Close();
                            }
                            break;
                        case DeliveryTypes.File:
                            // File.Create truncates any existing file; whether an existing file
                            // may be replaced was already decided by the OverwriteExisting check
                            // above.
                            using (Stream outputStream = File.Create(outputFile))
                            {
                                Utils.CopyStream(messageStream, outputStream);
                            }
                            break;
                    }
                }
                finally
                {
                    foreach (Certificate cert in certChain)
                    {
                        cert.Dispose();
                    }

                    // The stream is disposed in the same finally block as the certificates,
                    // whichever branch created it.
                    if (messageStream != null)
                        messageStream.Dispose();
                }

                // The existing message file is removed only after it has been delivered.
                if (!IsNewMail && RemoveSource)
                    File.Delete(IsSourceVariable ? mHelper.GetVariable(Source, TypeCode.String, TypeCode.Object).ToString() : mHelper.GetConnectionFile(Source));
            }
            catch (System.ApplicationException)
            {
                // An ApplicationException is treated as already reported by the helper, so only
                // the result is set.
                success = false;
            }
            catch (Exception ex)
            {
                success = false;
                mHelper.FireErrorWithArgs(GeneralError, ex.Message);
            }

            return success;
        }

        private bool HasMailServer()
        {
            return Delivery == DeliveryTypes.Server;
        }

        private bool HasFile()
        {
            return Delivery == DeliveryTypes.File;
        }

        /// <summary>
        /// Resolves a text setting according to its source: DirectInput is expanded by the helper,
        /// FileConnection returns the whole file content, and Variable returns the variable's
        /// value. An empty or null value gives an empty string. It is used for bodies and headers
        /// as well as recipients.
        /// </summary>
        private string FormatRecipient(SourceTypes mmSource, string mmValue)
        {
            string result = string.Empty;

            if (!string.IsNullOrEmpty(mmValue))
                switch (mmSource)
                {
                    case SourceTypes.DirectInput:
                        result = mHelper.GetFormattedParameterValue(mmValue);
                        break;
                    case SourceTypes.FileConnection:
                        result = File.ReadAllText(mHelper.GetConnectionFile(mmValue));
                        break;
                    case SourceTypes.Variable:
                        result = mHelper.GetVariable(mmValue);
                        break;
                }

            return result;
        }

        private string GetRecipientList(SourceTypes sourceType, string sourceValue)
        {
            return FormatRecipient(sourceType, sourceValue).Replace(";", ",");
        }

        /// <summary>
        /// Same output-path resolution and existing-file check as the start of ExecuteMailSend. It
        /// returns false and logs when a file write would be skipped.
        /// </summary>
        private bool ValidateSkipFile()
        {
            bool success = true;

            // verify for overwriting existing file
            if (Delivery == DeliveryTypes.File)
            {
                string outputFile = string.Empty;
                if (IsTargetVariable)
                    outputFile = mHelper.GetVariable(Target, TypeCode.String, TypeCode.Object).ToString();
                else
                    outputFile = mHelper.GetConnectionFile(Target);
                if (!OverwriteExisting && File.Exists(outputFile))
                {
                    mHelper.WriteLog(String.Format(Res.SendMail.LogSkippedFileOverwrite_1P, outputFile));
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Assembles a new Rebex MailMessage from the task settings. The sender, recipients,
        /// headers and bodies are converted from strings, and attachments are added last. Empty Cc,
        /// Bcc or body settings resolve to empty strings through FormatRecipient.
        /// </summary>
        private MailMessage CreateMessage()
        {
            MailMessage message = new MailMessage();

            // set from
            message.From = (MailAddressCollection)From;

            // set subject
            message.Subject = IsSubjectVariable ? mHelper.GetVariable(Subject) : mHelper.GetFormattedParameterValue(Subject);

            // set to
            message.To = (MailAddressCollection)GetRecipientList(ToSource, To);

            // set cc
            message.CC = (MailAddressCollection)GetRecipientList(CcSource, Cc);

            // set bcc
            message.Bcc = (MailAddressCollection)GetRecipientList(BccSource, Bcc);

            // set custom headers
            SetCustomHeaders(message.Headers);

            // set body text
            message.BodyText = FormatRecipient(BodyTextSource, BodyText);

            // set body html
            message.BodyHtml = FormatRecipient(BodyHtmlSource, BodyHtml);

            // Maps each task priority onto the Rebex value. A value outside the three members
            // leaves the message's default priority.
            switch (Priority)
            {
                case PriorityTypes.Low:
                    message.Priority = MailPriority.Low;
                    break;
                case PriorityTypes.Normal:
                    message.Priority = MailPriority.Normal;
                    break;
                case PriorityTypes.High:
                    message.Priority = MailPriority.High;
                    break;
            }

            // add attachments
            if (!string.IsNullOrEmpty(Attachment))
            {
                string attachmentValue = IsAttachmentVariable ? mHelper.GetVariable(Attachment) : Attachment;
                // Uses "|" as the separator when it appears in the value and "," otherwise. For
                // example, "a.txt|b,c.pdf" gives a.txt and b,c.pdf, while "a.txt,b.pdf" gives two
                // files. Empty entries are dropped.
                foreach (string file in attachmentValue.Split(new string[] { attachmentValue.Contains("|") ? "|" : "," }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Each attachment is named after its file name without the directory, and its
                    // media type is chosen from the file extension.
                    message.Attachments.Add(new Rebex.Mail.Attachment(file, Path.GetFileName(file), Utils.GetMediaType(Path.GetExtension(file))));
                }
            }

            return message;
        }

        /// <summary>
        /// Reads the header list from its configured source. If it is empty it returns without
        /// changes; otherwise it parses the list into key/value pairs and adds each pair to the
        /// message as a header.
        /// </summary>
        private void SetCustomHeaders(MimeHeaderCollection headers)
        {
            string fileLines = FormatRecipient(HeadersSource, Headers);
            if (string.IsNullOrEmpty(fileLines))
                return;

            IDictionary dictionary = Utils.LoadSimpleKeyValueList(fileLines);
            foreach (DictionaryEntry entry in dictionary)
            {
                headers.Add((string)entry.Key, (string)entry.Value);
            }
        }
    }
}
