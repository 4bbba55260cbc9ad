/*
 * COM-visible connection contract for directory access. Connect returns an untyped handle, and
 * GetObject describes an object by name. SearchPaged takes an untyped request and a batch size and
 * returns a non-generic IEnumerable whose items callers must cast. The properties cover server,
 * port, credential, protocol, SSL and Kerberos options.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WelreRio.Ldap
{
  [ComVisible( true )]
  [Guid( "A2FF0300-42D2-49D3-B6B8-35E4AD6D2632" )]
  public interface IConnection
  {
    object Connect();
    void Close();
    bool IsConnected();
    string[] GetObjectList();
    IObject GetObject( string name );
    IEnumerable SearchPaged( object request, int batchSize );

    string ServerHost { get; set; }
    int ServerPort { get; set; }
    string ServerUser { get; set; }
    string ServerPassword { get; set; }
    int ServerTimeout { get; set; }
    bool RetainSameConnection { get; set; }
    int AuthenticationType { get; set; }
    int ProtocolVersion { get; set; }
    bool UseSSL { get; set; }
    bool KerberosSealing { get; set; }
    bool KerberosSigning { get; set; }
  }
}
