/*
 * XML-RPC proxy contract for a licensing service, built on the XML-RPC.NET library. Each call is
 * sent under the remote name in its XmlRpcMethod attribute rather than the C# method name. Two of
 * the calls return byte arrays.
 */
using CookComputing.XmlRpc;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
  [XmlRpcUrl("http://licensing.example/services/xmlrpc")]
  [EditorBrowsable(EditorBrowsableState.Never)]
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
