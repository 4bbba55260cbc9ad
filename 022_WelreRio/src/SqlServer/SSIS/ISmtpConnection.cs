namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;

/// <summary>
/// SMTP client.
/// </summary>
[ComVisible(true)]
[Guid("C1A6FE78-CFF1-40D0-953E-E230E1C0FF04")]
public interface ISmtpConnection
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
    /// Check if connection is open.
    /// </summary>

    bool IsConnected();
    /// <summary>
    /// Save mail to server. Mail is attached as a file.
    /// </summary>
    /// <param name="mail">Path to file</param>
    [Obsolete("Deprecated. Use IMailClient interface instead.")]
    void SendMail(string mail);
    /// <summary>
    /// Save mail to server.
    /// </summary>
    /// <param name="mail">Stream object to save.</param>
    [Obsolete("Deprecated. Use IMailClient interface instead.")]
    void SendStream(object mail);

    #region Properties
    /// <summary>
    /// SecureImplicit/Implicit/Explicit.
    /// </summary>
    int ConnectionType { get; set; }
    /// <summary>
    /// Server host address.
    /// </summary>
    string ServerHost { get; set; }
    /// <summary>
    /// Server port.
    /// </summary>
    int ServerPort { get; set; }
    /// <summary>
    /// Sts token store type
    /// </summary>
    string TokenStoreType { get; set; }
    /// <summary>
    /// Server user.
    /// </summary>
    string ServerUser { get; set; }
    /// <summary>
    /// The identity of the token if using certificate.
    /// </summary>
    string TokenId { get; set; }
    /// <summary>
    /// Server password.
    /// </summary>
    string ServerPassword { get; set; }
    /// <summary>
    /// Server timeout.
    /// </summary>
    int ServerTimeout { get; set; }
    /// <summary>
    /// Auth mode.
    /// </summary>
    int AuthenticationType { get; set; }
    /// <summary>
    /// Path to log file.
    /// </summary>
    string LogFile { get; set; }
    /// <summary>
    /// Remain connected during all calls to the connection, including any AcquireConnection() calls.
    /// </summary>
    bool RetainSameConnection { get; set; }
    /// <summary>
    /// Avoids the back-and-forth of network communication with the server by issuing multiple commands at one time.
    /// </summary>
    bool Pipelining { get; set; }
    /// <summary>
    /// Break large mail into chunks before sending.
    /// </summary>
    bool Chunking { get; set; }
    /// <summary>
    /// Proxy host used to reach the SMTP server.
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
