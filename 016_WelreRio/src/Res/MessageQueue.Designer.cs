#pragma warning disable 1591

namespace Res {
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed class MessageQueue {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MessageQueue() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(af.S.A.bme(1616623493), typeof(MessageQueue).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Action {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616505751), resourceCulture);
            }
        }
        
        internal static string ActionComplete {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616591540), resourceCulture);
            }
        }
        
        internal static string ActionDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616591499), resourceCulture);
            }
        }
        
        internal static string ActionExecuteFailed {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616591715), resourceCulture);
            }
        }
        
        internal static string ActionNotSupported {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621682), resourceCulture);
            }
        }
        
        internal static string AdditionalOptions {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616385666), resourceCulture);
            }
        }
        
        internal static string AdditionalOptionsDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616615891), resourceCulture);
            }
        }
        
        internal static string AmqpCategory {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621673), resourceCulture);
            }
        }
        
        internal static string AutoOffsetReset {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621662), resourceCulture);
            }
        }
        
        internal static string AutoOffsetResetDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621616), resourceCulture);
            }
        }
        
        internal static string BatchMessagesVariable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616435325), resourceCulture);
            }
        }
        
        internal static string BatchMessagesVariableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621591), resourceCulture);
            }
        }
        
        internal static string BatchSize {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616457036), resourceCulture);
            }
        }
        
        internal static string BatchSizeCountDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621816), resourceCulture);
            }
        }
        
        internal static string BrokerSpecificParameters {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616435382), resourceCulture);
            }
        }
        
        internal static string BrokerSpecificParametersDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621784), resourceCulture);
            }
        }
        
        internal static string CannotConvertToText {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621734), resourceCulture);
            }
        }
        
        internal static string CantInitializeNonTask {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616591762), resourceCulture);
            }
        }
        
        internal static string CloseConnection {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616435492), resourceCulture);
            }
        }
        
        internal static string CloseConnectionDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621724), resourceCulture);
            }
        }
        
        internal static string ConfirmReceivingOfMessage {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621923), resourceCulture);
            }
        }
        
        internal static string ConfirmReceivingOfMessageDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621891), resourceCulture);
            }
        }
        
        internal static string ConsumerIdentification {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621864), resourceCulture);
            }
        }
        
        internal static string ConsumerIdentificationDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621835), resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616490599), resourceCulture);
            }
        }
        
        internal static string DestinationCategory {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622035), resourceCulture);
            }
        }
        
        internal static string DestinationHeaderType {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436852), resourceCulture);
            }
        }
        
        internal static string DestinationHeaderTypeDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622025), resourceCulture);
            }
        }
        
        internal static string DestinationKeyType {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436644), resourceCulture);
            }
        }
        
        internal static string DestinationKeyTypeDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621970), resourceCulture);
            }
        }
        
        internal static string DestinationMessageContextType {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436785), resourceCulture);
            }
        }
        
        internal static string DestinationMessageContextTypeDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622198), resourceCulture);
            }
        }
        
        internal static string DestinationMessageType {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436693), resourceCulture);
            }
        }
        
        internal static string DestinationMessageTypeDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622151), resourceCulture);
            }
        }
        
        internal static string Exchange {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616467417), resourceCulture);
            }
        }
        
        internal static string ExchangeAutoCreate {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616455053), resourceCulture);
            }
        }
        
        internal static string ExchangeAutoCreateDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622127), resourceCulture);
            }
        }
        
        internal static string ExchangeDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622323), resourceCulture);
            }
        }
        
        internal static string ExchangeType {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616455064), resourceCulture);
            }
        }
        
        internal static string ExchangeTypeDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622313), resourceCulture);
            }
        }
        
        internal static string ExecutingConfirmMessagesAction {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622283), resourceCulture);
            }
        }
        
        internal static string ExecutingReceiveMessageAction {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622254), resourceCulture);
            }
        }
        
        internal static string ExecutingSendMessageAction {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622450), resourceCulture);
            }
        }
        
        internal static string GeneralTab {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616591349), resourceCulture);
            }
        }
        
        internal static string HeaderSourceInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622417), resourceCulture);
            }
        }
        
        internal static string HeaderTargetInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622415), resourceCulture);
            }
        }
        
        internal static string InvalidDataNode {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616613653), resourceCulture);
            }
        }
        
        internal static string IsExchangeDurable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616455268), resourceCulture);
            }
        }
        
        internal static string IsExchangeDurableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622373), resourceCulture);
            }
        }
        
        internal static string IsQueueDurable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616455219), resourceCulture);
            }
        }
        
        internal static string IsQueueDurableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622346), resourceCulture);
            }
        }
        
        internal static string IsQueueExclusive {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616455206), resourceCulture);
            }
        }
        
        internal static string IsQueueExclusiveDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622570), resourceCulture);
            }
        }
        
        internal static string IsSourceDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622536), resourceCulture);
            }
        }
        
        internal static string IsTargetDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622502), resourceCulture);
            }
        }
        
        internal static string KafkaCategory {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622492), resourceCulture);
            }
        }
        
        internal static string KafkaPartitionId {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620656), resourceCulture);
            }
        }
        
        internal static string KafkaPartitionIdDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620649), resourceCulture);
            }
        }
        
        internal static string KafkaPartitionIdInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620623), resourceCulture);
            }
        }
        
        internal static string KeySourceInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620585), resourceCulture);
            }
        }
        
        internal static string KeyTargetInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620546), resourceCulture);
            }
        }
        
        internal static string LogEntryDesc {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616590293), resourceCulture);
            }
        }
        
        internal static string LogSkippedFileOverwrite_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620795), resourceCulture);
            }
        }
        
        internal static string MarkReadMessagesAsConsumed {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620762), resourceCulture);
            }
        }
        
        internal static string MarkReadMessagesAsConsumedDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620729), resourceCulture);
            }
        }
        
        internal static string MessageBulkTargetInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620677), resourceCulture);
            }
        }
        
        internal static string MessageContentType {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616435336), resourceCulture);
            }
        }
        
        internal static string MessageContentTypeDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620902), resourceCulture);
            }
        }
        
        internal static string MessageContextSourceInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620874), resourceCulture);
            }
        }
        
        internal static string MessageContextTargetInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620840), resourceCulture);
            }
        }
        
        internal static string MessageEncoding {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616435559), resourceCulture);
            }
        }
        
        internal static string MessageEncodingTypeDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620814), resourceCulture);
            }
        }
        
        internal static string MessageIsReceivedVariable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616435486), resourceCulture);
            }
        }
        
        internal static string MessageIsReceivedVariableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621009), resourceCulture);
            }
        }
        
        internal static string MessageQueueCategory {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620990), resourceCulture);
            }
        }
        
        internal static string MessageQueueConnection {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616435419), resourceCulture);
            }
        }
        
        internal static string MessageQueueConnectionDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620955), resourceCulture);
            }
        }
        
        internal static string MessageReceived {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621155), resourceCulture);
            }
        }
        
        internal static string MessageReceivedInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621141), resourceCulture);
            }
        }
        
        internal static string MessagesDeliveryConfirmed {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621104), resourceCulture);
            }
        }
        
        internal static string MessageSent {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621072), resourceCulture);
            }
        }
        
        internal static string MessageSourceInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621062), resourceCulture);
            }
        }
        
        internal static string MessageTargetInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621283), resourceCulture);
            }
        }
        
        internal static string MQTTCategory {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621272), resourceCulture);
            }
        }
        
        internal static string MustInitializeToTask {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616590449), resourceCulture);
            }
        }
        
        internal static string NoManualConfirmationConnection {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621261), resourceCulture);
            }
        }
        
        internal static string NoMessageReceived {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621200), resourceCulture);
            }
        }
        
        internal static string NotBytesMessage {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621192), resourceCulture);
            }
        }
        
        internal static string OverwriteHeaderDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621410), resourceCulture);
            }
        }
        
        internal static string OverwriteHeaderExisting {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616435223), resourceCulture);
            }
        }
        
        internal static string OverwriteKeyDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621377), resourceCulture);
            }
        }
        
        internal static string OverwriteKeyExisting {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616435258), resourceCulture);
            }
        }
        
        internal static string OverwriteMessageContextDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621347), resourceCulture);
            }
        }
        
        internal static string OverwriteMessageContextExisting {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616435441), resourceCulture);
            }
        }
        
        internal static string OverwriteMessageDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621322), resourceCulture);
            }
        }
        
        internal static string OverwriteMessageExisting {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616435289), resourceCulture);
            }
        }
        
        internal static string ParameterIsRequired {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621544), resourceCulture);
            }
        }
        
        internal static string Queue {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621510), resourceCulture);
            }
        }
        
        internal static string QueueAutoCreate {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616455409), resourceCulture);
            }
        }
        
        internal static string QueueAutoCreateDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621490), resourceCulture);
            }
        }
        
        internal static string QueueAutoDelete {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616455199), resourceCulture);
            }
        }
        
        internal static string QueueAutoDeleteDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616621457), resourceCulture);
            }
        }
        
        internal static string QueueDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619632), resourceCulture);
            }
        }
        
        internal static string QueueIdInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619625), resourceCulture);
            }
        }
        
        internal static string RabbitMQCategory {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619612), resourceCulture);
            }
        }
        
        internal static string ReceiveTimeout {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616435505), resourceCulture);
            }
        }
        
        internal static string ReceiveTimeoutDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619573), resourceCulture);
            }
        }
        
        internal static string RoutingKey {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616455260), resourceCulture);
            }
        }
        
        internal static string RoutingKeyDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619541), resourceCulture);
            }
        }
        
        internal static string SettingsCategory {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616590500), resourceCulture);
            }
        }
        
        internal static string SourceCategory {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616638674), resourceCulture);
            }
        }
        
        internal static string SourceHeaderFile {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616437042), resourceCulture);
            }
        }
        
        internal static string SourceHeaderFileDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619761), resourceCulture);
            }
        }
        
        internal static string SourceHeaderType {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436611), resourceCulture);
            }
        }
        
        internal static string SourceHeaderTypeDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619735), resourceCulture);
            }
        }
        
        internal static string SourceHeaderVariable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616437077), resourceCulture);
            }
        }
        
        internal static string SourceHeaderVariableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619701), resourceCulture);
            }
        }
        
        internal static string SourceKeyFile {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436885), resourceCulture);
            }
        }
        
        internal static string SourceKeyFileDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619679), resourceCulture);
            }
        }
        
        internal static string SourceKeyType {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436656), resourceCulture);
            }
        }
        
        internal static string SourceKeyTypeDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619896), resourceCulture);
            }
        }
        
        internal static string SourceKeyVariable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436925), resourceCulture);
            }
        }
        
        internal static string SourceKeyVariableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619865), resourceCulture);
            }
        }
        
        internal static string SourceMessageContextFile {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616437214), resourceCulture);
            }
        }
        
        internal static string SourceMessageContextFileDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619838), resourceCulture);
            }
        }
        
        internal static string SourceMessageContextType {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436816), resourceCulture);
            }
        }
        
        internal static string SourceMessageContextTypeDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619780), resourceCulture);
            }
        }
        
        internal static string SourceMessageContextVariable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616437241), resourceCulture);
            }
        }
        
        internal static string SourceMessageContextVariableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619986), resourceCulture);
            }
        }
        
        internal static string SourceMessageFile {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436977), resourceCulture);
            }
        }
        
        internal static string SourceMessageFileDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619964), resourceCulture);
            }
        }
        
        internal static string SourceMessageType {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436733), resourceCulture);
            }
        }
        
        internal static string SourceMessageTypeDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616619905), resourceCulture);
            }
        }
        
        internal static string SourceMessageVariable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436757), resourceCulture);
            }
        }
        
        internal static string SourceMessageVariableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620134), resourceCulture);
            }
        }
        
        internal static string SourceTypeFile {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620111), resourceCulture);
            }
        }
        
        internal static string SourceTypeVariable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620066), resourceCulture);
            }
        }
        
        internal static string StringParsingError {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620057), resourceCulture);
            }
        }
        
        internal static string TargetHeaderFile {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616437035), resourceCulture);
            }
        }
        
        internal static string TargetHeaderFileDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620272), resourceCulture);
            }
        }
        
        internal static string TargetHeaderVariable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616437020), resourceCulture);
            }
        }
        
        internal static string TargetHeaderVariableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620246), resourceCulture);
            }
        }
        
        internal static string TargetKeyFile {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436873), resourceCulture);
            }
        }
        
        internal static string TargetKeyFileDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620216), resourceCulture);
            }
        }
        
        internal static string TargetKeyVariable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616437117), resourceCulture);
            }
        }
        
        internal static string TargetKeyVariableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620185), resourceCulture);
            }
        }
        
        internal static string TargetMessageContextFile {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616437183), resourceCulture);
            }
        }
        
        internal static string TargetMessageContextFileDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620414), resourceCulture);
            }
        }
        
        internal static string TargetMessageContextVariable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616437144), resourceCulture);
            }
        }
        
        internal static string TargetMessageContextVariableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620356), resourceCulture);
            }
        }
        
        internal static string TargetMessageFile {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436969), resourceCulture);
            }
        }
        
        internal static string TargetMessageFileDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620310), resourceCulture);
            }
        }
        
        internal static string TargetMessageVariable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616436929), resourceCulture);
            }
        }
        
        internal static string TargetMessageVariableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620539), resourceCulture);
            }
        }
        
        internal static string Task {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616453566), resourceCulture);
            }
        }
        
        internal static string TaskDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616590493), resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon TaskIcon {
            get {
                object obj = ResourceManager.GetObject(af.S.A.bme(1616590711), resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string TaskNotInitialized {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616590688), resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616507832), resourceCulture);
            }
        }
        
        internal static string Topics {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620508), resourceCulture);
            }
        }
        
        internal static string TopicsDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616620495), resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
