/*
 * COM-visible contract for a mailbox connection that exposes a service object and acts on
 * IMailInfo messages: it deletes them, copies or moves them to a folder path, and looks one up by
 * id. Folder methods create, delete and list subfolders of a parent. The properties carry server,
 * mailbox, token, impersonation, proxy, timeout and compression settings.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("F967050E-794D-4448-8D32-71AF716ACAF5")]
public interface IExchangeConnection
{
	object Connect();
	void Close();
	bool IsConnected();

	object GetService();
	void DeleteMail(IMailInfo mi);
	void CopyMail(IMailInfo mi, string destinationFolder);
	void MoveMail(IMailInfo mi, string destinationFolder);
	
	void CreateFolder(string folder);
	void DeleteFolder(string folder);
	string[] GetFolders(string parent);
	
	IMailInfo GetMailInfo(string id);
	
	int DeploymentType { get; set; }
	bool AutoDiscover { get; set; }
	string TokenStoreType { get; set; }
	string ServerHost { get; set; }
	string TokenId { get; set; }
	string ServerUser { get; set; }
	string ServerPassword { get; set; }
	string Mailbox { get; set; }
	int ServerTimeout { get; set; }
	bool RetainSameConnection { get; set; }
	bool Compression { get; set; }
	string ImpersonatedUser { get; set; }
	string ProxyHost { get; set; }
	int ProxyPort { get; set; }
	string ProxyUser { get; set; }
	string ProxyPassword { get; set; }
}
