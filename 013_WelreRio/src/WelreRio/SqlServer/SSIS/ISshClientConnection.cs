/*
 * COM-visible SSH connection with password or key-file credentials, an expected server
 * fingerprint, and compression, proxy and log settings. It can connect by a type string and start
 * or stop port tunnels.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("3BADF2C7-A876-4B22-8AD0-064FB2D4715D")]
	public interface ISshClientConnection
	{
		object Connect();
		object Connect(string type);
		void Close();
		bool IsConnected();

		void StartTunnel(string local, string remote);
		/// <summary>
		/// Only the local value is passed to stop a tunnel.
		/// </summary>
		void StopTunnel(string local);

		string ServerHost { get; set; }
		int ServerPort { get; set; }
		string ServerUser { get; set; }
		string ServerPassword { get; set; }
		string ServerKeyFile { get; set; }
		string ServerPassphrase { get; set; }
		int ServerTimeout { get; set; }
		bool RetainSameConnection { get; set; }
		string LogFile { get; set; }
		bool TransferBinary { get; set; }
		int ServerType { get; set; }
		string ServerFingerprint { get; set; }

		bool Compression { get; set; }

		int ProxyType { get; set; }
		string ProxyHost { get; set; }
		int ProxyPort { get; set; }
		string ProxyUser { get; set; }
		string ProxyPassword { get; set; }
	}
}
