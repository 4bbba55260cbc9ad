/*
 * COM-visible connection contract set up with host, login, key, application id and proxy options.
 * Connect and GetService both return an IQbService. GetObject gives an IQbObject for a name, such
 * as one from GetObjectList for an operation code.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("441A6B05-2EF8-4068-8954-F448E5428A29")]
	[ComVisible(true)]
	public interface IQbConnection
	{
		string ServerHost { set; get; }
		string ServerLogin { set; get; }
		string ServerKey { set; get; }
		string ApplicationID { set; get; }
		Int32 ServerTimeout { set; get; }

		bool RetainSameConnection { set; get; }
		bool Compression { set; get; }
		bool ConnectionSharing { set; get; }
		string ProxyHost { set; get; }
		Int32 ProxyPort { set; get; }
		string ProxyUser { set; get; }
		string ProxyPassword { set; get; }

		IQbService Connect();
		void Close();
		Boolean IsConnected();
		
		IQbService GetService();
		
		string[] GetObjectList(uint operation);
		IQbObject GetObject(string name);
	}
}
