namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;

/// <summary>
/// IMAP client.
/// </summary>
[ComVisible(true)]
[Guid("D9434D08-86D0-474F-9A95-C2838B65C58A")]
public interface IImapConnection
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
    /// Delete mail.
    /// </summary>
    /// <param name="mi">The mail object to delete.</param>
    void DeleteMail(IMailInfo mi);
    /// <summary>
    /// Copy mail to destination folder.
    /// </summary>
    /// <param name="mi">The mail object to copy.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    void CopyMail(IMailInfo mi, string destinationFolder);
    /// <summary>
    /// Move mail to destination folder.
    /// </summary>
    /// <param name="mi">The mail to move.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    void MoveMail(IMailInfo mi, string destinationFolder);
    /// <summary>
    /// Create a folder.
    /// </summary>
    /// <param name="folder">Folder to create.</param>
    void CreateFolder(string folder);
    /// <summary>
    /// Delete a folder.
    /// </summary>
    /// <param name="folder">Folder to delete.</param>
    void DeleteFolder(string folder);
    /// <summary>
    /// Get folders for a parent folder, use "" to get top-level folders.
    /// </summary>
    /// <param name="parent">Parent folder or "" for top-level folders</param>
    string[] GetFolders(string parent);
    /// <summary>
    /// Get mail object from ID.
    /// </summary>
    /// <param name="id">The mail id.</param>
    IMailInfo GetMailInfo(string id);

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
    /// The email address of the mailbox to connect to.
    /// </summary>
    string Mailbox { get; set; }
    /// <summary>
    /// Server timeout (seconds).
    /// </summary>
    int ServerTimeout { get; set; }
    /// <summary>
    /// Auth type.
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
    /// Proxy host used to reach the IMAP server.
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
