#region Using Directives

using WelreRio.MessageQueue;
using WelreRio.SqlServer.SSIS;
using WelreRio.SqlServer.SSIS.ArgumentProxy;
using Res = WelreRio.SqlServer.SSIS.Res;
using ActionTypes = WelreRio.SqlServer.SSIS.MessageQueueTaskPlus.ActionTypes;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

#endregion

namespace WelreRio.RabbitMq
{
	/// <summary>
	/// IMPORTANT INFORMATION:
	/// 
	///  When executing RabbitMQ command we cannot really automatically determine whether
	///  humanoid request to use specific queue is meaningful. It all depends on specific setup.
	///  For example we could assume the the request if we specify only connection info and
	///  request specific queue to be produced/consumed that we need to search for matching
	///  routing key in specified echange or default echange with queue given as routing key. 
	///  It will fail or not depending whether event in such case queue is represents withing
	///  given exchange. 
	///  This is by my assumption what manual of some connectors suggests e.g. it is echange, queue
	///  but if exchange is passed then binding with specific route must be present in the queue. 
	///  That apparently is not a correct assumption. 
	///  Another issue relates to RouteKey. Again that value is not needed but may be used by some
	///  connectors fot it simplifies process if provided. Otherwise custom logic is used. E.g
	///  custom loqic e14ther fail meeting dfault routing key as queue name or taks level value
	///  of route key which is in UI topic|direct.
	///  Instead of inventing some rules when tasks executes RabbitMq we explicitly expect to
	///  specify all important parameters (after we read specs) in UI. 
	///  The idea is that newer might be a case when that number of properties will be different
	///  then in some new RabbitMQ version we will fins that onw parameter is suddenly most
	///  important and ignores parameters actually needed.
	///  At this moment seams that in order to use RabbitMQ only to some setting (queue or queins+binding+header_matching)
	///  we can specify all the properties in UI. Later if needed UI for specific cases could hide #UIHiddenProperties
	///  and expose limited number of basic parameters e.g Queue|Exchange and RouteKey. 
	/// </summary>
	internal sealed class Connection : IConnection
	{
		static Connection()
		{
			Utils.EnableStrongTls();
		}

		#region ConsumerWrapper

		/// <summary>
		/// Pooled consumer for one queue. Received delivery tags are acknowledged on the same
		/// connection wrapper that received them, so the wrapper is kept for the object's whole
		/// life.
		/// </summary>
		public sealed class ConsumerWrapper:Poolable, IConsumer
		{
			#region Fields
			private RabbitConnectionHelper.ConnectionWrapper _connectionWrapper;
			private readonly bool _confirmMessages;
			private ConcurrentQueue<ulong> _pendingAckMessages;
			private readonly int _connectionWrapperHashCode;
			#endregion

			#region CTOR
			/// <summary>
			/// With confirmMessages false, ConfirmationRequired() is true. Deliveries are then held
			/// in _pendingAckMessages until ConfirmMessagesDelivery runs. With it true, no queue is
			/// created and Consume asks the wrapper to auto-acknowledge.
			/// </summary>
			private ConsumerWrapper(ClientConfigs clientConfigs, string queue, bool confirmMessages,string originConnectionManagerId)
			{
				_confirmMessages = confirmMessages;
				_connectionWrapper = RabbitConnectionHelper.GetConnectionWrapper(clientConfigs, originConnectionManagerId, queue,RabbitConnectionHelper.CONSUMER_SUFFIX); 
				// The hash is captured once so that Equals and GetHashCode stay stable even after
				// the wrapper releases its resources.
				_connectionWrapperHashCode = _connectionWrapper.ClientHashCode;
				//Ack message requires as acknowledgemnt needs to use the same channel (connection) that received the message. 
				// in ideal case this means the operation to "consume messages" and "ack messages" should be done using the same connection
				// that leasds to: 
				// - have global crosscomponent IConnection object that manages connections e.g. get like a Pool
				// - in such case componentns (sources/destinations) articulate to low level IConnection external objevets
				// instead of having its own low level IConnection. 
				// - Higher level component (src/dest) creates connecgion if not provided with shared conenction id and stores in pool
				// - later when component uses consume it get the stored connection so with the same connection can also do ACK 
				// - end this required consistency between setting in connection manger and properties set in task. 
				if (ConfirmationRequired())
				{
					_pendingAckMessages = new ConcurrentQueue<ulong>();
				}
			}
			#endregion

			#region Properties
			public string ConnectionManagerId => _connectionWrapper.ConnectionManagerId;

			#endregion

			#region IConsumer
			/// <summary>
			/// The pool key combines the client configs with the queue plus the consumer suffix. A
			/// producer and a consumer on the same queue and settings therefore get separate pooled
			/// entries.
			/// </summary>
			public static IConsumer GetConsumerWrapper(bool retainSameConnection, ClientConfigs clientConfigs, string queue, bool confirmMessages, string originConnectionManagerId)
			{
				return (IConsumer)GetInstance(
					clientConfigs.GetHashCode(queue + RabbitConnectionHelper.CONSUMER_SUFFIX),
					() => new ConsumerWrapper(clientConfigs, queue, confirmMessages, originConnectionManagerId),
					retainSameConnection);
			}
			#endregion

			#region IConsumer Members
			/// <summary>
			/// Polls the wrapper every 5 ms until the timeout passes. A timeout of 0 still makes
			/// one attempt, because the check is "&lt;=". It returns null when no message with a
			/// body arrived in time.
			/// </summary>
			public IMessage Consume(int timeout)
			{
				var until = DateTime.UtcNow.AddMilliseconds(timeout);
				while (DateTime.UtcNow <= until)
				{
					// Auto-acknowledge is requested only when no deferred confirmation is needed.
					// Otherwise the tag is kept so it can be acknowledged later on this same
					// connection.
					var msg = _connectionWrapper.ConsumeMessage(!ConfirmationRequired());
					if (msg?.Body != null)
					{
						if (ConfirmationRequired())
						{
							_pendingAckMessages.Enqueue(msg.DeliveryTag);
						}
						return new QueueMessage(msg.Body);
					}
					Thread.Sleep(5);
				}
				return null;
			}

			/// <summary>
			/// Each pass polls for the full timeout window or until batchSize messages are collected.
			/// Passes repeat while the last window produced at least one message and fewer than
			/// batchSize were collected. It is empty when the first window yields nothing.
			/// </summary>
			public List<IMessage> ConsumeBatch(int batchSize, int timeout)
			{
				var deliveryTags = new List<ulong>();
				var Messages	 = new List<IMessage>();
				var isOppHavingConsummer = false;
				do
				{
					isOppHavingConsummer = false;
					var until = DateTime.UtcNow.AddMilliseconds(timeout);
					while (DateTime.UtcNow <= until && Messages.Count < batchSize)
					{
						// Messages are always fetched without auto-acknowledge here. They are
						// either acknowledged at the end of this call or deferred to
						// ConfirmMessagesDelivery.
						var msg = _connectionWrapper.ConsumeMessage(false/*autoAck = false*/);
						if (msg?.Body != null)
						{
							isOppHavingConsummer = true;
							if (ConfirmationRequired()){
								_pendingAckMessages.Enqueue(msg.DeliveryTag);
							}
							else{
								deliveryTags.Add(msg.DeliveryTag);
							}
							Messages.Add(new QueueMessage(msg.Body));
						}
						else{
							Thread.Sleep(5);
						}
					}

				} while (isOppHavingConsummer && Messages.Count < batchSize);

				// Immediate acknowledgement happens only after the whole batch has been gathered.
				// If consuming throws midway, the collected tags are not acknowledged by this
				// call.
				if (!ConfirmationRequired())
				{
					foreach (var tag in deliveryTags)
					{
						_connectionWrapper.ConfirmMessage(tag);
					}
				}

				return Messages;
			}
			/// <summary>
			/// Confirms the pending deliveries of every pooled consumer created for this connection
			/// manager id. The result is true only if every consumer reported success, and true
			/// when no consumer matches. nMessagesConfirmed is reassigned by each consumer's call.
			/// </summary>
			public static bool ConfirmMessagesByConnectionManagerId(string connectionManagerId, out long nMessagesConfirmed)
			{
				var confirmSuccess = true;
				nMessagesConfirmed = 0;
				foreach (var consumerWrapper in Find<ConsumerWrapper>().Where(c => c.ConnectionManagerId == connectionManagerId))
				{
					confirmSuccess	&= consumerWrapper.ConfirmMessagesDelivery(out nMessagesConfirmed);
				}
				return confirmSuccess;
			}
			/// <summary>
			/// Returns false without acknowledging anything when deferred confirmation is off. An
			/// empty pending queue returns true with a count of 0.
			/// </summary>
			public bool ConfirmMessagesDelivery(out long nMessagesConfirmed)
			{
				nMessagesConfirmed = 0;
				if (!ConfirmationRequired())
				{
					return false;
				}
				
				// The tag is peeked, acknowledged and only then dequeued. If ConfirmMessage
				// throws, the tag stays queued and a later call retries it.
				while (_pendingAckMessages.TryPeek(out var item))
				{
					_connectionWrapper.ConfirmMessage(item);
					_pendingAckMessages.TryDequeue(out item);
					nMessagesConfirmed++;
				}
				return true;
			}
			/// <summary>
			/// Releases the underlying wrapper resources of every pooled consumer created for this
			/// manager id. The pooled objects themselves are left in place.
			/// </summary>
			public static void CloseConnectionByManagerId(string connectionManagerId)
			{
				foreach (var consumerWrapper in Find<ConsumerWrapper>().Where(c => c.ConnectionManagerId == connectionManagerId))
				{
					consumerWrapper.ReleaseResources();
				}
			}
			#endregion

			#region Poolable Members
			public override void GoIdle() { }
				
			public override void ReleaseResources()
			{
				_connectionWrapper.ReleaseResources();
			}
			#endregion

			#region IDisposable Members
			public void Close()
			{
				Dispose();
			}
			#endregion

			#region Class Members
			// Object Overrides

			public override bool Equals(Object obj)
			{
				return Equals(obj as ConsumerWrapper);
			}

			/// <summary>
			/// Equality rests only on the connection wrapper hash. Two consumers sharing a client
			/// hash compare equal whatever their queue or confirmation mode.
			/// </summary>
			public bool Equals(ConsumerWrapper obj)
			{
				return obj != null && (_connectionWrapperHashCode == obj.GetHashCode());
			}

			public override int GetHashCode()
			{
				return _connectionWrapperHashCode;
			}
			#endregion

			#region Helper Methods
			private bool ConfirmationRequired()
			{
				return !_confirmMessages;
			}
			#endregion
		}

		#endregion


		#region ProducerWrapper

		/// <summary>
		/// Pooled producer for one queue. Producer bindings are declared once, when the pooled
		/// instance is created, not on every send.
		/// </summary>
		public sealed class ProducerWrapper : Poolable, IProducer
		{
			#region Fields
			private readonly int _connectionWrapperHashCode;
			private readonly RabbitConnectionHelper.ConnectionWrapper _connectionWrapper;
			#endregion

			#region CTOR

			private ProducerWrapper(ClientConfigs clientConfig,string originConnectionManager, string queue)
			{
				_connectionWrapper = RabbitConnectionHelper.ConnectionWrapper.GetConnectionWrapper(
						clientConfig,
						originConnectionManager,
						queue, 
						RabbitConnectionHelper.PRODUCER_SUFFIX);
				// Bindings are declared before the object becomes reachable through the pool, so
				// every Produce call runs against declared bindings.
				_connectionWrapper.DeclareProducerBindings();
				_connectionWrapperHashCode = _connectionWrapper.ClientHashCode;
			}
			#endregion

			#region IProducer
			/// <summary>
			/// The pool key uses the queue plus the producer suffix, so producers never share an
			/// entry with consumers on the same queue.
			/// </summary>
			public static IProducer GetProducerWrapper(bool retainSameConnection,string originConnectionManager,ClientConfigs clientConfig, string queue)
			{
				return (IProducer)GetInstance(
					clientConfig.GetHashCode(queue + RabbitConnectionHelper.PRODUCER_SUFFIX),
					() => new ProducerWrapper(clientConfig,originConnectionManager, queue),
					retainSameConnection);

			}
			#endregion

			#region Properties
			public string ConnectionManagerId => _connectionWrapper.ConnectionManagerId;
			#endregion


			#region IProducer Members
			/// <summary>
			/// Only the key bytes are handed to the wrapper. Value, headers and messageContext are
			/// not used by this method.
			/// </summary>
			public void Produce(byte[] key, byte[] value, Dictionary<string, byte[]> headers = null, Dictionary<string, string> messageContext = null)
			{
				_connectionWrapper.Produce(key);
			}
			public static void CloseConnectionByManagerId(string connectionManagerId)
			{
				foreach (var producerWrapper in Find<ProducerWrapper>().Where(c => c._connectionWrapper.ConnectionManagerId == connectionManagerId))
				{
					producerWrapper.ReleaseResources();
				}
			}
			#endregion

			#region Poolable Members
			public override void GoIdle() { }
			
			public override void ReleaseResources()
			{
				_connectionWrapper.ReleaseResources();
			}
			#endregion

			#region Class Members
			// Object Overrides

			public override bool Equals(Object obj)
			{
				return Equals(obj as ProducerWrapper);
			}

			public bool Equals(ProducerWrapper obj)
			{
				return obj != null && (_connectionWrapperHashCode == obj.GetHashCode());
			}

			public override int GetHashCode()
			{
				return _connectionWrapperHashCode;
			}
			#endregion
		}

		#endregion

		#region SpecificConnectionUIProperties
		/// <summary>
		/// Designer property set for the RabbitMQ task. ActionType attributes that carry a method
		/// name ("_QueueAutoCreate", "_ExchangeAutoCreate", "_IsRoutingKeyRelevant ") refer to the
		/// private predicates at the end of this class.
		/// </summary>
		public sealed class SpecificConnectionUIProperties : ConnectionUIPropertiesSet
		{
			#region Fields
			private bool m_isExchangeDurable;
			private bool m_queueAutoCreate;
			private bool m_exchangeAutoCreate;
			private bool m_isQueueDurable;
			private bool m_isQueueExclusive;
			private bool m_QueueAutoDelete;
			/// <summary>
			/// Fanout is the default exchange type. That makes _IsRoutingKeyRelevant false for a
			/// freshly created property set.
			/// </summary>
			private ClientConfigs.ExchangeTypes m_exchangeType = ClientConfigs.ExchangeTypes.Fanout;
			private string m_routingKey = string.Empty;
			private string m_exchange = string.Empty;
			#endregion

			[ActionType(ActionTypes.Send, ActionTypes.Receive)]
			[LocalizablePropertyName(typeof(Res.MessageQueue), nameof(Resources.Queue))]
			[LocalizablePropertyDescription(typeof(Res.MessageQueue), nameof(Resources.QueueDescription))]
			[SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), nameof(Resources.RabbitMQCategory), 3, 4)]
			[Browsable(true)]
			[RefreshProperties(RefreshProperties.All)]
			public string Queue
			{
				get => m_queueId;
				set => m_queueId = value;
			}
			[ActionType(ActionTypes.Send)]
			[LocalizablePropertyName(typeof(Res.MessageQueue), nameof(Resources.ExchangeType))]
			[LocalizablePropertyDescription(typeof(Res.MessageQueue), nameof(Resources.ExchangeTypeDescription))]
			[SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), nameof(Resources.RabbitMQCategory), 3, 4)]
			[Browsable(true)]
			[RefreshProperties(RefreshProperties.All)]
			[Serialize("")]
			public ClientConfigs.ExchangeTypes ExchangeType
			{
				get => m_exchangeType;
				set => m_exchangeType = value;
			}
			[ActionType(ActionTypes.Send)]
			[LocalizablePropertyName(typeof(Res.MessageQueue), nameof(Resources.Exchange))]
			[LocalizablePropertyDescription(typeof(Res.MessageQueue), nameof(Resources.ExchangeDescription))]
			[SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), nameof(Resources.RabbitMQCategory), 3, 4)]
			[Browsable(true)]
			[Serialize("")]
			public string Exchange
			{
				get => m_exchange;
				set => m_exchange = value;
			}
			[ActionType(ActionTypes.Send)]
			[LocalizablePropertyName(typeof(Res.MessageQueue), nameof(Resources.ExchangeAutoCreate))]
			[LocalizablePropertyDescription(typeof(Res.MessageQueue), nameof(Resources.ExchangeAutoCreateDescription))]
			[SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), nameof(Resources.RabbitMQCategory), 3, 4)]
			[Browsable(true)]
			[RefreshProperties(RefreshProperties.All)]
			[Serialize("")]
			public bool ExchangeAutoCreate
			{
				get => m_exchangeAutoCreate;
				set => m_exchangeAutoCreate = value;
			}

			/// <summary>
			/// Shown for Send, tied to the _ExchangeAutoCreate predicate, which returns the
			/// ExchangeAutoCreate flag.
			/// </summary>
			[ActionType("_ExchangeAutoCreate", ActionTypes.Send)]
			[LocalizablePropertyName(typeof(Res.MessageQueue), nameof(Resources.IsExchangeDurable))]
			[LocalizablePropertyDescription(typeof(Res.MessageQueue), nameof(Resources.IsExchangeDurableDescription))]
			[SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), nameof(Resources.RabbitMQCategory), 3, 4)]
			[Browsable(true)]
			[Serialize("")]
			public bool IsExchangeDurable
			{
				get => m_isExchangeDurable;
				set => m_isExchangeDurable = value;
			}

			/// <summary>
			/// The name string given here ends with a space, unlike the private method
			/// _IsRoutingKeyRelevant.
			/// </summary>
			[ActionType("_IsRoutingKeyRelevant ", ActionTypes.Send)]
			[LocalizablePropertyName(typeof(Res.MessageQueue), nameof(Resources.RoutingKey))]
			[LocalizablePropertyDescription(typeof(Res.MessageQueue), nameof(Resources.RoutingKeyDescription))]
			[SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), nameof(Resources.RabbitMQCategory), 3, 4)]
			[Browsable(true)]
			[Serialize("")]
			public string RoutingKey
			{
				get => m_routingKey;
				set => m_routingKey = value;
			}
			[ActionType(ActionTypes.Send)]
			[LocalizablePropertyName(typeof(Res.MessageQueue), nameof(Resources.QueueAutoCreate))]
			[LocalizablePropertyDescription(typeof(Res.MessageQueue), nameof(Resources.QueueAutoCreateDescription))]
			[SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), nameof(Resources.RabbitMQCategory), 3, 4)]
			[Browsable(true)]
			[RefreshProperties(RefreshProperties.All)]
			[Serialize("")]
			public bool QueueAutoCreate
			{
				get => m_queueAutoCreate;
				set => m_queueAutoCreate = value;
			}
			/// <summary>
			/// Durable, exclusive and auto-delete are tied to the _QueueAutoCreate predicate, which
			/// returns the QueueAutoCreate flag.
			/// </summary>
			[ActionType("_QueueAutoCreate", ActionTypes.Send)]
			[LocalizablePropertyName(typeof(Res.MessageQueue), nameof(Resources.IsQueueDurable))]
			[LocalizablePropertyDescription(typeof(Res.MessageQueue), nameof(Resources.IsQueueDurableDescription))]
			[SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), nameof(Resources.RabbitMQCategory), 3, 4)]
			[Browsable(true)]
			[Serialize("")]
			public bool IsQueueDurable
			{
				get => m_isQueueDurable;
				set => m_isQueueDurable = value;
			}
			[ActionType("_QueueAutoCreate", ActionTypes.Send)]
			[LocalizablePropertyName(typeof(Res.MessageQueue), nameof(Resources.IsQueueExclusive))]
			[LocalizablePropertyDescription(typeof(Res.MessageQueue), nameof(Resources.IsQueueExclusiveDescription))]
			[SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), nameof(Resources.RabbitMQCategory), 3, 4)]
			[Browsable(true)]
			[Serialize("")]
			public bool IsQueueExclusive
			{
				get => m_isQueueExclusive;
				set => m_isQueueExclusive = value;
			}
			[ActionType("_QueueAutoCreate", ActionTypes.Send)]
			[LocalizablePropertyName(typeof(Res.MessageQueue), nameof(Resources.QueueAutoDelete))]
			[LocalizablePropertyDescription(typeof(Res.MessageQueue), nameof(Resources.QueueAutoDeleteDescription))]
			[SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), nameof(Resources.RabbitMQCategory), 3, 4)]
			[Browsable(false)]
			[Serialize("")]
			public bool QueueAutoDelete
			{
				get => m_QueueAutoDelete;
				set => m_QueueAutoDelete = value;
			}
			#region ConnectionUIPropertiesSet Members
			/// <summary>
			/// Key, header and message-context inputs are all reported unavailable for this
			/// connection type.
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
			#endregion

			private bool _QueueAutoCreate()
			{
				return m_queueAutoCreate;
			}
			private bool _ExchangeAutoCreate()
			{
				return m_exchangeAutoCreate;
			}
			/// <summary>
			/// True only for Direct and Topic exchange types.
			/// </summary>
			private bool _IsRoutingKeyRelevant()
			{
				return  (m_exchangeType == ClientConfigs.ExchangeTypes.Direct ||
					     m_exchangeType == ClientConfigs.ExchangeTypes.Topic);
			}
		}
		#endregion

		#region Consts

		private static class Consts
		{
			public const string HostPortDelimiter = ":";
			public const int PortDefaultValue = -1;
		}
		#endregion

		#region QueueMessage

		/// <summary>
		/// Received messages carry only the body as Value. Key, Headers and MessageContext stay
		/// null unless set afterwards.
		/// </summary>
		public sealed class QueueMessage : IMessage
		{
			#region Fields
			private object m_value;
			private byte[] m_key;
			private Dictionary<string, byte[]> m_headers;
			private Dictionary<string, string> m_messageContext;
			#endregion
			
			public QueueMessage(byte[] value)
			{
				this.Value = value;
			}

			#region Properties
			public object Value
			{
				get => m_value;
				set => m_value = value;
			}
			public byte[] Key
			{
				get => m_key;
				set => m_key = value;
			}
			public Dictionary<string, byte[]> Headers
			{
				get => m_headers;
				set => m_headers = value;
			}
			public Dictionary<string, string> MessageContext
			{
				get => m_messageContext;
				set => m_messageContext = value;
			}
			#endregion

		}
		#endregion

		#region Fields
		string _hostname = string.Empty;
		/// <summary>
		/// -1 means "no explicit port". HostAndPort then returns the bare host name.
		/// </summary>
		int _hostPort = Consts.PortDefaultValue;
		string _virtualHost = string.Empty;
		string _username = string.Empty;
		string _password = string.Empty;
		/// <summary>
		/// Stored in seconds. ServerTimeoutInSeconds and ServerTimeoutInMs both read and write this
		/// field.
		/// </summary>
		int _requestTimeoutInSeconds = 10;
		string _certificatePath = string.Empty;
		string _certPassword = string.Empty;
		bool _checkClientCertificateRevocation = false;
		bool _sslEnabled = false;
		bool _retainSameConnection = true;
		string _qualifiedManagerId;
		/// <summary>
		/// Holds the last producer or consumer handed out, so Close can dispose it. Each Get call
		/// replaces it.
		/// </summary>
		private object _connection = null;
		private readonly ConnectionSerializationHelper<Connection> _serializeHelper = null;

		#endregion

		#region CTOR
		public Connection()
		{
			_serializeHelper = new ConnectionSerializationHelper<Connection>(this);
		}
		#endregion

		#region Resources releasing
		public void Dispose()
		{
		}
		#endregion

		#region IConnection Members

		/// <summary>
		/// Records the calling manager id before building the pooled producer.
		/// GetConnectionManagerID then reports the most recent caller.
		/// </summary>
		public IProducer GetProducer(Dictionary<string, string> componentPropertiesByName, string queue, string originConnectionManager)
		{
			_qualifiedManagerId = originConnectionManager;
			_connection = ProducerWrapper.GetProducerWrapper(
				RetainSameConnection,
				originConnectionManager,
				new ClientConfigs(GetClientConfigProperties(componentPropertiesByName)), queue
				);
			return (IProducer)_connection;
		}
		public IConsumer GetConsumer(Dictionary<string, string> componentPropertiesByName, string queue, bool batchConfirmMessages, string originConnectionManager)
		{
			_qualifiedManagerId = originConnectionManager;
			_connection = ConsumerWrapper.GetConsumerWrapper(
				RetainSameConnection, 
				new ClientConfigs(GetClientConfigProperties(componentPropertiesByName)), 
				queue, 
				batchConfirmMessages, 
				originConnectionManager);
			return (IConsumer)_connection;
		}

		/// <summary>
		/// Validation runs first, so an empty Host throws before any connection is attempted. Keys
		/// present both in componentPropertiesByName and in the serialized client configs make the
		/// final ToDictionary throw ArgumentException.
		/// </summary>
		private Dictionary<string, string> GetClientConfigProperties(Dictionary<string, string> componentPropertiesByName)
		{
			var connectionValidationMessage = ValidateConnection();
			if (!String.IsNullOrEmpty(connectionValidationMessage))
				throw new Exception(connectionValidationMessage);

			var combinedParams = componentPropertiesByName.ToDictionary(keyValuePair=>keyValuePair.Key, keyValuePair=>keyValuePair.Value).
									Concat(_serializeHelper.GetClientConfigs()).ToDictionary(keyValuePair=>keyValuePair.Key, keyValuePair=>keyValuePair.Value);
			return combinedParams;
		}
		

		public string GetConnectionManagerID()
		{
			return _qualifiedManagerId;
		}
		/// <summary>
		/// Builds a fresh connection with empty manager id, queue and suffix, then closes and
		/// disposes it straight away. Only reachability and credentials are exercised.
		/// </summary>
		public void VerifyConnectivity()
		{
			var connectionValidateMessage = ValidateConnection();
			if (!String.IsNullOrEmpty(connectionValidateMessage))
				throw new Exception(connectionValidateMessage);

			var connection = RabbitConnectionHelper.GetConnectionWrapper(new ClientConfigs(_serializeHelper.GetClientConfigs()), string.Empty, string.Empty, string.Empty).CreateConnection();
			connection.Close();
			connection.Dispose();
		}
		public string ConnectionString
		{
			set => _serializeHelper.SetConfigsForConnectionString(value);
			get => _serializeHelper.GetConnectionStringFromConfigs(false);
		}
		public string FullConnectionString
		{
			set => _serializeHelper.SetConfigsForConnectionString(value);
			get => _serializeHelper.GetConnectionStringFromConfigs(true);
		}

		/// <summary>
		/// Confirmation runs before closing, because the acknowledgements need the connections that
		/// closing releases.
		/// </summary>
		public bool ConfirmMessagesDelivery(string connectionManagerId, bool closeAfterConfirmation, out long nMessagesConfirmed)
		{
			var isSucces = ConsumerWrapper.ConfirmMessagesByConnectionManagerId(connectionManagerId, out nMessagesConfirmed);
			if(closeAfterConfirmation)
				ConsumerWrapper.CloseConnectionByManagerId(connectionManagerId);
			return isSucces;
		}

		public int ServerTimeoutInSeconds
		{
			get => _requestTimeoutInSeconds;
			set => _requestTimeoutInSeconds = value;
		}
		#endregion

		#region Properties

		/// <summary>
		/// "host:5672" gives host and port 5672. "host" or "host:abc" gives the host with port -1.
		/// Empty parts are dropped, so an empty string makes parts[0] throw
		/// IndexOutOfRangeException. A null value throws NullReferenceException.
		/// </summary>
		public string HostAndPort
		{
			set
			{
				var parts = value.Split(new[] {Consts.HostPortDelimiter}, StringSplitOptions.RemoveEmptyEntries);
				_hostname = parts[0];
				if (parts.Length > 1 && int.TryParse(parts[1], out var port))
				{
					_hostPort = port;
				}
				else
				{
					_hostPort = Consts.PortDefaultValue;
				}
			}
			get => _hostPort == Consts.PortDefaultValue ? _hostname : String.Join(Consts.HostPortDelimiter, new object[] { _hostname, _hostPort });
		}

		[ClientConfigurationProperty("Host", "HostName")]
		public string Host
		{
			set => _hostname = value;
			get => _hostname;
		}

		[ClientConfigurationProperty("Port","Port")]
		public int Port
		{
			set => _hostPort = value;
			get => _hostPort;
		}

		[ClientConfigurationProperty("VirtualHost","VirtualHost")]
		public string VirtualHost
		{
			set => _virtualHost = value;
			get => _virtualHost;
		}

		[ClientConfigurationProperty("Username","UserName")]
		public string Username
		{
			set => _username = value;
			get => _username;
		}

		[ClientConfigurationProperty("Password","Password", true)]
		public string Password
		{
			set => _password = value;
			get => _password;
		}

		[ClientConfigurationProperty("RequestedConnectionTimeout","RequestedConnectionTimeout")]
		public int ServerTimeoutInMs
		{
			// Integer division truncates: 1500 ms stores 1 s and reads back as 1000 ms, and 999 ms
			// stores 0. Zero and negative inputs store 0.
			set => _requestTimeoutInSeconds = value > 0 ? (int) value / 1000 : 0;
			get => _requestTimeoutInSeconds * 1000;
		}

		[ClientConfigurationProperty("ClientCertificatePath","ClientCertificatePath")]
		public string ClientCertificatePath
		{
			set => _certificatePath = value;
			get => _certificatePath;
		}

		[ClientConfigurationProperty("ClientCertificatePassword", "ClientCertificatePassword", true)]
		public string ClientCertificatePassword
		{
			set => _certPassword = value;
			get => _certPassword;
		}

		[ClientConfigurationProperty("SslEnabled","SslEnabled")]
		public bool SslEnabled
		{
			set => _sslEnabled = value;
			get => _sslEnabled;
		}

		[ConnectionManagerProperty("CheckForCertificateRevocation")]
		public bool CheckClientCertificateRevocation
		{
			set => _checkClientCertificateRevocation = value;
			get => _checkClientCertificateRevocation;
		}

		[ConnectionManagerProperty("RetainSameConnection")]
		public bool RetainSameConnection
		{
			set => _retainSameConnection = value;
			get => _retainSameConnection;
		}
		#endregion

		#region Partial Cloning

		/// <summary>
		/// Copies only the connection settings. The serialization helper is rebuilt by the
		/// constructor, and _qualifiedManagerId and _connection start empty.
		/// </summary>
		public Connection PartialClone()
		{
			return new Connection
			{
				_hostname = _hostname,
				_hostPort = _hostPort,
				_virtualHost = _virtualHost,
				_username = _username,
				_password = _password,
				_requestTimeoutInSeconds = _requestTimeoutInSeconds,
				_sslEnabled = _sslEnabled,
				_certificatePath = _certificatePath,
				_certPassword = _certPassword,
				_checkClientCertificateRevocation = _checkClientCertificateRevocation,
				_retainSameConnection = _retainSameConnection
			};

		}

		#endregion

		#region Helpers

		private string ValidateConnection()
		{
			if (String.IsNullOrEmpty(Host))
					return Res.Connections.InvalidServerHost;
			return null;
		}

		#endregion

		public IConnectionUIPropertiesSet GetProperties()
		{
			return new SpecificConnectionUIProperties();
		}

		/// <summary>
		/// Disposes only the last producer or consumer returned by this instance. The pooled
		/// wrappers found by manager id are not touched here.
		/// </summary>
		public void Close()
		{
			if(_connection is IDisposable d)
			{
				d.Dispose();
			}
		}
	}
}
