namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Represents the set of all .asn file extensions recognized.
    /// </summary>
    public static class Asn1FileType
    {
        /// <summary> Represents a Abstract Syntax Notation file extension. </summary>
        public const string ASN = ".asn";
        /// <summary> Represents a Basic Encoding Rules file extension. </summary>
        public const string BER = ".ber";
        /// <summary> Represents a Distinguished Encoding Rules file extension. </summary>
        public const string DER = ".der";
        /// <summary> Represents a Canonical Encoding Rules file extension. </summary>
        public const string CER = ".cer";
        /// <summary> Represents a Public Key Infrastructure file extension, PKI used for Secure HTTP. </summary>
        public const string PEM = ".pem";
        /// <summary> Represents a X509 Encoding Rules file extension. </summary>
        public const string X509 = ".x509";
        /// <summary> Represents a Serial File extension. </summary>
        public const string SRL = ".srl";
    }
}
