/*
 * Exposes an LDAP connection as an SSIS connection manager, with all settings stored in one
 * WelreRio.Ldap.Connection held in m_connection. SaveToXML and LoadFromXML persist the connection
 * string as an attribute and the server password separately through Utils. AcquireConnection
 * checks the license and then looks at RetainSameConnection: it either returns the shared instance
 * or builds a fresh one from the connection string and password. ReleaseConnection disposes
 * whatever it is given when that object is disposable.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System;
  using System.ComponentModel;
  using System.Xml;

  using WelreRio.Ldap;

  using Microsoft.SqlServer.Dts.Runtime;


  [EditorBrowsable(EditorBrowsableState.Never)]
  [DtsConnection(ConnectionType = "LDAP", LocalizationType = typeof(LdapConnectionManager), ConnectionContact = "WELRERIO LLC", IconResource = "Connections.Ldap.ico", UITypeName = "WelreRio.SqlServer.SSIS.LdapConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
  public class LdapConnectionManager : ConnectionManagerBase, IDTSComponentPersist
  {
    /// <summary>
    /// Numbers are assigned explicitly, so reordering the members does not change the stored value
    /// each name maps to.
    /// </summary>
    public enum AuthenticationTypes
    {
      Anonymous = 0,
      Basic = 1,
      Negotiate = 2,
      Ntlm = 3,
      Digest = 4,
      Sicily = 5,
      Dpa = 6,
      Msn = 7,
      External = 8,
      Kerberos = 9,
    }

    #region Member Vars
    /// <summary>
    /// Backing object for every property and for ConnectionString; AcquireConnection either returns
    /// it or copies from it.
    /// </summary>
    WelreRio.Ldap.Connection m_connection = new WelreRio.Ldap.Connection();
    #endregion

    #region Constructor
    public LdapConnectionManager()
    {
    }
    #endregion

    #region IDTSComponentPersist Members

    /// <summary>
    /// Rejects any root whose name differs from the one SaveToXML writes. A missing
    /// connection-string attribute yields an empty string, and the password is applied afterward,
    /// matching the save order.
    /// </summary>
    public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
    {
      if (rootElement.Name != Json.Connections._)
        throw new Exception(Res.Connections.LdapInvalidDataNode);

      this.ConnectionString = rootElement.GetAttribute(Json.ConnectionString, string.Empty);
      m_connection.ServerPassword = Utils.LoadPassword(rootElement, Json.ServerPassword);
    }

    /// <summary>
    /// AppendChild makes root the document element, so doc must be empty; a second root makes
    /// XmlDocument throw.
    /// </summary>
    public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
    {
      XmlElement root = doc.CreateElement(string.Empty, Json.Connections._, string.Empty);
      doc.AppendChild(root);

      XmlAttribute attribNode = doc.CreateAttribute(Json.ConnectionString);
      attribNode.Value = this.ConnectionString;
      root.Attributes.Append(attribNode);

      Utils.SavePassword(root, Json.ServerPassword, m_connection.ServerPassword);
    }

    #endregion

    #region Overrides
    public override object AcquireConnection(object txn)
    {
      License.Check(Res.Connections.LdapDisplayName, null);

      WelreRio.Ldap.Connection conn = m_connection;

      // When RetainSameConnection is false, each call builds a new object and assigns only
      // ConnectionString and ServerPassword to it. When it is true, every caller receives
      // m_connection itself.
      if (!RetainSameConnection)
      {
        conn = new WelreRio.Ldap.Connection();
        conn.ConnectionString = m_connection.ConnectionString;
        conn.ServerPassword = m_connection.ServerPassword;
      }

      return conn;
    }

    /// <summary>
    /// The null-conditional call disposes the object only when it implements IDisposable; null and
    /// other objects are ignored.
    /// </summary>
    public override void ReleaseConnection(object connection)
    {
      (connection as IDisposable)?.Dispose();
    }
    #endregion

    #region Properties
    [Browsable(false)]
    public static string ConnectionDescription
    {
      get
      {
        return Res.Connections.LdapConnectionDescription;
      }
    }

    [Browsable(false)]
    public static string ConnectionDisplayName
    {
      get
      {
        return Res.Connections.LdapDisplayName;
      }
    }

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

    public string ServerHost
    {
      get
      {
        return m_connection.ServerHost;
      }
      set
      {
        m_connection.ServerHost = value;
      }
    }

    public int ServerPort
    {
      get
      {
        return m_connection.ServerPort;
      }
      set
      {
        m_connection.ServerPort = value;
      }
    }

    public string ServerUser
    {
      get
      {
        return m_connection.ServerUser;
      }
      set
      {
        m_connection.ServerUser = value;
      }
    }

    /// <summary>
    /// Write-only, so the masked value can be set from the designer but is read back only from
    /// m_connection during save and acquire.
    /// </summary>
    [PasswordPropertyText(true)]
    public string ServerPassword
    {
      set
      {
        m_connection.ServerPassword = value;
      }
    }

    public int ServerTimeout
    {
      get
      {
        return m_connection.ServerTimeout;
      }
      set
      {
        m_connection.ServerTimeout = value;
      }
    }

    public AuthenticationTypes AuthenticationType
    {
      get
      {
        return m_connection.AuthenticationType;
      }
      set
      {
        m_connection.AuthenticationType = value;
      }
    }

    /// <summary>
    /// Decides in AcquireConnection whether callers share m_connection or each get a newly built
    /// Connection.
    /// </summary>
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

    #region SSL
    public int ProtocolVersion
    {
      get
      {
        return m_connection.ProtocolVersion;
      }
      set
      {
        m_connection.ProtocolVersion = value;
      }
    }

    public bool UseSSL
    {
      get
      {
        return m_connection.UseSSL;
      }
      set
      {
        m_connection.UseSSL = value;
      }
    }

    public bool KerberosSealing
    {
      get
      {
        return m_connection.KerberosSealing;
      }
      set
      {
        m_connection.KerberosSealing = value;
      }
    }

    public bool KerberosSigning
    {
      get
      {
        return m_connection.KerberosSigning;
      }
      set
      {
        m_connection.KerberosSigning = value;
      }
    }
    #endregion
    #endregion
  }
}
