namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;

/// <summary>
/// POP3 client.
/// </summary>
[ComVisible(true)]
[Guid("2A2F2EEC-6B5B-40BC-987D-3F59BEB6EE48")]
public interface IPop3Connection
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

    #region Properties
    /// <summary>
    /// Implicit/Explicit.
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
    /// Server user.
    /// </summary>
    string ServerUser { get; set; }
    /// <summary>
    /// Server password.
    /// </summary>
    string ServerPassword { get; set; }
    /// <summary>
    /// Server timeout (seconds).
    /// </summary>
    int ServerTimeout { get; set; }
    /// <summary>
    /// 0: User/Pass, 1: AUTH-LOGIN.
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
    /// Proxy host used to reach the POP3 server.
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
