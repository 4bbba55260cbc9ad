/*
 * COM-visible contract for an account-based service connection. Callers set URL, credentials,
 * account and role, then call Connect. Afterwards they list record names by operation code and get
 * record descriptions. They can also look a record up by name and id, or run a search given as XML
 * that can be only validated.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("AAA2A064-7FC7-4c0d-8B17-AC2CAB727497")]
	[ComVisible(true)]
	public interface INetSuiteConnection
	{
		string ServerUrl { set; get; }
		string ServerUser { set; get; }
		string ServerPassword { set; get; }
		string AccountId { set; get; }
		string RoleId { set; get; }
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
		
		Object GetService();

		string[] GetRecordList(uint operation);
		INetSuiteRecord GetRecord(string name);
		Object SearchBasic(string record, string id);
		Object Search(string searchXML, Boolean validateOnly);
	}
}
