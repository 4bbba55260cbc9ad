/*
 * COM-visible contract for a file-exchange session, with connect, session start, upload, download
 * and single-file receive. It has separate TLS, local and remote certificate settings and session
 * credentials.
 */
using System.Net;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("887F59A5-8D84-47C8-97D2-21847AD5C7E1")]
	public interface IOftpConnection
	{
		object Connect();
		void Close();
		object ReceiveSingleFile();
		void InitiateSession();
		void Upload();
		void Download();

		/// <summary>
		/// Host and proxy are IPAddress values rather than strings, so host names must be resolved
		/// before they are assigned.
		/// </summary>
		IPAddress ServerHost { get; set; }
		int ServerPort { get; set; }
		int ServerTimeout { get; set; }
		bool RetainSameConnection { get; set; }
		/// <summary>
		/// Three separate certificate path and password pairs: TLS, local and remote.
		/// </summary>
		string TLSCertPath { get; set; }
		string TLSCertPass { get; set; }
		IPAddress ProxyHost { get; set; }
		int ProxyPort { get; set; }
		string SSIDCode { get; set; }
		string SSIDPassword { get; set; }
		string LocalCertPath { get; set; }
		string LocalCertPass { get; set; }
		string RemoteCertPath { get; set; }
		string RemoteCertPass { get; set; }
	}
}
