/*
 * COM-visible connection settings for a remote API: credentials, server URL, organization and
 * portal ids, and save rules for duplicates, truncation and all-or-none commits. It also holds an
 * assignment rule, proxy, retry count, pause and error text, and a multipart upload size.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    [ComVisible(true)]
	[Guid("080B2654-AEC3-421B-BA23-9BD6B92DAC91")]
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
}
