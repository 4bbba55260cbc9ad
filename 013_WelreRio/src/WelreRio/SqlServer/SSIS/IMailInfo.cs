/*
 * Read-only COM view of one mail message: id, dates, size, addresses, subject, text and HTML
 * bodies, headers and attachment names.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("D2FD8890-42BB-46F6-A322-62EEE8294981")]
	public interface IMailInfo
	{
		string ID { get; }
		/// <summary>
		/// Kept but obsolete; new code reads SentDate.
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
