/*
 * COM-visible connection contract. Properties hold deployment type, server host, login and key,
 * timeout, QBXML version, proxy and sharing settings. Connect and Close manage the session.
 * GetObjectList and GetCompositeObjectList, both filtered by an operation code, name the objects
 * that GetObject returns as IObject handles.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Intuit.QuickBooks
{
	[Guid("D9C9D5D9-08B9-48FA-BA2E-C7E229A551A4"), ComVisible(true)]
	public interface IConnection
	{
		object Connect();
		void Close();
		bool IsConnected();
		object GetService();
		string[] GetObjectList(uint operation);
		string[] GetCompositeObjectList(string root, uint operation);
		IObject GetObject(string name);
        int DeploymentType
		{
			get;
			set;
		}
		string ServerHost
		{
			get;
			set;
		}
		string ServerLogin
		{
			get;
			set;
		}
		string ServerKey
		{
			get;
			set;
		}
		/// <summary>
		/// ApplicationID is obsolete and hidden from editors, and its message says it is no longer
		/// used.
		/// </summary>
		[System.Obsolete("Deprecated. No longer used.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		string ApplicationID
		{
			get;
			set;
		}
		int ServerTimeout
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
		string QBXMLVersion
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
