namespace WelreRio.SqlServer.SSIS;

using System.Net;
using System.Runtime.InteropServices;

/// <summary>
/// OFTP client.
/// </summary>
[ComVisible(true)]
[Guid("C3A4B6AE-1123-4AE4-9C22-BBCDF61849C7")]
public interface IOftpConnection
{
    /// <summary>
    /// Open connection.
    /// </summary>
    /// <returns>The connection object.</returns>
    object Connect();
    /// <summary>
    /// Close connection.
    /// </summary>
    void Close();

    /// <summary>
    /// Receive a single file.
    /// </summary>
    object ReceiveSingleFile();

    /// <summary>
    /// Initiate session.
    /// </summary>
    void InitiateSession();

    /// <summary>
    /// Upload a file
    /// </summary>
    void Upload();

    /// <summary>
    /// Download a file
    /// </summary>
    void Download();

    #region Properties
    /// <summary>
    /// Server host Ip address.
    /// </summary>
    IPAddress ServerHost { get; set; }
    /// <summary>
    /// Server port.
    /// </summary>
    int ServerPort { get; set; }
    /// <summary>
    /// Timeout.
    /// </summary>
    int ServerTimeout { get; set; }
    /// <summary>
    /// Remain connected during all calls to the connection, including any AcquireConnection() calls.
    /// </summary>
    bool RetainSameConnection { get; set; }
    /// <summary>
    /// TLS certificate Path
    /// </summary>
    string TLSCertPath { get; set; }
    /// <summary>
    /// TLS certificate pass.
    /// </summary>
    string TLSCertPass { get; set; }
    /// <summary>
    /// Proxy address given as an IPAddress, not as a host name.
    /// </summary>
    IPAddress ProxyHost { get; set; }
    /// <summary>
    /// Proxy port number.
    /// </summary>
    int ProxyPort { get; set; }
    /// <summary>
    /// Identification code and password for this side's session.
    /// </summary>
    string SSIDCode { get; set; }
    /// <summary>
    /// Password that goes with SSIDCode.
    /// </summary>
    string SSIDPassword { get; set; }
    /// <summary>
    /// Local certificate file and its password.
    /// </summary>
    string LocalCertPath { get; set; }
    /// <summary>
    /// Password for the local certificate.
    /// </summary>
    string LocalCertPass { get; set; }
    /// <summary>
    /// Remote partner's certificate file and its password.
    /// </summary>
    string RemoteCertPath { get; set; }
    /// <summary>
    /// Password for the remote certificate.
    /// </summary>
    string RemoteCertPass { get; set; }
    #endregion
}
