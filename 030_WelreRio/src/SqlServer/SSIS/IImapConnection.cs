/*
 * COM-visible mail store connection. Messages described by IMailInfo can be deleted, copied or
 * moved to a folder and found by id, and folders can be created, deleted or listed under a parent.
 * Properties set the connection type, server, token store and id, credentials, mailbox, timeout,
 * authentication type, log file and proxy.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("980C465E-E395-4FBE-837B-8EDE824181BC")]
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
