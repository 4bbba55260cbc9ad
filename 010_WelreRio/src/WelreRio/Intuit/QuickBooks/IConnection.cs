/*
 * Declares a COM-exposed connection contract: callers set the deployment type, host, login, key,
 * timeout and proxy properties, and then call Connect. They can then list objects for an operation
 * code and composite objects under a root, fetch an IObject by name, and call Close.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace WelreRio.Intuit.QuickBooks {
	[ComVisible(true), Guid("EF89C87B-978B-40f7-BA9F-6E2EE407DB94")]
	public interface IConnection
	{
		object Connect();
		void Close();
		bool IsConnected();
		object GetService();
		string[] GetObjectList(uint operation);
		string[] GetCompositeObjectList(string root, uint operation);
		IObject GetObject(string name);
		int DeploymentType { get;set; }
		string ServerHost { get;set; }
		string ServerLogin { get;set; }
		string ServerKey { get;set; }
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete("Deprecated. No longer used.")]
		string ApplicationID { get; set; }
		int ServerTimeout { get;set; }
		bool RetainSameConnection { get;set; }
		bool Compression { get;set; }
		bool ConnectionSharing { get;set; }
		string ProxyHost { get;set; }
		int ProxyPort { get;set; }
		string ProxyUser { get;set; }
		string ProxyPassword { get;set; }
	}

	/// <summary>
	/// ApplicationTypes is hidden from code completion. Its members take implicit values 0 to 4, so
	/// reordering them changes the numbers COM callers pass.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum ApplicationTypes
	{
		Online,
		US,
		CA,
		UK,
		AU
	}
}
