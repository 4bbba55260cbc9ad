/*
 * COM-visible mail client: search for messages, save them to a file or get a stream, send raw text
 * or a stream, and manage folders and the seen flag.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("189930DC-3772-4D30-9813-1D30F27188D2")]
	public interface IMailClient
	{
		object Connect();
		void Close();

		void GetMail(IMailInfo mi, string fileName);
		object GetMailStream(IMailInfo mi);
		void DeleteMail(IMailInfo mi);
		/// <summary>
		/// Returns IMailInfo handles, which the other methods accept.
		/// </summary>
		IMailInfo[] GetMails(string search);
		/// <summary>
		/// SendMail takes the whole message as one string, while SendStream takes it as an untyped
		/// object.
		/// </summary>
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
