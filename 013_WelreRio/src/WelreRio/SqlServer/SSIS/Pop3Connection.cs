/*
 * Wraps a Rebex Pop3 client behind the package's mail-client and POP3 connection interfaces.
 * Settings live in plain fields, Connect turns them into a logged-in Pop3 client, and the mail
 * methods then list, download or delete messages by their sequence number. GetMails wraps each
 * listed message in a nested MailInfo, which fetches headers or the whole message on first use and
 * caches them, so a filter expression can be evaluated per message. Every network call locks the
 * shared Pop3 instance, so Connect must run before any mail method. The ConnectionString property
 * writes the settings out as text, and its setter reads them back.
 */
using Flee.PublicTypes;
using Microsoft.SqlServer.Dts.Runtime;
using Rebex;
using Rebex.Mail;
using Rebex.Mime;
using Rebex.Net;
using System;
using System.Collections;
using System.Net;

namespace WelreRio.SqlServer.SSIS
{
  internal sealed class Pop3Connection : BaseConnection, IMailClient, IPop3Connection
  {
    /// <summary>
    /// The live client. Null means not connected, and that is the only thing IsConnected checks.
    /// Connect sets it and Dispose clears it.
    /// </summary>
    private Pop3 connection;
    /// <summary>
    /// Starts as ExplicitSSL. The ConnectionString setter passes Unsecure as its default, and
    /// ApplyConnectionString treats Unsecure as "not given", so an empty connection string leaves
    /// this at ExplicitSSL.
    /// </summary>
    private Pop3ConnectionManager.ConnectionTypes connectionType = Pop3ConnectionManager.ConnectionTypes.ExplicitSSL;
    private string serverHost = string.Empty;
    /// <summary>
    /// The value 110 also serves as the "not given" sentinel for the port in ApplyConnectionString.
    /// </summary>
    private int serverPort = 110;
    private string serverUser = string.Empty;
    private string serverPassword = string.Empty;
    /// <summary>
    /// Held in seconds. CreateClient multiplies it by 1000 before it reaches the client timeout.
    /// </summary>
    private int serverTimeout = Consts.DefaultServerTimeout;
    private Pop3ConnectionManager.AuthenticationTypes authenticationType;
    private string logFile = string.Empty;
    private int proxyPort;
    private string proxyHost = string.Empty;
    private string proxyUser = string.Empty;
    private string proxyPassword = string.Empty;
    /// <summary>
    /// Holds the last connection string that was assigned or built. The getter stores the longer
    /// form, which includes both passwords, here.
    /// </summary>
    internal string m_connectionString = string.Empty;

    public Pop3Connection()
    {
    }

    /// <summary>
    /// Writes the raw message to the file at path. Connect must have run first, because locking a
    /// null connection throws ArgumentNullException.
    /// </summary>
    public void GetMail(IMailInfo mail, string path)
    {
      lock (connection)
        connection.GetMessage(ToMailInfo(mail).SequenceNumber, path);
    }

    /// <summary>
    /// Downloads the whole message into a PipeStream while holding the lock, flushes it, and
    /// returns it typed as object.
    /// </summary>
    public object GetMailStream(IMailInfo mail)
    {
      PipeStream into = new PipeStream();
      lock (connection)
        connection.GetMessage(ToMailInfo(mail).SequenceNumber, into);
      into.Flush();
      return (object) into;
    }

    /// <summary>
    /// Issues a delete for the message's sequence number. Any IMailInfo not created by this class
    /// is rejected by ToMailInfo.
    /// </summary>
    public void DeleteMail(IMailInfo mail)
    {
      lock (connection)
        connection.Delete(ToMailInfo(mail).SequenceNumber);
    }

    /// <summary>
    /// Returns the messages whose condition evaluates to true. When condition is null or empty,
    /// every listed message is returned.
    /// </summary>
    public IMailInfo[] GetMails(string condition)
    {
      System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
      IGenericExpression<bool> genericExpression = (IGenericExpression<bool>) null;
      if (!string.IsNullOrEmpty(condition))
        genericExpression = Utils.GetFLEEContext(new Pop3Connection.MailInfo(null)).CompileGeneric<bool>(condition);
      Pop3MessageCollection messageList;
      // Only the list fetch is locked here. Evaluating the filter can trigger per-message fetches,
      // and those take the same lock inside MailInfo.
      lock (connection)
        messageList = connection.GetMessageList();
      foreach (Pop3MessageInfo mail in messageList)
      {
        // Sequence number, unique id and length come straight from the list, so a filter on ID or
        // Size needs no extra round trip. Any other property fetches on demand.
        Pop3Connection.MailInfo mailInfo = new Pop3Connection.MailInfo(connection);
        mailInfo.SequenceNumber = mail.SequenceNumber;
        mailInfo.ID = mail.UniqueId;
        mailInfo.Size = mail.Length;
        bool matches = true;
        if (genericExpression != null)
        {
          ((IExpression) genericExpression).Owner = (object) mailInfo;
          matches = genericExpression.Evaluate();
        }
        if (matches)
          arrayList.Add((object) mailInfo);
      }
      return (IMailInfo[]) arrayList.ToArray(typeof (IMailInfo));
    }

    /// <summary>
    /// POP3 here only reads and deletes. This method and the copy, move, folder, send and seen-flag
    /// members all throw NotSupportedException.
    /// </summary>
    public void SendMail(string path)
    {
      throw new NotSupportedException();
    }

    public void SendStream(object stream)
    {
      throw new NotSupportedException();
    }

    public void CopyMail(IMailInfo mail, string path)
    {
      throw new NotSupportedException();
    }

    public void MoveMail(IMailInfo mail, string path)
    {
      throw new NotSupportedException();
    }

    public void CreateFolder(string path)
    {
      throw new NotSupportedException();
    }

    public void DeleteFolder(string path)
    {
      throw new NotSupportedException();
    }

    public string[] GetFolders(string folder)
    {
      throw new NotSupportedException();
    }

    public IMailInfo GetMailInfo(string folder)
    {
      throw new NotSupportedException();
    }

    public void SetMailSeen(IMailInfo mail, bool seen)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Locks on the instance so that concurrent callers build at most one client. An existing
    /// client is reused. If CreateClient throws, connection stays null and the exception reaches
    /// the caller.
    /// </summary>
    public override object Connect()
    {
      lock (this)
      {
        if (!IsConnected())
          connection = CreateClient();
        return (object) this;
      }
    }

    /// <summary>
    /// Disconnects and disposes the client, then disposes and clears its log writer. When not
    /// connected it returns at once, so a second Dispose does nothing.
    /// </summary>
    public override void Dispose()
    {
      lock (this)
      {
        if (!IsConnected())
          return;
        connection.Disconnect();
        connection.Dispose();
        if (connection.LogWriter != null)
        {
          ((IDisposable) connection.LogWriter).Dispose();
          connection.LogWriter = (ILogWriter) null;
        }
        // Clearing the field lets a later Connect build a fresh client.
        connection = (Pop3) null;
      }
    }

    /// <summary>
    /// Only a reference check; it does not tell whether the server session is still alive.
    /// </summary>
    public bool IsConnected()
    {
      return connection != null;
    }

    /// <summary>
    /// Integer view of the enum for IPop3Connection. The cast does no range check, so an unknown
    /// value surfaces later as the default-case exception in CreateClient.
    /// </summary>
    int IPop3Connection.ConnectionType
    {
      get
      {
        return (int) connectionType;
      }
      set
      {
        connectionType = (Pop3ConnectionManager.ConnectionTypes) value;
      }
    }

    public string ServerHost
    {
      get
      {
        return serverHost;
      }
      set
      {
        serverHost = value;
      }
    }

    public int ServerPort
    {
      get
      {
        return serverPort;
      }
      set
      {
        serverPort = value;
      }
    }

    public string ServerUser
    {
      get
      {
        return serverUser;
      }
      set
      {
        serverUser = value;
      }
    }

    public string ServerPassword
    {
      get
      {
        return serverPassword;
      }
      set
      {
        serverPassword = value;
      }
    }

    public int ServerTimeout
    {
      get
      {
        return serverTimeout;
      }
      set
      {
        serverTimeout = value;
      }
    }

    int IPop3Connection.AuthenticationType
    {
      get
      {
        return (int) authenticationType;
      }
      set
      {
        authenticationType = (Pop3ConnectionManager.AuthenticationTypes) value;
      }
    }

    string IPop3Connection.LogFile
    {
      get
      {
        return logFile;
      }
      set
      {
        logFile = value;
      }
    }

    public string ProxyHost
    {
      get
      {
        return proxyHost;
      }
      set
      {
        proxyHost = value;
      }
    }

    public int ProxyPort
    {
      get
      {
        return proxyPort;
      }
      set
      {
        proxyPort = value;
      }
    }

    public string ProxyUser
    {
      get
      {
        return proxyUser;
      }
      set
      {
        proxyUser = value;
      }
    }

    public string ProxyPassword
    {
      get
      {
        return proxyPassword;
      }
      set
      {
        proxyPassword = value;
      }
    }

    public string ConnectionString
    {
      get
      {
        // ConnectionType and AuthenticationType are the enum-typed properties, so concatenation
        // writes their names rather than numbers, which is what the Enum.Parse calls in
        // ApplyConnectionString read back.
        string str = "" + af.S.A.bme(-516256471) + ConnectionType + af.S.A.bme(-516177843) + ServerHost + af.S.A.bme(-516188289) + ServerPort + af.S.A.bme(-516177794) + ServerUser + af.S.A.bme(-516177910) + ServerTimeout + af.S.A.bme(-516175005);
        string connectionString = str + af.S.A.bme(-516188320) + AuthenticationType + af.S.A.bme(-516256316) + LogFile + af.S.A.bme(-516175005);
        string newValue = connectionString + af.S.A.bme(-516174892) + RetainSameConnection.ToString() + af.S.A.bme(-516175005);
        string source = newValue + af.S.A.bme(-516177767) + ProxyHost + af.S.A.bme(-516177784) + ProxyPort + af.S.A.bme(-516177734) + ProxyUser + af.S.A.bme(-516175005);
        // m_connectionString gets the full text, including ServerPassword and ProxyPassword. The
        // getter returns source, which ends before the password segment.
        m_connectionString = source + af.S.A.bme(-516177748) + ServerPassword + af.S.A.bme(-516177582) + ProxyPassword + af.S.A.bme(-516175005);
        return source;
      }
      set
      {
        // A null value is stored as empty, which sends ApplyConnectionString into its defaults
        // branch.
        m_connectionString = value;
        if (m_connectionString == null)
          m_connectionString = string.Empty;
        // Every argument equals the sentinel that ApplyConnectionString treats as "not given". An
        // empty string therefore keeps all current settings, while a non-empty one is parsed key
        // by key.
        ApplyConnectionString(Pop3ConnectionManager.ConnectionTypes.Unsecure, string.Empty, 110, string.Empty, string.Empty, Consts.DefaultServerTimeout, Pop3ConnectionManager.AuthenticationTypes.Auto, string.Empty, true, string.Empty, Consts.DefaultProxyPort, string.Empty, string.Empty);
      }
    }

    /// <summary>
    /// Enum-typed counterparts of the int interface properties. ConnectionString and CreateClient
    /// read these.
    /// </summary>
    public Pop3ConnectionManager.ConnectionTypes ConnectionType
    {
      get
      {
        return connectionType;
      }
      set
      {
        connectionType = value;
      }
    }

    public Pop3ConnectionManager.AuthenticationTypes AuthenticationType
    {
      get
      {
        return authenticationType;
      }
      set
      {
        authenticationType = value;
      }
    }

    public string LogFile
    {
      get
      {
        return logFile;
      }
      set
      {
        logFile = value;
      }
    }

    /// <summary>
    /// Parses m_connectionString when it has text. Otherwise it applies only those defaults that
    /// differ from their sentinels.
    /// </summary>
    private void ApplyConnectionString(Pop3ConnectionManager.ConnectionTypes defaultConnectionType, string defaultServerHost, int defaultServerPort, string defaultServerUser, string defaultServerPassword, int defaultServerTimeout, Pop3ConnectionManager.AuthenticationTypes defaultAuthenticationType, string defaultLogFile, bool defaultRetainSameConnection, string defaultProxyHost, int defaultProxyPort, string defaultProxyUser, string defaultProxyPassword)
    {
      if (!string.IsNullOrEmpty(m_connectionString))
      {
        // Each current value is passed to Utils.GetParameter along with its key. Enum.Parse and
        // Convert throw on text they cannot read, and that stops the remaining assignments while
        // the earlier ones stay applied.
        ConnectionType = (Pop3ConnectionManager.ConnectionTypes) Enum.Parse(typeof (Pop3ConnectionManager.ConnectionTypes), Utils.GetParameter(m_connectionString, af.S.A.bme(-516211585), (object) ConnectionType));
        ServerHost = Utils.GetParameter(m_connectionString, af.S.A.bme(-516177602), ServerHost);
        ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(-516188173), (object) ServerPort));
        ServerUser = Utils.GetParameter(m_connectionString, af.S.A.bme(-516174940), ServerUser);
        ServerPassword = Utils.GetParameter(m_connectionString, af.S.A.bme(-516177631), ServerPassword);
        ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(-516177411), (object) ServerTimeout));
        AuthenticationType = (Pop3ConnectionManager.AuthenticationTypes) Enum.Parse(typeof (Pop3ConnectionManager.AuthenticationTypes), Utils.GetParameter(m_connectionString, af.S.A.bme(-516188190), (object) AuthenticationType));
        LogFile = Utils.GetParameter(m_connectionString, af.S.A.bme(-516202789), LogFile);
        RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(-516174788), (object) RetainSameConnection));
        ProxyHost = Utils.GetParameter(m_connectionString, af.S.A.bme(-516177332), ProxyHost);
        ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(-516177284), (object) ProxyPort));
        ProxyUser = Utils.GetParameter(m_connectionString, af.S.A.bme(-516174655), ProxyUser);
        ProxyPassword = Utils.GetParameter(m_connectionString, af.S.A.bme(-516174607), ProxyPassword);
      }
      else
      {
        // A default overrides the current value only when it differs from its sentinel. For
        // example, with ServerPort 995 and defaultServerPort 110 the port stays 995, while
        // defaultServerPort 143 would set it to 143.
        ConnectionType = defaultConnectionType == Pop3ConnectionManager.ConnectionTypes.Unsecure ? ConnectionType : defaultConnectionType;
        ServerHost = string.IsNullOrEmpty(defaultServerHost) ? ServerHost : defaultServerHost;
        ServerPort = defaultServerPort == 110 ? ServerPort : defaultServerPort;
        ServerUser = string.IsNullOrEmpty(defaultServerUser) ? ServerUser : defaultServerUser;
        ServerPassword = string.IsNullOrEmpty(defaultServerPassword) ? ServerPassword : defaultServerPassword;
        ServerTimeout = defaultServerTimeout == Consts.DefaultServerTimeout ? ServerTimeout : defaultServerTimeout;
        AuthenticationType = defaultAuthenticationType == Pop3ConnectionManager.AuthenticationTypes.Auto ? AuthenticationType : defaultAuthenticationType;
        LogFile = string.IsNullOrEmpty(defaultLogFile) ? LogFile : defaultLogFile;
        // The bool works the other way round: true keeps the current flag, and false forces it to
        // false.
        RetainSameConnection = defaultRetainSameConnection ? RetainSameConnection : defaultRetainSameConnection;
        ProxyHost = string.IsNullOrEmpty(defaultProxyHost) ? ProxyHost : defaultProxyHost;
        ProxyPort = defaultProxyPort == Consts.DefaultProxyPort ? ProxyPort : defaultProxyPort;
        ProxyUser = string.IsNullOrEmpty(defaultProxyUser) ? ProxyUser : defaultProxyUser;
        ProxyPassword = string.IsNullOrEmpty(defaultProxyPassword) ? ProxyPassword : defaultProxyPassword;
      }
    }

    /// <summary>
    /// Only the host is checked. An empty host writes the resource message into error and returns
    /// false.
    /// </summary>
    private bool ValidateSettings(ref string error)
    {
      bool valid = false;
      if (string.IsNullOrEmpty(ServerHost))
        error = Res.Connections.InvalidServerHost;
      else
        valid = true;
      return valid;
    }

    /// <summary>
    /// Accepts only this class's own MailInfo, which carries the sequence number. A null or foreign
    /// object fails the type test and throws ArgumentException.
    /// </summary>
    private Pop3Connection.MailInfo ToMailInfo(IMailInfo mail)
    {
      Pop3Connection.MailInfo mailInfo = mail as Pop3Connection.MailInfo;
      if (!(mail is Pop3Connection.MailInfo))
        throw new ArgumentException(Res.Connections.InvalidPop3MailInfo, af.S.A.bme(-516289435));
      return mailInfo;
    }

    private Pop3 CreateClient()
    {
      Pop3 pop3 = new Pop3();
      string str = string.Empty;
      // Validation happens before any network work. The resource message becomes the exception
      // text.
      if (!ValidateSettings(ref str))
        throw new Exception(str);
      // Seconds become milliseconds, so the default of 100 becomes 100000.
      pop3.Timeout = ServerTimeout * 1000;
      // A proxy is set up only when a proxy host is given. Credentials are attached only when a
      // proxy user is set; otherwise they stay null.
      if (!string.IsNullOrEmpty(ProxyHost))
      {
        NetworkCredential networkCredential = (NetworkCredential) null;
        if (!string.IsNullOrEmpty(ProxyUser))
          networkCredential = new NetworkCredential(ProxyUser, ProxyPassword);
        pop3.Proxy = new Proxy()
        {
          ProxyType = ProxyType.HttpConnect,
          AuthenticationMethod = ProxyAuthentication.Basic,
          Host = ProxyHost,
          Port = ProxyPort,
          Credentials = (ICredentials) networkCredential
        };
      }
      // Kept false so that the library's certificate validation applies to the server certificate.
      pop3.Settings.SslAcceptAllCertificates = false;
      SslMode ssl_mode = SslMode.None;
      // The SSL and TLS variants map to the same settings. Explicit upgrades an already open
      // connection, Implicit starts encrypted, and both allow TLS 1.0 through 1.3. Unsecure keeps
      // SslMode.None and leaves the allowed versions untouched.
      switch (ConnectionType)
      {
        case Pop3ConnectionManager.ConnectionTypes.Unsecure:
          break;
        case Pop3ConnectionManager.ConnectionTypes.ExplicitSSL:
          pop3.Settings.SslAllowedVersions = TlsVersion.TLS13 | TlsVersion.TLS12 | TlsVersion.TLS11 | TlsVersion.TLS10;
          ssl_mode = SslMode.Explicit;
          break;
        case Pop3ConnectionManager.ConnectionTypes.ImplicitSSL:
          pop3.Settings.SslAllowedVersions = TlsVersion.TLS13 | TlsVersion.TLS12 | TlsVersion.TLS11 | TlsVersion.TLS10;
          ssl_mode = SslMode.Implicit;
          break;
        case Pop3ConnectionManager.ConnectionTypes.ExplicitTLS:
          pop3.Settings.SslAllowedVersions = TlsVersion.TLS13 | TlsVersion.TLS12 | TlsVersion.TLS11 | TlsVersion.TLS10;
          ssl_mode = SslMode.Explicit;
          break;
        case Pop3ConnectionManager.ConnectionTypes.ImplicitTLS:
          pop3.Settings.SslAllowedVersions = TlsVersion.TLS13 | TlsVersion.TLS12 | TlsVersion.TLS11 | TlsVersion.TLS10;
          ssl_mode = SslMode.Implicit;
          break;
        default:
          // Reached by any integer outside the known values, for example one set through the
          // IPop3Connection.ConnectionType cast.
          throw new Exception(af.S.A.bme(-516255791));
      }
      Pop3Authentication authentication = Pop3Authentication.Auto;
      // One-to-one mapping onto the library's methods. Auto is passed through unchanged.
      switch (AuthenticationType)
      {
        case Pop3ConnectionManager.AuthenticationTypes.Auto:
          break;
        case Pop3ConnectionManager.AuthenticationTypes.Plain:
          authentication = Pop3Authentication.Plain;
          break;
        case Pop3ConnectionManager.AuthenticationTypes.DigestMD5:
          authentication = Pop3Authentication.DigestMd5;
          break;
        case Pop3ConnectionManager.AuthenticationTypes.CramMD5:
          authentication = Pop3Authentication.CramMd5;
          break;
        case Pop3ConnectionManager.AuthenticationTypes.Login:
          authentication = Pop3Authentication.Login;
          break;
        case Pop3ConnectionManager.AuthenticationTypes.ClearText:
          authentication = Pop3Authentication.ClearText;
          break;
        case Pop3ConnectionManager.AuthenticationTypes.APop:
          authentication = Pop3Authentication.APop;
          break;
        case Pop3ConnectionManager.AuthenticationTypes.Ntlm:
          authentication = Pop3Authentication.Ntlm;
          break;
        case Pop3ConnectionManager.AuthenticationTypes.GssApi:
          authentication = Pop3Authentication.Gssapi;
          break;
        default:
          throw new Exception(af.S.A.bme(-516247085));
      }
      try
      {
        // The log writer is created inside the try, so the catch can dispose it if the connect or
        // login fails.
        if (!string.IsNullOrEmpty(LogFile))
          pop3.LogWriter = (ILogWriter) new FileLogWriter(LogFile, LogLevel.Debug);
        pop3.Connect(ServerHost, ServerPort, ssl_mode);
        // Without a user name, the Login overload that takes only the authentication method is
        // used, and the password is ignored.
        if (string.IsNullOrEmpty(ServerUser))
          pop3.Login(authentication);
        else
          pop3.Login(ServerUser, ServerPassword, authentication);
      }
      catch
      {
        // On any failure, the half-built client and its log writer are disposed before the
        // rethrow. Connect then leaves connection null, so a later call starts over.
        pop3.Dispose();
        if (pop3.LogWriter != null)
        {
          ((IDisposable) pop3.LogWriter).Dispose();
          pop3.LogWriter = (ILogWriter) null;
        }
        throw;
      }
      return pop3;
    }

    /// <summary>
    /// Per-message view tied to one Pop3 client. ID, Size and SequenceNumber are set from the
    /// listing. Other data comes in two cached levels: header information from GetPop3MessageInfo
    /// and the full message from GetMailMessage.
    /// </summary>
    private sealed class MailInfo : IMailInfo
    {
      private Pop3 connection;
      private Pop3MessageInfo messageInfo;
      private IDictionary headers;
      private MailMessage message;
      /// <summary>
      /// -1 marks a sequence number or size that was never set.
      /// </summary>
      private int sequenceNumber = -1;
      private string id = string.Empty;
      private long size = -1L;

      public MailInfo(Pop3 connection)
      {
        this.connection = connection;
      }

      public string ID
      {
        get
        {
          return id;
        }
        set
        {
          id = value;
        }
      }

      /// <summary>
      /// Always the same value as SentDate.
      /// </summary>
      public DateTime Date
      {
        get
        {
          return SentDate;
        }
      }

      public DateTime SentDate
      {
        get
        {
          // Triggers the header fetch on first access and converts the date to local time.
          return GetPop3MessageInfo().Date.LocalTime;
        }
      }

      public DateTime ReceivedDate
      {
        get
        {
          Pop3MessageInfo pop3MessageInfo = GetPop3MessageInfo();
          // A missing received date yields DateTime.MinValue instead of throwing.
          if (pop3MessageInfo.ReceivedDate == null)
            return DateTime.MinValue;
          return pop3MessageInfo.ReceivedDate.LocalTime;
        }
      }

      public long Size
      {
        get
        {
          return size;
        }
        set
        {
          size = value;
        }
      }

      public string From
      {
        get
        {
          // The address collections are returned as their string form. To, CC and ReplyTo below
          // follow the same pattern.
          return GetPop3MessageInfo().From.ToString();
        }
      }

      public string To
      {
        get
        {
          return GetPop3MessageInfo().To.ToString();
        }
      }

      public string CC
      {
        get
        {
          return GetPop3MessageInfo().CC.ToString();
        }
      }

      public string ReplyTo
      {
        get
        {
          return GetPop3MessageInfo().ReplyTo.ToString();
        }
      }

      public string Subject
      {
        get
        {
          return GetPop3MessageInfo().Subject;
        }
      }

      /// <summary>
      /// The first body access downloads the whole message, even when the headers were already
      /// fetched.
      /// </summary>
      public string BodyText
      {
        get
        {
          return GetMailMessage().BodyText;
        }
      }

      public string BodyHtml
      {
        get
        {
          return GetMailMessage().BodyHtml;
        }
      }

      public bool HasAttachments
      {
        get
        {
          MailMessage mailMessage = GetMailMessage();
          // Counts both attachments and embedded resources. A message whose only extra part is an
          // inline image still reports true.
          if (mailMessage.Attachments.Count <= 0)
            return mailMessage.Resources.Count > 0;
          return true;
        }
      }

      public IDictionary Headers
      {
        get
        {
          // Built once from the cached header info. Hashtable keys are case-sensitive, and
          // repeated names overwrite earlier ones: with two Received headers, only the last raw
          // value remains.
          if (headers == null)
          {
            Pop3MessageInfo pop3MessageInfo = GetPop3MessageInfo();
            Hashtable hashtable = new Hashtable();
            foreach (MimeHeader header in pop3MessageInfo.Headers)
              hashtable[(object) header.Name] = (object) header.Raw;
            headers = (IDictionary) hashtable;
          }
          return headers;
        }
      }

      public string[] Attachments
      {
        get
        {
          // Needs the full message; the name list is converted to a string array.
          return (string[]) MailUtils.GetAttachmentsName(GetMailMessage()).ToArray(typeof (string));
        }
      }

      public void GetAttachments(string path, bool createDirectory)
      {
        // Downloads the full message if it is not cached, then saves its attachments under path.
        MailUtils.GetAttachments(GetMailMessage(), path, createDirectory);
      }

      public int SequenceNumber
      {
        get
        {
          return sequenceNumber;
        }
        set
        {
          sequenceNumber = value;
        }
      }

      /// <summary>
      /// Locks the client that is shared with the outer class and with every other MailInfo. The
      /// null check sits inside the lock, so concurrent first accesses fetch only once. The fetch
      /// requests sequence number, unique id, length and full headers.
      /// </summary>
      private Pop3MessageInfo GetPop3MessageInfo()
      {
        lock (connection)
        {
          if (messageInfo == null)
            messageInfo = connection.GetMessageInfo(SequenceNumber, Pop3ListFields.SequenceNumber | Pop3ListFields.UniqueId | Pop3ListFields.Length | Pop3ListFields.FullHeaders);
        }
        return messageInfo;
      }

      /// <summary>
      /// Cached separately from the header info, so each is downloaded at most once per MailInfo,
      /// under the same lock.
      /// </summary>
      private MailMessage GetMailMessage()
      {
        lock (connection)
        {
          if (message == null)
            message = connection.GetMailMessage(SequenceNumber);
        }
        return message;
      }
    }

    /// <summary>
    /// Defaults that also act as "not given" sentinels in ApplyConnectionString: 100 seconds for
    /// the timeout, and 0 for the proxy port.
    /// </summary>
    private static class Consts
    {
      public const int DefaultServerTimeout = 100;
      public const int DefaultProxyPort = 0;
    }
  }
}
