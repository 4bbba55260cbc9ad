/*
 * Adapts RabbitMQ to the WelreRio message-queue interfaces. A Connection holds server, credential,
 * timeout, SSL and certificate settings, and converts them to and from connection strings through
 * a serialization helper. GetProducer and GetConsumer first check that a host is set and merge the
 * caller's configs with the helper's. They then ask the Poolable base for an instance keyed by the
 * configs' hash for the queue, passing a factory lambda that builds a new wrapper. A consumer
 * built with confirmMessageDelivery false queues delivery tags until ConfirmMessagesDelivery runs
 * for the same connection manager ID; otherwise ConsumeBatch confirms its own tags before
 * returning. SpecificConnectionUIProperties supplies the property-grid fields for queue and
 * exchange options, and QueueMessage carries a received body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Management;
using System.Collections.Concurrent;
using System.Threading;
using WelreRio.SqlServer.SSIS;
using WelreRio.MessageQueue;
using System.Collections;
using RabbitMQ.Client;

namespace WelreRio.RabbitMq
{
    sealed class Connection : WelreRio.MessageQueue.IConnection
    {
        private string m_host = string.Empty;
        /// <summary>
        /// Starts at Consts.PortDefaultValue (-1), the sentinel that HostAndPort reads as "no
        /// explicit port".
        /// </summary>
        private int m_port = Consts.PortDefaultValue;
        private string m_virtualHost = string.Empty;
        private string m_userName = string.Empty;
        private string m_password = string.Empty;
        /// <summary>
        /// Set by the last GetProducer or GetConsumer call and returned by GetConnectionManagerID;
        /// it stays null until one of them runs, and PartialClone does not copy it.
        /// </summary>
        private string m_connectionManagerId;
        /// <summary>
        /// Created in the constructor and bound to this instance; every connection-string and
        /// client-config call goes through it, so it must exist before any of them is used.
        /// </summary>
        private ConnectionSerializationHelper<Connection> m_ClientConfigsHelper;

        /// <summary>
        /// Stored in seconds; DEFAULT_REQUESTED_CONNECTION_TIMEOUT is 10, so ServerTimeoutInMs
        /// reads 10000 until changed.
        /// </summary>
        int m_serverTimeoutSeconds = DEFAULT_REQUESTED_CONNECTION_TIMEOUT;

        [ClientConfigurationProperty("RequestedConnectionTimeout", "RequestedConnectionTimeout", false)]
        public int ServerTimeoutInMs
        {
            get { return m_serverTimeoutSeconds * 1000; }
            // Integer division drops sub-second parts, and non-positive input clamps to 0. For
            // example, setting 1500 stores 1 and reads back as 1000, while setting -5 stores 0.
            set { m_serverTimeoutSeconds = value > 0 ? value / 1000 : 0; }
        }

        /// <summary>
        /// ConnectionString and FullConnectionString hand their setters to the same helper call;
        /// their getters differ only in the flag passed to GetConnectionStringFromConfigs.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return m_ClientConfigsHelper.GetConnectionStringFromConfigs(false);
            }
            set
            {
                m_ClientConfigsHelper.SetConfigsForConnectionString(value);
            }
        }

        public string FullConnectionString
        {
            get
            {
                return m_ClientConfigsHelper.GetConnectionStringFromConfigs(true);
            }
            set
            {
                m_ClientConfigsHelper.SetConfigsForConnectionString(value);
            }
        }

        private string m_certificatePath = string.Empty;
        private string m_certificatePassword = string.Empty;
        private bool m_certificateValidate;
        private bool m_sslEnabled = DEFAULT_SSL_ENABLED;
        /// <summary>
        /// Defaults to true and is passed to the pool as retainSameConnection whenever a producer
        /// or consumer is requested.
        /// </summary>
        private bool m_isRetainSameConnection = DEFAULT_RETAIN_SAME_CONNECTION;

        /// <summary>
        /// Runs once, before the first instance is created or any static member is used, so
        /// Utils.EnableStrongTls has already run before this type opens any connection.
        /// </summary>
        static Connection()
        {
            Utils.EnableStrongTls();
        }

        /// <summary>
        /// This is the only place the helper is set; PartialClone goes through this constructor
        /// too, so every clone gets its own helper.
        /// </summary>
        public Connection()
        {
            // initialize configs manager with this ConnectionManager instance
            m_ClientConfigsHelper = new ConnectionSerializationHelper<Connection>(this);
        }

        /// <summary>
        /// Empty. Disposing the held wrapper is done by Close, and releasing connections by the
        /// per-manager-ID close methods, not here.
        /// </summary>
        public void Dispose()
        {}

        /// <summary>
        /// Host validation happens inside GetExpressionEngineCustomizedDictionary, so an empty Host
        /// throws before any pool lookup. The wrapper is kept in m_queueClientWrapper so that Close
        /// can dispose the most recently obtained client.
        /// </summary>
        public IProducer GetProducer(Dictionary<string, string> in_ClientConfigs, string in_queue, string in_connectionManagerID)
        {
            m_connectionManagerId = in_connectionManagerID;

            m_queueClientWrapper = ProducerWrapper.GetProducerWrapper(RetainSameConnection, in_connectionManagerID, new ClientConfigs(GetExpressionEngineCustomizedDictionary(in_ClientConfigs)), in_queue);
            return m_queueClientWrapper as IProducer;
        }

        /// <summary>
        /// in_confirmMessage becomes the consumer's m_confirmMessageDelivery, which decides whether
        /// delivery tags are queued for a later ConfirmMessagesDelivery call.
        /// </summary>
        public IConsumer GetConsumer(Dictionary<string, string> in_ClientConfigs, string in_queue, bool in_confirmMessage, string in_connectionManagerID)
        {
            m_connectionManagerId = in_connectionManagerID;

            m_queueClientWrapper = ConsumerWrapper.GetConsumerWrapper(
                    RetainSameConnection
                    , new ClientConfigs(GetExpressionEngineCustomizedDictionary(in_ClientConfigs))
                    , in_queue
                    , in_confirmMessage
                    , in_connectionManagerID);
            return m_queueClientWrapper as IConsumer;
        }

        /// <summary>
        /// Throws when Host is empty, then returns a new dictionary holding the caller's entries
        /// followed by the helper's client configs. A key must not appear in both sources:
        /// ToDictionary throws ArgumentException on a duplicate, e.g. a key "Host" present on both
        /// sides.
        /// </summary>
        private Dictionary<string, string> GetExpressionEngineCustomizedDictionary(Dictionary<string, string> in_clientConfigs)
        {
            string validationMessage = GetConnectionValidationMessage();
            if (string.IsNullOrEmpty(validationMessage) == false)
                throw new Exception(validationMessage);

            return in_clientConfigs.ToDictionary(x => x.Key, x => x.Value).Concat(m_ClientConfigsHelper.GetClientConfigs()).ToDictionary(e => e.Key, e => e.Value);
        }

        /// <summary>
        /// Returns null until GetProducer or GetConsumer has recorded an ID.
        /// </summary>
        public string GetConnectionManagerID()
        {
            return m_connectionManagerId;
        }

        /// <summary>
        /// Success is signalled by returning normally; an empty host or a failure in
        /// CreateConnection reaches the caller as an exception. The connection is opened only to
        /// prove reachability, then closed and disposed at once, and nothing is stored on this
        /// instance.
        /// </summary>
        public void VerifyConnectivity()
        {
            var validationMessage = GetConnectionValidationMessage();
            if (string.IsNullOrEmpty(validationMessage) == false)
                throw new Exception(validationMessage);

            // Uses only the helper's own configs with empty manager, queue and last arguments, so
            // no caller-supplied config takes part in this check.
            var connection = RabbitConnectionHelper.GetConnectionWrapper(new ClientConfigs(m_ClientConfigsHelper.GetClientConfigs()), string.Empty, string.Empty, string.Empty).CreateConnection();
            connection.Close();
            connection.Dispose();
        }

        /// <summary>
        /// Only a null or empty Host is rejected; a null return means the settings are valid, and
        /// both callers throw any returned text as a plain Exception.
        /// </summary>
        string GetConnectionValidationMessage()
        {
            if (string.IsNullOrEmpty(Host))
                return Res.Connections.InvalidServerHost;

            return null;
        }


        /// <summary>
        /// Typed as object because it holds either a producer or a consumer; only the latest one is
        /// kept.
        /// </summary>
        private object m_queueClientWrapper;

        [ConnectionManagerProperty("RetainSameConnection", false)]
        public bool RetainSameConnection
        {
            get { return m_isRetainSameConnection; }
            set { m_isRetainSameConnection = value; }
        }

        /// <summary>
        /// A pooled producer bound to one connection wrapper and queue. Equality and hashing use
        /// the connection wrapper's ClientHashCode, so two instances over the same client compare
        /// equal.
        /// </summary>
        public sealed class ProducerWrapper : Poolable, IProducer
        {
            private readonly int m_hashCode;
            private readonly RabbitConnectionHelper.ConnectionWrapper m_connectionWrapper;

            /// <summary>
            /// Private, so instances come only through GetProducerWrapper; producer bindings are
            /// declared once here, when the pool's factory runs, not on every Produce.
            /// </summary>
            private ProducerWrapper(ClientConfigs clientConfig, string originConnectionManager, string queue)
            {
                m_connectionWrapper = RabbitConnectionHelper.ConnectionWrapper.GetConnectionWrapper(clientConfig, originConnectionManager, queue, "");
                m_connectionWrapper.DeclareProducerBindings();
                m_hashCode = m_connectionWrapper.ClientHashCode;
            }

            public static IProducer GetProducerWrapper(bool retainSameConnection, string originConnectionManager, ClientConfigs clientConfig, string queue)
            {
                // The pool key is the configs' hash for the queue name, and queue + "" turns a
                // null queue into an empty string. The lambda builds a wrapper only if GetInstance
                // calls it, and the cast with as turns anything other than a ProducerWrapper into
                // null.
                return GetInstance(clientConfig.GetHashCode(queue + ""), () => new ProducerWrapper(clientConfig, originConnectionManager, queue), retainSameConnection) as ProducerWrapper;
            }
            public string ConnectionManagerId
            {
                get { return m_connectionWrapper.ConnectionManagerId; }
            }

            /// <summary>
            /// Only in_value is sent; key, headers and messageContext are accepted for the
            /// interface and ignored, matching the UI properties that report keys, headers and
            /// message context as unavailable.
            /// </summary>
            public void Produce(byte[] in_value, byte[] key, Dictionary<string, byte[]> headers = null, Dictionary<string, string> messageContext = null)
            {
                m_connectionWrapper.Produce(in_value);
            }

            /// <summary>
            /// Releases every pooled producer whose connection wrapper carries the given manager
            /// ID; an ID with no match releases nothing.
            /// </summary>
            public static void CloseConnectionByManagerId(string connectionManagerId)
            {
                foreach (var result in Find<ProducerWrapper>().Where(c => c.m_connectionWrapper.ConnectionManagerId == connectionManagerId))
                    result.ReleaseResources();
            }

            /// <summary>
            /// Does nothing, so a wrapper going idle leaves its connection wrapper untouched until
            /// ReleaseResources.
            /// </summary>
            public override void GoIdle()
            {}

            public override void ReleaseResources()
            {
                m_connectionWrapper.ReleaseResources();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ProducerWrapper);
            }

            /// <summary>
            /// Compares the stored hash with the other wrapper's GetHashCode, so equality rests
            /// entirely on ClientHashCode.
            /// </summary>
            public bool Equals(ProducerWrapper cw)
            {
                return cw != null && m_hashCode == cw.GetHashCode();
            }

            public override int GetHashCode()
            {
                return m_hashCode;
            }
        }


        /// <summary>
        /// A pooled consumer for one queue that polls its connection wrapper and tracks delivery
        /// tags for confirmation; pooling and equality work as in ProducerWrapper, but no bindings
        /// are declared on creation.
        /// </summary>
        public sealed class ConsumerWrapper : Poolable, IConsumer
        {
            readonly RabbitConnectionHelper.ConnectionWrapper m_connectionWrapper;
            readonly bool m_confirmMessageDelivery;
            /// <summary>
            /// Created only when ManualConfirmation is true, and every access sits behind that
            /// check, so it stays null in the other mode.
            /// </summary>
            ConcurrentQueue<ulong> m_deliveryTagQueue;

            readonly int m_hashCode;

            private ConsumerWrapper(ClientConfigs clientConfig, string queue, bool confirmMessageDelivery, string originConnectionManager)
            {
                m_confirmMessageDelivery = confirmMessageDelivery;
                m_connectionWrapper = RabbitConnectionHelper.GetConnectionWrapper(clientConfig, originConnectionManager, queue, "");
                m_hashCode = m_connectionWrapper.ClientHashCode;

                if (ManualConfirmation())
                    m_deliveryTagQueue = new ConcurrentQueue<ulong>();
            }

            public string ConnectionManagerId => m_connectionWrapper.ConnectionManagerId;

            public static IConsumer GetConsumerWrapper(bool retainSameConnection, ClientConfigs clientConfig, string queue, bool confirmMessageDelivery, string originConnectionManager)
            {
                return GetInstance(clientConfig.GetHashCode(queue + ""),
                    () => new ConsumerWrapper(clientConfig, queue, confirmMessageDelivery, originConnectionManager), retainSameConnection) as ConsumerWrapper;
            }

            /// <summary>
            /// Polls about every 5 ms until a message with a body arrives or the window passes, and
            /// returns null on timeout. With timeout 1000 it keeps trying for about a second; a
            /// negative timeout returns null without reading. The flag passed to ConsumeMessage
            /// equals m_confirmMessageDelivery.
            /// </summary>
            public WelreRio.MessageQueue.IMessage Consume(int timeout)
            {
                var switchTime = DateTime.UtcNow.AddMilliseconds(timeout);
                while (DateTime.UtcNow <= switchTime)
                {
                    var message = m_connectionWrapper.ConsumeMessage(!ManualConfirmation());
                    if (message?.Body != null)
                    {
                        // The tag is queued before the message is returned, so a later
                        // ConfirmMessagesDelivery can acknowledge it.
                        if (ManualConfirmation())
                            m_deliveryTagQueue.Enqueue(message.DeliveryTag);
                        
                        // Only the body is carried; Key, Headers and MessageContext of the new
                        // QueueMessage stay null.
                        return new QueueMessage(message.Body);
                    }

                    Thread.Sleep(5);
                }

                return null;
            }

            /// <summary>
            /// Each pass of the outer loop opens a fresh timeout window, and another pass starts
            /// only if the last window read a message and the batch is still short, so the total
            /// time can exceed timeout. With batchSize 3 and timeout 100, a window that reads two
            /// messages and then nothing starts a second window; if that one reads nothing, two
            /// messages are returned.
            /// </summary>
            public List<WelreRio.MessageQueue.IMessage> ConsumeBatch(int batchSize, int timeout)
            {
                var retVal = new List<WelreRio.MessageQueue.IMessage>();
                var deliveryTags = new List<ulong>();

                bool hasMessage;
                do
                {
                    // Reset for each window, so the outer loop stops after a window that read
                    // nothing.
                    hasMessage = false;
                    var switchTime = DateTime.UtcNow.AddMilliseconds(timeout);
                    // The inner loop keeps reading until its window expires or the batch is full,
                    // so one window never adds more than batchSize messages.
                    while (DateTime.UtcNow <= switchTime && retVal.Count < batchSize)
                    {
                        // Always reads with false here, unlike Consume; in the non-manual mode,
                        // confirmation is done after both loops finish.
                        var message = m_connectionWrapper.ConsumeMessage(false);
                        if (message?.Body != null)
                        {
                            hasMessage = true;

                            // to confirm messages consumed from RabbitMQ Server
                            if (ManualConfirmation())
                                m_deliveryTagQueue.Enqueue(message.DeliveryTag);
                            else
                                deliveryTags.Add(message.DeliveryTag);

                            retVal.Add(new QueueMessage(message.Body));
                        }
                        else
                            Thread.Sleep(5);
                    }
                } while (hasMessage && retVal.Count < batchSize);

                // Non-manual tags are confirmed only after the whole batch is gathered, so if a
                // read throws earlier, none of this batch's tags get confirmed.
                if (!ManualConfirmation())
                {
                    foreach (var tag in deliveryTags)
                    {
                        m_connectionWrapper.ConfirmMessage(tag);
                    }
                }

                return retVal;
            }

            /// <summary>
            /// Runs ConfirmMessagesDelivery on each pooled consumer with the given manager ID and
            /// returns false if any of them is not in the tag-queuing mode; with no match the
            /// result is true.
            /// </summary>
            public static bool ConfirmMessagesByConnectionManagerId(string connectionManagerId, out long numberOfConfirmedMessages)
            {
                var retVal = true;
                numberOfConfirmedMessages = 0;

                foreach(var result in Find<ConsumerWrapper>().Where(c => c.ConnectionManagerId == connectionManagerId))
                {
                    retVal &= result.ConfirmMessagesDelivery(out numberOfConfirmedMessages);
                }

                return retVal;
            }

            /// <summary>
            /// Returns false without touching the tag queue when this consumer was not queuing
            /// tags.
            /// </summary>
            public bool ConfirmMessagesDelivery(out long numberOfConfirmedMessages)
            {
                numberOfConfirmedMessages = 0;

                if (!ManualConfirmation())
                    return false;

                // Peek, confirm, then dequeue: a tag leaves the queue only after ConfirmMessage
                // returns, so if confirming throws, that tag stays queued for the next call. Three
                // queued tags give three confirmations and a count of 3.
                while (m_deliveryTagQueue.TryPeek(out var deliveryTag))
                {
                    m_connectionWrapper.ConfirmMessage(deliveryTag);
                    m_deliveryTagQueue.TryDequeue(out deliveryTag);
                    numberOfConfirmedMessages++;
                }

                return true;
            }

            /// <summary>
            /// Same lookup as the producer version, applied to pooled consumers.
            /// </summary>
            public static void CloseConnectionByManagerId(string connectionManagerId)
            {
                foreach (var result in Find<ConsumerWrapper>().Where(c => c.ConnectionManagerId == connectionManagerId))
                    result.ReleaseResources();
            }

            public override void GoIdle()
            {}

            public override void ReleaseResources()
            {
                m_connectionWrapper.ReleaseResources();
            }

            public void Close()
            {
                Dispose();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ConsumerWrapper);
            }

            public bool Equals(ConsumerWrapper cw)
            {
                return cw != null && m_hashCode == cw.GetHashCode();
            }

            public override int GetHashCode()
            {
                return m_hashCode;
            }

            /// <summary>
            /// True when the consumer was built with confirmMessageDelivery false; that is the mode
            /// in which tags are queued for ConfirmMessagesDelivery instead of being handled inside
            /// Consume or ConsumeBatch.
            /// </summary>
            bool ManualConfirmation() => !m_confirmMessageDelivery;
        }

        private static class Consts
        {
            public const string HostPortDelimiter = ":";
            /// <summary>
            /// -1 marks "no explicit port", so HostAndPort then yields the bare host.
            /// </summary>
            public const int PortDefaultValue = -1;
        }

        /// <summary>
        /// A plain holder for a received message; the consumers here set only Value, the byte[]
        /// body, so the other members stay null unless a caller assigns them.
        /// </summary>
        public sealed class QueueMessage : WelreRio.MessageQueue.IMessage
        {
            object m_value;
            byte[] m_key;
            Dictionary<string, byte[]> m_headers;
            Dictionary<string, string> m_context;

            public QueueMessage(byte[] value)
            {
                Value = value;
            }

            public object Value
            {
                get { return m_value; }
                set { m_value = value; }
            }

            public byte[] Key
            {
                get { return m_key; }
                set { m_key = value; }
            }

            public Dictionary<string, byte[]> Headers
            {
                get { return m_headers; }
                set { m_headers = value; }
            }

            public Dictionary<string, string> MessageContext
            {
                get { return m_context; }
                set { m_context = value; }
            }

        }

        /// <summary>
        /// Property-grid fields for queue and exchange options. ActionType attributes tie each
        /// field to Send and/or Receive actions, and the string names in some of them match the
        /// private predicate methods at the end of the class.
        /// </summary>
        public sealed class SpecificConnectionUIProperties : ConnectionUIPropertiesSet
        {
            bool m_queueDurable;
            bool m_queueExclusive;
            bool m_queueAutoDelete;
            bool m_queueAutoCreate;
            bool m_exchangeDurable;
            bool m_exchangeAutoCreate;
            /// <summary>
            /// Defaults to Fanout, for which _IsRoutingKeyRelevant returns false.
            /// </summary>
            ClientConfigs.ExchangeTypes m_exchangeType = ClientConfigs.ExchangeTypes.Fanout;
            string m_routingKey = string.Empty;
            string m_exchange = string.Empty;

            public SpecificConnectionUIProperties()
            {
            }

            [ActionType(MessageQueueTaskPlus.ActionTypes.Send,
                MessageQueueTaskPlus.ActionTypes.Receive)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "QueueDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "Queue")]
            [Browsable(true)]
            [RefreshProperties(RefreshProperties.All)]
            public string Queue
            {
                get { return m_queueId; }
                set { m_queueId = value; }
            }

            [ActionType(MessageQueueTaskPlus.ActionTypes.Send)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
            [RefreshProperties(RefreshProperties.All)]
            [Serialize("")]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "ExchangeTypeDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "ExchangeType")]
            [Browsable(true)]
            public ClientConfigs.ExchangeTypes ExchangeType
            {
                get { return m_exchangeType; }
                set { m_exchangeType = value; }
            }

            [ActionType(MessageQueueTaskPlus.ActionTypes.Send)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "ExchangeDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "Exchange")]
            [Serialize("")]
            [Browsable(true)]
            public string Exchange
            {
                get { return m_exchange; }
                set { m_exchange = value; }
            }

            [ActionType(MessageQueueTaskPlus.ActionTypes.Send)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "ExchangeAutoCreateDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "ExchangeAutoCreate")]
            [RefreshProperties(RefreshProperties.All)]
            [Serialize("")]
            [Browsable(true)]
            public bool ExchangeAutoCreate
            {
                get { return m_exchangeAutoCreate; }
                set { m_exchangeAutoCreate = value; }
            }

            /// <summary>
            /// Its ActionType names _ExchangeAutoCreate, the predicate that returns the
            /// ExchangeAutoCreate value.
            /// </summary>
            [ActionType("_ExchangeAutoCreate", MessageQueueTaskPlus.ActionTypes.Send)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "IsExchangeDurableDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "IsExchangeDurable")]
            [Serialize("")]
            [Browsable(true)]
            public bool IsExchangeDurable
            {
                get { return m_exchangeDurable; }
                set { m_exchangeDurable = value; }
            }

            /// <summary>
            /// Its ActionType names the routing-key predicate, which is true only for Direct and
            /// Topic exchange types.
            /// </summary>
            [ActionType("_IsRoutingKeyRelevant ", MessageQueueTaskPlus.ActionTypes.Send)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "RoutingKeyDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "RoutingKey")]
            [Serialize("")]
            [Browsable(true)]
            public string RoutingKey
            {
                get { return m_routingKey; }
                set { m_routingKey = value; }
            }

            [ActionType(MessageQueueTaskPlus.ActionTypes.Send)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "QueueAutoCreateDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "QueueAutoCreate")]
            [RefreshProperties(RefreshProperties.All)]
            [Serialize("")]
            [Browsable(true)]
            // control whether the queue is created automatically if necessary
            public bool QueueAutoCreate
            {
                get { return m_queueAutoCreate; }
                set { m_queueAutoCreate = value; }
            }

            /// <summary>
            /// Its ActionType names _QueueAutoCreate, the predicate that returns the
            /// QueueAutoCreate value; the two fields below use the same predicate.
            /// </summary>
            [ActionType("_QueueAutoCreate", MessageQueueTaskPlus.ActionTypes.Send)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "IsQueueDurableDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "IsQueueDurable")]
            [Serialize("")]
            [Browsable(true)]
            // control whether the created queue is persistent
            public bool IsQueueDurable
            {
                get { return m_queueDurable; }
                set { m_queueDurable = value; }
            }

            [ActionType("_QueueAutoCreate", MessageQueueTaskPlus.ActionTypes.Send)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "IsQueueExclusiveDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "IsQueueExclusive")]
            [Serialize("")]
            [Browsable(true)]
            // control whether the created queue may only be used by its connection
            public bool IsQueueExclusive
            {
                get { return m_queueExclusive; }
                set { m_queueExclusive = value; }
            }

            /// <summary>
            /// Marked Browsable(false), so unlike the other queue options it is hidden from the
            /// property grid.
            /// </summary>
            [ActionType("_QueueAutoCreate", MessageQueueTaskPlus.ActionTypes.Send)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "QueueAutoDeleteDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "QueueAutoDelete")]
            [Serialize("")]
            [Browsable(false)]
            public bool QueueAutoDelete
            {
                get { return m_queueAutoDelete; }
                set { m_queueAutoDelete = value; }
            }

            /// <summary>
            /// All three return false, matching a producer that sends only the body and consumers
            /// that fill only Value.
            /// </summary>
            public override bool IsKeyAvailable()
            {
                return false;
            }

            public override bool IsHeaderAvailable()
            {
                return false;
            }

            public override bool IsMessageContextAvailable()
            {
                return false;
            }

            bool _QueueAutoCreate()
            {
                return m_queueAutoCreate;
            }

            bool _ExchangeAutoCreate()
            {
                return m_exchangeAutoCreate;
            }

            bool _IsRoutingKeyRelevant()
            {
                // Fanout, the default, gives false; Direct or Topic gives true.
                return (m_exchangeType == ClientConfigs.ExchangeTypes.Direct || m_exchangeType == ClientConfigs.ExchangeTypes.Topic);
            }
        }

        /// <summary>
        /// Copies the server, credential, timeout, SSL, certificate and retain settings. The
        /// constructor runs before the initializer, so the clone gets its own serialization helper,
        /// while the manager ID and the held producer or consumer are not copied.
        /// </summary>
        public Connection PartialClone()
        {
            return new Connection
            {
                m_host = m_host,
                m_port = m_port,
                m_virtualHost = m_virtualHost,
                m_userName = m_userName,
                m_password = m_password,
                m_serverTimeoutSeconds = m_serverTimeoutSeconds,
                m_sslEnabled = m_sslEnabled,
                m_certificatePath = m_certificatePath,
                m_certificatePassword = m_certificatePassword,
                m_certificateValidate = m_certificateValidate,
                m_isRetainSameConnection = m_isRetainSameConnection
            };
        }

        /// <summary>
        /// Disposes only the latest wrapper from GetProducer or GetConsumer, and only if it
        /// implements IDisposable; if none was obtained, it does nothing.
        /// </summary>
        public void Close()
        {
            (m_queueClientWrapper as IDisposable)?.Dispose();
        }

        public string HostAndPort
        {
            // With host "mq" and port 5672 this gives "mq:5672"; with port -1 it gives "mq".
            get { return m_port != Consts.PortDefaultValue ? string.Join(Consts.HostPortDelimiter, m_host, m_port) : m_host; }

            set
            {
                // RemoveEmptyEntries drops empty pieces. "mq:5672" sets host "mq" and port 5672,
                // while "mq" or "mq:abc" leaves the port at -1.
                var hostPort = value.Split(new[] { Consts.HostPortDelimiter }, StringSplitOptions.RemoveEmptyEntries);
                m_host = hostPort[0];
                if (hostPort.Length > 1 && int.TryParse(hostPort[1], out var outPort))
                    m_port = outPort;
                else
                    m_port = Consts.PortDefaultValue;
            }
        }

        [ClientConfigurationProperty("Host", "Hostname", false)]
        public string Host
        {
            get { return m_host; }
            set { m_host = value; }
        }

        [ClientConfigurationProperty("Port", "Port", false)]
        public int Port
        {
            get { return m_port; }
            set { m_port = value; }
        }

        [ClientConfigurationProperty("VirtualHost", "VirtualHost", false)]
        public string VirtualHost
        {
            get { return m_virtualHost; }
            set { m_virtualHost = value; }
        }

        [ClientConfigurationProperty("Username", "Username", false)]
        public string Username
        {
            get { return m_userName; }
            set { m_userName = value; }
        }

        [ClientConfigurationProperty("Password", "Password", true)]
        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        /// <summary>
        /// Raw seconds with no clamping, unlike ServerTimeoutInMs, which stores non-positive input
        /// as 0.
        /// </summary>
        public int ServerTimeoutInSeconds
        {
            get => m_serverTimeoutSeconds;
            set => m_serverTimeoutSeconds = value;
        }

        [ClientConfigurationProperty("ClientCertificatePath", "ClientCertificatePath", false)]
        public string ClientCertificatePath
        {
            get { return m_certificatePath; }
            set { m_certificatePath = value; }
        }

        [ClientConfigurationProperty("ClientCertificatePassword", "ClientCertificatePassword", true)]
        public string ClientCertificatePassword
        {
            get { return m_certificatePassword; }
            set { m_certificatePassword = value; }
        }

        [ConnectionManagerProperty("CheckForCertificateRevocation", false)]
        public bool CheckClientCertificateRevocation
        {
            get { return m_certificateValidate; }
            set { m_certificateValidate = value; }
        }

        [ClientConfigurationProperty("SslEnabled", "SslEnabled", false)]
        public bool SslEnabled
        {
            get { return m_sslEnabled; }
            set { m_sslEnabled = value; }
        }

        /// <summary>
        /// Confirms queued tags first and only then, if asked, releases the connections, because
        /// confirming goes through the same connection wrappers that closing releases. It works by
        /// manager ID, across all matching pooled consumers, not only this instance's wrapper.
        /// </summary>
        public bool ConfirmMessagesDelivery(string connectionManagerId, bool closeConnection, out long numberOfConfirmedMessages)
        {
            var retVal = ConsumerWrapper.ConfirmMessagesByConnectionManagerId(connectionManagerId, out numberOfConfirmedMessages);

            if (closeConnection) ConsumerWrapper.CloseConnectionByManagerId(connectionManagerId);

            return retVal;
        }

        /// <summary>
        /// Returns a new set with default values on each call; this class never reads it back.
        /// </summary>
        public IConnectionUIPropertiesSet GetProperties()
        {
            return new SpecificConnectionUIProperties();
        }

        private const bool DEFAULT_SSL_ENABLED = false;
        private const bool DEFAULT_RETAIN_SAME_CONNECTION = true;
        /// <summary>
        /// In seconds, since it seeds m_serverTimeoutSeconds.
        /// </summary>
        private const int DEFAULT_REQUESTED_CONNECTION_TIMEOUT = 10;
    }
}
