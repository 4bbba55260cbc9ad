/*
 * COM-visible contract for a GP service connection. Callers set the server, credential, company,
 * culture and proxy settings and call Connect. They then use GetService and GetContext for raw
 * calls, or GetObject for IGpObject wrappers named from GetObjectList, which takes an operation
 * code.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("88ee1fb4-85a0-4b54-a5bf-dfbeda7da4cc")]
	[ComVisible(true)]
	public interface IGpConnection
	{
		string ServerHost { set; get; }
		string ServerUser { set; get; }
		string ServerPassword { set; get; }
		string CompanyName { set; get; }
		Int32 ServerTimeout { set; get; }
		string WorkOnBehalfOf { set; get; }
		string CultureName { set; get; }
		Int32 CurrencyType { set; get; }
		string RoleId { set; get; }

		bool RetainSameConnection { set; get; }
		bool Compression { set; get; }
		bool ConnectionSharing { set; get; }
		string ProxyHost { set; get; }
		Int32 ProxyPort { set; get; }
		string ProxyUser { set; get; }
		string ProxyPassword { set; get; }

		Object Connect();
		void Close();
		Boolean IsConnected();
		
		Object GetService();
		Object GetContext();
		
		string[] GetCompanies();
		string[] GetObjectList(uint operation);
		IGpObject GetObject(string name);
	}
}
