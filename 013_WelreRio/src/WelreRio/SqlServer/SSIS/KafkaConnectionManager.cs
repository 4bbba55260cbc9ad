/*
 * Exposes a Kafka connection as an SSIS connection manager, keeping every designer property and
 * the connection string in one WelreRio.Kafka.Connection held in m_connection. SaveToXML writes
 * the connection string as an attribute and the three passwords through Utils.SavePassword.
 * LoadFromXML checks the element name and reads the same values back in the same order, so the
 * saved element and its reader must stay in step. At run time AcquireConnection runs the license
 * check and returns m_connection.PartialClone() rather than m_connection itself. The nested enums
 * give display text for SASL mechanism and security protocol choices.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System;
  using System.ComponentModel;
  using System.Xml;

  using Microsoft.SqlServer.Dts.Runtime;


  [EditorBrowsable(EditorBrowsableState.Never)]
  [DtsConnection(ConnectionType = ConnectionTypeName, LocalizationType = typeof(KafkaConnectionManager), ConnectionContact = "WELRERIO LLC", IconResource = "Connections.Kafka.ico", UITypeName = "WelreRio.SqlServer.SSIS.KafkaConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
  public class KafkaConnectionManager : ConnectionManagerBase, IDTSComponentPersist
  {
    public const string ConnectionTypeName = "KAFKA";

    /// <summary>
    /// Runs once before the first instance is created or any static member is used, so
    /// install-folder assembly loading is set up before the first field initializer runs.
    /// </summary>
    static KafkaConnectionManager()
    {
      AssemblyResolver.InitLoadingFromInstallFolder();
    }

    #region Member Vars
    /// <summary>
    /// Single backing object for every property below and for ConnectionString, so designer edits
    /// and values loaded from XML land in the same place that AcquireConnection clones from.
    /// </summary>
    WelreRio.Kafka.Connection m_connection = new WelreRio.Kafka.Connection();
    #endregion

    #region Constructor
    public KafkaConnectionManager()
    {
    }
    #endregion

    #region IDTSComponentPersist Members

    /// <summary>
    /// Rejects any element whose name differs from the one SaveToXML writes. GetAttribute with an
    /// empty namespace returns an empty string when the attribute is absent, so a package with no
    /// stored connection string loads as empty rather than null.
    /// </summary>
    public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
    {
      if (rootElement.Name != Json.Connections._)
        throw new Exception(Res.Connections.KafkaMQInvalidDataNode);

      this.ConnectionString = rootElement.GetAttribute(Json.ConnectionString, string.Empty);
      // Passwords are applied after ConnectionString is assigned, in the same order SaveToXML
      // writes them. This class has no getters for them, so persistence reads and writes them
      // straight on m_connection.
      m_connection.Password = Utils.LoadPassword(rootElement, Json.Password);
      m_connection.SslKeyPassword = Utils.LoadPassword(rootElement, Json.SslKeyPassword);
      m_connection.SslKeyStorePassword = Utils.LoadPassword(rootElement, Json.SslKeyStorePassword);
    }

    /// <summary>
    /// The root is appended directly to doc, so doc must not already have a document element:
    /// XmlDocument allows only one, and AppendChild throws on a second.
    /// </summary>
    public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
    {
      XmlElement root = doc.CreateElement(string.Empty, Json.Connections._, string.Empty);
      doc.AppendChild(root);

      XmlAttribute attribNode = doc.CreateAttribute(Json.ConnectionString);
      attribNode.Value = this.ConnectionString;
      root.Attributes.Append(attribNode);

      Utils.SavePassword(root, Json.Password, m_connection.Password);
      Utils.SavePassword(root, Json.SslKeyPassword, m_connection.SslKeyPassword);
      Utils.SavePassword(root, Json.SslKeyStorePassword, m_connection.SslKeyStorePassword);
    }

    #endregion

    #region Overrides
    /// <summary>
    /// The license check runs on every acquire, before any connection object is produced. The txn
    /// argument is not used.
    /// </summary>
    public override object AcquireConnection(object txn)
    {
      License.Check(Res.Connections.KafkaMQDisplayName, null);

      return m_connection.PartialClone();
    }
    #endregion

    #region Properties
    [Browsable(false)]
    public static string ConnectionDescription
    {
      get
      {
        return Res.Connections.KafkaMQConnectionDescription;
      }
    }

    [Browsable(false)]
    public static string ConnectionDisplayName
    {
      get
      {
        return Res.Connections.KafkaMQDisplayName;
      }
    }

    [Category("General")]
    public string Broker
    {
      get
      {
        return m_connection.Broker;
      }
      set
      {
        m_connection.Broker = value;
      }
    }

    [Category("General")]
    public string Username
    {
      get
      {
        return m_connection.Username;
      }
      set
      {
        m_connection.Username = value;
      }
    }

    /// <summary>
    /// Write-only: there is no getter, so the masked value can be entered in the property grid but
    /// is read back only from m_connection, for example during SaveToXML.
    /// </summary>
    [Category("General")]
    [PasswordPropertyText(true)]
    public string Password
    {
      set
      {
        m_connection.Password = value;
      }
    }

    [Category("General")]
    public int ServerTimeoutInSeconds
    {
      get
      {
        return m_connection.ServerTimeoutInSeconds;
      }
      set
      {
        m_connection.ServerTimeoutInSeconds = value;
      }
    }

    [Category("SSL")]
    public string SslKeyLocation
    {
      get
      {
        return m_connection.SslKeyLocation;
      }
      set
      {
        m_connection.SslKeyLocation = value;
      }
    }

    [Category("SSL")]
    [PasswordPropertyText(true)]
    public string SslKeyPassword
    {
      set
      {
        m_connection.SslKeyPassword = value;
      }
    }

    [Category("SSL")]
    public string SslCertificateLocation
    {
      get
      {
        return m_connection.SslCertificateLocation;
      }
      set
      {
        m_connection.SslCertificateLocation = value;
      }
    }

    [Category("SSL")]
    public string SslCaLocation
    {
      get
      {
        return m_connection.SslCaLocation;
      }
      set
      {
        m_connection.SslCaLocation = value;
      }
    }

    [Category("SSL")]
    public string SslKeyStoreLocation
    {
      get
      {
        return m_connection.SslKeyStoreLocation;
      }
      set
      {
        m_connection.SslKeyStoreLocation = value;
      }
    }

    [Category("SSL")]
    [PasswordPropertyText(true)]
    public string SslKeyStorePassword
    {
      set
      {
        m_connection.SslKeyStorePassword = value;
      }
    }

    [Category("SSL")]
    public string SslCrlLocation
    {
      get
      {
        return m_connection.SslCrlLocation;
      }
      set
      {
        m_connection.SslCrlLocation = value;
      }
    }

    [Category("SSL")]
    public bool CheckClientCertificateRevocation
    {
      get
      {
        return m_connection.CheckClientCertificateRevocation;
      }
      set
      {
        m_connection.CheckClientCertificateRevocation = value;
      }
    }

    /// <summary>
    /// Surfaced as Options, but stored in AdditionalOptions on the connection.
    /// </summary>
    [Category("Advanced")]
    public string Options
    {
      get
      {
        return m_connection.AdditionalOptions;
      }
      set
      {
        m_connection.AdditionalOptions = value;
      }
    }

    public bool RetainSameConnection
    {
      get
      {
        return m_connection.RetainSameConnection;
      }
      set
      {
        m_connection.RetainSameConnection = value;
      }
    }

    [Category("Advanced")]
    public string LogFile
    {
      get
      {
        return m_connection.LogFile;
      }
      set
      {
        m_connection.LogFile = value;
      }
    }

    [Category("Advanced")]
    public string LoggingScope
    {
      get
      {
        return m_connection.LoggingScope;
      }
      set
      {
        m_connection.LoggingScope = value;
      }
    }

    /// <summary>
    /// Shares m_connection with the individual properties, so setting this string and setting, say,
    /// Broker both act on the same object. LoadFromXML restores settings through this setter.
    /// </summary>
    public override string ConnectionString
    {
      get
      {
        return m_connection.ConnectionString;
      }
      set
      {
        m_connection.ConnectionString = value;
      }
    }
    #endregion

    #region Enums
    /// <summary>
    /// Description attributes supply the text shown for each member; for example, ScramSha256
    /// displays as SCRAM-SHA-256.
    /// </summary>
    public enum SaslMechanismType
    {
      [Description("GSSAPI")]
      Gssapi,
      [Description("Plain")]
      Plain,
      [Description("SCRAM-SHA-256")]
      ScramSha256,
      [Description("SCRAM-SHA-512")]
      ScramSha512,
      [Description("OAuth Bearer")]
      OAuthBearer
    }

    /// <summary>
    /// Security protocol choices, each with display text from its Description attribute, such as
    /// SASL SSL for SaslSsl.
    /// </summary>
    public enum SecurityProtocolType
    {
      [Description("Plaintext")]
      PlainText,
      [Description("SSL")]
      SSL,
      [Description("SASL Plaintext")]
      SaslPlainText,
      [Description("SASL SSL")]
      SaslSsl
    }
    #endregion
  }
}
