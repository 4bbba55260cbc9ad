/*
 * COM-visible settings and lifecycle for a file-transfer server connection, covering certificate,
 * cipher, channel, passive-mode, logging and proxy options. Connect returns an untyped object, and
 * SendCommand sends a raw command and returns the reply as text.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("65A4FC9D-9C4F-4C87-8715-2EB5CF03FAAA")]
	[ComVisible(true)]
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
		/// Obsolete as a warning only, so existing callers still compile; the message says the
		/// value is now handled automatically.
		/// </summary>
		[Obsolete("No longer used. Handled automatically.")]
		int ServerPasswordEncryption { get; set; }
		string CertificateFile { get; set; }
		string CertificatePassword { get; set; }
		string LogFile { get; set; }
		bool PassiveMode { get; set; }
		bool PassiveIgnoreAddress { get; set; }
		bool TransferBinary { get; set; }
		/// <summary>
		/// The command and data channels each have their own clear flag, so they can be set
		/// independently.
		/// </summary>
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
