/*
 * COM-visible mail retrieval connection holding only lifecycle methods and settings: connection
 * type, host, port, credentials, timeout, authentication type, log file, connection reuse and
 * proxy.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("76E0957E-05F7-4D61-9676-75968DC071CC")]
public interface IPop3Connection
{
	object Connect();
	void Close();
	bool IsConnected();
	
	int ConnectionType { get; set; }
	string ServerHost { get; set; }
	int ServerPort { get; set; }
	string ServerUser { get; set; }
	string ServerPassword { get; set; }
	int ServerTimeout { get; set; }
	int AuthenticationType { get; set; }
	string LogFile { get; set; }
	bool RetainSameConnection { get; set; }
	string ProxyHost { get; set; }
	int ProxyPort { get; set; }
	string ProxyUser { get; set; }
	string ProxyPassword { get; set; }
}
