/*
 * Implements an SSIS control-flow task that either sends an XMPP message through a Jabber
 * connection manager or waits for an incoming message and stores its text in a package variable.
 * Designer settings are held in plain fields and persisted as attributes of a PackageData element
 * by SaveToXML and LoadFromXML. Validate runs three checks in turn: the connection, the referenced
 * variables, then the parameters. Execute calls ExecuteAction, which dispatches to
 * ExecuteSendMessage or ExecuteReceiveMessage. Both Validate and Execute call th.Init first and
 * th.Release in a finally block. A second class turns a breakpoint position into a comma-separated
 * string and parses it back.
 */
using System;
using System.Xml;
using System.Web;
using System.Threading;
using Microsoft.SqlServer.Dts.Runtime;
using DTS = Microsoft.SqlServer.Dts.Runtime;
using DTW = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using jabber;
using jabber.client;
using jabber.connection;

namespace WelreRio.SqlServer.SSIS
{
    #region "EditorBrowsable Attribute"

    // The task also implements custom XML persistence, breakpoint hosting and suspension; all
    // three are forwarded to th further down.
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]

    #endregion

    #region "Guid"

    [System.Runtime.InteropServices.Guid("CB373A62-273D-4D80-BED6-99D37BB10091")]

    #endregion

    #region "DtsTask Attribute"

    [DtsTask(
        DisplayName = "Jabber Task",
        IconResource = "Jabber.Icon.ico",
        TaskContact = "Jabber Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.com/;",
        TaskType = "DTS100",
        LocalizationType = typeof(JabberTask),
        UITypeName = "WelreRio.SqlServer.SSIS.JabberTaskUI, WelreRio.SSISPlus.UI.2014, " +
                     "Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]

    #endregion

    public class JabberTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        #region "Fields"

        /// <summary>
        /// Kept from InitializeTask so the JabberConnection property can translate between a
        /// connection name and its stored ID.
        /// </summary>
        Connections connections;                                                  // SSIS connections
        TaskHelper th = new TaskHelper(Res.Jabber.Task);
        /// <summary>
        /// Reported through ExecutionValue: Execute resets it to 0 and adds 1 only when the action
        /// succeeds, so a finished run yields 0 or 1.
        /// </summary>
        int executionValue;

        /// <summary>
        /// Filled by ExecuteReceiveMessage and read inside its OnMessage handler, which runs on the
        /// client's callback while the executing thread waits.
        /// </summary>
        string[] messengers;
        /// <summary>
        /// Starts unsignaled; the message handler sets it and the WaitOne in ExecuteReceiveMessage
        /// consumes it. An AutoResetEvent releases one waiter and then resets itself.
        /// </summary>
        AutoResetEvent eventReceive = new AutoResetEvent(false);

        #endregion
        #region "Task Properties"

        public enum ActionTypes
        {
             SendMessage
            ,ReceiveMessage
        }

        /// <summary>
        /// Each value maps one-to-one onto a jabber MessageType in ExecuteSendMessage.
        /// </summary>
        public enum MessageTypes
        {
             Normal
            ,Chat
            ,GroupChat
            ,Headline
            ,Error
        }

        // Fields
        bool stopOnFailure = true;
        ActionTypes action = ActionTypes.SendMessage;
        string jabberConnection = string.Empty;
        MessageTypes type = MessageTypes.Normal;
        bool isMessengerVariable = false;
        string messenger = string.Empty;
        string thread = string.Empty;
        bool isSubjectVariable = false;
        string subject = string.Empty;
        bool isBodyVariable = false;
        string body = string.Empty ;
        bool isHtmlVariable = false;
        string html = string.Empty;
        string result = string.Empty;
        /// <summary>
        /// In seconds; ExecuteReceiveMessage multiplies it by 1000 for WaitOne, so the default of
        /// 3600 waits up to one hour.
        /// </summary>
        int timeout = 3600;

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

        #region "Connection"

        /// <summary>
        /// The getter turns the stored connection ID into a name and the setter turns a name into
        /// an ID, both against the connections collection, so InitializeTask must have stored that
        /// collection first.
        /// </summary>
        public string JabberConnection
        {
            get { return GetConnectionName(connections, jabberConnection); }
            set { jabberConnection = GetConnectionID(connections, value); }
        }

        #endregion

        public MessageTypes Type
        {
            get { return type; }
            set { type = value; }
        }

        public bool IsMessengerVariable
        {
            get { return isMessengerVariable; }
            set { isMessengerVariable = value; }
        }

        /// <summary>
        /// Holds either recipient addresses separated by semicolons or, when IsMessengerVariable is
        /// set, the name of a variable holding them.
        /// </summary>
        public string Messenger
        {
            get { return messenger; }
            set { messenger = value; }
        }

        /// <summary>
        /// Unlike Subject, Body and Html, this value is never resolved from a variable;
        /// ExecuteSendMessage copies it as written.
        /// </summary>
        public string Thread
        {
            get { return thread; }
            set { thread = value; }
        }

        public bool IsSubjectVariable
        {
            get { return isSubjectVariable; }
            set { isSubjectVariable = value; }
        }

        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        public bool IsBodyVariable
        {
            get { return isBodyVariable; }
            set { isBodyVariable = value; }
        }

        public string Body
        {
            get { return body; }
            set { body = value; }
        }
        public bool IsHtmlVariable
        {
            get { return isHtmlVariable; }
            set { isHtmlVariable = value; }
        }

        public string Html
        {
            get { return html; }
            set { html = value; }
        }

        /// <summary>
        /// Name of the variable that ExecuteReceiveMessage writes the received text into.
        /// </summary>
        public string Result
        {
            get { return result; }
            set { result = value; }
        }

        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        #endregion
        #region Initialization/Validation

        ///////////////////////////////////////////////////////////////////////////////
        //
        // Initialization
        //

        public override void InitializeTask(
            Connections connections,
            VariableDispenser variableDispenser,
            IDTSInfoEvents events,
            IDTSLogging log,
            EventInfos eventInfos,
            LogEntryInfos logEntryInfos,
            ObjectReferenceTracker refTracker)
        {
            // Stored before the base call so that the JabberConnection property can resolve names
            // during later loading and validation.
            this.connections = connections;

            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            th.TrackInitialize();

            // Registers the task's custom log entry with the logging infrastructure as a
            // consistently produced entry.
            logEntryInfos.Add(Res.Jabber.Task, Res.Jabber.LogEntryDesc, DTSLogEntryFrequency.Consistent);
        }

        //
        // Validation
        //
        bool validationStateChanged = true;
        /// <summary>
        /// Starts from the base result and downgrades it to Failure when any check fails or throws;
        /// an exception is reported with its message rather than propagated.
        /// </summary>
        public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log)
        {
            DTSExecResult result = base.Validate(connections, variableDispenser, events, log);
            validationStateChanged = true;
            try
            {
                th.Init(connections, variableDispenser, events, log, false);
                // The || chain stops at the first failing check, so ValidateParameters runs only
                // when the connection and variables pass.
                if (!ValidateConnections() || !ValidateVariables() || !ValidateParameters())
                {
                    result = DTSExecResult.Failure;
                }
            }
            catch (Exception ex)
            {
                th.FireErrorWithArgs(-1073548540, new object[] { ex.Message });
                result = DTSExecResult.Failure;
            }
            finally
            {
                // Runs on every exit path, pairing with the th.Init call above.
                th.Release();
            }
            return result;
        }
        #endregion
        #region "Execute"

        public override DTSExecResult Execute(Connections connections,
            VariableDispenser variableDispenser, IDTSComponentEvents events,
            IDTSLogging log, object transaction)
        {
            DTSExecResult result = base.Execute(connections, variableDispenser, events, log, transaction);

            validationStateChanged = true;

            try
            {
                // The final argument is true here and false in Validate; everything below depends
                // on this Init, and the finally block releases it even after the early returns.
                th.Init(connections, variableDispenser, events, log, true);

                executionValue = 0;

                th.WriteLog(string.Format(Res.Jabber.ExecutingAction_1P, Action));

                int k = 1;
                if (ExecuteAction())
                {
                    executionValue = executionValue + 1;
                }
                else
                {
                    // With StopOnFailure set, the task fails at once. Otherwise an error is
                    // raised, but the code falls through and the method still returns Success.
                    if (StopOnFailure)
                    {
                        return DTSExecResult.Failure;
                    }
                    th.FireError(Res.Jabber.ActionExecuteFailed);
                }

                // Update Firing Information.
                if (events != null)
                {
                    // validationStateChanged serves as FireProgress's ref fireAgain flag. Progress
                    // is sent only while it is true, and the listener can clear it.
                    if (validationStateChanged)
                    {
                        validationStateChanged = false;
                        // With k = 1 the percentage is (1 * 100) / 1 = 100, sent with a progress
                        // count range of 0 to 1.
                        events.FireProgress(Res.Jabber.ActionComplete, (k * 100) / 1, 0, 1, null, ref validationStateChanged);
                    }

                    // Cancellation is checked only after the action has already run, so a cancel
                    // still returns Canceled even though the message was sent or received.
                    if (events.FireQueryCancel())
                    {
                        return DTSExecResult.Canceled;
                    }
                }

                result = DTSExecResult.Success;
            }
            catch (ApplicationException)
            {
                // ApplicationException ends in Failure without a further error event, while any
                // other exception is reported with its message.
                result = DTSExecResult.Failure;
            }
            catch (Exception ex)
            {
                th.FireErrorWithArgs(-1073548540, new object[] { ex.Message });
                result = DTSExecResult.Failure;
            }
            finally
            {
                th.Release();
            }
            return result;
        }

        /// <summary>
        /// Before any Execute the field's default of 0 is returned.
        /// </summary>
        public override object ExecutionValue
        {
            get
            {
                return executionValue;
            }
        }

        #endregion
        #region "Persist"

        /// <summary>
        /// Load
        /// </summary>
        /// <param name="rootElement"></param>
        /// <param name="events"></param>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Reads the shared th state from the same PackageData root element that SaveToXML
            // creates.
            th.LoadFromXml(rootElement, "PackageData");

            // StopOnFailure is the only optional attribute. Any other missing attribute comes back
            // as an empty string, which Enum.Parse and Convert.ToBoolean/ToInt32 reject with an
            // exception.
            if (rootElement.HasAttribute("StopOnFailure"))
            {
                StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure"));
            }

            Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("Action"));

            // The stored value goes through the property setter and is therefore run through
            // GetConnectionID against the current connections.
            JabberConnection = rootElement.GetAttribute("JabberConnection");

            Type = (MessageTypes)Enum.Parse(typeof(MessageTypes), rootElement.GetAttribute("Type"));

            IsMessengerVariable = Convert.ToBoolean(rootElement.GetAttribute("IsMessengerVariable"));
            Messenger = rootElement.GetAttribute("Messenger");

            Thread = rootElement.GetAttribute("Thread");

            IsSubjectVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSubjectVariable"));
            Subject = rootElement.GetAttribute("Subject");

            IsBodyVariable = Convert.ToBoolean(rootElement.GetAttribute("IsBodyVariable"));
            Body = rootElement.GetAttribute("Body");

            IsHtmlVariable = Convert.ToBoolean(rootElement.GetAttribute("IsHtmlVariable"));
            Html = rootElement.GetAttribute("Html");

            Result = rootElement.GetAttribute("Result");

            Timeout = Convert.ToInt32(rootElement.GetAttribute("Timeout"));
        }

        /// <summary>
        /// Save
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="events"></param>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // The attributes written here match, name for name, the ones LoadFromXML reads back.
            XmlElement rootElement = th.CreateRootElement(doc, "PackageData");

            rootElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());

            rootElement.SetAttribute("Action", null, Action.ToString());

            // The raw field is written, meaning the connection ID rather than the display name
            // returned by the property getter.
            rootElement.SetAttribute("JabberConnection", null, jabberConnection);

            rootElement.SetAttribute("Type", null, Type.ToString());

            rootElement.SetAttribute("IsMessengerVariable", IsMessengerVariable.ToString());
            rootElement.SetAttribute("Messenger", Messenger);

            rootElement.SetAttribute("Thread", Thread);

            rootElement.SetAttribute("IsSubjectVariable", IsSubjectVariable.ToString());
            rootElement.SetAttribute("Subject", Subject);

            rootElement.SetAttribute("IsBodyVariable", IsBodyVariable.ToString());
            rootElement.SetAttribute("Body", Body);

            rootElement.SetAttribute("IsHtmlVariable", IsHtmlVariable.ToString());
            rootElement.SetAttribute("Html", Html);

            rootElement.SetAttribute("Result", null, Result);

            rootElement.SetAttribute("Timeout", null, Timeout.ToString());
        }

        /// <summary>
        /// AcceptBreakpointManager
        /// </summary>
        /// <param name="manager"></param>
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            // Breakpoint, debug-mode and suspend members all forward to th without extra logic.
            th.BreakpointManager = manager;
        }

        /// <summary>
        /// DebugMode
        /// </summary>
        public bool DebugMode
        {
            get { return th.DebugMode; }
            set { th.DebugMode = value; }
        }

        /// <summary>
        /// ResumeExecution
        /// </summary>
        public void ResumeExecution()
        {
            th.ResumeExecution();
        }

        public void SuspendExecution()
        {
            th.SuspendExecution();
        }

        public bool SuspendRequired
        {
            get { return th.SuspendRequired; }
            set { th.SuspendRequired = value; }
        }

        /// <summary>
        /// Task UI Description
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public static string TaskDisplayName
        {
            // Static and hidden from property grids; the DtsTask attribute names this class as its
            // LocalizationType.
            get { return Res.Jabber.Task; }
        }
        [System.ComponentModel.Browsable(false)]
        public static string TaskDescription
        {
            get { return Res.Jabber.TaskDescription; }
        }

        #endregion
        #region "Implementation"

        /// <summary>
        /// Returns false instead of throwing. An ApplicationException fails quietly, and any other
        /// exception, including the TimeoutException from a receive, is raised as an error carrying
        /// its message.
        /// </summary>
        bool ExecuteAction()
        {
            bool result = true;

            try
            {
                switch (Action)
                {
                    case ActionTypes.SendMessage:
                        ExecuteSendMessage();
                        break;
                    case ActionTypes.ReceiveMessage:
                        ExecuteReceiveMessage();
                        break;
                    default:
                        // Reached only if Action holds a value outside the enum, for example one
                        // cast from an integer.
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }

                th.WriteLog(string.Format(Res.Jabber.LogExecutedAction_1P, Action.ToString()));
            }
            catch (ApplicationException)
            {
                result = false;
            }
            catch (Exception ex)
            {
                result = false;
                th.FireErrorWithArgs(-1073548540, new object[] { ex.Message });
            }

            return result;
        }

        void ExecuteSendMessage()
        {
            // For sending, a variable-held recipient list is read without an empty-name check,
            // unlike Subject, Body and Html below.
            string s_messenger = IsMessengerVariable ? th.GetVariable(Messenger) : Messenger;
            // With the variable flag set, an empty name yields an empty subject and a non-empty
            // name is looked up; without the flag, the literal goes through
            // th.GetFormattedParameterValue. Body and Html follow the same rule.
            string s_subject = IsSubjectVariable ? string.IsNullOrEmpty(Subject) ? string.Empty : th.GetVariable(Subject ) : th.GetFormattedParameterValue(Subject);
            string s_body = IsBodyVariable ? string.IsNullOrEmpty(Body) ? string.Empty : th.GetVariable(Body) : th.GetFormattedParameterValue(Body);
            string s_html = IsHtmlVariable ? string.IsNullOrEmpty(Html) ? string.Empty : th.GetVariable(Html) : th.GetFormattedParameterValue(Html);

            IJabberConnection conn =
                (IJabberConnection)th.GetConnectionManager(JabberConnection).AcquireConnection(null);

            // The connection manager's Connect result is cast to JabberClient, and its Document is
            // used to build the outgoing message.
            var client = (JabberClient)conn.Connect();

            try
            {
                jabber.protocol.client.Message m = new jabber.protocol.client.Message(client.Document);
                // Every enum member has a case, so the message type is always set explicitly.
                switch (Type)
                {
                    case MessageTypes.Normal:
                        m.Type = jabber.protocol.client.MessageType.normal;
                        break;
                    case MessageTypes.Chat:
                        m.Type = jabber.protocol.client.MessageType.chat;
                        break;
                    case MessageTypes.GroupChat:
                        m.Type = jabber.protocol.client.MessageType.groupchat;
                        break;
                    case MessageTypes.Headline:
                        m.Type = jabber.protocol.client.MessageType.headline;   
                        break;
                    case MessageTypes.Error:
                        m.Type = jabber.protocol.client.MessageType.error;
                        break;
                }

                // Optional parts are set only when non-empty. An empty subject, body or HTML
                // leaves that element off the message.
                if (!string.IsNullOrEmpty(Thread))
                {
                    m.Thread = Thread;
                }

                if (!string.IsNullOrEmpty(s_subject))
                {
                    m.Subject = s_subject;
                }

                if (!string.IsNullOrEmpty(s_body))
                {
                    m.Body = s_body;
                }

                if (!string.IsNullOrEmpty(s_html))
                {
                    m.Html = s_html;
                }

                // One message object is reused, with To reassigned before each write. Example:
                // "a@x;b@y" writes the same message twice, first to a@x and then to b@y.
                foreach (var to in s_messenger.Split(';'))
                {
                    m.To = to;
                    client.Write(m);
                }
            }
            finally
            {
                // Closes the connection even when building or writing the message throws.
                conn.Close();
            }
        }

        void ExecuteReceiveMessage()
        {
            // For receiving, an empty or unset messenger list is allowed: it leaves messengers
            // empty, which accepts messages from any sender.
            string s_messenger = IsMessengerVariable ? string.IsNullOrEmpty(Messenger) ? string.Empty : th.GetVariable(Messenger) : Messenger;
            // RemoveEmptyEntries drops blank segments, so "a@x;;b@y;" yields two addresses.
            messengers = s_messenger.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            IJabberConnection conn =
                (IJabberConnection)th.GetConnectionManager(JabberConnection).AcquireConnection(null);

            var client = (JabberClient)conn.Connect();

            try
            {
                // Announces the client as available at its configured priority before the message
                // handler is attached.
                client.Presence(jabber.protocol.client.PresenceType.available, null, null, client.Priority);
                // Runs for each incoming message; only a message accepted by the sender filter
                // writes the result and releases the waiting thread.
                client.OnMessage += (sender, msg) =>
                {
                    int i_msg = 0;

                    // The sender's bare address is compared without case. Example: with
                    // ["a@x","b@y"], a message from B@Y/home gives index 1, and one from c@z gives
                    // -1 and is ignored. An empty list leaves i_msg at 0, which accepts any
                    // sender.
                    if (messengers.Length != 0)
                        i_msg = Array.FindIndex(messengers, (jid) => msg.From.Bare.Equals(jid, StringComparison.CurrentCultureIgnoreCase));

                    if (i_msg != -1)
                    {
                        string s_result = msg.Body;
                        // The plain body is preferred, and the HTML part is used only when the
                        // body is empty.
                        if (string.IsNullOrEmpty(s_result))
                        {
                            s_result = msg.Html;
                        }

                        // The Variables collection obtained here is unlocked in the finally block
                        // even if assigning the value throws.
                        Variables vars = th.GetVariable(Result, true);
                        try
                        {
                            vars[Result].Value = s_result;
                        }
                        finally
                        {
                            vars.Unlock();
                        }
                        // Wakes the WaitOne below; further matching messages overwrite the
                        // variable but release no second waiter.
                        eventReceive.Set();
                    }
                };

                // Blocks until a matching message arrives or Timeout seconds pass. A timeout
                // without a matching message is reported as a failed action. Example: Timeout 3600
                // waits up to 3,600,000 ms. A Timeout above int.MaxValue / 1000 overflows the product.
                if (!eventReceive.WaitOne(Timeout * 1000 , false))
                    throw new TimeoutException("No matching message was received before the timeout expired.");
            }
            finally
            {
                // Closes the connection whether a message arrived or the wait timed out.
                conn.Close();
            }
        }

        /// <summary>
        /// Reports failure when th.ValidateConnection rejects the configured connection under the
        /// property name JabberConnection.
        /// </summary>
        bool ValidateConnections()
        {
            bool isValid = true;

            // Validate Jabber connection.
            if (isValid && !th.ValidateConnection(JabberConnection, "JabberConnection"))
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Each flagged field must name a variable whose value is non-empty. The checks stop at the
        /// first failure, and none of them raises its own error.
        /// </summary>
        bool ValidateVariables()
        {
            bool isValid = true;

            if (IsMessengerVariable)
            {
                isValid = !string.IsNullOrEmpty(th.GetVariable(Messenger));
            }

            if (isValid && IsSubjectVariable)
            {
                isValid = !string.IsNullOrEmpty(th.GetVariable(Subject));
            }

            if (isValid && IsBodyVariable)
            {
                isValid = !string.IsNullOrEmpty(th.GetVariable(Body));
            }

            if (isValid && IsHtmlVariable)
            {
                isValid = !string.IsNullOrEmpty(th.GetVariable(Html));
            }

            // Only a receive needs the Result lookup to return a non-null value.
            if (isValid && Action == ActionTypes.ReceiveMessage)
            {
                isValid = th.GetVariable(Result) != null;
            }

            return isValid;
        }

        /// <summary>
        /// Reports at most one error, checked in this order: missing recipient, then missing body
        /// and HTML, then missing result variable; Subject and Thread are always optional.
        /// </summary>
        bool ValidateParameters()
        {
            bool result = false;

            // The recipient is required only for sending, because an empty list on receive means
            // any sender.
            if (Action == ActionTypes.SendMessage && string.IsNullOrEmpty(Messenger))
            {
                th.FireError(Res.Jabber.RecipientInvalid);
            }
            else if (Action == ActionTypes.SendMessage && string.IsNullOrEmpty(Body) && string.IsNullOrEmpty(Html))
            {
                th.FireError(Res.Jabber.BodyOrHtmlInvalid);
            }
            else if (Action == ActionTypes.ReceiveMessage && string.IsNullOrEmpty(Result))
            {
                th.FireError(Res.Jabber.ResultInvalid);
            }
            else
            {
                result = true;
            }

            return result;
        }

        #endregion
    }

    /// <summary>
    /// JavaScriptBreakpoint
    /// This class serialized a breakpoint instance.
    /// </summary>
    public class JavaScriptBreakpoint
    {
        // Fields
        string guid;
        string fileName;
        int lineNumber;
        int colNumber;
        bool enabled;

        public JavaScriptBreakpoint()
        {
        }

        /// <summary>
        /// Expects at least five comma-separated parts in the order Serialize writes them, e.g.
        /// "id,script.js,12,4,True". Fewer parts throw IndexOutOfRangeException, and bad numbers or
        /// booleans throw FormatException.
        /// </summary>
        public JavaScriptBreakpoint(string serialized)
        {
            string[] bp = serialized.Split(',');
            GUID = bp[0];
            FileName = bp[1];
            LineNumber = int.Parse(bp[2]);
            ColumnNumber = int.Parse(bp[3]);
            Enabled = bool.Parse(bp[4]);
        }

        /// <summary>
        /// GUID
        /// </summary>
        public string GUID
        {
            get { return guid; }
            set { guid = value; }
        }

        /// <summary>
        /// FileName
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// LineNumber
        /// </summary>
        public int LineNumber
        {
            set { lineNumber = value; }
            get { return lineNumber; }
        }

        /// <summary>
        /// ColumnNumber
        /// </summary>
        public int ColumnNumber
        {
            set { colNumber = value; }
            get { return colNumber; }
        }

        /// <summary>
        /// Enabled
        /// </summary>
        public bool Enabled
        {
            set { enabled = value; }
            get { return enabled; }
        }

        /// <summary>
        /// Serialize
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // Joins the five fields with commas. For a round trip through the string constructor,
            // GUID and FileName must not contain commas; bool's "True"/"False" text is accepted by
            // bool.Parse.
            return string.Format("{0},{1},{2},{3},{4}", GUID, FileName, LineNumber, ColumnNumber, Enabled);
        }
    }
}
