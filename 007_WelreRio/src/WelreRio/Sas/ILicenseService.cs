using System.ComponentModel;

using CookComputing.XmlRpc;

namespace WelreRio.Sas
{
	/// <summary>
	/// Interface for XMLRPC license service. Do not use this.
	/// </summary>
	[XmlRpcUrl("http://www.license-server.example/services/xmlrpc")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface ILicenseService
	{
		/// <summary>
		/// Get version of XMLRPC service. Do not use this.
		/// </summary>
		[XmlRpcMethod("license.getVersion")]
		string getVersion();

		/// <summary>
		/// Get license by PayerId. Use this method to get SasReader and SasWriter licenses. Do not use
		/// any other methods in this interface.
		/// </summary>
		[XmlRpcMethod("license.getByPayerId2")]
		byte[] getByPayerId2(string bundleName, string version, string payerId, string what);

		/// <summary>
		/// Get license by Email and PaymentAmount. Use this method to get SasReader and SasWriter licenses. Do not use
		/// any other methods in this interface.
		/// </summary>
		[XmlRpcMethod("license.getByEmailAndPayment2")]
		byte[] getByEmailAndPayment2(string bundleName, string version, string email, double paymentAmount, string what);
	}
}
