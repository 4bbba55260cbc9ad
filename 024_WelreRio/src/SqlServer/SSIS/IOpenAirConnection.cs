/*
 * COM-visible connection contract holding an integer connection type, credentials, API namespace
 * and key, company, timeout and proxy settings. After Connect, GetTypeList returns a list of type
 * names.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("99EBD2A9-7CB9-41db-A44D-678CB20B8BDE")]
	[ComVisible(true)]
	public interface IOpenAirConnection
	{
		int ConnectionType { set; get; }
		string ServerUser { set; get; }
		string ServerPassword { set; get; }
		string APINamespace { set; get; }
		string APIKey { set; get; }
		string Company { set; get; }
		Int32 ServerTimeout { set; get; }

		bool RetainSameConnection { set; get; }
		bool Compression { set; get; }
		string ProxyHost { set; get; }
		Int32 ProxyPort { set; get; }
		string ProxyUser { set; get; }
		string ProxyPassword { set; get; }
		
		Object Connect();
		void Close();
		Boolean IsConnected();
		
		string[] GetTypeList();
	}
}
