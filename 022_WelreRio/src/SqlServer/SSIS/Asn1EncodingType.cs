namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Specifies the ASN.1 encoding rules of a key file.
    /// </summary>    
    public enum Asn1EncodingType
    {
        /// <summary>Basic Encoding Rules (Version 1 - X208).</summary>
        BER,
        /// <summary>Distinguished Encoding Rules (Version 1 - X208).</summary>
        DER,
        /// <summary>Canonical Encoding Rules (Version 1 - X208).</summary>
        CER
    }
}
