/*
 * Declares a COM-exposed connection contract in which records travel as strings. Callers set the
 * host, credentials, company, instance, timeout and proxy properties, call Connect, list
 * companies, pages and a page's fields, then read, create, update or delete records and call
 * Close.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Nav {
	[ComVisible(true), Guid("0276297E-9F8D-4bb5-A3B9-5264693CBAE8")]
	public interface IConnection
	{
		void Connect();
		void Close();
		bool IsConnected();
		string[] GetCompanies();
		string[] GetPages();
		IPageField[] GetPageFields(string page);
		/// <summary>
		/// All four record calls name the page by string. Reads take filter, bookmark and size
		/// together, while Delete reports through a bool instead of a string array.
		/// </summary>
		string[] ReadMultiple(string page, string filter, string bookmark, int size);
		string[] CreateMultiple(string page, string[] data);
		string[] UpdateMultiple(string page, string[] data);
		bool Delete(string page, string key);
		string ServerHost { get;set; }
		string ServerUser { get;set; }
		string ServerPassword { get;set; }
		string CompanyName { get;set; }
		int ServerTimeout { get;set; }
		string InstanceName { get;set; }
		bool RetainSameConnection { get;set; }
		bool Compression { get;set; }
		bool ConnectionSharing { get;set; }
		string ProxyHost { get;set; }
		int ProxyPort { get;set; }
		string ProxyUser { get;set; }
		string ProxyPassword { get;set; }
	}

	[ComVisible(true), Guid("01D83BCF-A404-4687-A539-302D5BA0E7E1")]
	public interface IPageField
	{
		string Name { get; }
		int FieldType { get; }
		int Length { get; }
		int Precision { get; }
		int Scale { get; }
	}
}
