/*
 * COM-visible POP3 connection with connect, close and status checks. Settings cover integer
 * connection and authentication types, server and credentials, timeout, log file, connection reuse
 * and proxy details.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("4CC0D596-0D97-4BDD-A193-2A99F81BF0BF")]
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
}
