/*
 * COM-visible settings and lifecycle for a mail-retrieval server connection; it has only connect,
 * close, state and configuration members.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("95D2B245-D7EA-4D50-82C6-AB0009941074")]
	[ComVisible(true)]
	public interface IPop3Connection
	{
		object Connect();
		void Close();
		bool IsConnected();

		/// <summary>
		/// ConnectionType and AuthenticationType are untyped int codes.
		/// </summary>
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
