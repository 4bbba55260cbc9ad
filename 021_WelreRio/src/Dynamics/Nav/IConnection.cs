/*
 * COM-visible connection contract in which data is addressed by page name. GetPages and
 * GetPageFields describe pages, and ReadMultiple, CreateMultiple and UpdateMultiple move records
 * as string arrays. Properties hold server, company, instance, timeout, proxy and sharing
 * settings.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Nav
{
	[ComVisible(true), Guid("789117B8-BAC9-4761-9AD4-FFE74E8ED50B")]
	public interface IConnection
	{
		void Connect();
		void Close();
		bool IsConnected();
		string[] GetCompanies();
		string[] GetPages();
		IPageField[] GetPageFields(string page);
		string[] ReadMultiple(string page, string filter, string bookmark, int size);
		string[] CreateMultiple(string page, string[] data);
		string[] UpdateMultiple(string page, string[] data);
		/// <summary>
		/// Unlike the batch methods, this deletes a single record by key and returns a bool.
		/// </summary>
		bool Delete(string page, string key);
		string ServerHost
		{
			get;
			set;
		}
		string ServerUser
		{
			get;
			set;
		}
		string ServerPassword
		{
			get;
			set;
		}
		string CompanyName
		{
			get;
			set;
		}
		int ServerTimeout
		{
			get;
			set;
		}
		string InstanceName
		{
			get;
			set;
		}
		bool RetainSameConnection
		{
			get;
			set;
		}
		bool Compression
		{
			get;
			set;
		}
		bool ConnectionSharing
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
	}
}
