/*
 * XML-RPC proxy contract for a remote license service; each method maps to a named remote call,
 * and two of them return raw bytes.
 */
using System.ComponentModel;
using CookComputing.XmlRpc;


namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Hidden from editor completion; the endpoint comes from the XmlRpcUrl attribute, not from
	/// configuration.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[XmlRpcUrl("http://www.welrerio.com/services/xmlrpc")]
	public interface ILicenseService : IXmlRpcProxy
	{
		[XmlRpcMethod("license.getVersion")]
		string getVersion();

		[XmlRpcMethod("license.getByPayerId2")]
		byte[] getByPayerId2(string stats, string app, string payerId, string machineId);

		[XmlRpcMethod("license.getByEmailAndPayment2")]
		byte[] getByEmailAndPayment2(string version, string app, string email, double paid, string machineId);
	}

}
