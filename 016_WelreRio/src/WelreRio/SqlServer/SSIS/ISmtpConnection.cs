/*
 * COM-visible contract for a mail-sending server connection. Its own send methods are deprecated
 * and point to IMailClient, which leaves lifecycle plus server, authentication, token,
 * protocol-feature and proxy settings.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("C5534F02-14BF-4C62-A6BA-AA6CCF4FA575")]
	[ComVisible(true)]
	public interface ISmtpConnection
	{
		object Connect();
		void Close();
		bool IsConnected();
		/// <summary>
		/// Obsolete as a warning only, so existing callers still compile.
		/// </summary>
		[Obsolete("Deprecated. Use IMailClient interface instead.")]
		void SendMail(string mail);
		[Obsolete("Deprecated. Use IMailClient interface instead.")]
		void SendStream(object mail);

		int ConnectionType { get; set; }
		string ServerHost { get; set; }
		int ServerPort { get; set; }
		string TokenStoreType { get; set; }
		string ServerUser { get; set; }
		string TokenId { get; set; }
		string ServerPassword { get; set; }
		int ServerTimeout { get; set; }
		int AuthenticationType { get; set; }
		string LogFile { get; set; }
		bool RetainSameConnection { get; set; }
		/// <summary>
		/// Pipelining and Chunking turn protocol features on separately.
		/// </summary>
		bool Pipelining { get; set; }
		bool Chunking { get; set; }
		string ProxyHost { get; set; }
		int ProxyPort { get; set; }
		string ProxyUser { get; set; }
		string ProxyPassword { get; set; }
	}
}
