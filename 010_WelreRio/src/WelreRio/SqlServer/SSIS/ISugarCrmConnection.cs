/*
 * Defines a COM-visible connection contract: read-write host, credential, timeout, compression and
 * proxy settings, with methods to connect, close, check the state and read a session id.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("BCD6360F-4272-49e9-8753-2ACA70E4A8FE")]
	public interface ISugarCrmConnection
	{
		/// <summary>
		/// Unlike Close, returns an untyped object that callers must cast.
		/// </summary>
		object Connect();
		void Close();
		bool IsConnected();
		string GetSessionId();
		
		string ServerHost { get; set; }
		string ServerUser { get; set; }
		string ServerPassword { get; set; }
		int ServerTimeout { get; set; }
		bool RetainSameConnection { get; set; }
		bool Compression { get; set; }
		string ProxyHost { get; set; }
		int ProxyPort { get; set; }
		string ProxyUser { get; set; }
		string ProxyPassword { get; set; }
	}
}
