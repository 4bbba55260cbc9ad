namespace Res {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MessageQueue {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MessageQueue() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.MessageQueue", typeof(MessageQueue).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Action.
        /// </summary>
        internal static string Action {
            get {
                return ResourceManager.GetString("Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Action end.
        /// </summary>
        internal static string ActionComplete {
            get {
                return ResourceManager.GetString("ActionComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pending {0} against {0} &apos;{1}&apos;.
        /// </summary>
        internal static string ActionDescription {
            get {
                return ResourceManager.GetString("ActionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error executing message queue action.
        /// </summary>
        internal static string ActionExecuteFailed {
            get {
                return ResourceManager.GetString("ActionExecuteFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Action &apos;{0}&apos; not supported.
        /// </summary>
        internal static string ActionNotSupported {
            get {
                return ResourceManager.GetString("ActionNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional Options.
        /// </summary>
        internal static string AdditionalOptions {
            get {
                return ResourceManager.GetString("AdditionalOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provide additional options as name/value pairs separated with semicolon (;)..
        /// </summary>
        internal static string AdditionalOptionsDescription {
            get {
                return ResourceManager.GetString("AdditionalOptionsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AMQP.
        /// </summary>
        internal static string AmqpCategory {
            get {
                return ResourceManager.GetString("AmqpCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Offset Reset.
        /// </summary>
        internal static string AutoOffsetReset {
            get {
                return ResourceManager.GetString("AutoOffsetReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select policy for handling messages outside of currently available range..
        /// </summary>
        internal static string AutoOffsetResetDescription {
            get {
                return ResourceManager.GetString("AutoOffsetResetDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch Messages Variable.
        /// </summary>
        internal static string BatchMessagesVariable {
            get {
                return ResourceManager.GetString("BatchMessagesVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provide name of integer variable that will hold the number of messages to confirm in non autoconfirm mode..
        /// </summary>
        internal static string BatchMessagesVariableDescription {
            get {
                return ResourceManager.GetString("BatchMessagesVariableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch Size.
        /// </summary>
        internal static string BatchSize {
            get {
                return ResourceManager.GetString("BatchSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provide the number of messages received in one batch..
        /// </summary>
        internal static string BatchSizeCountDescription {
            get {
                return ResourceManager.GetString("BatchSizeCountDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Broker Specific Parameters.
        /// </summary>
        internal static string BrokerSpecificParameters {
            get {
                return ResourceManager.GetString("BrokerSpecificParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set broker specific parameters in name:value; pairs format..
        /// </summary>
        internal static string BrokerSpecificParametersDescription {
            get {
                return ResourceManager.GetString("BrokerSpecificParametersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot convert to text (not bytes message).
        /// </summary>
        internal static string CannotConvertToText {
            get {
                return ResourceManager.GetString("CannotConvertToText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This component must be initialized as a task.
        /// </summary>
        internal static string CantInitializeNonTask {
            get {
                return ResourceManager.GetString("CantInitializeNonTask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close Connection.
        /// </summary>
        internal static string CloseConnection {
            get {
                return ResourceManager.GetString("CloseConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check if connection should be closed once task completes..
        /// </summary>
        internal static string CloseConnectionDescription {
            get {
                return ResourceManager.GetString("CloseConnectionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm Receiving of Message.
        /// </summary>
        internal static string ConfirmReceivingOfMessage {
            get {
                return ResourceManager.GetString("ConfirmReceivingOfMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select whether receipt of a message will be auto confirmed or should be confirmed manually using ConfirmReceivedMessages action..
        /// </summary>
        internal static string ConfirmReceivingOfMessageDescription {
            get {
                return ResourceManager.GetString("ConfirmReceivingOfMessageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consumer Identification.
        /// </summary>
        internal static string ConsumerIdentification {
            get {
                return ResourceManager.GetString("ConsumerIdentification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provide consumer identification when connecting to broker. NOTE: If automatic connection pooling on the server is used multiple consumers/producers can share the same connection string and client ID..
        /// </summary>
        internal static string ConsumerIdentificationDescription {
            get {
                return ResourceManager.GetString("ConsumerIdentificationDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AMQP.
        /// </summary>
        internal static string DestinationCategory {
            get {
                return ResourceManager.GetString("DestinationCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string DestinationHeaderType {
            get {
                return ResourceManager.GetString("DestinationHeaderType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select type of destination message header:
        ///{0}.
        /// </summary>
        internal static string DestinationHeaderTypeDescription {
            get {
                return ResourceManager.GetString("DestinationHeaderTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string DestinationKeyType {
            get {
                return ResourceManager.GetString("DestinationKeyType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select type of destination message key:
        ///{0}.
        /// </summary>
        internal static string DestinationKeyTypeDescription {
            get {
                return ResourceManager.GetString("DestinationKeyTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string DestinationMessageContextType {
            get {
                return ResourceManager.GetString("DestinationMessageContextType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select type of destination message content:
        ///{0}.
        /// </summary>
        internal static string DestinationMessageContextTypeDescription {
            get {
                return ResourceManager.GetString("DestinationMessageContextTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string DestinationMessageType {
            get {
                return ResourceManager.GetString("DestinationMessageType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select type of destination message content:
        ///{0}.
        /// </summary>
        internal static string DestinationMessageTypeDescription {
            get {
                return ResourceManager.GetString("DestinationMessageTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exchange.
        /// </summary>
        internal static string Exchange {
            get {
                return ResourceManager.GetString("Exchange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Create.
        /// </summary>
        internal static string ExchangeAutoCreate {
            get {
                return ResourceManager.GetString("ExchangeAutoCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check this option to automatically create exchange..
        /// </summary>
        internal static string ExchangeAutoCreateDescription {
            get {
                return ResourceManager.GetString("ExchangeAutoCreateDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify exchange name..
        /// </summary>
        internal static string ExchangeDescription {
            get {
                return ResourceManager.GetString("ExchangeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string ExchangeType {
            get {
                return ResourceManager.GetString("ExchangeType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify exchange type:
        ///{0}.
        /// </summary>
        internal static string ExchangeTypeDescription {
            get {
                return ResourceManager.GetString("ExchangeTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Executing confirm messages;.
        /// </summary>
        internal static string ExecutingConfirmMessagesAction {
            get {
                return ResourceManager.GetString("ExecutingConfirmMessagesAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Executing receive message;.
        /// </summary>
        internal static string ExecutingReceiveMessageAction {
            get {
                return ResourceManager.GetString("ExecutingReceiveMessageAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Executing send message;.
        /// </summary>
        internal static string ExecutingSendMessageAction {
            get {
                return ResourceManager.GetString("ExecutingSendMessageAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General.
        /// </summary>
        internal static string GeneralTab {
            get {
                return ResourceManager.GetString("GeneralTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message header source &apos;&apos;{0}&apos;&apos; not in supported format &apos;&apos;{1}&apos;&apos;..
        /// </summary>
        internal static string HeaderSourceInvalid {
            get {
                return ResourceManager.GetString("HeaderSourceInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message header target type should be of type &apos;&apos;{0}&apos;&apos;..
        /// </summary>
        internal static string HeaderTargetInvalid {
            get {
                return ResourceManager.GetString("HeaderTargetInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid data node.
        /// </summary>
        internal static string InvalidDataNode {
            get {
                return ResourceManager.GetString("InvalidDataNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        internal static string IsExchangeDurable {
            get {
                return ResourceManager.GetString("IsExchangeDurable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check this option to create durable exchange..
        /// </summary>
        internal static string IsExchangeDurableDescription {
            get {
                return ResourceManager.GetString("IsExchangeDurableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        internal static string IsQueueDurable {
            get {
                return ResourceManager.GetString("IsQueueDurable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check if queue is durable..
        /// </summary>
        internal static string IsQueueDurableDescription {
            get {
                return ResourceManager.GetString("IsQueueDurableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        internal static string IsQueueExclusive {
            get {
                return ResourceManager.GetString("IsQueueExclusive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check this option to declare the queue as private..
        /// </summary>
        internal static string IsQueueExclusiveDescription {
            get {
                return ResourceManager.GetString("IsQueueExclusiveDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check this option to consider the component as a source in  in SSIS data flow..
        /// </summary>
        internal static string IsSourceDescription {
            get {
                return ResourceManager.GetString("IsSourceDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check this option to consider the component as a target in  in SSIS data flow..
        /// </summary>
        internal static string IsTargetDescription {
            get {
                return ResourceManager.GetString("IsTargetDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kafka.
        /// </summary>
        internal static string KafkaCategory {
            get {
                return ResourceManager.GetString("KafkaCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Partition Id.
        /// </summary>
        internal static string KafkaPartitionId {
            get {
                return ResourceManager.GetString("KafkaPartitionId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify partition id( -1 = assigned by broker, -2 = default for producer)..
        /// </summary>
        internal static string KafkaPartitionIdDescription {
            get {
                return ResourceManager.GetString("KafkaPartitionIdDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kafka partition id has to be a number greater than or equal to -2-.
        /// </summary>
        internal static string KafkaPartitionIdInvalid {
            get {
                return ResourceManager.GetString("KafkaPartitionIdInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message key source &apos;&apos;{0}&apos;&apos; not in supported format &apos;&apos;{1}&apos;&apos;..
        /// </summary>
        internal static string KeySourceInvalid {
            get {
                return ResourceManager.GetString("KeySourceInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message key type invalid: Should be &apos;&apos;{0}&apos;&apos;..
        /// </summary>
        internal static string KeyTargetInvalid {
            get {
                return ResourceManager.GetString("KeyTargetInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Execution time.
        /// </summary>
        internal static string LogEntryDesc {
            get {
                return ResourceManager.GetString("LogEntryDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skipped &apos;&apos;File overwrite&apos;&apos; option for message (or message header, or message key, or context) variable target of type file. Target type or the destination still will be set to file.
        ///NOTE: This is expected behavior..
        /// </summary>
        internal static string LogSkippedFileOverwrite_1P {
            get {
                return ResourceManager.GetString("LogSkippedFileOverwrite_1P", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mark Read Messages As Consumed.
        /// </summary>
        internal static string MarkReadMessagesAsConsumed {
            get {
                return ResourceManager.GetString("MarkReadMessagesAsConsumed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check if read message offset should be confirmed in kafka..
        /// </summary>
        internal static string MarkReadMessagesAsConsumedDescription {
            get {
                return ResourceManager.GetString("MarkReadMessagesAsConsumedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bulk message target type should be of type{0}.
        /// </summary>
        internal static string MessageBulkTargetInvalid {
            get {
                return ResourceManager.GetString("MessageBulkTargetInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string MessageContentType {
            get {
                return ResourceManager.GetString("MessageContentType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select type of destination message content:
        ///{0}.
        ///.
        /// </summary>
        internal static string MessageContentTypeDescription {
            get {
                return ResourceManager.GetString("MessageContentTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message context source &apos;&apos;{0}&apos;&apos; not in supported format &apos;&apos;{1}&apos;&apos;..
        /// </summary>
        internal static string MessageContextSourceInvalid {
            get {
                return ResourceManager.GetString("MessageContextSourceInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message context target type should be of type {0}.
        /// </summary>
        internal static string MessageContextTargetInvalid {
            get {
                return ResourceManager.GetString("MessageContextTargetInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encoding.
        /// </summary>
        internal static string MessageEncoding {
            get {
                return ResourceManager.GetString("MessageEncoding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select encoding of destination message. Used in stream based handling. (Input source stream content has to be in the selected encoding)..
        /// </summary>
        internal static string MessageEncodingTypeDescription {
            get {
                return ResourceManager.GetString("MessageEncodingTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message Is Received.
        /// </summary>
        internal static string MessageIsReceivedVariable {
            get {
                return ResourceManager.GetString("MessageIsReceivedVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provide name of boolean variable that will hold the flag value if new message is received..
        /// </summary>
        internal static string MessageIsReceivedVariableDescription {
            get {
                return ResourceManager.GetString("MessageIsReceivedVariableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message Queue.
        /// </summary>
        internal static string MessageQueueCategory {
            get {
                return ResourceManager.GetString("MessageQueueCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message Queue Connection.
        /// </summary>
        internal static string MessageQueueConnection {
            get {
                return ResourceManager.GetString("MessageQueueConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provide name of the connection to use with the task. If empty connection string will be used directly. NOTE: If automatic connection pooling on the server is used multiple consumers/producers can share the same connection string..
        /// </summary>
        internal static string MessageQueueConnectionDescription {
            get {
                return ResourceManager.GetString("MessageQueueConnectionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message Received.
        /// </summary>
        internal static string MessageReceived {
            get {
                return ResourceManager.GetString("MessageReceived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message received variable &apos;&apos;{0}&apos;&apos; not in supported format &apos;&apos;{1}&apos;&apos;..
        /// </summary>
        internal static string MessageReceivedInvalid {
            get {
                return ResourceManager.GetString("MessageReceivedInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Messages Delivery Confirmed.
        /// </summary>
        internal static string MessagesDeliveryConfirmed {
            get {
                return ResourceManager.GetString("MessagesDeliveryConfirmed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message Sent.
        /// </summary>
        internal static string MessageSent {
            get {
                return ResourceManager.GetString("MessageSent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message source &apos;&apos;{0}&apos;&apos; not in supported format &apos;&apos;{1}&apos;&apos;..
        /// </summary>
        internal static string MessageSourceInvalid {
            get {
                return ResourceManager.GetString("MessageSourceInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message target type should be of type {0}.
        /// </summary>
        internal static string MessageTargetInvalid {
            get {
                return ResourceManager.GetString("MessageTargetInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MQTT.
        /// </summary>
        internal static string MQTTCategory {
            get {
                return ResourceManager.GetString("MQTTCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This component must be initialized as a Control Flow task (Design time only)..
        /// </summary>
        internal static string MustInitializeToTask {
            get {
                return ResourceManager.GetString("MustInitializeToTask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You need duplicate connection in order to use manual message confirmation..
        /// </summary>
        internal static string NoManualConfirmationConnection {
            get {
                return ResourceManager.GetString("NoManualConfirmationConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No message received.
        /// </summary>
        internal static string NoMessageReceived {
            get {
                return ResourceManager.GetString("NoMessageReceived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If message is of different than bytes type consider duplicated task configured in &apos;&apos;Confirm Receiving of Message&apos;&apos; manually mode..
        /// </summary>
        internal static string NotBytesMessage {
            get {
                return ResourceManager.GetString("NotBytesMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check this option to overwrite content of supplied target message header if already existing. NOTE! Expect failure if already existing message header has different type than required by current message queue broker type..
        /// </summary>
        internal static string OverwriteHeaderDescription {
            get {
                return ResourceManager.GetString("OverwriteHeaderDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overwrite Header.
        /// </summary>
        internal static string OverwriteHeaderExisting {
            get {
                return ResourceManager.GetString("OverwriteHeaderExisting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check this option to overwrite content of supplied target message key if already existing..
        /// </summary>
        internal static string OverwriteKeyDescription {
            get {
                return ResourceManager.GetString("OverwriteKeyDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overwrite Key.
        /// </summary>
        internal static string OverwriteKeyExisting {
            get {
                return ResourceManager.GetString("OverwriteKeyExisting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check this option to overwrite content of supplied target message context if already existing..
        /// </summary>
        internal static string OverwriteMessageContextDescription {
            get {
                return ResourceManager.GetString("OverwriteMessageContextDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overwrite Message Context.
        /// </summary>
        internal static string OverwriteMessageContextExisting {
            get {
                return ResourceManager.GetString("OverwriteMessageContextExisting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check this option to overwrite content of supplied target message if already existing.
        ///NOTE: Expect failure if already existing message has different type than required by current message queue broker type..
        /// </summary>
        internal static string OverwriteMessageDescription {
            get {
                return ResourceManager.GetString("OverwriteMessageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overwrite Message.
        /// </summary>
        internal static string OverwriteMessageExisting {
            get {
                return ResourceManager.GetString("OverwriteMessageExisting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameter &apos;&apos;{0}&apos;&apos; is required..
        /// </summary>
        internal static string ParameterIsRequired {
            get {
                return ResourceManager.GetString("ParameterIsRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Queue.
        /// </summary>
        internal static string Queue {
            get {
                return ResourceManager.GetString("Queue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Create.
        /// </summary>
        internal static string QueueAutoCreate {
            get {
                return ResourceManager.GetString("QueueAutoCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check this option to automatically create queue..
        /// </summary>
        internal static string QueueAutoCreateDescription {
            get {
                return ResourceManager.GetString("QueueAutoCreateDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Delete.
        /// </summary>
        internal static string QueueAutoDelete {
            get {
                return ResourceManager.GetString("QueueAutoDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check if queue should be autodeleted once all messages have been consumed..
        /// </summary>
        internal static string QueueAutoDeleteDescription {
            get {
                return ResourceManager.GetString("QueueAutoDeleteDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify queue name..
        /// </summary>
        internal static string QueueDescription {
            get {
                return ResourceManager.GetString("QueueDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Queue name should be a non empty string..
        /// </summary>
        internal static string QueueIdInvalid {
            get {
                return ResourceManager.GetString("QueueIdInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RabbitMQ.
        /// </summary>
        internal static string RabbitMQCategory {
            get {
                return ResourceManager.GetString("RabbitMQCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Receive Timeout (Milliseconds).
        /// </summary>
        internal static string ReceiveTimeout {
            get {
                return ResourceManager.GetString("ReceiveTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of milliseconds to wait for message in receive mode..
        /// </summary>
        internal static string ReceiveTimeoutDescription {
            get {
                return ResourceManager.GetString("ReceiveTimeoutDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Routing Key.
        /// </summary>
        internal static string RoutingKey {
            get {
                return ResourceManager.GetString("RoutingKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Routing key used to bind exchange to queue..
        /// </summary>
        internal static string RoutingKeyDescription {
            get {
                return ResourceManager.GetString("RoutingKeyDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        internal static string SettingsCategory {
            get {
                return ResourceManager.GetString("SettingsCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source.
        /// </summary>
        internal static string SourceCategory {
            get {
                return ResourceManager.GetString("SourceCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Header File.
        /// </summary>
        internal static string SourceHeaderFile {
            get {
                return ResourceManager.GetString("SourceHeaderFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of file to use as source for message headers..
        /// </summary>
        internal static string SourceHeaderFileDescription {
            get {
                return ResourceManager.GetString("SourceHeaderFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Type.
        /// </summary>
        internal static string SourceHeaderType {
            get {
                return ResourceManager.GetString("SourceHeaderType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select source message header type:
        ///{0}.
        ///.
        /// </summary>
        internal static string SourceHeaderTypeDescription {
            get {
                return ResourceManager.GetString("SourceHeaderTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Header Variable.
        /// </summary>
        internal static string SourceHeaderVariable {
            get {
                return ResourceManager.GetString("SourceHeaderVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of variable to use as source for message headers..
        /// </summary>
        internal static string SourceHeaderVariableDescription {
            get {
                return ResourceManager.GetString("SourceHeaderVariableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Key File.
        /// </summary>
        internal static string SourceKeyFile {
            get {
                return ResourceManager.GetString("SourceKeyFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of file to get source message key from. Leave empty to send out empty message key with the message..
        /// </summary>
        internal static string SourceKeyFileDescription {
            get {
                return ResourceManager.GetString("SourceKeyFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Type.
        /// </summary>
        internal static string SourceKeyType {
            get {
                return ResourceManager.GetString("SourceKeyType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select source message key type:
        ///{0}.
        ///.
        /// </summary>
        internal static string SourceKeyTypeDescription {
            get {
                return ResourceManager.GetString("SourceKeyTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Key Variable.
        /// </summary>
        internal static string SourceKeyVariable {
            get {
                return ResourceManager.GetString("SourceKeyVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of variable to get source message key from in Variable mode. Leave empty to send out empty message key with the message..
        /// </summary>
        internal static string SourceKeyVariableDescription {
            get {
                return ResourceManager.GetString("SourceKeyVariableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Message Context File.
        /// </summary>
        internal static string SourceMessageContextFile {
            get {
                return ResourceManager.GetString("SourceMessageContextFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of file to use as source for message context..
        /// </summary>
        internal static string SourceMessageContextFileDescription {
            get {
                return ResourceManager.GetString("SourceMessageContextFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Type.
        /// </summary>
        internal static string SourceMessageContextType {
            get {
                return ResourceManager.GetString("SourceMessageContextType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select source message context type:
        ///{0}.
        ///.
        /// </summary>
        internal static string SourceMessageContextTypeDescription {
            get {
                return ResourceManager.GetString("SourceMessageContextTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Message Context Variable.
        /// </summary>
        internal static string SourceMessageContextVariable {
            get {
                return ResourceManager.GetString("SourceMessageContextVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of variable to use as source for message context..
        /// </summary>
        internal static string SourceMessageContextVariableDescription {
            get {
                return ResourceManager.GetString("SourceMessageContextVariableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Message File.
        /// </summary>
        internal static string SourceMessageFile {
            get {
                return ResourceManager.GetString("SourceMessageFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of file to get source message content from..
        /// </summary>
        internal static string SourceMessageFileDescription {
            get {
                return ResourceManager.GetString("SourceMessageFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Type.
        /// </summary>
        internal static string SourceMessageType {
            get {
                return ResourceManager.GetString("SourceMessageType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select source message type:
        ///{0}.
        ///.
        /// </summary>
        internal static string SourceMessageTypeDescription {
            get {
                return ResourceManager.GetString("SourceMessageTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Message Variable.
        /// </summary>
        internal static string SourceMessageVariable {
            get {
                return ResourceManager.GetString("SourceMessageVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of variable to use as source for message content..
        /// </summary>
        internal static string SourceMessageVariableDescription {
            get {
                return ResourceManager.GetString("SourceMessageVariableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source type file not supported. Please use variables or connection manager..
        /// </summary>
        internal static string SourceTypeFile {
            get {
                return ResourceManager.GetString("SourceTypeFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source type variable not supported. Please use files or connection manager..
        /// </summary>
        internal static string SourceTypeVariable {
            get {
                return ResourceManager.GetString("SourceTypeVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error parsing &apos;&apos;{0}&apos;&apos;: {1}.
        /// </summary>
        internal static string StringParsingError {
            get {
                return ResourceManager.GetString("StringParsingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target Header File.
        /// </summary>
        internal static string TargetHeaderFile {
            get {
                return ResourceManager.GetString("TargetHeaderFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of file to use as message header target. Leave empty to skip outputting message headers..
        /// </summary>
        internal static string TargetHeaderFileDescription {
            get {
                return ResourceManager.GetString("TargetHeaderFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target Header Variable.
        /// </summary>
        internal static string TargetHeaderVariable {
            get {
                return ResourceManager.GetString("TargetHeaderVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of variable to use as message header target. Leave empty to skip outputting message headers..
        /// </summary>
        internal static string TargetHeaderVariableDescription {
            get {
                return ResourceManager.GetString("TargetHeaderVariableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target Key File.
        /// </summary>
        internal static string TargetKeyFile {
            get {
                return ResourceManager.GetString("TargetKeyFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of file to use as message key target. Leave empty to skip outputting message key..
        /// </summary>
        internal static string TargetKeyFileDescription {
            get {
                return ResourceManager.GetString("TargetKeyFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target Key Variable.
        /// </summary>
        internal static string TargetKeyVariable {
            get {
                return ResourceManager.GetString("TargetKeyVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of variable to use as message key target. Leave empty to skip outputting message key..
        /// </summary>
        internal static string TargetKeyVariableDescription {
            get {
                return ResourceManager.GetString("TargetKeyVariableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target Message Context File.
        /// </summary>
        internal static string TargetMessageContextFile {
            get {
                return ResourceManager.GetString("TargetMessageContextFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of file to use as message context target. Leave empty to skip outputting message context..
        /// </summary>
        internal static string TargetMessageContextFileDescription {
            get {
                return ResourceManager.GetString("TargetMessageContextFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target Message Context Variable.
        /// </summary>
        internal static string TargetMessageContextVariable {
            get {
                return ResourceManager.GetString("TargetMessageContextVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of variable to use as message context target. Leave empty to skip outputting message context..
        /// </summary>
        internal static string TargetMessageContextVariableDescription {
            get {
                return ResourceManager.GetString("TargetMessageContextVariableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target Message File.
        /// </summary>
        internal static string TargetMessageFile {
            get {
                return ResourceManager.GetString("TargetMessageFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of file to use as message contents target..
        /// </summary>
        internal static string TargetMessageFileDescription {
            get {
                return ResourceManager.GetString("TargetMessageFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target Message Variable.
        /// </summary>
        internal static string TargetMessageVariable {
            get {
                return ResourceManager.GetString("TargetMessageVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify name of variable to use as message contents target..
        /// </summary>
        internal static string TargetMessageVariableDescription {
            get {
                return ResourceManager.GetString("TargetMessageVariableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task.
        /// </summary>
        internal static string Task {
            get {
                return ResourceManager.GetString("Task", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Executes AMQP based messaging commands on message queue/s.
        /// </summary>
        internal static string TaskDescription {
            get {
                return ResourceManager.GetString("TaskDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        internal static global::System.Drawing.Icon TaskIcon {
            get {
                object obj = ResourceManager.GetObject("TaskIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task not initialized..
        /// </summary>
        internal static string TaskNotInitialized {
            get {
                return ResourceManager.GetString("TaskNotInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Queue Task.
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Topics.
        /// </summary>
        internal static string Topics {
            get {
                return ResourceManager.GetString("Topics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subscribed topics to fetch messages from. Provide list of topics separated by semicolon (;)..
        /// </summary>
        internal static string TopicsDescription {
            get {
                return ResourceManager.GetString("TopicsDescription", resourceCulture);
            }
        }
    }
}
