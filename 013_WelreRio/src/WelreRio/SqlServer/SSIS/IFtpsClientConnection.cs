/*
 * COM-visible settings and lifecycle for a secure FTP connection: server and credentials, client
 * certificate, passive mode, binary transfer, clear command and data channel switches, cipher
 * type, path separator and proxy. SendCommand sends a raw command and returns the reply text.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("4C2CE15A-E5DA-4DA7-834E-559FD74B139E")]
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

		/// <summary>
		/// Obsolete without the error flag, so existing callers still compile but get a warning.
		/// </summary>
		[System.Obsolete("No longer used. Handled automatically.")]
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
}
