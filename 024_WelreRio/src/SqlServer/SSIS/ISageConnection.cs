/*
 * COM-visible connection contract set up with host, application, contract, data set, virtual
 * directory, credentials and proxy settings. After Connect, GetEntityList takes an operation code,
 * and GetEntity returns an ISageEntity for reading and writing.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("09451930-8376-47d8-8E99-C1E9BFF68959")]
	[ComVisible(true)]
	public interface ISageConnection
	{
		string ServerHost { set; get; }
		string ApplicationName { set; get; }
		string ContractName { set; get; }
		string DataSet { set; get; }
		string ServerUser { set; get; }
		string ServerPassword { set; get; }
		Int32 ServerTimeout { set; get; }

		bool RetainSameConnection { set; get; }
		string VirtualDirectory { set; get; }
		string ProxyHost { set; get; }
		Int32 ProxyPort { set; get; }
		string ProxyUser { set; get; }
		string ProxyPassword { set; get; }
		
		Object Connect();
		void Close();
		Boolean IsConnected();
		
		string[] GetEntityList(uint operation);
		ISageEntity GetEntity(string name);
	}
}
