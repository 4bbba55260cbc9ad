/*
 * Exposes to COM a mail server connection with folder management and per-message copy, move and
 * delete. Each message is addressed by an IMailInfo, which GetMailInfo returns for an id. Settings
 * cover server, mailbox, token store, impersonation, compression and a proxy.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("7CA3292B-A29B-4219-95A8-9C5E7E9675C1")]
	public interface IExchangeConnection
	{
		object Connect();
		void Close();
		bool IsConnected();

		/// <summary>
		/// Returns the underlying service as a plain object.
		/// </summary>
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
}
