/*
 * XML-RPC proxy for a remote license service: a version query plus two lookups returning raw
 * license bytes, one keyed by payer and machine ids, the other by email, amount paid and machine
 * id.
 */
using System.Runtime.CompilerServices;
using System.Security;
using CookComputing.XmlRpc;
using System.Web.Services.Description;

namespace WelreRio.SqlServer.SSIS
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[XmlRpcUrl("http://licensing.example/services/xmlrpc")]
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
