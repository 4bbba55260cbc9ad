/*
 * Defines a COM-visible connection contract: read-write settings for host, credentials, timeout,
 * proxy, compression and sharing, plus methods to connect, close, check the state and fetch
 * services.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("5493E4D6-0EF3-42b6-9DE0-7BA09EEDF5DA")]
	[ComVisible(true)]
	public interface ISharePointConnection
	{
		void Connect();
		void Close();
		bool IsConnected();
		/// <summary>
		/// Returns an untyped object selected by an integer code, so callers must cast it.
		/// </summary>
		object GetService(int service);

		int DeploymentType { get; set; }
		string ServerHost { get; set; }
		string ServerUser { get; set; }
		string ServerPassword { get; set; }
		int ServerTimeout { get; set; }
		bool RetainSameConnection { get; set; }
		bool Compression { get; set; }
		bool ConnectionSharing { get; set; }
		string ProxyHost { get; set; }
		int ProxyPort { get; set; }
		string ProxyUser { get; set; }
		string ProxyPassword { get; set; }
	}  
}
