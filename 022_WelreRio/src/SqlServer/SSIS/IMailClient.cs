namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// Mail client.
/// </summary>
[ComVisible(true)]
[Guid("47F2ACA5-6321-4573-8BC1-CB4993CC667D")]
public interface IMailClient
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
    /// Get mail from server and save it to file.
    /// </summary>
    /// <param name="mi">Object that represents the mail to receive.</param>
    /// <param name="fileName">Path to save file.</param>

    void GetMail(IMailInfo mi,
        string fileName);
    /// <summary>
    /// Get mail from server.
    /// </summary>
    /// <param name="mi">Object that represents the mail to receive.</param>
    object GetMailStream(IMailInfo mi);
    /// <summary>
    /// Delete mail.
    /// </summary>
    /// <param name="mi">The mail object to delete.</param>
    void DeleteMail(IMailInfo mi);

    /// <summary>
    /// Get mails according to search parameter.
    /// </summary>
    /// <param name="search">Search parameter.</param>
    IMailInfo[] GetMails(string search);
    /// <summary>
    /// Sahe mail to server.
    /// </summary>
    /// <param name="mail">Mail to save.</param>
    void SendMail(string mail);
    /// <summary>
    /// Save mail to the remote server.
    /// </summary>
    /// <param name="mail">Mail to save.</param>
    void SendStream(object mail);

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
    /// <summary>
    /// Mark mail seen.
    /// </summary>
    /// <param name="mi">Mail object.</param>
    /// <param name="seen">True if mail is seen.</param>
    void SetMailSeen(IMailInfo mi, bool seen);
}
