namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;

/// <summary>
/// SforceConnectionManager manager.
/// </summary>
[ComVisible(true)]
[Guid("6C6C29FE-C5E2-4165-BAA1-19F3487FD360")]
public interface ISforceConnection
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
    /// Server timeout.
    /// </summary>
    int ServerTimeout { get; set; }
    /// <summary>
    /// Endpoint URL used to sign in.
    /// </summary>
    string ServerUrl { get; set; }
    /// <summary>
    /// Remain connected during all calls to the connection, including any AcquireConnection() calls.
    /// </summary>
    bool RetainSameConnection { get; set; }
    /// <summary>
    /// Organization and portal identifiers sent along with the login.
    /// </summary>
    string OrganizationId { get; set; }
    /// <summary>
    /// Portal identifier sent with the login.
    /// </summary>
    string PortalId { get; set; }
    /// <summary>
    /// Whether saving records that match duplicate rules is allowed.
    /// </summary>
    bool AllowDuplicatesSave { get; set; }
    /// <summary>
    /// Whether values too long for a field may be cut to fit instead of failing.
    /// </summary>
    bool AllowFieldTruncation { get; set; }
    /// <summary>
    /// Whether a batch of writes succeeds or fails as a whole.
    /// </summary>
    bool CommitAllOrNone { get; set; }
    /// <summary>
    /// Assignment rule to apply when saving.
    /// </summary>
    string AssignmentRule { get; set; }
    /// <summary>
    /// Proxy host used to reach the server.
    /// </summary>
    string ProxyHost { get; set; }
    /// <summary>
    /// Proxy port number.
    /// </summary>
    int ProxyPort { get; set; }
    /// <summary>
    /// Credentials for the proxy.
    /// </summary>
    string ProxyUser { get; set; }
    /// <summary>
    /// Password for the proxy user.
    /// </summary>
    string ProxyPassword { get; set; }
    /// <summary>
    /// Number of retries.
    /// </summary>
    int Retry { get; set; }
    /// <summary>
    /// Pause between retries.
    /// </summary>
    int RetryPause { get; set; }
    /// <summary>
    /// Error text that decides whether a failure is retried.
    /// </summary>
    string RetryError { get; set; }
    // Upload file size at which multipart upload will be used, in bytes.
    int MultipartUploadSize { get; set; }
    #endregion
}
