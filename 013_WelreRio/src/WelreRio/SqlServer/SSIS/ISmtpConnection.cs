/*
 * COM-visible SMTP connection with connect, close and status checks. Settings cover server, token
 * or password credentials, authentication type, log file, pipelining, chunking and proxy.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("BE1B9FB9-F64F-4EDA-9890-67851692AD6E")]
	public interface ISmtpConnection
	{
		object Connect();
		void Close();
		bool IsConnected();

		/// <summary>
		/// Sending through this interface is obsolete but still compiles with a warning; the
		/// attribute names IMailClient instead.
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
		bool Pipelining { get; set; }
		bool Chunking { get; set; }
		string ProxyHost { get; set; }
		int ProxyPort { get; set; }
		string ProxyUser { get; set; }
		string ProxyPassword { get; set; }
	}
}
