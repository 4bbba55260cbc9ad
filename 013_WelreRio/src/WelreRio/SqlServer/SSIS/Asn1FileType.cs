namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// File extensions include the leading dot, so they can be compared directly with the output of
    /// Path.GetExtension.
    /// </summary>
    public static class Asn1FileType
    {
        /// <summary>
        /// ASN.1 data containing any of the PSK, X.509 certificate request, X.509 certificate or PKCS7 encoding.
        /// </summary>
        public const string ASN = ".asn";
        /// <summary>
        /// ASN.1 data with BER encoding.
        /// </summary>
        public const string BER = ".ber";
        /// <summary>
        /// ASN.1 data with DER encoding.
        /// </summary>
        public const string DER = ".der";
        /// <summary>
        /// ASN.1 data with CER encoding.
        /// </summary>
        public const string CER = ".cer";
        /// <summary>
        /// BASE64 encoded ASN.1 data with PEM properties (Email header encapsulation).
        /// </summary>
        public const string PEM = ".pem";
        /// <summary>
        /// PKIX X.509 Digital Certificate encoded with ASN.1 BER.
        /// </summary>
        public const string X509 = ".x509";
        /// <summary>
        /// PEM encoded PKIX serial number map file.
        /// </summary>
        public const string SRL = ".srl";
    }
}
