// Stand-in for XML-RPC.NET's proxy interface, which licence-server interfaces (ILicenseService) derive from.
namespace CookComputing.XmlRpc
{
    public interface IXmlRpcProxy
    {
    }
}
