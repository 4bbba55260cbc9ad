/*
 * COM-visible connection contract. Properties hold server, credentials, API namespace and key,
 * company, timeout, compression and proxy settings. Connect and Close manage the session,
 * GetTypeList names the types, and GetCustomFields returns the custom fields for an association
 * name.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.NetSuite.OpenAir {
	[Guid("DE93126A-BD8E-432D-A555-D4B9B3DBFE50"), ComVisible(true)]
	public interface IConnection {
		object Connect();
		void Close();
		bool IsConnected();
		string[] GetTypeList();
		object[] GetCustomFields(System.String association);

		string ServerHost {
			get;
			set;
		}
		string ServerUser {
			get;
			set;
		}
		string ServerPassword {
			get;
			set;
		}
		string APINamespace
		{
			get;
			set;
		}
		string APIKey
		{
			get;
			set;
		}
		string Company
		{
			get;
			set;
		}
		int ServerTimeout {
			get;
			set;
		}
		bool RetainSameConnection {
			get;
			set;
		}
		bool Compression {
			get;
			set;
		}
		string ProxyHost {
			get;
			set;
		}
		int ProxyPort {
			get;
			set;
		}
		string ProxyUser {
			get;
			set;
		}
		string ProxyPassword {
			get;
			set;
		}
	}
}
