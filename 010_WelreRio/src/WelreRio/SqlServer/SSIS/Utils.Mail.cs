/*
 * Saves the attachments and embedded resources of a Rebex MailMessage into a folder, lists the
 * file names they get, and orders mail items by sent date. GetAttachments and GetAttachmentsName
 * both walk Attachments first and Resources second, passing every name through _EscapeFilename.
 * _SaveAttachment writes each file, then copies any dates found in its Content-Disposition onto
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Rebex.Mail;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    internal static class MailUtils
    {
        public static void GetAttachments(MailMessage message, string folder, bool overwrite)
        {
            // get File Attachment
            foreach (Attachment attachment in message.Attachments)
            {
                // The name is escaped before combining, so "a:b.txt" becomes "a~b.txt" inside
                // folder.
                string destFile = Path.Combine(folder, _EscapeFilename(attachment.FileName));
                if (attachment.ContentMessage != null && !destFile.EndsWith(".eml", StringComparison.OrdinalIgnoreCase))
                    destFile += ".eml"; // if filename does not contain extension, outlook needs "eml" extension to associate it with the proper program
                // An existing file is kept unless overwrite is true.
                if (overwrite || !File.Exists(destFile))
                    _SaveAttachment(attachment, destFile);
            }

            // get Resource Attachment
            foreach (LinkedResource linkedResource in message.Resources)
            {
                // A resource without a file name falls back to its Content-ID.
                string destFile = Path.Combine(folder, _EscapeFilename(linkedResource.FileName ?? linkedResource.ContentId));
                if (overwrite || !File.Exists(destFile))
                    _SaveAttachment(linkedResource, destFile);
            }
        }

        /// <summary>
        /// Returns names in the same order GetAttachments saves them, without the .eml suffix that
        /// method may add.
        /// </summary>
        public static ArrayList GetAttachmentsName(MailMessage message)
        {
            ArrayList retVal = new ArrayList();
            // get File Attachment
            foreach (Attachment attachment in message.Attachments)
            {
                string filename = _EscapeFilename(attachment.FileName);
                retVal.Add(filename);
            }

            // get Resource Attachment
            foreach (LinkedResource linkedResource in message.Resources)
            {
                string filename = _EscapeFilename(linkedResource.FileName ?? linkedResource.ContentId);
                retVal.Add(filename);
            }
            return retVal;
        }

        static string _EscapeFilename(string filename)
        {
            string retVal = filename;
            // Replaces each of the nine characters \ / : * ? " < > | with '~', so "q?1/2" becomes
            // "q~1~2".
            foreach (char c in @"\/:*?""<>|")
                retVal = retVal.Replace(c, '~');
            return retVal;
        }

        static void _SaveAttachment(AttachmentBase attachment, string destFile)
        {
            //check whether the attachment is text
            if (attachment.ContentType.MediaType.StartsWith("text/"))
            {
                // Text parts are decoded and re-encoded with the attachment's own charset, copied
                // 1024 chars at a time, into a file opened for overwrite rather than append.
                using (StreamReader reader = new StreamReader(attachment.GetContentStream(), attachment.Charset))
                    using (StreamWriter writer = new StreamWriter(destFile, false, attachment.Charset))
                    {
                        char[] buffer = new char[1024];
                        int length = 0;
                        while ((length = reader.Read(buffer, 0, buffer.Length)) > 0)
                            writer.Write(buffer, 0, length);
                    }
            }
            else
                attachment.Save(destFile);

            // restore timestamps
            if (attachment.ContentDisposition != null)
            {
                DateTime dt;

                // Each date is applied only if it parses; a missing or unparsable parameter leaves
                // the time the save produced.
                if (DateTime.TryParse(attachment.ContentDisposition.Parameters["creation-date"], out dt))
                    File.SetCreationTime(destFile, dt);

                if (DateTime.TryParse(attachment.ContentDisposition.Parameters["modification-date"], out dt))
                    File.SetLastWriteTime(destFile, dt);

                if (DateTime.TryParse(attachment.ContentDisposition.Parameters["read-date"], out dt))
                    File.SetLastAccessTime(destFile, dt);
            }
        }
    }

    class MailInfoComparer : IComparer
    {
        public MailInfoComparer()
        {
        }
        /// <summary>
        /// Orders ascending by SentDate; both arguments must implement IMailInfo or the cast throws
        /// InvalidCastException.
        /// </summary>
        public int Compare(object x, object y)
        {
            IMailInfo mailInfoX = (IMailInfo)x;
            IMailInfo mailInfoY = (IMailInfo)y;
            return mailInfoX.SentDate.CompareTo(mailInfoY.SentDate);
        }
    }

}
