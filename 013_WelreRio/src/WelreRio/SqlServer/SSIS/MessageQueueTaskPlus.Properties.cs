namespace WelreRio.SqlServer.SSIS
{
    public partial class MessageQueueTaskPlus
    {
        /// <summary>
        /// Attribute names under which LoadFromXML/SaveToXML persist the task's properties (each the property's own name).
        /// </summary>
        internal static class Properties
        {
            public const string Action = "Action";
            public const string AdditionalOptions = "AdditionalOptions";
            public const string BatchMessagesVariable = "BatchMessagesVariable";
            public const string BatchSize = "BatchSize";
            public const string BrokerSpecificParameters = "BrokerSpecificParameters";
            public const string CloseConnection = "CloseConnection";
            public const string ConfirmationMode = "ConfirmationMode";
            public const string DestinationHeaderType = "DestinationHeaderType";
            public const string DestinationKeyType = "DestinationKeyType";
            public const string DestinationMessageContextType = "DestinationMessageContextType";
            public const string DestinationMessageType = "DestinationMessageType";
            public const string MessageContentType = "MessageContentType";
            public const string MessageEncoding = "MessageEncoding";
            public const string MessageIsReceivedVariable = "MessageIsReceivedVariable";
            public const string MessageQueueConnection = "MessageQueueConnection";
            public const string OverwriteHeaderExisting = "OverwriteHeaderExisting";
            public const string OverwriteKeyExisting = "OverwriteKeyExisting";
            public const string OverwriteMessageContextExisting = "OverwriteMessageContextExisting";
            public const string OverwriteMessageExisting = "OverwriteMessageExisting";
            public const string QueueId = "QueueId";
            public const string ReceiveTimeoutMs = "ReceiveTimeoutMs";
            public const string ReceiveTimeoutSec = "ReceiveTimeoutSec";
            public const string SourceHeaderFile = "SourceHeaderFile";
            public const string SourceHeaderType = "SourceHeaderType";
            public const string SourceHeaderVariable = "SourceHeaderVariable";
            public const string SourceKeyFile = "SourceKeyFile";
            public const string SourceKeyType = "SourceKeyType";
            public const string SourceKeyVariable = "SourceKeyVariable";
            public const string SourceMessageContextFile = "SourceMessageContextFile";
            public const string SourceMessageContextType = "SourceMessageContextType";
            public const string SourceMessageContextVariable = "SourceMessageContextVariable";
            public const string SourceMessageFile = "SourceMessageFile";
            public const string SourceMessageType = "SourceMessageType";
            public const string SourceMessageVariable = "SourceMessageVariable";
            public const string StopOnFailure = "StopOnFailure";
            public const string TargetHeaderFile = "TargetHeaderFile";
            public const string TargetHeaderVariable = "TargetHeaderVariable";
            public const string TargetKeyFile = "TargetKeyFile";
            public const string TargetKeyVariable = "TargetKeyVariable";
            public const string TargetMessageContextFile = "TargetMessageContextFile";
            public const string TargetMessageContextVariable = "TargetMessageContextVariable";
            public const string TargetMessageFile = "TargetMessageFile";
            public const string TargetMessageVariable = "TargetMessageVariable";
        }
    }
}
