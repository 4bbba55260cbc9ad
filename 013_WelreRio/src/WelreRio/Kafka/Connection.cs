/*
 * Configures and opens Kafka clients for a message queue connection manager. Properties hold
 * broker, SASL and SSL settings. GetConfiguration merges the helper's client configs with the
 * parsed AdditionalOptions, and PrepareMessageContext validates them and adds them to a caller's
 * message context before ConsumerWrapper or ProducerWrapper builds a pooled client. The last
 * client handed out is kept in m_queueClient so Close can dispose it. Each client's log callback
 * goes through SubscribeToLog into an optional log file, guarded by a lock and m_disposed. The
 * constructor loads the native library, so every instance, including PartialClone results, does
 * this before use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using Confluent.Kafka;
using WelreRio.MessageQueue;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Kafka
{
  internal sealed partial class Connection : IConnection
  {
    /// <summary>
    /// Bound to this instance in the constructor; every connection string and client config this
    /// class produces goes through it.
    /// </summary>
    private ConnectionSerializationHelper<Connection> m_connectionStringHelper;
    /// <summary>
    /// Last consumer or producer wrapper handed out; GetConsumer and GetProducer overwrite it, and
    /// Close disposes only the one held at that moment.
    /// </summary>
    private object m_queueClient;
    /// <summary>
    /// Opened lazily by LogWrite on the first log message and disposed by Close; both touch it only
    /// under lock(this).
    /// </summary>
    private TextWriter m_log;
    /// <summary>
    /// Set by Close; once true, LogWrite drops messages instead of reopening the file.
    /// </summary>
    private bool m_disposed;

    /// <summary>
    /// Runs once, before the first Connection is created or a static member is used, so assembly
    /// resolution from the install folder and the TLS setting are in place before any client type
    /// is touched.
    /// </summary>
    static Connection()
    {
      AssemblyResolver.InitLoadingFromInstallFolder();

      Utils.EnableStrongTls();
    }

    /// <summary>
    /// Chooses the native library subfolder by process bitness: IntPtr.Size is 8 in a 64-bit
    /// process and 4 in a 32-bit one. The library is loaded from under the install folder before
    /// any client can be built.
    /// </summary>
    public Connection()
    {
      var subfolder = IntPtr.Size == 8 ? af.S.A.bme(-516188420) : af.S.A.bme(-516188456);

      Library.Load(Path.Combine(Path.Combine(Utils.GetInstallFolder(), af.S.A.bme(-516188628)), subfolder));

      m_connectionStringHelper = new ConnectionSerializationHelper<Connection>(this);
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Automatic offset storing and committing are switched off so ConsumerWrapper stores each
    /// offset itself after a message is read and decides when to commit. PrepareMessageContext
    /// throws before any client is built when the broker or required credentials are missing.
    /// </summary>
    public IConsumer GetConsumer(Dictionary<string, string> messageContext,
      string consumerId, bool confirmMessage, string originConnectionManager)
    {
      var consumerConfig = new ConsumerConfig(PrepareMessageContext(messageContext))
      {
        EnableAutoOffsetStore = false,
        EnableAutoCommit = false
      };

      m_queueClient = ConsumerWrapper.GetConsumerWrapper(
          RetainSameConnection, consumerConfig, confirmMessage, originConnectionManager, SubscribeToLog, GetTopics(consumerId));

      return (IConsumer)m_queueClient;
    }

    public IProducer GetProducer(Dictionary<string, string> messageContext, 
      string queueId, string partitionId)
    {
      // The partition id is read and removed from the caller's dictionary first, so the key does
      // not end up in ProducerConfig; note that the caller's dictionary is changed.
      int? _partitionId = RemoveAndParsePartitionIdFromMessageContext(messageContext);

      m_queueClient = ProducerWrapper.GetProducerWrapper(
          RetainSameConnection,
          new ProducerConfig(PrepareMessageContext(messageContext)),
          SubscribeToLog,
          _partitionId,
          GetTopics(queueId));

      return (IProducer)m_queueClient;
    }

    /// <summary>
    /// Log callback handed to every wrapper; nothing is written when LogFile is null or empty.
    /// </summary>
    private void SubscribeToLog(LogMessage logMessage)
    {
      if (!string.IsNullOrEmpty(LogFile))
      {
        LogWrite(logMessage);
      }
    }

    private void LogWrite(LogMessage logMessage)
    {
      // The lock serialises writes from concurrent callbacks and orders them against Close.
      lock (this)
      {
        if (m_disposed) return;

        if (m_log == null)
        {
          // Append mode keeps output from earlier runs; the line of 100 underscores marks where
          // this connection's output begins.
          m_log = TextWriter.Synchronized(File.AppendText(LogFile));

          m_log.WriteLine(new string('_', 100));
        }

        m_log.WriteLine(string.Format(af.S.A.bme(-516188528),
          DateTime.Now.ToString(af.S.A.bme(-516188483)),
          logMessage.Level,
          logMessage.Facility,
          logMessage.Name,
          logMessage.Message));
        // Flushing after each line keeps the file complete even if the process ends without Close.
        m_log.Flush();
      }
    }

    /// <summary>
    /// Validates first, then copies the caller's entries and appends the connection configuration.
    /// ToDictionary throws ArgumentException when a key appears in both, so a message context entry
    /// cannot override a connection setting.
    /// </summary>
    private Dictionary<string,string> PrepareMessageContext(Dictionary<string, string> messageContext)
    {
      var message = GetErrorMessage();

      if (!string.IsNullOrEmpty(message))
      {
        throw new Exception(message);
      }

      return messageContext
        .ToDictionary(m => m.Key, m => m.Value)
        .Concat(GetConfiguration())
        .ToDictionary(m => m.Key, m => m.Value);
    }

    /// <summary>
    /// Returns null when the key is absent or its value is blank; otherwise parses with the
    /// invariant culture and rejects negatives and non-integers. Example: " 7 " yields 7 because
    /// NumberStyles.Integer allows surrounding white space, while "-1" and "x" throw.
    /// </summary>
    private static int? RemoveAndParsePartitionIdFromMessageContext(Dictionary<string, string> messageContext)
    {
      string value;

      if (!messageContext.TryGetValue(af.S.A.bme(-516188491), out value))
      {
        return null;
      }

      // clean from kafka context
      messageContext.Remove(af.S.A.bme(-516188491));

      // The key is already gone at this point, so a blank value still leaves the producer without
      // an explicit partition.
      if (string.IsNullOrWhiteSpace(value))
      {
        return null;
      }

      int _val;

      if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _val) || _val < 0)
      {
        throw new Exception(Res.MessageQueue.KafkaPartitionIdInvalid);
      }

      return _val;
    }

    /// <summary>
    /// Applies the same validation as client creation, then builds a short-lived admin client and
    /// fetches cluster metadata; any failure or timeout surfaces as an exception from GetMetadata.
    /// The wait is ServerTimeoutInSeconds, 10 seconds by default.
    /// </summary>
    public void VerifyConnectivity()
    {
      var message = GetErrorMessage();

      if (!string.IsNullOrEmpty(message))
      {
        throw new Exception(message);
      }

      using (var client = new AdminClientBuilder(new Config(GetConfiguration())).Build())
      {
        client.GetMetadata(new TimeSpan(0, 0, ServerTimeoutInSeconds));
      }
    }

    /// <summary>
    /// Passes false where FullConnectionString passes true; both setters parse through the same
    /// helper call.
    /// </summary>
    public string ConnectionString
    {
      get
      {
        return m_connectionStringHelper.GetConnectionStringFromConfigs(false);
      }
      set
      {
        m_connectionStringHelper.SetConfigsForConnectionString(value);
      }
    }

    public string FullConnectionString
    {
      get
      {
        return m_connectionStringHelper.GetConnectionStringFromConfigs(true);
      }
      set
      {
        m_connectionStringHelper.SetConfigsForConnectionString(value);
      }
    }

    /// <summary>
    /// Maps the stored SaslMechanism string back to its enum key. Single throws
    /// InvalidOperationException unless exactly one table entry holds that string, so an unlisted
    /// mechanism set through the string property makes this getter, and therefore GetErrorMessage,
    /// throw.
    /// </summary>
    public KafkaConnectionManager.SaslMechanismType SelectedSaslMechanism
    {
      get
      {
        return m_saslMechanismTypes.Single(Matcher).Key;
      }
      set
      {
        SaslMechanism = m_saslMechanismTypes[value];
      }
    }

    /// <summary>
    /// Same lookup as SelectedSaslMechanism, over the security protocol table and the
    /// SecurityProtocol string.
    /// </summary>
    public KafkaConnectionManager.SecurityProtocolType SelectedSecurityProtocol
    {
      get
      {
        return m_securityProtocolTypes.Single(Matcher).Key;
      }
      set
      {
        SecurityProtocol = m_securityProtocolTypes[value];
      }
    }

    /// <summary>
    /// Source of truth for the timeout; ServerTimeoutInMs is derived from it.
    /// </summary>
    public int ServerTimeoutInSeconds { get; set; } = DEFAULT_TIMEOUT;

    private const int DEFAULT_TIMEOUT = 10;

    [ClientConfigurationProperty("BrokerServers", "bootstrap.servers", false)]
    public string Broker { get; set; } = string.Empty;

    [ClientConfigurationProperty("Username", "sasl.username", false)]
    public string Username { get; set; } = string.Empty;

    [ClientConfigurationProperty("Password", "sasl.password", true)]
    public string Password { get; set; } = string.Empty;

    /// <summary>
    /// Exposed to the client in milliseconds but stored in whole seconds, so sub-second parts are
    /// truncated. Setting 2500 stores 2 and reads back 2000, while 999, zero or a negative value
    /// all store 0.
    /// </summary>
    [ClientConfigurationProperty("Timeout", "request.timeout.ms", false)]
    public int ServerTimeoutInMs
    {
      get
      {
        return ServerTimeoutInSeconds * 1000;
      }

      set
      {
        ServerTimeoutInSeconds = value > 0 ? value / 1000 : 0;
      }
    }

    /// <summary>
    /// Initialised from the same lookup as the SaslSsl table entry, so SelectedSecurityProtocol
    /// starts out as SaslSsl.
    /// </summary>
    [ClientConfigurationProperty("SecurityProtocol", "security.protocol", false)]
    public string SecurityProtocol { get; set; } = af.S.A.bme(-516188667);

    /// <summary>
    /// Initialised from the same lookup as the Plain table entry, so SelectedSaslMechanism starts
    /// out as Plain.
    /// </summary>
    [ClientConfigurationProperty("SaslMechanism", "sasl.mechanism", false)]
    public string SaslMechanism { get; set; } = af.S.A.bme(-516188760);

    /// <summary>
    /// Enum-to-client-string table; the Selected getters search it by value, and the setters index
    /// it by key.
    /// </summary>
    private static readonly
      Dictionary<KafkaConnectionManager.SaslMechanismType, string> m_saslMechanismTypes =
      new Dictionary<KafkaConnectionManager.SaslMechanismType, string>
    {
      { KafkaConnectionManager.SaslMechanismType.Gssapi,      af.S.A.bme(-516188739) },
      { KafkaConnectionManager.SaslMechanismType.Plain,       af.S.A.bme(-516188760) },
      { KafkaConnectionManager.SaslMechanismType.ScramSha256, af.S.A.bme(-516188764) },
      { KafkaConnectionManager.SaslMechanismType.ScramSha512, af.S.A.bme(-516188600) },
      { KafkaConnectionManager.SaslMechanismType.OAuthBearer, af.S.A.bme(-516188548) }
    };

    private static readonly
      Dictionary<KafkaConnectionManager.SecurityProtocolType, string> m_securityProtocolTypes =
      new Dictionary<KafkaConnectionManager.SecurityProtocolType, string>
    {
      { KafkaConnectionManager.SecurityProtocolType.PlainText, af.S.A.bme(-516188562) },
      { KafkaConnectionManager.SecurityProtocolType.SaslPlainText, af.S.A.bme(-516188642) },
      { KafkaConnectionManager.SecurityProtocolType.SaslSsl, af.S.A.bme(-516188667) },
      { KafkaConnectionManager.SecurityProtocolType.SSL, af.S.A.bme(-516188622) }
    };

    [ClientConfigurationProperty("SslKeyLocation", "ssl.key.location", false)]
    public string SslKeyLocation { get; set; } = string.Empty;

    [ClientConfigurationProperty("SslKeyPassword", "ssl.key.password", true)]
    public string SslKeyPassword { get; set; } = string.Empty;

    [ClientConfigurationProperty("SslCertificateLocation", "ssl.certificate.location", true)]
    public string SslCertificateLocation { get; set; } = string.Empty;

    [ClientConfigurationProperty("SslCaLocation", "ssl.ca.location", true)]
    public string SslCaLocation { get; set; } = string.Empty;

    [ClientConfigurationProperty("SslKeystoreLocation", "ssl.keystore.location", false)]
    public string SslKeyStoreLocation { get; set; } = string.Empty;

    [ClientConfigurationProperty("SslKeyStorePassword", "ssl.keystore.password", true)]
    public string SslKeyStorePassword { get; set; } = string.Empty;

    [ClientConfigurationProperty("SslCrlLocation", "ssl.crl.location", true)]
    public string SslCrlLocation { get; set; } = string.Empty;

    [ClientConfigurationProperty("CheckForCertificateRevocation", "enable.ssl.certificate.verification", false)]
    public bool CheckClientCertificateRevocation { get; set; } = true;

    /// <summary>
    /// Passed as the pool flag to both wrappers' GetInstance calls.
    /// </summary>
    [ConnectionManagerProperty("RetainSameConnection", false)]
    public bool RetainSameConnection { get; set; } = true;

    /// <summary>
    /// Has no default, and null disables file logging in SubscribeToLog.
    /// </summary>
    [ConnectionManagerProperty("LogFile", false)]
    public string LogFile { get; set; }

    [ClientConfigurationProperty("LoggingScope", "debug", false)]
    public string LoggingScope { get; set; }

    /// <summary>
    /// Free-form extra client settings, parsed by GetOptionsFromUIEditor and merged into the
    /// configuration.
    /// </summary>
    [ConnectionManagerProperty("Options", false)]
    public string AdditionalOptions { get; set; } = string.Empty;

    /// <summary>
    /// Copies only the configuration properties into a new instance, which runs the constructor
    /// again. The log writer, queue client and disposed flag start fresh. ServerTimeoutInMs needs
    /// no copy because it derives from ServerTimeoutInSeconds.
    /// </summary>
    public Connection PartialClone()
    {
      return new Connection
      {
        Broker = Broker,
        SecurityProtocol = SecurityProtocol,
        SaslMechanism = SaslMechanism,
        Username = Username,
        Password = Password,
        ServerTimeoutInSeconds = ServerTimeoutInSeconds,
        SslKeyLocation = SslKeyLocation,
        SslKeyPassword = SslKeyPassword,
        SslCertificateLocation = SslCertificateLocation,
        SslCaLocation = SslCaLocation,
        SslKeyStoreLocation = SslKeyStoreLocation,
        SslKeyStorePassword = SslKeyStorePassword,
        SslCrlLocation = SslCrlLocation,
        CheckClientCertificateRevocation = CheckClientCertificateRevocation,
        RetainSameConnection = RetainSameConnection,
        AdditionalOptions = AdditionalOptions,
        LogFile = LogFile,
        LoggingScope = LoggingScope
      };
    }

    /// <summary>
    /// Marks the instance disposed and closes the log file under the lock, so a later log callback
    /// neither writes nor reopens it. The queue client is disposed after the lock is released.
    /// </summary>
    public void Close()
    {
      lock (this)
      {
        m_disposed = true;

        if (null != m_log)
        {
          m_log.Dispose();
          m_log = null;
        }
      }

      (m_queueClient as IDisposable)?.Dispose();
    }

    /// <summary>
    /// Returns the first problem found, checking broker, then user, then password, or null when
    /// valid. User and password are checked only when AreCredentialsApplicable is true.
    /// </summary>
    private string GetErrorMessage()
    {
      if (string.IsNullOrEmpty(Broker))
      {
        return Res.Connections.InvalidServerHost;
      }

      if (AreCredentialsApplicable(SelectedSecurityProtocol, SelectedSaslMechanism))
      {
        if (string.IsNullOrEmpty(Username))
        {
          return Res.Connections.InvalidServerUser;
        }

        if (string.IsNullOrEmpty(Password))
        {
          return Res.Connections.InvalidServerPwd;
        }
      }

      return null;
    }

    /// <summary>
    /// True only when the mechanism is neither OAuthBearer nor Gssapi and the protocol is neither
    /// PlainText nor SSL. Example: SaslSsl with Plain needs credentials, while SSL with Plain does
    /// not.
    /// </summary>
    public static bool AreCredentialsApplicable(KafkaConnectionManager.SecurityProtocolType securityProtocol, KafkaConnectionManager.SaslMechanismType saslMechanismType)
    {
      return saslMechanismType != KafkaConnectionManager.SaslMechanismType.OAuthBearer &&
        saslMechanismType != KafkaConnectionManager.SaslMechanismType.Gssapi &&
        securityProtocol != KafkaConnectionManager.SecurityProtocolType.PlainText &&
        securityProtocol != KafkaConnectionManager.SecurityProtocolType.SSL;
    }

    /// <summary>
    /// True for the two TLS-based protocols, SSL and SaslSsl.
    /// </summary>
    public static bool IsSslApplicable(KafkaConnectionManager.SecurityProtocolType protocolType)
    {
      return protocolType == KafkaConnectionManager.SecurityProtocolType.SSL ||
        protocolType == KafkaConnectionManager.SecurityProtocolType.SaslSsl;
    }

    /// <summary>
    /// Null or blank input yields null; otherwise the string is split on three separators with
    /// empty pieces dropped, so doubled separators create no empty topic names.
    /// </summary>
    private string[] GetTopics(string topic)
    {
      if (string.IsNullOrWhiteSpace(topic))
        return null;

      return topic.Split(new [] {af.S.A.bme(-516176617), af.S.A.bme(-516170088), af.S.A.bme(-516188506) },
        StringSplitOptions.RemoveEmptyEntries).ToArray();
    }

    /// <summary>
    /// Null when no options are set; GetConfiguration skips the null.
    /// </summary>
    private Dictionary<string, string> GetOptionsFromUIEditor()
    {
      if (string.IsNullOrEmpty(AdditionalOptions))
      {
        return null;
      }

      return Utils.ConnectionStringHelper.ParseToDictionary(AdditionalOptions, af.S.A.bme(-516172538));
    }

    /// <summary>
    /// Merges helper configs with the parsed options, skipping either source when it is null. A key
    /// present in both makes ToDictionary throw.
    /// </summary>
    private IDictionary<string, string> GetConfiguration()
    {
      var configArr = new List<Dictionary<string, string>>
      {
        m_connectionStringHelper.GetClientConfigs(),
        GetOptionsFromUIEditor()
      };

      return configArr
        .Where(q => q != null)
        .SelectMany(q => q)
        .ToDictionary(k => k.Key, v => v.Value);
    }

    /// <summary>
    /// Commits for every pooled consumer created for this manager id, optionally releasing them
    /// afterwards. The flag is false if any matching consumer was not in manual-commit mode.
    /// </summary>
    public bool ConfirmMessagesDelivery(string connectionManagerId, bool closeAfterConfirmation, out long commitedCount)
    {
      var ret = ConsumerWrapper.ConfirmMessagesByConnectionManagerId(
        connectionManagerId, out commitedCount);

      if (closeAfterConfirmation)
      {
        ConsumerWrapper.CloseConnectionByManagerId(connectionManagerId);
      }

      return ret;
    }

    /// <summary>
    /// Returns a new property set on each call; nothing is shared with this connection.
    /// </summary>
    public IConnectionUIPropertiesSet GetProperties()
    {
      return new SpecificConnectionUIProperties();
    }

    /// <summary>
    /// Overloads used by Single in the Selected getters; string equality here is ordinal and
    /// case-sensitive.
    /// </summary>
    private bool Matcher(KeyValuePair<KafkaConnectionManager.SaslMechanismType, string> saslMechanismType)
    {
      return saslMechanismType.Value == SaslMechanism;
    }

    private bool Matcher(KeyValuePair<KafkaConnectionManager.SecurityProtocolType, string> securityProtocolType)
    {
      return securityProtocolType.Value == SecurityProtocol;
    }
  }
}
