/*
 * COM-visible contract for a messaging-server connection with credentials, host and port,
 * encryption flags, a polling URL and proxy settings. Connect hands back an untyped object.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("28639FA4-9972-46C7-B2A1-ED8A47B4CDE3")]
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
		/// <summary>
		/// UsePlainText and UseSSL are separate flags; this contract does not say how they combine.
		/// </summary>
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
