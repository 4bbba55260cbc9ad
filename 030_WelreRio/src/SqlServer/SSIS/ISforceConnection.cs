/*
 * COM-visible connection settings: server URL, credentials and organization and portal ids. It
 * also holds save options for duplicates, field truncation and all-or-none commits, an assignment
 * rule and proxy details. Retry count, pause and error text, and a multipart upload size complete
 * the settings.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("AEC45987-5B5A-4B8D-AC96-3F1C3F7A6AF1")]
public interface ISforceConnection
{
	object Connect();
	void Close();
	bool IsConnected();

	string ServerUser { get; set; }
	string ServerPassword { get; set; }
	int ServerTimeout { get; set; }
	string ServerUrl { get; set; }
	bool RetainSameConnection { get; set; }
	string OrganizationId { get; set; }
	string PortalId { get; set; }
	bool AllowDuplicatesSave { get; set; }
	bool AllowFieldTruncation { get; set; }
	bool CommitAllOrNone { get; set; }
	string AssignmentRule { get; set; }
	string ProxyHost { get; set; }
	int ProxyPort { get; set; }
	string ProxyUser { get; set; }
	string ProxyPassword { get; set; }
	int Retry { get; set; }
	int RetryPause { get; set; }
	string RetryError { get; set; }
	int MultipartUploadSize { get; set; }
}
