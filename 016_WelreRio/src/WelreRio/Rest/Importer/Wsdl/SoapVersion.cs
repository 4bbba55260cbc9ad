/*
 * Distinguishes the SOAP 1.1 and SOAP 1.2 protocol versions for WSDL importing.
 */
namespace WelreRio.Rest.Importer.Wsdl
{
    public enum SoapVersion
    {
        Soap11,
        Soap12
    }
}
