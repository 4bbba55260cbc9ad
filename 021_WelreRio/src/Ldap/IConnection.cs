/*
 * COM-visible connection contract. Properties hold host, port, credentials, timeout,
 * authentication type, protocol version, SSL, and Kerberos sealing and signing. Connect and Close
 * manage the session, and GetObjectList and GetObject describe object types. SearchPaged returns
 * results for a request as a non-generic IEnumerable, taking a batchSize.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace WelreRio.Ldap
{
	[Guid("6E4C7D23-1771-45A8-B4C6-AFEACA37BF5B"), ComVisible(true)]
	public interface IConnection
	{
		object Connect();
		void Close();
		bool IsConnected();
		string[] GetObjectList();
		IObject GetObject(string name);
		IEnumerable SearchPaged(object request, int batchSize);
		string ServerHost
		{
			get;
			set;
		}
		int ServerPort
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
		int AuthenticationType
		{
			get;
			set;
		}
		int ProtocolVersion
		{
			get;
			set;
		}
		bool UseSSL
		{
			get;
			set;
		}
		bool KerberosSealing
		{
			get;
			set;
		}
		bool KerberosSigning
		{
			get;
			set;
		}
	}
}
