/*
 * Pulls attachments and linked resources out of a Rebex MailMessage in one of three ways: it saves
 * them as files, lists their names, or wraps their content streams. All three name each part
 * through ValidateFileName, and a linked resource without a FileName falls back to its ContentId.
 * Date parameters in Content-Disposition become file times or FileInfoStream properties.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rebex.Mail;
using Rebex.Mime.Headers;

namespace WelreRio.SqlServer.SSIS
{
	static class MailUtils
	{
		/// <summary>
		/// With forceSave false, a file that already exists is kept. So when two parts share a
		/// name, only the first is written; with forceSave true, the later part overwrites it.
		/// </summary>
		public static void GetAttachments(MailMessage message, string folder, bool forceSave)
		{
			foreach (Attachment att in message.Attachments)
			{
				var filename = Path.Combine(folder, ValidateFileName(att.FileName));
				// An attachment that wraps a whole message gets ".eml" unless its name already
				// ends with it in any case. For example, "Fwd" becomes "Fwd.eml" and "a.EML" is
				// left as is.
				if (att.ContentMessage != null && !filename.EndsWith(B.E(".eml"), System.StringComparison.OrdinalIgnoreCase))
					filename += B.E(".eml");

				if (forceSave || !File.Exists(filename))
					SaveAttachment(att, filename);
			}

			foreach (LinkedResource res in message.Resources)
			{
				var filename = Path.Combine(folder, ValidateFileName(res.FileName ?? res.ContentId));
				if (forceSave || !File.Exists(filename))
					SaveAttachment(res, filename);
			}
		}

		/// <summary>
		/// Names come back in the same order as in the other methods, attachments then resources,
		/// but without the ".eml" suffix.
		/// </summary>
		public static ArrayList GetAttachmentsName(MailMessage message)
		{
			ArrayList list = new ArrayList();
			foreach (Attachment att in message.Attachments)
			{
				var filename = ValidateFileName(att.FileName);
				list.Add(filename);
			}

			foreach (LinkedResource res in message.Resources)
			{
				var filename = ValidateFileName(res.FileName ?? res.ContentId);
				list.Add(filename);
			}

			return list;
		}

		/// <summary>
		/// On success the caller owns and must dispose every stream. If any part fails, the streams
		/// made so far are disposed and the exception is rethrown.
		/// </summary>
		public static List<FileInfoStream> GetAttachmentStreams(MailMessage message)
		{
			List<FileInfoStream> files = new List<FileInfoStream>();

			try
			{
				foreach (Attachment att in message.Attachments)
				{
					var filename = ValidateFileName(att.FileName);
					if (att.ContentMessage != null && !filename.EndsWith(B.E(".eml"), System.StringComparison.OrdinalIgnoreCase))
						filename += B.E(".eml");

					files.Add(GetAttachmentStream(att, filename));
				}

				foreach (LinkedResource res in message.Resources)
				{
					var filename = ValidateFileName(res.FileName ?? res.ContentId);
					files.Add(GetAttachmentStream(res, filename));
				}

				return files;
			}
			catch
			{
				foreach (var file in files)
					file.Dispose();

				throw;
			}
		}

		/// <summary>
		/// Every character from the set below becomes '~'. A null name throws
		/// NullReferenceException on Replace.
		/// </summary>
		static string ValidateFileName(string filename)
		{
			var newFilename = filename;
			var invalidFileNameChars = B.E("\\/?<>:|*\"");
			foreach (var c in invalidFileNameChars)
				newFilename = newFilename.Replace(c, '~');

			return newFilename;
		}

		static void SaveAttachment(AttachmentBase att, string filename)
		{
			// Text parts are decoded and re-encoded with the part's charset, copying 1024
			// characters at a time. Other parts are saved as raw bytes; both paths overwrite an
			// existing file.
			if (att.ContentType.MediaType.StartsWith(B.E("text/")))
			{
				using (var inputStream = new StreamReader(att.GetContentStream(), att.Charset))
				using (var outputStream = new StreamWriter(filename, false, att.Charset))
				{
					var buffer = new char[1024];
					var count = 0;

					while ((count = inputStream.Read(buffer, 0, buffer.Length)) > 0)
						outputStream.Write(buffer, 0, count);
				}
			}
			else
			{
				att.Save(filename);
			}

			// decode attributes from headers and use them to update file attributes
			if (att.ContentDisposition != null)
			{
				System.DateTime dt;

				// Each date is applied on its own. A missing parameter, or one that fails
				// current-culture parsing, leaves that file time as the write set it.
				var datetime_str = ((MimeParameterList)att.ContentDisposition.Parameters)[B.E("creation-date")];
				if (System.DateTime.TryParse(datetime_str, out dt))
					File.SetCreationTime(filename, dt);

				datetime_str = ((MimeParameterList)att.ContentDisposition.Parameters)[B.E("modification-date")];
				if (System.DateTime.TryParse(datetime_str, out dt))
					File.SetLastWriteTime(filename, dt);

				datetime_str = ((MimeParameterList)att.ContentDisposition.Parameters)[B.E("read-date")];
				if (System.DateTime.TryParse(datetime_str, out dt))
					File.SetLastAccessTime(filename, dt);
			}
		}

		/// <summary>
		/// If setting up fails, for example because Length throws on a non-seekable stream, the
		/// stream is disposed here. read-date is not mapped, unlike in SaveAttachment.
		/// </summary>
		static FileInfoStream GetAttachmentStream(AttachmentBase att, string filename)
		{
			var fileStream = att.GetContentStream();
			try
			{
				var fileInfo = new FileInfoStream(fileStream)
				{
					Name = filename,
					FullName = filename,
					Size = fileStream.Length
				};

				// decode attributes from headers and use them to update file attributes
				if (att.ContentDisposition != null)
				{
					System.DateTime dt;

					var datetime_str = ((MimeParameterList)att.ContentDisposition.Parameters)[B.E("creation-date")];
					if (System.DateTime.TryParse(datetime_str, out dt))
						fileInfo.CreatedTime = dt;

					datetime_str = ((MimeParameterList)att.ContentDisposition.Parameters)[B.E("modification-date")];
					if (System.DateTime.TryParse(datetime_str, out dt))
						fileInfo.ModifiedTime = dt;
				}

				return fileInfo;
			}
			catch
			{
				fileStream.Dispose();
				throw;
			}
		}
	}
}
