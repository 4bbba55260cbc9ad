/*
 * Exposes IMAP server settings to SSIS as a connection manager. Every property reads and writes
 * through one private ImapConnection instance, so the connection string and the separate host,
 * port, mailbox, proxy and authentication settings are views of the same object. The package
 * persists the manager through SaveToXML and LoadFromXML, which store the connection string as an
 * attribute of an "Imap" element and the credentials as separate password entries. At run time
 * AcquireConnection hands out either that shared instance or a fresh copy, depending on
 * RetainSameConnection, and ReleaseConnection disposes whatever it gets back.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// Registers the class with SSIS under the IMAP connection type; the design-time editor is loaded
  /// from the assembly named in UITypeName.
  /// </summary>
  [DtsConnection(
    ConnectionType = "IMAP",
    LocalizationType = typeof(ImapConnectionManager),
    ConnectionContact = "WELRERIO LLC",
    IconResource = "Connections.Imap.ico",
    UITypeName = "WelreRio.SqlServer.SSIS.ImapConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class ImapConnectionManager : ConnectionManagerBase, IDTSComponentPersist
  {
    /// <summary>
    /// Authentication mechanisms the ImapConnection can be set to use; Auto is the first member and
    /// so the enum's default value.
    /// </summary>
    public enum AuthenticationTypes
    {
      Auto,
      Plain,
      DigestMD5,
      CramMD5,
      Login,
      ClearText,
      Ntlm,
      External,
      GssApi,
      GoogleOAuth2,
      MicrosoftOAuth2
    }

    /// <summary>
    /// Transport security choices; Unsecure is the first member and so the default.
    /// </summary>
    public enum ConnectionTypes
    {
      Unsecure,
      ExplicitSSL,
      ImplicitSSL,
      ExplicitTLS,
      ImplicitTLS
    }

    /// <summary>
    /// Single backing store for every property below; it is created eagerly so setters work before
    /// any XML has been loaded.
    /// </summary>
    private ImapConnection imapConnection = new ImapConnection();

    public ImapConnectionManager() { }

    /// <summary>
    /// Rejects any root element not named Imap. Credentials are applied after the connection string
    /// is assigned. ServerUser is only overwritten when a non-empty value was stored, while both
    /// passwords take whatever LoadPassword returns.
    /// </summary>
    public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
    {
      if (rootElement.Name != "Imap")
        throw new Exception(Res.Connections.ImapInvalidDataNode);

      ConnectionString = rootElement.GetAttribute("ConnectionString", String.Empty);

      string pwd = Utils.LoadPassword(rootElement, "PasswordServerUser");
      if (!string.IsNullOrEmpty(pwd))
        imapConnection.ServerUser = pwd;

      imapConnection.ServerPassword = Utils.LoadPassword(rootElement, "PasswordServerPassword");
      imapConnection.ProxyPassword = Utils.LoadPassword(rootElement, "PasswordProxyPassword");
    }

    /// <summary>
    /// Mirror of LoadFromXML: appends an Imap element directly to the document, with the connection
    /// string as an attribute and the three credentials saved through SavePassword under the same
    /// keys LoadFromXML reads.
    /// </summary>
    public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
    {
      XmlElement rootElement = doc.CreateElement(string.Empty, "Imap", string.Empty);
      doc.AppendChild(rootElement);

      XmlAttribute connectionStringAttribute = doc.CreateAttribute("ConnectionString");
      connectionStringAttribute.Value = ConnectionString;
      rootElement.Attributes.Append(connectionStringAttribute);

      Utils.SavePassword(rootElement, "PasswordServerUser", imapConnection.ServerUser);
      Utils.SavePassword(rootElement, "PasswordServerPassword", imapConnection.ServerPassword);
      Utils.SavePassword(rootElement, "PasswordProxyPassword", imapConnection.ProxyPassword);
    }

    /// <summary>
    /// With RetainSameConnection set, every caller shares the manager's own instance. Otherwise
    /// each call builds a new ImapConnection carrying the stored connection string and both
    /// passwords, so settings a caller changes on it stay off the manager's instance.
    /// </summary>
    public override object AcquireConnection(object txn)
    {
      // The license check runs on every acquisition, before any connection is returned.
      License.Check(Res.Connections.ImapDisplayName, null);

      ImapConnection conn = imapConnection;
      if (!RetainSameConnection)
      {
        conn = new ImapConnection();
        _ = imapConnection.ConnectionString;
        conn.ConnectionString = imapConnection.m_connectionString;
        conn.ServerPassword = imapConnection.ServerPassword;
        conn.ProxyPassword = imapConnection.ProxyPassword;
      }
      return conn;
    }

    /// <summary>
    /// Disposes the object when it implements IDisposable; anything else is left alone.
    /// </summary>
    public override void ReleaseConnection(object connection)
    {
      if (connection is IDisposable)
        ((IDisposable)connection).Dispose();
    }

    [Browsable(false)]
    public static string ConnectionDescription
    {
      get { return Res.Connections.ImapConnectionDescription; }
    }

    [Browsable(false)]
    public static string ConnectionDisplayName
    {
      get { return Res.Connections.ImapDisplayName; }
    }

    /// <summary>
    /// The connection string lives only on the ImapConnection; the manager keeps no copy of its
    /// own.
    /// </summary>
    public override string ConnectionString
    {
      get { return imapConnection.ConnectionString; }
      set
      {
        imapConnection.ConnectionString = value;
      }
    }

    public ConnectionTypes ConnectionType
    {
      get { return imapConnection.ConnectionType; }
      set { imapConnection.ConnectionType = value; }
    }

    public string ServerHost
    {
      get { return imapConnection.ServerHost; }
      set { imapConnection.ServerHost = value; }
    }

    public int ServerPort
    {
      get { return imapConnection.ServerPort; }
      set { imapConnection.ServerPort = value; }
    }

    public string TokenStoreType
    {
      get { return imapConnection.TokenStoreType; }
      set { imapConnection.TokenStoreType = value; }
    }

    /// <summary>
    /// Write-only: the credential can be set, but it cannot be read back through the manager.
    /// </summary>
    [PasswordPropertyText(true)]
    public string ServerUser
    {
      set { imapConnection.ServerUser = value; }
    }

    public string TokenId
    {
      get { return imapConnection.TokenId; }
      set { imapConnection.TokenId = value; }
    }

    /// <summary>
    /// Write-only, like ServerUser.
    /// </summary>
    [PasswordPropertyText(true)]
    public string ServerPassword
    {
      set { imapConnection.ServerPassword = value; }
    }

    public string Mailbox
    {
      get { return imapConnection.Mailbox; }
      set { imapConnection.Mailbox = value; }
    }

    public int ServerTimeout
    {
      get { return imapConnection.ServerTimeout; }
      set { imapConnection.ServerTimeout = value; }
    }

    public AuthenticationTypes AuthenticationType
    {
      get { return imapConnection.AuthenticationType; }
      set { imapConnection.AuthenticationType = value; }
    }

    public string LogFile
    {
      get { return imapConnection.LogFile; }
      set { imapConnection.LogFile = value; }
    }

    /// <summary>
    /// Read by AcquireConnection to decide whether callers share one connection or each get a copy.
    /// </summary>
    public bool RetainSameConnection
    {
      get { return imapConnection.RetainSameConnection; }
      set { imapConnection.RetainSameConnection = value; }
    }

    public string ProxyHost
    {
      get { return imapConnection.ProxyHost; }
      set { imapConnection.ProxyHost = value; }
    }

    public int ProxyPort
    {
      get { return imapConnection.ProxyPort; }
      set { imapConnection.ProxyPort = value; }
    }

    public string ProxyUser
    {
      get { return imapConnection.ProxyUser; }
      set { imapConnection.ProxyUser = value; }
    }

    /// <summary>
    /// Write-only, like the other two credential properties.
    /// </summary>
    [PasswordPropertyText(true)]
    public string ProxyPassword
    {
      set { imapConnection.ProxyPassword = value; }
    }
  }
}
