/*
 * COM-visible contract for a mailbox connection. It manages messages and folders and is configured
 * through server, authentication, token, logging and proxy properties.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("6F0CD3B4-131D-4AF3-B8DF-009853AB753C")]
	[ComVisible(true)]
	public interface IImapConnection
	{
		object Connect();
		void Close();
		bool IsConnected();

		/// <summary>
		/// Message operations take IMailInfo handles; GetMailInfo produces one from an id string.
		/// </summary>
		void DeleteMail(IMailInfo mi);
		void CopyMail(IMailInfo mi, string destinationFolder);
		void MoveMail(IMailInfo mi, string destinationFolder);

		void CreateFolder(string folder);
		void DeleteFolder(string folder);
		string[] GetFolders(string parent);

		IMailInfo GetMailInfo(string id);

		/// <summary>
		/// ConnectionType and AuthenticationType are plain ints, so the accepted codes are set by
		/// the implementation.
		/// </summary>
		int ConnectionType { get; set; }
		string ServerHost { get; set; }
		int ServerPort { get; set; }
		string TokenStoreType { get; set; }
		string ServerUser { get; set; }
		string TokenId { get; set; }
		string ServerPassword { get; set; }
		string Mailbox { get; set; }
		int ServerTimeout { get; set; }
		int AuthenticationType { get; set; }
		string LogFile { get; set; }
		bool RetainSameConnection { get; set; }
		string ProxyHost { get; set; }
		int ProxyPort { get; set; }
		string ProxyUser { get; set; }
		string ProxyPassword { get; set; }
	}
}
