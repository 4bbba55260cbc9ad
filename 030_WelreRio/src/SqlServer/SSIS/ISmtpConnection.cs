/*
 * COM-visible mail sending connection with settings for host, port, token store and id,
 * credentials, authentication type, log file, pipelining and chunking flags, and proxy.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("B901808A-D500-4927-832C-29E8133C6B7D")]
public interface ISmtpConnection
{
	object Connect();
	void Close();
	bool IsConnected();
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
