/*
 * COM-visible IMAP connection settings plus folder and message operations; messages are addressed
 * by IMailInfo, which GetMailInfo returns for an id. Settings cover server, mailbox, token store
 * or password credentials, authentication type, log file and proxy.
 */
using System;
using System.Runtime.InteropServices;
using IDictionary = System.Collections.IDictionary;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("7FC2AB45-5BE2-4303-AF55-8A61AC84EA69")]
	public interface IImapConnection
	{
		object Connect();
		void Close();
		bool IsConnected();

		void DeleteMail(IMailInfo mi);
		void CopyMail(IMailInfo mi, string destinationFolder);
		void MoveMail(IMailInfo mi, string destinationFolder);
		void CreateFolder(string folder);
		void DeleteFolder(string folder);
		/// <summary>
		/// Lists the folders under the given parent.
		/// </summary>
		string[] GetFolders(string parent);
		IMailInfo GetMailInfo(string id);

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
