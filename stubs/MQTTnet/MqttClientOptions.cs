// Stand-in for MQTTnet 4's client, TLS and subscribe options with their builders (MQTTnet 4 is not served for net48).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using MQTTnet.Protocol;

namespace MQTTnet.Client
{
    public class MqttClientOptions
    {
        internal string Server { get; set; }
        internal int Port { get; set; } = 1883;
        internal string ClientId { get; set; } = Guid.NewGuid().ToString("N");
        internal TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(10);
        internal TimeSpan KeepAlivePeriod { get; set; } = TimeSpan.FromSeconds(15);
        /// <summary>MQTT protocol level: 3 (3.1), 4 (3.1.1) or 5 (5.0).</summary>
        internal int ProtocolLevel { get; set; } = 4;
        internal bool CleanSession { get; set; } = true;
        internal uint SessionExpiryInterval { get; set; }
        internal string Username { get; set; }
        internal string Password { get; set; }
        internal MqttClientTlsOptions TlsOptions { get; set; } = new MqttClientTlsOptions();
    }

    public class MqttClientOptionsBuilder
    {
        readonly MqttClientOptions options = new MqttClientOptions();

        public MqttClientOptionsBuilder WithTcpServer(string server, int port)
        {
            options.Server = server;
            options.Port = port;
            return this;
        }

        public MqttClientOptionsBuilder WithClientId(string clientId)
        {
            options.ClientId = clientId ?? string.Empty;
            return this;
        }

        public MqttClientOptionsBuilder WithTimeout(TimeSpan timeout)
        {
            options.Timeout = timeout;
            return this;
        }

        /// <summary>Takes the caller's protocol enum, whose values are the MQTT protocol levels.</summary>
        public MqttClientOptionsBuilder WithProtocolVersion(Enum protocolVersion)
        {
            options.ProtocolLevel = Convert.ToInt32(protocolVersion);
            return this;
        }

        public MqttClientOptionsBuilder WithCleanStart(bool value)
        {
            options.CleanSession = value;
            return this;
        }

        public MqttClientOptionsBuilder WithCleanSession(bool value)
        {
            options.CleanSession = value;
            return this;
        }

        public MqttClientOptionsBuilder WithSessionExpiryInterval(uint interval)
        {
            options.SessionExpiryInterval = interval;
            return this;
        }

        public MqttClientOptionsBuilder WithCredentials(string username, string password)
        {
            options.Username = username;
            options.Password = password;
            return this;
        }

        /// <summary>Each call starts from fresh TLS options, replacing those of an earlier call.</summary>
        public MqttClientOptionsBuilder WithTlsOptions(Action<MqttClientTlsOptionsBuilder> configure)
        {
            var builder = new MqttClientTlsOptionsBuilder();
            configure(builder);
            options.TlsOptions = builder.Options;
            return this;
        }

        public MqttClientOptions Build() => options;
    }

    internal class MqttClientTlsOptions
    {
        public bool UseTls { get; set; }
        public List<X509Certificate> ClientCertificates { get; set; } = new List<X509Certificate>();
        public Func<MqttClientCertificateValidationEventArgs, bool> CertificateValidationHandler { get; set; }
    }

    public class MqttClientTlsOptionsBuilder
    {
        internal readonly MqttClientTlsOptions Options = new MqttClientTlsOptions();

        public MqttClientTlsOptionsBuilder UseTls(bool useTls = true)
        {
            Options.UseTls = useTls;
            return this;
        }

        public MqttClientTlsOptionsBuilder WithClientCertificates(IEnumerable<X509Certificate> certificates)
        {
            Options.ClientCertificates = certificates.ToList();
            return this;
        }

        public MqttClientTlsOptionsBuilder WithCertificateValidationHandler(Func<MqttClientCertificateValidationEventArgs, bool> handler)
        {
            Options.CertificateValidationHandler = handler;
            return this;
        }
    }

    public class MqttClientCertificateValidationEventArgs
    {
        public X509Certificate Certificate { get; set; }
    }

    public class MqttClientSubscribeOptions
    {
        internal List<KeyValuePair<string, MqttQualityOfServiceLevel>> TopicFilters { get; } = new List<KeyValuePair<string, MqttQualityOfServiceLevel>>();
    }

    public class MqttClientSubscribeOptionsBuilder
    {
        readonly MqttClientSubscribeOptions options = new MqttClientSubscribeOptions();

        public MqttClientSubscribeOptionsBuilder WithTopicFilter(string topic, MqttQualityOfServiceLevel qualityOfServiceLevel)
        {
            options.TopicFilters.Add(new KeyValuePair<string, MqttQualityOfServiceLevel>(topic, qualityOfServiceLevel));
            return this;
        }

        public MqttClientSubscribeOptions Build() => options;
    }

    public class MqttApplicationMessageReceivedEventArgs : EventArgs
    {
        public MqttApplicationMessageReceivedEventArgs(MqttApplicationMessage applicationMessage)
        {
            ApplicationMessage = applicationMessage;
        }

        public MqttApplicationMessage ApplicationMessage { get; }

        /// <summary>When left true, the client acknowledges a QoS 1 message once the handlers return.</summary>
        public bool AutoAcknowledge { get; set; } = true;
    }
}
