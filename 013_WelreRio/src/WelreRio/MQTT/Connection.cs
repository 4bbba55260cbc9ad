/*
 * Adapts an MQTT broker to the MessageQueue connection contract. It turns the settings held in
 * this object's properties into MQTTnet client options and hands out consumer and producer
 * wrappers, each of which owns its own MQTT client. Each wrapper calls back into the owning
 * connection's private VerifyConnectivity during construction to connect without disconnecting.
 * Each wrapper also stores a key from GetHashCode, built over every setting, a role label and the
 * sorted topic list. Producers are looked up through GetInstance with that key and the
 * RetainSameConnection flag and are reconnected if needed, while consumers are always built new.
 * The wrapper handed out last is kept in connectionInstance so Close can release it.
 */
using WelreRio.SqlServer.SSIS;
using static WelreRio.SqlServer.SSIS.MQTTConnectionManager;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Protocol;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace WelreRio.MQTT
{
    internal sealed class Connection : MessageQueue.IConnection
    {
        /// <summary>
        /// Runs Utils.EnableStrongTls once, before the first instance or static member of this type
        /// is used.
        /// </summary>
        static Connection() => Utils.EnableStrongTls();

        private bool tlsEnabled;
        private bool checkCertificateRevocation;
        private ConnectionSerializationHelper<Connection> connectionStringHelper;
        /// <summary>
        /// Holds only the wrapper returned by the latest GetConsumer or GetProducer call, so once
        /// it is replaced, Close no longer reaches the earlier wrapper.
        /// </summary>
        private object connectionInstance;
        private MqttClientOptions clientOptions;

        public Connection() => connectionStringHelper = new ConnectionSerializationHelper<Connection>(this);

        public void Dispose() { }

        /// <summary>
        /// queueId is split into topic filters by QueueIdToList, and the new consumer is stored in
        /// connectionInstance so Close can release it.
        /// </summary>
        public MessageQueue.IConsumer GetConsumer(
            Dictionary<string, string> consumerProperties
            , string queueId
            , bool autoCommit
            , string consumerGroup = "") => (MessageQueue.IConsumer)(connectionInstance = ConsumerWrapper
                .GetConsumerWrapper(RetainSameConnection, QueueIdToList(queueId), autoCommit, this));

        /// <summary>
        /// The producer may come from the pool rather than being built new, and it is stored in
        /// connectionInstance so Close can dispose it.
        /// </summary>
        public MessageQueue.IProducer GetProducer(
            Dictionary<string, string> producerProperties
            , string queueId
            , string brokerList) => (MessageQueue.IProducer)(connectionInstance = ProducerWrapper
                .GetProducerWrapper(RetainSameConnection, QueueIdToList(queueId), this));

        #region Verify Connectivity

        /// <summary>
        /// Connects the given client with options built from the current properties unless it is
        /// already connected. When disconnect is set, it drops the connection straight away, which
        /// is how the public overload tests the settings. Any failure from ConnectAsync or
        /// DisconnectAsync is rethrown synchronously by GetResult.
        /// </summary>
        private void VerifyConnectivity(IMqttClient client, bool disconnect)
        {
            if (client.IsConnected)
                return;

            var options = new MqttClientOptionsBuilder()
                .WithTcpServer(Host, Port)
                .WithClientId(ClientID)
                .WithTimeout(TimeSpan.FromSeconds(ServerTimeoutInSeconds))
                .WithProtocolVersion(Protocol);

            // Both branches ask the broker to keep the session: under MQTT 5 clean start is off
            // and the session expiry is the largest 32-bit value, while under older protocols
            // clean session is off.
            if (Protocol == MqttProtocolVersion.V500)
            {
                options.WithCleanStart(false);
                options.WithSessionExpiryInterval(uint.MaxValue); // 0xFFFFFFFF interval
            }
            else
            {
                options.WithCleanSession(false);
            }

            if (TlsEnabled)
                options.WithTlsOptions(x => x.UseTls(true));

            if (!string.IsNullOrEmpty(Username))
                options.WithCredentials(Username, Password);

            // When a certificate path is set, the file is loaded with its password and offered as
            // the client certificate, and the broker's certificate is judged by
            // OnCertificateValidation; in this branch UseTls still follows TlsEnabled.
            if (!string.IsNullOrEmpty(ClientCertificatePath))
            {
                var certificate = new X509Certificate2(ClientCertificatePath, ClientCertificatePassword);
                options.WithTlsOptions(x =>
                {
                    x.UseTls(TlsEnabled);
                    x.WithClientCertificates(new[] { certificate });
                    x.WithCertificateValidationHandler(this.OnCertificateValidation);
                });
            }

            // The built options are stored in clientOptions as well as being used for this connect
            // call.
            clientOptions = options.Build();
            client.ConnectAsync(clientOptions).GetAwaiter().GetResult();

            if (disconnect)
                client.DisconnectAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Produces the key that identifies a consumer or producer: two requests get the same key
        /// only when host, port, protocol, client id, credentials, certificate settings, both TLS
        /// flags, the role label and the set of topics all agree.
        /// </summary>
        private int GetHashCode(List<string> topics, string connContext)
        {
            var hash = Utils.HashCode.Of(Host);
            hash = hash.And(Port);
            hash = hash.And(Protocol.ToString());
            hash = hash.And(ClientID);
            hash = hash.And(Username);
            hash = hash.And(Password);
            hash = hash.And(ClientCertificatePassword);
            hash = hash.And(ClientCertificatePath);
            hash = hash.And(TlsEnabled);
            hash = hash.And(CheckClientCertificateRevocation);
            hash = hash.And(connContext);

            // Topics are sorted before they are folded in, so the topic lists "b","a" and "a","b"
            // give the same key.
            return (int)hash.AndEach(topics.OrderBy(e => e));
        }

        /// <summary>
        /// Throws the first message from IsValid when a setting check fails. Otherwise it connects
        /// a throwaway client and disconnects it, so a bad host, credential or certificate surfaces
        /// as an exception.
        /// </summary>
        public void VerifyConnectivity()
        {
            var error = IsValid();
            if (!string.IsNullOrEmpty(error))
                throw new Exception(error);

            var factory = new MqttFactory();
            var mqttClient = factory.CreateMqttClient();
            VerifyConnectivity(mqttClient, true);
        }

        #endregion

        #region Properties

        public string ConnectionString
        {
            get => connectionStringHelper.GetConnectionStringFromConfigs(false);
            set => connectionStringHelper.SetConfigsForConnectionString(value);
        }

        public string FullConnectionString
        {
            get => connectionStringHelper.GetConnectionStringFromConfigs(true);
            set => connectionStringHelper.SetConfigsForConnectionString(value);
        }

        public int ServerTimeoutInSeconds { get; set; } = 10;

        [ClientConfigurationProperty("Host", "HostName", false)]
        public string Host { get; set; } = string.Empty;

        [ClientConfigurationProperty("Port", "Port", false)]
        public int Port { get; set; } = 1883;

        [ClientConfigurationProperty("ClientID", "ClientID", false)]
        public string ClientID { get; set; } = string.Empty;

        /// <summary>
        /// Setting milliseconds truncates to whole seconds: 1500 becomes 1, 999 becomes 0, and zero
        /// or any negative value becomes 0. Reading multiplies back, so after setting 1500 the
        /// getter returns 1000.
        /// </summary>
        [ClientConfigurationProperty("RequestedConnectionTimeout", "RequestedConnectionTimeout", false)]
        public int ServerTimeoutInMs
        {
            get => ServerTimeoutInSeconds * 1000;
            set => ServerTimeoutInSeconds = value > 0 ? value / 1000 : 0;
        }

        [ClientConfigurationProperty("Protocol", "Protocol", false)]
        public MqttProtocolVersion Protocol { get; set; } = MqttProtocolVersion.V311;

        [ClientConfigurationProperty("Username", "UserName", false)]
        public string Username { get; set; } = string.Empty;

        [ClientConfigurationProperty("Password", "Password", true)]
        public string Password { get; set; } = string.Empty;

        [ClientConfigurationProperty("ClientCertificatePath", "ClientCertificatePath", false)]
        public string ClientCertificatePath { get; set; } = string.Empty;

        [ClientConfigurationProperty("ClientCertificatePassword", "ClientCertificatePassword", true)]
        public string ClientCertificatePassword { get; set; } = string.Empty;

        [ConnectionManagerProperty("TlsEnabled", false)]
        public bool TlsEnabled
        {
            get => tlsEnabled;
            set => tlsEnabled = value;
        }

        [ConnectionManagerProperty("CheckForCertificateRevocation", false)]
        public bool CheckClientCertificateRevocation
        {
            get => checkCertificateRevocation;
            set => checkCertificateRevocation = value;
        }

        /// <summary>
        /// Passed to GetInstance when producers are fetched. GetConsumerWrapper receives it too but
        /// does not use it.
        /// </summary>
        [ConnectionManagerProperty("RetainSameConnection", false)]
        public bool RetainSameConnection { get; set; } = true;

        #endregion

        /// <summary>
        /// Copies every setting. The copy gets its own serialization helper from the constructor
        /// and starts with no issued wrapper and no built options.
        /// </summary>
        public Connection PartialClone() => new Connection
        {
            Host = Host,
            Port = Port,
            ClientID = ClientID,
            Protocol = Protocol,
            Username = Username,
            Password = Password,
            ClientCertificatePath = ClientCertificatePath,
            ClientCertificatePassword = ClientCertificatePassword,
            TlsEnabled = TlsEnabled,
            CheckClientCertificateRevocation = CheckClientCertificateRevocation,
            ServerTimeoutInSeconds = ServerTimeoutInSeconds,
            RetainSameConnection = RetainSameConnection,
        };

        /// <summary>
        /// A producer is disposed, while a consumer disconnects through ReleaseResources. If
        /// nothing has been issued yet, neither branch runs.
        /// </summary>
        public void Close()
        {
            if (connectionInstance is ProducerWrapper producer)
                ((IDisposable)producer).Dispose();
            else if (connectionInstance is ConsumerWrapper consumer)
                consumer.ReleaseResources();
        }

        #region Helpers

        /// <summary>
        /// Returns the message of the first check that fails, in this order: missing host, user
        /// name without password, then certificate path without certificate password. Returns null
        /// when all checks pass.
        /// </summary>
        private string IsValid()
        {
            if (string.IsNullOrEmpty(Host))
                return Res.Connections.InvalidServerHost;

            if (!string.IsNullOrEmpty(Username) && string.IsNullOrEmpty(Password))
                return Res.Connections.InvalidServerPwd;

            if (!string.IsNullOrEmpty(ClientCertificatePath) && string.IsNullOrEmpty(ClientCertificatePassword))
                return Res.Connections.InvalidCertificatePassword;

            return null;
        }

        /// <summary>
        /// Example: "a, ,b " gives ["a","b"]. Null, empty or whitespace-only input gives null
        /// rather than an empty list.
        /// </summary>
        private List<string> QueueIdToList(string queueId) => !string.IsNullOrWhiteSpace(queueId) ?
            queueId.Split(',').Select(e => e.Trim()).Where(e => !string.IsNullOrEmpty(e)).ToList() : null;

        /// <summary>
        /// Always reports that no delivery confirmation is available and sets the id to 0.
        /// </summary>
        public bool ConfirmMessagesDelivery(
            string _, bool __, out long ___)
        {
            ___ = 0;
            return false;
        }

        public MessageQueue.IConnectionUIPropertiesSet GetProperties()
        {
            return new SpecificConnectionUIProperties();
        }

        /// <summary>
        /// Exposes the inherited m_queueId as a Topics property. Keys, headers and message context
        /// are reported unavailable, matching the producer, which publishes only the payload.
        /// </summary>
        private sealed class SpecificConnectionUIProperties : MessageQueue.ConnectionUIPropertiesSet
        {
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "TopicsDescription")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "MQTTCategory", 3, 4)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "Topics")]
            [System.ComponentModel.Browsable(true)]
            public string Topics
            {
                get => m_queueId;
                set => m_queueId = value;
            }

            public override bool IsKeyAvailable() => false;
            public override bool IsHeaderAvailable() => false;
            public override bool IsMessageContextAvailable() => false;
        }

        /// <summary>
        /// Builds a chain for the certificate presented in the event and accepts it only if the
        /// chain builds. With CheckClientCertificateRevocation set, revocation is checked online
        /// for every element of the chain; otherwise revocation is not checked.
        /// </summary>
        private bool OnCertificateValidation(MqttClientCertificateValidationEventArgs eventArgs)
        {
            var chain = new X509Chain();
            if (CheckClientCertificateRevocation)
            {
                chain.ChainPolicy = new X509ChainPolicy
                {
                    RevocationMode = X509RevocationMode.Online,
                    RevocationFlag = X509RevocationFlag.EntireChain
                };
            }
            else
            {
                chain.ChainPolicy = new X509ChainPolicy
                {
                    RevocationMode = X509RevocationMode.NoCheck
                };
            }

            return chain.Build(eventArgs.Certificate as X509Certificate2);
        }

        #endregion

        /// <summary>
        /// The receive callback puts matching messages into an in-memory queue, and Consume and
        /// ConsumeBatch poll that queue on the caller's thread.
        /// </summary>
        public sealed class ConsumerWrapper : MessageQueue.Poolable, MessageQueue.IConsumer
        {
            private IMqttClient mqttClient;
            private readonly List<string> topics;
            private readonly bool autoCommit;
            private readonly ConcurrentQueue<QueueMessage> receivedMessages;
            private readonly int requestHash;

            /// <summary>
            /// The receive handler is attached before connecting, so any message the broker sends
            /// as soon as the resumed session starts already has a handler.
            /// </summary>
            private ConsumerWrapper(List<string> topics, bool autoCommit, Connection owner)
            {
                this.topics = topics;
                this.autoCommit = autoCommit;
                this.requestHash = owner.GetHashCode(topics, "CONSUMER");

                this.receivedMessages = new ConcurrentQueue<QueueMessage>();
                var factory = new MqttFactory();
                mqttClient = factory.CreateMqttClient();
                mqttClient.ApplicationMessageReceivedAsync += OnMessageReceived;

                owner.VerifyConnectivity(mqttClient, false);
            }

            private Task OnMessageReceived(MqttApplicationMessageReceivedEventArgs eventArgs)
            {
                // The topic is matched against each filter, so wildcard filters are honoured.
                if (this.topics.Any(t => MqttTopicFilterComparer.Compare(eventArgs.ApplicationMessage.Topic, t) == MqttTopicFilterCompareResult.IsMatch))
                {
                    // AutoAcknowledge is off while the message is copied and queued, and is then
                    // set to autoCommit. With autoCommit false, the library does not acknowledge
                    // the message automatically.
                    eventArgs.AutoAcknowledge = false;
                    // Copies only the bytes covered by the payload segment.
                    var msg = new QueueMessage(eventArgs.ApplicationMessage.PayloadSegment.ToArray());
                    receivedMessages.Enqueue(msg);
                    eventArgs.AutoAcknowledge = this.autoCommit;
                }

                return Task.CompletedTask;
            }

            /// <summary>
            /// Every call builds and connects a new consumer; unlike producers, there is no pool
            /// lookup.
            /// </summary>
            public static MessageQueue.IConsumer GetConsumerWrapper(
                bool _,
                List<string> topics,
                bool autoCommit,
                Connection owner) => new ConsumerWrapper(topics, autoCommit, owner);

            /// <summary>
            /// Subscribes, then checks the queue every 5 ms until timeout milliseconds have passed,
            /// returning the first message or null. A timeout of 0 still allows one check, because
            /// the loop runs while the current time is at or before the end time.
            /// </summary>
            public MessageQueue.IMessage Consume(int timeout)
            {
                SubscribeToTopicIfNotAlready();

                var endTime = DateTime.UtcNow.AddMilliseconds(timeout);
                while (DateTime.UtcNow <= endTime)
                {
                    if (receivedMessages.TryDequeue(out QueueMessage recev))
                        return recev;
                    Thread.Sleep(5);
                }

                return null;
            }

            /// <summary>
            /// Each message gets its own timeout window, and the loop stops at the first window
            /// that passes empty or once batchSize messages are collected. Example: with batchSize
            /// 3 and timeout 100, three slow messages can take up to about 300 ms. A batchSize of 0
            /// still takes up to one message, because the condition is tested after the first pass.
            /// </summary>
            public List<MessageQueue.IMessage> ConsumeBatch(
                int batchSize,
                int timeout)
            {
                SubscribeToTopicIfNotAlready();
                var list = new List<MessageQueue.IMessage>();
                bool found;
                do
                {
                    found = false;
                    var endTime = DateTime.UtcNow.AddMilliseconds(timeout);
                    while (DateTime.UtcNow <= endTime)
                    {
                        if (receivedMessages.TryDequeue(out QueueMessage msg))
                        {
                            found = true;
                            list.Add(msg);
                            break;
                        }
                        Thread.Sleep(5);
                    }

                } while (found && list.Count < batchSize);
                return list;
            }

            /// <summary>
            /// Sends one subscribe request covering all topics at QoS 1 on every call and blocks
            /// until it completes.
            /// </summary>
            private void SubscribeToTopicIfNotAlready()
            {
                var subsOptions = new MqttClientSubscribeOptionsBuilder();
                foreach (var topic in this.topics)
                {
                    subsOptions.WithTopicFilter(topic, MqttQualityOfServiceLevel.AtLeastOnce);
                }
                mqttClient.SubscribeAsync(subsOptions.Build()).GetAwaiter().GetResult();
            }

            public override void GoIdle() { }

            /// <summary>
            /// Disconnect errors are swallowed. The client is always disposed and cleared, so a
            /// second call does nothing.
            /// </summary>
            public override void ReleaseResources()
            {
                try
                {
                    this.mqttClient?.DisconnectAsync().GetAwaiter().GetResult();
                }
                catch { }
                finally
                {
                    (this.mqttClient as IDisposable)?.Dispose();
                    this.mqttClient = null;
                }
            }

            public override bool Equals(object obj) => Equals(obj as ConsumerWrapper);
            /// <summary>
            /// Two wrappers are equal when their keys match, which means they were built from the
            /// same settings, role and topic set.
            /// </summary>
            public bool Equals(ConsumerWrapper other) => null != other
                    && this.requestHash == other.GetHashCode();

            public override int GetHashCode() => this.requestHash;

            public bool ConfirmMessagesDelivery(out long lastCommitedId)
            {
                lastCommitedId = 0;
                return false;
            }
        }

        /// <summary>
        /// Publishes through one MQTT client to the fixed topic list given at construction, and can
        /// be shared through the pool under its key.
        /// </summary>
        public sealed class ProducerWrapper : MessageQueue.Poolable, MessageQueue.IProducer
        {
            private readonly List<string> topics;
            private IMqttClient mqttClient;
            private readonly int requestHash;

            private ProducerWrapper(List<string> topics, Connection owner)
            {
                this.topics = topics;
                this.requestHash = owner.GetHashCode(topics, "PRODUCER");

                var factory = new MqttFactory();
                mqttClient = factory.CreateMqttClient();
                owner.VerifyConnectivity(mqttClient, false);
            }

            public static MessageQueue.IProducer GetProducerWrapper(
                bool retainSameConnection,
                List<string> topics,
                Connection owner)
            {
                // GetInstance receives the same key the constructor stores, plus a factory for a
                // new instance. A pooled instance whose client has lost its connection is
                // reconnected before it is returned.
                var instance = (ProducerWrapper)GetInstance(owner.GetHashCode(topics, "PRODUCER"), () => new ProducerWrapper(topics, owner), retainSameConnection);
                if (!instance.mqttClient.IsConnected)
                    instance.mqttClient.ReconnectAsync().GetAwaiter().GetResult();
                return instance;
            }

            public void Produce(
                byte[] msgValue,
                byte[] msgKey = null,
                Dictionary<string, byte[]> headers = null,
                Dictionary<string, string> msgContext = null)
            {
                // Only msgValue is sent; key, headers and context are not published. The same
                // payload goes to each topic in list order at QoS 1, each publish is awaited
                // before the next, and an exception stops the remaining topics.
                foreach (var topic in this.topics)
                {
                    var message = new MqttApplicationMessageBuilder()
                        .WithTopic(topic)
                        .WithPayload(msgValue)
                        .WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce)
                        .Build();

                    mqttClient.PublishAsync(message).GetAwaiter().GetResult();
                }
            }

            public override void GoIdle() { }

            public override void ReleaseResources()
            {
                try
                {
                    this.mqttClient?.DisconnectAsync().GetAwaiter().GetResult();
                }
                catch { }
                finally
                {
                    (this.mqttClient as IDisposable)?.Dispose();
                    this.mqttClient = null;
                }
            }

            public override bool Equals(object obj) => Equals(obj as ProducerWrapper);
            public bool Equals(ProducerWrapper other) => null != other
                    && this.requestHash == other.GetHashCode();
            public override int GetHashCode() => this.requestHash;
        }

        /// <summary>
        /// As built by the consumer, Value holds the payload bytes, and Key, Headers and
        /// MessageContext remain null.
        /// </summary>
        public sealed class QueueMessage : MessageQueue.IMessage
        {
            public QueueMessage(object value) { Value = value; }

            public object Value { get; set; }

            public byte[] Key { get; set; }

            public Dictionary<string, byte[]> Headers { get; set; }

            public Dictionary<string, string> MessageContext { get; set; }
        }
    }
}
