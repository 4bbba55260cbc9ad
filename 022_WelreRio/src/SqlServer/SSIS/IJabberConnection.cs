namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;

/// <summary>
/// Jabber client.
/// </summary>
[ComVisible(true)]
[Guid("627FC30F-EE90-43C0-8176-860E31AD6AE0")]
public interface IJabberConnection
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
    /// Network host
    /// </summary>
    string NetworkHost { get; set; }
    /// <summary>
    /// Server port.
    /// </summary>
    int ServerPort { get; set; }
    /// <summary>
    /// Allow plain text authentication.
    /// </summary>
    bool UsePlainText { get; set; }
    /// <summary>
    /// Use SSL for the connection.
    /// </summary>
    bool UseSSL { get; set; }
    /// <summary>
    /// Connected/Polling.
    /// </summary>
    int ConnectionType { get; set; }
    /// <summary>
    /// Polling URL.
    /// </summary>
    string PollingURL { get; set; }
    /// <summary>
    /// Remain connected during all calls to the connection, including any AcquireConnection() calls.
    /// </summary>
    bool RetainSameConnection { get; set; }
    /// <summary>
    /// Proxy kind, as an int code.
    /// </summary>
    int ProxyType { get; set; }
    /// <summary>
    /// Proxy host used to reach the server.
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
