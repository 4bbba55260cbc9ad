namespace WelreRio.Rest.Importer.Wsdl
{
    /// <summary>
    /// Names of the parameters a SOAP request carries: the SOAPAction header, and the body
    /// parameter named by the content type of the SOAP version.
    /// </summary>
    internal static class WsdlProviderParamType
    {
        public const string SOAP_ACTION = "SOAPAction";
        public const string CONTENT_TYPE_SOAP_1_1 = "text/xml";
        public const string CONTENT_TYPE_SOAP_1_2 = "application/soap+xml";
    }

    /// <summary>
    /// Values the importer puts in the generated configuration for the user to fill in.
    /// </summary>
    internal static class WsdlProviderParamValue
    {
        public const string SOAP_ENVELOPE_PLACEHOLDER = "<!-- SOAP envelope -->";
    }
}
