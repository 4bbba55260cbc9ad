/*
 * COM-visible connection contract. Properties hold server URL, authentication type, user
 * credentials, account, role and application ids, consumer and token key pairs, timeout,
 * compression and proxy settings. Connect and Close manage the session, and the list methods name
 * records. GetRecord and GetSearchRow return IRecord and ISearchRow for a passed object, and
 * SearchBasic, Search and GetSavedSearch run searches.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.NetSuite{
	[Guid("85833C66-CB89-4E2F-A41A-C2FBD5EE983C"), ComVisible(true)]
	public interface IConnection
	{
		object Connect();
		void Close();
		bool IsConnected();
		object GetService();
		string[] GetRecordList(uint operation);
		string[] GetCompositeRecordList(string root);
		IRecord GetRecord(object record);
		object SearchBasic(string record, System.Collections.IDictionary criteria);
		object Search(string searchXML, bool validateOnly);
		ISearchRow GetSearchRow(object searchRow);
		string[] GetSavedSearch(Type searchType);

        string ServerUrl
		{
			get;
			set;
		}
		int AuthenticationType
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
		string AccountId
		{
			get;
			set;
		}
		string RoleId
		{
			get;
			set;
		}
		string ApplicationId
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
		string ConsumerKey
		{
			get;
			set;
		}
		string ConsumerSecret
		{
			get;
			set;
		}
		string TokenId
		{
			get;
			set;
		}
		string TokenSecret
		{
			get;
			set;
		}
		string ProxyHost {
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
