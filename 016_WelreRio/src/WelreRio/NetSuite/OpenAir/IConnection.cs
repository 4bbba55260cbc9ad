/*
 * COM-visible connection contract in the OpenAir namespace. Connect returns an untyped handle,
 * GetTypeList lists type names, and GetCustomFields returns untyped objects for an association.
 * The properties hold host, credential, API namespace and key, company, timeout and proxy
 * settings.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.NetSuite.OpenAir
{
  [ComVisible( true )]
  [Guid( "B19CD37F-B02D-4CDA-8120-F254FD20DAC4" )]
  public interface IConnection
  {
    object Connect();
    void Close();
    bool IsConnected();
    string[] GetTypeList();
    object[] GetCustomFields( string association );

    string ServerHost { get; set; }
    string ServerUser { get; set; }
    string ServerPassword { get; set; }
    string APINamespace { get; set; }
    string APIKey { get; set; }
    string Company { get; set; }
    int ServerTimeout { get; set; }
    bool RetainSameConnection { get; set; }
    bool Compression { get; set; }
    string ProxyHost { get; set; }
    int ProxyPort { get; set; }
    string ProxyUser { get; set; }
    string ProxyPassword { get; set; }
  }
}
