/*
 * Read-only view of one message: id, dates, size, addresses, subject, text and HTML bodies,
 * headers and attachment names. GetAttachments saves the attachments into a folder, with an
 * overwrite flag.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("C616905A-C2BB-444A-9F6E-65AA3DC0901E")]
public interface IMailInfo
{
	string ID { get; }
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
