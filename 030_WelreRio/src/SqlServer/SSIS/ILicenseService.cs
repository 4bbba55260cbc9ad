/*
 * XML-RPC proxy contract. Each method is sent under the remote name in its XmlRpcMethod attribute,
 * to the endpoint set by XmlRpcUrl. Two lookups return byte arrays, one keyed by payer id and one
 * by email and amount paid, each with a machine id.
 */
using CookComputing.XmlRpc;

namespace WelreRio.SqlServer.SSIS;

[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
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
