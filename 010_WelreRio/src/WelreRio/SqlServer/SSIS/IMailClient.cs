/*
 * COM-visible, disposable mail client contract that combines retrieval, sending and folder
 * management. Messages are identified by IMailInfo objects from GetMails or GetMailInfo, which are
 * passed back into the per-message calls.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
  [ComVisible(true), Guid("46001021-2156-41b7-9464-5A5F2DADB0D7")]
  public interface IMailClient : IDisposable
  {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Microsoft.Interoperability", "CA1409:ComVisibleTypesShouldBeCreatable")]
    object Connect();

    void GetMail(IMailInfo mi, string fileName);

    /// <summary>
    /// Returns object rather than a Stream type, which leaves the concrete type to the
    /// implementation.
    /// </summary>
    object GetMailStream(IMailInfo mi);

    void DeleteMail(IMailInfo mi);

    IMailInfo[] GetMails(string search);

    void SendMail(string mail);

    void SendStream(object mail);

    void CopyMail(IMailInfo mi, string destinationFolder);

    void CreateFolder(string folder);

    void DeleteFolder(string folder);

    string[] GetFolders(string parent);

    IMailInfo GetMailInfo(string id);

    void SetMailSeen(IMailInfo mi, bool seen);
  }
}
