/*
 * COM-visible connection contract for MongoDB. Connect returns an untyped handle, and
 * GetCollectionNames lists collection names. The properties hold host, database, authentication,
 * timeout, SSL, client certificate and revocation settings, plus a free-form Options string.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.MongoDb
{
  [ComVisible( true )]
  [Guid( "5F41456B-8006-4FD4-ABA7-6A8181A5A412" )]
  public interface IConnection
  {
    object Connect();
    void Close();
    bool IsConnected();
    string[] GetCollectionNames();

    string Host { get; set; }
    string Database { get; set; }
    int AuthenticationType { get; set; }
    string Username { get; set; }
    string Password { get; set; }
    string AuthenticationDatabase { get; set; }
    int ServerTimeout { get; set; }
    bool UseSSL { get; set; }
    bool AllowInvalidHostnames { get; set; }
    string ClientCertificatePath { get; set; }
    string ClientCertificatePassword { get; set; }
    bool CheckClientCertificateRevocation { get; set; }
    string Options { get; set; }
  }
}
