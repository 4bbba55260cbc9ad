namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;

/// <summary>
/// SSH client.
/// </summary>
[ComVisible(true)]
[Guid("FDF9D60A-0DA0-4FB5-A029-80FCF2321EAF")]
public interface ISshClientConnection
{
    /// <summary>
    /// Open connection. Note: you canno re-open a connection as it appears to breal the COM model.
    /// </summary>
    /// <returns>The connection object.</returns>
    object Connect();
    /// <summary>
    /// Open connection. Note: you canno re-open a connection as it appears to breal the COM model.
    /// </summary>
    /// <returns>The connection object.</returns>
    object Connect(string type);
    /// <summary>
    /// Close connection.
    /// </summary>
    void Close();
    /// <summary>
    /// Check if connection is open.
    /// </summary>

    bool IsConnected();
    /// <summary>
    /// Start an SSH tunnel.
    /// </summary>
    /// <param name="local">Local address.</param>
    /// <param name="remote">Remote address.</param>
    void StartTunnel(string local,
        string remote);
    /// <summary>
    /// Stop existing SSH tunnel.
    /// </summary>
    /// <param name="local">The local address.</param>
    void StopTunnel(string local);

    #region Properties
    /// <summary>
    /// Server host Ip address.
    /// </summary>
    string ServerHost { get; set; }
    /// <summary>
    /// Server port.
    /// </summary>
    int ServerPort { get; set; }
    /// <summary>
    /// Ftp user use '\' to separate domain for domain user.
    /// </summary>
    string ServerUser { get; set; }
    /// <summary>
    /// Ftp user password.
    /// </summary>
    string ServerPassword { get; set; }
    /// <summary>
    /// Path to server key.
    /// </summary>
    string ServerKeyFile { get; set; }
    /// <summary>
    /// Passphrase for the server key file.
    /// </summary>
    string ServerPassphrase { get; set; }
    /// <summary>
    /// Timeout.
    /// </summary>
    int ServerTimeout { get; set; }
    /// <summary>
    /// Remain connected during all calls to the connection, including any AcquireConnection() calls.
    /// </summary>
    bool RetainSameConnection { get; set; }
    /// <summary>
    /// Path to log file, if any.
    /// </summary>
    string LogFile { get; set; }
    /// <summary>
    /// Transfer file as binary or ascii.
    /// </summary>
    bool TransferBinary { get; set; }
    /// <summary>
    /// Server type, SFTP or FTPS.
    /// </summary>
    int ServerType { get; set; }
    /// <summary>
    /// Server fingerprint is a security measurement to verify if the server is the right one.
    /// You can provide server fingerprint to verify if the server is one you can trust.
    /// </summary>
    string ServerFingerprint { get; set; }
    /// <summary>
    /// GZip data before transfer.
    /// </summary>
    bool Compression { get; set; }
    /// <summary>
    /// Proxy kind, as an int code.
    /// </summary>
    int ProxyType { get; set; }
    /// <summary>
    /// Proxy host used to reach the SSH server.
    /// </summary>
    string ProxyHost { get; set; }
    /// <summary>
    /// Proxy port number.
    /// </summary>
    int ProxyPort { get; set; }
    /// <summary>
    /// Credentials for the proxy, separate from ServerUser.
    /// </summary>
    string ProxyUser { get; set; }
    /// <summary>
    /// Password for the proxy user.
    /// </summary>
    string ProxyPassword { get; set; }
    #endregion
}
