/*
 * COM-visible contract for a secure-shell connection. It has configuration properties, Connect
 * with an optional type string, and tunnels that StartTunnel sets up from a local to a remote
 * endpoint.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("886DD83C-C87A-4874-B0BA-BE4089400552")]
	[ComVisible(true)]
	public interface ISshClientConnection
	{
		object Connect();
		object Connect(string type);
		void Close();
		bool IsConnected();
		void StartTunnel(string local, string remote);
		/// <summary>
		/// Takes only the local string, so that value is what identifies the tunnel to stop.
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
