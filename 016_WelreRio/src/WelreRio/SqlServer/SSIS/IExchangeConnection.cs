/*
 * COM-visible contract for a mail-server connection. It manages messages and folders and exposes
 * its underlying service object. Settings are plain properties covering deployment, discovery,
 * tokens, credentials, timeout, compression, impersonation and proxy.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("85485178-3C91-4E15-A9DC-6136F6B692E8")]
	[ComVisible(true)]
	public interface IExchangeConnection
	{
		object Connect();
		void Close();
		bool IsConnected();

		/// <summary>
		/// Returned as object, so callers must cast to the concrete service type.
		/// </summary>
		object GetService();

		/// <summary>
		/// Message operations take an IMailInfo rather than an id; GetMailInfo is how this
		/// interface turns an id into one.
		/// </summary>
		void DeleteMail(IMailInfo mi);
		void CopyMail(IMailInfo mi, string destinationFolder);
		void MoveMail(IMailInfo mi, string destinationFolder);

		void CreateFolder(string folder);
		void DeleteFolder(string folder);
		/// <summary>
		/// Takes a parent folder and returns child folder names as plain strings.
		/// </summary>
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
