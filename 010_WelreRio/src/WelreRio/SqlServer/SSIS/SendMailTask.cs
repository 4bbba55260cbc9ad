/*
 * Implements an SSIS task that composes a new mail message or loads an existing one, can sign and
 * encrypt it, and then sends it through a mail connection or writes it to a file. The host calls
 * InitializeTask first, which keeps the Connections collection that the connection-backed
 * properties use to translate their stored values. Validate and Execute each wrap their work
 * between m_helper.Init and m_helper.Release. Execute runs _ExecuteAction once, and that method
 * builds the message through _CreateNewMail, _GetText and _SetupHeaders from the configured
 * sources. Settings are kept as attributes of a SendMailData element through SaveToXML and
 * LoadFromXML.
 */
using System;
using System.Xml;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Runtime;
using Rebex.Mime;
using Rebex.Mime.Headers;
using Rebex.Mail;
using Rebex.Security.Certificates;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Sending e-mail messages with SSIS
    /// </summary>
    [DtsTask(
    DisplayName = "Send Mail Task Plus",
    TaskType = "DTS90",
    UITypeName = "WelreRio.SqlServer.SSIS.SendMailTaskUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
    TaskContact = "Send Mail Task Plus; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.vendor.example/;",
    IconResource = "SendMail.Icon.ico"
    )]
    [Guid("4D351595-3253-4263-A75E-FB6F112163A0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SendMailTask :
        Microsoft.SqlServer.Dts.Runtime.Task,
        Microsoft.SqlServer.Dts.Runtime.IDTSComponentPersist,
        Microsoft.SqlServer.Dts.Runtime.IDTSBreakpointSite,
        Microsoft.SqlServer.Dts.Runtime.IDTSSuspend
    {
        #region Member variables

        //Error code reported when the task fails
        private const int GenericErrorCode = -1073548540;

        //Connections
        private Connections m_connections;

        //IDTSSuspend
        private bool m_bFireAgain = true;

        //Data
        bool m_stopOnFail = true;
        /// <summary>
        /// When true, the message is composed from From, Subject, To and the body fields. When
        /// false, an existing message is read from Source and is only signed, encrypted or passed
        /// through unchanged.
        /// </summary>
        bool m_isNewMail = true;
        string m_from = string.Empty;
        bool m_isSubjectVariable = false;
        string m_subject = string.Empty;
        SourceTypes m_toSource = SourceTypes.DirectInput;
        /// <summary>
        /// The To, Cc, Bcc, Headers, BodyText and BodyHtml fields hold literal text, a variable
        /// name, or, for FileConnection sources, the value returned by GetConnectionID. The
        /// matching *Source field decides which kind is stored, so the source must be set before
        /// its text field.
        /// </summary>
        string m_to = string.Empty;
        SourceTypes m_ccSource = SourceTypes.DirectInput;
        string m_cc = string.Empty;
        SourceTypes m_bccSource = SourceTypes.DirectInput;
        string m_bcc = string.Empty;
        SourceTypes m_headersSource = SourceTypes.DirectInput;
        string m_headers = string.Empty;
        SourceTypes m_bodyTextSource = SourceTypes.DirectInput;
        string m_bodyText = string.Empty;
        SourceTypes m_bodyHtmlSource = SourceTypes.DirectInput;
        string m_bodyHtml = string.Empty;
        PriorityTypes m_priority = PriorityTypes.Normal;
        bool m_isAttachmentVariable = false;
        string m_attachment = string.Empty;
        bool m_isSourceVariable = false;
        string m_source = string.Empty;
        bool m_removeSource = false;
        bool m_isSigned = false;
        bool m_isPrivateKeyVariable = false;
        string m_privateKey = string.Empty;
        /// <summary>
        /// Password for the PFX file loaded when signing; it is persisted through
        /// Utils.SavePassword rather than as a plain attribute.
        /// </summary>
        internal string m_password = string.Empty;
        bool m_isEncrypted = false;
        bool m_isCertificateVariable = false;
        string m_certificate = string.Empty;
        /// <summary>
        /// Server sends the message through the Target connection; File writes the serialized
        /// message to the path that Target resolves to.
        /// </summary>
        DeliveryTypes m_delivery = DeliveryTypes.Server;
        bool m_isTargetVariable = false;
        string m_target = string.Empty;
        /// <summary>
        /// Consulted only for File delivery. When false and the target file already exists, the run
        /// is logged as skipped and still counts as a success.
        /// </summary>
        bool m_overwriteExisting = true;

        //Helpers
        TaskHelper m_helper;

        //Data for debugging and status
        int m_numSuccessOperations;

        #endregion

        #region Constructors

        public SendMailTask()
        {
            // The helper is shared by validation, execution and the debugging members, and is
            // created with the task's resource name.
            m_helper = new TaskHelper(Res.SendMail.Task);
        }

        #endregion

        #region IDTSTask Members

        public override void InitializeTask(
            Connections connections,
            VariableDispenser varDispenser,
            IDTSInfoEvents events,
            IDTSLogging log,
            EventInfos eventInfos,
            LogEntryInfos logEntryInfos,
            ObjectReferenceTracker refTracker
        )
        {
            // Kept for the connection-backed property getters and setters, which pass it to
            // GetConnectionName and GetConnectionID; it stays null until this method runs.
            m_connections = connections;

            base.InitializeTask(
                connections,
                varDispenser,
                events,
                log,
                eventInfos,
                logEntryInfos,
                refTracker
            );

            // Registers a custom log entry under the task's resource name with Occasional
            // frequency, alongside the entries added by the base call.
            logEntryInfos.Add
            (
                Res.SendMail.Task,
                Res.SendMail.LogEntryDesc,
                DTSLogEntryFrequency.Occasional
            );
        }

        public override DTSExecResult Validate(
            Connections connections,
            VariableDispenser varDispenser,
            IDTSComponentEvents events,
            IDTSLogging log)
        {
            // The base result survives only if none of the checks below fail or throw.
            DTSExecResult execResult = base.Validate(connections, varDispenser, events, log);

            // Reset on every call so progress reporting starts enabled.
            m_bFireAgain = true;

            try
            {
                m_helper.Init(connections, varDispenser, events, log);

                // The || operator short-circuits, so once one group fails the later groups are not
                // checked and errors surface one group at a time.
                if (
                    !_ValidateMisc() ||
                    !_ValidateConnections() ||
                    !_ValidateVariables()
                )
                {
                    execResult = DTSExecResult.Failure;
                }

            }
            catch (Exception ex)
            {
                m_helper.FireErrorWithArgs(GenericErrorCode, ex.Message);
                execResult = DTSExecResult.Failure;
            }

            finally
            {
                // Runs on every path, including exceptions, so the state set up by Init does not
                // carry over into the next Validate or Execute.
                m_helper.Release();
            }

            return execResult;
        }

        public override DTSExecResult Execute(
            Connections connections,
            VariableDispenser varDispenser,
            IDTSComponentEvents events,
            IDTSLogging log,
            object transaction
        )
        {
            // The base result is overwritten by every outcome below, either Success, Failure or
            // Canceled.
            DTSExecResult execResult = base.Execute(connections, varDispenser, events, log, transaction);

            m_bFireAgain = true;

            try
            {
                m_helper.Init(connections, varDispenser, events, log);

                // Reset per run so ExecutionValue reports 0 or 1 for this run alone.
                m_numSuccessOperations = 0;

                //execute mail action
                m_helper.WriteLog(Res.SendMail.ExecutingAction);

                // There is exactly one action per run, so the percentage passed to FireProgress is
                // 1*100/1 = 100.
                int numActions = 1;

                if (_ExecuteAction())
                    ++m_numSuccessOperations;
                else
                {
                    // With StopOnFailure the run returns Failure at once, and the finally block
                    // still releases the helper. Otherwise ActionExecuteFailed is fired and the
                    // run continues to progress reporting and ends as Success.
                    if (StopOnFailure)
                        return DTSExecResult.Failure;
                    else
                        m_helper.FireError(Res.SendMail.ActionExecuteFailed);
                }

                //progress
                if (events != null)
                {
                    // FireProgress takes m_bFireAgain by reference. It is cleared before the call,
                    // and the host can leave it false to suppress further progress events in this
                    // run.
                    if (m_bFireAgain)
                    {
                        m_bFireAgain = false;
                        events.FireProgress(
                            Res.SendMail.ActionComplete,
                            numActions * 100 / numActions,
                            0,
                            numActions,
                            null,
                            ref m_bFireAgain
                        );
                    }

                    // Cancellation is checked only after the action, so returning Canceled does
                    // not undo a message that was already sent or written.
                    if (events.FireQueryCancel())
                        return DTSExecResult.Canceled;
                }



                execResult = DTSExecResult.Success;
            }

            catch (ApplicationException)
            {
                // An ApplicationException ends the run as Failure without another error event. Any
                // other exception has its message reported under GenericErrorCode.
                execResult = DTSExecResult.Failure;
            }

            catch (Exception ex)
            {
                m_helper.FireErrorWithArgs(GenericErrorCode, ex.Message);
                execResult = DTSExecResult.Failure;
            }

            finally
            {
                m_helper.Release();
            }

            return execResult;
        }

        public override object ExecutionValue
        {
            // The last Execute sets this to 1 after a delivered or skipped message and to 0 after
            // a failed one.
            get { return m_numSuccessOperations; }
        }

        public void LoadFromXML
        (
            XmlElement rootElement,
            IDTSInfoEvents events
        )
        {
            // An element with any other name throws before any property is changed.
            if (rootElement == null)
                throw new ArgumentException(Res.Common.DTS_E_TASK_INITIALIZATION_WITH_NULL_XML_ELEMENT);

            // Check if we are reading the right data node 
            if (rootElement.Name != "SendMailData")
            {
                throw new Exception(Res.SendMail.InvalidDataNode);
            }

            // StopOnFailure is optional and keeps its current value when absent. The other boolean
            // and enum attributes are required: GetAttribute returns an empty string for a missing
            // attribute, which Convert.ToBoolean rejects with a FormatException and Enum.Parse
            // with an ArgumentException.
            if (rootElement.HasAttribute("StopOnFailure", string.Empty))
                StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));

            IsNewMail = Convert.ToBoolean(rootElement.GetAttribute("IsNewMail", string.Empty));
            From = rootElement.GetAttribute("From", string.Empty);
            IsSubjectVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSubjectVariable", string.Empty));
            Subject = rootElement.GetAttribute("Subject", string.Empty);
            // Each *Source value is assigned before its text attribute, because the To, Cc, Bcc,
            // Headers, BodyText and BodyHtml setters read it to decide whether to pass the text
            // through GetConnectionID.
            ToSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("ToSource", string.Empty));
            To = rootElement.GetAttribute("To", string.Empty);
            CcSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("CcSource", string.Empty));
            Cc = rootElement.GetAttribute("Cc", string.Empty);
            BccSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("BccSource", string.Empty));
            Bcc = rootElement.GetAttribute("Bcc", string.Empty);

            // Headers are optional as a pair; when HeadersSource is absent, both HeadersSource and
            // Headers keep their current values.
            if (rootElement.HasAttribute("HeadersSource", string.Empty))
            {
                HeadersSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("HeadersSource", string.Empty));
                Headers = rootElement.GetAttribute("Headers", string.Empty);
            }

            BodyTextSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("BodyTextSource", string.Empty));
            BodyText = rootElement.GetAttribute("BodyText", string.Empty);
            BodyHtmlSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("BodyHtmlSource", string.Empty));
            BodyHtml = rootElement.GetAttribute("BodyHtml", string.Empty);
            Priority = (PriorityTypes)Enum.Parse(typeof(PriorityTypes), rootElement.GetAttribute("Priority", string.Empty));
            IsAttachmentVariable = Convert.ToBoolean(rootElement.GetAttribute("IsAttachmentVariable", string.Empty));
            Attachment = rootElement.GetAttribute("Attachment", string.Empty);
            // Source, PrivateKey, Certificate and Target depend in the same way on their
            // Is*Variable flag, which is always assigned on the line just before them.
            IsSourceVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSourceVariable", string.Empty));
            Source = rootElement.GetAttribute("Source", string.Empty);
            RemoveSource = Convert.ToBoolean(rootElement.GetAttribute("RemoveSource", string.Empty));
            IsSigned = Convert.ToBoolean(rootElement.GetAttribute("IsSigned", string.Empty));
            IsPrivateKeyVariable = Convert.ToBoolean(rootElement.GetAttribute("IsPrivateKeyVariable", string.Empty));
            PrivateKey = rootElement.GetAttribute("PrivateKey", string.Empty);
            // This attribute name must match the one SaveToXML passes to Utils.SavePassword.
            Password = Utils.LoadPassword(rootElement, "PassWord");
            IsEncrypted = Convert.ToBoolean(rootElement.GetAttribute("IsEncrypted", string.Empty));
            IsCertificateVariable = Convert.ToBoolean(rootElement.GetAttribute("IsCertificateVariable", string.Empty));
            Certificate = rootElement.GetAttribute("Certificate", string.Empty);
            Delivery = (DeliveryTypes)Enum.Parse(typeof(DeliveryTypes), rootElement.GetAttribute("Delivery", string.Empty));
            IsTargetVariable = Convert.ToBoolean(rootElement.GetAttribute("IsTargetVariable", string.Empty));
            Target = rootElement.GetAttribute("Target", string.Empty);
            OverwriteExisting = Convert.ToBoolean(rootElement.GetAttribute("OverwriteExisting", string.Empty));
        }

        public void SaveToXML
        (
            XmlDocument doc,
            IDTSInfoEvents events
        )
        {
            if (doc == null)
                throw new ArgumentException(Res.Common.DTS_E_TASK_SAVE_TO_NULL_XML_ELEMENT);

            // Create the XML element that will contain the task properties
            XmlElement rootElement = doc.CreateElement(null, "SendMailData", null);

            // The element is appended directly to the document, so the document passed in must not
            // already have a root element; XmlDocument rejects a second one.
            doc.AppendChild(rootElement);

            //Save StopOnFailure
            rootElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
            rootElement.SetAttribute("IsNewMail", null, IsNewMail.ToString());
            rootElement.SetAttribute("From", null, From);
            rootElement.SetAttribute("IsSubjectVariable", null, IsSubjectVariable.ToString());
            rootElement.SetAttribute("Subject", null, Subject);
            rootElement.SetAttribute("ToSource", null, ToSource.ToString());
            // Connection-backed values are written from the backing fields rather than the
            // properties, so the stored value is saved instead of what the getters return. From,
            // Subject and Attachment have no such translation and are saved through their
            // properties.
            rootElement.SetAttribute("To", null, m_to);
            rootElement.SetAttribute("CcSource", null, CcSource.ToString());
            rootElement.SetAttribute("Cc", null, m_cc);
            rootElement.SetAttribute("BccSource", null, BccSource.ToString());
            rootElement.SetAttribute("Bcc", null, m_bcc);
            rootElement.SetAttribute("HeadersSource", null, HeadersSource.ToString());
            rootElement.SetAttribute("Headers", null, m_headers);
            rootElement.SetAttribute("BodyTextSource", null, BodyTextSource.ToString());
            rootElement.SetAttribute("BodyText", null, m_bodyText);
            rootElement.SetAttribute("BodyHtmlSource", null, BodyHtmlSource.ToString());
            rootElement.SetAttribute("BodyHtml", null, m_bodyHtml);
            rootElement.SetAttribute("Priority", null, Priority.ToString());
            rootElement.SetAttribute("IsAttachmentVariable", null, IsAttachmentVariable.ToString());
            rootElement.SetAttribute("Attachment", null, Attachment);
            rootElement.SetAttribute("IsSourceVariable", null, IsSourceVariable.ToString());
            rootElement.SetAttribute("Source", null, m_source);
            rootElement.SetAttribute("RemoveSource", null, RemoveSource.ToString());
            rootElement.SetAttribute("IsSigned", null, IsSigned.ToString());
            rootElement.SetAttribute("IsPrivateKeyVariable", null, IsPrivateKeyVariable.ToString());
            rootElement.SetAttribute("PrivateKey", null, m_privateKey);
            // Paired with Utils.LoadPassword in LoadFromXML under the same attribute name.
            Utils.SavePassword(rootElement, "PassWord", m_password);
            rootElement.SetAttribute("IsEncrypted", null, IsEncrypted.ToString());
            rootElement.SetAttribute("IsCertificateVariable", null, IsCertificateVariable.ToString());
            rootElement.SetAttribute("Certificate", null, m_certificate);
            rootElement.SetAttribute("Delivery", null, Delivery.ToString());
            rootElement.SetAttribute("IsTargetVariable", null, IsTargetVariable.ToString());
            rootElement.SetAttribute("Target", null, m_target);
            rootElement.SetAttribute("OverwriteExisting", null, OverwriteExisting.ToString());
        }

        #endregion

        #region IDTSBreakpointSite Members

        /// <summary>
        /// The breakpoint, debug-mode and suspend members all forward to m_helper, which holds all
        /// debugging state for the task.
        /// </summary>
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            m_helper.BreakpointManager = manager;
        }
        #endregion
        #region IDTSSuspend Members
        public bool DebugMode
        {
            set
            {
                m_helper.DebugMode = value;
            }
            get
            {
                return m_helper.DebugMode;
            }
        }
        public void ResumeExecution()
        {
            m_helper.ResumeExecution();
        }
        public void SuspendExecution()
        {
            m_helper.SuspendExecution();
        }
        public bool SuspendRequired
        {
            set
            {
                m_helper.SuspendRequired = value;
            }
            get
            {
                return m_helper.SuspendRequired;
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Only one rule can fail per call: the password check runs only when the From check
        /// passes.
        /// </summary>
        private bool _ValidateMisc()
        {
            bool validationSucceeded = true;

            if (IsNewMail && string.IsNullOrEmpty(From)) // FROM is mandatory for a new email
            {
                validationSucceeded = false;
                m_helper.FireError(Res.SendMail.FromInvalid);
            }

            else if (IsSigned && string.IsNullOrEmpty(m_password)) // PrivateKey password is mandatory for signing
            {
                validationSucceeded = false;
                m_helper.FireError(Res.SendMail.PasswordInvalid);
            }

            return validationSucceeded;
        }

        private bool _ValidateConnections()
        {
            bool validationSucceeded = true;

            // A Source connection is checked only when an existing message is read through a
            // connection rather than a variable, and FILE and FLATFILE are passed as the accepted
            // types.
            if (!IsNewMail && !IsSourceVariable)
            {
                validationSucceeded = m_helper.ValidateConnection(Source, new string[] { "FILE", "FLATFILE" });
            }

            if (validationSucceeded && IsSigned && !IsPrivateKeyVariable)
            {
                validationSucceeded = m_helper.ValidateFileUsageType(PrivateKey, DTSFileConnectionUsageType.FileExists);
            }

            if (validationSucceeded && IsEncrypted && !IsCertificateVariable)
            {
                validationSucceeded = m_helper.ValidateFileUsageType(Certificate, DTSFileConnectionUsageType.FileExists);
            }

            // Server delivery checks Target as a connection of type SMTP+ or EXCHANGE. File
            // delivery instead checks it as a file connection usable with CreateFile unless it
            // names a variable. Delivery has two values, so at most one of these branches applies.
            if (validationSucceeded && _NeedsConnection())
            {
                validationSucceeded = m_helper.ValidateConnection(Target, new string[] { "SMTP+", "EXCHANGE" });
            }

            if (validationSucceeded && _NeedsTarget() && !IsTargetVariable)
            {
                validationSucceeded = m_helper.ValidateFileUsageType(Target, DTSFileConnectionUsageType.CreateFile);
            }

            return validationSucceeded;
        }

        private bool _ValidateVariables()
        {
            bool validationSucceeded = true;

            if (!IsNewMail && IsSourceVariable)
            {
                // The variable may hold a string or an object and is converted with ToString; an
                // empty result fires SourceInvalid.
                string fileName = m_helper.GetVariable(Source, TypeCode.String, TypeCode.Object).ToString();

                validationSucceeded = !string.IsNullOrEmpty(fileName);

                if (!validationSucceeded)
                    m_helper.FireError(Res.SendMail.SourceInvalid);
            }

            // The private key and certificate variables only need to be non-empty here. The files
            // themselves are loaded only during execution.
            if (validationSucceeded && IsSigned && IsPrivateKeyVariable)
            {
                validationSucceeded = !string.IsNullOrEmpty(m_helper.GetVariable(PrivateKey));
            }

            if (validationSucceeded && IsEncrypted && IsCertificateVariable)
            {
                validationSucceeded = !string.IsNullOrEmpty(m_helper.GetVariable(Certificate));
            }

            if (validationSucceeded && _NeedsTarget() && IsTargetVariable)
            {
                string fileName = m_helper.GetVariable(Target, TypeCode.String, TypeCode.Object).ToString();

                validationSucceeded = !string.IsNullOrEmpty(fileName);

                if (!validationSucceeded)
                    m_helper.FireError(Res.SendMail.TargetInvalid);
            }

            return validationSucceeded;
        }


        private bool _ExecuteAction()
        {
            bool executeSucceeded = true;

            try
            {
                // Resolved once here and reused by the File branch of the delivery switch.
                string targetFile = string.Empty;

                // check if target exists and should be overwritten
                if (Delivery == DeliveryTypes.File)
                {
                    targetFile = IsTargetVariable ? m_helper.GetVariable(Target, TypeCode.String, TypeCode.Object).ToString()
                    : m_helper.GetConnectionFile(Target);

                    // Skipping returns true before any message is built, so the skip counts as a
                    // success and RemoveSource is not applied.
                    if (!OverwriteExisting && File.Exists(targetFile))
                    {
                        m_helper.WriteLog(string.Format(Res.SendMail.LogSkippedFileOverwrite_1P, targetFile));
                        return true;
                    }
                }

                MailMessage message = null;
                // There are three cases. A new message is composed; an existing message that will
                // be signed or encrypted is parsed; otherwise message stays null and the source is
                // delivered unchanged.
                if (IsNewMail)
                {
                    message = _CreateNewMail();
                }
                else if (IsSigned || IsEncrypted)
                {
                    message = new MailMessage();
                    using (Stream existingMessage = m_helper.LoadStream(Source, IsSourceVariable))
                        message.Load(existingMessage);
                }

                // Collects every loaded certificate so the finally block can dispose them whether
                // or not delivery succeeds.
                CertificateChain certificateChain = new CertificateChain();
                Stream outputStream = null;
                try
                {
                    if (IsSigned)
                    {
                        string privateKeyPath = IsPrivateKeyVariable ? m_helper.GetVariable(PrivateKey)
                            : m_helper.GetConnectionFile(PrivateKey);

                        // LoadPfx needs m_password, which _ValidateMisc requires to be non-empty
                        // whenever signing is on.
                        Certificate privateKey = Rebex.Security.Certificates.Certificate.LoadPfx(privateKeyPath, m_password);

                        certificateChain.Add(privateKey);
                        // Signing happens before encryption, so when both are enabled it is the
                        // signed message that gets encrypted.
                        message.Sign(privateKey);
                    }

                    if (IsEncrypted)
                    {
                        string certificatePath = IsCertificateVariable ? m_helper.GetVariable(Certificate)
                            : m_helper.GetConnectionFile(Certificate);

                        Certificate certificate = Rebex.Security.Certificates.Certificate.LoadDer(certificatePath);

                        certificateChain.Add(certificate);
                        message.Encrypt(certificate);
                    }

                    // Create a memory stream to write to if we are using the built-in method
                    if (message != null)
                    {
                        // Without a parsed message, the source stream from LoadStream is delivered
                        // as is, so an existing message that is neither signed nor encrypted
                        // passes through byte for byte.
                        outputStream = new MemoryStream();
                        message.Save(outputStream);
                        // The rewind is required: after Save the position is at the end of the
                        // stream, so sending or copying would otherwise read nothing.
                        outputStream.Position = 0L;
                    }
                    else
                        outputStream = m_helper.LoadStream(Source, IsSourceVariable);

                    switch (Delivery)
                    {
                        case DeliveryTypes.Server:
                            ConnectionManager connectionManager = m_helper.GetConnectionManager(Target);
                            // The object returned by AcquireConnection is cast to IMailClient. The
                            // client is disposed even if SendStream throws.
                            IMailClient client = (IMailClient)connectionManager.AcquireConnection(null);
                            client.Connect();
                            try
                            {
                                client.SendStream(outputStream);
                            }
                            finally
                            {
                                client.Dispose();
                            }
                            break;

                        case DeliveryTypes.File:
                            // File.Create replaces an existing file; only the OverwriteExisting
                            // check near the top of this method prevents that.
                            using (Stream file = File.Create(targetFile))
                                Utils.CopyStream(outputStream, file);
                            break;
                    }
                }
                finally
                {
                    // Disposes both kinds of resource on every path, including a failed send.
                    foreach (Certificate cert in certificateChain)
                        cert.Dispose();

                    if (outputStream != null)
                        outputStream.Dispose();
                }

                // The existing message file is removed only after it has been delivered.
                if (!IsNewMail && RemoveSource)
                {
                    // Deletion is reached only when delivery completed without throwing, since any
                    // exception jumps past this block to the catch handlers.
                    string sourceFile = IsSourceVariable ? m_helper.GetVariable(Source, TypeCode.String, TypeCode.Object).ToString()
                        : m_helper.GetConnectionFile(Source);
                    File.Delete(sourceFile);
                }
            }
            catch (ApplicationException)
            {
                // An ApplicationException yields false without a new error event; any other
                // exception also reports its message.
                executeSucceeded = false;
            }
            catch (Exception ex)
            {
                executeSucceeded = false;
                m_helper.FireErrorWithArgs(GenericErrorCode, ex.Message);
            }

            return executeSucceeded;
        }

        private bool _NeedsConnection()
        {
            // True exactly when _NeedsTarget is false, because DeliveryTypes has two members.
            return Delivery == DeliveryTypes.Server;
        }

        private bool _NeedsTarget()
        {
            return Delivery == DeliveryTypes.File;
        }

        /// <summary>
        /// Returns an empty string when textRef is empty, whatever the source, so an empty
        /// reference never opens a file or reads a variable. FileConnection reads the whole file
        /// the connection points to, and Variable reads the variable as a string.
        /// </summary>
        private string _GetText(SourceTypes st, string textRef)
        {
            string text = string.Empty;
            if (!string.IsNullOrEmpty(textRef))
            {
                switch (st)
                {
                    case SourceTypes.DirectInput:
                        text = textRef;
                        break;
                    case SourceTypes.FileConnection:
                        text = File.ReadAllText(m_helper.GetConnectionFile(textRef));
                        break;
                    case SourceTypes.Variable:
                        text = m_helper.GetVariable(textRef);
                        break;
                }
            }
            return text;
        }

        private string _GetMailText(SourceTypes st, string textRef)
        {
            string text = _GetText(st, textRef);

            // Replace line breaks we convert to ";" for Rebex email component
            return text.Replace("\r\n", ";").Replace("\n", ";");
        }

        private bool _CanOverwriteTarget()
        {
            bool retVal = true;
            if (Delivery == DeliveryTypes.File)
            {
                string targetFile = IsTargetVariable ? m_helper.GetVariable(Target, TypeCode.String, TypeCode.Object).ToString()
                    : m_helper.GetConnectionFile(Target);

                if (!OverwriteExisting && File.Exists(targetFile))
                {
                    m_helper.WriteLog(string.Format(Res.SendMail.LogSkippedFileOverwrite_1P, targetFile));
                    retVal = false;
                }
            }

            return retVal;
        }

        private MailMessage _CreateNewMail()
        {
            MailMessage message = new MailMessage();

            // From is cast directly from the property and is never resolved from a variable or
            // file, unlike To, Cc and Bcc.
            message.From = (MailAddressCollection)From;
            // The subject is either literal text or the value of the named variable.
            message.Subject = IsSubjectVariable ? m_helper.GetVariable(Subject) : Subject;
            message.To = (MailAddressCollection)_GetMailText(ToSource, To);
            message.CC = (MailAddressCollection)_GetMailText(CcSource, Cc);
            message.Bcc = (MailAddressCollection)_GetMailText(BccSource, Bcc);

            // Custom headers are added before the body, priority and attachments are set.
            _SetupHeaders(message.Headers);

            message.BodyText = _GetText(BodyTextSource, BodyText);
            message.BodyHtml = _GetText(BodyHtmlSource, BodyHtml);

            // Each PriorityTypes member maps to the MailPriority of the same name; any other value
            // leaves the message's default priority.
            switch (Priority)
            {
                case PriorityTypes.Low:
                    message.Priority = MailPriority.Low; break;
                case PriorityTypes.Normal:
                    message.Priority = MailPriority.Normal; break;
                case PriorityTypes.High:
                    message.Priority = MailPriority.High; break;
            }
            if (!string.IsNullOrEmpty(Attachment))
            {
                string attachm = IsAttachmentVariable ? m_helper.GetVariable(Attachment) : Attachment;
                // The separator is "|" if it appears anywhere and ";" otherwise, and empty pieces
                // are dropped. For example, "a.pdf|b;c.txt" gives "a.pdf" and "b;c.txt", while
                // "a.pdf;;b.txt;" gives two files.
                string[] attches = attachm.Split(new string[] { attachm.Contains("|") ? "|" : ";" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string attach in attches)
                    message.Attachments.Add(new Attachment(attach, Path.GetFileName(attach), Utils.GetMediaType(Path.GetExtension(attach))));
            }

            return message;
        }

        private void _SetupHeaders(MimeHeaderCollection headers)
        {
            string rawHeaders = _GetText(HeadersSource, Headers);
            // When no headers are configured, the collection is left untouched.
            if (string.IsNullOrEmpty(rawHeaders))
                return;

            // The pairs come back in a Hashtable, whose enumeration order is not defined, so
            // headers may be added in a different order than they were written.
            Hashtable hashTable = Utils.LoadSimpleKeyValueList(rawHeaders);
            foreach (DictionaryEntry de in hashTable)
            {
                headers.Add((string)de.Key, (string)de.Value);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get and Set the properties
        /// </summary>
        public bool StopOnFailure
        {
            get { return m_stopOnFail; }
            set { m_stopOnFail = value; }
        }

        public bool IsNewMail
        {
            get { return m_isNewMail; }
            set { m_isNewMail = value; }
        }

        public string From
        {
            get { return m_from; }
            set { m_from = value; }
        }

        public bool IsSubjectVariable
        {
            get { return m_isSubjectVariable; }
            set { m_isSubjectVariable = value; }
        }

        public string Subject
        {
            get { return m_subject; }
            set { m_subject = value; }
        }

        public SourceTypes ToSource
        {
            get { return m_toSource; }
            set { m_toSource = value; }
        }

        public string To
        {
            get
            {
                // Getters return GetConnectionName of the stored value and setters store
                // GetConnectionID of the given value. The branch depends on ToSource at the moment
                // of each call, so changing ToSource after To leaves m_to read under the new
                // source type. Cc, Bcc, Headers, BodyText and BodyHtml follow the same pattern.
                return ToSource == SourceTypes.FileConnection ?
                    GetConnectionName(m_connections, m_to) : m_to;
            }
            set
            {
                m_to = ToSource == SourceTypes.FileConnection ?
                GetConnectionID(m_connections, value) : value;
            }
        }

        public SourceTypes CcSource
        {
            get { return m_ccSource; }
            set { m_ccSource = value; }
        }

        public string Cc
        {
            get
            {
                return CcSource == SourceTypes.FileConnection ?
                    GetConnectionName(m_connections, m_cc) : m_cc;
            }
            set
            {
                m_cc = CcSource == SourceTypes.FileConnection ?
                GetConnectionID(m_connections, value) : value;
            }
        }

        public SourceTypes BccSource
        {
            get { return m_bccSource; }
            set { m_bccSource = value; }
        }

        public string Bcc
        {
            get
            {
                return BccSource == SourceTypes.FileConnection ?
                    GetConnectionName(m_connections, m_bcc) : m_bcc;
            }
            set
            {
                m_bcc = BccSource == SourceTypes.FileConnection ?
                GetConnectionID(m_connections, value) : value;
            }
        }

        public SourceTypes HeadersSource
        {
            get { return m_headersSource; }
            set { m_headersSource = value; }
        }

        public string Headers
        {
            get
            {
                return HeadersSource == SourceTypes.FileConnection ?
                    GetConnectionName(m_connections, m_headers) : m_headers;
            }
            set
            {
                m_headers = HeadersSource == SourceTypes.FileConnection ?
                GetConnectionID(m_connections, value) : value;
            }
        }

        public SourceTypes BodyTextSource
        {
            get { return m_bodyTextSource; }
            set { m_bodyTextSource = value; }
        }

        public string BodyText
        {
            get
            {
                return BodyTextSource == SourceTypes.FileConnection ?
                    GetConnectionName(m_connections, m_bodyText) : m_bodyText;
            }
            set
            {
                m_bodyText = BodyTextSource == SourceTypes.FileConnection ?
                GetConnectionID(m_connections, value) : value;
            }
        }

        public SourceTypes BodyHtmlSource
        {
            get { return m_bodyHtmlSource; }
            set { m_bodyHtmlSource = value; }
        }

        public string BodyHtml
        {
            get
            {
                return BodyHtmlSource == SourceTypes.FileConnection ?
                    GetConnectionName(m_connections, m_bodyHtml) : m_bodyHtml;
            }
            set
            {
                m_bodyHtml = BodyHtmlSource == SourceTypes.FileConnection ?
                GetConnectionID(m_connections, value) : value;
            }
        }

        public PriorityTypes Priority
        {
            get { return m_priority; }
            set { m_priority = value; }
        }

        public bool IsAttachmentVariable
        {
            get { return m_isAttachmentVariable; }
            set { m_isAttachmentVariable = value; }
        }

        public string Attachment
        {
            get { return m_attachment; }
            set { m_attachment = value; }
        }

        public bool IsSigned
        {
            get { return m_isSigned; }
            set { m_isSigned = value; }
        }

        public bool IsPrivateKeyVariable
        {
            get { return m_isPrivateKeyVariable; }
            set { m_isPrivateKeyVariable = value; }
        }

        public string PrivateKey
        {
            get
            {
                // Unlike the *Source fields, a single flag decides the branch here: any value that
                // is not a variable name is treated as a connection. Certificate, Source and
                // Target follow the same rule.
                return IsPrivateKeyVariable ? m_privateKey : GetConnectionName(m_connections, m_privateKey);
            }
            set
            {
                m_privateKey = IsPrivateKeyVariable ? value : GetConnectionID(m_connections, value);
            }
        }

        /// <summary>
        /// PasswordPropertyText masks the value in property grids; the getter still returns plain
        /// text.
        /// </summary>
        [PasswordPropertyText(true)]
        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        public bool IsEncrypted
        {
            get { return m_isEncrypted; }
            set { m_isEncrypted = value; }
        }

        public bool IsCertificateVariable
        {
            get { return m_isCertificateVariable; }
            set { m_isCertificateVariable = value; }
        }

        public string Certificate
        {
            get
            {
                return IsCertificateVariable ? m_certificate : GetConnectionName(m_connections, m_certificate);
            }
            set
            {
                m_certificate = IsCertificateVariable ? value : GetConnectionID(m_connections, value);
            }
        }

        public bool IsSourceVariable
        {
            get { return m_isSourceVariable; }
            set { m_isSourceVariable = value; }
        }

        public string Source
        {
            get
            {
                return IsSourceVariable ? m_source : GetConnectionName(m_connections, m_source);
            }
            set
            {
                m_source = IsSourceVariable ? value : GetConnectionID(m_connections, value);
            }
        }

        public bool RemoveSource
        {
            get { return m_removeSource; }
            set { m_removeSource = value; }
        }

        public DeliveryTypes Delivery
        {
            get { return m_delivery; }
            set { m_delivery = value; }
        }

        public bool IsTargetVariable
        {
            get { return m_isTargetVariable; }
            set { m_isTargetVariable = value; }
        }

        public string Target
        {
            get
            {
                return IsTargetVariable ? m_target : GetConnectionName(m_connections, m_target);
            }
            set
            {
                m_target = IsTargetVariable ? value : GetConnectionID(m_connections, value);
            }
        }

        public bool OverwriteExisting
        {
            get { return m_overwriteExisting; }
            set { m_overwriteExisting = value; }
        }

        /// <summary>
        /// These enums are persisted by member name through ToString and Enum.Parse, so renaming a
        /// member breaks loading of saved packages. The same holds for PriorityTypes and
        /// DeliveryTypes.
        /// </summary>
        public enum SourceTypes
        {
            DirectInput,
            FileConnection,
            Variable
        };

        public enum PriorityTypes
        {
            Low,
            Normal,
            High
        }

        public enum DeliveryTypes
        {
            Server,
            File
        }

        #endregion
    }
}
