/*
 * Declares a COM-exposed connection contract: callers set the host, credentials, company, timeout,
 * culture, currency, role, WorkOnBehalfOf and proxy properties, and then call Connect. They can
 * then list companies, objects for an operation code and composite objects under a root, fetch an
 * IObject by name, and call Close. GetService and GetContext return untyped objects.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Gp
{
	[ComVisible(true), Guid("2FEA628E-0F60-4fb0-88A9-B2BCA2EE5C19")]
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
		string ServerHost { get;set; }
		string ServerUser { get;set; }
		string ServerPassword { get;set; }
		string CompanyName { get;set; }
		int ServerTimeout { get; set; }
		string WorkOnBehalfOf { get; set; }
		string CultureName { get; set; }
		int CurrencyType { get; set; }
		string RoleId { get; set; }
		bool RetainSameConnection { get;set; }
		bool Compression { get;set; }
		bool ConnectionSharing { get;set; }
		string ProxyHost { get;set; }
		int ProxyPort { get;set; }
		string ProxyUser { get;set; }
		string ProxyPassword { get;set; }
	}
}
