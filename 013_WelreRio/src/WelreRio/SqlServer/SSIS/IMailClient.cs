/*
 * COM-visible mail client that lists messages matching a search string, saves or streams them, and
 * sends raw mail text or a stream. It also manages folders and sets the seen flag. Messages are
 * identified by IMailInfo.
 */
using System.Runtime.InteropServices;
using System;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("7E87E93C-9E74-4044-B214-EE311B82E005")]
	public interface IMailClient
	{
		object Connect();
		void Close();
		void GetMail(IMailInfo mi, string fileName);
		object GetMailStream(IMailInfo mi);
		void DeleteMail(IMailInfo mi);
		IMailInfo[] GetMails(string search);
		void SendMail(string mail);
		void SendStream(object mail);
		void CopyMail(IMailInfo mi, string destinationFolder);
		void MoveMail(IMailInfo mi, string destinationFolder);
		void CreateFolder(string folder);
		void DeleteFolder(string folder);
		string[] GetFolders(string parent);
		IMailInfo GetMailInfo(string id);
		void SetMailSeen(IMailInfo mi, bool seen);
	}
}
