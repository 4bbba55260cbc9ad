/*
 * Gives the message-queue layer an AMQP 1.0 connection built on the Amqp library's SenderLink and
 * ReceiverLink. Connection holds host, credential, certificate and timeout settings, and
 * GetProducer and GetConsumer check them, merge them with per-call settings and obtain
 * ProducerWrapper or ConsumerWrapper objects through the Poolable GetInstance factory. Consumers
 * flatten AMQP properties, header, annotations and footer into a string dictionary, and producers
 * read the same property and header keys back before sending. A consumer can hold received
 * messages unaccepted until ConfirmMessagesDelivery accepts every held message for one connection
 * manager id, and can then release the connections.
 */
using Amqp;
using Amqp.Framing;
using Amqp.Types;
using WelreRio.MessageQueue;
using IConnection = WelreRio.MessageQueue.IConnection;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace WelreRio.AmqpClient
{
    internal sealed class Connection : IConnection
    {
        /// <summary>
        /// Runs once, before the first use of the Connection type, so the EnableStrongTls setting
        /// is applied before any wrapper opens an AMQP connection.
        /// </summary>
        static Connection()
        {
            WelreRio.SqlServer.SSIS.Utils.EnableStrongTls();
        }

        #region Supporting classes

        /// <summary>
        /// Receiving side. Each instance owns one ReceiverLink on a session taken from a shared
        /// connection wrapper. Depending on ConfirmMessageDelivery, it either accepts each message
        /// as soon as it arrives or keeps it in _outstandingMessages until ConfirmMessagesDelivery
        /// accepts it.
        /// </summary>
        public sealed class ConsumerWrapper : MessageQueue.Poolable, IConsumer
        {
            /// <summary>
            /// Shared connection obtained from AmqpConnectionHelper. ReleaseResources acts on this
            /// object, so it can affect every wrapper that uses the same connection.
            /// </summary>
            readonly AmqpConnectionHelper.ConnectionWrapper _connection;
            readonly bool _confirmMessage;
            /// <summary>
            /// Created only when ConfirmMessageDelivery is true, and null otherwise. Every use
            /// checks ConfirmMessageDelivery first, so the null queue is never touched.
            /// </summary>
            readonly ConcurrentQueue<Message> _outstandingMessages;
            readonly ReceiverLink _receiverLink;
            /// <summary>
            /// Copied from the connection's ClientHashCode. Equals and GetHashCode use only this
            /// value, so two consumers are equal whenever their connection wrappers report the same
            /// client hash code.
            /// </summary>
            readonly int _hashCode;

            #region ctors
            ConsumerWrapper(ClientConfigs config, string queue, bool confirmMessage, string originConnectionManager)
            {
                _confirmMessage = confirmMessage;
                // The fourth argument is nameof, so it is the literal "System". The producer
                // passes "Producer" in its place, which keeps consumer and producer connections
                // apart for the same config and queue.
                _connection = AmqpConnectionHelper.GetConnectionWrapper(config, originConnectionManager, queue, nameof(AmqpConnectionHelper.System));
                _hashCode = _connection.ClientHashCode;
                // The link name is "_receiverLink" followed by the hash code. For example, a hash
                // code of 42 gives "_receiverLink42". The name is the same for every consumer
                // built on the same connection.
                _receiverLink = new ReceiverLink(_connection.GetOrCreateSession(originConnectionManager), nameof(_receiverLink) + _hashCode, queue);

                // The mode is fixed at construction. If it is switched later, the queue's
                // existence no longer matches the checks in Consume, ConsumeBatch and
                // ConfirmMessagesDelivery.
                if (ConfirmMessageDelivery)
                    _outstandingMessages = new ConcurrentQueue<Message>();
            }
            #endregion

            public string ConnectionManagerId => _connection.ConnectionManagerId;

            /// <summary>
            /// Gets a pooled consumer. The pool key comes from the client config hashed together
            /// with the queue plus "System", and the lambda builds a new wrapper when GetInstance
            /// needs one. The cast assumes the pool returns a ConsumerWrapper for that key.
            /// </summary>
            public static IConsumer GetConsumerWrapper(
                bool retainSameConnection,
                ClientConfigs consumerConfig,
                string queue,
                bool confirmMessage,
                string originConnectionManager)
            {
                return (ConsumerWrapper)GetInstance(
                    consumerConfig.GetHashCode(queue + nameof(AmqpConnectionHelper.System)),
                    () => new ConsumerWrapper(consumerConfig, queue, confirmMessage, originConnectionManager),
                    retainSameConnection);
            }

            /// <summary>
            /// Waits up to sessionTimeout milliseconds for one message and returns null on timeout.
            /// The result carries the AMQP body as Value and a MessageContext dictionary whose keys
            /// are the Consts names. Produce can read the property and header entries back in.
            /// </summary>
            public IMessage Consume(int sessionTimeout)
            {
                QueueMessage rtnMessage = null;
                var message = _receiverLink.Receive(TimeSpan.FromMilliseconds(sessionTimeout));
                if (message != null)
                {
                    // Held mode: the message stays unaccepted until ConfirmMessagesDelivery runs.
                    // Otherwise it is accepted right away, before the context is built.
                    if (ConfirmMessageDelivery)
                        _outstandingMessages.Enqueue(message);
                    else
                        _receiverLink.Accept(message);

                    var rtnDic
                        = new Dictionary<string, string>();
                    Properties messageProperties
                        = message.Properties;
                    if (messageProperties != null)
                    {
                        if (messageProperties.GroupId != null)
                            rtnDic[Consts.GroupId] = messageProperties.GroupId;
                        // CreationTime and AbsoluteExpiryTime are always written when Properties
                        // exists, even if unset, and use the same DateFormat that Produce parses
                        // with.
                        rtnDic[Consts.CreationTime] = messageProperties.CreationTime.ToString(Consts.DateFormat);
                        rtnDic[Consts.AbsoluteExpiryTime] = messageProperties.AbsoluteExpiryTime.ToString(Consts.DateFormat);
                        if (messageProperties.ContentEncoding != null)
                            rtnDic[Consts.ContentEncoding] = messageProperties.ContentEncoding.ToString();
                        if (messageProperties.ContentType != null)
                            rtnDic[Consts.ContentType] = messageProperties.ContentType.ToString();
                        if (messageProperties.CorrelationId != null)
                            rtnDic[Consts.CorrelationId] = messageProperties.CorrelationId;
                        if (messageProperties.ReplyTo != null)
                            rtnDic[Consts.ReplyTo] = messageProperties.ReplyTo;
                        // GroupSequence is always written as a decimal uint, which matches the
                        // uint.TryParse in Produce.
                        rtnDic[Consts.GroupSequence] = messageProperties.GroupSequence.ToString();
                        if (messageProperties.Subject != null)
                            rtnDic[Consts.Subject] = messageProperties.Subject;
                        if (messageProperties.UserId != null)
                            rtnDic[Consts.UserId] = BitConverter.ToString(messageProperties.UserId);
                        if (messageProperties.MessageId != null)
                            rtnDic[Consts.MessageId] = messageProperties.MessageId;
                        if (messageProperties.To != null)
                            rtnDic[Consts.To] = messageProperties.To;
                        if (messageProperties.ReplyToGroupId != null)
                            rtnDic[Consts.ReplyToGroupId] = messageProperties.ReplyToGroupId;
                    }
                    Header messageHeader
                        = message.Header;
                    if (messageHeader != null)
                    {
                        rtnDic[Consts.Header_Durable] = messageHeader.Durable.ToString();
                        // Priority is written as lowercase hex without padding. For example,
                        // priority 10 becomes "a". Produce parses it with NumberStyles.HexNumber,
                        // so the value round-trips.
                        rtnDic[Consts.Header_Priority] = messageHeader.Priority.ToString("x");
                        rtnDic[Consts.Header_Ttl] = messageHeader.Ttl.ToString();
                        rtnDic[Consts.Header_FirstAcquirer] = messageHeader.FirstAcquirer.ToString();
                        rtnDic[Consts.Header_DeliveryCount] = messageHeader.DeliveryCount.ToString();
                    }
                    DeliveryAnnotations messageDeliveryAnnotations
                        = message.DeliveryAnnotations;
                    if (messageDeliveryAnnotations != null)
                    {
                        // The annotation, application property and footer entries are ToString
                        // text meant only for reading. Produce reads none of these keys.
                        rtnDic[Consts.DeliveryAnnotations_Descriptor] = messageDeliveryAnnotations.Descriptor.ToString();
                        rtnDic[Consts.DeliveryAnnotations_Map] = messageDeliveryAnnotations.Map.ToString();
                    }
                    MessageAnnotations messageMessageAnnotations
                        = message.MessageAnnotations;
                    if (messageMessageAnnotations != null)
                    {
                        rtnDic[Consts.MessageAnnotations_Descriptor] = messageMessageAnnotations.Descriptor.ToString();
                        rtnDic[Consts.MessageAnnotations_Map] = messageMessageAnnotations.Map.ToString();
                    }
                    ApplicationProperties messageApplicationProperties
                        = message.ApplicationProperties;
                    if (messageApplicationProperties != null)
                    {
                        rtnDic[Consts.ApplicationProperties_Descriptor] = messageApplicationProperties.Descriptor.ToString();
                        rtnDic[Consts.ApplicationProperties_Map] = messageApplicationProperties.Map.ToString();
                    }
                    Footer messageFooter
                        = message.Footer;
                    if (messageFooter != null)
                    {
                        rtnDic[Consts.Footer_Descriptor] = messageFooter.Descriptor.ToString();
                        rtnDic[Consts.Footer_Map] = messageFooter.Map.ToString();
                    }
                    // Key and Headers stay null; only Value and MessageContext are set for AMQP
                    // messages.
                    rtnMessage = new QueueMessage(message.Body)
                    {
                        MessageContext = rtnDic
                    };
                }
                return rtnMessage;
            }

            /// <summary>
            /// Receives up to batchSize messages, each with its own sessionTimeout wait, and stops
            /// at the first timeout. The do-while always tries at least once, so a batchSize of 0
            /// or less still returns up to one message. Batch results carry only the body, with no
            /// MessageContext.
            /// </summary>
            public List<IMessage> ConsumeBatch(int batchSize, int sessionTimeout)
            {
                List<IMessage> messages = new List<IMessage>();
                List<Message> outstandingMessages = new List<Message>();
                do
                {
                    var message = _receiverLink.Receive(TimeSpan.FromMilliseconds(sessionTimeout));
                    if (message == null) break;
                    if (ConfirmMessageDelivery)
                        _outstandingMessages.Enqueue(message);
                    else
                        outstandingMessages.Add(message);

                    messages.Add(new QueueMessage(message.Body));
                } while (messages.Count < batchSize);

                if (!ConfirmMessageDelivery)
                {
                    foreach (var outstandingMessage in outstandingMessages)
                        _receiverLink.Accept(outstandingMessage);
                }

                return messages;
            }

            /// <summary>
            /// Confirms every pooled consumer that Find returns with a matching connection manager
            /// id and adds up their cleared counts. The result is the AND of each wrapper's result.
            /// It is true with a count of 0 when nothing matches, and false if any matching wrapper
            /// is not in held mode.
            /// </summary>
            public static bool ConfirmMessagesByConnectionManagerId(string connectionManagerId, out long clearedMessagesCount)
            {
                bool success = true;
                long count = 0;
                foreach (var consumerWrapper in Find<ConsumerWrapper>().Where(c => c.ConnectionManagerId == connectionManagerId))
                {
                    success &= consumerWrapper.ConfirmMessagesDelivery(out long itemCount);
                    count += itemCount;
                }
                clearedMessagesCount = count;
                return success;
            }

            /// <summary>
            /// Returns false with a count of 0 when the consumer is not in held mode. Otherwise it
            /// accepts queued messages in arrival order until the queue is empty and returns true.
            /// </summary>
            public bool ConfirmMessagesDelivery(out long clearedMessagesCount)
            {
                clearedMessagesCount = 0;
                if (!ConfirmMessageDelivery)
                    return false;

                // The message is peeked, accepted and only then dequeued, so if Accept throws,
                // that message stays at the head of the queue for the next call.
                while (_outstandingMessages.TryPeek(out var message))
                {
                    _receiverLink.Accept(message);
                    _outstandingMessages.TryDequeue(out message);
                    clearedMessagesCount ++;
                }
                    
                return true;
            }

            /// <summary>
            /// Releases the shared connection of each matching pooled consumer. The wrappers
            /// themselves stay in whatever state Poolable keeps them in.
            /// </summary>
            public static void CloseConnectionByManagerId(string connectionManagerId)
            {
                foreach (var consumerWrapper in Find<ConsumerWrapper>().Where(c => c.ConnectionManagerId == connectionManagerId))
                    consumerWrapper.ReleaseResources();
            }

            /// <summary>
            /// Has no per-wrapper work when going idle; the link and connection stay open.
            /// </summary>
            public override void GoIdle()
            {
            }

            /// <summary>
            /// Releases the shared connection wrapper, not only this consumer's link.
            /// </summary>
            public override void ReleaseResources()
            {
                _connection.ReleaseResources();
            }

            public void Close()
            {
                Dispose();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ConsumerWrapper);
            }

            /// <summary>
            /// Compares only the connection client hash codes, so consumers on different queues
            /// over the same connection count as equal.
            /// </summary>
            public bool Equals(ConsumerWrapper other)
            {
                return other != null && _hashCode == other.GetHashCode();
            }

            public override int GetHashCode()
            {
                return _hashCode;
            }

            /// <summary>
            /// True when the constructor's confirmMessage flag was false. That case selects held
            /// mode, where messages wait in _outstandingMessages for ConfirmMessagesDelivery.
            /// </summary>
            bool ConfirmMessageDelivery
                => !_confirmMessage;
        }

        /// <summary>
        /// Sending side. Each instance owns one SenderLink on a session from a shared connection
        /// wrapper, and turns a byte payload plus an optional context dictionary into an AMQP
        /// message.
        /// </summary>
        public sealed class ProducerWrapper : MessageQueue.Poolable, IProducer
        {
            readonly int _hashCode;
            readonly SenderLink _senderLink;
            readonly AmqpConnectionHelper.ConnectionWrapper _connection;

            ProducerWrapper(ClientConfigs config, string queue, string originConnectionManager)
            {
                // The role name is "Producer", so for the same config and queue this obtains a
                // different connection wrapper from the consumer's "System" one.
                _connection = AmqpConnectionHelper.ConnectionWrapper.GetConnectionWrapper(config, queue, nameof(AmqpConnectionHelper.Producer), originConnectionManager);
                _hashCode = _connection.ClientHashCode;
                // The link name adds DateTime.Now.Ticks, so two producers built on the same
                // connection at different ticks get different link names. The session is requested
                // with an empty id, unlike the consumer, which passes the connection manager id.
                _senderLink = new SenderLink(_connection.GetOrCreateSession(string.Empty), nameof(_senderLink) + _hashCode + DateTime.Now.Ticks, queue);
            }

            public string ConnectionManagerId => _connection.ConnectionManagerId;

            /// <summary>
            /// Gets a pooled producer keyed by the config hashed with the queue plus "Producer".
            /// The lambda builds a new wrapper when GetInstance needs one.
            /// </summary>
            public static IProducer GetProducerWrapper(
                bool retainSameConnection,
                ClientConfigs clientConfig,
                string queue,
                string originConnectionManager)
            {
                return (ProducerWrapper)GetInstance(
                    clientConfig.GetHashCode(queue + nameof(AmqpConnectionHelper.Producer)),
                    () => new ProducerWrapper(clientConfig, queue, originConnectionManager),
                    retainSameConnection);
            }

            /// <summary>
            /// Sends value as the AMQP body. The key and headers arguments are not used. Known
            /// context keys set Properties and Header fields, and unknown keys are ignored. Any key
            /// that fails to parse throws before Send, so nothing is sent. Properties or Header is
            /// attached only when at least one of its keys is present.
            /// </summary>
            public void Produce(byte[] value, byte[] key, Dictionary<string, byte[]> headers, Dictionary<string, string> messageContext)
            {
                Amqp.Message message = new Amqp.Message(value);
                if (messageContext != null)
                {
                    Properties messageProperties
                        = null;
                    if (messageContext.TryGetValue(Consts.GroupId, out string messageGroupId))
                    {
                        messageProperties = new Properties();
                        messageProperties.GroupId = messageGroupId;
                    }
                    DateTime messageCreationTime;
                    if (messageContext.TryGetValue(Consts.CreationTime, out string messageCreationTimeString))
                    {
                        messageProperties = messageProperties ?? new Properties();
                        // Both AssumeUniversal and AdjustToUniversal are set, so the parsed time
                        // is read as UTC and kept in UTC. For example, "2000-01-02T03:04:05.006Z"
                        // yields 03:04:05.006 UTC.
                        if (!DateTime.TryParseExact(messageCreationTimeString, Consts.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out messageCreationTime))
                            throw new Exception(string.Format(Res.Connections.CannotParseAMQPProperty_1P, string.Format(Res.CommonSharedLocalization.CannotParseException, Consts.DateFormat, Consts.CreationTime)));
                        messageProperties.CreationTime = messageCreationTime;
                    }
                    DateTime expiryTime;
                    if (messageContext.TryGetValue(Consts.AbsoluteExpiryTime, out string expiryTimeString))
                    {
                        messageProperties = messageProperties ?? new Properties();
                        if (!DateTime.TryParseExact(expiryTimeString, Consts.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out expiryTime))
                            throw new Exception(string.Format(Res.Connections.CannotParseAMQPProperty_1P, string.Format(Res.CommonSharedLocalization.CannotParseException, Consts.DateFormat, Consts.AbsoluteExpiryTime)));
                        messageProperties.AbsoluteExpiryTime = expiryTime;
                    }
                    if (messageContext.TryGetValue(Consts.ContentEncoding, out string contentEncoding))
                    {
                        messageProperties = messageProperties ?? new Properties();
                        messageProperties.ContentEncoding = new Symbol(contentEncoding);
                    }
                    if (messageContext.TryGetValue(Consts.ContentType, out string contentType))
                    {
                        messageProperties = messageProperties ?? new Properties();
                        messageProperties.ContentType = new Symbol(contentType);
                    }
                    if (messageContext.TryGetValue(Consts.CorrelationId, out string correlationId))
                    {
                        messageProperties = messageProperties ?? new Properties();
                        messageProperties.CorrelationId = correlationId;
                    }
                    if (messageContext.TryGetValue(Consts.ReplyTo, out string replyTo))
                    {
                        messageProperties = messageProperties ?? new Properties();
                        messageProperties.ReplyTo = replyTo;
                    }
                    if (messageContext.TryGetValue(Consts.GroupSequence, out string groupSequenceString))
                    {
                        // Parsed before Properties is created, so a bad value throws without
                        // creating an object. It must fit a uint, so negative or larger values
                        // throw.
                        if (!uint.TryParse(groupSequenceString, out var groupSequence))
                            throw new Exception(string.Format(Res.Connections.CannotParseAMQPProperty_1P, string.Format(Res.CommonSharedLocalization.CannotParseException, "uint", Consts.GroupSequence)));
                        messageProperties = messageProperties ?? new Properties();
                        messageProperties.GroupSequence = groupSequence;
                    }
                    if (messageContext.TryGetValue(Consts.Subject, out string subject))
                    {
                        messageProperties = messageProperties ?? new Properties();
                        messageProperties.Subject = subject;
                    }
                    if (messageContext.TryGetValue(Consts.UserId, out string userIdString))
                    {
                        messageProperties = messageProperties ?? new Properties();
                        // Expects the hyphenated hex form produced by Consume. For example,
                        // "01-AB" gives bytes {0x01, 0xAB}. An empty string splits into one empty
                        // part, which fails to parse and throws.
                        var UserIdAsString = userIdString.Split('-');
                        var userId = new byte[UserIdAsString.Length];
                        for (int i = 0; i < UserIdAsString.Length; i++)
                        {
                            if (!byte.TryParse(UserIdAsString[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte b))
                                throw new Exception(string.Format(Res.Connections.CannotParseAMQPProperty_1P, string.Format(Res.CommonSharedLocalization.CannotParseException, "string", Consts.UserId)));
                            userId[i] = b;
                        }
                        messageProperties.UserId = userId;
                    }
                    if (messageContext.TryGetValue(Consts.MessageId, out string messageId))
                    {
                        messageProperties = messageProperties ?? new Properties();
                        messageProperties.MessageId = messageId;
                    }
                    if (messageContext.TryGetValue(Consts.To, out string To))
                    {
                        messageProperties = messageProperties ?? new Properties();
                        messageProperties.To = To;
                    }
                    if (messageContext.TryGetValue(Consts.ReplyToGroupId, out string replyToGroupId))
                    {
                        messageProperties = messageProperties ?? new Properties();
                        messageProperties.ReplyToGroupId = replyToGroupId;
                    }
                    Header messageHeader
                        = null;
                    if (messageContext.TryGetValue(Consts.Header_Durable, out string messageHeaderDurable))
                    {
                        if (!bool.TryParse(messageHeaderDurable, out var durable))
                            throw new Exception(string.Format(Res.Connections.CannotParseAMQPProperty_1P, Consts.Header_Durable));
                        // Durable is the first header key checked, so a new Header here cannot
                        // overwrite one built earlier. The later keys use ?? to reuse it.
                        messageHeader = new Header();
                        messageHeader.Durable = durable;
                    }
                    if (messageContext.TryGetValue(Consts.Header_Priority, out string messageHeaderPriority))
                    {
                        // Parsed as hex to match Consume's "x" format. For example, "a" gives
                        // priority 10 and "1ff" overflows a byte and throws.
                        if (!byte.TryParse(messageHeaderPriority, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var priority))
                            throw new Exception(string.Format(Res.Connections.CannotParseAMQPProperty_1P, Consts.Header_Priority));
                        messageHeader = messageHeader ?? new Header();
                        messageHeader.Priority = priority;
                    }
                    if (messageContext.TryGetValue(Consts.Header_Ttl, out string messageHeaderTtl))
                    {
                        if (!uint.TryParse(messageHeaderTtl, out var ttl))
                            throw new Exception(string.Format(Res.Connections.CannotParseAMQPProperty_1P, Consts.Header_Ttl));
                        messageHeader = messageHeader ?? new Header();
                        messageHeader.Ttl = ttl;
                    }
                    if (messageContext.TryGetValue(Consts.Header_FirstAcquirer, out string messageHeaderFirstAcquirer))
                    {
                        if (!bool.TryParse(messageHeaderFirstAcquirer, out var firstAcquired))
                            throw new Exception(string.Format(Res.Connections.CannotParseAMQPProperty_1P, Consts.Header_FirstAcquirer));
                        messageHeader = messageHeader ?? new Header();
                        messageHeader.FirstAcquirer = firstAcquired;
                    }
                    if (messageContext.TryGetValue(Consts.Header_DeliveryCount, out string messageHeaderDeliveryCount))
                    {
                        if (!uint.TryParse(messageHeaderDeliveryCount, out var deliveryCount))
                            throw new Exception(string.Format(Res.Connections.CannotParseAMQPProperty_1P, Consts.Header_DeliveryCount));
                        messageHeader = messageHeader ?? new Header();
                        messageHeader.DeliveryCount = deliveryCount;
                    }
                    // The Properties and Header objects are attached only now, after every key has
                    // parsed, so a failure partway through leaves the message unsent.
                    if (messageProperties != null)
                        message.Properties = messageProperties;
                    if (messageHeader != null)
                        message.Header = messageHeader;
                }
                _senderLink.Send(message);
            }

            /// <summary>
            /// No per-wrapper work when going idle; the sender link stays open.
            /// </summary>
            public override void GoIdle()
            {
            }

            /// <summary>
            /// Releases the shared connection wrapper, which other producers using the same
            /// connection also rely on.
            /// </summary>
            public override void ReleaseResources()
            {
                _connection.ReleaseResources();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ProducerWrapper);
            }

            /// <summary>
            /// Equality uses only the connection client hash code, as in ConsumerWrapper.
            /// </summary>
            public bool Equals(ProducerWrapper other)
            {
                return other != null && _hashCode == other.GetHashCode();
            }

            public override int GetHashCode()
            {
                return _hashCode;
            }
        }

        /// <summary>
        /// Plain message holder returned to callers. Consume fills Value and MessageContext, while
        /// ConsumeBatch fills only Value.
        /// </summary>
        public sealed class QueueMessage : IMessage
        {
            public QueueMessage(object value)
            {
                Value = value;
            }

            public object Value { get; set; }
            public byte[] Key { get; set; }
            public Dictionary<string, byte[]> Headers { get; set; }
            public Dictionary<string, string> MessageContext { get; set; }
        }

        /// <summary>
        /// Property set shown for this connection type. It adds a Queue setting for send and
        /// receive actions and reports which message parts the UI should offer.
        /// </summary>
        sealed class SpecificConnectionUIProperties : ConnectionUIPropertiesSet
        {
            #region Custom properties
            [SqlServer.SSIS.LocalizablePropertyDescription(typeof(Res.MessageQueue), nameof(Res.MessageQueue.QueueDescription))]
            [SqlServer.SSIS.LocalizablePropertyCategory(typeof(Res.MessageQueue), nameof(Res.MessageQueue.AmqpCategory))]
            [System.ComponentModel.Browsable(true)]
            [ActionType(SqlServer.SSIS.MessageQueueTaskPlus.ActionTypes.Send, SqlServer.SSIS.MessageQueueTaskPlus.ActionTypes.Receive)]
            [SqlServer.SSIS.LocalizablePropertyName(typeof(Res.MessageQueue), nameof(Res.MessageQueue.Queue))]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            public string Queue
            {
                // Reads and writes the m_queueId field, which this class does not declare.
                get { return m_queueId; }
                set { m_queueId = value; }
            }
            #endregion

            #region Public handlers
            /// <summary>
            /// False because Produce ignores the key argument and Consume never sets Key.
            /// </summary>
            public override bool IsKeyAvailable()
            {
                return false;
            }

            /// <summary>
            /// False for the same reason: Produce ignores headers, and neither consume method fills
            /// Headers.
            /// </summary>
            public override bool IsHeaderAvailable()
            {
                return false;
            }

            /// <summary>
            /// True because Consume fills MessageContext and Produce reads property and header keys
            /// from it.
            /// </summary>
            public override bool IsMessageContextAvailable()
            {
                return true;
            }
            #endregion
        }

        #endregion

        #region Consts
        static class Consts
        {
            public const string HostPortDelimiter = ":";
            /// <summary>
            /// A port of -1 means no port was given, so HostAndPort shows the host alone.
            /// </summary>
            public const int PortDefaultValue = -1;
            public const string DefaultScheme = "Amqp";

            // Used for creation/experation properties
            public const string DateFormat = "yyyy-MM-ddTHH:mm:ss.fffZ";

            /// <summary>
            /// These names are the MessageContext keys that Consume writes and Produce reads.
            /// Renaming one changes the contract on both sides at once.
            /// </summary>
            public const string Properties = nameof(Properties);
            public const string GroupId = nameof(GroupId);
            public const string CreationTime = nameof(CreationTime);
            public const string AbsoluteExpiryTime = nameof(AbsoluteExpiryTime);
            public const string ContentEncoding = nameof(ContentEncoding);
            public const string ContentType = nameof(ContentType);
            public const string CorrelationId = nameof(CorrelationId);
            public const string ReplyTo = nameof(ReplyTo);
            public const string GroupSequence = nameof(GroupSequence);
            public const string Subject = nameof(Subject);
            public const string UserId = nameof(UserId);
            public const string MessageId = nameof(MessageId);
            public const string To = nameof(To);
            public const string ReplyToGroupId = nameof(ReplyToGroupId);
            /// <summary>
            /// Dotted names keep header, annotation and footer entries apart from Properties
            /// entries in the same flat dictionary.
            /// </summary>
            public const string Header_Durable = "Header.Durable";
            public const string Header_Priority = "Header.Priority";
            public const string Header_Ttl = "Header.Ttl";
            public const string Header_FirstAcquirer = "Header.FirstAcquirer";
            public const string Header_DeliveryCount = "Header.DeliveryCount";
            public const string DeliveryAnnotations_Descriptor = "DeliveryAnnotations.Descriptor";
            public const string DeliveryAnnotations_Map = "DeliveryAnnotations.Map";
            public const string MessageAnnotations_Descriptor = "MessageAnnotations.Descriptor";
            public const string MessageAnnotations_Map = "MessageAnnotations.Map";
            public const string ApplicationProperties_Descriptor = "ApplicationProperties.Descriptor";
            public const string ApplicationProperties_Map = "ApplicationProperties.Map";
            public const string Footer_Descriptor = "Footer.Descriptor";
            public const string Footer_Map = "Footer.Map";
        }
        #endregion

        string _host = string.Empty;
        int _port = -1;
        string _path = string.Empty;
        string _username = string.Empty;
        string _password = string.Empty;
        string _scheme = Consts.DefaultScheme;
        /// <summary>
        /// Stored in seconds. ServerTimeoutInSeconds exposes it directly, and ServerTimeoutInMs
        /// converts it to and from milliseconds.
        /// </summary>
        int _timeout = 10;
        string _clientCertificatePath = string.Empty;
        string _clientCertificatePassword = string.Empty;
        bool _checkForCertificateRevocation = false;
        /// <summary>
        /// Passed to GetInstance as retainSameConnection for every producer and consumer this
        /// connection builds.
        /// </summary>
        bool _useSameClient = true;

        readonly WelreRio.SqlServer.SSIS.ConnectionSerializationHelper<Connection> _SerializationHelper;
        /// <summary>
        /// Holds the last producer or consumer returned by GetProducer or GetConsumer. Close
        /// disposes only that one.
        /// </summary>
        object _client;
        
        public Connection()
        {
            _SerializationHelper = new WelreRio.SqlServer.SSIS.ConnectionSerializationHelper<Connection>(this);
        }

        /// <summary>
        /// Has nothing to dispose. Wrappers are released through Close or
        /// CloseConnectionByManagerId.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Builds the merged client config, which throws if VerifyConfiguration reports an error,
        /// and gets a pooled producer. The returned object replaces any earlier client kept in
        /// _client.
        /// </summary>
        public IProducer GetProducer(Dictionary<string, string> producerAdditionalConfig, string queue, string connectionManagerId)
        {
            _client = ProducerWrapper.GetProducerWrapper(
                        _useSameClient,
                        new ClientConfigs(GetClientConfig(producerAdditionalConfig)),
                        queue,
                        connectionManagerId);
            return (IProducer)_client;
        }

        /// <summary>
        /// Same flow as GetProducer. confirmMessage is passed through, and false puts the consumer
        /// in held mode.
        /// </summary>
        public IConsumer GetConsumer(Dictionary<string, string> consumerAdditionalConfig, string queue, bool confirmMessage, string connectionManagerId = "")
        {
            _client = ConsumerWrapper.GetConsumerWrapper(
                        _useSameClient,
                        new ClientConfigs(GetClientConfig(consumerAdditionalConfig)),
                        queue,
                        confirmMessage,
                        connectionManagerId);
            return (IConsumer)_client;
        }

        /// <summary>
        /// Returns the caller's extra settings combined with the serialized connection settings.
        /// The final ToDictionary throws ArgumentException if the same key comes from both sources,
        /// and a null additionalConfig makes the first ToDictionary throw.
        /// </summary>
        Dictionary<string, string> GetClientConfig(Dictionary<string, string> additionalConfig)
        {
            var error = VerifyConfiguration();
            if (!string.IsNullOrEmpty(error))
                throw new Exception(error);
            var outputDic = additionalConfig.ToDictionary(k => k.Key, v => v.Value)
                .Concat(_SerializationHelper.GetClientConfigs()).ToDictionary(c => c.Key, c => c.Value);
            return outputDic;
        }

        /// <summary>
        /// Checks the settings, opens a session on a fresh connection wrapper, asks the user for a
        /// queue name in a dialog, and then waits up to ServerTimeoutInSeconds on a receiver link
        /// to that queue. A blank name throws before any link is created.
        /// </summary>
        public void VerifyConnectivity()
        {
            var error = VerifyConfiguration();
            if (!string.IsNullOrEmpty(error))
                throw new Exception(error);

            var verificationConManager = AmqpConnectionHelper.GetConnectionWrapper(
                new ClientConfigs(_SerializationHelper.GetClientConfigs()), 
                string.Empty, 
                string.Empty, 
                string.Empty);
            var session = verificationConManager.CreateSession();
            // Interaction.InputBox shows a modal dialog, so this method needs an interactive
            // desktop session.
            var queue = Microsoft.VisualBasic.Interaction.InputBox(Res.Connections.TestInputQueuePrompt, Res.Connections.TestQueueName, "");
            if (string.IsNullOrWhiteSpace(queue))
                throw new Exception(Res.Connections.QueueNameIsEmpty);

            // Ticks are appended to make each verification link name different.
            var verificationLink = new ReceiverLink(session, "verificationLink" + DateTime.Now.Ticks, queue);

            verificationLink.Receive(TimeSpan.FromSeconds(ServerTimeoutInSeconds));

            session.Close();
        }

        /// <summary>
        /// The getter leaves sensitive properties out of the string. Both setters pass the string
        /// to the same parser in the helper.
        /// </summary>
        public string ConnectionString
        {
            get { return _SerializationHelper.GetConnectionStringFromConfigs(withSensitivityProperties: false); }
            set { _SerializationHelper.SetConfigsForConnectionString(value); }
        }

        /// <summary>
        /// Same as ConnectionString, except the getter passes withSensitivityProperties true.
        /// </summary>
        public string FullConnectionString
        {
            get { return _SerializationHelper.GetConnectionStringFromConfigs(withSensitivityProperties: true); }
            set { _SerializationHelper.SetConfigsForConnectionString(value); }
        }

        /// <summary>
        /// Accepts all held messages of consumers with this connection manager id. When asked, it
        /// then releases their connections. The success flag reflects only the confirm step.
        /// </summary>
        public bool ConfirmMessagesDelivery(string connectionManagerId, bool closeConnectionAfterConfirming, out long clearedMessagesCount)
        {
            var success = ConsumerWrapper.ConfirmMessagesByConnectionManagerId(connectionManagerId, out clearedMessagesCount);
            if (closeConnectionAfterConfirming)
                ConsumerWrapper.CloseConnectionByManagerId(connectionManagerId);
            return success;
        }

        public int ServerTimeoutInSeconds
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        /// <summary>
        /// Combines host and port as "host:port", or gives the bare host when the port is -1.
        /// </summary>
        public string HostAndPort
        {
            get
            {
                return _port != Consts.PortDefaultValue ? string.Join(Consts.HostPortDelimiter, _host, _port) : _host;
            }
            set
            {
                // Empty parts are removed. For example, "broker:5672" gives host "broker" and port
                // 5672, while "broker" or "broker:x" give port -1. An empty or ":"-only value
                // leaves no parts and splits[0] throws, and null throws as well.
                var splits = value.Split(new[] { Consts.HostPortDelimiter }, StringSplitOptions.RemoveEmptyEntries);
                _host = splits[0];
                if (splits.Length > 1 && int.TryParse(splits[1], out var tempInt))
                    _port = tempInt;
                else
                    _port = Consts.PortDefaultValue;
            }
        }

        [SqlServer.SSIS.ClientConfigurationProperty("Host", "HostName")]
        public string Host { get { return _host; } set { _host = value; } }

        [SqlServer.SSIS.ClientConfigurationProperty("Port", "Port")]
        public int Port { get { return _port; } set { _port = value; } }

        [SqlServer.SSIS.ClientConfigurationProperty("Path", "Path")]
        public string Path { get { return _path; } set { _path = value; } }

        [SqlServer.SSIS.ClientConfigurationProperty("Username", "UserName")]
        public string Username { get { return _username; } set { _username = value; } }

        [SqlServer.SSIS.ClientConfigurationProperty("Password", "Password", true)]
        public string Password { get { return _password; } set { _password = value; } }

        [SqlServer.SSIS.ClientConfigurationProperty("Scheme", "Scheme")]
        public string Scheme { get { return _scheme; } set { _scheme = value; } }

        /// <summary>
        /// Converts the Scheme string with Enum.Parse, which is case-sensitive by default. A Scheme
        /// that matches no enum name throws ArgumentException, and that exception also reaches
        /// VerifyConfiguration through IsCertificateNeeded.
        /// </summary>
        public SqlServer.SSIS.AmqpConnectionManager.Schemes SelectedScheme
        {
            get
            {
                return (WelreRio.SqlServer.SSIS.AmqpConnectionManager.Schemes)Enum.Parse(typeof(SqlServer.SSIS.AmqpConnectionManager.Schemes), _scheme);
            }
            set
            {
                _scheme = value.ToString();
            }
        }

        /// <summary>
        /// Same value as ServerTimeoutInSeconds in milliseconds. The setter uses integer division,
        /// so 2500 becomes 2 seconds and reads back as 2000. Values of 0 or less store 0.
        /// </summary>
        [SqlServer.SSIS.ClientConfigurationProperty("RequestedConnectionTimeout", "RequestedConnectionTimeout")]
        public int ServerTimeoutInMs
        {
            get
            {
                return _timeout * 1000;
            }
            set
            {
                _timeout = value > 0 ? value / 1000 : 0;
            }
        }

        [SqlServer.SSIS.ClientConfigurationProperty("ClientCertificatePath", "ClientCertificatePath")]
        public string ClientCertificatePath
        {
            get { return _clientCertificatePath; }
            set { _clientCertificatePath = value; }
        }

        [SqlServer.SSIS.ClientConfigurationProperty("ClientCertificatePassword", "ClientCertificatePassword", true)]
        public string ClientCertificatePassword
        {
            get { return _clientCertificatePassword; }
            set { _clientCertificatePassword = value; }
        }

        [SqlServer.SSIS.ConnectionManagerProperty("CheckForCertificateRevocation", false)]
        public bool CheckClientCertificateRevocation
        {
            get { return _checkForCertificateRevocation; }
            set { _checkForCertificateRevocation = value; }
        }

        [SqlServer.SSIS.ConnectionManagerProperty("RetainSameConnection", false)]
        public bool RetainSameConnection
        {
            get { return _useSameClient; }
            set { _useSameClient = value; }
        }

        /// <summary>
        /// Return a new instance of the connection with the main properties
        /// </summary>
        public Connection PartialClone()
        {
            var rtnConnection
                = new Connection
                {
                    _host = _host,
                    _port = _port,
                    _path = _path,
                    _scheme = _scheme,
                    _username = _username,
                    _password = _password,
                    _timeout = _timeout,
                    _useSameClient = _useSameClient,
                    _clientCertificatePath = _clientCertificatePath,
                    _clientCertificatePassword = _clientCertificatePassword,
                    _checkForCertificateRevocation = _checkForCertificateRevocation
            };
            return rtnConnection;
        }

        /// <summary>
        /// Disposes only the most recent client from GetProducer or GetConsumer. Earlier clients
        /// are left as they are, and nothing happens if none was created.
        /// </summary>
        public void Close()
        {
            (_client as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Returns an error message, or null when the settings are usable. The certificate file is
        /// checked only for the Amqps scheme with a non-empty path, so an empty path passes.
        /// </summary>
        string VerifyConfiguration()
        {
            if (string.IsNullOrEmpty(Host))
                return Res.Connections.InvalidServerHost;
            
            if (IsCertificateNeeded() && !string.IsNullOrEmpty(ClientCertificatePath) && !File.Exists(ClientCertificatePath))
                return Res.Connections.InvalidCertificateFilePath;

            return null;
        }

        /// <summary>
        /// Depends on SelectedScheme, so an unparseable Scheme string throws here.
        /// </summary>
        bool IsCertificateNeeded()
        {
            return SelectedScheme == SqlServer.SSIS.AmqpConnectionManager.Schemes.Amqps;
        }

        /// <summary>
        /// Returns a new property set on each call; no state is shared between calls.
        /// </summary>
        public MessageQueue.IConnectionUIPropertiesSet GetProperties()
        {
            return new SpecificConnectionUIProperties();
        }
    }
}
