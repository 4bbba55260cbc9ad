/*
 * COM-visible connection for file exchange sessions. Host and proxy are IPAddress values rather
 * than names. TLS, local and remote certificate paths and passwords sit beside a session id code
 * and password. Besides Connect and Close, InitiateSession, Upload, Download and ReceiveSingleFile
 * drive transfers.
 */
using System.Net;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("2DB06CA7-A304-4B48-9023-6FF42018F722")]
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
