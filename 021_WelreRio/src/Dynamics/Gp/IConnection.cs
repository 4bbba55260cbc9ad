/*
 * COM-visible connection contract. Properties hold server, company, timeout, culture, currency,
 * role, proxy and sharing settings. Connect and Close open and end the session. The list methods
 * name objects, either by operation code or beneath a root object, and GetObject returns them as
 * IObject handles. Connect, GetService and GetContext return values typed only as object.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Gp
{
	[Guid("D9468B99-6CEB-43FC-BCF6-A0E123946789"), ComVisible(true)]
	public interface IConnection
	{
		object Connect();
		void Close();
		bool IsConnected();
		object GetService();
		object GetContext();
		string[] GetCompanies();
		string[] GetObjectList(uint operation);
		string[] GetCompositeObjectList(string root);
		IObject GetObject(string name);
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
		string WorkOnBehalfOf
		{
			get;
			set;
		}
		string CultureName
		{
			get;
			set;
		}
		int CurrencyType
		{
			get;
			set;
		}
		string RoleId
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
