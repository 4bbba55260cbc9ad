/*
 * Declares the three ASN.1 encoding rules and the extension strings for ASN.1-related files, each
 * written with its leading dot.
 */
namespace WelreRio.SqlServer.SSIS
{
    public enum Asn1EncodingType
    {
        BER,
        DER,
        CER
    }

    public static class Asn1FileType
    {
        public const string ASN = ".asn";
        public const string BER = ".ber";
        public const string DER = ".der";
        public const string CER = ".cer";
        public const string PEM = ".pem";
        public const string X509 = ".x509";
        public const string SRL = ".srl";
    }
}
