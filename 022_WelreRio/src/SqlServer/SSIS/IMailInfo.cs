namespace WelreRio.SqlServer.SSIS;

using System.Collections;
using System.Runtime.InteropServices;

/// <summary>
/// Information about an email.
/// </summary>
[ComVisible(true)]
[Guid("E37DCBA9-8D5C-4518-964F-F2F6BBC71C0E")]
public interface IMailInfo
{
    /// <summary>
    /// The IMAP or ESMTP identifier of the message. Not all protocols will suppply a unique identifier, so a value of "" may be returned.
    /// </summary>
    string ID { get; }
    /// <summary>
    /// Message date.
    /// </summary>
    [Obsolete("Deprecated. Use SentDate instead.")]
    DateTime Date { get; }
    /// <summary>
    /// The date and time the message was sent as marked by the sender (or empty if not possible to extract).
    /// </summary>
    DateTime SentDate { get; }
    /// <summary>
    /// The date and time the message was received (or empty if not possible to extract).
    /// </summary>
    DateTime ReceivedDate { get; }
    /// <summary>
    /// Size of the message.
    /// </summary>
    long Size { get; }
    /// <summary>
    /// Message sender.
    /// </summary>
    string From { get; }
    /// <summary>
    /// Message To recipients (comma separated emails).
    /// </summary>
    string To { get; }
    /// <summary>
    /// Message Cc recipients (comma separated emails).
    /// </summary>
    string CC { get; }
    /// <summary>
    /// Message ReplyTo.
    /// </summary>
    string ReplyTo { get; }
    /// <summary>
    /// Message subject.
    /// </summary>
    string Subject { get; }
    /// <summary>
    /// Text of the message (if message is html then this is html encoded).
    /// </summary>
    string BodyText { get; }
    /// <summary>
    /// Html of the message.
    /// </summary>
    string BodyHtml { get; }
    /// <summary>
    /// Message contains attachments.
    /// </summary>
    bool HasAttachments { get; }
    /// <summary>
    /// Get message headers as a collection. Keys is header name.
    /// </summary>
    IDictionary Headers { get; }
    /// <summary>
    /// Attachments in the message.
    /// </summary>
    string[] Attachments { get; }
    /// <summary>
    /// Extract attachments to a folder.
    /// </summary>
    /// <param name="folder">Extract to folder.</param>
    /// <param name="overwrite">Overwrite files in folder.</param>
    void GetAttachments(string folder,
        bool overwrite);
}
