/*
 * Sets out how a resource connection is configured and used. Configuration and SourceType tell
 * where its configuration comes from. Other properties add server, authentication, token store,
 * retry, request rate, logging, proxy and client certificate settings. GetResourceList and
 * GetResourceManager hand out IResourceManager objects for data work, and two events report
 * request execution and log entries through the delegates declared at the end.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Rest
{
	public enum ConfigurationSourceType
	{
		None,
		File,
		Embedded
	}

	public enum CertificateStorageType
	{
		File,
		CurrentUser,
		LocalMachine
	}

	[Guid("DFEE7E48-6404-4CF5-9ADD-872CC16F58E5"), ComVisible(true)]
	public interface IConnection
	{
		object Connect();
		void Close();
		bool IsConnected();
		object GetService();
		string[] GetResourceList(uint operation);
		IResourceManager GetResourceManager(string name);
		string Configuration {
			get;
			set;
		}
		string ServerHost {
			get;
			set;
		}
		string Authentication {
			get;
			set;
		}
		string UserConfiguration {
			get;
			set;
		}
		string TokenStoreType
		{
			get;
			set;
		}
		string TokenStore
		{
			get;
			set;
		}
		string TokenId {
			get;
			set;
		}
		string TokenPassword {
			get;
			set;
		}
		int ServerTimeout {
			get;
			set;
		}
		string UserAgent
		{
			get;
			set;
		}

		bool RetainSameConnection {
			get;
			set;
		}

		string LogFile
		{
			get;
			set;
		}

		int RequestsPerMinute
		{
			get;
			set;
		}

		int Retry
		{
			get;
			set;
		}

		int RetryPause
		{
			get;
			set;
		}

		string RetryError
		{
			get;
			set;
		}

		bool IgnoreCertificateErrors
		{
			get;
			set;
		}

		string ProxyHost
		{
			get;
			set;
		}
		int ProxyPort
		{
			get;
			set;
		}
		string ProxyUser
		{
			get;
			set;
		}
		string ProxyPassword
		{
			get;
			set;
		}
		string ProxyBypassList
		{
			get;
			set;
		}
		bool ProxyBypassLocal
		{
			get;
			set;
		}

		CertificateStorageType ClientCertificateStorageType
		{
			get;
			set;
		}

		string ClientCertificateStorage
		{
			get;
			set;
		}

		string ClientCertificatePassword
		{
			get;
			set;
		}

		/// <summary>
		/// Raised with no arguments, so handlers get no request details.
		/// </summary>
		event RequestEventHandler OnRequestExecuting;

		event ExecutionLogEventHandler OnExecutionLogEvent;

		/// <summary>
		/// Read-only; it holds None, File or Embedded as the implementation sets it.
		/// </summary>
		ConfigurationSourceType SourceType
		{
			get;
		}
	}

	/// <summary>
	/// Receives a type string and a message for each log entry.
	/// </summary>
	public delegate void ExecutionLogEventHandler(string type, string message);

	public delegate void RequestEventHandler();
}
