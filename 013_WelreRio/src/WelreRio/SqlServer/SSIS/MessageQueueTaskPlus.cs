/*
 * Implements an Integration Services control-flow task that sends one message to a queue, receives
 * one message or a batch, or confirms delivery of received messages, through a connection manager
 * whose connection implements the queue IConnection interface. Settings are held in fields behind
 * properties and are saved and loaded as attributes of one XML element. Validate checks the
 * settings. Execute routes through ExecuteAction to one action method, which acquires the
 * connection and closes it in a finally block. Messages and keys move as bytes; headers and
 * message context move as JSON text converted with LitJson.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using LitJson;

namespace WelreRio.SqlServer.SSIS
{
    #region MessageQueueTask class

    [Guid("604E9897-6E02-4629-9480-46AF91AF486D")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsTask(
        DisplayName = @"Message Queue Task Plus",
        IconResource = @"MessageQueue.Icon.ico",
        TaskContact = @"Message Queue Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
        TaskType = "DTS100",
        LocalizationType = typeof(MessageQueueTaskPlus),
        UITypeName = "WelreRio.SqlServer.SSIS.MessageQueueTaskPlusUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    public partial class MessageQueueTaskPlus : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        #region Private Fields

        /// <summary>
        /// Message id passed to FireErrorWithArgs together with the exception text when Validate or
        /// Execute catches an unexpected exception.
        /// </summary>
        private const int GenericErrorWithArgsMessageId = -1073548540;

        /// <summary>
        /// Assigned in InitializeTask; the MessageQueueConnection property reads it to convert
        /// between the stored connection ID and the connection name, so that property needs
        /// InitializeTask to have run first.
        /// </summary>
        private Connections taskConnections;
        /// <summary>
        /// Created in the constructor and shared by every member. Validate and Execute call Init on
        /// it before their work and Release in their finally blocks. It also carries the breakpoint
        /// manager, the debug flag and the suspend state for the debugging interfaces.
        /// </summary>
        private TaskHelper taskHelper;
        /// <summary>
        /// Reset to 0 at the start of each Execute and raised to 1 when ExecuteAction returns true;
        /// exposed to the package as ExecutionValue.
        /// </summary>
        private int executionValue;
        private SourceMessageTypes sourceMessageType;
        private DestinationMessageTypes destinationMessageType;
        private SourceKeyTypes sourceKeyType;
        private DestinationKeyTypes destinationKeyType;
        private SourceHeaderTypes sourceHeaderType;
        private DestinationHeaderTypes destinationHeaderType;
        private SourceMessageContextTypes sourceMessageContextType;
        private DestinationMessageContextTypes destinationMessageContextType;
        private MessageContentTypes messageContentType;
        /// <summary>
        /// Exposed only through BrokerType; SaveToXML does not write it and LoadFromXML does not
        /// read it, so it is not persisted with the task.
        /// </summary>
        private BrokerTypes? brokerType;
        private ConfirmReceivingOfMessageType confirmationMode;
        private bool closeConnection;
        /// <summary>
        /// Set to true at the start of Validate and Execute. Execute clears it before raising
        /// progress, and FireProgress can set it again through its ref argument.
        /// </summary>
        private bool fireAgain = true;
        /// <summary>
        /// Measured in milliseconds, so the default waits 10 seconds. It is passed to Consume and
        /// ConsumeBatch and is also shown in the log line written when no message arrives.
        /// </summary>
        private int receiveTimeout = 10000;
        private bool stopOnFailure = true;
        /// <summary>
        /// Holds the connection manager ID, not its name; the MessageQueueConnection property
        /// converts in both directions.
        /// </summary>
        private string messageQueueConnectionId = string.Empty;
        private ActionTypes action = ActionTypes.Receive;
        private bool overwriteMessageExisting = true;
        private bool overwriteKeyExisting = true;
        private bool overwriteHeaderExisting = true;
        private bool overwriteMessageContextExisting = true;
        private string queueId = string.Empty;
        /// <summary>
        /// Encoding name passed to Encoding.GetEncoding whenever a text message or key is converted
        /// to or from bytes. Header and context conversions use UTF-8 directly instead.
        /// </summary>
        private string messageEncoding = Consts.DefaultMessageEncoding;
        private string sourceMessageFile = string.Empty;
        private string targetMessageFile = string.Empty;
        private string sourceMessageVariable = string.Empty;
        private string targetMessageVariable = string.Empty;
        private string sourceKeyFile = string.Empty;
        private string targetKeyFile = string.Empty;
        private string sourceKeyVariable = string.Empty;
        private string targetKeyVariable = string.Empty;
        private string sourceHeaderFile = string.Empty;
        private string targetHeaderFile = string.Empty;
        private string sourceHeaderVariable = string.Empty;
        private string targetHeaderVariable = string.Empty;
        private string sourceMessageContextFile = string.Empty;
        private string targetMessageContextFile = string.Empty;
        private string sourceMessageContextVariable = string.Empty;
        private string targetMessageContextVariable = string.Empty;
        private string messageIsReceivedVariable = string.Empty;
        /// <summary>
        /// Name/value text split on the '&amp;' separator from Consts; CreateQueueOptions merges it
        /// after the broker-specific parameters.
        /// </summary>
        private string additionalOptions = string.Empty;
        private string brokerSpecificParameters = string.Empty;
        /// <summary>
        /// A value of exactly 1 selects the single-message receive path; any other value, including
        /// 0 or a negative number, selects the batch path in both validation and execution.
        /// </summary>
        private int batchSize = 1;
        private string batchMessagesVariable = string.Empty;

        #endregion

        #region Public Methods

        public MessageQueueTaskPlus()
        {
            // The helper is built here rather than in InitializeTask because the persistence,
            // debugging and validation members all use it. They may be called before
            // InitializeTask runs.
            this.taskHelper = new TaskHelper(Res.MessageQueue.Task);
        }

        #region Implementation of Task

        /// <summary>
        /// Constants shared by validation and CreateQueueOptions, so that the options text is
        /// parsed the same way in both places.
        /// </summary>
        static class Consts
        {
            public const string DefaultMessageEncoding = "UTF-8";
            /// <summary>
            /// Separator for AdditionalOptions. BrokerSpecificParameters is parsed with ';'
            /// instead, in both ValidateSettings and CreateQueueOptions.
            /// </summary>
            public const string AdditionalOptionsNameValueSeparator = "&";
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
            // Stored before anything else so that the MessageQueueConnection property can resolve
            // names once initialization has started.
            this.taskConnections = connections;
            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            // Lets the helper record that initialization took place before validation or execution
            // uses it.
            taskHelper.TrackInitialize();

            // Registers the task's log entry so that entries written through taskHelper.WriteLog
            // can be selected in the package logging settings.
            logEntryInfos.Add(Res.MessageQueue.Task, Res.MessageQueue.LogEntryDesc, DTSLogEntryFrequency.Occasionally);
        }

        public override DTSExecResult Validate(Connections connections, VariableDispenser varDispenser,
                                               IDTSComponentEvents events, IDTSLogging log)
        {
            // The base result is kept unless one of the task's own checks fails or an exception is
            // caught below.
            DTSExecResult dtsExecResult = base.Validate(connections, varDispenser, events, log);
            this.fireAgain = true;

            try
            {
                // Validate passes false as the last argument, where Execute passes true for the
                // same call.
                taskHelper.Init(connections, varDispenser, events, log, false);

                // The && operator short-circuits: if ValidateSettings fails, the connection and
                // the sources or targets are not checked. Only the errors from the first failing
                // group are raised.
                if (!(ValidateSettings() && ValidateMessageQueueConnection() && ValidateSourcesAndTargets()))
                    dtsExecResult = DTSExecResult.Failure;
            }
            catch (Exception ex)
            {
                // Any exception raised while validating, for example from a failed variable
                // lookup, becomes one error event with the exception text and a Failure result.
                taskHelper.FireErrorWithArgs(GenericErrorWithArgsMessageId, new object[1]
                {
                    ex.Message
                });
                dtsExecResult = DTSExecResult.Failure;
            }
            finally
            {
                // Release runs on every path, pairing with the Init call above even when
                // validation throws.
                taskHelper.Release();
            }

            return dtsExecResult;
        }

        /// <summary>
        /// Built once from the BrokerTypes names in upper case: "KAFKA", "RABBITMQ", "AMQP" and
        /// "MQTT". ValidateMessageQueueConnection passes this list to
        /// taskHelper.ValidateConnection.
        /// </summary>
        public static string[] SupportedConnections = GetBrokerTypeEnumsAsStringArray();

        public static string[] GetBrokerTypeEnumsAsStringArray()
        {
            // Array.ConvertAll maps each enum name through ToUpper, keeping the enum's declaration
            // order.
            return Array.ConvertAll<string, string>(Enum.GetNames(typeof(BrokerTypes)), a => a.ToUpper());
        }

        /// <summary>
        /// Returns the CreationName of the named connection manager. If the helper returns no
        /// manager, the null-conditional operator makes the result null.
        /// </summary>
        public string GetConnectionType(string connectionName)
        {
            ConnectionManager connectionManager = taskHelper.GetConnectionManager(connectionName);
            return connectionManager?.CreationName;
        }

        public override DTSExecResult Execute(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
        {
            // The base result is kept only if an early return happens before the assignment to
            // Success below.
            DTSExecResult ret = base.Execute(connections, varDispenser, events, log, transaction);
            this.fireAgain = true;

            try
            {
                // Execute passes true where Validate passes false for the same helper call.
                taskHelper.Init(connections, varDispenser, events, log, true);

                this.executionValue = 0;

                // A single action is run, so the progress percentage is completed*100/1 = 1*100/1
                // = 100.
                int completed = 1;

                // ExecuteAction returns true whenever it returns normally. Failures of the action
                // therefore reach this method as exceptions and are handled by the catch blocks
                // below.
                if (this.ExecuteAction())
                    ++this.executionValue;
                else
                {
                    if (this.StopOnFailure)
                        return DTSExecResult.Failure;
                    taskHelper.FireError(Res.MessageQueue.ActionExecuteFailed);
                }

                // Progress is raised at most once per Execute, because fireAgain is cleared before
                // the call. FireProgress can set it again only through its ref argument.
                if (events != null)
                {
                    if (fireAgain)
                    {
                        fireAgain = false;
                        events.FireProgress(Res.MessageQueue.ActionComplete, completed*100/1, 0, 1, null, ref fireAgain);
                    }
                    // Cancellation is checked after the action has finished, so a cancelled run
                    // still has sent, received or confirmed its message.
                    if (events.FireQueryCancel())
                        return DTSExecResult.Canceled;
                }

                // Success is reported only when neither early return was taken and no exception
                // escaped.
                ret = DTSExecResult.Success;
            }
            catch (ApplicationException)
            {
                ret = DTSExecResult.Failure;
            }
            catch (Exception ex)
            {
                // Other exceptions, such as an unknown encoding name or a JSON parsing error from
                // the header helpers, become one error event carrying the exception message.
                taskHelper.FireErrorWithArgs(GenericErrorWithArgsMessageId, new object[] { ex.Message });
                ret = DTSExecResult.Failure;
            }
            finally
            {
                // Runs for the early Failure and Canceled returns as well, so Init and Release
                // always stay paired.
                taskHelper.Release();
            }

            return ret;
        }

        /// <summary>
        /// Reports 1 after a completed action and 0 otherwise. Other tasks in the package can read
        /// this value after the task has run.
        /// </summary>
        public override object ExecutionValue => this.executionValue;


        #endregion

        #region Implementation of IDTSComponentPersist

        /// <summary>
        /// Every attribute is optional, and a missing attribute leaves the current field value,
        /// which after construction is the field default. Malformed values throw: Enum.Parse throws
        /// ArgumentException and Convert throws FormatException.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Reads the task's root element through the helper using the same resource name that
            // SaveToXML passes to CreateRootElement.
            taskHelper.LoadFromXml(rootElement, Res.MessageQueue.Task);

            // Enum.Parse here is case-sensitive and expects the exact member name that SaveToXML
            // writes with ToString, for example "Receive".
            if (rootElement.HasAttribute(Properties.Action, string.Empty))
                this.Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute(Properties.Action, string.Empty));

            if (rootElement.HasAttribute(Properties.QueueId, string.Empty))
                this.QueueId = rootElement.GetAttribute(Properties.QueueId, string.Empty);

            if (rootElement.HasAttribute(Properties.StopOnFailure, string.Empty))
                this.StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute(Properties.StopOnFailure, string.Empty));


            // The source and destination kind for each part (message, key, header, context) is
            // restored before the matching variable and file names, though the setters do not
            // depend on each other.
            if (rootElement.HasAttribute(Properties.SourceMessageType, string.Empty))
                this.SourceMessageType = (SourceMessageTypes)Enum.Parse(typeof(SourceMessageTypes), rootElement.GetAttribute(Properties.SourceMessageType, string.Empty));

            if (rootElement.HasAttribute(Properties.DestinationMessageType, string.Empty))
                this.DestinationMessageType = (DestinationMessageTypes)Enum.Parse(typeof(DestinationMessageTypes), rootElement.GetAttribute(Properties.DestinationMessageType, string.Empty));


            if (rootElement.HasAttribute(Properties.SourceKeyType, string.Empty))
                this.SourceKeyType = (SourceKeyTypes)Enum.Parse(typeof(SourceKeyTypes), rootElement.GetAttribute(Properties.SourceKeyType, string.Empty));

            if (rootElement.HasAttribute(Properties.DestinationKeyType, string.Empty))
                this.DestinationKeyType = (DestinationKeyTypes)Enum.Parse(typeof(DestinationKeyTypes), rootElement.GetAttribute(Properties.DestinationKeyType, string.Empty));

            
            if (rootElement.HasAttribute(Properties.SourceHeaderType, string.Empty))
                this.SourceHeaderType = (SourceHeaderTypes)Enum.Parse(typeof(SourceHeaderTypes), rootElement.GetAttribute(Properties.SourceHeaderType, string.Empty));
            
            if (rootElement.HasAttribute(Properties.DestinationHeaderType, string.Empty))
                this.DestinationHeaderType = (DestinationHeaderTypes)Enum.Parse(typeof(DestinationHeaderTypes), rootElement.GetAttribute(Properties.DestinationHeaderType, string.Empty));


            if (rootElement.HasAttribute(Properties.SourceMessageContextType, string.Empty))
                this.SourceMessageContextType = (SourceMessageContextTypes)Enum.Parse(typeof(SourceMessageContextTypes), rootElement.GetAttribute(Properties.SourceMessageContextType, string.Empty));

            if (rootElement.HasAttribute(Properties.DestinationMessageContextType, string.Empty))
                this.DestinationMessageContextType = (DestinationMessageContextTypes)Enum.Parse(typeof(DestinationMessageContextTypes), rootElement.GetAttribute(Properties.DestinationMessageContextType, string.Empty));

             
            if (rootElement.HasAttribute(Properties.SourceMessageVariable, string.Empty))
                this.SourceMessageVariable = rootElement.GetAttribute(Properties.SourceMessageVariable, string.Empty);

            if (rootElement.HasAttribute(Properties.SourceMessageFile, string.Empty))
                this.SourceMessageFile = rootElement.GetAttribute(Properties.SourceMessageFile, string.Empty);


            if (rootElement.HasAttribute(Properties.TargetMessageFile, string.Empty))
                this.TargetMessageFile = rootElement.GetAttribute(Properties.TargetMessageFile, string.Empty);

            if (rootElement.HasAttribute(Properties.TargetMessageVariable, string.Empty))
                this.TargetMessageVariable = rootElement.GetAttribute(Properties.TargetMessageVariable, string.Empty);


            if (rootElement.HasAttribute(Properties.SourceKeyVariable, string.Empty))
                this.SourceKeyVariable = rootElement.GetAttribute(Properties.SourceKeyVariable, string.Empty);

            if (rootElement.HasAttribute(Properties.SourceKeyFile, string.Empty))
                this.SourceKeyFile = rootElement.GetAttribute(Properties.SourceKeyFile, string.Empty);


            if (rootElement.HasAttribute(Properties.TargetKeyFile, string.Empty))
                this.TargetKeyFile = rootElement.GetAttribute(Properties.TargetKeyFile, string.Empty);

            if (rootElement.HasAttribute(Properties.TargetKeyVariable, string.Empty))
                this.TargetKeyVariable = rootElement.GetAttribute(Properties.TargetKeyVariable, string.Empty);


            if (rootElement.HasAttribute(Properties.SourceHeaderVariable, string.Empty))
                this.SourceHeaderVariable = rootElement.GetAttribute(Properties.SourceHeaderVariable, string.Empty);

            if (rootElement.HasAttribute(Properties.SourceHeaderFile, string.Empty))
                this.SourceHeaderFile = rootElement.GetAttribute(Properties.SourceHeaderFile, string.Empty);


            if (rootElement.HasAttribute(Properties.TargetHeaderFile, string.Empty))
                this.TargetHeaderFile = rootElement.GetAttribute(Properties.TargetHeaderFile, string.Empty);

            if (rootElement.HasAttribute(Properties.TargetHeaderVariable, string.Empty))
                this.TargetHeaderVariable = rootElement.GetAttribute(Properties.TargetHeaderVariable, string.Empty);


            if (rootElement.HasAttribute(Properties.SourceMessageContextVariable, string.Empty))
                this.SourceMessageContextVariable = rootElement.GetAttribute(Properties.SourceMessageContextVariable, string.Empty);

            if (rootElement.HasAttribute(Properties.SourceMessageContextFile, string.Empty))
                this.SourceMessageContextFile = rootElement.GetAttribute(Properties.SourceMessageContextFile, string.Empty);


            if (rootElement.HasAttribute(Properties.TargetMessageContextFile, string.Empty))
                this.TargetMessageContextFile = rootElement.GetAttribute(Properties.TargetMessageContextFile, string.Empty);

            if (rootElement.HasAttribute(Properties.TargetMessageContextVariable, string.Empty))
                this.TargetMessageContextVariable = rootElement.GetAttribute(Properties.TargetMessageContextVariable, string.Empty);


            // Convert.ToInt32 throws FormatException for non-numeric text and OverflowException
            // for values outside the Int32 range.
            if (rootElement.HasAttribute(Properties.BatchSize, string.Empty))
                this.BatchSize = Convert.ToInt32(rootElement.GetAttribute(Properties.BatchSize, string.Empty));

            if (rootElement.HasAttribute(Properties.BatchMessagesVariable, string.Empty))
                this.BatchMessagesVariable = rootElement.GetAttribute(Properties.BatchMessagesVariable, string.Empty);


            if (rootElement.HasAttribute(Properties.OverwriteMessageExisting, string.Empty))
                this.OverwriteMessageExisting = Convert.ToBoolean(rootElement.GetAttribute(Properties.OverwriteMessageExisting, string.Empty));

            if (rootElement.HasAttribute(Properties.OverwriteKeyExisting, string.Empty))
                this.OverwriteKeyExisting = Convert.ToBoolean(rootElement.GetAttribute(Properties.OverwriteKeyExisting, string.Empty));

            if (rootElement.HasAttribute(Properties.OverwriteHeaderExisting, string.Empty))
                this.OverwriteHeaderExisting = Convert.ToBoolean(rootElement.GetAttribute(Properties.OverwriteHeaderExisting, string.Empty));

            if (rootElement.HasAttribute(Properties.OverwriteMessageContextExisting, string.Empty))
                this.OverwriteMessageContextExisting = Convert.ToBoolean(rootElement.GetAttribute(Properties.OverwriteMessageContextExisting, string.Empty));

            

            // Assigned through the property, so the saved name is converted back to a connection
            // ID with GetConnectionID against taskConnections.
            if (rootElement.HasAttribute(Properties.MessageQueueConnection, string.Empty))
                this.MessageQueueConnection = rootElement.GetAttribute(Properties.MessageQueueConnection, string.Empty);

            if (rootElement.HasAttribute(Properties.AdditionalOptions, string.Empty))
                this.AdditionalOptions = rootElement.GetAttribute(Properties.AdditionalOptions, string.Empty);

            if (rootElement.HasAttribute(Properties.BrokerSpecificParameters, string.Empty))
                this.BrokerSpecificParameters = rootElement.GetAttribute(Properties.BrokerSpecificParameters, string.Empty);

            if (rootElement.HasAttribute(Properties.ConfirmationMode, string.Empty))
                this.ConfirmationMode = (ConfirmReceivingOfMessageType)Enum.Parse(typeof(ConfirmReceivingOfMessageType), rootElement.GetAttribute(Properties.ConfirmationMode, string.Empty));

            if (rootElement.HasAttribute(Properties.MessageContentType, string.Empty))
                this.MessageContentType = (MessageContentTypes)Enum.Parse(typeof(MessageContentTypes), rootElement.GetAttribute(Properties.MessageContentType, string.Empty));

            if (rootElement.HasAttribute(Properties.MessageEncoding, string.Empty))
                this.MessageEncoding = rootElement.GetAttribute(Properties.MessageEncoding, string.Empty);

            // A value in seconds is converted to milliseconds: "15" becomes 15 * 1000 = 15000.
            // Convert.ToInt16 limits the text to the range -32768 to 32767.
            if (rootElement.HasAttribute(Properties.ReceiveTimeoutSec, string.Empty))
                this.ReceiveTimeout = (Convert.ToInt16(rootElement.GetAttribute(Properties.ReceiveTimeoutSec, string.Empty))) * 1000;

            // Checked after the seconds attribute, so when both attributes are present the
            // millisecond value wins. SaveToXML writes only this attribute.
            if (rootElement.HasAttribute(Properties.ReceiveTimeoutMs, string.Empty))
                this.ReceiveTimeout = Convert.ToInt32(rootElement.GetAttribute(Properties.ReceiveTimeoutMs, string.Empty));

            if (rootElement.HasAttribute(Properties.CloseConnection, string.Empty))
                this.CloseConnection = Convert.ToBoolean(rootElement.GetAttribute(Properties.CloseConnection, string.Empty));

            if (rootElement.HasAttribute(Properties.MessageIsReceivedVariable, string.Empty))
                this.MessageIsReceivedVariable = rootElement.GetAttribute(Properties.MessageIsReceivedVariable, string.Empty);
        }

        /// <summary>
        /// Writes every persisted setting on each save, including empty strings, so a reload
        /// restores the full state. Enum values are written as member names and booleans as "True"
        /// or "False".
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // Creates the root element through the helper; LoadFromXML reads attributes from the
            // element that the matching helper call locates.
            XmlElement e = taskHelper.CreateRootElement(doc, Res.MessageQueue.Task);

            // ToString writes the enum member name, which is the form Enum.Parse in LoadFromXML
            // expects.
            e.SetAttribute(Properties.Action, null, this.Action.ToString());
            e.SetAttribute(Properties.MessageContentType, null, this.MessageContentType.ToString());
            e.SetAttribute(Properties.MessageEncoding, null, this.MessageEncoding);
            e.SetAttribute(Properties.QueueId, null, this.QueueId);
            e.SetAttribute(Properties.StopOnFailure, null, this.StopOnFailure.ToString());

            e.SetAttribute(Properties.SourceMessageType, null, this.SourceMessageType.ToString());
            e.SetAttribute(Properties.DestinationMessageType, null, this.DestinationMessageType.ToString());

            e.SetAttribute(Properties.SourceKeyType, null, this.SourceKeyType.ToString());
            e.SetAttribute(Properties.DestinationKeyType, null, this.DestinationKeyType.ToString());

            e.SetAttribute(Properties.SourceHeaderType, null, this.SourceHeaderType.ToString());
            e.SetAttribute(Properties.DestinationHeaderType, null, this.DestinationHeaderType.ToString());

            e.SetAttribute(Properties.SourceMessageContextType, null, this.SourceMessageContextType.ToString());
            e.SetAttribute(Properties.DestinationMessageContextType, null, this.DestinationMessageContextType.ToString());

            e.SetAttribute(Properties.TargetMessageFile, null, this.TargetMessageFile);
            e.SetAttribute(Properties.TargetMessageVariable, null, this.TargetMessageVariable);

            e.SetAttribute(Properties.SourceMessageFile, null, this.SourceMessageFile);
            e.SetAttribute(Properties.SourceMessageVariable, null, this.SourceMessageVariable);


            e.SetAttribute(Properties.TargetKeyVariable, null, this.TargetKeyVariable);
            e.SetAttribute(Properties.TargetKeyFile, null, this.TargetKeyFile);

            e.SetAttribute(Properties.SourceKeyFile, null, this.SourceKeyFile);
            e.SetAttribute(Properties.SourceKeyVariable, null, this.SourceKeyVariable);


            e.SetAttribute(Properties.TargetHeaderVariable, null, this.TargetHeaderVariable);
            e.SetAttribute(Properties.TargetHeaderFile, null, this.TargetHeaderFile);

            e.SetAttribute(Properties.SourceHeaderFile, null, this.SourceHeaderFile);
            e.SetAttribute(Properties.SourceHeaderVariable, null, this.SourceHeaderVariable);
            

            e.SetAttribute(Properties.TargetMessageContextVariable, null, this.TargetMessageContextVariable);
            e.SetAttribute(Properties.TargetMessageContextFile, null, this.TargetMessageContextFile);
            e.SetAttribute(Properties.SourceMessageContextFile, null, this.SourceMessageContextFile);
            e.SetAttribute(Properties.SourceMessageContextVariable, null, this.SourceMessageContextVariable);


            // BatchSize is written in invariant-free int.ToString form and read back with
            // Convert.ToInt32.
            e.SetAttribute(Properties.BatchSize, null, this.BatchSize.ToString());
            e.SetAttribute(Properties.BatchMessagesVariable, null, this.BatchMessagesVariable);


            e.SetAttribute(Properties.OverwriteMessageExisting, null, this.OverwriteMessageExisting.ToString());
            e.SetAttribute(Properties.OverwriteKeyExisting, null, this.OverwriteKeyExisting.ToString());
            e.SetAttribute(Properties.OverwriteHeaderExisting, null, this.OverwriteHeaderExisting.ToString());
            e.SetAttribute(Properties.OverwriteMessageContextExisting, null, this.OverwriteMessageContextExisting.ToString());

            // The getter resolves the stored ID to a name, so the XML keeps the connection name
            // and LoadFromXML converts it back to an ID.
            e.SetAttribute(Properties.MessageQueueConnection, null, this.MessageQueueConnection);
            e.SetAttribute(Properties.AdditionalOptions, null, this.AdditionalOptions);
            // Only milliseconds are saved, so a task loaded from the seconds attribute is saved
            // back in milliseconds.
            e.SetAttribute(Properties.ReceiveTimeoutMs, null, this.ReceiveTimeout.ToString());
            e.SetAttribute(Properties.MessageIsReceivedVariable, null, this.MessageIsReceivedVariable);
            e.SetAttribute(Properties.BrokerSpecificParameters, null, this.BrokerSpecificParameters);
            e.SetAttribute(Properties.ConfirmationMode, null, this.ConfirmationMode.ToString());
            e.SetAttribute(Properties.CloseConnection, null, this.CloseConnection.ToString());
        }

        #endregion

        #region Implementation of IDTSBreakpointSite

        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            // Hands the package's breakpoint manager to the helper, which owns the debugging state
            // for this task.
            this.taskHelper.BreakpointManager = manager;
        }

        /// <summary>
        /// Gets or sets the debug mode.
        /// </summary>
        public bool DebugMode
        {
            // Debug state is kept in the helper and is not kept on the task itself.
            get { return taskHelper.DebugMode; }
            set { taskHelper.DebugMode = value; }
        }

        #endregion

        #region Implementation of IDTSSuspend

        public void ResumeExecution()
        {
            // Suspend and resume are delegated to the helper, which holds the suspend state read
            // through SuspendRequired.
            taskHelper.ResumeExecution();
        }

        public void SuspendExecution()
        {
            taskHelper.SuspendExecution();
        }

        /// <summary>
        /// Gets or sets the suspend mode.
        /// </summary>
        public bool SuspendRequired
        {
            get { return this.taskHelper.SuspendRequired; }
            set { this.taskHelper.SuspendRequired = value; }
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets where the received message is stored.
        /// </summary>
        public MessageQueueTaskPlus.DestinationMessageTypes DestinationMessageType { get => this.destinationMessageType; set => this.destinationMessageType = value; }

        /// <summary>
        /// Gets or sets where the message to be sent is read from.
        /// </summary>
        public MessageQueueTaskPlus.SourceMessageTypes SourceMessageType { get => this.sourceMessageType; set => this.sourceMessageType = value; }

        /// <summary>
        /// Gets or sets where the received key is stored.
        /// </summary>
        public MessageQueueTaskPlus.DestinationKeyTypes DestinationKeyType { get => this.destinationKeyType; set => this.destinationKeyType = value; }

        /// <summary>
        /// Gets or sets where the key to be sent is read from.
        /// </summary>
        public MessageQueueTaskPlus.SourceKeyTypes SourceKeyType { get => this.sourceKeyType; set => this.sourceKeyType = value; }

        /// <summary>
        /// Gets or sets where the received header is stored.
        /// </summary>
        public MessageQueueTaskPlus.DestinationHeaderTypes DestinationHeaderType { get => this.destinationHeaderType; set => this.destinationHeaderType = value; }

        /// <summary>
        /// Gets or sets where the header to be sent is read from.
        /// </summary>
        public MessageQueueTaskPlus.SourceHeaderTypes SourceHeaderType { get => this.sourceHeaderType; set => this.sourceHeaderType = value; }

        /// <summary>
        /// Gets or sets where the received message context is stored.
        /// </summary>
        public MessageQueueTaskPlus.DestinationMessageContextTypes DestinationMessageContextType { get => this.destinationMessageContextType; set => this.destinationMessageContextType = value; }


        /// <summary>
        /// Gets or sets where the message context to be sent is read from.
        /// </summary>
        public MessageQueueTaskPlus.SourceMessageContextTypes SourceMessageContextType { get => this.sourceMessageContextType; set => this.sourceMessageContextType = value; }

        /// <summary>
        /// Gets or sets the action performed by this task.
        /// </summary>
        public MessageQueueTaskPlus.ActionTypes Action { get => this.action; set => this.action = value; }

        /// <summary>
        /// Gets or sets the content type of the message variable.
        /// </summary>
        public MessageQueueTaskPlus.MessageContentTypes MessageContentType { get => this.messageContentType; set => this.messageContentType = value; }

        /// <summary>
        /// Gets or sets the encoding used to convert text messages and keys.
        /// </summary>
        public string MessageEncoding { get => this.messageEncoding; set => this.messageEncoding = value; }

        /// <summary>
        /// Gets or sets the broker type of the selected connection.
        /// </summary>
        [Browsable(false)]
        public BrokerTypes? BrokerType { get => this.brokerType; set => this.brokerType = value; }

        /// <summary>
        /// Gets or sets the message queue ID.
        /// </summary>
        public string QueueId { get => this.queueId; set => this.queueId = value; }

        /// <summary>
        /// Gets or sets the value indicating if an existing target message file should be overwritten.
        /// </summary>
        public bool OverwriteMessageExisting { get => this.overwriteMessageExisting; set => this.overwriteMessageExisting = value; }

        /// <summary>
        /// Gets or sets the value indicating if an existing target key file should be overwritten.
        /// </summary>
        public bool OverwriteKeyExisting { get => this.overwriteKeyExisting; set => this.overwriteKeyExisting = value; }

        /// <summary>
        /// Gets or sets the value indicating if an existing target header file should be overwritten.
        /// </summary>
        public bool OverwriteHeaderExisting { get => this.overwriteHeaderExisting; set => this.overwriteHeaderExisting = value; }

        /// <summary>
        /// Gets or sets the value indicating if an existing target message context file should be overwritten.
        /// </summary>
        public bool OverwriteMessageContextExisting { get => this.overwriteMessageContextExisting; set => this.overwriteMessageContextExisting = value; }

        /// <summary>
        /// Gets or sets value indicating if Message Queue Task should fail on failed action execution.
        /// </summary>
        public Boolean StopOnFailure
		{
            get { return this.stopOnFailure; }
            set { this.stopOnFailure = value; }
        }

        /// <summary>
        /// Gets or sets the variable to which to save received message. Each time a message is received the variable value is replaced with the new message. The variable has must be compatible with presentation type selected in MessageContentType.
        /// </summary>
        public string TargetMessageVariable { get => this.targetMessageVariable; set => this.targetMessageVariable = value; }

        /// <summary>
        /// The target file to save received message. Each time a message is received the file is overwritten with the new message.
        /// </summary>
        public string TargetMessageFile { get => this.targetMessageFile; set => this.targetMessageFile = value; }

        /// <summary>
        /// Gets or sets the variable to which to save received key - if DestinationKeyType is set to variable. Each time a message is received the variable value is replaced with the new key. The variable can have either binary or string data type.
        /// </summary>
        public string TargetKeyVariable { get => this.targetKeyVariable; set => this.targetKeyVariable = value; }

        /// <summary>
        /// The target file to save received key. Each time a message is received the file is overwritten with the new key.
        /// </summary>
        public string TargetKeyFile { get => this.targetKeyFile; set => this.targetKeyFile = value; }

        /// <summary>
        /// Gets or sets the variable to which to save received header. Each time a message is received the variable value is replaced with the new header.
        /// </summary>
        public string TargetHeaderVariable { get => this.targetHeaderVariable; set => this.targetHeaderVariable = value; }

        /// <summary>
        /// The Connection to which to save received header.
        /// </summary>
        public string TargetHeaderFile { get => this.targetHeaderFile; set => this.targetHeaderFile = value; }

        /// <summary>
        /// Gets or sets the variable to which to save received message context. Each time a message is received the variable value gets replaced with the new message context.
        /// </summary>
        public string TargetMessageContextVariable { get => this.targetMessageContextVariable; set => this.targetMessageContextVariable = value; }

        /// <summary>
        /// The Connection to which to save received message context.
        /// </summary>
        public string TargetMessageContextFile { get => this.targetMessageContextFile; set => this.targetMessageContextFile = value; }


        /// <summary>
        /// Gets or sets the batch size for the consume action.
        /// </summary>
        public int BatchSize { get => this.batchSize; set => this.batchSize = value; }

        /// <summary>
        /// Gets or sets the variable in which to retrieve the consumed batch of messages.
        /// </summary>
        public string BatchMessagesVariable { get => this.batchMessagesVariable; set => this.batchMessagesVariable = value; }

        /// <summary>
        /// Gets or sets the variable containing the message to be sent - if SourceMessageType property is set to variable. The variable must be compatible with the type defined in MessageContentType property.
        /// </summary>
        public string SourceMessageVariable { get => this.sourceMessageVariable; set => this.sourceMessageVariable = value; }

        /// <summary>
        /// The source file containing the message to be sent - if SourceMessageType property is set to file.
        /// </summary>
        public string SourceMessageFile { get => this.sourceMessageFile; set => this.sourceMessageFile = value; }

        /// <summary>
        /// Gets or sets the variable containing the key to be sent - if SourceKeyType is set to variable. The variable can have either binary or string data type.
        /// </summary>
        public string SourceKeyVariable { get => this.sourceKeyVariable; set => this.sourceKeyVariable = value; }

        /// <summary>
        /// The source file containing the key to be sent - if SourceKeyType is set to file.
        /// </summary>
        public string SourceKeyFile { get => this.sourceKeyFile; set => this.sourceKeyFile = value; }

        /// <summary>
        /// Gets or sets the variable containing the header to be sent. Applicable only if SourceHeaderType is Variable.
        /// </summary>
        public string SourceHeaderVariable { get => this.sourceHeaderVariable; set => this.sourceHeaderVariable = value; }

        /// <summary>
        /// The source file containing the header to be sent. Applicable only if SourceHeaderType is File.
        /// </summary>
        public string SourceHeaderFile { get => this.sourceHeaderFile; set => this.sourceHeaderFile = value; }

        /// <summary>
        /// Gets or sets the variable containing the message context to be sent. Applicable only if SourceMessageContextType is Variable.
        /// </summary>
        public string SourceMessageContextVariable { get => this.sourceMessageContextVariable; set => this.sourceMessageContextVariable = value; }

        /// <summary>
        /// The source file containing the message context to be sent. Applicable only if SourceMessageContextType is File.
        /// </summary>
        public string SourceMessageContextFile { get => this.sourceMessageContextFile; set => this.sourceMessageContextFile = value; }

        /// <summary>
        /// Gets a value indicating if SourceMessageType is set to Variable.
        /// </summary>
        public bool IsSourceMessageVariable { get => this.SourceMessageType == SourceMessageTypes.Variable; }


        /// <summary>
        /// Gets a value indicating if corresponding SourceKeyType is set to Variable.
        /// </summary>
        public bool IsSourceKeyVariable { get => this.SourceKeyType == SourceKeyTypes.Variable; }

        /// <summary>
        /// Gets a value indicating if the corresponding SourceHeaderType is set to Variable.
        /// </summary>
        public bool IsSourceHeaderVariable { get => this.SourceHeaderType == SourceHeaderTypes.Variable; }

        /// <summary>
        /// Gets a value indicating if the corresponding SourceMessageContextType is set to Variable.
        /// </summary>
        public bool IsSourceMessageContextVariable { get => this.SourceMessageContextType == SourceMessageContextTypes.Variable; }

        /// <summary>
        /// Gets or sets the Message Broker Connection to use with this task.
        /// </summary>
        public string MessageQueueConnection
        {
            // The getter turns the stored ID into a name through GetConnectionName, and the setter
            // turns a name into an ID through GetConnectionID. Both use taskConnections, which
            // InitializeTask assigns.
            get { return this.GetConnectionName(this.taskConnections, this.messageQueueConnectionId); }
            set { this.messageQueueConnectionId = base.GetConnectionID(this.taskConnections, value); }
        }

        /// <summary>
        /// Time in milliseconds to wait for an individual inbound message to arrive before exiting.
        /// </summary>
        public Int32 ReceiveTimeout
        {
            get { return this.receiveTimeout; }
            set { this.receiveTimeout = value; }
        }

        /// <summary>
        /// Gets or sets the Boolean variable set to indicate whether a message was received.
        /// </summary>
        public string MessageIsReceivedVariable { get => this.messageIsReceivedVariable; set => this.messageIsReceivedVariable = value; }

        /// <summary>
        /// Gets or sets the value passed to the connection when confirming message delivery, indicating that the connection should be closed.
        /// </summary>
        public bool CloseConnection { get => this.closeConnection; set => this.closeConnection = value; }

        /// <summary>
        /// Gets or sets the additional options for the specific action.
        /// </summary>
        public string AdditionalOptions { get => this.additionalOptions; set => this.additionalOptions = value; }

        /// <summary>
        /// Gets or sets the mode of confirming the delivery of the received message.
        /// </summary>
        public ConfirmReceivingOfMessageType ConfirmationMode { get => this.confirmationMode; set => this.confirmationMode = value; }


        /// <summary>
        /// Gets or sets the broker specific parameters as a semicolon separated list.
        /// </summary>
		public string BrokerSpecificParameters { get => this.brokerSpecificParameters; set => this.brokerSpecificParameters = value; }

        #endregion

        #region Private Properties

        [Browsable(false)]
        public static string TaskDisplayName => Res.MessageQueue.Task;

        [Browsable(false)]
        public static string TaskDescription => Res.MessageQueue.TaskDescription;

        #endregion

        #region Source/Destination/Action Types

        /// <summary>
        /// EnumDescriptionConverter presents the Description texts in the designer, while
        /// persistence uses the member names. ConfirmDelivery needs no queue ID in
        /// ValidateSettings.
        /// </summary>
        [TypeConverter(typeof(EnumDescriptionConverter))]
        public enum ActionTypes
        {
            [Description("Send")]
            Send = 0,
            [Description("Receive")]
            Receive = 1,
            [Description("Confirm delivery")]
            ConfirmDelivery = 2
        }

        /// <summary>
        /// The message has no None option, so a send always has a message source and a single
        /// receive always has a message target.
        /// </summary>
        public enum SourceMessageTypes
        {
            Variable = 0,
            File = 1,
        }

        public enum DestinationMessageTypes
        {
            Variable = 0,
            File = 1,
        }

        /// <summary>
        /// Keys, headers and message contexts default to None (value 0). With None, the part is
        /// neither validated, read on send nor stored on receive.
        /// </summary>
        public enum SourceKeyTypes
        {
            None = 0,
            Variable = 1,
            File = 2
        }

        public enum DestinationKeyTypes
        {
            None = 0,
            Variable = 1,
            File = 2
        }

        public enum SourceHeaderTypes
        {
            None = 0,
            Variable = 1,
            File = 2,
        }

        public enum DestinationHeaderTypes
        {
            None = 0,
            Variable = 1,
            File = 2,
        }

        public enum SourceMessageContextTypes
        {
            None = 0,
            Variable = 1,
            File = 2,
        }

        public enum DestinationMessageContextTypes
        {
            None = 0,
            Variable = 1,
            File = 2,
        }

        /// <summary>
        /// Decides the data type required of message variables through GetMessageTypeCode: Text
        /// requires a String variable and Binary requires an Object variable.
        /// </summary>
        [TypeConverter(typeof(EnumDescriptionConverter))]
        public enum MessageContentTypes
        {
            [Description("Binary")]
            Binary = 0,
            [Description("Text")]
            Text = 1,
        }

        /// <summary>
        /// The names become the upper-case SupportedConnections list. MQTT is also compared with
        /// the connection's CreationName in ValidateSettings.
        /// </summary>
        public enum BrokerTypes
        {
            Kafka = 0,
            RabbitMQ = 1,
            AMQP = 2,
            MQTT = 3
        }

        /// <summary>
        /// ReceiveAndDelete makes ExecuteReceive pass true to GetConsumer; Peek, which is the field
        /// default, passes false.
        /// </summary>
        [TypeConverter(typeof(EnumDescriptionConverter))]
        public enum ConfirmReceivingOfMessageType
        {
            [Description("Peek")]
            Peek = 0,
            [Description("Receive Messages and Confirm")]
            ReceiveAndDelete = 1
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each Has helper reports whether a part other than the message is configured, meaning its
        /// kind is anything but None.
        /// </summary>
        private bool HasSourceKey()
        {
            return this.sourceKeyType != SourceKeyTypes.None;
        }

        private bool HasDestinationKey()
        {
            return this.destinationKeyType != DestinationKeyTypes.None;
        }

        private bool HasSourceHeader()
        {
            return this.sourceHeaderType != SourceHeaderTypes.None;
        }

        private bool HasDestinationHeader()
        {
            return this.destinationHeaderType != DestinationHeaderTypes.None;
        }

        private bool HasSourceMessageContext()
        {
            return this.sourceMessageContextType != SourceMessageContextTypes.None;
        }

        private bool HasDestinationMessageContext()
        {
            return this.destinationMessageContextType != DestinationMessageContextTypes.None;
        }

        /// <summary>
        /// Each IsDestination helper distinguishes variable targets from file targets; a kind that
        /// is not Variable is treated as a file in ReceiveMessage.
        /// </summary>
        private bool IsDestinationMessageVariable()
        {
            return this.DestinationMessageType == DestinationMessageTypes.Variable;
        }

        private bool IsDestinationKeyVariable()
        {
            return this.DestinationKeyType == DestinationKeyTypes.Variable;
        }

        private bool IsDestinationHeaderVariable()
        {
            return this.DestinationHeaderType == DestinationHeaderTypes.Variable;
        }

        private bool IsDestinationMessageContextVariable()
        {
            return this.DestinationMessageContextType == DestinationMessageContextTypes.Variable;
        }

        /// <summary>
        /// Runs every check and raises an error event for each failure rather than stopping at the
        /// first, then returns the combined result.
        /// </summary>
        private bool ValidateSettings()
        {
            bool r = true;

            // A queue ID is required for Send and Receive; ConfirmDelivery works on the connection
            // alone, so it is exempt.
            if (string.IsNullOrWhiteSpace(this.queueId) && this.Action != ActionTypes.ConfirmDelivery)
            {
                r = false;
                this.taskHelper.FireError(String.Format(Res.MessageQueue.QueueIdInvalid));
            }

            try
            {
                // The options are parsed only to prove they can be parsed; the dictionary is
                // discarded here and built again in CreateQueueOptions at run time.
                if (this.AdditionalOptions != string.Empty)
                    Utils.ConnectionStringHelper.ParseToDictionary(this.AdditionalOptions, Consts.AdditionalOptionsNameValueSeparator);
            }
            catch (Exception ex)
            {
                r = false;
                this.taskHelper.FireError(String.Format(Res.MessageQueue.StringParsingError, Res.MessageQueue.AdditionalOptions, ex.Message));
            }

            try
            {
                // Uses the ';' separator, matching CreateQueueOptions, so text that passes here
                // parses the same way during execution.
                if (this.BrokerSpecificParameters != string.Empty)
                    Utils.ConnectionStringHelper.ParseToDictionary(this.BrokerSpecificParameters, ";");
            }
            catch (Exception ex)
            {
                r = false;
                this.taskHelper.FireError(String.Format(Res.MessageQueue.StringParsingError, Res.MessageQueue.BrokerSpecificParameters, ex.Message));
            }

            // ConfirmDelivery is rejected when the selected connection manager's CreationName
            // equals "MQTT".
            if (this.Action == ActionTypes.ConfirmDelivery)
            {
                string connType = GetConnectionType(this.MessageQueueConnection);
                // The comparison is case-sensitive; BrokerTypes.MQTT.ToString() is already "MQTT",
                // which is the same text as its SupportedConnections entry.
                if (connType == BrokerTypes.MQTT.ToString())
                {
                    r = false;
                    this.taskHelper.FireError(String.Format(Res.MessageQueue.ActionNotSupported));
                }
                    
            }

            return r;
        }

        /// <summary>
        /// Fails when the named connection manager's type is not in SupportedConnections, as
        /// decided by the helper.
        /// </summary>
        private bool ValidateMessageQueueConnection()
        {
            return this.taskHelper.ValidateConnection(this.MessageQueueConnection, SupportedConnections);
        }

        /// <summary>
        /// Text content maps to TypeCode.String and Binary to TypeCode.Object, which then holds the
        /// byte array.
        /// </summary>
        private TypeCode GetMessageTypeCode()
        {
            return (this.messageContentType == MessageContentTypes.Text) ? TypeCode.String : TypeCode.Object;
        }

        /// <summary>
        /// Checks the variables or files each action reads or writes. The result is true only if
        /// every enabled part passes, and errors are raised per part.
        /// </summary>
        private bool ValidateSourcesAndTargets()
        {
            bool r = true;

            // ConfirmDelivery has no case here because it reads and writes no message data, so r
            // stays true for it.
            switch (this.Action)
            {
                case ActionTypes.Send:
                    {
                        bool valid_message = true;
                        bool valid_key = true;
                        bool valid_header = true;
                        bool valid_message_context = true;

                        // A source variable must have a non-blank name and a data type matching
                        // MessageContentType. GetVariable throwing on a missing variable or a
                        // wrong type is caught and turned into invalid; a file source must pass
                        // the FileExists usage check.
                        if (this.IsSourceMessageVariable)
                        {
                            if (string.IsNullOrWhiteSpace(this.SourceMessageVariable))
                                valid_message = false;
                            else
                            {
                                try
                                {
                                    this.taskHelper.GetVariable(this.SourceMessageVariable, this.GetMessageTypeCode());
                                }
                                catch
                                {
                                    valid_message = false;
                                }
                            }
                        }
                        else
                            valid_message = this.taskHelper.ValidateFileUsageType(this.SourceMessageFile, DTSFileConnectionUsageType.FileExists);

                        if (!valid_message)
                            this.taskHelper.FireError(Res.MessageQueue.MessageSourceInvalid);

                        // A key variable may be String, later encoded with MessageEncoding, or
                        // Object, holding bytes; a key file must already exist.
                        if (this.HasSourceKey())
                        {
                            if (this.IsSourceKeyVariable)
                            {
                                if (string.IsNullOrWhiteSpace(this.SourceKeyVariable))
                                    valid_key = false;
                                else
                                {
                                    try
                                    {
                                        this.taskHelper.GetVariable(this.SourceKeyVariable, TypeCode.String, TypeCode.Object);
                                    }
                                    catch
                                    {
                                        valid_key = false;
                                    }
                                }
                            }
                            else
                                valid_key = this.taskHelper.ValidateFileUsageType(this.SourceKeyFile, DTSFileConnectionUsageType.FileExists);
                        }

                        if (!valid_key)
                            this.taskHelper.FireError(Res.MessageQueue.KeySourceInvalid);

                        // Header and context sources accept only String variables, because
                        // ExecuteSend parses their text as JSON.
                        if (this.HasSourceHeader())
                        {
                            if (this.IsSourceHeaderVariable)
                            {
                                if (string.IsNullOrWhiteSpace(this.SourceHeaderVariable))
                                    valid_header = false;
                                else
                                {
                                    try
                                    {
                                        this.taskHelper.GetVariable(this.SourceHeaderVariable, TypeCode.String);
                                    }
                                    catch
                                    {
                                        valid_header = false;
                                    }
                                }
                            }
                            else
                                valid_header = this.taskHelper.ValidateFileUsageType(this.SourceHeaderFile, DTSFileConnectionUsageType.FileExists);

                        }

                        if (this.HasSourceMessageContext())
                        {
                            if (this.IsSourceMessageContextVariable)
                            {
                                if (string.IsNullOrWhiteSpace(this.SourceMessageContextVariable))
                                    valid_message_context = false;
                                else
                                {
                                    try
                                    {
                                        this.taskHelper.GetVariable(this.SourceMessageContextVariable, TypeCode.String);
                                    }
                                    catch
                                    {
                                        valid_message_context = false;
                                    }
                                }
                            }
                            else
                                valid_message_context = this.taskHelper.ValidateFileUsageType(this.SourceMessageContextFile, DTSFileConnectionUsageType.FileExists);
                        }

                        if (!valid_header)
                            this.taskHelper.FireError(Res.MessageQueue.HeaderSourceInvalid);

                        // The non-short-circuit & keeps r false once it is false; with a single
                        // case per action it equals the combined flags.
                        r = r & (valid_message && valid_key && valid_header && valid_message_context);
                    }
                    break;
                case ActionTypes.Receive:
                    {
                        bool valid_message = true;
                        bool valid_key = true;
                        bool valid_header = true;
                        bool valid_message_context = true;
                        bool valid_received = true;
                        bool valid_batch = true;
                        // A batch size of exactly 1 validates the single-message targets; any
                        // other size validates only the batch variable.
                        if (this.BatchSize == 1)
                        {
                            // File targets are checked with ValidateConnection against the
                            // helper's write and read-write validation types, so the target file
                            // need not exist beforehand.
                            if (this.IsDestinationMessageVariable())
                            {
                                if (string.IsNullOrWhiteSpace(this.TargetMessageVariable))
                                    valid_message = false;
                                else
                                {
                                    try
                                    {
                                        this.taskHelper.GetVariable(this.TargetMessageVariable, this.GetMessageTypeCode());
                                    }
                                    catch
                                    {
                                        valid_message = false;
                                    }
                                }
                            }
                            else
                                valid_message = this.taskHelper.ValidateConnection(this.TargetMessageFile, TaskHelper.FileWriteAndReadWriteValidationTypes);
                            if (!valid_message)
                                this.taskHelper.FireError(Res.MessageQueue.MessageTargetInvalid);

                            // A key target variable may be String, filled by decoding with
                            // MessageEncoding, or Object, filled with the raw key bytes.
                            if (this.HasDestinationKey())
                            {
                                if (this.IsDestinationKeyVariable())
                                {
                                    if (string.IsNullOrWhiteSpace(this.TargetKeyVariable))
                                        valid_key = false;
                                    else
                                    {
                                        try
                                        {
                                            this.taskHelper.GetVariable(this.TargetKeyVariable, TypeCode.String, TypeCode.Object);
                                        }
                                        catch
                                        {
                                            valid_key = false;
                                        }
                                    }
                                }
                                else
                                    valid_key = this.taskHelper.ValidateConnection(this.TargetKeyFile, TaskHelper.FileWriteAndReadWriteValidationTypes);
                            }

                            if (!valid_key)
                                this.taskHelper.FireError(Res.MessageQueue.KeyTargetInvalid);

                            // A header target variable must be String here; ReceiveMessage also
                            // handles non-String variables by storing a record object.
                            if (this.HasDestinationHeader())
                            {
                                if (this.IsDestinationHeaderVariable())
                                {
                                    if (string.IsNullOrWhiteSpace(this.TargetHeaderVariable))
                                        valid_header = false;
                                    else
                                    {
                                        try
                                        {
                                            this.taskHelper.GetVariable(this.TargetHeaderVariable, TypeCode.String);
                                        }
                                        catch
                                        {
                                            valid_header = false;
                                        }
                                    }
                                }
                                else
                                    valid_header = this.taskHelper.ValidateConnection(this.TargetHeaderFile, TaskHelper.FileWriteAndReadWriteValidationTypes);
                            }

                            if (!valid_header)
                                this.taskHelper.FireError(Res.MessageQueue.HeaderTargetInvalid);

                            if (this.HasDestinationMessageContext())
                            {
                                if (this.IsDestinationMessageContextVariable())
                                {
                                    if (string.IsNullOrWhiteSpace(this.TargetMessageContextVariable))
                                        valid_message_context = false;
                                    else
                                    {
                                        try
                                        {
                                            this.taskHelper.GetVariable(this.TargetMessageContextVariable, TypeCode.String);
                                        }
                                        catch
                                        {
                                            valid_message_context = false;
                                        }
                                    }
                                }
                                else
                                    valid_message_context = this.taskHelper.ValidateConnection(this.TargetMessageContextFile, TaskHelper.FileWriteAndReadWriteValidationTypes);
                            }

                            if (!valid_message_context)
                                this.taskHelper.FireError(Res.MessageQueue.MessageContextTargetInvalid);

                            // The received flag is optional. An empty name skips the check, while
                            // a name made only of whitespace counts as invalid, and a named
                            // variable must be Boolean.
                            if (this.MessageIsReceivedVariable != String.Empty)
                            {
                                if (string.IsNullOrWhiteSpace(this.MessageIsReceivedVariable))
                                    valid_received = false;
                                else
                                {
                                    try
                                    {
                                        this.taskHelper.GetVariable(this.MessageIsReceivedVariable, TypeCode.Boolean);
                                    }
                                    catch
                                    {
                                        valid_received = false;
                                    }
                                }
                                if (!valid_received)
                                    this.taskHelper.FireError(Res.MessageQueue.MessageReceivedInvalid);
                            }
                        }
                        else
                        {
                            {
                                // Batch results go into one Object variable, which ReceiveMessages
                                // fills with an EnumerableResult.
                                if (string.IsNullOrWhiteSpace(this.BatchMessagesVariable))
                                    valid_batch = false;
                                else
                                {
                                    try
                                    {
                                        this.taskHelper.GetVariable(this.BatchMessagesVariable, TypeCode.Object);
                                    }
                                    catch
                                    {
                                        valid_batch = false;
                                    }
                                }
                            }
                            if (!valid_batch)
                                this.taskHelper.FireError(Res.MessageQueue.MessageBulkTargetInvalid);
                        }

                        // Flags for parts not checked in the chosen branch keep their initial
                        // true, so they do not affect the result.
                        r = r & (valid_message && valid_key && valid_header && valid_message_context && valid_received && valid_batch);
                    }
                    break;
            }

            return r;
        }

        /// <summary>
        /// Runs the action chosen by Action and returns true when it completes; any failure
        /// propagates as an exception to Execute.
        /// </summary>
        private bool ExecuteAction()
        {
            switch (this.Action)
            {
                case ActionTypes.Send:
                    this.ExecuteSend();
                    break;
                case ActionTypes.Receive:
                    this.ExecuteReceive();
                    break;
                case ActionTypes.ConfirmDelivery:
                    this.ExecuteConfirmDelivery();
                    break;
            }

            return true;
        }

        /// <summary>
        /// Builds the message, optional key, header and context from variables or files, then
        /// produces one message. The connection is closed in the finally block once the try is
        /// entered.
        /// </summary>
        private void ExecuteSend()
        {
            taskHelper.WriteLog(Res.MessageQueue.ExecutingSendMessageAction);

            // The connection manager's AcquireConnection result is cast to the queue IConnection
            // interface; GetProducer receives the merged options, the queue ID and the connection
            // manager ID.
            ConnectionManager cm = this.taskHelper.GetConnectionManager(this.MessageQueueConnection);
            WelreRio.MessageQueue.IConnection connection = (WelreRio.MessageQueue.IConnection)cm.AcquireConnection(null);
            WelreRio.MessageQueue.IProducer producer = connection.GetProducer(this.CreateQueueOptions(), this.QueueId, cm.ID);

            Stream sourceKeyStream = null;
            Stream messageStream = null;
            Stream sourceHeaderStream = null;
            byte[] sourceKey = null;
            byte[] sourceMessage = null;
            string sourceHeader = null;
            string sourceMessageContext = null;

            try
            {
                // Each variable read is released with Unlock in a finally block, so the variable
                // lock is freed even when encoding or casting throws.
                if (this.IsSourceMessageVariable)
                {
                    Variables varEntities = taskHelper.GetVariable(this.SourceMessageVariable, false);

                    try
                    {
                        Variable variable = varEntities[this.SourceMessageVariable];

                        // String values are encoded with MessageEncoding, so "hi" in UTF-8 gives 2
                        // bytes and a null string gives an empty array. Other values are taken
                        // only if they are byte arrays; anything else leaves the message null.
                        if (variable.DataType == TypeCode.String)
                        {
                            sourceMessage = Encoding.GetEncoding(MessageEncoding).GetBytes((variable.Value as string) ?? string.Empty);
                        }
                        else
                            sourceMessage = variable.Value as byte[];

                    }
                    finally
                    {
                        varEntities.Unlock();
                    }
                }
                else
                {

                    try
                    {
                        // A zero-length file leaves sourceMessage null, so no message is produced
                        // and no error is raised.
                        messageStream = this.taskHelper.LoadStream(this.SourceMessageFile, false);
                        if (messageStream.Length > 0)
                        {
                            sourceMessage = new byte[messageStream.Length];
                            messageStream.Read(sourceMessage, 0, (int)messageStream.Length);
                        }
                    }
                    finally
                    {
                        if (messageStream != null)
                        {
                            Utils.FlushStream(messageStream);
                            messageStream.Dispose();
                        }
                    }
                }

                // Keys are read by the same rules as the message, but only when SourceKeyType is
                // not None; a missing key leaves sourceKey null for Produce.
                if (this.HasSourceKey())
                {
                    if (this.IsSourceKeyVariable)
                    {
                        Variables varEntities = taskHelper.GetVariable(this.SourceKeyVariable, false);

                        try
                        {
                            Variable variable = varEntities[this.SourceKeyVariable];

                            if (variable.DataType == TypeCode.String)
                            {
                                sourceKey = Encoding.GetEncoding(MessageEncoding).GetBytes((variable.Value as string) ?? string.Empty);
                            }
                            else
                                sourceKey = variable.Value as byte[];
                        }
                        finally
                        {
                            varEntities.Unlock();
                        }
                    }
                    else
                    {

                        try
                        {
                            sourceKeyStream = this.taskHelper.LoadStream(this.SourceKeyFile, false);
                            if (sourceKeyStream.Length > 0)
                            {
                                sourceKey = new byte[sourceKeyStream.Length];
                                sourceKeyStream.Read(sourceKey, 0, (int)sourceKeyStream.Length);
                            }
                        }
                        finally
                        {
                            if (sourceKeyStream != null)
                            {
                                Utils.FlushStream(sourceKeyStream);
                                sourceKeyStream.Dispose();
                            }
                        }
                    }
                }

                // Header text is later parsed as a JSON object by SetHeaderContentFromJsonString.
                // A null variable value becomes an empty string, which that method turns into a
                // null dictionary.
                if (this.HasSourceHeader())
                {
                    if (this.IsSourceHeaderVariable)
                    {
                        Variables varEntities = taskHelper.GetVariable(this.SourceHeaderVariable, false);

                        try
                        {
                            sourceHeader = (varEntities[this.SourceHeaderVariable].Value as string) ?? string.Empty;
                        }
                        finally
                        {
                            varEntities.Unlock();
                        }
                    }
                    else
                    {
                        try
                        {
                            sourceHeaderStream = this.taskHelper.LoadStream(this.SourceHeaderFile, false);
                            if (sourceHeaderStream.Length > 0)
                            {
                                // StreamReader decodes with UTF-8 unless the file starts with a
                                // byte order mark. A zero-length file leaves sourceHeader null.
                                using (StreamReader reader = new StreamReader(sourceHeaderStream))
                                {
                                    sourceHeader = reader.ReadToEnd();
                                }
                            }
                        }
                        finally
                        {
                            if (sourceHeaderStream != null)
                            {
                                Utils.FlushStream(sourceHeaderStream);
                                sourceHeaderStream.Dispose();
                            }
                        }
                    }
                }

                // The message context is read by the same rules as the header; the file branch
                // reuses the sourceHeaderStream local.
                if (this.HasSourceMessageContext())
                {
                    if (this.IsSourceMessageContextVariable)
                    {
                        Variables varEntities = taskHelper.GetVariable(this.SourceMessageContextVariable, false);

                        try
                        {
                            sourceMessageContext = (varEntities[this.SourceMessageContextVariable].Value as string) ?? string.Empty;
                        }
                        finally
                        {
                            varEntities.Unlock();
                        }
                    }
                    else
                    {
                        try
                        {
                            sourceHeaderStream = this.taskHelper.LoadStream(this.SourceMessageContextFile, false);
                            if (sourceHeaderStream.Length > 0)
                            {
                                using (StreamReader reader = new StreamReader(sourceHeaderStream))
                                {
                                    sourceMessageContext = reader.ReadToEnd();
                                }
                            }
                        }
                        finally
                        {
                            if (sourceHeaderStream != null)
                            {
                                Utils.FlushStream(sourceHeaderStream);
                                sourceHeaderStream.Dispose();
                            }
                        }
                    }
                }

                // Produce runs only when a message body was obtained, so an empty file or a
                // non-byte-array Object variable sends nothing and writes no MessageSent log
                // entry.
                if (sourceMessage != null)
                {
                    // The header JSON becomes a byte-valued dictionary and the context JSON a
                    // string-valued dictionary; null or empty text becomes null for either
                    // argument.
                    producer.Produce(sourceMessage, sourceKey,
                        SetHeaderContentFromJsonString(sourceHeader), SetHeaderContentFromJsonStringToStringDictionary(sourceMessageContext));
                    taskHelper.WriteLog(Res.MessageQueue.MessageSent);
                }
            }
            finally
            {
                // Closes the acquired connection on both success and failure of the steps inside
                // the try.
                connection.Close();
            }
        }

        /// <summary>
        /// Serializes byte-valued headers as a flat JSON object whose values are all strings. With
        /// throwException true, any header that is not UTF-8 fails the call; with false, the whole
        /// set falls back to base64.
        /// </summary>
        private static string GetHeaderContentAsJson(System.Collections.Generic.Dictionary<string, byte[]> headers, bool throwException)
        {
	        System.Collections.Generic.Dictionary<string, string> headersAsStrings = throwException ? GetHeaderContentAsJsonThrowException(headers) : GetHeaderContentAsJsonTryBase64(headers);
	
	        System.Text.StringBuilder sb = new System.Text.StringBuilder();
	        LitJson.JsonWriter writer = new LitJson.JsonWriter(sb);
	
	        // LitJson's writer escapes names and values, so quotes and control characters in
	        // header text stay valid JSON.
	        writer.WriteObjectStart();
	        foreach (System.Collections.Generic.KeyValuePair<string, string> entry in headersAsStrings)
	        {
		        writer.WritePropertyName(entry.Key);
		        writer.Write(entry.Value);
	        }
	        writer.WriteObjectEnd();
	
	        return sb.ToString();
        }
        
        private static System.Collections.Generic.Dictionary<string, string> GetHeaderContentAsJsonThrowException(System.Collections.Generic.Dictionary<string, byte[]> headers)
        {
	        // The existing key's value is replaced on a repeated key, although keys from the
	        // source dictionary are already unique.
	        System.Collections.Generic.Dictionary<string, string> headersAsStrings = new System.Collections.Generic.Dictionary<string, string>();
	        foreach (System.Collections.Generic.KeyValuePair<string, byte[]> entry in headers)
	        {
		        try {
			        // The strict UTF-8 decoder throws on invalid bytes, so binary content and a
			        // null value both reach the catch here.
			        headersAsStrings[entry.Key] = new System.Text.UTF8Encoding(false, true).GetString(entry.Value);
		        } catch (Exception) {
			        // The key name is kept in the message so that the failing header can be found,
			        // while the original decoding exception is discarded.
			        throw new Exception("Attempted to decode header property " + entry.Key + ", but it does not contain UTF-8 content.");
		        }
	        }
	        return headersAsStrings;
	        }
        
        /// <summary>
        /// The fallback is all-or-nothing. For headers a = bytes of "hi" and b = {0xFF}, b fails
        /// UTF-8 decoding, so both become base64: a = "aGk=" and b = "/w==".
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> GetHeaderContentAsJsonTryBase64(System.Collections.Generic.Dictionary<string, byte[]> headers)
	        {
		        try {
			        return GetHeaderContentAsJsonThrowException(headers);
		        } catch (Exception) {
			        return GetHeaderContentBase64(headers);
		        }
	        }
        
        /// <summary>
        /// Convert.ToBase64String throws ArgumentNullException for a null value, so a header with a
        /// null value fails in both paths.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> GetHeaderContentBase64(System.Collections.Generic.Dictionary<string, byte[]> headers)
	        {
	        System.Collections.Generic.Dictionary<string, string> headersAsStrings = new System.Collections.Generic.Dictionary<string, string>();
		        foreach (System.Collections.Generic.KeyValuePair<string, byte[]> entry in headers)
		        {
			        headersAsStrings[entry.Key] = System.Convert.ToBase64String(entry.Value);
		        }
		        return headersAsStrings;
	        }
        
        /// <summary>
        /// Turns the header JSON written on send into a byte-valued dictionary; null or empty text
        /// gives null rather than an empty dictionary.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, byte[]> SetHeaderContentFromJsonString(String headers)
        {
	        if (String.IsNullOrEmpty(headers))
		        return null;	

	        try
	        {
		        System.Collections.Generic.Dictionary<string, byte[]> headersDict = new System.Collections.Generic.Dictionary<string, byte[]>();
		        LitJson.JsonReader reader = new LitJson.JsonReader(headers);

		        string keyName = string.Empty;

		        while (reader.Read())
		        {
			        // String values become their UTF-8 bytes and Int values the four BitConverter
			        // bytes in machine byte order. Other tokens, such as longs, doubles, booleans
			        // or nulls, add no entry. For example, {"k":"v","n":1} gives k = one byte and
			        // n = four bytes.
			        if (reader.Token == LitJson.JsonToken.PropertyName)
				        keyName = reader.Value.ToString();
			        else if (reader.Token == LitJson.JsonToken.String)
				        headersDict[keyName] = System.Text.Encoding.UTF8.GetBytes((string) reader.Value);
			        else if (reader.Token == LitJson.JsonToken.Int)
				        headersDict[keyName] = System.BitConverter.GetBytes((int) reader.Value);
		        }
		        return headersDict;

	        }
	        catch (Exception ex)
	        {
		        // The original exception is kept as the inner exception, and the full input text
		        // is included in the message.
		        throw new Exception("Unable to parse properties. Ensure that they have been stored using the GetHeaderContentAsJson function. Input: " + headers, ex);
	        }
        }
        
        /// <summary>
        /// Serializes message context as JSON; values stay strings and are not converted to other
        /// JSON types.
        /// </summary>
        private static string GetHeaderContentAsJson(System.Collections.Generic.Dictionary<string, string> headers)
        {
	        // support nested configurations by using a '.' in the key - only supported for the Context Properties 
	        System.Collections.Generic.Dictionary<string, string> singleHeaders = new System.Collections.Generic.Dictionary<string, string>();
	        System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> nestedHeaders = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>();
	        foreach (var entry in headers)
	        {
	        	if (entry.Key.Contains(".")) {
	        		// Only the first two parts of a split key are used: "a.b.c" is stored as
	        		// property "b" inside object "a", and the ".c" part is dropped. "a.b.c" and
	        		// "a.b.d" therefore overwrite each other under a.b.
	        		string[] splitKey = entry.Key.Split('.');
          
	        		System.Collections.Generic.Dictionary<string, string> innerDict;
	        		if (!nestedHeaders.TryGetValue(splitKey[0], out innerDict)) {
	        			innerDict = new System.Collections.Generic.Dictionary<string, string>();
	        			nestedHeaders[splitKey[0]] = innerDict;
	        		}
          
	        		innerDict[splitKey[1]] = entry.Value;
	        	} else {
	        		singleHeaders[entry.Key] = entry.Value;
	        	}
	        }
	
	        System.Text.StringBuilder sb = new System.Text.StringBuilder();
	        LitJson.JsonWriter writer = new LitJson.JsonWriter(sb);
	
	        // Flat properties are written before nested objects. The flat key "x" and the key
	        // "ctx.id" give {"x":...,"ctx":{"id":...}}.
	        writer.WriteObjectStart();		
	        foreach (var entry in singleHeaders) {
		        writer.WritePropertyName(entry.Key);
		        writer.Write(entry.Value);
	        }
	        foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.Dictionary<string, string>> item in nestedHeaders)
	        {
		        writer.WritePropertyName(item.Key);
		        writer.WriteObjectStart();
		        foreach (var entry in item.Value) {
			        writer.WritePropertyName(entry.Key);
			        writer.Write(entry.Value);
		        }
		        writer.WriteObjectEnd();
	        }
	        writer.WriteObjectEnd();
	
	        return sb.ToString();
        }
        
        /// <summary>
        /// Reverses the context serialization by flattening one level of nesting into dotted keys:
        /// {"a":"1","ctx":{"id":"7"}} gives a = "1" and ctx.id = "7".
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> SetHeaderContentFromJsonStringToStringDictionary(String headers)
        {
	        if (String.IsNullOrEmpty(headers))
		        return null;

	        try
	        {
		        System.Collections.Generic.Dictionary<string, string> headersDict = new System.Collections.Generic.Dictionary<string, string>();
		        LitJson.JsonReader reader = new LitJson.JsonReader(headers);

		        string keyName = string.Empty;
		        string parentKeyName = string.Empty;

		        while (reader.Read())
		        {
			        // Int, Long and Boolean values are stored as their ToString text, so true
			        // becomes "True". Other tokens, such as doubles or nulls, add no entry.
			        if (reader.Token == LitJson.JsonToken.PropertyName) {
				        keyName = reader.Value.ToString();
			        } else if (reader.Token == LitJson.JsonToken.String) {
				        headersDict[GetKeyName(parentKeyName, keyName)] = (string) reader.Value;
			        } else if (reader.Token == LitJson.JsonToken.Int) {
				        headersDict[GetKeyName(parentKeyName, keyName)] = ((int) reader.Value).ToString();
			        } else if (reader.Token == LitJson.JsonToken.Long) {
				        headersDict[GetKeyName(parentKeyName, keyName)] = ((long) reader.Value).ToString();
			        } else if (reader.Token == LitJson.JsonToken.Boolean) {
				        headersDict[GetKeyName(parentKeyName, keyName)] = ((bool) reader.Value).ToString();
			        } else if (reader.Token == LitJson.JsonToken.ObjectStart) {
				        // The outermost ObjectStart comes before any property name, so the parent
				        // stays empty for top-level keys. Deeper levels replace the parent:
				        // {"a":{"b":{"c":"1"}}} gives the key "b.c".
				        parentKeyName = keyName;
			        } else if (reader.Token == LitJson.JsonToken.ObjectEnd) {
				        // Any ObjectEnd clears the parent, so properties that follow a nested
				        // object at the same level lose the parent prefix.
				        parentKeyName = string.Empty;
			        }
		        }
		        return headersDict;

	        }
	        catch (Exception ex)
	        {
		        throw new Exception("Unable to parse properties. Ensure that they have been stored using the GetHeaderContentAsJson function. Input: " + headers, ex);
	        }
        }
        
        /// <summary>
        /// Joins the parent and the key with a dot: ("ctx", "id") gives "ctx.id", while an empty
        /// parent returns "id" unchanged.
        /// </summary>
        private static string GetKeyName(string parentKeyName, string keyName)
	        {
	        if (String.IsNullOrEmpty(parentKeyName))
		        return keyName;
	
		        return $"{parentKeyName}.{keyName}";
        }        

        /// <summary>
        /// Opens a consumer on the queue and receives either one message or a batch, depending on
        /// BatchSize, then closes the connection in the finally block.
        /// </summary>
        private void ExecuteReceive()
        {
            taskHelper.WriteLog(Res.MessageQueue.ExecutingReceiveMessageAction);

            ConnectionManager cm = this.taskHelper.GetConnectionManager(this.MessageQueueConnection);
            WelreRio.MessageQueue.IConnection connection = (WelreRio.MessageQueue.IConnection)cm.AcquireConnection(null);
            var consumerOptions = this.CreateQueueOptions();
            
            // The third argument is true only for ReceiveAndDelete, so Peek opens the consumer
            // with false and leaves confirmation to a later ConfirmDelivery run.
            WelreRio.MessageQueue.IConsumer consumer = connection.GetConsumer(consumerOptions, this.QueueId, this.ConfirmationMode == ConfirmReceivingOfMessageType.ReceiveAndDelete, cm.ID);

            try
            {
                if (this.BatchSize == 1)
                    this.ReceiveMessage(consumer);
                else
                    this.ReceiveMessages(consumer);
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Asks the connection to confirm messages received earlier on this connection manager,
        /// passing CloseConnection, and logs either the confirmed count or that the connection type
        /// has no manual confirmation.
        /// </summary>
        private void ExecuteConfirmDelivery()
        {
            taskHelper.WriteLog(Res.MessageQueue.ExecutingConfirmMessagesAction);
            ConnectionManager cm = this.taskHelper.GetConnectionManager(this.MessageQueueConnection);
            WelreRio.MessageQueue.IConnection connection = (WelreRio.MessageQueue.IConnection)cm.AcquireConnection(null);
            try
            {
                long count;
                // A true result logs the number of confirmed messages; false logs the connection
                // manager's CreationName instead.
                if(connection.ConfirmMessagesDelivery(cm.ID, this.CloseConnection, out count))
                    taskHelper.WriteLog(String.Format(Res.MessageQueue.MessagesDeliveryConfirmed, count.ToString()));
                else
                    taskHelper.WriteLog(String.Format(Res.MessageQueue.NoManualConfirmationConnection, cm.CreationName));
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Receives up to BatchSize messages within ReceiveTimeout and stores the whole list in
        /// BatchMessagesVariable, even when the list is empty.
        /// </summary>
        private void ReceiveMessages(WelreRio.MessageQueue.IConsumer consumer)
        {
            List<WelreRio.MessageQueue.IMessage> incomingMessages = consumer.ConsumeBatch(this.BatchSize, this.ReceiveTimeout);

            // MessageIsReceivedVariable is set to true when the batch has messages and to false
            // for an empty batch.
            this.SetMessageReceived(this.MessageIsReceivedVariable, incomingMessages.Count > 0);

            // The variable lock is released with Unlock in the finally block, so it is freed even
            // if the assignment throws.
            Variables targetVariable = this.taskHelper.GetVariable(this.BatchMessagesVariable, true);

            try
            {
                // The received messages are wrapped in an EnumerableResult so the Object variable
                // can hold them as one value.
                targetVariable[this.BatchMessagesVariable].Value = new EnumerableResult(incomingMessages);
            }
            finally
            {
                targetVariable.Unlock();
            }
        }

        /// <summary>
        /// Receives one message and writes the message, then the key, headers and context, to their
        /// configured targets; with no message it only logs and clears the received flag.
        /// </summary>
        private void ReceiveMessage(WelreRio.MessageQueue.IConsumer consumer)
        {
            WelreRio.MessageQueue.IMessage message = consumer.Consume(this.ReceiveTimeout);

            if (message != null)
            {
                taskHelper.WriteLog(Res.MessageQueue.MessageReceived);

                // The received flag is set for both variable and file destinations.
                this.SetMessageReceived(this.MessageIsReceivedVariable, true);

                if (this.IsDestinationMessageVariable())
                {
                    // A String target gets text: bytes are decoded with MessageEncoding, a string
                    // value is used as is, and null becomes an empty string. Any other target type
                    // gets the raw message value.
                    Variables targetVariable = this.taskHelper.GetVariable(this.TargetMessageVariable, true);

                    try
                    {
                        Variable variable = targetVariable[this.TargetMessageVariable];

                        if (variable.DataType == TypeCode.String)

                            variable.Value = (message.Value != null) ?
                                ((message.Value is byte[] messageBytes) ?
                                    Encoding.GetEncoding(this.MessageEncoding).GetString(messageBytes) : (string)message.Value)
                                    : string.Empty;
                        else
                            variable.Value = message.Value;
                        
                    }
                    finally
                    {
                        targetVariable.Unlock();
                    }
                }
                else
                {
                    // The file path is taken from the named file connection through the helper.
                    string file = this.taskHelper.GetConnectionFile(this.TargetMessageFile);

                    // Returning here ends ReceiveMessage, so the key, header and context steps
                    // below do not run for this message.
                    if (!this.OverwriteMessageExisting && File.Exists(file))
                    {
                        this.taskHelper.WriteLog(string.Format(Res.MessageQueue.LogSkippedFileOverwrite_1P, file));
                        return;
                    }

                    // Byte values are written unchanged. String values are written by
                    // File.WriteAllText, which uses UTF-8 without a byte order mark rather than
                    // MessageEncoding.
                    if (message.Value is byte[])
                        File.WriteAllBytes(file, (byte[])message.Value);
                    else
                        File.WriteAllText(file, (string)message.Value);
                }

                // A message without a key leaves the key target untouched, so a variable keeps its
                // previous value.
                if (message.Key != null)
                {
                    if (this.HasDestinationKey())
                    {
                        if (this.IsDestinationKeyVariable())
                        {
                            Variables targetVariable = this.taskHelper.GetVariable(this.TargetKeyVariable, true);

                            try
                            {
                                Variable variable = targetVariable[this.TargetKeyVariable];

                                // A String key variable gets the key decoded with MessageEncoding;
                                // an Object variable gets the raw byte array.
                                if (variable.DataType == TypeCode.String)
                                    variable.Value = message.Key != null ? Encoding.GetEncoding(this.MessageEncoding).GetString(message.Key) : string.Empty;
                                else
                                    variable.Value = message.Key;
                            }
                            finally
                            {
                                targetVariable.Unlock();
                            }
                        }
                        else
                        {
                            string file = this.taskHelper.GetConnectionFile(this.TargetKeyFile);

                            // As with the message file, skipping an existing key file returns from
                            // the method, so headers and context are not stored.
                            if (!this.OverwriteKeyExisting && File.Exists(file))
                            {
                                this.taskHelper.WriteLog(string.Format(Res.MessageQueue.LogSkippedFileOverwrite_1P, file));
                                return;
                            }

                            File.WriteAllBytes(file, message.Key);
                        }
                    }
                }

                // Header targets are written only when the message carries headers and HeaderType
                // is not None.
                if (message.Headers != null)
                {
                    if (this.HasDestinationHeader())
                    {
                        if (this.IsDestinationHeaderVariable())
                        {
                            Variables targetVariable = this.taskHelper.GetVariable(this.TargetHeaderVariable, true);

                            try
                            {
                                Variable variable = targetVariable[this.TargetHeaderVariable];

                                // A String variable uses the strict UTF-8 JSON form, so a binary
                                // header throws and fails the task. Any other variable type gets a
                                // DictionaryDataRecord built from the raw headers.
                                if (variable.DataType == TypeCode.String)
                                    variable.Value = message.Headers != null ? GetHeaderContentAsJson(message.Headers, true) : string.Empty;
                                else
                                    variable.Value = new WelreRio.MessageQueue.DictionaryDataRecord(message.Headers);
                            }
                            finally
                            {
                                targetVariable.Unlock();
                            }
                        }
                        else
                        {
                            string file = this.taskHelper.GetConnectionFile(this.TargetHeaderFile);

                            if (!this.OverwriteHeaderExisting && File.Exists(file))
                            {
                                this.taskHelper.WriteLog(string.Format(Res.MessageQueue.LogSkippedFileOverwrite_1P, file));
                                return;
                            }

                            // The file target passes false, so headers that are not UTF-8 are
                            // written as base64 strings instead of failing. Reading that file back
                            // on send yields the UTF-8 bytes of the base64 text.
                            File.WriteAllText(file, GetHeaderContentAsJson(message.Headers, false));
                        }
                    }
                }

                // Context targets are written only when the message carries a context and
                // ContextType is not None.
                if (message.MessageContext != null)
                {
                    if (this.HasDestinationMessageContext())
                    {
                        if (this.IsDestinationMessageContextVariable())
                        {
	                        Variables targetVariable = this.taskHelper.GetVariable(this.TargetMessageContextVariable, true);

	                        try
	                        {
		                        Variable variable = targetVariable[this.TargetMessageContextVariable];

		                        // A String variable gets JSON with dotted keys nested one level;
		                        // any other type gets a DictionaryStringRecord of the context.
		                        if (variable.DataType == TypeCode.String)
			                        variable.Value = message.MessageContext != null ? GetHeaderContentAsJson(message.MessageContext) : string.Empty;
		                        else
			                        variable.Value = new WelreRio.MessageQueue.DictionaryStringRecord(message.MessageContext);
	                        }
	                        finally
	                        {
		                        targetVariable.Unlock();
	                        }
                            

                        }
                        else
                        {
                            string file = this.taskHelper.GetConnectionFile(this.TargetMessageContextFile);

                            if (!this.OverwriteMessageContextExisting && File.Exists(file))
                            {
                                this.taskHelper.WriteLog(string.Format(Res.MessageQueue.LogSkippedFileOverwrite_1P, file));
                                return;
                            }

                            // The context is written in the same JSON form as the String variable,
                            // so it can be read back on send as a context file.
                            File.WriteAllText(file, GetHeaderContentAsJson(message.MessageContext));
                        }
                    }
                }
            }
            else
            {
                // The log entry includes the timeout in milliseconds, and the received flag, when
                // configured, is set to false.
                this.taskHelper.WriteLog(string.Format(Res.MessageQueue.NoMessageReceived, this.ReceiveTimeout));
                this.SetMessageReceived(this.MessageIsReceivedVariable, false);
            }
        }

        /// <summary>
        /// Merges BrokerSpecificParameters (split on ';') and AdditionalOptions (split on '&amp;')
        /// into the options passed to GetProducer and GetConsumer; if both are empty, an empty
        /// dictionary is returned.
        /// </summary>
        private Dictionary<string, string> CreateQueueOptions()
        {
            if (this.BrokerSpecificParameters == string.Empty && this.AdditionalOptions == string.Empty)
                return new Dictionary<string, string>();

            var brokerOptions = this.BrokerSpecificParameters == string.Empty
                ? new Dictionary<string, string>()
                : Utils.ConnectionStringHelper.ParseToDictionary(this.BrokerSpecificParameters, ";");

            var actionOptions = this.AdditionalOptions == string.Empty
                ? null
                : Utils.ConnectionStringHelper.ParseToDictionary(this.AdditionalOptions, Consts.AdditionalOptionsNameValueSeparator);

            // Broker parameters come first, then action options. ToDictionary throws
            // ArgumentException when the same key appears in both, and Execute reports that as a
            // task error.
            var mergedOptions =
                brokerOptions
                    .Concat(actionOptions
                        ?? new Dictionary<string, string>()).ToDictionary(a => a.Key, a => a.Value);

            return mergedOptions;
        }

        /// <summary>
        /// Writes the received flag into the named Boolean variable. An empty or null name makes
        /// this a no-op, which is how an unset MessageIsReceivedVariable is skipped.
        /// </summary>
        private void SetMessageReceived(String name, object value)
        {
            if (String.IsNullOrEmpty(name))
                return;

            Variables variables = this.taskHelper.GetVariable(name, true);

            try
            {
                variables[name].Value = value;
            }
            finally
            {
                // Unlock runs even if the assignment throws, so the variable lock is always freed.
                variables.Unlock();
            }
        }

        #endregion
    }

    #endregion
}
