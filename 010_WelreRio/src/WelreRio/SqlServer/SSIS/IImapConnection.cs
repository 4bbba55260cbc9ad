/*
 * COM-visible contract for an IMAP connection. Settable server, credential, mailbox, proxy and
 * logging properties sit beside Connect, Close and IsConnected. Folder and message operations take
 * IMailInfo values, such as those GetMailInfo returns.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// The fixed Guid is this interface's COM identity, so changing it or reordering members breaks
  /// existing COM clients.
  /// </summary>
  [ComVisible(true), Guid("753780D6-B602-4e87-A75B-AEC99DA0FB70")]
  public interface IImapConnection
  {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Microsoft.Interoperability", "CA1409:ComVisibleTypesShouldBeCreatable")]
    object Connect();

    void Close();

    bool IsConnected();

    void DeleteMail(IMailInfo mi);

    void CopyMail(IMailInfo mi, string destinationFolder);

    void CreateFolder(string folder);

    void DeleteFolder(string folder);

    string[] GetFolders(string parent);

    IMailInfo GetMailInfo(string id);

    #region Properties

    int ConnectionType { get; set; }

    string ServerHost { get; set; }

    int ServerPort { get; set; }

    string ServerUser { get; set; }

    string ServerPassword { get; set; }

    string Mailbox { get; set; }

    int ServerTimeout { get; set; }

    int AuthenticationType { get; set; }

    string LogFile { get; set; }

    bool RetainSameConnection { get; set; }

    string ProxyHost { get; set; }

    int ProxyPort { get; set; }

    string ProxyUser { get; set; }

    string ProxyPassword { get; set; }

    #endregion Properties
  }
}
