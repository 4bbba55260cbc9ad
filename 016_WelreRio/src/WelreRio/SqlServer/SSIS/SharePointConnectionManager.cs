/*
 * Provides a SharePoint connection manager for SSIS that keeps all its settings in one Connection
 * object; its properties read and write that object. SaveToXML writes a single root element
 * holding the connection string as an attribute and three secrets through Utils.SavePassword, and
 * LoadFromXML reads the same names back. AcquireConnection runs a license check, then hands out
 * either the shared object or a fresh copy, depending on RetainSameConnection. ReleaseConnection
 * disposes copies but never the shared object.
 */
using WelreRio.SharePoint;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
  [DtsConnection(ConnectionType = "SHAREPOINT", ConnectionContact = "WELRERIO LLC", LocalizationType = typeof (SharePointConnectionManager), UITypeName = "WelreRio.SqlServer.SSIS.SharePointConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea", IconResource = "Connections.SharePoint.ico")]
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class SharePointConnectionManager : ConnectionManagerBase, IDTSComponentPersist
  {
    /// <summary>
    /// Holds every setting and is the object returned by AcquireConnection when
    /// RetainSameConnection is set.
    /// </summary>
    private Connection _conn = new Connection();

    public SharePointConnectionManager()
    {
    }

    public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
    {
      // The expected name is the same one SaveToXML writes, so only that output round-trips.
      if (rootElement.Name != assA.z8r(1616505711, 19))
        throw new Exception(Res.Connections.SharePointInvalidDataNode);
      // Secrets aren't in this attribute; they are loaded separately below with the same names
      // SaveToXML uses.
      this.ConnectionString = rootElement.GetAttribute(assA.z8r(1616505671, 16), string.Empty);
      this._conn.ServerPassword = Utils.LoadPassword(rootElement, assA.z8r(1616463115, 6));
      this._conn.Token = Utils.LoadPassword(rootElement, assA.z8r(1616510765, 4));
      this._conn.ProxyPassword = Utils.LoadPassword(rootElement, assA.z8r(1616464091, 13));
    }

    public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
    {
      // Appended directly as the document element, so the document passed in must not already have
      // one; a second root makes XmlDocument throw.
      XmlElement element = doc.CreateElement(string.Empty, assA.z8r(1616505711, 19), string.Empty);
      doc.AppendChild((XmlNode) element);
      XmlAttribute attribute = doc.CreateAttribute(assA.z8r(1616505671, 16));
      attribute.Value = this.ConnectionString;
      element.Attributes.Append(attribute);
      Utils.SavePassword(element, assA.z8r(1616463115, 6), this._conn.ServerPassword);
      Utils.SavePassword(element, assA.z8r(1616510765, 4), this._conn.Token);
      Utils.SavePassword(element, assA.z8r(1616464091, 13), this._conn.ProxyPassword);
    }

    public override object AcquireConnection(object txn)
    {
      // Runs on every acquire, before any connection is returned.
      License.Check(Res.Connections.SharePointDisplayName, (Action) null);
      Connection connection = this._conn;
      // When not retaining, each caller gets a fresh Connection built from the stored settings, so
      // ReleaseConnection can dispose it. The token is copied onto it as well.
      if (!this.RetainSameConnection)
      {
        connection = new Connection();
        string connectionString = this._conn.ConnectionString;
        // The copy takes the field m_connectionString directly, not the ConnectionString getter,
        // then copies the three secrets one by one.
        connection.ConnectionString = this._conn.m_connectionString;
        connection.ServerPassword = this._conn.ServerPassword;
        connection.ProxyPassword = this._conn.ProxyPassword;
        connection.Token = this._conn.Token;
      }
      return (object) connection;
    }

    /// <summary>
    /// Disposes whatever is released, except the shared instance, which later acquires return
    /// again when RetainSameConnection is set.
    /// </summary>
    public override void ReleaseConnection(object connection)
    {
      if (!(connection is IDisposable disposable) || connection == this._conn)
        return;
      disposable.Dispose();
    }

    [Browsable(false)]
    public static string ConnectionDescription => Res.Connections.SharePointConnectionDescription;

    [Browsable(false)]
    public static string ConnectionDisplayName => Res.Connections.SharePointDisplayName;

    /// <summary>
    /// Parsing and formatting of the string happen inside Connection; the manager only forwards it.
    /// </summary>
    public override string ConnectionString
    {
      get => this._conn.ConnectionString;
      set => this._conn.ConnectionString = value;
    }

    public SharePointConnectionManager.DeploymentTypes DeploymentType
    {
      get => this._conn.DeploymentType;
      set => this._conn.DeploymentType = value;
    }

    public string ServerHost
    {
      get => this._conn.ServerHost;
      set => this._conn.ServerHost = value;
    }

    public string ServerUser
    {
      get => this._conn.ServerUser;
      set => this._conn.ServerUser = value;
    }

    /// <summary>
    /// Write-only, so the secret can't be read back through the manager; it persists only through
    /// SaveToXML.
    /// </summary>
    [PasswordPropertyText(true)]
    public string ServerPassword
    {
      set => this._conn.ServerPassword = value;
    }

    public int ServerTimeout
    {
      get => this._conn.ServerTimeout;
      set => this._conn.ServerTimeout = value;
    }

    /// <summary>
    /// Read by AcquireConnection to choose between the shared object and a new copy.
    /// </summary>
    public bool RetainSameConnection
    {
      get => this._conn.RetainSameConnection;
      set => this._conn.RetainSameConnection = value;
    }

    public bool Compression
    {
      get => this._conn.Compression;
      set => this._conn.Compression = value;
    }

    public bool ConnectionSharing
    {
      get => this._conn.ConnectionSharing;
      set => this._conn.ConnectionSharing = value;
    }

    [PasswordPropertyText(true)]
    public string Token
    {
      // Null becomes empty, and Regex.Unescape turns escapes into characters, so "a\tb" typed with
      // a backslash becomes a tab; an invalid escape makes it throw ArgumentException. Because the
      // second Replace targets the first one's output, both strings end up as Environment.NewLine.
      // Trim then strips the surrounding whitespace.
      set => this._conn.Token = Regex.Unescape(value ?? string.Empty).Replace(assA.z8r(1616471299, 4), assA.z8r(1616474461, 4)).Replace(assA.z8r(1616474461, 4), Environment.NewLine).Trim();
    }

    public string ProxyHost
    {
      get => this._conn.ProxyHost;
      set => this._conn.ProxyHost = value;
    }

    public int ProxyPort
    {
      get => this._conn.ProxyPort;
      set => this._conn.ProxyPort = value;
    }

    public string ProxyUser
    {
      get => this._conn.ProxyUser;
      set => this._conn.ProxyUser = value;
    }

    [PasswordPropertyText(true)]
    public string ProxyPassword
    {
      // Write-only like ServerPassword; it is saved and loaded as a separate secret.
      set => this._conn.ProxyPassword = value;
    }

    public string ProxyBypassList
    {
      get => this._conn.ProxyBypassList;
      set => this._conn.ProxyBypassList = value;
    }

    public bool ProxyBypassLocal
    {
      get => this._conn.ProxyBypassLocal;
      set => this._conn.ProxyBypassLocal = value;
    }

    /// <summary>
    /// Stored on the connection through the DeploymentType property.
    /// </summary>
    public enum DeploymentTypes
    {
      Premise,
      Online,
    }
  }
}
