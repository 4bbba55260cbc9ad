/*
 * COM-visible connection contract in the QuickBooks namespace. Connect returns an untyped handle,
 * the list calls take an unsigned operation code, and GetObject returns an IObject descriptor by
 * name. The properties hold deployment type, host, login, key, qbXML version, timeout and proxy
 * settings.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelreRio.Intuit.QuickBooks
{
  [ComVisible( true )]
  [Guid( "4007BF90-CA5A-46B4-A728-94F57AE03B2B" )]
  public interface IConnection
  {
    object Connect();
    void Close();
    bool IsConnected();
    object GetService();
    string[] GetObjectList( uint operation );
    string[] GetCompositeObjectList( string root, uint operation );
    IObject GetObject( string name );

		int DeploymentType { get; set; }
    string ServerHost { get; set; }
    string ServerLogin { get; set; }
    string ServerKey { get; set; }
    /// <summary>
    /// ApplicationID is hidden from IntelliSense and marked obsolete, so compiled uses raise a
    /// warning.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    [Obsolete( "Deprecated. No longer used." )]
    string ApplicationID { get; set; }
    int ServerTimeout { get; set; }
    bool RetainSameConnection { get; set; }
    bool Compression { get; set; }
    bool ConnectionSharing { get; set; }
    string QBXMLVersion { get; set; }
    string ProxyHost { get; set; }
    int ProxyPort { get; set; }
    string ProxyUser { get; set; }
    string ProxyPassword { get; set; }
  }
}
