/*
 * Implements an AMQP client connection: it holds host, port, scheme, credential and certificate
 * settings, validates them, and hands out pooled producer and consumer wrappers built on the Amqp
 * library's sender and receiver links. GetProducer and GetConsumer merge the caller's properties
 * with this instance's serialized settings. The wrappers then get a connection and session through
 * AmqpConnectionHelper, pooled under a hash of those settings plus the queue path. Produce maps
 * message-context strings onto AMQP Properties and Header fields, and Consume maps them back in
 * the same formats so those values round-trip. Consumers created with confirmMessage false hold
 * received messages unaccepted until ConfirmMessagesDelivery accepts them by connection manager
 * id. Close disposes only the wrapper this instance handed out last.
 */
using Amqp;
using Amqp.Framing;
using Amqp.Types;
using WelreRio.MessageQueue;
using WelreRio.SqlServer.SSIS;
using Microsoft.VisualBasic;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace WelreRio.AmqpClient
{
    internal sealed class Connection
        : IConnection
    {
        /// <summary>
        /// Runs once per process, before the first Connection is created or any static member is
        /// used, so Utils.EnableStrongTls has run before any link is opened.
        /// </summary>
        static Connection()
        {
            Utils.EnableStrongTls();
        }

        #region Config properties

        /// <summary>
        /// Each attributed setting pairs a key with a name and a flag; among the shown properties
        /// the flag is true only for Password and ClientCertificatePassword. The serialization
        /// helper created in the constructor works over this instance.
        /// </summary>
        [ClientConfigurationProperty("Host", "HostName", false)]
        public string Host { get; set; } = String.Empty;

        [ClientConfigurationProperty("Port", "Port", false)]
        public int Port { get; set; } = Consts.PortDefaultValue;

        [ClientConfigurationProperty("Path", "Path", false)]
        public string Path { get; set; } = String.Empty;

        [ClientConfigurationProperty("Username", "UserName", false)]
        public string Username { get; set; } = String.Empty;

        [ClientConfigurationProperty("Password", "Password", true)]
        public string Password { get; set; } = String.Empty;

        [ClientConfigurationProperty("Scheme", "Scheme", false)]
        public string Scheme { get; set; } = Consts.DefaultScheme;

        /// <summary>
        /// Parses Scheme by enum member name, case-sensitively. A Scheme string that names no
        /// Schemes member makes this getter throw, and IsSecure and validation throw with it, so
        /// the default "Amqp" must stay a valid member name.
        /// </summary>
        public AmqpConnectionManager.Schemes SelectedScheme
        {
            get { return (AmqpConnectionManager.Schemes)Enum.Parse(typeof(AmqpConnectionManager.Schemes), Scheme); }
            set { Scheme = value.ToString(); }
        }

        /// <summary>
        /// The value is stored only as whole seconds, so the setter truncates: 2500 ms becomes 2 s
        /// and reads back as 2000 ms, 999 ms becomes 0, and zero or negative input also becomes 0.
        /// </summary>
        [ClientConfigurationProperty("RequestedConnectionTimeout", "RequestedConnectionTimeout", false)]
        public int ServerTimeoutInMs
        {
            get { return ServerTimeoutInSeconds * 1000; }
            set { ServerTimeoutInSeconds = (value > 0 ? (value / 1000) : 0); }
        }

        [ClientConfigurationProperty("ClientCertificatePath", "ClientCertificatePath", false)]
        public string ClientCertificatePath { get; set; } = String.Empty;

        [ClientConfigurationProperty("ClientCertificatePassword", "ClientCertificatePassword", true)]
        public string ClientCertificatePassword { get; set; } = String.Empty;

        [ConnectionManagerProperty("CheckForCertificateRevocation", false)]
        public bool CheckClientCertificateRevocation { get; set; } = false;

        /// <summary>
        /// Passed to the wrappers' GetInstance as poolingAllowed, which decides whether a pooled
        /// producer or consumer is reused for the same settings and path.
        /// </summary>
        [ConnectionManagerProperty("RetainSameConnection", false)]
        public bool RetainSameConnection { get; set; } = true;

        /// <summary>
        /// Default is 10 seconds. It is used as the receive wait in VerifyConnectivity and is read
        /// and written in milliseconds through ServerTimeoutInMs.
        /// </summary>
        public int ServerTimeoutInSeconds { get; set; } = 10;

        #endregion Config properties


        /// <summary>
        /// Port -1 is the no-port sentinel, so the getter returns just the host in that case. For
        /// example, Host broker with Port 5671 gives "broker:5671".
        /// </summary>
        public string HostAndPort
        {
            get
            {
                if (Port != -1) {
                    return String.Join(Consts.HostPortDelimiter, Host, Port);
                }
                return Host;
            }
            set
            {
                // Splits on ':' with empty entries removed. "broker:5671" sets Host to broker and
                // Port to 5671. "broker" or "broker:abc" resets Port to -1. With more than two
                // parts, only the second is parsed. An empty string yields no tokens, so tokens[0]
                // throws IndexOutOfRangeException, and null throws before the split.
                var tokens = value.Split(new string[] { Consts.HostPortDelimiter }, StringSplitOptions.RemoveEmptyEntries);
                Host = tokens[0];
                if (tokens.Length > 1 && Int32.TryParse(tokens[1], out int port)) {
                    Port = port;
                }
                else {
                    Port = Consts.PortDefaultValue;
                }
            }
        }

        /// <summary>
        /// Built over this instance in the constructor. The connection string properties,
        /// GetClientConfigs and VerifyConnectivity all read this connection's settings through it.
        /// </summary>
        private readonly ConnectionSerializationHelper<Connection> connectionSerializationHelper;

        public Connection()
        {
            connectionSerializationHelper = new ConnectionSerializationHelper<Connection>(this);
        }

        /// <summary>
        /// Releases nothing. The wrapper handed out last is disposed only through Close.
        /// </summary>
        public void Dispose()
        {
            ;
        }

        /// <summary>
        /// Holds only the wrapper returned by the latest GetProducer or GetConsumer call. Each call
        /// overwrites it, so Close reaches that wrapper and not earlier ones.
        /// </summary>
        private object consumerProducerObject;

        /// <summary>
        /// Validation runs inside GetClientConfigs, so an empty Host or a missing certificate file
        /// throws here before any connection is opened. The merged configs and the path together
        /// form the pool key.
        /// </summary>
        public IProducer GetProducer(Dictionary<string, string> properties, string path, string originConnectionManagerId)
        {
            consumerProducerObject = ProducerWrapper.GetProducerWrapper(
                RetainSameConnection,
                new ClientConfigs(GetClientConfigs(properties)),
                path, 
                originConnectionManagerId);
            return consumerProducerObject as IProducer;
        }

        /// <summary>
        /// confirmMessage picks the acknowledgement mode. True accepts each message as it is
        /// received. False holds messages until ConfirmMessagesDelivery runs for the same
        /// connection manager id.
        /// </summary>
        public IConsumer GetConsumer(Dictionary<string, string> properties, string path, bool confirmMessage, string originConnectionManagerId = "")
        {
            consumerProducerObject = ConsumerWrapper.GetConsumerWrapper(
                RetainSameConnection,
                new ClientConfigs(GetClientConfigs(properties)),
                path, 
                confirmMessage,
                originConnectionManagerId);
            return consumerProducerObject as IConsumer;
        }

        /// <summary>
        /// Throws the validation message as a plain Exception. Otherwise it copies the caller's
        /// dictionary and appends this connection's configs. A key present in both makes the final
        /// ToDictionary throw ArgumentException, so caller properties cannot override connection
        /// settings. A null properties argument throws ArgumentNullException.
        /// </summary>
        private Dictionary<string, string> GetClientConfigs(Dictionary<string, string> properties)
        {
            // Validate before returning
            var error = ValidateConnectionProperties();

            if (!String.IsNullOrEmpty(error)) {
                throw new Exception(error);
            }

            return properties
                .ToDictionary(static i => i.Key, static i => i.Value)
                .Concat(connectionSerializationHelper.GetClientConfigs())
                .ToDictionary(static i => i.Key, static i => i.Value);
        }

        /// <summary>
        /// Builds a session from this connection's own configs, passing empty path, session key and
        /// manager id. It then asks the user for a queue name in a modal InputBox and attaches a
        /// receiver link to that queue. The test passes when the link attaches and Receive returns
        /// within ServerTimeoutInSeconds, whether or not a message arrived.
        /// </summary>
        public void VerifyConnectivity()
        {
            // Validate before connecting
            var error = ValidateConnectionProperties();
            if (!String.IsNullOrEmpty(error)) {
                throw new Exception(error);
            }

            // The value assigned here is a session, not a connection. It already exists while the
            // prompt is shown and is closed by the Close call at the end.
            var connection = AmqpConnectionHelper.GetConnectionWrapper(
                new ClientConfigs(connectionSerializationHelper.GetClientConfigs()),
                string.Empty,
                string.Empty,
                string.Empty)
                .CreateSession();
                // Test the connection by creating a receiving link
                // If you can create one you can create a consumer
                string link = Interaction.InputBox(Res.Connections.TestInputQueuePrompt, Res.Connections.TestQueueName);
                // Whitespace-only input counts as empty, and so does a cancelled dialog, because
                // InputBox then returns an empty string.
                if (String.IsNullOrWhiteSpace(link)) {
                    throw new Exception(Res.Connections.QueueNameIsEmpty);
                }

            // The tick suffix gives each test attempt its own link name. Receive blocks for up to
            // ServerTimeoutInSeconds, and a timeout of 0 makes the wait zero.
            new ReceiverLink(
                connection, 
                "welrerio-amqp-test - " + DateTime.Now.Ticks,
                link)
                .Receive(TimeSpan.FromSeconds(ServerTimeoutInSeconds));
            connection.Close();
        }

        /// <summary>
        /// Both connection string properties share the same setter. Only the getters differ: this
        /// one passes false to the helper and FullConnectionString passes true.
        /// </summary>
        public string ConnectionString
        {
            get { return connectionSerializationHelper.GetConnectionStringFromConfigs(false); }
            set { connectionSerializationHelper.SetConfigsForConnectionString(value); }
        }

        public string FullConnectionString
        {
            get { return connectionSerializationHelper.GetConnectionStringFromConfigs(true); }
            set { connectionSerializationHelper.SetConfigsForConnectionString(value); }
        }

        /// <summary>
        /// Get condition message delivery state from connection
        /// </summary>
        /// <param name="ConnectionManagerId">Connection Manager Id</param>
        /// <param name="CloseConnection">Close connection</param>
        /// <param name="ConfirmedMessageDelivered">Number of confirmed message deliveries</param>
        /// <returns>true if all message has been confirmed</returns>
        public bool ConfirmMessagesDelivery(string ConnectionManagerId, bool CloseConnection, out long ConfirmedMessageDelivered)
        {
            // Confirmation runs before the optional close, because accepting held messages needs
            // each consumer's receiver link. The returned count comes from the static helper and
            // covers only the last matching consumer.
            var ret = ConsumerWrapper.ConfirmMessagesByConnectionManagerId(ConnectionManagerId, out ConfirmedMessageDelivered);

            if (CloseConnection) {
                ConsumerWrapper.CloseConnectionByManagerId(ConnectionManagerId);
            }

            return ret;
        }

        /// <summary>
        /// Copies settings only. The new instance's constructor builds its own serialization
        /// helper, and the last handed-out wrapper is not carried over, so Close on the clone does
        /// nothing until the clone hands out a wrapper. The timeout is copied in seconds, so no
        /// millisecond truncation happens.
        /// </summary>
        public Connection PartialClone()
        {
            return new Connection
            {
                Host = this.Host,
                Port = this.Port,
                Path = this.Path,
                Scheme = this.Scheme,
                Username = this.Username,
                Password = this.Password,
                ServerTimeoutInSeconds = this.ServerTimeoutInSeconds,
                CheckClientCertificateRevocation = this.CheckClientCertificateRevocation,
                ClientCertificatePath = this.ClientCertificatePath,
                ClientCertificatePassword = this.ClientCertificatePassword,
                RetainSameConnection = this.RetainSameConnection
            };
        }

        /// <summary>
        /// Disposes the wrapper from the latest GetProducer or GetConsumer call. If none has been
        /// handed out yet, nothing happens.
        /// </summary>
        public void Close()
        {
            (this.consumerProducerObject as IDisposable)?.Dispose();
        }        

        #region Nested classes

        /// <summary>
        /// Pooled sender bound to one queue path. Equality and hashing both use the connection
        /// wrapper's client hash, so two producers with the same client hash compare equal.
        /// </summary>
        public sealed class ProducerWrapper
            : Poolable
            , IProducer
        {
            private readonly int clientHashCode;

            private readonly SenderLink sender;
            private readonly AmqpConnectionHelper.ConnectionWrapper connectionWrapper;

            /// <summary>
            /// Looks up the connection wrapper with the producer session key, so a producer and a
            /// consumer on the same path get separate entries. The session is requested with an
            /// empty key. The link name appends ticks to the client hash so that each new producer
            /// gets a distinct link name.
            /// </summary>
            private ProducerWrapper(ClientConfigs clientConfig, string path, string connectionManagerId)
            {
                connectionWrapper = AmqpConnectionHelper.ConnectionWrapper.GetConnectionWrapper(
                    clientConfig, 
                    path, 
                    Res.Amqp.PropertyName_SessionKeyProducer, 
                    connectionManagerId);
                clientHashCode = connectionWrapper.ClientHashCode;
                sender = new SenderLink(connectionWrapper.GetOrCreateSession(String.Empty), "sender-link-" + clientHashCode + DateTime.Now.Ticks, path);
            }

            public string ConnectionManagerId
            {
                get
                {
                    return connectionWrapper.ConnectionManagerId;
                }
            }

            /// <summary>
            /// The pool key hashes the configs together with the path plus the producer session
            /// key. The same settings on another path, or a consumer on the same path, therefore
            /// map to a different key.
            /// </summary>
            public static IProducer GetProducerWrapper(bool poolingAllowed, ClientConfigs clientConfig, string path, string connectionManagerId)
            {
                return GetInstance(clientConfig.GetHashCode(path + Res.Amqp.PropertyName_SessionKeyProducer), () => new ProducerWrapper(clientConfig, path, connectionManagerId), poolingAllowed) as ProducerWrapper;
            }

            /// <summary>
            /// Builds an AMQP message from the body and the message-context strings, then sends it.
            /// Properties and Header are created lazily, only when one of their keys is present, so
            /// a context with no recognized keys sends a plain body message. Any parse failure
            /// throws before Send, so nothing is sent in that case.
            /// </summary>
            public void Produce(byte[] body, byte[] key, Dictionary<string, byte[]> headers, Dictionary<string, string> messageContext)
            {
                var message = new Message(body);

                if (messageContext != null) {

                    Properties props = null;

                    if (messageContext.TryGetValue(Consts.GroupId, out var groupid)) {
                        props = new Properties();
                        props.GroupId = groupid;
                    }

                    // Dates must match DateFormat exactly, including milliseconds and the trailing
                    // Z, and are read as UTC. Consume writes dates in the same format, so a
                    // received value can be sent back unchanged.
                    if (messageContext.TryGetValue(Consts.CreationTime, out var creationTime)) {
                        props = props ?? new Properties();
                        if (!DateTime.TryParseExact(creationTime, Consts.DateFormat, CultureInfo.InvariantCulture,
                                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var date)) {
                            throw new Exception(String.Format(Res.Connections.CannotParseAMQPProperty_1P, $"{Consts.Properties}.{Consts.CreationTime}"));
                        }
                        props.CreationTime = date;
                    }

                    if (messageContext.TryGetValue(Consts.AbsoluteExpiryTime, out var absoluteExpiryTime)) {
                        props = props ?? new Properties();
                        if (!DateTime.TryParseExact(absoluteExpiryTime, Consts.DateFormat, CultureInfo.InvariantCulture,
                                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var date)) {
                            throw new Exception(String.Format(Res.Connections.CannotParseAMQPProperty_1P, $"{Consts.Properties}.{Consts.AbsoluteExpiryTime}"));
                        }
                        props.AbsoluteExpiryTime = date;
                    }

                    if (messageContext.TryGetValue(Consts.ContentEncoding, out var contentEncoding)) {
                        props = props ?? new Properties();
                        // Encoding and content type are sent as AMQP symbols, and Consume turns
                        // them back into plain strings.
                        props.ContentEncoding = new Symbol(contentEncoding);
                    }

                    if (messageContext.TryGetValue(Consts.ContentType, out var contentType)) {
                        props = props ?? new Properties();
                        props.ContentType = new Symbol(contentType);
                    }

                    if (messageContext.TryGetValue(Consts.CorrelationId, out var correlationId)) {
                        props = props ?? new Properties();
                        props.CorrelationId = correlationId;
                    }

                    if (messageContext.TryGetValue(Consts.ReplyTo, out var replyTo)) {
                        props = props ?? new Properties();
                        props.ReplyTo = replyTo;
                    }

                    if (messageContext.TryGetValue(Consts.GroupSequence, out var groupSequence)) {
                        // GroupSequence is decimal and must fit a uint, so "-1" or "4294967296"
                        // throws.
                        if (!UInt32.TryParse(groupSequence, out var gseq)) {
                            throw new Exception(String.Format(Res.Connections.CannotParseAMQPProperty_1P, $"{Consts.Properties}.{Consts.GroupSequence}"));
                        }
                        props = props ?? new Properties();
                        props.GroupSequence = gseq;
                    }

                    if (messageContext.TryGetValue(Consts.Subject, out var subject)) {
                        props = props ?? new Properties();
                        props.Subject = subject;
                    }

                    if (messageContext.TryGetValue(Consts.UserId, out var userId)) {
                        props = props ?? new Properties();
                        // Expects dash-separated hex bytes, the form BitConverter.ToString
                        // produces in Consume. For example, "0A-FF-3" gives {0x0A, 0xFF, 0x03}. An
                        // empty value splits into one empty token and throws. A token such as
                        // "100" overflows a byte and throws.
                        var tokens = userId.Split('-');
                        byte[] uid = new byte[tokens.Length];
                        for (int i = 0; i < tokens.Length; i++) {
                            if (!Byte.TryParse(tokens[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var x)) {
                                throw new Exception(String.Format(Res.Connections.CannotParseAMQPProperty_1P, $"{Consts.Properties}.{Consts.UserId}"));
                            }
                            uid[i] = x;
                        }
                        props.UserId = uid;
                    }

                    if (messageContext.TryGetValue(Consts.MessageId, out var messageid)) {
                        props = props ?? new Properties();
                        props.MessageId = messageid;
                    }

                    if (messageContext.TryGetValue(Consts.To, out var to)) {
                        props = props ?? new Properties();
                        props.To = to;
                    }

                    if (messageContext.TryGetValue(Consts.ReplyToGroupId, out var replyToGroupId)) {
                        props = props ?? new Properties();
                        props.ReplyToGroupId = replyToGroupId;
                    }

                    Header header = null;

                    // Header fields are built lazily in the same way. Boolean.TryParse accepts
                    // "True" or "false" in any letter case, but not "1" or "0".
                    if (messageContext.TryGetValue(Consts.Header_Durable, out var durable)) {
                        if (!Boolean.TryParse(durable, out var x)) {
                            throw new Exception(String.Format(Res.Connections.CannotParseAMQPProperty_1P, $"{Consts.Header_Durable}"));
                        }
                        header = new Header();
                        header.Durable = x;
                    }

                    if (messageContext.TryGetValue(Consts.Header_Priority, out var priority)) {
                        // Priority is parsed as hex to match Consume's ToString("X"), so "A" gives
                        // 10 and "10" gives 16, not 10.
                        if (!Byte.TryParse(priority, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var x)) {
                            throw new Exception(String.Format(Res.Connections.CannotParseAMQPProperty_1P, $"{Consts.Header_Priority}"));
                        }
                        header = header ?? new Header();
                        header.Priority = x;
                    }

                    // Ttl and DeliveryCount are decimal uint values, unlike Priority.
                    if (messageContext.TryGetValue(Consts.Header_Ttl, out var ttl)) {
                        if (!UInt32.TryParse(ttl, out var x)) {
                            throw new Exception(String.Format(Res.Connections.CannotParseAMQPProperty_1P, $"{Consts.Header_Ttl}"));
                        }
                        header = header ?? new Header();
                        header.Ttl = x;
                    }

                    if (messageContext.TryGetValue(Consts.Header_FirstAcquirer, out var firstAcquirer)) {
                        if (!Boolean.TryParse(firstAcquirer, out var x)) {
                            throw new Exception(String.Format(Res.Connections.CannotParseAMQPProperty_1P, $"{Consts.Header_FirstAcquirer}"));
                        }
                        header = header ?? new Header();
                        header.FirstAcquirer = x;
                    }

                    if (messageContext.TryGetValue(Consts.Header_DeliveryCount, out var deliveryCount)) {
                        if (!UInt32.TryParse(deliveryCount, out var x)) {
                            throw new Exception(String.Format(Res.Connections.CannotParseAMQPProperty_1P, $"{Consts.Header_DeliveryCount}"));
                        }
                        header = header ?? new Header();
                        header.DeliveryCount = x;
                    }

                    // Assigned only when something was parsed. Otherwise the message's own
                    // Properties and Header stay as the Message constructor left them.
                    if (props != null) {
                        message.Properties = props;
                    }
                    
                    if (header != null) { 
                        message.Header = header;
                    }                    
                }

                sender.Send(message);
            }

            /// <summary>
            /// Nothing is cleared when the producer goes idle.
            /// </summary>
            public override void GoIdle()
            {
                ;
            }

            /// <summary>
            /// Delegates the release to the connection wrapper obtained in the constructor.
            /// </summary>
            public override void ReleaseResources()
            {
                connectionWrapper.ReleaseResources();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ProducerWrapper);
            }

            public bool Equals(ProducerWrapper other)
            {
                // Compares the stored hash with the other wrapper's GetHashCode, which returns
                // that wrapper's clientHashCode. Null, or an object that is not a ProducerWrapper,
                // gives false.
                return other != null && clientHashCode == other.GetHashCode();
            }

            public override int GetHashCode()
            {
                return clientHashCode;
            }
        }

        /// <summary>
        /// Pooled receiver for one queue path. When confirmMessage is false, EnableMessageQueue is
        /// true and each received message waits unaccepted in messageQueue until
        /// ConfirmMessagesDelivery. When confirmMessage is true, messages are accepted at receipt
        /// and messageQueue stays null.
        /// </summary>
        public sealed class ConsumerWrapper
            : Poolable
            , IConsumer
        {        
            private readonly bool confirmMessage;
            private readonly ConcurrentQueue<Message> messageQueue;
            private readonly ReceiverLink receiver;

            private ConsumerWrapper(ClientConfigs clientConfig, string path, bool confirmMessage, string connectionManagerId)
            {
                this.confirmMessage = confirmMessage;

                // This overload takes the manager id before the path and session key. The session
                // is then requested by connectionManagerId rather than by the empty key the
                // producer uses.
                connectionWrapper = AmqpConnectionHelper.GetConnectionWrapper(
                    clientConfig, 
                    connectionManagerId, 
                    path, 
                    Res.Amqp.PropertyName_SessionKeyConsumer);

                clientHashCode = connectionWrapper.ClientHashCode;
                // Unlike the producer's link name, this one has no tick suffix, so it is the same
                // for a given client hash.
                receiver = new ReceiverLink(connectionWrapper.GetOrCreateSession(connectionManagerId), "receiver-link-" + clientHashCode, path);

                // Created only in queueing mode. Every use of messageQueue is guarded by
                // EnableMessageQueue, so the null queue is never touched in accept-at-receipt
                // mode.
                if (EnableMessageQueue) {
                    messageQueue = new ConcurrentQueue<Message>();
                }
            }

            public string ConnectionManagerId
            {
                get
                {
                    return connectionWrapper.ConnectionManagerId;
                }
            }

            private readonly int clientHashCode;
            private readonly AmqpConnectionHelper.ConnectionWrapper connectionWrapper;

            /// <summary>
            /// The pool key combines the configs with the path plus the consumer session key, which
            /// keeps it separate from a producer on the same path.
            /// </summary>
            public static IConsumer GetConsumerWrapper(bool poolingAllowed, ClientConfigs clientConfig, string path, bool confirmMessage, string originConnectionManagerId)
            {
                return GetInstance(clientConfig.GetHashCode(path + Res.Amqp.PropertyName_SessionKeyConsumer), () => new ConsumerWrapper(clientConfig, path, confirmMessage, originConnectionManagerId), poolingAllowed) as ConsumerWrapper;
            }

            /// <summary>
            /// Waits up to timeoutInMs for one message and returns null on timeout. A received
            /// message is either held for confirmation or accepted at once. Its sections are then
            /// flattened into a string context using the same keys and formats that Produce reads.
            /// </summary>
            public IMessage Consume(int timeoutInMs)
            {
                QueueMessage result = null;

                var message = receiver.Receive(TimeSpan.FromMilliseconds(timeoutInMs));
                if (message != null) {
                    if (EnableMessageQueue) {
                        messageQueue.Enqueue(message);
                    }
                    else {
                        receiver.Accept(message);
                    }

                    var msgCtx = new Dictionary<string, string>();

                    // CreationTime, AbsoluteExpiryTime and GroupSequence are written whenever
                    // Properties exists, even if the sender left them unset, in which case the
                    // context carries their default values. The other fields are copied only when
                    // non-null.
                    if (message.Properties is Properties properties) {
                        if (properties.GroupId != null) {
                            msgCtx[Consts.GroupId] = properties.GroupId;
                        }
                        msgCtx[Consts.CreationTime] = properties.CreationTime.ToString(Consts.DateFormat);
                        msgCtx[Consts.AbsoluteExpiryTime] = properties.AbsoluteExpiryTime.ToString(Consts.DateFormat);
                        if (properties.ContentEncoding != null) {
                            msgCtx[Consts.ContentEncoding] = properties.ContentEncoding.ToString();
                        }
                        if (properties.ContentType != null) {
                            msgCtx[Consts.ContentType] = properties.ContentType.ToString();
                        }
                        if (properties.CorrelationId != null) {
                            msgCtx[Consts.CorrelationId] = properties.CorrelationId;
                        }
                        if (properties.ReplyTo != null) {
                            msgCtx[Consts.ReplyTo] = properties.ReplyTo;
                        }
                        msgCtx[Consts.GroupSequence] = properties.GroupSequence.ToString();
                        if (properties.Subject != null) {
                            msgCtx[Consts.Subject] = properties.Subject;
                        }
                        if (properties.UserId != null) {
                            // BitConverter.ToString yields dash-separated uppercase hex, so {10,
                            // 255} becomes "0A-FF", which Produce parses back.
                            msgCtx[Consts.UserId] = BitConverter.ToString(properties.UserId);
                        }
                        if (properties.MessageId != null) {
                            msgCtx[Consts.MessageId] = properties.MessageId;
                        }
                        if (properties.To != null) {
                            msgCtx[Consts.To] = properties.To;
                        }
                        if (properties.ReplyToGroupId != null) {
                            msgCtx[Consts.ReplyToGroupId] = properties.ReplyToGroupId;
                        }
                    }

                    if (message.Header != null) {
                        msgCtx[Consts.Header_Durable] = message.Header.Durable.ToString();
                        // Writes Priority as hex, so 10 becomes "A", matching Produce's hex
                        // parsing.
                        msgCtx[Consts.Header_Priority] = message.Header.Priority.ToString("X");
                        msgCtx[Consts.Header_Ttl] = message.Header.Ttl.ToString();
                        msgCtx[Consts.Header_FirstAcquirer] = message.Header.FirstAcquirer.ToString();
                        msgCtx[Consts.Header_DeliveryCount] = message.Header.DeliveryCount.ToString();
                    }

                    // Annotations, application properties and footer are stored only as their
                    // ToString text. Produce reads none of these keys, so these sections do not
                    // round-trip.
                    if (message.DeliveryAnnotations != null) {
                        msgCtx[Consts.DeliveryAnnotations_Descriptor] = message.DeliveryAnnotations.Descriptor.ToString();
                        msgCtx[Consts.DeliveryAnnotations_Map] = message.DeliveryAnnotations.Map.ToString();
                    }

                    if (message.MessageAnnotations != null) {
                        msgCtx[Consts.MessageAnnotations_Descriptor] = message.MessageAnnotations.Descriptor.ToString();
                        msgCtx[Consts.MessageAnnotations_Map] = message.MessageAnnotations.Map.ToString();
                    }

                    if (message.ApplicationProperties != null) {
                        msgCtx[Consts.ApplicationProperties_Descriptor] = message.ApplicationProperties.Descriptor.ToString();
                        msgCtx[Consts.ApplicationProperties_Map] = message.ApplicationProperties.Map.ToString();
                    }

                    if (message.Footer != null) {
                        msgCtx[Consts.Footer_Descriptor] = message.Footer.Descriptor.ToString();
                        msgCtx[Consts.Footer_Map] = message.Footer.Map.ToString();
                    }

                    // Value is the body object as the library decoded it. Key and Headers stay
                    // null.
                    result = new QueueMessage(message.Body);
                    result.MessageContext = msgCtx;
                }

                return result;
            }

            /// <summary>
            /// Receives until one wait of timeoutInMs returns nothing or items messages are
            /// collected. An empty queue therefore costs one timeout, and a full batch up to items
            /// waits. Because the count is checked after the add, an items value of zero or less
            /// still returns after the first message. Batch results carry only the body, with no
            /// message context.
            /// </summary>
            public List<IMessage> ConsumeBatch(int items, int timeoutInMs)
            {
                List<IMessage> result = new List<IMessage>();
                List<Message> messages = new List<Message>();

                while (true) {
                    var message = receiver.Receive(TimeSpan.FromMilliseconds(timeoutInMs));
                    if (message == null) {
                        break;
                    }

                    if (EnableMessageQueue) {
                        messageQueue.Enqueue(message);
                    }
                    else {
                        messages.Add(message);
                    }

                    result.Add(new QueueMessage(message.Body));

                    if (result.Count >= items) {
                        break;
                    }
                }

                // In accept-at-receipt mode, acceptance is deferred until the loop ends, so all
                // collected messages are accepted together. In queueing mode they wait in
                // messageQueue instead.
                if (!EnableMessageQueue) {
                    foreach (var message in messages) {
                        receiver.Accept(message);
                    }
                }

                return result;
            }

            /// <summary>
            /// Walks every pooled ConsumerWrapper whose manager id matches and ANDs their results.
            /// With no match it returns true and 0. messagesConfirmed is overwritten per consumer,
            /// so it ends as the last consumer's count, not a total.
            /// </summary>
            public static bool ConfirmMessagesByConnectionManagerId(string connectionManagerId, out long messagesConfirmed)
            {
                var result = true;
                messagesConfirmed = 0;
                foreach (var consumer in ConsumerWrapper.Find<ConsumerWrapper>().Where(c => c.ConnectionManagerId == connectionManagerId)) {
                    result &= consumer.ConfirmMessagesDelivery(out messagesConfirmed);
                }
                return result;
            }

            /// <summary>
            /// Returns false in accept-at-receipt mode, because nothing is held. Otherwise it
            /// accepts queued messages in arrival order. Peeking before dequeuing means a message
            /// leaves the queue only after Accept returns, so an Accept that throws leaves it
            /// queued for the next call.
            /// </summary>
            public bool ConfirmMessagesDelivery(out long messagesConfirmed)
            {
                messagesConfirmed = 0;
                if (!EnableMessageQueue) {
                    return false;
                }

                while (messageQueue.TryPeek(out var message)) {
                    receiver.Accept(message);
                    messageQueue.TryDequeue(out message);
                    messagesConfirmed++;
                }

                return true;
            }

            /// <summary>
            /// Releases the connection wrapper of every pooled consumer whose manager id matches.
            /// </summary>
            public static void CloseConnectionByManagerId(string connectionManagerId)
            {
                foreach (var consumer in ConsumerWrapper.Find<ConsumerWrapper>().Where(c => c.ConnectionManagerId == connectionManagerId)) {
                    consumer.ReleaseResources();
                }
            }

            #region Private helpers

            /// <summary>
            /// True when confirmMessage is false, meaning acceptance waits for
            /// ConfirmMessagesDelivery.
            /// </summary>
            private bool EnableMessageQueue
            {
                get { return !this.confirmMessage; }
            }

            #endregion Private helpers

            public override void GoIdle()
            {
                // Receiver does not need any cleaning
                ;
            }

            public override void ReleaseResources()
            {
                connectionWrapper.ReleaseResources();
            }

            #region IConsumer methods

            /// <summary>
            /// Delegates to the Dispose inherited from Poolable.
            /// </summary>
            public void Close()
            {
                this.Dispose();
            }

            #endregion IConsumer methods

            #region Object methods

            public override bool Equals(object obj)
            {
                return Equals(obj as ConsumerWrapper);
            }

            public bool Equals(ConsumerWrapper other)
            {
                // Equal when the client hashes match, mirroring ProducerWrapper's equality. Null,
                // or an object that is not a ConsumerWrapper, gives false.
                return other != null && clientHashCode == other.GetHashCode(); 
            }

            public override int GetHashCode()
            {
                return clientHashCode;
            }

            #endregion Object methods
        }

        /// <summary>
        /// Message-context keys shared by Produce and Consume. Properties fields use bare names and
        /// Header fields use a "Header." prefix. Properties itself appears only in parse error
        /// text.
        /// </summary>
        private static class Consts
        {
            public const string HostPortDelimiter = ":";
            /// <summary>
            /// -1 stands for no port, and HostAndPort then omits the port entirely.
            /// </summary>
            public const int PortDefaultValue = -1;
            public const string DefaultScheme = "Amqp";
            /// <summary>
            /// Used both by Produce to parse and by Consume to format, so changing it changes both
            /// ends together.
            /// </summary>
            public const string DateFormat = "yyyy-MM-ddTHH:mm:ss.fffZ";
            public const string Properties = "Properties";
            public const string GroupId = "GroupId";
            public const string CreationTime = "CreationTime";
            public const string AbsoluteExpiryTime = "AbsoluteExpiryTime";
            public const string ContentEncoding = "ContentEncoding";
            public const string ContentType = "ContentType";
            public const string CorrelationId = "CorrelationId";
            public const string ReplyTo = "ReplyTo";
            public const string GroupSequence = "GroupSequence";
            public const string Subject = "Subject";
            public const string UserId = "UserId";
            public const string MessageId = "MessageId";
            public const string To = "To";
            public const string ReplyToGroupId = "ReplyToGroupId";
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

        /// <summary>
        /// Plain holder for a received message. This client fills only Value and MessageContext.
        /// </summary>
        public sealed class QueueMessage
           : IMessage
        {
            public QueueMessage(object value)
            {
                Value = value;
            }

            public object Value
            {
                get { return value; }
                set { this.value = value; }
            }

            public byte[] Key
            {
                get { return key; }
                set { key = value; }
            }

            public Dictionary<string, byte[]> Headers
            {
                get { return headers; }
                set { headers = value; }
            }

            public Dictionary<string, string> MessageContext
            {
                get { return messageContext; }
                set { messageContext = value; }
            }

            #region Private data

            private object value;

            private byte[] key;

            private Dictionary<string, byte[]> headers;

            private Dictionary<string, string> messageContext;

            #endregion Private data
        }

        #endregion Nested classes

        #region Private methods

        /// <summary>
        /// Returns a localized error string, or null when the settings are valid, and callers throw
        /// any error as an Exception. The certificate file is checked only for the Amqps scheme
        /// with a non-empty path, so a missing file under plain Amqp passes.
        /// </summary>
        private string ValidateConnectionProperties()
        {
            // Validate before connecting
            if (String.IsNullOrEmpty(Host)) {
                return Res.Connections.InvalidServerHost;
            }

            if (IsSecure() && !String.IsNullOrEmpty(ClientCertificatePath) && !File.Exists(ClientCertificatePath)) {
                return Res.Connections.InvalidCertificateFilePath;
            }

            return null;
        }

        private bool IsSecure()
        {
            // Reads SelectedScheme, so an unparseable Scheme throws here and stops validation.
            return SelectedScheme == AmqpConnectionManager.Schemes.Amqps;
        }

        #endregion Private methods

        /// <summary>
        /// Returns a new UI property set on each call, and its Queue value is not stored on this
        /// connection.
        /// </summary>
        public IConnectionUIPropertiesSet GetProperties()
        {
            return new SpecificConnectionUIProperties();
        }

        private sealed class SpecificConnectionUIProperties
            : ConnectionUIPropertiesSet
        {
            /// <summary>
            /// Shown for both Send and Receive actions. RefreshProperties.All makes the property
            /// grid refresh every property when this one changes.
            /// </summary>
            [LocalizablePropertyName(typeof(Res.MessageQueue), "Queue")]
            [LocalizablePropertyCategory(typeof(Res.MessageQueue), "AmqpCategory")]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "QueueDescription")]
            [System.ComponentModel.Browsable(true)]
            [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
            [ActionType(MessageQueueTaskPlus.ActionTypes.Send, MessageQueueTaskPlus.ActionTypes.Receive)]
            public string Queue
            {
                get { return m_queueId; }
                set { m_queueId = value; }
            }

            /// <summary>
            /// Reports key and header as unavailable and message context as available, matching
            /// this client, which carries AMQP fields only through the message context.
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
                return true;
            }
        }
    }
}
