/*
 * COM-visible, read-only view of one message: id, dates, size, addresses, bodies, headers and
 * attachment names, plus a method that saves the attachments into a folder.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("AE546CE0-4023-43D5-A9B8-3F1DD553E07D")]
	[ComVisible(true)]
	public interface IMailInfo
	{
		string ID { get; }

		/// <summary>
		/// Obsolete as a warning only; the message points callers to SentDate.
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
		/// <summary>
		/// Headers is a non-generic IDictionary, so keys and values come back as object.
		/// </summary>
		IDictionary Headers { get; }
		string[] Attachments { get; }
		void GetAttachments(string folder, bool overwrite);
	}
}
