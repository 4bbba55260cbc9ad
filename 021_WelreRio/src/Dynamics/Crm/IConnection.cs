/*
 * Contract for a COM-visible connection. Properties hold server, organization, timeout, caller,
 * proxy and sharing settings. Connect, IsConnected and Close manage the session. The other methods
 * list organizations and entities, run fetch queries and return IEntity and IAttribute objects for
 * reading and writing records.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace WelreRio.Dynamics.Crm {
	[Guid("32989091-15FD-4B24-A3C0-F47261A344A1"), ComVisible(true)]
	public interface IConnection {
		void Connect();
		void Close();
		bool IsConnected();
		object GetService(int service);
		string[] GetOrganizations();
		string[] GetEntityList(int privilege);
		string Fetch(string fetchXML);
		IAttribute[] GetAttributes(string fetchXML);
		IEntity GetEntity(string name);
		int DeploymentType {
			get;
			set;
		}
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
		string OrganizationName {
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
		bool ConnectionSharing {
			get;
			set;
		}
		/// <summary>
		/// LiveUrl is marked obsolete and hidden from editors, and its message points callers to
		/// ServerHost.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete("Deprecated. Use ServerHost instead.")]
		string LiveUrl {
			get;
			set;
		}
		string CallerId {
			get;
			set;
		}
		string OrganizationUrl {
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
		string ProxyBypassList {
			get;
			set;
		}
		bool ProxyBypassLocal {
			get;
			set;
		}
	}
}
