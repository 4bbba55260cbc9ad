/*
 * COM-visible settings and lifecycle for a file transfer connection. Connect returns an object,
 * and SendCommand passes a raw command string and returns the reply text. The properties choose
 * host, credentials, certificate, passive mode, binary transfer, cipher, clear command and data
 * channel options, path separator and proxy.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("03D59ED6-6E25-4E74-A1F6-8AF9DF8D1A54")]
public interface IFtpsClientConnection
{
	object Connect();
	void Close();
	bool IsConnected();

	string SendCommand(string command);

	int ConnectionType { get; set; }
	string ServerHost { get; set; }
	int ServerPort { get; set; }
	string ServerUser { get; set; }
	string ServerPassword { get; set; }
	int ServerTimeout { get; set; }
	bool RetainSameConnection { get; set; }
	[Obsolete("No longer used. Handled automatically.")]
	int ServerPasswordEncryption { get; set; }
	string CertificateFile { get; set; }
	string CertificatePassword { get; set; }
	string LogFile { get; set; }
	bool PassiveMode { get; set; }
	bool PassiveIgnoreAddress { get; set; }
	bool TransferBinary { get; set; }
	bool ClearCommandChannel { get; set; }
	int CipherType { get; set; }
	bool ClearDataChannel { get; set; }
	string PathSeparator { get; set; }
	int ProxyType { get; set; }
	string ProxyHost { get; set; }
	int ProxyPort { get; set; }
	string ProxyUser { get; set; }
	string ProxyPassword { get; set; }
}
