using System;
using System.Security.Authentication;
using RabbitMQ.Client;

namespace WelreRio.RabbitMq
{
    /// <summary>
    /// Opens the broker connection and channel of one producer or consumer and declares the exchange,
    /// queue and binding the ClientConfigs ask for.
    /// </summary>
    public static class RabbitConnectionHelper
    {
        public static ConnectionWrapper GetConnectionWrapper(ClientConfigs clientConfigs, string originConnectionManager, string queue, string additionalHashSeed)
        {
            return ConnectionWrapper.GetConnectionWrapper(clientConfigs, originConnectionManager, queue, additionalHashSeed);
        }

        /// <summary>A message read from a queue: its body and the tag that acknowledges it.</summary>
        public sealed class Message
        {
            public byte[] Body;
            public ulong DeliveryTag;
        }

        public class ConnectionWrapper
        {
            private readonly ClientConfigs _clientConfigs;
            private readonly string _queue;
            private readonly int _clientHashCode;
            private readonly string _connectionManager;
            private IConnection _connection;
            private IModel _channel;
            private bool _queueDeclared;

            private ConnectionWrapper(ClientConfigs clientConfigs, string originConnectionManager, string queue, string additionalHashSeed)
            {
                _clientConfigs = clientConfigs;
                _queue = queue ?? string.Empty;
                _clientHashCode = clientConfigs.GetHashCode(_queue + additionalHashSeed);
                _connectionManager = originConnectionManager;
            }

            public static ConnectionWrapper GetConnectionWrapper(ClientConfigs clientConfigs, string originConnectionManager, string queue, string additionalHashSeed)
            {
                return new ConnectionWrapper(clientConfigs, originConnectionManager, queue, additionalHashSeed);
            }

            public int ClientHashCode => _clientHashCode;
            public string ConnectionManagerId => _connectionManager;

            public IConnection CreateConnection()
            {
                var c = _clientConfigs;
                var factory = new ConnectionFactory { HostName = c.HostName, UserName = c.UserName, Password = c.Password };
                if (c.Port > 0) factory.Port = c.Port;
                if (!string.IsNullOrEmpty(c.VirtualHost)) factory.VirtualHost = c.VirtualHost;
                if (c.RequestedConnectionTimeout > 0) factory.RequestedConnectionTimeout = TimeSpan.FromMilliseconds(c.RequestedConnectionTimeout);
                if (c.SslEnabled)
                {
                    factory.Ssl.Enabled = true;
                    factory.Ssl.ServerName = c.HostName;
                    factory.Ssl.Version = SslProtocols.Tls12;
                    factory.Ssl.CertPath = c.ClientCertificatePath;
                    factory.Ssl.CertPassphrase = c.ClientCertificatePassword;
                }
                return factory.CreateConnection();
            }

            private IModel Channel
            {
                get
                {
                    if (_channel == null || _channel.IsClosed)
                    {
                        if (_connection == null || !_connection.IsOpen)
                            _connection = CreateConnection();
                        _channel = _connection.CreateModel();
                    }
                    return _channel;
                }
            }

            private void DeclareQueue()
            {
                if (_queueDeclared || !_clientConfigs.QueueAutoCreate || _queue.Length == 0)
                    return;
                Channel.QueueDeclare(_queue, _clientConfigs.IsQueueDurable, _clientConfigs.IsQueueExclusive, _clientConfigs.QueueAutoDelete, null);
                _queueDeclared = true;
            }

            public void DeclareProducerBindings()
            {
                var c = _clientConfigs;
                if (c.ExchangeAutoCreate && c.Exchange.Length > 0)
                    Channel.ExchangeDeclare(c.Exchange, c.ExchangeType.Length > 0 ? c.ExchangeType : "direct", c.IsExchangeDurable);
                DeclareQueue();
                if (c.Exchange.Length > 0 && _queue.Length > 0)
                    Channel.QueueBind(_queue, c.Exchange, c.RoutingKey);
            }

            public void Produce(byte[] body)
            {
                var c = _clientConfigs;
                // Without an exchange the message goes through the default exchange to the queue itself.
                string routingKey = c.Exchange.Length > 0 ? c.RoutingKey : _queue;
                Channel.BasicPublish(c.Exchange, routingKey, null, body);
            }

            public Message ConsumeMessage(bool autoAck)
            {
                DeclareQueue();
                BasicGetResult result = Channel.BasicGet(_queue, autoAck);
                return result == null ? null : new Message { Body = result.Body.ToArray(), DeliveryTag = result.DeliveryTag };
            }

            public void ConfirmMessage(ulong deliveryTag)
            {
                Channel.BasicAck(deliveryTag, false);
            }

            public void ReleaseResources()
            {
                if (_channel != null && _channel.IsOpen) _channel.Close();
                if (_connection != null && _connection.IsOpen) _connection.Close();
                _channel = null;
                _connection = null;
                _queueDeclared = false;
            }
        }
    }
}
