// Strongly typed access to the MessageQueue UI strings and images (Res/MessageQueue.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class MessageQueue
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.MessageQueue", typeof(MessageQueue).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string Action => ResourceManager.GetString("Action", Culture);
        internal static string ActionDescription => ResourceManager.GetString("ActionDescription", Culture);
        internal static string BatchMessagesVariable => ResourceManager.GetString("BatchMessagesVariable", Culture);
        internal static string BatchMessagesVariableDescription => ResourceManager.GetString("BatchMessagesVariableDescription", Culture);
        internal static string BatchSize => ResourceManager.GetString("BatchSize", Culture);
        internal static string BatchSizeCountDescription => ResourceManager.GetString("BatchSizeCountDescription", Culture);
        internal static string BrokerSpecificParameters => ResourceManager.GetString("BrokerSpecificParameters", Culture);
        internal static string BrokerSpecificParametersDescription => ResourceManager.GetString("BrokerSpecificParametersDescription", Culture);
        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string CloseConnection => ResourceManager.GetString("CloseConnection", Culture);
        internal static string CloseConnectionDescription => ResourceManager.GetString("CloseConnectionDescription", Culture);
        internal static string ConfirmReceivingOfMessage => ResourceManager.GetString("ConfirmReceivingOfMessage", Culture);
        internal static string ConfirmReceivingOfMessageDescription => ResourceManager.GetString("ConfirmReceivingOfMessageDescription", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string DestinationCategory => ResourceManager.GetString("DestinationCategory", Culture);
        internal static string DestinationHeaderType => ResourceManager.GetString("DestinationHeaderType", Culture);
        internal static string DestinationHeaderTypeDescription => ResourceManager.GetString("DestinationHeaderTypeDescription", Culture);
        internal static string DestinationKeyType => ResourceManager.GetString("DestinationKeyType", Culture);
        internal static string DestinationKeyTypeDescription => ResourceManager.GetString("DestinationKeyTypeDescription", Culture);
        internal static string DestinationMessageContextType => ResourceManager.GetString("DestinationMessageContextType", Culture);
        internal static string DestinationMessageContextTypeDescription => ResourceManager.GetString("DestinationMessageContextTypeDescription", Culture);
        internal static string DestinationMessageType => ResourceManager.GetString("DestinationMessageType", Culture);
        internal static string DestinationMessageTypeDescription => ResourceManager.GetString("DestinationMessageTypeDescription", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string MessageContentType => ResourceManager.GetString("MessageContentType", Culture);
        internal static string MessageContentTypeDescription => ResourceManager.GetString("MessageContentTypeDescription", Culture);
        internal static string MessageEncoding => ResourceManager.GetString("MessageEncoding", Culture);
        internal static string MessageEncodingTypeDescription => ResourceManager.GetString("MessageEncodingTypeDescription", Culture);
        internal static string MessageIsReceivedVariable => ResourceManager.GetString("MessageIsReceivedVariable", Culture);
        internal static string MessageIsReceivedVariableDescription => ResourceManager.GetString("MessageIsReceivedVariableDescription", Culture);
        internal static string MessageQueueCategory => ResourceManager.GetString("MessageQueueCategory", Culture);
        internal static string MessageQueueConnection => ResourceManager.GetString("MessageQueueConnection", Culture);
        internal static string MessageQueueConnectionDescription => ResourceManager.GetString("MessageQueueConnectionDescription", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string OverwriteHeaderDescription => ResourceManager.GetString("OverwriteHeaderDescription", Culture);
        internal static string OverwriteHeaderExisting => ResourceManager.GetString("OverwriteHeaderExisting", Culture);
        internal static string OverwriteKeyDescription => ResourceManager.GetString("OverwriteKeyDescription", Culture);
        internal static string OverwriteKeyExisting => ResourceManager.GetString("OverwriteKeyExisting", Culture);
        internal static string OverwriteMessageContextDescription => ResourceManager.GetString("OverwriteMessageContextDescription", Culture);
        internal static string OverwriteMessageContextExisting => ResourceManager.GetString("OverwriteMessageContextExisting", Culture);
        internal static string OverwriteMessageDescription => ResourceManager.GetString("OverwriteMessageDescription", Culture);
        internal static string OverwriteMessageExisting => ResourceManager.GetString("OverwriteMessageExisting", Culture);
        internal static string ReceiveTimeout => ResourceManager.GetString("ReceiveTimeout", Culture);
        internal static string ReceiveTimeoutDescription => ResourceManager.GetString("ReceiveTimeoutDescription", Culture);
        internal static string SourceCategory => ResourceManager.GetString("SourceCategory", Culture);
        internal static string SourceHeaderFile => ResourceManager.GetString("SourceHeaderFile", Culture);
        internal static string SourceHeaderFileDescription => ResourceManager.GetString("SourceHeaderFileDescription", Culture);
        internal static string SourceHeaderType => ResourceManager.GetString("SourceHeaderType", Culture);
        internal static string SourceHeaderTypeDescription => ResourceManager.GetString("SourceHeaderTypeDescription", Culture);
        internal static string SourceHeaderVariable => ResourceManager.GetString("SourceHeaderVariable", Culture);
        internal static string SourceHeaderVariableDescription => ResourceManager.GetString("SourceHeaderVariableDescription", Culture);
        internal static string SourceKeyFile => ResourceManager.GetString("SourceKeyFile", Culture);
        internal static string SourceKeyFileDescription => ResourceManager.GetString("SourceKeyFileDescription", Culture);
        internal static string SourceKeyType => ResourceManager.GetString("SourceKeyType", Culture);
        internal static string SourceKeyTypeDescription => ResourceManager.GetString("SourceKeyTypeDescription", Culture);
        internal static string SourceKeyVariable => ResourceManager.GetString("SourceKeyVariable", Culture);
        internal static string SourceKeyVariableDescription => ResourceManager.GetString("SourceKeyVariableDescription", Culture);
        internal static string SourceMessageContextFile => ResourceManager.GetString("SourceMessageContextFile", Culture);
        internal static string SourceMessageContextFileDescription => ResourceManager.GetString("SourceMessageContextFileDescription", Culture);
        internal static string SourceMessageContextType => ResourceManager.GetString("SourceMessageContextType", Culture);
        internal static string SourceMessageContextTypeDescription => ResourceManager.GetString("SourceMessageContextTypeDescription", Culture);
        internal static string SourceMessageContextVariable => ResourceManager.GetString("SourceMessageContextVariable", Culture);
        internal static string SourceMessageContextVariableDescription => ResourceManager.GetString("SourceMessageContextVariableDescription", Culture);
        internal static string SourceMessageFile => ResourceManager.GetString("SourceMessageFile", Culture);
        internal static string SourceMessageFileDescription => ResourceManager.GetString("SourceMessageFileDescription", Culture);
        internal static string SourceMessageType => ResourceManager.GetString("SourceMessageType", Culture);
        internal static string SourceMessageTypeDescription => ResourceManager.GetString("SourceMessageTypeDescription", Culture);
        internal static string SourceMessageVariable => ResourceManager.GetString("SourceMessageVariable", Culture);
        internal static string SourceMessageVariableDescription => ResourceManager.GetString("SourceMessageVariableDescription", Culture);
        internal static string TargetHeaderFile => ResourceManager.GetString("TargetHeaderFile", Culture);
        internal static string TargetHeaderFileDescription => ResourceManager.GetString("TargetHeaderFileDescription", Culture);
        internal static string TargetHeaderVariable => ResourceManager.GetString("TargetHeaderVariable", Culture);
        internal static string TargetHeaderVariableDescription => ResourceManager.GetString("TargetHeaderVariableDescription", Culture);
        internal static string TargetKeyFile => ResourceManager.GetString("TargetKeyFile", Culture);
        internal static string TargetKeyFileDescription => ResourceManager.GetString("TargetKeyFileDescription", Culture);
        internal static string TargetKeyVariable => ResourceManager.GetString("TargetKeyVariable", Culture);
        internal static string TargetKeyVariableDescription => ResourceManager.GetString("TargetKeyVariableDescription", Culture);
        internal static string TargetMessageContextFile => ResourceManager.GetString("TargetMessageContextFile", Culture);
        internal static string TargetMessageContextFileDescription => ResourceManager.GetString("TargetMessageContextFileDescription", Culture);
        internal static string TargetMessageContextVariable => ResourceManager.GetString("TargetMessageContextVariable", Culture);
        internal static string TargetMessageContextVariableDescription => ResourceManager.GetString("TargetMessageContextVariableDescription", Culture);
        internal static string TargetMessageFile => ResourceManager.GetString("TargetMessageFile", Culture);
        internal static string TargetMessageFileDescription => ResourceManager.GetString("TargetMessageFileDescription", Culture);
        internal static string TargetMessageVariable => ResourceManager.GetString("TargetMessageVariable", Culture);
        internal static string TargetMessageVariableDescription => ResourceManager.GetString("TargetMessageVariableDescription", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
