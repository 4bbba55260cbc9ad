/*
 * COM-visible SSH connection, with a Connect overload that takes a type string. Tunnels start from
 * a local and a remote endpoint string and stop by the local one. Properties set host,
 * credentials, key file and passphrase, server type and fingerprint, compression, binary transfer
 * and proxy.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("E64479B8-C9B4-4842-9618-DE18757EEBA6")]
public interface ISshClientConnection
{
	object Connect();
	object Connect(string type);
	void Close();
	bool IsConnected();

	void StartTunnel(string local, string remote);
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
