/*
 * COM-visible contract for a remote API connection. It covers credentials, URL and timeout,
 * organization and portal ids, save-behaviour flags, an assignment rule, proxy, retry and
 * multipart upload size, and Connect returns an untyped object.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("7A91B631-4340-4898-834E-A2F1B895C7F2")]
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
		/// <summary>
		/// Retry, RetryPause and RetryError together set how failed calls are repeated; their units
		/// are not given here.
		/// </summary>
		int Retry { get; set; }
		int RetryPause { get; set; }
		string RetryError { get; set; }
		int MultipartUploadSize { get; set; }
	}
}
