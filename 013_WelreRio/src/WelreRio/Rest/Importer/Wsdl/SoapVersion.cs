/*
 * Names the two SOAP versions, 1.1 and 1.2, for WSDL import.
 */
namespace WelreRio.Rest.Importer.Wsdl
{
    public enum SoapVersion
    {
        Soap11,
        Soap12
    }
}
