/*
 * COM-visible, read-only view of one message's dates, size, addresses, bodies, headers and
 * attachment names. GetAttachments writes the attachments into a folder.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
  [ComVisible(true), Guid("28AF2531-AE0D-41aa-A120-D00D72687936")]
  public interface IMailInfo
  {
    string ID { get; }

    /// <summary>
    /// Obsolete without the error flag, so callers still compile but get a warning.
    /// </summary>
    [Obsolete("Deprecated. Use SentDate instead.")]
    DateTime Date { get; }

    DateTime SentDate { get; }

    DateTime ReceivedDate { get; }

    long Size { get; }

    string From { get; }

    string To { get; }

    string CC { get; }

    string ReplyTo { get; }

    string Subject { get; }

    string BodyText { get; }

    string BodyHtml { get; }

    bool HasAttachments { get; }

    IDictionary Headers { get; }

    string[] Attachments { get; }

    void GetAttachments(string folder, bool overwrite);
  }
}
