/*
 * Selects the SOAP protocol version for WSDL import, either 1.1 or 1.2.
 */
namespace WelreRio.Rest.Importer.Wsdl
{
    public enum SoapVersion
    {
        Soap11,

        Soap12
    }
}
