/*
 * COM-visible connection contract for REST resources. GetResourceList returns resource names for
 * an operation code, and GetResourceManager returns a manager for one named resource. The
 * properties hold the configuration and user configuration text, token store details, rate limit
 * and retry settings, client certificates and proxies. Two events carry request execution and log
 * messages out to subscribers.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Rest
{
  [ComVisible( true )]
  [Guid( "165C1823-ABF0-4FF7-8EA0-F8153F804274" )]
  public interface IConnection
  {
    object Connect();
    void Close();
    bool IsConnected();
    object GetService();
    string[] GetResourceList( uint operation );
    IResourceManager GetResourceManager( string name );

    string Configuration { get; set; }
    string ServerHost { get; set; }
    string Authentication { get; set; }
    string UserConfiguration { get; set; }
    string TokenStoreType { get; set; }
    string TokenStore { get; set; }
    string TokenId { get; set; }
    string TokenPassword { get; set; }
    int ServerTimeout { get; set; }
    string UserAgent { get; set; }
    bool RetainSameConnection { get; set; }
    string LogFile { get; set; }
    int RequestsPerMinute { get; set; }
    int Retry { get; set; }
    int RetryPause { get; set; }
    string RetryError { get; set; }
    bool IgnoreCertificateErrors { get; set; }
    string ProxyHost { get; set; }
    int ProxyPort { get; set; }
    string ProxyUser { get; set; }
    string ProxyPassword { get; set; }
    string ProxyBypassList { get; set; }
    bool ProxyBypassLocal { get; set; }
    CertificateStorageType ClientCertificateStorageType { get; set; }
    string ClientCertificateStorage { get; set; }
    string ClientCertificatePassword { get; set; }

    /// <summary>
    /// OnRequestExecuting passes no arguments, while OnExecutionLogEvent passes a type string and a
    /// message.
    /// </summary>
    event RequestEventHandler OnRequestExecuting;
    event ExecutionLogEventHandler OnExecutionLogEvent;
    ConfigurationSourceType SourceType { get; }
  }

  public delegate void ExecutionLogEventHandler( string type, string message );

  public delegate void RequestEventHandler();

  /// <summary>
  /// None is member zero, so an unset ConfigurationSourceType reads as None.
  /// </summary>
  public enum ConfigurationSourceType
  {
    None,
    File,
    Embedded
  }

  /// <summary>
  /// File is member zero, so default(CertificateStorageType) is File.
  /// </summary>
  public enum CertificateStorageType
  {
    File,
    CurrentUser,
    LocalMachine
  }
}
