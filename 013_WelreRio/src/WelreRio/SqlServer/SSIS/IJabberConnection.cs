/*
 * COM-visible chat connection with connect, close and status checks. Settings cover credentials,
 * host and port, plain-text and SSL switches, an integer connection type with a polling URL, and
 * proxy settings.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("8A881324-8EC8-4A86-ACCA-FC2A1205EA29")]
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
}
