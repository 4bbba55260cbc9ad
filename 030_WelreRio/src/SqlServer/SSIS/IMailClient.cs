/*
 * Generic COM-visible mail client. It fetches messages to a file or as a stream object and lists
 * them by a search string. It sends a message given as a string or a stream, and manages folders
 * and the seen flag of an IMailInfo.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("0544A932-CFD4-4E4C-858D-07941035341E")]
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
