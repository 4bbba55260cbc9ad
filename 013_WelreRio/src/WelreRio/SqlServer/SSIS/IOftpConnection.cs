/*
 * COM-visible OFTP connection whose server and proxy are IPAddress values rather than host names.
 * It carries TLS, local and remote certificate paths with passwords, plus SSIDCode and
 * SSIDPassword. Operations are connect, session start, single-file receive, upload and download.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("285BEE55-1EC3-4EC9-A2C0-4596B21B0460")]
	public interface IOftpConnection
	{
		object Connect();
		void Close();

		object ReceiveSingleFile();
		void InitiateSession();

		void Upload();
		void Download();

		IPAddress ServerHost { get; set; }
		int ServerPort { get; set; }
		int ServerTimeout { get; set; }
		bool RetainSameConnection { get; set; }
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
