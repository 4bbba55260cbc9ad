/*
 * COM-visible contract for a page-based service connection. Callers set host, credentials, company
 * and proxy options and call Connect. They can then list companies, pages and page fields. Records
 * are read, created and updated in string arrays, with ReadMultiple taking a filter, a bookmark
 * and a size, and are deleted one key at a time.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("456E71AE-D6E6-4348-992F-9B4702C9E9F3")]
	[ComVisible(true)]
	public interface INavConnection
	{
		string ServerHost { set; get; }
		string ServerUser { set; get; }
		string ServerPassword { set; get; }
		string CompanyName { set; get; }
		Int32 ServerTimeout { set; get; }
		
		bool RetainSameConnection { set; get; }
		bool Compression { set; get; }
		bool ConnectionSharing { set; get; }
		string ProxyHost { set; get; }
		Int32 ProxyPort { set; get; }
		string ProxyUser { set; get; }
		string ProxyPassword { set; get; }

		void Connect();
		void Close();
		Boolean IsConnected();
		
		string[] GetCompanies();
		string[] GetPages();
		INavPageField[] GetPageFields(string page);
		string[] ReadMultiple(string page, string filter, string bookmark, Int32 size);
		string[] CreateMultiple(string page, string[] data);
		string[] UpdateMultiple(string page, string[] data);
		bool Delete(string page, string key);
	}
}
