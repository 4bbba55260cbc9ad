/*
 * COM-visible chat connection with Connect, Close and IsConnected. Its settings cover host, port,
 * credentials, plain text and SSL flags, a connection type with a polling URL, and proxy details.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("BD229894-0C8C-4CD6-A88B-6C3BB0187D1E")]
public interface IJabberConnection
{
	object Connect();
	void Close();
	bool IsConnected();

	string ServerUser { get; set; }
	string ServerPassword { get; set; }
	int ServerTimeout { get; set; }
	string NetworkHost { get; set; }
	int ServerPort { get; set; }
	bool UsePlainText { get; set; }
	bool UseSSL { get; set; }
	int ConnectionType { get; set; }
	string PollingURL { get; set; }
	bool RetainSameConnection { get; set; }
	int ProxyType { get; set; }
	string ProxyHost { get; set; }
	int ProxyPort { get; set; }
	string ProxyUser { get; set; }
	string ProxyPassword { get; set; }
}
