namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;

/// <summary>
/// FTPS client.
/// </summary>
[ComVisible(true)]
[Guid("D646025A-B51E-45F0-9F50-D68A6DF47380")]
public interface IFtpsClientConnection
{
    /// <summary>
    /// Open the connection
    /// </summary>
    object Connect();

    /// <summary>
    /// Close the connection
    /// </summary>
    void Close();

    /// <summary>
    /// Return true if connected
    /// </summary>
    bool IsConnected();

    /// <summary>
    /// Send a raw command over the command channel.
    /// </summary>
    /// <param name="command">The command to send.</param>
    /// <returns>Return code.</returns>
    string SendCommand(string command);

    #region Properties
    /// <summary>
    /// Implicit/Explicit.
    /// </summary>
    int ConnectionType { get; set; }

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
    /// Timeout.
    /// </summary>
    int ServerTimeout { get; set; }

    /// <summary>
    /// Remain connected during all calls to the connection, including any AcquireConnection() calls.
    /// </summary>
    bool RetainSameConnection { get; set; }

    /// <summary>
    /// 0 - plaintext, 1 - mid-encrypt (protects only logon password)
    /// </summary>
    [System.Obsolete("No longer used. Handled automatically.")]
    int ServerPasswordEncryption { get; set; }
    /// <summary>
    /// The local certificate file.
    /// </summary>
    string CertificateFile { get; set; }
    /// <summary>
    /// If the certificate is password encrypted use this one to unlock the certificate.
    /// </summary>
    string CertificatePassword { get; set; }

    /// <summary>
    /// Path to log file.
    /// </summary>
    string LogFile { get; set; }
    /// <summary>
    /// Let client choose data port.
    /// </summary>
    bool PassiveMode { get; set; }
    /// <summary>
    /// Ignore what address is returned for data connection when in passive mode.
    /// </summary>
    bool PassiveIgnoreAddress { get; set; }
    /// <summary>
    /// Transfer file as binary or ascii.
    /// </summary>
    bool TransferBinary { get; set; }
    /// <summary>
    /// Send command channel in clear text.
    /// </summary>
    bool ClearCommandChannel { get; set; }
    /// <summary>
    /// Try next protocol if one fails.
    /// </summary>
    int CipherType { get; set; }
    /// <summary>
    /// Send data channel in clear text.
    /// </summary>
    bool ClearDataChannel { get; set; }
    /// <summary>
    /// Path separator to use when traversing remote directories.
    /// Generally set to "/".
    /// </summary>
    string PathSeparator { get; set; }
    /// <summary>
    /// Proxy kind, stored as an int code; its meaning is set by the implementation.
    /// </summary>
    int ProxyType { get; set; }
    /// <summary>
    /// Proxy host for the command and data connections.
    /// </summary>
    string ProxyHost { get; set; }
    /// <summary>
    /// Proxy port number.
    /// </summary>
    int ProxyPort { get; set; }
    /// <summary>
    /// User for the proxy, separate from ServerUser.
    /// </summary>
    string ProxyUser { get; set; }
    /// <summary>
    /// Password for the proxy user.
    /// </summary>
    string ProxyPassword { get; set; }
    #endregion

}
