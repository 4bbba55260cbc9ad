/*
 * Adapts a RabbitMQ broker to the message queue connection contract. Connection settings live in
 * fields exposed as attributed properties, and a serialization helper built over this instance
 * turns them into connection strings and client configs. GetProducer and GetConsumer check the
 * host, merge the caller's settings with those client configs, and get a pooled producer or
 * consumer wrapper keyed by a hash of the configs plus the queue name and a role suffix. Consumers
 * can hold delivery tags in a concurrent queue until ConfirmMessagesDelivery confirms them. Static
 * lookups by connection manager id confirm or release every wrapper Find returns with that id.
 */
using System;
using System.Linq;
using WelreRio.MessageQueue;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;

using Sys = WelreRio.SqlServer.SSIS;
using RabbitMQ.Client;
using System.Threading;

namespace WelreRio.RabbitMq
{
	/// <summary>
	/// RabbitMQ connection.
	/// </summary>
	sealed class Connection : WelreRio.MessageQueue.IConnection
	{
		/// <summary>
		/// A static constructor runs once, before the first instance is created or any static
		/// member is used, so the Sys.Utils.EnableStrongTls call happens before this type opens any
		/// broker connection.
		/// </summary>
		static Connection()
		{
			Sys.Utils.EnableStrongTls();
		}

		#region Local constants

		/// <summary>
		/// Holds the ':' separator used by HostAndPort and the -1 that marks "no port given". The
		/// same -1 is the initial m_port and the literal the HostAndPort getter compares against.
		/// </summary>
		private static class Consts
		{
			public const string HostPortDelimiter = ":";
			public const int PortDefaultValue = -1;
		}

		#endregion

		#region Private members

		private bool m_checkClientCertificateRevocation;

		bool m_SslEnabled;
		string m_host = string.Empty;
		int m_port = -1;
		string m_virtualHost = string.Empty;
		string m_username = string.Empty;
		string m_password = string.Empty;
		/// <summary>
		/// Stored in seconds. ServerTimeoutInSeconds reads it directly and ServerTimeoutInMs scales
		/// it by 1000, so both views share this one field.
		/// </summary>
		int m_requestedConnectionTimeout = 10;
		string m_clientCertificatePath = string.Empty;
		string m_clientCertificatePassword = string.Empty;
		/// <summary>
		/// Null until GetProducer or GetConsumer runs. Each of those calls overwrites it with the
		/// caller's id, so it reflects the most recent request.
		/// </summary>
		string m_connectionManagerId;

		/// <summary>
		/// Built over this instance by the constructor. GetClientConfigs and both connection string
		/// properties all go through it.
		/// </summary>
		Sys.ConnectionSerializationHelper<Connection> m_csHelper;
		public Connection()
		{
			m_csHelper = new WelreRio.SqlServer.SSIS.ConnectionSerializationHelper<Connection>(this);
		}

		/// <summary>
		/// Holds only the wrapper from the latest GetProducer or GetConsumer call. Close disposes
		/// that one, and earlier wrappers are not tracked here.
		/// </summary>
		object m_pooledWrapper;
		bool m_retainSameConnection = true;

		/// <summary>
		/// Empty: the pooled wrapper is released through Close instead.
		/// </summary>
		public void Dispose() { }

		/// <summary>
		/// Retrieves a message producer object.
		/// </summary>
		/// <param name="producerSettings">The producer settings.</param>
		/// <param name="queue">The name of the target queue.</param>
		/// <param name="originConnectionId">The connection manager id of the task that is connecting.</param>
		/// <returns>A producer object</returns>
		public IProducer GetProducer(Dictionary<string, string> producerSettings, string queue,
			string originConnectionId)
		{
			// Recorded before validation, so GetConnectionManagerID reports this id even if
			// SettingsFilterHelper then throws.
			m_connectionManagerId = originConnectionId;

			var configs = SettingsFilterHelper(producerSettings);

			// The wrapper comes from the pool, and RetainSameConnection is passed as the reuse
			// flag. The cast on return depends on GetProducerWrapper handing back a
			// ProducerWrapper.
			m_pooledWrapper = ProducerWrapper.GetProducerWrapper(RetainSameConnection, originConnectionId,
				new ClientConfigs(configs), queue);

			return (IProducer)m_pooledWrapper;
		}

		/// <summary>
		/// Retrieves a new message consumer object.
		/// </summary>
		/// <param name="consumerSettings">The consumer settings.</param>
		/// <param name="queue">The name of the queue.</param>
		/// <param name="confirmMessage">Whether or not to confirm the message upon successful consuming.</param>
		/// <param name="originConMgerId">The connection manager id of the task that is connecting.</param>
		/// <returns>A message consumer object</returns>
		public IConsumer GetConsumer(Dictionary<string, string> consumerSettings, string queue,
			bool confirmMessage,
			string originConMgerId)
		{
			m_connectionManagerId = originConMgerId;

			var configs = SettingsFilterHelper(consumerSettings);

			// Same flow as GetProducer but with the consumer role. confirmMessage decides whether
			// delivery tags are queued for later confirmation (see MustConfirmProcessing).
			m_pooledWrapper = ConsumerWrapper.GetConsumerWrapper(RetainSameConnection, new ClientConfigs(configs), queue,
				confirmMessage, originConMgerId);

			return (IConsumer)m_pooledWrapper;

		}

		/// <summary>
		/// Throws if Host is empty, then returns a new dictionary of the caller's settings followed
		/// by the helper's client configs. The final ToDictionary throws ArgumentException if a key
		/// appears in both sources. A null receivedConfigs throws before any merge.
		/// </summary>
		private Dictionary<string, string> SettingsFilterHelper(Dictionary<string, string> receivedConfigs)
		{
			var exception = GetLocalErrors();

			if (!string.IsNullOrEmpty(exception))
			{
				throw new Exception(exception);
			}

			// The first ToDictionary works on a copy, so the caller's dictionary is never altered.
			var configs = receivedConfigs
				.ToDictionary(c => c.Key, d => d.Value)
				.Concat(m_csHelper.GetClientConfigs())
				.ToDictionary(e => e.Key, f => f.Value);

			return configs;
		}

		public string GetConnectionManagerID()
		{
			return m_connectionManagerId;
		}

		/// <summary>
		/// Checks Host, then opens a real connection built only from the stored client configs,
		/// with empty connection manager id, queue and role, and closes it at once. The method
		/// returns nothing, so a failed connection can only surface as an exception from these
		/// calls.
		/// </summary>
		public void VerifyConnectivity()
		{
			var exception = GetLocalErrors();

			if (!string.IsNullOrEmpty(exception))
			{
				throw new Exception(exception);
			}

			var connection = RabbitConnectionHelper.GetConnectionWrapper(new ClientConfigs(m_csHelper.GetClientConfigs()), string.Empty, string.Empty,
				string.Empty).CreateConnection();
			connection.Close();
			connection.Dispose();
		}

		/// <summary>
		/// ConnectionString and FullConnectionString share the same setter path. They differ only
		/// in the flag passed to GetConnectionStringFromConfigs.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				return m_csHelper.GetConnectionStringFromConfigs(false);
			}
			set
			{
				m_csHelper.SetConfigsForConnectionString(value);
			}
		}

		public string FullConnectionString
		{
			get
			{
				return m_csHelper.GetConnectionStringFromConfigs(true);
			}
			set
			{
				m_csHelper.SetConfigsForConnectionString(value);
			}
		}

		/// <summary>
		/// Confirms the queued tags of each consumer carrying connectionManagerId. If
		/// closeUponSuccess is true, it then releases those consumers' connections; that step does
		/// not look at isSuccessfull. Producers with the same id are not touched.
		/// </summary>
		public bool ConfirmMessagesDelivery(string connectionManagerId, bool closeUponSuccess, out long confirmedMessages)
		{
			var isSuccessfull = ConsumerWrapper.ConfirmMessagesByConnectionManagerId(connectionManagerId, out confirmedMessages);

			if (closeUponSuccess)
			{
				ConsumerWrapper.CloseConnectionByManagerId(connectionManagerId);
			}

			return isSuccessfull;
		}

		/// <summary>
		/// Unlike ServerTimeoutInMs, stores the value as given, negatives included.
		/// </summary>
		public int ServerTimeoutInSeconds
		{
			get
			{
				return m_requestedConnectionTimeout;
			}
			set
			{
				m_requestedConnectionTimeout = value;
			}
		}

		/// <summary>
		/// With host "broker" and port 5672 the getter yields "broker:5672"; with port -1 it yields
		/// just "broker".
		/// </summary>
		public string HostAndPort
		{
			get
			{
				if (m_port != -1)
					return string.Join(Consts.HostPortDelimiter, m_host, m_port);

				return m_host;
			}
			set
			{
				// Empty pieces are dropped: "broker:5672" gives port 5672, while "broker" or
				// "broker:abc" gives -1. ":5672" leaves only "5672", which becomes the host with
				// port -1, and text after a second ':' is ignored. An empty string leaves no
				// pieces, so [0] throws IndexOutOfRangeException, and a null value throws
				// NullReferenceException.
				var hostPortValue = value.Split(new[] { Consts.HostPortDelimiter }, StringSplitOptions.RemoveEmptyEntries);
				m_host = hostPortValue[0];
				int port;
				if (hostPortValue.Length > 1 && int.TryParse(hostPortValue[1], out port))
				{
					m_port = port;
				}
				else
				{
					m_port = Consts.PortDefaultValue;
				}
			}
		}

		/// <summary>
		/// The host of the broker to which the task will connect.
		/// </summary>
		[Sys.ClientConfigurationProperty("Host", "HostName")]
		public string Host
		{
			get
			{
				return m_host;
			}
			set
			{
				m_host = value;
			}
		}

		/// <summary>
		/// The port number of the broker to which the task will connect.
		/// </summary>
		[Sys.ClientConfigurationProperty("Port", "Port")]
		public int Port
		{
			get
			{
				return m_port;
			}
			set
			{
				m_port = value;
			}
		}

		/// <summary>
		/// The virtual host path of the broker to which the task will connect.
		/// </summary>
		[Sys.ClientConfigurationProperty("VirtualHost", "VirtualHost")]
		public string VirtualHost
		{
			get
			{
				return m_virtualHost;
			}
			set
			{
				m_virtualHost = value;
			}
		}

		/// <summary>
		/// The username to authenticate the connection.
		/// </summary>
		[Sys.ClientConfigurationProperty("Username", "UserName")]
		public string Username
		{
			get
			{
				return m_username;
			}
			set
			{
				m_username = value;
			}
		}

		/// <summary>
		/// The password to authenticate the connection.
		/// </summary>
		[Sys.ClientConfigurationProperty("Password", "Password", true)]
		public string Password
		{
			get
			{
				return m_password;
			}
			set
			{
				m_password = value;
			}
		}

		/// <summary>
		/// Integer division truncates: setting 2500 stores 2 seconds and reads back as 2000, and
		/// 999 or any value of zero or below stores 0. Of the two timeout properties, only this one
		/// carries the ClientConfigurationProperty attribute.
		/// </summary>
		[Sys.ClientConfigurationProperty("RequestedConnectionTimeout", "RequestedConnectionTimeout")]
		public int ServerTimeoutInMs
		{
			get
			{
				return m_requestedConnectionTimeout * 1000;
			}
			set
			{
				m_requestedConnectionTimeout = value > 0 ? (value / 1000) : 0;
			}
		}

		/// <summary>
		/// The path of the client certificate, if used.
		/// </summary>
		[Sys.ClientConfigurationProperty("ClientCertificatePath", "ClientCertificatePath")]
		public string ClientCertificatePath
		{
			get
			{
				return m_clientCertificatePath;
			}
			set
			{
				m_clientCertificatePath = value;
			}
		}

		/// <summary>
		/// The password for client certificate, if any.
		/// </summary>
		[Sys.ClientConfigurationProperty("ClientCertificatePassword", "ClientCertificatePassword", true)]
		public string ClientCertificatePassword
		{
			get
			{
				return m_clientCertificatePassword;
			}
			set
			{
				m_clientCertificatePassword = value;
			}
		}

		/// <summary>
		/// Whether SSL is enabled for the connection.
		/// </summary>
		[Sys.ClientConfigurationProperty("SslEnabled", "SslEnabled")]
		public bool SslEnabled
		{
			get
			{
				return m_SslEnabled;
			}
			set
			{
				m_SslEnabled = value;
			}
		}

		/// <summary>
		/// Whether to check the client certificate revocation list.
		/// </summary>
		[Sys.ConnectionManagerProperty("CheckForCertificateRevocation", false)]
		public bool CheckClientCertificateRevocation
		{
			get
			{
				return m_checkClientCertificateRevocation;
			}
			set
			{
				m_checkClientCertificateRevocation = value;
			}
		}

		/// <summary>
		/// Defaults to true through the field initializer. It is passed as the reuse flag to both
		/// pool lookups.
		/// </summary>
		[Sys.ConnectionManagerProperty("RetainSameConnection", false)]
		public bool RetainSameConnection
		{
			get
			{
				return m_retainSameConnection;
			}
			set
			{
				m_retainSameConnection = value;
			}
		}

		/// <summary>
		/// Copies the connection settings into a fresh instance, which gets its own serialization
		/// helper from the constructor. The connection manager id and pooled wrapper are not
		/// copied, so the clone starts with a null id and no wrapper.
		/// </summary>
		public Connection PartialClone()
		{

			return new Connection()
			{

				// Connection properties
				m_host = m_host,
				m_port = m_port,
				m_virtualHost = m_virtualHost,
				m_username = m_username,
				m_password = m_password,
				m_requestedConnectionTimeout = m_requestedConnectionTimeout,
				m_SslEnabled = m_SslEnabled,
				m_clientCertificatePath = m_clientCertificatePath,
				m_clientCertificatePassword = m_clientCertificatePassword,
				m_checkClientCertificateRevocation = m_checkClientCertificateRevocation,
				m_retainSameConnection = m_retainSameConnection

			};
		}

		/// <summary>
		/// Disposes the wrapper from the latest GetProducer or GetConsumer call. The
		/// null-conditional makes this a no-op when none was obtained or it is not IDisposable.
		/// </summary>
		public void Close()
		{
			(m_pooledWrapper as IDisposable)?.Dispose();
		}

		/// <summary>
		/// Returns the localized invalid-host message when Host is null or empty, otherwise null.
		/// Both callers treat a non-empty result as fatal and throw it.
		/// </summary>
		private string GetLocalErrors()
		{
			var exception = string.IsNullOrEmpty(Host)
				? Res.Connections.InvalidServerHost
					: null;
			return exception;
		}

		public IConnectionUIPropertiesSet GetProperties()
		{
			return new SpecificConnectionUIProperties();
		}

		/// <summary>
		/// Only Value is set by the constructor; Key, Headers and MessageContext stay null. This
		/// matches the UI set reporting that key, headers and message context are unavailable.
		/// </summary>
		public sealed class QueueMessage : IMessage
		{
			public QueueMessage(byte[] content)
			{
				Value = content;
			}

			public object Value { get; set; }
			public byte[] Key { get; set; }
			public Dictionary<string, byte[]> Headers { get; set; }
			public Dictionary<string, string> MessageContext { get; set; }
		}

		/// <summary>
		/// Pooled producer bound to one queue. Equality and hashing rest only on the client hash
		/// code captured from its connection wrapper.
		/// </summary>
		public sealed class ProducerWrapper : Poolable, IProducer
		{
			private readonly RabbitConnectionHelper.ConnectionWrapper _connection;
			private readonly int _hashCode;

			private ProducerWrapper(ClientConfigs configs, string connId, string queue)
			{
				_connection = RabbitConnectionHelper.ConnectionWrapper.GetConnectionWrapper(configs, connId, queue,
					"origin");
				// Runs only in the constructor, so bindings are declared once per ProducerWrapper
				// instance.
				_connection.DeclareProducerBindings();
				_hashCode = _connection.ClientHashCode;
			}

			public static IProducer GetProducerWrapper(bool reuseConnection, string originConnectionManager,
				ClientConfigs clientConfig, string queue)
			{
				// The pool key hashes the client configs with the queue name plus "origin".
				// Consumers use "capture", so a producer and a consumer on the same queue are
				// looked up with different strings.
				return (ProducerWrapper)GetInstance(clientConfig.GetHashCode(queue + "origin"),
					() => new ProducerWrapper(clientConfig, originConnectionManager, queue), reuseConnection);
			}

			public string ConnectionManagerId => _connection.ConnectionManagerId;

			/// <summary>
			/// Only data reaches the connection; key, headers and context are accepted for the
			/// interface but not used.
			/// </summary>
			public void Produce(byte[] data, byte[] key, Dictionary<string, byte[]> headers = null,
				Dictionary<string, string> context = null)
			{
				_connection.Produce(data);

				return;
			}

			/// <summary>
			/// Releases the connection of each ProducerWrapper from Find whose connection manager
			/// id matches.
			/// </summary>
			public static void CloseConnectionByManagerId(string connectionManagerId)
			{
				var consumers = Find<ProducerWrapper>().Where(c => c._connection.ConnectionManagerId == connectionManagerId);
				foreach (var consumer in consumers)
				{
					consumer.ReleaseResources();
				}
			}

			public override void GoIdle()
			{

			}

			public override void ReleaseResources()
			{
				_connection.ReleaseResources();
			}

			/// <summary>
			/// Two producers are equal whenever their captured hash codes match, whether or not
			/// they are the same instance.
			/// </summary>
			public override bool Equals(object otherProducer)
			{
				return Equals(otherProducer as ProducerWrapper);
			}

			public bool Equals(ProducerWrapper otherProducer)
			{
				return otherProducer != null && _hashCode == otherProducer.GetHashCode();
			}

			public override int GetHashCode()
			{
				return _hashCode;
			}
		}

		/// <summary>
		/// Pooled consumer bound to one queue. When confirmMessage is false, each received delivery
		/// tag waits in _concurrentConsumerQueue until ConfirmMessagesDelivery confirms it. When it
		/// is true, no queue is created and ConsumeBatch confirms its own tags before returning.
		/// </summary>
		public sealed class ConsumerWrapper : Poolable, IConsumer
		{
			private RabbitConnectionHelper.ConnectionWrapper _connection;
			private readonly bool _sendAck;
			/// <summary>
			/// Null when _sendAck is true. Every use is guarded by MustConfirmProcessing, which is
			/// false exactly in that case.
			/// </summary>
			readonly ConcurrentQueue<ulong> _concurrentConsumerQueue;
			private readonly int _hashCode;

			private ConsumerWrapper(ClientConfigs configs, string queue, bool confirmMessage, string originConnectionManager)
			{
				_sendAck = confirmMessage;
				// Unlike the producer, this uses the role "capture" and declares no bindings.
				_connection = RabbitConnectionHelper.GetConnectionWrapper(configs, originConnectionManager, queue, "capture");

				_hashCode = _connection.ClientHashCode;

				if (MustConfirmProcessing())
				{
					_concurrentConsumerQueue = new ConcurrentQueue<ulong>();
				}
			}

			public string ConnectionManagerId => _connection.ConnectionManagerId;

			public static IConsumer GetConsumerWrapper(bool reuseConnection, ClientConfigs configs, string queue,
				bool confirmMessage,
				string originConnectionManager)
			{
				return (ConsumerWrapper)GetInstance(configs.GetHashCode(queue + "capture"),
					() => new ConsumerWrapper(configs, queue, confirmMessage, originConnectionManager), reuseConnection);
			}

			/// <summary>
			/// Polls every 5 ms until a message with a body arrives or the deadline passes, and
			/// returns null on timeout. With timeoutInMs 0 the loop usually makes one attempt,
			/// since the deadline equals the start time. The flag passed to ConsumeMessage equals
			/// _sendAck.
			/// </summary>
			public IMessage Consume(int timeoutInMs)
			{
				var timeoutTimestamp = DateTime.UtcNow.AddMilliseconds(timeoutInMs);

				while (DateTime.UtcNow <= timeoutTimestamp)
				{
					var m = _connection.ConsumeMessage(!MustConfirmProcessing());
					if (m?.Body != null)
					{
						if (MustConfirmProcessing())
						{
							// Tags kept here are confirmed later by ConfirmMessagesDelivery; only
							// the body goes to the caller.
							_concurrentConsumerQueue.Enqueue(m.DeliveryTag);
						}

						return new QueueMessage(m.Body);
					}

					Thread.Sleep(5);
				}

				return null;
			}

			/// <summary>
			/// Every read uses ConsumeMessage(false). For example, with numberOfMessages 10 and
			/// timeoutInMs 1000: if the first window yields 3 messages, a second 1000 ms window
			/// starts, and if that window yields none, the call returns those 3 after about 2
			/// seconds. An empty queue returns an empty list after one window.
			/// </summary>
			public List<IMessage> ConsumeBatch(int numberOfMessages, int timeoutInMs)
			{
				var result = new List<IMessage>();

				var deliveryTags = new List<ulong>();

				bool messagesFound;

				// Each pass gets a fresh timeout window. Passes repeat while the previous pass
				// found something and the batch is below numberOfMessages. A window keeps reading
				// until it expires or the batch is full.
				do
				{
					messagesFound = false;

					var timeoutTimestamp = DateTime.UtcNow.AddMilliseconds(timeoutInMs);

					while (DateTime.UtcNow <= timeoutTimestamp && result.Count < numberOfMessages)
					{
						var message = _connection.ConsumeMessage(false);
						if (message?.Body != null)
						{
							messagesFound = true;

							if (MustConfirmProcessing())
							{
								_concurrentConsumerQueue.Enqueue(message.DeliveryTag);
							}
							else
							{
								deliveryTags.Add(message.DeliveryTag);
							}

							result.Add(new QueueMessage(message.Body));

							// Skips the 5 ms sleep so consecutive messages are read without
							// pausing.
							continue;
						}

						Thread.Sleep(5);
					}

				} while (messagesFound && result.Count < numberOfMessages);

				// Here tags are confirmed only after the whole batch is collected. If an exception
				// occurs earlier, none of the collected tags is confirmed by this call.
				if (!MustConfirmProcessing())
				{
					foreach (var deliveryTag in deliveryTags)
					{
						_connection.ConfirmMessage(deliveryTag);
					}
				}

				return result;
			}

			/// <summary>
			/// ANDs the results of each matching consumer, so one false makes the result false.
			/// With no matching consumer it returns true and confirmedMessages stays 0. Otherwise
			/// confirmedMessages ends as the count from the last consumer visited.
			/// </summary>
			public static bool ConfirmMessagesByConnectionManagerId(string connectionManagerId, out long confirmedMessages)
			{
				var success = true;
				confirmedMessages = 0;

				var consumers = Find<ConsumerWrapper>()
					.Where(c => c.ConnectionManagerId == connectionManagerId);

				foreach (var consumer in consumers)
				{
					success &= consumer.ConfirmMessagesDelivery(out confirmedMessages);
				}

				return success;
			}

			/// <summary>
			/// Returns false without work when tags are not being queued. Otherwise it drains the
			/// queue and counts each confirmed tag.
			/// </summary>
			public bool ConfirmMessagesDelivery(out long confirmedMessages)
			{
				confirmedMessages = 0;

				if (!MustConfirmProcessing())
				{
					return false;
				}

				// Peek, confirm, then dequeue: a tag leaves the queue only after ConfirmMessage
				// returns. If ConfirmMessage throws, the tag stays queued for a later call.
				while (_concurrentConsumerQueue.TryPeek(out var result))
				{
					_connection.ConfirmMessage(result);
					_concurrentConsumerQueue.TryDequeue(out result);

					confirmedMessages++;
				}

				return true;
			}

			/// <summary>
			/// Same lookup as ConfirmMessagesByConnectionManagerId, but releases the connection of
			/// each matching consumer.
			/// </summary>
			public static void CloseConnectionByManagerId(string connectionManagerId)
			{
				var consumers = Find<ConsumerWrapper>().Where(c => c.ConnectionManagerId == connectionManagerId);
				foreach (var consumer in consumers)
				{
					consumer.ReleaseResources();
				}
			}

			public override void GoIdle() { }

			public override void ReleaseResources()
			{
				_connection.ReleaseResources();
			}

			/// <summary>
			/// Dispose is inherited from the base type, not declared in this class.
			/// </summary>
			public void Close()
			{
				Dispose();
			}

			/// <summary>
			/// As in ProducerWrapper, equality rests on the captured client hash code alone.
			/// </summary>
			public override bool Equals(object otherConsumer)
			{
				return Equals(otherConsumer as ConsumerWrapper);
			}

			public bool Equals(ConsumerWrapper otherConsumer)
			{
				return otherConsumer != null && _hashCode == otherConsumer.GetHashCode();
			}

			public override int GetHashCode()
			{
				return _hashCode;
			}

			/// <summary>
			/// True when confirmMessage was false. The tags are then kept for an explicit
			/// ConfirmMessagesDelivery call instead of being confirmed by ConsumeBatch.
			/// </summary>
			bool MustConfirmProcessing()
			{
				return !_sendAck;
			}
		}

		/// <summary>
		/// The ActionType attributes tie each property to send or receive actions. Some of them
		/// name a private method of this class by string ("_QueueAutoCreate",
		/// "_ExchangeAutoCreate", "_IsRoutingKeyRelevant"), so those methods must keep their names.
		/// </summary>
		public sealed class SpecificConnectionUIProperties : ConnectionUIPropertiesSet
		{
			public SpecificConnectionUIProperties()
			{
			}

			/// <summary>
			/// The new modifier hides the base Queue so these attributes apply. The value lives in
			/// m_queueId, which this class does not declare.
			/// </summary>
			[Browsable(true)]
			[RefreshProperties(RefreshProperties.All)]
			[ActionType(Sys.MessageQueueTaskPlus.ActionTypes.Send, Sys.MessageQueueTaskPlus.ActionTypes.Receive)]
			[Sys.LocalizablePropertyName(typeof(Res.MessageQueue), "Queue")]
			[Sys.LocalizablePropertyDescription(typeof(Res.MessageQueue), "QueueDescription")]
			[Sys.SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
			public new string Queue { get { return m_queueId; } set { m_queueId = value; } }

			/// <summary>
			/// Fanout is the default, so _IsRoutingKeyRelevant stays false until Direct or Topic is
			/// chosen.
			/// </summary>
			ClientConfigs.ExchangeTypes _exchangeType = ClientConfigs.ExchangeTypes.Fanout;

			[Sys.SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
			[Sys.LocalizablePropertyName(typeof(Res.MessageQueue), "ExchangeType")]
			[Browsable(true)]
			[RefreshProperties(RefreshProperties.All)]
			[Sys.LocalizablePropertyDescription(typeof(Res.MessageQueue), "ExchangeTypeDescription")]
			[Serialize("")]
			[ActionType(Sys.MessageQueueTaskPlus.ActionTypes.Send)]
			public ClientConfigs.ExchangeTypes ExchangeType
			{
				set
				{
					_exchangeType = value;
				}
				get
				{
					return _exchangeType;
				}
			}

			string _exchange = string.Empty;

			[Sys.LocalizablePropertyDescription(typeof(Res.MessageQueue), "ExchangeDescription")]
			[ActionType(Sys.MessageQueueTaskPlus.ActionTypes.Send)]
			[Browsable(true)]
			[Serialize("")]
			[Sys.LocalizablePropertyName(typeof(Res.MessageQueue), "Exchange")]
			[Sys.SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
			public string Exchange
			{
				set
				{
					_exchange = value;
				}
				get
				{
					return _exchange;
				}
			}

			bool _exchangeAutoCreate;

			[ActionType(Sys.MessageQueueTaskPlus.ActionTypes.Send)]
			[RefreshProperties(RefreshProperties.All)]
			[Browsable(true)]
			[Sys.LocalizablePropertyName(typeof(Res.MessageQueue), "ExchangeAutoCreate")]
			[Serialize("")]
			[Sys.LocalizablePropertyDescription(typeof(Res.MessageQueue), "ExchangeAutoCreateDescription")]
			[Sys.SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
			public bool ExchangeAutoCreate
			{
				set
				{
					_exchangeAutoCreate = value;
				}
				get
				{
					return _exchangeAutoCreate;
				}
			}

			bool _durableExchange;

			/// <summary>
			/// Its ActionType names _ExchangeAutoCreate, which returns the ExchangeAutoCreate
			/// value.
			/// </summary>
			[Sys.LocalizablePropertyName(typeof(Res.MessageQueue), "IsExchangeDurable")]
			[Browsable(true)]
			[Serialize("")]
			[Sys.LocalizablePropertyDescription(typeof(Res.MessageQueue), "IsExchangeDurableDescription")]
			[Sys.SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
			[ActionType("_ExchangeAutoCreate", Sys.MessageQueueTaskPlus.ActionTypes.Send)]
			public bool IsExchangeDurable
			{
				set
				{
					_durableExchange = value;
				}
				get
				{
					return _durableExchange;
				}
			}

			string _routingKey = string.Empty;

			/// <summary>
			/// Its ActionType names _IsRoutingKeyRelevant, which is true only for the Direct and
			/// Topic exchange types.
			/// </summary>
			[ActionType("_IsRoutingKeyRelevant ", Sys.MessageQueueTaskPlus.ActionTypes.Send)]
			[Sys.LocalizablePropertyName(typeof(Res.MessageQueue), "RoutingKey")]
			[Browsable(true)]
			[Serialize("")]
			[Sys.SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
			[Sys.LocalizablePropertyDescription(typeof(Res.MessageQueue), "RoutingKeyDescription")]
			public string RoutingKey
			{
				set
				{
					_routingKey = value;
				}
				get
				{
					return _routingKey;
				}
			}

			bool _queueAutoCreate;

			[ActionType(Sys.MessageQueueTaskPlus.ActionTypes.Send)]
			[RefreshProperties(RefreshProperties.All)]
			[Sys.LocalizablePropertyName(typeof(Res.MessageQueue), "QueueAutoCreate")]
			[Serialize("")]
			[Sys.LocalizablePropertyDescription(typeof(Res.MessageQueue), "QueueAutoCreateDescription")]
			[Sys.SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
			[Browsable(true)]
			public bool QueueAutoCreate
			{
				set
				{
					_queueAutoCreate = value;
				}
				get
				{
					return _queueAutoCreate;
				}
			}

			bool _durableQueue;

			/// <summary>
			/// This and the next two queue options name _QueueAutoCreate in their ActionType, which
			/// returns the QueueAutoCreate value.
			/// </summary>
			[Browsable(true)]
			[Sys.SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
			[Sys.LocalizablePropertyDescription(typeof(Res.MessageQueue), "IsQueueDurableDescription")]
			[Sys.LocalizablePropertyName(typeof(Res.MessageQueue), "IsQueueDurable")]
			[Serialize("")]
			[ActionType("_QueueAutoCreate", Sys.MessageQueueTaskPlus.ActionTypes.Send)]
			public bool IsQueueDurable
			{
				set
				{
					_durableQueue = value;
				}
				get
				{
					return _durableQueue;
				}
			}

			bool _exclusiveQueue;

			[Browsable(true)]
			[Serialize("")]
			[Sys.SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
			[Sys.LocalizablePropertyDescription(typeof(Res.MessageQueue), "IsQueueExclusiveDescription")]
			[ActionType("_QueueAutoCreate", Sys.MessageQueueTaskPlus.ActionTypes.Send)]
			[Sys.LocalizablePropertyName(typeof(Res.MessageQueue), "IsQueueExclusive")]
			public bool IsQueueExclusive
			{
				set
				{
					_exclusiveQueue = value;
				}
				get
				{
					return _exclusiveQueue;
				}
			}

			bool _queueAutoDelete;

			/// <summary>
			/// Browsable(false) hides this option from the property grid, unlike the other queue
			/// options, while it keeps the Serialize attribute.
			/// </summary>
			[Serialize("")]
			[Sys.LocalizablePropertyDescription(typeof(Res.MessageQueue), "QueueAutoDeleteDescription")]
			[Sys.SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "RabbitMQCategory", 3, 4)]
			[ActionType("_QueueAutoCreate", Sys.MessageQueueTaskPlus.ActionTypes.Send)]
			[Sys.LocalizablePropertyName(typeof(Res.MessageQueue), "QueueAutoDelete")]
			[Browsable(false)]
			public bool QueueAutoDelete
			{
				set
				{
					_queueAutoDelete = value;
				}
				get
				{
					return _queueAutoDelete;
				}
			}

			#region Unused but required

			/// <summary>
			/// All three return false, matching Produce and QueueMessage, which carry no key,
			/// headers or message context.
			/// </summary>
			public override bool IsKeyAvailable() => false;

			public override bool IsHeaderAvailable() => false;

			public override bool IsMessageContextAvailable() => false;

			// used by attributes in this list
			// ReSharper disable once UnusedMember.Local
			private bool _QueueAutoCreate() => _queueAutoCreate;
			// ReSharper disable once UnusedMember.Local
			private bool _ExchangeAutoCreate() => _exchangeAutoCreate;

			#endregion
			// ReSharper disable once UnusedMember.Local
			private bool _IsRoutingKeyRelevant() => _exchangeType == ClientConfigs.ExchangeTypes.Direct ||
													_exchangeType == ClientConfigs.ExchangeTypes.Topic;
		}

		#endregion
	}
}
