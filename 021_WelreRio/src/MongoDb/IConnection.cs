/*
 * COM-visible connection contract, grouped by the inline headings: host and database;
 * authentication type with user, password and authentication database; timeout; SSL with client
 * certificate settings; and an Options string. Connect, IsConnected and Close manage the session,
 * and GetCollectionNames lists collections.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.MongoDb
{
    [ComVisible(true), Guid("68B06445-04EB-4363-A9E4-43B68372F97D")]
    public interface IConnection
    {
        object Connect();
        void Close();
        bool IsConnected();
        string[] GetCollectionNames();

        // Server Parameters
        string Host { get; set; }
        string Database { get; set; }

        // Authentication Parameters
        int AuthenticationType { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        string AuthenticationDatabase { get; set; }

        // Operations Parameters
        int ServerTimeout { get; set; }

        // SSL Parameters
        bool UseSSL { get; set; }
        bool AllowInvalidHostnames { get; set; }
        string ClientCertificatePath { get; set; }
        string ClientCertificatePassword { get; set; }
        bool CheckClientCertificateRevocation { get; set; }

        // Additional Options
        string Options { get; set; }
    }
}
