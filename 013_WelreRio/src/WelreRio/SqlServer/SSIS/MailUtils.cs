/*
 * Takes a parsed mail message's attachments and embedded linked resources and either writes them
 * to a folder, lists their names, or wraps their content streams as FileInfoStream objects. Every
 * path cleans names with MakeSafeFilename, and linked resources fall back to ContentId when they
 * have no file name. The file and stream paths add the message-attachment extension to embedded
 * messages. Both take creation and modification times from Content-Disposition parameters, and the
 * file path also takes the read date. MailInfoComparer sorts mail items by sent date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Microsoft.SqlServer.Dts.Runtime;
using Rebex.Mail;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Casts both arguments to IMailInfo, so any other type throws InvalidCastException; sorting
	/// with it puts the earliest SentDate first.
	/// </summary>
	internal sealed class MailInfoComparer : IComparer
	{
		public int Compare(Object a, Object b)
		{
			IMailInfo ea = (IMailInfo)a;
			IMailInfo eb = (IMailInfo)b;
			return ea.SentDate.CompareTo(eb.SentDate);
		}
	}

	internal static class MailUtils
	{
		/// <summary>
		/// An existing file is kept unless overwrite is true. Attachments are written before
		/// resources, so a resource that maps to the same name as an attachment only replaces it
		/// when overwrite is true.
		/// </summary>
		public static void GetAttachments(MailMessage message, string path, bool overwrite)
		{
			foreach (Rebex.Mail.Attachment attachment in message.Attachments)
			{
				string filePath = Path.Combine(path, MakeSafeFilename(attachment.FileName));
				// The extension is added only when the name doesn't already end with it, compared
				// case-insensitively, so embedded messages are always saved under that extension.
				if (attachment.ContentMessage != null && !filePath.EndsWith(ApplicationInfo.ATTACHMENT_EML_EXTENTION, StringComparison.OrdinalIgnoreCase))
				{
					filePath += ApplicationInfo.ATTACHMENT_EML_EXTENTION;
				}
				if (overwrite || !File.Exists(filePath))
				{
					SaveAttachment(attachment, filePath);
				}
			}
			// some emails have linked resources if the body is html
			// the linked resources can be image embedded in the body
			// we need to place them into the file system
			foreach (LinkedResource resource in message.Resources)
			{
				string filePath = Path.Combine(path, MakeSafeFilename(resource.FileName ?? resource.ContentId));
				if (overwrite || !File.Exists(filePath))
				{
					SaveAttachment(resource, filePath);
				}
			}
		}

		/// <summary>
		/// Unlike GetAttachments and GetAttachmentStreams, the names returned here never get the
		/// embedded-message extension, so they can differ from the saved file names.
		/// </summary>
		public static ArrayList GetAttachmentsName(MailMessage message)
		{
			ArrayList result = new ArrayList();
			foreach (Rebex.Mail.Attachment attachment in message.Attachments)
			{
				string name = MakeSafeFilename(attachment.FileName);
				result.Add(name);
			}
			foreach (LinkedResource resource in message.Resources)
			{
				string name = MakeSafeFilename(resource.FileName ?? resource.ContentId);
				result.Add(name);
			}
			return result;
		}

		public static List<FileInfoStream> GetAttachmentStreams(MailMessage message)
		{
			List<FileInfoStream> streams = new List<FileInfoStream>();
			// If any wrapper fails, those already built are disposed before the exception is
			// rethrown, so the caller owns the streams only on success.
			try
			{
				foreach (var attachment in message.Attachments)
				{
					string name = MakeSafeFilename(attachment.FileName);
					if (attachment.ContentMessage != null && !name.EndsWith(ApplicationInfo.ATTACHMENT_EML_EXTENTION, StringComparison.OrdinalIgnoreCase))
					{
						name += ApplicationInfo.ATTACHMENT_EML_EXTENTION;
					}
					streams.Add(GetAttachmentStreams(attachment, name));
				}
				foreach (var resource in message.Resources)
				{
					streams.Add(GetAttachmentStreams(resource, MakeSafeFilename(resource.FileName ?? resource.ContentId)));
				}
				return streams;
			}
			catch
			{
				foreach (var stream in streams)
					stream.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Replaces each character that Path.GetInvalidFileNameChars reports with '~', so on
		/// Windows "a:b?.txt" becomes "a~b~.txt"; a null name throws NullReferenceException.
		/// </summary>
		static string MakeSafeFilename(string filename)
		{
			string r = filename;
			string invalidChars = new string(Path.GetInvalidFileNameChars());
			for (int i = 0; i < invalidChars.Length; i++)
			{
				char c = invalidChars[i];
				r = r.Replace(c, '~');
			}
			return r;
		}

		private static void SaveAttachment(AttachmentBase attachment, string filePath)
		{
			// Text parts are decoded and re-encoded with the attachment's own charset, 1024
			// characters per read, and the target file is truncated first; all other media types
			// are written by attachment.Save.
			if (attachment.ContentType.MediaType.StartsWith(ApplicationInfo.TEXT_MEDIA_TYPE))
			{
				using (StreamReader reader = new StreamReader(attachment.GetContentStream(), attachment.Charset))
				{
					using (StreamWriter writer = new StreamWriter(filePath, false, attachment.Charset))
					{
						char[] buffer = new char[1024];
						int charRead = 0;
						while ((charRead = reader.Read(buffer, 0, buffer.Length)) > 0)
						{
							writer.Write(buffer, 0, charRead);
						}
					}
				}
			}
			else
			{
				attachment.Save(filePath);
			}

			// set proper timestamps
			if (attachment.ContentDisposition == null)
			{
				return;
			}
			DateTime time;
			if (DateTime.TryParse(attachment.ContentDisposition.Parameters[ApplicationInfo.CREATION_DATE_PARAMETER], out time))
			{
				File.SetCreationTime(filePath, time);
			}
			if (DateTime.TryParse(attachment.ContentDisposition.Parameters[ApplicationInfo.MODIFICATION_PARAMETER], out time))
			{
				File.SetLastWriteTime(filePath, time);
			}
			if (DateTime.TryParse(attachment.ContentDisposition.Parameters[ApplicationInfo.READ_DATE_PARAMETER], out time))
			{
				File.SetLastAccessTime(filePath, time);
			}
		}

		/// <summary>
		/// If building the wrapper or reading inner.Length throws, inner is disposed here. Only the
		/// creation and modification times are copied; the read date is not.
		/// </summary>
		private static FileInfoStream GetAttachmentStreams(AttachmentBase attachment, string name)
		{
			Stream inner = attachment.GetContentStream();
			try
			{
				FileInfoStream s = new FileInfoStream(inner, null, false)
				{
					Name = name,
					FullName = name,
					Size = inner.Length
				};
				// set proper timestamps
				if (attachment.ContentDisposition != null)
				{
					DateTime time;
					if (DateTime.TryParse(attachment.ContentDisposition.Parameters[ApplicationInfo.CREATION_DATE_PARAMETER], out time))
					{
						s.CreatedTime = time;
					}
					if (DateTime.TryParse(attachment.ContentDisposition.Parameters[ApplicationInfo.MODIFICATION_PARAMETER], out time))
					{
						s.ModifiedTime = time;
					}
				}
				return s;
			}
			catch
			{
				inner.Dispose();
				throw;
			}
		}
	}
}
